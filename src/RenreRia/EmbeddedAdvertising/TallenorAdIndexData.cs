/*
 * Turns a parsed JSON index object into a read-only TallenorAdIndexData, or null when the object
 * is missing or its version is not the supported one. Header fields are read directly. Each entry
 * of the app array is then passed to TallenorAdIndexAppData.PhaseData with the current platform
 * and language keys, and only entries that parse are kept.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Boomlagoon.JSON;

namespace RenreRia.EmbeddedAdvertising
{
	public class TallenorAdIndexData
	{
		#region JSON data key

		private const string mDataVersionKey = "version";
		private const string mUpdateTimeKey = "time";
		private const string mMainAppIdKey = "main_app_id";
		private const string mLoopDelayKey = "loop_delay";
		private const string mAppDatasKey = "more_apps";

		/// <summary>
		/// Private so that instances only come from PhaseData.
		/// </summary>
		private TallenorAdIndexData()
		{
		}

		#endregion // JSON data key



		#region Properties

		public string UpdateTime
		{ get; private set; }

		public long MainAppId
		{ get; private set; }

		public double LoopDelay
		{ get; private set; }

		public List<TallenorAdIndexAppData> AppDatas
		{ get; private set; }

		#endregion // Properties



		#region Phase Data

		/// <summary>
		/// Returns null on a null object or on any version other than exactly "0.1". A missing app
		/// array leaves AppDatas null rather than empty, so callers must check for both cases.
		/// </summary>
		public static TallenorAdIndexData PhaseData(JSONObject pJo)
		{
			if (pJo == null)
			{
				Debug.LogWarning("TallenorAdIndexData->PhaseData: json object is NULL !");
				return null;
			}



			/* check version */
			string tDataVersion = TallenorAdHelper.PhaseStringFromJSONObject(pJo, mDataVersionKey);

			if (tDataVersion != "0.1")
			{
				Debug.LogWarning("TallenorAdIndexData->PhaseData: data version [" + tDataVersion + "] NOT matched !");
				return null;
			}



			/* reading */
			TallenorAdIndexData tIndexData = new TallenorAdIndexData();

			tIndexData.UpdateTime = TallenorAdHelper.PhaseStringFromJSONObject(pJo, mUpdateTimeKey);
			tIndexData.MainAppId = (long)TallenorAdHelper.PhaseNumberFromJSONObject(pJo, mMainAppIdKey);
			// The icon controller later counts LoopDelay down in seconds using Time.deltaTime.
			tIndexData.LoopDelay = TallenorAdHelper.PhaseNumberFromJSONObject(pJo, mLoopDelayKey);

			string tPlatform = TallenorAdHelper.DataKey_Platform;
			string tLanguage = TallenorAdHelper.DataKey_Language;
			JSONArray tAppDatas = TallenorAdHelper.PhaseArrayFromJSONObject(pJo, mAppDatasKey);
			if (tAppDatas != null)
			{
				tIndexData.AppDatas = new List<TallenorAdIndexAppData>(tAppDatas.Length);
				foreach (JSONValue tJi in tAppDatas)
				{
					// Entries that are not objects are skipped silently, so AppDatas can be
					// shorter than the JSON array.
					if (tJi == null || tJi.Type != JSONValueType.Object)
						continue;

					TallenorAdIndexAppData tAppData = TallenorAdIndexAppData.PhaseData(tJi.Obj, tPlatform, tLanguage);
					if (tAppData != null)
						tIndexData.AppDatas.Add(tAppData);
				}
			}

			return tIndexData;
		}

		#endregion // Phase Data
	}
}
