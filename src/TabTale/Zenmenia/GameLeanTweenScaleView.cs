/*
 * Plays a LeanTween scale animation on this object's RectTransform when enabled. After an optional
 * one-time delay it snaps to initScale, tweens to targetScale, optionally tweens back, and
 * restarts itself if isLoop is set.
 */
namespace TabTale.Zenmenia {
	using System.Collections;
	using UnityEngine;


	public class GameLeanTweenScaleView : MonoBehaviour {

		public Vector3 initScale;
		public Vector3 targetScale;

		public float time;
		public LeanTweenType mLeanTweenType;

		public bool isLoop;
		public float delay;
		public bool isPingPong;	
		/// <summary>
		/// Stops a second coroutine from starting while one is already running; OnDisable clears
		/// it.
		/// </summary>
		bool isPlay;
		void OnEnable () {
			if (!isPlay) {
				isPlay = true;
				StartCoroutine ("ChangeScale");
			}
		}

		void OnDisable() {
			this.isPlay = false;
			this.StopCoroutine ("ChangeScale");
		}

		IEnumerator ChangeScale(){
			if(delay!=0){
				yield return new WaitForSeconds(delay);
				delay=0;
			}
			transform.localScale = initScale;
			LeanTween.scale(GetComponent<RectTransform>(), targetScale, time).setEase(mLeanTweenType);
			yield return new WaitForSeconds(time);
			if(isPingPong){
				LeanTween.scale(GetComponent<RectTransform>(), initScale, time).setEase(mLeanTweenType);
				yield return new WaitForSeconds(time);
			}
			if(isLoop){
				StartCoroutine("ChangeScale");
			}
		}
	}
}
