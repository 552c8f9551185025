using UnityEngine;
using UnityEngine.UI;

namespace TabTale.Zenmenia
{
    /// <summary>
    /// Fills the alert popup's texts; the second button is hidden when it has no text.
    /// </summary>
    public class GameUIAlertViewContentAdjuster : MonoBehaviour
    {
        public Text titleText;
        public Text messageText;
        public Text buttonOneText;
        public Text buttonTwoText;
        public GameObject buttonTwo;

        public void UpdateContent(string pTitle, string pMessage, string pButtonOne, string pButtonTwo)
        {
            titleText.text = pTitle;
            messageText.text = pMessage;
            buttonOneText.text = pButtonOne;
            buttonTwoText.text = pButtonTwo;
            buttonTwo.SetActive(!string.IsNullOrEmpty(pButtonTwo));
        }
    }
}
