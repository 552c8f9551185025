/*
 * Fills a horizontal gallery with one item per saved show recording, followed by two empty
 * placeholder cells, and logs analytics about the gallery. OnRegister sets shared GameData popup
 * flags, reports the saved-video count, hooks the ScrollRect listener and starts the
 * CreateAllVideoItems coroutine; OnUnRegister resets the flag and removes the listener. The scroll
 * listener only records the latest horizontal velocity. Update compares that value frame to frame
 * to tell when a scroll has settled, then logs its direction once.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
namespace TabTale.Zenmenia
{
    public class ShowRecordVideoUIPopupView: GameView
    {
        private const string videoItemPrefab = "Show/ShowRecordVideoItemPrefab";
        private const string videoEmptyItemPrefab = "Show/ShowRecordVideoEmtyPrefab";
        [Inject]
        public GameRecordStateModel recordStateModel { get; set; }

        [Inject]
        public GameData gameData{ get; set; }

        [Inject]
        public GamePluginManager pluginManager { get; set; }

        public GameObject targetGride;
        private ScrollRect scrollRect;
        private bool isChange = false;
        private Vector2 scrollVelocity = Vector2.zero;
        /// <summary>
        /// Both start equal, so Update logs nothing until a first scroll event changes curChangeX.
        /// </summary>
        private float lastChangeX = 10000f;
        private float curChangeX = 10000f;

        protected override void OnRegister ()
        {
            base.OnRegister ();
            gameData.ClickEnteySceneType = EnteySceneClickType.From_Other;
            gameData.curMapPopupStatus = 2;
            pluginManager.ShowVideoUIPopupFlurry("Number_of_Saved_Videos", recordStateModel.ShowRecordList.Count.ToString());
            this.scrollRect = this.GetComponentInChildren<ScrollRect>();
            scrollRect.onValueChanged.AddListener(OnScrollRectValueChangeEvent);
            this.StartCoroutine(CreateAllVideoItems());
        }

        protected override void OnUnRegister ()
        {
            gameData.curMapPopupStatus = 0;
            scrollRect.onValueChanged.RemoveListener(OnScrollRectValueChangeEvent);
            base.OnUnRegister ();
        }

        private void Update()
        {
            // A changed value means scroll events are still arriving, so the gesture is marked
            // active.
            if(lastChangeX != curChangeX)
            {
                lastChangeX = curChangeX;
                isChange = true;
            }else
            {
                if(isChange)
                {
                    // Logs once per gesture, after events stop and the rect is at rest, and only
                    // if the last recorded velocity is non-zero and under 1.5 in magnitude. For
                    // example, 0.8 logs "Right" and -0.3 logs "Left". A last value of 4 leaves
                    // isChange set until a later event brings it below 1.5.
                    if(Mathf.Abs(scrollRect.velocity.x) < 0.001f && Mathf.Abs(curChangeX) < 1.5f && Mathf.Abs(curChangeX) > 0f)
                    {
                        isChange = false;
                        string paramvalue = curChangeX > 0 ? "Right": "Left";
                        pluginManager.ShowVideoUIPopupFlurry("Scroll", paramvalue);
                    }
                }
            }
        }

        private IEnumerator CreateAllVideoItems()
        {
            if(this.targetGride == null)
            {
                yield break;
            }
            GridLayoutGroup pGrid = this.targetGride.GetComponent<GridLayoutGroup>();
            if(pGrid == null)
            {
                yield break;
            }
            int pVideoNum = recordStateModel.ShowRecordList.Count;
            // Only the key's presence matters, so storing false still stops this impression from
            // being logged again; it needs at least one video.
            if(pVideoNum > 0 && !recordStateModel.HasBoolKey("FirstTimeFlow_ExistingUsers_FaceNew_Impression"))
            {
                recordStateModel.SetBool("FirstTimeFlow_ExistingUsers_FaceNew_Impression", false);
                pluginManager.LogEvent("FirstTimeFlow_ExistingUsers_FaceNew_Impression");
            }

            int pNewCreateNum = 0;
            // Walks from the last index down, so the newest recording is placed first in the grid.
            for (int i = pVideoNum-1; i >= 0; i--)
            {
                GameObject pItemPrefab = Resources.Load(videoItemPrefab, typeof(GameObject)) as GameObject;
                if (pItemPrefab == null)
                {
                    continue;
                }
                GameObject pItemObj = GameObject.Instantiate(pItemPrefab) as GameObject;
                pItemObj.transform.SetParent(this.targetGride.transform);
                pItemObj.transform.localScale = Vector3.one;
                // The record index goes out on the shared signal right after the item joins the
                // grid; the item object is not passed with it.
                this.gameData.initRecordVideoItemSignal.Dispatch(i);
                ++pNewCreateNum;
            }

            int pNeedEmptyNum = (2 - pNewCreateNum);
            pNeedEmptyNum = 2;
            int pNewEmptyNum = 0;
            for (int i = 0; i < pNeedEmptyNum; i++)
            {
                GameObject pItemPrefab = Resources.Load(videoEmptyItemPrefab, typeof(GameObject)) as GameObject;
                if (pItemPrefab == null)
                {
                    continue;
                }
                GameObject pItemObj = GameObject.Instantiate(pItemPrefab) as GameObject;
                pItemObj.transform.SetParent(this.targetGride.transform);
                pItemObj.transform.localScale = Vector3.one;
                ++pNewEmptyNum;
            }

            // The width is n cells plus n-1 gaps. With cellSize.x 300, spacing.x 20, three videos
            // and two placeholders: 300*5 + 20*4 = 1580.
            float pWidth = pGrid.cellSize.x * (pNewCreateNum + pNewEmptyNum) + pGrid.spacing.x * (pNewCreateNum + pNewEmptyNum - 1);
            pGrid.GetComponent<RectTransform>().SetWidth(pWidth);

            // Zero is the left edge, where the newest recording sits.
            scrollRect.horizontalNormalizedPosition = 0f;
        }

        // 监听滚动区域值改变
        private void OnScrollRectValueChangeEvent(Vector2 pChangeVec)
        {
            // Stores the velocity rather than the normalized position passed in, because Update
            // needs both direction and speed.
            this.curChangeX = scrollRect.velocity.x;
        }
        
    }
}
