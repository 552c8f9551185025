/*
 * Hooks a view into app start-up and purchase state. On register it copies the saved install flag
 * and character data into the shared game data and keeps interstitials off for new installs. Each
 * purchase signal makes it rebuild the unlocked inventory from the billing service and then ask
 * for prices and reward buttons to be refreshed. Its members also lock scenes by owned products,
 * gate the rate-us prompt and time the daily gift against the record model. It can show a blocking
 * mask with the platform's activity indicator.
 */
using TabTale;
using System.Collections.Generic;

using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace TabTale.Zenmenia
{
	public class GameMainController : GameView
	{
		#region Fields

		/// <summary>
		/// 通用對話框容器
		/// </summary>
		Transform canvasDialogTrans;

		/// <summary>
		/// Guards the platform indicator so that repeated start or stop calls reach Handheld only
		/// once.
		/// </summary>
		bool mIndicatorIsShowing = false;

		/// <summary>
		/// 等待指示文字
		/// </summary>
		string indicatorText = String.Empty;

		GameObject shieldMaskObj = null;

		#endregion

		public GameMainController ()
		{
		}

		[Inject]
		public GameRecordStateModel gameRecord{ get; set; }
		/// <value>The game data.</value>
		[Inject]
		public GameData gameData { get; set; }
		/// <value>The inventory state model.</value>
		[Inject]
		public InventoryStateModel inventoryStateModel { get; set; }
		/// <value>The request restore signal.</value>
		[Inject]
		public RequestRestoreSignal requestRestoreSignal { get; set; }
		/// <summary>
		/// 恢復購買
		/// </summary>
		/// <value>The request restore signal finish signal.</value>
		[Inject]
		public PurchasesRestoredSignal purchaseRestoredSingal { get; set; }
		/// <value>The network check.</value>
		[Inject]
		public NetworkCheck networkCheck { get; set; }

		/// <value>The billing service.</value>
		[Inject]
		public IBillingService billingService { get; set; }
		[Inject]
		public PurchasedIAPSignal purchasedItemSignal { get; set; }

		[Inject]
		public ItemConfigModel itemConfigModel { get; set; }

		[Inject]
		public RequestUpdatePriceSignal updatePriceSignal { get; set; }
		/// <value>The request update r v signal.</value>
		[Inject]
		public RequestRefreshButtonRvSignal refreshRVSignal{ get; set; }

		#region Method

		protected override void OnRegister ()
		{
			base.OnRegister ();

			// Must be removed again in OnUnRegister, which is where the matching RemoveListener
			// sits.
			this.purchasedItemSignal.AddListener (this.OnPurchase);

			gameData.AppIsNewInstalled = gameRecord.AppIsNewInstalled;

			Debug.LogWarning ("Is App New Installed ? " + gameData.AppIsNewInstalled + " Current Version : " + gameRecord.AppVersion);

			shouldShowInsterstitial = true;

			// A fresh install gets no interstitials until LimitInsterstitialShow turns the flag
			// back on after 180 seconds.
			if (gameData.AppIsNewInstalled) {
				shouldShowInsterstitial = false;
				StartCoroutine (LimitInsterstitialShow ());
			}

			#region Initial Character Data

			// Saved character data is restored only when a character type was recorded; otherwise
			// gameData keeps its defaults.
			if (gameRecord.GetCharacterRecordData.GetRecordCharacterType () != GameCharacterTypes.None) {
				gameData.curRole = gameRecord.GetCharacterRecordData.GetRecordCharacterType ();
				Dictionary<DesignFaceStep, int> pList = gameRecord.GetCharacterRecordData.GetRecordDesignFaceData ();
				foreach (DesignFaceStep key in pList.Keys) {
					gameData.AddDesignFaceData (key, pList [key]);
				}

				// Runs after every saved step has been added, so it sees the whole set of face
				// choices.
				gameData.InitDesignFaceDataByRecord ();
			}

			// The name is applied only when the key exists, so a missing key leaves the current
			// name unchanged.
			if (gameRecord.HasStringKey (gameData.characterNameKey))
				gameData.curCharacterName = gameRecord.GetString (gameData.characterNameKey);


			#endregion

			StartRestoreProcess ();

			AllowUiTouch = true;

			SceneTranstionFinished = true;
		}

		protected override void OnUnRegister ()
		{
			this.purchasedItemSignal.RemoveListener (this.OnPurchase);
			base.OnUnRegister ();
		}

		public bool AllowUiTouch {
			get;
			set;
		}

		public bool SceneTranstionFinished {
			get;
			set;
		}

		/// <summary>
		/// Determines whether this instance can drag.
		/// </summary>
		/// <value><c>true</c> if this instance can drag; otherwise, <c>false</c>.</value>
		public bool isCanDrag {
			get;
			set;
		}

		#region Activity Indicator

		/// <summary>
		/// 啟動指示器
		/// </summary>
		/// <param name="pIndicatorText">指示文字.</param>
		public void StartActivityIndicator (string pIndicatorText)
		{
			// A second start while the indicator is already showing is ignored, and the new text
			// is dropped.
			if (mIndicatorIsShowing)
				return;

			mIndicatorIsShowing = true;
			indicatorText = pIndicatorText;
			Handheld.SetActivityIndicatorStyle (AndroidActivityIndicatorStyle.Small);
			Handheld.StartActivityIndicator ();
		}

		/// <summary>
		/// 結束指示器
		/// </summary>
		public void StopActivityIndicator ()
		{
			if (!mIndicatorIsShowing)
				return;

			mIndicatorIsShowing = false;
			indicatorText = String.Empty;
			Handheld.StopActivityIndicator ();
		}

		#endregion

		void StartRestoreProcess ()
		{
		}

		/// <summary>
		/// The result is not read; any purchase triggers a full recount of owned products.
		/// </summary>
		void OnPurchase (PurchaseIAPResult iapResult)
		{
			OnRestoreEvent ();
		}

		[Inject]
		public IAPConfigModel iapConfigModel{ get; set; }

		/// <summary>
		/// Restore 結束
		/// </summary>
		void OnRestoreEvent ()
		{
			string bundlePro = gameData.GetProductBundleIdentifier (GameProductId.FullVersion);
			bool isPurchase = false;

			#region Restore All Single 

			// Owning the full version makes every single product count as restored in the loop
			// below.
			if (billingService.IsPurchased (iapConfigModel.GetIAPId (bundlePro)))
				isPurchase = true;

			foreach (string singlepId in gameData.GetGameProductIdsDic.Values) {

				bool isRestore = (isPurchase || billingService.IsPurchased (iapConfigModel.GetIAPId (singlepId)));
				if (isRestore)
					inventoryStateModel.SetQuantity (singlepId, 1);
			}

			// Owning the ultimate dance grants both dance parts. Owning both parts grants the
			// ultimate. Because these are else-if branches, the ad flag is cleared only when
			// neither dance case matched.
			if (billingService.IsPurchased (iapConfigModel.GetIAPId (gameData.GetProductBundleIdentifier (GameProductId.UltimateDance)))) {

				inventoryStateModel.SetQuantity (gameData.GetProductBundleIdentifier (GameProductId.DanceMoves), 1);
				inventoryStateModel.SetQuantity (gameData.GetProductBundleIdentifier (GameProductId.DanceTime), 1);
			} else if (
				( billingService.IsPurchased (iapConfigModel.GetIAPId (gameData.GetProductBundleIdentifier (GameProductId.DanceMoves))) &&
				billingService.IsPurchased (iapConfigModel.GetIAPId (gameData.GetProductBundleIdentifier (GameProductId.DanceTime))))) {

				inventoryStateModel.SetQuantity (gameData.GetProductBundleIdentifier (GameProductId.UltimateDance), 1);
			} else if ((billingService.IsPurchased (iapConfigModel.GetIAPId (gameData.GetProductBundleIdentifier (GameProductId.NoAds))) || isPurchase)) {

				gameRecord.CanShowAds = false;
			}


			#endregion

			// Sent after the inventory update so that listeners read the new ownership.
			updatePriceSignal.Dispatch ();
			refreshRVSignal.Dispatch ();
		}

		/// <param name="enableMask">If set to <c>true</c> enable mask.</param>
		public void ShowShieldMask (bool enableMask)
		{
			if (enableMask) {
				// The mask goes under a sibling named DialogCanvas of this view's parent.
				canvasDialogTrans = this.transform.parent.FindChild ("DialogCanvas");
				shieldMaskObj = GameObject.Instantiate (Resources.Load ("UIPrefabs/Shield_Mask", typeof(GameObject))) as GameObject;
				shieldMaskObj.transform.SetParent (canvasDialogTrans);
				// SetParent keeps the world transform by default, so the local scale is reset to
				// one after parenting.
				shieldMaskObj.transform.localScale = Vector3.one;
					
				// Each enable creates a new mask instance; a disable call destroys only the one
				// stored last.
				StartActivityIndicator (String.Empty);
			} else {
				if (shieldMaskObj != null)
				{
					Destroy (shieldMaskObj);
					shieldMaskObj = null;
				}

				StopActivityIndicator ();
			}
		}

		/// <value><c>true</c> if this instance is UGU ITouched; otherwise, <c>false</c>.</value>
		public bool IsUGUITouched{
			get{

				// On mobile it checks the finger id of touch 0, so at least one touch must be
				// active. Other platforms check the mouse pointer.
				if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
					return EventSystem.current.IsPointerOverGameObject (Input.GetTouch (0).fingerId);

				return EventSystem.current.IsPointerOverGameObject ();
			}
		}

		/// <summary>
		/// 測試協程執行順序
		/// </summary>
		/// <returns>The coro.</returns>
		IEnumerator TestCoro ()
		{
			Debug.LogWarning ("GameMainController - > 000");
			yield return new WaitForSeconds (10);
			Debug.LogWarning ("GameMainController - > 111");
		}

		/// <value><c>true</c> if should show insterstitial; otherwise, <c>false</c>.</value>
		public bool shouldShowInsterstitial {
			get;
			set;
		}

		/// <returns>The coro.</returns>
		IEnumerator LimitInsterstitialShow ()
		{
			// Time.time is scaled game time, so pausing with timeScale 0 holds the 180-second
			// window open.
			float pLimitTime = Time.time + 180f;

			while (pLimitTime > Time.time) {
				yield return new WaitForEndOfFrame ();
			}

			shouldShowInsterstitial = true;
		}

		/// <value><c>true</c> if can show rateus; otherwise, <c>false</c>.</value>
		public bool canShowRateus {
			get {
				// Returns true when the show count is above 2 and the Show scene is listed, or
				// when the list holds at least the limit. For example, 3 shows with [Show] gives
				// true, while 1 show with two scenes and a limit of 3 gives false.
				if (gameRecord.showTimes > 2) {

					if (gameData.RateusSceneList.Contains(GameSceneId.Show)) {

						return true;
					}
				}

				if (gameData.RateusSceneList.Count >= gameData.rateusSceneNumberLimit ) {

					return true;
				}

				return false;
			}
		}

		public bool isDailyFinish {
			get {
				// True once the remaining time reaches zero or less, so a past nextDailyTime
				// counts as finished.
				if (dailyRemaining.TotalSeconds > 0)
					return false;
				return true;
			}
		}

		public TimeSpan dailyRemaining {
			get {
				// Uses local DateTime.Now, matching SetNextDailyTime.
				return gameRecord.nextDailyTime - DateTime.Now;
			}
		}

		public void SetNextDailyTime ()
		{
			// With giftTime 24, for example, the next gift is due at the same clock time tomorrow;
			// the invitation flag is reset so it can show again.
			gameRecord.nextDailyTime = DateTime.Now.AddHours (gameData.giftTime);
			gameRecord.dailyInvitationShowed = false;
		}

		public bool GetProdectIsLocked (GameProductId pId)
		{
			// A product counts as locked when the inventory has no item under its bundle
			// identifier.
			return (!inventoryStateModel.HasItem (gameData.GetProductBundleIdentifier (pId)));
		}

		public bool GetSceneIsLocked (GameSceneId pId)
		{
			bool lock_status = false;
			// Only Clinic, PhotoStudio and Spa map to products; every other scene is never locked.
			switch (pId) {
			case GameSceneId.Clinic:
				lock_status = GetProdectIsLocked (GameProductId.Clinic);
				break;
			case GameSceneId.PhotoStudio:
				lock_status = GetProdectIsLocked (GameProductId.Photo);
				break;
			case GameSceneId.Spa:
				lock_status = GetProdectIsLocked (GameProductId.Spa);
				break;
			default:
				lock_status = false;
				break;
			}
			return lock_status;
		}

		public bool getCurSceneLock {
			get {
				return GetSceneIsLocked (gameData.currentSceneId);
			}
		}

		#endregion
	}
}
