/*
 * Sets up the cover shoot scene: on register it starts the map music, wires gesture, button,
 * level-load and cover-selection signals, resets the camera, creates the main dressed character at
 * the root origin facing the camera and gives it the assigned animator controller. When the
 * level-load signal fires, it opens the select-cover modal and starts an endless loop of random
 * T-pose animations. The cover photo attributes in game data are reset both on register and on
 * unregister, and unregister removes the same five listeners added on register.
 */
using System;
using System.Collections;
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.context.impl;
using strange.extensions.signal.impl;
using strange.extensions.command.api;
using strange.extensions.context.api;
using TabTale.Zenmenia;
using System.Collections.Generic;
using TabTale;
using strange.extensions.mediation.impl;

namespace TabTale.Zenmenia
{

    public class GameCoverShootSceneManager : GameView
    {
        [Inject]
        public GamePlayerDressController dressController { get; set; }
        [Inject]
        public GameMainController gameMainController { get; set; }

        [Inject]
        public GameCommonIdButtonSignal commonIdButtonSignal { get; set; }

        [Inject]
        public DragGestureSignal dragGestureSignal { get; set; }
        [Inject]
        public SwipeGestureSignal swipeGestureSignal { get; set; }
        [Inject]
        public TwoFingerDragGestureSignal twoFingerDragGestureSignal { get; set; }
        [Inject]
        public PinchGestureSignal pinchGestureSignal { get; set; }

        [Inject]
        public CoverShootSelectCoverSignal coverShootSelectCoverSignal { get; set; }

        [Inject]
        public IModalityManager modalityManager { get; set; }

        [Inject]
        public GameLoadLevelFinishedSignal gameLoadLevelFinishedSignal { get; set; }

        [Inject]
        public GameData gameData { get; set; }

        [Inject]
        public CameraResetSignal cameraResetSignal { get; set; }

        [Inject]
        public GameRecordStateModel recordStateModel { get; set; }

        [Inject]
        public SoundManager soundManager { get; set; }

        [Inject]
        public GamePluginManager pluginManager { get; set; }

        // Main Camera
        private Camera mMainCamera;
     

        // Root
        private Transform mCharacterTrans;
        private Transform mSceneRootTrans;
        // Character Animation
        public RuntimeAnimatorController mCharacterAnimatorController;
        private Animator mAnimator;
        private AnimatorStateInfo animatorInfo;

        private bool isOperateCharacter = false;
        private bool isUGUITouched = false;
        private Vector3 mHitPointPos;
        private Vector3 mHitPointOffset;

        private List<string> textureIdList;

        protected override void Awake()
        {
            base.Awake();
        }

        protected override void Start()
        {
            base.Start();
        }

        private void loadLevelFinished()
        {
            // The modal is requested only after the level has finished loading, and the pose loop
            // starts in the same step, after OnRegister has already assigned the animator
            // controller.
            modalityManager.Add(new AppModalHandle("UIPrefabs/CoverShoot_SelectCover_Prefab"), true, false);
           
            StartCoroutine(showTPosAnis());
        }

        protected override void OnRegister()
        {
            base.OnRegister();

            soundManager.StopSoundLayer(SoundLayer.Music);
            soundManager.PlaySound(CustomSoundMapping.Map.MapBgMusic,SoundLayer.Music, true);

            //Register For Event  
            commonIdButtonSignal.AddListener(ProcessButtonClicks);
            dragGestureSignal.AddListener(ProcessDragGesture);
            pinchGestureSignal.AddListener(ProcessPinchGesture);
            gameLoadLevelFinishedSignal.AddListener(loadLevelFinished);
            coverShootSelectCoverSignal.AddListener(SelectCoverFinished);

            mMainCamera = Camera.main;
            // Resets the camera with the argument 0 before the character is placed and turned
            // toward it.
            cameraResetSignal.Dispatch(0);

            // Create Character
            GameCharacterController mCharacterController = dressController.CreateMainCharacter(true);
            mCharacterTrans = dressController.mCharacterTrans;
            mSceneRootTrans = dressController.mCharacterRootTrans;
            
            dressController.mCharacterRootTrans.localPosition = Vector3.zero;
            dressController.mCharacterRootTrans.localEulerAngles = Vector3.zero;

            mCharacterTrans.localPosition = new Vector3(0f,0f, 0f);
            mCharacterTrans.localEulerAngles = Vector3.zero;
            mCharacterTrans.localScale = Vector3.one;
            dressController.mCurCharacterController.MakeCharacterFaceToCamera(mMainCamera.transform, null);

            mAnimator = mCharacterTrans.gameObject.GetComponent<Animator>();
            // An Animator is added when the character has none, so the controller assignment below
            // always has a target.
            if (mAnimator == null)
            {
                mAnimator = mCharacterTrans.gameObject.AddComponent<Animator>();
            }
            mAnimator.runtimeAnimatorController = mCharacterAnimatorController;
            gameData.resetCoverPhotoAttribute();
        }

