/*
 * A command that sets the injected transform straight back to unit scale, with no tween.
 */
using strange.extensions.command.impl;
using strange.extensions.signal.impl;
using UnityEngine;

namespace TabTale.Zenmenia
{
	public class GameUITouchUpAnimationCommand : Command
	{
		[Inject]
		public Transform transform { get; set; }
		
		public override void Execute ()
		{
			transform.localScale = Vector3.one;
		}
	}
}
