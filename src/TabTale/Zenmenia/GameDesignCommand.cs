/*
 * What the role-design commands share: the role, the character to dress and whether it is the
 * player's chosen role (GameRoleSignal and the GameDesign* signals carry all three), and a wait
 * until the character's clothes are loaded, because morphs and skins go on the loaded meshes.
 * The wait retains the command, so the next command of a sequence starts after it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.command.impl;
using UnityEngine;

namespace TabTale.Zenmenia
{
    public abstract class GameDesignCommand : Command
    {
        [Inject]
        public GameCharacterTypes roleType { get; set; }

        [Inject]
        public GameCharacterController characterController { get; set; }

        [Inject]
        public bool isChosenRole { get; set; }

        [Inject]
        public GameData gameData { get; set; }

        [Inject]
        public GamePlayerDressController dressController { get; set; }

        public override void Execute()
        {
            if (characterController == null)
                return;
            Retain();
            dressController.StartCoroutine(WaitClothReady());
        }

        protected abstract void Design();

        /// <summary>The loaded assets of the character whose id contains the given part.</summary>
        protected List<TallenorAssetData> WornAssets(string pIdPart)
        {
            List<TallenorAssetData> assets = new List<TallenorAssetData>();
            if (string.IsNullOrEmpty(pIdPart))
                return assets;
            foreach (TallenorAssetData asset in characterController.GetDressupStatusDic.Values)
            {
                if (asset.targetAssetId != null && asset.targetAssetId.ToLower().Contains(pIdPart) && asset.targetSMRs != null)
                    assets.Add(asset);
            }
            return assets;
        }

        private IEnumerator WaitClothReady()
        {
            while (characterController != null && !characterController.IsAllClothReady)
                yield return null;
            if (characterController != null)
                Design();
            Release();
        }
    }
}
