/*
 * Unity view component that gathers app-wide services. These cover offline decay of
 * recordStateModel.fansValue, session and play-time counters, per-device camera mirroring,
 * language choice, screen capture and PNG file I/O, analytics event formatting, and runtime
 * permission requests. OnRegister wires signal listeners, builds the device and permission tables,
 * picks the language, counts the session and applies decay since the stored close time. Focus
 * changes store that close time on leaving and rerun decay and the ad refresh on return, while
 * Update advances a minute counter. Most analytics methods turn a scene id into a label through
 * GetFlurryStringBySceneId, add counters from recordStateModel and send the result to the injected
 * analytics service.
 */
using System;
using System.IO;
using System.Collections;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.context.api;
using TabTale;
using TabTale.Analytics;

namespace TabTale.Zenmenia
{
	public class GamePluginManager : GameView
	{
		/// <summary>
		/// Android permission names; each is also a key in mPermissionFlagsMapping, and
		/// RequestPremission only acts on names found there.
		/// </summary>
		public const string PERMISSION_READ_EXTERNAL_STORAGE = "android.permission.READ_EXTERNAL_STORAGE";
		public const string PERMISSION_WRITE_EXTERNAL_STORAGE = "android.permission.WRITE_EXTERNAL_STORAGE";
		public const string PERMISSION_CAMERA = "android.permission.CAMERA";

		//设置标玩录制时间间隔
		private const float recorDuration = 60;

		/// <summary>
		/// Maps a permission name to a bit of recordStateModel.PermissionRequestFlag; built in
		/// InitPermissionFlagMapping during OnRegister and null before then.
		/// </summary>
		private Dictionary<string, int> mPermissionFlagsMapping;

		/// <summary>
		/// Dispatched once in OnRegister and again each time the app regains focus.
		/// </summary>
		[Inject]
		public RequestGeneralLocalNotificationSignal	        requestGeneralLocalNotificationSignal { get; set;}

		[Inject]
		public RequestDressCodesSignal 				                requestDressCodesSignal { get; set; }

		[Inject]
		public DressCodesChangeSignal 				                dressCodesChangeSignal { get; set; }

		[Inject]
		public IAnalyticsService 	flurryAnalystics { get; set; }


		/// <summary>
		/// Source and sink for the counters this class keeps: close time, fans, session count,
		/// play-time units, per-key ints and bools, and the permission request bits.
		/// </summary>
		[Inject]
		public GameRecordStateModel recordStateModel { get; set; }


		[Inject]
		public GameData gameData { get; set; }

		[Inject]
		public RewardedAdReadySignal rewardedAdReadySignal { get; set; }

		[Inject]
		public RequestRefreshButtonRvSignal refreshRvSignal { get; set; }

		[Inject]
		public InventoryStateModel inventoryStateModel { get; set; }

		[Inject]
		public RankAttenuationSignal rankAttenuationSignal { get; set; }
	

		public bool MusicIsOn {get; set;}
		/// <summary>
		/// The order of steps matters: the lookup lists and permission table must exist before
		/// their users run, and RankAttenuation runs last so it reads the close time stored before
		/// this registration.
		/// </summary>
		protected override void OnRegister ()
		{
			base.OnRegister ();
			MusicIsOn = true;
			// Both listeners are removed again in OnUnRegister; add and remove must stay paired.
			dressCodesChangeSignal.AddListener ( DressUpCodeRequiredFlurry );

			//rewardBut ton
			rewardedAdReadySignal.AddListener ( ProcessRvReadyEvetnt ) ; 
			// Must run before any camera scale property is read, since those getters iterate these
			// lists and would throw on null.
			InitScaleReverseDevices();
			// Starts the minute timer and counts one more session for every registration.
			InitRecordTime();
			InitLanguage();

			requestGeneralLocalNotificationSignal.Dispatch();
			requestDressCodesSignal.Dispatch();
			// RequestPremission indexes this table, so it must be built before any permission
			// coroutine starts.
			InitPermissionFlagMapping();
			RankAttenuation();
		}

		/// <summary>
		/// Lowers recordStateModel.fansValue by an hourly amount times the whole hours since
		/// CloseAppTime, then stamps the close time with now and dispatches rankAttenuationSignal.
		/// </summary>
		void RankAttenuation()
		{
			DateTime nowTime = DateTime.Now;
			DateTime closeTime = recordStateModel.CloseAppTime;

			TimeSpan timeSpan = nowTime - closeTime;
			// Whole hours only, clamped at zero when the clock reads earlier than the stored time;
			// for example 2 days 3 h 59 min gives 51.
			int hourNum = (timeSpan.Days * 24 + timeSpan.Hours) < 0 ? 0 : (timeSpan.Days * 24 + timeSpan.Hours);
			int dayNum = 24;
			int difficult = gameData.getLevelNum (gameData.getLevelCount () - recordStateModel.rankValue);
			// 5400 when the DanceMoves bundle is owned, otherwise 2900; it only scales the random
			// part.
			int secondsOneUnit = (inventoryStateModel.HasItem (gameData.GetProductBundleIdentifier(GameProductId.DanceMoves))) ?  (3600 + 1800) : (3600 - 700);
			float randomRate = UnityEngine.Random.Range(0,0.2f);
			int fans = recordStateModel.fansValue;

			// Integer-truncated; for example fans 1000, difficult 200, owned bundle, rate 0.1
			// gives (1000 - 200 + 540) / 24 = 55.83, so 55 per hour.
			int sweetsCostByOneHour = (int)((fans - difficult +  randomRate * secondsOneUnit) / dayNum);

			// A negative hourly amount, such as when difficult exceeds fans, is clamped to no loss
			// rather than a gain; 3 hours at 55 gives 165.
			int sweetCount = (hourNum * sweetsCostByOneHour) > 0 ? (hourNum * sweetsCostByOneHour) : 0; 

			// Fans never drop below zero; 1000 - 165 leaves 835.
			recordStateModel.fansValue = (recordStateModel.fansValue - sweetCount) > 0 ? (recordStateModel.fansValue - sweetCount) : 0;
			// Resetting here keeps the next call from charging the same hours twice.
			recordStateModel.CloseAppTime = nowTime;
			rankAttenuationSignal.Dispatch ();
		}

		public void InitLevelDropNotifications (bool pCancelAllOldOnes)
		{
		}

