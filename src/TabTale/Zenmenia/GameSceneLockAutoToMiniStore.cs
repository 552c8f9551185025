/*
 * Signal whose int, when above zero, makes GameSceneLockMaskView open the mini store.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace TabTale.Zenmenia{
	public class GameSceneLockAutoToMiniStore : Signal<int> {
	}
}
