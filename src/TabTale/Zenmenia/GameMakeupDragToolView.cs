/*
 * Runs the draggable makeup tool for the chosen makeup asset. Init binds the character's head and
 * eyeshadow meshes to the makeup controller once, then slides the tool in showing the asset's
 * second icon. The first press after Init requests the asset's material, and the reply's texture
 * is passed to the makeup setup signal. While dragging, the tool follows the pointer with a
 * per-category offset and raycasts from its tip into the face or eyeshadow mesh, painting at the
 * hit UV. A drag that painted awards stars once per asset, signals the category done and records
 * the asset in gameData.
 */
namespace TabTale.Zenmenia {
	using UnityEngine;
	using UnityEngine.UI;
	using System.Collections.Generic;
	using System;
	using P31;
	using strange.extensions.context.api;
	using UnityEngine.EventSystems;

	#region Handlers

	/// <summary>
	/// Carries the asset whose tool should be shown; Init handles it.
	/// </summary>
	public class InitMakeupDragToolViewSignal : strange.extensions.signal.impl.Signal<TallenorAssetData> {}
	/// <summary>
	/// HideDragTool handles it: it clears the current asset id and tweens the tool off-screen.
	/// </summary>
	public class HideMakeupDragToolViewSignal : strange.extensions.signal.impl.Signal {}

	#endregion

	public class GameMakeupDragToolView : GameView, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler{
		Texture2D targetTexture;
		Sprite createdToolSprite;
		bool initMakeupTargetCharacter;
		CapsuleCollider capsuleCollider;

		[Inject]
		public TallenorAssetData tallenorAssetData{ get; set;}

		[Inject]
		public InitMakeupDragToolViewSignal initDragToolSignal{ get; set;}
		[Inject]
		public HideMakeupDragToolViewSignal hideDragToolSignal{ get; set;}

		//请求分类材质信号
		[Inject]
		public RequestAssetMaterialSignal requestMaterialSignal{ get; set;}
		//返回分类材质信号
		[Inject]
		public ResultAssetMaterialSignal resultMaterialSignal{ get; set;}

		//初始化目标贴图信号
		[Inject]
		public GameMakeupSetupSignal makeupSetupSignal{get; set;}

		//化妆组件
		[Inject]
		public GameMakeupController makeupController{ get; set;}
		//玩家装扮控制器
		[Inject]
		public GamePlayerDressController dressController{get; set;}

		/// <summary> 播放动画信号 </summary>
		[Inject]
		public RequestPlayAnimSignal requestAnimSignal{ get; set;}

		/// <summary>
		/// Local positions the tool moves between, off-screen and visible; SetItemToolAnimPos sets
		/// them per category.
		/// </summary>
		Vector3 hideTargetPos, showTargetPos;

		public Image targetToolImage;
		Image selfImage;
		public Transform parentTrans;
		Transform recordParentTrans;
		Camera uiCamera;

		/// <summary>
		/// Makes sure the material request is sent only on the first press after each Init.
		/// </summary>
		bool finishedInitPaintData;

		/// <summary>
		/// Offsets in the tool's local space. One shifts the tool away from the pointer; the other
		/// locates the point the paint ray is cast from.
		/// </summary>
		Vector3 curToolPosOffSet;
		Vector3 curToolRayPos;

		/// <summary> 信号 显示或者隐藏TIP </summary>
		[Inject]
		public ShowOrHideToolTipSignal showToolTipSignal{ get; set;}
		/// <summary> 游戏数据 </summary>
		[Inject]
		public GameData gameData{ get; set;}


		/// <summary> 化妆完成信号 </summary>
		[Inject]
		public SpaCategoryOverSignal categoryOverSignal{ get; set;}

		/// <summary> 声音管理器 </summary>
		[Inject]
		public SoundManager soundManager{get; set;}

		[Inject]
		public GameRecordStateModel	gameRecord{get; set; }

