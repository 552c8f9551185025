/*
 * Runs the home scene, where the player's character is shown, turned by dragging, given face
 * shapes and a name, and then photographed into a small avatar before the map scene loads.
 * OnRegister sets the camera and music, adds the signal listeners and starts InitCharacter.
 * InitCharacter builds the character, saves its original scale, rotation and active state, and
 * opens the first item grid. OnUnRegister puts those saved values back and removes the same
 * listeners. Category signals swap the item grid loaded from Resources, and face-item signals
 * drive the morph controller. Name and Next buttons lead to EndHomeScene, which runs the avatar
 * capture once and then loads the map.
 */
using UnityEngine;
using System.Collections;
using TabTale;
using TabTale.Plugins.Ext;
using System.Collections.Generic;
using TabTale.Plugins.PointAndReward;
using System;
using TabTale.DLC;

namespace TabTale.Zenmenia
{
    public class GameHomeSceneManager : GameView
    {
        /// <summary>
        /// Assigned to the character's Animator in InitCharacter and cleared in OnUnRegister, so
        /// the character object, which the dress controller keeps, holds no reference to this
        /// scene's controller.
        /// </summary>
        public RuntimeAnimatorController targetAnimController;

        [Inject]
        public GamePlayerDressController dressController { get; set; }

        [Inject]
        public GameMainController mainController { get; set; }

        [Inject]
        public DragGestureSignal dragGestureSignal { get; set; }

        [Inject]
        public GameData gameData { get; set; }

        [Inject]
        public GameDelayLoadLevelSignal delayLoadLevelSignal { get; set; }

        [Inject]
        public GameRecordStateModel recordStateModel { get; set; }

        [Inject]
        public SoundManager soundManager { get; set; }

        [Inject]
        public GamePluginManager pluginManager { get; set; }

        [Inject]
        public GiftGoldMoveFinishSignal giftGoldMoveFinishSignal { get; set; }

        [Inject]
        public GameMegaMorphSignal gameMegaMorphSignal { get; set; }

        [Inject]
        public GameCommonNameButtonSignal nameButtonSignal { get; set; }

        [Inject]
        public IModalityManager modalityManager { get; set; }

        [Inject]
        public GameLoadLevelSignal loadLevelSignal { get; set; }

        /// <summary>
        /// Stays null until InitCharacter creates the character, and Update does nothing while it
        /// is null.
        /// </summary>
        private Animator characterAnimator;
        private GameCharacterController characterController;
        private Camera mMainCamera;
        private Transform mCharacterTrans;
        /// <summary>
        /// Read before this scene resets the character's position, so OnUnRegister can give the
        /// character back with its earlier scale and rotation.
        /// </summary>
        private Vector3 mOrignCharacteLocalScale;
        private Vector3 mOrignCharacteLocalRotate;
        private bool animChanged = false;
        private float animDuration;

        /// <summary>
        /// Used only as the scene key for lock checks and analytics, and this class never reassigns
        /// it.
        /// </summary>
        private GameSceneId mCurSceneId = GameSceneId.Home;

        /// <summary>
        /// Holds whether the character object was active before InitCharacter forced it on;
        /// OnUnRegister restores it, and it stays false if InitCharacter never reached that step.
        /// </summary>
        private bool characterActiveStatus = false;

        /// <summary>
        /// UI
        /// </summary>

        public UnityEngine.UI.Text characterNameText;

        public Camera avatarCamera;

        public GameObject designFaceTip;

        public GameObject editNameTip;

        public GameObject effectParticlePrefab;

        public GameObject nextButton;

        /// <summary>
        /// Time.time after which the next random idle variation may start.
        /// </summary>
        private float currentTime = 0f;
        private float animRandomIndex;
        private string curCharacterNameString = string.Empty;

        /// <summary>
        /// Taken when a drag starts, so a drag that began on UI never turns the character, even
        /// after the finger leaves the UI.
        /// </summary>
        private bool isUGUITouched;

        public Transform targetUICreateParentTrans;

