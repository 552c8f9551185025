/*
 * A base view that routes Unity pointer and drag events into three virtual hooks for subclasses to
 * override. By default, press and release set localScale to two fixed values, while the click and
 * drag hooks do nothing. A subclass that overrides ProcessButtonPress without calling base loses
 * that scaling.
 */
using strange.extensions.command.impl;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using TabTale;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TabTale.Zenmenia
{
	public class GameUIButtonView : GameView, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler {
		protected enum ButtonDragState {
			DragStart,
			Drag,
			DragEnd
		}

		public bool useScaleChange = true;
		public Vector3 onPressScale = Vector3.one * 1.1f;
		/// <summary>
		/// An absolute scale, so a button authored at any other scale snaps to this value on its
		/// first release.
		/// </summary>
		public Vector3 onReleaseScale = Vector3.one;

		protected override void OnRegister() {
			base.OnRegister();
		}

		#region specific button triggers
		public void OnPointerClick(PointerEventData eventData) {
			ProcessButtonClick(eventData);
		}

		public void OnPointerDown(PointerEventData eventData) {
			ProcessButtonPress(eventData, true);
		}

		public void OnPointerUp(PointerEventData eventData) {
			ProcessButtonPress(eventData, false);
		}

		public void OnBeginDrag (PointerEventData eventData) {
			ProcessButtonDrag(eventData, ButtonDragState.DragStart);
		}

		public void OnDrag (PointerEventData eventData) {
			ProcessButtonDrag(eventData, ButtonDragState.Drag);
		}

		public void OnEndDrag (PointerEventData eventData) {
			ProcessButtonDrag(eventData, ButtonDragState.DragEnd);
		}

		protected virtual void ProcessButtonClick(PointerEventData eventData) {
		}

		protected virtual void ProcessButtonPress(PointerEventData eventData, bool pressDown) {
			// The flag passed for pointer down is true and for pointer up is false.
			this.transform.localScale = pressDown ? this.onPressScale : this.onReleaseScale;
		}

		/// <summary>
		/// Called once for each drag phase, with that phase's state.
		/// </summary>
		protected virtual void ProcessButtonDrag(PointerEventData eventData, ButtonDragState pDragState) {
		}
		#endregion specific button triggers
	}
}
