/*
 * Signal that carries a single bool value to its listeners.
 */
using strange.extensions.signal.impl;
using TabTale.Zenmenia;

namespace TabTale.Zenmenia{
	public class GameSceneLockMaskSignal : Signal<bool> {
	}

}