        /// <summary>
        /// The item grid instance for the current category, destroyed and replaced on each new
        /// category.
        /// </summary>
        private GameObject targetItemsParent;

        private GameMorphController morphController;

        /// <summary>
        /// Keeps NextButton from opening the name dialog more than once before the first-flow key
        /// is stored.
        /// </summary>
        private bool isEditName;

        /// <summary>
        /// Lets EndHomeScene start the capture and scene load only once, however many buttons fire
        /// it.
        /// </summary>
        private bool isEndHomeScene;

        protected override void OnRegister()
        {
            base.OnRegister();
            // The music layer is stopped before the room music starts, so it replaces any track
            // that was playing.
            soundManager.StopSoundLayer(SoundLayer.Music);
            soundManager.PlaySound(CustomSoundMapping.Map.RoomBgMusic, SoundLayer.Music, true);
            // Paired with the false dispatch in InitCharacter, sent only after the clothing
            // reports ready.
            delayLoadLevelSignal.Dispatch(true);
            mMainCamera = Camera.main;
            // Sets a fixed camera pose, which MakeCharacterFaceToCamera later uses to aim the
            // character.
            mMainCamera.transform.localPosition = new Vector3(-0.07f, 1.12f, 0.6f);
            mMainCamera.transform.localEulerAngles = new Vector3(5f, 180f, 0f);
            mMainCamera.transform.localScale = Vector3.one;
            mMainCamera.fieldOfView = 30;
            // Every listener added here has a matching RemoveListener in OnUnRegister, and any new
            // one needs the same pair.
            dragGestureSignal.AddListener(ProcessDragGesture);
            gameData.curDanceCategorySelectSignal.AddListener(ProcessCategorySelectEvent);
            gameData.curDesignFaceItemSelectSignal.AddListener(ProcessItemSelectEvent);
            nameButtonSignal.AddListener(processNameButtonClick);
            gameData.characterNameChangeSingal.AddListener(ProcessCharacterNameChangeEvent);
            gameData.curDanceButtonUIPressSignal.AddListener(ProcessDesignFaceUIItemPressEvent);
            characterNameText.text = gameData.curCharacterName;
            // Kept at scale zero; the image only receives a texture through the editor download
            // path in Update.
            targetImage.transform.localScale = Vector3.zero;
            // Started after mMainCamera is set, because InitCharacter turns the character toward
            // that camera.
            StartCoroutine(InitCharacter());
            giftGoldMoveFinishSignal.AddListener(SceneTimesAdd);
        }

        void OnApplicationFocus(bool focus)
        {
            // Losing focus is reported like quitting, with the current scene's lock state.
            if (!focus)
            {
                pluginManager.StartAppCloseFlurry(mainController.GetSceneIsLocked(mCurSceneId), mCurSceneId);
            }
        }

        private void OnApplicationQuit()
        {
            pluginManager.StartAppCloseFlurry(mainController.GetSceneIsLocked(mCurSceneId), mCurSceneId);
        }

        IEnumerator StartFlurryEvent()
        {
            // Polls each frame until the scene transition finishes, then reports entry and starts
            // duration tracking; for a locked scene it also starts waitSceneUnlock.
            while (!mainController.SceneTranstionFinished)
            {
                yield return new WaitForEndOfFrame();
            }
            pluginManager.StartSceneEntryFlurry(mainController.GetSceneIsLocked(mCurSceneId), mCurSceneId);
            if (mainController.GetSceneIsLocked(mCurSceneId))
            {
                pluginManager.StartCurSceneDurationFlurry(mCurSceneId, true);
                // Started by its string name, so it can be stopped with the matching StopCoroutine
                // string call.
                StartCoroutine("waitSceneUnlock");
            }
            else 
            {
                pluginManager.StartCurSceneDurationFlurry(mCurSceneId, false);
            }
        }

        IEnumerator waitSceneUnlock()
        {
            // Checks once per frame, then switches the duration tracking once the scene is no
            // longer locked.
            while (mainController.getCurSceneLock)
            {
                yield return new WaitForEndOfFrame();
            }
            pluginManager.ChangeCurSceneDurationFlurry();
        }

