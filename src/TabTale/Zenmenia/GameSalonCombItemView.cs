/*
 * Drives one draggable comb or hairstyle item in the salon. While the item is unlocked, pressing
 * hides its image and shows a dragged copy (targetGameObject) that follows the pointer. Each drag
 * step over the hair collider advances a progress value kept as text in valueText; when it reaches
 * lastValue, the code dispatches the hair-type change and swaps in the completion collider. While
 * the item is locked, it shows a locked marker or a get-free marker depending on rewarded-ad
 * readiness, and a click requests an ad or opens the mini store. Lock state is recomputed on
 * enable and whenever refreshRvSignal fires.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace TabTale.Zenmenia
{
    public class GameSalonCombItemView : GameView
                     , IPointerClickHandler
                    , IPointerDownHandler
                    , IPointerUpHandler
                    , IDragHandler
    {
        /// <summary>
        /// Dragged copy of the item; it is shown only between pointer down and pointer up, then
        /// returned to initPosition.
        /// </summary>
        public GameObject targetGameObject;
        /// <summary>
        /// Holds progress as text; DyeProgress parses it back on each step, so this text, not the
        /// value field, carries progress between drags.
        /// </summary>
        public Text valueText;
        public GameObject nextBtn;

        private Vector3 initPosition;
        private Camera UICamera;

        /// <summary>
        /// mCollider is the hair target hit-tested during drag before completion; CompleteCollier
        /// replaces it once progress reaches lastValue, and a hit on either one counts.
        /// </summary>
        public GameObject mCollider;
        public GameObject CompleteCollier;

        public HairType hairType;

        public GameObject selfObj;
        public GameProductId targetProductId = GameProductId.AllItems;

        /// <summary>
        /// Used only to build the analytics keys "HairStyle_" + index.
        /// </summary>
        public int index;

		/// <summary>
		/// Set by InitLoackStatus; while false, the pointer handlers skip the drag logic and only
		/// the press-scale and click-to-unlock paths run.
		/// </summary>
		private bool mIsUnlocked;
		private bool mIsRvReady;

        /// <summary>
        /// When true, the item counts as unlocked without any check of inventory or rewarded-ad
        /// data.
        /// </summary>
        public bool isNeverLock = true;
        public GameObject getFreeEffect;

        public GameObject mLockedObj;
        public GameObject mGetFreeObj;

        [Inject]
        public PayItemAnimationSignal mPayItemAnimationSignal { get; set; }

        [Inject]
        public PlayIdleAniSignal mPlayIdleAniSignal { get; set; }

        [Inject]
        public ChangeHairTypeSignal mChangeHairTypeSignal { get; set; }

        [Inject]
        public SoundManager soundManager { get; set; }

        [Inject]
        public GameData gameData{ get; set; }

		[Inject]
		public InventoryStateModel inventoryStateModel { get; set; }

		[Inject]
		public TabTale.Publishing.IRewardedAds rewardedAds { get; set; }

		[Inject]
		public GamePluginManager pluginManager{ get; set; }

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

        private float value = 0;
        private bool isHorsetailComplete;
        private bool isChapletComplete;

        /// <summary>
        /// Target progress value; with speed 1 per second and one drag event per frame, it fills in
        /// about two seconds of dragging over the collider.
        /// </summary>
        private int lastValue = 2;
        /// <summary>
        /// Set when progress reaches lastValue; it blocks further progress until OnPointerDown sees
        /// the full value in valueText and resets it.
        /// </summary>
        private bool isComplete;

        public float targetScale = 1.1f;

        private bool isCanDrag = true;

        #region override

        /// <summary>
        /// Both lock markers are hidden before InitLoackStatus because its isNeverLock branch
        /// returns without touching them. The refresh listener added here is removed in OnDisable,
        /// so only enabled items react to refreshRvSignal.
        /// </summary>
        void OnEnable()
        {
            value = 0;
            mLockedObj.SetActive(false);
            mGetFreeObj.SetActive(false);

            InitLoackStatus ();

            nextBtn.SetActive(true);
            mCollider.SetActive(true);
            CompleteCollier.SetActive(false);

            refreshRvSignal.AddListener(InitLoackStatus);
        }

        void OnDisable()
        {
            nextBtn.SetActive(false);
            CompleteCollier.SetActive(false);
            mCollider.SetActive(false);

            refreshRvSignal.RemoveListener(InitLoackStatus);
        }

        /// <summary>
        /// Records the dragged copy's starting local position for snapping back, and finds the
        /// scene camera named Camera_UI, which OnDrag uses to map screen positions to world
        /// positions.
        /// </summary>
        protected override void OnRegister()
        {
            base.OnRegister();
            initPosition = targetGameObject.transform.localPosition;
            UICamera = GameObject.Find("Camera_UI").GetComponent<Camera>();
        }

        protected override void OnUnRegister()
        {
            UICamera = null;
            // Drops a pending ad-result listener in case the view goes away before
            // RewardResultEvent runs and removes itself.
            rewardAdResultSignal.RemoveListener(RewardResultEvent);
            base.OnUnRegister();
        }

		/// <summary>
		/// Unlocked when isNeverLock is set, when gameData holds rewarded-ad data for the hair
		/// type's name, or when the inventory holds targetProductId's bundle. A locked item is
		/// ad-ready only if the record model allows ads and an ad is loaded; if ready, mGetFreeObj
		/// is shown and availability is logged, otherwise mLockedObj is shown.
		/// </summary>
		private void InitLoackStatus()
		{
			if (isNeverLock) {
				mIsUnlocked = true;
				return;
			} 
			else {
				string productBundleId = gameData.GetProductBundleIdentifier (targetProductId);
				if (gameData.GetExistRvButtonData (hairType.ToString ())
					|| inventoryStateModel.HasItem (productBundleId)) {
					mIsUnlocked = true;
				} else {
					mIsUnlocked = false;
				}
			}

			if (!mIsUnlocked) {
				mIsRvReady = recordStateModel.CanShowAds;
				if (mIsRvReady) {
					mIsRvReady = rewardedAds.IsAdReady ();
				}

				if (mIsRvReady) {
					pluginManager.ButtonHairSalonRvAvailableRecord ("HairStyle_" + index);
				}

				mLockedObj.SetActive (!mIsRvReady);
				mGetFreeObj.SetActive (mIsRvReady);
			} 
			else {
				mLockedObj.SetActive (false);
				mGetFreeObj.SetActive (false);
			}
		}

		/// <summary>
		/// Only locked items react to a click: with an ad ready, it logs the click, listens for the
		/// result and requests an ad keyed by the hair type's name; without one, it opens the mini
		/// store with false.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData)
		{
			if (!mIsUnlocked) {
				if (mIsRvReady) {
					pluginManager.ButtonHairSalonRvClickedRecord ("HairStyle_" + index);

					rewardAdResultSignal.AddListener (RewardResultEvent);
					requestRvSignal.Dispatch (new GameElementData(GameElementType.State, hairType.ToString(), 0));
				} 
				else {
					showMiniStoreSignal.Dispatch (false);
				}
			}
		}

        /// <summary>
        /// Locked items only grow to targetScale as press feedback, which OnPointerUp undoes. For
        /// unlocked items, a press after a full run (text equal to lastValue, e.g. "2") restarts
        /// progress from 0; otherwise isComplete is cleared so progress continues from the text's
        /// value.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
			if (!mIsUnlocked) {
				selfObj.transform.localScale = Vector3.one * targetScale;
				return;
			}

            if (isCanDrag)
            {
                if (valueText.text == lastValue.ToString())
                {
                        ResetValue();
                }
                else if (valueText.text != lastValue.ToString())
                {
                    isComplete = false;
                }

                mPlayIdleAniSignal.Dispatch(false);
                selfObj.GetComponent<Image>().enabled = false;
                targetGameObject.SetActive(true);
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
			if (!mIsUnlocked) {
				return;
			}
			
            if (isCanDrag)
            {
                // Places the copy at the pointer through the UI camera, then casts a line along z
                // from -50 to 50 at its x and y to find which collider lies under it.
                targetGameObject.transform.position = UICamera.ScreenToWorldPoint(eventData.position);

                RaycastHit hit;
                Vector3 p1 = new Vector3(targetGameObject.transform.position.x, targetGameObject.transform.position.y, -50);
                Vector3 p2 = new Vector3(targetGameObject.transform.position.x, targetGameObject.transform.position.y, 50);

                Debug.DrawLine(p1, p2, Color.red);
                if (Physics.Linecast(p1, p2, out hit))
                {
                    if (hit.transform != null)
                    {
                        // Progress, looping sound and particles run only while the copy is over
                        // either hair collider; after completion DyeProgress returns early, but
                        // sound and particles still play.
                        if (hit.transform.gameObject == mCollider || hit.transform.gameObject == CompleteCollier)
                        {
                            DyeProgress();

                            if (targetGameObject.activeSelf && GetComponent<AudioSource>() != null && !GetComponent<AudioSource>().isPlaying)
                            {
                                PlaySoundEffect(true);
                            }
                            if (targetGameObject.activeSelf)
                            {
                                targetGameObject.GetComponentInChildren<ParticleSystem>().Play();
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Runs when progress completes and does nothing if the parent object is inactive. Swapping
        /// the colliders keeps later drags over the hair counted as hits without advancing
        /// progress.
        /// </summary>
        private void ItemComplete()
        {
            if (gameObject.transform.parent.gameObject.activeSelf)
            {
                if (!CompleteCollier.activeSelf)
                {
                    mCollider.SetActive(false);
                    CompleteCollier.SetActive(true);
                }

                targetGameObject.transform.localPosition = initPosition;
                selfObj.GetComponent<Image>().enabled = true;
                targetGameObject.SetActive(false);

                PlaySoundEffect(false);
            }
        }

        /// <summary>
        /// Sets progress back to zero in both the field and valueText, the copy that DyeProgress
        /// reads.
        /// </summary>
        private void ResetValue()
        {
            value = 0;
            isComplete = false;
            isHorsetailComplete = false;
            isChapletComplete = false;
            isComplete = false;
            nextBtn.SetActive(true);
            valueText.text = value.ToString();
        }

        private float speed = 1;

        /// <summary>
        /// Reads progress from valueText, adds speed times the frame time and clamps the result to
        /// 0..lastValue. Clamping makes the last step land exactly on lastValue, which the equality
        /// test needs; e.g. 1.99 + 0.02 clamps to 2, which fires the hair-type change and the
        /// pay-item animation (false) and calls ItemComplete.
        /// </summary>
        private void DyeProgress()
        {
            value = float.Parse(valueText.text);
            if (isComplete)
            {
                return;
            }
            value += speed * Time.deltaTime;

            value = Mathf.Clamp(value, 0, lastValue);

            valueText.text = value.ToString();

            if (value == lastValue && !isComplete)
            {
                isComplete = true;
                mChangeHairTypeSignal.Dispatch(hairType);

                mPayItemAnimationSignal.Dispatch(false);
                ItemComplete();
                nextBtn.SetActive(true);


            }
        }

        /// <summary>
        /// Stops the sound, restarts the idle animation and snaps the copy back, showing the item's
        /// own image again; for locked items, only the press scale is undone.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData)
        {
			if (!mIsUnlocked) {
				selfObj.transform.localScale = Vector3.one;
				return;
			}
			
            if (isCanDrag)
            {
                PlaySoundEffect(false);

                mPlayIdleAniSignal.Dispatch(true);
                targetGameObject.transform.localPosition = initPosition;
                selfObj.GetComponent<Image>().enabled = true;
                targetGameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Returns early when the Music layer is muted or this object has no AudioSource; true
        /// plays the clip and false stops it.
        /// </summary>
        private void PlaySoundEffect(bool pStart)
        {
            if (soundManager.IsLayerMuted(SoundLayer.Music))
                return;

            if (GetComponent<AudioSource>() == null)
                return;

            if (pStart)
                GetComponent<AudioSource>().Play();
            else
                GetComponent<AudioSource>().Stop();
        }

		/// <summary>
		/// Every item that requested an ad may be listening, so results for another key are
		/// ignored. On success, an effect is spawned under this item and the key is stored through
		/// AddRvGetButtonDatas, the same hair-type name InitLoackStatus checks. In either case, the
		/// refresh makes listening items recompute lock state, and the listener removes itself.
		/// </summary>
		private void RewardResultEvent(bool pResult, GameElementData pData)
		{
			if (pData.key != hairType.ToString ()) {
				return;
			}

			if (pResult) {
				if (getFreeEffect != null) {
					GameObject effectObj = GameObject.Instantiate (getFreeEffect) as GameObject;
					effectObj.transform.SetParent (this.transform);
					effectObj.transform.localPosition = Vector3.zero;
					effectObj.transform.localEulerAngles = Vector3.zero;
					effectObj.transform.localScale = new Vector3 (160, 130, 1);
				}
				gameData.AddRvGetButtonDatas (hairType.ToString());
			}

			refreshRvSignal.Dispatch ();
			rewardAdResultSignal.RemoveListener (RewardResultEvent);
		}

        #endregion
    }
}
