using UnityEngine;
using UnityEngine.EventSystems;

namespace TabTale.Zenmenia
{
    /// <summary>
    /// A dance button of the catwalk: shown at a place on the stage, a tap in time sends its score, then it goes.
    /// </summary>
    public class DanceSceneButton : GameView, IPointerClickHandler
    {
        public int score = 10;
        public float lifeTime = 2f;

        [Inject]
        public TShowSendScoreSignal sendScoreSignal { get; set; }

        public void Init()
        {
            Destroy(gameObject, lifeTime);
        }

        public void SetButtonPosition(TallenorDanceOneButtonClickData pData, bool pShow, Vector3 pScorePos)
        {
            ((RectTransform)transform).anchoredPosition = pData.buttonPos;
            gameObject.SetActive(pShow);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            sendScoreSignal.Dispatch(score);
            Destroy(gameObject);
        }
    }
}
