/*
 * A scene button that plays a sound and dispatches SendGameSceneIdSignal with targetSceneId. It
 * does this on a click, or on a back-button press when handleBackButton is set, rather than
 * dispatching GameLoadLevelSignal. AudioType chooses the click sound. allowTouch gates every
 * action and is set by layer through ForbidButtonUITouchSignal. Back-button subscription follows
 * AddListeners and RemoveListeners and is removed again on unregistering.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using strange.extensions.signal.impl;
using UnityEngine.EventSystems;

namespace TabTale.Zenmenia
{
	public class GameLoadLevelMapButtonView : GameView, IUIButton, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IBackButtonListener
	{
		public GameSceneId targetSceneId;

		/// <summary>
		/// Governs both subscribing to the back-button service and acting on presses.
		/// </summary>
		public bool handleBackButton;
		public bool handleButtonClick = true;
		/// <summary>
		/// Matched exactly against "BuildingButtonClick" and "BubbleClick"; anything else plays the
		/// common click.
		/// </summary>
		public string AudioType = "Common";

		#region Match3Fields
		[SerializeField]
		private ButtonLayerType _type = ButtonLayerType.None;
		[SerializeField]
		private bool _useAnimation = true;
		[SerializeField]
		private bool _allowTouch = true;
		#endregion Match3Fields

		#region Match3Signals
		[Inject]
		public GameLoadLevelSignal loadLevelSignal { get; set; }

		[Inject]
		public SoundManager soundManager { get; set; }
		[Inject]
		public ForbidButtonUITouchSignal forbidTouchSignal { get; set; }
		[Inject]
		public GameUITouchDownAnimationSignal touchDownAnimSignal { get; set; }
		[Inject]
		public GameUITouchUpAnimationSignal touchUpAnimSignal { get; set; }
		#endregion Match3Signals

		[Inject]
		public BackButtonService backButtonService{get;set;}

		[Inject]
		public GameData mGameData{get;set;}

		[Inject]
		public SendGameSceneIdSignal sendIdSignal{ get; set; }

		public ButtonLayerType type	{ get { return this._type; } set { this._type = value; } }
		public bool useAnimation	{ get { return this._useAnimation; } set { this._useAnimation = value; } }
		public bool allowTouch		{ get { return this._allowTouch; } set { this._allowTouch = value; } }

		protected override void OnRegister()
		{
			base.OnRegister();

			forbidTouchSignal.AddListener(ForbidTouchSingleCallBack);
		}

		protected override void OnUnRegister()
		{
			// Removed without checking handleBackButton, so it also runs for views that never
			// subscribed.
			UnSubscribeFromBackButtonEvent();
			forbidTouchSignal.RemoveListener(ForbidTouchSingleCallBack);

			base.OnUnRegister();
		}

		public void OnButtonClicked()
		{
			if(!allowTouch)
				return;
			
			if (AudioType == "BuildingButtonClick") {
				soundManager.PlaySound (CustomSoundMapping.Map.BuildingButtonClick, SoundLayer.Main);
			}
			else if (AudioType == "BubbleClick") {
				soundManager.PlaySound (CustomSoundMapping.Map.BubbleClick, SoundLayer.Main);
			} else {
				soundManager.PlaySound (CustomSoundMapping.Map.CommonButtonClick, SoundLayer.Main);
			}
			// Only the scene id is sent here; loadLevelSignal is injected but not dispatched by
			// this view.
			sendIdSignal.Dispatch(targetSceneId);
		}

		public void OnPointerClick (PointerEventData eventData) {
			// With handleButtonClick off, pointer clicks do nothing, though back presses can still
			// send the id.
			if(handleButtonClick)
				OnButtonClicked();
		}

		public void OnPointerDown(PointerEventData eventData)
		{

			if(!allowTouch)
				return;
			if(useAnimation)
				touchDownAnimSignal.Dispatch(transform);
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			if(!allowTouch)
				return;
			if(useAnimation)
				touchUpAnimSignal.Dispatch(transform);
		}

		protected override void AddListeners()
		{
			base.AddListeners();
			// Subscription depends on handleBackButton at the moment listeners are added.
			if(handleBackButton)
				SubscribeToBackButtonEvent();
		}

		protected override void RemoveListeners()
		{
			if(handleBackButton)
				UnSubscribeFromBackButtonEvent();
			base.RemoveListeners();
		}

		public void SubscribeToBackButtonEvent()
		{
			backButtonService.AddListener (this);
		}

		public void UnSubscribeFromBackButtonEvent()
		{
			backButtonService.RemoveListener (this);
		}

		public bool HandleBackButtonPress()
		{
			// True is returned on every path, even when the press is ignored.
			if(!handleBackButton)
				return true;
			if(!allowTouch)
				return true;
			// Back presses always use the common click sound, ignoring AudioType.
			soundManager.PlaySound(CustomSoundMapping.Map.CommonButtonClick, SoundLayer.Main);
			sendIdSignal.Dispatch(targetSceneId);
			return true;
		}

		private void ForbidTouchSingleCallBack(ButtonLayerType pLayer)
		{
			if(pLayer == ButtonLayerType.None)
			{
				allowTouch = true;
				return;
			}
			// Blocks touches when every bit of this button's type is already set in pLayer; only
			// None re-enables them.
			if((pLayer | type) == pLayer)
				allowTouch = false;
		}
	}
}
