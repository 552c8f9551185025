/*
 * Runs the theatre show scene. On registration it fixes the camera pose, hides the voting UI,
 * subscribes to signals and starts InitCharacter, which builds the dressed character and then
 * dispatches the first dance step. ProcessDanceStepEvent is the state machine, keyed on
 * gameData.curDanceStep. Start checks whether the scene is unlocked. DesignStage and DesignDance
 * set up the camera and audio. PlayDance records the player's choices and runs coroutines that
 * play the curtain, character and camera animations in order. Finished saves the recording as
 * JSON, and ViewVideo and ShowFinalScore open the voting and score UI. Button presses arrive as
 * name strings; OnUnRegister removes the same listeners and restores the shadow offset.
 */
using System;
using System.Collections;

using UnityEngine;
using GameAnalyticsSDK;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

using LitJson;

using TabTale;
using TabTale.Zenmenia;
using TabTale.Staples;

namespace TabTale.Zenmenia
{
    /// <summary>
    /// Implements IBackButtonListener so HandleBackButtonPress receives back presses while
    /// subscribed, which is from OnRegister until OnUnRegister.
    /// </summary>
    public class GameShowSceneManager :GameView,IBackButtonListener
    {
        [Inject]
        public GamePlayerDressController dressController{ get ; set; }

        [Inject]
        public GameMainController mainController{ get; set;}
        [Inject]
        public GameData gameData{ get; set;}
        [Inject]
        public RequestPlayAnimSignal requestAnimSignal{ get; set;}
        [Inject]
        public GameDelayLoadLevelSignal delayLoadLevelSignal{ get; set; }
        [Inject]
        public GameRecordStateModel recordStateModel{ get; set; }
        [Inject]
        public SoundManager soundManager{ get; set; }
        [Inject]
        public GamePluginManager pluginManager{ get; set; }
        [Inject]
        public ProcessDanceStepSignal danceStepSignal{ get; set; }
        [Inject]
        public GameCommonNameButtonSignal nameButtonSignal{ get; set; }
        [Inject]
        public IModalityManager modalityManager{ get; set; }
        [Inject]
        public GameLoadLevelSignal loadLevelSignal{ get; set; }
        [Inject]
        public GameShowMiniStoreSignal showMiniStoreSignal{ get; set; }
        [Inject]
        public InventoryStateModel inventoryStateModel { get; set; }
		[Inject]
		public IBackButtonService backButtonService { get; set; }
        [Inject]
        public HandleCommonNameButtonSignal handleNameButtonSignal { get; set; }

        /// <summary>
        /// Assigned to the character's Animator in InitCharacter. The code drives its states
        /// "Idle", "Entry", "Blend Tree" and "End", and its parameters "Blend", "StartPos",
        /// "StartEntry" and "StartEnd", so the controller must provide them.
        /// </summary>
        public RuntimeAnimatorController targetAnimController;

        private Animator characterAnimator;
        private GameCharacterController characterController;
        private GamePlayerShadowController shadowController;

        private Camera mMainCamera;
        private Transform mCharacterTrans;
        private SkinnedMeshRenderer[] mSkinnedMeshRenders;
        private Vector3 mOrignCharacteLocalScale;

        /// <summary>
        /// Shadow offset as it was before this scene lifted it; OnUnRegister writes it back.
        /// </summary>
        private Vector3 shadowPosRecord = Vector3.zero;
        private int recordAnimIndex;
        private bool animChanged;
        private float animDuration;
        private bool characterActiveStatus;

        /// <summary>
        /// Step dispatched once the character's clothes are ready, at the end of InitCharacter; it
        /// starts the whole step sequence.
        /// </summary>
        public DanceStep initDanceStep;
        //将场景的一些物体当副本，对其进行操作
        public GameObject curCurtainParent;
        public GameObject curMusicParent;
        public GameObject cameraAnimParent;
        public GameObject environmentParent;
        public GameObject animPlayProcessUI;
        public GameObject pauseButton;
        public GameObject tipEffect;
        public GameObject roseParticle;
        public GameObject designDacneAudio;
        //
        public GameObject votingJudgeUIParent;
        /// <summary>
        /// ProcessStars reads indices 0 to 4, so five entries are needed. Each entry's first child
        /// is the filled-star image that gets scaled on or off.
        /// </summary>
        public GameObject[] votingStars;
        public GameObject votingStarsParent;
        public GameObject votingTip;
        public GameObject votingFinishedButton;
        public GameObject finishedParticleEffect;
        public GameObject grayVotingShieldBg;
        public GameObject tipHandEffect;

        public Text votingNameTitile;

        /// <summary>
        /// Guard so "VotingClosePopup" starts the countdown coroutine only once; the coroutine
        /// clears it just before moving to ShowFinalScore.
        /// </summary>
        private bool showTimeCount;
        /// <summary>
        /// Cleared on every step change and set only in the PlayDance branch, so ProcessGamePause
        /// does nothing outside dance playback.
        /// </summary>
        private bool canPauseGame;
        /// <summary>
        /// Marks an open voting-duration analytics event. The end event is sent once, either by the
        /// countdown or by OnUnRegister, whichever comes first.
        /// </summary>
        private bool isProcessVotingFlurry;
        /// <summary>
        /// True only while the move loop in StartPlayDanceAnims runs; PauseAnimBgMusic touches the
        /// music source only then.
        /// </summary>
        private bool isProcessDance;
        /// <summary>
        /// Loop condition for StartPlayCameraAnim. Clearing it ends the running camera-follow
        /// coroutine, which StartPlayDanceAnims does before starting the next one.
        /// </summary>
        private bool isCameraAnimPlaying;
        /// <summary>
        /// Suffix for the show name and preview path in SaveRecordData. It is incremented after
        /// each save, so two saves with the same ShowCompleteTimes still get distinct names.
        /// </summary>
        private int curShowVideoIndex;
        /// <summary>
        /// Reset in PlayDance and set by SaveRecordData, which limits saving to one per dance
        /// performance.
        /// </summary>
        private bool recordDataSaved;
        /// <summary>
        /// Holds the showTimes value after this instance last raised it. The -1 start makes the
        /// first PlayDance raise the count; a replay in the same scene finds the values equal and
        /// does not.
        /// </summary>
        private int curShowTimes = -1;
        /// <summary>
        /// Same scheme as curShowTimes, but for ShowCompleteTimes in the Finished step.
        /// </summary>
        private int curCompleteTimes = -1;

        /// <summary>
        /// 注册（相当于Awake）
        /// </summary>
        protected override void OnRegister ()
        {
            // The base call runs first so injected members are available before the code below
            // uses them.
            base.OnRegister ();
            soundManager.StopSoundLayer(SoundLayer.Music);
            // Holds back level-load completion until InitCharacter dispatches false once the
            // character is ready.
            delayLoadLevelSignal.Dispatch(true);

            // The camera gets a fixed local pose here; each dance step later moves it again.
            mMainCamera = Camera.main;
            mMainCamera.transform.localPosition = new Vector3(0, 3.3f, 12);
            mMainCamera.transform.localEulerAngles = new Vector3(10, 180, 0);
            mMainCamera.transform.localScale = Vector3.one;

            // The voting UI is hidden by scale zero rather than by deactivation; ShowVotingJudgeUI
            // and the star button later scale it back up.
            votingStarsParent.transform.localScale = Vector3.zero;
            grayVotingShieldBg.SetActive(false);
            votingJudgeUIParent.transform.GetChild(0).localScale = Vector3.zero;
            votingJudgeUIParent.transform.GetChild(1).localScale = Vector3.zero;
           
            // Integer Random.Range excludes the upper bound, so the index is 0 to
            // getLevelCount()-1, and a random player name titles the voting UI.
            int randomIndex = UnityEngine.Random.Range(0, gameData.getLevelCount());
            votingNameTitile.text = gameData.getPlayerName(randomIndex);
            //事件监听
            gameData.processRecordVideoSignal.AddListener(ProcessRecordVideoEvent);
            nameButtonSignal.AddListener(ProcessNameButtonClick);
            danceStepSignal.AddListener(ProcessDanceStepEvent);
            gameData.curDanceShowAnimSignal.AddListener(ProcessDanceSkillItemSelectEvent);

            // A fresh record so nothing from an earlier visit leaks in; PlayDance replaces it
            // again before filling it.
            gameData.curRecordVideoData = new RecordVideoData ();

            SubscribeToBackButtonEvent();

            // Runs as a coroutine because it waits frame by frame for the clothes to finish
            // loading.
            StartCoroutine(InitCharacter());
        }
       
