/*
 * Animates the store popup. On register it grows scaleParent from zero to full size;
 * StorePopupCloseSignal shrinks it back before the modal closes. Both tweens ignore time scale, so
 * they still run while the game is paused. The close path clears the grey background at once, and
 * when the tween completes it drops its listener, lifts the scene lock mask and closes the
 * AppModalView.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using TabTale;
using TabTale.Zenmenia;

public class GameStorePopupView : GameView {
    [Inject]
    public StorePopupCloseSignal storePopupCloseSignal { get; set; }

    [Inject]
    public GameSceneLockMaskSignal lockMaskSignal { get; set; }

    public GameObject scaleParent;
    public GameObject grayBg;

    protected override void OnRegister ()
    {
        base.OnRegister ();
        this.storePopupCloseSignal.AddListener(this.popupViewDisAppear);
        popupViewAppear();
    }

    protected override void OnUnRegister ()
    {
        this.storePopupCloseSignal.RemoveListener(this.popupViewDisAppear);
        Resources.UnloadUnusedAssets();
        base.OnUnRegister ();
    }

    private void popupViewAppear() {
        scaleParent.transform.localScale = Vector3.zero;
        LeanTween.scale(scaleParent, Vector3.one, 0.5f).setIgnoreTimeScale(true).setEase(LeanTweenType.easeOutBack);
    }

    public void popupViewDisAppear() {
        grayBg.GetComponent<Image>().color = Color.clear;
        LeanTween.scale(scaleParent, Vector3.zero, 0.5f).setIgnoreTimeScale(true).setEase(LeanTweenType.easeInBack).setOnComplete(popupDisappear);
    }

    private void popupDisappear() {
        storePopupCloseSignal.RemoveListener(this.popupViewDisAppear);
        lockMaskSignal.Dispatch(false);
        this.GetComponent<AppModalView>().Close();
    }
}
