/*
 * Signal carrying a single bool value for listeners to receive.
 */
using strange.extensions.signal.impl;

namespace TabTale.Zenmenia
{
	public class SetButtonStateSignal : Signal<bool>
	{

	}
}
