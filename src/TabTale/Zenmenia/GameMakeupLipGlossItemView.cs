/*
 * Drives one selectable makeup item button in a category list, with two icon images, a lock
 * overlay, a "get free" overlay and a selection marker. Init receives the item's asset data by
 * signal, works out whether it is unlocked or can be unlocked by a rewarded ad, then requests its
 * icons, which arrive in InitIcon. OnPointerClick reads the mIsUnlocked and mIsRvReady flags that
 * InitLoackStatus sets. A click either requests an ad, opens the mini store, or broadcasts a
 * selection. Every item in the category receives that broadcast in ItemButtonSelectEvent, and only
 * the chosen item moves the camera and starts the drag tool.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using strange.extensions.context.impl;
using TabTale.Plugins.Ads;
using TabTale;
using TabTale.Publishing;

namespace TabTale.Zenmenia
{
    public class GameMakeupLipGlossItemView :GameView, IPointerClickHandler
    {
        /// <summary>
        /// Lock overlay, shown when the item is locked and no rewarded ad can be offered.
        /// </summary>
        public GameObject mLockekObj;
        /// <summary>
        /// "Get free" overlay, shown instead of the lock when a rewarded ad is ready.
        /// </summary>
        public GameObject mGetFreeObj;
        public GameObject mSelectObj;
        /// <summary>
        /// Owning this product in the inventory unlocks the item; it defaults to AllItems.
        /// </summary>
        public GameProductId targetProductId = GameProductId.AllItems;
        public Image mTargetImage;
        /// <summary>
        /// Gets the second icon texture and is hidden while the item is selected.
        /// </summary>
        public Image mTargetImage2;

        [Inject]
        public TallenorAssetData makeupAssetData{ get; set; }

        [Inject]
        public InitUICategoryItemButtonSignal makeupItemInitSignal{ get; set; }

        [Inject]
        public GamePlayerDressController dressController { get; set;}

        [Inject]
        public RequestAssetIconSignal requestIconSignal { get; set; }

        [Inject]
        public ResultAssetIconSignal resultIconSignal { get; set; }

        [Inject]
        public UIItemInitFinishedSignal itemInitFinishedSigal{ get; set;}

        [Inject]
        public GameShowMiniStoreSignal showMiniStoreSignal{ get; set; }

        [Inject]
        public InventoryStateModel inventoryStateModel{ get; set; }

        [Inject]
        public InitMakeupDragToolViewSignal initMakeupDragToolSignal{ get; set; }

        [Inject]
        public GameData gameData{ get; set; }

        [Inject]
        public IRewardedAds rewardedAds { get; set;}

        [Inject]
        public GameRecordStateModel recordStateModel { get; set;}

        [Inject]
        public UICategoryItemButtonSelectSignal itemSelectSignal{ get; set; }
    
        [Inject]
        public RequestRefreshButtonRvSignal refreshRvSignal{ get; set; }

        [Inject]
        public RequestRewardedAdsSignal requestRvSignal{ get; set; }

        [Inject]
        public RewardedAdResultSignal rewardAdResultSignal{ get; set; }

        [Inject]
        public SoundManager soundManager{ get; set; }

        [Inject]
        public GamePluginManager pluginManager { get; set;}

        /// <summary>
        /// Written by InitLoackStatus and read by OnPointerClick to choose the click outcome.
        /// </summary>
        private bool mIsUnlocked;
        private bool mIsRvReady;
        /// <summary>
        /// Last known selection state, used to ignore selection events that change nothing.
        /// </summary>
        private bool isSelect = false;
        /// <summary>
        /// Optional prefab spawned on this button after a successful rewarded ad.
        /// </summary>
        public GameObject getFreeEffect;

        protected override void OnRegister()
        {
            base.OnRegister();
            // Init unsubscribes itself, so only the first init dispatch this view sees configures
            // it.
            makeupItemInitSignal.AddListener(Init);
            resultIconSignal.AddListener(InitIcon);
            itemSelectSignal.AddListener(ItemButtonSelectEvent);
            // After any ad result the refresh signal reaches every registered item, so each one
            // recomputes its own lock state.
            refreshRvSignal.AddListener(InitLoackStatus);
            // The overlays stay hidden until Init has computed the real state.
            mLockekObj.SetActive(false);
            mGetFreeObj.SetActive(false);
            mSelectObj.SetActive(false);
        }
        protected override void OnUnRegister()
        {
            getFreeEffect =null;
            // The finished signal is sent here as well as in InitIcon, so a listener can receive
            // it twice for the same item.
            itemInitFinishedSigal.Dispatch(makeupAssetData.targetCategoryType);
            makeupItemInitSignal.RemoveListener(Init);
            resultIconSignal.RemoveListener(InitIcon);
            itemSelectSignal.RemoveListener(ItemButtonSelectEvent);
            refreshRvSignal.RemoveListener(InitLoackStatus);
            base.OnUnRegister();
        }
	
	    public void OnPointerClick (PointerEventData eventData)
	    {
            soundManager.PlaySound(CustomSoundMapping.Map.CategoryItemButtonClick, SoundLayer.Main);

            // A locked item with an ad ready requests the ad. A locked item with no ad opens the
            // mini store. An unlocked item is selected.
            if (mIsUnlocked==false)
            {
                if (mIsRvReady)
                {
                    pluginManager.ButtonRvClickedRecord(makeupAssetData.targetCategoryType, makeupAssetData.targetIndex);
                    // The listener is added on each click and removed once this item's own result
                    // arrives in RewardResultEvent.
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
                // The selection comes back to this item, and to its siblings, through
                // ItemButtonSelectEvent.
                itemSelectSignal.Dispatch(makeupAssetData);
            }
         }

        #region init
        private void Init(TallenorAssetData pTargetTallenorAssetData)
        {
            makeupAssetData = pTargetTallenorAssetData;
            InitLoackStatus();
            requestIconSignal.Dispatch(makeupAssetData);
            makeupItemInitSignal.RemoveListener(Init);
        }

        private void InitIcon(TallenorAssetData pData)
        {
            // Icon results are shared by all items, so a result is only used when its asset id
            // matches this item.
            if (pData.targetAssetId != makeupAssetData.targetAssetId)
            {
                return;
            }
            Sprite tempSprite = new Sprite();
            // targetIcons must hold at least two textures, because index 0 fills the first image
            // and index 1 fills the second.
            Texture2D tempTex = pData.targetIcons[0];
            // A pivot of Vector2.zero puts the sprite's origin at its bottom-left corner.
            tempSprite = Sprite.Create(tempTex, new Rect(0, 0, tempTex.width, tempTex.height), Vector2.zero);
            mTargetImage.sprite = tempSprite;
            mTargetImage.SetNativeSize();

            tempTex = pData.targetIcons[1];
            tempSprite = Sprite.Create(tempTex, new Rect(0, 0, tempTex.width, tempTex.height), Vector2.zero);
            mTargetImage2.sprite = tempSprite;
            mTargetImage2.SetNativeSize();

            // Unsubscribing after the matching result means later icon results for other items are
            // not examined.
            resultIconSignal.RemoveListener(InitIcon);
            itemInitFinishedSigal.Dispatch(makeupAssetData.targetCategoryType);
        }
        #endregion

        private void InitLoackStatus()
        {
            string temppStr = gameData.GetProductBundleIdentifier(targetProductId);
            // Any one of three checks unlocks the item: it is not locked by default, its product
            // is owned, or a rewarded unlock was stored for it. For example, if lockDefault is
            // true, nothing was bought and AddRvGetButtonDatas ran earlier for this id, the item
            // is unlocked.
            mIsUnlocked = makeupAssetData.lockDefault == false ? true :
                          inventoryStateModel.HasItem(temppStr)  ? true :
                          gameData.GetExistRvButtonData(makeupAssetData.targetAssetId) ? true : false;
            
            if (mIsUnlocked == false)
            {
                // An ad is offered only if ads are allowed, an ad is loaded, and the NoAds product
                // is not owned.
                mIsRvReady = recordStateModel.CanShowAds;
                if(mIsRvReady)
                {
                    mIsRvReady = rewardedAds.IsAdReady();
                    string noAdsID = gameData.GetProductBundleIdentifier(GameProductId.NoAds);
                    if (inventoryStateModel.HasItem(noAdsID)) mIsRvReady = false;
                }
                if (mIsRvReady)
                {
                    pluginManager.ButtonRvAvailableRecord(makeupAssetData.targetCategoryType, makeupAssetData.targetIndex);
                }
                // While locked, exactly one of the two overlays is active.
                mLockekObj.SetActive(!mIsRvReady);
                mGetFreeObj.SetActive(mIsRvReady);
            }
            else
            {
                mLockekObj.SetActive(false);
                mGetFreeObj.SetActive(false);
            }
        }

        private void RewardResultEvent(bool pResult,GameElementData pData)
        {
            // Results for other items return early and keep this listener attached until this
            // item's own result arrives.
            if (pData.key != makeupAssetData.targetAssetId) return;
            if(pResult)
            {
                if (getFreeEffect != null)
                {
                    GameObject newGet = Instantiate(getFreeEffect);
                    newGet.transform.SetParent(transform);
                    newGet.transform.localPosition = Vector3.zero;
                    newGet.transform.localEulerAngles = Vector3.zero;
                    newGet.transform.localScale = new Vector3(160f, 130f, 1);
                }
                // Storing the rewarded unlock makes the third check in InitLoackStatus pass from
                // now on.
                gameData.AddRvGetButtonDatas(makeupAssetData.targetAssetId);
            }
            // The refresh runs on success and on failure, so every button shows the current ad
            // availability.
            refreshRvSignal.Dispatch();
            rewardAdResultSignal.RemoveListener(RewardResultEvent);
        }

        private void ItemButtonSelectEvent(TallenorAssetData pTargetSelectData)
        {
            if (pTargetSelectData.targetCategoryType != makeupAssetData.targetCategoryType) return;
            bool temppIsSelcet = (pTargetSelectData.targetAssetId == makeupAssetData.targetAssetId);
            // Repeating the current state returns here, so reselecting the selected item does not
            // tween the camera again.
            if(temppIsSelcet==isSelect) return;
            isSelect = temppIsSelcet;
            mSelectObj.SetActive(isSelect);
            if(isSelect) mTargetImage2.enabled = false;
            else         mTargetImage2.enabled = true;
            // Only the item that has just become selected goes on to move the camera.
            if(!temppIsSelcet) return;

            // Tweens the camera over 0.3 s to the category's position, while the field of view
            // changes at once.
            LeanTween.moveLocal(Camera.main.gameObject, gameData.GetCategoryTypeCamPos(makeupAssetData.targetCategoryType), 0.3f).setEase(LeanTweenType.easeOutQuad);
            Camera.main.fieldOfView = gameData.GetCategoryTypeCamView(makeupAssetData.targetCategoryType);
            dressController.mCurCharacterController.MakeCharacterFaceToCamera(null,null);

            // Hands the selected asset to the drag tool view so it can be applied to the
            // character.
            initMakeupDragToolSignal.Dispatch(makeupAssetData);
        }
    }
}
