/*
 * Bool signal; the restaurant scene dispatches false during a meal animation and true after it.
 */
using strange.extensions.signal.impl;

namespace TabTale.Zenmenia
{
	public class IsRestaurantCanDragSignal : Signal<bool>
	{
		public IsRestaurantCanDragSignal() : base()
		{
		}
	}
}
