/*
 * A draggable spa tool that paints on or erases from the character's face texture and tracks which
 * target spots on the face have been treated. While the tool is held it is moved onto a drag layer
 * and follows the pointer. On each drag frame, a point on the tool is projected to the screen and
 * ray-cast against the face's MeshCollider, and the hit UV is painted and compared with target UV
 * lists stored in the shared gameData. Pointer down sets up the transform and the makeup kits,
 * first with InitMainMakeupKitData and then with InitPaintData; pointer up restores the resting
 * state. When a target list runs out, signals mark the category as over, and OnEndDrag then
 * selects the next category's button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

namespace TabTale.Zenmenia
{
    public class GameSpaPaintItemView : GameView, UnityEngine.EventSystems.IEventSystemHandler, UnityEngine.EventSystems.IPointerDownHandler, UnityEngine.EventSystems.IPointerUpHandler, UnityEngine.EventSystems.IBeginDragHandler, UnityEngine.EventSystems.IDragHandler, UnityEngine.EventSystems.IEndDragHandler
    {
        /// <summary>
        /// Chooses the branch taken in almost every switch here: target list, canvas layer, brush,
        /// fill mode, sounds and tips.
        /// </summary>
        public AssetCategoryType targetCategoryType;
        /// <summary>
        /// These objects are deactivated while the tool is held and reactivated on pointer up.
        /// </summary>
        public GameObject[] hideObjs;
        /// <summary>
        /// The resting scale, position, angles and parent are captured once in OnRegister and
        /// restored on pointer up.
        /// </summary>
        private Vector3 recordScale;
        private Vector3 recordPos;
        public Vector3 changeScale = Vector3.one;
        /// <summary>
        /// Offset in the tool's own local space, applied after the tool is placed at the pointer,
        /// so the tool sits away from the touch point.
        /// </summary>
        public Vector3 toolPosOffSet;
        /// <summary>
        /// Local point on the tool whose screen projection is the ray origin for painting, in
        /// effect the tool's working tip.
        /// </summary>
        public Vector3 toolRayPos;
        private Vector3 recordEurAngle;
        /// <summary>
        /// Local euler angles used while the tool is held; for Spa_Pimple they are re-applied at
        /// begin drag.
        /// </summary>
        public Vector3 changeAngle;
        /// <summary>
        /// Image on the "Spa_ToolsDragParent" object; it is enabled and used as the tool's parent
        /// only while the tool is held.
        /// </summary>
        private UnityEngine.UI.Image dragParentImage;
        private Transform recordParentTrans;
        private CapsuleCollider capsuleCollider;
        public Texture2D brushMask;
        public Texture2D eraseMask;
        /// <summary>
        /// Used both as the paint mask and as the pattern texture; for pimple categories with Bella
        /// it is replaced at registration by a texture loaded from Resources.
        /// </summary>
        public Texture2D canvasMask;
        /// <summary>
        /// Set once a category's targets are used up; ProcessCategoryOver needs it, and for
        /// Pouch/Concealer it stops the over signal from firing twice.
        /// </summary>
        private bool isCategoryFinished;
        /// <summary>
        /// The particle and its camera are looked up only for Spa_Pimple and Spa_PimpleSwab.
        /// </summary>
        private ParticleSystem singleEffectParticle;
        private Camera particleCamera;
        private Camera uiCamera;
        /// <summary>
        /// Indices removed from the pimple position lists, in removal order, replayed by
        /// InitPimpleTip to hide matching tip images; created only for pimple categories.
        /// </summary>
        private List<int> listRemovePimple;
        [Inject]
        public GamePlayerDressController dressController { get; set; }

        [Inject]
        public RequestPlayAnimSignal requestAnimSignal { get; set; }

        [Inject]
        public GameMakeupController makeupController { get; set; }

        [Inject]
        public TallenorMakeupPaintKit makeupPaintKit { get; set; }

        [Inject]
        public GameData gameData { get; set; }

        [Inject]
        public ShowOrHideSpaPlateSignal showOrHideSpaPlateSignal { get; set; }

        [Inject]
        public UICategoryButtonSelectByNameSignal buttonSelectByNameSignal { get; set; }

        [Inject]
        public SpaCategoryOverSignal spaCategoryOverSignal { get; set; }

        [Inject]
        public SpaCleanMainPaintSignal cleanMainPaintSignal { get; set; }

        [Inject]
        public ShowOrHideToolTipSignal showToolTipSignal { get; set; }

        [Inject]
        public SoundManager soundManager { get; set; }

        protected override void OnRegister()
        {
            base.OnRegister();
            // Captured before any drag so that ChangeTransform(false) and SetDragToolParent(false)
            // can return the tool to exactly this state.
            this.recordScale = base.transform.localScale;
            this.recordPos = base.transform.localPosition;
            this.recordEurAngle = base.transform.localEulerAngles;
            this.recordParentTrans = base.transform.parent;
            // Taken from the current character at registration, so a character controller must
            // already exist when the view registers.
            this.capsuleCollider = dressController.mCurCharacterController.GetComponent<CapsuleCollider>();
            this.dragParentImage = GameObject.Find("Spa_ToolsDragParent").GetComponent<UnityEngine.UI.Image>();
            this.uiCamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
            showOrHideSpaPlateSignal.AddListener(this.ShowOrHideSpaPlateEvent);
            // Fills the target lists before InitTipData shows any tip for the category.
            this.InitPaintOverPosData();
            this.InitTipData();
        }

        protected override void OnUnRegister()
        {
            showOrHideSpaPlateSignal.RemoveListener(this.ShowOrHideSpaPlateEvent);
            this.HideTipData();
            // Resets all makeup controller data when the view goes away, as
            // ShowOrHideSpaPlateEvent also does.
            this.CleanPaintData();
            this.capsuleCollider = (CapsuleCollider)null;
            this.brushMask = (Texture2D)null;
            this.eraseMask = (Texture2D)null;
            this.canvasMask = (Texture2D)null;
            base.OnUnRegister();
        }

        public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
        {
            this.soundManager.PlaySound(CustomSoundMapping.Map.CategoryItemButtonClick, SoundLayer.Main, false);
            // The tool is reparented before ChangeTransform, so its scale and angles are set
            // relative to the drag parent.
            this.SetDragToolParent(true);
            this.HideTargetObjs(true);
            this.ChangeTransform(true, eventData.position);
            // Lets UI raycasts pass through the tool while it is held.
            base.GetComponent<CanvasGroup>().blocksRaycasts = false;
            this.capsuleCollider.enabled = false;
            dressController.mCurCharacterController.MakeCharacterFaceToCamera(null, null);
            // InitMainMakeupKitData sets up the main kit in erase mode; InitPaintData then sets up
            // MakeupKit in paint mode, but only for Cleanser and Mask.
            this.InitMainMakeupKitData();
            this.InitPaintData();
            this.PlayLoopAudio(true);
        }

        public void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
        {
            // The tool is reparented first so that the recorded local position is applied in the
            // original parent's space; ChangeTransform ignores its position argument when false.
            this.SetDragToolParent(false);
            this.HideTargetObjs(false);
            this.capsuleCollider.enabled = true;
            base.GetComponent<CanvasGroup>().blocksRaycasts = true;
            this.ChangeTransform(false, this.recordPos);
            this.HideTipData();
            this.PlayLoopAudio(false);
            this.PlayAudioEffect(false);
        }

        public void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData)
        {
            if (this.targetCategoryType == AssetCategoryType.Spa_Pimple)
                base.GetComponent<RectTransform>().localRotation = Quaternion.Euler(this.changeAngle);
            this.requestAnimSignal.Dispatch(dressController.mCurCharacterController.selfCharacterName, 5);
            // Does something only for the pimple categories.
            this.InitPimpleTip();
        }

        public void OnDrag(UnityEngine.EventSystems.PointerEventData eventData)
        {
            // The tool is placed at the pointer in UI-camera world space and then shifted by
            // toolPosOffSet along its own axes.
            base.transform.position = this.uiCamera.ScreenToWorldPoint((Vector3)eventData.position);
            base.transform.position = base.transform.TransformPoint(this.toolPosOffSet);
            // The tip point is projected back to screen space, and Camera.main later turns that
            // point into a ray toward the face.
            Vector3 pPaintPos = this.uiCamera.WorldToScreenPoint(base.transform.TransformPoint(this.toolRayPos));
            // Categories not listed here (for example Nosestrip, Steam, Perfume) do nothing while
            // dragging.
            switch (this.targetCategoryType)
            {
                case AssetCategoryType.Spa_Cleanser:
                case AssetCategoryType.Spa_Mask:
                    this.ProcessPaintMaskUpdate(pPaintPos);
                    break;
                case AssetCategoryType.Spa_Pimple:
                case AssetCategoryType.Spa_PimpleSwab:
                    this.ProcessCleanPimplePaint(pPaintPos);
                    break;
                case AssetCategoryType.Spa_Pouch:
                case AssetCategoryType.Spa_Concealer:
                    this.ProcessCleanMainMaskPaint(pPaintPos);
                    break;
            }
        }

        public void OnEndDrag(UnityEngine.EventSystems.PointerEventData eventData)
        {
            // While a drop item is in use, end-of-drag handling is skipped completely, including
            // the animation request.
            if (gameData.spaDropItemInUse)
                return;
            this.requestAnimSignal.Dispatch(dressController.mCurCharacterController.selfCharacterName, 6);
            var pFlag = true;
            // Cleanser and Mask never reach ProcessCategoryOver; their completion is signalled
            // from CheckHitOverPos instead.
            switch (this.targetCategoryType)
            {
                case AssetCategoryType.Spa_Cleanser:
                case AssetCategoryType.Spa_Mask:
                    pFlag = false;
                    break;
                case AssetCategoryType.Spa_Pimple:
                    // Restores the recorded angles for the pimple tool, which turned to
                    // changeAngle at begin drag.
                    base.GetComponent<RectTransform>().rotation = Quaternion.Euler(this.recordEurAngle);
                    break;
            }
            if (!pFlag)
                return;
            this.ProcessCategoryOver();
        }

        /// <summary>
        /// Paints with makeupController.MakeupKit rather than makeupPaintKit; a miss calls PaintEnd
        /// and stops the effect sound.
        /// </summary>
        private void ProcessPaintMaskUpdate(Vector3 pPaintPos)
        {
            Ray ray = Camera.main.ScreenPointToRay(pPaintPos);
            var component = this.makeupController.MakeupTargetTrans.GetComponent<MeshCollider>();
            RaycastHit hitInfo;
            // RaycastHit.textureCoord holds a UV only for MeshCollider hits, which is why the
            // face's MeshCollider is tested directly.
            if (component.Raycast(ray, out hitInfo, float.PositiveInfinity))
            {
                this.makeupController.MakeupKit.Paint(hitInfo.textureCoord);
                this.CheckHitOverPos(hitInfo.textureCoord);
                this.PlayAudioEffect(true);
            }
            else
            {
                this.makeupController.MakeupKit.PaintEnd();
                this.PlayAudioEffect(false);
            }
        }

        /// <summary>
        /// Misses are ignored. A hit clears at most one spot per frame: the first stored position
        /// within a squared UV distance of 0.0002 (radius about 0.014). For example, a spot at
        /// (0.50,0.40) and a hit at (0.51,0.40) give 0.0001 and match, while a hit at (0.52,0.40)
        /// gives 0.0004 and does not.
        /// </summary>
        private void ProcessCleanPimplePaint(Vector3 pPaintPos)
        {
            Ray ray = Camera.main.ScreenPointToRay(pPaintPos);
            var component = makeupController.MakeupTargetTrans.GetComponent<MeshCollider>();
            RaycastHit hitInfo;
            if (!component.Raycast(ray, out hitInfo, float.PositiveInfinity))
                return;
            var textureCoord = hitInfo.textureCoord;
            if (this.targetCategoryType == AssetCategoryType.Spa_Pimple)
            {
                // Requested on every drag frame that hits the face, whether or not a pimple
                // matches.
                this.requestAnimSignal.Dispatch(dressController.mCurCharacterController.selfCharacterName, 8);
                for (var index = 0; index < this.gameData.listPimeplePos.Count; ++index)
                {
                    if (Vector2.SqrMagnitude(this.gameData.listPimeplePos[index] - textureCoord) < 0.000199999994947575)
                    {
                        // Stamps at the stored spot, not the hit point, so every spot is cleared
                        // exactly where it was placed.
                        this.makeupPaintKit.Paint(this.gameData.listPimeplePos[index]);
                        this.makeupPaintKit.PaintEnd();
                        this.gameData.listPimeplePos.RemoveAt(index);
                        // The index is the position in the list at the time of removal, after
                        // earlier removals have shifted it; InitPimpleTip replays the RemoveAt
                        // calls in the same order, so its tip list shifts the same way.
                        this.listRemovePimple.Add(index);
                        // Depth from the particle camera used by ScreenToWorldPoint to place the
                        // particle.
                        pPaintPos.z = 3.2f;
                        this.singleEffectParticle.transform.position = this.particleCamera.ScreenToWorldPoint(pPaintPos);
                        this.singleEffectParticle.Play();
                        this.soundManager.PlaySound(CustomSoundMapping.Map.PimpleNeedle, SoundLayer.Main, false);
                        this.requestAnimSignal.Dispatch(dressController.mCurCharacterController.selfCharacterName, 7);
                        // For pimple categories this checks whether both the pimple and swab lists
                        // are empty.
                        this.CheckHitOverPos(textureCoord);
                        this.FinishedTip();
                        break;
                    }
                }
            }
            else
            {
                // Same matching as the pimple branch, but against the swab list; the needle
                // animations are not requested here.
                for (var i = 0; i < this.gameData.listPimepleSwabPos.Count; ++i)
                {
                    if (Vector2.SqrMagnitude(this.gameData.listPimepleSwabPos[i] - textureCoord) < 0.000199999994947575)
                    {
                        this.makeupPaintKit.Paint(this.gameData.listPimepleSwabPos[i]);
                        this.makeupPaintKit.PaintEnd();
                        this.gameData.listPimepleSwabPos.RemoveAt(i);
                        this.listRemovePimple.Add(i);
                        pPaintPos.z = 3.2f;
                        this.singleEffectParticle.transform.position = this.particleCamera.ScreenToWorldPoint(pPaintPos);
                        this.singleEffectParticle.Play();
                        this.soundManager.PlaySound(CustomSoundMapping.Map.PimpleSwab, SoundLayer.Main, false);
                        this.CheckHitOverPos(textureCoord);
                        this.FinishedTip();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Uses makeupPaintKit, which InitMainMakeupKitData pointed at the main kit in erase mode,
        /// and paints at the hit UV on every frame that hits.
        /// </summary>
        private void ProcessCleanMainMaskPaint(Vector3 pPaintPos)
        {
            var ray = Camera.main.ScreenPointToRay(pPaintPos);
            var component = makeupController.MakeupTargetTrans.GetComponent<MeshCollider>();
            RaycastHit hitInfo;
            if (component.Raycast(ray, out hitInfo, float.PositiveInfinity))
            {
                this.makeupPaintKit.Paint(hitInfo.textureCoord);
                this.CheckHitOverPos(hitInfo.textureCoord);
                this.FinishedTip();
                this.PlayAudioEffect(true);
            }
            else
            {
                this.makeupPaintKit.PaintEnd();
                this.PlayAudioEffect(false);
            }
        }

        /// <summary>
        /// Pouch and Concealer each replace the shared gameData.listSpaPaintPos with four UV
        /// targets. The pimple categories look up the particle objects, may swap canvasMask, and
        /// create listRemovePimple. Other categories leave the shared list as it is.
        /// </summary>
        private void InitPaintOverPosData()
        {
            switch (this.targetCategoryType)
            {
                case AssetCategoryType.Spa_Pouch:
                    this.gameData.listSpaPaintPos = new List<Vector2>();
                    this.gameData.listSpaPaintPos.Add(new Vector2(0.328100f, 0.375000f));
                    this.gameData.listSpaPaintPos.Add(new Vector2(0.402300f, 0.375000f));
                    this.gameData.listSpaPaintPos.Add(new Vector2(0.710900f, 0.378900f));
                    this.gameData.listSpaPaintPos.Add(new Vector2(0.787100f, 0.375000f));
                    break;
                case AssetCategoryType.Spa_Concealer:
                    this.gameData.listSpaPaintPos = new List<Vector2>();
                    this.gameData.listSpaPaintPos.Add(new Vector2(0.355500f, 0.304700f));
                    this.gameData.listSpaPaintPos.Add(new Vector2(0.408200f, 0.347700f));
                    this.gameData.listSpaPaintPos.Add(new Vector2(0.744100f, 0.326200f));
                    this.gameData.listSpaPaintPos.Add(new Vector2(0.781300f, 0.306600f));
                    break;
                case AssetCategoryType.Spa_Pimple:
                    this.particleCamera = GameObject.FindWithTag("Camera_Particel").GetComponent<Camera>();
                    this.singleEffectParticle = GameObject.Find("particle_spa_pimple").GetComponent<ParticleSystem>();
                    if (gameData.curRole == GameCharacterTypes.Bella)
                        this.canvasMask = Resources.Load("Spa/pimple_003", typeof(Texture)) as Texture2D;
                    this.listRemovePimple = new List<int>();
                    break;
                case AssetCategoryType.Spa_PimpleSwab:
                    this.particleCamera = GameObject.FindWithTag("Camera_Particel").GetComponent<Camera>();
                    this.singleEffectParticle = GameObject.Find("particle_spa_pimple").GetComponent<ParticleSystem>();
                    if (gameData.curRole == GameCharacterTypes.Bella)
                        this.canvasMask = Resources.Load("Spa/pimple_004", typeof(Texture)) as Texture2D;
                    this.listRemovePimple = new List<int>();
                    break;
            }
        }

        /// <summary>
        /// Removes at most one target per call. Cleanser and Mask match within a squared distance
        /// of 0.0036 (radius 0.06); Pouch and Concealer within 0.004 (radius about 0.063). For
        /// example, target (0.3281,0.375) and hit (0.37,0.375) give about 0.00175, so the target is
        /// removed.
        /// </summary>
        private void CheckHitOverPos(Vector2 pTargetPos)
        {
            switch (this.targetCategoryType)
            {
                case AssetCategoryType.Spa_Cleanser:
                case AssetCategoryType.Spa_Mask:
                    for (var index = 0; index < this.gameData.listSpaPaintPos.Count; ++index)
                    {
                        if (Vector2.SqrMagnitude(this.gameData.listSpaPaintPos[index] - pTargetPos) < 0.00359999993997812)
                        {
                            this.gameData.listSpaPaintPos.RemoveAt(index);
                            // Cleanser and Mask send the over signal with None rather than their
                            // own category, and do not set isCategoryFinished.
                            if (this.gameData.listSpaPaintPos.Count == 0)
                            {
                                this.cleanMainPaintSignal.Dispatch(this.targetCategoryType, true);
                                this.spaCategoryOverSignal.Dispatch(AssetCategoryType.None);
                            }
                            Debug.LogWarning(this.targetCategoryType + " num " + this.gameData.listSpaPaintPos.Count);
                            break;
                        }
                    }
                    break;
                case AssetCategoryType.Spa_Pouch:
                case AssetCategoryType.Spa_Concealer:
                    for (var index = 0; index < this.gameData.listSpaPaintPos.Count; ++index)
                    {
                        if (Vector2.SqrMagnitude(this.gameData.listSpaPaintPos[index] - pTargetPos) < 0.00400000018998981)
                        {
                            this.gameData.listSpaPaintPos.RemoveAt(index);
                            Debug.LogWarning(this.targetCategoryType + " num " + this.gameData.listSpaPaintPos.Count);
                            // Once the list is empty the loop no longer runs, so the clean signal
                            // goes out once for each time the list is filled.
                            if (this.gameData.listSpaPaintPos.Count == 0)
                            {
                                if (!this.isCategoryFinished)
                                {
                                    this.isCategoryFinished = true;
                                    this.spaCategoryOverSignal.Dispatch(this.targetCategoryType);
                                }
                                Debug.Log((object)"Concealer out");
                                this.cleanMainPaintSignal.Dispatch(this.targetCategoryType, true);
                            }
                            break;
                        }
                    }
                    break;
                case AssetCategoryType.Spa_Pimple:
                case AssetCategoryType.Spa_PimpleSwab:
                    // A pimple tool finishes only when both the pimple list and the swab list are
                    // empty and its category is not yet in listSpaOverCategory.
                    if (this.gameData.listPimeplePos.Count != 0 || this.gameData.listPimepleSwabPos.Count != 0 || this.gameData.listSpaOverCategory.Contains(this.targetCategoryType))
                        return;
                    this.spaCategoryOverSignal.Dispatch(this.targetCategoryType);
                    this.isCategoryFinished = true;
                    break;
            }
        }

        private void HideTargetObjs(bool pStatus)
        {
            for (var index = 0; index < this.hideObjs.Length; ++index)
                this.hideObjs[index].SetActive(!pStatus);
        }

        /// <summary>
        /// SetParent keeps the world pose when reparenting; ChangeTransform then overwrites the
        /// local values.
        /// </summary>
        private void SetDragToolParent(bool pStatus)
        {
            this.dragParentImage.enabled = pStatus;
            var parent = !pStatus ? this.recordParentTrans : this.dragParentImage.transform;
            base.transform.SetParent(parent);
        }

        /// <summary>
        /// Both signal arguments are ignored; any show or hide clears the paint data.
        /// </summary>
        private void ShowOrHideSpaPlateEvent(bool pIsShow, AssetCategoryType pCategoryType)
        {
            this.CleanPaintData();
        }

        /// <summary>
        /// With pStatus true, pPos is a screen position; with false it is ignored and recordPos is
        /// used.
        /// </summary>
        private void ChangeTransform(bool pStatus, Vector3 pPos)
        {
            base.transform.localScale = pStatus ? this.changeScale : this.recordScale;
            base.transform.localEulerAngles = pStatus ? this.changeAngle : this.recordEurAngle;
            if (pStatus)
            {
                base.transform.position = this.uiCamera.ScreenToWorldPoint(pPos);
                base.transform.position = base.transform.TransformPoint(this.toolPosOffSet);
            }
            else
                base.transform.localPosition = this.recordPos;
        }

        private void ProcessCategoryOver()
        {
            // Both conditions are needed: the category must appear in listSpaOverCategory and this
            // view must have flagged it finished.
            if (!this.gameData.listSpaOverCategory.Contains(this.targetCategoryType) || !this.isCategoryFinished)
                return;
            this.requestAnimSignal.Dispatch(dressController.mCurCharacterController.selfCharacterName, 2);
            this.buttonSelectByNameSignal.Dispatch(this.gameData.GetNextSpaCategoryName(this.targetCategoryType));
        }

        /// <summary>
        /// Replaces the injected makeupPaintKit with the controller's main kit and sets erase mode
        /// before the switch, so this happens even for categories with no layer. Brush size
        /// defaults to 32; Concealer uses 64; Cleanser and Mask use twice the screen width (for
        /// example, 2160 on a 1080-wide screen). Only the pimple categories keep the BrushArea fill
        /// mode.
        /// </summary>
        private void InitMainMakeupKitData()
        {
            // With no makeup target, neither kit is changed.
            if (makeupController.MakeupTargetTrans == null)
                return;
            var hasLayer = true;
            this.makeupPaintKit = this.makeupController.mMainMakeupKit;
            this.makeupPaintKit.IsEraseMode = true;
            var pBrushSize = 32f;
            var pRule = TallenorMakeupPattern.FillMode.BrushArea;
            switch (this.targetCategoryType)
            {
                case AssetCategoryType.Spa_Pimple:
                    this.makeupPaintKit.SetCurrentCanvasLayer(1);
                    break;
                case AssetCategoryType.Spa_PimpleSwab:
                    this.makeupPaintKit.SetCurrentCanvasLayer(101);
                    break;
                case AssetCategoryType.Spa_Pouch:
                    this.makeupPaintKit.SetCurrentCanvasLayer(5);
                    pRule = TallenorMakeupPattern.FillMode.CanvasArea;
                    break;
                case AssetCategoryType.Spa_Concealer:
                    this.makeupPaintKit.SetCurrentCanvasLayer(6);
                    pRule = TallenorMakeupPattern.FillMode.CanvasArea;
                    pBrushSize = 64f;
                    break;
                case AssetCategoryType.Spa_Cleanser:
                    this.makeupPaintKit.SetCurrentCanvasLayer(7);
                    pRule = TallenorMakeupPattern.FillMode.CanvasArea;
                    pBrushSize = Screen.width * 2;
                    break;
                case AssetCategoryType.Spa_Mask:
                    this.makeupPaintKit.SetCurrentCanvasLayer(3);
                    pRule = TallenorMakeupPattern.FillMode.CanvasArea;
                    pBrushSize = Screen.width * 2;
                    break;
                default:
                    hasLayer = false;
                    break;
            }
            if (!hasLayer)
                return;
            this.makeupPaintKit.CurrentBrush = new TallenorMakeupBrush(this.brushMask, null);
            this.makeupPaintKit.CurrentPaintMask = new TallenorMakeupMask(this.canvasMask, null);
            this.makeupPaintKit.CurrentPattern = new TallenorMakeupPattern(this.canvasMask, pRule, null);
            this.makeupPaintKit.CurrentBrush.Size = pBrushSize;
        }

        /// <summary>
        /// Applies only to Cleanser and Mask, which paint on MakeupKit in normal (non-erase) mode
        /// on the same layers that InitMainMakeupKitData chose.
        /// </summary>
        private void InitPaintData()
        {
            var paints = false;
            switch (this.targetCategoryType)
            {
                case AssetCategoryType.Spa_Cleanser:
                    this.makeupController.MakeupKit.CurrentStepType = MakeupStepType.FacePainting;
                    this.makeupController.MakeupKit.SetCurrentCanvasLayer(7);
                    paints = true;
                    break;
                case AssetCategoryType.Spa_Mask:
                    this.makeupController.MakeupKit.CurrentStepType = MakeupStepType.EyeShadow;
                    this.makeupController.MakeupKit.SetCurrentCanvasLayer(3);
                    paints = true;
                    break;
            }
            if (!paints)
                return;
            this.makeupController.MakeupKit.IsEraseMode = false;
            this.makeupController.MakeupKit.CurrentBrush = new TallenorMakeupBrush(this.brushMask, null);
            // Integer division gives about half the mask width: 64 gives 32, and 65 gives 33.
            this.makeupController.MakeupKit.CurrentBrush.Size = (this.brushMask.width + 1) / 2;
            this.makeupController.MakeupKit.CurrentPaintMask = new TallenorMakeupMask(this.canvasMask, null);
            this.makeupController.MakeupKit.CurrentPattern = new TallenorMakeupPattern(this.canvasMask, TallenorMakeupPattern.FillMode.CanvasArea, null);
        }

        private void CleanPaintData()
        {
            this.makeupController.ResetAll();
            this.makeupController.ClearMakupDataAssets();
        }

        /// <summary>
        /// Runs on each begin drag until the category is recorded in listTipCategoryDatas. It shows
        /// the tip, collects the Image objects under "Tip_Pimples" and replays the recorded
        /// removals so that tips for cleared spots stay hidden.
        /// </summary>
        private void InitPimpleTip()
        {
            switch (this.targetCategoryType)
            {
                case AssetCategoryType.Spa_Pimple:
                case AssetCategoryType.Spa_PimpleSwab:
                    if (this.gameData.listTipCategoryDatas.Contains(this.targetCategoryType))
                        break;
                    this.showToolTipSignal.Dispatch(this.targetCategoryType, true);
                    var gameObject = GameObject.Find("Tip_Pimples");
                    if (gameObject == null)
                        break;
                    var list = gameObject.GetComponentsInChildren<UnityEngine.UI.Image>().Select(item => item.gameObject).ToList();
                    foreach (var pTipRemoveNum in this.listRemovePimple)
                    {
                        list[pTipRemoveNum].SetActive(false);
                        list.RemoveAt(pTipRemoveNum);
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs at registration; for Pouch/Concealer it shows the tip and requests an animation
        /// unless that tip was already completed.
        /// </summary>
        private void InitTipData()
        {
            switch (this.targetCategoryType)
            {
                case AssetCategoryType.Spa_Pouch:
                case AssetCategoryType.Spa_Concealer:
                    if (this.gameData.listTipCategoryDatas.Contains(this.targetCategoryType))
                        break;

                    this.showToolTipSignal.Dispatch(this.targetCategoryType, true);
                    this.gameData.isTipShow = true;
                    this.requestAnimSignal.Dispatch(dressController.mCurCharacterController.selfCharacterName,
                        -2);
                    break;
            }
        }

        private void HideTipData()
        {
            // Called on every pointer up, on unregister, and from FinishedTip.
            this.gameData.isTipShow = false;
            this.showToolTipSignal.Dispatch(this.targetCategoryType, false);
        }

        /// <summary>
        /// Pouch and Concealer mark their tip done on the first successful hit. The pimple
        /// categories hide the tip on each hit but mark it done only once their list is empty, so
        /// InitPimpleTip shows it again on the next drag.
        /// </summary>
        private void FinishedTip()
        {
            switch (this.targetCategoryType)
            {
                case AssetCategoryType.Spa_Pouch:
                case AssetCategoryType.Spa_Concealer:
                    if (this.gameData.listTipCategoryDatas.Contains(this.targetCategoryType))
                        break;
                    this.gameData.listTipCategoryDatas.Add(this.targetCategoryType);
                    this.HideTipData();
                    break;
                case AssetCategoryType.Spa_Pimple:
                    if (this.gameData.listTipCategoryDatas.Contains(this.targetCategoryType))
                        break;
                    if (this.gameData.listPimeplePos.Count == 0)
                        this.gameData.listTipCategoryDatas.Add(this.targetCategoryType);
                    this.HideTipData();
                    break;
                case AssetCategoryType.Spa_PimpleSwab:
                    if (this.gameData.listTipCategoryDatas.Contains(this.targetCategoryType))
                        break;
                    if (this.gameData.listPimepleSwabPos.Count == 0)
                        this.gameData.listTipCategoryDatas.Add(this.targetCategoryType);
                    this.HideTipData();
                    break;
            }
        }

        private void PlayLoopAudio(bool pStart)
        {
            // When the Main layer is muted, both start and stop are skipped.
            if (this.soundManager.IsLayerMuted(SoundLayer.Main))
                return;
            switch (this.targetCategoryType)
            {
                // Only the Pouch tool has a looping sound, which plays on this object's
                // AudioSource from pointer down to pointer up.
                case AssetCategoryType.Spa_Pouch:
                    if (pStart)
                    {
                        this.GetComponent<AudioSource>().Play();
                        break;
                    }
                    this.GetComponent<AudioSource>().Stop();
                    break;
            }
        }

        private void PlayAudioEffect(bool pStart)
        {
            if (this.soundManager.IsLayerMuted(SoundLayer.Main) || (UnityEngine.Object)this.GetComponent<AudioSource>() == (UnityEngine.Object)null)
                return;
            switch (this.targetCategoryType)
            {
                case AssetCategoryType.Spa_Cleanser:
                case AssetCategoryType.Spa_Mask:
                case AssetCategoryType.Spa_Concealer:
                    // Starts only if the sound is not already playing, so repeated hits on drag
                    // frames do not restart it; a stop request stops it.
                    if (pStart && !this.GetComponent<AudioSource>().isPlaying)
                    {
                        this.GetComponent<AudioSource>().Play();
                        break;
                    }
                    if (pStart)
                        break;
                    this.GetComponent<AudioSource>().Stop();
                    break;
            }
        }
    }
}
