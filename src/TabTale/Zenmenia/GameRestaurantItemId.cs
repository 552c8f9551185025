/*
 * Makes a restaurant item draggable: pressing enlarges it and shows a tip, and dragging moves it
 * under the pointer. Dropping it on an object whose name contains "collider" hides it and
 * dispatches RestaurantPlayAniSignal with its itemId. Unless isNeverLock is set, items can be
 * locked; InitLoackStatus unlocks them through an ad-granted record or an owned product. A click
 * on a locked item either requests a rewarded ad or opens the mini store. RewardResultEvent
 * handles the ad result, records a grant and fires the refresh signal that makes all items
 * recompute their lock state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;

namespace TabTale.Zenmenia
{
    /// <summary>
    /// Sent with the item id when an item is dropped on a target.
    /// </summary>
    public class RestaurantPlayAniSignal : Signal<GameRestaurantItemId> { }
    
    public class GameRestaurantDragItemView : GameView, IPointerClickHandler, IPointerUpHandler, IPointerDownHandler, IDragHandler
    {
        /// <summary>
        /// Key used for the tip position, the ad grant record and the ad request.
        /// </summary>
        public GameRestaurantItemId itemId;

        public GameObject mLockedObj;

        public GameObject mGetFreeObj;

        public Vector2 rangeVec = new Vector2(-440f, -300f);

        public float targetScale = 1.2f;

        /// <summary>
        /// Position the item snaps back to on pointer up.
        /// </summary>
        private Vector3 initPosition;

        private bool mIsUnlocked;

        private Camera UICamera;

        /// <summary>
        /// Its Image becomes a raycast target while an unlocked item is held, and stops being one
        /// on pointer up.
        /// </summary>
        public GameObject shiledObj;

        [Inject]
        public RestaurantPlayAniSignal mRestaurantPlayAniSignal { get; set; }
            
        [Inject]
        public IsRestaurantCanDragSignal mIsCanDragSignal { get; set; }

        [Inject]
        public RestaurantTipSignal mRestaurantTipSignal { get; set; }

        [Inject]
        public GameData gameData { get; set; }

        [Inject]
        public InventoryStateModel inventoryStateModel { get; set; }

        [Inject]
        public TabTale.Publishing.IRewardedAds rewardedAds { get; set; }

        [Inject]
        public GamePluginManager pluginManager { get; set; }
            
        [Inject]
        public RequestRefreshButtonRvSignal refreshRvSignal { get; set; }
            
        [Inject]
        public GameShowMiniStoreSignal showMiniStoreSignal { get; set; }

        [Inject]
        public RewardedAdResultSignal rewardAdResultSignal { get; set; }

        [Inject]
        public RequestRewardedAdsSignal requestRvSignal { get; set; }

        [Inject]
        public GameRecordStateModel recordStateModel { get; set; }

        /// <summary>
        /// Set from IsRestaurantCanDragSignal; false blocks pressing, snapping back and dragging.
        /// </summary>
        private bool IsCanDrag = true;
        private bool mIsRvReady;

        /// <summary>
        /// Defaults to true, which skips every lock and ad check.
        /// </summary>
        public bool isNeverLock = true;

        /// <summary>
        /// Product whose presence in the inventory unlocks the item.
        /// </summary>
        public GameProductId targetProductId = GameProductId.AllItems;

        public GameObject getFreeEffect;

        protected override void OnRegister()
        {
            base.OnRegister();

            mIsCanDragSignal.AddListener(SetIsCanDrag);

            // Taken before any drag so OnPointerUp can restore it.
            initPosition = transform.localPosition;
            mLockedObj.SetActive(false);
            mGetFreeObj.SetActive(false);

            UICamera = GameObject.Find("Camera_UI").GetComponent<Camera>(); 

            refreshRvSignal.AddListener(InitLoackStatus);

            InitLoackStatus();
        }

        protected override void OnUnRegister()
        {         
            mIsCanDragSignal.RemoveListener(SetIsCanDrag);
            UICamera = null;

            refreshRvSignal.RemoveListener(InitLoackStatus);
            // Also removed here in case an ad was requested and its result has not arrived.
            rewardAdResultSignal.RemoveListener(RewardResultEvent);

            base.OnUnRegister();
        }

        private void SetIsCanDrag(bool isCanDrag)
        {
            IsCanDrag = isCanDrag;

            // Brings back the Image hidden by a drop once dragging is allowed again.
            if (IsCanDrag && !GetComponent<Image>().enabled)
            {
                GetComponent<Image>().enabled = true;
            }
        }
            
        #region IPointerDownHandler

        public void OnPointerDown (PointerEventData eventData)
        {
            if (IsCanDrag)
            {
                // Locked items also grow on press, but only unlocked ones enable the shield and
                // show the tip.
                transform.localScale = Vector3.one * targetScale;
                if (!mIsUnlocked)
                    return;

                shiledObj.GetComponent<Image>().raycastTarget = true;
                mRestaurantTipSignal.Dispatch(itemId, true);
            }
        }

        #endregion
        #region IPointerUpHandler

        public void OnPointerUp (PointerEventData eventData)
        {
            // When dragging is blocked, the scale, position and tip are left as they are, but the
            // shield is always released.
            if (IsCanDrag)
            {
                transform.localScale = Vector3.one;
                transform.localPosition = initPosition;
                mRestaurantTipSignal.Dispatch(itemId, false);
            }
            
            shiledObj.GetComponent<Image>().raycastTarget = false;
        }

        #endregion

        #region IPointerClickHandler

        public void OnPointerClick (PointerEventData eventData)
        {
            if (!mIsUnlocked)
            {
                // The result listener is added only when an ad is requested; the request carries
                // the item id as its key, which RewardResultEvent checks.
                if (mIsRvReady)
                {
                    pluginManager.ButtonRestaurantRvClickedRecord(itemId);
                    rewardAdResultSignal.AddListener(RewardResultEvent);
                    requestRvSignal.Dispatch(new GameElementData(GameElementType.State, itemId.ToString(), 0));
                }
                else
                {
                    // No ad is available, so the mini store opens instead.
                    showMiniStoreSignal.Dispatch(false);
                }    
            }
        }

        #endregion

        private void InitLoackStatus()
        {
            if (isNeverLock)
            {
                mIsUnlocked = true;
                return;
            }
                
            string itemIdentifier = gameData.GetProductBundleIdentifier(targetProductId);

            // Unlocked if an ad already granted this item or the inventory holds the bundle of
            // targetProductId.
            if (gameData.GetExistRvButtonData(itemId.ToString()) || inventoryStateModel.HasItem(itemIdentifier))
            {
                mIsUnlocked = true;
            }
            else
            {
                mIsUnlocked = false;
            }

            if (!mIsUnlocked)
            {
                // An ad counts as ready only when showing ads is allowed and the ad reports ready;
                // the second check is skipped if the first fails.
                mIsRvReady = recordStateModel.CanShowAds;

                if (mIsRvReady)
                {
                    mIsRvReady = rewardedAds.IsAdReady();
                }

                if (mIsRvReady)
                {
                    pluginManager.ButtonRestaurantRvAvailableRecord(itemId);
                }

                // Exactly one marker shows on a locked item: "get free" when an ad is ready, the
                // lock otherwise.
                mLockedObj.SetActive(!mIsRvReady);
                mGetFreeObj.SetActive(mIsRvReady);
            }
            else
            {
                mLockedObj.SetActive(false);
                mGetFreeObj.SetActive(false);
            }
        }

        #region IDragHandler    

        public void OnDrag (PointerEventData eventData)
        {
            if (!mIsUnlocked)
            {
                return;
            }

            if (IsCanDrag)
            {                
                // Moves the item to the world point under the pointer as seen by the UI camera.
                transform.position = UICamera.ScreenToWorldPoint(eventData.position);

                RaycastHit hit;
                // Casts a line along z from -50 to 50 through the item's x and y to find what it
                // is over; DrawLine only shows this line in the editor.
                Vector3 start = new Vector3(transform.position.x, transform.position.y, -50);
                Vector3 end = new Vector3(transform.position.x, transform.position.y, 50);

                Debug.DrawLine(start, end, Color.red);

                if (Physics.Linecast(start, end, out hit) && hit.transform != null)
                {
                    // A hit counts as a drop target when its name contains "collider" in any
                    // letter case.
                    if (hit.transform.gameObject.name.ToLower().Contains("collider"))
                    {
                        // Hides the item, snaps it back and hides the tip through OnPointerUp,
                        // then announces the drop. The Image stays off until SetIsCanDrag(true).
                        GetComponent<Image>().enabled = false;
                        OnPointerUp(eventData);
                        mRestaurantPlayAniSignal.Dispatch(itemId);
                    }
                }
            }
        }

        #endregion

        private void RewardResultEvent(bool pResult, GameElementData pData)
        {
            // Results for other items are ignored, and the listener stays subscribed until this
            // item's own result arrives.
            if (pData.key != itemId.ToString())
            {
                return;
            }

            if (pResult)
            {
                if (getFreeEffect != null)
                {
                    // The effect is parented to the item, centred, and given a fixed local scale
                    // of 160x130.
                    GameObject effect = GameObject.Instantiate(getFreeEffect);
                    effect.transform.SetParent(transform);
                    effect.transform.localPosition = Vector3.zero;
                    effect.transform.localEulerAngles = Vector3.zero;
                    effect.transform.localScale = new Vector3(160f, 130f, 1f);
                }

                gameData.AddRvGetButtonDatas(itemId.ToString());
            }

            // Refreshes on both success and failure, so the markers reflect the new grant or the
            // current ad availability.
            refreshRvSignal.Dispatch();

            // Unsubscribes so each click handles a single result.
            rewardAdResultSignal.RemoveListener(RewardResultEvent);
        }
    }
}
