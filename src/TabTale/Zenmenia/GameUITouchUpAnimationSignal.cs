/*
 * A signal carrying the Transform that the touch-up scale reset acts on.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace TabTale.Zenmenia
{
	public class GameUITouchUpAnimationSignal : Signal<Transform>
	{
	}
}
