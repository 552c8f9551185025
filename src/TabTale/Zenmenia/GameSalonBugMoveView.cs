/*
 * A bacterium that patrols sideways inside the panel and flips through a sprite sequence until
 * clicked. Enabling restores its first sprite and opaque colour and starts the move and sprite
 * coroutines; disabling stops them. A click, accepted once per enable, stops both coroutines,
 * shows targetSpr, fades the image out after 0.5 s and dispatches BacteriaCountAddSignal for the
 * panel's count.
 */
using strange.extensions.mediation.impl;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
namespace TabTale.Zenmenia
{
    public class GameSalonBugMoveView : GameView, IPointerClickHandler
    {
        /// <summary>
        /// range.x and range.y are the lower and upper local x limits of the patrol.
        /// </summary>
        public Vector2 range;
        public Sprite targetSpr;
        public Sprite[] sptires;
        public int Speed;
        /// <summary>
        /// When true, x increases toward range.y; when false, it decreases toward range.x.
        /// </summary>
        bool moveLeft;
        public GameObject target;
        private Sprite initSpr;
        private bool IsCanClick;

        [Inject]
        public BacteriaCountAddSignal mBacteriaCountAddSignal { get; set; }

        [Inject]
        public SoundManager soundManager { get; set; }
        protected override void OnRegister()
        {
            initSpr = target.GetComponent<Image>().sprite;
            base.OnRegister();

        }
        protected override void OnUnRegister()
        {
            base.OnUnRegister();
        }
        void OnEnable()
        {
            IsCanClick = true;
            target.GetComponent<Image>().color = Color.white;
            target.GetComponent<Image>().sprite = initSpr;
            StartCoroutine("BugMove");
            StartCoroutine("BugChangeSprite");
        }
        void OnDisable()
        {
            StopCoroutine("BugMove");
            StopCoroutine("BugChangeSprite");
            StopCoroutine("FadeOut");
        }
        /// <summary>
        /// Each run moves one step and then starts itself again by name, so StopCoroutine with the
        /// same name halts it. A step is Speed times the frame time, so Speed 120 at 1/60 s moves 2
        /// units. The direction flips on reaching or passing a limit.
        /// </summary>
        IEnumerator BugMove()
        {
            if (moveLeft)
            {
                if (target.transform.localPosition.x < range.y)
                {
                    target.transform.localPosition = new Vector3(target.transform.localPosition.x + Time.deltaTime * Speed,
                        target.transform.localPosition.y, target.transform.localPosition.z);
                    if (target.transform.localPosition.x >= range.y)
                    {
                        moveLeft = false;

                    }
                }
            }
            else
            {
                if (target.transform.localPosition.x > range.x)
                {
                    target.transform.localPosition = new Vector3(target.transform.localPosition.x - Time.deltaTime * Speed,
                        target.transform.localPosition.y, target.transform.localPosition.z);
                    if (target.transform.localPosition.x <= range.x)
                    {
                        moveLeft = true;

                    }
                }
            }
            yield return new WaitForEndOfFrame();
            StartCoroutine("BugMove");

        }
        IEnumerator BugChangeSprite()
        {
            // With no sprites, the image keeps its starting sprite. Otherwise each sprite shows
            // for 0.05 s, so four sprites cycle every 0.2 s before the coroutine restarts itself.
            if (sptires == null || sptires.Length == 0)
            {
                yield break;
            }
            else
            {
                for (var i = 0; i < sptires.Length; i++)
                {
                    target.GetComponent<Image>().sprite = sptires[i];
                    yield return new WaitForSeconds(0.05f);
                }
                StartCoroutine("BugChangeSprite");
            }
        }
        public void OnPointerClick(PointerEventData eventData)
        {
            if (!IsCanClick)
            {
                return;
            }
            // Only a targetSpr name containing 3 plays a sound here.
            if (targetSpr.name.Contains("3"))
            {
                soundManager.PlaySound(CustomSoundMapping.Map.Bacteria03, SoundLayer.Main, false);
            }
            IsCanClick = false;
            StopCoroutine("BugMove");
            StopCoroutine("BugChangeSprite");
            target.GetComponent<Image>().sprite = targetSpr;
            StartCoroutine("FadeOut");
            mBacteriaCountAddSignal.Dispatch();
        }

        IEnumerator FadeOut()
        {
            yield return new WaitForSeconds(0.5f);
            LeanTween.color(target.GetComponent<RectTransform>(), new Color(1, 1, 1, 0), 0.5f);
        }
    }
}
