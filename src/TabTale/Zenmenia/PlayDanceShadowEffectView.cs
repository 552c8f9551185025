/*
 * Shows a shadow object by setting its scale to one for workTime seconds, then hides it again at
 * zero scale. Objects whose names share the part before the last underscore form a category.
 * Selecting another member of the category hides this one. While it has a target, the object
 * follows that target's ground position every frame. Outside replay, each selection appends a
 * "time,name;" entry, and the first use of each name adds 40 to the score.
 */
namespace TabTale.Zenmenia
{
	using UnityEngine;

	public class PlayDanceShadowEffectView : GameView
	{
		[SerializeField]
		private DanceStep targetDanceStep;

		public bool isFollowPlayer = false;
		public GameObject followParent;
		public Vector3 offSetPos;

		[SerializeField]
		private string targetFollowName = string.Empty;

		[SerializeField]
		private float workTime = 8f;

		private string selfCategoryName = string.Empty;


		[Inject]
		public GameData gameData{ get; set; }

		[Inject]
		public GameRecordStateModel recordStateModel{ get; set; }

		[Inject]
		public GamePluginManager pluginManager{ get; set; }


		protected override void OnRegister ()
		{
			base.OnRegister ();

			gameData.curDanceItemSelectSignal.AddListener (ProcessDanceItemSelectEvent);

			// Zero scale keeps the object hidden until it is selected.
			transform.localScale = Vector3.zero;

			// The name must contain "_", or LastIndexOf returns -1 and Substring throws; e.g.
			// "Shadow_Red_2" gives the category "Shadow_Red".
			var nameIndex = this.transform.name.LastIndexOf ("_");
			selfCategoryName = this.transform.name.Substring (0, nameIndex);
		}

		protected override void OnUnRegister ()
		{
			CancelInvoke ();

			gameData.curDanceItemSelectSignal.RemoveListener (ProcessDanceItemSelectEvent);

			// Clearing the target stops Update from moving the object.
			followParent = null;
			transform.localScale = Vector3.zero;

			base.OnUnRegister ();
		}

		void Update ()
		{
			// Unlike the particle view, this follows the target even while the object is hidden.
			if (!isFollowPlayer || followParent == null) {
				return;
			}
			
			var pos = followParent.transform.position;
			pos.y = 0;
			pos += offSetPos;
			
			transform.position = pos;
		}

		void ProcessDanceItemSelectEvent (DanceStep pStep,string pName)
		{
			if (!gameData.canPlayDanceEffect) {
				return;
			}

			// A substring test, so any selected name containing the category prefix passes.
			if (pStep != targetDanceStep || pName == null || string.IsNullOrEmpty (pName) 
				|| !pName.Contains(selfCategoryName)) {
				return;
			}

			// A different member of the category was selected, so this one hides.
			if (pName != this.transform.name) {
				transform.localScale = Vector3.zero;

				// An entry is appended here only when this name is contained in the selected name,
				// e.g. this "Shadow_1" and pName "Shadow_12".
				if (!gameData.isPlayingRecord && pName.Contains (transform.name)) {
					var recordStr = gameData.curTimeIndex.ToString () + "," + pName + ";";
					gameData.curRecordVideoData.danceEffectData += recordStr;
				}

				return;
			}

			if (!gameData.isPlayingRecord) {

				// Score and the teach step count only once per name, so repeat selections add
				// nothing.
				if (!gameData.listRecordDanceEffect.Contains (transform.name)) {

					gameData.EffectsScore += 40;
					gameData.listRecordDanceEffect.Add (transform.name);

					if (recordStateModel.ShowTeachStep == 1) {
						pluginManager.ShowSceneProcessFlurry ("Use_Special_Effect", true);
					}
					recordStateModel.ShowTeachStep++;

				}

				// The entry is recorded on every selection, repeats included.
				var recordStr = gameData.curTimeIndex.ToString () + "," + pName + ";";
				gameData.curRecordVideoData.danceEffectData += recordStr;
			}

			InitFollowParent();
		}
	
		private void InitFollowParent()
		{
			if (isFollowPlayer && !string.IsNullOrEmpty (targetFollowName)) {
				followParent = GameObject.Find (targetFollowName);
			}

			// With no target found, the object is never shown; a new selection restarts the hide
			// timer instead of stacking timers.
			if (followParent != null) {
				transform.localScale = Vector3.one;
				CancelInvoke ("StopEffect");
				Invoke ("StopEffect", workTime);
			}
		}

		private void StopEffect()
		{
			transform.localScale = Vector3.zero;
		}
	}
}
