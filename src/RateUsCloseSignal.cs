/*
 * Parameterless signal that RateUsEventListener dispatches whenever any of its buttons closes the
 * rate-us popup.
 */
using strange.extensions.signal.impl;

public class RateUsCloseSignal : Signal
{
}
