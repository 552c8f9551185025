/*
 * One recorded show, saved as JSON through LitJson's JsonMapper (public fields): the outfit, make-up,
 * stage models, dance order, effects and face morphs, joined as ";"-separated strings.
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
    public class RecordVideoData
    {
        public string showName = string.Empty;
        public int showTimesIndex;
        public string fansNum = string.Empty;
        public string preViewTexturePath = string.Empty;
        public bool isNew = true;
        public string animController = string.Empty;
        public string allCloths = string.Empty;
        public string allMakeupTools = string.Empty;
        public string sceneModels = string.Empty;
        public string animOrderIndex = string.Empty;
        public string danceEffectData = string.Empty;
        public string morphData = string.Empty;

        public void DebugDatas()
        {
            Debug.Log("RecordVideoData " + showName + " cloths: " + allCloths + " makeup: " + allMakeupTools
                + " scene: " + sceneModels + " anims: " + animOrderIndex + " effects: " + danceEffectData + " morph: " + morphData);
        }
    }
}