        protected override void OnUnRegister()
        {
            mMainCamera = null;
            mCharacterTrans = null;
            // The animator belongs to the character, which lives longer than this scene, so only
            // the controller reference is cleared.
            if (characterAnimator != null)
            {
                characterAnimator.runtimeAnimatorController = null;
            }
            targetAnimController = null;
            // Puts back the scale, rotation and active state saved in InitCharacter for the next
            // scene.
            if (dressController.mCharacterTrans != null)
            {
                dressController.mCharacterTrans.localScale = mOrignCharacteLocalScale;
                dressController.mCharacterTrans.localEulerAngles = mOrignCharacteLocalRotate;
                dressController.mCharacterTrans.gameObject.SetActive(characterActiveStatus);
            }
            gameData.SetSceneValue(GameSceneId.Home,0f);
            recordStateModel.SetFirstEnteredScene(GameSceneId.Home, false);
            dragGestureSignal.RemoveListener(ProcessDragGesture);
            gameData.curDanceCategorySelectSignal.RemoveListener(ProcessCategorySelectEvent);
            gameData.curDesignFaceItemSelectSignal.RemoveListener(ProcessItemSelectEvent);
            nameButtonSignal.RemoveListener(processNameButtonClick);
            gameData.characterNameChangeSingal.RemoveListener(ProcessCharacterNameChangeEvent);
            gameData.curDanceButtonUIPressSignal.RemoveListener(ProcessDesignFaceUIItemPressEvent);
            giftGoldMoveFinishSignal.RemoveListener(SceneTimesAdd);
            pluginManager.ShowSceneEndDurationFlurry("Face", false);
            pluginManager.RecordFirstFlowFlurry("FirstTimeFlow_Face_Done");
            base.OnUnRegister();
        }

