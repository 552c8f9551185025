/*
 * Parameterless strange signal; listeners receive no arguments when it is dispatched.
 */
using strange.extensions.signal.impl;

namespace TabTale.Zenmenia
{
	public class RankAttenuationSignal : Signal
	{
		public RankAttenuationSignal()
		{
		}
	}
}
