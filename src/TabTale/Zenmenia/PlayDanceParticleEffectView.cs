/*
 * Plays this object's particle system for workTime seconds when the dance-item-selected signal
 * carries targetDanceStep and this GameObject's exact name. The audio source under it also plays,
 * unless the music layer is muted. When no record is being replayed, each play appends a
 * "time,name;" entry to the record data and adds score. The effect can follow a target found by
 * name in one of two ways. It either copies the target's ground position every frame, or it
 * reparents under the target and goes back to its original parent afterwards. The pause signal
 * pauses and resumes the same audio source.
 */
namespace TabTale.Zenmenia
{
	using UnityEngine;

	public class PlayDanceParticleEffectView : GameView
	{
		[SerializeField]
		private DanceStep targetDanceStep;

		/// <summary>
		/// Set for the whole workTime window, so a matching selection during a running effect is
		/// ignored, and Update follows the target only while it is true.
		/// </summary>
		private bool isPlaying = false;
		private ParticleSystem particles;

		public bool isFollowPlayer = false;
		public GameObject followParent;
		/// <summary>
		/// The parent at registration, restored when a reparented effect stops and on unregister,
		/// so the object does not stay attached to the followed target.
		/// </summary>
		private Transform recordParent;

		public bool isFollowPos = true;
		public Vector3 offSetPos;

		[SerializeField]
		private string targetFollowName = string.Empty;

		public float workTime = 5;
		/// <summary>
		/// Stays 0, so using an effect name already in listRecordDanceEffect adds nothing, while
		/// the first use adds addScoreNotPlayed (40).
		/// </summary>
		private int addScorePlayed;
		private int addScoreNotPlayed = 40;


		[Inject]
		public GameData gameData{ get; set; }

		[Inject]
		public SoundManager soundManager{ get; set; }

		[Inject]
		public GameRecordStateModel recordStateModel{ get; set; }

		[Inject]
		public GamePluginManager pluginManager{ get; set; }


		protected override void OnRegister ()
		{
			base.OnRegister ();

			gameData.curDanceItemSelectSignal.AddListener (ProcessDanceItemSelectEvent);

			// StartPlayEffect and StopPlayEffect call this without a null check, so a
			// ParticleSystem must exist on this object or its children.
			particles = GetComponentInChildren<ParticleSystem> ();

			recordParent = this.transform.parent;

			gameData.pauseGameSignal.AddListener (PauseGameSignalEvent);

			InitFollowParent ();
		}

		protected override void OnUnRegister ()
		{
			// Drops a pending StopPlayEffect so it cannot run after the listeners are removed.
			CancelInvoke ();

			transform.SetParent (recordParent);

			gameData.curDanceItemSelectSignal.RemoveListener (ProcessDanceItemSelectEvent);
			gameData.pauseGameSignal.RemoveListener (PauseGameSignalEvent);

			base.OnUnRegister ();
		}

		void Update ()
		{
			if (!isPlaying || !isFollowPlayer || followParent == null) {
				return;
			}

			if (isFollowPos) {
				var pos = followParent.transform.position;
				// Projects the target onto y = 0 before the offset, e.g. target (2, 1.5, 3) with
				// offset (0, 0.1, 0) gives (2, 0.1, 3).
				pos.y = 0;
				pos += offSetPos;

				transform.position = pos;
			} 
		}

		private void ProcessDanceItemSelectEvent (DanceStep pStep,string pName)
		{
			if (!gameData.canPlayDanceEffect) {
				return;
			}

			if (pStep != targetDanceStep || pName == null || string.IsNullOrEmpty (pName) || this.transform.name != pName) {
				return;
			}

			if (isPlaying) {
				return;
			}

			// While a record is being replayed, nothing is appended or scored; the effect only
			// plays.
			if (!gameData.isPlayingRecord) {

				// For example, time index 120 and name "Spark_1" append "120,Spark_1;".
				var recordStr = gameData.curTimeIndex.ToString () + "," + pName + ";";
				gameData.curRecordVideoData.danceEffectData += recordStr;

				// Checked before Add, so only the first use counts as new; the list keeps
				// duplicates.
				var isPlayedEffect = gameData.listRecordDanceEffect.Contains (transform.name);
				gameData.listRecordDanceEffect.Add (transform.name);

				var addScore = isPlayedEffect ? addScorePlayed : addScoreNotPlayed;
				gameData.EffectsScore += addScore;

				// The analytics call fires only on the increment that passes from 1 to 2.
				if (recordStateModel.ShowTeachStep == 1) {
					pluginManager.ShowSceneProcessFlurry ("Use_Special_Effect", true);
				}
				recordStateModel.ShowTeachStep++;

			}

			// The target is looked up again on every play, not only at registration.
			InitFollowParent();
			StartPlayEffect ();
			// Invoke takes the delay in seconds and finds StopPlayEffect by name.
			Invoke ("StopPlayEffect", workTime);
		}

		private void StartPlayEffect()
		{
			isPlaying = true;

			particles.Play (true);
				
			// Particles play even when music is muted; only the sound is skipped.
			if (soundManager.IsLayerMuted(SoundLayer.Music)) {
				return;
			}

			var audioPlayer = transform.GetComponentInChildren<AudioSource> ();
			if (audioPlayer == null) {
				return;
			}

			audioPlayer.Play ();
		}

		private void StopPlayEffect()
		{
			isPlaying = false;

			particles.Stop (true);

			// In position-follow mode nothing is restored, because Update stops moving the object
			// once isPlaying is false.
			if (isFollowPlayer && !isFollowPos) {
				transform.SetParent (recordParent);
			}
		}
			
		private void InitFollowParent()
		{
			if (isFollowPlayer && !string.IsNullOrEmpty (targetFollowName)) {
				followParent = GameObject.Find (targetFollowName);
			}

			if (!isFollowPos && followParent != null) {
				transform.SetParent (followParent.transform);
				transform.localPosition = offSetPos;
			}
		}

		private void PauseGameSignalEvent(bool pIsPause)
		{
			if (soundManager.IsLayerMuted(SoundLayer.Music)) {
				return;
			}

			var audioPlayer = transform.GetComponentInChildren<AudioSource> ();
			if (audioPlayer == null) {
				return;
			}

			if (pIsPause) {
				audioPlayer.Pause ();
			} 
			else {
				audioPlayer.UnPause ();
			}
		}
	}
}
