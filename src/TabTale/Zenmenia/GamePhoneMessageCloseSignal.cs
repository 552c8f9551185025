using strange.extensions.signal.impl;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// 点击红色关闭按钮关闭手机消息
	/// </summary>
	public class GamePhoneMessageCloseSignal : Signal<PhoneMessageCloseStatus>
	{
	}
}
