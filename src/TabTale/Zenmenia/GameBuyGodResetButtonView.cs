/*
 * A debug button that steps through three stored states in recordModel.IsGodOrReset: God, then
 * Reset, then Restart. From God, a tap moves to Reset only while the full version is not owned.
 * From Reset, a tap deletes the saved database file and sets the mask to full scale. The label is
 * restored from the stored state on register, and the button stays shown only while debugMode is
 * true.
 */
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TabTale.Zenmenia
{
	public class GameBuyGodResetButtonView : GameView,
	IPointerClickHandler
	{
		private bool debugMode;
		private Text flagText;

		public GameObject maskObj;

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
			// Places the button at a fixed local position of (-400, 300), replacing whatever
			// position it had.
			transform.localPosition = new Vector3 (-400f, 300f);
			flagText = GetComponentInChildren<Text>();
			SetText();
			gameObject.SetActive( debugMode);
		}
		protected override void OnUnRegister(){
			base.OnUnRegister();
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			soundManager.PlaySound (CustomSoundMapping.Map.CategoryItemButtonClick, SoundLayer.Main, false);
			// State 2 has no case, so taps after Restart do nothing.
			switch( recordModel.IsGodOrReset )
			{
			case 0:
				string itemID = gameData.GetProductBundleIdentifier (GameProductId.FullVersion);
				bool isPurchased = inventoryModel.HasItem( itemID);
				if (isPurchased) {
					return;
				} 
				ItemConfigData itemConfig = itemConfigModel.GetItemByIapConfigId (itemID);
				flagText.text = "Reset";
				recordModel.IsGodOrReset = 1;
				break;
			case 1:
				string path = Application.persistentDataPath+"/DB/game.db";
				Debug.LogError(path);
				// The state advances to Restart whether or not the file existed.
				if (File.Exists(path))
				{
					File.Delete(path);
				}
				flagText.text = "Restart";
				recordModel.IsGodOrReset = 2;
				if( maskObj != null){
					maskObj.transform.localScale = Vector3.one;
				}
				break;
			}
		}
		private void SetText(){
			switch( recordModel.IsGodOrReset )
			{
			case 0:
				flagText.text = "God";
				break;
			case 1:
				flagText.text = "Reset";
				break;
			case 2:
				flagText.text = "Restart";
				break;
			}
		}

	}
}
