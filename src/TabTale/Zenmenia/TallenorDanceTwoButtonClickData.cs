/*
 * Where the two buttons of a two-tap dance button appear on the show stage (local UI positions).
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
    public class TallenorDanceTwoButtonClickData
    {
        public Vector2 buttonPos1;
        public Vector2 buttonPos2;

        public TallenorDanceTwoButtonClickData(float pX1, float pY1, float pX2, float pY2)
        {
            buttonPos1 = new Vector2(pX1, pY1);
            buttonPos2 = new Vector2(pX2, pY2);
        }
    }
}
