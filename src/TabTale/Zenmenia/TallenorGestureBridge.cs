/*
 * On the start's kept root: hands the FingerGestures recognizers' gestures on as the gesture
 * signals that the scenes hear. EnableFingerGestureSignal switches the recognizers on and off.
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
	public class TallenorGestureBridge : GameView
	{
		[Inject]
		public TapGestureSignal tapGestureSignal { get; set; }

		[Inject]
		public DragGestureSignal dragGestureSignal { get; set; }

		[Inject]
		public PinchGestureSignal pinchGestureSignal { get; set; }

		[Inject]
		public SwipeGestureSignal swipeGestureSignal { get; set; }

		[Inject]
		public TwoFingerDragGestureSignal twoFingerDragGestureSignal { get; set; }

		[Inject]
		public EnableFingerGestureSignal enableFingerGestureSignal { get; set; }

		/// <summary>
		/// The enable listener is added only after this array is filled, so EnableFingerGesture
		/// always finds it set.
		/// </summary>
		private MonoBehaviour[] recognizers;

		protected override void OnRegister()
		{
			base.OnRegister();
			// Each recognizer is a new component on this object, and its OnGesture event
			// dispatches the matching signal directly with the gesture.
			TapRecognizer tap = gameObject.AddComponent<TapRecognizer>();
			tap.OnGesture += tapGestureSignal.Dispatch;
			DragRecognizer drag = gameObject.AddComponent<DragRecognizer>();
			drag.OnGesture += dragGestureSignal.Dispatch;
			// A second DragRecognizer on the same object, needing two fingers, feeds
			// TwoFingerDragGestureSignal; the first keeps its default finger count.
			DragRecognizer twoFingerDrag = gameObject.AddComponent<DragRecognizer>();
			twoFingerDrag.RequiredFingerCount = 2;
			twoFingerDrag.OnGesture += twoFingerDragGestureSignal.Dispatch;
			PinchRecognizer pinch = gameObject.AddComponent<PinchRecognizer>();
			pinch.OnGesture += pinchGestureSignal.Dispatch;
			SwipeRecognizer swipe = gameObject.AddComponent<SwipeRecognizer>();
			swipe.OnGesture += swipeGestureSignal.Dispatch;
			recognizers = new MonoBehaviour[] { tap, drag, twoFingerDrag, pinch, swipe };
			enableFingerGestureSignal.AddListener(EnableFingerGesture);
		}

		protected override void OnUnRegister()
		{
			// Only the enable listener is removed here; the recognizers stay on the object with
			// their OnGesture handlers.
			enableFingerGestureSignal.RemoveListener(EnableFingerGesture);
			base.OnUnRegister();
		}

		/// <summary>
		/// Sets the same enabled flag on all five recognizer components; there is no switch for a
		/// single gesture.
		/// </summary>
		private void EnableFingerGesture(bool pEnable)
		{
			foreach (MonoBehaviour recognizer in recognizers)
				recognizer.enabled = pEnable;
		}
	}
}
