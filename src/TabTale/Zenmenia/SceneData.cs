/*
 * Declares signal types for the hair salon scene; each handler's parameter is the signal's type
 * argument, while next and previous carry none.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace TabTale.Zenmenia
{
	public class PayItemAnimationSignal : Signal<bool>
	{
		
	}
	
	public class ChangeHairColorSignal : Signal<AssetColorType>
	{
		
	}
	
	public class PlayIdleAniSignal : Signal<bool>
	{
		
	}
	
	public class ChangeNextItemSignal : Signal
	{
		
	}
	
	public class ChangeHairTypeSignal : Signal<HairType>
	{
		
	}
	
	public class ChangePreviousItemSignal : Signal
	{
		
	}
}
