/*
 * A UI button that identifies itself by a string name. Every kind of click goes through
 * OnButtonClicked: a pointer click, the back button, the auto-click timer, or a broadcast of its
 * name on the handle signal. OnButtonClicked may toggle the sprite, fires the optional UnityEvent
 * and dispatches the button's name. Pointer down and pointer up scale the button. All input is
 * ignored for disableButtonTime seconds after registration.
 */
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using TabTale;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace TabTale.Zenmenia
{
	public class TallenorNameButtonView : GameView, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IBackButtonListener {
		[Inject]
		public BackButtonService backButtonService { get; set; }

		[SerializeField]
		private bool handleBackButton;
		public bool enableButton = true;
		public bool handleClick = true;
		public bool handleScale = true;
		public Vector3 toScale = Vector3.one * 1.1f;
		/// <summary>
		/// Captured at registration, so a release returns the button to its authored scale rather
		/// than to unit scale.
		/// </summary>
		private Vector3 fromScale = Vector3.one;
		public bool handleEvents;
		public UnityEvent targetEvent;

		[SerializeField]
		private string selfButtonName = "NoName";

		#region Zenmenia Name Button
		public bool handleNameSignal;
		public bool handleImage;
		public Sprite toSprite;
		/// <summary>
		/// The sprite the Image had at registration, shown again whenever isOn is false.
		/// </summary>
		private Sprite recordSprite;
		private Image selfImage;
		public bool isOn;


		/// <summary>
		/// Even at 0, clicks stay blocked until the invoked ResumeButtonClick runs.
		/// </summary>
		public float disableButtonTime;

		public bool autoWorkClick;
		/// <summary>
		/// Seconds after registration before the button clicks itself, unless a pointer click
		/// cancels the timer first.
		/// </summary>
		public float autoWorkTime = 5f;

		[Inject]
		public GameCommonNameButtonSignal nameButtonSignal { get; set; }

		[Inject]
		public HandleCommonNameButtonSignal handleNameButtonSignal { get; set; }

		#endregion Zenmenia Name Button

		[Inject]
		public SoundManager soundManager { get; set; }

		// Use this for initialization
		protected override void OnRegister() {
			base.OnRegister();

			#region  Init part

			this.fromScale = this.transform.localScale;

			#endregion  Init part

			#region Zenmenia New Hold Button

			selfImage = GetComponent<Image>();
			recordSprite = selfImage == null ? null : selfImage.sprite;
			SetSpriteStatus(isOn);
			if (handleNameSignal) {
				handleNameButtonSignal.AddListener(HandleNameButtonEvent);
			}

			#endregion Zenmenia New Hold Button

			if (handleBackButton) {
				SubscribeToBackButtonEvent();
			}

			this.enableButton = false;
			// Invoke finds the method by its string name, so renaming ResumeButtonClick or
			// AutoButtonClick silently stops these calls.
			Invoke("ResumeButtonClick", disableButtonTime);

			#region Zenmenia AutoClick 
			if (this.autoWorkClick) {
				this.Invoke("AutoButtonClick", this.autoWorkTime);
			}
			#endregion Zenmenia AutoClick 
		}

		protected override void OnUnRegister() {
			if (autoWorkClick) {
				// CancelInvoke cancels every pending Invoke on this component, including
				// ResumeButtonClick.
				CancelInvoke();
			}
			if (handleNameSignal) {
				handleNameButtonSignal.RemoveListener(HandleNameButtonEvent);
			}
			if (handleBackButton) {
				UnSubscribeFromBackButtonEvent();
			}
			base.OnUnRegister();
		}

		private void ResumeButtonClick () {
			this.enableButton = true;
		}

		private void AutoButtonClick() {
			if (handleClick) {
				OnButtonClicked();
			}
		}

		private void SetSpriteStatus(bool pStatus) {
			if (selfImage == null) {
				return;
			}
			Sprite targetSpirte = pStatus ? toSprite : recordSprite;
			selfImage.sprite = targetSpirte;
		}

		#region triggers

		public void OnPointerClick (PointerEventData eventData) {
			if (!enableButton) {
				return;
			}
			// The click sound plays even when handleClick is off.
			soundManager.PlaySound(CustomSoundMapping.Map.CommonButtonClick, SoundLayer.Main);
			if (handleClick) {
				// Stops the pending auto-click so the button isn't clicked a second time.
				// enableButton is already true here, so cancelling ResumeButtonClick as well
				// changes nothing.
				CancelInvoke();
				OnButtonClicked();
			} 
		}


		public void OnPointerDown(PointerEventData eventData) {
			if (!enableButton) {
				return;
			}
			if (handleClick  &&  handleScale) {
				transform.localScale = toScale;
			}
		}

		public void OnPointerUp(PointerEventData eventData) {
			if (!enableButton) {
				return;
			}
			if (handleClick  &&  handleScale) {
				transform.localScale = fromScale;
			}
		}

		#endregion triggers

		#region activities

		#region Zenmenia Signal
		/// <summary>
		/// The name is dispatched on every enabled click, whatever handleImage and handleEvents are
		/// set to.
		/// </summary>
		public void OnButtonClicked () {
			if (!enableButton) {
				return;
			}
			if (handleImage) {
				isOn = !isOn;
				SetSpriteStatus(isOn);
			}

			if (handleEvents) {
				targetEvent.Invoke();
			}
			nameButtonSignal.Dispatch(this.selfButtonName);
		}

		private void HandleNameButtonEvent (string pTargetButtonName) {
			if (string.IsNullOrEmpty(pTargetButtonName)) {
				return;
			}
			// Every registered button with a matching name responds, so duplicate names make
			// several buttons click at once.
			if (this.selfButtonName == pTargetButtonName) {
				OnButtonClicked();
			}
		}
		#endregion Zenmenia Signal

		public void SubscribeToBackButtonEvent() {
			backButtonService.AddListener(this);
		}

		public void UnSubscribeFromBackButtonEvent() {
			backButtonService.RemoveListener(this);
		}

		/// <summary>
		/// Always returns true, even while the button is disabled and the click is ignored.
		/// </summary>
		public bool HandleBackButtonPress() {
			OnButtonClicked();
			return true;
		}

		#endregion activities
	}
}
