/*
 * A signal with no arguments, dispatched after the cover popup closes following a cover choice.
 */
using strange.extensions.signal.impl;

public class CoverShootSelectCoverSignal : Signal
{
}