        /// <summary>
        /// 卸载界面（相当于OnDestroy）
        /// </summary>
        protected override void OnUnRegister ()
        {
            // Null when InitCharacter never reached the shadow lookup, in which case there is
            // nothing to restore.
            if(shadowController != null)
            {
                shadowController.offsetPos = shadowPosRecord;
            }
            // Detaches this scene's controller so the shared character does not keep the show
            // animations in the next scene.
            if(characterAnimator != null) {
                characterAnimator.runtimeAnimatorController = null;
            }
            if(gameData.curDanceStep == DanceStep.Start) { // 在Start阶段退出则发送另外的事件
                pluginManager.ShowSceneEndDurationFlurry("Theatre_Scene",true);
            }
            // Closes the voting-duration event if the scene is left before the countdown closed
            // it.
            if (isProcessVotingFlurry)
            {
                isProcessVotingFlurry = false;
                pluginManager.ShowSceneEndDurationFlurry("Voting_duration_unlocked", false);
            }
            pluginManager.ShowSceneEndDurationFlurry("Theater",false);

            UnSubscribeFromBackButtonEvent();

            // Clears the flag that "LimitGoStore" set before opening the store.
            gameData.isLimitShowScene = false;
            //释放状态时的事件监听
            gameData.processRecordVideoSignal.RemoveListener(ProcessRecordVideoEvent);
            nameButtonSignal.RemoveListener(ProcessNameButtonClick);
            danceStepSignal.RemoveListener(ProcessDanceStepEvent);
            gameData.curDanceShowAnimSignal.RemoveListener(ProcessDanceSkillItemSelectEvent);

            //因为gameWorld里的事件没办法卸载 所以用ResetDanceData 强制重置
            gameData.ResetDanceData();

            // Drops references to scene objects once the listeners that use them are gone.
            targetAnimController = null; 
            curCurtainParent = null;
            curMusicParent = null;
            cameraAnimParent = null;
            environmentParent = null;
            animPlayProcessUI = null;
            pauseButton = null;
            tipEffect = null;
            roseParticle = null;
            designDacneAudio = null;

            base.OnUnRegister ();
        }
        //初始化角色
        private IEnumerator InitCharacter()
        {
            // The dress controller builds the dressed character. Its root is zeroed below so the
            // character stands at the stage origin.
            characterController = dressController.CreateMainCharacter(true);
            mCharacterTrans = characterController.mCharacterTrans;
            // Stored at start-up; not read again within this class.
            mOrignCharacteLocalScale = mCharacterTrans.localScale;

            dressController.mCharacterRootTrans.localPosition = Vector3.zero;
            dressController.mCharacterRootTrans.localEulerAngles = Vector3.zero;

            // Parks the character ten units below the stage so it stays hidden until the Entry
            // animation in StartPlayDanceAnims moves it to the origin.
            mCharacterTrans.localPosition = Vector3.down * 10;

            characterController.MakeCharacterFaceToCamera(mMainCamera.transform);

            characterAnimator = mCharacterTrans.GetComponent<Animator>();
            // Must be set before any step logic calls Play or SetFloat on this animator.
            characterAnimator.runtimeAnimatorController = targetAnimController;

            // With the music layer muted, the stage music source is stopped outright instead of
            // being faded.
            if(soundManager.IsLayerMuted(SoundLayer.Music))
            {
                StopAnimBgMusic(true);
            }

            // Polls once per frame with no time limit; everything below, including the first step
            // dispatch, waits for the clothes.
            while (!characterController.IsAllClothReady) {
                yield return new WaitForEndOfFrame();
            }

            // The shadow offset is lifted to 0.01 up while in this scene; the previous value is
            // kept for OnUnRegister.
            shadowController = mCharacterTrans.GetComponent<GamePlayerShadowController>();
            if (shadowController != null) {
                shadowPosRecord = shadowController.offsetPos;
                shadowController.offsetPos = Vector3.up * 0.01f;
            }

            if (dressController.mCharacterTrans != null) {
                // Records whether the character was active, then forces it active so
                // GetComponentsInChildren also finds renderers under it.
                characterActiveStatus = dressController.mCharacterTrans.gameObject.activeSelf;
                dressController.mCharacterTrans.gameObject.SetActive(true);
                mSkinnedMeshRenders = dressController.mCharacterTrans.GetComponentsInChildren<SkinnedMeshRenderer>();
            }
          
            // One more frame so the activated character has updated before morph values are
            // applied and scores are read.
            yield return new WaitForEndOfFrame ();

            gameData.setTargetMorphValueSignal.Dispatch(mCharacterTrans);
            gameData.DressUpScore = characterController.GetDressScore();
            gameData.MakeUpScore = gameData.GetMakeupScore();
            // The hair salon adds 480 only when its scene value is exactly 100; any other value,
            // including 99, gives 0.
            gameData.HairSalonScore = gameData.GetSceneValue(GameSceneId.HairSalon) == 100? 480 : 0;
            //processDanceStepEvent
            danceStepSignal.Dispatch(initDanceStep);

            // Full-path hash of the current base-layer state; it is stored but not read again in
            // this class.
            recordAnimIndex = characterAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash;

            // Pairs with the Dispatch(true) in OnRegister and releases the delayed level load.
            delayLoadLevelSignal.Dispatch(false);

            recordStateModel.SetFirstEnteredScene(GameSceneId.Show, false);
        }

