/*
 * Gives a character its role's face shape: for each face part (GameData.GameDesignFaceliftInfos,
 * found by GameData.MegaMapping in the asset ids) the MegaMorph channels 0-2 of its meshes take the
 * role's percentages.
 */
using System.Collections.Generic;

namespace TabTale.Zenmenia
{
    public class GameDesignFaceliftCommand : GameDesignCommand
    {
        protected override void Design()
        {
            foreach (KeyValuePair<RoleMegaTypes, float[]> part in gameData.GameDesignFaceliftInfos(roleType))
            {
                foreach (TallenorAssetData asset in WornAssets(gameData.MegaMapping(part.Key)))
                {
                    foreach (UnityEngine.SkinnedMeshRenderer renderer in asset.targetSMRs)
                    {
                        MegaMorph morph = renderer != null ? renderer.GetComponent<MegaMorph>() : null;
                        if (morph == null)
                            continue;
                        for (int i = 0; i < part.Value.Length; i++)
                            morph.SetPercent(i, part.Value[i]);
                    }
                }
            }
        }
    }
}
