/*
 * Drives one makeup painting item that paints a texture onto the character's face material and can
 * be toggled off by a second click. OnRegister finds the character's skinned mesh whose material
 * has the _DetailTex3 property. Init sets up the lock and rewarded-ad state and restores the
 * selection from gameData.lastPaintingData. Selecting the item broadcasts to the whole category.
 * The selected item may award stars, moves the camera and requests its material, which
 * AddPaintingImage applies to the mesh. AddPaintingImage and RemovePaintingImage share
 * gameData.MakeupToolsRecordList and MakeupToolsRecordNameList, which they keep as parallel lists
 * of category and asset id.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TabTale.Publishing;

namespace TabTale.Zenmenia
{
    public class GameMakeupPaintingItemView : GameView, IPointerClickHandler
    {
        /// <summary>
        /// Lock overlay, active when the item is locked and no ad can be offered.
        /// </summary>
        public GameObject mLockekObj;
        /// <summary>
        /// Active instead of the lock when a rewarded ad can unlock the item.
        /// </summary>
        public GameObject mGetFreeObj;
        public GameObject mSelectObj;
        /// <summary>
        /// Owning this product unlocks the item.
        /// </summary>
        public GameProductId targetProductId = GameProductId.AllItems;
        public Image mTargetImage;

        [Inject]
        public TallenorAssetData makeupAssetData { get; set; }

        [Inject]
        public InitUICategoryItemButtonSignal makeupItemInitSignal { get; set; }

        [Inject]
        public GamePlayerDressController dressController { get; set; }

        [Inject]
        public RequestAssetIconSignal requestIconSignal { get; set; }

        [Inject]
        public ResultAssetIconSignal resultIconSignal { get; set; }

        [Inject]
        public UIItemInitFinishedSignal itemInitFinishedSigal { get; set; }

        [Inject]
        public RequestAssetMaterialSignal requestMaterialSignal { get; set; }

        [Inject]
        public ResultAssetMaterialSignal resultMaterialSignal { get; set; }

        [Inject]
        public GameShowMiniStoreSignal showMiniStoreSignal { get; set; }

        [Inject]
        public InventoryStateModel inventoryStateModel { get; set; }

        [Inject]
        public GameData gameData { get; set; }

        [Inject]
        public UICategoryItemButtonSelectSignal itemSelectedSignal { get; set; }

        [Inject]
        public RequestPlayAnimSignal requestAnimSignal { get; set; }

        [Inject]
        public IRewardedAds rewardedAds { get; set; }

        [Inject]
        public RequestRefreshButtonRvSignal refreshRvSignal { get; set; }

        [Inject]
        public RequestRewardedAdsSignal requestRvSignal { get; set; }

        [Inject]
        public RewardedAdResultSignal rewardAdResultSignal { get; set; }

        [Inject]
        public SpaCategoryOverSignal categoryOverSignal { get; set; }

        [Inject]
        public SoundManager soundManager { get; set; }

        [Inject]
        public GamePluginManager pluginManager { get; set; }

        [Inject]
        public GameRecordStateModel gameRecord { get; set; }

        [Inject]
        public GenerateStarSingal mGenerateStarSingal { get; set; }

        [Inject]
        public GameRecordStateModel recordStateModel { get; set; }

        /// <summary>
        /// Written by InitLoackStatus and read by OnPointerClick.
        /// </summary>
        private bool mIsUnlocked;
        private bool mIsRvReady;
        /// <summary>
        /// True while this item's texture is meant to be on the character. A click on a selected
        /// item clears it.
        /// </summary>
        private bool mIsSelect = false;
        /// <summary>
        /// The first skinned mesh under the character whose shared material has _DetailTex3. It
        /// stays null if none is found.
        /// </summary>
        private SkinnedMeshRenderer targetMeshRender;
        public GameObject getFreeEffect;
        /// <summary>
        /// Stars for a free item, chosen by makeupSceneTimes: 1 gives 35, 2 gives 13, 3 gives 10,
        /// and any other value gives 5.
        /// </summary>
        int[] starVale = { 35, 13, 10, 5 };
        /// <summary>
        /// Stars for an item that is locked by default, with the same indexing: 1 gives 35, 2 gives
        /// 25, 3 gives 20, and any other value gives 18.
        /// </summary>
        int[] RVstarVale = {35,25,20,18};

        protected override void OnRegister()
        {
            base.OnRegister();
            makeupItemInitSignal.AddListener(Init);
            resultIconSignal.AddListener(InitIcon);
            resultMaterialSignal.AddListener(AddPaintingImage);
            itemSelectedSignal.AddListener(ItemSelectedEvent);
            refreshRvSignal.AddListener(InitLoackStatus);
            // mIsUnlocked still has its default false here, so this hides the lock overlay until
            // InitLoackStatus runs.
            mLockekObj.SetActive(mIsUnlocked);
            mGetFreeObj.SetActive(false);
            // Checks the shared material so the search itself does not create material copies; the
            // first match ends the loop.
            SkinnedMeshRenderer[] meshRenders = dressController.mCharacterTrans.GetComponentsInChildren<SkinnedMeshRenderer>();
            for (int i = 0; i < meshRenders.Length; i++)
            {
                if (meshRenders[i].sharedMaterial.HasProperty("_DetailTex3"))
                {
                    targetMeshRender = meshRenders[i];
                    break;
                }
            }
        }
        protected override void OnUnRegister()
        {
            // Reports this category as finished on teardown, in addition to the report in
            // InitIcon.
            itemInitFinishedSigal.Dispatch(makeupAssetData.targetCategoryType);
            makeupItemInitSignal.RemoveListener(Init);
            resultIconSignal.RemoveListener(InitIcon);
            resultMaterialSignal.RemoveListener(AddPaintingImage);
            itemSelectedSignal.RemoveListener(ItemSelectedEvent);
            refreshRvSignal.RemoveListener(InitLoackStatus);
            getFreeEffect = null;
            targetMeshRender = null;
            // Scene references are cleared on unregister along with the listeners.
            mLockekObj = null;
            mGetFreeObj = null;
            mSelectObj = null;
            base.OnUnRegister();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            soundManager.PlaySound(CustomSoundMapping.Map.CategoryItemButtonClick, SoundLayer.Main);
            if (mIsUnlocked == false)
            {
                if (mIsRvReady)
                {
                    pluginManager.ButtonRvClickedRecord(makeupAssetData.targetCategoryType, makeupAssetData.targetIndex);
                    rewardAdResultSignal.AddListener(RewardResultEvent);
                    requestRvSignal.Dispatch(new GameElementData(GameElementType.Item, makeupAssetData.targetAssetId));
                }
                else
                {
                    showMiniStoreSignal.Dispatch(false);
                }
            }
            else
            {
                // Without a target mesh, clicks on an unlocked item do nothing.
                if (targetMeshRender == null) return;
                // A second click on the selected item unselects it and removes its texture
                // directly, without a broadcast, so the other items are not touched.
                if (mIsSelect)
                {
                    mIsSelect = false;
                    mSelectObj.SetActive(mIsSelect);
                    RemovePaintingImage();
                }
                else
                {
                    // Selection goes through the broadcast, and ItemSelectedEvent then handles
                    // this item and its siblings.
                    itemSelectedSignal.Dispatch(makeupAssetData);
                }
            }
        }

        private void Init(TallenorAssetData pTargetTallenorAssetData)
        {
            makeupAssetData = pTargetTallenorAssetData;
            requestIconSignal.Dispatch(makeupAssetData);
            InitLoackStatus();
            // If this asset was the last one painted, its marker is shown again when the list is
            // rebuilt.
            if (gameData.lastPaintingData == makeupAssetData.targetAssetId)
            {
                mIsSelect = true;
            }
            mSelectObj.SetActive(mIsSelect);
            makeupItemInitSignal.RemoveListener(Init);
        }

        private void InitIcon(TallenorAssetData pData)
        {
            // Icon results for other assets are ignored.
            if (pData.targetAssetId != makeupAssetData.targetAssetId)
            {
                return;
            }
            Sprite tempSprite = new Sprite();
            Texture2D tempTex = pData.targetIcons[0];
            // Builds a sprite from the full first icon texture with a bottom-left pivot.
            tempSprite = Sprite.Create(tempTex, new Rect(0, 0, tempTex.width, tempTex.height), Vector2.zero);
            mTargetImage.sprite = tempSprite;
            mTargetImage.SetNativeSize();
            itemInitFinishedSigal.Dispatch(makeupAssetData.targetCategoryType);
            // Stops listening once this item's icon is in place.
            resultIconSignal.RemoveListener(InitIcon);
        }
        private void InitLoackStatus()
        {
            string temppStr = gameData.GetProductBundleIdentifier(targetProductId);

            // Unlocked if the item is not locked by default, if its product is owned, or if a
            // rewarded unlock was stored for it.
            mIsUnlocked = makeupAssetData.lockDefault == false ? true :
                          inventoryStateModel.HasItem(temppStr) ? true :
                          gameData.GetExistRvButtonData(makeupAssetData.targetAssetId) ? true : false;

            if (mIsUnlocked == false)
            {
                // The ad path requires ads allowed, an ad loaded and no NoAds purchase.
                mIsRvReady = recordStateModel.CanShowAds;
                if (mIsRvReady)
                {
                    mIsRvReady = rewardedAds.IsAdReady();
                    string noAdsID = gameData.GetProductBundleIdentifier(GameProductId.NoAds);
                    if (inventoryStateModel.HasItem(noAdsID)) mIsRvReady = false;
                }
                if (mIsRvReady)
                {
                    pluginManager.ButtonRvAvailableRecord(makeupAssetData.targetCategoryType, makeupAssetData.targetIndex);
                }
                // While locked, exactly one of the lock and "get free" overlays is visible.
                mLockekObj.SetActive(!mIsRvReady);
                mGetFreeObj.SetActive(mIsRvReady);
            }
            else
            {
                mLockekObj.SetActive(false);
                mGetFreeObj.SetActive(false);
            }
        }

        private void RewardResultEvent(bool pResult, GameElementData pData)
        {
            // Only this item's own result is handled, and other results leave the listener in
            // place.
            if (pData.key != makeupAssetData.targetAssetId) return;
            if (pResult)
            {
                if (getFreeEffect != null)
                {
                    GameObject newGet = Instantiate(getFreeEffect);
                    newGet.transform.SetParent(transform);
                    newGet.transform.localPosition = Vector3.zero;
                    newGet.transform.localEulerAngles = Vector3.zero;
                    newGet.transform.localScale = new Vector3(160f, 130f, 1);
                }
                // Stores the rewarded unlock so InitLoackStatus treats the item as unlocked on the
                // refresh below.
                gameData.AddRvGetButtonDatas(makeupAssetData.targetAssetId);
            }
            // Refreshes every item whether the ad succeeded or not.
            refreshRvSignal.Dispatch();
            rewardAdResultSignal.RemoveListener(RewardResultEvent);
        }

        /// <summary>
        /// Handles the material result requested at the end of ItemSelectedEvent and applies it
        /// only when both the category and the asset id match.
        /// </summary>
        private void AddPaintingImage(TallenorAssetData pTallenorAssetData)
        {
            if (pTallenorAssetData.targetCategoryType != makeupAssetData.targetCategoryType) return;
            if (pTallenorAssetData.targetAssetId != makeupAssetData.targetAssetId) return;
            // Does nothing if the first material or its main texture is missing.
            if (pTallenorAssetData.targetMats[0] == null || pTallenorAssetData.targetMats[0].mainTexture == null) return;
            // Asks the character to play its Makeup animation.
            requestAnimSignal.Dispatch(dressController.mCharacterController.selfCharacterName, (int)CharacterAnimationState.Makeup);
            gameData.lastPaintingData = makeupAssetData.targetAssetId;
            // Reading Renderer.material gives this renderer its own material instance, so the
            // shared material is not changed.
            Texture tempOldTex = targetMeshRender.material.GetTexture("_DetailTex3");
            Texture tempTex = pTallenorAssetData.targetMats[0].mainTexture;
            targetMeshRender.material.SetTexture("_DetailTex3", tempTex);
            // The replaced texture is unloaded after the swap so it no longer stays in memory.
            if (tempOldTex != null) Resources.UnloadAsset(tempOldTex);

            // Keeps one record per category, with the newest last. IndexOf is read before Remove
            // deletes the first match at that same index, so the two lists stay aligned. For
            // example, categories [A, B] with names [a, b], then painting x in category A, give
            // [B, A] and [b, x].
            if (gameData.MakeupToolsRecordList.Contains(makeupAssetData.targetCategoryType))
            {
                int tempIndex = gameData.MakeupToolsRecordList.IndexOf(makeupAssetData.targetCategoryType);
                gameData.MakeupToolsRecordList.Remove(makeupAssetData.targetCategoryType);
                gameData.MakeupToolsRecordNameList.RemoveAt(tempIndex);
            }
            gameData.MakeupToolsRecordNameList.Add(makeupAssetData.targetAssetId);
            gameData.MakeupToolsRecordList.Add(makeupAssetData.targetCategoryType);
        }

        private void RemovePaintingImage()
        {
            // Clearing the last painted asset stops Init from showing this item as selected again.
            gameData.lastPaintingData = string.Empty;
            Texture tempOldTex = targetMeshRender.material.GetTexture("_DetailTex3");
            // Removes the painted texture from the mesh and then unloads it.
            targetMeshRender.material.SetTexture("_DetailTex3", null);
            if (tempOldTex != null) Resources.UnloadAsset(tempOldTex);

            // Drops this category's record from both parallel lists at the same index.
            if (gameData.MakeupToolsRecordList.Contains(makeupAssetData.targetCategoryType))
            {
                int tempIndex = gameData.MakeupToolsRecordList.IndexOf(makeupAssetData.targetCategoryType);
                gameData.MakeupToolsRecordList.Remove(makeupAssetData.targetCategoryType);
                gameData.MakeupToolsRecordNameList.RemoveAt(tempIndex);
            }
        }

        /// <summary>
        /// Runs in every item of the category, and each one sets its marker by comparing asset ids.
        /// </summary>
        private void ItemSelectedEvent(TallenorAssetData pTargetAssetData)
        {
            if (pTargetAssetData.targetCategoryType != makeupAssetData.targetCategoryType) return;
            // Unlike a click on a selected item, a repeated selection here repeats the camera move
            // and the material request.
            mIsSelect = pTargetAssetData.targetAssetId == makeupAssetData.targetAssetId;
            mSelectObj.SetActive(mIsSelect);
            if (!mIsSelect) return;
            // Stars are awarded only the first time an asset is chosen, which
            // dressController.changedDress tracks.
            if (!dressController.changedDress.Contains(makeupAssetData.targetAssetId))
            {
                int tempInt = 0;
                if (makeupAssetData.lockDefault)
                {
                    // For example, with makeupSceneTimes at 2, a locked-by-default item gives
                    // RVstarVale[1] = 25, and a value of 0 or 5 falls to the default of 18.
                    switch (gameRecord.makeupSceneTimes)
                    {
                        case 1: tempInt = RVstarVale[0]; break;
                        case 2: tempInt = RVstarVale[1]; break;
                        case 3: tempInt = RVstarVale[2]; break;
                        default: tempInt = RVstarVale[3]; break;
                    }
                    // Locked-by-default items pass 7 as the first argument and free items pass 5.
                    mGenerateStarSingal.Dispatch(7, tempInt);
                }
                else
                {
                    switch (gameRecord.makeupSceneTimes)
                    {
                        case 1: tempInt = starVale[0]; break;
                        case 2: tempInt = starVale[1]; break;
                        case 3: tempInt = starVale[2]; break;
                        default: tempInt = starVale[3]; break;
                    }
                    mGenerateStarSingal.Dispatch(5, tempInt);
                }
                // Recording the asset prevents a second award for it.
                dressController.changedDress.Add(makeupAssetData.targetAssetId);
            }
            // Reports this category as done before moving the camera.
            categoryOverSignal.Dispatch(makeupAssetData.targetCategoryType);
            // Tweens the camera over 0.3 s, while the field of view switches immediately.
            LeanTween.moveLocal(Camera.main.gameObject, gameData.GetCategoryTypeCamPos(makeupAssetData.targetCategoryType), 0.3f).setEase(LeanTweenType.easeOutQuad);
            Camera.main.fieldOfView = gameData.GetCategoryTypeCamView(makeupAssetData.targetCategoryType);
            dressController.mCurCharacterController.MakeCharacterFaceToCamera(null, null);

            // The texture is applied once the material result reaches AddPaintingImage.
            requestMaterialSignal.Dispatch(makeupAssetData);
        }
    }
}
