/*
 * Drag tool for a salon step: while dragged, the item follows the pointer, and each drag frame in
 * which a line cast through the Trigger object hits mCollider advances a progress value. When
 * progress reaches 1, dragging is disabled, mCollider is hidden, a material colour change is
 * dispatched and BacteriaPanel scales open. Clicks on the panel's bacteria arrive as
 * BacteriaCountAddSignal, and the fourth one hides the panel and dispatches the pay-item
 * animation. The close signal re-enables dragging and hides the panel, so the cycle can repeat.
 */
using strange.extensions.mediation.impl;
using TabTale.Zenmenia;
using tabtale;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
namespace TabTale.Zenmenia
{
    public class GameSalonBacteriaVombItemView : GameView, IPointerDownHandler, IPointerUpHandler, IDragHandler
    {
        public GameObject Trigger;
        public GameObject BacteriaPanel;
        public GameObject mCollider;
        public float initScale = 1;
        public float targetScale = 1.2f;

        private Vector3 initPosition;
        private Camera UICamera;
        private int dieCount = 0;
        /// <summary>
        /// Number of bacteria signals needed before the panel hides itself and the pay-item
        /// animation fires.
        /// </summary>
        private int BacteriaCount = 4;
        private float value = 0;
        private bool isCanDrag = true;
        private int tempValue = 1;
        private float speed = 1f;
        private bool isHide = false;

        [Inject]
        public PayItemAnimationSignal mPayItemAnimationSignal { get; set; }
        [Inject]
        public BacteriaCountAddSignal mBacteriaCountAddSignal { get; set; }

        [Inject]
        public CloseBactrtiaPanleSignal mCloseBactrtiaPanleSignal { get; set; }

        [Inject]
        public PlayIdleAniSignal mPlayIdleAniSignal { get; set; }

        [Inject]
        public ChangeMaterialColorSignal mChangeMaterialColorSignal { get; set; }

        [Inject]
        public SoundManager soundManager { get; set; }

