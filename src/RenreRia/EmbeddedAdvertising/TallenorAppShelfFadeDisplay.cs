/*
 * Swaps a cross-promotion icon on a RawImage with a fade. While enabled, the component hands its
 * DisplayImage coroutine to a static delegate on the icon controller, and it clears the delegate
 * on disable. Each new texture first waits a random 1 to 3 seconds. Then the icon fades out over
 * 0.25 s, the texture is swapped, it fades back in over 0.25 s, and another random 1 to 3 second
 * wait follows.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TabTale;

namespace RenreRia.EmbeddedAdvertising {

	[AddComponentMenu("RenreRia/Embedded Advertising/AppShelf Fade Display")]
	public class TallenorAppShelfFadeDisplay : GameView {

		public RawImage mIconRawTexture;

		// Use this for initialization
		void Start () {
			if (mIconRawTexture == null) {
				mIconRawTexture = transform.GetComponent<RawImage>();
			}
			TallenorAppShelfIconController.InitAd("http://moreapps.example/unity_more_apps/ballerina_moreapps.json");
		}

		void Update () {
		
		}

		void OnEnable () {
			TallenorAppShelfIconController.DisplayAdCoroutneFunc = DisplayImage;
		}

		void OnDisable () {
			TallenorAppShelfIconController.DisplayAdCoroutneFunc = null;
		}

		// Wired to the shelf's Button: a touch opens the store page of the app shown.
		public void TouchAd () {
			TallenorAppShelfIconController.TouchAd();
		}

		private IEnumerator DisplayImage (Texture2D pNewTexture) {
			if (mIconRawTexture == null) {
				yield break;
			}

			// If the current texture is sent again, the coroutine ends at once without waiting or
			// fading.
			if (mIconRawTexture.texture != null && mIconRawTexture.texture == pNewTexture) {
				//same one, do nothing
				yield break;
			}
			float pDurationTime = Random.Range(1f, 3f);
			yield return new WaitForSeconds(pDurationTime);
			//Fade out the first one
			yield return StartCoroutine(ChangColor(true));
			//Change texture
			mIconRawTexture.texture = pNewTexture;
			//Fade in the second one
			yield return StartCoroutine(ChangColor(false));
			pDurationTime = Random.Range(1f, 3f);
			yield return new WaitForSeconds(pDurationTime);
		}

		private IEnumerator ChangColor (bool pIsClear) {
			Color pColor = pIsClear ? new Color(1f, 1f, 1f, 0f) : Color.white;
			// LeanTween animates this game object's colour. The equal wait makes the caller resume
			// only once the fade has finished.
			LeanTween.color(gameObject, pColor, 0.25f);
			yield return new WaitForSeconds(0.25f);
		}
	}
}