        /// <summary>
        /// 点击按钮事件
        /// </summary>
        private void ProcessNameButtonClick (string pButtonName)
        {
            // Names not listed here fall through and do nothing; each name is matched by exact
            // string.
            switch (pButtonName) {
            //返回地图
            case "ShowBackToMap":
                gameData.ClickEnteySceneType = EnteySceneClickType.From_Other;

                pluginManager.SceneBackToMapFlurry(GameSceneId.Show, "unlocked");

                loadLevelSignal.Dispatch(GameSceneId.Map);
                break;
            //切换到设计舞台
            case "SwitchToDesignStage":
                // The back-to-stage event is sent only when showTimes is not 1.
                if(recordStateModel.showTimes != 1)
                {
                    pluginManager.ShowSceneProcessFlurry("Back_to_Stage_Design", false);
                }
                danceStepSignal.Dispatch (DanceStep.DesignStage);
                break;
            //切换到设计舞蹈
            case "SwitchToDesignDance":
                // The second argument marks the first show (showTimes == 1) for analytics.
                pluginManager.ShowSceneProcessFlurry("Completed_Stage_Design", recordStateModel.showTimes == 1);
                danceStepSignal.Dispatch (DanceStep.DesignDance);
                break;
            //切换到播放舞蹈
            case "SwitchToPlayDance":
                danceStepSignal.Dispatch (DanceStep.PlayDance);
                break;
            //结束分数界面关闭
            case "ShowFinalScoreClose":
                ResetVotingJudgeUI ();

                pluginManager.SceneBackToMapFlurry(GameSceneId.Show, "ShowFinalScorePopup", "unlocked");

                gameData.ClickEnteySceneType = EnteySceneClickType.From_Other;

                loadLevelSignal.Dispatch (GameSceneId.Map);
                break;
            //关闭分数界面 进入摄影舞台
            case "ShowFinalScoreNext":
                // When showTimes is exactly 2 the player goes back to the map; every other count
                // continues to the photo studio. In the map branch the voting UI is reset after
                // the load request.
                if (recordStateModel.showTimes == 2) {
                    pluginManager.SceneBackToMapFlurry(GameSceneId.Show, "ShowFinalScorePopup", "unlocked");

                    gameData.ClickEnteySceneType = EnteySceneClickType.From_Other;

                    loadLevelSignal.Dispatch (GameSceneId.Map);
                    ResetVotingJudgeUI ();
                } else {
                    ResetVotingJudgeUI ();

                    gameData.ClickEnteySceneType = EnteySceneClickType.From_Done_Click;

                    loadLevelSignal.Dispatch (GameSceneId.PhotoStudio);
                }
                break;
            //结束分数界面再玩
            case "ShowFinalScoreReplay":
                // Replay goes straight to DesignDance, keeping the current stage design.
                ResetVotingJudgeUI ();

                danceStepSignal.Dispatch (DanceStep.DesignDance);
                break;
            //正在播放结束场景下界面关闭
            case "ViewVideoClose":
                // Dispatching ViewVideo opens the voting judge UI through ProcessDanceStepEvent.
                danceStepSignal.Dispatch(DanceStep.ViewVideo);
                break;
            //正在播放结束场景下镜头播放返回
            case "VideoBack":
                // Shows the environment again after "VotingPlayButton" hid it for video playback.
                environmentParent.SetActive(true);
                break;
            //现在舞蹈场景暂停
            case "DancePause":
                ProcessGamePause (true);
                break;
            //暂停界面关闭
            case "ShowPauseClose":
                ProcessGamePause (false);
                break;
            //暂停界面回家
            case "ShowPauseHome":
                // Always resumes first. When showTimes is 2 the player stays in the scene;
                // otherwise the map is loaded.
                ProcessGamePause (false);

                if (recordStateModel.showTimes != 2) {
                    pluginManager.SceneBackToMapFlurry(GameSceneId.Show, "ShowPausePopup", "unlocked");

                    gameData.ClickEnteySceneType = EnteySceneClickType.From_Other;

                    loadLevelSignal.Dispatch (GameSceneId.Map);
                }

                break;
            //超星关闭
            case "ShowLimitClose":
                pluginManager.SceneBackToMapFlurry(GameSceneId.Show, "ShowCheckStarPopup", "Locked");

                gameData.ClickEnteySceneType = EnteySceneClickType.From_Other;

                loadLevelSignal.Dispatch (GameSceneId.Map);
                break;
            //超星使用星星
            case "LimitGoScene":
                {
                    // Clinic and Spa join the list only when their product is owned, and the other
                    // five scenes always join, so there are five to seven candidates. For example,
                    // with neither owned, Range(0, 5) picks one of the five with equal chance.
                    List<GameSceneId> candidates = new List<GameSceneId>();
                    if (inventoryStateModel.HasItem (gameData.GetProductBundleIdentifier (GameProductId.Clinic))) {
                        candidates.Add (GameSceneId.Clinic);
                    }
                    candidates.Add(GameSceneId.Dress);                  
                    candidates.Add(GameSceneId.HairSalon);
                    candidates.Add(GameSceneId.MakeUp);  
                    candidates.Add(GameSceneId.Restaurant);  
                    if (inventoryStateModel.HasItem (gameData.GetProductBundleIdentifier (GameProductId.Spa))) {
                        candidates.Add (GameSceneId.Spa);
                    }                                      
                    candidates.Add(GameSceneId.TrainingRoom);
                    int randomIndex = UnityEngine.Random.Range (0, candidates.Count);

                    gameData.ClickEnteySceneType = EnteySceneClickType.From_Done_Click;

                    loadLevelSignal.Dispatch (candidates[randomIndex]);
                }
                break;
            //超星弹出商店
            case "LimitGoStore":
            {
                // The flag and product id tell the mini store which product to offer; OnUnRegister
                // clears the flag.
                gameData.LimitShowSceneProductId = GameProductId.UltimateDance;
                gameData.isLimitShowScene = true;
                showMiniStoreSignal.Dispatch (false);
            }
                break;
            //投票场景播放视频
            case "VotingPlayButton":
                // The environment is hidden during playback and shown again by "VideoBack".
                environmentParent.SetActive(false);
                ResetVotingJudgeUI ();
                //开启播放视频公共调用
                gameData.playRecordVideoSignal.Dispatch(string.Empty, true);
                break;
            //第一颗星星
            case "VotingStar0":
                // Star button n fills n stars, from 1 to 5; the argument true also marks the tip
                // as seen and animates the finish button.
                ProcessStars(1,true);
                break;
            //第二颗星星
            case "VotingStar1":
                ProcessStars(2,true);
                break;
            //第三颗星星
            case "VotingStar2":
                ProcessStars(3,true);
                break;
            //第四颗星星
            case "VotingStar3":
                ProcessStars(4,true);
                break;
            //第五颗星星
            case "VotingStar4":
                ProcessStars(5,true);
                break;
            //投票场景 关闭镜头显示
            case "VotingClosePopup":
                // Only the first press starts the countdown; presses during the countdown are
                // ignored until it resets showTimeCount.
                if (!showTimeCount) {
                    showTimeCount = true;
                    votingStarsParent.transform.localScale = Vector3.zero;
                    //开始计时 进入分数
                    pluginManager.RecordFirstFlowFlurry("FirstTimeFlow_Theater_Voting_Completed");
                    pluginManager.RecordDicFlurry("Theater_Voting_Completed");
                    StartCoroutine(StartTimeCountToFinalScore());
                }
                break;
            //投票场景 点击按钮-->显示投票场景 只有成功先显示完星星才会出Finished
            case "VotingFinishedToScore":
                // Invoke looks the method up by its name string, so renaming
                // ProcessDelayToFinalScoreStep breaks this call without a compile error.
                Invoke ("ProcessDelayToFinalScoreStep",0.8f);
                break;
            //投票界面投票星星逐渐出现
            case "ShowVotingStarsUI":
                // ProcessStars(0, false) clears all five stars and hides the tip without marking
                // it seen. The panel then grows from zero to full size over 0.3 s with
                // easeOutBack, and ShowVotingTip runs when the tween ends.
                ProcessStars(0, false);
                votingStarsParent.transform.localPosition = Vector3.zero;
                votingStarsParent.transform.localScale = Vector3.zero;
                LeanTween.scale (votingStarsParent, Vector3.one, 0.3f).setOnComplete (ShowVotingTip).setEase (LeanTweenType.easeOutBack);
                break;
        } 
    }

        private void EnableTeachTip(bool pEnable)
        {
            // The hand tip shows only when enabling and exactly one video has been saved, so it
            // guides the first voting only.
            if (recordStateModel.ShowVideoTotalNum == 1 && pEnable)
            {
                tipHandEffect.SetActive(true);
            }
            else
            {   
                tipHandEffect.SetActive(false);
            }
        }
        /// <summary>
        /// 开始投票计时
        /// </summary>
        private IEnumerator StartTimeCountToFinalScore(){
            // Child 1 holds the countdown and child 0 the dialog, so this shows the countdown and
            // hides the dialog.
            votingJudgeUIParent.transform.localPosition = Vector3.zero;
            votingJudgeUIParent.transform.localScale = Vector3.one;
            votingJudgeUIParent.transform.GetChild (0).localScale = Vector3.zero;
            votingJudgeUIParent.transform.GetChild (1).localScale = Vector3.one;
            // The countdown digit is the Text on the second child of child 1; the hierarchy must
            // keep that order.
            Text pText = votingJudgeUIParent.transform.GetChild (1).GetChild (1).GetComponent<Text>();
            // Shows 3, 2, 1 and 0, one second apart, which is four seconds in all. WaitForSeconds
            // uses scaled time, so the countdown stalls while Time.timeScale is 0.
            int i = 3;
            while (i >= 0) {
                pText.text = i.ToString ();
                yield return new WaitForSeconds (1f);
                i--;
            }
            // Moving the panel 400 units down takes it off screen, the same place
            // ResetVotingJudgeUI puts it.
            votingJudgeUIParent.transform.localPosition = Vector3.down * 400;
            grayVotingShieldBg.SetActive(false);

            if (isProcessVotingFlurry)
            {
                isProcessVotingFlurry = false;
                pluginManager.ShowSceneEndDurationFlurry("Voting_duration_unlocked", false);
            }

            // Waits a frame before clearing the guard and moving on, so a press in the same frame
            // cannot start a second countdown.
            yield return new WaitForEndOfFrame ();
            showTimeCount = false;
            danceStepSignal.Dispatch(DanceStep.ShowFinalScore);
        }
        //跳转到结束分数界面
        private void ProcessDelayToFinalScoreStep ()
        {
            // Called only through Invoke from "VotingFinishedToScore", 0.8 s after the press.
            danceStepSignal.Dispatch(DanceStep.ShowFinalScore);
        }
        //是否显示投票星级文字提示
        private void ShowVotingTip ()
        {
            //获取VotingStarsUITip状态量用于判断是否是第一次点击星级 有就不显示
            if (!recordStateModel.HasBoolKey ("ShowVotingStarsUITip")) {
                // HasBoolKey only checks that the key exists; the first star click creates it, so
                // the tip never shows after that.
                votingTip.SetActive (true);
            }
        }
        /// <summary>
        /// 星星滑动事件
        /// </summary>
        private void ProcessStars(int pTapedIndex, bool pIsClicked = false){
            //当前是否是点击事件
            if (pIsClicked) {
                //获取VotingStarsUITip状态量用于判断是否是第一次点击星级 有就不显示
                recordStateModel.SetBool ("ShowVotingStarsUITip", true);
                //投票星级第六个星星粒子
                var obj = (GameObject)Instantiate (finishedParticleEffect);
                // The particle copy takes the finish button's layer and world position so it
                // renders with that button's camera.
                obj.layer = votingFinishedButton.layer;
                obj.transform.localScale = Vector3.one;
                obj.transform.position = votingFinishedButton.transform.position;
                //取消第6颗星星动画用于放大
                LeanTween.cancel (votingFinishedButton);
                // Cancelling first stops the ping-pong loop from an earlier click. The button then
                // restarts at scale zero and grows with an elastic ease over one second before
                // PingpongAnim begins.
                votingFinishedButton.transform.localScale = Vector3.zero;
                LeanTween.scale (votingFinishedButton, Vector3.one * 1f, 1f).setEase (LeanTweenType.easeOutElastic).setOnComplete (PingpongAnim);
            }
            votingTip.SetActive (false);
            // All five stars are cleared, then the first pTapedIndex are filled; for example, 3
            // fills indices 0, 1 and 2. The accepted range is 0 to 5.
            for (int i = 0; i < 5; i++) {
                votingStars [i].transform.GetChild (0).localScale = Vector3.zero;
            }
            for (int i = 0; i < pTapedIndex; i++) {
                votingStars [i].transform.GetChild (0).localScale = Vector3.one;
            }
        }
        //第6颗星星小幅度抖动动画
        private void PingpongAnim(){
            // Pulses between the current scale of 1 and 1.1 without end, until the next star click
            // cancels it.
            LeanTween.scale (votingFinishedButton, Vector3.one * 1.1f, 1f).setLoopPingPong ();
        }

