/*
 * The gift popup's gold: it flies from the opened gift to the scene's bar; its landing sends
 * GiftGoldMoveFinishSignal and closes the gift.
 */
using System.Collections;
using UnityEngine;

namespace TabTale.Zenmenia
{
	public class GameGiftGoldView : GameView
	{
		public GameObject gold;

		[Inject]
		public GiftGoldMoveFinishSignal giftGoldMoveFinishSignal { get; set; }

		[Inject]
		public SoundManager soundManager { get; set; }

		protected override void OnRegister()
		{
			base.OnRegister();
			StartCoroutine(MoveGold());
		}

		private IEnumerator MoveGold()
		{
			yield return new WaitForSeconds(1f);
			soundManager.PlaySound(CustomSoundMapping.Map.GoldFly, SoundLayer.Main, false);
			LeanTween.move(gold, GameObject.Find("statesIcon").transform.position, 0.8f);
			yield return new WaitForSeconds(0.8f);
			soundManager.PlaySound(CustomSoundMapping.Map.GoldFlyToTarget, SoundLayer.Main, false);
			giftGoldMoveFinishSignal.Dispatch();
			GetComponent<AppModalView>().Close();
		}
	}
}
