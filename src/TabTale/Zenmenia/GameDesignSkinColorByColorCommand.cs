/*
 * Tints a character's body and head (their materials' colour) with its role's skin colour
 * (GameData.GameDesignSkinColorByColor).
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
    public class GameDesignSkinColorByColorCommand : GameDesignCommand
    {
        protected override void Design()
        {
            Color color = gameData.GameDesignSkinColorByColor(roleType);
            // WornAssets lower-cases the asset ids but not these parts, so they must stay lower
            // case; the underscore keeps them to ids with "body_" or "head_".
            foreach (string part in new string[] { "body_", "head_" })
            {
                foreach (TallenorAssetData asset in WornAssets(part))
                {
                    foreach (SkinnedMeshRenderer renderer in asset.targetSMRs)
                    {
                        if (renderer == null)
                            continue;
                        // Reading renderer.materials gives this renderer its own material
                        // instances, so the tint stays on this character and does not reach others
                        // sharing the material.
                        foreach (Material material in renderer.materials)
                            material.color = color;
                    }
                }
            }
        }
    }
}
