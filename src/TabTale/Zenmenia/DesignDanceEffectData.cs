/*
 * A dance move flying from the skill list into a slot of the dance list (GameData.
 * CheckDanceListItemInitDisByPress, DesignDanceManagerView).
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
    public class DesignDanceEffectData
    {
        public Transform fromTrans;
        public Transform toTrans;
        public int targetIndex;
        public Texture2D targetImage;
        public int targetAnimIndex;
        public bool isAdvanced;
    }
}
