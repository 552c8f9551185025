/*
 * Runs a dance-show scene in which the character walks an entry path and then four paragraph paths
 * while the camera follows it, dance buttons spawn and a score bar decides how each paragraph
 * ends. OnRegister builds and sets up the character and subscribes to the signals. The
 * level-loaded signal calls loadLevelFinished, which copies the waypoint positions and starts
 * startTShow, the coroutine that drives the whole sequence. Score arrives through addScore, and
 * together with scoreBarFull it sets mScoreBarFull, which showResultAni reads after each walk to
 * pick a T-pose or the error animation. Coroutines coordinate through shared flags such as
 * mIsWalk, and OnUnRegister stops them and resets the character.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.Zenmenia {
	public class GameTShowSceneManager : GameView, IBackButtonListener {
		/// <summary>
		/// Walk speed in local units per second: walk time is path length / 0.06, so a path 0.3
		/// long takes 5 seconds.
		/// </summary>
		private const float CharacterSpeed = 0.06f;
		/// <summary>
		/// Cap for mCurScoreValue; reaching 500 within one paragraph marks the bar full.
		/// </summary>
		private const int ScoreValueCount = 500;

		/// <summary>
		/// Score for the current paragraph only; startTShow resets it to 0 per paragraph, while
		/// gameData.TShowScore keeps the running total.
		/// </summary>
		private int mCurScoreValue;

		private Camera mMainCamera;
		private Transform mCharacterTrans;
		private Transform mSceneRootTrans;
		/// <summary>
		/// Waypoints set in the inspector; OnRegister places the character on element 0, so the
		/// entry array must not be empty.
		/// </summary>
		public Transform[] mCharacterEnterPaths;
		public Transform[] mCharacterParagraph1Paths;
		public Transform[] mCharacterParagraph2Paths;
		public Transform[] mCharacterParagraph3Paths;
		public Transform[] mCharacterParagraph4Paths;
		/// <summary>
		/// Local-position copies of the waypoint transforms, filled in loadLevelFinished and passed
		/// to walk as tween paths.
		/// </summary>
		private Vector3[] mCharacterEnterPathsPos;
		private Vector3[] mCharacterParagraph1PathsPos;
		private Vector3[] mCharacterParagraph2PathsPos;
		private Vector3[] mCharacterParagraph3PathsPos;
		private Vector3[] mCharacterParagraph4PathsPos;
		/// <summary>
		/// Paragraph paths in play order; the index into this array is also the slot passed to
		/// showResultAni.
		/// </summary>
		private Vector3[][] mCHaracterParagraphPaths;
		public RuntimeAnimatorController mCharacterAnimatorController;
		private GamePlayerControl mPlayerControl;
		private Animator mAnimator;
		private AnimatorStateInfo animatorInfo;

		public GameObject mPauseBtn;
		public GameObject mHomeBtn;
		public Animation mCameraStarAni;
		/// <summary>
		/// Indexed by the values 0–3 from TpoesIndexs, and each entry needs children named
		/// "Camera001" and "Camera001.Target" for setTPosCamera.
		/// </summary>
		public Animation[] mCameraPosAni;
		public Animation mCameraWinAni; // 相机在赢了跳舞时播的相机动画
		public Animation mCameraWalkAni;
		public Animation mCameraErrorAni;
		public GameObject mDanceButtonPrefab;
		public GameObject mDanceDobbleButtonPrefab;
		public GameObject mDanceCameraButtonPrefab;
		public GameObject mFinishObj;
		public GameObject mCameraEffect;
		public GameObject mFireworksObj;
 
		private bool mPause;
		/// <summary>
		/// True while a walk tween runs; walkComplete clears it, which ends the camera-follow loop,
		/// the dance-button loop and startTShow's wait.
		/// </summary>
		private bool mIsWalk;
		private bool mIsError;
		private bool mIsWin;
		/// <summary>
		/// Keeps addScore from starting a second fall while one is playing.
		/// </summary>
		private bool mIsFall;
		/// <summary>
		/// Set by the bar-full signal or by the cap in addScore, and cleared at the start of each
		/// paragraph.
		/// </summary>
		private bool mScoreBarFull;
		private GameObject mDancePositionObj;
		private GameObject mUICanvas;
		private ArrayList PosIndexArr = new ArrayList();

		private TShowSceneStatus mSceneStatus;
		/// <summary>
		/// Starts true so there is only a wait when startTShow shows the tutorial and sets it
		/// false; TShow_Turital_OK sets it back.
		/// </summary>
		private bool mTuritalFinished = true;

		public Animation barEffect;
		public GameObject ScoreObj;

		/// <summary>
		/// Permutation of 0..3; the entry at the paragraph index picks both the T-pose animation
		/// and the camera clip.
		/// </summary>
		private int[] TpoesIndexs;
		private bool mIsShowTpos;
		private bool storePopupShowing;
		private bool isCameraEnd;
		/// <summary>
		/// Temporary camera parent made by setTPosCamera, kept here so showTPosAnis or OnUnRegister
		/// can destroy it after the coroutine is stopped early.
		/// </summary>
		private GameObject mTPosCameraParent;

		[Inject]
		public GamePlayerDressController dressController { get; set; }

		[Inject]
		public GameMainController gameMainController { get; set; }

		[Inject]
		public GameCommonIdButtonSignal commonIdButtonSignal { get; set; }

		[Inject]
		public ModelSyncService modelSyncService { get; set; }

		[Inject]
		public IModalityManager modalityManager { get; set; }

		[Inject]
		public GameData gameData { get; set; }

		[Inject]
		public GameLoadLevelFinishedSignal gameLoadLevelFinishedSignal { get; set; }

		[Inject]
		public TShowSendScoreSignal mTShowSendScoreSignal { get; set; }

		[Inject]
		public TShowCameraEffectSignal mTShowCameraEffectSignal { get; set; }

		[Inject]
		public ScoreValueResetSignal mScoreValueResetSignal { get; set; }

		[Inject]
		public ScoreBarFullSignal mScoreBarFullSignal { get; set; }

		[Inject]
		public GameRecordStateModel recordStateModel { get; set; }

		[Inject]
		public RequestDressCodesSignal requestDressCodesSignal { get; set; }

		[Inject]
		public SoundManager soundManager { get; set; }

		[Inject]
		public GamePluginManager pluginManager { get; set; }

		[Inject]
		public BackButtonService backButtonService { get; set; }

		[Inject]
		public StorePopupCloseSignal storePopupCloseSignal { get; set; }

		protected override void Awake() {
			base.Awake();

			// OnApplicationPause and HandleBackButtonPress branch on this status, so it starts at
			// None until the show begins.
			mSceneStatus = TShowSceneStatus.None;
		}

		private void HidePauseBtn() {
			// Sends the pause button to x -65, the hidden position that showOrHidePause also uses.
			LeanTween.moveLocalX(mPauseBtn, -65, 0.5f).setEase (LeanTweenType.easeInBack);
		}

		/// <summary>
		/// Swaps the home and pause buttons: the leaving one tweens to -65, and only after that 0.5
		/// s tween does the other tween to 65.
		/// </summary>
		IEnumerator showOrHidePause(bool pShowPause) {

			if (pShowPause) {
				Debug.LogWarning ("mHomeBtn x is: "+mHomeBtn.transform.position.x);
				LeanTween.moveLocalX(mHomeBtn,-65,0.5f).setEase(LeanTweenType.easeInBack);

				yield return new WaitForSeconds (0.5f);

				LeanTween.moveLocalX (mPauseBtn, 65, 0.5f).setEase (LeanTweenType.easeInBack);
			} else {
				LeanTween.moveLocalX(mPauseBtn,-65,0.5f).setEase(LeanTweenType.easeInBack);

				yield return new WaitForSeconds (0.5f);

				LeanTween.moveLocalX (mHomeBtn, 65, 0.5f).setEase (LeanTweenType.easeInBack);
			}
		}
		
		protected override void Start() {
			base.Start();

			// The tagged anchor becomes the parent of every dance button that AddChild creates.
			mDancePositionObj = GameObject.FindWithTag ("DanceButtonPos");
			mUICanvas = GameObject.Find ("Canvas_TShow");

			TpoesIndexs = new int[]{0,1,2,3};
			randTopesIndex();
		}

		/// <summary>
		/// Shuffles in place by swapping each slot with a random slot in 0..3; for example, i = 0
		/// with t1 = 2 turns {0,1,2,3} into {2,1,0,3}.
		/// </summary>
		void randTopesIndex() {
			// 随机最后跳舞部分的Tpose动作的顺序
			int t1 = Random.Range(0,4);
			for (int i=0;i<TpoesIndexs.Length;i++) {
				t1 = Random.Range(0,TpoesIndexs.Length);
				int t2 = TpoesIndexs[i];
				TpoesIndexs[i] = TpoesIndexs[t1];
				TpoesIndexs[t1] = t2;
			}
		}

		/// <summary>
		/// Runs on the level-loaded signal after OnRegister, and snapshots each path's waypoint
		/// local positions before starting the show.
		/// </summary>
		void loadLevelFinished () {
			mCharacterEnterPathsPos = new Vector3[mCharacterEnterPaths.Length];
			for (int i = 0; i < mCharacterEnterPaths.Length; i++) {
				mCharacterEnterPathsPos [i] = mCharacterEnterPaths [i].localPosition;
			}

			mCharacterParagraph1PathsPos = new Vector3[mCharacterParagraph1Paths.Length];
			for (int i = 0; i < mCharacterParagraph1Paths.Length; i++) {
				mCharacterParagraph1PathsPos [i] = mCharacterParagraph1Paths [i].localPosition;
			}

			mCharacterParagraph2PathsPos = new Vector3[mCharacterParagraph2Paths.Length];
			for (int i = 0; i < mCharacterParagraph2Paths.Length; i++) {
				mCharacterParagraph2PathsPos [i] = mCharacterParagraph2Paths [i].localPosition;
			}

			mCharacterParagraph3PathsPos = new Vector3[mCharacterParagraph3Paths.Length];
			for (int i = 0; i < mCharacterParagraph3Paths.Length; i++) {
				mCharacterParagraph3PathsPos [i] = mCharacterParagraph3Paths [i].localPosition;
			}

			mCharacterParagraph4PathsPos = new Vector3[mCharacterParagraph4Paths.Length];
			for (int i = 0; i < mCharacterParagraph4Paths.Length; i++) {
				mCharacterParagraph4PathsPos [i] = mCharacterParagraph4Paths [i].localPosition;
			}

			// This order fixes which path each paragraph of startTShow walks.
			mCHaracterParagraphPaths = new Vector3[][] {
				mCharacterParagraph1PathsPos,
				mCharacterParagraph2PathsPos,
				mCharacterParagraph3PathsPos,
				mCharacterParagraph4PathsPos
			};


			// Started by name, so StopAllCoroutines in OnUnRegister can end it.
			StartCoroutine ("startTShow");
			mSceneStatus = TShowSceneStatus.Enter;
		}
		
		protected override void OnRegister() {
			base.OnRegister();
			
			mMainCamera = Camera.main;
			// Fixed starting camera pose; startTShow overrides it while the entry animation plays.
			mMainCamera.transform.localPosition = new Vector3(0, 0.05f, 0.24f);
			mMainCamera.transform.localEulerAngles = new Vector3(0, -180, 0);

			Debug.LogWarning ("CreateMainCharacter");
			// The character transforms are read back from dressController after it is created.
			dressController.CreateMainCharacter(true);
			mCharacterTrans = dressController.mCharacterTrans;
			mSceneRootTrans = dressController.mCharacterRootTrans;
			
			dressController.mCharacterRootTrans.localPosition = Vector3.zero;
			dressController.mCharacterRootTrans.localEulerAngles = Vector3.zero;
			// Starting on the first entry waypoint keeps the entry walk from jumping at its start.
			mCharacterTrans.localPosition = mCharacterEnterPaths[0].localPosition;
			mCharacterTrans.localEulerAngles = Vector3.zero;
			// OnUnRegister restores scale one.
			mCharacterTrans.localScale = Vector3.one * 1.2f;
			
			// Reuses components already on the character and adds them only when they are missing.
			mPlayerControl = mCharacterTrans.gameObject.GetComponent<GamePlayerControl>();
			if (mPlayerControl == null) {
				mPlayerControl = mCharacterTrans.gameObject.AddComponent<GamePlayerControl>();
			}
			
			mAnimator = mCharacterTrans.gameObject.GetComponent<Animator>();
			if (mAnimator == null) {
				mAnimator = mCharacterTrans.gameObject.AddComponent<Animator>();
			}
			mAnimator.runtimeAnimatorController = mCharacterAnimatorController;

			// Every listener added here is removed in OnUnRegister.
			commonIdButtonSignal.AddListener(ProcessButtonClicks);
			
			gameLoadLevelFinishedSignal.AddListener(loadLevelFinished);
			mTShowSendScoreSignal.AddListener(addScore);
			mTShowCameraEffectSignal.AddListener(ShowCameraEffect);
			mScoreBarFullSignal.AddListener (scoreBarFull);

			SubscribeToBackButtonEvent ();
			
			// Parenting to the character makes the particle effect follow it; OnUnRegister
			// detaches it again.
			mCameraEffect.transform.parent = mCharacterTrans;
			mCameraEffect.transform.localPosition = new Vector3(0, 0.05f, 0);
			mCameraEffect.transform.localScale = Vector3.one;
		}

		/// <summary>
		/// Polls once per frame until the scene lock clears, then calls the plugin manager once.
		/// </summary>
		IEnumerator waitSceneUnlock() {
			while (gameMainController.getCurSceneLock == true) {
				yield return new WaitForEndOfFrame ();
			}
			pluginManager.ChangeCurSceneDurationFlurry ();
		}
		
		protected override void OnUnRegister() {
			commonIdButtonSignal.RemoveListener(ProcessButtonClicks);
			
			gameLoadLevelFinishedSignal.RemoveListener(loadLevelFinished);
			mTShowSendScoreSignal.RemoveListener(addScore);
			mTShowCameraEffectSignal.RemoveListener(ShowCameraEffect);
			mScoreBarFullSignal.RemoveListener (scoreBarFull);
			// startTShow may have added this listener and been stopped before removing it, so it
			// is removed here as well.
			storePopupCloseSignal.RemoveListener(OnStorePopupUpClosed);
			
			UnSubscribeFromBackButtonEvent ();

			gameData.TShowScore = 0;
			
			// Coroutines stop first so setTPosCamera cannot reparent the camera after
			// releaseTPosCameraParent has run.
			StopAllCoroutines();
			releaseTPosCameraParent();
			// Cancels a running walk tween so it does not keep moving the character after the
			// reset below.
			LeanTween.cancel(mCharacterTrans.gameObject);
			mCharacterTrans.localPosition = Vector3.zero;
			mCharacterTrans.localEulerAngles = Vector3.zero;
			mCharacterTrans.localScale = Vector3.one;
			mCameraEffect.transform.parent = null;

			requestDressCodesSignal.Dispatch();
			
			base.OnUnRegister();
		}
		
		/// <summary>
		/// Plays the bar effect only when it is assigned.
		/// </summary>
		void scoreBarFull() {
			mScoreBarFull = true;
			if(barEffect != null) {
				barEffect.gameObject.SetActive(true);
				barEffect.Play();
			}
		}
		
		/// <summary>
		/// A score of 0 during a walk counts as a miss and starts a fall unless one is already
		/// playing. For example, at 450 a score of +80 clamps the bar to 500 and marks it full,
		/// while TShowScore still gains the full 80.
		/// </summary>
		void addScore(int pScore) {
			if (pScore == 0 && mIsFall == false && mIsWalk) {
				StartCoroutine(showFallAni());
			}
			
			mCurScoreValue += pScore;
			if (mCurScoreValue >= ScoreValueCount) {
				mCurScoreValue = ScoreValueCount;
				mScoreBarFull = true;
			}
			gameData.TShowScore += pScore;
		}
		
		/// <summary>
		/// Requires a ParticleSystem component on mCameraEffect.
		/// </summary>
		void ShowCameraEffect() {
			mCameraEffect.GetComponent<ParticleSystem>().Play();
		}
		
		void ProcessButtonClicks(GameButtonID pTargetId) {
			switch (pTargetId) {
			case GameButtonID.TShow_Pause:
				showPause();
				break;
			// Both choices undo showPause by clearing the guard and restoring the time scale.
			case GameButtonID.TShow_Pause_Continue:
			case GameButtonID.TShow_Pause_Map:
				mPause = false;
				Time.timeScale = 1;
				break;
				
			case GameButtonID.TShow_Finish_OK:
				// Nothing
				break;
			case GameButtonID.TShow_Turital_OK:
				mTuritalFinished = true;
				break;
			default:
				break;
			}
		}
		
		void Update() {
		}

		/// <summary>
		/// Sums the straight-line distances between consecutive points; it returns 0 for 0 or 1
		/// points. For example, (0,0,0), (0.3,0,0), (0.3,0.4,0) gives 0.7, or about 11.7 s at
		/// CharacterSpeed.
		/// </summary>
		private float getPathLength (Vector3[] pPath) {
			float tDistance = 0;
			for (int i = 0; i < pPath.Length - 1; i++) {
				tDistance += Mathf.Sqrt ((pPath [i + 1].x - pPath [i].x) * (pPath [i + 1].x - pPath [i].x) + (pPath [i + 1].y - pPath [i].y) * (pPath [i + 1].y - pPath [i].y) + (pPath [i + 1].z - pPath [i].z) * (pPath [i + 1].z - pPath [i].z));
			}
			return tDistance;
		}
		
		/// <summary>
		/// Orients the character along the path, and calls walkComplete when the tween ends to
		/// clear the flag and the animator's walk bool.
		/// </summary>
		void walk(Vector3[] pPath, float pTime) {
			mIsWalk = true;
			LeanTween.moveLocal(mCharacterTrans.gameObject, pPath, pTime).setOrientToPath(true).setOnComplete(walkComplete);
			mAnimator.SetBool("walk", mIsWalk);
		}
		
		void walkComplete() {
			mIsWalk = false;
			mAnimator.SetBool("walk", mIsWalk);
		}
		
		/// <summary>
		/// Holds the "error" bool until the animator reaches the error state, then clears it so the
		/// state is not re-entered. It then moves the camera under a temporary parent at the
		/// character's pose and drives it from tagged markers while the error clip plays.
		/// </summary>
		IEnumerator showErrorAni() {
			mIsError = true;
			mAnimator.SetBool("error", mIsError);
			animatorInfo = mAnimator.GetCurrentAnimatorStateInfo(0);
			while (!animatorInfo.IsName(gameData.getTShowAniName(TShowAniName.AniName_Error))) {
				animatorInfo = mAnimator.GetCurrentAnimatorStateInfo(0);
				yield return new WaitForEndOfFrame();
			}
			mIsError = false;
			mAnimator.SetBool("error", mIsError);
			
			GameObject tObj = new GameObject("Temp_CameraParent");
			tObj.transform.localEulerAngles = Vector3.zero;
			tObj.transform.localPosition = Vector3.zero;
			mMainCamera.transform.parent = tObj.transform;
			
			tObj.transform.localPosition = mCharacterTrans.localPosition;
			tObj.transform.localEulerAngles = mCharacterTrans.localEulerAngles;
			
			
			Transform tCameraTPosFocusPos = GameObject.FindWithTag("TShowCameraErrorPos").transform;
			Transform tCameraTPosFocusTrans = GameObject.FindWithTag("TShowCameraErrorFous").transform;
			
			mCameraErrorAni.Play();
			while (mCameraErrorAni.isPlaying == true) {
				mMainCamera.transform.localPosition = tCameraTPosFocusPos.localPosition;
				tCameraTPosFocusTrans.localPosition += mCharacterTrans.localPosition;
				mMainCamera.transform.LookAt(tCameraTPosFocusTrans);
				yield return new WaitForEndOfFrame();
			}
			// Detaches the camera before destroying the temporary parent so the camera is not
			// destroyed with it.
			mMainCamera.transform.parent = null;
			Destroy(tObj);
			yield return new WaitForSeconds(0.5f);
		}
		
		/// <summary>
		/// Same trigger-and-wait pattern as showErrorAni, but it places the camera in world space
		/// with no temporary parent.
		/// </summary>
		IEnumerator showWinAni() {
			mIsWin = true;
			mAnimator.SetBool("win", mIsWin);
			animatorInfo = mAnimator.GetCurrentAnimatorStateInfo(0);
			while (!animatorInfo.IsName(gameData.getTShowAniName(TShowAniName.AniName_Win))) {
				animatorInfo = mAnimator.GetCurrentAnimatorStateInfo(0);
				yield return new WaitForEndOfFrame();
			}
			mIsWin = false;
			mAnimator.SetBool("win", mIsWin);

			Transform tCameraWinFocusPos = GameObject.FindWithTag("TShowCameraWinPos").transform;
			Transform tCameraWinFocusTrans = GameObject.FindWithTag("TShowCameraWinFous").transform;
			
			mCameraWinAni.Play();
			while (mCameraWinAni.isPlaying == true) {
				mMainCamera.transform.position = tCameraWinFocusPos.position;
				mMainCamera.transform.LookAt(tCameraWinFocusTrans);
				yield return new WaitForEndOfFrame();
			}

			yield return new WaitForSeconds(0.5f);
		}
		
		/// <summary>
		/// Random.Range(0, 2) gives 0 or 1, so the Fall parameter becomes 1 or 2; it is reset to 0
		/// once that state is reached.
		/// </summary>
		IEnumerator showFallAni() {
			mIsFall = true;
			int tIndex = Random.Range(0, 2);
			mAnimator.SetInteger("Fall", tIndex + 1);
			animatorInfo = mAnimator.GetCurrentAnimatorStateInfo(0);
			while (!animatorInfo.IsName(gameData.getFallAniName(tIndex + 1))) {
				animatorInfo = mAnimator.GetCurrentAnimatorStateInfo(0);
				yield return new WaitForEndOfFrame();
			}
			mIsFall = false;
			mAnimator.SetInteger("Fall", 0);
		}
		
		/// <summary>
		/// pTimer is the paragraph index; TpoesIndexs maps it to a pose from 1 to 4, e.g. slot 2
		/// holding 0 plays pose 1 with camera clip 0.
		/// </summary>
		IEnumerator showTPosAnis(int pTimer) {
			string tAniName = gameData.getTShowTpoesAniName(TpoesIndexs[pTimer] + 1);
			mAnimator.SetInteger("TPose", TpoesIndexs[pTimer] + 1);
			animatorInfo = mAnimator.GetCurrentAnimatorStateInfo(0);
			
			// Started by name so that the matching StopCoroutine string below can end it.
			StartCoroutine("setTPosCamera", TpoesIndexs[pTimer]);
			
			while (!animatorInfo.IsName(tAniName)) {
				animatorInfo = mAnimator.GetCurrentAnimatorStateInfo(0);
				yield return new WaitForEndOfFrame();
			}
			// Waits the reached state's length; this is scaled time, so it stretches while the
			// game is paused.
			yield return new WaitForSeconds(animatorInfo.length);
			
			// Stops the camera coroutine before releasing its parent so the two cannot clean up
			// twice.
			StopCoroutine("setTPosCamera");
			releaseTPosCameraParent();
			mAnimator.SetInteger("TPose", 0);
		}

		/// <summary>
		/// Detaches the camera only if it is still under this parent, then destroys the parent and
		/// clears the field.
		/// </summary>
		private void releaseTPosCameraParent() {
			if (mTPosCameraParent != null) {
				if (mMainCamera != null && mMainCamera.transform.parent == mTPosCameraParent.transform) {
					mMainCamera.transform.parent = null;
				}
				Destroy(mTPosCameraParent);
				mTPosCameraParent = null;
			}
		}
		
		IEnumerator setTPosCamera(int pIndex) {
			GameObject tObj = new GameObject("Temp_CameraParent");
			// Kept in the field because this coroutine may be stopped before its own cleanup at
			// the end runs.
			mTPosCameraParent = tObj;
			tObj.transform.localEulerAngles = Vector3.zero;
			tObj.transform.localPosition = Vector3.zero;
			mMainCamera.transform.parent = tObj.transform;
			
			tObj.transform.localPosition = mCharacterTrans.localPosition;
			tObj.transform.localEulerAngles = mCharacterTrans.localEulerAngles;
			
			
			Transform tCameraTPosFocusPos = mCameraPosAni[pIndex].transform.Find("Camera001");
			Transform tCameraTPosFocusTrans = mCameraPosAni[pIndex].transform.Find("Camera001.Target");
			
			mCameraPosAni[pIndex].Play();
			while (mCameraPosAni [pIndex].isPlaying == true) {
				
				mMainCamera.transform.localPosition = tCameraTPosFocusPos.localPosition;
				tCameraTPosFocusTrans.localPosition += mCharacterTrans.localPosition;
				mMainCamera.transform.LookAt(tCameraTPosFocusTrans);
				yield return new WaitForEndOfFrame();
			}
			mMainCamera.transform.parent = null;
			Destroy(tObj);
		}
		
		public void CameraAniEnd() {
			isCameraEnd = true;
		}
		
		/// <summary>
		/// Unity calls this with false when the app resumes, so returning during the show opens the
		/// pause menu.
		/// </summary>
		private void OnApplicationPause(bool paused) {
			if (mSceneStatus == TShowSceneStatus.Show && !paused) {
				showPause();
			}
		}
		
		void showPause() {
			// The guard keeps repeated pause requests from stacking modals; Continue and Map clear
			// it.
			if (mPause == true) {
				return;
			}
			mPause = true;
			
			AppModalHandle tModalHandle = new AppModalHandle("UIPrefabs/TShow_Pause_Prefab");
			IModalHandle tModal = modalityManager.Add(tModalHandle, true);
			
			// A time scale of 0 freezes scaled waits such as WaitForSeconds until
			// ProcessButtonClicks sets it back to 1.
			Time.timeScale = 0;
		}

		/// <summary>
		/// Moves the camera under a temporary parent that takes over its pose, then moves that
		/// parent with the character plus pOffest every 0.01 s until the walk ends. The clip name
		/// is built from index, e.g. 1 gives "walk001".
		/// </summary>
		IEnumerator CameraWithCharacterMove(Vector3 pOffest,int index) {
			GameObject tObj = new GameObject("Temp_CameraParent");
			tObj.transform.localEulerAngles = Vector3.zero;
			tObj.transform.localPosition = Vector3.zero;
			mMainCamera.transform.parent = tObj.transform; 

			tObj.transform.localEulerAngles = mMainCamera.transform.localEulerAngles;
			tObj.transform.localPosition = mMainCamera.transform.localPosition;
			mMainCamera.transform.localPosition = Vector3.zero;
			mMainCamera.transform.localEulerAngles = Vector3.zero;
			
			
			Transform CameraWalkPos = GameObject.FindWithTag("TShowCameraWalkPos").transform;
			Transform CameraWalkFous = GameObject.FindWithTag("TShowCameraWalkFous").transform;
			
			mCameraWalkAni.Play("walk00" + index);

			while(mIsWalk){
				tObj.transform.localPosition = mCharacterTrans.localPosition + pOffest;
				
				mMainCamera.transform.localPosition = CameraWalkPos.localPosition;
				CameraWalkFous.localPosition += mCharacterTrans.localPosition;
				mMainCamera.transform.LookAt(CameraWalkFous);
				yield return new WaitForSeconds(0.01f);
			}
			mMainCamera.transform.parent = null;
			Destroy(tObj);
		}

		/// <summary>
		/// After a 2 s delay, and as long as the walk lasts, spawns a single or double button with
		/// even odds under the dance anchor, then waits 1 or 2 s; a walk that ends inside the delay
		/// spawns none.
		/// </summary>
		IEnumerator showDanceButton() {
			yield return new WaitForSeconds(2.0f);
			while(mIsWalk) {
				int buttonType = Random.Range(0,2);

				if(buttonType == 0) {
					GameObject tOneClickObj = AddChild(mDancePositionObj, null, mDanceButtonPrefab);
					 
					DanceSceneButton tButton = tOneClickObj.GetComponent<DanceSceneButton>();
					tButton.Init();
					tButton.SetButtonPosition(gameData.getDanceOneButtonData(), true , ScoreObj.transform.position);
				} else {
					GameObject tOneClickObj = AddChild(mDancePositionObj, null, mDanceDobbleButtonPrefab);
					
					DanceSceneDoubleButton tButton = tOneClickObj.GetComponent<DanceSceneDoubleButton>();
					tButton.Init();
					tButton.setButtonPosition(gameData.getDanceTwoButtonData(), true, ScoreObj.transform.position);
				}

				// 跳舞的按钮出现的间隔暂时设置为1-2秒
				if(Random.Range(0,2) == 0) {
					yield return new WaitForSeconds(1.0f);
				} else {
					yield return new WaitForSeconds(2.0f);
				}
			}
		}

		/// <summary>
		/// Spawns one camera button at once and then one every 3 s while the T-pose runs.
		/// </summary>
		IEnumerator showDanceCameraButton() {
			while(mIsShowTpos) {
				GameObject tOneClickObj = AddChild(mDancePositionObj, null, mDanceCameraButtonPrefab);
				
				DanceSceneCameraButton tButton = tOneClickObj.GetComponent<DanceSceneCameraButton>();
				tButton.Init();
				tButton.SetButtonPosition(gameData.getDanceOneButtonData(), true , ScoreObj.transform.position);

				yield return new WaitForSeconds(3.0f);
			}
		}
		
		/// <summary>
		/// A full bar leads to a T-pose with camera buttons, otherwise to the error animation;
		/// pTime is the paragraph index 0–3.
		/// </summary>
		IEnumerator showResultAni(int pTime = 0) {
			if (mScoreBarFull == true) {
				mIsShowTpos = true;

				StartCoroutine(showDanceCameraButton());
				yield return StartCoroutine(showTPosAnis(pTime));

				mIsShowTpos = false;
			}else {
				yield return StartCoroutine(showErrorAni());
			}
		}

		/// <summary>
		/// Clears the popup flag only if the scene lock is gone, so startTShow keeps waiting
		/// otherwise.
		/// </summary>
		private void OnStorePopupUpClosed() {
			if (gameMainController.getCurSceneLock == false) {
				storePopupShowing = false;
			}
		}
		
		IEnumerator startTShow() {
			// The listener is added only when the lock is held at start; storePopupShowing then
			// also has to clear before the show goes on.
			if (gameMainController.getCurSceneLock == true) {
				storePopupShowing = true;
				storePopupCloseSignal.AddListener(OnStorePopupUpClosed);
			}
			while (gameMainController.getCurSceneLock == true) {
				yield return new WaitForEndOfFrame();
			}
			while (storePopupShowing == true) {
				yield return new WaitForEndOfFrame();
			}
			storePopupCloseSignal.RemoveListener(OnStorePopupUpClosed);
			gameData.curMsg = PhoneMsgType.LoseMain;

			// Clears any fall request left over from an earlier run of the scene.
			mAnimator.SetInteger("Fall", 0);
			
			Transform tCameraStartFocusPos = GameObject.FindWithTag("TShowCameraPos").transform;
			Transform tCameraStartFocusTrans = GameObject.FindWithTag("TShowCameraFous").transform;

			float tTime = getPathLength(mCharacterEnterPathsPos) / CharacterSpeed;
			walk(mCharacterEnterPathsPos, tTime);

			mCameraStarAni.Play();
			// During the entry walk the camera is placed each frame at the tagged markers, which
			// mCameraStarAni animates.
			while (mIsWalk == true) {
				mMainCamera.transform.position = tCameraStartFocusPos.position;
				mMainCamera.transform.LookAt(tCameraStartFocusTrans);
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForSeconds(0.5f);
			gameMainController.SetNextDailyTime();
			// The tutorial shows only on the first entry into this scene, and the show waits for
			// its OK button.
			if (recordStateModel.firstEnterScene (GameSceneId.Show)) {
				recordStateModel.SetFirstEnteredScene (GameSceneId.Show, false);

				mTuritalFinished = false;
				AppModalHandle tModalHandle2 = new AppModalHandle("UIPrefabs/TShow_Turital_Prefab");
				IModalHandle tModal2 = modalityManager.Add(tModalHandle2, true);
				while (mTuritalFinished == false) {
					yield return new WaitForEndOfFrame();
				}
				yield return new WaitForSeconds(0.5f);
			}

			StartCoroutine (showOrHidePause (true));
			// From here on, the back button maps to the pause button and a resumed app shows the
			// pause menu.
			mSceneStatus = TShowSceneStatus.Show;
			
			for (int i = 0; i < mCHaracterParagraphPaths.Length; i++) {
				// Fireworks run for the second and third paragraphs: on at i = 1 and off at i = 3.
				if(i == 1)
				{
					mFireworksObj.SetActive(true);
				
				}
				
				if(i == 3)
				{
					mFireworksObj.SetActive(false);
				}
				mMainCamera.transform.localEulerAngles = Vector3.zero;
				mMainCamera.transform.localPosition = mCharacterTrans.localPosition;

				// Each paragraph starts with an empty bar, so the result depends only on that
				// paragraph's score.
				mScoreValueResetSignal.Dispatch();
				mCurScoreValue = 0;
				mScoreBarFull = false;
				if(barEffect != null) {
					barEffect.Stop();
				}
					
				tTime = getPathLength(mCHaracterParagraphPaths[i]) / CharacterSpeed;
				walk(mCHaracterParagraphPaths[i], tTime);

				StartCoroutine(showDanceButton());
				// Passes i + 1, so the four paragraphs play walk001 through walk004.
				StartCoroutine(CameraWithCharacterMove(Vector3.zero,i + 1));
				while (mIsWalk) {
					yield return new WaitForEndOfFrame();
				}
				yield return new WaitForSeconds(0.5f);
				
				yield return StartCoroutine(showResultAni(i));
				yield return new WaitForSeconds(0.5f);
			}
			
			yield return StartCoroutine(showWinAni());
			yield return new WaitForSeconds(0.5f);
			
			if(barEffect != null) {
				barEffect.Stop();
			}
			
			HidePauseBtn();
			
			mSceneStatus = TShowSceneStatus.Finished;
			Finished();
		}
		
		/// <summary>
		/// Tweens the camera to a fixed end pose over 0.5 s and shows the finish object.
		/// </summary>
		private void Finished() {
			LeanTween.moveLocal(mMainCamera.gameObject, new Vector3(-0.018f, 0.048f, 0.165f), 0.5f).setEase(LeanTweenType.linear);
			LeanTween.rotateLocal(mMainCamera.gameObject, new Vector3(6.4f, -176, 0), 0.5f).setEase(LeanTweenType.linear);
			mFinishObj.SetActive(true);
		}
		
		/// <summary>
		/// Instantiates the prefab or an empty object, resets its local transform under the parent
		/// and copies the parent's layer.
		/// </summary>
		public static GameObject AddChild(GameObject pParent, string pName = null, GameObject pPrefab = null) {
			GameObject tObj = pPrefab == null ? new GameObject() : (GameObject)Object.Instantiate(pPrefab);
			if (!string.IsNullOrEmpty(pName)) {
				tObj.name = pName;
			}
			if (pParent != null) {
				Transform tTrans= tObj.transform;
				tTrans.parent = pParent.transform;
				tTrans.localPosition = Vector3.zero;
				tTrans.localRotation = Quaternion.identity;
				tTrans.localScale = Vector3.one;
				tObj.layer = pParent.layer;
			}
			return tObj;
		}
		
		/******************* Interface Functions Imp for Mono Back Button Handling *****/
		
		public void SubscribeToBackButtonEvent() {
			// Registers this view as a listener so the service calls HandleBackButtonPress.
			backButtonService.AddListener( this );
		}
		
		
		public void UnSubscribeFromBackButtonEvent() {
			backButtonService.RemoveListener( this );
		}
		
		
		/// <summary>
		/// Targets the pause button during the show and the home button otherwise. It sends that
		/// button's Flurry data when the view exists, and clicks it only if onClick has persistent
		/// listeners, since listeners added at runtime are not counted. It returns true if either
		/// happened.
		/// </summary>
		public bool HandleBackButtonPress() {
			//Check if flurry data to be sent
			bool isBackButtonPressHandled = false;
			GameObject tPressButton = mHomeBtn;
			if(mSceneStatus == TShowSceneStatus.Show)
				tPressButton= mPauseBtn;
			
			if( tPressButton.GetComponent<GameButtonFlurryView>() != null ) {
				tPressButton.GetComponent<GameButtonFlurryView>().SendFlurryData();
				isBackButtonPressHandled = true;
			}
			
			//Check if in-game back button listeners are subscribed and mimic button click
			if( tPressButton.GetComponent<Button>() != null && tPressButton.GetComponent<Button>().onClick.GetPersistentEventCount() > 0 ) {
				tPressButton.GetComponent<Button>().onClick.Invoke();
				isBackButtonPressHandled = true;
			}
			
			return isBackButtonPressHandled;
			
		}
	}
}
