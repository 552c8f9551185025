using System.Collections;
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.context.impl;
using strange.extensions.signal.impl;
using strange.extensions.command.api;
using strange.extensions.context.api;
using TabTale.Zenmenia;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;

namespace TabTale.Zenmenia
{

    /// <summary>
    /// Registers itself with the back button service for its registered lifetime, so
    /// HandleBackButtonPress is called on back presses.
    /// </summary>
    public class GameCoverPageManager : GameView, IBackButtonListener
    {
        [Inject]
        public ShowOrHideMoreAppsSignal moreAppsSignal { get; set; }

        [Inject]
        public SoundManager soundManager { get; set; }

        [Inject]
        public GamePluginManager pluginManager { get; set; }

        [Inject]
        public GameMainController gameMainController { get; set; }

        [Inject]
        public BackButtonService backButtonService { get; set; }

        [Inject]
        public GamePlayerDressController dressController { get; set; }

        public RuntimeAnimatorController targetAnimatorController;

        private Transform mSceneRootTrans;
        private Animator charaterAnimator;
        private Transform mCharacterTrans;
        private GameCharacterController characterController;
        /// <summary>
        /// Whether the main character was active when this view registered; written only when that
        /// character exists, and restored on unregister.
        /// </summary>
        private bool characterActiveStatus;
        /// <summary>
        /// Fixed to the cover page; every lock check and analytics call in this class uses it.
        /// </summary>
        private GameSceneId mCurSceneId = GameSceneId.CoverPage;

        protected override void OnRegister()
        {
            base.OnRegister();

            soundManager.StopSoundLayer(SoundLayer.Music);
            soundManager.PlaySound(CustomSoundMapping.Map.CoverBgMusic, SoundLayer.Music, true);
            SubscribeToBackButtonEvent();

            if (dressController.mCharacterTrans != null)
            {
                TallenorAssetData _TallenorAssetData = dressController.mCharacterController
                    .GetDressupStatusRef(AssetCategoryType.HairSalon_Hair);
                characterActiveStatus = dressController.mCharacterTrans.gameObject.activeSelf;
                dressController.mCharacterTrans.gameObject.SetActive(false);
            }
        }

        protected override void Start()
        {
            base.Start();

            StartCoroutine(InitCharacter());
            StartCoroutine(StartFlurryEvent());
        }

        private void OnApplicationFocus(bool focus)
        {
            if (!focus)
            {
                // Losing focus is reported as an app close, the same report OnApplicationQuit
                // makes.
                pluginManager.StartAppCloseFlurry(gameMainController.GetSceneIsLocked(mCurSceneId), mCurSceneId);
            }
        }

        private void OnApplicationQuit()
        {
            pluginManager.StartAppCloseFlurry(gameMainController.GetSceneIsLocked(mCurSceneId), mCurSceneId);
        }

        IEnumerator StartFlurryEvent()
        {
            // Polled once per frame so the entry event is logged only after the scene transition
            // completes.
            while (!gameMainController.SceneTranstionFinished)
            {
                yield return new WaitForEndOfFrame();
            }

            pluginManager.StartSceneEntryFlurry(gameMainController.GetSceneIsLocked(mCurSceneId), mCurSceneId);
            if (gameMainController.GetSceneIsLocked(mCurSceneId))
            {
                pluginManager.RecordSceneEnteredFlurry(mCurSceneId, true);
                pluginManager.StartCurSceneDurationFlurry(mCurSceneId, true);

                // Started by name so OnUnRegister can stop it with
                // StopCoroutine("waitSceneUnlock") if the scene is still locked when the view goes
                // away.
                StartCoroutine("waitSceneUnlock");
            }
            else
            {
                pluginManager.RecordSceneEnteredFlurry(mCurSceneId, false);
                pluginManager.StartCurSceneDurationFlurry(mCurSceneId, false);
            }
        }

