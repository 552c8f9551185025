/*
 * Runs the photo-choice popup. An intro slides in three PhotoView items, the character, the speech
 * bubble and an OK button, and then starts a countdown shown in mClockText. Either the OK button
 * or the countdown reaching zero runs showSelectShotEffects. That sends the unselected photos off
 * the top, shows a random localized remark, enlarges and tilts the selected photo, plays its
 * particles and a sound, and reveals the Save and Done buttons. IsCanClick, which gates PhotoView
 * clicks, stays false after that effect, so later photo clicks are ignored. The save button
 * dispatches the current photo path to the album-save signal.
 */
using System;
using System.Collections;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;

public class GameCoverShootPhotoPopupView : GameView
{
	public PhotoView mPhotoView1;

	public PhotoView mPhotoView2;

	public PhotoView mPhotoView3;

	public GameObject mCharacter;

	public GameObject mPeopleTalk;

	public GameObject mBtnOk;

	public GameObject mBtnSave;

	public GameObject mBtnDone;

	public Text mClockText;

	public bool IsCanClick = true;

	/// <summary>
	/// Countdown start value in seconds; because it is static, every instance shares it.
	/// </summary>
	private static int TimeCount = 30;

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
	public PhotoAlbumSaveImageSignal photoAlbumSaveImageSignal
	{
		get;
		set;
	}

	[Inject]
	public SoundManager soundManager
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

