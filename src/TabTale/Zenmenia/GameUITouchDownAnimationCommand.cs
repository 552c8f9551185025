/*
 * A command that grows the injected transform to 1.1 times unit scale over 0.1 s, using LeanTween.
 */
using strange.extensions.command.impl;
using strange.extensions.signal.impl;
using TabTale;
using UnityEngine;

namespace TabTale.Zenmenia
{
	public class GameUITouchDownAnimationCommand : Command
	{
		[Inject]
		public Transform transform { get; set; }

		public override void Execute ()
		{
			LeanTween.scale(transform.gameObject, Vector3.one * 1.1f, 0.1f);
		}
	}
}