		/// <summary>
		/// Set by OnDrag on any mesh hit and reset at each drag start; OnEndDrag rewards and
		/// records only when it is true.
		/// </summary>
		bool paintWorked ;

		/// <summary>
		/// Star amounts indexed by gameRecord.makeupSceneTimes: values 1, 2 and 3 use indices 0 to
		/// 2, and any other value uses index 3. RVstarVale is used for lockDefault assets.
		/// </summary>
		int[]starVale = new int[]{35,13,10,5};
		int[]RVstarVale = new int[]{35,25,20,18};
		[Inject]
		public GenerateStarSingal mGenerateStarSingal{ get ; set ;} 

		protected override void OnRegister() {

			base.OnRegister ();

			if (targetToolImage == null) {
				targetToolImage = transform.GetComponentInChildren<Image>();
			}

			// Requires an object tagged UICamera; its camera converts between screen and world
			// points for the tool.
			uiCamera = GameObject.FindWithTag ("UICamera").GetComponent<Camera> ();

			// The drag parent starts hidden and is shown only while the pointer is held.
			parentTrans.gameObject.SetActive (false);
			recordParentTrans = transform.parent;

			selfImage = GetComponent<Image> ();

			initDragToolSignal.AddListener (Init);
			hideDragToolSignal.AddListener (HideDragTool);
			resultMaterialSignal.AddListener (InitPaintTexture);

			// Gives the hide and show positions eyeshadow defaults before any asset is chosen.
			SetItemToolAnimPos (AssetCategoryType.Makeup_EyeShadow);
			transform.localEulerAngles = Vector3.forward * -90f; 

			// Each registration replaces the recorded tool lists with empty ones and resets every
			// makeup kit that exists.
			gameData.MakeupToolsRecordNameList = new List<string>();
			gameData.MakeupToolsRecordList = new List<AssetCategoryType>();
			if(makeupController.mMakeupKit != null)
				makeupController.mMakeupKit.Reset();
			if(makeupController.mMainMakeupKit != null)
				makeupController.mMainMakeupKit.Reset();
			if(makeupController.mMakeupEyeShadowKit != null)
				makeupController.mMakeupEyeShadowKit.Reset();
		}

		protected override void OnUnRegister() {
			// InitIcon creates this sprite at runtime, so it is destroyed here.
			if (createdToolSprite != null) {
				Destroy (createdToolSprite);
				createdToolSprite = null;
			}
			targetToolImage = null;
			targetTexture = null;
			capsuleCollider = null;

			resultMaterialSignal.RemoveListener (InitPaintTexture);

			initDragToolSignal.RemoveListener (Init);
			hideDragToolSignal.RemoveListener (HideDragTool);
			makeupController.ClearMakeupData ();

			// The controller is cleaned only if Init bound a makeup target.
			if (initMakeupTargetCharacter) {
				makeupController.Clean ();
			}

			if (tallenorAssetData != null) {
				tallenorAssetData.CleanAll ();
			}

			base.OnUnRegister ();
		}

		/// <summary>
		/// Clears the id on the held asset data, then tweens the tool to its off-screen position
		/// over 0.1 s.
		/// </summary>
		void HideDragTool(){

			//清空数据
			tallenorAssetData.targetAssetId = string.Empty;

			LeanTween.moveLocal (gameObject, hideTargetPos, 0.1f);
		}

