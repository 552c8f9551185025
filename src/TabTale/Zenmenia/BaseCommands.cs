/*
 * Three StrangeIoC commands fetch clothing assets for an injected TallenorAssetData and report
 * back through result signals. Each command calls Retain in Execute, runs its work as coroutines
 * on the injected GamePlayerDressController, fills arrays on the shared data object, dispatches a
 * result signal and then calls Release. Every download follows the same steps: the controller's
 * DownloadAssetBundle, then GetAssetBundle with the same path and version, then an UnloadByCoro
 * call that is started but not awaited. The bundle command runs a model coroutine and a material
 * coroutine side by side and dispatches only after both end, while the icon and material commands
 * run one coroutine each.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace TabTale.Zenmenia {
    #region RequestAssetBundleCommand

    /// <summary>
    /// Loads both skinned-mesh models and materials for one asset. The two loaders share
    /// clothAssetData and the finish counter below, and the result signal carries the filled data
    /// once both are done.
    /// </summary>
    public class RequestAssetBundleCommand : strange.extensions.command.impl.Command {

        #region inject properties

        [Inject]
        public TallenorAssetData clothAssetData {
            get;
            set;
        }

        [Inject]
        public ResultClothAssetBundleSignal resultBundleSignal {
            get;
            set;
        }

        [Inject]
        public GamePlayerDressController dressController {
            get;
            set;
        }

        #endregion

        #region private field

        /// <summary>
        /// Counts finished coroutines: one for models and one for materials. OnDownloadFinished
        /// dispatches when it reaches 2. Nothing in this class resets it.
        /// </summary>
        private int downloadMessionFinishNum = 0;

        #endregion

        #region constructor function

        public RequestAssetBundleCommand() {

        }

        #endregion

        #region public function

        public override void Execute() {
            // Retain keeps the command alive after Execute returns, until Release in
            // OnDownloadFinished. Without it the command would be released while its coroutines
            // are still running.
            Retain();
            // Both coroutines run on the controller, since a command is not a MonoBehaviour. They
            // proceed in parallel, so either one may finish first.
            dressController.StartCoroutine(DownloadModelAssetsBundleProcess());
            dressController.StartCoroutine(DownloadMaterialAssetsBundleProcess());
        }

        #endregion

        #region private function

        private IEnumerator DownloadModelAssetsBundleProcess() {

            // Both output arrays are sized from targetSMRPaths, so index i in each matches path i.
            // Entries for empty paths or for failed loads stay null.
            clothAssetData.targetSMRs = new SkinnedMeshRenderer[clothAssetData.targetSMRPaths.Length];
            clothAssetData.targetGameObjs = new GameObject[clothAssetData.targetSMRPaths.Length];
            for (int i = 0; i < clothAssetData.targetSMRPaths.Length; i++) {

                if(string.IsNullOrEmpty(clothAssetData.targetSMRPaths[i])) {
                    continue;
                }

                string pModelPath = dressController.assetBundlePath + clothAssetData.targetSMRPaths[i];
                // Waits for the download to finish. The bundle is then looked up with the same
                // path and version.
                yield return dressController.StartCoroutine(dressController.DownloadAssetBundle(clothAssetData.targetAssetId, pModelPath, clothAssetData.targetVersion));

                AssetBundle pAssetBundle = dressController.GetAssetBundle(pModelPath, clothAssetData.targetVersion);

                if(pAssetBundle != null && pAssetBundle.mainAsset != null) {//Model

                    // Only a SkinnedMeshRenderer main asset is used. Any other type leaves both
                    // slots at index i null.
                    if(pAssetBundle.mainAsset is SkinnedMeshRenderer) {

                        // The renderer's GameObject is cloned under the controller and hidden, so
                        // the clone is kept after its bundle is unloaded. The clone is named after
                        // the asset id; the inline note says this name is used for lookups.
                        clothAssetData.targetGameObjs[i] = GameObject.Instantiate((pAssetBundle.mainAsset as SkinnedMeshRenderer).gameObject) as GameObject;
                        clothAssetData.targetGameObjs[i].transform.SetParent(dressController.transform);
                        clothAssetData.targetGameObjs[i].SetActive(false);
                        clothAssetData.targetGameObjs[i].name = clothAssetData.targetAssetId;//for checking by name;

                        clothAssetData.targetSMRs[i] = clothAssetData.targetGameObjs[i].GetComponent<SkinnedMeshRenderer>();
                    }

                }

                // The unload is started but not awaited, so the loop moves on to the next path at
                // once. The false argument is passed straight through to UnloadByCoro.
                dressController.StartCoroutine(dressController.UnloadByCoro(pModelPath, clothAssetData.targetVersion, false));
            }

            // Counts as one of the two finishes the command waits for, whether or not any model
            // loaded.
            OnDownloadFinished();
        }

        private IEnumerator DownloadMaterialAssetsBundleProcess() {

            // Sized from targetMatPaths, but the single-bundle branch downloads only the last path
            // and fills slots from 0. For example, with 3 paths and a bundle holding 2 materials,
            // slots 0 and 1 are set and slot 2 stays null.
            clothAssetData.targetMats = new Material[clothAssetData.targetMatPaths.Length];

            // Selects the mode where every material comes from one bundle at the last path. The
            // else branch would instead load one bundle per non-empty path.
            bool isAllMatInOne = true;
            if(isAllMatInOne) {

                string pMaterialPath = dressController.assetBundlePath + clothAssetData.targetMatPaths[clothAssetData.targetMatPaths.Length - 1];
                yield return dressController.StartCoroutine(dressController.DownloadAssetBundle(clothAssetData.targetAssetId, pMaterialPath, clothAssetData.targetVersion));

                AssetBundle pAssetBundle = dressController.GetAssetBundle(pMaterialPath, clothAssetData.targetVersion);

                // A missing bundle gives an empty array, so no material is set and the method
                // still reaches OnDownloadFinished.
                Material[] pAllMats = pAssetBundle != null ? pAssetBundle.LoadAllAssets<Material>() : new Material[0];
                for(int i = 0; i < pAllMats.Length; i++) {

                    // Each material is cloned. The clone's shader is then replaced by the shader
                    // of the same name found at runtime, when one exists; otherwise the clone
                    // keeps the shader it came with.
                    Material pMaterial = GameObject.Instantiate(pAllMats[i]) as Material;
                    Shader pShader = Shader.Find(pMaterial.shader.name);
                    if(pShader != null) {
                        pMaterial.shader = pShader;
                    }

                    clothAssetData.targetMats[i] = pMaterial;
                }

                dressController.StartCoroutine(dressController.UnloadByCoro(pMaterialPath, clothAssetData.targetVersion, false));

            }
            else {
                
                for (int i = 0; i < clothAssetData.targetMatPaths.Length; i++) {

                    if(string.IsNullOrEmpty(clothAssetData.targetMatPaths[i])) {
                        continue;
                    }

                    string pMaterialPath = dressController.assetBundlePath + clothAssetData.targetMatPaths[i];
                    yield return dressController.StartCoroutine(dressController.DownloadAssetBundle(clothAssetData.targetAssetId, pMaterialPath, clothAssetData.targetVersion));

                    AssetBundle pAssetBundle = dressController.GetAssetBundle(pMaterialPath, clothAssetData.targetVersion);

                    if(pAssetBundle != null && pAssetBundle.mainAsset != null) {//Material

                        // Slot i is set only when the main asset is a Material, so entries stay
                        // aligned with targetMatPaths.
                        if(pAssetBundle.mainAsset is Material) {
                            Material pMaterial = GameObject.Instantiate(pAssetBundle.mainAsset as Material) as Material;
                            Shader pShader = Shader.Find(pMaterial.shader.name);
                            if(pShader != null) {
                                pMaterial.shader = pShader;
                            }

                            clothAssetData.targetMats[i] = pMaterial;
                        }

                    }

                    dressController.StartCoroutine(dressController.UnloadByCoro(pMaterialPath, clothAssetData.targetVersion, false));
                }
            }

            OnDownloadFinished();

        }

        

        /// <summary>
        /// Called once by each coroutine. The first call only counts; the second dispatches
        /// resultBundleSignal with the filled data and then releases the command.
        /// </summary>
        private void OnDownloadFinished() {

            downloadMessionFinishNum++;
            if(downloadMessionFinishNum < 2) {
                return;
            }

            resultBundleSignal.Dispatch(clothAssetData);
            Release();
        }

        #endregion
    }

    #endregion

    #region RequestClothAssetBundleSignal

    public class RequestClothAssetBundleSignal : strange.extensions.signal.impl.Signal<TallenorAssetData> {

        public RequestClothAssetBundleSignal() {

        }

    }

    #endregion

    #region ResultClothAssetBundleSignal

    /// <summary>
    /// Dispatched by RequestAssetBundleCommand with the same data object, after both its models and
    /// its materials have been tried.
    /// </summary>
    public class ResultClothAssetBundleSignal : strange.extensions.signal.impl.Signal<TallenorAssetData> {

        public ResultClothAssetBundleSignal() {

        }

    }

    #endregion

    #region RequestAssetIconCommand

    /// <summary>
    /// Loads one icon texture per path into targetIcons, one path after another, then dispatches
    /// resultIconSignal and releases itself.
    /// </summary>
    public class RequestAssetIconCommand : strange.extensions.command.impl.Command {

        #region inject properties

        [Inject]
        public TallenorAssetData tallenorAssetData {
            get;
            set;
        }

        [Inject]
        public ResultAssetIconSignal resultIconSignal {
            get;
            set;
        }

        [Inject]
        public GamePlayerDressController dressController {
            get;
            set;
        }

        #endregion

        #region constructor function

        public RequestAssetIconCommand() {

        }

        #endregion

        #region public function

        public override void Execute() {
            Retain();
            dressController.StartCoroutine(DownloadAssetIconProcess());
        }

        #endregion

        #region private function

        private IEnumerator DownloadAssetIconProcess() {

            // Sized to the path count. Empty paths and failed loads leave null entries, so
            // listeners may receive gaps.
            tallenorAssetData.targetIcons = new Texture2D[tallenorAssetData.targetIconPaths.Length];
            for (int i = 0; i < tallenorAssetData.targetIconPaths.Length; i++) {

                if (!string.IsNullOrEmpty(tallenorAssetData.targetIconPaths[i])) {

                    // Photo album images are read from local file paths through WWW instead of
                    // from asset bundles.
                    if (tallenorAssetData.targetCategoryType == AssetCategoryType.Photo_AlbumImage) {

                        string pHeadString = Application.platform == RuntimePlatform.Android ? "file://" : "file://";
                        string pIconPath = pHeadString + tallenorAssetData.targetIconPaths[i];

                        Debug.LogWarning("RequestAssetIconCommand {" + pIconPath + " : " + pIconPath + "}");
                        WWW www = new WWW(pIconPath);
                        // Yielding the WWW waits for the load to finish. On error the slot stays
                        // null and the loop goes on to the next path.
                        yield return www;

                        if (www.error != null) {
                            Debug.LogWarning("www error : " + www.error);
                        }
                        else {
                            tallenorAssetData.targetIcons[i] = www.texture;
                        }
                        // Dispose runs in both cases, after the texture has been read.
                        www.Dispose();
                        
                    }
                    else {

                        string pIconPath = dressController.assetBundlePath + tallenorAssetData.targetIconPaths[i];
                        yield return dressController.StartCoroutine(dressController.DownloadAssetBundle(tallenorAssetData.targetAssetId, pIconPath, tallenorAssetData.targetVersion));

                        AssetBundle pAssetBundle = dressController.GetAssetBundle(pIconPath, tallenorAssetData.targetVersion);

                        if (pAssetBundle != null && pAssetBundle.mainAsset != null) {//Texture2D

                            if (pAssetBundle.mainAsset is Texture2D) {
                                // The texture is taken straight from the bundle without cloning,
                                // unlike the models and materials in the bundle command.
                                tallenorAssetData.targetIcons[i] = pAssetBundle.mainAsset as Texture2D;
                            }

                        }

                        // Waits until the end of the frame before starting the unload, which again
                        // is not awaited.
                        yield return new WaitForEndOfFrame();
                        dressController.StartCoroutine(dressController.UnloadByCoro(pIconPath, tallenorAssetData.targetVersion, false));
                    }

                }
            }

            // Dispatch comes only after every path has been tried, and Release follows it.
            resultIconSignal.Dispatch(tallenorAssetData);
            OnDownloadIconFinished();
        }

        private void OnDownloadIconFinished() {
            Release();
        }

        #endregion
    }

    #endregion

    #region RequestAssetIconSignal

    public class RequestAssetIconSignal : strange.extensions.signal.impl.Signal<TallenorAssetData> {

        public RequestAssetIconSignal() {

        }

    }

    #endregion

    #region ResultAssetIconSignal

    /// <summary>
    /// Dispatched by RequestAssetIconCommand once targetIcons has been filled.
    /// </summary>
    public class ResultAssetIconSignal : strange.extensions.signal.impl.Signal<TallenorAssetData> {

        public ResultAssetIconSignal() {

        }

    }

    #endregion

    #region RequestAssetMaterialCommand

    /// <summary>
    /// Loads materials the way the bundle command's material coroutine does, but stores them as
    /// loaded, with no cloning and no shader lookup. The result goes out on resultMaterialSignal.
    /// </summary>
    public class RequestAssetMaterialCommand : strange.extensions.command.impl.Command {

        #region inject properties

        [Inject]
        public TallenorAssetData tallenorAssetData {
            get;
            set;
        }

        [Inject]
        public ResultAssetMaterialSignal resultMaterialSignal {
            get;
            set;
        }

        [Inject]
        public GamePlayerDressController dressController {
            get;
            set;
        }

        #endregion

        #region constructor function

        public RequestAssetMaterialCommand() {

        }

        #endregion

        #region public function

        public override void Execute() {
            Retain();
            dressController.StartCoroutine(DownloadMaterialProcess());
        }

        #endregion

        #region private function

        private IEnumerator DownloadMaterialProcess() {

            // Same sizing rule as the bundle command: the branch taken fills slots from 0, using
            // every material in the bundle at the last path.
            tallenorAssetData.targetMats = new Material[tallenorAssetData.targetMatPaths.Length];

            bool isAllMatInOne = true;
            if (isAllMatInOne) {

                string pMaterialPath = dressController.assetBundlePath + tallenorAssetData.targetMatPaths[tallenorAssetData.targetMatPaths.Length - 1];
                yield return dressController.StartCoroutine(dressController.DownloadAssetBundle(tallenorAssetData.targetAssetId, pMaterialPath, tallenorAssetData.targetVersion));

                AssetBundle pAssetBundle = dressController.GetAssetBundle(pMaterialPath, tallenorAssetData.targetVersion);

                Material[] pAllMats = pAssetBundle != null ? pAssetBundle.LoadAllAssets<Material>() : new Material[0];
                for (int i = 0; i < pAllMats.Length; i++) {
                    // Stored without cloning, so these are the bundle's own Material objects
                    // rather than copies.
                    tallenorAssetData.targetMats[i] = pAllMats[i];
                }

                dressController.StartCoroutine(dressController.UnloadByCoro(pMaterialPath, tallenorAssetData.targetVersion, false));

            }
            else {

                for (int i = 0; i < tallenorAssetData.targetMatPaths.Length; i++) {

                    if (!string.IsNullOrEmpty(tallenorAssetData.targetMatPaths[i])) {

                        string pMaterialPath = dressController.assetBundlePath + tallenorAssetData.targetMatPaths[i];
                        yield return dressController.StartCoroutine(dressController.DownloadAssetBundle(tallenorAssetData.targetAssetId, pMaterialPath, tallenorAssetData.targetVersion));

                        AssetBundle pAssetBundle = dressController.GetAssetBundle(pMaterialPath, tallenorAssetData.targetVersion);

                        if (pAssetBundle != null && pAssetBundle.mainAsset != null) {//Material

                            if (pAssetBundle.mainAsset is Material) {
                                tallenorAssetData.targetMats[i] = pAssetBundle.mainAsset as Material;
                            }

                        }

                        dressController.StartCoroutine(dressController.UnloadByCoro(pMaterialPath, tallenorAssetData.targetVersion, false));
                    }
                }
            }

            // Dispatches once loading ends, while the unload has only been started, and then
            // releases the command.
            resultMaterialSignal.Dispatch(tallenorAssetData);
            OnDownloadFinished();

        }

        private void OnDownloadFinished() {
            Release();
        }

        #endregion
    }

    #endregion

    #region RequestAssetMaterialSignal

    public class RequestAssetMaterialSignal : strange.extensions.signal.impl.Signal<TallenorAssetData> {

        public RequestAssetMaterialSignal() {

        }

    }

    #endregion

    #region ResultAssetMaterialSignal

    /// <summary>
    /// Dispatched by RequestAssetMaterialCommand once targetMats has been filled.
    /// </summary>
    public class ResultAssetMaterialSignal : strange.extensions.signal.impl.Signal<TallenorAssetData> {

        public ResultAssetMaterialSignal() {

        }

    }

    #endregion
}