		/// <summary>
		/// Set while focus is lost, so a quit that follows keeps the close time stamped on focus
		/// loss.
		/// </summary>
		bool IsRegisterLevelDropNotifications = false;
		/// <summary>
		/// Stamps the close time only when focus was not lost first.
		/// </summary>
		void OnApplicationQuit()
		{
			if (!IsRegisterLevelDropNotifications)
			{
				recordStateModel.CloseAppTime = DateTime.Now;
				InitLevelDropNotifications(true);
			}
		}

		DateTime m_LoseFocusTime;
		
		/// <summary>
		/// Losing focus stores the close time; regaining it applies the decay from that time and
		/// may refresh rewarded-ad state.
		/// </summary>
		void OnApplicationFocus (bool focus)
		{  
			if(!focus)
			{
				IsRegisterLevelDropNotifications = true;
				recordStateModel.CloseAppTime = DateTime.Now;
				InitLevelDropNotifications(true);

				// Measured separately from CloseAppTime because RankAttenuation overwrites that
				// field on return.
				m_LoseFocusTime = DateTime.Now;
			}
			else
			{
				IsRegisterLevelDropNotifications = false;
				
				requestGeneralLocalNotificationSignal.Dispatch();
				// Resets CloseAppTime to now, so repeated focus changes charge only new absence
				// time.
				RankAttenuation();

				TimeSpan span = DateTime.Now - m_LoseFocusTime;
				// If focus is gained before it was ever lost, m_LoseFocusTime still holds
				// default(DateTime), so this span exceeds five minutes and the refresh runs.
				if (span.TotalMinutes > 5)
				{
					gameData.ClearRvRelease();

					if (refreshRvSignal != null)
					{
						refreshRvSignal.Dispatch();
					}
				}
			}
		} 
		

		/// <summary>
		/// Removes the listeners added in OnRegister before the base class tears down.
		/// </summary>
		protected override void OnUnRegister ()
		{
			dressCodesChangeSignal.RemoveListener ( DressUpCodeRequiredFlurry );
			rewardedAdReadySignal.RemoveListener ( ProcessRvReadyEvetnt );
			base.OnUnRegister ();
		}
		
		void Update()
		{
			// Called each frame; the counter only moves once per elapsed 60 s of Time.time.
			CheckRecordTime();
		}

		/// <summary>
		/// Dispatches the refresh for either value of pIsReady.
		/// </summary>
		void ProcessRvReadyEvetnt( bool pIsReady )
		{
			refreshRvSignal.Dispatch(); 
		} 

		/// <summary>
		/// For example "shot" gives "&lt;temporaryCachePath&gt;/shot.png", the same path
		/// GetTextureTemporaryCachePath builds.
		/// </summary>
		public string ScreenshotPath(string pName)
		{
			return (Application.temporaryCachePath + "/" + pName + ".png");
		}

		/// <summary>
		/// Returns null when no asset of type T exists at pResName under a Resources folder.
		/// </summary>
		public static T LoadResourceMatchDevice<T>(string pResName) where T : UnityEngine.Object
		{
		
			T ret = Resources.Load(pResName, typeof(T)) as T;
			if(ret != null)
			{
				return ret;
			}
		
			ret = Resources.Load(pResName, typeof(T)) as T;
			return ret;
		}

		/// <summary>
		/// Renders one frame of pCamera into an offscreen target of the given size and copies it
		/// into a new RGB texture without mipmaps.
		/// </summary>
		public Texture2D TakeCameraScreenCapture(Camera pCamera,int pImageWidth,int pImageHeight) 
		{ 
			RenderTexture rt = new RenderTexture(pImageWidth, pImageHeight, 24); 
			pCamera.targetTexture = rt; 
			pCamera.Render(); 
			// ReadPixels reads from RenderTexture.active, so this must be set before the copy.
			RenderTexture.active = rt; 
			
			Texture2D screenShot = new Texture2D(pImageWidth, pImageHeight, TextureFormat.RGB24, false); 
			screenShot.ReadPixels(new Rect(0, 0, pImageWidth, pImageHeight), 0, 0); 
			screenShot.Apply (); 

			// Both references are cleared before the target is released, so the camera goes back
			// to drawing on screen.
			pCamera.targetTexture = null; 
			RenderTexture.active = null;  
			
			rt.Release ();
			// The returned Texture2D belongs to the caller, who must Destroy it when finished.
			Destroy(rt);

			return screenShot; 
		}


		//保存参数区
		public Texture2D TempScreenCaptureTexture {get;set;}
		public string TempTextureName
		{
			get
			{
				return "ShowRecordTexture_";
			}
		}

		public string characterAvatarImagePath
		{
			get
			{
				return "characterAvatarImage";
			}
		}

		/// <summary>
		/// Overwrites any file of the same name; GetTexturePersistentDataPath with the same name
		/// finds it again.
		/// </summary>
		public void SaveTextureToPersistentDataPath(Texture2D pTargetTexture, string pTextureName)
		{
			byte[] bytes = pTargetTexture.EncodeToPNG(); 
			File.WriteAllBytes(GetTexturePersistentDataPath(pTextureName), bytes);
		}

		public string GetTexturePersistentDataPath(string pTextureName)
		{
			string ImagePath = Application.persistentDataPath + "/" + pTextureName + ".png";
			return ImagePath;
		}

		/// <summary>
		/// Same as the persistent variant but under the temporary cache folder.
		/// </summary>
		public void SaveTextureToTemporaryCachePath(Texture2D pTargetTexture, string pTextureName)
		{
			byte[] bytes = pTargetTexture.EncodeToPNG(); 
			File.WriteAllBytes(GetTextureTemporaryCachePath(pTextureName),bytes);
		}
		
		public string GetTextureTemporaryCachePath(string pTextureName)
		{
			string ImagePath = Application.temporaryCachePath + "/" + pTextureName + ".png";
			return ImagePath;
		}

		/// <summary>
		/// Coroutine loading a local image file into a texture; the caller must start it and
		/// pImagePath should be an absolute file path.
		/// </summary>
		public IEnumerator ProcessDownloadImage(string pImagePath, Action<Texture2D> pImageCallBack)
		{
			string pHeaderPath = (Application.platform == RuntimePlatform.Android) ? "file://" : "file://";
			pImagePath = pHeaderPath + pImagePath;
			Texture2D pPreViewTexture = null;
			using (WWW www = new WWW(pImagePath))
			{
				yield return www;
				// On a load error the error is logged and the callback gets null.
				if(!string.IsNullOrEmpty(www.error))
				{
					Debug.LogError(www.error);
					pPreViewTexture = null;
				}
				else
				{
					pPreViewTexture = www.texture;
				}
			}
			
			// pImageCallBack must be non-null; it is called once when loading finishes, with null
			// on failure.
			pImageCallBack.Invoke(pPreViewTexture);
		}


