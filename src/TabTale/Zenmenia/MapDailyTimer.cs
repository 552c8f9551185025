/*
 * Counts down the daily remaining time on a TextMesh once a second while the Show scene is locked,
 * then hides every object in trans.
 */
using System;
using System.Collections;

using TabTale.Zenmenia;

using UnityEngine;
namespace TabTale.Zenmenia{

	/// <summary>
	/// 地图锁页倒计时器
	/// </summary>
	public class MapDailyTimer : GameView {

		public TextMesh text;

		public Transform[] trans;

		[Inject]
		public GameMainController mainCtrl{

			get;
			set;
		}

		// Use this for initialization
		protected override void Start () {

			base.Start();
			mainCtrl.StartCoroutine (UpdateRemainingTimeLabel ());
		}

		IEnumerator UpdateRemainingTimeLabel()
		{
			TimeSpan remainingTime = mainCtrl.dailyRemaining;
			Debug.LogWarning ("remainingTime : " + remainingTime.TotalSeconds);


			// The loop also ends when the Show scene unlocks; if the remaining time is zero or
			// negative the loop is skipped and trans is hidden at once. If text is destroyed, the
			// coroutine ends without hiding trans.
			while(remainingTime.TotalSeconds > 0 && mainCtrl.GetSceneIsLocked(GameSceneId.Show))
			{				
				if(text == null)
				{
					yield break;
				}
				string timeText = string.Format("{0:D2}:{1:D2}:{2:D2}", remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds);
				
				text.text = timeText;

				yield return new WaitForSeconds(1);

				remainingTime = mainCtrl.dailyRemaining;
			}
			for (int i = 0; i < trans.Length; i++) {

				trans[i].gameObject.SetActive(false);
			}
		}
	}
}
