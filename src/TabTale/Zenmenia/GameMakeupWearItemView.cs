/*
 * A clickable makeup item button. Once Init receives its asset data, the button works out whether
 * the item is unlocked, requests its icon, and then follows selection changes in its category.
 * Clicking a locked item requests a rewarded ad when one can be offered, and otherwise opens the
 * mini store. A successful ad result records the item as ad-unlocked and broadcasts a refresh, so
 * every listening button re-runs its lock check. Clicking an unlocked item takes it off if it is
 * worn; otherwise it wears it, moves the camera to the category's view and, the first time each
 * asset goes into dressController.changedDress, dispatches a star reward.
 */
using UnityEngine;
using UnityEngine.UI;
using TabTale;
using UnityEngine.EventSystems;

namespace TabTale.Zenmenia
{	
	public class GameMakeupWearItemView : GameView, IPointerClickHandler
    {
		/// <summary>
		/// Shown when the item is locked and no rewarded ad can be offered; mGetFreeObj is shown
		/// instead when one can, and both are hidden once the item is unlocked.
		/// </summary>
		public GameObject mLockekObj;
		public GameObject mGetFreeObj;
		public GameObject mSelectObj;
		public Image mTargetImage;
		/// <summary>
		/// Product whose ownership unlocks locked-by-default items in InitLoackStatus.
		/// </summary>
		public GameProductId targetProductId = GameProductId.AllItems;
        /// <summary>
        /// Optional effect prefab spawned on this button after a successful rewarded ad.
        /// </summary>
        public GameObject getFreeEffect;

        /// <summary>
        /// Star rewards for wearing an item that is not locked by default, looked up by
        /// gameRecord.makeupSceneTimes: 1 gives 35, 2 gives 13, 3 gives 10 and any other value
        /// gives 5.
        /// </summary>
        private int[] starVale = new int[] { 35, 13, 10, 5 };
        /// <summary>
        /// Same lookup for locked-by-default items: 1 gives 35, 2 gives 25, 3 gives 20, anything
        /// else 18.
        /// </summary>
        private int[] RVstarVale = new int[] { 35, 25, 20, 18 };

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
		public InventoryStateModel inventoryStateModel { get; set; }
        [Inject]
        public TabTale.Publishing.IRewardedAds rewardedAds { get; set; }
        [Inject]
        public GameShowMiniStoreSignal showMiniStoreSignal { get; set; }
        [Inject]
        public GameData gameData { get; set; }
        [Inject]
        public UICategoryItemButtonSelectSignal itemSelectSignal { get; set; }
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
		/// mIsUnlocked and mIsRvReady are set by InitLoackStatus and decide what OnPointerClick
		/// does; mIsSelect tells whether this asset is the one worn in its category.
		/// </summary>
		private bool mIsUnlocked;
        private bool mIsRvReady;
		private bool mIsSelect;
		/// <summary>
		/// Subscribes before any item data arrives and hides all three state objects until
		/// InitLoackStatus and the selection checks decide what to show.
		/// </summary>
		protected override void OnRegister()
		{
			base.OnRegister();

			makeupItemInitSignal.AddListener(Init);
			resultIconSignal.AddListener(InitIcon);
            itemSelectSignal.AddListener(ItemButtonSelectedEvent);
            // A refresh reruns the lock check, so one button's ad result updates every button
            // still listening.
            refreshRvSignal.AddListener(InitLoackStatus);

			mLockekObj.SetActive(false);
            mGetFreeObj.SetActive(false);
			mSelectObj.SetActive(false);

        }

		/// <summary>
		/// Dispatches the init-finished signal for this category once more on teardown, then drops
		/// the four listeners added in OnRegister.
		/// </summary>
		protected override void OnUnRegister()
		{
            getFreeEffect = null;
			itemInitFinishedSigal.Dispatch(makeupAssetData.targetCategoryType);
			makeupItemInitSignal.RemoveListener(Init);
			resultIconSignal.RemoveListener(InitIcon);
            itemSelectSignal.RemoveListener(ItemButtonSelectedEvent);
            refreshRvSignal.RemoveListener(InitLoackStatus);
			base.OnUnRegister();
		}