		/// <summary>
		/// Device-model substrings whose camera image needs an extra flip on that axis relative to
		/// the platform default.
		/// </summary>
		private List<string> listFrontCamScaleXReverseDevices;
		private List<string> listFrontCamScaleYReverseDevices;


		private List<string> listBackCamScaleXReverseDevices;
		private List<string> listBackCamScaleYReverseDevices;


		void InitScaleReverseDevices()
		{
			listFrontCamScaleXReverseDevices = new List<string>();
			listFrontCamScaleYReverseDevices = new List<string>();


			listBackCamScaleXReverseDevices = new List<string>();
			listBackCamScaleYReverseDevices = new List<string>();



			listFrontCamScaleXReverseDevices.Add("Amazon KF");
			listFrontCamScaleXReverseDevices.Add("KFJW");

			listFrontCamScaleYReverseDevices.Add("Amazon KF");
			listFrontCamScaleYReverseDevices.Add("KFJW");

			listBackCamScaleXReverseDevices.Add("Amazon KF");
			listBackCamScaleXReverseDevices.Add("Nexus 5X");

			listBackCamScaleYReverseDevices.Add("Amazon KF"); 
			listBackCamScaleYReverseDevices.Add("Nexus 5X");
		}


		/// <summary>
		/// Starts at -1 on Android and 1 elsewhere, then is negated once if SystemInfo.deviceModel
		/// contains any listed substring; a matching Android device returns 1.
		/// </summary>
		public float FrontCamScaleXReverse
		{
			get
			{
				float ret = ((Application.platform == RuntimePlatform.Android) ? -1 : 1);

				foreach(string pModel in listFrontCamScaleXReverseDevices)
				{
					if(SystemInfo.deviceModel.Contains(pModel))
					{
						ret = -ret;
						break;
					}
				}

				return ret;
			}
		}

		/// <summary>
		/// Starts at 1 on every platform and is negated once on a matching model.
		/// </summary>
		public float FrontCamScaleYReverse
		{
			get
			{
				float ret = 1;

				foreach(string pModel in listFrontCamScaleYReverseDevices)
				{
					if(SystemInfo.deviceModel.Contains(pModel))
					{
						ret = -ret;
						break;
					}
				}

				return ret;
			}
		}

		/// <summary>
		/// Starts at 1 on every platform and is negated once on a matching model.
		/// </summary>
		public float BackCamScaleXReverse
		{
			get
			{
				float ret = 1;
				
				foreach(string pModel in listBackCamScaleXReverseDevices)
				{
					if(SystemInfo.deviceModel.Contains(pModel))
					{
						ret = -ret;
						break;
					}
				}
				
				return ret;
			}
		}
		
		/// <summary>
		/// Starts at -1 on Android and 1 elsewhere, and is negated once on a matching model.
		/// </summary>
		public float BackCamScaleYReverse
		{
			get
			{
				float ret = ((Application.platform == RuntimePlatform.Android) ? -1 : 1);
				
				foreach(string pModel in listBackCamScaleYReverseDevices)
				{
					if(SystemInfo.deviceModel.Contains(pModel))
					{
						ret = -ret;
						break;
					}
				}
				
				return ret;
			}
		}


		/// <summary>
		/// Written only by InitLanguage during OnRegister.
		/// </summary>
		private GameLanguage mLanguage;
		public GameLanguage Language
		{
			get
			{
				return mLanguage;
			}
		}


		public bool IsGFWCustomized
		{
			get
			{
				return false;
			}
		}


		/// <summary>
		/// Picks a GameLanguage from the device locale, defaulting to English, then sets the
		/// matching localization key.
		/// </summary>
		void InitLanguage()
		{


			mLanguage = GameLanguage.English;

			RuntimePlatform pPlatform = Application.platform;

			if(pPlatform == RuntimePlatform.Android)
			{
				string currentLanguage = RenreRiaAndroid.GetCurrentLanguage();
				// Matches by prefix in this order, so "zh_CN..." is simplified, "zh_TW" and
				// "zh_HK" are traditional, and other Chinese locales such as plain "zh" stay
				// English.
				if(currentLanguage.StartsWith("zh_CN"))
				{
					mLanguage = GameLanguage.ChineseSimplified;
				}
				else if(currentLanguage.StartsWith("ja"))
				{
					mLanguage = GameLanguage.Japanese;
				}
				else if(currentLanguage.StartsWith("ko"))
				{
					mLanguage = GameLanguage.Korean;
				}
				else if(currentLanguage.StartsWith("zh_TW") || currentLanguage.StartsWith("zh_HK"))
				{
					mLanguage = GameLanguage.ChineseTraditional;
				}
				else if(currentLanguage.StartsWith("ru"))
				{
					mLanguage = GameLanguage.Russia;
				}
			}
			else
			{
				// Only these four SystemLanguage values are mapped; any other value, including the
				// separate traditional and simplified Chinese values, keeps English.
				switch(Application.systemLanguage)
				{
					case SystemLanguage.Chinese:
					{
						mLanguage = GameLanguage.ChineseSimplified;
						break;
					}
					case SystemLanguage.Japanese:
					{
						mLanguage = GameLanguage.Japanese;
						break;
					}
					case SystemLanguage.Korean:
					{
						mLanguage = GameLanguage.Korean;
						break;
					}
					case SystemLanguage.Russian:
					{
						mLanguage = GameLanguage.Russia;
						break;
					}
				}
			}


			// Every GameLanguage gets a key here, with anything unlisted falling to the English
			// key.
			GameLocalization.localizationHasBeenSet = true;
			switch(mLanguage)
			{
				case GameLanguage.ChineseSimplified:
				{
					GameLocalization.language = "language_zh_hans";
					break;
				}
				case GameLanguage.Japanese:
				{
					GameLocalization.language = "language_ja";
					break;
				}
				case GameLanguage.Korean:
				{
					GameLocalization.language = "language_ko";
					break;
				}
				case GameLanguage.ChineseTraditional:
				{
					GameLocalization.language = "language_zh_hant";
					break;
				}
				case GameLanguage.Russia:
				{
					GameLocalization.language = "language_ru";
					break;
				}
				default:
				{
					GameLocalization.language = "language_en";
					break;
				}
			}
		}

		//Encapsulate Flurry APIs
		public void LogEvent(string pEventName)
		{
			// Sends the event with an empty parameter set; LogStartEvent passes true where this
			// passes false, and LogEndEvent closes by name, so start and end names must match.
			Dictionary<string, object> lParameter = new Dictionary<string, object>();
			Debug.LogError("LogEvent: -> {" + pEventName + " : <" + ", " + ">}");
			flurryAnalystics.LogEvent(pEventName, lParameter, false);
		}