	/// <summary>
	/// The first label is built by concatenation, giving 00:30. Later ticks pad to two digits, so 9
	/// shows as 00:09. Reaching zero starts the same selection effect as the OK button.
	/// </summary>
	private IEnumerator Countdown()
	{
		int time = GameCoverShootPhotoPopupView.TimeCount;
		this.mClockText.text = "00:" + time;
		while (time > 0)
		{
			yield return new WaitForSeconds(1f);
			time--;
			this.mClockText.text = string.Format("00:{0:D2}", time);
		}
		if (time == 0)
		{
			base.StartCoroutine(this.showSelectShotEffects());
		}
		yield break;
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
	/// Photo 2 rises to Y 100 and the outer two to Y 50. The countdown starts only after the 1.6 s
	/// intro. It is started by name so that BtnSelectShotOKClick can stop it by name.
	/// </summary>
	private IEnumerator showAppear()
	{
		this.IsCanClick = false;
		LeanTween.moveLocalY(this.mPhotoView1.gameObject, 50f, 0.8f).setEase(LeanTweenType.easeOutBack);
		yield return new WaitForSeconds(0.2f);
		LeanTween.moveLocalY(this.mPhotoView2.gameObject, 100f, 0.8f).setEase(LeanTweenType.easeOutBack);
		yield return new WaitForSeconds(0.2f);
		LeanTween.moveLocalY(this.mPhotoView3.gameObject, 50f, 0.8f).setEase(LeanTweenType.easeOutBack);
		yield return new WaitForSeconds(0.8f);
		LeanTween.moveLocalY(this.mCharacter, 95f, 0.2f);
		yield return new WaitForSeconds(0.2f);
		LeanTween.moveLocalX(this.mPeopleTalk, 40f, 0.2f);
		LeanTween.scale(this.mPeopleTalk, Vector3.one, 0.2f);
		this.mBtnOk.SetActive(true);
		this.mBtnOk.transform.localScale = Vector3.zero;
		LeanTween.scale(this.mBtnOk, Vector3.one, 0.2f);
		yield return new WaitForSeconds(0.2f);
		base.StartCoroutine("Countdown");
		this.IsCanClick = true;
		yield break;
	}

	public void popupViewDisAppear()
	{
		base.StartCoroutine(this.showDisAppear());
	}

	private IEnumerator showDisAppear()
	{
		LeanTween.scale(base.gameObject, Vector3.zero, 0.5f).setIgnoreTimeScale(true);
		yield return new WaitForSeconds(0.5f);
		base.GetComponent<AppModalView>().Close();
		yield break;
	}

	public void BtnSelectShotOKClick()
	{
		// Stopping the countdown first keeps it from starting the selection effect a second time
		// when it reaches zero.
		base.StopCoroutine("Countdown");
		base.StartCoroutine(this.showSelectShotEffects());
	}

	/// <summary>
	/// Each unselected photo tweens to local Y 768, with a 0.2 s stagger only after the ones that
	/// actually move. The selected photo moves to (0, 80, 0), scales to 1.2 and tilts -5 degrees,
	/// all over 0.5 s, which matches the wait before its particles play.
	/// </summary>
	private IEnumerator showSelectShotEffects()
	{
		this.IsCanClick = false;
		LeanTween.moveLocalX(this.mPeopleTalk, -300f, 0.2f);
		LeanTween.scale(this.mPeopleTalk, Vector3.zero, 0.2f);
		this.mBtnOk.SetActive(false);
		if (this.mPhotoView1.mPhotoIndex != this.gameData.CurSelectPhotoIndex)
		{
			LeanTween.moveLocalY(this.mPhotoView1.gameObject, 768f, 0.5f);
			yield return new WaitForSeconds(0.2f);
		}
		if (this.mPhotoView2.mPhotoIndex != this.gameData.CurSelectPhotoIndex)
		{
			LeanTween.moveLocalY(this.mPhotoView2.gameObject, 768f, 0.5f);
			yield return new WaitForSeconds(0.2f);
		}
		if (this.mPhotoView3.mPhotoIndex != this.gameData.CurSelectPhotoIndex)
		{
			LeanTween.moveLocalY(this.mPhotoView3.gameObject, 768f, 0.5f);
			yield return new WaitForSeconds(0.2f);
		}
		// One of these four localization keys is picked at random for the remark.
		string[] tLan = new string[]
		{
			"txt_message_9.1",
			"txt_message_9.2",
			"txt_message_9.3",
			"txt_message_9.4"
		};
		this.mPeopleTalk.GetComponentInChildren<Text>().text = GameLocalization.Get(tLan.GetRandomItem<string>());
		LeanTween.moveLocalX(this.mPeopleTalk, 40f, 0.2f);
		LeanTween.scale(this.mPeopleTalk, Vector3.one, 0.2f);
		// tObj starts as photo 1, so the particle lookup still has a target when no view matches
		// CurSelectPhotoIndex.
		GameObject tObj = this.mPhotoView1.gameObject;
		if (this.gameData.CurSelectPhotoIndex == this.mPhotoView1.mPhotoIndex)
		{
			tObj = this.mPhotoView1.gameObject;
			LeanTween.moveLocal(this.mPhotoView1.gameObject, new Vector3(0f, 80f, 0f), 0.5f);
			LeanTween.scale(this.mPhotoView1.gameObject, Vector3.one * 1.2f, 0.5f);
			LeanTween.rotateLocal(this.mPhotoView1.gameObject, new Vector3(0f, 0f, -5f), 0.5f);
		}
		else if (this.gameData.CurSelectPhotoIndex == this.mPhotoView2.mPhotoIndex)
		{
			tObj = this.mPhotoView2.gameObject;
			LeanTween.moveLocal(this.mPhotoView2.gameObject, new Vector3(0f, 80f, 0f), 0.5f);
			LeanTween.scale(this.mPhotoView2.gameObject, Vector3.one * 1.2f, 0.5f);
			LeanTween.rotateLocal(this.mPhotoView2.gameObject, new Vector3(0f, 0f, -5f), 0.5f);
		}
		else if (this.gameData.CurSelectPhotoIndex == this.mPhotoView3.mPhotoIndex)
		{
			tObj = this.mPhotoView3.gameObject;
			LeanTween.moveLocal(this.mPhotoView3.gameObject, new Vector3(0f, 80f, 0f), 0.5f);
			LeanTween.scale(this.mPhotoView3.gameObject, Vector3.one * 1.2f, 0.5f);
			LeanTween.rotateLocal(this.mPhotoView3.gameObject, new Vector3(0f, 0f, -5f), 0.5f);
		}
		yield return new WaitForSeconds(0.5f);
		tObj.GetComponentInChildren<ParticleSystem>().Play();
		this.soundManager.PlaySound(CustomSoundMapping.Map.CoverShootSelectCover, SoundLayer.Main, false);
		this.mBtnSave.SetActive(true);
		this.mBtnSave.transform.localScale = Vector3.zero;
		LeanTween.scale(this.mBtnSave, Vector3.one, 0.2f);
		this.mBtnDone.SetActive(true);
		this.mBtnDone.transform.localScale = Vector3.zero;
		LeanTween.scale(this.mBtnDone, Vector3.one, 0.2f);
		yield break;
	}

	/// <summary>
	/// Only the save-photo button is handled; all other IDs are ignored.
	/// </summary>
	private void ProcessButtonClicks(GameButtonID pTargetId)
	{
		GameButtonID gameButtonID = pTargetId;
		if (gameButtonID == GameButtonID.CoverShoot_SavePhoto)
		{
			this.photoAlbumSaveImageSignal.Dispatch(this.gameData.getCurPhotoPath());
		}
	}
}
