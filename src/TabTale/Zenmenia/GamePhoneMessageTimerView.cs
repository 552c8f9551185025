/*
 * Shows the main controller's daily countdown as HH:MM:SS, refreshed once a second, and sets
 * 00:00:00 when it runs out.
 */
using System;
using System.Collections;

using strange.extensions.signal.impl;

using UnityEngine;
using UnityEngine.UI;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// 手机消息里需要的倒计时器
	/// </summary>
	public class GamePhoneMessageTimerView : GameView {

		public Text text;



		[Inject]
		public GameMainController mainControlle {
			set;
			get;
		}
		
		// Use this for initialization
		protected override void Start () {

			base.Start();
			// The coroutine runs on the main controller, so it can outlive this view; the null
			// check on text ends it once the label is destroyed.
			mainControlle.StartCoroutine (UpdateRemainingTimeLabel ());
		}

		IEnumerator UpdateRemainingTimeLabel()
		{
			TimeSpan remainingTime = mainControlle.dailyRemaining;

			while(remainingTime.TotalSeconds > 0)
			{
				if(text == null)
				{
					yield break;
				}
				// Hours leaves out whole days, so a time of 1 day 2 hours shows as 02:00:00.
				string timeText = string.Format("{0:D2}:{1:D2}:{2:D2}", remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds);
				
				text.text = timeText;

				yield return new WaitForSeconds(1);

				remainingTime = mainControlle.dailyRemaining;
			}

			if(text != null)
			{
				text.text = string.Format("{0:D2}:{1:D2}:{2:D2}", 0, 0, 0);
			}
		}
	}
}
