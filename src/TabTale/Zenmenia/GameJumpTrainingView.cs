/*
 * Runs the jump-rope training game. A name-button click whose name is in selfNames activates it,
 * resets state and starts a 3-second countdown; after that the rope loops its "rope02" clip while
 * taps make the character jump. Update watches the clip's normalized time. If the character is
 * neither jumping nor falling between 0.32 and 0.36, a fall plays and the loop restarts; past
 * 0.41, each cycle counts one jump and dispatches a star amount. isTimeUp, isJump and isFall gate
 * the coroutines, and a time-out or the gift panel ends play by setting isTimeUp.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using strange.extensions.context.api;
using TabTale;

namespace TabTale.Zenmenia
{
	public class GameJumpTrainingView : GameView {

		[Inject]
		public GameMainController		mainController			{ get; set; }
		[Inject]
		public GameCommonNameButtonSignal				nameButtonSignal		{ get; set; }
		[Inject]
		public GamePlayerDressController			dressController		{ get; set; }
		[Inject]
		public TapGestureSignal		TapGestureSignal		{ get; set; }
		[Inject]
		public TimeOutSignal			mTimeOutSignal			{get;set;}
		[Inject]
		public StartTimingSignal 		mStartTimingSignal 		{ get; set; }
		[Inject]
		public SetTrainingTypeSignal	mSetTrainingTypeSignal	{ get; set; }
		[Inject]
		public ScoreAddAnimationSignal	mScoreAddAnimationSignal	{ get; set; }
		[Inject]
		public GameRecordStateModel 	gameRecord 				{ get; set; }
		[Inject]
		public PauseTimeSignal 			mPauseTimeSignal		{ get; set; }
		[Inject]
		public GenerateTraningStarSignal mGenerateTraningStarSignal { get; set; }
		[Inject]
		public GiftGoldMoveFinishSignal	giftGoldMoveFinishSignal 	{ get; set; }
		[Inject]
		public TrainingOpenGiftPanel	mTrainingOpenGiftPanel		{ get; set; }
		[Inject]
		public SoundManager soundManager { get; set; }
		[Inject]
		public GamePluginManager pluginManager { get; set; }

		public Transform targetTrans;
		public Transform ropeTrans;
		public Animator targetAnimator;
		public Text JumpCountText;
		public GameObject Tip;
		public GameObject countDown;

		
		private Animation ropeAnimation;
		[SerializeField]
		private bool enableSelf;
		[SerializeField]
		private List<string> selfNames;
		private bool isFall;
		/// <summary>
		/// Starts true so Update and taps do nothing until StartNewGame's countdown ends.
		/// </summary>
		private bool isTimeUp = true;
		/// <summary>
		/// Star amounts chosen by ropeJumpSceneTimes: 1 gives 20, 2 gives 17, 3 gives 9, and any
		/// other count gives 5.
		/// </summary>
		private int[] starVale = new int[]{20,17,9,5};
		/// <summary>
		/// Set once a cycle's jump is counted; StartGame clears it each time rope02 restarts, so
		/// each loop counts at most once.
		/// </summary>
		private bool AddCount;
		private AudioSource audioSource;
		private Dictionary<string, string> dicCharacterAnimAudio;
		
		/// <summary>
		/// True while a jump animation runs; it blocks overlapping jumps and suppresses the fall
		/// check in Update.
		/// </summary>
		private bool isJump;
		private bool isUGUITouched = false;

		protected override void OnRegister()
		{
			base.OnRegister ();

			// Defaults the activating name to Training_Jumping when none are serialized.
			if (selfNames == null || selfNames.Count == 0) {
				selfNames = new List<string>();
				selfNames.Add("Training_Jumping");
			}
			ropeAnimation = ropeTrans.GetComponent<Animation>();
			
			nameButtonSignal.AddListener(ProcessNameButtonClick);
			TapGestureSignal.AddListener(ProcessTapGesture);
			giftGoldMoveFinishSignal.AddListener (SceneTimesAdd);
			mTrainingOpenGiftPanel.AddListener(StopGame);
			mTimeOutSignal.AddListener (StopGame);

			// Maps animation names to sound names loaded from Resources/Sounds by PlayAnimAudio;
			// unlisted names play nothing.
			dicCharacterAnimAudio = new Dictionary<string, string>();
			dicCharacterAnimAudio.Add("Jump01", "2.11");
			dicCharacterAnimAudio.Add("Jump02", "2.12");
			dicCharacterAnimAudio.Add("JumpFailed", "2.13");
		}

		protected override void OnUnRegister()
		{
			nameButtonSignal.RemoveListener(ProcessNameButtonClick);
			TapGestureSignal.RemoveListener(ProcessTapGesture);
			mTimeOutSignal.RemoveListener (StopGame);
			giftGoldMoveFinishSignal.RemoveListener (SceneTimesAdd);
			mTrainingOpenGiftPanel.RemoveListener(StopGame);
			ropeAnimation = null;

			targetTrans = null;
			countDown = null;
			Tip = null;
			
			
			targetTrans = null;
			ropeTrans = null;
			targetAnimator = null;
			JumpCountText = null;

			base.OnUnRegister();
		}

		private void SceneTimesAdd()
		{
			// Counts scenes only while this game is active; Update uses the count to pick the star
			// amount.
			if (enableSelf)
				gameRecord.ropeJumpSceneTimes++;
		}

		private void StopGame()
		{
			// targetAnimator is non-null only while this game is active, so time-outs and gift
			// panels for other exercises are ignored here.
			if (targetAnimator != null) {
				if (Tip.activeSelf)
					Tip.SetActive (false);
				// StartGame's loop sees this at its next pass, hides the rope and ends; Update and
				// taps stop acting.
				isTimeUp = true;
			}
		}

		void Update () {		
			if (!enableSelf || null == targetTrans || isTimeUp)
				return;

			// A miss: rope02 passes 0.32–0.36 of its length while the character is on the ground,
			// so the rope loop is halted and a fall plays. isFall keeps this per-frame check from
			// firing again during the fall.
			if (!isFall && !isJump && ropeAnimation.clip.name == "rope02"
			    && ropeAnimation["rope02"].normalizedTime > 0.32 && ropeAnimation["rope02"].normalizedTime < 0.36) {
				StopCoroutine("StartGame");
				StartCoroutine(PlayFallAnimation());
			}

			// Past 0.41 the cycle counts as cleared. Example: in the second scene
			// ropeJumpSceneTimes is 2, so 17 is dispatched.
			if (ropeAnimation["rope02"].normalizedTime > 0.41 && !AddCount) {
				AddCount = true;
				// The displayed text is the counter itself, so it must stay a parseable integer;
				// StartNewGame sets it to "0".
				JumpCountText.text = (int.Parse (JumpCountText.text) + 1).ToString ();
				mScoreAddAnimationSignal.Dispatch ();
				int starNum = 0; 
				switch (gameRecord.ropeJumpSceneTimes) {
				case 1:
					starNum = starVale [0];
					break;
				case 2:
					starNum = starVale [1];
					break;
				case 3:
					starNum = starVale [2];
					break;
				default:
					starNum = starVale [3];
					break;
				}
				mGenerateTraningStarSignal.Dispatch (starNum);
			}
		}

		private IEnumerator StartGame()
		{
			ropeAnimation.Stop();
			ropeAnimation.clip = ropeAnimation.GetClip("rope01");
			ropeAnimation.Play();
			// rope01 plays once as a lead-in before rope02 starts looping.
			yield return new WaitForSeconds(ropeAnimation.clip.length);
			while (true) {
				if (isTimeUp) {
					StopCoroutine("StartGame");
					ropeTrans.gameObject.SetActive(false);
					yield break;
				}
				// Restarts rope02 only once its state reads normalized time 0, so a running cycle
				// is not cut short.
				while (ropeAnimation["rope02"].normalizedTime != 0f) {
					yield return new WaitForEndOfFrame();
				}
				ropeAnimation.Stop();
				ropeAnimation.clip = ropeAnimation.GetClip("rope02");
				ropeAnimation.Play();
				// Reopens counting for the new cycle.
				AddCount = false;
				yield return new WaitForEndOfFrame();
			}
		}

		private IEnumerator StartNewGame()
		{			
			countDown.SetActive(true);
			JumpCountText.text = "0";
			// Taps and Update stay idle for these 3 seconds because isTimeUp is still true.
			yield return new WaitForSeconds(3f);
			isTimeUp = false;
			mStartTimingSignal.Dispatch ();
			mSetTrainingTypeSignal.Dispatch (TrainingGameType.Jumping);
			StartCoroutine("StartGame");
			yield return new WaitForSeconds (1.6f);
			// First game only: freezes rope02 and the timer and shows the tip; the next tap
			// resumes both and jumps.
			if (!this.gameRecord.firstTrainingJumpingTipShowed) {
				this.gameRecord.firstTrainingJumpingTipShowed = true;
				ropeAnimation["rope02"].speed = 0f;
				mPauseTimeSignal.Dispatch(true);
				Tip.SetActive(true);
			}
		}
		
		private IEnumerator PlayFallAnimation()
		{
			isFall = true;
			
			RopeFallAni();
			
			PlayAnimAudio("JumpFailed");
			
			// Waits for the fall state and its length, plus 0.8 s more, then StartGame restarts
			// the rope from rope01.
			yield return StartCoroutine(PlayChataterAnimation("StartFall", "Base Layer.Jump_Fall"));
			
			yield return new WaitForSeconds(0.8f);
			
			isFall = false;
			
			StartCoroutine("StartGame");
		}
        
        private void RopeFallAni()
        {
			ropeAnimation.Stop();
			ropeAnimation.clip = ropeAnimation.GetClip("rope03");
            ropeAnimation.Play();
        }
			
		/// <summary>
		/// Sets the bool, then polls layer 0 each frame until the named state is current. It clears
		/// the bool so the state does not retrigger, then waits for that state's length. If the
		/// state is never reached, the loop does not end.
		/// </summary>
		private IEnumerator PlayChataterAnimation(string value, string stateName)
		{
			targetAnimator.SetBool(value, true);
			var animatorInfo = targetAnimator.GetCurrentAnimatorStateInfo(0);
			while (!animatorInfo.IsName(stateName)) {
				animatorInfo = targetAnimator.GetCurrentAnimatorStateInfo(0);
				yield return new WaitForEndOfFrame();
			}			
			targetAnimator.SetBool(value, false);
			
			// animatorInfo holds the state info that matched stateName, so this waits that state's
			// length.
			yield return new WaitForSeconds(animatorInfo.length);
		}
		
		private System.Collections.IEnumerator Jumping()
		{
			// Ignores taps while a jump is still playing.
			if (isJump)
				yield break;
			
			soundManager.PlaySound (CustomSoundMapping.Map.Jumping, SoundLayer.Main, false);

			isJump = true;
			
			// The int overload excludes the maximum, so random is 1 or 2; it sets the blend
			// position and picks the matching voice line.
			var random = Random.Range(1, 3);
			
			targetAnimator.SetFloat("Blend", random);
			//跳跃动作声音
			if (random == 1) {
				PlayAnimAudio("Jump02");
			} else {
				PlayAnimAudio("Jump01");
			}
			yield return StartCoroutine(PlayChataterAnimation("StartJump", "Base Layer.JumpTree"));
			
			isJump = false;
		}
		
		private void ProcessTapGesture(TapGesture pTapGesture)
		{
			if (!enableSelf) return;

			if (isFall || isTimeUp) return;
				
			// A tap on the first-time tip resumes the rope and timer and starts a jump. The flag
			// is already true by then, so the code below starts Jumping again, and Jumping's
			// isJump check returns at once.
			if (Tip.activeSelf) {
				ropeAnimation["rope02"].speed = 1f;
				mPauseTimeSignal.Dispatch(false);
				Tip.SetActive(false);
				StartCoroutine("Jumping");
			}

			// Before the tip has ever been shown, taps do nothing more.
			if (!gameRecord.firstTrainingJumpingTipShowed)
				return;

			// Taps that land on UI elements do not jump.
			isUGUITouched = mainController.IsUGUITouched;
			if (!isUGUITouched)
				StartCoroutine("Jumping");
		}
		
		private void ProcessNameButtonClick(string pTargetName)
		{
			// Any other name deactivates the game: target and animator are cleared and the rope is
			// hidden.
			enableSelf = selfNames.Contains(pTargetName);

			targetTrans = enableSelf ? dressController.mCharacterTrans : null;
			ropeTrans.gameObject.SetActive (enableSelf);
			targetAnimator = enableSelf ? dressController.mCharacterTrans.GetComponent<Animator>() : null;

			if (enableSelf)
			{
				LeanTween.moveLocal(Camera.main.gameObject, new Vector3(0f, 1.05f, 3.3f), 0.8f);

				// Stops every running coroutine and clears the flags, so a repeat click restarts
				// from the countdown.
				isTimeUp = true;
				StopAllCoroutines();
				isFall = false;
				isJump = false;
				StartCoroutine("StartNewGame");

				// Reuses an existing AudioSource or adds one; PlayAnimAudio depends on it being
				// set here.
				audioSource = (GetComponent<AudioSource>() == null) ? 
					gameObject.AddComponent<AudioSource>() : GetComponent<AudioSource>();
				audioSource.playOnAwake = false;
				audioSource.spread = 0;

				// Records a button click for every activating name except Training_Close.
				if (pTargetName != "Training_Close") {
					pluginManager.CommonButtonClickRecord("Gym_Choose_Exercise", new string[]{"Exercise"}, new string[]{"Jump"}, false);
				}
			}

		}

		private void PlayAnimAudio(string name)
		{	
			// A muted layer, an unmapped name or a missing clip all stop the current clip instead
			// of playing one.
			if (soundManager.IsLayerMuted (SoundLayer.Main)) {
				audioSource.Stop ();
				return;
			}
			
			var path = GetCharacterAnimAudio(name);
			
			if (string.IsNullOrEmpty(path)) {
				audioSource.Stop ();
				return;
			} 

			var clip = Resources.Load("Sounds/" + path, typeof(AudioClip)) as AudioClip;
			
			if (clip == null) {
				audioSource.Stop ();
				return;
			}

			audioSource.clip = clip;
			audioSource.Play();
		}
		
		public string GetCharacterAnimAudio(string pTargetAnimName)
		{
			if (dicCharacterAnimAudio.ContainsKey(pTargetAnimName))
			{
				return dicCharacterAnimAudio[pTargetAnimName];
			}
			else
			{
				return string.Empty;
			}
		}
	}
}
