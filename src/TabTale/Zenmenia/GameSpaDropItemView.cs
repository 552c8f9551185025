/*
 * Lets the player press a spa mask tool, drag it under the pointer and drop it into the nearer of
 * two shared slots held in gameData.listSpaPutPos. Pressing lifts the tool under a common drag
 * parent, hides hideObjs and turns off its raycast blocking; releasing restores the parent, shows
 * hideObjs and snaps the tool into a slot, removing that slot from the list. A nozzle status of
 * true, or any plate signal, frees the tool again. If a slot is left at that point, it refills the
 * slots and restores the tool's pose; if not, it hides the tool.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace TabTale.Zenmenia
{
	public class GameSpaDropItemView : GameView,IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		
		/// <summary>
		/// Only AssetCategoryType.Spa_Mask is handled in the switches below; with any other value,
		/// release neither snaps the tool nor claims a slot.
		/// </summary>
		public AssetCategoryType targetCategoryType;
		/// <summary>
		/// Deactivated while the tool is held and reactivated on release.
		/// </summary>
		public GameObject[] hideObjs;

		private Vector3 recordScale;
		private Vector3 recordPos;
		/// <summary>
		/// Offset in the tool's own local space, so the tool's current rotation and scale affect
		/// where it lands relative to the pointer.
		/// </summary>
		public Vector3 toolPosOffSet;
		public Vector3 toolRayPos;
		private Vector3 recordEurAngle;
		public Vector3 changeScale = Vector3.one;
		public Vector3 changeAngle;

		private Image dragParentImage;
		private Transform recordParentTrans;
		private Camera uiCamera;

		#region Injected Variables
		[Inject]
		public GameMakeupController makeupController
		{
			get;
			set;
		}

		[Inject]
		public GamePlayerDressController dressController {
			get;
			set;
		}
		[Inject]
		public RequestPlayAnimSignal requestAnimSignal {
			get;
			set;
		}
		[Inject]
		public GameData gameData {
			get;
			set;
		}
		[Inject]
		public SpaNozzleStatusSignal nozzleStatusSignal {
			get;
			set;
		}
		[Inject]
		public ShowOrHideSpaPlateSignal showOrHideSpaPlateSignal {
			get;
			set;
		}
		[Inject]
		public SoundManager soundManager {
			get;
			set;
		}


		#endregion

		protected override void OnRegister ()
		{
			base.OnRegister ();

			// Original pose and parent, restored when the tool goes back to its place.
			recordScale = transform.localScale;
			recordPos = transform.localPosition;
			recordEurAngle = transform.localEulerAngles;
			recordParentTrans = transform.parent;

			// For Spa_Mask this replaces the shared slot list with both slots, so every
			// registering instance resets it.
			InitPutToolsData ();
			dragParentImage = GameObject.Find ("Spa_ToolsDragParent").GetComponent<Image> ();
			uiCamera = GameObject.FindWithTag ("UICamera").GetComponent<Camera> ();

			nozzleStatusSignal.AddListener (SpaNozzleStatusEvent);
			showOrHideSpaPlateSignal.AddListener (ShowOrHideSpaPlateEvent);
		}
		protected override void OnUnRegister ()
		{
			dragParentImage = null;
			recordParentTrans = null;

			nozzleStatusSignal.RemoveListener (SpaNozzleStatusEvent);
			showOrHideSpaPlateSignal.RemoveListener (ShowOrHideSpaPlateEvent);

			gameData.listNoseStripTrans.Remove (transform);
			base.OnUnRegister ();
		}

		#region ..  IPointerDownHandler Methods

		/// <summary>
		/// Lifts the tool to 80% of changeScale at the pointer and stops it blocking raycasts, so
		/// pointer hits reach what lies beneath while it is held.
		/// </summary>
		public void OnPointerDown(PointerEventData eventData)
		{
			soundManager.PlaySound (CustomSoundMapping.Map.Cucumber);
			SetDragToolParent (true);
			HideTargetObjs (false);
			ChangeTransform (true, eventData.position);
			GetComponent<CanvasGroup> ().blocksRaycasts = false;
			dressController.mCurCharacterController.MakeCharacterFaceToCamera ();
		}

		#endregion

		#region ..  IPointerUpHandler Methods
		public void OnPointerUp(PointerEventData eventData)
		{
			// The parent is restored first, so the localPosition read in ProsscessPutTools is
			// relative to the original parent, the same space as the slots.
			SetDragToolParent (false);
			HideTargetObjs (true);
			ProsscessPutTools ();
		}

		#endregion

		#region ..  IBeginDragHandler Methods

		public void OnBeginDrag(PointerEventData eventData)
		{
			switch (targetCategoryType)
			{
				case AssetCategoryType.Spa_Mask:
					requestAnimSignal.Dispatch (dressController.mCurCharacterController.selfCharacterName, (int)SpaStrType.AnimMaskSpray);
					break;
			}
		}

		#endregion

		#region ..  IDragHandler Methods

		public void OnDrag(PointerEventData eventData)
		{
			// ScreenToWorldPoint gives the pointer in world space; TransformPoint then adds
			// toolPosOffSet through the tool's own transform.
			transform.position = uiCamera.ScreenToWorldPoint (eventData.position);
			transform.position = transform.TransformPoint (toolPosOffSet);
		}

		#endregion

		#region ..  IEndDragHandler Methods

		public void OnEndDrag(PointerEventData eventData)
		{
		}

		#endregion

		#region ..  Private Methods

		private void InitPutToolsData()
		{
			switch (targetCategoryType)
			{
				case AssetCategoryType.Spa_Mask:
					gameData.listSpaPutPos = new List<Vector3> ();
					gameData.listSpaPutPos.Add (new Vector3 (-190f, 335f, 0f));
					gameData.listSpaPutPos.Add (new Vector3 (-385f, 335f, 0f));
					break;

			}
		}

		/// <summary>
		/// Picks the slot whose x is nearest the release point and claims it. Example: release at
		/// local x -250 gives distances 60 and 135, so (-190, 335) is chosen and one slot remains.
		/// With an empty list, targetPutPos stays Vector3.zero, the Remove call matches nothing and
		/// the tool tweens to the origin.
		/// </summary>
		private void ProsscessPutTools()
		{
			Vector3 targetPutPos = Vector3.zero;

			switch (targetCategoryType)
			{
				case AssetCategoryType.Spa_Mask:
					// Starting bound: a slot more than 1000 away on x is never chosen.
					float disMageMin = 1000;
					foreach (Vector3 pos in gameData.listSpaPutPos)
					{
						float disMageTemp = Mathf.Abs (pos.x - transform.localPosition.x);
						if (disMageTemp < disMageMin)
						{
							targetPutPos = pos;
							disMageMin = disMageTemp;
						}

					}
					gameData.listSpaPutPos.Remove (targetPutPos);


					LeanTween.moveLocal (gameObject, targetPutPos, 0.2f);
					gameData.spaDropItemInUse = true;
					requestAnimSignal.Dispatch (dressController.mCurCharacterController.selfCharacterName, (int)SpaStrType.AnimMaskSpray);
					break;
			}
		}

		/// <summary>
		/// Only a true status acts. If a slot is still unclaimed, both slots are restored and the
		/// tool returns to its recorded pose and becomes touchable; otherwise the tool is hidden by
		/// zero scale.
		/// </summary>
		private void SpaNozzleStatusEvent(bool pStatus)
		{
			if (pStatus)
			{
				gameData.spaDropItemInUse = false;
				switch (targetCategoryType)
				{
					case AssetCategoryType.Spa_Mask:
						if (gameData.listSpaPutPos.Count > 0)
						{
							InitPutToolsData ();
							// The position argument is ignored on this branch; recordPos is used.
							ChangeTransform (false, recordPos);
							GetComponent<CanvasGroup> ().blocksRaycasts = true;
						}
						else
						{
							transform.localScale = Vector3.zero;
						}
						break;

				}

			}

		}

		/// <summary>
		/// Both arguments are ignored: any plate signal resets the tool as a true nozzle status
		/// would, then requests the particle animation.
		/// </summary>
		private void ShowOrHideSpaPlateEvent(bool pIsShow,AssetCategoryType pCategoryType)
		{
			SpaNozzleStatusEvent (true);
			requestAnimSignal.Dispatch (dressController.mCurCharacterController.selfCharacterName, (int)SpaStrType.AnimParticleShow);
		}


		private void HideTargetObjs(bool pStatus)
		{
			for (int i = 0; i < hideObjs.Length; i++)
			{
				hideObjs [i].SetActive (pStatus);
			}
		}

		/// <summary>
		/// The drag parent's Image is enabled only while a tool is held.
		/// </summary>
		private void SetDragToolParent(bool pStatus)
		{
			dragParentImage.enabled = pStatus;
			Transform pTrans = pStatus ? dragParentImage.transform : recordParentTrans;
			transform.SetParent (pTrans);
		}
	
		/// <summary>
		/// True applies the held pose (0.8 times changeScale, changeAngle, pointer plus offset);
		/// false restores the recorded scale, angle and local position. Scale and angle are set
		/// before the offset so that TransformPoint uses them.
		/// </summary>
		private void ChangeTransform(bool pStatus, Vector3 pPos)
		{
			transform.localScale = pStatus ? changeScale * 0.8f : recordScale;
			transform.localEulerAngles = pStatus ? changeAngle : recordEurAngle;

			if (pStatus)
			{
				transform.position = uiCamera.ScreenToWorldPoint (pPos);
				transform.position = transform.TransformPoint (toolPosOffSet);
			}
			else
			{
				transform.localPosition = recordPos;
			}
		}


		#endregion

	}
}
