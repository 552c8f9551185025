/*
 * Marks scene content tied to a locked product: while mainController reports gameProductId as
 * locked, 3D content is dimmed through its materials and UI content is hidden. The original colors
 * are saved per material in mMatColor at Start. After a successful purchase, a coroutine on
 * mainController waits out the frame and checks the lock again. If the product is now unlocked, it
 * restores those colors or shows the UI object again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using TabTale;
using TabTale.Plugins;

namespace TabTale.Zenmenia
{
	public class MapSceneLockView :GameView
	{
		[Inject]
		public InventoryStateModel inventoryStateModel { get; set; }

		[Inject]
		public GameData gameData { get; set; }

		[Inject]
		public GameMainController mainController { get; set; }


		[Inject]
		public PurchasedIAPSignal purchasedItemSignal { get; set; }

		public LockGameObjectType lockType;

		public GameProductId gameProductId;
		
		/// <summary>
		/// Maps each dimmed material instance to the original values of the color properties it
		/// changed; ResetThreeDimRenderer looks entries up by those same instances.
		/// </summary>
		private Dictionary<Material,Dictionary<string,Color>> mMatColor;

		/// <summary>
		/// Divisor used for dimming: a _Color of (0.8, 0.6, 0.4, 1) becomes (0.4, 0.3, 0.2, 1);
		/// _TintColor has its alpha halved as well.
		/// </summary>
		private float _ColorScale = 2f;

		protected override void Start ()
		{
			base.Start ();
			mMatColor = new Dictionary<Material, Dictionary<string, Color>>();

			if (getSceneHasLocked) {
				if (lockType == LockGameObjectType.ThreeDimensional) {
					InitThreeDimRenderer ();
				}else {
					// A locked UI object is deactivated; Unity does not start coroutines on an
					// inactive GameObject, so the purchase coroutine runs on mainController
					// instead.
					this.transform.gameObject.SetActive (false);
				}
			}
		}

		protected override void OnRegister ()
		{
			base.OnRegister ();
			purchasedItemSignal.AddListener (OnPurchase);

		}

		protected override void OnUnRegister ()
		{
			purchasedItemSignal.RemoveListener (OnPurchase);
			base.OnUnRegister ();
		}

		public void OnPurchase (PurchaseIAPResult purchaseIAPResult)
		{
			if (purchaseIAPResult.result == PurchaseIAPResultSeverity.Success) {
				mainController.StartCoroutine (ResetGo ());
			}
		}

		IEnumerator ResetGo ()
		{
			// The lock is checked again only after the current frame ends; if it is still locked,
			// nothing changes.
			yield return new WaitForEndOfFrame();
			if (getSceneHasLocked) 
			{
				yield break;
			}
			if ( lockType == LockGameObjectType.ThreeDimensional) {
				ResetThreeDimRenderer ();
			}else if (lockType == LockGameObjectType.UI) {
				this.transform.gameObject.SetActive (true);
			}
		}

		bool getSceneHasLocked {

			get {
				return mainController.GetProdectIsLocked (gameProductId);
					
			}
		}

		void InitThreeDimRenderer ()
		{
			MeshRenderer[] renderers = transform.GetComponentsInChildren<MeshRenderer>();
			foreach (MeshRenderer render in renderers) {
				// Renderer.materials gives this renderer its own material instances, so dimming
				// leaves shared assets alone and these instances serve as the keys for restoring.
				Material[] materials = render.materials;
				for (int i = 0; i < materials.Length; i++) {
                    Dictionary<string, Color> mColors = new Dictionary<string, Color>();
                    if (materials[i].HasProperty("_Color"))
                    {
                        Color c = materials[i].GetColor("_Color");
                        mColors.Add("_Color", c);
                        c = new Color(c.r / _ColorScale, c.g / _ColorScale, c.b / _ColorScale, c.a);
                        materials[i].SetColor("_Color", c);
                    }
                    if (materials[i].HasProperty("_TintColor"))
                    {
                        Color c = materials[i].GetColor("_TintColor");
                        mColors.Add("_TintColor", c);
                        c = new Color(c.r / _ColorScale, c.g / _ColorScale, c.b / _ColorScale, c.a / _ColorScale);
                        materials[i].SetColor("_TintColor", c);
                    }
                    if (materials[i].HasProperty("_SpecColor"))
                    {
                        // Specular and reflection colors are set to black rather than scaled.
                        mColors.Add("_SpecColor", materials[i].GetColor("_SpecColor"));
                        materials[i].SetColor("_SpecColor", Color.black);
                    }
                    if (materials[i].HasProperty("_ReflectColor"))
                    {
                        mColors.Add("_ReflectColor", materials[i].GetColor("_ReflectColor"));
                        materials[i].SetColor("_ReflectColor", Color.black);
                    }
                    // Materials with none of the four properties are not recorded and keep their
                    // look.
                    if (mColors.Count > 0)
                    {
                        mMatColor.Add(materials[i], mColors);
                    }
                    mColors = null;
				}
			}
		}

		void ResetThreeDimRenderer ()
		{
			MeshRenderer[] renderers = transform.GetComponentsInChildren<MeshRenderer>();
			for (int i=0; i<renderers.Length; i++) {
				Material[] materials = renderers [i].materials;
				for (int j = 0; j < materials.Length; j++) {

					if (mMatColor.ContainsKey (materials[j])) {
						foreach (KeyValuePair<string,Color> dic in mMatColor[materials[j]]) {
							// Each saved property is written back only if the material still has
							// it.
							if (materials[j].HasProperty(dic.Key)) {
								materials[j].SetColor (dic.Key, dic.Value);
							}
						}
					}
				}
			}
		}
	}
}
