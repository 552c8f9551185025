/*
 * Shows the rate-us popup as an unmasked modal only if NeverShow is off, the record model allows
 * rating and the game data allows it. It first disables buttons through a signal; otherwise it
 * sends the close signal instead.
 */
using strange.extensions.command.impl;
using UnityEngine;
using TabTale.Plugins.Ads;
using TabTale.Plugins.StoreKit;

namespace TabTale.Zenmenia
{
	public class GameShowRateUsCommand : Command
	{
		private string mTargetPrefabName = "UIPrefabs/RateUsPrefab";
		public GameShowRateUsCommand()
		{
		}
		
		[Inject]
		public IModalityManager modalityManager { get; set; }
		
		[Inject]
		public IRateUsService rateUsService { get; set; }
		
		[Inject]
		public RateUsCloseSignal rateUsClosesignal { get; set; }

		[Inject]
		public GameRecordStateModel recordStateModel{ get; set;}
		[Inject]
		public GameData gameData { get; set;}
		
		[Inject]
		public SetButtonStateSignal SetButtonStateSignal {get;set;}

		public override void Execute()
		{
			// The cast needs the injected service to be the concrete RateUsService; another
			// implementation throws InvalidCastException.
			RateUsService pRateUsService = (RateUsService) rateUsService;
			if (!pRateUsService.NeverShow &&  recordStateModel.getCanRateus () && gameData.isCanShowRateUs) {
				this.SetButtonStateSignal.Dispatch(false);
				modalityManager.Add(new AppModalHandle(mTargetPrefabName,IModalMaskType.NonMasked),true,false);
			} else {
				rateUsClosesignal.Dispatch ();
			}
		}

	}
}
