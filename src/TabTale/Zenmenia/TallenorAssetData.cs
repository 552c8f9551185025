/*
 * Holds references to the objects, renderers, materials and icons loaded for one asset choice, and
 * frees them. CleanAll runs the model step and then the texture step. Every released slot is set
 * to null, so the arrays keep their length but hold nulls afterwards. The path arrays and the
 * identifying fields are never touched, so the same record still names what it held.
 */
using UnityEngine;
using TabTale;
using TabTale.Plugins.Ads;

namespace TabTale.Zenmenia
{
	public class TallenorAssetData {

		public string targetAssetId;
		public AssetCategoryType targetCategoryType;
		public int targetVersion;
		public int targetIndex;
		public AssetColorType targetColorType;
		public string targetCharacterName;
		public bool lockDefault = false;
		public bool showEffect = true;

		public GameObject[] targetGameObjs;
		public SkinnedMeshRenderer[] targetSMRs;
		public string[] targetSMRPaths;
		public Material[] targetMats;
		public string[] targetMatPaths;
		public Texture2D[] targetIcons;
		public string[] targetIconPaths;

		/// <summary>
		/// Destroys the listed game objects and renderer components outright, but destroys a
		/// material only if it is a runtime copy.
		/// </summary>
		public void CleanModelsAsset() {
			if(this.targetGameObjs != null) {
				for(int i = 0; i < this.targetGameObjs.Length; i++) {
					GameObject.Destroy(this.targetGameObjs[i]);
					this.targetGameObjs[i] = null;
				}
			}
			if(this.targetSMRs != null) {
				for(int i = 0; i < this.targetSMRs.Length; i++) {
					GameObject.Destroy(this.targetSMRs[i]);
					this.targetSMRs[i] = null;
				}
			}
			if(this.targetMats != null) {
				for(int i = 0; i < this.targetMats.Length; i++) {
					// Unity adds a (Clone) suffix to the names of instantiated objects, so shared
					// materials loaded as assets are only dereferenced here.
					if(this.targetMats[i] != null && this.targetMats[i].name.Contains("Clone")) {
						GameObject.Destroy(this.targetMats[i]);
					}
					this.targetMats[i] = null;
				}
			}
		}

		public void CleanTextureAsset() {
			if(this.targetIcons != null) {
				for(int i = 0; i < this.targetIcons.Length; i++) {
					// UnloadAsset frees the texture's memory without destroying it as an object.
					Resources.UnloadAsset(this.targetIcons[i]);
					this.targetIcons[i] = null;
				}
			}
		}

		public void CleanAll() {
			this.CleanModelsAsset();
			this.CleanTextureAsset();
		}
	}
}