		public void OnPointerClick(PointerEventData eventData)
		{
            //PLAY SOUND
            soundManager.PlaySound(CustomSoundMapping.Map.CategoryItemButtonClick, SoundLayer.Main);
            

            if (!mIsUnlocked)
            {
                if (mIsRvReady)
                {
                    pluginManager.ButtonRvClickedRecord(makeupAssetData.targetCategoryType, makeupAssetData.targetIndex);
                    // Subscribed only while an ad requested from this button is pending;
                    // RewardResultEvent ignores results for other assets and unsubscribes once its
                    // own arrives.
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
                if (mIsSelect)
                {
                    dressController.mCurCharacterController.RemoveClothByClothAssetData(makeupAssetData);
                }
                else
                {
                    // changedDress holds every asset already rewarded, so stars are paid once per
                    // asset however often it is put on again.
                    if (!dressController.changedDress.Contains(makeupAssetData.targetAssetId))
                    {
                        int starCount = 0;
                        if (makeupAssetData.lockDefault)
                        {
                            // Example: on the second makeup scene a locked-by-default item
                            // dispatches 7 with RVstarVale[1] = 25, while an ordinary item
                            // dispatches 5 with starVale[1] = 13.
                            switch (gameRecord.makeupSceneTimes)
                            {
                                case 1:
                                    starCount = RVstarVale[0];
                                    break;
                                case 2:
                                    starCount = RVstarVale[1];
                                    break;
                                case 3:
                                    starCount = RVstarVale[2];
                                    break;
                                default:
                                    starCount = RVstarVale[3];
                                    break;
                            }
                            mGenerateStarSingal.Dispatch(7, starCount);
                        }
                        else
                        {
                            switch (gameRecord.makeupSceneTimes)
                            {
                                case 1:
                                    starCount = starVale[0];
                                    break;
                                case 2:
                                    starCount = starVale[1];
                                    break;
                                case 3:
                                    starCount = starVale[2];
                                    break;
                                default:
                                    starCount = starVale[3];
                                    break;
                            }
                            mGenerateStarSingal.Dispatch(5, starCount);
                        }
                        dressController.changedDress.Add(makeupAssetData.targetAssetId);
                    }

                    // The camera glides to the category's position over 0.3 s while the field of
                    // view changes at once.
                    LeanTween.moveLocal(Camera.main.gameObject, gameData.GetCategoryTypeCamPos(makeupAssetData.targetCategoryType), 0.3f).setEase(LeanTweenType.easeOutQuad);
                    Camera.main.fieldOfView = gameData.GetCategoryTypeCamView(makeupAssetData.targetCategoryType);
					
                    dressController.mCurCharacterController.MakeCharacterFaceToCamera();
                    dressController.mCurCharacterController.RequestNewClothByClothAssetData(makeupAssetData);
                }
            }
		}

		/// <summary>
		/// Sets the asset data, applies the lock state and asks for the icon, then unsubscribes, so
		/// only the first init broadcast this button hears sets its data.
		/// </summary>
		private void Init(TallenorAssetData pTargetTallenorAssetData)
		{
			makeupAssetData = pTargetTallenorAssetData;
			InitLoackStatus();
			
			requestIconSignal.Dispatch(makeupAssetData);
			makeupItemInitSignal.RemoveListener(Init);
		}
		
		/// <summary>
		/// Icon results are broadcast to all buttons, so the asset id check keeps each button to
		/// its own icon. The first texture becomes a sprite with its pivot at the bottom-left
		/// corner, shown at native size.
		/// </summary>
		private void InitIcon(TallenorAssetData pData)
		{
			if (pData.targetAssetId != makeupAssetData.targetAssetId)
			{
				return;
			}
			
			Sprite sp = new Sprite ();
			Texture2D t = pData.targetIcons[0];
			sp = Sprite.Create(t, new Rect (0, 0, t.width, t.height), Vector2.zero);
			mTargetImage.sprite = sp;
			mTargetImage.SetNativeSize ();
			
			// Selection state and the finished signal wait until the icon is in place; dropping
			// the listener afterwards keeps later results away from this button.
			InitButtonSelectStatus ();
			itemInitFinishedSigal.Dispatch (makeupAssetData.targetCategoryType);
			resultIconSignal.RemoveListener(InitIcon);
		}
		
		/// <summary>
		/// Leaves mIsSelect unchanged when there is no current character or no dress status for the
		/// category.
		/// </summary>
		private void InitButtonSelectStatus()
		{
			if (dressController.mCurCharacterController == null)
			{
				return;
			}

		    var status = dressController.mCurCharacterController.GetDressupStatusRef(makeupAssetData.targetCategoryType);

            if (status == null)
            {
                return;
            }
            
			mIsSelect = dressController.mCurCharacterController.GetDressupStatusRef(makeupAssetData.targetCategoryType).targetAssetId == makeupAssetData.targetAssetId;
			mSelectObj.SetActive(mIsSelect);
		}

		/// <summary>
		/// Items not locked by default are always unlocked. A locked-by-default item counts as
		/// unlocked if the targetProductId bundle is owned, if gameData holds an earlier
		/// rewarded-ad unlock for it, or if it is a default dress.
		/// </summary>
		private void InitLoackStatus()
		{
            string pId = gameData.GetProductBundleIdentifier(targetProductId);
            mIsUnlocked = makeupAssetData.lockDefault ? inventoryStateModel.HasItem(pId) || gameData.GetExistRvButtonData(makeupAssetData.targetAssetId) || gameData.IsDefaultDress(makeupAssetData.targetAssetId) : true;

			if(!mIsUnlocked)
            {
                // An ad is offered only if the record model allows ads, the ad service reports one
                // ready, and the no-ads product is not owned; failing any of these shows the lock
                // instead.
                mIsRvReady = recordStateModel.CanShowAds;
                if (mIsRvReady)
                {
                    mIsRvReady = rewardedAds.IsAdReady();
                    string NoAdsId = gameData.GetProductBundleIdentifier(GameProductId.NoAds);
                    if (inventoryStateModel.HasItem(NoAdsId))
                    {
                        mIsRvReady = false;
                    }
                }
                if (mIsRvReady)
                {
                    // Availability is logged every time this check runs with an ad ready,
                    // refreshes included.
                    pluginManager.ButtonRvAvailableRecord(makeupAssetData.targetCategoryType, makeupAssetData.targetIndex);
                }
                mLockekObj.SetActive(!mIsRvReady);
                mGetFreeObj.SetActive(mIsRvReady);
			}
			else
			{
				mLockekObj.SetActive(false);
                mGetFreeObj.SetActive(false);
			}
		}

        /// <summary>
        /// On success it spawns the optional effect as a child at this button's origin, scaled 160
        /// by 130, and records the asset as ad-unlocked. On success or failure it then broadcasts a
        /// refresh, so InitLoackStatus reruns on the listening buttons.
        /// </summary>
        private void RewardResultEvent(bool pResult, GameElementData pData)
        {
            if (pData.key != makeupAssetData.targetAssetId)
            {
                return;
            }
            if (pResult)
            {
                if (getFreeEffect != null)
                {
                    GameObject effect = Instantiate(getFreeEffect);
                    effect.transform.SetParent(transform);
                    effect.transform.localPosition = Vector3.zero;
                    effect.transform.localEulerAngles = Vector3.zero;
                    effect.transform.localScale = new Vector3(160f, 130f, 1f);
                }

                gameData.AddRvGetButtonDatas(makeupAssetData.targetAssetId);
            }
            refreshRvSignal.Dispatch();
            rewardAdResultSignal.RemoveListener(RewardResultEvent);
        }

        /// <summary>
        /// Selection is broadcast per category, so items in other categories ignore it; within the
        /// category only the matching asset shows as selected, and that one dispatches
        /// categoryOverSignal.
        /// </summary>
        private void ItemButtonSelectedEvent(TallenorAssetData pTargetAssetData)
        {
            if (pTargetAssetData.targetCategoryType != makeupAssetData.targetCategoryType)
            {
                return;
            }

            mIsSelect = pTargetAssetData.targetAssetId == makeupAssetData.targetAssetId;
            mSelectObj.SetActive(mIsSelect);
            if (mIsSelect)
            {
                categoryOverSignal.Dispatch(makeupAssetData.targetCategoryType);
            }
        }
    }
}
