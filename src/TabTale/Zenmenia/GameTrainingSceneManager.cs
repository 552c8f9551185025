/*
 * Runs the training room scene as a view. Registering sets up the camera, the music and the signal
 * listeners, then starts two coroutines: one builds the dressed character and one sends scene
 * analytics once the scene transition has finished. When the clothing is ready and the transition
 * is done, the training selection panel opens. A time-out signal shows a time-up effect and, two
 * seconds later, the finished panel, passing on the training type kept from SetTrainingTypeSignal.
 * Unregistering removes the listeners, closes that panel, ends duration tracking and frees the UI.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using strange.extensions.context.api;
using pumpkin.modality.impl;

namespace TabTale.Zenmenia
{
    public class GameTrainingSceneManager : GameView
    {
        public RuntimeAnimatorController targetAnimController;
        public Transform scoreParentTrans;
        public GameObject TimeOutGameObject;

        [Inject] public GamePlayerDressController dressController{ get; set; }

        [Inject] public GameMainController mainController { get; set; }

        [Inject] public GameData gameData { get; set; }

        [Inject] public RequestPlayAnimSignal requestAnimSignal { get; set; }

        [Inject] public GameDelayLoadLevelSignal delayLoadLevelSignal { get; set; }

        [Inject] public SoundManager soundManager { get; set; }

        [Inject] public GamePluginManager pluginManager { get; set; }

        [Inject] public IModalityManager modalityManager { get; set; }

        private Animator characterAnimator;
        private GameCharacterController characterController;
        private Camera mMainCamera;
        private Transform mCharacterTrans;
        private int recordAnimIndex;

        private bool animChanged = false;

        private float animDuration = 0;

        [Inject] public TimeOutSignal mTimeOutSignal { get; set; }

        [Inject] public SetTrainingTypeSignal mSetTrainingTypeSignal { get; set; }

		[Inject] public ScoreAddAnimationSignal mScoreAddAnimationSignal{ get; set; } 

        //モード選択画面はTrainingのCanvasからの物だからプロパティで持たせる。
        private TrainingGameType mTrainingGameType;

        [Inject] public GameRequestGiftSignal gameRequestGiftSignal { get; set; }

		[Inject] public TrainingOpenGiftPanel mTrainingOpenGiftPanel{ get; set; } 

        [Inject] public PauseTimeSignal mPauseTimeSignal { get; set; }

        /// <summary>
        /// Used in every lock query and analytics call in this view, so the entry, duration and
        /// close events are all reported for the training room.
        /// </summary>
        private GameSceneId mCurSceneId = GameSceneId.TrainingRoom;

        public GameObject uiParent;

        /// <summary>
        /// Set only when the finished panel opens; OnUnRegister closes it if it is still set.
        /// </summary>
        private IModalHandle AgainPanelModalHandle = null;

        protected override void OnRegister()
        {
            base.OnRegister();

            gameData.SetSceneValue(GameSceneId.TrainingRoom, 0f);

            soundManager.StopSoundLayer(SoundLayer.Music);
            soundManager.PlaySound(CustomSoundMapping.Map.RoomBgMusic, SoundLayer.Music, true);

            // Dispatched with true here and with false in InitCharacter once the character's
            // clothing is ready, so the two calls enclose the character load.
            delayLoadLevelSignal.Dispatch(true);

            mSetTrainingTypeSignal.AddListener(SetTrainingType);
            mTimeOutSignal.AddListener(StopGame);
			mScoreAddAnimationSignal.AddListener (GenerateScoreImage);

            // The camera must be placed before InitCharacter starts, because that coroutine runs
            // synchronously up to its first yield and turns the character toward this camera's
            // transform. The 180-degree Y rotation points the camera back toward the origin, where
            // the character is placed.
            mMainCamera = Camera.main;
            mMainCamera.transform.localPosition = new Vector3(0, 0.9f, 2.8f);
            mMainCamera.transform.localEulerAngles = new Vector3(5f, 180f, 0f);
            mMainCamera.transform.localScale = Vector3.one;

			gameRequestGiftSignal.AddListener (OpenGiftPanel);

            StartCoroutine(InitCharacter());

            StartCoroutine(StartFlurryEvent());
        }

        void OnApplicationFocus(bool focus)
        {
            if (!focus)
            {
                // The app-close event is sent only when focus is lost, not when it is gained, and
                // it carries the scene's current lock state.
                pluginManager.StartAppCloseFlurry(mainController.GetSceneIsLocked(mCurSceneId), mCurSceneId);
            }
        }

        void OnApplicationQuit()
        {
            pluginManager.StartAppCloseFlurry(mainController.GetSceneIsLocked(mCurSceneId), mCurSceneId);
        }

        private IEnumerator StartFlurryEvent()
        {
            while (!mainController.SceneTranstionFinished)
            {
                yield return new WaitForEndOfFrame();
            }

            pluginManager.StartSceneEntryFlurry(mainController.GetSceneIsLocked(mCurSceneId), mCurSceneId);

            // A locked scene also starts waitSceneUnlock by name, so that OnUnRegister can stop it
            // with StopCoroutine(string) if the scene is still locked then.
            if (mainController.GetSceneIsLocked(mCurSceneId))
            {
                pluginManager.RecordSceneEnteredFlurry(mCurSceneId, true);
                pluginManager.StartCurSceneDurationFlurry(mCurSceneId, true);
                StartCoroutine("waitSceneUnlock");
            }
            else
            {
                pluginManager.RecordSceneEnteredFlurry(mCurSceneId, false);
                pluginManager.StartCurSceneDurationFlurry(mCurSceneId, false);
            }
        }

        private IEnumerator waitSceneUnlock()
        {
            // Polls once per frame, then calls ChangeCurSceneDurationFlurry once for a duration
            // that was started in the locked state.
            while (mainController.GetSceneIsLocked(mCurSceneId))
            {
                yield return new WaitForEndOfFrame();
            }

            pluginManager.ChangeCurSceneDurationFlurry();
        }

        protected override void OnUnRegister()
        {
            // Stopping by name works because StopGame started this coroutine by name; it keeps the
            // finished panel from opening after the view is gone.
            StopCoroutine("DelayOpenFinishPanel");

            if(AgainPanelModalHandle != null)
            {
                AgainPanelModalHandle.Close();
            }

            mMainCamera = null;
            mCharacterTrans = null;

            characterAnimator.runtimeAnimatorController = null;
            targetAnimController = null;

            mSetTrainingTypeSignal.RemoveListener(SetTrainingType);
            mTimeOutSignal.RemoveListener(StopGame);
			mScoreAddAnimationSignal.RemoveListener (GenerateScoreImage);
			gameRequestGiftSignal.RemoveListener (OpenGiftPanel);

            // The lock state is read again here, so duration tracking ends with the state at
            // leaving rather than at entry. If the scene is still locked, waitSceneUnlock is still
            // polling and is stopped first.
            if (mainController.GetSceneIsLocked(mCurSceneId))
            {
                StopCoroutine("waitSceneUnlock");
                pluginManager.EndCurSceneDurationFlurry(mCurSceneId, true);
            }
            else
            {
                pluginManager.EndCurSceneDurationFlurry(mCurSceneId, false);
            }

            TimeOutGameObject = null;
            scoreParentTrans = null;

            if (uiParent != null)
            {
                Destroy(uiParent);
            }

            Resources.UnloadUnusedAssets();

            GC.Collect();

            base.OnUnRegister();
        }

        private void Update()
        {
            if (characterAnimator == null)
            {
                return;
            }

            if (gameData.isTipShow)
            {
                return;
            }

        }

        private IEnumerator InitCharacter()
        {
            // The character and its root are both reset to zero position, so the character stands
            // at the origin the camera faces.
            characterController = dressController.CreateMainCharacter(true);
            mCharacterTrans = characterController.mCharacterTrans;
            dressController.mCharacterRootTrans.localPosition = Vector3.zero;

            dressController.mCharacterRootTrans.localEulerAngles = Vector3.zero;
            mCharacterTrans.localPosition = Vector3.zero;
            characterController.MakeCharacterFaceToCamera(mMainCamera.transform, null);

            characterAnimator = mCharacterTrans.GetComponent<Animator>();

            characterAnimator.runtimeAnimatorController = targetAnimController;

            // Clothing finishes over several frames; the state hash, the load signal and the morph
            // signal below all wait for it.
            while (!characterController.IsAllClothReady)
            {
                yield return new WaitForEndOfFrame();
            }

            // Stores the full-path hash of layer 0's current state once the dressed character is
            // ready.
            recordAnimIndex = characterAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash;

            delayLoadLevelSignal.Dispatch(false);

            gameData.setTargetMorphValueSignal.Dispatch(mCharacterTrans);

            // The selection panel opens only after both the clothing and the scene transition are
            // done.
            while (!mainController.SceneTranstionFinished)
            {
                yield return new WaitForEndOfFrame();
            }

            modalityManager.Add(new AppModalHandle("UIPrefabs/TrainingSelectPrefab"), true, false);
        }

        //非常に気分悪いので
        //GameCanvasからビューをくっつけて、Viewのクラス変数にスコープをわける
        private void SetTrainingType(TrainingGameType mType)
        {
            mTrainingGameType = mType;
        }


        //トレーニングのルーティーンが終わったら呼び出す。
        private void StopGame()
        {
            //TimeUpなことを明示的にするエフェクトとして。
            TimeOutGameObject.SetActive(true);
            // The time-up animation plays while DelayOpenFinishPanel waits two seconds before
            // hiding it.
            TimeOutGameObject.GetComponent<Animation>().Play();

            StartCoroutine("DelayOpenFinishPanel");
        }

        private IEnumerator DelayOpenFinishPanel()
        {
            yield return new WaitForSeconds(2.0f);
            TimeOutGameObject.SetActive(false);

            AgainPanelModalHandle = modalityManager.Add(new AppModalHandle("UIPrefabs/TrainingFinishedPrefab"), true, false);
            // Re-dispatching the stored type reaches every listener of the signal, including
            // SetTrainingType here, which only stores the same value again.
            mSetTrainingTypeSignal.Dispatch(mTrainingGameType);
        }

        private void GenerateScoreImage()
        {
			GameObject mGameObject = Instantiate (Resources.Load ("UIPrefabs/ScoreParent", typeof(GameObject))) as GameObject;
            // SetParent keeps the world position by default, so local position and scale are set
            // afterward: each score image appears 200 units below the parent's origin at unit
            // scale.
            mGameObject.transform.SetParent(scoreParentTrans);

            mGameObject.transform.localPosition = new Vector3(0, -200f, 0);
            mGameObject.transform.localScale = Vector3.one;
        }

		private void OpenGiftPanel(GameSceneId gameSceneID)
		{
			//↓プレゼント開放済み。
			gameData.sceneIdList.Add(gameSceneID);
			// The id is added to sceneIdList before this dispatch, so the list already holds it
			// when the panel signal's listeners run.
			mTrainingOpenGiftPanel.Dispatch ();

			//特定の演出中に現れるので、時間停止させる
			mPauseTimeSignal.Dispatch(true);
		}

    }

    /// <summary>
    /// Carries the chosen training type; this view both listens to it and dispatches it again when
    /// the finished panel opens.
    /// </summary>
    public class SetTrainingTypeSignal : strange.extensions.signal.impl.Signal<TrainingGameType>{}
	public class ScoreAddAnimationSignal : strange.extensions.signal.impl.Signal{}
	public class TrainingOpenGiftPanel : strange.extensions.signal.impl.Signal{}
}
