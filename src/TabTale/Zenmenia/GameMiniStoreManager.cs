/*
 * Shows a store popup that grows from zero scale when registered. It closes in one of two ways:
 * through the close signal, or through the "GoStore" button, which first opens the normal store.
 * The isActive flag lets only the first of these exits run. Both exits shrink the popup over 0.5
 * seconds, ignoring time scale, and then close the AppModalView.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TabTale;

namespace TabTale.Zenmenia
{
    public class GameMiniStoreManager : GameView
    {
        [Inject]
        public GameCommonNameButtonSignal commomIdButtonSignal { get; set; }

        [Inject]
        public GameShowNormalStoreSignal showNormalStoreSignal { get; set; }

        [Inject]
        public GameSceneLockMaskSignal lockMaskSignal { get; set; }

        [Inject]
        public StorePopupCloseSignal storePopupCloseSignal { get; set; }

        public GameObject scaleParent;

        public GameObject grayBg;

        private static Dictionary<string, int> bkr;

        /// <summary>
        /// Set to false by whichever exit starts first, so a second close or store request during
        /// the shrink is ignored.
        /// </summary>
        private bool isActive = true;

        protected override void OnRegister()
        {
            base.OnRegister();
            commomIdButtonSignal.AddListener(OnCommonIdButtonClicked);
            storePopupCloseSignal.AddListener(popupViewDisAppear);
             
            popupViewAppear();

        
        }
		
        protected override void OnUnRegister()
        {
            commomIdButtonSignal.RemoveListener(OnCommonIdButtonClicked);
            storePopupCloseSignal.RemoveListener(popupViewDisAppear);

            // Releases assets left unreferenced after the popup closes.
            Resources.UnloadUnusedAssets();

            base.OnUnRegister();
        }

        private void OnCommonIdButtonClicked(string pTargetName)
        {
            switch (pTargetName)
            {
                case "GoStore":
                    ProcessGoToStore();
                    break;
            }
        }

        private void popupViewAppear()
        {
            // Starts from zero so the ease-out-back tween grows the popup in from nothing.
            scaleParent.transform.localScale = Vector3.zero;
            LeanTween.scale(scaleParent, Vector3.one, 0.5f).setIgnoreTimeScale(true).setEase(LeanTweenType.easeOutBack);
        }

        public void popupViewDisAppear()
        {
            if (!isActive)
                return;
            isActive = false;
            // Clears the dimmed background at once instead of waiting for the shrink tween to
            // finish.
            grayBg.GetComponent<Image>().color = Color.clear;
            LeanTween.scale(scaleParent, Vector3.zero, 0.5f).setIgnoreTimeScale(true).setEase(LeanTweenType.easeInBack).setOnComplete(popupDisappear);
        }

        private void popupDisappear()
        {
            // Removes the listener now, so a close signal arriving before OnUnRegister does not
            // reach this view.
            storePopupCloseSignal.RemoveListener(popupViewDisAppear);
            lockMaskSignal.Dispatch(false);
            GetComponent<AppModalView>().Close();
        }

        public void ProcessGoToStore()
        {
            if (!isActive)
                return;
            isActive = false;
            LeanTween.scale(scaleParent, Vector3.zero, 0.5f).setIgnoreTimeScale(true).setEase(LeanTweenType.easeInBack).setOnComplete(GoToStore);
        }

        private void GoToStore()
        {

            // Requests the normal store before closing the popup.
            showNormalStoreSignal.Dispatch();
            GetComponent<AppModalView>().Close();
        }
    }
}