        protected override void OnRegister()
        {
            base.OnRegister();
            isHide = false;
            mBacteriaCountAddSignal.AddListener(AddBacteriaCount);
            mCloseBactrtiaPanleSignal.AddListener(CloseBactrtiaPanle);

            initPosition = transform.localPosition;
            // Found by name. OnDrag converts pointer screen positions through this camera.
            UICamera = GameObject.Find("Camera_UI").GetComponent<Camera>();
        }
        protected override void OnUnRegister()
        {
            UICamera = null;
            mBacteriaCountAddSignal.RemoveListener(AddBacteriaCount);
            mCloseBactrtiaPanleSignal.RemoveListener(CloseBactrtiaPanle);
            base.OnUnRegister();
        }
        public void OnPointerDown(PointerEventData eventData)
        {
            if (isCanDrag)
            {
                mPlayIdleAniSignal.Dispatch(false);
                // While held, the item is enlarged to targetScale and tilted to -30 degrees.
                // OnPointerUp restores initScale, initPosition and -45 degrees.
                transform.localScale = new Vector3(targetScale, targetScale, transform.localScale.z);
                transform.localEulerAngles = new Vector3(0, 0, -30);
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (isCanDrag)
            {
                transform.position = UICamera.ScreenToWorldPoint(eventData.position);
                RaycastHit mhit;
                // The segment runs from z -50 to z 50 at the Trigger's x and y. Progress advances
                // only when the first object it hits is mCollider.
                Vector3 v3Begin = new Vector3(Trigger.transform.position.x, Trigger.transform.position.y, -50);
                Vector3 v3End = new Vector3(Trigger.transform.position.x, Trigger.transform.position.y, 50);
                Debug.DrawLine(v3Begin, v3End, Color.red);

                if (Physics.Linecast(v3Begin, v3End, out mhit))
                {
                    if (mhit.transform != null)
                    {
                        if (mhit.transform.gameObject == mCollider)
                        {
                            
                            // The AudioSource is started only when it is not already playing, so
                            // successive drag frames do not restart the sound.
                            if (GetComponent<AudioSource>() != null)
                            {
                                if (!GetComponent<AudioSource>().isPlaying)
                                {
                                    PlaySoundEffect(true);
                                    
                                }
                            }
                            CombProgress();

                        }
                    }
                }
            }
        }
        public void OnPointerUp(PointerEventData eventData)
        {
            if (isCanDrag)
            {
                PlaySoundEffect(false);

                mPlayIdleAniSignal.Dispatch(true);
                transform.localScale = new Vector3(initScale, initScale, transform.localScale.z);
                transform.localPosition = initPosition;
                transform.localEulerAngles = new Vector3(0, 0, -45);
            }
        }

        void CombProgress()
        {
            value += speed * Time.deltaTime;
            // Clamping makes the equality check reachable: with speed 1, 0.98 plus a 0.033 s frame
            // gives 1.013, which is clamped to exactly 1 and completes. Only frames spent over
            // mCollider count, so about one second of contact finishes at speed 1.
            value = Mathf.Clamp(value, 0, tempValue);
            if (value == tempValue)
            {
                OnComplete();
            }
        }

        void OnComplete()
        {
            
            PlaySoundEffect(false);
            // Progress and dieCount are reset here, so each opening of the panel counts its
            // bacteria from zero.
            value = 0;
            dieCount = 0;
            isCanDrag = false;
            mCollider.SetActive(false);
            mChangeMaterialColorSignal.Dispatch();
            transform.localScale = new Vector3(initScale, initScale, transform.localScale.z);
            transform.localPosition = initPosition;
            transform.localEulerAngles = new Vector3(0, 0, -45);

            StartCoroutine("OpenPanel");
        }
        IEnumerator OpenPanel()
        {
            soundManager.PlaySound(CustomSoundMapping.Map.OpenNextButton, SoundLayer.Main, false);
            BacteriaPanel.SetActive(true);
            // The panel pops from a tenth of its size to full size over 0.5 s, and the gray image
            // is enabled only after that tween time.
            BacteriaPanel.transform.localScale = Vector3.one * 0.1f;
            LeanTween.scale(BacteriaPanel.GetComponent<RectTransform>(), Vector3.one, 0.5f).setEase(LeanTweenType.easeOutBack);
            yield return new WaitForSeconds(0.5f);
            BacteriaPanel.transform.Find("gray").GetComponent<Image>().enabled = true;
        }

        void AddBacteriaCount()
        {
            dieCount += 1;
            // Because this is an equality test, only the fourth signal since the reset in
            // OnComplete triggers; later ones pass it by.
            if (dieCount == BacteriaCount)
            {
                StartCoroutine("DelayHidden");
                mPayItemAnimationSignal.Dispatch(true);
            }
        }
        void CloseBactrtiaPanle()
        {
            soundManager.PlaySound(CustomSoundMapping.Map.CommonButtonClick, SoundLayer.Main, false);
            isCanDrag = true;
            mCollider.SetActive(true);
            mPlayIdleAniSignal.Dispatch(true);
            StartCoroutine("DelayHidden");
        }
        IEnumerator DelayHidden()
        {
            // isHide keeps a second hide from starting while one is running, for example when the
            // close signal arrives during the hide started by the fourth bacterium.
            if (isHide)
            {
                yield break;
            }
            isHide = true;
            BacteriaPanel.transform.Find("gray").GetComponent<Image>().enabled = false;
            LeanTween.scale(BacteriaPanel.GetComponent<RectTransform>(), Vector3.one * 0.1f, 0.5f).setEase(LeanTweenType.easeInBack);
            yield return new WaitForSeconds(0.5f);
            BacteriaPanel.SetActive(false);
            isHide = false;
        }
       

        void OnEnable()
        {
            // mCollider follows this item's active state, although OnComplete and
            // CloseBactrtiaPanle also toggle it.
            mCollider.SetActive(true);
        }

        void OnDisable()
        {
            mCollider.SetActive(false);
        }
        void PlaySoundEffect(bool pStart)
        {
            // The sound is skipped whenever the Music layer is muted, and also when this object
            // has no AudioSource.
            if (soundManager.IsLayerMuted(SoundLayer.Music))
                return;
            if (GetComponent<AudioSource>() == null)
                return;

            if (pStart)
                GetComponent<AudioSource>().Play();
            else
                GetComponent<AudioSource>().Stop();
        }
    }
}
