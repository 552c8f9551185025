/*
 * A spawned star waits 0.2 s, then flies to targetPos while shrinking to 0.2 scale over 0.8 s. On
 * arrival it adds one to gameData.lastStarCount, dispatches MapStarFlyFinishSignal and destroys
 * itself. If the UltimateDance product is not owned and the count has not passed
 * recordStateModel.maxStar, each arrival logs progress such as 3/10, plus an unlock event when the
 * count equals the maximum.
 */
using UnityEngine;
using System.Collections;
using strange.extensions.signal.impl;

namespace TabTale.Zenmenia
{
	public class GameMapStarMove : GameView
	{
		public Transform targetPos;
		public GameSceneId sceneId;

		string pId;
		bool mIsUnlocked;

		[Inject]
		public MapStarFlyFinishSignal starFinish { get; set; }
		[Inject]
		public SoundManager soundManager { get; set; }
		[Inject]
		public GameData gameData{ get; set; }
        [Inject]
        public InventoryStateModel inventoryStateModel { get; set; }
        [Inject]
        public GameRecordStateModel recordStateModel { get; set; }
        [Inject]
        public GamePluginManager pluginManager { get; set; }

        private void Start()
		{
			StartCoroutine(FlyStar());
		}

		private IEnumerator FlyStar()
		{
			yield return new WaitForSeconds(0.2f);
			soundManager.PlaySound(CustomSoundMapping.Map.ClickStarFlyToMapButton, SoundLayer.Main);
			// Sharing targetPos's parent makes targetPos.localPosition a valid destination for the
			// local move.
			gameObject.transform.parent = targetPos.parent;
			LeanTween.moveLocal (gameObject, targetPos.localPosition, 0.8f);
			LeanTween.scale (gameObject, Vector3.one*0.2f, 0.8f);
			yield return new WaitForSeconds(0.8f);
            soundManager.PlaySound(CustomSoundMapping.Map.GoldFlyToTarget, SoundLayer.Main);

            gameData.lastStarCount++;

            pId = gameData.GetProductBundleIdentifier(GameProductId.UltimateDance);
            mIsUnlocked = inventoryStateModel.HasItem(pId);
            if(!mIsUnlocked && gameData.lastStarCount <= recordStateModel.maxStar)
            {
                pluginManager.LogEvent("Theather_Progress_Bar", "Progress", gameData.lastStarCount.ToString() + "/" + recordStateModel.maxStar.ToString());
                Debug.Log("Theather_Progress_Bar Progress " + gameData.lastStarCount.ToString() + "/" + recordStateModel.maxStar.ToString());
                if (gameData.lastStarCount == recordStateModel.maxStar)
                {
                    pluginManager.LogEvent("Theather_Unlocked");
                }
            }

            starFinish.Dispatch();
            Destroy(gameObject);
		}
	}

	/// <summary>
	/// Parameterless signal raised each time a star finishes flying.
	/// </summary>
	public class MapStarFlyFinishSignal:Signal
	{
		
	}
}
