/*
 * Shows the play-dance panel and pause button during the PlayDance step and loads the
 * particle-effect item list for it. The list comes through curDanceCategorySelectSignal:
 * ProcessShowUIEvent dispatches it 0.2 s after sliding the panel in, and
 * ProcessCategorySelectEvent consumes it here. When the tutorial is at step 1, a hand hint points
 * at the first item for up to 5 seconds while gameData.IsTeachStep is held true. Start and end
 * analytics events are paired through isProcessingFlurry.
 */
using UnityEngine;
using System.Collections;

namespace TabTale.Zenmenia
{
    public class PlayDanceManagerView : GameView
    {
        #region Inject
        [Inject]
        public ProcessDanceStepSignal danceStepSignal { get; set; }

        [Inject]
        public GameData gameData { get; set; }

        [Inject]
        public GameRecordStateModel recordStateModel{ get; set;}
        [Inject]
        public GamePluginManager pluginManager { get; set;}
        #endregion
        #region 属性
        public GameObject targetUIParent;

        private bool isSelfStep = false;
        private GameObject targetItemsParent = null;
        /// <summary>
        /// Handle of the running CreateItemsPrefab, so a new request can stop it before starting
        /// another.
        /// </summary>
        private Coroutine createItemsCoroutine = null;

        public GameObject pauseButtonObj;
        public GameObject secondTipObj;
        public GameObject handParent;

        public Vector3 showPos = Vector3.zero;
        public Vector3 hidePos = Vector3.right * 400;

        private bool isProcessingFlurry = false;
        #endregion
        protected override void OnRegister()
        {
            base.OnRegister();
            if (targetUIParent == null)
            {
                targetUIParent = this.gameObject;
            }
            secondTipObj.SetActive(false);
            danceStepSignal.AddListener(ProcessDanceStepEvent);
            gameData.curDanceCategorySelectSignal.AddListener(ProcessCategorySelectEvent);
            gameData.showEffectUISingal.AddListener(ProcessShowUIEvent);

            targetUIParent.transform.localPosition = hidePos;
            ProcessDanceStepEvent(DanceStep.None);
        }

        protected override void OnUnRegister()
        {
            danceStepSignal.RemoveListener(ProcessDanceStepEvent);
            gameData.curDanceCategorySelectSignal.RemoveListener(ProcessCategorySelectEvent);
            gameData.showEffectUISingal.RemoveListener(ProcessShowUIEvent);
            base.OnUnRegister();
        }

        void ProcessDanceStepEvent(DanceStep pStep)
        {
            isSelfStep = (pStep == DanceStep.PlayDance);
            // When showTimes is 1 the panel is left where it is; showEffectUISingal then slides it
            // in through ProcessShowUIEvent.
            if (recordStateModel.showTimes != 1)
            {
                Vector3 targetPos = isSelfStep ? showPos : hidePos;
                LeanTween.moveLocal(targetUIParent, targetPos, 0.2f);
            }
            // The pause button slides to x 60 in the play step and to -60 otherwise.
            float targetX = isSelfStep ? 60 : -60;
            LeanTween.moveLocalX(pauseButtonObj, targetX, 0.2f);

            if (isSelfStep)
            {
                if (!isProcessingFlurry)
                {
                    pluginManager.ShowSceneStartDurationFlurry("Show_Play", false);
                    isProcessingFlurry = true;
                }
            }
            else
            {
                if (isProcessingFlurry)
                {
                    pluginManager.ShowSceneEndDurationFlurry("Show_Play", false);
                    isProcessingFlurry = false;
                }
            }
        }

        void ProcessShowUIEvent()
        {
            LeanTween.moveLocal(targetUIParent, showPos, 0.2f);
            StartCoroutine(StartProcessForFisrtTime());
        }

        IEnumerator StartProcessForFisrtTime()
        {
            // Waits for the panel's 0.2 s slide to finish before asking for the list.
            yield return new WaitForSeconds(0.2f);
            gameData.curDanceCategorySelectSignal.Dispatch(DanceStep.PlayDance, "UIPrefabs/Show_Items_Particles");
        }

        void ProcessCategorySelectEvent(DanceStep pStep, string pName)
        {
            if (pStep != DanceStep.PlayDance || string.IsNullOrEmpty(pName))
            {
                return;
            }

            if (createItemsCoroutine != null)
            {
                // Stopping an older run keeps two lists from being built when requests overlap.
                StopCoroutine(createItemsCoroutine);
            }
            createItemsCoroutine = StartCoroutine(CreateItemsPrefab(pName));
        }

        IEnumerator CreateItemsPrefab(string pName)
        {
            if (targetItemsParent != null)
            {
                // A slid-in list (x below 0) leaves to 80 over 0.2 s before it is destroyed.
                if (targetItemsParent.transform.localPosition.x < 0)
                {
                    LeanTween.moveLocalX(targetItemsParent, 80, 0.2f);
                    yield return new WaitForSeconds(0.2f);
                }
                Destroy(targetItemsParent);
            }

            GameObject pResPrefab = Resources.Load(pName, typeof(GameObject)) as GameObject;
            if (pResPrefab == null)
            {
                yield break;
            }
            targetItemsParent = Instantiate(pResPrefab);
            if (targetItemsParent == null)
            {
                Debug.LogError("Prefab is not exit ! path : " + pName);
                yield break;
            }
            targetItemsParent.transform.SetParent(this.transform);
            // SetParent makes the list the last child. Moving it back three places keeps the three
            // siblings that were last drawn over it.
            if (targetItemsParent.transform.GetSiblingIndex() >= 3)
            {
                targetItemsParent.transform.SetSiblingIndex(targetItemsParent.transform.GetSiblingIndex() - 3);
            }
            targetItemsParent.transform.localPosition = Vector3.right * 80;
            targetItemsParent.transform.localScale = Vector3.one;

            // Slides in from x 80 to x -185 over 0.2 s.
            LeanTween.moveLocalX(targetItemsParent, -185, 0.2f);

            // Tutorial step 1 is set by the first tap on a dance skill tile.
            if (recordStateModel.ShowTeachStep == 1)
            {
                StartCoroutine(StartShowTipEffect());
            }
        }

        IEnumerator StartShowTipEffect()
        {
            yield return new WaitForSeconds(0.3f);
            secondTipObj.SetActive(true);
            // The hand is placed on the first child's first child, the first item of the new list,
            // so the list must have that depth.
            handParent.transform.position = targetItemsParent.transform.GetChild(0).GetChild(0).position;
            handParent.SetActive(true);
            // While this is true, skill tiles accept taps only on the first skill and ignore
            // drags.
            gameData.IsTeachStep = true;
			float targetTime = Time.time + 5;
			// Ends when something else clears IsTeachStep or after 5 seconds, whichever comes
			// first. Both paths clear the flag and hide the hint.
			while (gameData.IsTeachStep && targetTime > Time.time)
			{
				yield return new WaitForEndOfFrame();
			}
            gameData.IsTeachStep = false;
			secondTipObj.SetActive(false);
			handParent.SetActive(false);
        }
    }
}
