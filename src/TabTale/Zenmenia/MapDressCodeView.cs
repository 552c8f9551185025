/*
 * Shows the current dress code as "master & deputy" in the object's TextMesh, setting it on Start
 * and again whenever DressCodesChangeSignal fires while the view is registered.
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
	public class MapDressCodeView : GameView 
	{
		[Inject]
		public GameData gameData{ get; set; }

		[Inject]
		public DressCodesChangeSignal dressCodesChangeSignal { get; set; }


		protected override void Awake () 
		{
			base.Awake ();
		}

		protected override void Start () 
		{
			base.Start ();
			changeDressCode();
		}

		protected override void OnRegister()
		{
			base.OnRegister();
			dressCodesChangeSignal.AddListener(changeDressCode);
		}

		protected override void OnUnRegister()
		{
			dressCodesChangeSignal.RemoveListener(changeDressCode);
			base.OnUnRegister();
		}

		private void changeDressCode()
		{
			// e.g. master "Cute" and deputy "Rock" display as "Cute & Rock".
			GetComponent<TextMesh>().text = gameData.CurMasterProperty + " & "+ gameData.CurDeputyProperty;
		}

	}
}