        #region 游戏状态变化监听
        /// <summary>
        /// 游戏中状态转换时的事件监听
        /// </summary>
        private void OnApplicationFocus (bool pFocus)
        {
            // Losing focus reports the current dance step to the app-close analytics event;
            // OnApplicationQuit sends the same event.
            if (!pFocus) {
                pluginManager.StartAppCloseFlurryForPartyDance (gameData.curDanceStep);
            }
        }

        private void OnApplicationPause(bool pPause)
        {
            // On the macOS editor pause events are ignored entirely.
            if (Application.platform == RuntimePlatform.OSXEditor){
                return;
            }

            // Only dance playback reacts to pause events; the other steps have nothing
            // time-critical to stop.
            if(gameData.curDanceStep != DanceStep.PlayDance)
            {
                return;
            }

            // Runs only on resume, where pPause is false, and then calls ProcessGamePause(true).
            // Returning to the app therefore opens the pause popup instead of continuing the
            // dance.
            if (!pPause) {
                ProcessGamePause (!pPause);
            }
        }

        private void OnApplicationQuit ()
        {
            pluginManager.StartAppCloseFlurryForPartyDance (gameData.curDanceStep);
        }
        //游戏暂停时会被触发
        private void ProcessGamePause(bool pIsPause)
        {
            // canPauseGame is true only during PlayDance, so pause requests in any other step are
            // dropped.
            if (!canPauseGame ) {
                return;
            }

            pauseButton.SetActive (pIsPause);
            if (pIsPause) {
                // Checking timeScale makes repeated pause requests harmless: a second request adds
                // no second popup and sends no second signal, and resume likewise acts only when
                // actually paused.
                if (Time.timeScale != 0) {
                    modalityManager.Add (new AppModalHandle ("UIPrefabs/ShowPauseUIPrefab", IModalMaskType.NonMasked), true, false);
                    // Time.timeScale 0 stalls every WaitForSeconds in the dance, recording and
                    // countdown coroutines until resume sets it back to 1.
                    Time.timeScale = 0;
                    PauseAnimBgMusic(true);
                    gameData.pauseGameSignal.Dispatch(true);
                }
            } else {
                if (Time.timeScale == 0) {
                    Time.timeScale = 1;
                    PauseAnimBgMusic(false);
                    gameData.pauseGameSignal.Dispatch(false);
                }
            }
        }
        #endregion

