/*
 * Shows the tip image exactly while GameData reports a pending message, checking the flag every
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;

using strange.extensions.signal.impl;

using TabTale.Zenmenia;
namespace TabTale.Zenmenia{
	public class UIMessageTipView : GameView {
	
		public Image tipImage;

		[Inject]
		public GameData gameData{

			get;
			set;
		}

		protected override void OnRegister ()
		{
			base.OnRegister ();
		}
		
		protected override void OnUnRegister ()
		{
			base.OnUnRegister ();
		}

		// Update is called once per frame
		void Update () {

				// A missing image is skipped, so the view can be used without one.
				if(tipImage != null){
					tipImage.enabled = gameData.hasMsg;
				}
		}
	}
}
