using UnityEngine.EventSystems;

namespace TabTale.Zenmenia
{
    /// <summary>
    /// A button that sends its own id through GameCommonIdButtonSignal when clicked.
    /// </summary>
    public class GameCommonIdButtonView : GameUIButtonView
    {
        public GameButtonID selfButtonId;

        [Inject]
        public GameCommonIdButtonSignal commonIdButtonSignal { get; set; }

        protected override void ProcessButtonClick(PointerEventData eventData)
        {
            commonIdButtonSignal.Dispatch(selfButtonId);
        }
    }
}
