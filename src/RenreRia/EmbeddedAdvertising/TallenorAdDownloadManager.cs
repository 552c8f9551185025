/*
 * Loads the ad index and the icon images through WWW coroutines, keeping copies in the temporary
 * cache folder. The index is fetched from the network when reachable and saved only if it parses;
 * otherwise the cached copy is read. Icons are read from the cache when present, else downloaded,
 * and their bytes are written back. Both methods always end by calling the callback, passing null
 * on failure.
 */
using System;
using System.IO;
using System.Collections;

using UnityEngine;
using RenreRia.GlobalCommon;
using Boomlagoon.JSON;

namespace RenreRia.EmbeddedAdvertising
{
	internal class TallenorAdDownloadManager
	{
		public IEnumerator DownloadIndexData(string pUrl, Action<TallenorAdIndexData> pEndAction)
		{
			/* local stored index data */
			string tUrlLocaltion = null;
			TallenorAdIndexData tIndexData = null;

			// The cache name is the file name, an underscore, then the extension with its dot, so
			// "index.json" maps to "index_.json". Existence is checked before downloading, so the
			// fallback only uses a copy that was already there before this call.
			string cachePath = Application.temporaryCachePath + "/" + Path.GetFileNameWithoutExtension(pUrl) + "_" + Path.GetExtension(pUrl);
			if(File.Exists(cachePath))
				tUrlLocaltion = TallenorPlatformSpecialSettings.LocalPathProtocalHeader + cachePath;

			if(Application.internetReachability != NetworkReachability.NotReachable)
			{
				using (WWW www = new WWW(pUrl))
				{
					yield return www;

					if(!string.IsNullOrEmpty(www.error))
					{
						Debug.LogWarning(this.GetType() + "->DownloadIndexData: www error [" + www.error + "]");
					}
					else
					{
						JSONObject jo = JSONObject.Parse(www.text);
						if(jo == null)
						{
							Debug.LogWarning(www.text);
							Debug.LogWarning(this.GetType() + "->DownloadIndexData: json parse failed.");
						}
						else
						{
							tIndexData = TallenorAdIndexData.PhaseData(jo);
							if (tIndexData == null)
							{
								Debug.LogWarning(this.GetType() + "->DownloadIndexData: index data parse failed.");
							}
							else
								File.WriteAllBytes(cachePath, www.bytes);

						}
					}
				}
			}
			if(tIndexData == null && !string.IsNullOrEmpty(tUrlLocaltion))
			{
				using (WWW www = new WWW(tUrlLocaltion))
				{
					yield return www;

					if(!string.IsNullOrEmpty(www.error))
					{
						Debug.LogWarning(this.GetType() + "->DownloadIndexData: www error [" + www.error + "]");
					}
					else
					{
						JSONObject jo = JSONObject.Parse(www.text);
						if(jo == null)
						{
							Debug.LogWarning(www.text);
							Debug.LogWarning(this.GetType() + "->DownloadIndexData: json parse failed.");
						}
						else
						{
							tIndexData = TallenorAdIndexData.PhaseData(jo);
							if (tIndexData == null)
							{
								Debug.LogWarning(this.GetType() + "->DownloadIndexData: index data parse failed.");
							}
						}
					}
				}
			}

			if (pEndAction != null)
				pEndAction(tIndexData);
		}



		public IEnumerator DownloadImage(string pUrl,int pVersion, Action<Texture2D> pEndAction)
		{
			Texture2D tTexture = null;
			// The version is part of the name, so "icon.png" with version 3 is cached as
			// "icon_3.png", and a bumped version forces a fresh download.
			string cachePath = Application.temporaryCachePath + "/" + Path.GetFileNameWithoutExtension(pUrl) + "_"+pVersion+ Path.GetExtension(pUrl);
			if(File.Exists(cachePath))
				pUrl = TallenorPlatformSpecialSettings.LocalPathProtocalHeader + cachePath;
			using (WWW www = new WWW(pUrl))
			{
				yield return www;

				if(!string.IsNullOrEmpty(www.error))
				{
					Debug.LogWarning(this.GetType() + "->DownloadIndexData: www error [" + www.error + "]");
				}
				else
				{
					tTexture = www.textureNonReadable;
					File.WriteAllBytes(cachePath, www.bytes);
				}
			}

			if (pEndAction != null)
				pEndAction(tTexture);
		}
	}
}