		public void LogStartEvent(string pEventName)
		{
			Dictionary<string, object> lParameter = new Dictionary<string, object>();
			Debug.LogWarning("LogStartEvent: -> {" + pEventName + " : <" + ", " + ">}");
			flurryAnalystics.LogEvent(pEventName, lParameter, true);
		}

		public void LogEndEvent(string pEventName)
		{
			Dictionary<string, object> lParameter = new Dictionary<string, object>();
			Debug.LogWarning("LogEndEvent: -> {" + pEventName + " : <" + ", " + ">}");
			flurryAnalystics.EndLogEvent(pEventName, lParameter);
		}

		/// <summary>
		/// Single name-value pair; the other two pair overloads differ only in the start or end
		/// call they make.
		/// </summary>
		public void LogEvent(string pEventName, string pParaName, string pParaValue)
		{
			Dictionary<string, object> lParameter = new Dictionary<string, object>();
			lParameter.Add(pParaName, pParaValue);
			Debug.LogWarning("LogEvent: -> {" + pEventName + " : <" + pParaName + ", " + pParaValue + ">}");
			flurryAnalystics.LogEvent(pEventName, lParameter, false);
		}
		public void LogStartEvent(string pEventName, string pParaName, string pParaValue)
		{
			Dictionary<string, object> lParameter = new Dictionary<string, object>();
			lParameter.Add(pParaName, pParaValue);
			Debug.LogWarning("LogStartEvent: -> {" + pEventName + " : <" + pParaName + ", " + pParaValue + ">}");
			flurryAnalystics.LogEvent(pEventName, lParameter, true);
		}

		public void LogEndEvent(string pEventName, string pParaName, string pParaValue)
		{
			Dictionary<string, object> lParameter = new Dictionary<string, object>();
			lParameter.Add(pParaName, pParaValue);
			Debug.LogWarning("LogEndEvent: -> {" + pEventName + " : <" + pParaName + ", " + pParaValue + ">}");
			flurryAnalystics.EndLogEvent(pEventName, lParameter);
		}
		
		/// <summary>
		/// Parallel arrays: pParaValues must be at least as long as pParaNames, and a repeated name
		/// makes Dictionary.Add throw.
		/// </summary>
		public void LogEvent(string pEventName, string[] pParaNames, string[] pParaValues)
		{
			Dictionary<string, object> lParameter = new Dictionary<string, object>();
			for (int i = 0; i < pParaNames.Length; i++)
			{
				lParameter.Add(pParaNames[i], pParaValues[i]);
			}
			flurryAnalystics.LogEvent(pEventName, lParameter, false);
		}

		/// <summary>
		/// Sets the first threshold 60 s past the current Time.time.
		/// </summary>
		void InitRecordTime()
		{
			timeRecord = recorDuration + Time.time;
			recordStateModel.totalSessionNum++;
		}

		float timeRecord;
		/// <summary>
		/// For example, a threshold of 65 is first passed at Time.time 65.02, adding one unit and
		/// moving the threshold to 125.02; measuring from the current frame lets frame lag add up.
		/// </summary>
		void CheckRecordTime()
		{
			if(timeRecord < Time.time)
			{
				timeRecord = recorDuration + Time.time;
				recordStateModel.totalTime += 1;
			}
		}

		/// <summary>
		/// Scene ids without a case, including None, give "Empty_Scene".
		/// </summary>
		string GetFlurryStringBySceneId(GameSceneId pTargetSceneId)
		{
			string returnString = "Empty_Scene";
			switch(pTargetSceneId)
			{
				case GameSceneId.Map:
					returnString = "Map";
					break;
				case GameSceneId.Dress:
					returnString = "Dressup";
					break;
				case GameSceneId.Spa:
					returnString = "Spa";
					break;
				case GameSceneId.MakeUp:
					returnString = "Makeup";
					break;
				case GameSceneId.PhotoStudio:
					returnString = "Photo_Booth";
					break;
				case GameSceneId.Show:
					returnString = "Theater";
					break;
				case GameSceneId.Home:
					returnString = "Face";
					break;
				case GameSceneId.HairSalon:
					returnString = "HairSalon";
					break;
				case GameSceneId.Clinic:
					returnString = "Clinic";
					break;
				case GameSceneId.Restaurant:
					returnString = "Restaurant";
					break;
				case GameSceneId.CoverPage:
					returnString = "Cover_Page";
					break;
				case GameSceneId.TrainingRoom:
					returnString = "GYM";
					break;
			}
			return returnString;
		}

		/// <summary>
		/// Counts the purchase and sends "On_Purchase" with session number, play-time units and
		/// "&lt;scene label&gt;_&lt;store type&gt;", such as "Map_" followed by the StoreType name.
		/// </summary>
		public void PurchaseRecord(StoreType type)
		{
			recordStateModel.totalPurchaseNum ++;
			Debug.LogWarning(GetFlurryStringBySceneId(gameData.currentSceneId) + "_" + type );
			Dictionary<string, object> paraDic = new Dictionary<string, object>();
			paraDic.Add("Session_Number",recordStateModel.totalSessionNum.ToString());
			paraDic.Add("Game_Duration", recordStateModel.totalTime.ToString());
			paraDic.Add("Scene_Name_Popup_Name", GetFlurryStringBySceneId(gameData.currentSceneId) + "_" + type);
			flurryAnalystics.LogEvent("On_Purchase", paraDic, false);
		}

		/// <summary>
		/// Event name comes from pSceneID, while the Number value is the completion count read for
		/// gameData.currentSceneId.
		/// </summary>
		public void SceneCompleteRecord(GameSceneId pSceneID)
		{
			LogEvent("Scene_Completed_" + GetFlurryStringBySceneId(pSceneID),"Number",
			         recordStateModel.GetSceneComplteCount(gameData.currentSceneId).ToString());
		}

		/// <summary>
		/// Sends one separate event per name-value pair rather than one event with all pairs; with
		/// pNeedSceneId the event becomes "&lt;scene label&gt;_&lt;pEventName&gt;".
		/// </summary>
		public void CommonButtonClickRecord(string pEventName,string[] pParameterNames,string[] pParameterValues,bool pNeedSceneId)
		{
			if(pNeedSceneId)
			{
				pEventName = GetFlurryStringBySceneId(gameData.currentSceneId) + "_" + pEventName;
			}
			for(int i = 0;i<pParameterNames.Length;++i)
			{
				Debug.LogError(pEventName + "     " + pParameterNames[i] + "    " + pParameterValues[i]);
				LogEvent(pEventName,pParameterNames[i],pParameterValues[i]);
			}
		}
		
