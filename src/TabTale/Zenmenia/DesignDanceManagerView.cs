/*
 * Runs the dance-design screen around the list slots. On each dance step, LeanTween slides the
 * skill list, buttons and dance list between show and hide heights. When a drop is accepted, a
 * copy of the source item flies to the target slot before initDanceListItemSignal fills that slot.
 * checkDesignDanceOverSignal then recounts filled slots, and the OK button pops in only when every
 * available slot is used. The first time the design step opens, a hand tutorial blocks the skill
 * grid until the record model's ShowTeachStep changes. State is shared with the slot views only
 * through gameData.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.context.api;
using TabTale.Zenmenia;
using System.Collections;
using System.Collections.Generic;

namespace TabTale.Zenmenia
{
    public class DesignDanceManagerView : GameView
    {
        public GameObject danceListParent;
        public GameObject skillListParent;
        public GameObject buttonsParent;
        public GameObject designDanceOkButton;
        /// <summary>
        /// Heights for showing and hiding; the skill list uses the negated values, so it sits below
        /// while the buttons and dance list sit above.
        /// </summary>
        public float showPosY = 325f;
        public float hidePosY = 450f;
        List<DanceSkillData> listDanceSkillDatas;

        public GameObject secondStep;
        public GameObject secondHandParent;
        public GameObject tipShield;

        public GameObject effectParent;
        public GameObject particleEffect;

        /// <summary>
        /// isSelfStep is true only during DesignDance. isProcessingFlurry pairs each duration-start
        /// report with exactly one end report.
        /// </summary>
        private bool isSelfStep { get; set; }
        private bool isProcessingFlurry;

        [Inject]
        public ProcessDanceStepSignal danceStepSignal { get; set; }
        [Inject]
        public GameData gameData { get; set; }
        [Inject]
        public GameRecordStateModel recordStateModel { get; set; }

        [Inject]
        public RequestUpdatePriceSignal requestUpdatePriceSignal { get; set; }

        [Inject]
        public GamePluginManager pluginManager { get; set; }

        protected override void OnRegister()
        {
            base.OnRegister();
            secondStep.SetActive(false);
            danceStepSignal.AddListener(ProcessDanceStepEvent);
            gameData.checkDesignDanceOverSignal.AddListener(CheckDesignDanceOverEvent);
            gameData.initDanceListItemDataSignal.AddListener(ProcessInitDanceListItemData);
            requestUpdatePriceSignal.AddListener(CheckDesignDanceOverEvent);
            listDanceSkillDatas = new List<DanceSkillData>();
            gameData.curDanceListIndex = 0;

            // Panels start at their hidden heights before the first tween.
            danceListParent.transform.localPosition = new Vector3(danceListParent.transform.localPosition.x, hidePosY, 0);
            skillListParent.transform.localPosition = new Vector3(skillListParent.transform.localPosition.x, -hidePosY, 0);

            var mCanvasScaler = skillListParent.GetComponentInParent<CanvasScaler>();
            // The skill scroll view is made as wide as the canvas.
            var mWidth = mCanvasScaler.GetComponent<RectTransform>().GetWidth();

            var mScrollRect = skillListParent.GetComponentInChildren<ScrollRect>();
            mScrollRect.GetComponent<RectTransform>().SetWidth(mWidth);

            var mGridLayout = skillListParent.GetComponentInChildren<GridLayoutGroup>();
            // Grid width is the cells plus the gaps between them: 5 cells 100 wide with spacing 10
            // give 500 + 40 = 540. With no children, the result is minus one spacing.
            mWidth = mGridLayout.cellSize.x * mGridLayout.transform.childCount + mGridLayout.spacing.x * (mGridLayout.transform.childCount - 1);
            mGridLayout.GetComponent<RectTransform>().SetWidth(mWidth);
            mGridLayout.GetComponent<RectTransform>().localPosition = Vector3.right * mWidth;
            mScrollRect.horizontalNormalizedPosition = 0f;

            // The OK button and its child stay unclickable until CheckDesignDanceOverEvent finds
            // every available slot filled.
            designDanceOkButton.GetComponent<Image>().raycastTarget = false;
            designDanceOkButton.transform.GetChild(0).GetComponent<Image>().raycastTarget = false;
            // Applying DanceStep.None tweens every panel to its hidden height.
            ProcessDanceStepEvent(DanceStep.None);
        }

        protected override void OnUnRegister()
        {
            gameData.initDanceListItemDataSignal.RemoveListener(ProcessInitDanceListItemData);
            danceStepSignal.RemoveListener(ProcessDanceStepEvent);
            requestUpdatePriceSignal.RemoveListener(CheckDesignDanceOverEvent);
            gameData.checkDesignDanceOverSignal.RemoveListener(CheckDesignDanceOverEvent);

            base.OnUnRegister();
        }

        private void ProcessDanceStepEvent(DanceStep pStep)
        {
            isSelfStep = pStep == DanceStep.DesignDance;
            float mY = isSelfStep ? showPosY : hidePosY;
            LeanTween.moveLocalY(skillListParent, -mY, 0.2f);
            LeanTween.moveLocalY(buttonsParent, mY, 0.2f);

            // The dance list stays visible in PlayDance as well, while the skill list and buttons
            // show only in DesignDance.
            mY = pStep == DanceStep.DesignDance || pStep == DanceStep.PlayDance ? showPosY : hidePosY;
            LeanTween.moveLocalY(danceListParent, mY, 0.2f);

            if (isSelfStep)
            {
                if (!isProcessingFlurry)
                {
                    pluginManager.ShowSceneStartDurationFlurry("Show_Design", false);
                    isProcessingFlurry = true;
                }

                // -1 clears the skill selection each time the design step opens, and the scroll
                // view returns to its start.
                gameData.curDanceSkillSelectSignal.Dispatch(-1);
                var mScrollRect = skillListParent.GetComponentInChildren<ScrollRect>();
                mScrollRect.horizontalNormalizedPosition = 0f;

                // The drag tutorial runs only while ShowTeachStep is 0.
                if (recordStateModel.ShowTeachStep == 0)
                    StartCoroutine(StartShowDragTip());
            }
            else
            {
                if (isProcessingFlurry)
                {
                    pluginManager.ShowSceneEndDurationFlurry("Show_Design", false);
                    isProcessingFlurry = false;
                }

                gameData.IsTeachStep = false;

                if (pStep == DanceStep.PlayDance)
                {
                    // In PlayDance, the stored skill index is overwritten and dispatched so
                    // listeners drop any selected skill.
                    gameData.curDanceSkillIndex = -100;
                    gameData.curDanceSkillSelectSignal.Dispatch(gameData.curDanceSkillIndex);
                }
            }
        }

        /// <summary>
        /// Counts the slots with a non-negative entry. Also runs on price updates, since a purchase
        /// can change how many slots are available.
        /// </summary>
        private void CheckDesignDanceOverEvent()
        {
            int danceSlotUsedCount = 0;
            for (int i = 0; i < gameData.designDanceDataArray.Length; i++)
            {
                if (gameData.designDanceDataArray[i] < 0)
                    continue;

                danceSlotUsedCount++;
            }

            // Not every available slot is filled (for example 2 of 3), so any running tween is
            // cancelled and the button is reset to full size and made unclickable.
            if (danceSlotUsedCount != gameData.listAvailableDanceItem.Count)
            {
                LeanTween.cancel(designDanceOkButton);
                designDanceOkButton.transform.localScale = Vector3.one;
                designDanceOkButton.GetComponent<Image>().raycastTarget = false;
                designDanceOkButton.transform.GetChild(0).localScale = Vector3.one;
                return;
            }

            // Cancelling first keeps repeated calls from stacking tweens. The button and its child
            // restart from zero scale, and a particle is spawned at the button on the button's
            // layer.
            LeanTween.cancel(designDanceOkButton);
            designDanceOkButton.GetComponent<Image>().raycastTarget = true;
            designDanceOkButton.transform.GetChild(0).localScale = Vector3.zero;

            designDanceOkButton.transform.localScale = Vector3.zero;

            GameObject particle = GameObject.Instantiate(particleEffect) as GameObject;
            particle.layer = designDanceOkButton.layer;
            particle.transform.localScale = Vector3.one;
            particle.transform.position = designDanceOkButton.transform.position;

            // Elastic scale from zero to one over one second, then PingpongAnim loops the scale
            // between 1 and 1.1.
            LeanTween.scale(designDanceOkButton, Vector3.one * 1.0f, 1).setEase(LeanTweenType.easeOutElastic).setOnComplete(PingpongAnim);
        }

        private void PingpongAnim()
        {
            LeanTween.scale(designDanceOkButton, Vector3.one * 1.1f, 1.0f).setLoopPingPong();
        }

        /// <summary>
        /// Ignores data with a missing endpoint. Otherwise it flies a clone of the source under
        /// effectParent, leaving the source in place, and points the data at the clone.
        /// </summary>
        private void ProcessInitDanceListItemData(DesignDanceEffectData pData)
        {
            if (pData.fromTrans == null || pData.toTrans == null)
                return;
            GameObject targetObj = (GameObject)GameObject.Instantiate(pData.fromTrans.gameObject);
            targetObj.transform.SetParent(effectParent.transform);
            targetObj.transform.localScale = Vector3.one;
            targetObj.transform.position = pData.fromTrans.position;
            pData.fromTrans = targetObj.transform;

            StartCoroutine(ProcessEffectFinished(pData));
        }

        /// <summary>
        /// After the 0.3 s flight, the matching slot is filled and the clone destroyed. Completion
        /// is then rechecked so the OK button can appear.
        /// </summary>
        private IEnumerator ProcessEffectFinished(DesignDanceEffectData pTargetData)
        {
            LeanTween.move(pTargetData.fromTrans.gameObject, pTargetData.toTrans.position, 0.3f);
            yield return new WaitForSeconds(0.3f);
            gameData.initDanceListItemSignal.Dispatch(pTargetData.targetIndex, pTargetData.targetImage, pTargetData.targetAnimIndex, pTargetData.isAdvanced);
            Destroy(pTargetData.fromTrans.gameObject);
            pTargetData = null;

            gameData.checkDesignDanceOverSignal.Dispatch();
        }

        /// <summary>
        /// Screen position, texture and animation index of one skill entry.
        /// </summary>
        private class DanceSkillData
        {
            public Vector2 targetScreenPos;
            public Texture2D targetUITexture;
            public int targetAnimIndex;
            public DanceSkillData(Vector2 pPos, Texture2D pTexture, int pIndex)
            {
                targetScreenPos = pPos;
                targetUITexture = pTexture;
                targetAnimIndex = pIndex;
            }
        }

        /// <summary>
        /// Marks the teach step and raises the shield. After 0.3 s it disables grid clicks and
        /// places the hand on the first grid cell, then polls every frame until ShowTeachStep
        /// changes.
        /// </summary>
        private IEnumerator StartShowDragTip()
        {
            gameData.IsTeachStep = true;
            tipShield.SetActive(true);
            yield return new WaitForSeconds(0.3f);
            GridLayoutGroup pGrid = skillListParent.GetComponentInChildren<GridLayoutGroup>();
            pGrid.GetComponent<Image>().raycastTarget = false;
            secondStep.SetActive(true);
            secondHandParent.transform.position = pGrid.transform.GetChild(0).position;
            secondHandParent.SetActive(true);
            float pHandTimeDuration = 0;
            while (recordStateModel.ShowTeachStep == 0)
            {
                yield return new WaitForEndOfFrame();

                if (pHandTimeDuration < Time.time)
                    pHandTimeDuration = Time.time + 1;
            }

            secondHandParent.SetActive(false);
            secondStep.SetActive(false);
            // The shield is moved to the front for one frame before being hidden, and grid clicks
            // and the teach flag are restored.
            tipShield.transform.SetAsLastSibling();
            yield return new WaitForEndOfFrame();
            tipShield.SetActive(false);
            gameData.IsTeachStep = false;
            pGrid.GetComponent<Image>().raycastTarget = true;
        }
    }
}
