/*
 * Dresses a character in its role's outfit (GameData.GameDesignDressInfos), asking for each piece
 * it does not wear yet.
 */
using System.Collections.Generic;

namespace TabTale.Zenmenia
{
    public class GameDesignDressCommand : GameDesignCommand
    {
        public override void Execute()
        {
            if (characterController != null)
            {
                HashSet<string> worn = new HashSet<string>();
                foreach (TallenorAssetData asset in characterController.GetDressupStatusDic.Values)
                    worn.Add(asset.targetAssetId);
                foreach (string id in gameData.GameDesignDressInfos(roleType))
                {
                    if (!worn.Contains(id))
                        characterController.RequestNewClothByDesign(id, false);
                }
            }
            // Waits for the pieces, so the commands after it find them loaded.
            base.Execute();
        }

        protected override void Design()
        {
        }
    }
}
