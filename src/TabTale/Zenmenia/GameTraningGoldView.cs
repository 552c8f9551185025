/*
 * Spawns a training coin when the generate signal fires. After 0.4 s it dispatches the finish
 * signal with the same value and destroys the coin, playing a fly sound at 0.1 s and a landing
 * sound at dispatch.
 */
using UnityEngine;
using System.Collections;
using TabTale.Plugins.Ads;
using UnityEngine.UI;
using strange.extensions.context.impl;


namespace  TabTale.Zenmenia
{
	public class GameTraningGoldView : GameView 
	{
		/// <summary>
		/// Loaded through Resources.Load, so the prefab must sit under a Resources folder at this
		/// path.
		/// </summary>
		private string starPerfabName = "UIPrefabs/Gold_Training";
		
		public string ParentGameObjectName = "Anchor_Middle";

		[Inject]
		public GenerateTraningStarSignal mGenerateTraningStarSignal  { get; set; }

		[Inject]
		public GoldMoveFinishSignal mGoldMoveFinishSignal  { get; set; }

		[Inject]

		public SoundManager soundManager {get;set;}
		
		protected override void OnRegister()
		{
			base.OnRegister();
			
			// The listener is removed in OnUnRegister, so coins stop spawning once the view is
			// unregistered.
			this.mGenerateTraningStarSignal.AddListener(GenerateStar);
		}
		
		protected override void OnUnRegister()
		{
			this.mGenerateTraningStarSignal.RemoveListener(GenerateStar);
			base.OnUnRegister ();
		}
		
		private void GenerateStar(int value)
		{
			GameObject tStar = (GameObject)(Instantiate(Resources.Load (starPerfabName,typeof(GameObject))));
			// Looks up the parent by name on every spawn; an object with that name must exist in
			// the scene.
			tStar.transform.SetParent(GameObject.Find(ParentGameObjectName).transform);
			tStar.transform.localPosition = new Vector3(-105f, -16f ,0);
			tStar.transform.localScale = Vector3.one;
			// Last sibling puts the coin above the other children under that parent.
			tStar.transform.SetAsLastSibling();
			StartCoroutine(DestoryStar(tStar,value));
		}
		
		private IEnumerator DestoryStar(GameObject star, int value)
		{
			yield return  new WaitForSeconds (0.1f);
			soundManager.PlaySound (CustomSoundMapping.Map.GoldFly, SoundLayer.Main, false);
			yield return  new WaitForSeconds (0.3f);
			soundManager.PlaySound (CustomSoundMapping.Map.GoldFlyToTarget, SoundLayer.Main, false);
			// Receivers get the finish signal only after the full 0.4 s delay, together with the
			// value given to GenerateStar.
			mGoldMoveFinishSignal.Dispatch(value);
			Destroy(star.gameObject);
		}
	}
}
