/*
 * Fills this object's Text on Start with a random localized evaluation line chosen by
 * GameData.TotalScore. A score of 7000 or more gives nicework or Congratulations at even odds. A
 * lower score gives nicetry, notbad or do_better, each with a one-in-three chance.
 */
using System;
using UnityEngine;

namespace TabTale.Zenmenia
{
	public class TShowDesignerEvaluateView:GameView {
		public TShowDesignerEvaluateView ()
		{
		}

		[Inject]
		public GameData		gameData		{ get; set; }

		protected override void Start()
		{
			base.Start ();
			var score = gameData.TotalScore;
			var key = "txt_showend_Congratulations";
			if (score >= 7000)
			{
				// The int overload of Range(0, 2) returns 0 or 1, so each key has half the chance.
				key = UnityEngine.Random.Range (0, 2) == 1 ? "txt_showend_nicework" : "txt_showend_Congratulations";
			}
			else
			{
				key = "txt_showend_nicetry";
				// Range(0, 3) yields 0, 1 or 2; 0 keeps nicetry.
				var random = UnityEngine.Random.Range (0, 3);
				if (random == 1)
					key = "txt_showend_notbad";
				else if (random == 2)
					key = "txt_show_do_better";
			}
			transform.GetComponent<UnityEngine.UI.Text>().text = GameLocalization.Get (key);
		}
	}
}
