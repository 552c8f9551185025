/*
 * Carries a finished spa category to its listeners, such as CategoryOverEvent.
 */
using UnityEngine;
using strange.extensions.signal.impl;
using strange.extensions.mediation.impl;

namespace TabTale.Zenmenia
{
	public class SpaCategoryOverSignal : Signal<AssetCategoryType>
	{
	}
}
