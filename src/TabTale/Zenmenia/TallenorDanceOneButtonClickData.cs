/*
 * Where a one-tap dance button appears on the show stage (local UI position).
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
    public class TallenorDanceOneButtonClickData
    {
        public Vector2 buttonPos;

        public TallenorDanceOneButtonClickData(float pX, float pY)
        {
            buttonPos = new Vector2(pX, pY);
        }
    }
}
