/*
 * Runs the photo studio scene. On register it switches the music, places the main camera,
 * subscribes to button and gesture signals, and starts coroutines that build the dressed character
 * and report scene entry and duration through pluginManager. Character setup waits until the
 * clothes are ready and ResultDownloadImage has counted three icon results, then lifts the
 * level-load delay. One-finger drags move either the character root or the background, two-finger
 * drags turn the character, pinches move the camera along z, and swipes fling the background; each
 * gesture hides its matching tip once. OnUnRegister removes the subscriptions, restores the
 * character's transform and drops references.
 */
namespace TabTale.Zenmenia
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;

    /// <summary>
    /// The public fields are dereferenced without null checks, so the tip objects,
    /// targetAnimController and photoParticleEffects must be assigned before this view registers.
    /// </summary>
    public class GamePhotoSceneManager : GameView
	{
		[Inject]
		public GamePlayerDressController dressController { get; set; }
		[Inject]
		public GameMainController gameMainController { get; set; }
		[Inject]
		public ItemConfigModel itemConfigModel { get; set; }
		[Inject]
		public GameData gameData { get; set; }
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
		public PhotoStudioBgImageMoveSignal photoBgImageMoveSignal { get; set; }
		[Inject]
		public PhotoInitBgImageByTypeSignal initBgImageSignal { get; set; }
		[Inject]
		public RequestPickImageByAlbumSignal requestPickImageSignal { get; set; }
		[Inject]
		public ResultPickImageByAlbumSignal resultPickImageSignal { get; set; }
		[Inject]
		public TallenorAssetData tallenorAssetData { get; set; }
        [Inject]
		public RequestPlayAnimSignal requestAnimSignal { get; set; }
		[Inject]
		public GameDelayLoadLevelSignal delayLoadLevelSignal { get; set; }
		[Inject]
		public IModalityManager modalityManager { get; set; }
		[Inject]
		public GameRecordStateModel recordStateModel { get; set; }
		[Inject]
		public ResultAssetIconSignal resultIAssetIconSignal { get; set; }
		[Inject]
		public SoundManager soundManager { get; set; }
        [Inject]
        public GamePluginManager pluginManager { get; set; }
        
		private Camera mMainCamera;
		private Transform mCharacterTrans;
		private Transform mSceneRootTrans;
		private GameCharacterController characterController;
		private GameObject mSwitchCameraModeObj;
		private GameObject mChangeCameraObj;
		/// <summary>
		/// Starts true, so the first Photo_ChangeCamera press switches to the front camera.
		/// </summary>
		private bool mIsBackCamera = true;
		private PhotoBgType mCurPhotoType;
		private GameObject mSwitchImageModeObj;
		private GameObject mPickImageObj;
		/// <summary>
		/// Saved in InitCharacter before the character is scaled by 10. OnUnRegister restores it so
		/// the shared character leaves this scene at its original scale.
		/// </summary>
		private Vector3 mOrignCharacteLocalScale;
        public RuntimeAnimatorController targetAnimController;
        private Animator characterAnimator;
        private float animDuration;
        private int recordAnimIndex;
        private bool starPlayPose;
        private bool animChanged;

        /// <summary>
        /// currentTime counts idle seconds up to randomTime, a 3–5 s threshold. pValue is the Blend
        /// value chosen for the next pose.
        /// </summary>
        private float currentTime;
        private float randomTime;
        private float pValue;

        public ParticleSystem[] photoParticleEffects;
        public GameObject oneFingerDragTip;
        public GameObject TwoFingerDragTip;
        public GameObject pinchTip;
        public GameObject bgTip;
        public GameLoadLevelButtonView gameLoadButton;
        private GameSceneId mCurSceneId = GameSceneId.PhotoStudio;
        
        /// <summary>
        /// Index of the last particle effect played, so the next press picks a different one. It
        /// starts at 0, so the first press never picks effect 0.
        /// </summary>
        private int mLastRandom;
        /// <summary>
        /// Set when a drag starts. It decides whether Updated and Ended move the character root or
        /// the background.
        /// </summary>
        private bool isOperateCharacter;
        /// <summary>
        /// Captured at the start of a drag or pinch, so the whole gesture is ignored if it began on
        /// UI. The drag and pinch handlers share this field.
        /// </summary>
        private bool isUGUITouched;
        /// <summary>
        /// mHitPointPos is the grab point on the character's z plane. mHitPointOffset is its offset
        /// from the character, kept while dragging.
        /// </summary>
        private Vector3 mHitPointPos;
        private Vector3 mHitPointOffset;
        /// <summary>
        /// Counts resultIAssetIconSignal results, clamped to 3. InitCharacter waits until it
        /// reaches 3.
        /// </summary>
        private int initImageBgNum;
        private List<GameObject> listGestureTips;
        private List<GameObject> listActiveGestureTips;
        /// <summary>
        /// These defaults are replaced in OnRegister by the screen size divided by 1024 and 768.
        /// </summary>
        private float pRatioX = 100f;
        private float pRatioY = 40f;
        
		protected override void Start()
		{
			base.Start();
            // First idle delay before a random pose. Update draws a new one after each pose.
            randomTime = UnityEngine.Random.Range(3f, 5f);
            resultIAssetIconSignal.AddListener(ResultDownloadImage);
            InitBgTexturePath();
            // While FirstPhotoNextButton is set, the next button leads to the TrainingRoom. After
            // ChangeNextSceneId clears it, later visits lead to the Restaurant.
            if(recordStateModel.FirstPhotoNextButton){
                gameLoadButton.targetSceneId = GameSceneId.TrainingRoom;
            } else {
                gameLoadButton.targetSceneId = GameSceneId.Restaurant;
            }
		}

        void Update()
        {
            // The timer only advances while the base layer is in the Idle state, so a pose that is
            // playing delays the next one.
            if (characterAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
            {
                if (currentTime < randomTime)
                {
                    currentTime += Time.deltaTime;
                }
                else
                {
                    // There is a 60% chance of a pose from the lower Blend group (Floor of 0–4)
                    // and 40% of one from the upper group (Floor of 4–7). For example, value 0.3
                    // with a range result of 2.7 gives Blend 2.
                    if (UnityEngine.Random.value < 0.6f)
                    {
                        pValue = Mathf.Floor(UnityEngine.Random.Range(0f, 4f));
                    }
                    else
                    {
                        pValue = Mathf.Floor(UnityEngine.Random.Range(4f, 7f));
                    }

                    characterAnimator.SetFloat("Blend", pValue);
                    characterAnimator.SetTrigger("StartPose");
                    // The timer is reset and a new 3–5 s threshold drawn, so poses are spaced
                    // randomly.
                    currentTime = 0;
                    randomTime = UnityEngine.Random.Range(3f, 5.0f);
                }
            }
        }

		protected override void OnRegister()
		{
			base.OnRegister ();
            // Change background music

            soundManager.StopSoundLayer(SoundLayer.Music);
            soundManager.PlaySound(CustomSoundMapping.Map.RoomBgMusic, SoundLayer.Music, true);

            // For example, a 2048×1536 screen gives pRatioX 2 and pRatioY 2. The drag clamps then
            // become 80 to width−200 horizontally and 80 to height−80 vertically.
            pRatioX = Screen.width / 1024f;
            pRatioY = Screen.height / 768f;

            // Holds level loading until InitCharacter dispatches false after the character and
            // backgrounds are ready.
            delayLoadLevelSignal.Dispatch(true);
            commonIdButtonSignal.AddListener (ProcessButtonClicks);
            dragGestureSignal.AddListener(ProcessDragGesture);
            swipeGestureSignal.AddListener(ProcessSwipeGesture);
            twoFingerDragGestureSignal.AddListener(ProcessTwoFingerDragGesture);
            pinchGestureSignal.AddListener(ProcessPinchGesture);
            resultPickImageSignal.AddListener(ResultPickImageFromAlbum);
			mMainCamera = Camera.main;
            // Puts the camera at z 25, yawed −180 to face back toward the origin. Pinch later
            // keeps z between 9 and 75.
            mMainCamera.transform.localPosition = new Vector3(0, 10, 25);
            mMainCamera.transform.localEulerAngles = new Vector3(10, -180, 0);
			// GameObject.Find only returns active objects, so these buttons must be active now.
			// ProcessBgStatus toggles them afterwards.
			mSwitchCameraModeObj = GameObject.Find ("Button_SwitchToCameraImageBg");
			mChangeCameraObj = GameObject.Find ("Button_ChangeFrontOrBackCamera");
			mSwitchImageModeObj = GameObject.Find ("Button_SwitchToImageBg");
			mPickImageObj = GameObject.Find ("Button_PickImageFromAlbum");
            InitGestureTips();
			// InitCharacter runs up to its first yield right away, so characterAnimator and the
			// character transforms are set before OnRegister returns.
			StartCoroutine(InitCharacter ());

            StartCoroutine(StartFlurryEvent());
		}

        void OnApplicationFocus(bool focus)
        {
            // Losing focus reports an app-close event with the scene's current lock state, the
            // same as quitting.
            if (!focus)
                pluginManager.StartAppCloseFlurry(gameMainController.GetSceneIsLocked(mCurSceneId), mCurSceneId);
        }

        void OnApplicationQuit()
        {
            pluginManager.StartAppCloseFlurry(gameMainController.GetSceneIsLocked(mCurSceneId), mCurSceneId);
        }

        IEnumerator StartFlurryEvent()
        {
            // Waits until the scene transition finishes before reporting entry, checking once per
            // frame.
            while (!gameMainController.SceneTranstionFinished)
            {
                yield return new WaitForEndOfFrame();
            }
            
            pluginManager.StartSceneEntryFlurry(gameMainController.GetSceneIsLocked(mCurSceneId), mCurSceneId);
            
            if (gameMainController.GetSceneIsLocked(mCurSceneId))
            {
                pluginManager.RecordSceneEnteredFlurry(mCurSceneId, true);
                pluginManager.StartCurSceneDurationFlurry(mCurSceneId, true);
                // Started by name so OnUnRegister can stop it by name if the scene is still locked
                // on exit.
                StartCoroutine("waitSceneUnlock");
            }
            else
            {
                pluginManager.RecordSceneEnteredFlurry(mCurSceneId, false);
                pluginManager.StartCurSceneDurationFlurry(mCurSceneId, false);
            }
        }
        
        IEnumerator waitSceneUnlock()
        {
            // Polls each frame until the scene unlocks, then switches the duration tracking once.
            while (gameMainController.GetSceneIsLocked(mCurSceneId))
            {
             yield return new WaitForEndOfFrame();   
            }
            
            pluginManager.ChangeCurSceneDurationFlurry();
        }
        
		protected override void OnUnRegister ()
		{
			// Foce recycle all particles
			if(photoParticleEffects != null) {
				// Effects were parented to the character root in InitCharacter. Each is stopped,
				// detached, destroyed and its slot nulled, so the later loop finds nothing left to
				// clear.
				for(int i = 0; i < photoParticleEffects.Length; i++){
					if(photoParticleEffects[i] != null){
						photoParticleEffects[i].Stop();
						photoParticleEffects[i].transform.SetParent(null);
						GameObject.Destroy(photoParticleEffects[i].gameObject);
                        photoParticleEffects[i] = null;
					}
				}
			}

            //Forcee release list
            gameData.listPhotoImageData.Clear();

            //Foce recycle the target animator
            characterAnimator.runtimeAnimatorController = null;
            targetAnimController = null;

            resultIAssetIconSignal.RemoveListener(ResultDownloadImage);
            pinchGestureSignal.RemoveListener(ProcessPinchGesture);
            twoFingerDragGestureSignal.RemoveListener(ProcessTwoFingerDragGesture);
            swipeGestureSignal.RemoveListener(ProcessSwipeGesture);
            dragGestureSignal.RemoveListener (ProcessDragGesture);
            resultPickImageSignal.RemoveListener(ResultPickImageFromAlbum);
            // Restores the scale that InitCharacter changed to 10.
            mCharacterTrans.localScale = mOrignCharacteLocalScale;
            commonIdButtonSignal.RemoveListener (ProcessButtonClicks);
            
            // Stop flurry event
            if (gameMainController.GetSceneIsLocked(mCurSceneId))
            {
                StopCoroutine("waitSceneUnlock");
                pluginManager.EndCurSceneDurationFlurry(mCurSceneId, true);
            }
            else
            {
                pluginManager.EndCurSceneDurationFlurry(mCurSceneId, false);
            }
      
            // Clears the rotation from two-finger drags and any root rotation before the
            // references are dropped.
            mCharacterTrans.localEulerAngles = Vector3.zero;
            mSceneRootTrans.localEulerAngles = Vector3.zero;
            mMainCamera = null;
            mCharacterTrans = null;
            mSceneRootTrans = null;
            characterController = null;
            mSwitchCameraModeObj = null;
            mChangeCameraObj = null;
            mSwitchImageModeObj = null;
            mPickImageObj = null;


            for (int i = 0; i < photoParticleEffects.Length; i++)
            {
                photoParticleEffects[i] = null;
            }
            
            oneFingerDragTip = null;
            TwoFingerDragTip = null;
            pinchTip = null;
            bgTip = null;
            gameLoadButton = null;

			base.OnUnRegister ();
		}

        private IEnumerator InitCharacter()
		{
			// The character's transforms come from dressController, which the character creation
			// fills in.
			characterController = dressController.CreateMainCharacter(true);
			mCharacterTrans = dressController.mCharacterTrans;
			mOrignCharacteLocalScale = mCharacterTrans.localScale;
			// The character is scaled by 10 for this scene, and its root is reset to the origin
			// the camera faces.
			mCharacterTrans.localScale = Vector3.one * 10;
			mSceneRootTrans = dressController.mCharacterRootTrans;
            dressController.mCharacterRootTrans.localPosition = Vector3.zero;
            dressController.mCharacterRootTrans.localEulerAngles = Vector3.zero;
            mCharacterTrans.localPosition = new Vector3(0.05f, 0.05f, 0);
			mCharacterTrans.localEulerAngles = Vector3.zero;
            dressController.mCurCharacterController.MakeCharacterFaceToCamera(mMainCamera.transform);

            characterAnimator = mCharacterTrans.GetComponent<Animator>();
            // Update reads the Idle state and sets Blend and StartPose on this controller, so
            // targetAnimController must hold those.
            characterAnimator.runtimeAnimatorController = targetAnimController;

            if(photoParticleEffects != null){
                for(int i = 0; i < photoParticleEffects.Length; i++){
                    // Parenting the effects to the scene root makes them follow the character when
                    // a drag moves the root.
                    photoParticleEffects[i].transform.SetParent(mSceneRootTrans);
                }
            }

            // Waits for the clothes, then for three icon results, then one more frame before the
            // morph signal is sent.
            while(!characterController.IsAllClothReady){
                yield return new WaitForEndOfFrame();
            }
            while(initImageBgNum < 3){
                yield return new WaitForEndOfFrame();
            }
            yield return new WaitForEndOfFrame();


            gameData.setTargetMorphValueSignal.Dispatch(mCharacterTrans);

            // Init Setup
            recordAnimIndex = characterAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash;
            starPlayPose = true;

            // Ends the hold set in OnRegister.
            delayLoadLevelSignal.Dispatch(false);
		}

		private void ProcessButtonClicks(GameButtonID pTargetId)
		{
			switch (pTargetId)
			{
				case GameButtonID.Photo_SwitchToCamera:
				{
					// The permission request runs as a coroutine. Only a granted result switches
					// to the back camera; a denial leaves the background as it was.
					StartCoroutine(
						pluginManager.RequestPremission("android.permission.CAMERA", 
							GameLocalization.Get("txt_permission_rationale_use_camera"), 
							(bool passed) => {
								if (passed) {
									mIsBackCamera = true;
			            			mCurPhotoType = PhotoBgType.RealBg_BackCamera;
						            ProcessBgStatus(mCurPhotoType);
								}
							}
						)
					);

					break;
				}

				case GameButtonID.Photo_ChangeCamera:
				{
					mIsBackCamera = !mIsBackCamera;
					// Toggles between cameras. For example, back to front on the first press.
					mCurPhotoType = mIsBackCamera ? PhotoBgType.RealBg_BackCamera : PhotoBgType.RealBg_FrontCamera;
		            ProcessBgStatus(mCurPhotoType);
					break;
				}

				case GameButtonID.Photo_SwitchToImageBg:
				{
					ProcessBgStatus(PhotoBgType.ImageBg);
					break;
				}

				case GameButtonID.Photo_PickImageByAlbum:
				{
					// The picked image arrives later through ResultPickImageFromAlbum.
					requestPickImageSignal.Dispatch();
					break;
				}

				case GameButtonID.Photo_ScreenShot:
				{
                    Debug.LogWarning("Photo_ScreenShot_Click " + Time.unscaledTime);
					modalityManager.Add(new AppModalHandle("UIPrefabs/PhotoStudio_Photo_Prefab"), true, false);
					break;
				}

				// temp create particle effect
				case GameButtonID.Photo_ParticleEffect:
				{
                    photoSceneEffectController();
					break;
				}

				default:
					break;
			}
		}

		private void photoSceneEffectController()
		{
		    soundManager.PlaySound(CustomSoundMapping.Map.CoverShootParticle, SoundLayer.Main);
			// Rerolls until the index differs from the last. For example, if the last was 2 with
			// four effects, rolling 2 again forces another roll.
			int temp = UnityEngine.Random.Range(0,photoParticleEffects.Length);
            while(mLastRandom == temp){
                temp = UnityEngine.Random.Range(0, photoParticleEffects.Length);
            }
            mLastRandom = temp;
            Debug.Log(temp);
            photoParticleEffects[temp].Play();
		}

		private void ProcessBgStatus(PhotoBgType pTargetType, bool pForceOrder = false)
		{
			// The background is initialised first with pForceOrder. Then the buttons are swapped:
			// image mode shows switch-to-camera and album pick, and camera mode shows
			// change-camera and switch-to-image.
			initBgImageSignal.Dispatch(pTargetType, pForceOrder);

			if (pTargetType == PhotoBgType.ImageBg) {
				// current: Image Mode
				mSwitchCameraModeObj.SetActive(true);
				mChangeCameraObj.SetActive(false);
				mSwitchImageModeObj.SetActive(false);
				mPickImageObj.SetActive(true);
			} else {
				// current: Camera Mode
				mSwitchCameraModeObj.SetActive(false);
				mChangeCameraObj.SetActive(true);
				mSwitchImageModeObj.SetActive(true);
				mPickImageObj.SetActive(false);
			}
		}

        private void ProcessDragGesture(DragGesture gesture)
		{
			switch(gesture.Phase)
			{
				case ContinuousGesturePhase.Started:
				{
					isOperateCharacter = false;
                    isUGUITouched = gameMainController.IsUGUITouched;

					if (!isUGUITouched) {
						Ray ray = mMainCamera.ScreenPointToRay (gesture.Position);
						RaycastHit hit;
						// Casts up to 300 units on the camera's culling layers. The drag counts as
						// on the character only when the hit transform is the character's own
						// transform.
						if (Physics.Raycast (ray, out hit, 300, mMainCamera.cullingMask)) {
							if (hit.transform == mCharacterTrans) {
								// Dragged on character
								isOperateCharacter = true;
								Debug.Log(hit.collider.transform.name);
								mHitPointPos = GetWorldPos(mMainCamera, gesture.Position, mCharacterTrans.position.z);
                                // Replacing x with the character's x makes the offset's x zero.
                                // The character then centres horizontally under the finger but
                                // keeps the vertical grab offset.
                                mHitPointPos.x = mCharacterTrans.position.x;
								mHitPointOffset = mHitPointPos - mCharacterTrans.position;
							}
						}
					}
                    break;
				}

				case ContinuousGesturePhase.Updated:
				{
					// Dragged on bg

					if (!isUGUITouched) {
						if (isOperateCharacter) {
							// move the character - UI area limitation
                            Vector2 tempPos = gesture.Position;
                            // For example, with pRatioX 1 on a 1024-wide screen, the finger x used
                            // is kept between 40 and 924.
                            tempPos.x = Mathf.Clamp(tempPos.x, 40 * pRatioX, Screen.width - 100 * pRatioX);
                            tempPos.y = Mathf.Clamp(tempPos.y, 40 * pRatioY, Screen.height - 40 * pRatioY);
                            Vector3 tempMoveToAdd = GetWorldPos(mMainCamera, tempPos, mHitPointPos.z) - mHitPointOffset;
                            // The scene root is moved, not the character, so the parented effects
                            // move with it.
                            mSceneRootTrans.position = tempMoveToAdd;
						} else {
							// move the photoBg/imageBg - No UI area limitation
							photoBgImageMoveSignal.Dispatch(gesture.DeltaMove, false);
						}
					}
					break;
				}

				case ContinuousGesturePhase.Ended:
				{	
					// move the photoBg/imageBg inertia - No UI area limitation
					if (!isUGUITouched) {
						// The bg tip is only marked when the background was dragged. The
						// one-finger tip is marked in both cases.
						if (!isOperateCharacter) {
							photoBgImageMoveSignal.Dispatch(gesture.TotalMove, true);
							ProcessGestureTips(bgTip);
						} 
						ProcessGestureTips(oneFingerDragTip);
					}
					
					break;
				}

				default:
					break;
			}
		}

		private void ProcessSwipeGesture(SwipeGesture gesture)
		{	
			if (gameMainController.IsUGUITouched) {
				return;
			}

			// Only left and right swipes fling the background by 1000 with inertia, but any swipe
			// still marks the bg and one-finger tips.
			switch (gesture.Direction) {
				case FingerGestures.SwipeDirection.Left:
				{					
					// inertia
					photoBgImageMoveSignal.Dispatch(Vector3.left * 1000, true);
					break;
				}

				case FingerGestures.SwipeDirection.Right:
				{
					// inertia
					photoBgImageMoveSignal.Dispatch(Vector3.right * 1000, true);
					break;
				}

				default:
					break;
			}
			ProcessGestureTips(bgTip);
			ProcessGestureTips(oneFingerDragTip);
		}


		private void ProcessTwoFingerDragGesture(DragGesture gesture)
		{
			if (gameMainController.IsUGUITouched) {
				return;
			}

			switch (gesture.Phase)
			{
				case ContinuousGesturePhase.Started:
				{
					break;
				}

				case ContinuousGesturePhase.Updated:
				{
					if (mCharacterTrans != null) {
						// Turns by −0.5 degrees per pixel of horizontal movement. For example, 40
						// px to the right turns −20 degrees about the character's y axis.
						mCharacterTrans.Rotate (0, -gesture.DeltaMove.x * 0.5f, 0);
					}
					break;
				}

				case ContinuousGesturePhase.Ended:
				{
					ProcessGestureTips(TwoFingerDragTip);
					break;
				}

				default:
					break;
			}
		}

		private void ProcessPinchGesture(PinchGesture gesture)
		{
			switch (gesture.Phase)
			{
				case ContinuousGesturePhase.Started:
				{
					isUGUITouched = gameMainController.IsUGUITouched;
					break;
				}

				case ContinuousGesturePhase.Updated:
				{
					if (!isUGUITouched) {
						Vector3 curLocalPos = mMainCamera.transform.localPosition;
						// For example, with Delta 50 and a 0.02 s frame, z drops by 0.8, from 25
						// to 24.2. The clamp then keeps z between 9 and 75.
						curLocalPos -= Vector3.forward * (gesture.Delta)*Time.deltaTime * 0.8f;
						curLocalPos.z = Mathf.Clamp(curLocalPos.z, 9, 75);
						mMainCamera.transform.localPosition = curLocalPos;
					}
					break;
				}

				case ContinuousGesturePhase.Ended:
				{
					if (!isUGUITouched) {
						// pinch gesture tip move
						ProcessGestureTips(pinchTip);
					}
					break;
				}

				default:
					break;
			}
		}

		private Vector3 GetScreenToWorldPos(Camera pTargetCamera, Vector3 pScreenPos)
		{
			Vector3 toWorldPos = pTargetCamera.ScreenToWorldPoint (pScreenPos);
			return toWorldPos;
		}

		private Vector3 GetWorldPos(Camera pCamera, Vector2 pScreenPos, float pZ)
		{
			Ray ray2 = pCamera.ScreenPointToRay (pScreenPos);
			// Intersects the screen ray with the plane at z = pZ. For example, a ray from z 25
			// with direction z −1 meets pZ 0 at distance 25.
			float d2 = (pZ - ray2.origin.z) / ray2.direction.z;
			return ray2.GetPoint (d2);
		}

        private void InitBgTexturePath()
		{
			// Replaces the shared image list with the configured photo backgrounds, then shows
			// image mode.
			gameData.listPhotoImageData = itemConfigModel.GetTallenorAssetDatasByCategory(AssetCategoryType.Photo_BgTxture);
			ProcessBgStatus(PhotoBgType.ImageBg);
		}

		private void ResultPickImageFromAlbum(TallenorAssetData pAssetData)
		{
			// A pick whose first icon path is empty is dropped without changing the list.
			if (string.IsNullOrEmpty(pAssetData.targetIconPaths[0])) {
				// picked texture has problems, ignore it
				return;
			}

			// Inserted at the centre index and forced into order so the picked image is the one
			// shown.
			gameData.listPhotoImageData.Insert(gameData.PhotoStudioCenterImageIndex, pAssetData);
			ProcessBgStatus(PhotoBgType.ImageBg, true);
		}

		private void ResultDownloadImage(TallenorAssetData pTargetData)
		{
            // Every icon result counts toward the three InitCharacter waits for, whatever data it
            // carries.
            initImageBgNum++;
            initImageBgNum = Mathf.Clamp(initImageBgNum, 0, 3);
		}

        private void InitGestureTips()
        {
            listGestureTips = new List<GameObject>();
            listGestureTips.Add(oneFingerDragTip);
            listGestureTips.Add(TwoFingerDragTip);
            listGestureTips.Add(pinchTip);
            listGestureTips.Add(bgTip);

            // Finished tips are kept in one string and checked with Contains, so a tip is hidden
            // if its name appears anywhere in it.
            string tempFinishedTips = recordStateModel.GetFinishedPhotoGestureTips();
            foreach (var tempObj in listGestureTips) {
                if (tempFinishedTips.Contains(tempObj.name)) {
                    tempObj.SetActive(false);
                }
            }
            
            MoveGestureTips();
        }

        private void ProcessGestureTips(GameObject pObj)
        {
            // A tip is recorded and hidden only once. Hidden or already recorded tips are skipped.
            if (!pObj.activeSelf) {
                return;
            }

            if (recordStateModel.GetFinishedPhotoGestureTips().Contains(pObj.name)) {
                return;
            }

            recordStateModel.SetFinishedPhotoGestureTips(pObj.name);
            pObj.SetActive(false);
            MoveGestureTips();
        }

        private void MoveGestureTips()
        {
            if (TwoFingerDragTip.activeSelf) {
                // Tips fill slots at x 180, 280 and 380 from the left. For example, with the
                // one-finger tip hidden, the two-finger tip moves to 180 and the pinch tip to 280.
                // The bg tip is never moved.
                float targetX = oneFingerDragTip.activeSelf ? 280f : 180f;
                LeanTween.moveLocalX(TwoFingerDragTip, targetX, 0.2f);
            }

            if (pinchTip.activeSelf) {
                float targetX = (oneFingerDragTip.activeSelf && TwoFingerDragTip.activeSelf) ? 380f : 
                (oneFingerDragTip.activeSelf || TwoFingerDragTip.activeSelf) ? 280f : 180;
                LeanTween.moveLocalX(pinchTip, targetX, 0.2f);
            }
        }

        public void ChangeNextSceneId(){
            // Start reads this flag when the scene begins, so clearing it changes the next
            // button's target on the next visit, not this one.
            if(recordStateModel.FirstPhotoNextButton){
                recordStateModel.FirstPhotoNextButton = false;
            }
        }
	}
}
