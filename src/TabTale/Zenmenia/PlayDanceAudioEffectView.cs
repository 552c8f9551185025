/*
 * Plays one dance effect's sound when that effect is picked during its step. Unless a recording is
 * being replayed, it also records the pick into the current video data. A static flag shared by
 * all instances lets only one effect sound play at a time; StopEffect, invoked after the clip's
 * length, clears it. The first use of each effect adds to EffectsScore and advances the tutorial
 * step, and pause events pause or resume the child AudioSource.
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
    public class PlayDanceAudioEffectView : GameView
    {
        #region Inject

        [Inject]
        public GameData gameData { get; set;}
        [Inject]
        public SoundManager soundManager { get; set;}

        [Inject]
        public GameRecordStateModel recordStateModel { get; set; }

        [Inject]
        public GamePluginManager pluginManager { get; set;}
        #endregion
        [SerializeField]
        private DanceStep targetDanceStep = 0;
        private AudioSource audioSource = null;
        private string selfCategoryName = string.Empty;
        private static bool isPlaying = false;
        protected override void OnRegister()
        {
            base.OnRegister();
            gameData.curDanceItemSelectSignal.AddListener(ProcessDanceItemSelectEvent);
            gameData.pauseGameSignal.AddListener(PauseGameSignalEvent);

            // The category is the object's name up to its last underscore; for example, "Fire_2"
            // gives "Fire".
            int last = this.transform.name.LastIndexOf("_");
            selfCategoryName = this.transform.name.Substring(0, last);

            audioSource = GetComponentInChildren<AudioSource>();

            // Resets the shared flag so a newly registered effect never waits on one left busy
            // earlier.
            isPlaying = false;
        }

        protected override void OnUnRegister()
        {
            isPlaying = false;
            // Drops any pending StopEffect, since isPlaying was already cleared above.
            this.CancelInvoke();
            gameData.curDanceItemSelectSignal.RemoveListener(ProcessDanceItemSelectEvent);
            gameData.pauseGameSignal.RemoveListener(PauseGameSignalEvent);
            base.OnUnRegister();
        }

        void ProcessDanceItemSelectEvent(DanceStep pStep, string pName)
        {
            if (!gameData.canPlayDanceEffect)
            {
                return;
            }

            if (soundManager.IsLayerMuted(SoundLayer.Music))
            {
                return;
            }

            if (pStep != targetDanceStep || string.IsNullOrEmpty(pName)
                || !pName.Contains(selfCategoryName))
            {
                return;
            }

            // Only the object whose name exactly equals the pick plays.
            if (pName != this.transform.name)
            {
                return;
            }
            if (audioSource == null)
            {
                return;
            }

            // Skips the effect when its great-grandparent object is switched off.
            if (!this.transform.parent.parent.parent.gameObject.activeSelf)
            {
                return;
            }

            if (isPlaying)
            {
                return;
            }

            isPlaying = true;

            if (!gameData.isPlayingRecord)
            {
                // Entries take the form "time,name;". For example, time index 12 and "Fire_2"
                // append "12,Fire_2;".
                string curVideoData = gameData.curTimeIndex.ToString() + "," + pName + ";";
                gameData.curRecordVideoData.danceEffectData += curVideoData;
                if (!gameData.listRecordDanceEffect.Contains(this.transform.name))
                {
                    gameData.listRecordDanceEffect.Add(this.transform.name);
                    gameData.EffectsScore += 40;

					// The analytics event is sent only for a new effect used while the tutorial is
					// at step 1; every new effect then bumps the step.
					if (recordStateModel.ShowTeachStep == 1)
					{
						pluginManager.ShowSceneProcessFlurry("Use_Special_Effect", true);
						
					}
					recordStateModel.ShowTeachStep++;
                }
            }
            audioSource.Play();
            // The busy flag clears when the clip would finish.
            Invoke("StopEffect", audioSource.clip.length);
        }

        private void StopEffect()
        {
            isPlaying = false;
        }

        void PauseGameSignalEvent(bool pIsPause)
        {
            if (soundManager.IsLayerMuted(SoundLayer.Music))
            {
                return;
            }

            AudioSource targetSource = this.transform.GetComponentInChildren<AudioSource>();
                
            if (targetSource == null)
            {
                return;
            }
            if (pIsPause)
            {
                targetSource.Pause();
            }
            else
            {
                targetSource.UnPause();
            }
        }
    }
}
