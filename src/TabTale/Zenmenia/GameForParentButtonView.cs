/*
 * A touch button that plays the click sound and dispatches GameForParentSignal when clicked. When
 * useAnimation is set, press and release send touch-down and touch-up animation signals that carry
 * its transform. ForbidButtonUITouchSignal turns touches off for buttons whose layer the sent
 * layer covers, and sending None turns them back on. Each pointer callback logs a warning before
 * any check.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using strange.extensions.signal.impl;
using UnityEngine.EventSystems;

namespace TabTale.Zenmenia
{
	public class GameForParentButtonView : GameView, IUIButton, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
	{
		[SerializeField]
		private ButtonLayerType _type = ButtonLayerType.None;
		[SerializeField]
		private bool _useAnimation = true;
		[SerializeField]
		private bool _allowTouch = true;

		#region Match3Signals

		[Inject]
		public GameForParentSignal forParentSignal { get; set; }

		[Inject]
		public SoundManager soundManager { get; set; }

		[Inject]
		public ForbidButtonUITouchSignal forbidTouchSignal { get; set; }

		[Inject]
		public GameUITouchDownAnimationSignal touchDownAnimSignal { get; set; }

		[Inject]
		public GameUITouchUpAnimationSignal touchUpAnimSignal { get; set; }
		#endregion Match3Signals

		public ButtonLayerType type { get { return this._type; } set { this._type = value; } }

		public bool useAnimation { get { return this._useAnimation; } set { this._useAnimation = value; } }

		public bool allowTouch { get { return this._allowTouch; } set { this._allowTouch = value; } }

		protected override void OnRegister()
		{
			base.OnRegister();

			forbidTouchSignal.AddListener(ForbidTouchSingleCallBack);
		}

		protected override void OnUnRegister()
		{
			forbidTouchSignal.RemoveListener(ForbidTouchSingleCallBack);

			base.OnUnRegister();
		}
			
		public void OnPointerClick(PointerEventData eventData)
		{
			Debug.LogWarning ("OnPointerClick");
			// A forbidden button ignores clicks entirely, including the click sound.
			if(!allowTouch)
				return;
			
			soundManager.PlaySound(CustomSoundMapping.Map.CommonButtonClick, SoundLayer.Main);
			forParentSignal.Dispatch();
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			Debug.LogWarning ("OnPointerDown");
			if(!allowTouch)
				return;
			if(useAnimation)
				touchDownAnimSignal.Dispatch(transform);
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			Debug.LogWarning ("OnPointerUp");
			if(!allowTouch)
				return;
			if(useAnimation)
				touchUpAnimSignal.Dispatch(transform);
		}

		private void ForbidTouchSingleCallBack(ButtonLayerType pLayer)
		{
			if(pLayer == ButtonLayerType.None)
			{
				allowTouch = true;
				return;
			}
			// ButtonLayerType is tested as flags: if OR-ing this button's type adds no bits to
			// pLayer, the type is covered and touches stop. Only a None dispatch turns them back
			// on.
			if((pLayer | type) == pLayer)
				allowTouch = false;
		}
	}
}
