/*
 * Spa tool that works while it is held down, not by being dropped somewhere. OnPointerDown lifts
 * the tool onto the drag parent, restyles it, sets startOperation and so starts the particle
 * effect. Update then fills processBarImage each frame, while OnDrag keeps the tool on the
 * pointer. OnPointerUp puts everything back and clears the bar. If the category is finished and
 * recorded in gameData, it then either hides the plate or selects the next category. The bar's
 * fill is the only store of progress, and a hidden bar reads as zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using UnityEngine.UI;
namespace TabTale.Zenmenia
{
	public class GameSpaDragItemView : GameView,IPointerDownHandler,IPointerUpHandler,IBeginDragHandler,IDragHandler, IEndDragHandler {

		public AssetCategoryType targetCategoryType;
		/// <summary>
		/// Objects hidden while the tool is held and shown again on release.
		/// </summary>
		public GameObject[] hideObjs;
		public Vector3 changeScale = Vector3.one;

		/// <summary>
		/// Offset in the tool's local space, applied after the tool is moved to the pointer.
		/// toolRayPos is the local point from which the particle effect is placed.
		/// </summary>
		public Vector3 toolPosOffSet;
		public Vector3 toolRayPos;
		private Vector3 recordScale;
		private Vector3 recordPos;
		private Vector3 recordEurAngle;
		public Vector3 changeAngle;
		private Image dragParentImage;
		private Transform recordParentTrans;
		public Image processBarImage;
		public ParticleSystem targetParticleEffect;
		/// <summary>
		/// Depth added to the projected screen point, so the particle camera places the effect this
		/// far in front of itself.
		/// </summary>
		public float targetWorldPosZ;
		private Camera particleCamera;
		private Camera uiCamera;
		public bool useNewSprite;
		private Sprite recordSprite;
		public Sprite changeSprite;
		/// <summary>
		/// Set once when the bar first fills and never cleared, so the over signal is sent only
		/// once per tool.
		/// </summary>
		private bool isCategoryFinished;
		private bool startOperation;

        [Inject]
		public GameMakeupController makeupController{ get; set; }
        [Inject]
        public GamePlayerDressController dressController { get; set; }
		[Inject]
		public RequestPlayAnimSignal requestAnimSignal{ get; set; }
		[Inject]
		public GameData gameData{ get; set; }
		[Inject]
		public SoundManager soundManager{ get; set; }
		[Inject]
		public SpaCleanMainPaintSignal cleanMainPaintSignal{ get; set; }
		[Inject]
		public ShowOrHideSpaPlateSignal showSpaPlateSignal{ get; set; }
		[Inject]
		public UICategoryButtonSelectByNameSignal buttonSelectByNameSignal{ get; set; }
		[Inject]
		public SpaCategoryOverSignal spaCategoryOverSignal{ get; set; }

		#region implemented abstract members of GameView

		protected override void OnRegister ()
		{
			base.OnRegister ();
			recordScale = transform.localScale;
			recordPos = transform.localPosition;
			recordEurAngle = transform.localEulerAngles;
			recordParentTrans = transform.parent;
			recordSprite = GetComponent<Image>().sprite;
			particleCamera = GameObject.FindWithTag("Camera_Particel").GetComponent<Camera>();
			dragParentImage = GameObject.Find ("Spa_ToolsDragParent").GetComponent<Image>();
			uiCamera = GameObject.FindWithTag ("UICamera").GetComponent<Camera> ();
			InitDragDatas ();
			SetProcessBarValue (0);
		}

		protected override void OnUnRegister ()
		{
			dragParentImage = null;
			recordParentTrans = null;
			// Takes this transform out of the shared nose-strip list in gameData.
			gameData.listNoseStripTrans.Remove (transform);
			base.OnUnRegister ();
		}

		#endregion

		private void Update()
		{
			if (startOperation) {
				// Projects the tool's toolRayPos point through the UI camera to screen space, then
				// back out through the particle camera at targetWorldPosZ, so the 3D effect
				// follows the 2D tool.
				Vector3 screenPos = uiCamera.WorldToScreenPoint (transform.TransformPoint (toolRayPos)) + Vector3.forward * targetWorldPosZ;
				Vector3 worldPos = particleCamera.ScreenToWorldPoint (screenPos);
				targetParticleEffect.transform.position = worldPos;
				if (!targetParticleEffect.isPlaying) {
					targetParticleEffect.Play ();
					PlaySoundEffect (true);
				}
				switch (targetCategoryType) {
				case AssetCategoryType.Spa_Perfume:
					// Perfume fills at 0.4 per second of holding, so it is full after 2.5 seconds.
					// The clamp lands it on exactly 1, which lets the equality test end it.
					if (GetProcessBarValue != 1f) {
						float tValue = GetProcessBarValue + Time.deltaTime * 0.4f;
						tValue = Mathf.Clamp (tValue, 0f, 1f);
						SetProcessBarValue (tValue);
					} else {
						if (isCategoryFinished == false) {
							isCategoryFinished = true;
							spaCategoryOverSignal.Dispatch (targetCategoryType);
						}
					}
					break;
				case AssetCategoryType.Spa_Steam:
					if (GetProcessBarValue != 1f) {
						// Steam advances only while a ray from the main camera, through the screen
						// point of the tool's local (0, 100, 0), hits the makeup target's
						// MeshCollider. At 0.3 per second it needs about 3.3 seconds on target.
						screenPos = new Vector3 (0, 100, 0);
						Ray tRay = Camera.main.ScreenPointToRay (uiCamera.WorldToScreenPoint (transform.TransformPoint(screenPos)));
						MeshCollider tCollider = makeupController.MakeupTargetTrans.GetComponent<MeshCollider> ();
						RaycastHit tHit;
						if (tCollider.Raycast (tRay, out tHit, Mathf.Infinity)) {
							float tValue = GetProcessBarValue + Time.deltaTime * 0.3f;
							tValue = Mathf.Clamp (tValue, 0f, 1f);
							SetProcessBarValue (tValue);
						}
					} else {
						if (isCategoryFinished == false) {
							isCategoryFinished = true;
							// The main paint is cleaned only if gameData does not already list
							// this category as over.
							if (!gameData.listSpaOverCategory.Contains (targetCategoryType)) {
								Debug.Log ("steam");
								cleanMainPaintSignal.Dispatch (targetCategoryType, true);
							}
							spaCategoryOverSignal.Dispatch (targetCategoryType);
						}
					}
					break;
				}
			}
		}

		#region IPointerDownHandler implementation

		public void OnPointerDown (PointerEventData eventData)
		{
			SetDragToolParent (true);
			HideTargetObjs (true);
			ChangeSprite (true);
			ChangeTransform (true, eventData.position);
			// Keeps the held tool from catching raycasts, so it does not block objects under it
			// while it is moved.
			GetComponent<CanvasGroup> ().blocksRaycasts = false;
            dressController.mCurCharacterController.MakeCharacterFaceToCamera();
            startOperation = true;
			// A tiny positive value makes the bar visible. Release sets it back to 0, so progress
			// starts over with every press.
			SetProcessBarValue (0.001f);
			requestAnimSignal.Dispatch (dressController.mCurCharacterController.selfCharacterName, 5);
		}

		#endregion

		#region IPointerUpHandler implementation

		public void OnPointerUp (PointerEventData eventData)
		{
			SetDragToolParent (false);
			HideTargetObjs (false);
			ChangeSprite (false);
			GetComponent<CanvasGroup> ().blocksRaycasts = true;
			startOperation = false;
			SetProcessBarValue (0);
			targetParticleEffect.Stop ();
			PlaySoundEffect (false);
			ChangeTransform (false, recordPos);
            // Perfume sends animation id 9 before the id 6 that every release sends.
            if(targetCategoryType == AssetCategoryType.Spa_Perfume)
            {
                requestAnimSignal.Dispatch(dressController.mCurCharacterController.selfCharacterName, 9);
            }
            requestAnimSignal.Dispatch (dressController.mCurCharacterController.selfCharacterName, 6);
			ProcessCategoryOver ();
		}

		#endregion

		private void InitDragDatas()
		{
			switch (targetCategoryType) {
			case AssetCategoryType.Spa_Perfume:
				if (targetParticleEffect == null) {
					targetParticleEffect = GameObject.Find ("particle_spa_perfume").GetComponent<ParticleSystem> ();
				}
				break;
			case AssetCategoryType.Spa_Steam:
				if (targetParticleEffect == null) {
					targetParticleEffect = GameObject.Find ("particle_spa_steam").GetComponent<ParticleSystem> ();
				}
				break;
			}
		}

		private void HideTargetObjs(bool pStatus)
		{
			for (int i = 0; i < hideObjs.Length; i++) {
				hideObjs [i].SetActive (!pStatus);
			}
		}

		private void SetDragToolParent(bool pStatus)
		{
			dragParentImage.enabled = pStatus;
			Transform targetParentTrans = pStatus ? dragParentImage.transform : recordParentTrans;
			transform.SetParent (targetParentTrans);
		}

		private void SetProcessBarValue(float pValue)
		{
			// A value of 0 or less hides the bar, and GetProcessBarValue then reads it as 0.
			processBarImage.gameObject.SetActive (pValue > 0);
			processBarImage.fillAmount = pValue;
		}

		private void ChangeSprite(bool pStatus)
		{
			if (!useNewSprite) {
				return;
			}
			GetComponent<Image> ().sprite = pStatus ? changeSprite : recordSprite;
			GetComponent<Image> ().SetNativeSize ();
		}

		#region IDragHandler implementation

		public void OnDrag (PointerEventData eventData)
		{
			transform.position = uiCamera.ScreenToWorldPoint(eventData.position);
			// This second step shifts the tool by toolPosOffSet, measured in its own already
			// scaled and rotated local space.
			transform.position = transform.TransformPoint (toolPosOffSet);
		}

		#endregion

		#region IEndDragHandler implementation

		/// <summary>
		/// Left empty: OnPointerDown and OnPointerUp handle setup and teardown.
		/// </summary>
		public void OnEndDrag (PointerEventData eventData)
		{

		}

		#endregion

		#region IBeginDragHandler implementation

		public void OnBeginDrag (PointerEventData eventData)
		{
		}

		#endregion

		private void ChangeTransform(bool pStatus,Vector3 pPos)
		{
			// On press, scale, angle and pointer position are applied together. On release, the
			// values saved in OnRegister are restored.
			transform.localScale = pStatus ? changeScale : recordScale;
			transform.localEulerAngles = pStatus ? changeAngle : recordEurAngle;
			if (pStatus) {
				transform.position = uiCamera.ScreenToWorldPoint (pPos);
				transform.position = transform.TransformPoint (toolPosOffSet);
			} else {
				transform.localPosition = recordPos;
			}
		}

		private float GetProcessBarValue
		{
			get{
				return processBarImage.gameObject.activeSelf ? processBarImage.fillAmount : 0f;
			}
		}

		private void ProcessCategoryOver()
		{
			// Continues only if gameData.listSpaOverCategory contains this category and this tool
			// has filled its bar; otherwise releasing does nothing more.
			if (!gameData.listSpaOverCategory.Contains(targetCategoryType) || isCategoryFinished == false) {
				return;
			}
			requestAnimSignal.Dispatch (dressController.mCurCharacterController.selfCharacterName, 2);
			// Perfume ends by hiding the plate. Any other category moves the selection on to the
			// category name that gameData returns as next.
			if (targetCategoryType == AssetCategoryType.Spa_Perfume) {
				showSpaPlateSignal.Dispatch (false, targetCategoryType);
				return;
			}
			buttonSelectByNameSignal.Dispatch (gameData.GetNextSpaCategoryName(targetCategoryType));
		}

		private void PlaySoundEffect(bool pStatus)
		{
			// No sound plays when the music layer is muted or when the effect has no AudioSource.
			if (soundManager.IsLayerMuted (SoundLayer.Music)) {
				return;
			}
			if (targetParticleEffect.GetComponent<AudioSource>() == null) {
				return;
			}
			if (pStatus) {
				targetParticleEffect.GetComponent<AudioSource> ().Play ();
			} else {
				targetParticleEffect.GetComponent<AudioSource> ().Stop ();
			}

		}
	}
}
