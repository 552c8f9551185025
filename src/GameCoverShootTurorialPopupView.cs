/*
 * Shows the tutorial popup. On start the character rises to local Y 95, then the speech bubble
 * slides to X 40 and grows to full size, each step taking 0.2 s. popupViewDisAppear shrinks the
 * whole popup to zero over 0.5 s, ignoring time scale, and closes its AppModalView afterwards.
 */
using System;
using System.Collections;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;

public class GameCoverShootTurorialPopupView : GameView
{
	public GameObject mCharacter;

	public GameObject mTalk;

	[Inject]
	public GameCommonIdButtonSignal commonIdButtonSignal
	{
		get;
		set;
	}

	[Inject]
	public GameData gameData
	{
		get;
		set;
	}

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
		this.popupViewAppear();
	}

	protected override void OnRegister()
	{
		base.OnRegister();
		this.commonIdButtonSignal.AddListener(this.ProcessButtonClicks);
	}

	protected override void OnUnRegister()
	{
		this.commonIdButtonSignal.RemoveListener(this.ProcessButtonClicks);
		base.OnUnRegister();
	}

	private void popupViewAppear()
	{
		base.StartCoroutine(this.showAppear());
	}

	public void popupViewDisAppear()
	{
		base.StartCoroutine(this.showDisAppear());
	}

	private IEnumerator showAppear()
	{
		LeanTween.moveLocalY(this.mCharacter, 95f, 0.2f);
		yield return new WaitForSeconds(0.2f);
		LeanTween.moveLocalX(this.mTalk, 40f, 0.2f);
		LeanTween.scale(this.mTalk, Vector3.one, 0.2f);
		yield return new WaitForSeconds(0.2f);
		yield break;
	}

	/// <summary>
	/// Closing waits for the 0.5 s shrink, so the modal is removed only after it has visually
	/// vanished.
	/// </summary>
	private IEnumerator showDisAppear()
	{
		LeanTween.scale(base.gameObject, Vector3.zero, 0.5f).setIgnoreTimeScale(true);
		yield return new WaitForSeconds(0.5f);
		base.GetComponent<AppModalView>().Close();
		yield break;
	}

	private void ProcessButtonClicks(GameButtonID pTargetId)
	{
	}
}
