/*
 * Signal carrying a scene id and a phone message type.
 */
using strange.extensions.signal.impl;

namespace TabTale.Zenmenia
{
	public class GamePhoneMessageDestorySignal : Signal<GameSceneId, PhoneMsgType> 
	{
		
	}
}