        private void Update()
        {
            if (characterAnimator == null)
            {
                return;
            }
            // Near the end of an Idle cycle (normalizedTime above 0.95) and after the cooldown, a
            // new cooldown of 2 to 4 seconds is set; a 40% roll then plays the blend tree with an
            // integer Blend of 0 to 4, since the int overload of Random.Range(0, 5) never returns
            // 5.
            if (characterAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
            {
                if (characterAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.95f && currentTime < Time.time)
                {
                    currentTime = Time.time + UnityEngine.Random.Range(2f, 4f);
                    if (UnityEngine.Random.value > 0.6f)
                    {
                        characterAnimator.SetFloat("Blend", UnityEngine.Random.Range(0, 5));
                        characterAnimator.Play("Blend Tree", 0, 0f);
                    }
                }
            }
            // The rest runs only in the macOS editor: pressing Y loads the saved avatar image back
            // into targetImage.
            if (Application.platform != RuntimePlatform.OSXEditor)
            {
                return;
            }
            if (Input.GetKeyDown(KeyCode.Y))
            {
                string tImageUrlPath = pluginManager.GetTexturePersistentDataPath(pluginManager.characterAvatarImagePath);
                StartCoroutine(pluginManager.ProcessDownloadImage(tImageUrlPath, ProcessImageDownloadFinished));
            }
        }

        private void ProcessDragGesture(DragGesture pDragGesture)
        {
            switch (pDragGesture.Phase)
            {
                case ContinuousGesturePhase.Started:
                    isUGUITouched = mainController.IsUGUITouched;
                    if (!isUGUITouched)
                    {
                        gameData.isTipShow = false;
                    }
                    break;
                case ContinuousGesturePhase.Updated:
                    // Rotation is skipped for UI drags and while the character is set to face the
                    // camera. A 10-unit drag to the right turns it by -5 degrees around Y.
                    if (!isUGUITouched && !dressController.mCurCharacterController.IsFacingCamera)
                    {
                        mCharacterTrans.Rotate(0f, -pDragGesture.DeltaMove.x * 0.5f, 0f);
                    }
                    break;
                case ContinuousGesturePhase.Ended:
                    isUGUITouched = false;
                    break;
            }
        }
        /// <summary>
        /// 创建玩家　并且播放合适动画
        /// </summary>
        /// <returns></returns>
        IEnumerator InitCharacter()
        {
            // Creates the character, records its original pose, centres it and its root, aims it
            // at the camera and connects the animator and morph controller.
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
            morphController = characterController.mCharacterTrans.GetComponent<GameMorphController>();
            // Waits frame by frame for all clothing to be ready before the character is shown.
            while (!characterController.IsAllClothReady)
            {
                yield return new WaitForEndOfFrame();
            }
            if (dressController.mCharacterTrans != null)
            {
                characterActiveStatus = dressController.mCharacterTrans.gameObject.activeSelf;
                dressController.mCharacterTrans.gameObject.SetActive(true);
            }
            delayLoadLevelSignal.Dispatch(false);
            // Sends the same category signal the UI uses, so ProcessCategorySelectEvent builds the
            // starting skin grid.
            gameData.curDanceCategorySelectSignal.Dispatch(DanceStep.Start, "UIPrefabs/Home_Items_Skin");
            // One frame passes before the morph values are applied to the character.
            yield return new WaitForEndOfFrame();
            gameData.setTargetMorphValueSignal.Dispatch(mCharacterTrans);
            avatarCamera.gameObject.SetActive(false);
            // The edit-name tip shows until the edit-name button first stores this key.
            if (!recordStateModel.HasBoolKey("HomeEditNameTip"))
            {
                editNameTip.SetActive(true);
            }
            // Entry analytics wait until the scene transition has finished.
            while (!mainController.SceneTranstionFinished)
            {
                yield return new WaitForEndOfFrame();
            }
            pluginManager.ShowSceneStartDurationFlurry("Face", false);
            pluginManager.RecordSceneEnteredFlurry(GameSceneId.Home, false);
            pluginManager.RecordFirstFlowFlurry("FirstTimeFlow_Face_Start");
            pluginManager.RecordFirstFlowFlurry("FirstTimeFlow_ExistingUsers_FaceNew_Enter");
            yield return new WaitForSeconds(0.1f);
            // Places a particle effect on the Next button's layer and position. The button then
            // scales to 1 with an elastic ease and, once that ends, PingpongAnim starts.
            GameObject pEffect = Instantiate(effectParticlePrefab) as GameObject;
            pEffect.layer = nextButton.layer;
            pEffect.transform.localScale = Vector3.one;
            pEffect.transform.position = nextButton.transform.position;
            LeanTween.scale(nextButton, Vector3.one * 1f, 1f).setEase(LeanTweenType.easeOutElastic).setOnComplete(PingpongAnim);
        }

        void PingpongAnim()
        {
            // Loops the Next button's scale between 1 and 1.1 each second, with no end.
            LeanTween.scale(nextButton, Vector3.one * 1.1f, 1f).setLoopPingPong();
        }

        void SceneTimesAdd()
        {
            // Adds one per finished gift-gold move; OnUnRegister removes this listener.
            recordStateModel.makeupSceneTimes++;
        }

        //进入创建界面　且点击创建按钮的时候　触发
        private void ProcessCategorySelectEvent(DanceStep pStep, string pName)
        {
            // Only the Start step with a non-empty prefab path rebuilds the grid; other steps and
            // empty paths are ignored.
            if (pStep != DanceStep.Start || string.IsNullOrEmpty(pName))
            {
                return;
            }
            StartCoroutine(CreateItemsPrefab(pName));
        }

        IEnumerator CreateItemsPrefab(string pName)
        {
            characterController.MakeCharacterFaceToCamera(mMainCamera.transform);
            if (targetItemsParent != null)
            {
                UnityEngine.UI.GridLayoutGroup pGride = targetItemsParent.GetComponentInChildren<UnityEngine.UI.GridLayoutGroup>();
                if (pGride != null)
                {
                    // The old grid slides down to y -2000 over 0.2 seconds and is destroyed once
                    // the wait ends.
                    LeanTween.moveLocalY(pGride.gameObject, -2000, 0.2f);
                    yield return new WaitForSeconds(0.2f);
                }
                Destroy(targetItemsParent);
            }
            // A path not found in Resources ends the coroutine quietly, with the old grid already
            // gone.
            GameObject pResPrefab = Resources.Load(pName, typeof(GameObject)) as GameObject;
            if (pResPrefab == null)
            {
                yield break;
            }
            targetItemsParent = Instantiate(pResPrefab) as GameObject;
            if (targetItemsParent == null)
            {
                Debug.LogError("Prefab is not exit ! path : " + pName);
                yield break;
            }
            targetItemsParent.transform.SetParent(targetUICreateParentTrans);
            // The new grid sits 220 units left of its parent, and its inner grid starts at y
            // -1200.
            targetItemsParent.transform.localPosition = Vector3.left * 220f;
            targetItemsParent.transform.localScale = Vector3.one;
            UnityEngine.UI.GridLayoutGroup pGridItem = targetItemsParent.GetComponentInChildren<UnityEngine.UI.GridLayoutGroup>();
            if (pGridItem == null)
            {
                yield break;
            }
            Vector3 pPos = pGridItem.transform.localPosition;
            pPos.y = -1200;
            pGridItem.transform.localPosition = pPos;
            int pChildNum = pGridItem.transform.childCount;
            if (pChildNum > 0)
            {
                // The grid's height is fitted to its rows: 5 children with cell height 200 and
                // spacing 20 give 200*5 + 20*4 = 1080.
                float pHeight = (pGridItem.cellSize.y * pChildNum) + ((pGridItem.spacing.y) * (pChildNum - 1));
                pGridItem.GetComponent<RectTransform>().SetHeight(pHeight);
            }
        }

        //做face的时候　需要使用的处理
        private void ProcessItemSelectEvent(DesignFaceStep pStep, string pItemName, int pIndex)
        {
            // Before the morph controller exists, selections are ignored; after that each one
            // plays a random blend animation, turns to the camera, sets the morph and stores the
            // choice.
            if (string.IsNullOrEmpty(pItemName) || morphController == null)
            {
                return;
            }
            characterAnimator.SetFloat("Blend", UnityEngine.Random.Range(0, 5));
            characterAnimator.Play("Blend Tree", 0, 0f);
            characterController.MakeCharacterFaceToCamera(mMainCamera.transform);
            morphController.SetMorphValue(pStep, pIndex);
            gameData.AddDesignFaceData(pStep, pIndex);
            string tEvent = pStep.ToString();
            // Eye becomes the label "Eyes"; every other step logs its enum name unchanged.
            if (pStep == DesignFaceStep.Eye)
            {
                tEvent = tEvent + "s";
            }
            pluginManager.LogEvent("Face_Scene_Use", "Click", tEvent);
        }

        private void processNameButtonClick(string pName)
        {
            switch (pName)
            {
                case "HomeEditNameButton":
                    pluginManager.LogEvent("Face_Scene_Use", "Name", "EditName");
                    modalityManager.Add(new AppModalHandle("UIPrefabs/HomeEditNameUIPrefab", IModalMaskType.NonMasked));
                    editNameTip.SetActive(false);
                    recordStateModel.SetBool("HomeEditNameTip", true);
                    break;

                // An empty entry keeps the old name, but the first-flow key is still stored, so
                // later Next presses end the scene directly.
                case "HomeEditNameOk":
                    if (!string.IsNullOrEmpty(curCharacterNameString))
                    {
                        gameData.curCharacterName = curCharacterNameString;
                        characterNameText.text = gameData.curCharacterName;
                        pluginManager.LogEvent("Face_Scene_Use", "Name", "NewName");
                    }
                    recordStateModel.SetBool("FirstFlowEnteredHome", true);
                    break;

                case "HomeEditNameClose":
                    EndHomeScene();
                    break;

                // Before the first-flow key exists, Next opens the name dialog once, marked as
                // coming from the Done click; after that it ends the scene.
                case "NextButton":
                    if(recordStateModel.HasBoolKey("FirstFlowEnteredHome"))
                    {
                        EndHomeScene();
                    }
                    else if(!isEditName)
                    {
                        isEditName = true;
                        gameData.ClickEnteySceneType = EnteySceneClickType.From_Done_Click;
                        modalityManager.Add(new AppModalHandle("UIPrefabs/HomeEditNameUIPrefab", IModalMaskType.NonMasked));
                    }
                    break;
            }
        }

        /// <summary>
        /// Stores the first-flow and fans-bar keys and starts the avatar capture; the flag means
        /// repeated calls do nothing.
        /// </summary>
        private void EndHomeScene()
        {
            if (!isEndHomeScene)
            {
                isEndHomeScene = true;
                recordStateModel.SetBool("FirstFlowEnteredHome", true);
                recordStateModel.SetBool("FansBar", true);
                StartCoroutine(TakeCharacterAvatarImage());
            }
        }

        private void ProcessDesignFaceUIItemPressEvent(string pName)
        {
            if (string.IsNullOrEmpty(pName))
            {
                return;
            }
            designFaceTip.SetActive(false);
            recordStateModel.SetBool("HomeDesignFaceTip", true);
            // Pressing a face item hides the design tip for good and shows the edit-name tip if
            // its key is still missing.
            if (!recordStateModel.HasBoolKey("HomeEditNameTip"))
            {
                editNameTip.SetActive(true);
            }
        }

        private void ProcessCharacterNameChangeEvent(string pName)
        {
            // Held until the Ok button copies it into the saved name.
            curCharacterNameString = pName;
        }
        /// <summary>
        /// 拍照的时候　对背景部分进行修改
        /// </summary>
        /// <returns></returns>
        IEnumerator TakeCharacterAvatarImage()
        {
            // Turns the character front-on in a fresh Idle pose and waits frames so the avatar
            // camera renders that pose.
            mCharacterTrans.localEulerAngles = Vector3.zero;
            characterAnimator.Play("Idle", 0, 0f);
            yield return new WaitForEndOfFrame();
            avatarCamera.gameObject.SetActive(true);
            yield return new WaitForEndOfFrame();
            // Takes an 80x80 capture, copies its pixels, then destroys the capture texture.
            Texture2D tTex = pluginManager.TakeCameraScreenCapture(avatarCamera, 80, 80);
            Color[] tColors = tTex.GetPixels();
            Destroy(tTex);
            Texture2D tMaskTex = Resources.Load("brush/AvatarMask", typeof(Texture)) as Texture2D;
            Color[] tMaskColors = tMaskTex.GetPixels();
            Texture2D tNewTex = new Texture2D(80, 80, TextureFormat.ARGB32, false);
            // Pixels are matched to the mask by index, and each one whose mask alpha is 0 becomes
            // transparent, so the mask must hold at least 80x80 pixels.
            for (int i = 0; i < tColors.Length; i++)
            {
                if (tMaskColors[i].a == 0)
                {
                    tColors[i].a = 0;
                }
            }
            tNewTex.SetPixels(tColors);
            tNewTex.Apply();
            // Saves the avatar, name and clothing record before the avatar camera is turned off
            // and the map loads.
            pluginManager.SaveTextureToPersistentDataPath(tNewTex, pluginManager.characterAvatarImagePath);
            Destroy(tNewTex);
            recordStateModel.SetString(gameData.characterNameKey, gameData.curCharacterName);
            dressController.SaveMainCharacterClothRecord();
            yield return new WaitForEndOfFrame();
            avatarCamera.gameObject.SetActive(false);
            if (gameData.isRankPopPlayerIconClick)
            {
                gameData.isRankPopPlayerIconClick = false;
                pluginManager.LogEvent("Rank_PopUp_Use", "Completed", "NewPicture");
            }
            loadLevelSignal.Dispatch(GameSceneId.Map);
        }

        void ProcessImageDownloadFinished(Texture2D pTex)
        {
            // Shows the texture loaded by the editor-only Y key in Update.
            targetImage.texture = pTex;
        }

        public UnityEngine.UI.RawImage targetImage;

        private static Dictionary<string, int> bkp;

    }
}