        IEnumerator waitSceneUnlock()
        {
            // Polls the controller's current-scene lock each frame and reports the duration change
            // once it clears.
            while (gameMainController.getCurSceneLock == true)
            {
                yield return new WaitForEndOfFrame();
            }

            pluginManager.ChangeCurSceneDurationFlurry();
        }

        protected override void OnUnRegister()
        {
            pinchGestureSignal.RemoveListener(ProcessPinchGesture);
            dragGestureSignal.RemoveListener(ProcessDragGesture);
            gameLoadLevelFinishedSignal.RemoveListener(loadLevelFinished);
            commonIdButtonSignal.RemoveListener(ProcessButtonClicks);
            coverShootSelectCoverSignal.RemoveListener(SelectCoverFinished);
            gameData.resetCoverPhotoAttribute();
            base.OnUnRegister();
        }

        private void SelectCoverFinished()
        {

        }

        private void ProcessButtonClicks(GameButtonID pTargetId)
        {
        }


        IEnumerator showTPosAnis()
        {
            int mTPosNum = 0;
            while (true)
            {
                // Range(0,4) gives 0 to 3, so the pose number is 1 to 4; 0 is kept as the rest
                // value written after each pose.
                mTPosNum = UnityEngine.Random.Range(0,4)+1;
                string tAniName = gameData.getTShowTpoesAniName(mTPosNum);
                mAnimator.SetInteger("TPose", mTPosNum);
                animatorInfo = mAnimator.GetCurrentAnimatorStateInfo(0);
                // Polls each frame until the animator has entered the state named by game data for
                // this pose, so the length read below belongs to that pose rather than the
                // previous state.
                while (!animatorInfo.IsName(tAniName))
                {
                    animatorInfo = mAnimator.GetCurrentAnimatorStateInfo(0);
                    yield return new WaitForEndOfFrame();
                }

                // Holds for one full length of the pose state, then sets TPose back to 0 and rests
                // two seconds before choosing the next pose; the loop never exits on its own and
                // ends only when Unity stops the coroutine.
                yield return new WaitForSeconds(animatorInfo.length);

                mTPosNum = 0;
                mAnimator.SetInteger("TPose", mTPosNum);
                yield return new WaitForSeconds(2.0f);
            }
        }


        void ProcessDragGesture(DragGesture gesture)
        {
        }

        void ProcessPinchGesture(PinchGesture gesture)
        {
        }

        private Vector3 GetScreenToWorldPos(Camera pTargetCamera, Vector3 pScreenPos)
        {
            // ScreenToWorldPoint takes pScreenPos.z as the distance in front of the camera, so a z
            // of 0 gives a point in the camera's own plane.
            Vector3 tWorldPos = pTargetCamera.ScreenToWorldPoint(pScreenPos);
            return tWorldPos;
        }

        private Vector3 GetWorldPos(Camera pCamera, Vector2 pScreenPos, float pZ = 0.0f)
        {
            Ray _Ray = pCamera.ScreenPointToRay(pScreenPos);

            // Intersects the ray with the plane z = pZ: for an origin at z -10, a direction with z
            // 0.5 and pZ 0, the factor is (0 - -10) / 0.5 = 20, and 20 units along the ray lands
            // at z 0. A direction with z 0 makes the divisor zero.
            float _Multi = (pZ - _Ray.origin.z) / _Ray.direction.z;

            Vector3 _Vec = _Ray.GetPoint(_Multi);
            return _Vec;
        }
    }
}
