using UnityEngine;

namespace TabTale.Zenmenia
{
    /// <summary>
    /// A pair of catwalk dance buttons: each half is a DanceSceneButton child placed at its own spot.
    /// </summary>
    public class DanceSceneDoubleButton : GameView
    {
        public DanceSceneButton firstButton;
        public DanceSceneButton secondButton;
        public float lifeTime = 2f;

        public void Init()
        {
            Destroy(gameObject, lifeTime);
        }

        public void setButtonPosition(TallenorDanceTwoButtonClickData pData, bool pShow, Vector3 pScorePos)
        {
            ((RectTransform)firstButton.transform).anchoredPosition = pData.buttonPos1;
            ((RectTransform)secondButton.transform).anchoredPosition = pData.buttonPos2;
            gameObject.SetActive(pShow);
        }
    }
}