		void Init(TallenorAssetData pTargetAssetData){

			// A repeat of the asset already shown is ignored, so the icon and positions are not
			// reset.
			if (pTargetAssetData.targetAssetId == tallenorAssetData.targetAssetId)
				return;
			
			tallenorAssetData = pTargetAssetData;

			// Lipgloss rests at +90° and every other category at -90°; OnPointerUp restores the
			// same angles.
			if (tallenorAssetData.targetCategoryType == AssetCategoryType.Makeup_Lipgloss) {
				transform.localEulerAngles = Vector3.forward * 90f;
			}
			else{
				transform.localEulerAngles = Vector3.forward * -90f;
			}

			//绑定角色_RED Channle
			if (!initMakeupTargetCharacter) {

				// The character's scale is forced to one while its meshes are bound, then
				// restored.
				Vector3 recordTargetLocalScale = dressController.mCharacterTrans.localScale;
				dressController.mCharacterTrans.localScale = Vector3.one;

				SkinnedMeshRenderer[] datas = dressController.mCharacterTrans.GetComponentsInChildren<SkinnedMeshRenderer> ();

				foreach (SkinnedMeshRenderer data in datas) {

					// Any skinned mesh whose object name contains "head" is set as the face
					// target, and any whose name contains "eyeshadow" as the eyeshadow target.
					if (data.gameObject.name.Contains ("head")) {
						initMakeupTargetCharacter = true;
						makeupController.SetMakeupTarget (data.transform, null);
					}
					if (data.gameObject.name.Contains ("eyeshadow")) {
						initMakeupTargetCharacter = true;
						makeupController.SetMakeupEyeShadowTarget(data.transform, null);
					}
				}

				dressController.mCharacterTrans.localScale = recordTargetLocalScale;

				// Fetched only during the first binding; OnPointerDown and OnPointerUp use it
				// without a null check, so they rely on Init having found the character.
				capsuleCollider = dressController.mCharacterTrans.GetComponent<CapsuleCollider> ();
			}

			SetItemToolAnimPos (tallenorAssetData.targetCategoryType);
			transform.localPosition = hideTargetPos;

			// Both values come from per-category tables: Lipgloss gives (80,0,0), Eyeline
			// (-100,0,0), and unlisted categories zero.
			curToolPosOffSet = GetItemsDragOffSet (tallenorAssetData.targetCategoryType);
			curToolRayPos = GetItemsRayPos (tallenorAssetData.targetCategoryType);
			// Forces the next press to request this asset's material.
			finishedInitPaintData = false;
			InitIcon ();
		}

		//初始化UI icon信息
		void InitIcon(){

			//第二个 ICONS为弹出图片。
			if (tallenorAssetData.targetIcons.Length < 2 || tallenorAssetData.targetIcons [1] == null)
				return;

			// When there is no second icon, the return above leaves the previous sprite and
			// position unchanged, and the tool does not slide in.
			Sprite s = null;
			Texture2D tex = tallenorAssetData.targetIcons [1];
			// The sprite covers the whole texture, with its pivot at the bottom-left corner
			// (Vector2.zero).
			s = Sprite.Create (tex, new Rect (0,0,tex.width, tex.height), Vector2.zero);
			targetToolImage.sprite = s;
			// The previous runtime sprite is destroyed before it is replaced, so this view holds
			// at most one created sprite.
			if (createdToolSprite != null)
				Destroy (createdToolSprite);
			createdToolSprite = s;
			targetToolImage.SetNativeSize ();

			// Restarts the slide-in from the off-screen position over 0.3 s.
			transform.localPosition = hideTargetPos;
			LeanTween.moveLocal (gameObject, showTargetPos, 0.3f);
		}

		//初始化贴图数据
		void InitPaintTexture(TallenorAssetData pData){

			// The result signal can carry other assets' materials; only the reply for the current
			// asset is used.
			if (pData.targetAssetId != tallenorAssetData.targetAssetId)
				return;

			// Only the first material's main texture is used, and it is passed on as a Texture2D.
			if (pData.targetMats [0] == null || pData.targetMats [0].mainTexture == null)
				return;
			
			targetTexture = (Texture2D)pData.targetMats [0].mainTexture;

			makeupSetupSignal.Dispatch (tallenorAssetData.targetCategoryType, targetTexture);
		}

		/// <summary>
		/// Requests the material at most once per Init; InitPaintTexture receives the reply.
		/// </summary>
		void InitPaintData(){
			
			if (finishedInitPaintData)
				return;

			finishedInitPaintData = true;

			requestMaterialSignal.Dispatch (tallenorAssetData);
		}



