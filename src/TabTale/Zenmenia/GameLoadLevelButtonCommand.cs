/*
 * Switches to another scene behind an animated transition, or sends the store signal when the
 * target is the store. Execute records the previous and new scene, notes finished activity scenes
 * for the rate-us prompt, then retains the command and runs a coroutine on the main controller.
 * The coroutine plays the In animation, loads an Empty scene and may show a muted transition ad.
 * It then loads the target, waits while the delay signal holds it, plays Out, frees assets, sets
 * the phone message and releases the command. The controller's SceneTranstionFinished flag blocks
 * a second switch until then.
 */
using System.Collections;
using strange.extensions.command.impl;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System;
using TabTale.Publishing;
using System.Linq;

namespace TabTale.Zenmenia
{
	public class GameLoadLevelButtonCommand : Command
	{
		private string targetSceneName;
		/// <summary>
		/// Set by the ad-result listener; the coroutine polls it to know when the transition ad has
		/// closed.
		/// </summary>
		private bool mIsInterstitlaAdClosed;

		/// <summary>
		/// Driven by GameDelayLoadLevelSignal; while it is true the coroutine keeps the cover over
		/// the newly loaded scene.
		/// </summary>
		private bool delayLoadLevel;
		/// <summary>
		/// Cleared before each of the two scene switches and set by OnNewSceneLoaded, so each wait
		/// ends on a fresh load.
		/// </summary>
		private bool isNewSceneLoaded;
		private string targetSceneTransitionResName = "UI Scene Transition";

		public GameLoadLevelButtonCommand()
		{
		}

		[Inject]
		public GameData mData { get; set;}

		[Inject]
		public GameMainController mainCtrl { get; set;}

		[Inject]
		public GameSceneId targetSceneId { get; set;}

		[Inject]
		public GameDelayLoadLevelSignal delaySignal { get; set;}

		[Inject]
		public GameLoadLevelFinishedSignal fishedSignal { get; set;}

		[Inject]
		public LocationClosedSignal interstitialAdResultSignal { get; set; }

		[Inject]
		public InventoryStateModel inventoryStateModel { get; set; }

		[Inject]
		public ILocationManager locationManager { get; set; }

		[Inject]
		public GameSceneLockMaskSignal lockMaskSignal { get; set;}

		[Inject]
		public SoundManager soundManager { get; set; }

		[Inject]
		public GameShowNormalStoreSignal showNormalStoreSignal { get; set;}

		[Inject]
		public GameRecordStateModel recordStateModel{ get; set;}

		[Inject]
		public SettingsStateModel settingsStateModel{ get; set;}

		public override void Execute()
		{
			Debug.LogWarning ("Scene ID = " + targetSceneId);
			if (targetSceneId == GameSceneId.Store) {
				showNormalStoreSignal.Dispatch();
			} else {
				// A tap during a running transition is dropped, since the flag stays false until
				// OnSceneLoadFinished.
				if(mainCtrl.SceneTranstionFinished==true)
				{
					// Keeps the command alive across the coroutine's frames; the matching Release
					// is in OnSceneLoadFinished.
					Retain();
					delaySignal.AddListener(OnFinishedLoadSignalEvent);
					mData.lastSceneId=mData.currentSceneId;
					mData.currentSceneId=targetSceneId;
					if(targetSceneId==GameSceneId.Map)//是否评价
					{
						// Only returns from these activity scenes count. For example, going from
						// Spa to Map with Spa unlocked and not yet listed adds Spa, and the
						// Contains check keeps each scene listed at most once.
						if(mData.lastSceneId==GameSceneId.Clinic||mData.lastSceneId==GameSceneId.Dress||mData.lastSceneId==GameSceneId.HairSalon||mData.lastSceneId==GameSceneId.MakeUp||mData.lastSceneId==GameSceneId.PhotoStudio||mData.lastSceneId==GameSceneId.Restaurant||mData.lastSceneId==GameSceneId.Spa||mData.lastSceneId==GameSceneId.Show||mData.lastSceneId==GameSceneId.TrainingRoom)
						{
							if(!mainCtrl.GetSceneIsLocked(mData.lastSceneId)&&!mData.RateusSceneList.Contains(mData.lastSceneId))
							{
								mData.RateusSceneList.Add(mData.lastSceneId);
							}
						}
					}
					targetSceneName=mData.GetSceneName(targetSceneId);
					mainCtrl.StartCoroutine(LoadNewSceneProcess());
					// Counted for every accepted switch except the store, returns to the map
					// included.
					recordStateModel.EnterSceneCountWithRankPopClose++;
				}
	
			}
			
		}
		
