/*
 * Shows the current photo's sprite from GameData in this object's Image. The sprite is set at
 * Start and refreshed whenever the photo selection changes.
 */
using System;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;

public class ShowPhotoView : GameView
{
	private Image mImage;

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

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
		this.mImage = base.GetComponent<Image>();
		this.mImage.sprite = this.mData.getCurPhotoSprite();
	}

	protected override void OnRegister()
	{
		base.OnRegister();
		this.mSelectPhotoChangeSingnal.AddListener(this.selectPhotoChange);
	}

	protected override void OnUnRegister()
	{
		this.mSelectPhotoChangeSingnal.RemoveListener(this.selectPhotoChange);
		base.OnUnRegister();
	}

	/// <summary>
	/// The passed index is ignored; the sprite is read again from GameData's current photo.
	/// </summary>
	private void selectPhotoChange(PhotoIndex pSelectPhotoIndex)
	{
		this.mImage.sprite = this.mData.getCurPhotoSprite();
	}
}
