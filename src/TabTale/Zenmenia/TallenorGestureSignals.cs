/*
 * StrangeIoC signals for touch gestures, each carrying its gesture; two-finger drag reuses
 * DragGesture, and the enable signal carries a flag.
 */
using strange.extensions.signal.impl;

namespace TabTale.Zenmenia
{
	public class TapGestureSignal : Signal<TapGesture> { }
	public class DragGestureSignal : Signal<DragGesture> { }
	public class PinchGestureSignal : Signal<PinchGesture> { }
	public class SwipeGestureSignal : Signal<SwipeGesture> { }
	public class TwoFingerDragGestureSignal : Signal<DragGesture> { }
	public class EnableFingerGestureSignal : Signal<bool> { }
}
