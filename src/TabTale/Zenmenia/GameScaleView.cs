/*
 * Animates an Image's fillAmount toward ValueTo when the clinic play signal fires, as for a
 * thermometer gauge. The view listens only while it is enabled. Each dispatch stores the item id
 * and starts the StartProcess coroutine by name, and disabling the view stops it. The coroutine
 * moves the fill one frame step at a time until it reaches ValueTo.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
namespace TabTale.Zenmenia
{
    public class GameScaleView : GameView
    {
        public float ValueFrom;
        public float ValueTo;
        public float speed;
        /// <summary>
        /// Item id from the latest dispatch; StartProcess reads it to choose its delay and sound.
        /// </summary>
        private GameClinicItemId itemId;

        [Inject]
        public ClinicPlayAniSignal mClinicPlayAniSignal { get; set; }

		[Inject]
		public SoundManager soundManager{ get; set; }

        protected override void OnRegister()
        {
            base.OnRegister();
        }

        protected override void OnUnRegister()
        {
            base.OnUnRegister();
        }

        private void StartPlaying(GameClinicItemId itemid)
        {
            itemId = itemid;
            // Started by string so that OnDisable can stop it by the same name.
            StartCoroutine("StartProcess");
        }

        private void OnEnable()
        {
            // Shows again the image that StartProcess hides on the object named termomete_03.
            GetComponent<Image>().enabled = true;
            mClinicPlayAniSignal.AddListener(StartPlaying);
        }

        private void OnDisable()
        {
            StopCoroutine("StartProcess");
            mClinicPlayAniSignal.RemoveListener(StartPlaying);
        }

        private IEnumerator StartProcess()
        {
            if (gameObject.name == "termomete_03") { 
               GetComponent<Image>().enabled = false;
            }

            // For the injector, the fill waits one second before it starts moving.
            if (itemId == GameClinicItemId.Injector)
            {
                yield return new WaitForSeconds(1);
            }
            if (itemId == GameClinicItemId.Termomete)
            {
				// Every thermometer view except termomete_03 plays the sound, so each such view in
				// the scene plays it once.
				if(gameObject.name != "termomete_03")
				{
                soundManager.PlaySound(CustomSoundMapping.Map.Thermometer, SoundLayer.Main, false);
				}
            }
            
            // Example: with ValueFrom 0, ValueTo 1 and speed 0.5, the fill rises by about half per
            // second and arrives in roughly two seconds. The clamp keeps the fill between
            // ValueFrom and ValueTo, so a fill that starts outside that range jumps to its edge on
            // the first frame.
            if (ValueFrom > ValueTo)
            {
                while (gameObject.GetComponent<Image>().fillAmount > ValueTo)
                {
                    gameObject.GetComponent<Image>().fillAmount -= Time.deltaTime * speed;
                    gameObject.GetComponent<Image>().fillAmount = Mathf.Clamp(gameObject.GetComponent<Image>().fillAmount, ValueTo, ValueFrom);

                    yield return new WaitForEndOfFrame();
                }
            }
            else
            {
                while (gameObject.GetComponent<Image>().fillAmount < ValueTo)
                {
                    gameObject.GetComponent<Image>().fillAmount += Time.deltaTime * speed;
                    gameObject.GetComponent<Image>().fillAmount = Mathf.Clamp(gameObject.GetComponent<Image>().fillAmount, ValueFrom, ValueTo);

                    yield return new WaitForEndOfFrame();
                }
            }

        }
        
    }
}
