/*
 * Shows a gift pop-up when GameRequestGiftSignal fires. It plays the gift sound, adds the Gift
 * prefab as an unmasked modal and moves the inner gift image to StarPrefab's local x and y. It
 * then records the scene id in gameData.sceneIdList and raises the current star count by one.
 */
using UnityEngine;



namespace TabTale.Zenmenia
{
    public class GameShowGift : GameView
    {
        GameObject gift;

        [Inject]
        public GameRequestGiftSignal gameRequestGiftSignal { get; set; }
		[Inject]
		public SoundManager soundManager{ get; set; }
        [Inject]
        public GameData gameData { get; set; }
        [Inject]
        public GameRecordStateModel recordStateModel { get; set; }

		[Inject]
		public IModalityManager modalityManager{ get; set; }
        
        public GameObject StarPrefab;
        protected override void OnRegister()
        {
            base.OnRegister();
            gameRequestGiftSignal.AddListener(ShowGift);

        }

        protected override void OnUnRegister()
        {
            gameRequestGiftSignal.RemoveListener(ShowGift);
            gift = null;
            StarPrefab = null;

            base.OnUnRegister();
        }

        void ShowGift(GameSceneId sceneID)
        {
			soundManager.PlaySound(CustomSoundMapping.Map.GiftDown, SoundLayer.Main, false);
			var t = modalityManager.Add (new AppModalHandle ("UIPrefabs/Gift", IModalMaskType.NonMasked), true, false);
            Debug.Log(t.Parent.transform.Find("Gift(Clone)").name + " " + StarPrefab.transform.localPosition);
            // Depends on the modal instance being named Gift(Clone) with a Gift/Gift child; z is
            // forced to 0.
            t.Parent.transform.Find("Gift(Clone)/Gift/Gift").localPosition = new Vector3(StarPrefab.transform.localPosition.x, StarPrefab.transform.localPosition.y, 0);
            gameData.sceneIdList.Add(sceneID);
            recordStateModel.currentStar++;
            
        }
        
    }
}
