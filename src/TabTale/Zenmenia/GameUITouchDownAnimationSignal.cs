/*
 * A signal carrying the Transform that the touch-down scale animation acts on.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace TabTale.Zenmenia
{
	public class GameUITouchDownAnimationSignal : Signal<Transform>
	{
	}
}
