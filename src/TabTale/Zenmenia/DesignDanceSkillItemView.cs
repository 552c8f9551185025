/*
 * Lets a dance-move tile in a scrolling list be tapped to select its animation or dragged onto the
 * stage. The first few pixels of a drag decide its direction. A mostly horizontal drag scrolls the
 * parent ScrollRect by hand. A mostly vertical drag lifts targetMoveObj under targetDragParent and
 * makes it follow the pointer; on release its position goes to gameData and it is put back. Lock
 * state comes from inventory and is refreshed whenever requestUpdatePriceSignal fires. Every tile
 * listens to curDanceSkillSelectSignal, so one tap updates the highlight on all tiles.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace TabTale.Zenmenia
{
    public class DesignDanceSkillItemView : GameView,IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        #region Inject

        [Inject]
        public GameData gameData{ get; set;}

        [Inject]
        public SoundManager soundManager{ get; set;}

        [Inject]
		public GameRecordStateModel recordStateModel{ get; set;}

		[Inject]
		public InventoryStateModel inventoryStateModel{ get; set;}

        [Inject]
        public GameShowMiniStoreSignal showMiniStoreSignal{ get; set;}

        [Inject]
        public RequestUpdatePriceSignal requestUpdatePriceSignal { get; set; }

        [Inject]
        public GamePluginManager pluginManager { get; set;}
        #endregion

        public int targetAnimIndex = 0;

        /// <summary>
        /// Scale of targetMoveObj captured at registration and restored when a vertical drag ends.
        /// </summary>
        private Vector3 recordScale = Vector3.one;
        public bool useScale = true;
        public Vector3 targetScale = Vector3.one * 1.1f;
        public GameObject targetMoveObj;
        public GameObject targetDragParent;
        public Vector3 offSetPos = Vector3.zero;
        /// <summary>
        /// Parent that targetMoveObj had at registration; MoveTargetObj with pReset returns it here
        /// at local zero.
        /// </summary>
        private GameObject targetRecordParent;

        public GameObject selectEffectObj;
        [SerializeField] private bool isSelected = false;

        [SerializeField] private bool isLocked = false;
        public GameObject mLockekObj;

        public bool neverLocked = false;

		[SerializeField]private bool isAdvanced;

        /// <summary>
        /// 拖拽相关
        /// </summary>
        private ScrollRect scrollRect;
        /// <summary>
        /// Boundary angle in degrees from the horizontal. A steeper drag counts as vertical: a
        /// delta of (3,4) is about 53° and becomes vertical, while (4,3) is about 37° and becomes
        /// horizontal.
        /// </summary>
        [SerializeField] private float dragAngel = 45f;
        private enum DragDirection
        {
            None,
            Horizontal,
            Vertical
        }
        [SerializeField] private DragDirection dragDir = DragDirection.None;
        private Camera uiCamera;

        /// <summary>
        /// Widths of the canvas and of the grid in canvas units. InitUiData refreshes both at each
        /// drag start, and SetScrollData divides by their difference.
        /// </summary>
        private float uiCanvasScalerWith = 1366f;
        private float uiGridWith = 1366f;

        public GameObject imageShield;
        public bool isFirstSkill = false;
        
        /// <summary>
        /// 0 when gameData.IsTeachStep was set at the last pointer down, 1 otherwise. In step 0
        /// only the tile with isFirstSkill reacts to taps, and no tile reacts to drags.
        /// </summary>
        private int teachStep = 0;
        private float startTime = 0f;
        /// <summary>
        /// Set at drag start so that the OnPointerUp following a drag is not also counted as a tap.
        /// </summary>
        private bool draged = false;
        /// <summary>
        /// True while this tile is the selected one and its fill coroutine is running; clearing it
        /// ends the coroutine's loop.
        /// </summary>
        private bool processSelectEffect = false;

        private Vector2 startDragPos = Vector2.zero;
        #region UI
        protected override void OnRegister()
        {
            base.OnRegister();

            // Captured before any drag changes scale or parent, so these are the resting values.
            recordScale = targetMoveObj.transform.localScale;
            scrollRect = GetComponentInParent<ScrollRect>();
            if (scrollRect == null)
            {
                // When the tile is not under a ScrollRect, the grandparent's subtree is searched
                // instead.
                scrollRect = transform.parent.parent.GetComponentInChildren<ScrollRect>();
            }
            uiCamera = GetComponentInParent<Camera>();
            targetRecordParent = targetMoveObj.transform.parent.gameObject;

            mLockekObj.SetActive(false);
            selectEffectObj.SetActive(true);
            gameData.curDanceSkillSelectSignal.AddListener(ProcessSkillButtonClickEvent);

            requestUpdatePriceSignal.AddListener(InitLoackStatus);

            // Sets lock state now; later purchases re-run it through requestUpdatePriceSignal.
            InitLoackStatus();
        }

        protected override void OnUnRegister()
        {
            gameData.curDanceSkillSelectSignal.RemoveListener(ProcessSkillButtonClickEvent);
            requestUpdatePriceSignal.RemoveListener(InitLoackStatus);
            base.OnUnRegister();
        }
        public void OnPointerDown(PointerEventData eventData)
        {
            // Screen pixels per canvas unit, computed once by the first tile pressed and cached in
            // gameData. For example, a 2732-pixel screen over a 1366-wide canvas gives 2.
            if (gameData.ScreenUIFactor == 0)
            {
                CanvasScaler smallesUI = GetComponentInParent<CanvasScaler>();
                gameData.ScreenUIFactor = Screen.width / smallesUI.GetComponent<RectTransform>().GetWidth();
            }

            // Teaching mode is read on each press, and the result also governs the drag handlers
            // that follow it.
            teachStep = gameData.IsTeachStep ? 0 : 1;

            if (teachStep == 0 && !isFirstSkill)
                return;

            soundManager.PlaySound(CustomSoundMapping.Map.CategoryItemButtonClick, SoundLayer.Main);
             
            if (imageShield != null)
                imageShield.SetActive(true);

            if (isLocked)
                return;

        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (imageShield != null)
                imageShield.SetActive(false);

            // A drag already ran for this press, so the release is swallowed and the flag is
            // cleared for the next one.
            if (draged)
            {
                draged = false;
                return;
            }

            if (teachStep == 0 && !isFirstSkill)
                return;

            // A tap on a locked tile opens the mini store, limited to the dance-moves product,
            // instead of selecting.
            if (isLocked)
            {
                gameData.LimitShowSceneProductId = GameProductId.DanceMoves;
                gameData.isLimitShowScene = true;
                showMiniStoreSignal.Dispatch(false);
                return;
            }

            pluginManager.ShowSceneSkillClickFlurry(this.transform.parent.GetSiblingIndex().ToString());

            // Every tile hears this dispatch, so the tapped tile starts its highlight and the
            // others clear theirs.
            gameData.curDanceSkillSelectSignal.Dispatch(targetAnimIndex);
            gameData.curDanceSkillIndex = targetAnimIndex;

            gameData.CheckDanceListItemInitDisByPress(targetMoveObj.transform, this.GetComponent<Image>().sprite.texture, targetAnimIndex, isAdvanced);
            gameData.curDanceShowAnimSignal.Dispatch(gameData.curDanceSkillIndex);
            // The first successful tap moves the tutorial from step 0 to 1, which
            // PlayDanceManagerView and PlayDanceAudioEffectView check.
            if (recordStateModel.ShowTeachStep == 0)
            {
                recordStateModel.ShowTeachStep = 1;
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // Direction is reset to None so OnDrag decides it anew. InitUiData runs here because
            // SetScrollData needs the current widths.
            draged = true;
            startDragPos = eventData.position;
            startTime = Time.time;
            dragDir = DragDirection.None;
            InitUiData();

            if (teachStep == 0)
            {
                if (isFirstSkill)
                {
                    draged = true;
                }
                return;
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (teachStep == 0)
            {
                return;
            }

            switch (dragDir)
            {
                case DragDirection.None:
                    {
                        Vector2 deltaPos = eventData.position - startDragPos;
                        // A direction is chosen only once the pointer has moved more than 2 pixels
                        // (squared length above 4). Smaller movement leaves it None, so later
                        // events try again.
                        if (Vector2.SqrMagnitude(deltaPos) > 4f)
                        {
                            // Absolute values fold the angle into 0–90 degrees, so left and right,
                            // and up and down, are treated alike.
                            float angel = Mathf.Atan2(Mathf.Abs(deltaPos.y), Mathf.Abs(deltaPos.x)) * Mathf.Rad2Deg;
                            dragDir = angel > dragAngel ?
                                DragDirection.Vertical : DragDirection.Horizontal;

                            // Manual scrolling sets horizontalNormalizedPosition directly, and
                            // Unrestricted stops the elastic pull-back from fighting it. OnEndDrag
                            // restores Elastic.
                            scrollRect.movementType = ScrollRect.MovementType.Unrestricted;

                            if (teachStep == 0)
                            {
                                dragDir = DragDirection.Vertical;
                            }

                            // Locked tiles are never lifted; any drag on them just scrolls.
                            if (isLocked)
                            {
                                dragDir = DragDirection.Horizontal;
                            }

                            if (dragDir == DragDirection.Vertical)
                            {
                                if (useScale)
                                    targetMoveObj.transform.localScale = targetScale;
                                // Reparenting lifts the tile out of the scroll content so it can
                                // move freely over the stage.
                                targetMoveObj.transform.SetParent(targetDragParent.transform);
                            }
                        }
                    }
                    break;
                case DragDirection.Horizontal:
                    {
                        SetScrollData(eventData);
                    }
                    break;
                case DragDirection.Vertical:
                    {
                        MoveTargetObj(eventData.position);
                    }
                    break;
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (teachStep == 0)
            {
                return;
            }

            if (dragDir == DragDirection.Vertical)
            {
                if (useScale)
                    targetMoveObj.transform.localScale = recordScale;
                // On drop, gameData receives the camera, the dropped transform, the sprite's
                // texture, the animation index and isAdvanced to judge the placement. The tile is
                // then put back at the end of this method.
                gameData.CheckDanceListItemInitDis(uiCamera, targetMoveObj.transform, this.GetComponent<Image>().sprite.texture, targetAnimIndex, isAdvanced);
                gameData.checkDesignDanceOverSignal.Dispatch();
            }
            else if (dragDir == DragDirection.Horizontal)
            {
                // Fling speed is total displacement divided by drag time. For example, (-300, 0)
                // in 0.5 s gives a velocity of (-600, 0), which the ScrollRect then decays.
                scrollRect.velocity = ((eventData.position - startDragPos) / (Time.time - startTime)) * 1.0f;

                // A negative x velocity means the content is moving left, which is logged as a
                // right slide. Beyond 0.95 normalized, the list is near its right end and a second
                // event is logged.
                if (scrollRect.velocity.x < 0)
                {
                    pluginManager.ShowSceneSkillSlideFlurry("Slide_Right");
                    if (scrollRect.horizontalNormalizedPosition > 0.95f)
                    {
                        pluginManager.ShowSceneSkillSlideFlurry("Slide_Right_End");
                    }
                }
            }

            dragDir = DragDirection.None;
            scrollRect.movementType = ScrollRect.MovementType.Elastic;

            // This runs for every direction. After a horizontal drag the tile never left its
            // parent, so this only re-zeroes its local position.
            MoveTargetObj(eventData.position, true);
        }

        private void MoveTargetObj(Vector2 pScreenPos, bool pReset = false)
        {
            if (pReset)
            {
                targetMoveObj.transform.SetParent(targetRecordParent.transform);
                targetMoveObj.transform.localPosition = Vector3.zero;
                return;
            }

            // The pointer is mapped to a world point. The second assignment then shifts it by
            // offSetPos in the tile's own local space, so the offset follows the tile's scale and
            // rotation.
            Vector3 temp = uiCamera.ScreenToWorldPoint(pScreenPos);
            targetMoveObj.transform.position = temp;
            targetMoveObj.transform.position = targetMoveObj.transform.TransformPoint(offSetPos);
        }

        /// <summary>
        /// 计算滑动数据
        /// </summary>
        private void SetScrollData(PointerEventData eventData)
        {
            // Converts pointer pixels to canvas units, then to a fraction of the scrollable width
            // (grid minus viewport). For example, 20 px on a 1000-px screen with canvas 1366 and
            // grid 2732 gives 0.02. Subtracting it moves the content with the finger.
            float curMoveX = (eventData.delta.x / Screen.width) * uiCanvasScalerWith / (uiGridWith - uiCanvasScalerWith);
            scrollRect.horizontalNormalizedPosition -= curMoveX;
        }

        /// <summary>
        /// 确定相关数据
        /// </summary>
        private void InitUiData()
        {
            uiCanvasScalerWith = GetComponentInParent<CanvasScaler>().GetComponent<RectTransform>().GetWidth();
            // The grid may be an ancestor; if not, it is searched for in the grandparent's
            // subtree, mirroring the ScrollRect lookup in OnRegister.
            if (GetComponentInParent<GridLayoutGroup>() == null)
            {
                uiGridWith = transform.parent.parent.GetComponentInChildren<GridLayoutGroup>().GetComponent<RectTransform>().GetWidth();
            }
            else
            {
                uiGridWith = GetComponentInParent<GridLayoutGroup>().GetComponent<RectTransform>().GetWidth();
            }
        }
        #endregion
        #region 点击事件
        private void InitLoackStatus()
        {
            string bundleIndetifier1 = gameData.GetProductBundleIdentifier(GameProductId.UltimateDance);
            string bundleIndetifier2 = gameData.GetProductBundleIdentifier(GameProductId.DanceMoves);
            // Owning either the ultimate pack or the dance-moves pack unlocks the tile.
            isLocked = !(inventoryStateModel.HasItem(bundleIndetifier1) || inventoryStateModel.HasItem(bundleIndetifier2));
            if(neverLocked)
            {
                isLocked = false;
            }
            mLockekObj.SetActive(isLocked);
        }

        private void ProcessSkillButtonClickEvent(int pTargetIndex)
        {
            // Called on every tile for each selection; only the tile whose index matches becomes
            // selected.
            isSelected = (targetAnimIndex == pTargetIndex);
            if (isSelected)
            {
                // The running check keeps a repeat tap on the selected tile from starting a second
                // coroutine.
                if (!processSelectEffect)
                    StartCoroutine(ShowSelectEffect());
            }
            processSelectEffect = isSelected;
            // Keeps the current fill while selected and clears it to 0 on deselected tiles.
            selectEffectObj.GetComponent<Image>().fillAmount =processSelectEffect ?selectEffectObj.GetComponent<Image>().fillAmount :0;
        }

        System.Collections.IEnumerator ShowSelectEffect()
        {
            processSelectEffect = true;
            selectEffectObj.GetComponent<Image>().fillAmount = 1;
            while (processSelectEffect)
            {
                float curFillAmount = selectEffectObj.GetComponent<Image>().fillAmount;
                // Drains at 0.125 per second, so a full highlight empties in 8 seconds and then
                // stays at 0 until deselected.
                curFillAmount -= Time.deltaTime * 0.125f;
                curFillAmount = Mathf.Clamp(curFillAmount, 0, 1);
                selectEffectObj.GetComponent<Image>().fillAmount = curFillAmount;
                yield return new WaitForEndOfFrame();
            }
            processSelectEffect = false;
        }

        #endregion
    }
}