		/// <summary>
		/// pIndex must hold a boxed int, or the unboxing cast throws; for example "Dressup_Hat",
		/// index 0, in the Dress scene gives "Dressup_Hat_1".
		/// </summary>
		public void ButtonRvAvailableRecord(System.Object pParameterValues, System.Object pIndex)
		{
			string values = pParameterValues.ToString();
			string[] i2value = {"Dressup_", "Makeup_"};
			for(int j = 0; j < i2value.Length; j++)
			{
				if(values.Contains(i2value[j]))
				{
					values = values.Replace(i2value[j],string.Empty);
				}
			}
			values = GetFlurryStringBySceneId(gameData.currentSceneId) + "_" + values + "_" + ((int)pIndex+1).ToString();
			LogEvent("Rewarded_Videos", "Video_Available_Impression", values);
		}
		
		/// <summary>
		/// Same label building as ButtonRvAvailableRecord, sent under the click key.
		/// </summary>
		public void ButtonRvClickedRecord(System.Object pParameterValues, System.Object pIndex)
		{
			string values = pParameterValues.ToString();
			string[] i2value = {"Dressup_", "Makeup_"};
			for(int j = 0; j < i2value.Length; j++)
			{
				if(values.Contains(i2value[j]))
				{
					values = values.Replace(i2value[j],string.Empty);
				}
			}
			values = GetFlurryStringBySceneId(gameData.currentSceneId) + "_" + values + "_" + ((int)pIndex+1).ToString();
			LogEvent("Rewarded_Videos", "Video_Clicked", values);
		}

		/// <summary>
		/// Appends the enum member's name to the current scene label.
		/// </summary>
		public void ButtonRestaurantRvAvailableRecord(GameRestaurantItemId id)
		{
			LogEvent("Rewarded_Videos", "Video_Available_Impression", GetFlurryStringBySceneId(gameData.currentSceneId) + "_" + id);
		}

		public void ButtonRestaurantRvClickedRecord(GameRestaurantItemId id)
		{
			LogEvent("Rewarded_Videos", "Video_Clicked", GetFlurryStringBySceneId(gameData.currentSceneId) + "_" + id);
		}

		public void ButtonHairSalonRvAvailableRecord(string type)
		{
			LogEvent("Rewarded_Videos", "Video_Available_Impression", GetFlurryStringBySceneId(gameData.currentSceneId) + "_" + type);
		}

		public void ButtonHairSalonRvClickedRecord(string type)
		{
			LogEvent("Rewarded_Videos", "Video_Clicked", GetFlurryStringBySceneId(gameData.currentSceneId) + "_" + type);
		}

		/// <summary>
		/// Pair with EndCurSceneDurationFlurry using the same id and pLock, since the end call
		/// rebuilds the same event name.
		/// </summary>
		public void StartCurSceneDurationFlurry(GameSceneId id,bool pLock)
		{
			if(pLock)
			{
				LogStartEvent(GetFlurryStringBySceneId(id) + "_duration_locked");
			}
			else
			{
				LogStartEvent(GetFlurryStringBySceneId(id) + "_duration_unlocked");
			}
		}

		/// <summary>
		/// Closes the locked timing of the current scene and opens the unlocked one under the same
		/// scene label.
		/// </summary>
		public void ChangeCurSceneDurationFlurry()
		{
			LogEndEvent(GetFlurryStringBySceneId(gameData.currentSceneId) + "_" + "duration_locked");
			LogStartEvent(GetFlurryStringBySceneId(gameData.currentSceneId) + "_" + "duration_unlocked");

		}

		public void EndCurSceneDurationFlurry(GameSceneId id,bool pLock)
		{
			if(pLock)
			{
				LogEndEvent(GetFlurryStringBySceneId(id) + "_duration_locked");
			}
			else
			{
				LogEndEvent(GetFlurryStringBySceneId(id) + "_duration_unlocked");
			}
		}

		/// <summary>
		/// Closed by EndCurSceneComplteDurationFlurry, which must get the scene id that was current
		/// here.
		/// </summary>
		public void StartCurSceneComplteDurationFlurry()
		{
			LogStartEvent(GetFlurryStringBySceneId(gameData.currentSceneId) + "_After_Completed");
		}

		public void EndCurSceneComplteDurationFlurry(GameSceneId sceneId)
		{
			LogEndEvent(GetFlurryStringBySceneId(sceneId) + "_After_Completed");
		}

		/// <summary>
		/// For example Spa with "locked" sends From_Scene "Spa_locked".
		/// </summary>
		public void SceneBackToMapFlurry(GameSceneId pSceneId,string locked)
		{
			LogEvent("Back_to_Map", "From_Scene",GetFlurryStringBySceneId(pSceneId) + "_" + locked);
		}

		public void SceneBackToMapFlurry(GameSceneId pSceneId,string PopUpName,string locked)
		{
			LogEvent("Back_to_Map", "From_Scene",PopUpName + "_" + GetFlurryStringBySceneId(pSceneId) + "_" + locked);
			Debug.LogWarning("From_Scene:  " + PopUpName + "_" + GetFlurryStringBySceneId(pSceneId) + "_" + locked);
		}
		
		public void DressUpCodeRequiredFlurry()
		{
		}

		/// <summary>
		/// Bumps a per-scene counter stored under "&lt;label&gt;_EnteredCount", starting from zero,
		/// and sends it with the session number and play-time units under the duration event name.
		/// </summary>
		public void RecordSceneEnteredFlurry(GameSceneId pSceneId,bool pLock)
		{
			string key = pLock ? "_duration_locked" : "_duration_unlocked";
			string pEvent = GetFlurryStringBySceneId(pSceneId) + key;
			string countKey = GetFlurryStringBySceneId(pSceneId) + "_EnteredCount";
			int countValue = recordStateModel.HasIntKey(countKey) ? recordStateModel.GetInt(countKey) : 0 ;
	
			countValue ++;
			Dictionary<string, object> paraDic = new Dictionary<string, object>();
			paraDic.Add("Session_Number",recordStateModel.totalSessionNum.ToString());
			paraDic.Add("Game_Duration", recordStateModel.totalTime.ToString());
			paraDic.Add("Scene_Entries_Count", countValue.ToString());
			recordStateModel.SetInt(countKey, countValue);
			flurryAnalystics.LogEvent(pEvent, paraDic, false);
			
		}

