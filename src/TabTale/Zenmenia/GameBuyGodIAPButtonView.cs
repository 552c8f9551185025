/*
 * A debug button for a chosen product that stays visible only while debugMode is true. A tap
 * returns early when the product is already in the inventory and otherwise looks up its item
 * config.
 */
using TabTale.Plugins.Ads;
using TabTale.Services;
using TabTale.Utilities;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TabTale.Zenmenia
{
	public class GameBuyGodIAPButtonView : GameView,
	IPointerClickHandler
	{
		private bool debugMode;
		private Text flagText;

		public GameProductId targetProductId;
		#region Inject

		[Inject]
		public InventoryStateModel inventoryModel { get;set;}
		[Inject]
		public GameRecordStateModel recordModel { get;set;}
		[Inject]
		public GameData gameData{ get; set;}
		[Inject]
		public ItemConfigModel itemConfigModel { get; set;}

		[Inject]
		public PurchasedIAPSignal  purchasedItemSignal { get; set;}

		[Inject]
		public SoundManager soundManager{ get; set;}

		#endregion

		protected override void OnRegister(){

			base.OnRegister();
			flagText = GetComponentInChildren<Text>();
			gameObject.SetActive( debugMode);
		}
		protected override void OnUnRegister(){
			base.OnUnRegister();
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			// The product's bundle identifier serves both as the inventory item id and as the IAP
			// config id for the lookup.
			string itemID = gameData.GetProductBundleIdentifier (targetProductId);
			bool isPurchased = inventoryModel.HasItem( itemID);

			if (isPurchased) {
				return;
			} 
			ItemConfigData itemConfig = itemConfigModel.GetItemByIapConfigId (itemID);
		}

	}

}
