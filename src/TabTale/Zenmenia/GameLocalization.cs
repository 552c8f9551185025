/*
 * The game's texts by key. They come from the TextAsset "Localization" (src/Resources/
 * Localization.json): { "language_en": { "key": "text", ... }, ... }. Get looks in the chosen
 * language, then in English, and returns the key itself when neither has it.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace TabTale.Zenmenia
{
    public static class GameLocalization
    {
        public const string DefaultLanguage = "language_en";

        private static Dictionary<string, Dictionary<string, string>> mTexts;

        public static string language = DefaultLanguage;

        public static bool localizationHasBeenSet;

        public static string Get(string pKey)
        {
            if (mTexts == null)
            {
                TextAsset asset = Resources.Load<TextAsset>("Localization");
                mTexts = asset != null && !string.IsNullOrEmpty(asset.text)
                    ? JsonMapper.ToObject<Dictionary<string, Dictionary<string, string>>>(asset.text)
                    : new Dictionary<string, Dictionary<string, string>>();
            }
            Dictionary<string, string> texts;
            string text;
            if (language != null && mTexts.TryGetValue(language, out texts) && texts.TryGetValue(pKey, out text))
                return text;
            if (mTexts.TryGetValue(DefaultLanguage, out texts) && texts.TryGetValue(pKey, out text))
                return text;
            return pKey;
        }
    }
}
