/*
 * Runs the makeup scene. On register it sets the music, a fixed camera pose, the signal listeners,
 * the category UI request and the scene buttons. It then starts two coroutines: one builds the
 * character, and the other reports scene entry once the scene transition ends. While the scene is
 * active, choosing a UI category moves the camera and may show a tooltip, a drag rotates the
 * character, and Update plays idle animations. Tooltip state is shared through gameData.isTipShow
 * and listTipCategoryDatas, and the gesture and category handlers read and write it. OnUnRegister
 * restores the character's scale, rotation and active state, clears the shared lists, removes the
 * listeners and ends the duration tracking.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TabTale;
using System.Linq;

namespace TabTale.Zenmenia
{
    public class GameMakeupSceneManager : GameView
    {
        /// <summary>
        /// Set on the character's Animator in InitCharacter. OnUnRegister clears it again.
        /// </summary>
        public RuntimeAnimatorController targetAnimController;

        [Inject]
        public GamePlayerDressController dressController { get; set; }

        [Inject]
        public GameMainController mainController { get; set; }

        [Inject]
        public DragGestureSignal dragGestureSignal { get; set; }

        [Inject]
        public CreateUICategorySignal createUICategorySignal { get; set; }

        [Inject]
        public CreateUICategoryItemsSignal createUICategoryItemsSignal { get; set; }

        [Inject]
        public GameData gameData { get; set; }

        [Inject]
        public RequestPlayAnimSignal requestAnimSignal { get; set; }

        [Inject]
        public GameDesignSkinColorByTextureSignal designSkinColorSignal { get; set; }

        [Inject]
        public GameDelayLoadLevelSignal delayLoadLevelSignal { get; set; }

        [Inject]
        public ShowOrHideToolTipSignal showToolTipSignal { get; set; }

        [Inject]
        public SpaCategoryOverSignal categoryOverSignal { get; set; }

        [Inject]
        public GameRecordStateModel recordStateModel { get; set; }

        [Inject]
        public SoundManager soundManager { get; set; }

        [Inject]
        public GamePluginManager pluginManager { get; set; }	

        [Inject]
        public GenerateStarSingal mGenerateStarSingal { get; set; }
		
		[Inject]
		public GameRecordStateModel gameRecord { get; set; }

        [Inject]
        public GiftGoldMoveFinishSignal giftGoldMoveFinishSignal { get; set; }

        /// <summary>
        /// Scene id passed to every lock check and analytics call in this class.
        /// </summary>
        private GameSceneId mCurSceneId = GameSceneId.MakeUp;
        private GameCharacterController characterController;
        private Camera mMainCamera;
        private Transform mCharacterTrans;
        private Animator characterAnimator;

        /// <summary>
        /// Collected only after all clothes are ready. Renderers whose name contains "glass" are
        /// turned off while the scene runs.
        /// </summary>
        private SkinnedMeshRenderer[] mSkinnedMeshRenders;
        /// <summary>
        /// Captured before the character is repositioned, then written back in OnUnRegister so the
        /// next scene sees the original transform.
        /// </summary>
        private Vector3 mOrignCharacteLocalScale;
        private Vector3 mOrignCharacteLocalRotate;

        /// <summary>
        /// fullPathHash of the animator state that is current when the character is ready. Update
        /// treats this state as idle.
        /// </summary>
        private int recordAnimIndex = 0;
        private bool animChanged = false;
        /// <summary>
        /// A Time.time deadline. Update rolls for an idle animation at most once each time it
        /// passes.
        /// </summary>
        private float animDuration = 0.0f;
        /// <summary>
        /// Whether the character object was active before this scene forced it on. OnUnRegister
        /// restores that state.
        /// </summary>
        private bool characterActiveStatus = false;
        private bool showTips = false;
        private AssetCategoryType curCategoryType;
        /// <summary>
        /// Captured when a drag starts, so the whole drag follows that decision even if the
        /// UI-touch state changes mid-drag.
        /// </summary>
        private bool isUGUITouched = false;
        /// <summary>
        /// Filled by InitData with the same nine makeup categories as the dictionaries below.
        /// Dictionary.Add throws on a duplicate key, so InitData must run only once per instance.
        /// </summary>
        private Dictionary<AssetCategoryType, int> GameGenerateItemCount = new Dictionary<AssetCategoryType, int>();
        private Dictionary<AssetCategoryType, int> GameGenerateItemValue = new Dictionary<AssetCategoryType, int>();
        public Dictionary<AssetCategoryType, bool> ItemCompleteState = new Dictionary<AssetCategoryType, bool>();

        /// <summary>
        /// Makes CategoryOverEvent ignore its first call.
        /// </summary>
        private bool isFirst = true;
        private int[] starVale ={35,13,10,5};
        private int[] RVstarVale = { 35, 25, 20, 18 };
        protected override void OnRegister()
        {
            base.OnRegister();
            // Starts each visit with an empty list of changed dress items. OnUnRegister resets it
            // the same way.
            dressController.changedDress = new List<string>();
            InitData();

            soundManager.StopSoundLayer (SoundLayer.Music);
            soundManager.PlaySound (CustomSoundMapping.Map.RoomBgMusic, SoundLayer.Music, true);
            // Turned on here and turned off again at the end of InitCharacter, once the character
            // is dressed.
            delayLoadLevelSignal.Dispatch(true);
            mMainCamera = Camera.main;
            // Fixed starting pose. OnUICategoryItemsCreateEvent later moves the camera to each
            // category's position and field of view.
            mMainCamera.transform.localPosition = new Vector3(-0.08f, 1.12f, 0.6f);
            mMainCamera.transform.localEulerAngles = new Vector3(5, 180, 0);
            mMainCamera.transform.localScale = Vector3.one;
            mMainCamera.fieldOfView = 30.0f;
            dragGestureSignal.AddListener(ProcessDragGesture);
            createUICategoryItemsSignal.AddListener(OnUICategoryItemsCreateEvent);
            categoryOverSignal.AddListener (CategoryOverEvent);
            // The listeners are added before this dispatch, so a category-items event raised
            // during it is still handled.
            createUICategorySignal.Dispatch(GameSceneId.MakeUp);

            // A fresh list on each entry. CategoryOverEvent appends to it without duplicates.
            gameData.listMakeupOverCategory = new List<AssetCategoryType>();

            // On the first visit the TShow button is shown and the Spa button is hidden, and on
            // later visits it is the other way round. Buttons that are not found are skipped.
            GameObject spaBtn = GameObject.Find("Button_Next_Spa");
            if (spaBtn != null)
                spaBtn.SetActive(!recordStateModel.firstEnterScene(GameSceneId.MakeUp));

            GameObject TShow = GameObject.Find("Button_Next_TShow");
            if (TShow != null)
                TShow.SetActive(recordStateModel.firstEnterScene(GameSceneId.MakeUp));
			 
            // Runs synchronously up to its first wait. This sets characterAnimator before
            // OnRegister returns.
            StartCoroutine(InitCharacter());            
			
            // Flurry
            StartCoroutine(StartFlurryEvent());

            giftGoldMoveFinishSignal.AddListener(SceneTimesAdd);
        }

        private void InitData()
        {
            GameGenerateItemCount.Add(AssetCategoryType.Makeup_EyeShadow, 5);
            GameGenerateItemCount.Add(AssetCategoryType.Makeup_Eyeline, 5);
            GameGenerateItemCount.Add(AssetCategoryType.Makeup_Eyebrow, 5);
            GameGenerateItemCount.Add(AssetCategoryType.Makeup_Cheek, 5);
            GameGenerateItemCount.Add(AssetCategoryType.Makeup_Eyecolor, 5);
            GameGenerateItemCount.Add(AssetCategoryType.Makeup_Eyelash, 5);
            GameGenerateItemCount.Add(AssetCategoryType.Makeup_Lipgloss, 5);
            GameGenerateItemCount.Add(AssetCategoryType.Makeup_Lipstick, 5);
            GameGenerateItemCount.Add(AssetCategoryType.Makeup_Painting, 5);


            GameGenerateItemValue.Add(AssetCategoryType.Makeup_EyeShadow, 35);
            GameGenerateItemValue.Add(AssetCategoryType.Makeup_Eyeline, 35);
            GameGenerateItemValue.Add(AssetCategoryType.Makeup_Eyebrow, 35);
            GameGenerateItemValue.Add(AssetCategoryType.Makeup_Cheek, 35);
            GameGenerateItemValue.Add(AssetCategoryType.Makeup_Eyecolor, 35);
            GameGenerateItemValue.Add(AssetCategoryType.Makeup_Eyelash, 35);
            GameGenerateItemValue.Add(AssetCategoryType.Makeup_Lipgloss, 35);
            GameGenerateItemValue.Add(AssetCategoryType.Makeup_Lipstick, 35);
            GameGenerateItemValue.Add(AssetCategoryType.Makeup_Painting, 35);


            ItemCompleteState.Add(AssetCategoryType.Makeup_EyeShadow, false);
            ItemCompleteState.Add(AssetCategoryType.Makeup_Eyeline, false);
            ItemCompleteState.Add(AssetCategoryType.Makeup_Eyebrow, false);
            ItemCompleteState.Add(AssetCategoryType.Makeup_Cheek, false);
            ItemCompleteState.Add(AssetCategoryType.Makeup_Eyecolor, false);
            ItemCompleteState.Add(AssetCategoryType.Makeup_Eyelash, false);
            ItemCompleteState.Add(AssetCategoryType.Makeup_Lipgloss, false);
            ItemCompleteState.Add(AssetCategoryType.Makeup_Lipstick, false);
            ItemCompleteState.Add(AssetCategoryType.Makeup_Painting, false);

        }

        /// <summary>
        /// Losing focus is reported the same way as quitting, together with the scene's current
        /// lock state.
        /// </summary>
        void OnApplicationFocus(bool focus)
        {
            if (!focus)
            {
                pluginManager.StartAppCloseFlurry(mainController.GetSceneIsLocked(mCurSceneId),mCurSceneId);
            }
        }

        private void OnApplicationQuit()
        {
            pluginManager.StartAppCloseFlurry(mainController.GetSceneIsLocked(mCurSceneId),mCurSceneId);
        }

        /// <summary>
        /// Polls once per frame until the scene transition finishes, then records entry and starts
        /// duration tracking.
        /// </summary>
        private IEnumerator StartFlurryEvent()
        {
            while (!mainController.SceneTranstionFinished)
                yield return new WaitForEndOfFrame();

            pluginManager.StartSceneEntryFlurry(mainController.GetSceneIsLocked(mCurSceneId), mCurSceneId);
            if(mainController.GetSceneIsLocked(mCurSceneId))
            {
                pluginManager.RecordSceneEnteredFlurry(mCurSceneId,true);
                pluginManager.StartCurSceneDurationFlurry(mCurSceneId, true);
                // Started by name so that OnUnRegister can stop it with StopCoroutine using the
                // same string.
                StartCoroutine("waitSceneUnlock");
            }else
            {
                pluginManager.RecordSceneEnteredFlurry(mCurSceneId,false);
                pluginManager.StartCurSceneDurationFlurry(mCurSceneId, false);
            }
        }

        /// <summary>
        /// Waits each frame while the scene stays locked, then switches the duration tracking once
        /// it unlocks.
        /// </summary>
        private IEnumerator waitSceneUnlock()
        {
            while (mainController.getCurSceneLock)
                yield return new WaitForEndOfFrame();

            pluginManager.ChangeCurSceneDurationFlurry();

        }
		
		
		 

        protected override void OnDestroy()
        {

            base.OnDestroy();
        }


        protected override void OnUnRegister()
        {
            // Resets the changed-dress list so the next scene does not inherit this visit's
            // entries.
            dressController.changedDress = new List<string>();

            mMainCamera = null;
            mCharacterTrans = null;
            characterAnimator.runtimeAnimatorController = null;
            targetAnimController = null;

            // The character is put back only if the dress controller still holds it. This turns
            // the glass renderers back on and restores its earlier active state.
            if (dressController.mCharacterTrans != null)
            {
                dressController.mCharacterTrans.localScale = mOrignCharacteLocalScale;
                dressController.mCharacterTrans.localEulerAngles = mOrignCharacteLocalRotate;
                
                HideTargetSkinnedMeshRenders(false);
                dressController.mCharacterTrans.gameObject.SetActive(characterActiveStatus);
            }

            // Clearing the first-entered flag makes the next visit show the Spa button and hide
            // the TShow button.
            gameData.SetSceneValue(GameSceneId.MakeUp, 0.0f);
            recordStateModel.SetFirstEnteredScene(GameSceneId.MakeUp, false);
            gameData.listTipCategoryDatas.Clear();
            categoryOverSignal.RemoveListener(CategoryOverEvent);
            dragGestureSignal.RemoveListener(ProcessDragGesture);
            createUICategoryItemsSignal.RemoveListener(OnUICategoryItemsCreateEvent);

            gameData.lastSceneUICategoryData = null;

            giftGoldMoveFinishSignal.RemoveListener(SceneTimesAdd);

            // The lock state chooses which duration end is reported. If the scene is locked, the
            // unlock watcher is also stopped, because only locked scenes start it.
            if (mainController.GetSceneIsLocked(mCurSceneId))
            {
                StopCoroutine("waitSceneUnlock");
                pluginManager.EndCurSceneDurationFlurry(mCurSceneId,true);
            }else
            {
                pluginManager.EndCurSceneDurationFlurry(mCurSceneId, false);
            }
            foreach (string str in gameData.MakeupToolsRecordNameList)
                Debug.LogWarning("XX " + str);
            base.OnUnRegister();
        }

        /// <summary>
        /// Tweens the camera to the category's position over 0.3 seconds, while the field of view
        /// changes at once. Only the first asset type of the category is used.
        /// </summary>
        private void OnUICategoryItemsCreateEvent(TallenorUICategoryData pTargetData)
        {
            LeanTween.moveLocal(mMainCamera.gameObject, pTargetData.cameraPos, 0.3f).setEase(LeanTweenType.easeOutQuad);
            Camera.main.fieldOfView = pTargetData.cameraView;

            curCategoryType = pTargetData.assetCategoryTypes[0];
            if (characterController != null)
                characterController.MakeCharacterFaceToCamera(mMainCamera.transform);
             switch (curCategoryType)
            {
                case AssetCategoryType.Makeup_Eyeline:
                case AssetCategoryType.Makeup_EyeShadow: 
                case AssetCategoryType.Makeup_Lipstick: 
                case AssetCategoryType.Makeup_Lipgloss: 
                case AssetCategoryType.Makeup_Cheek:
                    // For these five categories, a tooltip and animation -2 are sent only until
                    // the category is recorded in listTipCategoryDatas. That happens at the start
                    // of a drag that is not on the UI. Other categories hide the tooltip.
                    if (!gameData.listTipCategoryDatas.Contains(curCategoryType))
                    {
                        showToolTipSignal.Dispatch(curCategoryType, true);
                        gameData.isTipShow = true;
                        if (characterController != null)
                            requestAnimSignal.Dispatch(characterController.selfCharacterName, -2);
                    }
                    break;
                default: 
                    showToolTipSignal.Dispatch(curCategoryType, false);
                    gameData.isTipShow = false;
                    break;
            }

        }


        /// <summary>
        /// Does nothing until InitCharacter has set the animator, and nothing while a tooltip is
        /// shown.
        /// </summary>
        private void Update()
        {
            if (characterAnimator == null)
                return;

            if (gameData.isTipShow)
                return;
            // Trace: while the idle state plays, each passed deadline sets a new one 1 to 3
            // seconds ahead and has a 40 percent chance to send animation 2. When another state
            // plays, -1 is sent once and animChanged is set. The first deadline after returning to
            // idle clears animChanged without rolling.
            if (characterAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash == recordAnimIndex)
            {
                if (animDuration < Time.time)
                {
                    animDuration = Time.time + UnityEngine.Random.Range(1f, 3f);
                    if (animChanged)
                    {
                        animChanged = false;
                    }
                    else
                    {
                        if (UnityEngine.Random.value < 0.4f)
                            requestAnimSignal.Dispatch(characterController.selfCharacterName, 2);
                    }
                }
            }
            else
            {
                if (animChanged == false)
                {
                    animChanged = true;
                    requestAnimSignal.Dispatch(characterController.selfCharacterName, -1);
                }
            }
            // The key checks below run only in the macOS editor.
            if (Application.platform != RuntimePlatform.OSXEditor)
                return;
            if (Input.GetKeyDown(KeyCode.W))
                Debug.LogWarning("xxx " + characterController.IsProcessCloth);
            if (Input.GetKeyDown(KeyCode.E))
                StartCoroutine(InitCharacter());
        }

    #region Init Makeup Categories
        private void InitMakeupCategories()
        {
        }
    #endregion

        /// <summary>
        /// Only drags that started outside the UI count. They dismiss the tooltip and mark the
        /// current category as seen, and then rotate the character.
        /// </summary>
        private void ProcessDragGesture(DragGesture pDragGesture)
        {
            switch (pDragGesture.Phase)
            {
                case ContinuousGesturePhase.Started:
                    isUGUITouched = mainController.IsUGUITouched;
                    if (!isUGUITouched)
                    {
                        gameData.isTipShow = false;
                        showToolTipSignal.Dispatch(AssetCategoryType.None, false);
                        if (!gameData.listTipCategoryDatas.Contains(curCategoryType))
                            gameData.listTipCategoryDatas.Add(curCategoryType);
                    }
                    break;
                case ContinuousGesturePhase.Updated:
                    if (!isUGUITouched)
                    {
                        // No rotation while the character is facing the camera. Otherwise it turns
                        // about Y by half the horizontal delta, negated. For example, a delta of
                        // 20 turns it -10 degrees.
                        if(!dressController.mCurCharacterController.IsFacingCamera)
                        mCharacterTrans.Rotate(0, -pDragGesture.DeltaMove.x * 0.5f, 0);
                    }
                    break;
                case ContinuousGesturePhase.Ended:
                    // Cleared so the next drag captures the UI-touch state again.
                    isUGUITouched = false;
                    break;
            }
        }
        /// <summary>
        /// Creates the character and resets its root and local position. It then assigns the
        /// animator before the first wait, so Update can start as soon as OnRegister returns.
        /// </summary>
        private IEnumerator InitCharacter()
        {
            characterController = dressController.CreateMainCharacter(true);
            mCharacterTrans = characterController.mCharacterTrans;
            mOrignCharacteLocalScale = mCharacterTrans.localScale;
            mOrignCharacteLocalRotate = mCharacterTrans.localEulerAngles;
            dressController.mCharacterRootTrans.localPosition = Vector3.zero;
            dressController.mCharacterRootTrans.localEulerAngles = Vector3.zero;
            mCharacterTrans.localPosition = Vector3.zero;
            characterController.MakeCharacterFaceToCamera(mMainCamera.transform);

            characterAnimator = mCharacterTrans.GetComponent<Animator>();
            characterAnimator.runtimeAnimatorController = targetAnimController;

            // Waits a frame at a time until every clothing piece is ready. The steps below need
            // the final renderers.
            while (!characterController.IsAllClothReady)
                yield return new WaitForEndOfFrame();

            if (dressController.mCharacterTrans != null)
            {
                characterActiveStatus = dressController.mCharacterTrans.gameObject.activeSelf;
                dressController.mCharacterTrans.gameObject.SetActive(true);
                // Collected after forcing the object active, so renderers under inactive children
                // are also found only if their own objects are active.
                mSkinnedMeshRenders = dressController.mCharacterTrans.GetComponentsInChildren<SkinnedMeshRenderer>();
            }
            HideTargetSkinnedMeshRenders(true);
            recordAnimIndex = characterAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash;
            // Sends this character's Transform so its morph controller replays every stored
            // face-design step.
            gameData.setTargetMorphValueSignal.Dispatch(mCharacterTrans);
            delayLoadLevelSignal.Dispatch(false);
        }

        /// <summary>
        /// Passing true turns off the renderers whose name contains "glass", and false turns them
        /// back on. Null entries are skipped.
        /// </summary>
        private void HideTargetSkinnedMeshRenders(bool pStatus)
        {
            for (int i = 0; i < mSkinnedMeshRenders.Length; i++)
            {
                if (mSkinnedMeshRenders[i] != null)
                {
                    if (mSkinnedMeshRenders[i].name.Contains("glass"))
                        mSkinnedMeshRenders[i].gameObject.SetActive(!pStatus);
                }
            }
        }

        private void CategoryOverEvent(AssetCategoryType pTargetCategory)
        {
            if (isFirst) 
            {
                isFirst = false;
                return;
            }

            // Each category is stored at most once.
            if (gameData.listMakeupOverCategory.Contains (pTargetCategory))
                return;

            gameData.listMakeupOverCategory.Add (pTargetCategory);
        }



        private void SceneTimesAdd()
        {
            // Counts the gift-gold completions that reach this scene while it is registered.
            gameRecord.makeupSceneTimes++;
        }
    }

}
