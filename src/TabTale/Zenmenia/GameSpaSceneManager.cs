/*
 * Runs the spa scene, where a new character is set up and spa tools are dragged onto the face. On
 * registration it hides the dress controller's existing character, sets the camera pose and holds
 * the level loading; CreateCharacter then builds the character and releases the loading once its
 * items are ready. Drag gestures either spin the character or move the dragged tool object through
 * a signal. Update requests idle animations at random intervals, and each finished spa category
 * slides the category grid and awards stars and score once. OnUnRegister removes the listeners,
 * restores the previous character controller and visibility, and ends duration tracking.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;

namespace TabTale.Zenmenia
{
	public class GameSpaSceneManager : GameView
	{
		[Inject]
		public GamePlayerDressController dressController {get;set;}

		[Inject]
		public GameMainController mainController {get;set;}

		[Inject]
		public ItemConfigModel itemConfigModel { get; set; }

		[Inject]
		public DragGestureSignal dragGestureSignal { get; set; }

		[Inject]
		public CreateUICategorySignal createUICategorySignal {get;set;}

		[Inject]
		public GameDelayLoadLevelSignal delayLoadLevelSignal {get;set;}

		[Inject]
		public CreateUICategoryItemsSignal createUICategoryItemsSignal {get;set;}

		[Inject]
		public GameSpaSetupSignal spaSetupSignal {get;set;}

		[Inject]
		public GameData gameData {get;set;}

		[Inject]
		public GameMakeupController makeupController {get;set;}

		[Inject]
		public MoveModelByPosSignal moveModelSignal {get;set;}

		[Inject]
		public SpaCategoryOverSignal spaCategoryOverSignal {get;set;}

		[Inject]
		public TallenorMakeupPaintKit makeupPaintKit {get;set;}

		[Inject]
		public RequestPlayAnimSignal requestAnimSignal {get;set;}

		[Inject]
		public GameDesignFaceliftSignal designFaceSignal {get;set;}

		[Inject]
		public GameDesignSkinColorByTextureSignal designSkinSingal {get;set;}

		[Inject]
		public GenerateStarSingal mGenerateStarSignal {get;set;}

		[Inject]
		public UICategoryButtonSelectSignal buttonSelectSignal {get;set;}

		[Inject]
		public TallenorUICategoryData selfCategoryData {get;set;}

		[Inject]
		public ShowOrHideToolTipSignal showToolTipSignal {get;set;}

		[Inject]
		public SoundManager soundManager {get;set;}

		/// <summary>
		/// Assigned in CreateCharacter before its first yield, so it is already set when OnRegister
		/// returns; Update, the drag handler and OnUnRegister all rely on it.
		/// </summary>
		private GameCharacterController characterController {get;set;}

		[Inject]
		public GamePluginManager pluginManager {get;set;}

		private Camera mMainCamera;
		private Transform mCharacterTrans;

		public RuntimeAnimatorController targetAnimController;

		private Animator characterAnimator;

		/// <summary>
		/// Full path hash of the animator state captured after setup; Update treats being in this
		/// state as idle.
		/// </summary>
		private int recordAnimIndex;

		/// <summary>
		/// Set when the animator leaves the recorded state, so the first idle roll after coming
		/// back is skipped.
		/// </summary>
		private bool animChanged;

		/// <summary>
		/// Time.time deadline for the next idle animation roll.
		/// </summary>
		private float animDuration;

		private string categoryStr;

		/// <summary>
		/// Active state of the pre-existing character, put back in OnUnRegister.
		/// </summary>
		private bool characterActiveStatus;

		private bool initMakeupTargetCharacter;

		/// <summary>
		/// First asset category of the last selected UI category button; sent with the tooltip hide
		/// signal when a character drag starts.
		/// </summary>
		private AssetCategoryType targetCategoryType;

		public GameObject categoryOverEffectPrefab;
		public GameObject targetCategoryGridObj;
		public GameObject nozzle;
		public GameObject pimpleTipObj;

		/// <summary>
		/// Star count and score passed to the star signal on each first-time category completion.
		/// </summary>
		private int spaStarCount = 5;
		private int spaStarScore = 13;

		public GameObject nextButton;

		private GameSceneId mCurSceneId = GameSceneId.Spa;

		/// <summary>
		/// Captured when a drag starts and held through its updates; reset when it ends.
		/// </summary>
		private bool isUGUITouched;

		private bool isDragCharacter;

		private GameObject dragHitObj;

		#region Custom Functions

		/// <summary>
		/// The loading hold dispatched here is released only at the end of CreateCharacter.
		/// mMainCamera must be assigned before CreateCharacter starts, because that coroutine uses
		/// the camera transform before its first yield.
		/// </summary>
		protected override void OnRegister()
		{
			base.OnRegister ();
			soundManager.StopSoundLayer (SoundLayer.Music);
			soundManager.PlaySound(CustomSoundMapping.Map.RoomBgMusic, SoundLayer.Music, true);
			// hold the loading for a while
			delayLoadLevelSignal.Dispatch(true);

			spaCategoryOverSignal.AddListener(CategoryOverEvent);

			createUICategoryItemsSignal.AddListener(OnUICategoryItemsCreateEvent);

			if (dressController.mCharacterTrans != null)
			{
				characterActiveStatus = dressController.mCharacterTrans.gameObject.activeSelf;
				dressController.mCharacterTrans.gameObject.SetActive(false);
			}
			mMainCamera = Camera.main;
			mMainCamera.transform.localPosition = new Vector3(0.026f, 1.1f, -0.67f);
			mMainCamera.transform.localEulerAngles = new Vector3(5, 0, 0);
			mMainCamera.transform.localScale = Vector3.one;

			createUICategorySignal.Dispatch(GameSceneId.Spa);

			gameData.InitSpaToolsData();

			// CategoryOverEvent adds 300 per newly finished category, clamped to the range 0 to
			// 2400.
			gameData.SPAScore = 0;

			dragGestureSignal.AddListener (ProcessDragGesture);

			// Runs synchronously up to its first yield, creating the character and the animator
			// binding during this call.
			StartCoroutine(CreateCharacter());

			StartCoroutine(StartFlurryEvent());

			buttonSelectSignal.AddListener (GetCurrentCategory);

			showToolTipSignal.AddListener (ShowOrHideToolTipEvent);

			// change next button active status
			nextButton.SetActive(false);
		}

		private void GetCurrentCategory (TallenorUICategoryData getCategory)
		{
			// Only element 0 is read; an empty array throws here.
			targetCategoryType = getCategory.assetCategoryTypes[0];
		}

		// the pimple tips show, all of them, while a needle or swab stroke starts, and hide when a stroke ends
		private void ShowOrHideToolTipEvent (AssetCategoryType pCategoryType, bool pShow)
		{
			if (pShow)
			{
				// Other categories asking to show return without changing the tip visibility.
				if (pCategoryType != AssetCategoryType.Spa_Pimple && pCategoryType != AssetCategoryType.Spa_PimpleSwab)
				{
					return;
				}
				foreach (Transform eachTip in pimpleTipObj.transform)
				{
					eachTip.gameObject.SetActive(true);
				}
			}
			// A hide request applies to every category.
			pimpleTipObj.SetActive(pShow);
		}

		/// <summary>
		/// Polls once per frame until the scene lock clears. It is started by name, so OnUnRegister
		/// can stop it with StopCoroutine by string.
		/// </summary>
		IEnumerator waitSceneUnlock()
		{
			while(mainController.getCurSceneLock)
			{
				yield return new WaitForEndOfFrame();
			}

			// change current scene duration event to Play Scene Unlocked Duration
			pluginManager.ChangeCurSceneDurationFlurry();
		}

		protected override void OnUnRegister ()
		{
			characterAnimator = null;
			targetAnimController = null;
			dragHitObj = null;
			categoryOverEffectPrefab = null;
			createUICategoryItemsSignal.RemoveListener(OnUICategoryItemsCreateEvent);

			// revert
			spaCategoryOverSignal.RemoveListener(CategoryOverEvent);

			dragGestureSignal.RemoveListener(ProcessDragGesture);
			gameData.lastSceneUICategoryData = null;
			makeupController.Clean();
			// Puts the main character controller back as current before the spa character's
			// controller is removed.
			dressController.mCurCharacterController = dressController.mCharacterController;
			dressController.RemoveCharacterController(characterController.selfCharacterName);
			// revert
			if (dressController.mCharacterTrans != null)
			{
				dressController.mCharacterTrans.gameObject.SetActive(characterActiveStatus);
			}
			// check scene is unlock before change level
			if (mainController.GetSceneIsLocked(mCurSceneId))
			{
				// While the scene is still locked, the unlock polling stops so it cannot report
				// after the scene ends.
				StopCoroutine("waitSceneUnlock");
				pluginManager.EndCurSceneDurationFlurry(mCurSceneId, true);
			}else{
				pluginManager.EndCurSceneDurationFlurry(mCurSceneId, false);
			}

			gameData.SetSceneValue(GameSceneId.Spa,0);
			buttonSelectSignal.RemoveListener(GetCurrentCategory);
			showToolTipSignal.RemoveListener(ShowOrHideToolTipEvent);
			base.OnUnRegister ();
		}
		#endregion

		#region Unity

		/// <summary>
		/// Keeps the idle loop going and, in the macOS editor only, offers debug key shortcuts.
		/// </summary>
		void Update ()
		{
			if (characterAnimator == null)
			{
				return;
			}

			if (gameData.isTipShow)
			{
				return;
			}

			// In the recorded state, once the deadline passes, a new one is set 1 to 3 seconds
			// ahead. If the animator just returned from another state, this roll is skipped;
			// otherwise there is a 40% chance of requesting animation 2, unless a drop item is in
			// use.
			if (characterAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash == recordAnimIndex)
			{
				if (animDuration < Time.time)
				{
					animDuration = Time.time + Random.Range(1f, 3f);
					if (animChanged)
					{
						animChanged = false;
					}
					else
					{
						if (!gameData.spaDropItemInUse && Random.value < 0.4f)
						{
							requestAnimSignal.Dispatch(characterController.selfCharacterName, 2);
						}
					}
				}
			}
			else
			{
				// When the animator leaves the recorded state, animation -1 is requested once,
				// until it returns.
				if (!animChanged)
				{
					animChanged = true;
					requestAnimSignal.Dispatch(characterController.selfCharacterName, -1);
				}
			}

			// Everything below runs only in the macOS editor.
			if (Application.platform != RuntimePlatform.OSXEditor)
			{
				return;
			}

			// Frames with a left mouse press skip the key shortcuts.
			if (Input.GetMouseButtonDown(0))
			{
				return;
			}

			// Logs the asset tags of every design dress entry for Ada, then requests animation 5
			// on the current character.
			if (Input.GetKeyDown(KeyCode.E))
			{
				string[] info = gameData.GameDesignDressInfos(GameCharacterTypes.Ada);
				foreach (string tag in info)
				{
					List<string> infoList = itemConfigModel.GetAssetDataTags(tag);
					foreach (string infoItem in infoList)
					{
						Debug.LogWarning(tag + " --- " + infoItem);
					}
				}
				requestAnimSignal.Dispatch(dressController.mCurCharacterController.selfCharacterName, 5);
			}

			// Sets the main makeup kit to paint with a pimple texture as brush, mask and pattern
			// on canvas layer 101 at size 32; R does the same with another texture, the lip gloss
			// step and layer 105.
			if (Input.GetKeyDown(KeyCode.W))
			{
				makeupPaintKit = makeupController.mMainMakeupKit;
				Texture2D getTexture = Resources.Load("Spa/pimple_002", typeof(Texture)) as Texture2D;
				Texture2D getBrushTexture = Resources.Load("brush/brush", typeof(Texture)) as Texture2D;

				makeupPaintKit.IsEraseMode = false;
				makeupPaintKit.CurrentStepType = MakeupStepType.PimpleSwab;
				makeupPaintKit.SetCurrentCanvasLayer(101);

				makeupPaintKit.CurrentBrush = new TallenorMakeupBrush(getTexture);
				makeupPaintKit.CurrentPaintMask = new TallenorMakeupMask(getTexture);
				makeupPaintKit.CurrentPattern = new TallenorMakeupPattern(getTexture, TallenorMakeupPattern.FillMode.BrushArea);
				makeupPaintKit.CurrentBrush.Size = (int)32;
			}

			if (Input.GetKeyDown(KeyCode.R))
			{
				makeupPaintKit = makeupController.mMainMakeupKit;
				Texture2D getTexture = Resources.Load("Spa/pimple_003", typeof(Texture)) as Texture2D;
				Texture2D getBrushTexture = Resources.Load("brush/brush", typeof(Texture)) as Texture2D;

				makeupPaintKit.IsEraseMode = false;
				makeupPaintKit.CurrentStepType = MakeupStepType.LipGloss;
				makeupPaintKit.SetCurrentCanvasLayer(105);

				makeupPaintKit.CurrentBrush = new TallenorMakeupBrush(getTexture);
				makeupPaintKit.CurrentPaintMask = new TallenorMakeupMask(getTexture);
				makeupPaintKit.CurrentPattern = new TallenorMakeupPattern(getTexture, TallenorMakeupPattern.FillMode.BrushArea);
				makeupPaintKit.CurrentBrush.Size = (int)32;
			}
		}

		private void ProcessDragGesture (DragGesture pDragGesture)
		{
			switch (pDragGesture.Phase)
			{
			// The mode is decided once per gesture. A touch on UGUI ignores the character and
			// tools. A raycast miss or a hit on the character means rotate the character; any
			// other hit object is dragged as a tool, with the nozzle tilted.
			case ContinuousGesturePhase.Started:
				isUGUITouched = mainController.IsUGUITouched;
				if (!isUGUITouched)
				{
					dragHitObj = RayCastHitObj(pDragGesture.Position);
					UnityEngine.Debug.Log(dragHitObj + " " + mCharacterTrans.gameObject);
					isDragCharacter = dragHitObj == null || dragHitObj == mCharacterTrans.gameObject;
					if (!isDragCharacter)
					{
						nozzle.transform.localEulerAngles = new Vector3(0f, -17.94022f, 0f);
					}else{
						showToolTipSignal.Dispatch(targetCategoryType, false);
					}
				}
				break;
			case ContinuousGesturePhase.Updated:
				if (!isUGUITouched)
				{
					if (isDragCharacter)
					{
						if (!characterController.IsFacingCamera && !gameData.spaDropItemInUse)
						{
							// Half a degree per pixel, against the drag direction: a DeltaMove.x
							// of 20 turns the character by -10 degrees about Y.
							mCharacterTrans.Rotate(0, -pDragGesture.DeltaMove.x * 0.5f, 0);
						}
					}else{
						moveModelSignal.Dispatch(dragHitObj, pDragGesture.Position);
					}
				}
				break;
			// When the gesture was not a character drag, the move signal gets Vector3.back instead
			// of a screen position and the nozzle tilt is reset.
			case ContinuousGesturePhase.Ended:
				if (!isDragCharacter)
				{
					moveModelSignal.Dispatch(dragHitObj, Vector3.back);
					nozzle.transform.localEulerAngles = Vector3.zero;
				}
				isUGUITouched = false;
				dragHitObj = null;
				isDragCharacter = false;
				break;
			}
		}
		/// <summary>
		/// Returns the object of the first collider hit from the cached main camera through the
		/// screen point, or null on a miss.
		/// </summary>
		private GameObject RayCastHitObj(Vector3 pScreenPos)
		{
			Ray mRay = mMainCamera.ScreenPointToRay(pScreenPos);
			RaycastHit raycastHit;
			if (Physics.Raycast(mRay, out raycastHit))
			{
				return raycastHit.transform.gameObject;
			}
			return null;
		}

		/// <summary>
		/// Losing focus reports an app close with the current lock state, the same as quitting.
		/// </summary>
		void OnApplicationFocus(bool focus)
		{
			if (!focus)
			{
				pluginManager.StartAppCloseFlurry(mainController.GetSceneIsLocked(mCurSceneId),mCurSceneId);
			}
		}

		void OnApplicationQuit()
		{
			pluginManager.StartAppCloseFlurry(mainController.GetSceneIsLocked(mCurSceneId),mCurSceneId);
		}
		#endregion

		#region IEnumerator

		/// <summary>
		/// Waits for the scene transition to finish before sending entry analytics. A locked scene
		/// also starts the polling that reports the unlock.
		/// </summary>
		IEnumerator StartFlurryEvent()
		{
			while (!mainController.SceneTranstionFinished)
			{
				yield return new WaitForEndOfFrame();
			}
			pluginManager.StartSceneEntryFlurry(mainController.GetSceneIsLocked(mCurSceneId),mCurSceneId);
			if (mainController.GetSceneIsLocked(mCurSceneId))
			{
				pluginManager.RecordSceneEnteredFlurry (mCurSceneId,true);
				pluginManager.StartCurSceneDurationFlurry(mCurSceneId, true);
				StartCoroutine ("waitSceneUnlock");
			}else{
				pluginManager.RecordSceneEnteredFlurry (mCurSceneId,false);
				pluginManager.StartCurSceneDurationFlurry(mCurSceneId, false);
			}
		}

		/// <summary>
		/// Builds the character with fixed basic, makeup and towel items and faces it to the
		/// camera. It then waits at least one frame, and after that until every item is ready.
		/// </summary>
		IEnumerator CreateCharacter()
		{
			characterController = dressController.CreateNewCharaterTrans("Stooge_0", DressPersonType.tallenor);
			dressController.mCurCharacterController = characterController;
			mCharacterTrans = characterController.transform;
			characterController.RequestNewClothByDesign("model_basic_001_body_001");
			characterController.RequestNewClothByDesign("model_basic_001_head_001");
			characterController.RequestNewClothByDesign("model_makeup_001_eyecolor_001");
			characterController.RequestNewClothByDesign("model_makeup_001_eyebrow_001");
			characterController.RequestNewClothByDesign("model_makeup_001_eyelash_001");
			characterController.RequestNewClothByDesign("model_basic_001_eyeshadow_001");
			characterController.RequestNewClothByDesign("towel_towel_item");
			characterController.MakeCharacterFaceToCamera(mMainCamera.transform , mCharacterTrans);
			characterAnimator = mCharacterTrans.GetComponent<Animator>();
			characterAnimator.runtimeAnimatorController = targetAnimController as RuntimeAnimatorController;

			yield return new WaitForEndOfFrame();
			while (!characterController.IsAllClothReady)
			{
				yield return new WaitForEndOfFrame();
			}

			// init character's height
			gameData.setTargetMorphValueSignal.Dispatch(mCharacterTrans);
			// The collider is disabled during the setup signal and re-enabled half a second later,
			// before the loading is released.
			CapsuleCollider pCollider = mCharacterTrans.GetComponent<CapsuleCollider>();
			if (pCollider != null)
			{
				pCollider.radius = 0.11f;
			}
			pCollider.enabled = false;
			spaSetupSignal.Dispatch(mCharacterTrans);
			// Recorded after setup so Update compares against the state the character settles in.
			recordAnimIndex = characterAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash;

			yield return new WaitForSeconds(0.5f);

			pCollider.enabled = true;

			// release the loading
			delayLoadLevelSignal.Dispatch(false);
		}
		#endregion

		/// <summary>
		/// Character_Color only spawns the effect. Other categories also slide the grid over 0.2 s,
		/// to y = -176 for cleanser, mask, nose strip, pimple and swab, and to +176 otherwise.
		/// </summary>
		private void CategoryOverEvent (AssetCategoryType pTargetCategoryType)
		{
			#region UI Animation
			if (pTargetCategoryType == AssetCategoryType.Character_Color)
			{
				GameObject currentCategoryOverFx = (GameObject)GameObject.Instantiate(categoryOverEffectPrefab);
				return;
			}

			GameObject categoryOverFx = (GameObject)GameObject.Instantiate(categoryOverEffectPrefab);
			List<AssetCategoryType> spaCate = new List<AssetCategoryType>();
			float animTargetValue = 1.0f;
			switch (pTargetCategoryType)
			{
			case AssetCategoryType.Spa_Cleanser:
			case AssetCategoryType.Spa_Mask:
			case AssetCategoryType.Spa_Nosestrip:
				animTargetValue = -1.0f;
				break;

			case AssetCategoryType.Spa_Pimple:
				animTargetValue = -1.0f;
				// Pimple and swab mark each other as done, so finishing either awards the pair
				// only once.
				spaCate.Add(AssetCategoryType.Spa_PimpleSwab);
				break;
			case AssetCategoryType.Spa_PimpleSwab:
				animTargetValue = -1.0f;
				spaCate.Add(AssetCategoryType.Spa_Pimple);
				break;
			default:
				break;
			}
			LeanTween.moveLocalY(targetCategoryGridObj, 176.0f * animTargetValue, 0.2f).setEase(LeanTweenType.easeOutQuad);
			#endregion

			// Repeated completions still play the effect and the grid slide but award nothing.
			if (gameData.listSpaOverCategory.Contains(pTargetCategoryType)) {
				return;
			}
			mGenerateStarSignal.Dispatch(spaStarCount, spaStarScore);

			foreach (AssetCategoryType eachSpaCategory in spaCate) {
				gameData.listSpaOverCategory.Add(eachSpaCategory);
			}

			// After eight scoring completions the score reaches 2400, and further ones leave it
			// there.
			gameData.SPAScore +=  300;

			gameData.SPAScore = Mathf.Clamp(gameData.SPAScore, 0, 2400);

			gameData.listSpaOverCategory.Add(pTargetCategoryType);
		}
		/// <summary>
		/// Subscribed in OnRegister and removed in OnUnRegister; does nothing with the data.
		/// </summary>
		private void OnUICategoryItemsCreateEvent(TallenorUICategoryData pTargetData)
		{

		}
	}
}
