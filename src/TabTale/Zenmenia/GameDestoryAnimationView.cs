/*
 * Plays a one-off destroy effect. After 0.67 s it tweens the child Animation's RectTransform color
 * to transparent white over 0.2 s, and Update destroys the whole object once that Animation stops
 * playing.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.Zenmenia
{
	public class GameDestoryAnimationView : MonoBehaviour {
		
		private Animation mAnimation;

		private void Start ()
		{
			mAnimation = GetComponentInChildren<Animation> ();
			StartCoroutine ("StartAlphaChange");
		}
		
		// Update is called once per frame
		private void Update ()
		{
			// Without a child Animation the object is never destroyed here.
			if (mAnimation == null)
				return;

			if (!mAnimation.isPlaying)
				Destroy (this.gameObject);
		}

		private IEnumerator StartAlphaChange()
		{
			yield return new WaitForSeconds (0.67f);
			LeanTween.color (mAnimation.GetComponent<RectTransform> (), new Color (1,1,1,0), 0.2f);
		}
	}
}
