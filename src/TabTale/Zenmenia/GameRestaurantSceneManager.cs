/*
 * Drives the restaurant scene: it builds the dressed main character. When a food item arrives
 * through mRestaurantPlayAniSignal, it plays that item's eating animation, prop animations and
 * sound, then dispatches the star signal; after five plays it runs a win animation. Between meals
 * a self-restarting idle coroutine now and then plays a look animation, and Update starts a
 * per-clip voice sound when an animator state begins. The coroutines share the animatorInfo field
 * and coordinate through animator bools and the isPlaying and isPlaingIdle flags. OnRegister wires
 * listeners and the plugin manager's scene timing calls, and OnUnRegister undoes them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.signal.impl;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;

namespace TabTale.Zenmenia
{
	public class GameRestaurantSceneManager : GameView
	{
		/// <summary>
		/// Indexed by item enum value minus one in PlayCharaterAni, so it needs one entry per item
		/// id.
		/// </summary>
		public Animation[] itemAnims;
		/// <summary>
		/// Holds the clips named by cake_frok_AnimaName and salad_frok_AnimaName; only the Cake and
		/// Salad cases play it.
		/// </summary>
		public Animation forkAnims;
		
		[Inject]
		public GamePlayerDressController dressController { get; set; }

		[Inject]
		public RestaurantPlayAniSignal mRestaurantPlayAniSignal { get; set; }

		[Inject]
		public IsRestaurantCanDragSignal mIsCanDragSignal { get; set; }

		[Inject]
		public GameData gameData{ get; set; }

		[Inject]
		public GenerateStarSingal mGenerateStarSingal{ get; set; }

		[Inject]
		public GameRecordStateModel gameRecord { get; set; }

		[Inject]
		public GiftGoldMoveFinishSignal giftGoldMoveFinishSignal { get; set; }

		[Inject]
		public SoundManager soundManager { get; set; }

		[Inject]
		public GamePluginManager pluginManager { get; set; }
		
		[Inject]
		public GameMainController gameMainController { get; set; }

		[Inject]
		public GameRequestGiftSignal gameRequestGiftSignal { get; set; }

		/// <summary>
		/// Set by PlayAni and cleared by PlayAniFinish; while it is set, further PlayAni requests
		/// are dropped.
		/// </summary>
		private bool isPlaying=false;

		private int restaurantValue;

        #region  食物的餐具
        private string cake_frok_AnimaName = "prop_cake_chazi";
		private string salad_frok_AnimaName = "prop_salad_chazi";
        #endregion

		//转盘变化的最大值
		private int maxValue = 100;

		//食物的数量,转盘减少的值
		private Dictionary<GameRestaurantItemId,int> GameGenerateItemCount = new Dictionary<GameRestaurantItemId,int>();
		private Dictionary<GameRestaurantItemId,int> GameGenerateItemValue = new Dictionary<GameRestaurantItemId,int>();

        //食物完成的状态
		public Dictionary<GameRestaurantItemId , bool> ItemCompleteState = new Dictionary< GameRestaurantItemId , bool >();

		//星星预设
		private string starPerfabName ="UIPrefabs/Gold";

		//星星的数量
		private int[] starVale = {35,25,20,18};

		/// <summary>
		/// Both are keyed by item: state names are animator bool parameters, and ani names are full
		/// state paths checked with IsName.
		/// </summary>
		private Dictionary<GameRestaurantItemId , string> mCharacterRestaurantAniNames;
		private Dictionary<GameRestaurantItemId , string> mCharacterRestaurantStateNames;
		/// <summary>
		/// The look bool, the look state path and the play bool used by the idle loop and
		/// PlayCharaterAni.
		/// </summary>
		string lookStateName="IsLook";
		string lookAnimName="Base Layer.look";
		string playAnimStateName="IsPlayAni";

		private GameSceneId mCurSceneId = GameSceneId.Restaurant;

		private Animator charaterAnimator;
		public RuntimeAnimatorController targetAnimatorController;
		private Transform mSceneRootTrans;
		private Transform mCharacterTrans;
		private GameCharacterController characterController;
		private string mCurAnimName =  string.Empty;
        public GameObject NextButton;
        public GameObject BubbleObj;
        public Sprite photoSprite;

		/// <summary>
		/// InitData must fill the lookup tables before they are read. StartCoroutine runs
		/// InitCharacter up to its first yield at once, so charaterAnimator is assigned before
		/// Start returns.
		/// </summary>
		protected override void Start ()
		{
			base.Start ();
			InitData();
			StartCoroutine(InitCharacter());
		}

		/// <summary>
		/// Creates the main character and gives its animator this scene's controller. It then waits
		/// frame by frame until every cloth reports ready, dispatches the morph signal with the
		/// character transform, and zeroes the root and character transforms again after the wait.
		/// </summary>
		private IEnumerator InitCharacter()
		{
			characterController = dressController.CreateMainCharacter (true);
            mCharacterTrans = dressController.mCharacterTrans;
            mCharacterTrans.localPosition = Vector3.zero;
			charaterAnimator = mCharacterTrans.GetComponent<Animator> ();
			charaterAnimator.runtimeAnimatorController = targetAnimatorController;
            mSceneRootTrans =  dressController.mCharacterRootTrans;
			mSceneRootTrans.position=Vector3.zero;
			while(!characterController.IsAllClothReady) {
				yield return new WaitForEndOfFrame();
			}

            gameData.setTargetMorphValueSignal.Dispatch(mCharacterTrans);
            mSceneRootTrans.position = Vector3.zero;
            mSceneRootTrans.localEulerAngles = Vector3.zero;
            mCharacterTrans.localPosition = Vector3.zero;
            mCharacterTrans.localEulerAngles = Vector3.zero;
        }

        private AudioSource audioSource;

        private Dictionary<string, string> dicCharacterAnimAudio;

        /// <summary>
        /// Swaps the music, subscribes listeners, starts the idle loop and the entry tracking
        /// coroutine, and makes sure an AudioSource exists for PlayAnimAudio.
        /// </summary>
        protected override void OnRegister()
		{
			base.OnRegister ();
			soundManager.StopSoundLayer(SoundLayer.Music);
            soundManager.PlaySound(CustomSoundMapping.Map.RoomBgMusic, SoundLayer.Music, true);
            mRestaurantPlayAniSignal.AddListener(PlayAni);
			giftGoldMoveFinishSignal.AddListener (SceneTimesAdd);
            isPlaingIdle = true;
            // Started by string name because Unity's StopCoroutine(string), used in OnUnRegister,
            // PlayCharaterAni and StopPlayIdleAnima, only stops coroutines started that way.
            StartCoroutine("PlayIdleAnima");
            gameRequestGiftSignal.AddListener (StopPlayIdleAnima);

            StartCoroutine (StartFlurryEvent());

            // While the first-click flag is set, both the next button and the bubble lead to the
            // photo studio and the bubble shows photoSprite; ChangeNextSceneId clears the flag.
            if (gameRecord.FirstRestaurantClickNextButton)
            {
                NextButton.GetComponent<GameLoadLevelButtonView>().targetSceneId = GameSceneId.PhotoStudio;
                BubbleObj.GetComponent<GameLoadLevelButtonView>().targetSceneId = GameSceneId.PhotoStudio;
                BubbleObj.transform.Find("BubbleImage").GetComponent<Image>().sprite = photoSprite;
            }

            // Reuses an AudioSource already on this object or adds one, so later frames never have
            // to create it.
            audioSource = GetComponent<AudioSource>()==null? gameObject.AddComponent<AudioSource>(): GetComponent<AudioSource>();
            audioSource.playOnAwake = false;
            audioSource.spread = 0;
        }

        /// <summary>
        /// Called every frame, it starts a clip only while the current base-layer state's
        /// normalized time is at most 0.001, near the moment the state begins. Later frames return
        /// early and leave the playing clip alone; for example, a state at normalizedTime 0.5
        /// returns before touching the source.
        /// </summary>
        private void PlayAnimAudio()
        {
            if (audioSource == null)
            {
                return;
            }
            // With the main sound layer muted, the voice is stopped rather than left playing.
            if (soundManager.IsLayerMuted(SoundLayer.Main))
            {
                audioSource.Stop();
                return;
            }

            AnimatorClipInfo[] animatorInfos = charaterAnimator.GetCurrentAnimatorClipInfo(0);
            if (animatorInfos.Length == 0)
            {
                return;
            }
            AnimatorStateInfo animStateInfo = charaterAnimator.GetCurrentAnimatorStateInfo(0);
            if (animStateInfo.normalizedTime > 0.001f)
            {
                return;
            }
            // The lookup uses the clip name, not the state name; clips without an entry silence
            // the source.
            mCurAnimName = animatorInfos[0].clip.name;
            string audioName = GetCharacterAnimAudio(mCurAnimName);
            if (string.IsNullOrEmpty(audioName))
            {
                audioSource.Stop();
                return;
            }
            // Loaded from Resources under Sounds/; a missing asset also stops playback.
            AudioClip targetAuidClip = Resources.Load("Sounds/" + audioName, typeof(AudioClip)) as AudioClip;
            if (targetAuidClip == null)
            {
                audioSource.Stop();
                return;
            }
            audioSource.clip = targetAuidClip;
            audioSource.Play();
        }

        void Update()
        {
            PlayAnimAudio();
        }

        /// <summary>
        /// Returns string.Empty for unknown clip names, which PlayAnimAudio treats as no sound.
        /// </summary>
        public string GetCharacterAnimAudio(string pTargetAnimName)
        {
            return dicCharacterAnimAudio.ContainsKey(pTargetAnimName) ? dicCharacterAnimAudio[pTargetAnimName] : string.Empty;
        }

        public void ChangeNextSceneId()
        {
            if (gameRecord.FirstRestaurantClickNextButton)
            {
                gameRecord.FirstRestaurantClickNextButton = false;
            }
        }

        /// <summary>
        /// 如果应用程序失去焦点的时候，调用接口结束当前场景的时间统计
        /// Android平台强行关闭进程的时候也会调用此接口
        /// </summary>
        void OnApplicationFocus(bool focus)
        {
            // Only losing focus ends the timing; regaining focus does nothing here.
            if (! focus)
            {
                pluginManager.StartAppCloseFlurry(gameMainController.GetSceneIsLocked(mCurSceneId), mCurSceneId);
            }
        }


        void OnApplicationQuit()
        {
            pluginManager.StartAppCloseFlurry(gameMainController.GetSceneIsLocked(mCurSceneId), mCurSceneId);
        }


        /// <summary>
        /// Waits until the scene transition reports finished, then records entry and starts
        /// duration timing with the current lock state. If the scene is locked, it also starts
        /// waitSceneUnlock, which switches the timing once the scene unlocks.
        /// </summary>
        IEnumerator StartFlurryEvent()
        {
            while (!gameMainController.SceneTranstionFinished)
            {
                yield return new WaitForEndOfFrame();
            }
            pluginManager.StartSceneEntryFlurry(gameMainController.GetSceneIsLocked(mCurSceneId), mCurSceneId);
            if (gameMainController.GetSceneIsLocked(mCurSceneId))
            {
                pluginManager.RecordSceneEnteredFlurry(mCurSceneId, true);
                pluginManager.StartCurSceneDurationFlurry(mCurSceneId, true);
                StartCoroutine ("waitSceneUnlock");
            } else {
                pluginManager.RecordSceneEnteredFlurry(mCurSceneId, false);
                pluginManager.StartCurSceneDurationFlurry(mCurSceneId, false);
            }
        }


        IEnumerator waitSceneUnlock()
        {
            while (gameMainController.GetSceneIsLocked(mCurSceneId))
            {
                yield return new WaitForEndOfFrame();
            }
            pluginManager.ChangeCurSceneDurationFlurry();
        }


        /// <summary>
        /// Ends duration timing with the lock state at exit, unsubscribes, stops the idle loop and
        /// resets the stored restaurant scene value to 0.
        /// </summary>
        protected override void OnUnRegister()
		{
            if (gameMainController.GetSceneIsLocked(mCurSceneId))
            {
                StopCoroutine ("waitSceneUnlock");
                pluginManager.EndCurSceneDurationFlurry (mCurSceneId, true);
            } else {
                pluginManager.EndCurSceneDurationFlurry (mCurSceneId, false);
            }

            gameRequestGiftSignal.RemoveListener (StopPlayIdleAnima);
            giftGoldMoveFinishSignal.RemoveListener (SceneTimesAdd);
            isPlaingIdle = false;
            StopCoroutine("PlayIdleAnima");
			mRestaurantPlayAniSignal.RemoveListener(PlayAni);
            gameData.SetSceneValue(GameSceneId.Restaurant, 0f);
			mSceneRootTrans.localPosition = Vector3.zero;
			//资源释放卸载,依然报Invalid AABB/Animator Controller."
			charaterAnimator.runtimeAnimatorController = null;
			targetAnimatorController = null;
			base.OnUnRegister();
		}

		/// <summary>
		/// Fills every per-item table with the same five ids. Dictionary.Add throws on a duplicate
		/// key, so this runs once per instance, from Start. ItemCompleteState.Count, which is 5, is
		/// the total that PlayCharaterAni compares against.
		/// </summary>
		private void InitData()
		{
			GameGenerateItemCount.Add(GameRestaurantItemId.Hamburg , 5);
			GameGenerateItemCount.Add(GameRestaurantItemId.Cake , 5);
			GameGenerateItemCount.Add(GameRestaurantItemId.Salad , 5);
			GameGenerateItemCount.Add(GameRestaurantItemId.Juice , 5);
			GameGenerateItemCount.Add(GameRestaurantItemId.coffee , 5);

			GameGenerateItemValue.Add(GameRestaurantItemId.Hamburg , 50);
			GameGenerateItemValue.Add(GameRestaurantItemId.Cake , 50);
			GameGenerateItemValue.Add(GameRestaurantItemId.Salad , 50);
			GameGenerateItemValue.Add(GameRestaurantItemId.Juice , 50);
			GameGenerateItemValue.Add(GameRestaurantItemId.coffee , 50);

			mCharacterRestaurantAniNames = new Dictionary<GameRestaurantItemId , string>();
			mCharacterRestaurantAniNames.Add(GameRestaurantItemId.Hamburg , "Base Layer.EatHamburger");
			mCharacterRestaurantAniNames.Add(GameRestaurantItemId.Cake , "Base Layer.EatCake");
			mCharacterRestaurantAniNames.Add(GameRestaurantItemId.Salad , "Base Layer.EatSalad");
			mCharacterRestaurantAniNames.Add(GameRestaurantItemId.Juice , "Base Layer.DrinkJuice");
			mCharacterRestaurantAniNames.Add(GameRestaurantItemId.coffee , "Base Layer.DrinkCoffee");

			mCharacterRestaurantStateNames = new Dictionary<GameRestaurantItemId , string>();
			mCharacterRestaurantStateNames.Add(GameRestaurantItemId.Hamburg , "IsEatHamburger");
			mCharacterRestaurantStateNames.Add(GameRestaurantItemId.Cake , "IsEatCake");
			mCharacterRestaurantStateNames.Add(GameRestaurantItemId.Salad , "IsEatSalad");
			mCharacterRestaurantStateNames.Add(GameRestaurantItemId.Juice , "IsDrinkJuice");
			mCharacterRestaurantStateNames.Add(GameRestaurantItemId.coffee , "IsDrinkCoffee");

			ItemCompleteState.Add(GameRestaurantItemId.Hamburg , false);
			ItemCompleteState.Add(GameRestaurantItemId.Cake , false);
			ItemCompleteState.Add(GameRestaurantItemId.Salad , false);
			ItemCompleteState.Add(GameRestaurantItemId.Juice , false);
			ItemCompleteState.Add(GameRestaurantItemId.coffee , false);

            dicCharacterAnimAudio = new Dictionary<string, string>();
            // Keys are animation clip names as returned by GetCurrentAnimatorClipInfo; values are
            // resource names under Sounds/.
            dicCharacterAnimAudio.Add("restaurant_dengdaishiwu", "2.28");
            dicCharacterAnimAudio.Add("restaurant_cake", "2.24");
            dicCharacterAnimAudio.Add("restaurant_hamburger", "2.25");
            dicCharacterAnimAudio.Add("restaurant_salad", "2.26");
            dicCharacterAnimAudio.Add("restaurant_heguozhi", "2.23");
            dicCharacterAnimAudio.Add("restaurant_coffee", "2.22");
            dicCharacterAnimAudio.Add("restaurant_chibaohezu", "2.27");
        }

        /// <summary>
        /// Ignores requests while an item is playing. Otherwise it disables dragging until
        /// PlayAniFinish and restarts PlayCharaterAni by name, so StopCoroutine(string) can stop
        /// it.
        /// </summary>
        public void PlayAni(GameRestaurantItemId itemid)
		{
			if(isPlaying)
			{
				return;
			}
            
			isPlaying = true;

			mIsCanDragSignal.Dispatch(false);

			StopCoroutine("PlayCharaterAni");
			StartCoroutine("PlayCharaterAni" , itemid);
		}

		/// <summary>
		/// Takes one meal through the animator: it clears any win flag, stops the idle loop and
		/// sets the look, play and item bools. It then plays the item and prop animations and the
		/// sound, waits for the eating state to be entered and then left, and finishes the item.
		/// The item bool is cleared only after the state is reached, because setting a bool takes
		/// effect in a later frame.
		/// </summary>
		private IEnumerator PlayCharaterAni(GameRestaurantItemId itemid)
		{
			if (charaterAnimator.GetBool("IsWin"))
			{
				charaterAnimator.SetBool("IsWin",false);
			}
            isPlaingIdle = false;
            StopCoroutine("PlayIdleAnima");
            string stateName = mCharacterRestaurantStateNames[itemid];
            string animatorInfoName = mCharacterRestaurantAniNames[itemid];
            // Counted for each play that starts, so it reaches ItemCompleteState.Count after five
            // plays.
            itemCompleteCount++;

            charaterAnimator.SetBool(lookStateName,false);
            charaterAnimator.SetBool(playAnimStateName,true);

			charaterAnimator.SetBool(stateName,true);

            // For example, an item whose enum value is 1 plays itemAnims[0].
            itemAnims[(int)itemid-1].Play();


            switch (itemid)
            {
                case GameRestaurantItemId.coffee:
                    soundManager.PlaySound(CustomSoundMapping.Map.EatCoffee, SoundLayer.Main,false);
                    break;
                case GameRestaurantItemId.Hamburg:
                    soundManager.PlaySound(CustomSoundMapping.Map.EatHamburg, SoundLayer.Main,false);
                    break;
                case GameRestaurantItemId.Juice:
                    soundManager.PlaySound(CustomSoundMapping.Map.EatJuice, SoundLayer.Main,false);
                    break;
                case GameRestaurantItemId.Cake:
                    forkAnims.Play(cake_frok_AnimaName);
                    soundManager.PlaySound(CustomSoundMapping.Map.EatCake, SoundLayer.Main,false);
                    break;
                case GameRestaurantItemId.Salad:
                    forkAnims.Play(salad_frok_AnimaName);
                    soundManager.PlaySound(CustomSoundMapping.Map.EatSalad, SoundLayer.Main,false);
                    break;
            }

			animatorInfo = charaterAnimator.GetCurrentAnimatorStateInfo(0);
			
			//锁定吃饭动作
			while(!animatorInfo.IsName(animatorInfoName))
			{
				animatorInfo = charaterAnimator.GetCurrentAnimatorStateInfo(0);
				yield return new WaitForEndOfFrame();
			}

			charaterAnimator.SetBool(stateName,false);
			charaterAnimator.SetBool(playAnimStateName,false);
            
			//等待中的动作
			while(animatorInfo.IsName(animatorInfoName))
			{
				animatorInfo = charaterAnimator.GetCurrentAnimatorStateInfo(0);
				yield return new WaitForEndOfFrame();
			}
			//动作播放完成
            PlayAniFinish(itemid);
			// If plays remain, it waits one frame plus the length of the now-current state, then
			// raises the play bool again. After the fifth play it triggers the win state, waits
			// until that state is entered, holds for its length and clears IsWin.
			if (itemCompleteCount != ItemCompleteState.Count)
            {
				yield return new WaitForEndOfFrame();
				yield return new WaitForSeconds(animatorInfo.length);
				if (!charaterAnimator.GetBool(playAnimStateName))
                {
					charaterAnimator.SetBool(playAnimStateName,true);
				}

			}
			else if (itemCompleteCount == ItemCompleteState.Count)
            {
				charaterAnimator.SetBool("IsWin",true);
				while(!animatorInfo.IsName("Win"))
				{
					animatorInfo = charaterAnimator.GetCurrentAnimatorStateInfo(0);
					yield return new WaitForEndOfFrame();
				}
				yield return new WaitForSeconds(animatorInfo.length);
				charaterAnimator.SetBool("IsWin",false);
			}

            // In both branches the idle loop resumes; PlayIdleAnima exits at once when five plays
            // have been counted.
            isPlaingIdle = true;
            StartCoroutine("PlayIdleAnima");
        }

        //播放完成,生成星星
        private void PlayAniFinish(GameRestaurantItemId itemid)
        {
            // Marks the item done and allows PlayAni and dragging again. It then dispatches the
            // item's count from GameGenerateItemCount, which is 5 for every item, with a value
            // chosen by restaurantSceneTimes.
            ItemCompleteState[itemid] = true;
			isPlaying = false;
			mIsCanDragSignal.Dispatch(true);

            //转盘生成金币
            int doubleValue = 0;
            // Worked values: restaurantSceneTimes 1 gives 35, 2 gives 25, 3 gives 20, and 0 or
            // anything above 3 gives 18.
            switch (gameRecord.restaurantSceneTimes)
            {
                case 1:
                    doubleValue = starVale[0];
                    break;
                case 2:
                    doubleValue = starVale[1];
                    break;
                case 3:
                    doubleValue = starVale[2];
                    break;
                default:
                    doubleValue = starVale[3];
                    break;
            }
			mGenerateStarSingal.Dispatch(GameGenerateItemCount[itemid], doubleValue);
		}

		/// <summary>
		/// Shared by PlayCharaterAni, PlayIdleAnima and StopAni; each refreshes it from layer 0
		/// while polling.
		/// </summary>
		private AnimatorStateInfo animatorInfo;
		private int itemCompleteCount;
		/// <summary>
		/// Clearing it makes a running PlayIdleAnima exit at its next check; it is set again before
		/// each restart.
		/// </summary>
		private bool isPlaingIdle=false;


		/// <summary>
		/// Runs one idle cycle: it waits 4 to 8 whole seconds (integer Random.Range excludes 9),
		/// turns the play bool off and the look bool on, and waits for the look state. It then
		/// clears the look bool, holds for the state's length, turns play back on and starts the
		/// next cycle by name. Before each step it exits if idle was switched off, five plays have
		/// been counted, or the restaurant scene value has reached 100.
		/// </summary>
		private IEnumerator PlayIdleAnima()
		{
            if (itemCompleteCount >= 5 || gameData.GetSceneValue(GameSceneId.Restaurant) >= 100)
            {
                yield break;
            }
            int random = UnityEngine.Random.Range (4, 9);
			yield return new WaitForSeconds (random);
			if(!isPlaingIdle)
			{
				yield break;
			}
            if (itemCompleteCount >= 5 || gameData.GetSceneValue(GameSceneId.Restaurant) >= 100)
            {
                yield break;
            }
            charaterAnimator.SetBool(playAnimStateName,false);
            charaterAnimator.SetBool(lookStateName,true);
            animatorInfo = charaterAnimator.GetCurrentAnimatorStateInfo (0);
            while (!animatorInfo.IsName(lookAnimName)&&isPlaingIdle)
            {
                animatorInfo = charaterAnimator.GetCurrentAnimatorStateInfo(0);
                yield return new WaitForEndOfFrame();
            }
            charaterAnimator.SetBool (lookStateName,false);
            if (!isPlaingIdle)
            {
                yield break;
            }
            if (itemCompleteCount >= 5 || gameData.GetSceneValue(GameSceneId.Restaurant) >= 100)
            {
                yield break;
            }
            yield return new WaitForSeconds (animatorInfo.length);
            if (!isPlaingIdle)
            {
                yield break;
            }
            if (itemCompleteCount >= 5 || gameData.GetSceneValue(GameSceneId.Restaurant) >= 100)
            {
                yield break;
            }
            charaterAnimator.SetBool (playAnimStateName, true);

			StartCoroutine ("PlayIdleAnima");
		}


		/// <summary>
		/// Runs when the gift gold move finishes; the raised count changes which starVale entry
		/// later PlayAniFinish calls use, for example 1 to 2 moves from 35 to 25.
		/// </summary>
		private void SceneTimesAdd()
		{
			gameRecord.restaurantSceneTimes++;
		}

        /// <summary>
        /// On a gift request it stops the idle loop. If the character is in the look state, it
        /// raises the play bool to leave it, and StopAni lowers the bool again once the look state
        /// has ended.
        /// </summary>
        void StopPlayIdleAnima(GameSceneId id)
        {
            StopCoroutine("PlayIdleAnima");
           if( animatorInfo.IsName(lookAnimName))
            {
                charaterAnimator.SetBool(playAnimStateName, true);
            }
            StartCoroutine("StopAni");

        }

        IEnumerator StopAni()
        {
            while (animatorInfo.IsName(lookAnimName))
            {
                animatorInfo = charaterAnimator.GetCurrentAnimatorStateInfo(0);
                yield return new WaitForEndOfFrame();
            }
            charaterAnimator.SetBool(playAnimStateName, false);
        }


	}
}
