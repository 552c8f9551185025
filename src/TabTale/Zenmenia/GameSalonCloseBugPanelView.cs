/*
 * Close button for the bacteria panel: a click, or a back-button press while its parent is active,
 * dispatches CloseBactrtiaPanleSignal. When useAnimation is on, presses dispatch touch-down and
 * touch-up animation signals carrying this transform. It subscribes to the back-button service on
 * registration and unsubscribes on unregistration.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
namespace TabTale.Zenmenia
{
    public class GameSalonCloseBugPanelView : GameView, IPointerClickHandler, IPointerDownHandler,
    IPointerUpHandler, IBackButtonListener
    {
        /// <summary>
        /// Serialized so that the inspector value sets the default; useAnimation exposes it to
        /// code.
        /// </summary>
        [SerializeField]
        private bool _useAnimation = true;
        [Inject]
        public GameUITouchDownAnimationSignal touchDownAnimSignal { get; set; }

        [Inject]
        public GameUITouchUpAnimationSignal touchUpAnimSignal { get; set; }

        [Inject]
        public CloseBactrtiaPanleSignal mCloseBactrtiaPanleSignal { get; set; }

        [Inject]
        public IBackButtonService backButtonService { get; set; }
        public bool useAnimation
        {
            get { return _useAnimation; }
            set { _useAnimation = value; }
        }
        public void OnPointerClick(PointerEventData eventData)
        {
            mCloseBactrtiaPanleSignal.Dispatch();
        }
        public void OnPointerDown(PointerEventData eventData)
        {
            Animate(true);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            Animate(false);
        }

        void Animate(bool down)
        {
            if (!useAnimation)
            {
                return;
            }
            if (down)
            {
                touchDownAnimSignal.Dispatch(transform);
                return;
            }
            touchUpAnimSignal.Dispatch(transform);
        }

        public void SubscribeToBackButtonEvent()
        {
            backButtonService.AddListener(this);
        }
        /// <summary>
        /// Subscription here is paired with the unsubscribe in OnUnRegister, so the service drops
        /// this listener together with the view.
        /// </summary>
        protected override void OnRegister()
        {
            base.OnRegister();
            SubscribeToBackButtonEvent();
        }
        protected override void OnUnRegister()
        {
            UnSubscribeFromBackButtonEvent();
            base.OnUnRegister();
        }
        public void UnSubscribeFromBackButtonEvent()
        {
            backButtonService.RemoveListener(this);
        }

        public bool HandleBackButtonPress()
        {
            // When the parent panel is inactive, the press returns false and nothing is
            // dispatched; otherwise the close signal fires and true is returned.
            if (transform.parent.gameObject.activeSelf == false)
            {
                return false;
            }
            else
            {
                mCloseBactrtiaPanleSignal.Dispatch();
                return true;
            }
        }
    }
}
