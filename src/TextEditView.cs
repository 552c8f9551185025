/*
 * Binds an InputField to the character name. On register it is filled with
 * gameData.curCharacterName and its placeholder is turned off. The edited text is dispatched on
 * characterNameChangeSingal both from ProcessTextChangeEvent and when the view unregisters.
 */
using UnityEngine;
using TabTale.Zenmenia;
using strange.extensions.mediation.impl;
using UnityEngine.UI;
using TabTale;

public class TextEditView : GameView
{
	[ Inject ] public GameData gameData { get ;set ;}

	public Text targetEditText;

	protected override void OnRegister ()
	{
		base.OnRegister ();
		InputField ipf = targetEditText.GetComponent<InputField> () ;

		if (ipf == null) {
			return;
		}

		ipf.text = gameData.curCharacterName;
		ipf.placeholder.enabled = false;
		ipf.placeholder = null;
	}

	protected override void OnUnRegister ()
	{
		// A missing text component dispatches an empty name.
		string st = targetEditText == null ? string.Empty : targetEditText.text;
		gameData.characterNameChangeSingal.Dispatch (st);
		base.OnUnRegister ();
	}

	public void ProcessTextChangeEvent ()
	{
		string st = targetEditText == null ? string.Empty : targetEditText.text;
		gameData.characterNameChangeSingal.Dispatch (st);
	}
}
