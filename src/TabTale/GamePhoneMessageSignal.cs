using UnityEngine;
using strange.extensions.signal.impl;
using TabTale;

namespace TabTale
{
    /// <summary>
    /// 提示框信号
    /// </summary>
	public class GamePhoneMessageSignal : Signal
	{
	}


    /// <summary>
    /// 首次成功完成的提示框信息
    /// </summary>
    public class GamePhoneFisrtMessageSignal : Signal
    {
    }
}
