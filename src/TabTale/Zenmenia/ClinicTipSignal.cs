/*
 * Carries a clinic item id and a flag that shows or hides its tips.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace TabTale.Zenmenia
{
	public class ClinicTipSignal : Signal<GameClinicItemId, bool>
	{

	}
}
