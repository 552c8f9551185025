/*
 * Shows a localized value on the UI element this is attached to. Start runs the first pass and
 * sets mStarted, so OnEnable does nothing before Start and refreshes on each later enable. Each
 * pass resolves the key, falling back to the Text's current content, through GameLocalization.Get.
 * The result becomes the Text's content or, for an Image, the Resources path of a sprite to load.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.Zenmenia
{
    [AddComponentMenu("Scripts/LocalizeView")]
    // Localize the widget on the side that has this script attached.
    // Changes the Label's text to the specified localization key.
    public class GameUILocalizeView : MonoBehaviour
    {
        public string key;		// Key used for localization
        bool mStarted = false; // Helps avoid localization being processed more than once

        // Sets the localized value on the attached Text or Image.
        public string value
        {
            set
            {
                // An empty lookup result leaves the widget unchanged.
                if (!string.IsNullOrEmpty(value))
                {
                    if (GetComponent<Text>() != null)
                    {
                        Text text = GetComponent<Text>();
                        if (text != null)
                        {
                            text.text = value;
                        }
                    }
                    // Not exclusive with the Text branch: when both components are present, the
                    // same value is written as text and used as a sprite path.
                    if (GetComponent<Image>() != null)
                    {
                        Image image = GetComponent<Image>();
                        if (image != null)
                        {
                            // If nothing loads at this path, the sprite ends up null;
                            // SetNativeSize then resizes the rect to the loaded sprite's pixel
                            // size.
                            image.sprite = Resources.Load(value, typeof(Sprite)) as Sprite;
                            image.SetNativeSize();
                        }
                    }
                }
            }
        }

        void OnEnable() { if (mStarted) OnLocalize(); }
        void Start() { mStarted = true; OnLocalize(); }

        void OnLocalize()
        {
            // If no localization key has been specified, use the text as the key
            if (string.IsNullOrEmpty(key))
            {
                Text text = GetComponent<Text>();
                if (text != null)
                {
                    // The captured text is stored in key, so later passes keep using the original
                    // text as the key even after it has been replaced by its translation.
                    key = text.text;
                }

                
            }
            // If we still don't have a key, leave the value as blank
            if (!string.IsNullOrEmpty(key)) this.value = GameLocalization.Get(key);
        }
    }
}
