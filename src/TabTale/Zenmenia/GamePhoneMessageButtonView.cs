/*
 * Popup button that reports its close status once. A click dispatches btnStatus on the close
 * signal and sets allowTouch to false, which also stops later press and release animations. While
 * touch is allowed and useAnimation is on, press and release dispatch animation signals carrying
 * this transform.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace TabTale.Zenmenia
{
    public class GamePhoneMessageButtonView : GameView, IUIButton, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField]
        private ButtonLayerType _type = ButtonLayerType.All;
        [SerializeField]
        private bool _useAnimation = true;
        [SerializeField]
        private bool _allowTouch = true;

        /// <summary>
        /// When false, clicks are ignored, but press and release animations still play.
        /// </summary>
        public bool handleButtonClick = true;


        [Inject]
        public GamePhoneMessageCloseSignal closeSignal { get; set; }

        /// <summary>
        /// Status sent on the close signal; the popup controller uses it to decide between
        /// switching scene and just closing.
        /// </summary>
        public PhoneMessageCloseStatus btnStatus;


        public ButtonLayerType type
        {
            get
            {
                return _type;
            }

            set
            {
                _type = value;
            }
        }

        public bool useAnimation
        {
            get
            {
                return _useAnimation;
            }

            set
            {
                _useAnimation = value;
            }
        }

        public bool allowTouch
        {
            get
            {
                return _allowTouch;
            }

            set
            {
                _allowTouch = value;
            }
        }

        [Inject]
        public GameUITouchDownAnimationSignal downSignal { get; set; }

        [Inject]
        public GameUITouchUpAnimationSignal upSignal { get; set; }


        /// <summary>
        /// allowTouch is set to false before the dispatch, so the close signal goes out at most
        /// once. Nothing in this class sets it back to true.
        /// </summary>
        public void OnButtonClick()
        {
            if (allowTouch == false)
                return;
            allowTouch = false;
            closeSignal.Dispatch(btnStatus);
        }

        #region IPointerClickHandler implementation

        public void OnPointerClick(PointerEventData eventData)
        {
            if (handleButtonClick)
            {
                OnButtonClick();
            }
        }

        #endregion
        #region IPointerUpHandler implementation

        /// <summary>
        /// Unity's event system sends pointer-up before click, so the release animation still plays
        /// for the press that clicks; after that, presses get no animation.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData)
        {
            if (allowTouch == false)
                return;
            if (useAnimation)
            {
                upSignal.Dispatch(transform);
            }
        }

        #endregion


        #region IPointerDownHandler implementation

        public void OnPointerDown(PointerEventData eventData)
        {
            if (allowTouch == false)
                return;

            if (useAnimation)
            {
                downSignal.Dispatch(transform);
            }
        }

        #endregion
    }
}