		/// <summary>
		/// Builds the "Scene_Entry" source and value from how the scene was entered, then logs the
		/// progress counter; pId None means the current scene.
		/// </summary>
		public void StartSceneEntryFlurry(bool pLock,GameSceneId pId = GameSceneId.None)
		{
			GameSceneId pIdNum = (pId == GameSceneId.None) ? gameData.currentSceneId : pId;



			string pFromOther = "From_Other";
			string pEnterySceneString = GetFlurryStringBySceneId(pIdNum);
			string key = "_unlocked";
			string progress = "2_";
			if(pLock)
			{
				key = "_locked";
	
			}
			// Players with fewer than two shows get the "1_" funnel, others "2_".
			if(recordStateModel.showTimes < 2)
			{
				progress = "1_";
			}

			// Map, phone, bubble and invite clicks add the lock suffix, such as "Spa_locked"; done
			// clicks also add the funnel prefix, such as "1_Spa_unlocked"; anything else sends the
			// bare label.
			switch(gameData.ClickEnteySceneType)
			{
			case EnteySceneClickType.From_Other:
				pFromOther = "From_Other";
				pEnterySceneString = GetFlurryStringBySceneId(pIdNum);
				break;
			case EnteySceneClickType.From_Phone_Click:
				pFromOther = "From_Phone_Click";
				pEnterySceneString = GetFlurryStringBySceneId(pIdNum) + key;
				break;
			case EnteySceneClickType.From_Thought_Bubble_Click:
				pFromOther = "From_Thought_Bubble_Click";
				pEnterySceneString = GetFlurryStringBySceneId(pIdNum) + key;
				break;
			case EnteySceneClickType.From_Invite_Click:
				pFromOther = "From_Invite_Click";
				pEnterySceneString = GetFlurryStringBySceneId(pIdNum) + key;
				break;
			case EnteySceneClickType.From_Map_Click:
				pFromOther = "From_Map_Click";
				pEnterySceneString = GetFlurryStringBySceneId(pIdNum) + key;
				break;
			case EnteySceneClickType.From_Done_Click:
				// The shared progress counter rises only for done-click entries here, before it is
				// reported below.
				gameData.clickNumVbutton = gameData.clickNumVbutton+1;
				pFromOther = "From_Done_Click";
				pEnterySceneString = progress + GetFlurryStringBySceneId(pIdNum) + key;
				break;
			default:
				pFromOther = "From_Other";
				pEnterySceneString = GetFlurryStringBySceneId(pIdNum);
				break;
			}

			LogEvent("Scene_Entry", pFromOther,pEnterySceneString);



			// For example funnel "1_" sends key "1__Progress" with the current counter.
			RecordSceneEntryProgressFlurry(progress);
		}

		/// <summary>
		/// Party-dance variant: always a done-click entry, always unlocked, and it always bumps the
		/// progress counter; for example a first-funnel PlayDance gives "1_ShowPlay_unlocked".
		/// </summary>
		public void StartSceneEntryFlurryForPartyDance(DanceStep pDanceStep)
		{
			string progress = recordStateModel.showTimes < 2 ? "1_" : "2_";
			gameData.clickNumVbutton++;
			string pFromOther = "From_Done_Click";
			string pEnterySceneString = "StageDesign";

			switch(pDanceStep)
			{
				case DanceStep.DesignStage:
					pEnterySceneString = "StageDesign";
					break;
				case DanceStep.DesignDance:
					pEnterySceneString = "ShowDesign";
					break;
				case DanceStep.PlayDance:
					pEnterySceneString = "ShowPlay";
					break;
				default:
					break;
			}

			pEnterySceneString = progress + pEnterySceneString + "_unlocked";

			LogEvent("Scene_Entry", pFromOther,pEnterySceneString);
			
			RecordSceneEntryProgressFlurry(progress);
		}


		/// <summary>
		/// Mirrors StartSceneEntryFlurry under "App_Closed" but leaves the progress counter
		/// unchanged, then also logs play-time units and progress.
		/// </summary>
		public void StartAppCloseFlurry(bool pLock,GameSceneId pId = GameSceneId.None)		
		{
			GameSceneId pIdNum = (pId == GameSceneId.None) ? gameData.currentSceneId : pId;
			string pFromOther = "From_Other";
			string pEnterySceneString = GetFlurryStringBySceneId(pIdNum);
			
			string key = "_unlocked";
			string progress = "2_";
			if(pLock)
			{
				key = "_locked";
				
			}
			
			if(recordStateModel.showTimes < 2)
			{
				progress = "1_";
			}
			
			switch(gameData.ClickEnteySceneType)
			{
			case EnteySceneClickType.From_Other:
				pFromOther = "From_Other";
				pEnterySceneString = GetFlurryStringBySceneId(pIdNum);
				break;
			case EnteySceneClickType.From_Phone_Click:
				pFromOther = "From_Phone_Click";
				pEnterySceneString = GetFlurryStringBySceneId(pIdNum) + key;
				break;
			case EnteySceneClickType.From_Thought_Bubble_Click:
				pFromOther = "From_Thought_Bubble_Click";
				pEnterySceneString = GetFlurryStringBySceneId(pIdNum) + key;
				break;
			case EnteySceneClickType.From_Invite_Click:
				pFromOther = "From_Invite_Click";
				pEnterySceneString = GetFlurryStringBySceneId(pIdNum) + key;
				break;
			case EnteySceneClickType.From_Map_Click:
				pFromOther = "From_Map_Click";
				pEnterySceneString = GetFlurryStringBySceneId(pIdNum) + key;
				break;
			case EnteySceneClickType.From_Done_Click:
				pFromOther = "From_Done_Click";
				pEnterySceneString = progress + GetFlurryStringBySceneId(pIdNum) + key;
				break;
			default:
				pFromOther = "From_Other";
				pEnterySceneString = GetFlurryStringBySceneId(pIdNum);
				break;
			}

			// The default branch also yields "From_Other", so on the map an open ranking, videos
			// or phone popup replaces the value in either case.
			if (pFromOther == "From_Other" && pIdNum == GameSceneId.Map && gameData.curMapPopupStatus != GameMapPopupStatus.None)
			{
				switch (gameData.curMapPopupStatus) 
				{
					case GameMapPopupStatus.Ranking:
						pEnterySceneString = "ranking";
						break;
					case GameMapPopupStatus.Videos:
						pEnterySceneString = "videos";
						break;
					case GameMapPopupStatus.Phone:
						pEnterySceneString = "map_phone";
						break;
					default:
						break;
				}
			}
			
			LogEvent("App_Closed", pFromOther,pEnterySceneString);
			
			RecordAppClosedGameDurationMinFlurry();
			RecordAppClosedProgressFlurry(progress);
		}

