/*
 * Runs a 3D dress-up scene. It places the camera and character, waits for the clothes to load,
 * turns tap, drag and pinch gestures into category changes, character rotation, vertical moves and
 * zoom, and plays a dress animation whenever a garment category is applied. Start fixes the camera
 * and launches InitCharacter, which fills characterController, mCharacterTrans, mSceneRootTrans
 * and characterAni. Those fields are then shared by the gesture handlers, Update and the animation
 * helpers. OnRegister subscribes to the injected signals and OnUnRegister removes them, saves the
 * outfit and score, and restores the transforms it changed. A load-level event captures a masked
 * avatar image of the character once.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace TabTale.Zenmenia {
	public class GameDressupSceneManager : GameView {
		
		private Camera 							mMainCamera;
		private Transform 						mSceneRootTrans;
		private Animator 						characterAni;
		private AnimatorStateInfo				animatorInfo;

		/// <summary>
		/// Chosen at drag start: true when the first horizontal delta exceeds the vertical one, so
		/// the drag spins the character; otherwise the drag moves the scene root up and down.
		/// </summary>
		private bool 							mIsDragRotating;
		/// <summary>
		/// World point under the finger on the plane at the character's depth, with x snapped to
		/// the character; the offset to the character keeps that grabbed point under the finger
		/// while dragging.
		/// </summary>
		private Vector3 						mHitPointPos;
		private Vector3 						mHitPointOffset;
		private Transform						mCharacterTrans;
		private Transform 						mBgTextureTrans;
		private GameCharacterController			characterController;
		/// <summary>
		/// Far end of the zoom range; the pinch handler clamps the camera between this and the
		/// close position set in Start.
		/// </summary>
		private Vector3							mCameraFarPos;

		/// <summary>
		/// Points from the close position to the far one, (-1.77, 0, 14.36); pinch zoom moves along
		/// its normalized direction, so y never changes.
		/// </summary>
		private Vector3							mCameraMoveDir;
		/// <summary>
		/// Depth span of the zoom range, 28.01 - 13.65 = 14.36, used to scale the vertical drag
		/// limits by the current zoom.
		/// </summary>
		private float 							mCameraPosOffSet;
		private float							mYLimitUp;
		private float							mYLimitDown;

		/// <summary>
		/// Character scale before InitCharacter enlarges it tenfold; OnUnRegister puts it back.
		/// </summary>
		private Vector3 						mRecordScale;
		private bool 							isPlaying = false;
		/// <summary>
		/// Snapshot of whether a drag or pinch began over UI; it blocks that gesture's updates
		/// until its Ended phase clears it.
		/// </summary>
		private bool 							isUGUITouched;
		[Inject] public GamePlayerDressController 		dressController { get; set; }
		[Inject] public ItemConfigModel					itemConfigModel { get; set; }
		[Inject] public GameData 						gameData { get; set; }
		[Inject] public DragGestureSignal 				dragGestureSignal { get; set; }
		[Inject] public PinchGestureSignal 				pinchGestureSignal { get; set; }
		[Inject] public TapGestureSignal 				tapGestureSignal { get; set; }
		[Inject] public GameMainController 				mainController { get; set; }
		[Inject] public CreateUICategorySignal 			createDressupCategorySignal { get; set; }
		[Inject] public CreateUICategoryItemsSignal 	createDressupItemsSignal { get; set; }
		[Inject] public TallenorUICategoryData				dressCategoryData { get; set; }
		[Inject] public GameDelayLoadLevelSignal		delayLoadLevelSignal { get; set; }
		[Inject] public RequestPlayAnimSignal			requestAnimSignal { get; set; }
		[Inject] public DressAniPlaySignal				dressAniPlaySignal { get; set; }
		[Inject] public SoundManager					soundManager { get; set; }
		[Inject] public GameRecordStateModel 			recordStateModel { get; set; }
		[Inject] public GamePluginManager				pluginManager { get; set; }
		[Inject] public GiftGoldMoveFinishSignal		giftGoldMoveFinishSignal { get; set; }
		[Inject] public GameLoadLevelSignal 			loadLevelSignal { get; set; }
		public GameSceneId 						mSceneId = GameSceneId.Dress;
		private GameSceneId						mCurSceneId = GameSceneId.Dress;
		/// <summary>
		/// Assigned to the character's Animator in InitCharacter and cleared again in OnUnRegister.
		/// </summary>
		public RuntimeAnimatorController        targetAnimatorController;
		public GameObject                       nextButton;
		
		protected override void Start () {
			base.Start ();
			// Idle seconds before the wave trigger fires, drawn once between 3 and 5 and kept for
			// the rest of the scene.
			randomTime = UnityEngine.Random.Range(3f,5f);
			mCameraFarPos = new Vector3( -0.81f, 11.65f, 28.01f);
			mMainCamera = Camera.main;
			mMainCamera.transform.localPosition = mCameraFarPos;
			mMainCamera.transform.localEulerAngles = new Vector3( 10f, -176.751f, 0.5638907f);
			mMainCamera.transform.localScale = Vector3.one;

			Vector3 cameraClosePos = new Vector3( 0.96f, 11.65f, 13.65f);

			// Both values feed the pinch zoom and the drag limits; the close position is only
			// needed here.
			mCameraMoveDir = (mCameraFarPos - cameraClosePos);
			mCameraPosOffSet = mCameraFarPos.z - cameraClosePos.z;

			// Kept off until TakeCharacterAvatarImage needs it for a capture.
			avatarCamera.gameObject.SetActive(false);
			// Found by name; InitCharacter parents it under the scene root so it follows vertical
			// drags, and OnUnRegister destroys it.
			mBgTextureTrans = GameObject.Find("Canvas_SceneBg_Texture").transform;
			StartCoroutine( InitCharacter());
		}
		private int              recordAnimIndex;
		private bool             animChanged = false;
		private bool             startPlayPose = false;
		private float			 animDuration;
		private void Update()
		{
			// Time only accumulates while the base layer is in Idle; reaching randomTime fires the
			// wave and restarts the count, and PlayDressAni also zeroes it so a wave never follows
			// a dress animation too soon.
			if (characterAni.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
			{
				if (currentTime < randomTime)
				{
					currentTime += Time.deltaTime;
				}
				else
				{
					characterAni.SetTrigger("IsWave");
					currentTime = 0;
				}
			}
		}

		protected override void OnRegister () {
			base.OnRegister ();
			soundManager.StopSoundLayer(SoundLayer.Music);
			soundManager.PlaySound(CustomSoundMapping.Map.RoomBgMusic, SoundLayer.Music, true);

			// Paired with Dispatch(false) at the end of InitCharacter, once every cloth piece
			// reports ready.
			delayLoadLevelSignal.Dispatch(true);

			InitDressupCategories ();
			adPopupClose.AddListener(adBannerClose);
			loadLevelSignal.AddListener(ProcessLoadLevelEvent);
			tapGestureSignal.AddListener (ProcessTapGesture);
			dragGestureSignal.AddListener (ProcessDragGesture);
			pinchGestureSignal.AddListener (ProcessPinchGesture);
			giftGoldMoveFinishSignal.AddListener(DressupTimeAdd);
			createDressupItemsSignal.AddListener (OnDressupItemsCreateEvent);
			StartCoroutine( StartFlurryEvent());
			// When firstEnterScene returns false for the Show scene the next button leads to
			// MakeUp; otherwise it leads to Map.
			if( !recordStateModel.firstEnterScene( GameSceneId.Show))
				nextButton.GetComponent<GameLoadLevelButtonView>().targetSceneId = GameSceneId.MakeUp;
			else
				nextButton.GetComponent<GameLoadLevelButtonView>().targetSceneId = GameSceneId.Map;

			dressAniPlaySignal.AddListener(PlayAni);
			nextButton.SetActive( false);
			// The dress controller's change tracking and current category are reset each time this
			// view registers.
			dressController.changedCategory = new List<string>();
			dressController.changedDress = new List<string>();
			dressController.currentCategory = "Dressup_Leotards";
		}

		/// <summary>
		/// Losing focus and quitting both report the close with the current lock state of this
		/// scene.
		/// </summary>
		private void OnApplicationFocus( bool focus)
		{
			if( !focus)
				pluginManager.StartAppCloseFlurry( mainController.GetSceneIsLocked(mCurSceneId), mCurSceneId);
		}
		private void OnApplicationQuit()
		{
			pluginManager.StartAppCloseFlurry( mainController.GetSceneIsLocked(mCurSceneId), mCurSceneId);
		}
		private IEnumerator StartFlurryEvent()
		{
			// Polls once per frame until the scene transition finishes, then logs entry and starts
			// the duration timer with the scene's lock flag.
			while( !mainController.SceneTranstionFinished)
				yield return new	WaitForEndOfFrame();
			pluginManager.StartSceneEntryFlurry( mainController.GetSceneIsLocked(mCurSceneId), mCurSceneId);

			if( mainController.GetSceneIsLocked(mCurSceneId))
			{
				pluginManager.RecordSceneEnteredFlurry( mCurSceneId, true);
				pluginManager.StartCurSceneDurationFlurry( mCurSceneId, true);
				// Started by name so OnUnRegister can stop it by the same name if the scene is
				// still locked when leaving.
				StartCoroutine("waitSceneUnlock");
			}
			else
			{
				pluginManager.RecordSceneEnteredFlurry( mCurSceneId, false);
				pluginManager.StartCurSceneDurationFlurry( mCurSceneId, false);
			}
		}
		private IEnumerator		waitSceneUnlock()
		{
			// Once the scene unlocks mid-visit, the duration tracking is switched over.
			while( mainController.GetSceneIsLocked(mCurSceneId))
				yield return new	WaitForEndOfFrame();
			pluginManager.ChangeCurSceneDurationFlurry();
		}
		protected override void OnUnRegister () {
			// Outfit and score are saved first, while characterController still refers to the
			// dressed character.
			characterController.SaveClothRecord();
			gameData.DressUpScore = characterController.GetDressScore();
			Debug.LogWarning( "Dressup score " + gameData.DressUpScore);

			adPopupClose.RemoveListener(adBannerClose);
			loadLevelSignal.RemoveListener(ProcessLoadLevelEvent);
			tapGestureSignal.RemoveListener (ProcessTapGesture);	
			dragGestureSignal.RemoveListener (ProcessDragGesture);
			pinchGestureSignal.RemoveListener (ProcessPinchGesture);
			createDressupItemsSignal.RemoveListener (OnDressupItemsCreateEvent);
			giftGoldMoveFinishSignal.RemoveListener(DressupTimeAdd);
			// These resets undo the position, scale and rotation changes made by InitCharacter and
			// the gesture handlers.
			mSceneRootTrans.localPosition = Vector3.zero;
			mCharacterTrans.localScale = mRecordScale;
			gameData.lastSceneUICategoryData = null;
			// The background was reparented under the scene root in InitCharacter, so it is
			// destroyed here rather than left attached to it.
			Destroy( mBgTextureTrans.gameObject);
			// The end call passes the same lock flag used when the duration timer was started or
			// switched.
			if( mainController.GetSceneIsLocked(mCurSceneId))
			{
				StopCoroutine("waitSceneUnlock");
				pluginManager.EndCurSceneDurationFlurry( mCurSceneId, true);
			}
			else
			{
				Debug.LogWarning("test end test end");
				pluginManager.EndCurSceneDurationFlurry( mCurSceneId, false);
			}

			dressAniPlaySignal.RemoveListener(PlayAni);
			gameData.SetSceneValue( mSceneId, 0f);
			mCharacterTrans.localEulerAngles = Vector3.zero;
			mSceneRootTrans.localEulerAngles = Vector3.zero;
			targetAnimatorController = null;
			characterAni.runtimeAnimatorController = null;
			base.OnUnRegister ();
		}
		
		private void InitDressupCategories () {
			createDressupCategorySignal.Dispatch(mSceneId);
		}

		/// <summary>
		/// Creates the main character, enlarges it tenfold, places it, gives it this scene's
		/// animator controller and turns it to the camera. It then waits frame by frame until all
		/// clothing is ready before applying morph values, attaching the background and releasing
		/// the load delay.
		/// </summary>
		private IEnumerator InitCharacter()
		{
			characterController = dressController.CreateMainCharacter(true);
			mCharacterTrans = dressController.mCharacterTrans;
			mRecordScale = mCharacterTrans.localScale;
			mCharacterTrans.localScale = Vector3.one * 10f;
			mCharacterTrans.localPosition = new Vector3( 2.4f, 0f, 0.89f);

			characterAni = mCharacterTrans.GetComponent<Animator>();
			characterAni.runtimeAnimatorController = targetAnimatorController;
			characterController.MakeCharacterFaceToCamera( mMainCamera.transform);
			mSceneRootTrans = dressController.mCharacterRootTrans;
			mSceneRootTrans.position = Vector3.zero;
			for(;;) {
				if(characterController.IsAllClothReady) {
					break;
				}
				yield return new WaitForEndOfFrame();
			}
			gameData.setTargetMorphValueSignal.Dispatch( mCharacterTrans);

			mBgTextureTrans.SetParent( mSceneRootTrans);

			startPlayPose = true;
			delayLoadLevelSignal.Dispatch(false);
			// First-entry bookkeeping: adds the scene to the list, adds a star, marks the scene
			// entered, then logs how many of Dress, Clinic and Restaurant firstEnterScene now
			// reports as already entered.
			if( recordStateModel.firstEnterScene( mSceneId))
			{
				gameData.sceneIdList.Add( mSceneId);
				recordStateModel.currentStar++;
				recordStateModel.SetFirstEnteredScene( mSceneId, false);
				int diffDressUpEnter = 0;
				GameSceneId[] checkSceneIds = new GameSceneId[]{GameSceneId.Dress, GameSceneId.Clinic, GameSceneId.Restaurant};
				foreach( GameSceneId pId in checkSceneIds)
				{
					if( !recordStateModel.firstEnterScene( pId))
					{
						diffDressUpEnter++;
					}
				}
				Debug.LogWarning("Flurry: Distinct_DressUp_Enter " + diffDressUpEnter);
				pluginManager.LogEvent( "Distinct_DressUp_Enter", "Count", diffDressUpEnter.ToString());
			}
		}

		[Inject] public IModalityManager modalityManager { get; set; }
		
		[Inject] public AdsBannerPopupCloseSigin adPopupClose { get; set; }
		
		/// <summary>
		/// Hides the mask that the ring category shows while the ad popup is open.
		/// </summary>
		private void adBannerClose()
		{
			mMaskObj.SetActive(false);
		}
		public GameObject mItemParentObj;
		public GameObject mMaskObj;
		/// <summary>
		/// The ring category never becomes the current category: it shows the mask, flags the ad
		/// popup, logs whether the device is offline, slides the item panel to x = 30 and opens the
		/// banner popup. Every other category slides the panel to -270, becomes dressCategoryData,
		/// and tweens the camera and scene root to that category's stored positions over one
		/// second.
		/// </summary>
		private void OnDressupItemsCreateEvent (TallenorUICategoryData pTargetData) {

			if (pTargetData.categoryName == "Dressup_Ring") {

				mMaskObj.SetActive(true);
				gameData.isADPopupOpen = true;
				if (Application.internetReachability == NetworkReachability.NotReachable)
				{
					pluginManager.LogEvent("cp_ToolButton_click_without_internet");
				}
				else
				{
					pluginManager.LogEvent("cp_ToolButton_click_with_internet");
				}
				LeanTween.moveLocalX(mItemParentObj, 30f, 0.5f);
				modalityManager.Add (new AppModalHandle ("UIPrefabs/AdsBannerPopupPrefab", IModalMaskType.NonMasked), true,false );
			} 
			else 
			{
				if(characterController != null)
				{
					characterController.MakeCharacterFaceToCamera( mMainCamera.transform);
				}
				LeanTween.moveLocalX( mItemParentObj, -270f, 0.5f);
				dressCategoryData = pTargetData;
				LeanTween.moveLocal( mMainCamera.gameObject, pTargetData.cameraPos, 1f).setEase( LeanTweenType.easeOutQuad);
				LeanTween.moveLocal( mSceneRootTrans.gameObject, pTargetData.characterPos, 1f).setEase( LeanTweenType.easeOutQuad);
			}
		}
		
		/// <summary>
		/// Intersects the screen ray with the plane z = pZ: with a ray origin at z = 28 and
		/// direction z = -1, pZ = 0 gives dis = 28.
		/// </summary>
		private Vector3 GetWorldPos (Camera pCamera, Vector2 pScreenPos, float pZ) {
			Ray ray = pCamera.ScreenPointToRay(pScreenPos);
			float dis = (pZ-ray.origin.z)/ray.direction.z;
			Vector3 pos = ray.GetPoint(dis);
			return pos;
		}

		/// <summary>
		/// Ignores taps over UI. Otherwise each dressed skinned mesh is baked into a mesh collider
		/// so a raycast can hit the posed clothing. The name of the hit object then picks a
		/// category.
		/// </summary>
		private void ProcessTapGesture (TapGesture pTapGesture) {
			if (mainController.IsUGUITouched) {
				return ;
			}

			// Baking happens at unit scale; the enlarged scale is restored right after the loop.
			Vector3 originScale = mCharacterTrans.localScale;
			mCharacterTrans.localScale = Vector3.one;
			List<MeshCollider> tMeshColliderList = new List<MeshCollider>();
			foreach (KeyValuePair<string, SkinnedMeshRenderer[]> kvp in dressController.mCurCharacterController.GetDressupSkinedMeshRendersDic) {
				string pKey = kvp.Key;
				SkinnedMeshRenderer[] pSkinedMeshRenderers = kvp.Value;
				foreach (SkinnedMeshRenderer skinedMeshRenderer in pSkinedMeshRenderers) {
					if (skinedMeshRenderer == null) {
						continue;
					}
					MeshCollider itemMeshCollider = skinedMeshRenderer.gameObject.GetComponent<MeshCollider>();
					// Only colliders added here are recorded, so the cleanup below removes just
					// these and leaves existing ones with the newly baked mesh.
					if (itemMeshCollider == null) {
						itemMeshCollider = skinedMeshRenderer.gameObject.AddComponent<MeshCollider>();
						tMeshColliderList.Add(itemMeshCollider);
					}
					// The collider's previous baked mesh is destroyed before a fresh bake replaces
					// it.
					Mesh itemMesh = itemMeshCollider.sharedMesh;
					if (itemMesh != null) {
						Destroy(itemMesh);
					}
					itemMesh = new Mesh();
					skinedMeshRenderer.BakeMesh(itemMesh);
					itemMesh.name = skinedMeshRenderer.sharedMesh.name;
					itemMeshCollider.sharedMesh = itemMesh;
				}
			}
			mCharacterTrans.localScale = originScale;
			CapsuleCollider characterCollider = mCharacterTrans.GetComponent<CapsuleCollider>();
			// The body capsule is switched off for the raycast so the ray reaches the clothing
			// meshes, then set back to its prior state.
			bool characterColliderEnabled = characterCollider.enabled;
			characterCollider.enabled = false;
			Ray tRay = mMainCamera.ScreenPointToRay(pTapGesture.Position);
			RaycastHit tHit;
			GameObject tTappedGameObj = null;
			// The ray reaches 10000 units and only tests layers the main camera renders.
			if (Physics.Raycast(tRay, out tHit, 10000f, mMainCamera.cullingMask)) {
				tTappedGameObj = tHit.transform.gameObject;
			}
			characterCollider.enabled = characterColliderEnabled;
			if (tTappedGameObj != null) {
				Debug.LogWarning("Tapped Object : " + tTappedGameObj.name);
			} else {
				Debug.LogWarning("null !");
			}

			foreach (MeshCollider meshCollider in tMeshColliderList) {
				Destroy(meshCollider.sharedMesh);
				Destroy(meshCollider);
			}
			if (tTappedGameObj != null) {
				// First match wins: the lowercased category name must occur in the object name,
				// which is not lowercased, so "Dressup_Shoes" matches only names containing
				// "dressup_shoes".
				List<TallenorUICategoryData> tSceneData = gameData.SceneUIBigCategoryGroup;
				TallenorUICategoryData tCategoryData = null;
				foreach (TallenorUICategoryData pData in tSceneData) {
					Debug.LogWarning(pData.categoryName);
					string tName = pData.categoryName.ToLower();
					if (tTappedGameObj.name.Contains(tName)) {
						tCategoryData = pData;
						break;
					}
				}

				// Tapping the garment of the category already shown does not dispatch it again.
				if (tCategoryData != null && tCategoryData.categoryName != dressCategoryData.categoryName) {
					createDressupItemsSignal.Dispatch(tCategoryData);
				}
			}
		}
		
		private void ProcessDragGesture (DragGesture pDragGesture) {
			switch (pDragGesture.Phase) {
			// A drag only acts if its start ray hits the object named MainCharacter; dressCanDrag
			// is checked again on every update.
			case ContinuousGesturePhase.Started:
				isUGUITouched = mainController.IsUGUITouched;
				Ray ray = Camera.main.ScreenPointToRay(pDragGesture.Position);
				RaycastHit hit;
				if(Physics.Raycast(ray, out hit))
				{
                    Debug.Log(hit.transform.name);
					if( hit.transform.name == "MainCharacter")
					{
						isOperateCharacter = true;
						if( gameData.dressCanDrag)
						{
							// A first delta of (5, 2) rotates; (2, 5) moves vertically, and the
							// hit point and limits are captured only in that case.
							mIsDragRotating = Mathf.Abs (pDragGesture.DeltaMove.x) > Mathf.Abs (pDragGesture.DeltaMove.y);
							if (!mIsDragRotating) {
								
								mHitPointPos = GetWorldPos(mMainCamera, pDragGesture.Position, mCharacterTrans.position.z);
								mHitPointPos.x = mCharacterTrans.position.x;
								mHitPointOffset = mHitPointPos - mCharacterTrans.position;
								
								// Limits grow with zoom: at the far position tDis is 0, so the
								// root cannot move; fully zoomed in, tDis / 14.36 = 1, allowing y
								// from -0.8 to 6.
								float tDis = mCameraFarPos.z - mMainCamera.transform.localPosition.z;
								mYLimitUp = (Mathf.Abs(tDis) / Mathf.Abs(mCameraPosOffSet))*0.8f;
								mYLimitDown = (Mathf.Abs(tDis) / Mathf.Abs(mCameraPosOffSet))*6f;
							}
						}
					}
					return;
				}

				break;
			case ContinuousGesturePhase.Updated:
				if (!isUGUITouched && gameData.dressCanDrag && isOperateCharacter) {

					if (mIsDragRotating) {
						// Half a degree of yaw per pixel of horizontal drag, in the opposite
						// direction.
						mCharacterTrans.Rotate(0f, -pDragGesture.DeltaMove.x * 0.5f, 0f);
					} else {
						// The grabbed point is kept under the finger; x stays where it is and z is
						// pinned to 0.
						Vector3 tPos = GetWorldPos(mMainCamera, pDragGesture.Position, mHitPointPos.z) - mHitPointOffset;
						tPos.x = mSceneRootTrans.position.x;
						tPos.y = Mathf.Clamp(tPos.y, -mYLimitUp, mYLimitDown);
						tPos.z = 0f;
						mSceneRootTrans.position = tPos;
					}
				}
				break;
			case ContinuousGesturePhase.Ended:
				isUGUITouched = false;
				isOperateCharacter = false;
				break;
			}
		}
		
		private void ProcessPinchGesture (PinchGesture pPinchGesture) {
			switch (pPinchGesture.Phase) {
			case ContinuousGesturePhase.Started:
				isUGUITouched = mainController.IsUGUITouched;
				break;
			case ContinuousGesturePhase.Updated:
				if (!isUGUITouched) {
					Vector3 tPos = mMainCamera.transform.localPosition;
					// A positive pinch delta moves the camera toward the close position, a
					// negative one toward the far position; clamping x and z keeps it within the
					// segment between them.
					tPos -= mCameraMoveDir.normalized * pPinchGesture.Delta * Time.deltaTime * 0.8f;
					tPos.x = Mathf.Clamp (tPos.x, -0.81f, 0.96f);
					tPos.z = Mathf.Clamp (tPos.z, 13.65f, 28.01f);
					
					mMainCamera.transform.localPosition = tPos;
					
					// Zooming out also eases the scene root back toward the origin: a delta of -10
					// at 0.02 s per frame lerps 0.34 of the way.
					if(pPinchGesture.Delta < 0){
						mSceneRootTrans.localPosition = Vector3.Lerp(mSceneRootTrans.localPosition, Vector3.zero, -pPinchGesture.Delta*Time.deltaTime*1.7f);
					}
				}
				break;
			case ContinuousGesturePhase.Ended:
				isUGUITouched = false;
				break;
			}
		}	

		private float currentTime;
		private float randomTime;
		private float blendValue;
	
		
		public void PlayAni(string currentCategory)
		{
			PlayDressAni(currentCategory);
		}

		/// <summary>
		/// Leotards, earrings and tutus use the upper animation, skirts, shoes and tights the lower
		/// one, and hair decorations the hair one. Any other category, ring included, plays nothing
		/// and leaves the idle timer alone.
		/// </summary>
		private void PlayDressAni(string currentCategory)
		{
			switch(currentCategory)
			{
			case "Dressup_Leotards":
				currentTime = 0;
				PlayUpperDressAni();
				break;
			case "Dressup_Skirts":
				currentTime = 0;
				PlayLowerDressAni();
				break;
			case "Dressup_Shoes":
				currentTime = 0;
				PlayLowerDressAni();
				break;
			case "Dressup_Earrings":
				currentTime = 0;
				PlayUpperDressAni();
				break;
			case "Dressup_Hairdeco":
				currentTime = 0;
				PlayHairAni();
				break;
			case "Dressup_Tutus":
				currentTime = 0;
				PlayUpperDressAni();
				break;
			case "Dressup_Tights":
				currentTime = 0;
				PlayLowerDressAni();
				break;
			}

		}
		/// <summary>
		/// Random.Range(0, 4) yields 0 to 3, so blend 0 comes up half the time and 3 or 4 a quarter
		/// each. IsDress is triggered from Idle or Wave, and a blend tree already playing restarts
		/// from its start.
		/// </summary>
		private void PlayUpperDressAni()
		{

			int randomBlend = UnityEngine.Random.Range(0,4);
			switch(randomBlend)
			{
			case 0:
			case 1:
				blendValue = 0;
				break;
			case 2:
				blendValue = 3;
				break;
			case 3:
				blendValue = 4;
				break;
			}
			characterAni.SetFloat("Blend",blendValue);
			if (characterAni.GetCurrentAnimatorStateInfo(0).IsName("Idle") || characterAni.GetCurrentAnimatorStateInfo(0).IsName("Wave"))
			{
				characterAni.SetTrigger("IsDress");
			}
			if (characterAni.GetCurrentAnimatorStateInfo(0).IsName("Blend Tree"))
			{
				characterAni.Play("Blend Tree",-1,0);
			}
		}
		/// <summary>
		/// Same as the upper animation, but the common blend value is 2.
		/// </summary>
		private void PlayLowerDressAni()
		{
			int randomBlend = UnityEngine.Random.Range(0,4);
			switch(randomBlend)
			{
			case 0:
			case 1:
				blendValue = 2;
				break;
			case 2:
				blendValue = 3;
				break;
			case 3:
				blendValue = 4;
				break;
			}
			characterAni.SetFloat("Blend",blendValue);
			if (characterAni.GetCurrentAnimatorStateInfo(0).IsName("Idle") || characterAni.GetCurrentAnimatorStateInfo(0).IsName("Wave"))
			{
				characterAni.SetTrigger("IsDress");
			}
			if (characterAni.GetCurrentAnimatorStateInfo(0).IsName("Blend Tree"))
			{
				characterAni.Play("Blend Tree",-1,0);
			}
		}
		/// <summary>
		/// Same as the upper animation, but the common blend value is 1.
		/// </summary>
		private void PlayHairAni()
		{
			int randomBlend = UnityEngine.Random.Range(0,4);
			switch(randomBlend)
			{
			case 0:
			case 1:
				blendValue = 1;
				break;
			case 2:
				blendValue = 3;
				break;
			case 3:
				blendValue = 4;
				break;
			}
			characterAni.SetFloat("Blend",blendValue);
			if (characterAni.GetCurrentAnimatorStateInfo(0).IsName("Idle") || characterAni.GetCurrentAnimatorStateInfo(0).IsName("Wave"))
			{
				characterAni.SetTrigger("IsDress");
			}
			if (characterAni.GetCurrentAnimatorStateInfo(0).IsName("Blend Tree"))
			{
				characterAni.Play("Blend Tree",-1,0);
			}
		}

		private void DressupTimeAdd()
		{
			recordStateModel.dressSceneTimes++;
		}

		private bool isOperateCharacter = false;
		public Camera avatarCamera;
		
		/// <summary>
		/// Resets the pose to Idle, then waits a frame and mounts the avatar camera on the
		/// character facing it. After another frame it captures an 80x80 image and makes
		/// transparent every pixel whose mask pixel has zero alpha. The mask is read by the same
		/// index, so it needs at least 6400 readable pixels. The result, the character name and the
		/// outfit are saved before the camera is switched off.
		/// </summary>
		private IEnumerator TakeCharacterAvatarImage()
		{
			mCharacterTrans.localEulerAngles = Vector3.zero;
			characterAni.Play("Idle",0,0);
			characterAni.SetBool("IsWave",false);
			characterAni.SetBool("IsDress",false);
			yield return new WaitForEndOfFrame();
			avatarCamera.gameObject.SetActive(true);
			avatarCamera.transform.SetParent(mCharacterTrans);
			avatarCamera.transform.localPosition = new Vector3(0,1.06f, 0.56f);
			avatarCamera.transform.localEulerAngles = new Vector3(0,-180,0);
			
			yield return new WaitForEndOfFrame();
			
			Texture2D tex = pluginManager.TakeCameraScreenCapture(avatarCamera,80, 80);
			Color[] colors = tex.GetPixels();
			Destroy(tex);

			Texture2D mMaskTex = Resources.Load ("brush/AvatarMask", typeof(Texture)) as Texture2D;
			Color[] maskClors = mMaskTex.GetPixels();
			
			Texture2D newTex = new Texture2D(80, 80, TextureFormat.ARGB32, false);
			for( int i = 0; i < colors.Length; i++)
			{
				if( maskClors[i].a == 0)
				{
					colors[i].a = 0;
				}
			}
			newTex.SetPixels( colors);
			newTex.Apply();
			pluginManager.SaveTextureToPersistentDataPath(newTex, pluginManager.characterAvatarImagePath);
			Destroy(newTex);
			recordStateModel.SetString(gameData.characterNameKey, gameData.curCharacterName);
			dressController.SaveMainCharacterClothRecord();
			yield return new WaitForEndOfFrame();
			avatarCamera.gameObject.SetActive(false);
		}

		private bool isEndHomeScene = false;

		/// <summary>
		/// The flag makes the avatar capture start only on the first load-level event this view
		/// receives.
		/// </summary>
		private void ProcessLoadLevelEvent(GameSceneId pSceneID)
		{
			if(isEndHomeScene)
			{
				return;
			}
			isEndHomeScene = true;
			StartCoroutine(TakeCharacterAvatarImage());
		}
	}
	
	/// <summary>
	/// Carries a category name to PlayAni.
	/// </summary>
	public class DressAniPlaySignal : strange.extensions.signal.impl.Signal<string>{}
}