        IEnumerator InitCharacter()
        {
            // Builds a separate character, not the main one, and makes it the dress controller's
            // current controller until OnUnRegister hands control back.
            characterController = dressController.CreateNewCharaterTrans("Stooge_0", DressPersonType.tallenor, 0);
            dressController.mCurCharacterController = characterController;

            mCharacterTrans = characterController.transform;
            characterController.RequestNewClothByDesign("model_basic_001_body_001");
            characterController.RequestNewClothByDesign("model_basic_001_head_001");
            characterController.RequestNewClothByDesign("model_makeup_001_eyecolor_001");
            characterController.RequestNewClothByDesign("model_makeup_001_eyebrow_001");
            characterController.RequestNewClothByDesign("model_makeup_001_eyelash_001");
            characterController.RequestNewClothByDesign("model_basic_001_eyeshadow_001");
            characterController.RequestNewClothByDesign("dressup_tutus_item_001_1");
            characterController.RequestNewClothByDesign("dressup_shoes_item_001_1");
            characterController.RequestNewClothByDesign("hairsalon_hair_item_002_1");

            mCharacterTrans.localPosition = Vector3.one;
            charaterAnimator = mCharacterTrans.GetComponent<Animator>();
            charaterAnimator.runtimeAnimatorController = targetAnimatorController;

            mCharacterTrans.transform.localPosition = new Vector3(0, -1.04f, -5.36f);
            mCharacterTrans.transform.localEulerAngles = new Vector3(0, 180f, 0);
            // The parent is moved far below the view so the character stays out of sight while its
            // clothes load; it returns to the origin only once IsAllClothReady is true.
            mCharacterTrans.parent.localPosition = new Vector3(0, -1000.0f, 0);

            while (characterController.IsAllClothReady != true)
            {
                yield return new WaitForEndOfFrame();
            }
            mCharacterTrans.parent.localPosition = new Vector3(0, 0, 0);

            // Started by name so the string-based StopCoroutine in OnUnRegister can end the loop.
            StartCoroutine("PlayAnimation");
        }

        IEnumerator waitSceneUnlock()
        {
            while (gameMainController.GetSceneIsLocked(mCurSceneId) == true)
            {
                yield return new WaitForEndOfFrame();
            }

            pluginManager.ChangeCurSceneDurationFlurry();
        }

        protected override void OnUnRegister()
        {
            StopCoroutine("PlayAnimation");
            UnSubscribeFromBackButtonEvent();
            moreAppsSignal.Dispatch(false);

            // A locked scene still has the unlock watcher running, so it is stopped and the
            // duration is closed with the locked flag; otherwise it closes as unlocked.
            if (gameMainController.GetSceneIsLocked(mCurSceneId) == true)
            {
                StopCoroutine("waitSceneUnlock");
                pluginManager.EndCurSceneDurationFlurry(mCurSceneId, true);
            }
            else
            {
                pluginManager.EndCurSceneDurationFlurry(mCurSceneId, false);
            }

            dressController.mCurCharacterController = dressController.mCharacterController;
            dressController.RemoveCharacterController(characterController.selfCharacterName);
            targetAnimatorController = null;
            mCharacterTrans = null;

            // Restores the active state saved in OnRegister; if the main character did not exist
            // then, characterActiveStatus is still false.
            if (dressController.mCharacterTrans != null)
            {
                dressController.mCharacterTrans.gameObject.SetActive(characterActiveStatus);
            }
            base.OnUnRegister();
        }

        public void SubscribeToBackButtonEvent()
        {
            backButtonService.AddListener(this);
        }

        public void UnSubscribeFromBackButtonEvent()
        {
            backButtonService.RemoveListener(this);
        }

        public bool HandleBackButtonPress()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                pluginManager.LogEvent("CoverPage",
                    "Clicks",
                    "Andriod_BackButton");

                Application.Quit();
            }

            // Returns true on every platform, so the press is reported as handled even where
            // nothing else happens.
            return true;
        }

        IEnumerator PlayAnimation()
        {
            AnimatorStateInfo animatorInfo = charaterAnimator.GetCurrentAnimatorStateInfo(0);
            
            while (!animatorInfo.IsName("Base Layer.Idle"))
            {
                animatorInfo = charaterAnimator.GetCurrentAnimatorStateInfo(0);
                yield return new WaitForEndOfFrame();
            }

            // Integer Range excludes the upper bound, so the blend value is 1, 2 or 3.
            int random = UnityEngine.Random.Range(1, 4);
            charaterAnimator.SetFloat("Blend", random);
            yield return new WaitForEndOfFrame();

            // Each pass waits for the Idle state again, then restarts itself by name instead of
            // looping, which keeps the string-based StopCoroutine in OnUnRegister effective.
            StartCoroutine("PlayAnimation");
        }
    }

    public class ShowOrHideMoreAppsSignal : Signal<bool>
    {
    }
}
