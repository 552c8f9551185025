/*
 * Builds one app entry of the index from its JSON object, resolving per-platform fields and
 * per-language texts through TallenorAdHelper lookups. Each platform field is looked up with both
 * its plain key and that key with the platform name appended, for example "icon" and "icon_" plus
 * the platform. The name and content image are read from nested objects keyed by language.
 */
using UnityEngine;
using Boomlagoon.JSON;

namespace RenreRia.EmbeddedAdvertising
{
	public class TallenorAdIndexAppData
	{
		#region JSON data keys

		private const string mBundleIdKey = "bundle_id";
		private const string mUrlSchemeKey = "url_scheme";
		private const string mIdKey = "id";
		private const string mIconKey = "icon";
		private const string mPromotionUrlKey = "promotion_url";
		private const string mPromotionUrlDeepKey = "promotion_url_deep";
		private const string mNameKey = "name";
		private const string mDescriptionKey = "description";
		private const string mContentImageKey = "content_image";

		/// <summary>
		/// Private so that entries only come from PhaseData.
		/// </summary>
		private TallenorAdIndexAppData()
		{
		}

		#endregion // JSON data keys



		#region Properties

		public string BundleId
		{ get; private set; }

		public string UrlScheme
		{ get; private set; }

		public long Id
		{ get; private set; }

		public string Icon
		{ get; private set; }

		public string PromotionUrl
		{ get; private set; }

		public string PromotionUrlDeep
		{ get; private set; }

		public string Name
		{ get; private set; }

		public string Description
		{ get; private set; }

		public string ContentImage
		{ get; private set; }

		#endregion // Properties



		#region Phase Data

		/// <summary>
		/// Only a null object yields null. Absent fields take whatever the helper returns, so an
		/// entry with no usable data still parses and is added to the list.
		/// </summary>
		public static TallenorAdIndexAppData PhaseData(JSONObject pJo, string pPlatform, string pLanguage)
		{ 
			if (pJo == null)
			{
				Debug.LogWarning("TallenorAdIndexAppData->PhaseData: json object is NULL !");
				return null;
			}



			TallenorAdIndexAppData tAppData = new TallenorAdIndexAppData();

			tAppData.BundleId = TallenorAdHelper.PhaseStringFromJSONObject(pJo, mBundleIdKey, "bundle_id_" + pPlatform);
			tAppData.UrlScheme = TallenorAdHelper.PhaseStringFromJSONObject(pJo, mUrlSchemeKey, "url_scheme_" + pPlatform);
			tAppData.Id = (long)TallenorAdHelper.PhaseNumberFromJSONObject(pJo, mIdKey, "id_" + pPlatform);
			tAppData.Icon = TallenorAdHelper.PhaseStringFromJSONObject(pJo, mIconKey, "icon_"+pPlatform);
			tAppData.PromotionUrl = TallenorAdHelper.PhaseStringFromJSONObject(pJo, mPromotionUrlKey, "promotion_url_" + pPlatform);
			tAppData.PromotionUrlDeep = TallenorAdHelper.PhaseStringFromJSONObject(pJo, mPromotionUrlDeepKey, "promotion_url_deep_" + pPlatform);

			// A missing name object gives an empty string. Otherwise both the default language key
			// and the given language key are passed to the helper; the content image below follows
			// the same rule.
			JSONObject tJo = TallenorAdHelper.PhaseObjectFromJSONObject(pJo, mNameKey);
			tAppData.Name = (tJo != null) ? TallenorAdHelper.PhaseStringFromJSONObject(tJo, TallenorAdHelper.DataKey_Language_Default, pLanguage) : string.Empty;

			tJo = TallenorAdHelper.PhaseObjectFromJSONObject(pJo, mContentImageKey);
			tAppData.ContentImage = (tJo != null) ? TallenorAdHelper.PhaseStringFromJSONObject(tJo, TallenorAdHelper.DataKey_Language_Default, pLanguage) : string.Empty;

			return tAppData;
		}

		#endregion // Phase Data
	}
}
