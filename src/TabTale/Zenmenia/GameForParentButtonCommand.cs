/*
 * Logs a privacy-policy click, tagged Map when the current scene is the map and Cover_Page
 * otherwise. It then opens the parents' page in an in-app web view on Android, or through the
 * system URL handler on other platforms.
 */
using strange.extensions.command.impl;
using TabTale;

namespace TabTale.Zenmenia
{
	public class GameForParentButtonCommand : Command
	{
		private IModalHandle mainMenuModal;

		public GameForParentButtonCommand()
		{
		}

		[Inject]
		public GamePluginManager pluginMgr{ get; set;}

		[Inject]
		public GameData gameData{ get; set;}

		public override void Execute()
		{
			string forParentsUrl = "https://www.studio.example/privacy_policy_none_multiview.html";
			if (gameData.currentSceneId == GameSceneId.Map)
				pluginMgr.LogEvent("Map", "Clicks", "Privacy_Policy");
			else
				pluginMgr.LogEvent("Cover_Page", "Clicks", "Privacy_Policy");
			// Android alone uses the Etcetera web view, so other platforms leave the app for the
			// page.
			if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
			{
				EtceteraAndroid.showWebView(forParentsUrl);
			}
			else
			{
				UnityEngine.Application.OpenURL(forParentsUrl);
			}
		}
	}
}
