using UnityEngine;
using UnityEngine.EventSystems;

namespace TabTale.Zenmenia
{
    /// <summary>
    /// A dance button of the catwalk: shown at a place on the stage for lifeTime seconds. A tap sends its score and
    /// the new total; a button left untapped sends 0, which makes a walking character fall.
    /// </summary>
    public class DanceSceneButton : GameView, IPointerClickHandler
    {
        public int score = 10;
        public float lifeTime = 2f;

        [Inject]
        public TShowSendScoreSignal sendScoreSignal { get; set; }

        [Inject]
        public TShowScoreChangeSignal scoreChangeSignal { get; set; }

        [Inject]
        public GameData gameData { get; set; }

        public bool Clicked { get; private set; }

        public void Init()
        {
            Invoke("TimeOut", lifeTime);
        }

        public void SetButtonPosition(TallenorDanceOneButtonClickData pData, bool pShow, Vector3 pScorePos)
        {
            ((RectTransform)transform).anchoredPosition = pData.buttonPos;
            gameObject.SetActive(pShow);
        }

        private void TimeOut()
        {
            sendScoreSignal.Dispatch(0);
            Destroy(gameObject);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (Clicked)
                return;
            Clicked = true;
            CancelInvoke("TimeOut");
            sendScoreSignal.Dispatch(score);
            scoreChangeSignal.Dispatch(gameData.TShowScore);
            Destroy(gameObject);
        }
    }
}