		/// <summary>
		/// Party-dance close variant; same labels as StartSceneEntryFlurryForPartyDance without
		/// touching the counter.
		/// </summary>
		public void StartAppCloseFlurryForPartyDance(DanceStep pDanceStep)
		{
			string progress = recordStateModel.showTimes < 2 ? "1_" : "2_";
			string pFromOther = "From_Done_Click";
			string pEnterySceneString = "StageDesign";
			
			switch(pDanceStep)
			{
			case DanceStep.DesignStage:
				pEnterySceneString = "StageDesign";
				break;
			case DanceStep.DesignDance:
				pEnterySceneString = "ShowDesign";
				break;
			case DanceStep.PlayDance:
				pEnterySceneString = "ShowPlay";
				break;
			default:
				break;
			}
			
			pEnterySceneString = progress + pEnterySceneString + "_unlocked";
			
			LogEvent("App_Closed", pFromOther, pEnterySceneString);
			
			RecordAppClosedGameDurationMinFlurry();
			RecordAppClosedProgressFlurry(progress);
		}

		/// <summary>
		/// pFunnelType is "1_" or "2_", giving keys "1__Progress" or "2__Progress".
		/// </summary>
		public void RecordSceneEntryProgressFlurry(string pFunnelType)
		{
			LogEvent("Scene_Entry", pFunnelType + "_Progress",gameData.clickNumVbutton.ToString());
		}

		
		public void RecordAppClosedProgressFlurry(string pFunnelType)
		{
			LogEvent("App_Closed",pFunnelType + "_Progress",gameData.clickNumVbutton.ToString());
		}

		/// <summary>
		/// totalTime counts 60 s Time.time intervals from CheckRecordTime.
		/// </summary>
		public void RecordAppClosedGameDurationMinFlurry()
		{
			LogEvent("App_Closed","Game_Duration_min",recordStateModel.totalTime.ToString());
		}
		
		/// <summary>
		/// Appends the lock suffix so the end call with the same pEvent and flag closes it.
		/// </summary>
		public void ShowSceneStartDurationFlurry(string pEvent, bool isLocked = false)
		{
			string key = isLocked ? "_duration_locked" : "_duration_unlocked";
			pEvent += key;
			LogStartEvent(pEvent);
		}

		public void ShowSceneEndDurationFlurry(string pEvent, bool isLocked = false)
		{
			string key = isLocked ? "_duration_locked" : "_duration_unlocked";
			pEvent += key;
			LogEndEvent(pEvent);
		}

		/// <summary>
		/// Tutorial and normal progress go to two separate event names with the same "Process" key.
		/// </summary>
		public void ShowSceneProcessFlurry(string pValue, bool isTutorial = false)
		{
			string pEvent = isTutorial ? "Theather_Tutorial_Progress" : "Theather_Progress";
			string pKey = "Process";
			LogEvent(pEvent, pKey, pValue);
		}

		public void ShowSceneSkillClickFlurry(string pVaule)
		{
			string pEvent = "Theather_Moves_Click";
			string pKey = "Move_Clicked";
			LogEvent(pEvent, pKey, pVaule);
		}

		public void ShowSceneSkillSlideFlurry(string pVaule)
		{
			string pEvent = "Theather_Moves_Slider";
			string pKey = "Slider";
			LogEvent(pEvent, pKey, pVaule);
		}

		public void ShowTheatherResultFlurry(string pScoreType, string pVaule)
		{
			string pEvent = "Theather_Result";
			LogEvent(pEvent, pScoreType, pVaule);
		}

		public void ShowVideoAccumulateFlurry(string pValue)
		{
			string pEvent = "Videos_Accumulated";
			string pKey = "Videos";
			LogEvent(pEvent, pKey, pValue);
		}
		
		public void ShowVideoDeleteFlurry(string pValue)
		{
			string pEvent = "Videos_Delete";
			string pKey = "Videos";
			LogEvent(pEvent, pKey, pValue);
		}

		public void ShowVideoUIPopupFlurry(string pKey, string pValue)
		{
			string pEvent = "Videos_PopUp";
			LogEvent(pEvent, pKey, pValue);
		}

		public void ShowVideoManagerFlurry(string pEvent)
		{
			LogEvent(pEvent);
		}

		/// <summary>
		/// Sends each non-empty event name at most once, using the stored bool key as the marker.
		/// </summary>
		public void RecordFirstFlowFlurry(string pEventName)
		{
			if (string.IsNullOrEmpty(pEventName)) return;

			if(recordStateModel.HasBoolKey(pEventName))
			{
				return;
			}
			recordStateModel.SetBool(pEventName,true);
			Dictionary<string, object> paraDic = new Dictionary<string, object>();
			paraDic.Add("Session_Number",recordStateModel.totalSessionNum.ToString());
			paraDic.Add("Game_Duration", recordStateModel.totalTime.ToString());
			flurryAnalystics.LogEvent(pEventName, paraDic, false);
		}

		/// <summary>
		/// The first call only sets the marker; later calls send the event, so an event is never
		/// sent on its first call.
		/// </summary>
		public void RecordDicFlurry(string pEventName)
		{
			if (string.IsNullOrEmpty(pEventName)) return;

			if(recordStateModel.HasBoolKey(pEventName))
			{
				Dictionary<string, object> paraDic = new Dictionary<string, object>();
				paraDic.Add("Session_Number", recordStateModel.totalSessionNum.ToString());
				paraDic.Add("Game_Duration", recordStateModel.totalTime.ToString());
				flurryAnalystics.LogEvent(pEventName, paraDic, false);
			}
			recordStateModel.SetBool(pEventName,true);
		}

		/// <summary>
		/// Both storage permissions share bit 2, so requesting either one also marks the other as
		/// already requested.
		/// </summary>
		void InitPermissionFlagMapping()
		{
			mPermissionFlagsMapping = new Dictionary<string, int>();
			mPermissionFlagsMapping.Add(PERMISSION_CAMERA, 1);
			mPermissionFlagsMapping.Add(PERMISSION_READ_EXTERNAL_STORAGE, 2);
			mPermissionFlagsMapping.Add(PERMISSION_WRITE_EXTERNAL_STORAGE, 2);
		}

