/*
 * Spawns falling water drops after the set-water signal names this view's index.
 */
using UnityEngine;
using System.Collections;
using TabTale.Plugins.Ads;
using strange.extensions.context.impl;
using UnityEngine.UI;

namespace TabTale.Zenmenia{
	public class GameWaterDropDownView : GameView {


		/// <summary>
		/// Loaded through Resources.Load, so the prefab must sit under a Resources folder at this
		/// path.
		/// </summary>
		private string perfabName = "UIPrefabs/Water";
 
		public int index; 

		public Vector2 RangeX;  

		public GameObject targetObj;

		[Inject]
		public SetWaterActiveSignal mSetWaterActiveSignal{get;set;}

		protected override void OnRegister()
		{
			base.OnRegister();
			mSetWaterActiveSignal.AddListener(SetActive);
		
		}
		
		protected override void OnUnRegister()
		{
			mSetWaterActiveSignal.RemoveListener(SetActive);
			base.OnUnRegister ();
		}

		private void SetActive(int i)
		{
			if(index == i)
			{
				// The coroutine is started by its string name.
				StartCoroutine("ToStart");
			}
		}



		private IEnumerator ToStart()
		{

			yield return new WaitForSeconds(0.5f);
			// Tweens the target's colour to opaque white over 0.5 s before the drops begin.
			LeanTween.color(targetObj.GetComponent<RectTransform>(), new Color(1f,1f,1f,1f), 0.5f);

			StartCoroutine ("GenerateWater");



		}

		private IEnumerator  GenerateWater()
		{

			GameObject water = (GameObject)(Instantiate(Resources.Load (perfabName,typeof(GameObject))));

			water.transform.SetParent(this.transform.parent);
			water.transform.localScale = Vector3.one;
			// x is random within RangeX around this object's own x, and y sits 10 units below it,
			// in the parent's space.
			water.transform.localPosition = new Vector3(Random.Range(this.transform.localPosition.x + RangeX.x,this.transform.localPosition.x + RangeX.y), this.transform.localPosition.y-10f, 0f);
			LeanTween.moveLocal (water, new Vector3( water.transform.localPosition.x, -150f, 0), 0.5f);



			yield return new WaitForSeconds(0.5f);

			Destroy(water);




			// The integer Random.Range excludes its maximum, so the pause is 1 to 4 whole seconds.
			int time = Random.Range (1, 5);
			yield return new WaitForSeconds(time);


			//fade out-----------

			if(this.transform.Find("Image").GetComponent<Image>().color.a < 0.1f)
			{
				yield break;
			}

			// Restarts itself while the child "Image" alpha stays at 0.1 or above; lowering that
			// alpha ends the loop after the current pause.
			StartCoroutine("GenerateWater");



		}
	

	}

}
