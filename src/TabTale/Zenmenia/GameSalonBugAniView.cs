/*
 * One bacterium on the panel: enabling it resets its sprite and opaque white colour and plays its
 * Animation at 0.7 speed. The first click after enabling plays a sound picked from the target
 * sprite's name, stops the animation, swaps to targetSpr, fades the image out and dispatches
 * BacteriaCountAddSignal. Later clicks are ignored until it is enabled again.
 */
using strange.extensions.mediation.impl;
using TabTale.Zenmenia;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
namespace TabTale.Zenmenia
{
    public class GameSalonBugAniView : GameView, IPointerClickHandler
    {
        public Sprite targetSpr;
        public Animation anim;
        private Sprite initSpr;
        private bool IsCanClick;
        public GameObject target;

        [Inject]
        public BacteriaCountAddSignal mBacteriaCountAddSignal { get; set; }

        [Inject]
        public SoundManager soundManager { get; set; }
        protected override void OnRegister()
        {
            // The starting sprite is captured here so that OnEnable can restore it each time the
            // panel reopens.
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
            target.GetComponent<Image>().sprite = initSpr;
            target.GetComponent<Image>().color = Color.white;
            anim[anim.clip.name].speed = 0.7f;

            anim.Play();
        }
        void OnDisable()
        {
            anim.Stop();
        }
        public void OnPointerClick(PointerEventData eventData)
        {
            if (!IsCanClick)
            {
                return;
            }
            // The checks are independent, so a name holding more than one of these digits plays
            // each matching sound, and a name with none plays nothing.
            if (targetSpr.name.Contains("1"))
            {
                soundManager.PlaySound(CustomSoundMapping.Map.Bacteria01, SoundLayer.Main, false);
            }
            if (targetSpr.name.Contains("2"))
            {
                soundManager.PlaySound(CustomSoundMapping.Map.Bacteria02, SoundLayer.Main, false);
            }
            if (targetSpr.name.Contains("3"))
            {
                soundManager.PlaySound(CustomSoundMapping.Map.Bacteria03, SoundLayer.Main, false);
            }
            if (targetSpr.name.Contains("4"))
            {
                soundManager.PlaySound(CustomSoundMapping.Map.Bacteria04, SoundLayer.Main, false);
            }
            IsCanClick = false;
            anim.Stop();
            target.GetComponent<Image>().sprite = targetSpr;
            StartCoroutine("FadeOut");
            mBacteriaCountAddSignal.Dispatch();
        }

        IEnumerator FadeOut()
        {
            // The swapped sprite stays visible for 0.5 s, then its alpha tweens to 0 over another
            // 0.5 s.
            yield return new WaitForSeconds(0.5f);
            LeanTween.color(target.GetComponent<RectTransform>(), new Color(1, 1, 1, 0), 0.5f);
        }
    }
}
