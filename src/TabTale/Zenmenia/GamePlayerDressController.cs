using TabTale.Zenmenia;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TabTale.Zenmenia
{
	/// <summary>
	/// Game player dress controller. Responsible for controlling all about characters dressup.
	/// </summary>
	public class GamePlayerDressController : GameView
	{
		#region Dressup_Field

		/// <summary>
		/// The changed category. A list of string.
		/// </summary>
		public List<string> changedCategory;

		/// <summary>
		/// The changed dress. A list of string.
		/// </summary>
		public List<string> changedDress;
		public GameObject skinnedParticleEffectPrefab;

		#endregion

		#region Character_Field

		/// <summary>
		/// The is updated character dress. True means is updated the main's character dress.
		/// </summary>
		private bool mIsUpdatedCharacterDress = false;


		/// <summary>
		/// All person items have been created coresponding to tallenor and boogie.
		/// </summary>
		private Dictionary<string,GameCharacterController> dicCharacters;

		/// <summary>
		/// Current dressup( items include all items ) category type.
		/// </summary>
		private AssetCategoryType mCurCategoryType;

		/// <summary>
		/// Current dressup category type. ( Eg: Hat , Glasses ... )
		/// </summary>
		private AssetCategoryType mCurDressupCategoryType;

		/// <summary>
		/// The doll prefab name.
		/// </summary>
		private string mDollPrefabName = "doll";

		public string currentCategory = "Dressup_Leotards";

		#endregion

		#region Base

		/// <summary>
		/// Raises the register event. Called by strangeioc.
		/// </summary>
		protected override void OnRegister ()
		{
			base.OnRegister ();
			this.changedCategory = new List<string> ();
			this.changedDress = new List<string> ();
			Debug.Log ("shuliangshuliang" + this.changedDress.Count);

			dicAssetBundleRefs = new Dictionary<string, AssetBundleRef>();
			this.listDownloadTask = new List<string>();
			this.listDownloadId = new List<string>();

			this.dicCharacters = new Dictionary<string, GameCharacterController> ();
			this.categoryButtonSelectSignal.AddListener (OnDressupItemsCreateEvent);
			this.changeColorSignal.AddListener (OnChangeSkinnedMRColor);
		}

		/// <summary>
		/// Raises the unregister event. Called by strangeioc.
		/// </summary>
		protected override void OnUnRegister ()
		{
			this.categoryButtonSelectSignal.RemoveListener (OnDressupItemsCreateEvent);
			this.changeColorSignal.RemoveListener (OnChangeSkinnedMRColor);
			base.OnUnRegister ();
		}
		#endregion

		[Inject]
		public InitCharacterSignal initCharacterSignal { get; set; }
		[Inject]
		public RequestAddClothGroupSignal requestClothSignal { get; set; }
		[Inject]
		public UICategoryButtonSelectSignal categoryButtonSelectSignal { get; set; }
		[Inject]
		public ChangeColorSignal changeColorSignal { get; set; }
		[Inject]
		public ItemConfigModel itemConfigModel { get; set; }
		[Inject]
		public InventoryStateModel inventoryStateModel { get; set; }
		[Inject]
		public GameData gameData { get; set; }

		#region Create_Method

		/// <summary>
		/// Creates the main character. It will create every third person's roles.
		/// </summary>
		/// <returns>The main character's controller,is GameCharacterController.</returns>
		public GameCharacterController CreateMainCharacter (bool pLoadBasicDress = true)
		{
			if (mIsUpdatedCharacterDress) return mCharacterController;

			mIsUpdatedCharacterDress = true;

			mCharacterController = CreateNewCharaterTrans ("MainCharacter");

			mCharacterTrans = mCharacterController.transform;

			mCharacterRootTrans = mCharacterTrans.parent;
			DontDestroyOnLoad (mCharacterRootTrans.gameObject);

			if (pLoadBasicDress)
				this.requestClothSignal.Dispatch ("MainCharacter", GameDressGroup.Basic);

			return mCharacterController;
		}


		/// <summary>
		/// Creates the new charater trans. The method was called to generate a new character in the mine scene.
		/// </summary>
		/// <returns>The new charater trans.</returns>
		/// <param name="pCharacterName">P character name.</param>
		/// <param name="pPersonType">P person type. If it is boogie set it to ``DressPersonType.boogie`` otherwise set to ``DressPersonType.tallenor``.</param>
		/// <param name="pIndex">P index. Recode which order of the same people. If it is tallenor so you must  with tallenor_1 and tallenor_2 .
		/// Whereas it is boogie so it must  with boogie_1,boogie_2</param>
		public GameCharacterController CreateNewCharaterTrans (string pCharacterName, DressPersonType pPersonType = DressPersonType.tallenor, int pIndex = 0)
		{
			Transform mdoll = (Instantiate (Resources.Load (mDollPrefabName, typeof(GameObject))) as GameObject).transform;
			if (mdoll == null)
				Debug.LogError ("Target Bone is NULL !!");

			Transform root = new GameObject ("SceneRootTrans").transform;
			root.name = pCharacterName + "_Parent";
			mdoll.SetParent (root);


			CapsuleCollider collider = mdoll.GetComponent<CapsuleCollider> ();
			if (collider == null)
				collider = mdoll.gameObject.AddComponent<CapsuleCollider> ();

			collider.isTrigger = true;
			collider.center = Vector3.up * 0.6f;
			collider.radius = 0.4f;
			collider.height = 1.2f;


			GameCharacterController mdollController = mdoll.GetComponent<GameCharacterController> ();
			if (mdollController == null)
				mdollController = mdoll.gameObject.AddComponent<GameCharacterController> ();

			TallenorCharacterData characterData = new TallenorCharacterData ();
			characterData.targetPersonName = pCharacterName;
			characterData.targetPersonIndex = pIndex;
			characterData.targetPersonType = pPersonType;
			characterData.targetBoneTrans = mdoll;
			initCharacterSignal.Dispatch (characterData);
			mCurCharacterTrans = mdoll;

			AddCharacterController (pCharacterName, mdollController);
			return mdollController;
		}

		#endregion

		#region Character_Property

		/// <summary>
		/// Gets or sets the main character trans.
		/// </summary>
		/// <value>The main character trans.</value>
		public Transform mCharacterTrans{ get; set; }

		/// <summary>
		/// Gets or sets the main character controller.
		/// </summary>
		/// <value>The main character controller.</value>
		public GameCharacterController mCharacterController { get; set; }

		/// <summary>
		/// Gets or sets the main character model root trans.
		/// </summary>
		/// <value>The m character root trans.</value>
		public Transform mCharacterRootTrans{ get; set; }

		/// <summary>
		/// Gets or sets the current model trans.
		/// </summary>
		/// <value>The current model trans.</value>
		public Transform mCurCharacterTrans{ get; set; }


		/// <summary>
		/// Gets or sets the current controller.
		/// </summary>
		/// <value>The current controller.</value>
		public GameCharacterController mCurCharacterController { get; set; }

		#endregion

		#region Character_Method

		/// <summary>
		/// Shows the or hide characters the method control all characters to set active or not.
		/// </summary>
		/// <param name="pStatus">If set to <c>true</c> p status.</param>
		public void ShowOrHideCharacters (bool pStatus)
		{
			foreach (GameCharacterController value in this.dicCharacters.Values)
				value.ShowOrHideCharacter (pStatus);
		}

		/// <summary>
		/// Adds the character controller to ``dicCharacters`` refrence.
		/// </summary>
		/// <param name="pName">P name.The key name of ``dicCharacters``.</param>
		/// <param name="pController">P controller.The value of ``dicCharacters``.</param>
		private void AddCharacterController (string pName, GameCharacterController pController)
		{
			RemoveCharacterController (pName);
			dicCharacters.Add (pName, pController);

			mCurCharacterController = pController;
		}

		/// <summary>
		/// Removes the character controller from ``dicCharacters`` refrence.
		/// </summary>
		/// <param name="pName">P name.</param>
		public void RemoveCharacterController (string pName)
		{
			if (dicCharacters.ContainsKey (pName)) {
				Debug.LogWarning ("Target name [ " + pName + " ] exist ! Replace it !");

				GameCharacterController controller = dicCharacters [pName];
				controller.ClearDressupStatusRef ();
				if (controller != null)
					Destroy (controller.gameObject);

				dicCharacters.Remove (pName);
				return;
			}
			Debug.LogWarning ("Target name is not exist !");
		}

		/// <summary>
		/// Gets the character controller by person name. If it is not exist the method will create one and return it.
		/// </summary>
		/// <returns>The character controller by name.</returns>
		/// <param name="pName">P name.</param>
		public GameCharacterController GetCharacterControllerByName (string pName = "MainCharacter")
		{
			if (this.dicCharacters.ContainsKey (pName))
				return this.dicCharacters [pName];

			return this.CreateNewCharaterTrans (pName, DressPersonType.tallenor, 0);
		}
		#endregion


		#region DressCategroy_Method

		public void MakeCharacterFaceToCamera (Transform pTargetCameraTrans = null, Transform pTargetTrans = null)
		{
		}


		#endregion

		#region CloningStation_Methed

		/// <summary>
		/// when character in the cloning station ,call this method
		/// </summary>
		public void SaveMainCharacterClothRecord()
		{
			if (this.mCharacterController == null)
				return;

			this.mCharacterController.SaveClothRecord ();
		}

		#endregion

		#region EventListener

		private void OnDressupItemsCreateEvent(TallenorUICategoryData pTargetData)
		{
			mCurCategoryType = pTargetData.assetCategoryTypes [0];
			mCurDressupCategoryType = pTargetData.assetCategoryTypes [0];
		}
		#endregion
		#region ChangeColor_Method

		private void OnChangeSkinnedMRColor (Color pTargetColor)
		{
			if (mCurCharacterController == null)
				return;

			TallenorAssetData targetData = mCurCharacterController.GetDressupStatusRef(mCurDressupCategoryType);
			this.ChangeTargetMRColor (targetData, pTargetColor);
		}

		/// <summary>
		/// Changes the target sk mr color.
		/// </summary>
		/// <param name="pTargetAssetData">P target asset data.</param>
		/// <param name="pTargetColor">P target color.</param>
		private void ChangeTargetMRColor (TallenorAssetData pTargetAssetData,Color pTargetColor)
		{
			if (pTargetAssetData == null) {
				return;
			}
			SkinnedMeshRenderer[] mrs = pTargetAssetData.targetSMRs;

			foreach (SkinnedMeshRenderer skinnedMR in mrs) {
				foreach (Material targetMat in skinnedMR.materials) {
					if (targetMat.HasProperty ("_Discolor")) {
						targetMat.SetColor ("_Discolor", pTargetColor);
					} else {
						targetMat.SetColor ("_Color", pTargetColor);
					}
				}
			}
		}

		/// <summary>
		/// Gets the target color by color type.
		/// </summary>
		/// <returns>The target color by color type.</returns>
		/// <param name="pTargetColorType">P target color type.</param>
		public Color GetTargetColorByColorType (AssetColorType pTargetColorType)
		{
			Color tmpColor = Color.white;

			switch (pTargetColorType) {
			case AssetColorType.Color_Blue:
				tmpColor = new Color (0, 0.298039228f, 1, 1);
				break;
			case AssetColorType.Color_Red:
				tmpColor = new Color (1, 0, 0, 1);
				break;
			case AssetColorType.Color_Green:
				tmpColor = new Color (0, 1, 0.129411772f, 1);
				break;
			case AssetColorType.Color_Purple:
				tmpColor = new Color (0.5294118f, 0f, 1, 1f);
				break;
			case AssetColorType.Color_Yellow:
				tmpColor = new Color (1, 0.8901961f, 0f, 1f);
				break;
			case AssetColorType.Color_Mauve:
				tmpColor = new Color (1f, 0, 0.972549f, 1f);
				break;
			case AssetColorType.Color_Cyan:
				tmpColor = new Color (0.0f, 0.9568627f, 1f, 1f);
				break;
			case AssetColorType.Color_Lime:
				tmpColor = new Color (0.6549020f, 1f, 0, 1f);
				break;
			case AssetColorType.Color_Brown:
				tmpColor = new Color (0.5882353f, 0.1960784f, 0f, 1);
				break;
			case AssetColorType.Color_LightBrown:
				tmpColor = new Color (0.3882353f, 0.2078431f, 0.03137255f, 1);
				break;
			case AssetColorType.Default:
				tmpColor.a = 0;
				break;
			default:
				tmpColor = Color.clear;
				break;
			}
			return tmpColor;
		}
		#endregion

		#region AssetBundle

		/// <summary>
		/// The m aasset bundle refs. Refrence all dowloaded assetBundles in the game. Use url+version as the key.
		/// </summary>
		private static Dictionary<string,AssetBundleRef> dicAssetBundleRefs;

		/// <summary>
		/// The list download task. It has been as download task list.
		/// </summary>
		private List<string> listDownloadTask;
		private List<string> listDownloadId;

		/// <summary>
		/// A cached value. It has been as begin of model path.
		/// </summary>
		/// <value> The full asset bundle path </value>
		public string assetBundlePath {
			get {
				string begingPath = Application.platform == RuntimePlatform.Android ? string.Empty : "file://";
				string tail = "/assetbundles_android";

				string assetBundlePath = begingPath + Application.streamingAssetsPath + tail + "/models/";
				return assetBundlePath;
			}
		}
			
		/// <summary>
		/// Gets the asset bundle.
		/// </summary>
		/// <returns>The asset bundle.</returns>
		/// <param name="targetUrl">Target URL.</param>
		/// <param name="targetVersion">Target version.</param>
		public AssetBundle GetAssetBundle(string targetUrl,int targetVersion)
		{
			string keyName = targetUrl + targetVersion.ToString();
			if (dicAssetBundleRefs.ContainsKey (keyName))
				return dicAssetBundleRefs[keyName].assetBundle;
			return null;
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="GamePlayerDressController"/> is all download task finished.
		/// </summary>
		/// <value><c>true</c> if all download task finished; otherwise, <c>false</c>.</value>
		public bool AllDownloadTaskFinished { get { return listDownloadTask.Count == 0; } }
		public List<string> GetListDownloadIds{ get { return this.listDownloadId; } }

		/// <summary>
		/// Downloads the asset bundle by coroution. It record target url and target version to check whether is downloading now.
		/// </summary>
		public IEnumerator DownloadAssetBundle(string pId,string pUrl,int pVersion)
		{		
			string keyName = pUrl + pVersion.ToString();
			if (listDownloadTask.Contains (keyName)) { 

				yield return new WaitForEndOfFrame ();
				while (listDownloadTask.Contains (keyName)) {
					yield return new WaitForEndOfFrame ();
				}

			} else {
				if (dicAssetBundleRefs.ContainsKey (keyName))
					yield break;
				listDownloadTask.Add (keyName);
				listDownloadId.Add (pId);
			}


			if (dicAssetBundleRefs.ContainsKey (keyName))
				yield break;

			using (WWW www = WWW.LoadFromCacheOrDownload (pUrl, pVersion))
			{	

				yield return www;

				if (www.error != null) {
					Debug.LogError ("WWW download : " + www.error + "[" + www.url + "]");
					listDownloadTask.Remove (keyName);
					listDownloadId.Remove (pId);
					yield break;
				}

				AssetBundleRef abRef = new AssetBundleRef (pUrl, pVersion);
				abRef.assetBundle = www.assetBundle;
				dicAssetBundleRefs.Add (keyName, abRef);

				listDownloadTask.Remove (keyName);

				yield return new WaitForEndOfFrame ();
				listDownloadId.Remove (pId);
			}
		}

		/// <summary>
		/// Unload the object was specified url and version.
		/// </summary>
		/// <param name="pUrl">P URL.</param>
		/// <param name="pVersion">P version.</param>
		/// <param name="allObjects">If set to <c>true</c> all objects.</param>
		public void Unload (string pUrl, int pVersion, bool allObjects = false)
		{
			string targetName = pUrl + pVersion.ToString();
			if (dicAssetBundleRefs.ContainsKey (targetName)) {
				AssetBundleRef abRef = dicAssetBundleRefs [targetName];
				abRef.assetBundle.Unload (allObjects);
				abRef.assetBundle = null;
				dicAssetBundleRefs.Remove (targetName);
			}
		}

		/// <summary>
		/// Unload the specified url and version by coroution.
		/// </summary>
		/// <param name="pUrl">P URL.</param>
		/// <param name="pVersion">P version.</param>
		/// <param name="allObjects">If set to <c>true</c> all objects.</param>
		public IEnumerator UnloadByCoro (string pUrl, int pVersion, bool allObjects = false)
		{
			yield return new WaitForEndOfFrame ();
			string keyName = pUrl + pVersion.ToString();
			if (dicAssetBundleRefs.ContainsKey (keyName)) {
				AssetBundleRef abRef = dicAssetBundleRefs [keyName];
				abRef.assetBundle.Unload (allObjects);
				abRef.assetBundle = null;
				dicAssetBundleRefs.Remove (keyName);
			}
		}

		/// <summary>
		/// Ab bundle Refrence info. Refrence downloaded asset bundle object and query it use keyName in the method of
		/// ``dicAssetBundleRefs``.
		/// 
		/// </summary>
		private class AssetBundleRef {
			/// <summary>
			/// The asset bundle.
			/// </summary>
			public AssetBundle assetBundle;
			/// <summary>
			/// The version.
			/// </summary>
			public int version;
			/// <summary>
			/// The URL.
			/// </summary>
			public string url;

			/// <summary>
			/// Initializes a new instance of the ``GamePlayerDressController+AssetBundleRef`` class.
			/// </summary>
			/// <param name="pUrl">P URL.</param>
			/// <param name="pVersion">P version.</param>
			public AssetBundleRef (string pUrl, int pVersion) {
				url = pUrl;
				version = pVersion;
			}
		}
		#endregion
		#region  RandomCharacterDress

		/// <summary>
		/// Randoms the character dress and returns the picked item ids.
		/// </summary>
		public List<string> RandomCharacterDress(bool pIncludeLocked = false)
		{
			var randomIDs = new List<string> ();
			var allCategorys = new List<AssetCategoryType> ();

			int randomSuit = Random.Range (0, 2);
			switch (randomSuit) {
			case 0:
				allCategorys.Add (AssetCategoryType.Dressup_Tutus);
				break;
			case 1:
				allCategorys.Add (AssetCategoryType.Dressup_Leotards);
				if (Random.value > 0.5f) {
					allCategorys.Add (AssetCategoryType.Dressup_Tights);
				}
				if (Random.value > 0.5f) {
					allCategorys.Add (AssetCategoryType.Dressup_Skirts);
				}
				break;
			}
			allCategorys.Add (AssetCategoryType.Dressup_Shoes);
			allCategorys.Add (AssetCategoryType.HairSalon_Hair);
			allCategorys.Add(AssetCategoryType.Basic_Body);
			allCategorys.Add(AssetCategoryType.Basic_Head);
			allCategorys.Add(AssetCategoryType.Makeup_Eyebrow);
			allCategorys.Add(AssetCategoryType.Makeup_Eyecolor);
			allCategorys.Add(AssetCategoryType.Makeup_Eyelash);
			if (Random.value > 0.5f)
				allCategorys.Add(AssetCategoryType.Dressup_Hairdeco);

			if (Random.value > 0.5f)
				allCategorys.Add(AssetCategoryType.Dressup_Earrings);

			if (Random.value > 0.5f)
				allCategorys.Add(AssetCategoryType.Dressup_Necklace);

			if (Random.value > 0.5f)
				allCategorys.Add(AssetCategoryType.Dressup_Gloves);
			for (int i = 0; i < allCategorys.Count; i++) {
				var randomIDPool = this.itemConfigModel.GetItemsByCategory (allCategorys [i])
					.Select (item => item.id).ToList ();
				var filteredIDPool = new List<string> (randomIDPool);
				if (!pIncludeLocked && !inventoryStateModel.HasItem (gameData.GetProductBundleIdentifier (GameProductId.AllItems))) {
					filteredIDPool = randomIDPool
						.Where (item => !this.itemConfigModel.GetLockDefault (item)).ToList ();
				}
				var randomID = filteredIDPool.GetRandomItem ();
				randomIDs.Add (randomID);
			}
			return randomIDs;
		}

		/// <summary>
		/// Randoms the character makeup and returns the picked item ids.
		/// </summary>
		public List<string> RandomCharacterMakep(bool pIncludeLocked = false)
		{
			var randomIDs = new List<string> ();
			var allCategorys = new List<AssetCategoryType> ();
			if (Random.value > 0.5f) {
				allCategorys.Add(AssetCategoryType.Makeup_Eyeline);
			}
			if (Random.value > 0.5f) {
				allCategorys.Add(AssetCategoryType.Makeup_EyeShadow);
			}
			if (Random.value > 0.5f) {
				allCategorys.Add(AssetCategoryType.Makeup_Cheek);
			}
			if (Random.value > 0.5f) {
				allCategorys.Add(AssetCategoryType.Makeup_Painting);
			}
			if (Random.value > 0.5f) {
				if (Random.value > 0.5f) {
					allCategorys.Add(AssetCategoryType.Makeup_Lipgloss);
				} else {
					allCategorys.Add(AssetCategoryType.Makeup_Lipstick);
				}
			}

			for (int i = 0; i < allCategorys.Count; i++) {
				var randomIDPool = this.itemConfigModel.GetItemsByCategory (allCategorys [i])
					.Select (item => item.id).ToList ();
				var filteredIDPool = new List<string> (randomIDPool);
				if (!pIncludeLocked && !inventoryStateModel.HasItem (gameData.GetProductBundleIdentifier (GameProductId.AllItems))) {
					filteredIDPool = randomIDPool
						.Where (item => !this.itemConfigModel.GetLockDefault (item)).ToList ();
				}
				var randomID = filteredIDPool.GetRandomItem ();
				randomIDs.Add (randomID);
			}
			return randomIDs;
		}
		#endregion
	}
}
