/*
 * Plays the AudioSource on this GameObject when the object is enabled and stops it when disabled,
 * doing nothing if there is no AudioSource or the Music layer is muted.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace TabTale.Zenmenia
{
    public class  GamePlayParticleSoundView  : View
    {
        #region Injection
        [Inject]
        public SoundManager soundManager { get; set; }
        #endregion

        #region Implementation

        private void OnEnable()
        {
            PlaySoundEffect(true);
        }

        private void OnDisable()
        {
            PlaySoundEffect(false);
        }

        /// <summary>
        /// The mute check comes first, so while Music is muted a playing source is not stopped on
        /// disable either.
        /// </summary>
        private void PlaySoundEffect(bool pStart)
        {
            if(soundManager.IsLayerMuted(SoundLayer.Music))
            {
                return;
            }

            if(GetComponent<AudioSource>() == null)
            {
                return;
            }

            if(pStart)
            {
                GetComponent<AudioSource>().Play();
            }
            else
            {
                GetComponent<AudioSource>().Stop();
            }
        }
        #endregion
    }
}
