/*
 * Drives one selectable dance item button. A lock state, computed in OnRegister and on each
 * refresh signal, decides what a click does. A locked item requests a rewarded video if ads are
 * allowed and one is ready, and otherwise opens the mini store for the UltimateDance product. An
 * unlocked item broadcasts its step and name on the shared item signal. Every item of that step
 * reacts by toggling its select effect and, when recordSelect is set, adding or removing its name
 * in the design-stage list, which Init reads to restore selection. A successful reward records the
 * item as unlocked and triggers a refresh of all items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using strange.extensions.signal;
using strange.extensions.mediation;
using TabTale;

namespace TabTale.Zenmenia {
	public class DanceUIItemView : GameView , IPointerClickHandler , IPointerDownHandler , IPointerUpHandler {

		/// <summary>
		/// Analytics event name and keys, logged with rvFlurryValue when a video is shown as
		/// available and when it is clicked.
		/// </summary>
		const string rvFlurryEvent = "Rewarded_Videos";
		const string rvFlurryAvailKey = "Video_Available_Impression";
		const string rvFlurryClickKye = "Video_Clicked";

	//-------------- inject
		[Inject]
		public GameData gameData { get; set; }

		[Inject]
		public SoundManager soundManager { get; set; }

		[Inject]
		public InventoryStateModel inventoryStateModel { get; set; }

		[Inject]
		public GameShowMiniStoreSignal showMiniStoreSignal { get; set; }

		[Inject]
		public TabTale.Publishing.IRewardedAds rewardedAds { get; set; }

		[Inject]
		public RequestRefreshButtonRvSignal refreshRvSignal { get; set; }

		[Inject]
		public RequestRewardedAdsSignal requestRvSignal { get; set; }

		[Inject]
		public RewardedAdResultSignal rewardAdResultSignal { get; set; }

		[Inject]
        public GamePluginManager pluginManager { get; set; }

		[Inject]
		public GameRecordStateModel recordStateModel { get; set; }


	//-------------- private

		[SerializeField]
		private DanceStep targetDanceStep;

		[SerializeField]
		private bool enableUnSelect;

		[SerializeField]
		private bool isLocked;

		[SerializeField]
		private bool workUnderSelect;

		[SerializeField]
		private bool useScale;

		[SerializeField]
		private string selfName = string.Empty;

		[SerializeField]
		private bool recordSelect = true;

		//可获得rv奖励的道具
		public bool neverLocked = true;
		private bool mIsRvReady = false;

		public GameObject selectEffectObj;

		private bool isSelect;
		//-------------------
		public GameObject lockEffectObj;

		//rv视频显示
		public GameObject getFreeObj;
		public GameObject getFreeEffect;
		//--------------------

		public bool isDesignStage;

		public string rvFlurryValue = "Theatre";

		/// <summary>
		/// Scale applied while pressed when useScale is set; recordScale keeps the OnRegister scale
		/// so release can restore it.
		/// </summary>
		public Vector3 toScale = Vector3.one * 1.1f;
		private Vector3 recordScale = Vector3.one;

		protected override void OnRegister()
		{
			base.OnRegister ();
			// Saved before any press can change it.
			recordScale = transform.localScale;

			gameData.curDanceItemSelectSignal.AddListener (OnButtonSelectedEvent);

			refreshRvSignal.AddListener (InitLoackStatus);

			if(lockEffectObj != null)
				lockEffectObj.SetActive (false);

			if(getFreeObj != null)
				getFreeObj.SetActive (false);
			
			// Effects are hidden first, then the lock state turns on whichever one applies.
			InitLoackStatus ();

			Init ();
		}

		protected override void OnUnRegister()
		{
			selectEffectObj = null;
			lockEffectObj = null;
			getFreeObj = null;
			getFreeEffect = null;

			refreshRvSignal.RemoveListener (InitLoackStatus);

			gameData.curDanceItemSelectSignal.RemoveListener (OnButtonSelectedEvent);
			base.OnUnRegister ();
		}


		private void Init()
		{
			if(recordSelect)
			{
				// Restores selection from the names saved in the design-stage list.
				isSelect = gameData.listDesignStageData.Contains (selfName);
			}

			if(selectEffectObj != null)
				selectEffectObj.SetActive (isSelect);
		}





		public void OnPointerClick(PointerEventData eventData)
		{
			///dance音效

			if(isDesignStage)
			{
				soundManager.PlaySound (CustomSoundMapping.Map.ShowDesignStage, SoundLayer.Main, false);
			}
			else
			{
				soundManager.PlaySound (CustomSoundMapping.Map.CategoryItemButtonClick, SoundLayer.Main, false);
			}

			if(isLocked)
			{
				if(mIsRvReady)
				{
					//点击获取
					pluginManager.LogEvent (rvFlurryEvent,rvFlurryClickKye,rvFlurryValue);
					// RewardResultEvent removes this listener once a result keyed to this item's
					// name arrives.
					rewardAdResultSignal.AddListener (RewardResultEvent);
					// The item's name is the request key, and RewardResultEvent matches results by
					// it.
					requestRvSignal.Dispatch (new GameElementData( GameElementType.State , selfName, 0));

				}
				else
				{
					// With no video ready, the mini store opens limited to the UltimateDance
					// product.
					gameData.LimitShowSceneProductId = GameProductId.UltimateDance;

					gameData.isLimitShowScene = true;

					showMiniStoreSignal.Dispatch (false);
				}

				return;
			}

			// A selected item without workUnderSelect either ignores the click or, with
			// enableUnSelect, sends selfName + "unSelect". That name is not empty and differs from
			// selfName, so this item deselects and its name leaves the design-stage list.
			if(isSelect && (!workUnderSelect))
			{
				if(enableUnSelect)
				{
					gameData.curDanceItemSelectSignal.Dispatch (targetDanceStep , selfName + "unSelect");
				}

				return;
			}

			gameData.curDanceItemSelectSignal.Dispatch (targetDanceStep , selfName);

			// Choosing a PlayDance item ends the teaching step, as the category view does.
			if(targetDanceStep == DanceStep.PlayDance)
			{
				gameData.IsTeachStep = false;
			}
		}


		public void OnPointerDown(PointerEventData eventData)
		{
			if(useScale)
			{
				transform.localScale = toScale;
			}
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			if(useScale)
			{
				transform.localScale = recordScale;
			}
		}



		private void OnButtonSelectedEvent(DanceStep pStep , string pTargetName)
		{
			// E.g. with items "A" and "B" of one step, dispatching "A" selects A and deselects B,
			// and B's name is removed from the list if present.
			if(pStep != targetDanceStep || string.IsNullOrEmpty(pTargetName))
				return;
			
			isSelect = pTargetName == selfName;

			if(selectEffectObj != null)
				selectEffectObj.SetActive (isSelect);

			if(!recordSelect)
				return;
			
			// Names are added only when absent and removed only when present, so the list holds
			// each name at most once from this path.
			if((!isSelect) && gameData.listDesignStageData.Contains(selfName))
			{
				gameData.listDesignStageData.Remove (selfName);
			}
			else if(isSelect && (!gameData.listDesignStageData.Contains(selfName)))
			{
				gameData.listDesignStageData.Add (selfName);
			}
		}


		private void InitLoackStatus()
		{
            // neverLocked skips every check, and the lock and free objects keep the hidden state
            // set in OnRegister.
            if (neverLocked)
            {
                isLocked = false;
                return;
            }
            string ultimateDanceIapId = gameData.GetProductBundleIdentifier(GameProductId.UltimateDance);
            // Unlocked if the UltimateDance purchase is owned or this item's name is recorded as
            // earned by a rewarded video.
            isLocked = !(inventoryStateModel.HasItem(ultimateDanceIapId) || gameData.GetExistRvButtonData(selfName));
			if(isLocked)
			{
				// A video counts as ready only when ads are allowed and the ad service reports one
				// ready; the lock icon shows otherwise, and the free badge shows when a video is
				// ready.
				mIsRvReady = recordStateModel.CanShowAds;
				if(mIsRvReady)
					mIsRvReady = rewardedAds.IsAdReady ();
				
				if(mIsRvReady)
					pluginManager.LogEvent (rvFlurryEvent,rvFlurryAvailKey,rvFlurryValue);
				
				if(lockEffectObj != null)
					lockEffectObj.SetActive (!mIsRvReady);
				
				if(getFreeObj != null)
					getFreeObj.SetActive (mIsRvReady);
			}
			else
			{
				if(lockEffectObj != null)
					lockEffectObj.SetActive (false);

				if(getFreeObj != null)
					getFreeObj.SetActive (false);
			}

		}

		//RV Get
		private void RewardResultEvent(bool pResult ,GameElementData pData)
		{
			// Results for other items are ignored.
			if(pData.key != selfName)
				return;
			
			if(pResult)
			{
				//弹出光效
				if(getFreeEffect != null)
				{
					GameObject temp = MonoBehaviour.Instantiate (getFreeEffect);
					temp.transform.SetParent (this.transform);
					temp.transform.localPosition = Vector3.zero;
					temp.transform.localEulerAngles = Vector3.zero;
					// The effect is placed at the item's centre with a fixed 160x130 local scale.
					temp.transform.localScale = new Vector3 (160 , 130 , 1);
				}

				gameData.AddRvGetButtonDatas (selfName);
			}
			
			// Refresh runs on both outcomes so every listening item rechecks its lock; after
			// success this item's name is in the rewarded list, so it unlocks.
			refreshRvSignal.Dispatch ();

			rewardAdResultSignal.RemoveListener (RewardResultEvent);
		}
	}

}
