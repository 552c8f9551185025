/*
 * Runs the rotating promo icon as a single shared component driven by a state machine. InitAd
 * creates the component and starts fetching the index. When the index arrives, the controller
 * computes an icon cache version and enters a loop delay. Update counts that delay down and starts
 * the next icon download, skipping installed apps. The downloaded texture is handed to the display
 * coroutine the game assigns, after which the loop delay restarts. TouchAd opens the store page of
 * the app whose icon is current.
 */
using System;
using System.Collections;

using UnityEngine;
using RenreRia.GlobalCommon;

namespace RenreRia.EmbeddedAdvertising
{
	public class TallenorAppShelfIconController : TabTale.GameView
	{
		#region Const Value

		private const string mRecordUpdateTimeKey = "tallenor_ad_update_time";
		private const string mRecordUpdateVersionKey = "tallenor_ad_update_version";
	
		#endregion // Const Value



		#region Unity event fucntions

		/// <summary>
		/// Keeps one instance: a second component removes itself, otherwise this one becomes the
		/// shared controller.
		/// </summary>
		private void Awake()
		{
			if (SharedController != null && SharedController != this)
			{ 
				Debug.LogWarning("sss");
				UnityEngine.GameObject.Destroy(this);
				return;
			}
			else
				SharedController = this;
		}

		/// <summary>
		/// Only the LoopDelay state does work here, since downloads and display advance through
		/// callbacks. Assigning a display function resets the delay to zero so that an icon loads
		/// on the next frame, and clearing it stops the countdown.
		/// </summary>
		private void Update()
		{
			switch (mStatus)
			{
				case ProcessStatus.LoopDelay:
					{
						if(AdPaused)
							return;
						if(mShouldDisplay != NeedDisplay)
						{
							mShouldDisplay = !mShouldDisplay;
							if(mShouldDisplay)
								mCurrLoopDelay = 0;
						}
						if(!mShouldDisplay)
							return;
						if (mCurrLoopDelay > 0)
						{
							mCurrLoopDelay -= Time.deltaTime;
						}
						else
						{
							StartDownloadNextImage();
						}
					}
					break;
			}
		}

		#endregion // Unity event fucntions



		#region Shared access

		public static TallenorAppShelfIconController SharedController
		{ get; private set; }

		/// <summary>
		/// Repeated calls reuse the existing controller. A new download starts only when the
		/// controller is idle, which includes after a failed index download.
		/// </summary>
		public static void InitAd(string pUrl)
		{
			if (SharedController == null)
			{
				GameObject tObj = new GameObject("_AppShelfController");
				SharedController = tObj.AddComponent<TallenorAppShelfIconController>();
				SharedController.Init();
			}
			SharedController.StartDownloadIndexData(pUrl);
		}

		public static ImageDisplayCoroutneFunc DisplayAdCoroutneFunc
		{get;set;}

		public static bool AdPaused
		{get;set;}


		/// <summary>
		/// Becomes true once the first icon has finished displaying, because mCurrImage is set only
		/// after the display coroutine ends.
		/// </summary>
		public static bool AdIsDisplaying
		{
			get
			{
				return SharedController != null && SharedController.mCurrImage != null;
			}
		}

		public static void TouchAd()
		{
			if (AdIsDisplaying)
				SharedController.ShowApp();
		}

		#endregion // Shared access



		#region Process control

		public delegate IEnumerator ImageDisplayCoroutneFunc(Texture2D pNewImage);

		private enum ProcessStatus
		{
			Non,
			DataDownload,
			ImageDownload,
			ImageDisplay,
			LoopDelay,
		}

		TallenorAdDownloadManager mDownloadManager;
		ProcessStatus mStatus;
		bool mShouldDisplay;
		TallenorAdIndexData mIndexData;
		TallenorAdIndexAppData mMainAppData;
		int mCurrAppDataIndex;
		double mCurrLoopDelay;
		TallenorAdIndexAppData mCurrAppData;
		Texture2D mCurrImage;
		TallenorAdIndexAppData mShownAppData;

		int mUpdateVersion;

		private void Init()
		{
			SharedController.mDownloadManager = new TallenorAdDownloadManager();
			mStatus = ProcessStatus.Non;
			mIndexData = null;
			mShouldDisplay = false;
			TallenorAppShelfIconController.AdPaused = false;
		}

		private void StartDownloadIndexData(string pUrl)
		{
			if (mStatus != ProcessStatus.Non)
			{
				Debug.LogWarning(this.GetType() + "->StartDownloadIndexData: ad process ALREADY started.");
				return;
			}



			mStatus = ProcessStatus.DataDownload;
			StartCoroutine(mDownloadManager.DownloadIndexData(pUrl, IndexDataDownloadFinished));
		}

