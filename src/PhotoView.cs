/*
 * Shows one photo slot: a background sprite that marks whether it is the selected photo, and an
 * inner image holding that slot's photo if one exists. The selection comes from GameData at Start
 * and from the selection-change signal after that. With IsCanSacle set, the selected view grows to
 * 1.1 and moves under mSelectPhotoPanel, while the others shrink to 0.9 under mNormalPhotoPanel. A
 * click stores this slot's index as the current photo when the popup allows it. The sprite-change
 * signal fills the inner image and plays a fly-in animation from the screen centre.
 */
using System;
using System.Collections;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;

public class PhotoView : GameView
{
	public Sprite mBGSpr_Normal;

	public Sprite mBGSpr_Select;

	public PhotoIndex mPhotoIndex;

	public Image mPhotoContent;

	public bool IsCanSacle;

	public Transform mNormalPhotoPanel;

	public Transform mSelectPhotoPanel;

	public GameCoverShootPhotoPopupView mPopupView;

	public Camera UICamera;

	/// <summary>
	/// Sibling order at Start, recorded before any reparenting.
	/// </summary>
	private int mInitIndex;

	[Inject]
	public GameData mData
	{
		get;
		set;
	}

	[Inject]
	public SelectPhotoChangeSignal mSelectPhotoChangeSingnal
	{
		get;
		set;
	}

	[Inject]
	public PhotoSpriteChangeSingnal mPhotoSpriteChangeSingnal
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
		this.mInitIndex = base.transform.GetSiblingIndex();
		if (this.mPhotoIndex == this.mData.CurSelectPhotoIndex)
		{
			base.gameObject.GetComponent<Image>().sprite = this.mBGSpr_Select;
			if (this.IsCanSacle)
			{
				LeanTween.scale(base.gameObject, Vector3.one * 1.1f, 0.2f);
				// Setting transform.parent keeps the world position, so the view changes panel
				// without jumping on screen.
				base.transform.parent = this.mSelectPhotoPanel;
			}
		}
		else
		{
			base.gameObject.GetComponent<Image>().sprite = this.mBGSpr_Normal;
			if (this.IsCanSacle)
			{
				LeanTween.scale(base.gameObject, Vector3.one * 0.9f, 0.2f);
				base.transform.parent = this.mNormalPhotoPanel;
			}
		}
		// An empty slot hides the inner image rather than showing it with a null sprite.
		if (this.mData.getPhotoSprite(this.mPhotoIndex) != null)
		{
			this.mPhotoContent.gameObject.SetActive(true);
			this.mPhotoContent.sprite = this.mData.getPhotoSprite(this.mPhotoIndex);
		}
		else
		{
			this.mPhotoContent.sprite = null;
			this.mPhotoContent.gameObject.SetActive(false);
		}
	}

	protected override void OnRegister()
	{
		base.OnRegister();
		this.mSelectPhotoChangeSingnal.AddListener(this.selectPhotoChange);
		this.mPhotoSpriteChangeSingnal.AddListener(this.photoSpriteChange);
	}

	protected override void OnUnRegister()
	{
		this.mSelectPhotoChangeSingnal.RemoveListener(this.selectPhotoChange);
		this.mPhotoSpriteChangeSingnal.RemoveListener(this.photoSpriteChange);
		base.OnUnRegister();
	}

	/// <summary>
	/// Every view receives every change and restyles itself to either selected or normal.
	/// </summary>
	private void selectPhotoChange(PhotoIndex pSelectPhotoIndex)
	{
		if (this.mPhotoIndex == pSelectPhotoIndex)
		{
			base.gameObject.GetComponent<Image>().sprite = this.mBGSpr_Select;
			if (this.IsCanSacle)
			{
				LeanTween.scale(base.gameObject, Vector3.one * 1.1f, 0.2f);
				base.transform.parent = this.mSelectPhotoPanel;
			}
		}
		else
		{
			base.gameObject.GetComponent<Image>().sprite = this.mBGSpr_Normal;
			if (this.IsCanSacle)
			{
				LeanTween.scale(base.gameObject, Vector3.one * 0.9f, 0.2f);
				base.transform.parent = this.mNormalPhotoPanel;
			}
		}
	}

	public void PhotoClicked()
	{
		// A view with no popup assigned never changes the selection.
		if (this.mPopupView == null)
		{
			return;
		}
		if (!this.mPopupView.IsCanClick)
		{
			return;
		}
		this.mData.CurSelectPhotoIndex = this.mPhotoIndex;
	}

	/// <summary>
	/// Each view receives every sprite change and reacts only to its own index.
	/// </summary>
	private void photoSpriteChange(PhotoIndex pPhotoIndex, Sprite tSpr)
	{
		if (pPhotoIndex == this.mPhotoIndex)
		{
			Debug.LogWarning(base.gameObject.name);
			this.mPhotoContent.gameObject.SetActive(true);
			this.mPhotoContent.sprite = tSpr;
			base.StartCoroutine(this.showEffect());
		}
	}

	/// <summary>
	/// The photo starts at the screen centre at triple size and pulses to 4x and back over 0.6 s.
	/// It then flies back to its saved position, shrinking to 1x and spinning a full turn in two
	/// 180-degree halves over 0.5 s. Particles and a sound play at the end. Screen.width / 2 uses
	/// integer division, so a 1080x1920 screen gives a centre of (540, 960).
	/// </summary>
	private IEnumerator showEffect()
	{
		Vector3 tCurPos = this.mPhotoContent.transform.position;
		Vector3 tPos = this.UICamera.ScreenToWorldPoint(new Vector2((float)(Screen.width / 2), (float)(Screen.height / 2)));
		this.mPhotoContent.transform.position = tPos;
		this.mPhotoContent.transform.localScale = Vector3.one * 3f;
		LeanTween.scale(this.mPhotoContent.gameObject, Vector3.one * 4f, 0.3f);
		yield return new WaitForSeconds(0.3f);
		LeanTween.scale(this.mPhotoContent.gameObject, Vector3.one * 3f, 0.3f);
		yield return new WaitForSeconds(0.3f);
		LeanTween.move(this.mPhotoContent.gameObject, tCurPos, 0.5f);
		LeanTween.scale(this.mPhotoContent.gameObject, Vector3.one, 0.5f);
		LeanTween.rotateZ(this.mPhotoContent.gameObject, 180f, 0.25f);
		yield return new WaitForSeconds(0.25f);
		LeanTween.rotateZ(this.mPhotoContent.gameObject, 360f, 0.25f);
		yield return new WaitForSeconds(0.25f);
		base.GetComponentInChildren<ParticleSystem>().Play();
		this.soundManager.PlaySound(CustomSoundMapping.Map.CoverShootSelectCover, SoundLayer.Main, false);
		yield break;
	}
}
