/*
 * Drives a store button for one in-app product: it shows the localized price or an unlocked label,
 * starts a purchase on tap and grants items when a purchase succeeds. Ownership is kept in the
 * inventory model. That model is filled from successful purchases and also from the billing
 * service's records each time IsItemPurchased runs. Buttons coordinate through
 * RequestUpdatePriceSignal: any button that grants items dispatches it, and every registered
 * button then re-checks its label. The full version and the UltimateDance bundle also unlock
 * themselves once all the products they cover are owned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TabTale.Services;
using TabTale.Utilities;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using strange.extensions.signal.impl;
using TabTale.Plugins.Ads;

namespace TabTale.Zenmenia
{
    [RequireComponent ( typeof(Button) ) ]
    public class GameBuyButtonView : GameUIButtonView
    {

		public GameProductId targetProductId;
		private string itemID;
		//IAP ITEM ID
		public ItemConfigData itemConfig;

		public Text price ;

		public StoreType storeType;

		public bool tweenScale;
		private bool mCurSceneIsLock;
        #region Inject

		[Inject]
		public RequestUpdatePriceSignal requestUpdatePriceSignal {
			get;
			set;
		}

		[Inject]
		public IBillingService billingService {
			get;
			set;
		}

		[Inject]
		public PurchasedIAPSignal  purchasedItemSignal { get; set;}

		[Inject]
		public ItemConfigModel itemConfigModel { get; set;}

		[Inject]
		public IAPConfigModel   iapConfigModel      { get; set;}

		[Inject]
		public SoundManager soundManager{ get; set;}

		[Inject]
		public NetworkCheck networkCheck { get; set; }

		[Inject]
		public StoreManager storeManager { get; set;}

		[Inject]
		public InventoryStateModel inventoryStateModel { get; set;}

		[Inject]
		public GameData gameData{ get; set;}

		[Inject]
		public GameMainController mainCtrl { get; set;}


		[Inject]
		public RequestRefreshButtonRvSignal refreshRvSignal { get; set;}

		[Inject]
		public GamePluginManager pluginManager{ get; set;}

		[Inject]
		public StorePopupCloseSignal storePopupCloseSignal{ get; set;}


		#endregion

		protected override void OnRegister(){

			base.OnRegister();
			// A mini store keeps only the button for the product tied to the limited scene, or
			// else to the current scene, plus the full version. Any other button hides itself and
			// subscribes to nothing.
			if( storeType == StoreType.Mini){
				if( gameData.isLimitShowScene){
						if( targetProductId != gameData.LimitShowSceneProductId  && targetProductId != GameProductId.FullVersion){
							gameObject.SetActive( false);
							return ;
						}
				}else{
						if( targetProductId != gameData.SceneMiniStoreMappingProduct( gameData.currentSceneId) && targetProductId !=  GameProductId.FullVersion){
							gameObject.SetActive( false);
							return ;
						}
				}
			}
			purchasedItemSignal.AddListener (OnPurchase);
			requestUpdatePriceSignal.AddListener (updatePriceLabel);
			itemID = gameData.GetProductBundleIdentifier (targetProductId);
			itemConfig = itemConfigModel.GetItem (itemID);

			// Cleared first so the label stays blank when neither the unlocked text nor a price is
			// available.
			price.text = String.Empty;
			if( IsItemPurchased() == false){
				UpdatePrice ();
			}
			if (tweenScale) {
				LeanTween.scale(gameObject,Vector3.one*0.9f,1f).setLoopPingPong();
			}
		}
		protected override void OnUnRegister(){
			purchasedItemSignal.RemoveListener ( OnPurchase);
			requestUpdatePriceSignal.RemoveListener (updatePriceLabel);

			base.OnUnRegister();
		}

        //Buy
		public void OnClick ()
		{
			soundManager.PlaySound(CustomSoundMapping.Map.CategoryItemButtonClick, SoundLayer.Main, false); 
			bool isPurchased = inventoryStateModel.HasItem( itemConfig.id);
			
			if (isPurchased) {
				Debug.LogWarning ("Is Already Buy Item");
			} else {
				if (networkCheck.HasInternetConnection ()) {
					storeManager.BuyItem (itemConfig.id, CurrencyType.AutoDetect);
				} else {
					networkCheck.ShowNoConnectionPopup (); 
				}
			}
		}

		protected override void ProcessButtonPress(PointerEventData eventData, bool pressDown){

			// Cancelling on press keeps the loop from changing the scale while the button is held.
			// On release the scale is reset to one, so the loop restarts from full size.
			if( pressDown ){
				if( tweenScale){
					if( LeanTween.isTweening( gameObject) ){
						LeanTween.cancel( gameObject);
					}
				}
			}else{
				if( tweenScale){
					transform.localScale = Vector3.one;
					LeanTween.scale(gameObject,Vector3.one*0.9f,1f).setLoopPingPong();
				}
			}

			base.ProcessButtonPress( eventData, pressDown);
		}


		/// <summary>
		/// Every registered button receives every purchase. A button acts only when the bought item
		/// is its own or the full version, and in both cases it marks its own item owned, so a
		/// full-version purchase unlocks every live button. The bundle grants, purchase record,
		/// price refresh and popup close run only on the button whose own item was bought.
		/// </summary>
		public void OnPurchase (PurchaseIAPResult purchaseIAPResult)
		{
			if (purchaseIAPResult.result != PurchaseResult.Succeed) {
					return;
				}

				string itemID = GetItemId (purchaseIAPResult.purchasedItem.id);
				if (itemID != this.itemConfig.id && itemID != gameData.GetProductBundleIdentifier( GameProductId.FullVersion)) {
					return;
				}

			if( itemID == this.itemConfig.id){
				mCurSceneIsLock = mainCtrl.getCurSceneLock;
			}

			inventoryStateModel.SetQuantity( this.itemConfig.id , 1);
			IsItemPurchased ();

			refreshRvSignal.Dispatch();

			if( itemID == this.itemConfig.id){
				pluginManager.PurchaseRecord(storeType);

				// Grants every product id in the product dictionary; UltimateDance grants only the
				// two dance products.
				if( itemID ==  gameData.GetProductBundleIdentifier(GameProductId.FullVersion) ){
					foreach (var iter in gameData.GetGameProductIdsDic.Values )
					{
						inventoryStateModel.SetQuantity( iter , 1);
					}
				}else if( itemID   == gameData.GetProductBundleIdentifier(GameProductId.UltimateDance)){
					foreach (string iter in gameData.GetGameProductIdsDic.Values )
					{
						if( iter == gameData.GetProductBundleIdentifier(GameProductId.DanceMoves) || iter == gameData.GetProductBundleIdentifier(GameProductId.DanceTime)){
							inventoryStateModel.SetQuantity( iter , 1);
						}
					}
				}
				// Makes every registered button re-check ownership, so the labels of items granted
				// just above switch to unlocked.
				requestUpdatePriceSignal.Dispatch();
				storePopupCloseSignal.Dispatch ();
			}
		}

		/// <summary>
		/// Maps a store IAP id back to an item id by scanning the product dictionary, and returns
		/// an empty string when no entry matches.
		/// </summary>
		private string GetItemId(string iapid)
		{
			foreach (string value in gameData.GetGameProductIdsDic.Values)
			{
				if (iapConfigModel.GetIAPId (value) == iapid)
					return value;
			}
			return String.Empty;
		}

		private void updatePriceLabel ()
		{
			IsItemPurchased ();
		}

		/// <summary>
		/// Called mostly for its side effects: it may write this item to the inventory and set the
		/// unlocked label. It returns true only for an owned non-consumable item.
		/// </summary>
		public bool IsItemPurchased ()
		{
			// The full version unlocks itself once every other product is owned. With three
			// others, where A is in the inventory, B is purchased in billing and C is neither, the
			// loop stops at C and nothing is granted.
			if( targetProductId == GameProductId.FullVersion && inventoryStateModel.HasItem( itemConfig.id) == false){
				bool isAllOtherProductUnlock = true;
				foreach (var pair in gameData.GetGameProductIdsDic )
				{
					Debug.LogWarning( pair.Value+ " -- " + billingService.IsPurchased(iapConfigModel.GetIAPId(pair.Value)));

					if( pair.Value == itemConfig.id){
						continue;
					}
					if( ( billingService.IsPurchased(iapConfigModel.GetIAPId(pair.Value)) == false && inventoryStateModel.HasItem(pair.Value) == false) ){
						isAllOtherProductUnlock = false;
						break;
					}

				}
				if( isAllOtherProductUnlock){
					inventoryStateModel.SetQuantity( itemConfig.id , 1);
				}
			}else if( targetProductId == GameProductId.UltimateDance  && inventoryStateModel.HasItem( itemConfig.id) == false){
				bool isAllOtherProductUnlock = true;
				foreach (var pair in gameData.GetGameProductIdsDic )
				{
					if( pair.Value == itemConfig.id){
						continue;
					}
					if( billingService.IsPurchased(iapConfigModel.GetIAPId(gameData.GetProductBundleIdentifier(GameProductId.DanceMoves))) == false  || billingService.IsPurchased(iapConfigModel.GetIAPId(gameData.GetProductBundleIdentifier(GameProductId.DanceTime))) == false ){
						isAllOtherProductUnlock = false;
						break;
					}
				}
				if( isAllOtherProductUnlock){
					inventoryStateModel.SetQuantity( itemConfig.id , 1);
					requestUpdatePriceSignal.Dispatch();
				}
			}

			// Billing records count as ownership here, so this item is written to the inventory
			// when billing shows it or the full version as purchased.
			if (billingService.IsPurchased(iapConfigModel.GetIAPId (this.itemConfig.id)) || billingService.IsPurchased(iapConfigModel.GetIAPId(gameData.GetProductBundleIdentifier(GameProductId.FullVersion)))) {
					inventoryStateModel.SetQuantity( this.itemConfig.id , 1);
				}
				bool hasItem = inventoryStateModel.HasItem( itemConfig.id);

				if ( IsConsumableItem() == false && hasItem == true) {
					price.text  = GameLocalization.Get("txt_store_product_unlocked");
					return true;
				} 
				return false;
		}

		/// <summary>
		/// Items with no IAP config id count as non-consumable, so they can still show as unlocked.
		/// </summary>
		private bool IsConsumableItem () {
			if ( string.IsNullOrEmpty ( itemConfigModel.GetIAPConfigID (itemConfig.id) ) ) {
				return false;
			}
			
			return billingService.IsConsumable ( itemConfigModel.GetIAPConfigID (itemConfig.id) );
		}
		/// <summary>
		/// An empty price string leaves the label as it was, which is blank after OnRegister.
		/// </summary>
		private void UpdatePrice ()
		{
			Debug.LogError("UpdatePrice : " + iapConfigModel.GetIAPId(itemConfig.id));
			string localizedPriceString = billingService.GetLocalizedPriceString ( iapConfigModel.GetIAPId ( itemConfig.id) );
			if ( !string.IsNullOrEmpty ( localizedPriceString ) )
			price.text = localizedPriceString;
		}

		private IEnumerator CheckAllSmallPackUnlocked(){
			yield return new WaitForEndOfFrame();

				Debug.LogError("~~~~~~~ : " + itemConfig.id);
				IsItemPurchased();
		}

		

       
    }

	/// <summary>
	/// Carries no data; it only tells every registered buy button to re-run IsItemPurchased.
	/// </summary>
	public class RequestUpdatePriceSignal : Signal
	{
	}
}
