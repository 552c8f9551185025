/*
 * Parameterless signal type, injected and dispatched by type and carrying no data.
 */
using strange.extensions.signal.impl;

public class CloseRankAndVideoSignal : Signal
{
}
