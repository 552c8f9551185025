/*
 * A view with an empty click handler; registration only forwards to GameView.
 */
using UnityEngine;
using strange.extensions.signal.impl;
using strange.extensions.mediation.impl;

namespace TabTale.Zenmenia
{
	public class GameConfigButtonView : GameView
	{
		public void OnClick(){
		}

		protected override void OnRegister()
		{
			base.OnRegister();
		}

		protected override void OnUnRegister()
		{
			base.OnUnRegister();
		}
	}
}
