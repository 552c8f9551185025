/*
 * Pins a UI marker over a world-space object and plays tip animations for one clinic item. While
 * SpineObj and mUICamera are set, each frame projects SpineObj through the main camera to the
 * screen, then back through the UI camera. When ClinicTipSignal arrives with this view's item id,
 * true starts a blinking circle and a three-pass arrow and hand sweep, while false stops them,
 * cancels their tweens and hides them. GameClinicSparyView finds this component through a physics
 * hit and fades SpineObj's material until the object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using UnityEngine;
using strange.extensions.signal.impl;

namespace TabTale.Zenmenia
{
	public class GameClinicSickItemView : GameView {
		public GameClinicItemId itemId;
		public Camera mUICamera;
		public GameObject SpineObj;
		public Vector3 Offset;
		public Transform circleTrans;
		public Transform ArrowTrans;
		public Transform handTrans;
		public float targetPos;
		public Vector3 targetHandPos;
		/// <summary>
		/// Arrow's resting local position, captured when a tip starts and restored when it stops.
		/// </summary>
		private Vector3 arrowInitPos;
		/// <summary>
		/// Start point of the hand sweep: 90 local units below itemTrans, and each arrow pass moves
		/// the hand back here.
		/// </summary>
		private Vector3 handInitPos;
		/// <summary>
		/// Seconds per sweep leg and per blink step; StartTip waits half of it before the first
		/// blink.
		/// </summary>
		public float time;
		public Transform itemTrans;

		[Inject]
		public ClinicTipSignal mClinicTipSignal{ get; set; }

		private void Update(){
			if (SpineObj != null && mUICamera != null) {
				ResetSelfPosition ();
			}
		}

		private void ResetSelfPosition(){
			Vector3 v = Camera.main.WorldToScreenPoint (SpineObj.transform.position);
			// The depth from the main camera is dropped, and with z = 0 the UI camera maps the
			// point onto its own camera plane before Offset is added.
			v.z = 0;
			transform.position = mUICamera.ScreenToWorldPoint(v) + Offset;
		}

		protected override void OnRegister(){
			base.OnRegister();
			mClinicTipSignal.AddListener(SetTipState);
		}

		protected override void OnUnRegister(){
			mClinicTipSignal.RemoveListener(SetTipState);
			base.OnUnRegister();
		}

		private void SetTipState(GameClinicItemId id, bool state){
			// Every sick-item view hears the signal, so only the one with a matching id reacts.
			if (id != itemId)
				return;
			if (state) {
				if (circleTrans != null) {
					// Started by name so that StopCoroutine("StartTip") in the hide branch can
					// stop it.
					StartCoroutine("StartTip");
				}
				if (ArrowTrans != null) {
					arrowInitPos = ArrowTrans.localPosition;
					StartCoroutine ("StartArrow");
				}
				if (handTrans != null) {
					// The hand is snapped onto the item and then moved 90 local units down; that
					// spot becomes the start of every sweep.
					handTrans.position = itemTrans.position;
					handTrans.localPosition -= new Vector3(0f, 90,0f);
					handInitPos = handTrans.localPosition;
				}
			} else {
				if (circleTrans != null) {
					StopCoroutine ("StartTip");
					circleTrans.gameObject.SetActive (false);
				}	
				if (ArrowTrans != null) {
					StopCoroutine ("StartArrow");
					LeanTween.cancel (ArrowTrans.gameObject);
					ArrowTrans.gameObject.SetActive (false);
					ArrowTrans.localPosition = arrowInitPos;
				}
				if (handTrans != null) {
					// Tweens are cancelled before hiding, so a running moveLocal does not keep
					// moving the hidden object.
					LeanTween.cancel (handTrans.gameObject);
					handTrans.gameObject.SetActive (false);
					handTrans.position = itemTrans.position;
					handInitPos = handTrans.localPosition;
				}
			}
		}

		private IEnumerator StartTip(){
			if (circleTrans != null) {
				// With time = 1 the circle appears at 0.5 s and is shown three times for one
				// second each, ending hidden at 5.5 s.
				yield return new WaitForSeconds (time / 2);
				circleTrans.gameObject.SetActive (true);
				yield return new WaitForSeconds (time);
				circleTrans.gameObject.SetActive (false);
				yield return new WaitForSeconds (time);
				circleTrans.gameObject.SetActive (true);
				yield return new WaitForSeconds (time);
				circleTrans.gameObject.SetActive (false);
				yield return new WaitForSeconds (time);
				circleTrans.gameObject.SetActive (true);
				yield return new WaitForSeconds (time);
				circleTrans.gameObject.SetActive (false);
			}	
		}

		private IEnumerator StartArrow(){
			
			// Three passes of 2 × time each. The arrow goes out to targetPos in time, and the
			// return tween also takes time. The hand hides halfway through the return.
			for (int i = 0; i < 3; i++) {
				ArrowTrans.localPosition = arrowInitPos;
				ArrowTrans.gameObject.SetActive (true);
				if(handTrans != null){
					handTrans.localPosition = handInitPos;
					handTrans.gameObject.SetActive (true);
					LeanTween.moveLocal (handTrans.gameObject, targetHandPos, time).setEase (LeanTweenType.linear);
				}
				LeanTween.moveLocalX (ArrowTrans.gameObject, targetPos, time).setEase (LeanTweenType.linear);
				yield return new WaitForSeconds (time);
				LeanTween.moveLocalX (ArrowTrans.gameObject, arrowInitPos.x, time).setEase (LeanTweenType.linear);
				yield return new WaitForSeconds (time/2);
				if(handTrans != null){
					handTrans.gameObject.SetActive (false);
				}
				yield return new WaitForSeconds (time/2);

			}
				// The arrow is hidden only after all three passes finish.
				ArrowTrans.gameObject.SetActive (false);
		}
	}
}
