/*
 * Each tap sets the quantity of one fixed inventory item to 2, then 4, then 6, growing by two per
 * tap.
 */
using TabTale.Plugins.Ads;
using TabTale.Services;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using strange.extensions.signal.impl;

namespace TabTale.Zenmenia
{
	public class GameBuyTestButtonView : GameView
	{
		private int num = 2;
		#region Inject

		[Inject]
		public InventoryStateModel inventoryModel { get;set;}

		#endregion

		public void OnClick ()
		{
			inventoryModel.SetQuantity ("GoldRoger_02", num);
			num += 2;
		}

	}

}
