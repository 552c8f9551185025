/*
 * Command that, at the end of the frame, shows the scene lock mask prefab as a modal if the
 * current scene is locked, and dispatches GameSceneLockAutoToMiniStore with 1 when the injected
 * autoToStore is true.
 */
using System.Collections;
using UnityEngine;
using TabTale.Zenmenia;
using strange.extensions.command.impl;

namespace TabTale.Zenmenia{
	public class GameSceneLockMaskCommand : Command {

		private static string perfabPath = "UIPrefabs/SceneLockMaskPerfab";

		public GameSceneLockMaskCommand ()
		{
		}

		[Inject]
		public GameMainController mainCtrl{

			get;set;
		}

		[Inject]
		public IModalityManager modalityManager{
			get;
			set;
		}
		
		[Inject]
		public bool autoToStore{

			get;
			set;
		}

		[Inject]
		public GameSceneLockAutoToMiniStore toMiniStore{

			get;
			set;
		}

		public override void Execute(){

			// The coroutine is hosted by the main controller because a Command is not a
			// MonoBehaviour and cannot run coroutines itself.
			mainCtrl.StartCoroutine (ShowMiniStore ());
		}

		//等场景转换完再显示小店
		IEnumerator ShowMiniStore(){

			yield return new WaitForEndOfFrame ();

			if (mainCtrl.getCurSceneLock) {
				modalityManager.Add (new AppModalHandle (perfabPath, IModalMaskType.NonMasked), true, false);
				if (autoToStore) {
					toMiniStore.Dispatch (1);
				}
			}
		}
	}
}
