/*
 * Carries the newly selected cover index to each CoverView listener.
 */
using strange.extensions.signal.impl;
using TabTale.Zenmenia;

public class SelectCoverChangeSignal : Signal<CoverIndex>
{
}