		public void OnPointerDown(PointerEventData eventData){

			InitPaintData ();
			soundManager.PlaySound (CustomSoundMapping.Map.CategoryItemButtonClick, SoundLayer.Main, false);
			//图片隐藏
			selfImage.enabled = false;
			// While the pointer is held, the tool is moved under parentTrans and its own image is
			// hidden. Raycast blocking is turned off so pointer events reach what lies beneath it.
			parentTrans.gameObject.SetActive (true);
			transform.SetParent (parentTrans);
			GetComponent<CanvasGroup>().blocksRaycasts = false;

			// Angles while held: 145° for Lipgloss, 305° for other categories.
			if (tallenorAssetData.targetCategoryType == AssetCategoryType.Makeup_Lipgloss) {
				transform.localEulerAngles = Vector3.forward * 145f; 
			}
			else{
				transform.localEulerAngles = Vector3.forward * 305f; 
			}

			// Places the tool at the pointer, then moves it by curToolPosOffSet in its own rotated
			// and scaled local space; OnDrag repeats this every frame.
			transform.position = uiCamera.ScreenToWorldPoint (eventData.position);
			transform.position = transform.TransformPoint (curToolPosOffSet); 

			//脸部朝前
			dressController.mCharacterController.MakeCharacterFaceToCamera(null, null);

			// Disabled while the tool is held and enabled again in OnPointerUp.
			capsuleCollider.enabled = false;
		}



		public void OnPointerUp(PointerEventData eventData){
			selfImage.enabled = true;
			parentTrans.gameObject.SetActive (false);
			transform.SetParent (recordParentTrans);
			GetComponent<CanvasGroup>().blocksRaycasts = true;

			capsuleCollider.enabled = true;

			// Snaps back to the visible slot without a tween.
			transform.localPosition = showTargetPos;

			if (tallenorAssetData.targetCategoryType == AssetCategoryType.Makeup_Lipgloss) {
				transform.localEulerAngles = Vector3.forward * 90f;
			}
			else{
				transform.localEulerAngles = Vector3.forward * -90f;
			}
		}

		public void OnBeginDrag(PointerEventData eventData){

			// Hides any tip and adds this category to listTipCategoryDatas once.
			showToolTipSignal.Dispatch(AssetCategoryType.None, false);
			gameData.isTipShow = false;

			if(!gameData.listTipCategoryDatas.Contains(tallenorAssetData.targetCategoryType))
			{
				gameData.listTipCategoryDatas.Add(tallenorAssetData.targetCategoryType);
			}



			// Eyeline and eyeshadow request animation 5 here and 6 at drag end; other categories
			// request 3 and 4.
			if (tallenorAssetData.targetCategoryType == AssetCategoryType.Makeup_Eyeline 
				|| tallenorAssetData.targetCategoryType == AssetCategoryType.Makeup_EyeShadow) {
				requestAnimSignal.Dispatch (dressController.mCurCharacterController.selfCharacterName, 5);
			}else{
				requestAnimSignal.Dispatch (dressController.mCurCharacterController.selfCharacterName, 3);
			}

			paintWorked = false;

		}

