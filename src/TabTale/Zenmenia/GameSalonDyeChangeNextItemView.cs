/*
 * Makes a next or previous button for the salon steps. A click plays the button sound, dispatches
 * either the next-item and material-color signals or the previous-item signal according to IsNext,
 * and then hides the button. The object named NexItemButton also pops in with an elastic scale
 * tween and then pulses, and its clicks additionally dispatch ChangeColorToNextSignal. Press and
 * release pass the transform to the shared touch animation signals when useAnimation is set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace TabTale.Zenmenia
{
    /// <summary>
    /// Parameterless signal that only the NexItemButton object dispatches.
    /// </summary>
    public class ChangeColorToNextSignal : strange.extensions.signal.impl.Signal{}

    public class GameSalonDyeChangeNextItemView : GameView 
                                      , IPointerClickHandler
                                      , IPointerDownHandler
                                      , IPointerUpHandler
    {
        public bool IsNext = true;

        [SerializeField]
        private bool _useAnimation = true;

        [Inject]
        public GameUITouchDownAnimationSignal touchDownAnimSignal { get; set; }

        [Inject]
        public GameUITouchUpAnimationSignal touchUpAnimSignal { get; set; }

        [Inject]
        public ChangeNextItemSignal mChangeNextItemSignal { get; set; }

        [Inject]
        public ChangePreviousItemSignal mChangePreviousItemSignal { get; set; }

        [Inject]
        public SoundManager soundManager { get; set; }

        [Inject]
        public ChangeMaterialColorSignal mChangeMaterialColorSignal { get; set; }

        [Inject]
        public ChangeColorToNextSignal mChangeColorToNextSignal { get; set; }
        public bool useAnimation
        {
            get { return _useAnimation; }
            set { _useAnimation = value; }
        }

        private void Start ()
        {
            // Starts from zero scale and grows to full size over one second with an elastic ease,
            // then PingpongAnim takes over.
            if (this.name == "NexItemButton") {
                this.transform.localScale = Vector3.zero;
                LeanTween.scale (this.gameObject, Vector3.one*1f, 1.0f).setEase (LeanTweenType.easeOutElastic).setOnComplete (PingpongAnim);
            }
        }

        private void PingpongAnim(){
            // Loops without end between the current scale and 1.1 times full size, with each leg
            // taking one second.
            LeanTween.scale (this.gameObject, Vector3.one * 1.1f, 1.0f).setLoopPingPong ();
        }
        public void OnPointerClick(PointerEventData eventData)
        {            
            soundManager.PlaySound(CustomSoundMapping.Map.CommonButtonClick, SoundLayer.Main, false);

            if(IsNext)
            {
                mChangeNextItemSignal.Dispatch();
                mChangeMaterialColorSignal.Dispatch ();
            }
            else
            {
                mChangePreviousItemSignal.Dispatch();
            }

            if (this.name == "NexItemButton") {
                mChangeColorToNextSignal.Dispatch ();
            }

            // Hiding the button after dispatching stops repeated clicks until something enables it
            // again.
            gameObject.SetActive (false);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (useAnimation)
            {
                touchDownAnimSignal.Dispatch(transform);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (useAnimation)
            {
                touchUpAnimSignal.Dispatch(transform);
            }
        }
    }
}
