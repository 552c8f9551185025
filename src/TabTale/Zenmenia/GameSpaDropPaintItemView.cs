/*
 * Drives a paint tool that is pressed, dragged and released onto a fixed spot, then dragged away
 * later to finish its spa category. The first release tweens the tool to targetPutPos and sends
 * the clean-paint signal. It also hides the other tools registered in gameData.listNoseStripTrans
 * and, after a four-second pause, blinks the image on the tool's first child. From then on
 * startShowEffect stays true: presses only play a sound and releases are ignored. The next drag
 * stops the blink and reports the category over once; drag end hides the tool and advances to the
 * next category if that category is recorded as over.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace TabTale.Zenmenia
{
	public class GameSpaDropPaintItemView : GameView, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public AssetCategoryType targetCategoryType;
		public GameObject[] hideObjs;
		/// <summary>
		/// Local position, in the original parent, that the tool tweens to on release.
		/// </summary>
		public Vector3 targetPutPos = Vector3.zero;

		private Vector3 recordScale;
		private Vector3 recordPos;
		public Vector3 toolPosOffSet;
		public Vector3 toolRayPos;
		private Vector3 recordEurAngle;
		public Vector3 changeScale = Vector3.one;
		public Vector3 changeAngle;

		private Image dragParentImage;
		private Transform recordParentTrans;
		private Image selfImage;
		/// <summary>
		/// Keeps categoryOverSignal to at most one dispatch per instance.
		/// </summary>
		private bool isCategoryFinished;
		private Camera uiCamera;

		/// <summary>
		/// Set after placement and never cleared; switches the pointer handlers from placing the
		/// tool to removing it.
		/// </summary>
		private bool startShowEffect;
		/// <summary>
		/// Set by the next drag; ends the blink loop.
		/// </summary>
		private bool stopShowEffect;

		#region Injected Variables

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
		public ShowOrHideSpaPlateSignal showOrHideSpaPlateSignal {
			get;
			set;
		}
		[Inject]
		public UICategoryButtonSelectByNameSignal buttonSelectByNameSignal {
			get;
			set;
		}
		[Inject]
		public SpaCleanMainPaintSignal cleanMainPaintSignal {
			get;
			set;
		}
		[Inject]
		public SpaCategoryOverSignal categoryOverSignal {
			get;
			set;
		}

		[Inject]
		public ShowOrHideToolTipSignal showToolTipSignal
		{
			get;
			set;
		}

		[Inject]
		public SoundManager soundManager
		{
			get;
			set;
		}


		#endregion

		protected override void OnRegister ()
		{
			base.OnRegister ();

			recordScale = transform.localScale;
			recordPos = transform.localPosition;
			recordEurAngle = transform.localEulerAngles;
			recordParentTrans = transform.parent;

			// Adds this transform to the shared list that ProcessSpecialTools uses to hide the
			// other tools.
			InitPutToolsData ();
			InitTipData ();

			dragParentImage = GameObject.Find ("Spa_ToolsDragParent").GetComponent<Image> ();
			// Needs a first child carrying an Image; that image is the one that blinks.
			selfImage = transform.GetChild (0).GetComponent<Image> ();
			uiCamera = GameObject.FindWithTag ("UICamera").GetComponent<Camera> ();
			showOrHideSpaPlateSignal.AddListener (ShowOrHideSpaPlateEvent);

		}
		protected override void OnUnRegister ()
		{
			dragParentImage = null;
			recordParentTrans = null;

			showOrHideSpaPlateSignal.RemoveListener (ShowOrHideSpaPlateEvent);
			gameData.listNoseStripTrans.Remove (transform);
			HideTipData ();
			base.OnUnRegister ();
		}

		#region ..  IPointerDownHandler Methods

		/// <summary>
		/// The click sound plays even when the press is then ignored.
		/// </summary>
		public void OnPointerDown(PointerEventData eventData)
		{
			soundManager.PlaySound (CustomSoundMapping.Map.CategoryItemButtonClick);
			if (startShowEffect)
				return;
			
			SetDragToolParent (true);
			// HideTargetObjs inverts its flag, so true deactivates hideObjs.
			HideTargetObjs (true);
			ChangeTransform (true, eventData.position);
			GetComponent<CanvasGroup> ().blocksRaycasts = false;
			dressController.mCurCharacterController.MakeCharacterFaceToCamera ();
			requestAnimSignal.Dispatch (dressController.mCurCharacterController.selfCharacterName, (int)SpaStrType.AnimDrugClean);

		}

		#endregion

		#region ..  IPointerUpHandler Methods

		public void OnPointerUp(PointerEventData eventData)
		{
			if (startShowEffect)
				return;

			// Runs before placement, so the tooltip closes on the first release.
			FinishedTip ();
			SetDragToolParent (false);

			// The clean-paint signal is sent only once the 0.2 s tween ends.
			LeanTween.moveLocal (gameObject, targetPutPos, 0.2f).setOnComplete (()=>
				{
					ProcessCleanMainMaskPaint ();
				});
			gameData.spaDropItemInUse = true;
			requestAnimSignal.Dispatch (dressController.mCurCharacterController.selfCharacterName, (int)SpaStrType.AnimDrugSqueeze);
			StartCoroutine (ProcessSpecialTools ());
		}

		#endregion

		#region ..  IBeginDragHandler Methods
		/// <summary>
		/// After placement, starting a drag ends the blink, and isCategoryFinished keeps the
		/// category-over report to one dispatch.
		/// </summary>
		public void OnBeginDrag(PointerEventData eventData)
		{
			if (startShowEffect)
			{
				stopShowEffect = true;
				soundManager.PlaySound (CustomSoundMapping.Map.Nosestripdown);
				if (!isCategoryFinished)
				{
					isCategoryFinished = true;
					categoryOverSignal.Dispatch (targetCategoryType);
				}
			}

		}

		#endregion

		#region ..  IDragHandler Methods

		public void OnDrag(PointerEventData eventData)
		{
			transform.position = uiCamera.ScreenToWorldPoint (eventData.position);
			transform.position = transform.TransformPoint (toolPosOffSet);

		}

		#endregion

		#region ..  IEndDragHandler Methods

		/// <summary>
		/// Hides the whole parent, not just the tool, then advances only if gameData already lists
		/// the category as over.
		/// </summary>
		public void OnEndDrag(PointerEventData eventData)
		{
			if (startShowEffect)
			{
				gameData.spaDropItemInUse = false;
				transform.parent.localScale = Vector3.zero;
				ProcessCategoryOver ();
			}

		}

		#endregion


		#region ..  Private Methods

		private void InitPutToolsData()
		{
			gameData.listNoseStripTrans.Add (transform);	
		}

		/// <summary>
		/// Arguments are ignored; any plate signal hides this tool and requests the particle
		/// animation.
		/// </summary>
		private void ShowOrHideSpaPlateEvent(bool pIsShow,AssetCategoryType pCategoryType)
		{
			gameData.spaDropItemInUse = false;
			transform.localScale = Vector3.zero;
			requestAnimSignal.Dispatch (dressController.mCurCharacterController.selfCharacterName, (int)SpaStrType.AnimParticleShow);
		}

		private void ProcessCleanMainMaskPaint()
		{
			cleanMainPaintSignal.Dispatch (targetCategoryType, true);
		}

		/// <summary>
		/// Waits one frame before making this tool touchable and entering the removal phase, then
		/// blinks it. Timeline: nothing changes for the first 4 s; after that the alpha flips every
		/// 0.5 s until stopShowEffect is set, and the image is then reset to opaque white.
		/// </summary>
		private IEnumerator ProcessSpecialTools()
		{
			foreach (var item in gameData.listNoseStripTrans)
			{
				if (transform != item)
				{
					// Zero scale on each other tool's parent hides that tool together with its
					// parent's other children.
					item.parent.localScale = Vector3.zero;
				}
			}
			soundManager.PlaySound (CustomSoundMapping.Map.PimpleSwab);

			yield return new WaitForEndOfFrame ();
			GetComponent<CanvasGroup> ().blocksRaycasts = true;

			startShowEffect = true;

			float timeDuration = Time.time + 4f;
			bool colorStatus = false;
			while (startShowEffect && !stopShowEffect)
			{
				if (timeDuration < Time.time)
				{
					timeDuration = Time.time + 0.5f;
					Color pColor = selfImage.color;
					pColor.a = colorStatus ? 255 : 0;
					selfImage.color = pColor;
					colorStatus = !colorStatus;
				}
				yield return new WaitForEndOfFrame ();
			}

			selfImage.color = Color.white;
		}
			

		private void HideTargetObjs(bool pStatus)
		{
			for (int i = 0; i < hideObjs.Length; i++)
			{
				hideObjs [i].SetActive (!pStatus);
			}
		}

		private void SetDragToolParent(bool pStatus)
		{
			dragParentImage.enabled = pStatus;
			Transform pTrans = pStatus ? dragParentImage.transform : recordParentTrans;
			transform.SetParent (pTrans);
		}

		private void ChangeTransform(bool pStatus, Vector3 pPos)
		{
			transform.localScale = pStatus ? changeScale : recordScale;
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

		/// <summary>
		/// Does nothing unless gameData.listSpaOverCategory already holds this category; otherwise
		/// plays the effect animation and selects the next category's button by name.
		/// </summary>
		private void ProcessCategoryOver()
		{
			if (!gameData.listSpaOverCategory.Contains (targetCategoryType))
			{
				return;
			}
			requestAnimSignal.Dispatch (dressController.mCurCharacterController.selfCharacterName,(int)SpaStrType.AnimEffect);

			buttonSelectByNameSignal.Dispatch (gameData.GetNextSpaCategoryName (targetCategoryType));
		}

		private void InitTipData()
		{
			// The tooltip and tip animation appear only for categories not yet in
			// listTipCategoryDatas.
			if (!gameData.listTipCategoryDatas.Contains (targetCategoryType))
			{
				showToolTipSignal.Dispatch (targetCategoryType, true);
				gameData.isTipShow = true;
				requestAnimSignal.Dispatch (dressController.mCurCharacterController.selfCharacterName, (int)SpaStrType.AnimDrugTip);
			}
		}


		/// <summary>
		/// Always dispatches the hide, OnUnRegister included, whether or not a tip was shown.
		/// </summary>
		private void HideTipData()
		{
			gameData.isTipShow = false;
			showToolTipSignal.Dispatch (targetCategoryType, false);
		}

		/// <summary>
		/// The first call for a category records it and closes the tip; later calls do nothing.
		/// </summary>
		private void FinishedTip()
		{
			if (!gameData.listTipCategoryDatas.Contains (targetCategoryType))
			{
				gameData.listTipCategoryDatas.Add (targetCategoryType);
				HideTipData ();
			}

		}

		#endregion

	}

}
