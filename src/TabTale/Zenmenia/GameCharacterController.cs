/*
 * Drives one dress-up character's outfit as an injected view: clothing requests are queued, their
 * asset bundles are requested through signals, and once none of the queued asset ids is left in
 * the dress controller's download list, Update applies the whole batch at once. Applying a batch
 * first empties the categories queued for removal. It then rebinds each new skinned mesh to this
 * character's bones, recolors and reparents it, and records it in a per-category dictionary that
 * also enforces category conflicts. The isProcessClothList flag is the shared gate: the public add
 * and remove entry points refuse to start while a batch is pending. The class also eases the
 * character toward a camera, scores the outfit and saves worn item ids to the record model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using strange.extensions.signal.impl;
using UnityEngine;

namespace TabTale.Zenmenia
{
    /// <summary>
    /// View attached to the character's root bone object; InitCharacterEvent only accepts data
    /// whose bone transform is this object's own transform.
    /// </summary>
    public class GameCharacterController : GameView
    {
        [Inject]
        public ItemConfigModel itemConfigModel { get; set; }

        [Inject]
        public GamePlayerDressController dressController { get; set; }

        //character
        public int selfCharacterIndex;

        /// <summary>
        /// Identity this view answers to: group requests for other names are ignored, and every
        /// queued asset data is stamped with it so that bundle results can be matched back.
        /// </summary>
        public string selfCharacterName = "MainCharacter";

        /// <summary>
        /// Person type taken from the init data; it stays tallenor until InitCharacterEvent runs.
        /// </summary>
        public DressPersonType selfPersonType = DressPersonType.tallenor;

        /// <summary>
        /// Assets waiting to be applied in the next batch, kept in the order they were queued; when
        /// they are applied, a later entry can evict an earlier one through category conflicts.
        /// </summary>
        private List<TallenorAssetData> requestClothList;

        /// <summary>
        /// Assets whose category is emptied when the batch is applied; this list is processed
        /// before requestClothList.
        /// </summary>
        private List<TallenorAssetData> removeClothList;

        /// <summary>
        /// True while a batch is pending. Update polls downloads while it is set and clears it
        /// after applying, and the public add and remove entry points return early while it is set.
        /// </summary>
        private bool isProcessClothList;

        private string targetClothParticleEffect = "Tallenor SkinnedMesh ParticleEffect";

        /// <summary>
        /// Local position restored by ShowOrHideCharacter(true).
        /// </summary>
        private Vector3 recordPos = Vector3.zero;

        [Inject]
        public InitCharacterSignal initCharacterSignal { get; set; }

        [Inject]
        public GameData gameData { get; set; }

        [Inject]
        public RequestAddClothGroupSignal requestClothSignal { get; set; }

        [Inject]
        public RequestClothAssetBundleSignal requestAssetBundleSignal { get; set; }

        [Inject]
        public ResultClothAssetBundleSignal resultAssetBundleSignal { get; set; }

        [Inject]
        public ChangeColorButtonSignal changeColorButtonSignal { get; set; }

        [Inject]
        public RequestPlayAnimSignal requestAnimSignal { get; set; }

        [Inject]
        public UICategoryItemButtonSelectSignal buttonSelectSignal { get; set; }

        [Inject]
        public TallenorAssetData tallenorAssetData { get; set; }

        [Inject]
        public GameRecordStateModel recordStateModel { get; set; }

        [Inject]
        public InventoryStateModel inventoryStateModel { get; set; }

        protected override void OnRegister()
        {
            base.OnRegister();

            // The collections are created before the listeners are attached, so a signal
            // dispatched right after registration finds them ready.
            dicDressupStatus = new Dictionary<AssetCategoryType, TallenorAssetData>();

            dicDressupSkinedMeshRenders = new Dictionary<string, SkinnedMeshRenderer[]>();

            requestClothList = new List<TallenorAssetData>();

            removeClothList = new List<TallenorAssetData>();

            initCharacterSignal.AddListener(InitCharacterEvent);

            requestClothSignal.AddListener(AddClothByGroupEvent);

            resultAssetBundleSignal.AddListener(OnAssetBundleResult);

        }

        protected override void OnUnRegister()
        {
            // Listeners are removed in the reverse order of OnRegister, before the base teardown.
            resultAssetBundleSignal.RemoveListener(OnAssetBundleResult);

            requestClothSignal.RemoveListener(AddClothByGroupEvent);

            initCharacterSignal.RemoveListener(InitCharacterEvent);

            base.OnUnRegister();
        }

        private void Update()
        {
            // Eases toward the targetRotation set by MakeCharacterFaceToCamera. With a factor of
            // deltaTime*10 at 60 fps, each frame covers about a sixth of the remaining turn, and
            // the flag drops once the turn is within 0.1 degrees.
            if (isFaceToCamera && mCharacterTrans != null)
            {
                mCharacterTrans.rotation = Quaternion.Lerp(mCharacterTrans.rotation, targetRotation, Time.deltaTime * 10f);

                if (Quaternion.Angle(mCharacterTrans.rotation, targetRotation) < 0.1f)
                {
                    isFaceToCamera = false;
                }
            }

            if (isProcessClothList)
            {
                // Waits frame after frame until none of the queued ids is still downloading; the
                // flag stays set meanwhile, so new add or remove requests keep being refused.
                if (!CheckAllDressDownloadReady)
                {
                    return;
                }

                RequestChangeClothProcess();

                isProcessClothList = false;

                // Applying a batch detaches old renderers, so unused assets are released once for
                // each finished batch.
                Resources.UnloadUnusedAssets();
            }

            // Manual release of unused assets on the T key, independent of any batch.
            if( Input.GetKeyDown(KeyCode.T) )
            {
                Resources.UnloadUnusedAssets();
            }

        }

        private void InitCharacterEvent(TallenorCharacterData pTargetData)
        {
            // The signal reaches every character; only the one whose own transform is the target
            // bone takes the data.
            if (pTargetData.targetBoneTrans != base.transform)
                return;

            base.transform.name = pTargetData.targetPersonName;

            mCharacterTrans = base.transform;

            mCharacterRootTrans = base.transform.parent;

            selfCharacterName = pTargetData.targetPersonName;

            selfCharacterIndex = pTargetData.targetPersonIndex;

            selfPersonType = pTargetData.targetPersonType;
        }

        public Transform mCharacterTrans { get; set; }

        public Transform mCharacterRootTrans { get; set; }

        /// <summary>
        /// Lets callers see whether a batch is pending, and so whether new add or remove requests
        /// would be ignored.
        /// </summary>
        public bool IsProcessCloth
        {
            get
            {
                return isProcessClothList;
            }
        }

        /// <summary>
        /// Entry point for a player choice. After its checks, it queues any required companion
        /// categories (taken from the current design, else a basic default) and then the chosen
        /// item, all as one batch.
        /// </summary>
        public void RequestNewClothByClothAssetData(TallenorAssetData pTargetData, bool pShowEffect = true)
        {
            if (pTargetData == null || string.IsNullOrEmpty(pTargetData.targetAssetId))
            {
                Debug.LogError("Target Asset is NUll !!!");

                return;
            }

            // Choosing the item already worn in that category does nothing and does not start a
            // batch.
            TallenorAssetData curClothData = GetDressupStatusRef(pTargetData.targetCategoryType);

            if (curClothData != null)
            {
                if (curClothData.targetAssetId == pTargetData.targetAssetId)
                {
                    Debug.LogWarning(" Already wear " + curClothData.targetAssetId);

                    return;
                }
            }

            // Only one batch may be pending; a choice made while a download is running is dropped,
            // not queued.
            if (isProcessClothList)
            {
                return;
            }

            isProcessClothList = true;

            //categories the chosen cloth needs to be worn with
            List<AssetCategoryType> removeCategories = GetCategoryNecessaryLists(pTargetData.targetCategoryType);

            // Ids of the current role's design outfit, used as the first source for companion
            // items.
            string[] designInformation = gameData.GameDesignDressInfos(gameData.curRole);

            foreach (var item in removeCategories)
            {
                //judge current has a cloth is the same as the choosen type 
                if (dicDressupStatus.ContainsKey(item) == false)
                {
                    // Example: choosing a skirt while no leotard is worn makes Dressup_Leotards
                    // required, so the design's leotard is queued, or the basic leotard if the
                    // design has none.
                    bool resetRole = false;

                    //check  design has dress of the conflict , if has add it 
                    for (int i = 0; i < designInformation.Length; i++)
                    {
                        TallenorAssetData evaluateCategoryAsset;

                        //according the game design id, get dress data 
                        evaluateCategoryAsset = itemConfigModel.GetTallenorAssetDataById(designInformation[i]);

                        //if design have the conflict dress, will add it 
                        if (evaluateCategoryAsset.targetCategoryType == item)
                        {
                            // Only the first design item in the category is used; the loop stops
                            // right after it.
                            RequestNewClothByDesign(evaluateCategoryAsset, pShowEffect);

                            resetRole = true;

                            break;
                        }
                    }

                    //the design do not have conflict dress ,will aad the default config 
                    if (resetRole == false)
                    {
                        TallenorAssetData evaluateCategoryAsset;

                        // Fallback when the design has nothing in this category; the extension
                        // supplies a basic item for it.
                        evaluateCategoryAsset = ItemConfigModelExtension.GetBasicAssetDataByCategoryAndIndex(itemConfigModel, item);

                        Debug.Log(evaluateCategoryAsset.targetCategoryType);

                        RequestNewClothByDesign(evaluateCategoryAsset, pShowEffect);
                    }
                }
            }

            //ready player need the select dress , will add it at last ,avoid override 
            RequestNewClothByDesign(pTargetData, pShowEffect);
        }

        /// <summary>
        /// Removal entry point. If the design has an item in the removed item's category, that
        /// design item replaces it, or nothing changes if it has the same id. Otherwise the
        /// category is emptied and any design items in conflicting categories are put back.
        /// Example: taking off a leotard when the design holds a tutu queues the tutu.
        /// </summary>
        public void RemoveClothByClothAssetData(TallenorAssetData pTargetData, bool pShowEffect = true)
        {
            if (isProcessClothList)
            {
                return;
            }

            // The batch flag is raised even when nothing ends up queued; Update then applies an
            // empty batch, which still saves the clothes record.
            isProcessClothList = true;

            string[] curDesignInfo = gameData.GameDesignDressInfos(gameData.curRole);

            List<TallenorAssetData> curDesignAssetDatas = new List<TallenorAssetData>();

            // Resolves every design id to asset data so that categories can be compared.
            for (int i = 0; i < curDesignInfo.Length; i++)
            {
                TallenorAssetData curDesignAsset = ItemConfigModelExtension.GetTallenorAssetDataById(itemConfigModel, curDesignInfo[i]);

                curDesignAssetDatas.Add(curDesignAsset);
            }

            if (curDesignAssetDatas.Count == 0)
            {
                Debug.LogError("Desing Cloth Info Error !!");

                return;
            }

            // Marked for removal for now; it is dropped again below when the design supplies an
            // item for the same category.
            removeClothList.Add(pTargetData);

            //default type cloth
            bool isFindCloth = false;

            foreach (TallenorAssetData designClothData in curDesignAssetDatas)
            {
                if (designClothData.targetCategoryType == pTargetData.targetCategoryType)
                {
                    if (designClothData.targetAssetId != pTargetData.targetAssetId)
                    {
                        RequestNewClothByDesign(designClothData, pShowEffect);
                    }

                    // The category is never emptied in this branch: either the design item is
                    // queued over it, or the removed item is itself the design item and stays
                    // worn.
                    removeClothList.Remove(pTargetData);

                    isFindCloth = true;

                    break;
                }
            }

            //not default type cloth
            if (!isFindCloth)
            {
                // Reached only when the design has nothing in this category, so the item really is
                // removed and conflicting categories can be refilled from the design.
                List<AssetCategoryType> conflictsCategoryList = GetCategoryConflictsList(pTargetData.targetCategoryType);

                bool isConflicted = false;

                foreach (AssetCategoryType conflictsData in conflictsCategoryList)
                {
                    foreach (TallenorAssetData designClothData in curDesignAssetDatas)
                    {
                        if (designClothData.targetCategoryType == conflictsData)
                        {
                            // The break ends the search for this conflict category only; each
                            // conflict category gets its first matching design item.
                            RequestNewClothByDesign(designClothData, pShowEffect);

                            isConflicted = true;

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Id-based overload used by the Basic group load; it resolves the id through the item
        /// config and queues the result.
        /// </summary>
        public void RequestNewClothByDesign(string pTargetId, bool pShowEffect = true)
        {
            TallenorAssetData targetAsset = ItemConfigModelExtension.GetTallenorAssetDataById(itemConfigModel, pTargetId);

            RequestNewClothByDesign(targetAsset, pShowEffect);
        }

        /// <summary>
        /// Marks a batch as pending, stamps the data, appends it to the queue and asks for its
        /// asset bundle. It does not check the batch flag, so the add and remove entry points can
        /// call it several times to build one batch.
        /// </summary>
        public void RequestNewClothByDesign(TallenorAssetData pTargetData, bool pShowEffect = true)
        {
            if (isProcessClothList == false)
            {
                isProcessClothList = true;
            }

            // These fields are written onto the passed data object itself, so that same object
            // carries the owner name and the effect choice into the bundle result and into
            // ProcessChangeCloth.
            pTargetData.targetCharacterName = selfCharacterName;

            pTargetData.showEffect = pShowEffect;

            requestClothList.Add(pTargetData);

            requestAssetBundleSignal.Dispatch(pTargetData);
        }

        /// <summary>
        /// True only when the queue is empty, which after queuing holds again once
        /// RequestChangeClothProcess has cleared it.
        /// </summary>
        public bool IsAllClothReady
        {
            get
            {
                return requestClothList.Count == 0;
            }
        }

        public void ShowOrHideCharacter(bool pStatus)
        {
            // Hiding moves the character 2000 units up in local space instead of disabling it, so
            // its components stay active.
            transform.localPosition = pStatus ? recordPos : Vector3.up * 2000;
        }

        /// <summary>
        /// Handles group dress requests addressed to this character by name; only the Basic group
        /// queues items here.
        /// </summary>
        private void AddClothByGroupEvent(string pName, GameDressGroup pGroup)
        {
            if (pName != selfCharacterName)
            {
                return;
            }

            switch (pGroup)
            {
                case GameDressGroup.Basic:

                    string[] curTargetClothes = gameData.GameDesignDressInfos(gameData.curRole);

                    // A saved record with a character type other than None takes precedence over
                    // the design outfit, and its stored ids are worn instead.
                    if (recordStateModel.GetCharacterRecordData.GetRecordCharacterType() != GameCharacterTypes.None)
                    {
                        curTargetClothes = recordStateModel.GetCharacterRecordData.GetRecordClothesList().ToArray();
                    }
                        
                    foreach (string designID in curTargetClothes)
                    {
                        // Queued without particle effects.
                        RequestNewClothByDesign(designID, false);
                    }

                    // Each queued item has already set the flag; setting it here also starts a
                    // batch when the list was empty, which then applies nothing but still saves.
                    isProcessClothList = true;

                    break;
                // These groups are accepted but queue nothing.
                case GameDressGroup.Random_All:

                    break;
                case GameDressGroup.Random_Lock:

                    break;
                case GameDressGroup.Random_Unlock:

                    break;
                case GameDressGroup.Spa_Towel:

                    break;
            }
        }

        /// <summary>
        /// Accepts only results stamped with this character's name; the clothes are applied from
        /// Update, not here.
        /// </summary>
        private void OnAssetBundleResult(TallenorAssetData pClothAssetData)
        {
            if (pClothAssetData.targetCharacterName != selfCharacterName)
            {
                return;
            }
        }

        /// <summary>
        /// False while any queued asset id is still in the dress controller's download id list;
        /// only presence in that list blocks, and an empty queue counts as ready.
        /// </summary>
        public bool CheckAllDressDownloadReady
        {
            get
            {
                bool isAllReady = true;

                foreach (TallenorAssetData requestCloth in requestClothList)
                {
                    if (dressController.GetListDownloadIds.Contains(requestCloth.targetAssetId))
                    {
                        isAllReady = false;
                        break;
                    }
                }

                return isAllReady;
            }
        }

        /// <summary>
        /// Applies the pending batch. Removals come first, so a category emptied and refilled in
        /// one batch ends up with the new item. Queued items follow in order, so a later item's
        /// conflicts can evict an earlier one. Both queues are then cleared and the main
        /// character's clothes are saved; Update clears the batch flag after this returns.
        /// </summary>
        private void RequestChangeClothProcess()
        {
            foreach (var item in removeClothList)
            {
                //Reset UI button and list
                tallenorAssetData.targetCategoryType = item.targetCategoryType;

                tallenorAssetData.targetAssetId = "RemoveItem_" + item.targetAssetId;

                buttonSelectSignal.Dispatch(tallenorAssetData);

                RemoveDressupStatusRef(item.targetCategoryType);
            }

            foreach (TallenorAssetData requestCloth in requestClothList)
            {
                //list all assets 
                ProcessChangeCloth(requestCloth);

                //Reset dictionary
                AddDressupStatusRef(requestCloth.targetCategoryType, requestCloth);
            }

            requestClothList.Clear();

            removeClothList.Clear();

            dressController.SaveMainCharacterClothRecord();
        }

        /// <summary>
        /// Variant that performs the readiness check itself and clears the batch flag, but neither
        /// saves the clothes record nor releases unused assets.
        /// </summary>
        private void RequestChangeClothProcess(TallenorAssetData pData)
        {
            Debug.LogWarning("change " + isProcessClothList);

            //if not ready, return .
            if (!CheckAllDressDownloadReady)
            {
                return;
            }

            Debug.LogWarning("Over " + isProcessClothList);

            foreach (var item in removeClothList)
            {
                //Reset UI button and list
                tallenorAssetData.targetCategoryType = item.targetCategoryType;

                tallenorAssetData.targetAssetId = "RemoveItem_" + item.targetAssetId;

                buttonSelectSignal.Dispatch(tallenorAssetData);

                RemoveDressupStatusRef(item.targetCategoryType);
            }

            foreach (TallenorAssetData requestCloth in requestClothList)
            {
                //list all assets 
                ProcessChangeCloth(requestCloth);

                //Reset dictionary
                AddDressupStatusRef(requestCloth.targetCategoryType, requestCloth);
            }

            requestClothList.Clear();

            removeClothList.Clear();

            isProcessClothList = false;
        }

        private void ProcessChangeCloth(TallenorAssetData pTargetData)
        {
            // Previous item in the same category, or null; its arrays are indexed with the same i
            // as the new item's arrays.
            TallenorAssetData oldClothData = GetDressupStatusRef(pTargetData.targetCategoryType);

            // All of the item's game objects are shown before the renderers are handled; null
            // slots are skipped.
            for (int i = 0; i < pTargetData.targetGameObjs.Length; i++)
            {
                if (pTargetData.targetGameObjs[i] == null)
                {
                    continue;
                }

                pTargetData.targetGameObjs[i].SetActive(true);
            }

            for (int i = 0; i < pTargetData.targetSMRs.Length; i++)
            {
                bool isNew = true;

                if (oldClothData != null)
                {
                    // The same mesh path in the same slot means the old renderer is already bound
                    // to this character. The new data takes over the old object and renderer and
                    // hands its own to the old data, which AddDressupStatusRef cleans later.
                    if (pTargetData.targetSMRPaths[i] == oldClothData.targetSMRPaths[i])
                    {
                        isNew = false;

                        //------------------------------------------------------------------
                        //object
                        //old 
                        GameObject oldGameObject = pTargetData.targetGameObjs[i];

                        //switch gameobject
                        pTargetData.targetGameObjs[i] = oldClothData.targetGameObjs[i];
                        oldClothData.targetGameObjs[i] = oldGameObject;
                        //-----------------------------------------------------------------

                        //smr

                        //old 
                        SkinnedMeshRenderer oldSMR = pTargetData.targetSMRs[i];

                        //match replace 
                        pTargetData.targetSMRs[i] = oldClothData.targetSMRs[i];
                        oldClothData.targetSMRs[i] = oldSMR;
                    }
                }

                //new SMR needs its bones rebound to this character
                if (isNew)
                {
                    if (pTargetData.targetSMRs[i] == null)
                        continue;

                    // Example: mesh bones Hips, Spine and Tail on a character with no Tail give
                    // matched Hips, matched Spine and null; the null keeps the array the same
                    // length as the original bone list.
                    List<Transform> controlBones = new List<Transform>();

                    // Candidate bones are all transforms under this character, the character
                    // itself included; the first one whose name matches each mesh bone wins.
                    Transform[] boneTrans = base.GetComponentsInChildren<Transform>();

                    //add bonss
                    foreach (var item in pTargetData.targetSMRs[i].bones)
                    {
                        int before = controlBones.Count;
                        foreach (var target in boneTrans)
                        {
                            if (target.name == item.name)
                            {
                                controlBones.Add(target);

                                break;
                            }
                        }
                        if (controlBones.Count == before)
                            controlBones.Add(null);
                    }

                    //update
                    pTargetData.targetSMRs[i].bones = controlBones.ToArray();

                    // Makes Unity recompute the bounds every frame, even off screen, so the
                    // rebound mesh is not culled by stale bounds.
                    pTargetData.targetSMRs[i].updateWhenOffscreen = true;
                }
                //-----------------------------------------------------------------

                //color set 
                Color targetColor = dressController.GetTargetColorByColorType(pTargetData.targetColorType);

                if (targetColor != Color.clear)
                {
                    foreach (var item in pTargetData.targetMats)
                    {
                        if (item == null)
                            continue;
                        if (item.HasProperty("_Discolor"))
                        {
                            item.SetColor("_Discolor", targetColor);
                        }
                        else
                        {
                            item.SetColor("_Color", targetColor);
                        }
                    }
                }

                //update 
                pTargetData.targetSMRs[i].sharedMaterials = pTargetData.targetMats;

                // Captured before the parent change, because reparenting keeps the world rotation
                // and would change the local value.
                Quaternion originRotation = pTargetData.targetSMRs[i].transform.localRotation;

                	//update position
                pTargetData.targetSMRs[i].transform.parent = transform; //look like transform.parent
                //localposition
                pTargetData.targetSMRs[i].transform.localPosition = Vector3.zero;

                	//same with the rotation , the s haptr of Y clothe need get back origin rotation
                pTargetData.targetSMRs[i].transform.localRotation = originRotation;

                	//reset scale , change parent will make scale change
                pTargetData.targetSMRs[i].transform.localScale = Vector3.one;

                //add particle effect
                if (pTargetData.showEffect)
                {
                    // One effect instance for each renderer slot, parented to that renderer with
                    // an identity local transform.
                    GameObject particleEffect = (GameObject)GameObject.Instantiate(dressController.skinnedParticleEffectPrefab);

                    particleEffect.transform.SetParent(pTargetData.targetSMRs[i].transform);

                    particleEffect.transform.localEulerAngles = Vector3.zero;

                    particleEffect.transform.localPosition = Vector3.zero;

                    particleEffect.transform.localScale = Vector3.one;
                }

            }
        }

        //make character face to camera
        private bool isFaceToCamera = false;

        /// <summary>
        /// Rotation around the vertical axis only, computed by MakeCharacterFaceToCamera and used
        /// by Update.
        /// </summary>
        private Quaternion targetRotation;

        /// <summary>
        /// True while the turn toward the camera is still easing in Update.
        /// </summary>
        public bool IsFacingCamera
        {
            get
            {
                return isFaceToCamera;
            }
        }

        //根据目标相机和目标对象让角色朝向相机
        public void MakeCharacterFaceToCamera(Transform pTargetCameraTrans = null, Transform pTargetTrans = null)
        {
            // Defaults to the character's own transform and the main camera.
            Transform RoleModel = pTargetTrans == null ? mCharacterTrans : pTargetTrans;

            Transform Cam = pTargetCameraTrans == null ? Camera.main.transform : pTargetCameraTrans;

            if (Cam == null || RoleModel == null)
                return;

            Vector3 direction = Cam.position - RoleModel.position;

            // The height difference is dropped so the character turns only around the vertical
            // axis. Example: a camera at (3, 5, 4) and a model at the origin give the direction
            // (3, 0, 4), a turn of about 37 degrees from +Z toward +X.
            direction.y = 0;

            targetRotation = Quaternion.LookRotation(direction);

            // Only starts the turn; Update applies it over the following frames.
            isFaceToCamera = true;

        }

        //for backup
        public void SaveClothRecord()
        {
            // Builds a record from the current role, the ids of every worn item in dictionary
            // order, the design face data and the character name, and replaces the stored record
            // with it.
            TallenorCharacterRecordData tallenorRecord = new TallenorCharacterRecordData();

            tallenorRecord.SetCharacterType(gameData.curRole.ToString());

            tallenorRecord.SetClothContentString(dicDressupStatus.Values.Select(item => item.targetAssetId).ToList());

            tallenorRecord.SetFaceDataString(gameData.GetDesingFaceDataString());

            tallenorRecord.SetCharacterName(gameData.curCharacterName);
            
            recordStateModel.SetCharacterRecord(tallenorRecord);
        }

        /// <summary>
        /// Saves the same record as SaveClothRecord, but with each worn id equal to oldID swapped
        /// for newID; what is worn does not change. The record is saved either way, and the return
        /// value tells whether any id matched. Example: worn [A, H1, B] with H1 to H2 saves [A, H2,
        /// B] and returns true.
        /// </summary>
        public bool SaveHairRecord(string oldID, string newID)
        {
            bool changed = false;

            List<string> records = dicDressupStatus.Values.Select(item => item.targetAssetId).ToList();

            for (int i = 0; i < records.Count; i++)
            {
                if (records[i] == oldID)
                {
                    records[i] = newID;

                    changed = true;
                }
            }

            TallenorCharacterRecordData tallenorRecord = new TallenorCharacterRecordData();

            tallenorRecord.SetCharacterType(gameData.curRole.ToString());

            tallenorRecord.SetClothContentString(records);

            tallenorRecord.SetFaceDataString(gameData.GetDesingFaceDataString());

            tallenorRecord.SetCharacterName(gameData.curCharacterName);

            recordStateModel.SetCharacterRecord(tallenorRecord);

            return changed;
        }

        //get dress score
        public int GetDressScore()
        {
            // Each worn category in the rule table adds 100, but gloves, necklace and earrings
            // together add at most 100. Example: dress, shoes, gloves and necklace give
            // 100+100+100 = 300. The clamp to 200..600 gives a single item 200, and the six other
            // categories plus one accessory (700) give 600.
            Dictionary<AssetCategoryType, int> rules = new Dictionary<AssetCategoryType, int>();

            rules.Add(AssetCategoryType.Dressup_Dress, 100);
            rules.Add(AssetCategoryType.Dressup_Skirts, 100);
            rules.Add(AssetCategoryType.Dressup_Leotards, 100);
            rules.Add(AssetCategoryType.Dressup_Shoes, 100);
            rules.Add(AssetCategoryType.Dressup_Tights, 100);
            rules.Add(AssetCategoryType.Dressup_Earrings, 100);
            rules.Add(AssetCategoryType.Dressup_Glasses, 100);
            rules.Add(AssetCategoryType.Dressup_Necklace, 100);
            rules.Add(AssetCategoryType.Dressup_Gloves, 100);

            List<AssetCategoryType> specialRules = new List<AssetCategoryType>();

            specialRules.Add(AssetCategoryType.Dressup_Gloves);
            specialRules.Add(AssetCategoryType.Dressup_Necklace);
            specialRules.Add(AssetCategoryType.Dressup_Earrings);

            bool isCheked = false;

            int score = 0;

            // Categories outside the rule table, tutus among them, add nothing.
            foreach (AssetCategoryType categoryType in dicDressupStatus.Keys)
            {
                if (rules.ContainsKey(categoryType))
                {
                    if (specialRules.Contains(categoryType))
                    {
                        if (!isCheked)
                        {
                            score += rules[categoryType];

                            isCheked = true;
                        }
                    }
                    else
                    {
                        score += rules[categoryType];
                    }
                }
            }

            return Mathf.Clamp(score, 200, 600);
        }

        //Save
        private Dictionary<AssetCategoryType, TallenorAssetData> dicDressupStatus;

        /// <summary>
        /// Exposes the live dictionary, not a copy; a caller that changes it bypasses the conflict
        /// and cleanup rules of AddDressupStatusRef.
        /// </summary>
        public Dictionary<AssetCategoryType, TallenorAssetData> GetDressupStatusDic
        {
            get
            {
                return dicDressupStatus;
            }
        }

        /// <summary>
        /// Records an item as worn in its category. The previous item there and the items in
        /// conflicting categories are cleaned and removed, and the UI is told about the selection.
        /// For Dressup categories, the color button is also reset and the renderers are tracked.
        /// Example: adding a tutu removes any worn leotard, skirt and tights.
        /// </summary>
        public void AddDressupStatusRef(AssetCategoryType pCategoryType, TallenorAssetData pClothAssetData)
        {
            if (dicDressupStatus.ContainsKey(pCategoryType))
            {
                dicDressupStatus[pCategoryType].CleanModelsAsset();

                dicDressupStatus.Remove(pCategoryType);
            }

            List<AssetCategoryType> removeConflictsCategories = GetCategoryConflictsList(pCategoryType);

            foreach (AssetCategoryType item in removeConflictsCategories)
            {
                if (dicDressupStatus.ContainsKey(item))
                {
                    dicDressupStatus[item].CleanModelsAsset();

                    dicDressupStatus.Remove(item);
                }
            }

            //update ui button
            buttonSelectSignal.Dispatch(pClothAssetData);

            //Add cloth 
            dicDressupStatus.Add(pCategoryType, pClothAssetData);

            // Decided from the enum name text: only categories whose name contains Dressup reach
            // the color reset and the renderer tracking.
            if (pCategoryType.ToString().Contains("Dressup"))
            {
                changeColorButtonSignal.Dispatch(ChangeColorType.BeDefault);

                AddDressupSkinedMeshRenders(pCategoryType.ToString(), pClothAssetData.targetSMRs);
            }
        }

        /// <summary>
        /// Returns null when nothing is worn in the category; callers treat null as an empty slot.
        /// </summary>
        public TallenorAssetData GetDressupStatusRef(AssetCategoryType pCategoryType)
        {
            if (dicDressupStatus.ContainsKey(pCategoryType))
            {
                return dicDressupStatus[pCategoryType];
            }

            return null;
        }

        public void RemoveDressupStatusRef(AssetCategoryType pCategoryType)
        {
            if (dicDressupStatus.ContainsKey(pCategoryType))
            {
                dicDressupStatus[pCategoryType].CleanModelsAsset();

                dicDressupStatus.Remove(pCategoryType);
            }
        }

        /// <summary>
        /// Cleans every worn item and empties both dictionaries; the renderers tracked by category
        /// are not destroyed here.
        /// </summary>
        public void ClearDressupStatusRef()
        {
            if (dicDressupStatus.Count == 0)
            {
                return;
            }

            foreach (KeyValuePair<AssetCategoryType, TallenorAssetData> item in dicDressupStatus)
            {
                item.Value.CleanModelsAsset();
            }


            dicDressupStatus.Clear();

            dicDressupSkinedMeshRenders.Clear();
        }

        //tags of the cloth worn in the category
        public List<string> GetDressTagsByCategory(AssetCategoryType pCategoryType)
        {
            // Never returns null: an empty list stands for an empty slot.
            List<string> assetTags = new List<string>();

            TallenorAssetData dressData = GetDressupStatusRef(pCategoryType);

            if (dressData == null)
            {
                return assetTags;
            }

            assetTags = itemConfigModel.GetAssetDataTags(dressData.targetAssetId);

            return assetTags;
        }

        private Dictionary<string, SkinnedMeshRenderer[]> dicDressupSkinedMeshRenders;

        /// <summary>
        /// Replaces the renderers tracked for a category name. The stored array is the item's own
        /// targetSMRs array, so nulling the slots of an old entry also clears them in that item's
        /// array.
        /// </summary>
        public void AddDressupSkinedMeshRenders(string pCategoryName, SkinnedMeshRenderer[] pRenders)
        {
            SkinnedMeshRenderer[] oldRenders;

            if (dicDressupSkinedMeshRenders.TryGetValue(pCategoryName, out oldRenders))
            {
                SkinnedMeshRenderer[] curRenders = dicDressupSkinedMeshRenders[pCategoryName];

                for (int i = 0; i < curRenders.Length; i++)
                {
                    if (curRenders[i] != null)
                    {
                        // Destroy removes the renderer component; its game object stays.
                        GameObject.Destroy(curRenders[i]);
                    }
                    curRenders[i] = null;
                }

                dicDressupSkinedMeshRenders.Remove(pCategoryName);
            }

            dicDressupSkinedMeshRenders.Add(pCategoryName, pRenders);
        }

        public Dictionary<string, SkinnedMeshRenderer[]> GetDressupSkinedMeshRendersDic
        {
            get
            {
                return dicDressupSkinedMeshRenders;
            }
        }

        /// <summary>
        /// Categories that cannot be worn together: a tutu excludes leotards, skirts and tights,
        /// and each of those excludes tutus. Any other category has no conflicts and gets an empty
        /// list.
        /// </summary>
        private List<AssetCategoryType> GetCategoryConflictsList(AssetCategoryType pTargetType)
        {
            List<AssetCategoryType> conflictCategory = new List<AssetCategoryType>();

            switch (pTargetType)
            {
                case AssetCategoryType.Dressup_Tutus:

                    conflictCategory.Add(AssetCategoryType.Dressup_Leotards);

                    conflictCategory.Add(AssetCategoryType.Dressup_Skirts);

                    conflictCategory.Add(AssetCategoryType.Dressup_Tights);

                    break;
                case AssetCategoryType.Dressup_Skirts:

                    conflictCategory = new List<AssetCategoryType>();

                    conflictCategory.Add(AssetCategoryType.Dressup_Tutus);
                    
                    break;
                case AssetCategoryType.Dressup_Leotards:

                    conflictCategory.Add(AssetCategoryType.Dressup_Tutus);

                    break;
                case AssetCategoryType.Dressup_Tights:

                    conflictCategory.Add(AssetCategoryType.Dressup_Tutus);

                    break;
            }

            return conflictCategory;
        }

        /// <summary>
        /// Companion categories that must be worn with the given one: skirts and tights need a
        /// leotard, and every other category needs nothing and gets an empty list.
        /// </summary>
        public List<AssetCategoryType> GetCategoryNecessaryLists(AssetCategoryType pTargetType)
        {
            List<AssetCategoryType> conflictCategory = new List<AssetCategoryType>();

            switch (pTargetType)
            {
                case AssetCategoryType.Dressup_Skirts:

                    conflictCategory = new List<AssetCategoryType>();

                    conflictCategory.Add(AssetCategoryType.Dressup_Leotards);
                    
                    break;
                case AssetCategoryType.Dressup_Leotards:

                    break;
                case AssetCategoryType.Dressup_Tights:

                    conflictCategory.Add(AssetCategoryType.Dressup_Leotards);

                    break;
            }

            return conflictCategory;
        }
    }

    /// <summary>
    /// Carries the target character's name and the group to dress; AddClothByGroupEvent listens to
    /// it.
    /// </summary>
    public class RequestAddClothGroupSignal : Signal<string, GameDressGroup> { }
}
