/*
 * On the start's kept root: joins the scenes' stars and gift. A finished step's GenerateStarSingal
 * (count, value) spawns count coins sharing the value; each coin flies to the scene's bar and its
 * GoldMoveFinishSignal adds its value to the current scene's value, up to 100. The landing that
 * fills the bar asks for the gift.
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
	public class GameSceneStarView : GameView
	{
		public const float FullSceneValue = 100f;

		private string goldPrefabName = "UIPrefabs/Gold";

		public string ParentGameObjectName = "Anchor_Middle";

		[Inject]
		public GenerateStarSingal generateStarSingal { get; set; }

		[Inject]
		public GoldMoveFinishSignal goldMoveFinishSignal { get; set; }

		[Inject]
		public GameRequestGiftSignal gameRequestGiftSignal { get; set; }

		[Inject]
		public GameData gameData { get; set; }

		protected override void OnRegister()
		{
			base.OnRegister();
			generateStarSingal.AddListener(GenerateStar);
			goldMoveFinishSignal.AddListener(AddSceneValue);
		}

		protected override void OnUnRegister()
		{
			generateStarSingal.RemoveListener(GenerateStar);
			goldMoveFinishSignal.RemoveListener(AddSceneValue);
			base.OnUnRegister();
		}

		private void GenerateStar(int count, int value)
		{
			Transform parent = GameObject.Find(ParentGameObjectName).transform;
			for (int i = 0; i < count; i++)
			{
				GameObject gold = (GameObject)Instantiate(Resources.Load(goldPrefabName, typeof(GameObject)));
				gold.transform.SetParent(parent, false);
				// The first coin carries the remainder, so the coins' values add up to the step's value.
				gold.GetComponentInChildren<GameRestaurantGoldMoveView>().value = value / count + (i == 0 ? value % count : 0);
			}
		}

		private void AddSceneValue(int value)
		{
			GameSceneId pSceneId = gameData.currentSceneId;
			float pValue = Mathf.Min(value, FullSceneValue - gameData.GetSceneValue(pSceneId));
			if (pValue <= 0)
				return;
			gameData.AddSceneValue(pSceneId, pValue);
			if (gameData.GetSceneValue(pSceneId) >= FullSceneValue)
				gameRequestGiftSignal.Dispatch(pSceneId);
		}
	}
}
