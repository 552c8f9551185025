/*
 * Handles the rate-us popup's three buttons. Each one plays a click sound, clears the game-data
 * flag that lets the popup show, dispatches the close signal, sends true on SetButtonStateSignal
 * and shrinks the popup before closing its modal. Only RateUsNow also updates the game record
 * model.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using strange.extensions.signal;
using strange.extensions.mediation;
using TabTale;
using TabTale.Zenmenia;


public class RateUsEventListener : GameView {

	[Inject]
	public RateUsCloseSignal rateUsClose { get; set; }

	[Inject]
	public SoundManager soundManager { get; set; }

    [Inject]
    public GameRecordStateModel mGameRecordStateModel { get; set; }

	[Inject]
	public GameData gameData { get; set;}

	[Inject]
	public SetButtonStateSignal SetButtonStateSignal { get; set; }
	
	protected override void OnRegister()
	{
		base.OnRegister ();	
	}

	protected override void OnUnRegister()
	{
		Resources.UnloadUnusedAssets ();
		base.OnUnRegister ();
	}

	public void RateUsClose ()
	{
		soundManager.PlaySound (new List<string>(){"1.01"}, SoundLayer.Main, false);
		gameData.isCanShowRateUs = false;
		rateUsClose.Dispatch ();
		SetButtonStateSignal.Dispatch (true);
		popupViewDisAppear ();
	}

	public void RateUsLater()
	{
		Debug.Log ("Later");
		soundManager.PlaySound (new List<string>(){"1.01"}, SoundLayer.Main, false);
		gameData.isCanShowRateUs = false;
		rateUsClose.Dispatch ();
		SetButtonStateSignal.Dispatch (true);
		popupViewDisAppear ();
	}

	public void RateUsNow()
	{
		Debug.Log ("Now");
		soundManager.PlaySound (new List<string>(){"1.01"}, SoundLayer.Main, false);
        mGameRecordStateModel.setCanRateus(false , true);
		gameData.isCanShowRateUs = false;
		rateUsClose.Dispatch ();
		SetButtonStateSignal.Dispatch (true);
		popupViewDisAppear ();
	}

	public void popupViewDisAppear()
	{
		// Clears this Image's colour at once so only the shrinking content is visible; the modal
		// is closed from the tween's completion callback.
		GetComponent<Image>().color = Color.clear;
		LeanTween.scale(gameObject , Vector3.zero , 0.5f)
		.setIgnoreTimeScale(true)
		.setEase(LeanTweenType.easeInBack)
		.setOnComplete(popupDisappear);
	}

	private void popupDisappear()
	{
		GetComponent <AppModalView>().Close ();
	}
	
}
