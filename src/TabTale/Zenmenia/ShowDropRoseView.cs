/*
 * Spawns rose objects as children at random intervals while an effect flag is set, and moves each
 * one along a random spline with LeanTween. The show signal's value picks the action: 0 starts
 * spawning, 1 stops it, and 2 destroys the spawned roses. The signal is ignored while the
 * grandparent object is inactive.
 */
namespace TabTale.Zenmenia
{
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;

	public class ShowDropRoseView : GameView
	{
		/// <summary>
		/// Shared by the signal handler and the coroutine; setting it false ends the spawn loop at
		/// the next frame check.
		/// </summary>
		private bool isEffectShow = false;

		[Inject]
		public GameData gameData{ get; set; }

		public GameObject rosePrefab;
		public float factor = 100;

		private List<List<Vector3>> recordVecs;

		protected override void OnRegister ()
		{
			base.OnRegister ();

			gameData.showEffectRoseSingal.AddListener (ShowRoseEffectEvent);
			recordVecs = new List<List<Vector3>> ();
		}

		protected override void OnUnRegister ()
		{
			gameData.showEffectRoseSingal.RemoveListener (ShowRoseEffectEvent);

			base.OnUnRegister ();
		}

		void ShowRoseEffectEvent (int pShow)
		{
			// Needs both a parent and a grandparent to exist.
			if (!this.transform.parent.parent.gameObject.activeSelf) {
				return;
			}

			switch(pShow) {

			case 0:
				StartCoroutine (StartPlayRoseEffect ());

				break;
			case 1:
				isEffectShow = false;

				break;
			case 2:

				// Roses are found by their BoxCollider components.
				var roses = this.transform.GetComponentsInChildren<BoxCollider> ();
				for (int i = 0; i < roses.Length; i++) {
					Destroy (roses [i].gameObject);
				}

				break;

			}
		}

		IEnumerator StartPlayRoseEffect()
		{
			isEffectShow = true;

			var pTime = 0f;
			while (isEffectShow) {

				// pTime is the next spawn time, e.g. at Time.time 10 with a roll of 0.3 the next
				// rose comes once Time.time passes 10.3, checked at each frame end.
				if (pTime < Time.time) {
					
					pTime = Time.time + Random.Range (0.1f, 0.5f);
					CreateRose ();

				}
					
				yield return new WaitForEndOfFrame ();
			}
		}

		private void CreateRose()
		{
			var roseObj = (GameObject)Instantiate (rosePrefab);
			roseObj.transform.SetParent (this.transform);
			roseObj.transform.localPosition = Vector3.right * Random.Range (-1f, 1f);
			roseObj.transform.LookAt (Vector3.up * Random.Range (1f, 1.8f));
			roseObj.transform.localEulerAngles += Vector3.up * Random.Range (0f, 180f);

			// These points are passed to moveSplineLocal, so they act as positions relative to
			// this transform.
			var worldStart = new Vector3(Random.Range (-1f, 1f), Random.Range (0.2f, 1f), Random.Range(-0.2f, 0f));
			var worldEnd = new Vector3 (Random.Range (-1.5f, 1.5f), 0, Random.Range (-4f, -7f));

			var paths = new List<Vector3> ();
			paths.Add (worldStart);

			var midY = Random.Range (1.5f, 2.2f);
			// Both middle points share the height midY, which lifts the path above its start and
			// end.
			paths.Add (new Vector3((worldStart.x - worldEnd.x) * 0.7f, midY, (worldStart.z + worldEnd.z) * 0.3f));
			paths.Add (new Vector3((worldStart.x - worldEnd.x) * 0.3f, midY, (worldStart.z + worldEnd.z) * 0.7f));

			paths.Add (worldEnd);
			paths.Add (worldEnd);

			if (paths.Count < 4) {
				return;
			}

			recordVecs.Add (paths);

			// Each rose takes between 1 and 2 seconds to travel the path.
			LeanTween.moveSplineLocal (roseObj, paths.ToArray(), Random.Range (1f, 2f));

		}

	}
}
