using UnityEngine.EventSystems;

namespace TabTale.Zenmenia
{
    /// <summary>
    /// Grows the button while it is pressed, through the touch down and up animation signals, while touch is allowed.
    /// </summary>
    public class GameButtonTouchDownUpView : GameView, IPointerDownHandler, IPointerUpHandler
    {
        public bool allowTouch = true;

        [Inject]
        public GameUITouchDownAnimationSignal touchDownSignal { get; set; }

        [Inject]
        public GameUITouchUpAnimationSignal touchUpSignal { get; set; }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (allowTouch)
                touchDownSignal.Dispatch(transform);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (allowTouch)
                touchUpSignal.Dispatch(transform);
        }
    }
}
