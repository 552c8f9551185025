/*
 * Drives one slot of the dance-design list. Each slot is keyed by targetIndex and writes that
 * index's entries into shared gameData arrays: the animation index or -1, the advanced flag and
 * the slot transform. Unlocked slots are also added to listAvailableDanceItem. gameData signals
 * fill the slot with a texture and animation, move the selection highlight, and refresh it from
 * designDanceDataArray. Ownership of either dance bundle decides the lock; tapping a locked slot
 * opens the mini store. OnRegister records the home parent and position first, because a drag
 * moves the item under targetDragParent, hands the drop to gameData.CheckChangeDanceListItemData
 * if it travelled far enough, and then snaps back.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using strange.extensions.context.api;
using TabTale.Zenmenia;

namespace TabTale.Zenmenia
{
    public class DesignDanceListItemView : GameView, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public GameObject lockEffectObj;
        public GameObject tipEffectObj;
        public GameObject selectEffectObj;
        public GameObject deleteButton;
        public GameObject targetDragParent;

        /// <summary>
        /// Home parent and local position, captured in OnRegister and restored by MoveTargetObj
        /// when a drag ends.
        /// </summary>
        private GameObject targetRecordParent;
        private Vector3 recordPos;

        [SerializeField]
        private int targetIndex;
        [SerializeField]
        private bool isLocked;
        /// <summary>
        /// Overrides the inventory check in InitLoackStatus, so this slot is always unlocked.
        /// </summary>
        public bool neverLocked;
        private bool isTipShow;

        private Camera uiCamera;
        /// <summary>
        /// Animation index shown in this slot; -1 marks an empty slot.
        /// </summary>
        private int targetAnimIndex = -1;
        /// <summary>
        /// True only while the slot holds an animation; drags are ignored until then.
        /// </summary>
        private bool isInit;
        /// <summary>
        /// Sprite created by this view and destroyed when replaced, so textures swapped in
        /// repeatedly do not pile up sprites.
        /// </summary>
        private Sprite runtimeSprite;

        public GameObject imageShield;

        [Inject]
        public GameData gameData { get; set; }
        [Inject]
        public SoundManager soundManager { get; set; }
        [Inject]
        public GameRecordStateModel recordStateModel { get; set; }
        [Inject]
        public InventoryStateModel inventoryStateModel { get; set; }
        [Inject]
        public GameShowMiniStoreSignal showMiniStoreSignal { get; set; }
        [Inject]
        public RequestUpdatePriceSignal requestUpdatePriceSignal { get; set; }

        [Inject]
        public ProcessDanceStepSignal processDanceStepSignal { get; set; }
        [Inject]
        public GamePluginManager pluginManager { get; set; }

        protected override void OnRegister()
        {
            base.OnRegister();

            gameData.initDanceListItemSignal.AddListener(InitItemEvent);
            gameData.curDanceListSelectSignal.AddListener(ProcessDanceListItemSelectedEvent);
            gameData.curDanceListSelectByIndexSignal.AddListener(ProcessDanceListItemSelectByIndexEvent);
            gameData.setDanceItemListItemDataSignal.AddListener(ProcessDanceListItemChangeEvent);

            processDanceStepSignal.AddListener(ProcessDanceStepEvent);

            // Nearest Camera among the parents; it converts pointer positions during drags and is
            // passed to CheckChangeDanceListItemData.
            uiCamera = GetComponentInParent<Camera>();

            tipEffectObj.SetActive(false);
            selectEffectObj.SetActive(false);
            deleteButton.SetActive(false);

            targetRecordParent = transform.parent.gameObject;
            recordPos = transform.localPosition;

            // InitLoackStatus runs before Init so the lock state is already known when Init writes
            // this slot's entries; the price signal re-runs it after inventory changes.
            requestUpdatePriceSignal.AddListener(InitLoackStatus);
            InitLoackStatus();
            Init();
        }

        protected override void OnUnRegister()
        {
            gameData.initDanceListItemSignal.RemoveListener(InitItemEvent);
            gameData.curDanceListSelectSignal.RemoveListener(ProcessDanceListItemSelectedEvent);
            gameData.curDanceListSelectByIndexSignal.RemoveListener(ProcessDanceListItemSelectByIndexEvent);
            gameData.setDanceItemListItemDataSignal.RemoveListener(ProcessDanceListItemChangeEvent);
            requestUpdatePriceSignal.RemoveListener(InitLoackStatus);

            processDanceStepSignal.RemoveListener(ProcessDanceStepEvent);

            base.OnUnRegister();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Input is ignored outside the DesignDance step, as in every pointer and drag handler
            // here.
            if (gameData.curDanceStep != DanceStep.DesignDance)
                return;

            if (imageShield != null)
                imageShield.SetActive(true);

            soundManager.PlaySound(CustomSoundMapping.Map.CategoryItemButtonClick, SoundLayer.Main, false);

            // A locked slot marks DanceTime as the product to show and opens the mini store
            // instead of reacting.
            if (isLocked)
            {
                gameData.LimitShowSceneProductId = GameProductId.DanceTime;
                gameData.isLimitShowScene = true;
                showMiniStoreSignal.Dispatch(false);
                return;
            }
        }

        /// <summary>
        /// Offset in the item's own local space, applied after the item is placed under the
        /// pointer.
        /// </summary>
        public Vector3 offsetPos = Vector3.zero;

        public void OnPointerUp(PointerEventData eventData)
        {
            if (gameData.curDanceStep != DanceStep.DesignDance)
                return;

            if (imageShield != null)
                imageShield.SetActive(false);

            if (isLocked)
                return;
        }

        private Vector2 startDragPos = Vector2.zero;
        public void OnBeginDrag(PointerEventData eventData)
        {
            if (gameData.curDanceStep != DanceStep.DesignDance)
                return;

            if (isLocked || !isInit)
                return;

            tipEffectObj.SetActive(false);
            deleteButton.SetActive(false);
            selectEffectObj.SetActive(false);

            startDragPos = eventData.position;

            // Re-parented for the duration of the drag; OnEndDrag always restores the recorded
            // parent.
            transform.SetParent(targetDragParent.transform);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (gameData.curDanceStep != DanceStep.DesignDance)
                return;

            if (isLocked || !isInit)
                return;

            MoveTargetObj(eventData.position);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (gameData.curDanceStep != DanceStep.DesignDance)
                return;

            if (isLocked || !isInit)
                return;

            // 2500 is 50 squared, so the drop counts only if the pointer moved more than 50
            // pixels: a move of (30,30) gives 1800 and is ignored, while (40,40) gives 3200 and
            // triggers the check and the manager's re-evaluation of the OK button.
            if (Vector2.SqrMagnitude(eventData.position - startDragPos) > 2500)
            {
                gameData.CheckChangeDanceListItemData(uiCamera, targetIndex, transform);
                gameData.checkDesignDanceOverSignal.Dispatch();
            }

            // The item always snaps home. The selection visuals hidden in OnBeginDrag are then
            // reapplied for the current slot.
            MoveTargetObj(eventData.position, true);
            ProcessDanceListItemSelectedEvent(gameData.curDanceListIndex);
        }

        private void MoveTargetObj(Vector2 pScreenPos, bool pReset = false)
        {
            if (pReset)
            {
                transform.SetParent(targetRecordParent.transform);
                transform.localPosition = recordPos;
                return;
            }

            Vector3 worldPos = uiCamera.ScreenToWorldPoint(pScreenPos);
            transform.position = worldPos;
            // TransformPoint applies the item's rotation and scale to offsetPos, so the offset
            // follows the item's orientation.
            transform.position = transform.TransformPoint(offsetPos);
        }

        private void Init()
        {
            // A locked or empty slot stores -1 and clears its advanced flag. Otherwise it
            // republishes its animation index, and its transform is registered for position
            // lookups.
            gameData.designDanceDataArray[targetIndex] = isLocked || !isInit ? -1 : targetAnimIndex;
            if (isLocked || !isInit)
                gameData.designDanceAdvancedArray[targetIndex] = false;
            gameData.danceListItemPosArray[targetIndex] = transform;

            // The Contains check keeps each slot in listAvailableDanceItem at most once, even
            // though Init runs on every lock-status update.
            if (!isLocked)
                if (!gameData.listAvailableDanceItem.Contains(targetIndex))
                    gameData.listAvailableDanceItem.Add(targetIndex);
        }

        /// <summary>
        /// Broadcast to all slots; only the slot whose targetIndex matches fills itself. A locked
        /// match opens the store instead.
        /// </summary>
        private void InitItemEvent(int pTargetIndex, Texture2D pTexture, int pIndex, bool pIsAdvanced)
        {
            if (pTargetIndex != targetIndex)
                return;

            if (isLocked)
            {
                gameData.LimitShowSceneProductId = GameProductId.DanceTime;
                gameData.isLimitShowScene = true;
                showMiniStoreSignal.Dispatch(false);
                return;
            }

            SetRuntimeSprite(pTexture);
            GetComponent<Image>().color = Color.white;
            GetComponent<Image>().SetNativeSize();

            targetAnimIndex = pIndex;
            gameData.designDanceDataArray[targetIndex] = pIndex;
            gameData.designDanceAdvancedArray[targetIndex] = pIsAdvanced;

            isInit = true;
            selectEffectObj.SetActive(true);
            deleteButton.SetActive(true);
            // This slot becomes the current one, and the select-by-index dispatch makes every
            // other slot hide its tip.
            gameData.curDanceListIndex = targetIndex;
            tipEffectObj.SetActive(gameData.curDanceListIndex == targetIndex);
            gameData.curDanceListSelectByIndexSignal.Dispatch(gameData.curDanceListIndex);

            // The first-time flag holds when showTimes equals 1. The reported slot name is
            // one-based: targetIndex 0 reports "Slot_1".
            bool isFirstTime = recordStateModel.showTimes == 1;
            pluginManager.ShowSceneProcessFlurry("Slot_" + (targetIndex + 1), isFirstTime);
        }

        private void ProcessDanceListItemSelectedEvent(int pTargetIndex)
        {
            // isTipShow is updated even for an empty slot, but its effects are only shown once the
            // slot holds an animation.
            isTipShow = pTargetIndex == targetIndex;
            if (targetAnimIndex < 0)
                return;

            tipEffectObj.SetActive(isTipShow);
            deleteButton.SetActive(true);
            selectEffectObj.SetActive(true);
        }

        /// <summary>
        /// Every slot sets its tip from the index. The matching slot also writes itself back as
        /// curDanceListIndex.
        /// </summary>
        private void ProcessDanceListItemSelectByIndexEvent(int pSortIndex)
        {
            bool isTImeToShow = pSortIndex == targetIndex;
            tipEffectObj.SetActive(isTImeToShow);
            if (isTImeToShow)
                gameData.curDanceListIndex = targetIndex;
        }

        /// <summary>
        /// Re-reads this slot's entry after gameData changed the arrays. A negative entry or a null
        /// texture resets the slot to empty: entry -1, no sprite, transparent image and all effects
        /// hidden.
        /// </summary>
        private void ProcessDanceListItemChangeEvent(int pTargetIndex, Texture2D pTexture)
        {
            if (targetIndex != pTargetIndex)
                return;

            targetAnimIndex = gameData.designDanceDataArray[pTargetIndex];
            isInit = targetAnimIndex >= 0;
            if (targetAnimIndex < 0 || pTexture == null)
            {
                gameData.designDanceDataArray[pTargetIndex] = -1;
                targetAnimIndex = -1;
                GetComponent<Image>().sprite = null;
                GetComponent<Image>().color = Color.clear;
                selectEffectObj.SetActive(false);
                deleteButton.SetActive(false);
                tipEffectObj.SetActive(false);
                isInit = false;
                return;
            }

            SetRuntimeSprite(pTexture);
            GetComponent<Image>().color = Color.white;
            GetComponent<Image>().SetNativeSize();
            selectEffectObj.SetActive(true);
            deleteButton.SetActive(true);
            tipEffectObj.SetActive(gameData.curDanceListIndex == targetIndex);
        }

        /// <summary>
        /// Destroys the previous sprite before creating a centred sprite over the full texture.
        /// </summary>
        private void SetRuntimeSprite(Texture2D pTexture)
        {
            if (runtimeSprite != null)
                Destroy(runtimeSprite);
            runtimeSprite = Sprite.Create(pTexture, new Rect(-0, -0, pTexture.width, pTexture.height), Vector2.one * 0.5f);
            GetComponent<Image>().sprite = runtimeSprite;
        }

        /// <summary>
        /// The slot unlocks when the inventory holds either the UltimateDance or the DanceTime
        /// bundle, or when neverLocked is set. Init then republishes the slot's entries for the new
        /// state.
        /// </summary>
        private void InitLoackStatus()
        {
            string ultimateDanceBundleID = gameData.GetProductBundleIdentifier(GameProductId.UltimateDance);
            string danceTimeBundleID = gameData.GetProductBundleIdentifier(GameProductId.DanceTime);
            isLocked = !(inventoryStateModel.HasItem(ultimateDanceBundleID) || inventoryStateModel.HasItem(danceTimeBundleID));

            if (neverLocked)
                isLocked = false;

            lockEffectObj.SetActive(isLocked);

            Init();
        }

        /// <summary>
        /// Only filled slots react. PlayDance hides all decorations, DesignDance restores them with
        /// the tip only on the current slot, and other steps leave them as they are.
        /// </summary>
        private void ProcessDanceStepEvent(DanceStep pStep)
        {
            if (!isInit)
                return;

            bool isTimeToShow = gameData.curDanceListIndex == targetIndex;
            switch (pStep)
            {
                case DanceStep.PlayDance:
                    tipEffectObj.SetActive(false);
                    selectEffectObj.SetActive(false);
                    deleteButton.SetActive(false);
                    break;
                case DanceStep.DesignDance:
                    tipEffectObj.SetActive(isTimeToShow);
                    selectEffectObj.SetActive(true);
                    deleteButton.SetActive(true);
                    break;
            }
        }
    }
}