		public void OnDrag(PointerEventData eventData){

			transform.position = uiCamera.ScreenToWorldPoint (eventData.position);

			transform.position = transform.TransformPoint (curToolPosOffSet);

			// Screen point of the tool's tip, which is curToolRayPos taken in the tool's local
			// space. Because the tool was already shifted by the same offset, this point lies one
			// more offset away from the pointer.
			Vector3 toolWorldRayPos = uiCamera.WorldToScreenPoint (transform.TransformPoint (curToolRayPos));

		
			// No painting happens until the controller has a current step for the face or the
			// eyeshadow.
			if (makeupController.mCurrMakeupStepData == null && makeupController.mCurrEyeShadowMakeupStepData == null)
				return;

			if (tallenorAssetData.targetCategoryType != AssetCategoryType.Makeup_Eyeline && tallenorAssetData.targetCategoryType != AssetCategoryType.Makeup_EyeShadow) {
				// Cast from the main camera, not uiCamera, against the face's MeshCollider. A hit
				// paints at the hit UV; a miss ends the current stroke.
				Ray ray = Camera.main.ScreenPointToRay (toolWorldRayPos);

				MeshCollider meshCollider = makeupController.MakeupTargetTrans.GetComponent<MeshCollider> ();

				RaycastHit hitInfo;
				if (meshCollider.Raycast (ray, out hitInfo, Mathf.Infinity)) {
					
					makeupController.mMakeupKit.Paint (hitInfo.textureCoord);
					paintWorked = true;
				} else {
					makeupController.mMakeupKit.PaintEnd ();
				}
			} else {
				// Eyeline and eyeshadow paint on the separate eyeshadow mesh with its own kit.
				Ray ray = Camera.main.ScreenPointToRay (toolWorldRayPos);

				MeshCollider meshCollider = makeupController.MakeupEyeShadowTarget.GetComponent<MeshCollider>();

				RaycastHit hitInfo;
				if (meshCollider.Raycast (ray, out hitInfo, Mathf.Infinity)) {

				    makeupController.mMakeupEyeShadowKit.Paint (hitInfo.textureCoord);
					paintWorked = true;
				} else {
					makeupController.mMakeupEyeShadowKit.PaintEnd ();
				}
			}
		}

		public void OnEndDrag(PointerEventData eventData){

			if (tallenorAssetData.targetCategoryType == AssetCategoryType.Makeup_Eyeline 
				|| tallenorAssetData.targetCategoryType == AssetCategoryType.Makeup_EyeShadow) {
				requestAnimSignal.Dispatch (dressController.mCurCharacterController.selfCharacterName, 6);
			}else{
				requestAnimSignal.Dispatch (dressController.mCurCharacterController.selfCharacterName, 4);
			}

			// Rewards and records happen only if at least one drag frame hit the mesh.
			if(paintWorked){

				// changedDress keeps stars from being awarded twice for the same asset id.
				if(!dressController.changedDress.Contains(tallenorAssetData.targetAssetId))
				{
					int val = 0;
					// Example: makeupSceneTimes 2 gives 25 for a lockDefault asset, dispatched
					// with 7, or 13 otherwise, dispatched with 5. A value of 0 or 4 and above uses
					// the last entry, 18 or 5.
					if(tallenorAssetData.lockDefault){
						
						switch (gameRecord.makeupSceneTimes) {
						case 1:
							val = RVstarVale [0];
							break;
						case 2:
							val = RVstarVale [1];
							break;
						case 3:
							val = RVstarVale [2];
							break;
						default:
							val = RVstarVale [3];
							break;
						}
						mGenerateStarSingal.Dispatch (7, val);
			
					}else{
						
						switch (gameRecord.makeupSceneTimes) {
						case 1:
							val = starVale [0];
							break;
						case 2:
							val = starVale [1];
							break;
						case 3:
							val = starVale [2];
							break;
						default:
							val = starVale [3];
							break;
						}
						mGenerateStarSingal.Dispatch (5, val);

					}

					dressController.changedDress.Add(tallenorAssetData.targetAssetId);
				}

				categoryOverSignal.Dispatch(tallenorAssetData.targetCategoryType);

				// The two lists are handled as parallel lists: this category's existing entry is
				// removed from both at the same index, then the new asset is appended. This code
				// therefore keeps one entry per category, holding its latest asset.
				if(gameData.MakeupToolsRecordList.Contains(tallenorAssetData.targetCategoryType))
				{
					int temp = gameData.MakeupToolsRecordList.IndexOf(tallenorAssetData.targetCategoryType);

					gameData.MakeupToolsRecordList.Remove(tallenorAssetData.targetCategoryType);
					gameData.MakeupToolsRecordNameList.RemoveAt(temp);
				}

				gameData.MakeupToolsRecordNameList.Add(tallenorAssetData.targetAssetId);			
				gameData.MakeupToolsRecordList.Add(tallenorAssetData.targetCategoryType);			
			}
		}


