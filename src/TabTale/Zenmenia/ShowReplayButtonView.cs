/*
 * Runs the replay button. If the UltimateDance product is owned, a click plays the replay;
 * otherwise it offers a rewarded ad when one is allowed and loaded, and falls back to the mini
 * store. InitLoackStatus chooses which of the lock and free badges is visible, and it reruns
 * whenever RequestRefreshButtonRvSignal fires. On the ad path, a click subscribes
 * RewardResultEvent before requesting the ad, and that handler unsubscribes itself once a result
 * carrying this button's key arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using TabTale;
using TabTale.Publishing;
using TabTale.Grow;
using TabTale.Zenmenia;

namespace TabTale.Zenmenia
{
    public class ShowReplayButtonView : GameView, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// Sent with the ad request and checked on the result, so results for other ad keys are
        /// ignored.
        /// </summary>
        private const string rvKey = "Theatre_Replay_RV";

        [Inject]
        public IRewardedAds rewardedAds { get; set; }

        public GameObject mLockekObj;
        public GameObject mGetFreeObj;
        private bool mIsRvReady = false;

        public GameObject getFreeEffect;

        [Inject]
        public GameCommonNameButtonSignal nameButtonSignal { get; set; }

        [Inject]
        public SoundManager soundManager { get; set; }

        [Inject]
        public GamePluginManager pluginManager { get; set; }

        [Inject]
        public RequestRewardedAdsSignal requestRvSignal { get; set; }

        [Inject]
        public RewardedAdResultSignal rewardAdResultSignal { get; set; }

        [Inject]
        public RequestRefreshButtonRvSignal refreshRvSignal { get; set; }

        [Inject]
        public InventoryStateModel inventoryStateModel { get; set; }

        [Inject]
        public GameData gameData { get; set; }

        [Inject]
        public GameShowMiniStoreSignal showMiniStoreSignal { get; set; }

        [Inject]
        public GameRecordStateModel recordStateModel { get; set; }

        public UnityEvent unityEvents;
        /// <summary>
        /// InitLoackStatus recomputes this from inventory, so any Inspector value is overwritten on
        /// register.
        /// </summary>
        public bool mIsUnlocked = false;
        public Sprite toSprite;
        protected override void OnRegister()
        {
            base.OnRegister();
            // Captured before any press, so OnPointerUp restores the button's real scale instead
            // of assuming one.
            recordScale = this.transform.localScale;
            InitLoackStatus();
            refreshRvSignal.AddListener(InitLoackStatus);
        }
        protected override void OnUnRegister()
        {
            refreshRvSignal.RemoveListener(InitLoackStatus);
            rewardAdResultSignal.RemoveListener(RewardResultEvent);
            base.OnUnRegister();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (mIsUnlocked == false)
            {
                if (mIsRvReady == true)
                {
                    this.pluginManager.LogEvent("Rewarded_Videos", "Video_Clicked", rvKey);
                    // The handler is attached before the request goes out, so it is already
                    // listening whenever the result arrives.
                    this.rewardAdResultSignal.AddListener(RewardResultEvent);
                    this.requestRvSignal.Dispatch(new GameElementData(GameElementType.State, rvKey, 0));
                    return;
                }

                // No ad is ready, so the store is limited to the UltimateDance product and the
                // mini store opens.
                gameData.isLimitShowScene = true;
                gameData.LimitShowSceneProductId = GameProductId.UltimateDance;
                showMiniStoreSignal.Dispatch(false);
                return;
            }

            this.nameButtonSignal.Dispatch("ShowFinalScoreReplay");
            unityEvents.Invoke();
        }

        public Vector3 toScale = Vector3.one * 1.1f;
        private Vector3 recordScale = Vector3.one;
        public void OnPointerDown(PointerEventData eventData)
        {
            this.transform.localScale = toScale;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            this.transform.localScale = recordScale;
        }

        private void InitLoackStatus()
        {
            //判断解锁状态
            string bundle = gameData.GetProductBundleIdentifier(GameProductId.UltimateDance);
            // Ownership is checked by the product's bundle identifier in inventory.
            mIsUnlocked = this.inventoryStateModel.HasItem(bundle);
            if (mIsUnlocked == false)
            {
                //判断是否有RV广告
                mIsRvReady = this.recordStateModel.CanShowAds;
                if (mIsRvReady)
                {
                    mIsRvReady = this.rewardedAds.IsAdReady();
                }

                if (mIsRvReady)
                    pluginManager.LogEvent("Rewarded_Videos", "Video_Available_Impression", "Theatre_Show_Replay");

                // While locked, exactly one of the lock and free badges shows; once owned, both
                // are hidden.
                mLockekObj.SetActive(!mIsRvReady);
                mGetFreeObj.SetActive(mIsRvReady);
            }
            else {

                mLockekObj.SetActive(false);
                mGetFreeObj.SetActive(false);
            }
        }
        /// <summary>
        /// 播放RV奖励结果监听
        /// </summary>
        /// <param name="pResult"></param>
        /// <param name="pData"></param>
        private void RewardResultEvent(bool pResult, GameElementData pData)
        {
            // Returning here keeps the listener attached, so it can still receive this button's
            // own result later.
            if (pData.key != rvKey)
            {
                return;
            }
            if (pResult)
            {
                //播放特效
                if (this.getFreeEffect != null)
                {
                    GameObject effectIns = GameObject.Instantiate(this.getFreeEffect);
                    effectIns.transform.SetParent(this.transform);
                    effectIns.transform.localPosition = Vector3.zero;
                    effectIns.transform.localEulerAngles = Vector3.zero;
                    effectIns.transform.localScale = new Vector3(160,130,1);
                }

                // A reward plays the replay once but does not unlock it. mIsUnlocked stays false,
                // so the next click runs the lock checks again.
                this.mIsRvReady = false;
                this.mGetFreeObj.SetActive(this.mIsRvReady);
                this.nameButtonSignal.Dispatch("ShowFinalScoreReplay");
                unityEvents.Invoke();
            }
            else
            {
                // A false result requests a refresh, which reruns InitLoackStatus to re-evaluate
                // both badges.
                this.refreshRvSignal.Dispatch();
            }

            this.rewardAdResultSignal.RemoveListener(RewardResultEvent);
        }

    }
}
