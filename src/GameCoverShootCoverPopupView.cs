/*
 * Runs the cover-selection popup. An intro slides in the three cover backgrounds, then the
 * character and the speech bubble, with IsCanClick false until it ends so that CoverView ignores
 * clicks in the meantime. selectCoverShoot blocks clicks, waits one second, closes the modal and
 * dispatches CoverShootSelectCoverSignal. popupViewDisAppear shrinks the popup to zero and then
 * closes it.
 */
using System;
using System.Collections;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;

public class GameCoverShootCoverPopupView : GameView
{
	public bool IsCanClick = true;

	public GameObject mCoverBG1;

	public GameObject mCoverBG2;

	public GameObject mCoverBG3;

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

	[Inject]
	public CoverShootSelectCoverSignal coverShootSelectCoverSignal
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

	/// <summary>
	/// The covers rise to local Y 50 in the order 1, 3, 2, spaced 0.2 s apart. The 0.8 s wait lets
	/// the last 0.8 s ease finish before the character rises. Clicks come back on after
	/// 0.2+0.2+0.8+0.2+0.2 = 1.6 s.
	/// </summary>
	private IEnumerator showAppear()
	{
		this.IsCanClick = false;
		LeanTween.moveLocalY(this.mCoverBG1, 50f, 0.8f).setEase(LeanTweenType.easeOutBack);
		yield return new WaitForSeconds(0.2f);
		LeanTween.moveLocalY(this.mCoverBG3, 50f, 0.8f).setEase(LeanTweenType.easeOutBack);
		yield return new WaitForSeconds(0.2f);
		LeanTween.moveLocalY(this.mCoverBG2, 50f, 0.8f).setEase(LeanTweenType.easeOutBack);
		yield return new WaitForSeconds(0.8f);
		LeanTween.moveLocalY(this.mCharacter, 95f, 0.2f);
		yield return new WaitForSeconds(0.2f);
		LeanTween.moveLocalX(this.mTalk, 40f, 0.2f);
		LeanTween.scale(this.mTalk, Vector3.one, 0.2f);
		yield return new WaitForSeconds(0.2f);
		this.IsCanClick = true;
		yield break;
	}

	public void popupViewDisAppear()
	{
		base.StartCoroutine(this.showDisAppear());
	}

	private IEnumerator showDisAppear()
	{
		// Ignoring time scale lets the shrink play even while Time.timeScale is zero.
		LeanTween.scale(base.gameObject, Vector3.zero, 0.5f).setIgnoreTimeScale(true);
		yield return new WaitForSeconds(0.5f);
		base.GetComponent<AppModalView>().Close();
		yield break;
	}

	public void selectCoverShoot()
	{
		base.StartCoroutine(this.ShowEffectClosePopup());
	}

	private IEnumerator ShowEffectClosePopup()
	{
		// Clicks stay blocked during the one-second wait, so another cover click cannot change the
		// selection before the signal is dispatched.
		this.IsCanClick = false;
		yield return new WaitForSeconds(1f);
		base.GetComponent<AppModalView>().Close();
		this.coverShootSelectCoverSignal.Dispatch();
		this.IsCanClick = true;
		yield break;
	}

	private void ProcessButtonClicks(GameButtonID pTargetId)
	{
	}
}
