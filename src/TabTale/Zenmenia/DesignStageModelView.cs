/*
 * Keeps a single model child for its category and swaps it when an item of that category is picked
 * for its step. The first swap per category adds to StageScore and dispatches
 * checkDesignStageOverSignal.
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
    public class DesignStageModelView : GameView
    {
        #region Inject

        [Inject]
        public GameData gameData { get; set;}
        [Inject]
        public SoundManager soundManager { get; set; }
        #endregion
        [SerializeField]
        private DanceStep targetDanceStep = 0;
        public GameObject targetModelObj = null;

        [SerializeField]
        private string selfCategoryName = string.Empty;

        protected override void OnRegister()
        {
            base.OnRegister();
            // Falls back to the first child when no model is assigned; the model's name is
            // recorded in gameData.listDesignStageData.
            if (targetModelObj == null && transform.GetChild(0) != null)
            {
                targetModelObj = transform.GetChild(0).gameObject;
            }
            gameData.listDesignStageData.Add(targetModelObj.name);
            gameData.curDanceItemSelectSignal.AddListener(ProcessItemSelectEvent);
        }

        protected override void OnUnRegister()
        {
            gameData.curDanceItemSelectSignal.RemoveListener(ProcessItemSelectEvent);
            targetModelObj = null;
            base.OnUnRegister();
        }

        void ProcessItemSelectEvent(DanceStep pStep, string pName)
        {
            // An item matches when its name contains selfCategoryName; an empty category name
            // matches every item.
            if (pStep != targetDanceStep || string.IsNullOrEmpty(pName)
                ||!pName.Contains(selfCategoryName))
            {
                return;
            }

            // Picking the item already shown does nothing.
            if (targetModelObj.name != pName)
            {
                Destroy(targetModelObj);
                targetModelObj = Instantiate(Resources.Load("Show/" + pName, typeof(GameObject))) as GameObject;
                targetModelObj.transform.SetParent(this.transform);
                // Renaming drops the "(Clone)" suffix that Instantiate adds, so the name check
                // above matches on the next pick.
                targetModelObj.transform.name = pName;

                if (!gameData.listRecordDesignStage.Contains(selfCategoryName))
                {
                    gameData.listRecordDesignStage.Add(selfCategoryName);
                    // Each category scores 80 only once. The clamp caps the total at 400, which is
                    // reached after five categories.
                    gameData.StageScore += 80;
                    gameData.StageScore = Mathf.Clamp(gameData.StageScore, 0, 400);
                    gameData.checkDesignStageOverSignal.Dispatch();

                }

                // A model whose name contains "music" carries its own AudioSource, which is
                // stopped when the music layer is muted.
                if (targetModelObj.name.Contains("music"))
                {
                    AudioSource targetAS = targetModelObj.GetComponent<AudioSource>();
                    if (soundManager.IsLayerMuted(SoundLayer.Music))
                    {
                        targetAS.playOnAwake = false;
                        targetAS.Stop();
                    }
                }

                // Frees assets no longer referenced now that the old model is destroyed.
                Resources.UnloadUnusedAssets();
            }
        }       
    }
}
