/*
 * Animates the scene lock popup in and sends the player on to the mini store. When registered, it
 * scales the panel and the map button up from zero, and keeps the button unclickable until the
 * panel finishes. A click, or a positive GameSceneLockAutoToMiniStore value, closes the modal and
 * dispatches GameShowMiniStoreSignal with true. The automatic path waits half a second and is
 * skipped if the player clicked in the meantime.
 */
using System.Collections;

using TabTale.Zenmenia;

using UnityEngine;
using UnityEngine.UI;

namespace TabTale.Zenmenia{
	public class GameSceneLockMaskView : GameView {

		public GameObject scaleParent;

		public GameObject grayBg;

		public GameObject mapButton;

		private bool isClick = false;

		[Inject]
		public GameShowMiniStoreSignal miniStore{
			
			get;
			set;
		}

		[Inject]
		public SoundManager soundManager{
			
			get;
			set;
		}

		[Inject]
		public GameSceneLockAutoToMiniStore toMiniStore{

			get;
			set;
		}

		protected override void OnRegister ()
		{	
			base.OnRegister ();

			toMiniStore.AddListener (ToMiniStoreCallback);

			AppearUIView ();
		}

		protected override void OnUnRegister ()
		{			
			toMiniStore.RemoveListener (ToMiniStoreCallback);

			base.OnUnRegister ();
		}

		void PingpongAnim(){

			LeanTween.scale (mapButton, Vector3.one*1.1f, 1f).setLoopPingPong ();
		}

		void AppearUIView(){

			// Raycasts stay off until the 0.3 second panel tween completes, so the button cannot
			// be pressed during the animation.
			mapButton.GetComponent<Image> ().raycastTarget = false;

			mapButton.transform.localScale = Vector3.zero;
			LeanTween.scale (mapButton, Vector3.one*1f, 1f).setEase(LeanTweenType.easeOutElastic).setOnComplete(PingpongAnim);

			scaleParent.transform.localScale = Vector3.zero;
			LeanTween.scale (scaleParent, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutBack).setOnComplete(ProcessButtonAfterAppear);
		}

		private void ProcessButtonAfterAppear()
		{
			mapButton.GetComponent<Image> ().raycastTarget = true;
		}

		public void OnLockClick()
		{
			isClick = true;
			soundManager.PlaySound (CustomSoundMapping.Map.CommonButtonClick, SoundLayer.Main, false);
			transform.GetComponent<AppModalView>().Close();

			miniStore.Dispatch(true);

		}
		void ToMiniStoreCallback(int pTime){

			if (pTime > 0) {
				StartCoroutine (OpenMiniStore ());
			} 

		}

		IEnumerator OpenMiniStore(){

			yield return new WaitForSeconds (0.5f);

			// A click during the half-second wait has already closed the popup and opened the
			// store, so returning here stops a second dispatch.
			if (isClick) {
				yield break;
			}

			// Clears the dimmed background before the 0.2 second shrink; the following wait
			// matches that tween, so Close runs only after it ends.
			grayBg.GetComponent<Image> ().color = Color.clear;

			LeanTween.scale(scaleParent, Vector3.zero, 0.2f).setEase(LeanTweenType.easeInBack);
			yield return new WaitForSeconds (0.2f);

			GetComponent<AppModalView> ().Close ();
			miniStore.Dispatch(true);
		}

	}
}
