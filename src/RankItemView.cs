/*
 * Shows the current player's own rank row. On Start it swaps in the highlighted background, writes
 * the character name and makes the name clickable. It then loads the avatar image asynchronously
 * from the persistent data path and makes the icon clickable once loading finishes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using TabTale;
using strange.extensions.mediation.impl;
using strange.extensions.injector.api;
using strange.extensions.signal.impl;
using System.Collections.Generic;
using GameAnalyticsSDK;
using TabTale.Plugins;
using TabTale.Zenmenia;

public class RankItemView : GameView {

	[Inject]
	public GamePluginManager pluginManager { get ;set ;}

	[Inject]
	public GameData gameData { get ;set ;}

	[Inject]
	public GameRecordStateModel recordStateModel { get ;set ;}

	public Text mPlayerName;
	public Text mPlayerFans;
	public Image mPlayerIcon;
	public GameObject mPlayerNameBG;
	public Sprite mMyRankItemBG;
	public GameObject mIconHand;
	public GameObject mNameHand;

	void Start () {
		setMyRank();
	}
	
	void Update () {
		
	}

	public void setMyRankName()
	{		
		mPlayerName.text = gameData.curCharacterName;
	}

	public void setMyRank()
	{
		this.GetComponent<Image>().sprite = mMyRankItemBG;
		mPlayerName.text = gameData.curCharacterName;
		mPlayerNameBG.gameObject.AddComponent<GameCommonIdButtonView>().selfButtonId = GameButtonID.RankPlayerClickName;

		StartCoroutine(setPlayerIcon());
	}

	IEnumerator setPlayerIcon()
	{
		string pImagePath = pluginManager.GetTexturePersistentDataPath( pluginManager.characterAvatarImagePath );
		yield return StartCoroutine(pluginManager.ProcessDownloadImage(pImagePath,ProcessImageDownloadFinished)); 
		yield break ;
	}

	private void ProcessImageDownloadFinished (Texture2D pTex)
	{
		if (pTex != null) {
			// The sprite covers the whole texture, e.g. 0,0 to 256,256 for a 256-pixel image, with
			// its pivot at the bottom-left corner; a null texture keeps the existing sprite, but
			// the icon still becomes a button.
			mPlayerIcon.sprite = Sprite.Create (pTex, new Rect (0, 0, pTex.width, pTex.height), Vector2.zero);
		}
		mPlayerIcon.gameObject.AddComponent<GameCommonIdButtonView>().selfButtonId = GameButtonID.RankPlayerClick;
	}
}
