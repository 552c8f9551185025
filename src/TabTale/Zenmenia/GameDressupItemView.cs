/*
 * Each item button takes the first InitUICategoryItemButtonSignal it hears after registering and
 * then stops listening, so buttons created one after another each take the next asset. It then
 * works out its lock state, asks for its icon and keeps its chosen marker in step with selections
 * in its own category. A locked item opens a rewarded ad when one is ready, otherwise the mini
 * store. A granted reward records the item as unlocked, and RequestRefreshButtonRvSignal makes
 * every button work out its lock state again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// A dress-up item button (UIPrefabs/Dressup_Item_button), as the make-up wear item: it takes its item from
	/// InitUICategoryItemButtonSignal, shows its icon, lock and chosen state; a click puts the item on (and the
	/// character plays a dress pose for its category); the worn item asks again and changes nothing. The camera
	/// stays where the dress-up category put it.
	/// </summary>
	public class GameDressupItemView : GameView, IPointerClickHandler
	{
		public GameObject mLockekObj;
		public GameObject mGetFreeObj;
		public GameObject mSelectObj;
		public Image mTargetImage;
		public GameProductId targetProductId = GameProductId.AllItems;

		[Inject]
		public TallenorAssetData dressAssetData { get; set; }
		[Inject]
		public InitUICategoryItemButtonSignal itemInitSignal { get; set; }
		[Inject]
		public GamePlayerDressController dressController { get; set; }
		[Inject]
		public RequestAssetIconSignal requestIconSignal { get; set; }
		[Inject]
		public ResultAssetIconSignal resultIconSignal { get; set; }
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
		public DressAniPlaySignal dressAniPlaySignal { get; set; }
		[Inject]
		public SoundManager soundManager { get; set; }
		[Inject]
		public GamePluginManager pluginManager { get; set; }
		[Inject]
		public GameRecordStateModel recordStateModel { get; set; }

		/// <summary>
		/// True for any item with lockDefault false; a locked item only once the targetProductId
		/// purchase is owned, a reward was recorded for it or it is a default dress.
		/// </summary>
		private bool mIsUnlocked;
		/// <summary>
		/// Only set while locked: an ad is ready, ads may be shown and NoAds is not owned.
		/// </summary>
		private bool mIsRvReady;

		protected override void OnRegister()
		{
			base.OnRegister();
			itemInitSignal.AddListener(Init);
			resultIconSignal.AddListener(InitIcon);
			itemSelectSignal.AddListener(ItemButtonSelectedEvent);
			refreshRvSignal.AddListener(InitLockStatus);
			// All markers start hidden until InitLockStatus and InitIcon decide them.
			mLockekObj.SetActive(false);
			mGetFreeObj.SetActive(false);
			mSelectObj.SetActive(false);
		}

		protected override void OnUnRegister()
		{
			itemInitSignal.RemoveListener(Init);
			resultIconSignal.RemoveListener(InitIcon);
			itemSelectSignal.RemoveListener(ItemButtonSelectedEvent);
			refreshRvSignal.RemoveListener(InitLockStatus);
			base.OnUnRegister();
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			soundManager.PlaySound(CustomSoundMapping.Map.CategoryItemButtonClick, SoundLayer.Main);
			if (!mIsUnlocked)
			{
				if (mIsRvReady)
				{
					pluginManager.ButtonRvClickedRecord(dressAssetData.targetCategoryType, dressAssetData.targetIndex);
					// The result listener is added on the click and removed once the result for
					// this item arrives.
					rewardAdResultSignal.AddListener(RewardResultEvent);
					requestRvSignal.Dispatch(new GameElementData(GameElementType.Item, dressAssetData.targetAssetId));
				}
				else
				{
					showMiniStoreSignal.Dispatch(false);
				}
			}
			else
			{
				dressController.mCurCharacterController.MakeCharacterFaceToCamera();
				dressController.mCurCharacterController.RequestNewClothByClothAssetData(dressAssetData);
				// The pose is picked by the category's enum name as a string, e.g.
				// "Dressup_Shoes".
				dressAniPlaySignal.Dispatch(dressAssetData.targetCategoryType.ToString());
			}
		}

		private void Init(TallenorAssetData pTargetData)
		{
			dressAssetData = pTargetData;
			InitLockStatus();
			requestIconSignal.Dispatch(dressAssetData);
			// Dropping the listener after the first data lets the next button created take the
			// next dispatch instead of every button taking each one.
			itemInitSignal.RemoveListener(Init);
		}

		private void InitIcon(TallenorAssetData pData)
		{
			// Icon results are broadcast to all buttons; only the one with the same asset id uses
			// this one.
			if (pData.targetAssetId != dressAssetData.targetAssetId)
				return;
			// Only the first icon is used; the pivot Vector2.zero is the sprite's bottom-left
			// corner, and SetNativeSize sizes the image to the texture.
			Texture2D t = pData.targetIcons[0];
			mTargetImage.sprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), Vector2.zero);
			mTargetImage.SetNativeSize();
			resultIconSignal.RemoveListener(InitIcon);
			// With no current character, or nothing worn in this category, the chosen marker stays
			// hidden.
			if (dressController.mCurCharacterController == null)
				return;
			TallenorAssetData worn = dressController.mCurCharacterController.GetDressupStatusRef(dressAssetData.targetCategoryType);
			if (worn == null)
				return;
			mSelectObj.SetActive(worn.targetAssetId == dressAssetData.targetAssetId);
		}

		private void InitLockStatus()
		{
			string pId = gameData.GetProductBundleIdentifier(targetProductId);
			// E.g. lockDefault true, AllItems not owned, no reward recorded and not a default
			// dress gives locked; lockDefault false gives unlocked whatever else holds.
			mIsUnlocked = dressAssetData.lockDefault ? inventoryStateModel.HasItem(pId) || gameData.GetExistRvButtonData(dressAssetData.targetAssetId) || gameData.IsDefaultDress(dressAssetData.targetAssetId) : true;
			mIsRvReady = false;
			// A ready ad is recorded as available for this category and index each time the lock
			// state is worked out.
			if (!mIsUnlocked && recordStateModel.CanShowAds)
			{
				mIsRvReady = rewardedAds.IsAdReady() && !inventoryStateModel.HasItem(gameData.GetProductBundleIdentifier(GameProductId.NoAds));
				if (mIsRvReady)
					pluginManager.ButtonRvAvailableRecord(dressAssetData.targetCategoryType, dressAssetData.targetIndex);
			}
			// A locked item shows exactly one of the lock and get-free markers; an unlocked item
			// shows neither.
			mLockekObj.SetActive(!mIsUnlocked && !mIsRvReady);
			mGetFreeObj.SetActive(!mIsUnlocked && mIsRvReady);
		}

		private void RewardResultEvent(bool pResult, GameElementData pData)
		{
			// Results for other items are ignored and leave this listener in place.
			if (pData.key != dressAssetData.targetAssetId)
				return;
			if (pResult)
				gameData.AddRvGetButtonDatas(dressAssetData.targetAssetId);
			// Every button refreshes, on failure as well, so ad readiness is read again
			// everywhere.
			refreshRvSignal.Dispatch();
			rewardAdResultSignal.RemoveListener(RewardResultEvent);
		}

		private void ItemButtonSelectedEvent(TallenorAssetData pTargetData)
		{
			if (pTargetData.targetCategoryType != dressAssetData.targetCategoryType)
				return;
			// Only buttons of the same category react, so a selection elsewhere leaves this marker
			// unchanged.
			mSelectObj.SetActive(pTargetData.targetAssetId == dressAssetData.targetAssetId);
		}
	}
}