		#region 拖拽时，所添加的位置偏移函数

		/// <summary>
		/// Per-category local offsets: EyeShadow and Lipstick (-80,0,0), Lipgloss (80,0,0), Eyeline
		/// (-100,0,0), Cheek (-70,0,0), any other category zero.
		/// </summary>
		Vector3 GetItemsDragOffSet(AssetCategoryType pTargetType){

			Vector3 recordTargetOffset = Vector3.zero;

			switch (pTargetType) {
			case AssetCategoryType.Makeup_EyeShadow:
				recordTargetOffset = Vector3.left * 80f;
				break;
			case AssetCategoryType.Makeup_Lipstick:
				recordTargetOffset = Vector3.left * 80f;
				break;
			case AssetCategoryType.Makeup_Lipgloss:
				recordTargetOffset = Vector3.right * 80f;
				break;
			case AssetCategoryType.Makeup_Eyeline:
				recordTargetOffset = Vector3.left * 100f;
				break;
			case AssetCategoryType.Makeup_Cheek:
				recordTargetOffset = Vector3.left * 70f;
				break;
			default:
				break;
			}

			return recordTargetOffset;
		}

		/// <summary>
		/// Returns the same table as GetItemsDragOffSet, so the ray point sits one more offset
		/// beyond the tool position.
		/// </summary>
		Vector3 GetItemsRayPos(AssetCategoryType pTargetType){

			Vector3 recordTargetOffset = Vector3.zero;

			switch (pTargetType) {
			case AssetCategoryType.Makeup_EyeShadow:
				recordTargetOffset = Vector3.left * 80f;
				break;
			case AssetCategoryType.Makeup_Lipstick:
				recordTargetOffset = Vector3.left * 80f;
				break;
			case AssetCategoryType.Makeup_Lipgloss:
				recordTargetOffset = Vector3.right * 80f;
				break;
			case AssetCategoryType.Makeup_Eyeline:
				recordTargetOffset = Vector3.left * 100f;
				break;
			case AssetCategoryType.Makeup_Cheek:
				recordTargetOffset = Vector3.left * 70f;
				break;
			default:
				break;
			}
			return recordTargetOffset;
		}
		#endregion

		/// <summary>
		/// Every listed category hides at x=200 and shows at x=-440, differing only in y (100, 120
		/// or 130). Unlisted categories keep the previous positions. The returned vector is always
		/// zero, and callers ignore it.
		/// </summary>
		Vector3 SetItemToolAnimPos(AssetCategoryType pTargetType){

			Vector3 recordTargetOffset = Vector3.zero;

			switch (pTargetType) {
			case AssetCategoryType.Makeup_EyeShadow:
				hideTargetPos = new Vector3 (200f, 100f, 0f);
				showTargetPos = new Vector3 (-440f, 100f, 0f);
				break;
			case AssetCategoryType.Makeup_Lipstick:
				hideTargetPos = new Vector3 (200f, 120f, 0f);
				showTargetPos = new Vector3 (-440f, 120f, 0f);
				break;
			case AssetCategoryType.Makeup_Lipgloss:
				hideTargetPos = new Vector3 (200f, 130f, 0f);
				showTargetPos = new Vector3 (-440f, 130f, 0f);
				break;
			case AssetCategoryType.Makeup_Eyeline:
				hideTargetPos = new Vector3 (200f, 130f, 0f);
				showTargetPos = new Vector3 (-440f, 130f, 0f);
				break;
			case AssetCategoryType.Makeup_Cheek:
				hideTargetPos = new Vector3 (200f, 100f, 0f);
				showTargetPos = new Vector3 (-440f, 100f, 0f);
				break;
			default:
				break;
			}

			return recordTargetOffset;
		}


	}
}
