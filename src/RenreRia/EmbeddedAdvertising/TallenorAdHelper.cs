/*
 * Maps the current store platform and language settings to the short keys used in ad configuration
 * data, and reads typed values from parsed JSON objects. Every typed reader goes through one
 * lookup that tries an optional priority key before the general key and then checks the value's
 * type. A missing key or a wrong type yields an empty string, zero or null instead of an error.
 */
using UnityEngine;
using Boomlagoon.JSON;
using RenreRia.GlobalCommon;

namespace RenreRia.EmbeddedAdvertising
{
    public class TallenorAdHelper
    {
        public static string DataKey_Platform
        {
            get
            {
                switch (TallenorPlatformSpecialSettings.Platform)
                {
                    case TallenorPlatform.iOS:
                        return "ios";
                    case TallenorPlatform.Amazon:
                        return "amazon";
                    case TallenorPlatform.GooglePlay:
                        return "googleplay";
                    default:
                        // Any other platform yields an empty key, which the lookup helper treats
                        // as no priority key at all.
                        return string.Empty;
                }
            }
        }

        public static string DataKey_Language
        {
            get
            {
                switch (TallenorPlatformSpecialSettings.Language)
                {
                    case TallenorLanguage.ChineseSimplified:
                        return "zh-Hans";
                    case TallenorLanguage.Japanese:
                        return "ja";
                    case TallenorLanguage.Korean:
                        return "ko";
                    case TallenorLanguage.ChineseTraditional:
                        return "zh-Hant";
                    default:
                        // Any language not listed above falls back to the default key.
                        return DataKey_Language_Default;
                }
            }
        }
        public static string DataKey_Language_Default
        {
            get { return "en"; }
        }

        /// <summary>
        /// The priority key wins only when it is non-empty and present. For example, with priority
        /// "ios" and key "url", an object holding both returns the "ios" value, and one holding
        /// only "url" returns that. Returns null when neither key matches; pJo itself must not be
        /// null.
        /// </summary>
        private static JSONValue PhaseValueFromJSONObject(JSONObject pJo, string pKey, string pPriorityKey = null)
        {
            if (!string.IsNullOrEmpty(pPriorityKey) && pJo.ContainsKey(pPriorityKey))
            {
                return pJo[pPriorityKey];
            }
            if (!string.IsNullOrEmpty(pKey) && pJo.ContainsKey(pKey))
            {
                return pJo[pKey];
            }
            return null;
        }

        public static string PhaseStringFromJSONObject(JSONObject pJo, string pKey, string pPriorityKey = null)
        {
            JSONValue val = PhaseValueFromJSONObject(pJo, pKey, pPriorityKey);
            if (val != null && val.Type == JSONValueType.String)
            {
                return val.Str;
            }
            // A missing key or a non-string value gives an empty string, which callers cannot tell
            // apart from a stored empty string.
            return string.Empty;
        }

        public static double PhaseNumberFromJSONObject(JSONObject pJo, string pKey, string pPriorityKey = null)
        {
            JSONValue val = PhaseValueFromJSONObject(pJo, pKey, pPriorityKey);
            if (val != null && val.Type == JSONValueType.Number)
            {
                return val.Number;
            }
            // Zero also serves as the not-found result, so a stored 0 looks the same as a missing
            // key.
            return 0;
        }

        public static JSONObject PhaseObjectFromJSONObject(JSONObject pJo, string pKey, string pPriorityKey = null)
        {
            JSONValue val = PhaseValueFromJSONObject(pJo, pKey, pPriorityKey);
            if (val != null && val.Type == JSONValueType.Object)
            {
                return val.Obj;
            }
            // Null means the key is missing or its value is not an object, so callers must check
            // the result before use.
            return null;
        }

        public static JSONArray PhaseArrayFromJSONObject(JSONObject pJo, string pKey, string pPriorityKey = null)
        {
            JSONValue val = PhaseValueFromJSONObject(pJo, pKey, pPriorityKey);
            if (val != null && val.Type == JSONValueType.Array)
            {
                return val.Array;
            }
            return null;
        }


    }
}
