/*
 * Shows one cover choice whose background sprite marks whether it is the selected cover. Start
 * picks the sprite from the stored selection, and the selection-change signal updates it after
 * that. A click stores this cover's index in the game data, plays a particle effect and a sound,
 * and logs an analytics event. It only does so when the owning popup allows clicks.
 */
using System;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.UI;

public class CoverView : GameView
{
	public Sprite mBGSpr_Normal;

	public Sprite mBGSpr_Select;

	public CoverIndex mCoverIndex;

	public GameCoverShootCoverPopupView mPopupView;

	[Inject]
	public GameData mData
	{
		get;
		set;
	}

	[Inject]
	public SelectCoverChangeSignal mSelectCoverChangeSingnal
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

	[Inject]
	public GamePluginManager pluginManager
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
		if (this.mCoverIndex == this.mData.CurSelectCoverIndex)
		{
			base.gameObject.GetComponent<Image>().sprite = this.mBGSpr_Select;
		}
		else
		{
			base.gameObject.GetComponent<Image>().sprite = this.mBGSpr_Normal;
		}
	}

	protected override void OnRegister()
	{
		base.OnRegister();
		this.mSelectCoverChangeSingnal.AddListener(this.selectCoverChange);
	}

	protected override void OnUnRegister()
	{
		this.mSelectCoverChangeSingnal.RemoveListener(this.selectCoverChange);
		base.OnUnRegister();
	}

	/// <summary>
	/// Every cover view receives every change, so when the indices are distinct exactly one view
	/// shows the select sprite.
	/// </summary>
	private void selectCoverChange(CoverIndex pSelectCoverIndex)
	{
		if (this.mCoverIndex == pSelectCoverIndex)
		{
			base.gameObject.GetComponent<Image>().sprite = this.mBGSpr_Select;
		}
		else
		{
			base.gameObject.GetComponent<Image>().sprite = this.mBGSpr_Normal;
		}
	}

	/// <summary>
	/// The sprite is not swapped here; it changes only through selectCoverChange when that signal
	/// fires. The click is ignored while the popup's intro animation is still running.
	/// </summary>
	public void CoverClicked()
	{
		if (!this.mPopupView.IsCanClick)
		{
			return;
		}
		this.mData.CurSelectCoverIndex = this.mCoverIndex;
		base.GetComponentInChildren<ParticleSystem>().Play();
		this.soundManager.PlaySound(CustomSoundMapping.Map.CoverShootSelectCover, SoundLayer.Main, false);
		this.pluginManager.LogEvent("Cover_Shoot_Selection", "Selected", this.mData.getCurSelectCoverFlurryName());
	}
}