		private IEnumerator LoadNewSceneProcess()
		{
			mainCtrl.SceneTranstionFinished=false;
			isNewSceneLoaded = false;
			// The transition prefab is loaded from Resources, and its In animation plays from the
			// start for 1.5 seconds before the scene changes.
			GameObject pTransition = UnityEngine.Object.Instantiate(Resources.Load(targetSceneTransitionResName, typeof(GameObject))) as GameObject;
			Animator LoadingAnimator = pTransition.GetComponent<Animator>();
			LoadingAnimator.Play("In",0, 0);
			
			yield return new WaitForSeconds(1.5f);
			
			// Kept across loads so the cover stays on screen through both scene switches.
			UnityEngine.Object.DontDestroyOnLoad(pTransition);
			
			GameApplication.Instance.SceneManager.SceneLoaded += OnNewSceneLoaded;
			GameApplication.Instance.SceneManager.SwitchScene("Empty");
			
			while(!isNewSceneLoaded)
				yield return new WaitForEndOfFrame();
			
			// Unsubscribed after each wait so later loads do not set the flag through this
			// command.
			GameApplication.Instance.SceneManager.SceneLoaded -= OnNewSceneLoaded;
			
			soundManager.StopSoundLayer(SoundLayer.Main);
			
			yield return new WaitForEndOfFrame();
			
			// If any check fails, the ad step is skipped and only the one-second pause follows.
			if(CanShowInsterstitial)
			{
				mIsInterstitlaAdClosed  = false;
				// The music state is read before muting everything, so sound comes back only if
				// music was on; with music already muted, all layers stay muted.
				bool pAudioMuteStatus = soundManager.IsLayerMuted(SoundLayer.Music);
				soundManager.MuteAllLayers();
				
				interstitialAdResultSignal.AddListener(OnInterstitialAdResutl);
				locationManager.Show(ApplicationLocation.SceneTransitions);
				// There is no timeout: the loop ends only when a close result for the Interstitial
				// or SceneTransitions location arrives.
				while(!mIsInterstitlaAdClosed)
				{
					yield return new WaitForEndOfFrame();
				}
				
				interstitialAdResultSignal.RemoveListener(OnInterstitialAdResutl);
				if(!pAudioMuteStatus)
				{
					soundManager.UnMuteAllLayers(true);
				}
				soundManager.StopSoundLayer(SoundLayer.Main);
			}
			
			yield return new WaitForSeconds(1);
			isNewSceneLoaded = false;
			GameApplication.Instance.SceneManager.SceneLoaded += OnNewSceneLoaded;
			GameApplication.Instance.SceneManager.SwitchScene(targetSceneName);
			
			while(!isNewSceneLoaded)
				yield return new WaitForEndOfFrame();
			
			GameApplication.Instance.SceneManager.SceneLoaded -= OnNewSceneLoaded;
			
			// OnFinishedLoadSignalEvent can change this during the wait; a true value holds the
			// Out animation until a later false.
			while(delayLoadLevel) {
				yield return new WaitForEndOfFrame();
			}

			LoadingAnimator.Play ("Out", 0, 0);
			yield return new WaitForSeconds (1.0f);
			UnityEngine.Object.Destroy (pTransition);
			
			yield return new WaitForEndOfFrame();
			
			// Runs after the cover is destroyed, unloading assets nothing references any longer,
			// then forcing a garbage collection.
			Resources.UnloadUnusedAssets();
			GC.Collect();
			AddPhoneMessage();
			yield return new WaitForEndOfFrame();
			OnSceneLoadFinished();
			
		}

		/// <summary>
		/// True only when the controller allows an ad, settings have ads on and an ad is ready for
		/// the scene-transition location.
		/// </summary>
		private bool CanShowInsterstitial
		{
			get
			{
				if(!mainCtrl.shouldShowInsterstitial)
				{
					return false;
				}
				
				if(!settingsStateModel.ShowingAds())
				{
					return false;	
				}
				
				if(!locationManager.IsReady(ApplicationLocation.SceneTransitions))
				{
					return false;
				}
				
				return true;
			}
		}
		
		private void OnInterstitialAdResutl(LocationResult pLocationResult)
		{
			if((pLocationResult.location == ApplicationLocation.Interstitial||pLocationResult.location==ApplicationLocation.SceneTransitions))
			{
				mIsInterstitlaAdClosed = true;
			}
		}

		private void OnSceneLoadFinished()
		{

			// Sets the drag threshold to half a centimetre in pixels: at 326 dpi, 0.5*326/2.54 ≈
			// 64.2, cast to 64; a dpi of 0 gives 0.
			if (EventSystem.current != null) 
				EventSystem.current.pixelDragThreshold = (int)(0.5f * Screen.dpi / 2.54f);
			delaySignal.RemoveListener(OnFinishedLoadSignalEvent);
			// The finish signal goes out before the flag reopens switching, and Release comes
			// last, ending the command's life.
			fishedSignal.Dispatch();
			mainCtrl.SceneTranstionFinished=true;
			lockMaskSignal.Dispatch (true);
			Release();
		}

		private void OnFinishedLoadSignalEvent(bool pResult) {
			delayLoadLevel = pResult;
		}

		/// <summary>
		/// Picks the phone message from the scene just entered; scenes without a case leave curMsg
		/// as it was.
		/// </summary>
		private void AddPhoneMessage() {
			GameSceneId pCurScene = mData.currentSceneId;
			switch(pCurScene) {
			case GameSceneId.Dress:
				mData.curMsg = PhoneMsgType.EndDress;
				break;

			case GameSceneId.MakeUp:
				mData.curMsg = PhoneMsgType.EndMakeUp;
				break;

			case GameSceneId.Spa:
				// Spa sets its message only when the controller reports the current scene
				// unlocked.
				if (mainCtrl.getCurSceneLock == false) {
				
					mData.curMsg = PhoneMsgType.EndSpa;
				}

				break;

			case GameSceneId.TrainingRoom:
				if(mData.curMsg == PhoneMsgType.FirstPlayNextTwo) {
					PhoneMsgType pTempMsg = mData.useCurMsg;
				}
				break;
			}
		}
		private void OnNewSceneLoaded(string pSceneName)
		{
			Debug.LogWarning("New Scene Loaded! " + pSceneName);
			isNewSceneLoaded = true;
		}
	}
}
