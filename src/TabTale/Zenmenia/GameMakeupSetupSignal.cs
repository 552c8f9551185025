/*
 * A signal whose two payload values, a makeup category and a texture, match what
 * GameMakeupSetupCommand injects.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace TabTale.Zenmenia
{
	public class GameMakeupSetupSignal : Signal<AssetCategoryType,Texture2D>
	{
	}
}