        #region 动画播放
        /// <summary>
        /// 播放动作
        /// </summary>
        private void ProcessDanceSkillItemSelectEvent(int pAnimIndex)
        {
            // Events can arrive before InitCharacter has set the animator; they are ignored then.
            if (characterAnimator == null) {
                return;
            }

            // Move indices outside 0 to 22 are rejected before they reach the blend tree.
            if (pAnimIndex < 0 || pAnimIndex > 22) {
                return;
            }

            // The current Blend value, truncated to int, is compared with the request so picking
            // the same move again does not restart it. CheckAnimStatus writes -1 once the move
            // returns to Idle; for example, after move 5 finishes, Blend becomes -1 and choosing 5
            // again plays it.
            if ((int)characterAnimator.GetFloat ("Blend") == pAnimIndex) {
                return;
            }

            characterAnimator.SetFloat ("Blend", pAnimIndex);
            // Restarts the blend tree at normalized time 0 so the new move plays from its start.
            characterAnimator.Play ("Blend Tree", 0, 0);
        }
        //检查动作状态
        private IEnumerator CheckAnimStatus()
        {
            if (characterAnimator == null) {
                yield break;
            }

            // The loop lives only while the step stays DesignDance, so each DesignDance entry gets
            // a coroutine that ends when the step changes.
            while(gameData.curDanceStep == DanceStep.DesignDance)
            {
                yield return new WaitForEndOfFrame ();

                if(characterAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
                {
                    // -1 matches no move index, which lets the next selection through the
                    // duplicate check in ProcessDanceSkillItemSelectEvent.
                    characterAnimator.SetFloat ("Blend", -1);
                }
            }
        }

        #endregion
        ///是否隐藏星级信息 自己的台词 和黑布
        private void ProcessRecordVideoEvent (bool pIsPlay)
        {
            // The guard skips the UI work when no voting panel reference is set.
            if (votingJudgeUIParent == null) {
                return;
            }

            // The voting panel and gray backdrop are hidden while a recorded video plays and shown
            // again when it stops.
            votingJudgeUIParent.transform.localScale = (pIsPlay) ? Vector3.zero : Vector3.one;
            grayVotingShieldBg.SetActive (!pIsPlay);
        }
        /// <summary>
        /// 舞蹈时间推进
        /// </summary>
        private void ProcessDanceStepEvent(DanceStep pStep)
        {
            // A repeated step is ignored, so dispatching the current step again does not rerun its
            // setup or restart its coroutines.
            if (gameData.curDanceStep == pStep) {
                return;
            }

            // Set before the switch because coroutines started below, and ones already running,
            // poll curDanceStep to decide when to stop.
            gameData.curDanceStep = pStep;
            // Pausing is off for every step; only the PlayDance branch turns it back on.
            canPauseGame = false;

            switch (pStep) {
                //开始
            case DanceStep.Start:
                    //设置初始状态机位
                mMainCamera.transform.localPosition = new Vector3 (-1.6f, 3.8f, 15);
                // The character is parked below the stage again for the start view.
                mCharacterTrans.localPosition = Vector3.down * 10;
                //开始检查星星数量
                StartCoroutine (StartCheckStarNnum ());
                break;
                //设计舞台
            case DanceStep.DesignStage:
                //场景进入
                pluginManager.StartSceneEntryFlurryForPartyDance(DanceStep.DesignStage);
                //播放动画音效
                PlayAnimBgMusic();
                //调整声音大小
                ChangeAudioVolume(1f);
                //停止设计舞台音效
                StopDesignDanceAudio();
                //汤加进度
                pluginManager.ShowSceneProcessFlurry("Start_Stage_Design_Scene", recordStateModel.showTimes == 1);
                if (recordStateModel.showTimes == 1)
                {
                    pluginManager.LogEvent("Theather_Tutorial_Progress", "Progress", "Back_to_Stage_Design");
                }
                
                mMainCamera.transform.localPosition = new Vector3 (-1.6f, 3.8f, 15);
                mCharacterTrans.localPosition = Vector3.down * 10;
                // StartPos false keeps the animator from entering the blend tree while the
                // character idles below the stage.
                characterAnimator.SetBool("StartPos", false);
                characterAnimator.Play("Idle", 0, 0);
                break;
                //设计舞蹈（选择舞蹈动作的界面）
            case DanceStep.DesignDance:
                // Eight slots: each dance item slot is cleared and each progress bar is reset.
                // animPlayProcessUI therefore needs at least eight children.
                for (int i = 0; i < 8; i++) {
                    gameData.setDanceItemListItemDataSignal.Dispatch (i, null);
                }
                gameData.checkDesignDanceOverSignal.Dispatch();
                pluginManager.StartSceneEntryFlurryForPartyDance (DanceStep.DesignDance);

                for (int i = 0; i < 8; i++) {
                    SetAnimPlayProgressUI (i, 0);
                }
                //播放动画音效
                PlayAnimBgMusic();
                //调整音效音量
                ChangeAudioVolume(0.4f);
                //播放设计舞蹈音效
                PlayDesignDanceAudio();
                //设置镜头位置
                mMainCamera.transform.localPosition = new Vector3 (0f, 2.8f, 9.5f);
                mMainCamera.transform.localEulerAngles = new Vector3 (10, -180, 0);

                // Resets the curtain to Idle in case a previous performance left it closed.
                if (curCurtainParent != null && curCurtainParent.GetComponentInChildren<Animator> () != null) {
                    Animator pAnimator = curCurtainParent.GetComponentInChildren<Animator> ();
                    pAnimator.Play ("Idle", 0, 0);
                }

                // The character is moved to the stage origin so moves chosen here are visible, and
                // all entry, pose and end flags are cleared.
                mCharacterTrans.localPosition = Vector3.zero;
                characterAnimator.SetBool("StartPos", false);
                characterAnimator.SetBool("StartEntry", false);
                characterAnimator.SetBool("StartEnd",false);
                characterAnimator.Play("Idle", 0, 0);
                //为设计舞蹈 检查动作状态
                StartCoroutine(CheckAnimStatus());
                break;
            case DanceStep.PlayDance:
                pluginManager.StartSceneEntryFlurryForPartyDance (DanceStep.PlayDance);
                //汤加进度
                pluginManager.ShowSceneProcessFlurry("Completed_Show_Design", recordStateModel.showTimes == 1);
                //调整声音大小
                ChangeAudioVolume(0f);
                //停止设计舞台声音
                StopDesignDanceAudio();

                //记录本次进入前的Show次数
                int lastShowTimes = recordStateModel.showTimes;
                //判断是否是首次Show秀
                if (recordStateModel.showTimes == 1) {
                    gameData.curMsg = PhoneMsgType.FirstMainFinish;
                }
                //进入秀舞蹈场景
                gameData.isEnteredShow = true;
                //进入秀舞蹈场景 秀舞蹈计数+1
                if (curShowTimes != recordStateModel.showTimes)
                {
                    recordStateModel.showTimes++;
                    curShowTimes = recordStateModel.showTimes;
                }
                //进入跳舞时情况收集到的场景列表用于生成完成后的视屏信息
                gameData.sceneIdList = new List<GameSceneId>();
                //清空当前星星数
                recordStateModel.currentStar = 0;
                //默认没有保存过本次的视频用于进入start视频
                recordDataSaved = false;
                gameData.lastStarCount = recordStateModel.currentStar;

                // 上一次Show的次数>1且未拥有终极道具时，记录进度条重置事件
				if (lastShowTimes > 1 && !inventoryStateModel.HasItem(gameData.GetProductBundleIdentifier(GameProductId.UltimateDance)))
				{
                    pluginManager.LogEvent("Theather_Progress_Bar_reset");
				}

				// clear record data
                gameData.curRecordVideoData = new RecordVideoData ();
                //存储角色的衣物
                RecordClothData ();
                //存储场景的选择
                RecordSceneModelsData ();
                //存储舞蹈动作顺序
                RecordCharacterAnims ();
                //存储妆容选择
                RecordMakeupData ();
                //存储脸部数据
                RecordMorphData ();
   
                StartCoroutine (StartRecordTime ());
                // The one place pausing is enabled; it stays on until the next step change.
                canPauseGame = true;

                // DanceScore must be set here, before SaveRecordData adds it into the fans count
                // at Finished.
                SetDesignDanceScore();

                // The character waits below the stage until the Entry animation starts in
                // StartPlayDanceAnims.
                mCharacterTrans.localPosition = Vector3.down * 10;
                characterAnimator.SetBool("StartPos", false);
                characterAnimator.Play("Idle", 0, 0);
                //重置特效分数
                gameData.EffectsScore = 0;
                gameData.listRecordDanceEffect = new List<string>();
                //开始播放舞蹈动作
                StartCoroutine (StartPlayDanceAnims ());

                pluginManager.ShowSceneProcessFlurry("Start_Show", recordStateModel.showTimes == 1);
                break;
                //完成
            case DanceStep.Finished:
                //完成次数+1
                if (curCompleteTimes != recordStateModel.ShowCompleteTimes)
                {
                    recordStateModel.ShowCompleteTimes++;
                    curCompleteTimes = recordStateModel.ShowCompleteTimes;
                }

                // Saving is guarded by recordDataSaved, so a second Finished in the same
                // performance saves nothing.
                SaveRecordData ();

				modalityManager.Add (new AppModalHandle("UIPrefabs/ShowViewVideoUIPrefab",IModalMaskType.NonMasked), true, false);
                break;
                //显示结束分数
            case DanceStep.ShowFinalScore:
                soundManager.PlaySound(CustomSoundMapping.Map.ShowEndEffect, SoundLayer.Main, false);
                //结束镜头播放结束后才显示分数
                votingStarsParent.transform.localScale = Vector3.zero;
                modalityManager.Add (new AppModalHandle("UIPrefabs/ShowFinalScoreUIPrefab",IModalMaskType.NonMasked), true, false);
                break;
            case DanceStep.ViewVideo:
                    // Opens the voting judge panel and starts the voting analytics timer.
                    ShowVotingJudgeUI();
                break;
            }
        }

        void ProcessChangeTextAfterVoting() {
            grayVotingShieldBg.SetActive(false);
            modalityManager.Add (new AppModalHandle("UIPrefabs/ShowFinalScoreUIPrefab",IModalMaskType.NonMasked), true, false);
            votingJudgeUIParent.transform.localPosition = Vector3.zero;
            Text pText = votingJudgeUIParent.transform.GetChild (0).GetComponentInChildren<Text>();
            pText.text = GameLocalization.Get("txt_score_dialog");
            LeanTween.moveLocalY(votingJudgeUIParent.transform.GetChild(0).gameObject, 40, 0.2f);
        }

		private void ResetVotingJudgeUI(){
            // The teach tip is switched off, the gray backdrop hidden and the panel moved 400 down
            // off screen. Only the dialog child is scaled to zero; the parent and countdown child
            // keep their scale.
            EnableTeachTip(false);
            grayVotingShieldBg.SetActive(false);
		    votingJudgeUIParent.transform.localPosition = Vector3.down * 400;
            votingJudgeUIParent.transform.GetChild(0).localScale = Vector3.zero;
		}

		private void ShowVotingJudgeUI()
		{
            // The voting-duration event starts once; the countdown or OnUnRegister ends it.
            if (!isProcessVotingFlurry)
            {
                isProcessVotingFlurry = true;
                pluginManager.ShowSceneStartDurationFlurry("Voting_duration_unlocked",false);
            }
            pluginManager.RecordFirstFlowFlurry("FirstTimeFlow_Theater_Voting_Start");
            pluginManager.RecordDicFlurry("Theater_Voting_Start");
            EnableTeachTip(true);
            // The panel is placed 400 below and then tweened to local y 0 over 0.3 s, so it slides
            // up into view with the dialog child shown and the countdown child hidden.
            votingJudgeUIParent.transform.localPosition = Vector3.down * 400;
            votingJudgeUIParent.transform.localScale = Vector3.one;
            votingJudgeUIParent.transform.GetChild(0).localScale = Vector3.one;
            votingJudgeUIParent.transform.GetChild(1).localScale = Vector3.zero;
			grayVotingShieldBg.SetActive(true);
            Text pText = votingJudgeUIParent.transform.GetChild(0).GetComponentInChildren<Text>();
            pText.text =  GameLocalization.Get("txt_voting_dialog");
            LeanTween.moveLocalY(votingJudgeUIParent, 0, 0.3f);
		}

        /// <summary>
        /// 检测是否解锁
        /// </summary>
        private IEnumerator StartCheckStarNnum()
        {
            // Waits one frame, then keeps polling until the main controller reports the scene
            // transition as finished.
            yield return new WaitForEndOfFrame ();

            while (!mainController.SceneTranstionFinished) {
                yield return new WaitForEndOfFrame ();
            }
            //当前星星数小于最大星星数 且 未拥有终极道具 则提示忍星弹出窗
            bool isUnLimit = recordStateModel.currentStar + gameData.sceneStarCount >= recordStateModel.maxStar || 
                inventoryStateModel.HasItem(gameData.GetProductBundleIdentifier(GameProductId.UltimateDance));

            // The locked flag (!isUnLimit) is passed to all three entry analytics calls.
            pluginManager.StartSceneEntryFlurry(!isUnLimit, GameSceneId.Show);
            pluginManager.ShowSceneStartDurationFlurry("Theater", !isUnLimit);
            pluginManager.RecordSceneEnteredFlurry(GameSceneId.Show, !isUnLimit);

            // When unlocked it goes straight to DesignStage without any popup.
            if (isUnLimit) {
                danceStepSignal.Dispatch (DanceStep.DesignStage);   
                yield break;
            }
            pluginManager.ShowSceneStartDurationFlurry("Theater_Scene",true);
            // The limit popup stays open while the coroutine polls; its buttons can instead load
            // another scene or open the store.
            IModalHandle pModalHandle = modalityManager.Add(new AppModalHandle("UIPrefabs/ShowEnterLimitUIPrefab"), true, false);

            // Rechecks every frame. pModalHandle never changes inside the loop, so the loop ends
            // only when the condition becomes true, for example after a purchase. A null handle
            // skips the loop entirely.
            while(!isUnLimit && pModalHandle != null) {
                yield return new WaitForEndOfFrame();

                isUnLimit = recordStateModel.currentStar + gameData.sceneStarCount >= recordStateModel.maxStar || 
                    inventoryStateModel.HasItem(gameData.GetProductBundleIdentifier(GameProductId.UltimateDance));
            }

            // Ends the locked-theatre duration event begun before the popup opened.
            pluginManager.ShowSceneEndDurationFlurry("Theatre_Scene",true);
            // 解锁
            if (pModalHandle != null) {               
                pModalHandle.Close ();
                danceStepSignal.Dispatch (DanceStep.DesignStage);
            }
        }

        #region 轮询播放身体动作 等待身体动作结束之后延时一段顺序 播放下个动作
        private IEnumerator StartPlayDanceAnims(){
            // Camera animation 0 follows the intro path until isCameraAnimPlaying is cleared after
            // the entry animation.
            isCameraAnimPlaying = true;
            StartCoroutine (StartPlayCameraAnim (0));
            if (curCurtainParent != null && curCurtainParent.GetComponentInChildren<Animator> () != null) {
                Animator pAnimator = curCurtainParent.GetComponentInChildren<Animator> ();
                pAnimator.Play ("Open", 0, 0);
                soundManager.PlaySound(CustomSoundMapping.Map.ShowCurtainOpen, SoundLayer.Main, false);
                // Waits until the curtain animator has actually entered "Open" before allowing
                // dance effects and timing the 2.67 s opening.
                while (!pAnimator.GetCurrentAnimatorStateInfo(0).IsName("Open")) {
                    yield return new WaitForEndOfFrame ();
                }
                gameData.canPlayDanceEffect = true;
                yield return new WaitForSeconds (2.67f);
            }
            else{
                // Without a curtain animator the error is logged and the show goes on without the
                // opening delay.
                Debug.LogError ("Curtain Without Animator and Open Animation State !");
            }

            soundManager.PlaySound(CustomSoundMapping.Map.ShowBeforeCurtainOpen, SoundLayer.Main, false);
            // Entry is both requested by flag and played directly, and the wait below confirms the
            // state switch before the character is moved.
            characterAnimator.SetBool ("StartEntry", true);
            characterAnimator.Play ("Entry", 0, 0);
            while (!characterAnimator.GetCurrentAnimatorStateInfo(0).IsName("Entry")) {
                yield return new WaitForEndOfFrame ();
            }

            // Moving the character to the origin only after Entry has begun keeps it hidden below
            // the stage until the entry animation controls it.
            mCharacterTrans.localPosition = Vector3.zero;
            characterAnimator.SetBool ("StartEntry", false);

            while (characterAnimator.GetCurrentAnimatorStateInfo(0).IsName("Entry")) {
                yield return new WaitForEndOfFrame ();
            }
            // Camera path 0 keeps running 1.5 s after the entry, then the flag ends it. The 0.5 s
            // gap lets that coroutine see false and exit before path 1 starts with the flag set
            // again.
            yield return new WaitForSeconds(1.5f);
            isCameraAnimPlaying = false;
            //开始播放长短动作
            yield return new WaitForSeconds(0.5f);
            PlayAnimBgMusic();
            isCameraAnimPlaying = true;
            StartCoroutine (StartPlayCameraAnim (1));
            isProcessDance = true;

            int pCurIndex = 0;
            // The effect UI is signalled only when ShowTeachStep is 1.
            if (recordStateModel.ShowTeachStep == 1) {
                gameData.showEffectUISingal.Dispatch ();
            }

            // Negative entries are empty slots and are skipped, and pCurIndex counts only played
            // moves so the bars fill without gaps. For example, [3, -1, 7] drives bar 0 for move 3
            // and bar 1 for move 7.
            for (int i = 0; i < gameData.designDanceDataArray.Length; i++) {
                if (gameData.designDanceDataArray [i] < 0) {
                    continue;
                }

                // StartPos with the Blend value sends the animator into the blend tree. Clearing
                // it after entry stops a second transition, so the state ends after one cycle.
                characterAnimator.SetBool("StartPos", true);
                characterAnimator.SetFloat("Blend", gameData.designDanceDataArray [i]);

                while (!characterAnimator.GetCurrentAnimatorStateInfo(0).IsName("Blend Tree")) {
                    yield return new WaitForEndOfFrame ();
                }

                characterAnimator.SetBool("StartPos", false);
                while (characterAnimator.GetCurrentAnimatorStateInfo(0).IsName("Blend Tree")) {
                    // The bar fill follows the state's normalizedTime, which runs from 0 to 1 over
                    // one cycle of the move.
                    SetAnimPlayProgressUI (pCurIndex, characterAnimator.GetCurrentAnimatorStateInfo (0).normalizedTime);
                    yield return new WaitForEndOfFrame ();
                }

                pCurIndex++;
            }
            // Fades the stage music over one second instead of cutting it.
            StopAnimBgMusic(false);
            isProcessDance = false;
            //结束长短动作
            yield return new WaitForSeconds(1.5f);
            isCameraAnimPlaying = false;
            yield return new WaitForSeconds(0.5f);
            //播放结束动作
            isCameraAnimPlaying = true;
            // Camera path 2 runs alongside the End animation until isCameraAnimPlaying is cleared
            // after the curtain closes.
            StartCoroutine (StartPlayCameraAnim (2));
            characterAnimator.SetBool ("StartEnd",true);
            while (!characterAnimator.GetCurrentAnimatorStateInfo(0).IsName("End")) {
                yield return new WaitForEndOfFrame ();
            }
            characterAnimator.SetBool ("StartEnd",false);
            soundManager.PlaySound(CustomSoundMapping.Map.ShowEndEffect, SoundLayer.Main, false);
            soundManager.PlaySound(CustomSoundMapping.Map.ShowCurtainClose, SoundLayer.Main, false);
            gameData.showEffectRoseSingal.Dispatch (0);
            // Waits 6.5 s for the end pose and the first rose effect before closing the curtain.
            yield return new WaitForSeconds(6.5f);
            //关闭curtain动作
            if (curCurtainParent != null && curCurtainParent.GetComponentInChildren<Animator> () != null) {
                Animator pAnimator = curCurtainParent.GetComponentInChildren<Animator> ();
                pAnimator.Play ("Close", 0, 0);
                while (!pAnimator.GetCurrentAnimatorStateInfo(0).IsName("Close")) {
                    yield return new WaitForEndOfFrame ();
                }
                gameData.showEffectRoseSingal.Dispatch (1);
                yield return new WaitForSeconds (5f);

                // The light effect is deselected and the first stage entry containing
                // "Light_Effect_" is removed. The break right after RemoveAt keeps the loop from
                // running with shifted indices.
                gameData.curDanceItemSelectSignal.Dispatch (DanceStep.PlayDance, "Light_Effect_unSelect");
                gameData.canPlayDanceEffect = false;

                for (int i = 0; i < gameData.listDesignStageData.Count; i++) {
                    if (gameData.listDesignStageData[i].Contains("Light_Effect_")) {
                        gameData.listDesignStageData.RemoveAt (i);
                        break;
                    }
                }
            }
            else{
                Debug.LogError ("Curtain Without Animator and Close Animation State!");
            }
            // Stops any remaining music at once, then Finished triggers the save and the video
            // popup, and the final rose effect follows 2 s later.
            StopAnimBgMusic (true);
            isCameraAnimPlaying = false;
            danceStepSignal.Dispatch (DanceStep.Finished);
            yield return new WaitForSeconds (2f);
            gameData.showEffectRoseSingal.Dispatch (2);
        }

        private IEnumerator StartPlayCameraAnim(int pIndex){
            if (cameraAnimParent == null) {
                Debug.LogError ("cameraAnimParent is null !");
                yield break;
            }

            Animator cameraAnimator = cameraAnimParent.GetComponentInChildren<Animator>();
            if (cameraAnimator == null) {
                Debug.LogError ("cameraAnimator is null !");
                yield break;
            }

            // Counts filled move slots. Exactly 8 selects the long camera paths; for example, 8
            // gives "StartLong" and 7 gives "StartShort".
            int pAnimCount = 0;
            for (int i = 0; i < gameData.designDanceDataArray.Length; i++) {
                if (gameData.designDanceDataArray [i] < 0) {
                    continue;
                }
                pAnimCount++;
            }

            string pStateName = string.Empty;
            switch (pIndex) {
            case 0:
                if (pAnimCount == 8) {
                    pStateName = "StartLong";
                } else {
                    pStateName = "StartShort";
                }
                break;
            case 1:
                if (pAnimCount == 8) {
                    pStateName = "PlayLongAnim";
                } else {
                    pStateName = "PlayShortAnim";
                }
                break;
            case 2:
                pStateName = "End";
                break;
            }

            // An index other than 0, 1 or 2 leaves the name empty and ends the coroutine without
            // touching the camera.
            if (string.IsNullOrEmpty(pStateName)) {
                yield break;
            }

            cameraAnimator.Play(pStateName, 0, 0);
            // The animated rig must have children named "camera" and "cameratarget" under its
            // first child; the main camera copies the first and looks at the second.
            Transform pFollowTrans = cameraAnimParent.transform.GetChild(0).FindChild ("camera");
            Transform pFocusTrans = cameraAnimParent.transform.GetChild(0).FindChild ("cameratarget");
            // Runs every frame until isCameraAnimPlaying is cleared. Path 1 aims at the
            // character's first child, with y forced to 1.2, so the camera tracks the dancer at a
            // fixed height while its own position follows the rig.
            while (isCameraAnimPlaying) {
                mMainCamera.transform.position = pFollowTrans.position;
                if (pIndex != 1) {
                    mMainCamera.transform.LookAt (pFocusTrans);
                } else {
                    Vector3 pCharacterPos = mCharacterTrans.GetChild(0).position;
                    pCharacterPos.y = 1.2f;

                    Vector3 pDir = pCharacterPos - mMainCamera.transform.position;
                    Quaternion pRotation = Quaternion.LookRotation (pDir);
                    mMainCamera.transform.rotation = pRotation;
                }
                yield return new WaitForEndOfFrame ();
            }
        }

        /// <summary>
        /// Restarts the stage music from time 0 at full volume each call, so every step that calls
        /// it restarts the track. A muted layer or a missing source leaves it silent.
        /// </summary>
        private void PlayAnimBgMusic(){
            if (soundManager.IsLayerMuted(SoundLayer.Music))
                return;

            if (curMusicParent == null)
                return;
            
            AudioSource pAudioSource = curMusicParent.GetComponentInChildren<AudioSource> ();
            if (pAudioSource == null) {
                return;
            }

            pAudioSource.volume = 1;
            pAudioSource.time = 0;
            pAudioSource.Play ();
        }

        private void StopAnimBgMusic(bool pAtOnece = false){
            if (curMusicParent == null)
                return;

            AudioSource pAudioSource = curMusicParent.GetComponentInChildren<AudioSource> ();
            if (pAudioSource == null) {
                return;
            }

            // Without pAtOnece, LeanTween drives the volume from 1 to 0 over one second through
            // ChangeAudioVolume, and the final 0 stops the source. With pAtOnece the source stops
            // at once.
            if (!pAtOnece) {
                LeanTween.value (gameObject, 1, 0, 1).setOnUpdate (ChangeAudioVolume);
            }
            else{
                pAudioSource.Stop ();
            }
        }

        private void PauseAnimBgMusic(bool pPause)
        {
            if(pPause)
            {
                // The main sound layer pauses and resumes on every call; the stage music source is
                // handled only during the move loop and when the music layer is not muted.
                soundManager.PauseSoundLayer(SoundLayer.Main);
            }
            else
            {
                soundManager.UnPauseSoundLayer(SoundLayer.Main);
            }

            if (soundManager.IsLayerMuted(SoundLayer.Music))
                return;

            if (curMusicParent == null)
                return;
            
            if (!isProcessDance)
                return;

            AudioSource pAudioSource = curMusicParent.GetComponentInChildren<AudioSource> ();
            if (pAudioSource == null) {
                return;
            }

            if (pPause) {
                pAudioSource.Pause ();
            } else {
                pAudioSource.Play ();
            }
        }

        /// <summary>
        /// Used both directly and as the fade callback. Reaching 0, or a muted music layer, stops
        /// the source, which is how the fade ends playback.
        /// </summary>
        private void ChangeAudioVolume (float pValue)
        {          
            AudioSource pAudioSource = curMusicParent.GetComponentInChildren<AudioSource> ();
            pAudioSource.volume = pValue;
            if (pValue == 0) {
                pAudioSource.Stop();
            }

            if (soundManager.IsLayerMuted(SoundLayer.Music))
            {
                pAudioSource.Stop();
            }
        }

        private void PlayDesignDanceAudio(){
            // With the music layer muted, both design-dance helpers do nothing.
            if (soundManager.IsLayerMuted(SoundLayer.Music))
                return;

            AudioSource pAudioSource = designDacneAudio.GetComponent<AudioSource>();

            pAudioSource.Play ();
        }

        private void StopDesignDanceAudio(){
            if (soundManager.IsLayerMuted(SoundLayer.Music))
                return;
            
            AudioSource pAudioSource = designDacneAudio.GetComponent<AudioSource>();
            pAudioSource.Stop ();
        }

        /// <summary>
        /// pIndex picks the child of the progress UI, in play order, and pVaule sets its Image fill
        /// from 0 to 1.
        /// </summary>
        private void SetAnimPlayProgressUI(int pIndex,float pVaule){
            animPlayProcessUI.transform.GetChild (pIndex).GetComponent<Image> ().fillAmount = pVaule;
        }
        #endregion

        #region 记录用户选择 各项分析数据记录，调用视屏播放
        private IEnumerator StartRecordTime(){
            // Each tick is 0.1 s of scaled time. The tick count restarts here and keeps rising
            // while the step stays PlayDance.
            gameData.curTimeIndex = 0;
            int pMaxTime = 0;
            for (int i = 0; i < gameData.designDanceDataArray.Length; i++) {
                if (gameData.designDanceDataArray [i] < 0) {
                    continue;
                }
                pMaxTime++;
            }
            // The upper bound grows with the number of moves: 106 + 80 × moves. For example, 8
            // moves give 746, so the screenshot tick is picked from 105 to 745 (integer Range
            // excludes the top), about 10.5 s to 74.5 s in.
            pMaxTime = 106 + 80 * pMaxTime;
            int pCaptureTime = UnityEngine.Random.Range (105, pMaxTime);
            while (gameData.curDanceStep == DanceStep.PlayDance) {
                yield return new WaitForSeconds (0.1f);
                // Toggling on every fifth tick makes tipEffect blink with a half-second period.
                if (gameData.curTimeIndex % 5 == 0) {
                    tipEffect.SetActive (!tipEffect.activeSelf);
                }
                gameData.curTimeIndex++;
                // The screenshot is taken once at the chosen tick, at half screen size, and held
                // on the plugin manager until SaveRecordData writes it. If the step changes first,
                // no new capture is taken.
                if (pCaptureTime == gameData.curTimeIndex) {
                    pluginManager.TempScreenCaptureTexture = pluginManager.TakeCameraScreenCapture (mMainCamera, (int)(Screen.width * 0.5f), (int)(Screen.height * 0.5f));
                    Debug.LogWarning ("Screen Shot Scapture " + gameData.curTimeIndex);
                }
            }
            tipEffect.SetActive (false);
            gameData.curRecordVideoData.DebugDatas ();
        }

        /// <summary>
        /// 记录人物选择的衣物
        /// </summary>
        private void RecordClothData ()
        {
            // Stores the controller name first, then appends each dress asset id followed by ';',
            // for example "a;b;".
            gameData.curRecordVideoData.animController = characterAnimator.runtimeAnimatorController.name;

            foreach (TallenorAssetData pAssetData in characterController.GetDressupStatusDic.Values) {
                gameData.curRecordVideoData.allCloths += pAssetData.targetAssetId + ";";
            }
        }
        /// <summary>
        /// 记录场景用户选择的模型（关卡模型）
        /// </summary>
        private void RecordSceneModelsData ()
        {
            // Stores the name of the first child of every DesignStageModelView under the
            // environment, each followed by ';'.
            DesignStageModelView[] pModelViews = environmentParent.GetComponentsInChildren<DesignStageModelView> ();
            for (int i = 0; i < pModelViews.Length; i++) {
                gameData.curRecordVideoData.sceneModels += pModelViews [i].transform.GetChild (0).name + ";";
            }
        }
        /// <summary>
        /// 记录化妆贴图选择
        /// </summary>
        private void RecordMakeupData ()
        {
            // Items whose lowercased name contains "_lip" are held back, and only the last one is
            // appended, at the end. For example, ["blush", "red_lip", "eye", "pink_lip"] gives
            // "blush;eye;pink_lip;".
            string pCurLipMakeName = string.Empty;
            foreach (string pToolItemName in gameData.MakeupToolsRecordNameList) {
                if (pToolItemName.ToLower ().Contains ("_lip")) {
                    pCurLipMakeName = pToolItemName;
                } else {
                    gameData.curRecordVideoData.allMakeupTools += pToolItemName + ";";
                }
            }

            if (string.IsNullOrEmpty (pCurLipMakeName)) {
                return;
            }

            gameData.curRecordVideoData.allMakeupTools += pCurLipMakeName + ";";
        }
        /// <summary>
        /// 记录模型面部数据记录
        /// </summary>
        private void RecordMorphData ()
        {
            // Writes each face step and its value as "step,value;" pairs, starting from an empty
            // string.
            gameData.curRecordVideoData.morphData = string.Empty;
            foreach (DesignFaceStep pFaceStep in gameData.DesignFaceDataDic.Keys) {
                gameData.curRecordVideoData.morphData += pFaceStep.ToString () + "," + gameData.DesignFaceDataDic [pFaceStep].ToString () + ";";
            }
        }

        private void RecordCharacterAnims ()
        {
            // Stores the non-negative move indices in slot order, for example "3;7;".
            for (int i = 0; i < gameData.designDanceDataArray.Length; i++) {
                if (gameData.designDanceDataArray [i] < 0) {
                    continue;
                }
                gameData.curRecordVideoData.animOrderIndex += gameData.designDanceDataArray [i].ToString () + ";";
            }
        }
        
        private void SaveRecordData ()
        {
            // save one time only
            if (recordDataSaved) {
                return;
            }
            recordDataSaved = true;

            // The total is raised before being copied, so the record carries its own position in
            // the running count.
            recordStateModel.ShowVideoTotalNum++;
            Debug.LogWarning ("Show Video Total Num " + recordStateModel.ShowVideoTotalNum);

            //进入start视屏之前+1
            gameData.curRecordVideoData.showTimesIndex = recordStateModel.ShowVideoTotalNum;

            //计算fans数量
            int pFansNum = recordStateModel.fansValue + gameData.StageScore + gameData.DanceScore + gameData.EffectsScore + gameData.DressUpScore + gameData.MakeUpScore + gameData.HairSalonScore;
            gameData.curRecordVideoData.fansNum = pFansNum.ToString();
            recordStateModel.fansValue = pFansNum;

            // Name and preview path share the suffix "ShowCompleteTimes_curShowVideoIndex", for
            // example "4_0", and the index is raised after use.
            gameData.curRecordVideoData.showName = recordStateModel.ShowCompleteTimes.ToString() + "_" + curShowVideoIndex.ToString();
            gameData.curRecordVideoData.preViewTexturePath = pluginManager.TempTextureName + recordStateModel.ShowCompleteTimes.ToString() + "_" + curShowVideoIndex.ToString();

            // 当前视频文件增加一个
            curShowVideoIndex++;

            pluginManager.ShowVideoAccumulateFlurry(recordStateModel.ShowVideoTotalNum.ToString());
            pluginManager.SaveTextureToPersistentDataPath(pluginManager.TempScreenCaptureTexture, gameData.curRecordVideoData.preViewTexturePath);

            // 转换成Json数据格式并保存
            string pJsonRecordData = JsonMapper.ToJson(gameData.curRecordVideoData);
            recordStateModel.AddShowRecordData(pJsonRecordData);
        }

        /// <summary>
        /// Each distinct move scores once: 400 if its slot's advanced flag is set, else 100, with
        /// the running total clamped to 100 to 3200. For example, [2, 2, 5, -1] with flags [F, T,
        /// T, F] gives 100, skips the duplicate (ignoring its flag) and adds 400 for 500.
        /// All-negative slots leave DanceScore at 0, because the clamp runs only inside the loop.
        /// </summary>
        private void SetDesignDanceScore(){
            List<int> pIntList = new List<int> ();
            gameData.DanceScore = 0;
            for (int i = 0; i < gameData.designDanceDataArray.Length; i++) {
                if (gameData.designDanceDataArray [i] < 0) {
                    continue;
                }
                if (pIntList.Contains (gameData.designDanceDataArray [i])) {
                    continue;
                }
                pIntList.Add (gameData.designDanceDataArray [i]);
                //判断第i个动作是否是长动作  是-> 400分    不是->100分
                int pScoreIndex = gameData.designDanceAdvancedArray [i] ? 400 : 100;
                gameData.DanceScore += pScoreIndex;
                gameData.DanceScore = Mathf.Clamp (gameData.DanceScore, 100, 3200);
            }
        }
        #endregion
 
        public void SubscribeToBackButtonEvent()
		{
			backButtonService.AddListener(this);
		}

		public void UnSubscribeFromBackButtonEvent()
		{
			backButtonService.RemoveListener(this); 
		}

		/// <summary>
		/// Returns whether the press was consumed. DesignStage goes to the map, and DesignDance
		/// goes back to the stage unless ShowTeachStep is 0. PlayDance opens the pause popup.
		/// Start, Finished and ShowFinalScore return false.
		/// </summary>
		public bool HandleBackButtonPress()
		{
			var handled = false;

            switch (gameData.curDanceStep)
			{
                case DanceStep.DesignStage:
                    pluginManager.SceneBackToMapFlurry(GameSceneId.Show, "unlocked");

				    loadLevelSignal.Dispatch(GameSceneId.Map);
                    handled = true;
					break;
                case DanceStep.DesignDance:
                    if (recordStateModel.ShowTeachStep != 0)
                    {
                        danceStepSignal.Dispatch(DanceStep.DesignStage);
                        handled = true;
                    }
                    break;
                case DanceStep.PlayDance:
                    ProcessGamePause(true);
                    handled = true;
                    break;
                case DanceStep.ViewVideo:
                    // In ViewVideo the "VotingStarFinished" name is sent either way, but the press
                    // counts as handled only while the star panel is fully shown (scale x of 1).
                    if (votingStarsParent.transform.localScale.x == 1)
                    {
                        handled = true;
                        nameButtonSignal.Dispatch("VotingStarFinished");
                    }
                    else
                    {
                        nameButtonSignal.Dispatch("VotingStarFinished");
                    }
                    break;
			}
            return handled;
		}
    }
}
