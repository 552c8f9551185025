/*
 * Shows a marker and a pointing hand until a saved flag under TargetKey turns true, then hides
 * both for good. The flag is read when the view registers and again each time the shared update
 * signal fires. A tap writes the flag and hides both objects at once.
 */
using TabTale;
using strange.extensions.signal.impl;
using UnityEngine;
using TabTale.Zenmenia;
using UnityEngine.EventSystems;

public class MapNewButtonControl : TabTale.GameView , IPointerClickHandler {

	public string TargetKey ;
	public GameObject TargetObj;
	public GameObject TargetHandObj;

	#region Inject

	[Inject]
	public GameRecordStateModel recordStateModel { get; set;}

	[Inject]
	public GameData
		gameData { get;
		set;
	}

	#endregion

	protected override void OnRegister(){
		base.OnRegister();

		// Listening lets a flag set elsewhere hide this marker without a reload; the listener is
		// removed again on unregister.
		gameData.updateNewFlagUISignal.AddListener( UpdateUIStatus);
		UpdateUIStatus();
	}


	protected override void OnUnRegister(){
		gameData.updateNewFlagUISignal.RemoveListener( UpdateUIStatus);
		base.OnUnRegister();
	}

	/// <summary>
	/// Either object may be left unassigned; each one is toggled only when set.
	/// </summary>
	private void UpdateUIStatus(){
		if( recordStateModel.GetBool(TargetKey)){
			if( TargetObj != null) TargetObj.SetActive(false);
			if( TargetHandObj != null) TargetHandObj.SetActive(false);
		}else{
			if( TargetObj != null) TargetObj.SetActive(true);
			if( TargetHandObj != null) TargetHandObj.SetActive(true);
		}
	}

	public void OnPointerClick( PointerEventData eventData){

		recordStateModel.SetBool( TargetKey, true);
		if( TargetObj != null) TargetObj.SetActive(false);
		if( TargetHandObj != null) TargetHandObj.SetActive(false);
	}
}
