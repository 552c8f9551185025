/*
 * Shows the stage-design panel only during the DesignStage step and swaps in the item list prefab
 * for that step. On entering the step it moves the home button and dispatches
 * curDanceCategorySelectSignal with the backgrounds list path. Its own ProcessCategorySelectEvent
 * then loads that prefab and slides it in. isProcessingFlurry pairs each start-duration analytics
 * event with one end event. Each checkDesignStageOverSignal replays a pop-in animation and
 * particle burst on the next button.
 */
using UnityEngine;
using strange.extensions.signal.impl;
using System.Collections;

namespace TabTale.Zenmenia
{
    public class DesignStageManagerView : GameView
    {
        #region Inject
        [Inject]
        public ProcessDanceStepSignal danceStepSignal { get; set; }

        [Inject]
        public GameData gameData { get; set; }

        [Inject]
        public GamePluginManager pluginManager { get; set; }

        #endregion
        #region 属性
        public GameObject targetUIParent;

        private bool isSelfStep = false;
        private GameObject targetItemsParent = null;

        public GameObject targetHomeButton;
        public GameObject targetNextButton;

        public GameObject particleEffect;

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
            danceStepSignal.AddListener(ProcessDanceStepEvent);
            gameData.curDanceCategorySelectSignal.AddListener(ProcessCategorySelectEvent);
            gameData.checkDesignStageOverSignal.AddListener(ProcessDesignStageOverEvent);

            targetUIParent.transform.localPosition = hidePos;
            // Starts hidden; isProcessingFlurry is still false, so no end event is sent.
            ProcessDanceStepEvent(DanceStep.None);
        }

        protected override void OnUnRegister()
        {
            danceStepSignal.RemoveListener(ProcessDanceStepEvent);
            gameData.curDanceCategorySelectSignal.RemoveListener(ProcessCategorySelectEvent);
            gameData.checkDesignStageOverSignal.RemoveListener(ProcessDesignStageOverEvent);
            base.OnUnRegister();
        }

        void ProcessDanceStepEvent(DanceStep pStep)
        {
            isSelfStep = (pStep == DanceStep.DesignStage);
            Vector3 targetPos = isSelfStep ? showPos : hidePos;
            targetUIParent.transform.localPosition = targetPos;

            if (isSelfStep)
            {
                targetHomeButton.transform.localPosition = new Vector3(60, targetHomeButton.transform.localPosition.y, 
                    targetHomeButton.transform.localPosition.z);
                gameData.curDanceCategorySelectSignal.Dispatch(DanceStep.DesignStage, "UIPrefabs/Show_Items_Bgs");

                // Repeated DesignStage events do not restart the duration measurement.
                if (!isProcessingFlurry)
                {
                    pluginManager.ShowSceneStartDurationFlurry("Stage_Design",false);
                    isProcessingFlurry = true;
                }
            }
            else
            {
                // Outside the design stage, the home button goes to x -60 for play, dance design
                // and start, and to 60 for any other step.
                float targetX = (pStep == DanceStep.PlayDance || pStep == DanceStep.DesignDance || pStep == DanceStep.Start) ? -60 : 60;
                targetHomeButton.transform.localPosition = new Vector3(targetX, targetHomeButton.transform.localPosition.y,
                    targetHomeButton.transform.localPosition.z);

                if (isProcessingFlurry)
                {
                    pluginManager.ShowSceneEndDurationFlurry("Stage_Design",false);
                    isProcessingFlurry = false;
                }
            }
        }

        void ProcessDesignStageOverEvent()
        {
            // The button shrinks to zero and pops back with an elastic ease to 0.9 over one
            // second, then pulses between 0.9 and 1 indefinitely.
            targetNextButton.transform.localScale = Vector3.zero;
            GameObject pTarget = (GameObject)Instantiate(particleEffect);
            // Uses the button's layer so the same camera renders the burst.
            pTarget.layer = targetNextButton.layer;
            pTarget.transform.localScale = Vector3.one;
            pTarget.transform.position = targetNextButton.transform.position;

            // Cancelling first lets a new stage-over event restart the animation instead of
            // stacking tweens.
            LeanTween.cancel(targetNextButton);
            LeanTween.scale(targetNextButton, Vector3.one * 0.9f, 1.0f).setEase(LeanTweenType.easeOutElastic).setOnComplete(PingpongAnim);
        }

        void PingpongAnim()
        {
            LeanTween.scale(targetNextButton, Vector3.one * 1.0f, 1.0f).setLoopPingPong();
        }

        void ProcessCategorySelectEvent(DanceStep pStep, string pName)
        {
            if (pStep != DanceStep.DesignStage || string.IsNullOrEmpty(pName))
            {
                return;
            }

            StartCoroutine(CreateItemsPrefab(pName));
        }

        IEnumerator CreateItemsPrefab(string pName)
        {
            if (targetItemsParent != null)
            {
                // An x below 0 means the old list is slid in. It slides out to 80 and waits the
                // tween's 0.2 s before being destroyed.
                if (targetItemsParent.transform.localPosition.x < 0)
                {
                    LeanTween.moveLocalX(targetItemsParent, 80, 0.2f);
                    yield return new WaitForSeconds(0.2f);
                }
                Destroy(targetItemsParent);
            }

            GameObject pResPrefab = Resources.Load(pName, typeof(GameObject)) as GameObject;
            // A missing resource path ends silently with no list shown.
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
            // siblings that were last still after it, so they draw over the list.
            if (targetItemsParent.transform.GetSiblingIndex() >= 3)
            {
                targetItemsParent.transform.SetSiblingIndex(targetItemsParent.transform.GetSiblingIndex() - 3);
            }
            // Starts off to the right at x 80 and slides in to x -200 over 0.2 s.
            targetItemsParent.transform.localPosition = Vector3.right * 80;
            targetItemsParent.transform.localScale = Vector3.one;

            LeanTween.moveLocalX(targetItemsParent, -200, 0.2f);
        }
    }
}
