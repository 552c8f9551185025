/*
 * Parameterless signal; dispatching it makes an open store popup animate closed.
 */
using strange.extensions.signal.impl;

public class StorePopupCloseSignal : Signal {

}