		/// <summary>
		/// Coroutine that must be started by the caller; it reports the result through pEndAction
		/// once, and an unlisted permission reports false without any prompt.
		/// </summary>
		public IEnumerator RequestPremission(string pPermission, string pRequestRationale, Action<bool> pEndAction)
		{
			bool granted = false;
			Debug.LogWarning("RequestPremission: [" + pPermission + "] " + pRequestRationale);
			if (mPermissionFlagsMapping.ContainsKey(pPermission))
			{
				AndroidPermissionsWrapper wrapper = AndroidPermissionsWrapper.Instance;

				bool shouldShowRationale = false;
				bool shouldRequested = true;

				// Three cases: already granted; the system asks for an explanation, which is shown
				// and then requested; or asked before without that hint, where no request is made
				// and a settings button is offered instead.
				if (wrapper.CheckSelfPermission(pPermission))
				{
					granted = true;
					shouldRequested = false;
				}
				else if (wrapper.ShouldShowRequestPermissionRationale(pPermission))
				{
					Debug.Log("RequestPremission: ShouldShowRequestPermissionRationale -> true");
					shouldShowRationale = true;
				}
				else if((recordStateModel.PermissionRequestFlag & mPermissionFlagsMapping[pPermission]) != 0)
				{
					shouldShowRationale = true;
					shouldRequested = false;
					Debug.Log("RequestPremission: already request");
				}

				if (shouldShowRationale)
				{
					Debug.Log("RequestPremission: show request rationale");
					string title = GameLocalization.Get("txt_prompt_title_info");
					string okButton = GameLocalization.Get("txt_prompt_button_ok");
					// An empty cancel label gives a one-button alert; the settings case adds a
					// second button.
					string cancelButton = string.Empty;
					if (!shouldRequested)
					{
						okButton = GameLocalization.Get("txt_permission_open_settings");
						cancelButton = GameLocalization.Get("txt_prompt_button_no");
					}

					bool clickOK = false;
					yield return StartCoroutine(ShowAlert(title, pRequestRationale, okButton, cancelButton,
					                                      (ok) => { clickOK = ok; }));

					// After opening the settings screen it waits two frames and then requests
					// again.
					if (!shouldRequested && clickOK)
					{
						Debug.Log("RequestPremission: OpenAppSettings start");
						OpenAppSettings();
						yield return new WaitForEndOfFrame();
						yield return new WaitForEndOfFrame();
						shouldRequested = true;
						Debug.Log("RequestPremission: OpenAppSettings end");
					}
				}

				if (shouldRequested && !granted)
				{
					// The bit is recorded before asking, so a later call sees this permission as
					// already requested.
					recordStateModel.PermissionRequestFlag |= mPermissionFlagsMapping[pPermission];

					Debug.Log("RequestPremission: request start");
					bool processing = true;
					// Takes the grant for this permission from the result arrays and ends the wait
					// whatever the outcome.
					Action<string[], bool[]> requestResultEvent = (permissions, grants) =>
					{
						for(int i = 0; i < permissions.Length; i++)
						{
							Debug.Log("RequestPremission: [" + permissions[i] + "]<->[" + pPermission + "]: " + grants[i]);
							if (permissions[i] == pPermission)
							{
								granted = grants[i];
								break;
							}
						}
						processing = false;
					};
					wrapper.OnRequestPermissionsResultEvent += requestResultEvent;
					wrapper.RequestPermissions(new string[]{ pPermission });
					// On Android it waits each frame for the result event; elsewhere it waits one
					// second and grants at random about half the time.
					if (Application.platform == RuntimePlatform.Android)
					{
						while(processing)
						{
							yield return new WaitForEndOfFrame();
						}
					}
					else
					{
						yield return new WaitForSeconds(1);
						granted = UnityEngine.Random.value < 0.5f;
						processing = false;
					}
					// Unsubscribed so later requests do not run this handler.
					wrapper.OnRequestPermissionsResultEvent -= requestResultEvent;
					Debug.Log("RequestPremission: request end -> granted: " + granted);
				}
			}

			if (pEndAction != null)
			{
				pEndAction(granted);
			}
		}

		enum ProcessResult : int
		{
			None = 0,
		}

		[Inject]
		public GameCommonNameButtonSignal namebuttonSignal { get; set; }
		
		[Inject]
		public IModalityManager modalityManager { get; set; }

		/// <summary>
		/// Shows the alert prefab as a modal and waits until any button name arrives on
		/// namebuttonSignal; only "ShowAlertViewOne" counts as the first button and reports true.
		/// </summary>
		private IEnumerator ShowAlert(string pTitle, string pMessage, string pButtonOne, string pButtonTwo, Action<bool> pEndAction)
		{
			bool clickOne = false;
			bool onlyOneButton = string.IsNullOrEmpty(pButtonTwo);
			bool processing = true;
			Action<string> clickEvent = (button) =>
			{
				clickOne = (button == "ShowAlertViewOne");
				processing = false;
			};
			namebuttonSignal.AddListener(clickEvent);

			// The prefab must contain a GameUIAlertViewContentAdjuster, or the next line throws.
			IModalHandle handle = modalityManager.Add(new AppModalHandle("UIPrefabs/ShowAlertViewUIPrefab", IModalMaskType.NonMasked), true, false);
			GameUIAlertViewContentAdjuster adjuster = handle.Parent.GetComponentInChildren<GameUIAlertViewContentAdjuster>();
			adjuster.UpdateContent(pTitle, pMessage, pButtonOne, pButtonTwo);

			while(processing)
			{
				yield return null;
			}

			// The listener is removed only after a click, so each alert leaves no handler behind.
			namebuttonSignal.RemoveListener(clickEvent);

			if (pEndAction != null)
			{
				pEndAction(clickOne);
			}
		}

		/// <summary>
		/// Opens this app's details page in the Android system settings through the Java bridge,
		/// built from the settings action and a "package:" URI of the current package name.
		/// </summary>
		private void OpenAppSettings()
		{
			AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = activityClass.GetStatic<AndroidJavaObject>("currentActivity");

			var INTENT = new AndroidJavaClass("android.provider.Settings");
			string SETTINGS = INTENT.GetStatic<string>("ACTION_APPLICATION_DETAILS_SETTINGS");

			string packageName = activity.Call<string>("getPackageName");
			AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
			AndroidJavaObject uri = uriClass.CallStatic<AndroidJavaObject>("parse", "package:" + packageName);
			AndroidJavaObject settingsGraphy = new AndroidJavaObject("android.content.Intent", SETTINGS, uri);
			activity.Call("startActivity", settingsGraphy);
		}
	}
}
