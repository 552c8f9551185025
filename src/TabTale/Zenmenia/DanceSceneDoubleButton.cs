using UnityEngine;

namespace TabTale.Zenmenia
{
    /// <summary>
    /// A pair of catwalk dance buttons: each half is a DanceSceneButton child placed at its own spot and scores when
    /// tapped. After lifeTime seconds the pair goes; a half left untapped sends 0.
    /// </summary>
    public class DanceSceneDoubleButton : GameView
    {
        public DanceSceneButton firstButton;
        public DanceSceneButton secondButton;
        public float lifeTime = 2f;

        [Inject]
        public TShowSendScoreSignal sendScoreSignal { get; set; }

        public void Init()
        {
            Invoke("TimeOut", lifeTime);
        }

        public void setButtonPosition(TallenorDanceTwoButtonClickData pData, bool pShow, Vector3 pScorePos)
        {
            ((RectTransform)firstButton.transform).anchoredPosition = pData.buttonPos1;
            ((RectTransform)secondButton.transform).anchoredPosition = pData.buttonPos2;
            gameObject.SetActive(pShow);
        }

        private void TimeOut()
        {
            if (!firstButton.Clicked || !secondButton.Clicked)
                sendScoreSignal.Dispatch(0);
            Destroy(gameObject);
        }
    }
}
