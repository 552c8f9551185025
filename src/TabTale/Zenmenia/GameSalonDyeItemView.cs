/*
 * Drives a draggable hair-dye item. While it is unlocked, dragging it over the hair collider moves
 * the main character's hair material colour (_Discolor) a little toward this item's colour on each
 * drag step and fills a progress bar. Reaching the colour dispatches the hair-colour, pay-item
 * animation, next-item and material-colour signals and ends dragging. The item itself moves,
 * scaled up and tilted while dragged and restored afterwards. Lock state comes from gameData
 * rewarded-ad data or the inventory and is recomputed on enable and on refreshRvSignal; clicking a
 * locked item requests a rewarded ad or opens the mini store.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TabTale.Zenmenia;

namespace TabTale.Zenmenia
{
    public class GameSalonDyeItemView : GameView,
                                  IPointerClickHandler,
                                  IBeginDragHandler,
                                  IDragHandler,
                                  IEndDragHandler
    {
        /// <summary>
        /// MainCharacter controller whose hair asset's first target material gets recoloured.
        /// </summary>
        private GameCharacterController characterController;

        private Vector3 initPosition;
        private Camera UICamera;

        public GameObject mCollider;
        public AssetColorType hairColor;

        public Material colorMaterial;
        public GameObject nextBtn;

        public GameProductId targetProductId = GameProductId.AllItems;
        /// <summary>
        /// Scale restored after a drag or on completion; targetScale is applied while dragging.
        /// </summary>
        public float initScale = 1.0f;
        public float targetScale = 1.2f;

		private bool mIsUnlocked;
		private bool mIsRvReady;

        public bool isNeverLock = true;
        public GameObject getFreeEffect;

        public GameObject mLockedObj;
        public GameObject mGetFreeObj;

        [Inject]
        public PayItemAnimationSignal mPayItemAnimationSignal { get; set; }

        [Inject]
        public ChangeHairColorSignal mChangeHairColorSignal { get; set; }

        [Inject]
        public GamePlayerDressController dressController { get; set; }

        [Inject]
        public PlayIdleAniSignal mPlayIdleAniSignal { get; set; }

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
        public ChangeNextItemSignal mChangeNextItemSignal { get; set; }

        [Inject]
        public ChangeMaterialColorSignal mChangeMaterialColorSignal { get; set; }

		[Inject]
		public GameRecordStateModel recordStateModel { get; set; }

        #region override

        private Color currentColor = Color.white;

        private Color pTargetColor = new Color(0, 0, 0, 0);
        private Material currentMaterial;

        /// <summary>
        /// Amount each RGB channel moves per second toward the target; at 0.5, a full change from 0
        /// to 1 takes about two seconds of drag.
        /// </summary>
        private float speed = 0.5f;

        private bool isCanDrag = true;
        /// <summary>
        /// index picks the channel (1 red, 2 green, 3 blue) that drives the progress bar; maxValue
        /// and initValue hold that channel's gap and starting value, fixed at the first colour step
        /// after each enable.
        /// </summary>
        private int index;
        private float maxValue;
        private float initValue;

        /// <summary>
        /// Resetting maxValue to 0 makes the next colour step choose the progress channel again.
        /// Lock markers are hidden first because the isNeverLock path in InitLoackStatus leaves
        /// them untouched.
        /// </summary>
        void OnEnable()
        {
            isCanDrag = true;
            maxValue = 0;
            nextBtn.SetActive(false);
            mCollider.SetActive(true);
            mLockedObj.SetActive(false);
            mGetFreeObj.SetActive(false);
            progressBarImg.SetActive(false);

			InitLoackStatus ();

			refreshRvSignal.AddListener(InitLoackStatus);
        }

        void OnDisable()
        {
			refreshRvSignal.RemoveListener(InitLoackStatus);
            nextBtn.SetActive(false);
            mCollider.SetActive(false);
        }

        /// <summary>
        /// Caches the character controller, the item's start position and the Camera_UI camera that
        /// maps pointer positions during drag.
        /// </summary>
        protected override void OnRegister()
        {
            base.OnRegister();
            characterController = dressController.GetCharacterControllerByName("MainCharacter");
            initPosition = transform.localPosition;
            UICamera = GameObject.Find("Camera_UI").GetComponent<Camera>();
            currentColor = dressController.GetTargetColorByColorType(characterController.GetDressupStatusRef(AssetCategoryType.HairSalon_Hair).targetColorType);
        }

        protected override void OnUnRegister()
        {
            UICamera = null;
            rewardAdResultSignal.RemoveListener(RewardResultEvent);
            base.OnUnRegister();
        }

		/// <summary>
		/// Unlocked when isNeverLock is set, when gameData holds rewarded-ad data for this colour's
		/// name, or when the inventory holds targetProductId's bundle. A locked item is ad-ready
		/// only if the record model allows ads and an ad is loaded, and that decides whether
		/// mGetFreeObj or mLockedObj is shown.
		/// </summary>
		private void InitLoackStatus()
		{
			if (isNeverLock) {
				mIsUnlocked = true;
				return;
			} 
			else {
				string productBundleId = gameData.GetProductBundleIdentifier (targetProductId);
				if (gameData.GetExistRvButtonData (hairColor.ToString ())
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
					pluginManager.ButtonHairSalonRvAvailableRecord ("HairDye_" + hairColor);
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
		/// Only locked items react to a click: a ready ad is requested under the colour's name with
		/// a one-shot result listener; otherwise the mini store opens.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData)
		{
			if (!mIsUnlocked) {
				if (mIsRvReady) {
					pluginManager.ButtonHairSalonRvClickedRecord ("HairDye_" + hairColor);

					rewardAdResultSignal.AddListener (RewardResultEvent);
					requestRvSignal.Dispatch (new GameElementData(GameElementType.State, hairColor.ToString(), 0));
				} 
				else {
					showMiniStoreSignal.Dispatch (false);
				}
			}
		}

        public void OnDrag(PointerEventData eventData)
        {
			if (!mIsUnlocked) {
				return;
			}

			// Moves the item to the pointer and casts a line along z from -50 to 50 at its x and
			// y; only a hit on mCollider starts the sound and advances the colour.
			if (isCanDrag) {
				transform.position = UICamera.ScreenToWorldPoint (eventData.position);
				
				RaycastHit hit;
				Vector3 p1 = new Vector3 (transform.position.x, transform.position.y, -50);
				Vector3 p2 = new Vector3 (transform.position.x, transform.position.y, 50);

				Debug.DrawLine (p1, p2, Color.red);

				if (Physics.Linecast (p1, p2, out hit)) {

					if (hit.transform != null) {
						if (hit.transform.gameObject == mCollider) {
							if (GetComponent<AudioSource> () != null && !GetComponent<AudioSource> ().isPlaying)
								PlaySoundEffect (true);

							MoveToTargetColor ();

						}
					}
				}
			}

        }

        /// <summary>
        /// Scales the item to targetScale and rotates it 30 degrees about z for the length of the
        /// drag.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData)
        {
			if (!mIsUnlocked) {
				return;
			}

			if (isCanDrag) {
				mPlayIdleAniSignal.Dispatch (false);

				transform.localScale = new Vector3 (targetScale, targetScale, transform.localScale.z);
				transform.localEulerAngles = new Vector3 (0, 0, 30);
			}

        }

        public GameObject progressBarImg;

        /// <summary>
        /// Reads the colour from the material on every step, so progress from an earlier drag is
        /// kept. If the colour already equals the target, nothing changes; otherwise each channel
        /// moves one ChangeColor step and the result, with alpha 1, is written back.
        /// </summary>
        private void MoveToTargetColor()
        {
            progressBarImg.SetActive(true);
            pTargetColor = dressController.GetTargetColorByColorType(hairColor);
            TallenorAssetData tallenorAssetData = characterController.GetDressupStatusRef(AssetCategoryType.HairSalon_Hair);
            currentMaterial = tallenorAssetData.targetMats[0];

            currentColor = currentMaterial.GetColor("_Discolor");

            if (currentColor == pTargetColor)
            {
                return;
            }

            currentColor = new Color(ChangeColor(currentColor.r, pTargetColor.r), ChangeColor(currentColor.g, pTargetColor.g), ChangeColor(currentColor.b, pTargetColor.b));

            // On the first step, the channel with the largest remaining gap is chosen, with ties
            // going to the later channel. E.g. if after the step r is 0.2 with target 0.8, the g
            // gap is 0.1 and the b gap is 0.3, red wins with maxValue 0.6 and initValue 0.2; when
            // r later reaches 0.5, the bar fills to 0.5.
            if (maxValue == 0)
            {
                maxValue = (Mathf.Abs(currentColor.r - pTargetColor.r));
                initValue = currentColor.r;
                index = 1;

                if (maxValue <= Mathf.Abs(currentColor.g - pTargetColor.g))
                {
                    maxValue = Mathf.Abs(currentColor.g - pTargetColor.g);
                    initValue = currentColor.g;
                    index = 2;
                }
                if (maxValue <= Mathf.Abs(currentColor.b - pTargetColor.b))
                {
                    maxValue = Mathf.Abs(currentColor.b - pTargetColor.b);
                    initValue = currentColor.b;
                    index = 3;
                }
            }
            if (index == 1)
            {
                progressBarImg.GetComponent<Image>().fillAmount = Mathf.Abs((currentColor.r - initValue)) / maxValue;
            }
            if (index == 2)
            {
                progressBarImg.GetComponent<Image>().fillAmount = Mathf.Abs((currentColor.g - initValue)) / maxValue;
            }
            if (index == 3)
            {
                progressBarImg.GetComponent<Image>().fillAmount = Mathf.Abs((currentColor.b - initValue)) / maxValue;
            }
            currentMaterial.SetColor("_Discolor", currentColor);            

            // ChangeColor snaps each channel onto its target, so exact equality is reachable.
            // Completion turns off dragging, which also makes OnEndDrag skip its reset, so the
            // item is restored here instead.
            if (currentColor == pTargetColor)
            {
                isCanDrag = false;
                progressBarImg.SetActive(true);

                mChangeHairColorSignal.Dispatch(hairColor);
                mPayItemAnimationSignal.Dispatch(false);
				mChangeNextItemSignal.Dispatch();
                mChangeMaterialColorSignal.Dispatch();
                PlaySoundEffect(false);

                transform.localScale = new Vector3(initScale, initScale, transform.localScale.z);
                transform.localPosition = initPosition;
                transform.localEulerAngles = new Vector3(0, 0, 0);
            }
        }

        /// <summary>
        /// Steps origin toward target by speed times frame time and returns target itself once
        /// within 0.02; e.g. 0.79 toward 0.8 snaps to 0.8, while 0.5 toward 0.8 with a 0.02 s frame
        /// becomes 0.51.
        /// </summary>
        private float ChangeColor(float origin,float target)
        {
            if (origin > target)
            {
                origin -= Time.deltaTime * speed;
            }
            else if (origin < target)
            {
                origin += Time.deltaTime * speed;
            }

            if (Mathf.Abs(origin - target) < 0.02f)
            {
                return target;
            }
            return origin;
        }

        /// <summary>
        /// An interrupted drag hides the bar, stops the sound, resumes the idle animation and
        /// restores scale, position and rotation; the colour reached so far stays in the material.
        /// </summary>
        public void OnEndDrag(PointerEventData eventData)
        {
			if (!mIsUnlocked) {
				return;
			}

            if (isCanDrag)
            {
                progressBarImg.SetActive(false);
                PlaySoundEffect(false);
                mPlayIdleAniSignal.Dispatch(true);

                transform.localScale = new Vector3(initScale, initScale, transform.localScale.z);
                transform.localPosition = initPosition;
                transform.localEulerAngles = new Vector3(0, 0, 0);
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
		/// Ignores results for other keys. On success, the effect is placed under the item's parent
		/// at the item's local position, and the colour's name is stored through
		/// AddRvGetButtonDatas, the same key InitLoackStatus checks; the refresh then recomputes
		/// lock state and the listener removes itself.
		/// </summary>
		private void RewardResultEvent(bool pResult, GameElementData pData)
		{
			if (pData.key != hairColor.ToString ()) {
				return;
			}

			if (pResult) {
				if (getFreeEffect != null) {
					GameObject effectObj = GameObject.Instantiate (getFreeEffect) as GameObject;
					effectObj.transform.SetParent (this.transform.parent);
					effectObj.transform.localPosition = this.transform.localPosition;
					effectObj.transform.localEulerAngles = Vector3.zero;
					effectObj.transform.localScale = new Vector3 (160, 130, 1);
				}
				gameData.AddRvGetButtonDatas (hairColor.ToString());
			}
			refreshRvSignal.Dispatch ();
			rewardAdResultSignal.RemoveListener (RewardResultEvent);
		}

        #endregion
    }
}