		private void IndexDataDownloadFinished(TallenorAdIndexData pIndexData)
		{
			if (pIndexData == null)
			{
				Debug.LogWarning(this.GetType() + "->IndexDataDownloadFinished: index data download failed.");
				mStatus = ProcessStatus.Non;
				return;
			}
			if (pIndexData.AppDatas == null || pIndexData.AppDatas.Count <= 0)
			{
				Debug.LogWarning(this.GetType() + "->IndexDataDownloadFinished: can NOT get app datas.");
				mStatus = ProcessStatus.Non;
				return;
			}
			
			mIndexData = pIndexData;
			mMainAppData = null;
			// If the main app is listed by id, it is shown instead of rotating through the list.
			foreach (TallenorAdIndexAppData tAppData in mIndexData.AppDatas)
			{
				if (tAppData.Id == mIndexData.MainAppId)
				{
					mMainAppData = tAppData;
					break;
				}
			}
			SetUpdateVersion();

			mCurrAppDataIndex = -1;
			mCurrAppData = null;
			mCurrImage = null;
			mCurrLoopDelay = 0;
			StartLoopDelay();
		}

		/// <summary>
		/// Keeps a counter in PlayerPrefs that rises each time the index update time changes, and
		/// uses it as the icon cache version. Times are compared as dates when both parse, and as
		/// strings otherwise. For example, a stored version of 2 with an older stored time becomes
		/// 3. The first run stores version 0.
		/// </summary>
		private void SetUpdateVersion()
		{
			bool tIsddateVersion = false;
			if (PlayerPrefs.HasKey(mRecordUpdateTimeKey))
			{
				string tStoredTime = PlayerPrefs.GetString(mRecordUpdateTimeKey);
				mUpdateVersion = PlayerPrefs.GetInt(mRecordUpdateVersionKey);

				DateTime tStoredDateTime;
				DateTime tNewDateTime;
				if (DateTime.TryParse(tStoredTime, out tStoredDateTime) && DateTime.TryParse(mIndexData.UpdateTime, out tNewDateTime))
				{
					if (tNewDateTime > tStoredDateTime)
					{
						++mUpdateVersion;
						tIsddateVersion = true;
					}
				}
				else if (mIndexData.UpdateTime != tStoredTime)
				{
					++mUpdateVersion;
					tIsddateVersion = true;
				}
			}
			else
			{
				mUpdateVersion = 0;
				tIsddateVersion = true;
			}

			if (tIsddateVersion)
			{
				PlayerPrefs.SetString(mRecordUpdateTimeKey, mIndexData.UpdateTime);
				PlayerPrefs.SetInt(mRecordUpdateVersionKey, mUpdateVersion);
			}
		}

		/// <summary>
		/// Picks the next entry cyclically, starting at index 0 from -1. Once the main app has been
		/// chosen, later calls return at once. Returning on an installed app leaves the state in
		/// LoopDelay with the delay already spent, so the next frame tries the following app.
		/// </summary>
		private void StartDownloadNextImage()
		{
			if (mMainAppData != null && mMainAppData == mCurrAppData)
				return;



			mCurrAppDataIndex = (mCurrAppDataIndex + 1) % mIndexData.AppDatas.Count;
			mCurrAppData = mMainAppData != null ? mMainAppData : mIndexData.AppDatas[mCurrAppDataIndex];
			if (mCurrAppData == null)
				return;


			if (TallenorPlatformSpecialSettings.IsAppInstalled(mCurrAppData.BundleId,mCurrAppData.UrlScheme))
				return;
			
			mStatus = ProcessStatus.ImageDownload;
			StartCoroutine(mDownloadManager.DownloadImage(mCurrAppData.Icon,mUpdateVersion, ImageDonwloadFinished));
		}

		private void ImageDonwloadFinished(Texture2D pTexture)
		{
			if (pTexture == null)
			{
				Debug.LogWarning(this.GetType() + "->IndexDataDownloadFinished: image download failed.");
				StartLoopDelay();
				return;
			}



			StartCoroutine(DisplayImage(pTexture));
		}

		private bool NeedDisplay
		{
			get
			{
				return !(TallenorAppShelfIconController.DisplayAdCoroutneFunc==null);
			}
		}

		private IEnumerator DisplayImage(Texture2D pTexture)
		{
			mStatus = ProcessStatus.ImageDisplay;

			while(TallenorAppShelfIconController.AdPaused)
				yield return new WaitForEndOfFrame();

			
			if (DisplayAdCoroutneFunc != null) 
				yield return StartCoroutine(DisplayAdCoroutneFunc(pTexture));


			// The previous texture is destroyed only after the new one has been displayed, so the
			// current icon stays valid during the change.
			if (mCurrImage != null)
				Destroy(mCurrImage);
			
			mCurrImage = pTexture;
			mShownAppData = mCurrAppData;
			StartLoopDelay();
		}

		private void StartLoopDelay()
		{
			mStatus = ProcessStatus.LoopDelay;
			mCurrLoopDelay = mIndexData.LoopDelay;
		}

		private void ShowApp()
		{
			if (mShownAppData == null)
				return;

			TallenorPlatformSpecialSettings.ShowAppInStore(mShownAppData.PromotionUrl, mShownAppData.PromotionUrlDeep, mShownAppData.Id);
		}

		#endregion // Process control
	}
}
