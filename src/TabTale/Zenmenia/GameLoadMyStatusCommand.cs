/*
 * Opens the rank or the video panel as a modal, chosen by the injected status type. The video
 * panel is added without a mask, the rank panel with the handle's default mask, and any other type
 * does nothing.
 */
using strange.extensions.command.impl;
using UnityEngine;
using TabTale.Plugins.Ads;
using TabTale.Plugins.StoreKit;

namespace TabTale.Zenmenia
{
	public class GameLoadMyStatusCommand : Command
	{
		private string rankPrefabName = "UIPrefabs/RankBackground";
		private string viderPrefabName = "UIPrefabs/VideoBackground";
		public GameLoadMyStatusCommand()
		{
		}

		[Inject]
		public MyStatusType myStatusType{ get; set;}
		
		[Inject]
		public IModalityManager modalityManager { get; set; }

		public override void Execute()
		{
			switch(myStatusType)
			{
				case MyStatusType.Rank:
			modalityManager.Add(new AppModalHandle(rankPrefabName),true,false);
				
						break;
				case MyStatusType.Video:
					modalityManager.Add(new AppModalHandle(viderPrefabName,IModalMaskType.NonMasked),true,false);
					break;
			}
		}
	}
}
