/*
 * Gives a character's body and head its role's skin textures (GameData.GameDesignSkinColorByTexture,
 * Resources paths such as "Skin/body_001"). It is the last step of a role's design: for the
 * player's chosen role it then sends GameDesignCharacterFinishedSignal.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TabTale.Zenmenia
{
    public class GameDesignSkinColorByTextureCommand : GameDesignCommand
    {
        [Inject]
        public GameDesignCharacterFinishedSignal designFinishedSignal { get; set; }

        protected override void Design()
        {
            foreach (KeyValuePair<RoleMegaTypes, string> part in gameData.GameDesignSkinColorByTexture(roleType))
            {
                Texture2D texture = Resources.Load<Texture2D>(part.Value);
                if (texture == null)
                    continue;
                foreach (TallenorAssetData asset in WornAssets(part.Key.ToString().ToLower() + "_"))
                {
                    foreach (SkinnedMeshRenderer renderer in asset.targetSMRs)
                    {
                        if (renderer != null)
                            renderer.material.mainTexture = texture;
                    }
                }
            }
            if (isChosenRole)
                designFinishedSignal.Dispatch();
        }
    }
}
