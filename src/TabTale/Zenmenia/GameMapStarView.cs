using UnityEngine;
using UnityEngine.UI;

namespace TabTale.Zenmenia
{
	public class GameMapStarView : GameView
	{
		public Image starProcessImage;
		public Text starText;
		public GameObject mapStar;
		public Transform createPos;
		public Transform targetPos;
		private GameObject star;
		private string starStr;
    
		[Inject]
		public GameRecordStateModel recordStateModel { get; set; }
		[Inject]
		public GameData gameData{ get; set; }

        private void Start()
        {
            ComputeStar();
        }
        
        private void Update()
        {
#if UNITY_EDITOR
            if (Input.GetKeyDown(KeyCode.Q))
            {
                recordStateModel.currentStar++;
                starProcessImage.fillAmount = recordStateModel.currentStar*1f/recordStateModel.maxStar;
                if(recordStateModel.currentStar > recordStateModel.maxStar)
                {
                    recordStateModel.currentStar = 0;
                }
                starStr = recordStateModel.currentStar.ToString() + " / " + recordStateModel.maxStar.ToString();
                starText.text = starStr;
            }
			
            if(Input.GetKeyDown(KeyCode.W))
            {
                recordStateModel.maxStar++;
                starProcessImage.fillAmount = recordStateModel.currentStar*1f/recordStateModel.maxStar;
                if(recordStateModel.currentStar > recordStateModel.maxStar)
                {
                    recordStateModel.currentStar = 0;
                }
                starStr = recordStateModel.currentStar.ToString() + " / " + recordStateModel.maxStar.ToString();
                starText.text = starStr;
            }
#endif
        }

        void ComputeStar()
        {
            int pTime = recordStateModel.showTimes;
            switch(pTime)
            {
                case 1:
                    recordStateModel.maxStar = 1;
                    break;
                case 2:
                    recordStateModel.maxStar = 3;
                    break;
                case 3:
                    recordStateModel.maxStar = 7;
                    break;
                default:
                    recordStateModel.maxStar = 10;
                    break;
            }
            if(!gameData.isEnteredShow && gameData.sceneStarCount > 0)
            {
                star = Instantiate(mapStar);
                star.transform.SetParent(createPos);
            }
            if(recordStateModel.currentStar >= recordStateModel.maxStar)
            {
                recordStateModel.currentStar = recordStateModel.maxStar;
            }
            starProcessImage.fillAmount = recordStateModel.currentStar*1f/recordStateModel.maxStar;
            starStr = recordStateModel.currentStar.ToString() + " / " + recordStateModel.maxStar.ToString();
            starText.text = starStr;
        }
	}
}
