/*
 * Answers platform questions through static properties: device class, asset suffix, language,
 * store and URL handling. Screen.height feeds IsHighResolutionDevice and IsHighEndDevice, which
 * choose DeviceAssetSuffix; LoadResourceMatchDevice appends that suffix to resource names. The
 * store helpers build links, test the deep link with CanOpenUrl and pass the chosen link to
 * OpenUrl, which picks an Android in-app web view or Application.OpenURL. Android-specific answers
 * come from RenreRiaAndroid and EtceteraAndroid.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using RenreRia.GlobalCommon;

namespace RenreRia.GlobalCommon
{
	public class TallenorPlatformSpecialSettings
	{
		public static string UUID {
			get {
				return "Android";
			}
		}

		public static bool IsVideoSupported {
			get {
				return false;
			}
		}

		// Return TRUE if the major system version of the device is 5
		public static bool IsIOS5 {
			get {
				int lMajorVersion = 0;
				// Strips the prefix and reads only the first character as the major version:
				// "iPhone OS 5.1" gives "5.1", then 5, so true. A failed parse leaves 0, so false.
				string lVersion = SystemInfo.operatingSystem.Replace ("iPhone OS ", string.Empty);
				Int32.TryParse (lVersion.Substring (0, 1), out lMajorVersion);
				return (lMajorVersion == 5);
			}
		}
			
		public static bool IsLowEndDevice {
			get {
				return (IsLowResolutionDevice);
			}
		}

		public static bool IsHighEndDevice {
			get {
				return (IsHighResolutionDevice);
			}
		}

		public static bool IsLowResolutionDevice {
			get {
				return false;
			}
		}

		public static bool IsHighResolutionDevice {
			get {
				return (Screen.height > 1024);
			}
		}

		public static bool CameraDeviceIsAvailable {
			get {
				return true;
			}
		}

		/// <summary>
		/// Local path protocal header
		/// </summary>
		/// <value>The local path protocal header.</value>
		public static string LocalPathProtocalHeader {
			get {
				return "file://";
			}
		}

		/// <summary>
		/// Embedded path protocal header
		/// </summary>
		/// <value>The embedded path protocal header.</value>
		public static string EmbeddedPathProtocalHeader {
			get {
				switch (Application.platform) {
				case RuntimePlatform.WP8Player:
				case RuntimePlatform.IPhonePlayer:
				case RuntimePlatform.OSXEditor:
				case RuntimePlatform.WindowsEditor:
					return LocalPathProtocalHeader;
				default:
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// The asset embedded root URL of current device.
		/// </summary>
		/// <value>The asset embedded root URL.</value>
		public static string AssetEmbeddedRootUrl {
			get {
				return EmbeddedPathProtocalHeader + Application.streamingAssetsPath + "/";
			}
		}

		/// <summary>
		/// Default image format.
		/// </summary>
		/// <value>The default image format.</value>
		public static string DefaultImageFormat {
			get {
				return "png";
			}
		}

		/// <summary>
		/// The low end device asset suffix.
		/// </summary>
		/// <value>The low end device asset suffix.</value>
		public static string LowEndDeviceAssetSuffix {
			get {
				return "_1x";
			}
		}

		/// <summary>
		/// The hight end device asset suffix.
		/// </summary>
		/// <value>The hight end device asset suffix.</value>
		public static string HightEndDeviceAssetSuffix {
			get {
				return "_4x";
			}
		}

		/// <summary>
		/// The device asset suffix.
		/// </summary>
		/// <value>The device asset suffix.</value>
		public static string DeviceAssetSuffix {
			get {
				// Low end is tested first, but IsLowResolutionDevice is always false. The result
				// is therefore _4x on screens taller than 1024 pixels (a 1080-pixel-high screen
				// qualifies, a 1024-pixel one does not) and empty otherwise.
				if (IsLowEndDevice) {
					return LowEndDeviceAssetSuffix;
				} else if (IsHighEndDevice) {
					return HightEndDeviceAssetSuffix;
				}

				return string.Empty;
			}
		}

		/// <summary>
		/// Loads the resource match device.
		/// </summary>
		/// <returns>The resource match device.</returns>
		/// <param name="pResName">P res name.</param>
		public static T LoadResourceMatchDevice <T>(string pResName) where T : UnityEngine.Object {
			// Tries the device-matched name first, such as Face_4x for Face on a tall screen, and
			// falls back to the plain name. With an empty suffix both loads ask for the same path,
			// and null comes back if neither exists.
			T lResource = (UnityEngine.Resources.Load (pResName + DeviceAssetSuffix, typeof(T)) as T);
			if (lResource != null) {
				return lResource;
			}

			lResource = UnityEngine.Resources.Load (pResName, typeof(T)) as T;
			return lResource;
		}

		/// <summary>
		/// Return platform info on current system
		/// </summary>
		/// 
		public static TallenorPlatform Platform {
			get {
				return TallenorPlatform.GooglePlay;
			}
		}

		/// <summary>
		/// Language detect by platform specification.
		/// On Android the device language is used, otherwise the system language.
		/// </summary>
		public static TallenorLanguage Language {
			get {
				RuntimePlatform lPlatform = Application.platform;
				if (lPlatform == RuntimePlatform.Android) {
					// Only the exact code zh_CN maps to Simplified Chinese, while zh_TW and zh_HK
					// map to Traditional. Any other code, including other zh forms, falls back to
					// English.
					string language = RenreRiaAndroid.GetCurrentLanguage();
					
					if (language == "zh_CN")
						return TallenorLanguage.ChineseSimplified;
					else if (language.StartsWith("ja"))
						return TallenorLanguage.Japanese;
					else if (language.StartsWith("ko"))
						return TallenorLanguage.Korean;
					else if (language.StartsWith("zh_TW") || language.StartsWith("zh_HK"))
						return TallenorLanguage.ChineseTraditional;

					return TallenorLanguage.English;
				}
				
				// Off Android only the coarse system language is known, so every Chinese setting
				// maps to Simplified.
				switch (Application.systemLanguage) {
					case SystemLanguage.Chinese: return TallenorLanguage.ChineseSimplified;
					case SystemLanguage.Japanese: return TallenorLanguage.Japanese;
					case SystemLanguage.Korean: return TallenorLanguage.Korean;
				}

				return TallenorLanguage.English;
			}
		}

		/// <summary>
		/// Return TRUE if application (specific by package name) has been installed in current platform
		/// </summary>
		/// <param name="pAppPackageName">application package name on target platform</param>
		public static bool IsAppInstalled (string pAppPackageName, string pAppUrlScheme) {
			// A null or empty package name returns false before Android is asked.
			if (string.IsNullOrEmpty (pAppPackageName)) {
				return false;
			}

			if (RenreRiaAndroid.IsAppInstalled (pAppPackageName)) {
				return true;
			}

			return false;
		}

		/// <summary>
		/// Return TRUE if device is able to open target URL
		/// </summary>
		/// <param name="pUrl">Target URL</param>
		public static bool CanOpenUrl (string pUrl) {
			if (string.IsNullOrEmpty (pUrl)) {
				return false;
			}

			// Off Android only http and https addresses count as openable, so links with custom
			// schemes are rejected there.
			if (Application.platform == RuntimePlatform.Android) {
				return RenreRiaAndroid.CanOpenUrl(pUrl);
			} else {
				return (pUrl.StartsWith ("http://") || pUrl.StartsWith ("https://"));
			}
		}

		/// <summary>
		/// Open URL that defined in AwardCenter
		/// </summary>
		/// <param name="pUrl">The URL of this website</param>
		public static void OpenUrl (string pUrl, bool pForceOutSide = false) {
			// Because IsLowEndDevice is always false, an unforced call on Android opens an in-app
			// web view. Forced calls and all other platforms go through Application.OpenURL.
			if (!IsLowEndDevice && !pForceOutSide && Application.platform == RuntimePlatform.Android) {
				EtceteraAndroid.showWebView(pUrl);
				return;
			}
			Application.OpenURL (pUrl);
		}

		/// <summary>
		/// Waits one frame, then reports false on Android and true elsewhere through the optional
		/// callback. The callback only fires if this runs as a coroutine.
		/// </summary>
		public static System.Collections.IEnumerator DownloadExpansion(Action<bool> pEndAction) {
			bool result = false;

			if (Application.platform == RuntimePlatform.Android) {
				yield return null;
			} else {
				yield return null;
				result = true;
			}

			if (pEndAction != null) {
				pEndAction(result);
			}
		}

		private static string AppStoreUrl (string pAppPackageName, long pAppId = -1) {
			string lUrl = string.Empty;
			// Platform is always GooglePlay, so only the Play link is built. An empty package name
			// leaves the result empty.
			switch (Platform) {
			case TallenorPlatform.iOS:
				if (pAppId > 0) {
					lUrl = "https://itunes.apple.com/app/id" + pAppId + "?mt=8";
				}
				break;
			case TallenorPlatform.Amazon:
				if (!string.IsNullOrEmpty (pAppPackageName)) {
					lUrl = "http://www.amazon.com/gp/mas/dl/android?p=" + pAppPackageName;
				}
				break;
			case TallenorPlatform.GooglePlay:
				if (!string.IsNullOrEmpty (pAppPackageName)) {
					lUrl = "https://play.google.com/store/apps/details?id=" + pAppPackageName;
				}
				break;
			}
			return lUrl;
		}

		private static string AppStoreDeepUrl (string pAppPackageName, long pAppId = -1) {
			string lUrl = string.Empty;
			// There is no GooglePlay case, so with the current Platform this always returns an
			// empty string.
			switch (Platform) {
			case TallenorPlatform.iOS:
				if (pAppId > 0) {
					lUrl = "itms-apps://itunes.apple.com/app/id" + pAppId + "?mt=8";
				}
				break;
			case TallenorPlatform.Amazon:
				if (!string.IsNullOrEmpty (pAppPackageName)) {
					lUrl = "amzn://apps/android?p=" + pAppPackageName;
				}
				break;
			}
			return lUrl;
		}

		/// <summary>
		/// Opens the store URL to open the URL specify by the store.
		/// </summary>
		/// <param name="pUrl">store Website url as backup</param>
		/// <param name="pDeepUrl">store Deep url</param>
		/// <param name="pAppId">application ID on the store</param>
		public static void ShowAppInStore (string pUrl, string pDeepUrl = null, long pAppId = -1) {
			// An empty or unopenable deep link falls through to the web link, which OpenUrl may
			// show in the Android web view. A usable deep link is always forced out through
			// Application.OpenURL.
			if (CanOpenUrl (pDeepUrl)) {
				OpenUrl (pDeepUrl, true);
				return;
			}

			OpenUrl (pUrl, false);
		}

		public static void ShowAppInStore (string pAppPackageName, long pAppId = -1) {
			// For example, package com.example.game yields the Play page ending in
			// details?id=com.example.game and an empty deep link, so the Play page opens.
			ShowAppInStore (AppStoreUrl (pAppPackageName, pAppId), AppStoreDeepUrl (pAppPackageName, pAppId), pAppId);
		}
	}

}
