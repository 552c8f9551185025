/*
 * Holds the game's shared runtime state and fixed lookup tables in a single object: scene names,
 * per-scene UI category layouts, store product ids and prices, character defaults, hair and spa
 * data, dance-slot state, scores and phone messages. The constructor builds the tables through a
 * fixed series of Init methods, and later calls are mostly lookups or small changes to them.
 * Several members hand out live collections, so callers that modify them modify the shared state.
 * Setting the selected cover or photo raises injected signals, and public Signal fields let scene
 * code broadcast UI events through this object. The dance-slot methods compare the screen
 * positions of UI transforms to swap, clear or fill entries in the eight-slot dance arrays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using strange.extensions.signal.impl;
using UnityEngine.UI;

namespace TabTale.Zenmenia
{

    /// <summary>
    /// Every field here is per instance except listRecordMakupItemData, which is static, so that
    /// one dictionary is shared by all instances and survives the creation of a new one.
    /// </summary>
    public class GameData 
    {
        private const string IsFristEnterTShowKey = "IsFristEnterTShowKey";
        //根据美术的UI设定，四个游戏界面都需要显示5个按钮
        private const int DanceButtonNum = 5;

        //存储每个角色的动画和音乐信息
        private Dictionary<string, string> dicCharacterAnimAudio;
        //存储小游戏UI的数据信息
        private List<TallenorUICategoryData> mSceneUIBigCategoryGroup;

        #region  DressUp
        
        public double giftTime = 6;
        public bool processNewCategoryItem = false;
        public TallenorUICategoryData lastSceneUICategoryData = null;

        public bool dressCanDrag = true;
        #endregion
        #region MakeUp

        /// <summary>
        /// Keyed by category, so it holds at most one recorded item per makeup category. The
        /// constructor does not clear it, so its entries outlive any single GameData.
        /// </summary>
        private static Dictionary<AssetCategoryType, TallenorAssetData> listRecordMakupItemData = new Dictionary<AssetCategoryType, TallenorAssetData>();
        /// <summary>
        /// Created in InitSceneUIData and emptied by ClearRvRelease. AddRvGetButtonDatas keeps each
        /// id in it at most once.
        /// </summary>
        private List<string> listRvGetButtonDatas;
        #endregion

        #region Game Scene
        /// <summary>
        /// These two lists are created empty at the end of InitSceneUIData, so they are non-null
        /// but empty after construction. Nothing in this class adds to them.
        /// </summary>
        public List<AssetCategoryType> MakeupToolsRecordList;
        public List<string> MakeupToolsRecordNameList;

        //临床的检查项目状态
        private Dictionary<GameClinicItemId, bool> mItemIsCompleted;

        /// <summary>
        /// Backing fields for the cover and photo selection. The public properties write them and
        /// then dispatch signals, while initCoverShootData and resetCoverPhotoAttribute write them
        /// directly and dispatch nothing.
        /// </summary>
        private CoverIndex mCurSelectCoverIndex;
        private PhotoIndex mCurSelectPhotoIndex;
        /// <summary>
        /// Holds exactly three covers. getCurSelectCover indexes this dictionary directly, so any
        /// other CoverIndex value throws KeyNotFoundException.
        /// </summary>
        private Dictionary<CoverIndex, string> mCoverName;
        /// <summary>
        /// Holds one CoverPhotoAttribute for each of Photo0_ID, Photo1_ID and Photo2_ID.
        /// PhotoIndex.None has no entry, so every photo lookup made while None is selected throws.
        /// </summary>
        private Dictionary<PhotoIndex, CoverPhotoAttribute> mPhotos;

        public List<GameSceneId> sceneIdList = new List<GameSceneId>();
        private Dictionary<CoverIndex, string> mCoverShootFlurryName;

        //粉丝的等级
        private int[] GameFansLevelsNum;

        // 角色定义
        private string[] GamePlayersName;

        public bool isADPopupOpen = false;

        private ArrayList EnterTShowArr = new ArrayList();

        #endregion
        #region rv logic

        public bool isFristFlowOpenVideo = false;
        #endregion

        #region rating
        public int rateusSceneNumberLimit = 2;
        public bool isCanShowRateUs = true;
        /// <summary>
        /// Emptied by ClearRateusLimitData. Nothing in this class adds scenes to it.
        /// </summary>
        public List<GameSceneId> RateusSceneList = new List<GameSceneId>();
        #endregion
        #region  ranking scene page
        public bool isRankPopPlayerIconClick = false;
        public bool isRankDrop = false;
        #endregion

        public int sceneStarCount = 0;
        public int lastStarCount = 0;

        #region show scene
        public bool isEnteredShow = false;
        #endregion
        
        public bool isShowRankPar = false;
        
        /// <summary>
        /// Each Init call allocates its own tables, so the order matters mainly inside them:
        /// InitSpaData sets mRandPimplePos before its own InitSpaToolsData copies it. Field
        /// initializers, such as designFaceDataList and designFaceDataDic, run before this body,
        /// which is why InitRoleData can append to them. The injected signals are still null at
        /// this point, so initCoverShootData sets backing fields rather than the properties that
        /// dispatch.
        /// </summary>
        public GameData()
        {
            InitFansLevelsNum();
            InitProductsData();
            InitSceneData();
            InitSceneUIData();
            initCoverShootData();
            initTShowData();

            InitRoleData();
            InitSpaData();
            InitPhotoStudioData();
            InitMesssageData();
            InitDressCodesData();

            InitAudioData();

            InitScneneValueData();
            InitClinicData();
            InitHairData();
            InitShowData();
        }
        
        /// <summary>
        /// Maps animation names to fixed strings. Dictionary.Add throws ArgumentException on a
        /// repeated key, so each name must appear only once. Values may repeat, as they do for
        /// photo02 and face_see.
        /// </summary>
        private void InitAudioData()
        {
            dicCharacterAnimAudio = new Dictionary<string, string>();
            dicCharacterAnimAudio.Add("clothes_06_hair", "2.18");
            dicCharacterAnimAudio.Add("clothes_01", "2.19");
            dicCharacterAnimAudio.Add("clother_04", "2.20");
            dicCharacterAnimAudio.Add("reloading_manyi", "2.21");
            dicCharacterAnimAudio.Add("reloading_bumanyi", "2.29");


            dicCharacterAnimAudio.Add("photo01", "2.06");
            dicCharacterAnimAudio.Add("photo02", "2.07");
            dicCharacterAnimAudio.Add("photo03", "2.08");
            dicCharacterAnimAudio.Add("face_happylook", "2.01");
            dicCharacterAnimAudio.Add("face_sing", "2.30");
            dicCharacterAnimAudio.Add("face_look", "2.02");
            dicCharacterAnimAudio.Add("face_see", "2.07");
            dicCharacterAnimAudio.Add("face_hi", "2.06");
            dicCharacterAnimAudio.Add("face_perfume", "2.05");
            dicCharacterAnimAudio.Add("face_stream", "2.08");
            dicCharacterAnimAudio.Add("face_pain", "2.04");
            dicCharacterAnimAudio.Add("face_nod", "2.03");
        }

        /// <summary>
        /// Wraps the same lookup as GetCharacterAnimAudio in a list. A known name gives one element
        /// and an unknown name gives an empty list, not null. For example, "face_nod" returns a
        /// one-element list and "walk" returns an empty one.
        /// </summary>
        public List<string> GetCharacterAnimAudioList(string pTargetAnimName)
        {
            List<string> tmpStrList = new List<string>();
            if(dicCharacterAnimAudio.ContainsKey(pTargetAnimName))
            {
                tmpStrList.Add(dicCharacterAnimAudio[pTargetAnimName]);
            }
            return tmpStrList;
        }

        /// <summary>
        /// Uses ContainsKey and then the indexer, so an unknown name returns string.Empty instead
        /// of throwing. A null name still throws ArgumentNullException from the dictionary.
        /// </summary>
        public string GetCharacterAnimAudio(string pTargetAnimName)
        {
            return dicCharacterAnimAudio.ContainsKey(pTargetAnimName) == true ? dicCharacterAnimAudio[pTargetAnimName] : string.Empty;
        }

        /// <summary>
        /// Returns the live list, not a copy, so adding or removing entries changes the categories
        /// every caller sees.
        /// </summary>
        public List<TallenorUICategoryData> SceneUIBigCategoryGroup { get { return mSceneUIBigCategoryGroup; } }
        
        /// <summary>
        /// Builds 25 category descriptors in a fixed order: eight for Dress, nine for MakeUp and
        /// eight for Spa. Code that filters by targetSceneId sees them in this insertion order.
        /// Each entry is a new object, so editing one never affects another. The method also
        /// creates the rv-button id list and the two makeup-tool record lists.
        /// </summary>
        private void InitSceneUIData()
        {
            listRvGetButtonDatas = new List<string>();
            mSceneUIBigCategoryGroup = new List<TallenorUICategoryData>();
            TallenorUICategoryData tmpData = new TallenorUICategoryData();

            #region dress up

            // The Dress entries share 136x136 grid cells, a 5-unit vertical gap, character
            // position zero and no colour change. The first six use the same camera position, and
            // Hairdeco and Earrings use a different one.
            tmpData = new TallenorUICategoryData();
            tmpData.targetSceneId = GameSceneId.Dress;
            tmpData.categoryName = "Dressup_Leotards";
            tmpData.categoryPrefabName = "UIPrefabs/Dressup_Category_Trainingclothes";
            tmpData.itemPrefabName = "UIPrefabs/Dressup_Item_button";
            tmpData.assetCategoryTypes = new AssetCategoryType[] { AssetCategoryType.Dressup_Leotards };
            tmpData.itemGrideCellVec = new Vector2(136, 136);
            tmpData.itemGrideSpace = Vector2.up * 5;
            tmpData.cameraPos = new Vector3(-0.81f, 11.65f, 28.01f);
            tmpData.characterPos = Vector3.zero;
            tmpData.canChangeColor = false;
            mSceneUIBigCategoryGroup.Add(tmpData);

            tmpData = new TallenorUICategoryData();
            tmpData.targetSceneId = GameSceneId.Dress;
            tmpData.categoryName = "Dressup_Tutus";
            tmpData.categoryPrefabName = "UIPrefabs/Dressup_Category_Dress";
            tmpData.itemPrefabName = "UIPrefabs/Dressup_Item_button";
            tmpData.assetCategoryTypes = new AssetCategoryType[] { AssetCategoryType.Dressup_Tutus };
            tmpData.itemGrideCellVec = new Vector2(136, 136);
            tmpData.itemGrideSpace = Vector2.up * 5;
            tmpData.cameraPos = new Vector3(-0.81f, 11.65f, 28.01f);
            tmpData.characterPos = Vector3.zero;
            tmpData.canChangeColor = false;
            mSceneUIBigCategoryGroup.Add(tmpData);

            tmpData = new TallenorUICategoryData();
            tmpData.targetSceneId = GameSceneId.Dress;
            tmpData.categoryName = "Dressup_Skirts";
            tmpData.categoryPrefabName = "UIPrefabs/Dressup_Category_Skirt";
            tmpData.itemPrefabName = "UIPrefabs/Dressup_Item_button";
            tmpData.assetCategoryTypes = new AssetCategoryType[] { AssetCategoryType.Dressup_Skirts };
            tmpData.itemGrideCellVec = new Vector2(136, 136);
            tmpData.itemGrideSpace = Vector2.up * 5;
            tmpData.cameraPos = new Vector3(-0.81f, 11.65f, 28.01f);
            tmpData.characterPos = Vector3.zero;
            tmpData.canChangeColor = false;
            mSceneUIBigCategoryGroup.Add(tmpData);


            tmpData = new TallenorUICategoryData();
            tmpData.targetSceneId = GameSceneId.Dress;
            tmpData.categoryName = "Dressup_Tights";
            tmpData.categoryPrefabName = "UIPrefabs/Dressup_Category_Trousers";
            tmpData.itemPrefabName = "UIPrefabs/Dressup_Item_button";
            tmpData.assetCategoryTypes = new AssetCategoryType[] { AssetCategoryType.Dressup_Tights };
            tmpData.itemGrideCellVec = new Vector2(136, 136);
            tmpData.itemGrideSpace = Vector2.up * 5;
            tmpData.cameraPos = new Vector3(-0.81f, 11.65f, 28.01f);
            tmpData.characterPos = Vector3.zero;
            tmpData.canChangeColor = false;
            mSceneUIBigCategoryGroup.Add(tmpData);

            tmpData = new TallenorUICategoryData();
            tmpData.targetSceneId = GameSceneId.Dress;
            tmpData.categoryName = "Dressup_Ring";
            tmpData.categoryPrefabName = "UIPrefabs/Dressup_Category_Ring";
            tmpData.itemPrefabName = "UIPrefabs/Dressup_Item_button";
            tmpData.assetCategoryTypes = new AssetCategoryType[] { AssetCategoryType.Dressup_Ring };
            tmpData.itemGrideCellVec = new Vector2(136, 136);
            tmpData.itemGrideSpace = Vector2.up * 5;
            tmpData.cameraPos = new Vector3(-0.81f, 11.65f, 28.01f);
            tmpData.characterPos = Vector3.zero;
            tmpData.canChangeColor = false;
            mSceneUIBigCategoryGroup.Add(tmpData);

            tmpData = new TallenorUICategoryData();
            tmpData.targetSceneId = GameSceneId.Dress;
            tmpData.categoryName = "Dressup_Shoes";
            tmpData.categoryPrefabName = "UIPrefabs/Dressup_Category_Shoes";
            tmpData.itemPrefabName = "UIPrefabs/Dressup_Item_button";
            tmpData.assetCategoryTypes = new AssetCategoryType[] { AssetCategoryType.Dressup_Shoes };
            tmpData.itemGrideCellVec = new Vector2(136, 136);
            tmpData.itemGrideSpace = Vector2.up * 5;
            tmpData.cameraPos = new Vector3(-0.81f, 11.65f, 28.01f);
            tmpData.characterPos = Vector3.zero;
            tmpData.canChangeColor = false;
            mSceneUIBigCategoryGroup.Add(tmpData);

            tmpData = new TallenorUICategoryData();
            tmpData.targetSceneId = GameSceneId.Dress;
            tmpData.categoryName = "Dressup_Hairdeco";
            tmpData.categoryPrefabName = "UIPrefabs/Dressup_Category_Hairstyle";
            tmpData.itemPrefabName = "UIPrefabs/Dressup_Item_button";
            tmpData.assetCategoryTypes = new AssetCategoryType[] { AssetCategoryType.Dressup_Hairdeco };
            tmpData.itemGrideCellVec = new Vector2(136, 136);
            tmpData.itemGrideSpace = Vector2.up * 5;
            tmpData.cameraPos = new Vector3(0.96f, 11.65f, 13.65f);
            tmpData.characterPos = Vector3.zero;
            tmpData.canChangeColor = false;
            mSceneUIBigCategoryGroup.Add(tmpData);

            tmpData = new TallenorUICategoryData();
            tmpData.targetSceneId = GameSceneId.Dress;
            tmpData.categoryName = "Dressup_Earrings";
            tmpData.categoryPrefabName = "UIPrefabs/Dressup_Category_Ornaments";
            tmpData.itemPrefabName = "UIPrefabs/Dressup_Item_button";
            // This single tab covers three asset category types, so items of all three appear
            // under one category name.
            tmpData.assetCategoryTypes = new AssetCategoryType[] { AssetCategoryType.Dressup_Earrings, AssetCategoryType.Dressup_Necklace, AssetCategoryType.Dressup_Gloves };
            tmpData.itemGrideCellVec = new Vector2(136, 136);
            tmpData.itemGrideSpace = Vector2.up * 5;
            tmpData.cameraPos = new Vector3(0.96f, 11.65f, 13.65f);
            tmpData.characterPos = Vector3.zero;
            tmpData.canChangeColor = false;
            mSceneUIBigCategoryGroup.Add(tmpData);

            #endregion

            #region MakeUp
            // The MakeUp entries use 164-wide cells, a 20-unit vertical gap, an x offset of -7,
            // and the same camera position and a view of 30. GetCategoryTypeCamPos and
            // GetCategoryTypeCamView return these same values for eyebrow, eyecolor, eyelash and
            // painting. Lipstick and Lipgloss below shorten the cell height from 150 to 120.
            tmpData = new TallenorUICategoryData();
            tmpData.targetSceneId = GameSceneId.MakeUp;
            tmpData.categoryName = "Makeup_Eyebrow";
            tmpData.categoryPrefabName = "UIPrefabs/Makeup_Category_EyeBrow";
            tmpData.itemPrefabName = "UIPrefabs/Makeup_Click_Item_Prefab";
            tmpData.assetCategoryTypes = new AssetCategoryType[] { AssetCategoryType.Makeup_Eyebrow };
            tmpData.itemGrideCellVec = new Vector2(164, 150);
            tmpData.itemGrideSpace = Vector2.up * 20;
            tmpData.itemGrideX = -7;
            tmpData.cameraPos = new Vector3(-0.08f, 1.13f, 0.6f);
            tmpData.cameraView = 30f;
            tmpData.characterPos = Vector3.zero;
            tmpData.canChangeColor = false;
            mSceneUIBigCategoryGroup.Add(tmpData);



            tmpData = new TallenorUICategoryData();
            tmpData.targetSceneId = GameSceneId.MakeUp;
            tmpData.categoryName = "Makeup_EyeShadow";
            tmpData.categoryPrefabName = "UIPrefabs/Makeup_Category_EyeShadow";
            tmpData.itemPrefabName = "UIPrefabs/Makeup_Drag_Item_Prefab";
            tmpData.assetCategoryTypes = new AssetCategoryType[] { AssetCategoryType.Makeup_EyeShadow };
            tmpData.itemGrideCellVec = new Vector2(164, 150);
            tmpData.itemGrideSpace = Vector2.up * 20;
            tmpData.itemGrideX = -7;
            tmpData.cameraPos = new Vector3(-0.08f, 1.13f, 0.6f);
            tmpData.cameraView = 30f;
            tmpData.characterPos = Vector3.zero;
            tmpData.canChangeColor = false;
            mSceneUIBigCategoryGroup.Add(tmpData);

            tmpData = new TallenorUICategoryData();
            tmpData.targetSceneId = GameSceneId.MakeUp;
            tmpData.categoryName = "Makeup_Lipstick";
            tmpData.categoryPrefabName = "UIPrefabs/Makeup_Category_Lipstick";
            tmpData.itemPrefabName = "UIPrefabs/Makeup_Drag_Item_Prefab";
            tmpData.assetCategoryTypes = new AssetCategoryType[] { AssetCategoryType.Makeup_Lipstick };
            tmpData.itemGrideCellVec = new Vector2(164, 120);
            tmpData.itemGrideSpace = Vector2.up * 20;
            tmpData.itemGrideX = -7;
            tmpData.cameraPos = new Vector3(-0.08f, 1.13f, 0.6f);
            tmpData.cameraView = 30f;
            tmpData.characterPos = Vector3.zero;
            tmpData.canChangeColor = false;
            mSceneUIBigCategoryGroup.Add(tmpData);

            tmpData = new TallenorUICategoryData();
            tmpData.targetSceneId = GameSceneId.MakeUp;
            tmpData.categoryName = "Makeup_Lipgloss";
            tmpData.categoryPrefabName = "UIPrefabs/Makeup_Category_Lipgloss";
            tmpData.itemPrefabName = "UIPrefabs/Makeup_LipGloss_Drag_Item_Prefab";
            tmpData.assetCategoryTypes = new AssetCategoryType[] { AssetCategoryType.Makeup_Lipgloss };
            tmpData.itemGrideCellVec = new Vector2(164, 120);
            tmpData.itemGrideSpace = Vector2.up * 20;
            tmpData.itemGrideX = -7;
            tmpData.cameraPos = new Vector3(-0.08f, 1.13f, 0.6f);
            tmpData.cameraView = 30f;
            tmpData.characterPos = Vector3.zero;
            tmpData.canChangeColor = false;
            mSceneUIBigCategoryGroup.Add(tmpData);

            tmpData = new TallenorUICategoryData();
            tmpData.targetSceneId = GameSceneId.MakeUp;
            tmpData.categoryName = "Makeup_Eyelash";
            tmpData.categoryPrefabName = "UIPrefabs/Makeup_Category_EyeLash";
            tmpData.itemPrefabName = "UIPrefabs/Makeup_Click_Item_Prefab";
            tmpData.assetCategoryTypes = new AssetCategoryType[] { AssetCategoryType.Makeup_Eyelash };
            tmpData.itemGrideCellVec = new Vector2(164, 150);
            tmpData.itemGrideSpace = Vector2.up * 20;
            tmpData.itemGrideX = -7;
            tmpData.cameraPos = new Vector3(-0.08f, 1.13f, 0.6f);
            tmpData.cameraView = 30f;
            tmpData.characterPos = Vector3.zero;
            tmpData.canChangeColor = false;
            mSceneUIBigCategoryGroup.Add(tmpData);

            tmpData = new TallenorUICategoryData();
            tmpData.targetSceneId = GameSceneId.MakeUp;
            // Eyeline uses wider 240x110 cells and does not set itemGrideX, so that field keeps
            // the value a new TallenorUICategoryData has.
            tmpData.categoryName = "Makeup_Eyeline";
            tmpData.categoryPrefabName = "UIPrefabs/Makeup_Category_EyeLine";
            tmpData.itemPrefabName = "UIPrefabs/Makeup_Drag_Item_Prefab";
            tmpData.assetCategoryTypes = new AssetCategoryType[] { AssetCategoryType.Makeup_Eyeline };
            tmpData.itemGrideCellVec = new Vector2(240, 110);
            tmpData.itemGrideSpace = Vector2.up * 20;
            tmpData.cameraPos = new Vector3(-0.08f, 1.13f, 0.6f);
            tmpData.cameraView = 30f;
            tmpData.characterPos = Vector3.zero;
            tmpData.canChangeColor = false;
            mSceneUIBigCategoryGroup.Add(tmpData);

            tmpData = new TallenorUICategoryData();
            tmpData.targetSceneId = GameSceneId.MakeUp;
            tmpData.categoryName = "Makeup_Eyecolor";
            tmpData.categoryPrefabName = "UIPrefabs/Makeup_Category_EyeColor";
            tmpData.itemPrefabName = "UIPrefabs/Makeup_Click_Item_Prefab";
            tmpData.assetCategoryTypes = new AssetCategoryType[] { AssetCategoryType.Makeup_Eyecolor };
            tmpData.itemGrideCellVec = new Vector2(164, 150);
            tmpData.itemGrideSpace = Vector2.up * 20;
            tmpData.itemGrideX = -7;
            tmpData.cameraPos = new Vector3(-0.08f, 1.13f, 0.6f);
            tmpData.cameraView = 30f;
            tmpData.characterPos = Vector3.zero;
            tmpData.canChangeColor = false;
            mSceneUIBigCategoryGroup.Add(tmpData);

            tmpData = new TallenorUICategoryData();
            tmpData.targetSceneId = GameSceneId.MakeUp;
            tmpData.categoryName = "Makeup_Cheek";
            tmpData.categoryPrefabName = "UIPrefabs/Makeup_Category_Cheek";
            tmpData.itemPrefabName = "UIPrefabs/Makeup_Drag_Item_Prefab";
            tmpData.assetCategoryTypes = new AssetCategoryType[] { AssetCategoryType.Makeup_Cheek };
            tmpData.itemGrideCellVec = new Vector2(164, 150);
            tmpData.itemGrideSpace = Vector2.up * 20;
            tmpData.itemGrideX = -7;
            tmpData.cameraPos = new Vector3(-0.08f, 1.13f, 0.6f);
            tmpData.cameraView = 30f;
            tmpData.characterPos = Vector3.zero;
            tmpData.canChangeColor = false;
            mSceneUIBigCategoryGroup.Add(tmpData);

            tmpData = new TallenorUICategoryData();
            tmpData.targetSceneId = GameSceneId.MakeUp;
            tmpData.categoryName = "Makeup_Painting";
            tmpData.categoryPrefabName = "UIPrefabs/Makeup_Category_Paintting";
            tmpData.itemPrefabName = "UIPrefabs/Makeup_Painting_Item_Prefab";
            tmpData.assetCategoryTypes = new AssetCategoryType[] { AssetCategoryType.Makeup_Painting };
            tmpData.itemGrideCellVec = new Vector2(164, 150);
            tmpData.itemGrideSpace = Vector2.up * 20;
            tmpData.itemGrideX = -7;
            tmpData.cameraPos = new Vector3(-0.08f, 1.13f, 0.6f);
            tmpData.cameraView = 30f;
            tmpData.characterPos = Vector3.zero;
            tmpData.canChangeColor = false;
            mSceneUIBigCategoryGroup.Add(tmpData);
            #endregion

            #region Spa
            // The Spa entries set only the scene, name, category prefab and asset types. The item
            // prefab, grid, camera and colour fields keep whatever a new TallenorUICategoryData
            // holds.
            tmpData = new TallenorUICategoryData();
            tmpData.targetSceneId = GameSceneId.Spa;
            tmpData.categoryName = "Spa_Cleanser";
            tmpData.categoryPrefabName = "UIPrefabs/Spa_Category_Cleanser";
            tmpData.assetCategoryTypes = new AssetCategoryType[] { AssetCategoryType.Spa_Cleanser };
            mSceneUIBigCategoryGroup.Add(tmpData);

            tmpData = new TallenorUICategoryData();
            tmpData.targetSceneId = GameSceneId.Spa;
            tmpData.categoryName = "Spa_Mask";
            tmpData.categoryPrefabName = "UIPrefabs/Spa_Category_Mask";
            tmpData.assetCategoryTypes = new AssetCategoryType[] { AssetCategoryType.Spa_Mask };
            mSceneUIBigCategoryGroup.Add(tmpData);

            tmpData = new TallenorUICategoryData();
            tmpData.targetSceneId = GameSceneId.Spa;
            tmpData.categoryName = "Spa_Pimple";
            tmpData.categoryPrefabName = "UIPrefabs/Spa_Category_Pimple";
            tmpData.assetCategoryTypes = new AssetCategoryType[] { AssetCategoryType.Spa_Pimple };
            mSceneUIBigCategoryGroup.Add(tmpData);

            tmpData = new TallenorUICategoryData();
            tmpData.targetSceneId = GameSceneId.Spa;
            tmpData.categoryName = "Spa_Nosestrip";
            tmpData.categoryPrefabName = "UIPrefabs/Spa_Category_Nosestrip";
            tmpData.assetCategoryTypes = new AssetCategoryType[] { AssetCategoryType.Spa_Nosestrip };
            mSceneUIBigCategoryGroup.Add(tmpData);

            tmpData = new TallenorUICategoryData();
            tmpData.targetSceneId = GameSceneId.Spa;
            tmpData.categoryName = "Spa_Steam";
            tmpData.categoryPrefabName = "UIPrefabs/Spa_Category_Steam";
            tmpData.assetCategoryTypes = new AssetCategoryType[] { AssetCategoryType.Spa_Steam };
            mSceneUIBigCategoryGroup.Add(tmpData);

            tmpData = new TallenorUICategoryData();
            tmpData.targetSceneId = GameSceneId.Spa;
            tmpData.categoryName = "Spa_Pouch";
            tmpData.categoryPrefabName = "UIPrefabs/Spa_Category_Pouch";
            tmpData.assetCategoryTypes = new AssetCategoryType[] { AssetCategoryType.Spa_Pouch };
            mSceneUIBigCategoryGroup.Add(tmpData);

            tmpData = new TallenorUICategoryData();
            tmpData.targetSceneId = GameSceneId.Spa;
            tmpData.categoryName = "Spa_Concealer";
            tmpData.categoryPrefabName = "UIPrefabs/Spa_Category_Concealer";
            tmpData.assetCategoryTypes = new AssetCategoryType[] { AssetCategoryType.Spa_Concealer };
            mSceneUIBigCategoryGroup.Add(tmpData);

            tmpData = new TallenorUICategoryData();
            tmpData.targetSceneId = GameSceneId.Spa;
            tmpData.categoryName = "Spa_Perfume";
            tmpData.categoryPrefabName = "UIPrefabs/Spa_Category_Perfume";
            tmpData.assetCategoryTypes = new AssetCategoryType[] { AssetCategoryType.Spa_Perfume };
            mSceneUIBigCategoryGroup.Add(tmpData);
            #endregion


            MakeupToolsRecordList = new List<AssetCategoryType>();
            MakeupToolsRecordNameList = new List<string>();
        }

        /// <summary>
        /// Starts from a default position and switches to a second one only for the four listed
        /// categories. For example, Makeup_Eyelash returns (-0.08, 1.13, 0.6), while
        /// Makeup_Lipstick or any Dress category falls through and returns (-0.057, 1.08, 0.5).
        /// </summary>
        public Vector3 GetCategoryTypeCamPos(AssetCategoryType pTargetType)
        {
            Vector3 tmpPos = new Vector3(-0.057f, 1.08f, 0.5f);
            switch(pTargetType)
            {
                case AssetCategoryType.Makeup_Eyebrow:      // 眉毛
				case AssetCategoryType.Makeup_Eyecolor:     // 眼睛颜色
				case AssetCategoryType.Makeup_Eyelash:      // 睫毛
				case AssetCategoryType.Makeup_Painting:     // Hello Kitty
				{
                    tmpPos = new Vector3(-0.08f,1.13f,0.6f);
                }
                break;
            }
            return tmpPos;
        }
        /// <summary>
        /// Works like GetCategoryTypeCamPos but for the view value. The four listed categories
        /// return 30 and every other category returns 27. For example, Makeup_Painting gives 30 and
        /// Makeup_Cheek gives 27.
        /// </summary>
        public float GetCategoryTypeCamView(AssetCategoryType pTargetType)
        {
            float tmpView = 27f;
            switch(pTargetType)
            {
                case AssetCategoryType.Makeup_Eyebrow:      // 眉毛
				case AssetCategoryType.Makeup_Eyecolor:     // 眼睛颜色
				case AssetCategoryType.Makeup_Eyelash:      // 睫毛
				case AssetCategoryType.Makeup_Painting:     // Hello Kitty
				{
                    tmpView = 30f;
                }
                break;
            }
            return tmpView;
        }


        /// <summary>
        /// Replaces any earlier record for the same category, so the last call wins. For example,
        /// adding item A and then item B for Makeup_Lipstick leaves only B. Because the dictionary
        /// is static, the record is shared by every GameData instance.
        /// </summary>
        public void AddRecordMakupItemData(AssetCategoryType pType,TallenorAssetData pData)
        {
            if (listRecordMakupItemData.ContainsKey(pType))
            {
                listRecordMakupItemData.Remove(pType);
            }
            listRecordMakupItemData.Add(pType, pData);
        }

        /// <summary>
        /// Removes by category alone and does not compare pData with the stored item. A category
        /// with no record is a no-op.
        /// </summary>
        public void RemoveRecordMakupItemData(AssetCategoryType pType, TallenorAssetData pData)
        {
            if (listRecordMakupItemData.ContainsKey(pType))
            {
                listRecordMakupItemData.Remove(pType);
            }
        }

        public string lastPaintingData { get; set; }


        /// <summary>
        /// Returns early for an id that is already present, which keeps the list free of
        /// duplicates. Both checks are linear scans of a List.
        /// </summary>
        public void AddRvGetButtonDatas(string pTargetId)
        {
            if(listRvGetButtonDatas.Contains(pTargetId))
            {
                return;
            }
            listRvGetButtonDatas.Add(pTargetId);
        }


        /// <summary>
        /// True only for ids added since the last ClearRvRelease.
        /// </summary>
        public bool GetExistRvButtonData(string pTargetId)
        {
            return listRvGetButtonDatas.Contains(pTargetId);
        }

        public void ClearRvRelease()
        {
            listRvGetButtonDatas.Clear();
        }

        #region Clinic
        /// <summary>
        /// Sets all eight clinic items to not completed. The method is public, so calling it again
        /// replaces the dictionary and resets every item to false.
        /// </summary>
        public void InitClinicData()
        {
            mItemIsCompleted = new Dictionary<GameClinicItemId, bool>();
            mItemIsCompleted.Add(GameClinicItemId.Injector, false);
            mItemIsCompleted.Add(GameClinicItemId.Corron, false);
            mItemIsCompleted.Add(GameClinicItemId.IceBag, false);
            mItemIsCompleted.Add(GameClinicItemId.Perspective, false);
            mItemIsCompleted.Add(GameClinicItemId.Pill, false);
            mItemIsCompleted.Add(GameClinicItemId.Spray, false);
            mItemIsCompleted.Add(GameClinicItemId.Stethoscope, false);
            mItemIsCompleted.Add(GameClinicItemId.Termomete, false);
        }

        /// <summary>
        /// Reads through the indexer, so an id outside the eight seeded ones throws
        /// KeyNotFoundException.
        /// </summary>
        public bool GetClinicItemState(GameClinicItemId itemId)
        {
            return mItemIsCompleted[itemId];
        }

        /// <summary>
        /// Indexer assignment adds a missing key instead of throwing, so after this call any id can
        /// be read by GetClinicItemState.
        /// </summary>
        public void SetClinicItemState(GameClinicItemId itemId, bool state)
        {
            mItemIsCompleted[itemId] = state;
        }
        #endregion


        #region MakeUp Data
        /// <summary>
        /// These are filled by the injection framework after construction and are null until then.
        /// The CurSelectCoverIndex and CurSelectPhotoIndex setters and setCoverPhotoAttribute
        /// dispatch through them.
        /// </summary>
        [Inject]
        public SelectCoverChangeSignal mSelectCoverChangeSingnal { get; set; }
        [Inject]
        public SelectPhotoChangeSignal mSelectPhotoChangeSingnal { get; set; }
        [Inject]
        public PhotoSpriteChangeSingnal mPhotoSpriteChangeSingnal { get; set; }
        /// <summary>
        /// Starts with the first cover selected and no photo selected (None). Each of the three
        /// covers gets a path string and a second name that getCurSelectCoverFlurryName returns.
        /// Each photo slot gets its own CoverPhotoAttribute, built with that slot's index.
        /// </summary>
        public void initCoverShootData()
        {
            mCurSelectCoverIndex = CoverIndex.Visionplay_ID;
            mCurSelectPhotoIndex = PhotoIndex.None;
            loadCoverShootData();

            mCoverName = new Dictionary<CoverIndex, string>();
            mCoverName.Add(CoverIndex.Visionplay_ID, "CoverShoot/photo_cover1");
            mCoverName.Add(CoverIndex.Ella_ID, "CoverShoot/photo_cover2");
            mCoverName.Add(CoverIndex.TallenorBook_ID, "CoverShoot/photo_cover3");

            mCoverShootFlurryName = new Dictionary<CoverIndex, string>();
            mCoverShootFlurryName.Add(CoverIndex.Visionplay_ID, "Black_Magazine");
            mCoverShootFlurryName.Add(CoverIndex.Ella_ID, "Pink_Magazine");
            mCoverShootFlurryName.Add(CoverIndex.TallenorBook_ID, "Blue_Magazine");

            mPhotos = new Dictionary<PhotoIndex, CoverPhotoAttribute>();
            CoverPhotoAttribute p0 = new CoverPhotoAttribute(PhotoIndex.Photo0_ID);
            mPhotos.Add(PhotoIndex.Photo0_ID, p0);
            CoverPhotoAttribute p1 = new CoverPhotoAttribute(PhotoIndex.Photo1_ID);
            mPhotos.Add(PhotoIndex.Photo1_ID, p1);
            CoverPhotoAttribute p2 = new CoverPhotoAttribute(PhotoIndex.Photo2_ID);
            mPhotos.Add(PhotoIndex.Photo2_ID, p2);
        }

        public void loadCoverShootData()
        {    
        }

        private void saveCurSelectCoverIndex()
        {
            
        }
        /// <summary>
        /// The setter stores the value and then dispatches it, even when the new value equals the
        /// old one. For example, setting Ella_ID twice dispatches Ella_ID twice, and listeners read
        /// the value passed in the dispatch.
        /// </summary>
        public CoverIndex CurSelectCoverIndex
        {
            get
            {
                return mCurSelectCoverIndex;
            }
            set
            {
                mCurSelectCoverIndex = value;
                this.saveCurSelectCoverIndex();

                mSelectCoverChangeSingnal.Dispatch(mCurSelectCoverIndex);
            }
        }

        /// <summary>
        /// Same pattern as CurSelectCoverIndex: store, then dispatch. Setting None is allowed here,
        /// but the getCurPhoto* methods then throw.
        /// </summary>
        public PhotoIndex CurSelectPhotoIndex
        {
            get
            {
                return mCurSelectPhotoIndex;
            }
            set
            {
                mCurSelectPhotoIndex = value;
                this.saveCurSelectPhotoIndex();

                mSelectPhotoChangeSingnal.Dispatch(mCurSelectPhotoIndex);
            }
        }

        private void saveCurSelectPhotoIndex()
        {
        }

        public string getCurSelectCover()
        {
            return mCoverName[mCurSelectCoverIndex];
        }

        /// <summary>
        /// Reads the same current cover as getCurSelectCover, but from the second name table.
        /// </summary>
        public string getCurSelectCoverFlurryName()
        {
            return mCoverShootFlurryName[mCurSelectCoverIndex];
        }


        public void setPhotoName(PhotoIndex pPhotoIndex, string pName)
        {

        }
        /// <summary>
        /// Updates the stored attribute object in place, then dispatches the index and the sprite,
        /// so listeners receive the new sprite directly. Only Photo0_ID to Photo2_ID are valid; any
        /// other index throws before the dispatch.
        /// </summary>
        public void setCoverPhotoAttribute(PhotoIndex pPhotoIndex, Sprite pPhotoSprite, string pPhotoPath)
        {
            mPhotos[pPhotoIndex].setAttribute(pPhotoIndex, pPhotoSprite, pPhotoPath);

            mPhotoSpriteChangeSingnal.Dispatch(pPhotoIndex, pPhotoSprite);
        }

        /// <summary>
        /// The selected photo starts as None, which has no entry. A photo must be selected, or
        /// resetCoverPhotoAttribute called, before this returns instead of throwing.
        /// </summary>
        public Sprite getCurPhotoSprite()
        {
            return getPhotoSprite(mCurSelectPhotoIndex);
        }

        public Sprite getPhotoSprite(PhotoIndex pPhotoIndex)
        {
            return (mPhotos[pPhotoIndex].PhotoSprite);
        }
        /// <summary>
        /// Has the same precondition as getCurPhotoSprite: the selected photo index must be one of
        /// the three stored slots.
        /// </summary>
        public string getCurPhotoPath()
        {
            return mPhotos[mCurSelectPhotoIndex].PhotoPath;
        }

        /// <summary>
        /// Sets both selections directly, so no change signals are sent. Unlike initCoverShootData,
        /// it selects Photo0_ID rather than None, so the getCurPhoto* methods work afterwards. All
        /// three attribute objects are then reset.
        /// </summary>
        public void resetCoverPhotoAttribute()
        {
            mCurSelectPhotoIndex = PhotoIndex.Photo0_ID;
            mCurSelectCoverIndex = CoverIndex.Visionplay_ID;
            mPhotos[PhotoIndex.Photo0_ID].resetAttribute();
            mPhotos[PhotoIndex.Photo1_ID].resetAttribute();
            mPhotos[PhotoIndex.Photo2_ID].resetAttribute();
        }
        
        
        #endregion

        public bool AppIsNewInstalled { get; set; }
        
        #region Fans Level implements
        /// <summary>
        /// Fills two parallel arrays of 20 entries, both indexed by level. The thresholds rise from
        /// 0 to 110200. For example, level 2 gives a threshold of 2900 and the third name in the
        /// name array.
        /// </summary>
        private void InitFansLevelsNum()
        {
            GamePlayersName = new string[]{"Tallenor", "Blanche", "Judy", "Cherry", "Wendy", "Jane", "Grace", "Julie", "Alisa", "Iris",
									"Lisa", "Kitty", "Carry", "Emily", "Alice", "Daisy", "Mia", "Sophie", "Mary", "Isabella"};
            GameFansLevelsNum = new int[]{0, 400, 2900, 5800, 8700, 11600, 14500, 17400, 20300, 23200, 26100, 31900, 37700, 43500, 49300, 58000, 66700, 78300, 89900, 110200};

		}

        /// <summary>
        /// Valid levels are 0 to 19. An out-of-range value is logged with Debug.LogError before the
        /// array is indexed.
        /// </summary>
        public int getLevelNum(int pLevel)
        {
            if (pLevel < 0 || pLevel >= GameFansLevelsNum.Length)
            {
                Debug.LogError("getLevelNum -> pLevel is Illegal");
            }
            return GameFansLevelsNum[pLevel];
        }

        /// <summary>
        /// Returns 20, the length of the threshold array. GamePlayersName has the same length.
        /// </summary>
        public int getLevelCount()
        {
            return GameFansLevelsNum.Length;
        }

        /// <summary>
        /// The range check uses the threshold array's length but indexes the name array. This works
        /// because both arrays hold 20 entries, so the two must be kept the same length.
        /// </summary>
        public string getPlayerName(int pLevel)
        {
            if (pLevel < 0 || pLevel >= GameFansLevelsNum.Length)
            {
                Debug.LogError("getPlayerName -> pLevel is Illegal");
            }
            return GamePlayersName[pLevel];
        }

        #endregion

        #region Scene Value Data
        private Dictionary<GameSceneId, float> dicGameSceneValue;

        /// <summary>
        /// Seeds Restaurant, Clinic and HairSalon with 0. Other scenes get an entry the first time
        /// AddSceneValue or SetSceneValue touches them.
        /// </summary>
        private void InitScneneValueData()
        {
            dicGameSceneValue = new Dictionary<GameSceneId, float>();
            dicGameSceneValue.Add(GameSceneId.Restaurant, 0);
            dicGameSceneValue.Add(GameSceneId.Clinic, 0);
            dicGameSceneValue.Add(GameSceneId.HairSalon, 0);
        }

        /// <summary>
        /// A scene with no entry returns 0, the same as a seeded scene, so callers cannot tell the
        /// two apart.
        /// </summary>
        public float GetSceneValue (GameSceneId productId)
        {
            float value;
            if (dicGameSceneValue.TryGetValue (productId, out value)) {
                return value;
            }
            return 0;
        }

        /// <summary>
        /// Accumulates the value. For example, Restaurant starts at 0, becomes 1.5 after adding
        /// 1.5, then 3.5 after adding 2. A missing scene is inserted with the given value as its
        /// starting total.
        /// </summary>
        public void AddSceneValue(GameSceneId productId, float value)
        {
            if (dicGameSceneValue.ContainsKey(productId))
            {
                dicGameSceneValue[productId] = dicGameSceneValue[productId] + value;
            }
            else
            {
                dicGameSceneValue.Add(productId, value);
            }
        }

        /// <summary>
        /// Overwrites the stored value, or inserts it if the scene has no entry, and discards any
        /// accumulated total.
        /// </summary>
        public void SetSceneValue(GameSceneId productId, float value)
        {
            if(dicGameSceneValue.ContainsKey(productId))
            {
                dicGameSceneValue[productId] = value;
            }
            else
            {
                dicGameSceneValue.Add(productId, value);
            }
        }
        #endregion

        #region Scene Data
        public GameSceneId currentSceneId {get; set;}
        public GameSceneId lastSceneId {get; set;}
        /// <summary>
        /// Maps twelve scene ids to scene name strings; for example, Dress maps to "Dressup". It
        /// also sets currentSceneId to CoverPage, so that is the current scene right after
        /// construction.
        /// </summary>
        private void InitSceneData()
        {
            targetSceneName = new Dictionary<GameSceneId, string>();
            targetSceneName.Add(GameSceneId.CoverPage, "CoverPage");
            targetSceneName.Add(GameSceneId.Map, "Map");
            targetSceneName.Add(GameSceneId.Dress, "Dressup");
            targetSceneName.Add(GameSceneId.MakeUp, "MakeUp");
            targetSceneName.Add(GameSceneId.Spa, "Spa");
            targetSceneName.Add(GameSceneId.PhotoStudio, "PhotoStudio");
            targetSceneName.Add(GameSceneId.HairSalon, "HairSalon");
            targetSceneName.Add(GameSceneId.Clinic, "Clinic");
            targetSceneName.Add(GameSceneId.Restaurant, "Restaurant");
            targetSceneName.Add(GameSceneId.TrainingRoom, "TrainingRoom");
            targetSceneName.Add(GameSceneId.Show, "Show");
            targetSceneName.Add(GameSceneId.Home, "Home");
            currentSceneId = GameSceneId.CoverPage;
        }

        private Dictionary<GameSceneId, string> targetSceneName; 
        /// <summary>
        /// An unmapped scene id returns string.Empty. Show is routed through GetTShowSceneName,
        /// which returns the same "Show" string stored in the table.
        /// </summary>
        public string GetSceneName(GameSceneId pTargetSceneId)
        {
            string tmpStr = targetSceneName.ContainsKey(pTargetSceneId) == true ? targetSceneName[pTargetSceneId] : string.Empty;
            if(pTargetSceneId == GameSceneId.Show)
            {
                return GetTShowSceneName();
            }
            return tmpStr;
        }

        string GetTShowSceneName()
        {
            return "Show";
        }
        public bool isLimitShowScene = false;
        #endregion

        #region Purchase Data
        /// <summary>
        /// Stores bundle ids for nine products. The price table starts empty and is filled only by
        /// AddProductPrice. Nine scenes are mapped to a product: five of them (MakeUp, Dress,
        /// Restaurant, HairSalon, Home) to AllItems, and Show to UltimateDance.
        /// </summary>
        private void InitProductsData()
        {
            dicGameProductIds = new Dictionary<GameProductId, string>();
            dicGameProductIds.Add(GameProductId.FullVersion, "com.zenmenia.cocoballerina.fullversion");
            dicGameProductIds.Add(GameProductId.Spa, "com.zenmenia.cocoballerina.spa");
            dicGameProductIds.Add(GameProductId.Photo, "com.zenmenia.cocoballerina.photo");
            dicGameProductIds.Add(GameProductId.AllItems, "com.zenmenia.cocoballerina.allitems");
            dicGameProductIds.Add(GameProductId.NoAds, "com.zenmenia.cocoballerina.noads");
            dicGameProductIds.Add(GameProductId.Clinic, "com.zenmenia.cocoballerina.doctor");
            dicGameProductIds.Add(GameProductId.DanceTime, "com.zenmenia.cocoballerina.dancetime");
            dicGameProductIds.Add(GameProductId.UltimateDance, "com.zenmenia.cocoballerina.ultimatedance");
            dicGameProductIds.Add(GameProductId.DanceMoves, "com.zenmenia.cocoballerina.dancemoves");

            dicGameProductPrices = new Dictionary<GameProductId, string>();

            sceneIdMappingProductId = new Dictionary<GameSceneId, GameProductId>();

            sceneIdMappingProductId.Add(GameSceneId.PhotoStudio, GameProductId.Photo);
            sceneIdMappingProductId.Add(GameSceneId.Spa, GameProductId.Spa);
            sceneIdMappingProductId.Add(GameSceneId.Clinic, GameProductId.Clinic);
            sceneIdMappingProductId.Add(GameSceneId.MakeUp, GameProductId.AllItems);
            sceneIdMappingProductId.Add(GameSceneId.Dress, GameProductId.AllItems);
            sceneIdMappingProductId.Add(GameSceneId.Show, GameProductId.UltimateDance);
            sceneIdMappingProductId.Add(GameSceneId.Restaurant, GameProductId.AllItems);
            sceneIdMappingProductId.Add(GameSceneId.HairSalon, GameProductId.AllItems);
            sceneIdMappingProductId.Add(GameSceneId.Home, GameProductId.AllItems);
        }

        private Dictionary<GameProductId, string> dicGameProductIds;
        private Dictionary<GameSceneId, GameProductId> sceneIdMappingProductId;
        public GameProductId LimitShowSceneProductId { get; set; }
        /// <summary>
        /// Scenes with no mapping, such as CoverPage, Map or TrainingRoom, fall back to
        /// GameProductId.NoAds.
        /// </summary>
        public GameProductId SceneMiniStoreMappingProduct(GameSceneId pId)
        {
            if(sceneIdMappingProductId.ContainsKey(pId))
            {
                return sceneIdMappingProductId[pId];
            }
            return GameProductId.NoAds;
        }

        /// <summary>
        /// Gets the product bundle identifier identifier.
        /// </summary>
        /// <returns>The product bundle identifier identifier.</returns>
        /// <param name="productId">Product identifier.</param>
        public string GetProductBundleIdentifier (GameProductId productId)
        {
            // Uses a single TryGetValue lookup. An unknown product returns string.Empty.
            string bundleId;
            if (dicGameProductIds.TryGetValue (productId, out bundleId)) {
                return bundleId;
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the live dictionary, so changes made by a caller alter the ids that
        /// GetProductBundleIdentifier returns.
        /// </summary>
        public Dictionary<GameProductId, string> GetGameProductIdsDic {
            get {
                return dicGameProductIds;
            }
        }

        private Dictionary<GameProductId, string> dicGameProductPrices;

        /// <summary>
        /// Gets the product price.
        /// </summary>
        /// <returns>The product price.</returns>
        /// <param name="productId">Product identifier.</param>
        public string GetProductPrice (GameProductId productId)
        {
            // Returns string.Empty until AddProductPrice has stored a price for this product.
            string price;
            if (dicGameProductPrices.TryGetValue (productId, out price)) {
                return price;
            }
            return string.Empty;
        }

        /// <summary>
        /// The first price stored for a product wins and later calls are ignored. For example,
        /// adding "0.99" and then "1.99" for NoAds keeps "0.99".
        /// </summary>
        public void AddProductPrice (GameProductId productId, string productPrice)
        {
            if (dicGameProductPrices.ContainsKey (productId)) {
                return;
            }
            dicGameProductPrices.Add (productId, productPrice);
        }

        #endregion

        #region Dress Up
        private DressCode[] mDressCodes;
        public string CurMasterProperty {
            get
            {
                return mCurMasterProperty;
            }
        }
        public string CurDeputyProperty {
            get
            {
                return mCurDeputyProperty;
            }
        }
        private string mCurMasterProperty;
        private string mCurDeputyProperty;

        /// <summary>
        /// Ten dress codes, each built from a name and a list of names. RandromPropertys picks
        /// among them uniformly.
        /// </summary>
        private void InitDressCodesData()
        {
            mDressCodes = new DressCode[] {
			new DressCode("BlackTie", new string[] {"Elegant","Floral","Romantic","Lace"}),
			new DressCode("Cocktail", new string[] {"Floral","Vintage","Lace","Metallic"}),
			new DressCode("RedCarpet", new string[] {"Elegant","Floral","Romantic","Lace"}),
			new DressCode("AttheOffice", new string[] {"Elegant","Vintage","PolkaDots"}),
			new DressCode("Streetwear", new string[] {"Floral","Vintage","Nautical","Boho","Sporty","Beachy","Lace","Leopard","Denim","PolkaDots","Prints","Neutral"}),
			new DressCode("Punk", new string[] {"Leather","Metallic","Neutral"}),
			new DressCode("Elegant", new string[] {"AttheOffice", "Floral","Romantic","Vintage"}),
			new DressCode("Floral", new string[] {"Streetwear", "Elegant","Romantic","Vintage","Beachy"}),
			new DressCode("Romantic", new string[] {"Elegant","Floral"}),
			new DressCode("Vintage", new string[] {"AttheOffice", "Streetwear","Elegant","Floral","Nautical","Boho","Lace","PolkaDots","Prints"}),
			};
        }
        /// <summary>
        /// Random.Range with int arguments excludes the upper bound, so the index is 0 to 9. Both
        /// the master and deputy values come from the same dress code, through that type's own
        /// methods. CurMasterProperty and CurDeputyProperty are null until the first call.
        /// </summary>
        public void RandromPropertys()
        {
            int index = UnityEngine.Random.Range(0, mDressCodes.Length);

            mCurMasterProperty = mDressCodes[index].getMasterProperty();
            mCurDeputyProperty = mDressCodes[index].randromDeputyProperty();
        }
        #endregion

        public int clickNumVbutton { get; set; }
        public int curMapPopupStatus = 0;
        private EnteySceneClickType mClickEnteySceneType;
        public EnteySceneClickType ClickEnteySceneType
        {
            get
            {
                return mClickEnteySceneType;
            }
            set
            {
                mClickEnteySceneType = value;
            }
        }

        #region Message Process Implement
        /*
		* This Script is stored data and behavior of character message in Phone.
		* Include: creat, clean, player message  
		*/
        private PhoneMsgType _CurMsg;
        private Dictionary<PhoneMsgType, PhoneSenderName> PhoneSenderMap;

        /// <summary>
        /// No message is pending at start. Fourteen message types are mapped to senders, several of
        /// which share a sender; for example, StarEnough, WinMain and LoseMain all map to Name2.
        /// </summary>
        private void InitMesssageData()
        {
            _CurMsg = PhoneMsgType.None;

            PhoneSenderMap = new Dictionary<PhoneMsgType, PhoneSenderName>();
            PhoneSenderMap.Add(PhoneMsgType.None, PhoneSenderName.None);
            PhoneSenderMap.Add(PhoneMsgType.FirstMainFinish, PhoneSenderName.Name1);
            PhoneSenderMap.Add(PhoneMsgType.DailyInviation, PhoneSenderName.Name5);
            PhoneSenderMap.Add(PhoneMsgType.StarEnough, PhoneSenderName.Name2);
            PhoneSenderMap.Add(PhoneMsgType.WinMain, PhoneSenderName.Name2);
            PhoneSenderMap.Add(PhoneMsgType.LoseMain, PhoneSenderName.Name2);
            PhoneSenderMap.Add(PhoneMsgType.EndDress, PhoneSenderName.Name3);
            PhoneSenderMap.Add(PhoneMsgType.EndMakeUp, PhoneSenderName.Name4);
            PhoneSenderMap.Add(PhoneMsgType.EndSpa, PhoneSenderName.Name4);
            PhoneSenderMap.Add(PhoneMsgType.ShowRank, PhoneSenderName.Name1);
            PhoneSenderMap.Add(PhoneMsgType.ShowRankFirst, PhoneSenderName.Name1);

            PhoneSenderMap.Add(PhoneMsgType.FirstPlay, PhoneSenderName.Name1);
            PhoneSenderMap.Add(PhoneMsgType.FirstPlayNext, PhoneSenderName.Name1);
            PhoneSenderMap.Add(PhoneMsgType.FirstPlayNextTwo, PhoneSenderName.Name1);
        }

        /// <summary>
        /// True whenever the stored message is anything other than None. Reading it does not clear
        /// the message.
        /// </summary>
        public bool hasMsg
        {
            get
            {
                if (_CurMsg != PhoneMsgType.None)
                {
                    return true;
                }
                return false;
            }
        }
        public PhoneMsgType curMsg
        {
            get
            {
                return _CurMsg;
            }
            set
            {
                _CurMsg = value;
            }
        }
        /// <summary>
        /// Reading this getter consumes the message: it returns the stored value and resets it to
        /// None. For example, with WinMain pending, the first read returns WinMain and a second
        /// read returns None, after which hasMsg is false.
        /// </summary>
        public PhoneMsgType useCurMsg
        {
            get
            {
                PhoneMsgType outMsg = _CurMsg;
                _CurMsg = PhoneMsgType.None;
                return outMsg;
            }
        }
        

        /// <summary>
        /// Message types with no entry in the sender map return PhoneSenderName.None.
        /// </summary>
        public PhoneSenderName GetCurSender(PhoneMsgType curMsg)
        {
            if (PhoneSenderMap.ContainsKey(curMsg))
            {
                return PhoneSenderMap[curMsg];
            }

            return PhoneSenderName.None;
        }
        
        #endregion

        #region Photo Studio
        public List<TallenorAssetData> listPhotoImageData;

        private void InitPhotoStudioData()
        {
        }


        /** get PhotoStudioCenterImageIndex */
        public int PhotoStudioCenterImageIndex { get; set; }
        #endregion

        #region Rate Us

        public void ClearRateusLimitData()
        {
            RateusSceneList.Clear();
        }
        #endregion

        #region Roles
        public bool firstEnterDance;

        /// <summary>
        /// The current role defaults to Ada until it is set.
        /// </summary>
        private GameCharacterTypes mCurRole = GameCharacterTypes.Ada;
        public GameCharacterTypes curRole{
            get{
                return mCurRole;
            }
            set{
                mCurRole = value;
            }
        }

        /// <summary>
        /// With pIsCur true, returns the current role's enum name. Otherwise it draws
        /// Random.Range(1, 5), which gives 1 to 4, casts the result to the enum, and draws again
        /// while the result is Ada or the current role. The loop ends only once a value in that
        /// range maps to neither.
        /// </summary>
        public string CurRoleName(bool pIsCur)
        {
            if(pIsCur)
                return this.mCurRole.ToString();
            else
            {
                GameCharacterTypes tmpType = GameCharacterTypes.Ada;
                while(tmpType == GameCharacterTypes.Ada || tmpType == mCurRole)
                    tmpType = (GameCharacterTypes)Random.Range(1, 5);
                return tmpType.ToString();
            }
        }
        
        /// <summary>
        /// Each call builds its own table. InitDesignFaceData adds to collections created by field
        /// initializers, so running this a second time on the same instance would throw on
        /// duplicate dictionary keys.
        /// </summary>
        private void InitRoleData()
        {
            InitDesignDressData();
            InitDesignfaceliftFata();
            InitDesignColorInfos();
            InitMegaMapping();
            InitDesignFaceData();
        }

        private Dictionary<GameCharacterTypes, string[]> mGameDesignDressInfos;
        /// <summary>
        /// Returns the stored array itself, so editing its elements changes the stored default. An
        /// unknown character is logged and gets a new empty array.
        /// </summary>
        public string[] GameDesignDressInfos(GameCharacterTypes pTypes)
        {
            if (mGameDesignDressInfos.ContainsKey(pTypes))
            {
                return mGameDesignDressInfos[pTypes];
            }

            Debug.LogError("can't find " + pTypes.ToString());

            return new string[0] { };
        }

        /// <summary>
        /// Only Ada has a default list, so every other character hits the logged fallback in
        /// GameDesignDressInfos. The hair id in this list is the Hair_02 LightBrown entry of
        /// HairTypeID.
        /// </summary>
        private void InitDesignDressData()
        {
            mGameDesignDressInfos = new Dictionary<GameCharacterTypes, string[]>();

            mGameDesignDressInfos.Add(GameCharacterTypes.Ada, new string[] { "model_basic_001_body_001", "model_basic_001_head_001", "model_makeup_001_eyecolor_001", "model_makeup_001_eyebrow_001", "model_makeup_001_eyelash_001", "model_basic_001_eyeshadow_001", "dressup_leotards_item_001_1", "dressup_shoes_item_001_1", "hairsalon_hair_item_002_1" });
        }

        /// <summary>
        /// Scans every character's default list and uses the == operator, which compares strings
        /// ordinally and case-sensitively. It returns true as soon as any list contains the id.
        /// </summary>
        public bool IsDefaultDress(string pDressId)
        {
            foreach( KeyValuePair<GameCharacterTypes, string[]> item in mGameDesignDressInfos )
            {
                for(int i = 0; i < item.Value.Length; i++)
                {
                    if(item.Value[i] == pDressId)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private Dictionary<GameCharacterTypes, Dictionary<RoleMegaTypes, float[]>> mGameDesignFaceliftInfos;
        /// <summary>
        /// Returns the stored inner dictionary, which is live. An unknown character is logged and
        /// gets a new empty dictionary.
        /// </summary>
        public Dictionary<RoleMegaTypes, float[]> GameDesignFaceliftInfos(GameCharacterTypes pTypes)
        {
            if (mGameDesignFaceliftInfos.ContainsKey(pTypes))
            {
                return mGameDesignFaceliftInfos[pTypes];
            }

            Debug.LogError("can't find " + pTypes.ToString());

            return new Dictionary<RoleMegaTypes, float[]>();
        }

        /// <summary>
        /// Four characters, each with the same four keys and three floats per key. Ada's values are
        /// all 0; Bella, Kelly and Regina put 100 in the first, second and third position
        /// respectively for every key.
        /// </summary>
        private void InitDesignfaceliftFata()
        {
            mGameDesignFaceliftInfos = new Dictionary<GameCharacterTypes, Dictionary<RoleMegaTypes, float[]>>();
            Dictionary<RoleMegaTypes, float[]> tmpInfos = null;


            tmpInfos = new Dictionary<RoleMegaTypes, float[]>();
            tmpInfos.Add(RoleMegaTypes.Head, new float[3] { 0, 0, 0 });
            tmpInfos.Add(RoleMegaTypes.Eyecolor, new float[3] { 0, 0, 0 });
            tmpInfos.Add(RoleMegaTypes.Eyebrow, new float[3] { 0, 0, 0 });
            tmpInfos.Add(RoleMegaTypes.Eyelash, new float[3] { 0, 0, 0 });
            mGameDesignFaceliftInfos.Add(GameCharacterTypes.Ada, tmpInfos);


            tmpInfos = new Dictionary<RoleMegaTypes, float[]>();
            tmpInfos.Add(RoleMegaTypes.Head, new float[3] { 100, 0, 0 });
            tmpInfos.Add(RoleMegaTypes.Eyecolor, new float[3] { 100, 0, 0 });
            tmpInfos.Add(RoleMegaTypes.Eyebrow, new float[3] { 100, 0, 0 });
            tmpInfos.Add(RoleMegaTypes.Eyelash, new float[3] { 100, 0, 0 });
            mGameDesignFaceliftInfos.Add(GameCharacterTypes.Bella, tmpInfos);


            tmpInfos = new Dictionary<RoleMegaTypes, float[]>();
            tmpInfos.Add(RoleMegaTypes.Head, new float[3] { 0, 100, 0 });
            tmpInfos.Add(RoleMegaTypes.Eyecolor, new float[3] { 0, 100, 0 });
            tmpInfos.Add(RoleMegaTypes.Eyebrow, new float[3] { 0, 100, 0 });
            tmpInfos.Add(RoleMegaTypes.Eyelash, new float[3] { 0, 100, 0 });
            mGameDesignFaceliftInfos.Add(GameCharacterTypes.Kelly, tmpInfos);


            tmpInfos = new Dictionary<RoleMegaTypes, float[]>();
            tmpInfos.Add(RoleMegaTypes.Head, new float[3] { 0, 0, 100 });
            tmpInfos.Add(RoleMegaTypes.Eyecolor, new float[3] { 0, 0, 100 });
            tmpInfos.Add(RoleMegaTypes.Eyebrow, new float[3] { 0, 0, 100 });
            tmpInfos.Add(RoleMegaTypes.Eyelash, new float[3] { 0, 0, 100 });
            mGameDesignFaceliftInfos.Add(GameCharacterTypes.Regina, tmpInfos);
        }

        private Dictionary<GameCharacterTypes, Color> mGameDesignColorInfosByColor;
        /// <summary>
        /// An unknown character is logged and returns Color.white.
        /// </summary>
        public Color GameDesignSkinColorByColor(GameCharacterTypes pType)
        {
            if (mGameDesignColorInfosByColor.ContainsKey(pType))
            {
                return mGameDesignColorInfosByColor[pType];
            }

            Debug.LogError("can't find");

            return Color.white;
        }

        private Dictionary<GameCharacterTypes, Dictionary<RoleMegaTypes, string>> mGameDesignColorInfosByTexture;
        /// <summary>
        /// Unlike the other lookups, a miss here returns null after logging, so callers have to
        /// check for null before indexing the result.
        /// </summary>
        public Dictionary<RoleMegaTypes, string> GameDesignSkinColorByTexture(GameCharacterTypes pType)
        {
            if (mGameDesignColorInfosByTexture.ContainsKey(pType))
            {
                return mGameDesignColorInfosByTexture[pType];
            }

            Debug.LogError("can't find");

            return null;
        }

        /// <summary>
        /// Gives each character one Color and a Body and Head texture path. The paths are numbered
        /// 000 to 003 in the order Ada, Bella, Kelly, Regina.
        /// </summary>
        private void InitDesignColorInfos()
        {
            mGameDesignColorInfosByColor = new Dictionary<GameCharacterTypes, Color>();
            mGameDesignColorInfosByColor.Add(GameCharacterTypes.Ada, Color.black);
            mGameDesignColorInfosByColor.Add(GameCharacterTypes.Bella, Color.red);
            mGameDesignColorInfosByColor.Add(GameCharacterTypes.Kelly, Color.green);
            mGameDesignColorInfosByColor.Add(GameCharacterTypes.Regina, Color.blue);


            mGameDesignColorInfosByTexture = new Dictionary<GameCharacterTypes, Dictionary<RoleMegaTypes, string>>();
            Dictionary<RoleMegaTypes, string> tmpInfos = null;
            tmpInfos = new Dictionary<RoleMegaTypes, string>();
            tmpInfos.Add(RoleMegaTypes.Body, "Skin/body_000");
            tmpInfos.Add(RoleMegaTypes.Head, "Skin/head_000");
            mGameDesignColorInfosByTexture.Add(GameCharacterTypes.Ada, tmpInfos);

            tmpInfos = new Dictionary<RoleMegaTypes, string>();
            tmpInfos.Add(RoleMegaTypes.Body, "Skin/body_001");
            tmpInfos.Add(RoleMegaTypes.Head, "Skin/head_001");
            mGameDesignColorInfosByTexture.Add(GameCharacterTypes.Bella, tmpInfos);

            tmpInfos = new Dictionary<RoleMegaTypes, string>();
            tmpInfos.Add(RoleMegaTypes.Body, "Skin/body_002");
            tmpInfos.Add(RoleMegaTypes.Head, "Skin/head_002");
            mGameDesignColorInfosByTexture.Add(GameCharacterTypes.Kelly, tmpInfos);

            tmpInfos = new Dictionary<RoleMegaTypes, string>();
            tmpInfos.Add(RoleMegaTypes.Body, "Skin/body_003");
            tmpInfos.Add(RoleMegaTypes.Head, "Skin/head_003");
            mGameDesignColorInfosByTexture.Add(GameCharacterTypes.Regina, tmpInfos);
        }

        private Dictionary<RoleMegaTypes, string> mMegaMapping;
        /// <summary>
        /// Returns the stored prefix lowercased. An unmapped type is logged and returns
        /// string.Empty.
        /// </summary>
        public string MegaMapping(RoleMegaTypes pType)
        {
            if (mMegaMapping.ContainsKey(pType))
            {
                return mMegaMapping[pType].ToLower();
            }

            Debug.LogError("can't find");

            return string.Empty;
        }

        /// <summary>
        /// Only Head, Eyecolor, Eyebrow and Eyelash have prefixes, so
        /// MegaMapping(RoleMegaTypes.Body) takes the logged empty-string path.
        /// </summary>
        private void InitMegaMapping()
        {
            mMegaMapping = new Dictionary<RoleMegaTypes, string>();
            mMegaMapping.Add(RoleMegaTypes.Head, "head_");
            mMegaMapping.Add(RoleMegaTypes.Eyecolor, "eyecolor_");
            mMegaMapping.Add(RoleMegaTypes.Eyebrow, "eyebrow_");
            mMegaMapping.Add(RoleMegaTypes.Eyelash, "eyelash_");
        }
        #endregion

        #region DesignFace
        private Dictionary<DesignFaceStep, int> designFaceDataDic = new Dictionary<DesignFaceStep, int>();
        public Dictionary<DesignFaceStep, int> DesignFaceDataDic {
            get { return designFaceDataDic; }
        }

        /// <summary>
        /// Appends "Step,index;" for each entry, so the seeded data yields pieces such as "Face,3;"
        /// and "Eye,0;". An empty dictionary yields string.Empty. The order follows the
        /// dictionary's enumeration.
        /// </summary>
        public string GetDesingFaceDataString()
        {
            string returnString = string.Empty;
            foreach (DesignFaceStep item in designFaceDataDic.Keys)
            {
                returnString += item.ToString() + "," + designFaceDataDic[item].ToString()+ ";";
            }
            return returnString;
        }

        /// <summary>
        /// Replaces any earlier index for the step. It updates only the dictionary;
        /// designFaceDataList changes only when InitDesignFaceDataByRecord runs.
        /// </summary>
        public void AddDesignFaceData(DesignFaceStep pStep, int pIndex)
        {
            if (designFaceDataDic.ContainsKey(pStep))
            {
                designFaceDataDic.Remove(pStep);
            }
            designFaceDataDic.Add(pStep, pIndex);
        }

        /// <summary>
        /// Each seeded list string is the step prefix plus (index + 1), matching the dictionary
        /// values below. For example, Face 3 gives "face_04", Eye 0 gives "eye_01" and Skin 1 gives
        /// "skin_02".
        /// </summary>
        private void InitDesignFaceData()
        {
            designFaceDataList.Add("face_04");
            designFaceDataList.Add("eye_01");
            designFaceDataList.Add("nose_04");
            designFaceDataList.Add("mouth_04");
            designFaceDataList.Add("skin_02");


            designFaceDataDic.Add(DesignFaceStep.Face, 3);
            designFaceDataDic.Add(DesignFaceStep.Eye, 0);
            designFaceDataDic.Add(DesignFaceStep.Nose, 3);
            designFaceDataDic.Add(DesignFaceStep.Mouth, 3);
            designFaceDataDic.Add(DesignFaceStep.Skin, 1);
        }

        /// <summary>
        /// Rebuilds the list from the dictionary, one step at a time. The loop modifies only the
        /// list, so enumerating the dictionary's keys during it is allowed.
        /// </summary>
        public void InitDesignFaceDataByRecord()
        {
            foreach (DesignFaceStep item in designFaceDataDic.Keys)
            {
                SetDesignFaceDataInList(item, designFaceDataDic[item]);
            }
        }

        /// <summary>
        /// Maps the step to a prefix, then replaces the first list entry containing that prefix
        /// with the prefix plus (pIndex + 1). For example, Nose with index 5 removes "nose_04" and
        /// appends "nose_06". Index 9 gives "nose_010". The replaced entry moves to the end of the
        /// list, and an unmatched prefix adds nothing.
        /// </summary>
        private void SetDesignFaceDataInList(DesignFaceStep pStep, int pIndex)
        {
            string strStep = string.Empty;
            switch (pStep)
            {
                case DesignFaceStep.Face:
                    {
                        strStep = "face_0";
                    }
                    break;
                case DesignFaceStep.Eye:
                    {
                        strStep = "eye_0";
                    }
                    break;
                case DesignFaceStep.Nose:
                    {
                        strStep = "nose_0";
                    }
                    break;
                case DesignFaceStep.Mouth:
                    {
                        strStep = "mouth_0";
                    }
                    break;
                case DesignFaceStep.Skin:
                    {
                        strStep = "skin_0";
                    }
                    break;
            }

            if (string.IsNullOrEmpty(strStep))
            {
                return;
            }

            // The break is needed: RemoveAt shifts later entries and Add appends the new one, so
            // without it the loop could match the newly appended entry again.
            for (int i = 0; i < designFaceDataList.Count; i++)
            {
                if (designFaceDataList[i].Contains(strStep))
                {
                    designFaceDataList.RemoveAt(i);
                    designFaceDataList.Add(strStep + (pIndex + 1).ToString());
                    break;
                }
            }
        }

        public List<string> designFaceDataList = new List<string>();
        #endregion

        /// <summary>
        /// Each Signal is created once per instance. Code holding this GameData can add listeners,
        /// and every Dispatch through these fields reaches all current listeners.
        /// </summary>
        public Signal<string> curDanceButtonUIPressSignal = new Signal<string>();
        public Signal<DesignFaceStep, string, int> curDesignFaceItemSelectSignal = new Signal<DesignFaceStep, string, int>();
        public Signal<Transform> setTargetMorphValueSignal = new Signal<Transform>();
        public Signal<Transform, DesignFaceStep, int> setTargetMorphValueByIndexSignal = new Signal<Transform, DesignFaceStep, int>();
        public string curCharacterName = "Ballerina";
        public Signal<string> characterNameChangeSingal = new Signal<string>();

        public string characterNameKey
        {
            get
            {
                return "curCharacterName";
            }
        }

        public Signal<int> curDanceShowAnimSignal = new Signal<int>();
        public Signal<int> curDanceListSelectSignal = new Signal<int>();
        public Signal<int> curDanceSkillSelectSignal = new Signal<int>();
        public int curDanceSkillIndex = 1;
        public Signal checkDesignDanceOverSignal = new Signal();
        public Signal checkDesignStageOverSignal = new Signal();
        public Signal<int> curDanceListSelectByIndexSignal = new Signal<int>();
        public Signal<int, Texture2D> setDanceItemListItemDataSignal
            = new Signal<int, Texture2D>();
        public Signal<int, Texture2D, int, bool> initDanceListItemSignal = new Signal<int, Texture2D, int, bool>();
        public Signal<DesignDanceEffectData> initDanceListItemDataSignal = new Signal<DesignDanceEffectData>();
        public Signal<DanceStep, string> curDanceCategorySelectSignal = new Signal<DanceStep, string>();
        public Signal<DanceStep, string> curDanceItemSelectSignal = new Signal<DanceStep, string>();
        public Signal<bool> pauseGameSignal = new Signal<bool>();
        public Signal showEffectUISingal = new Signal();
        public Signal<int> showEffectRoseSingal = new Signal<int>();
        public Signal<bool> processRecordVideoSignal = new Signal<bool>();
        public Signal<string, bool> playRecordVideoSignal = new Signal<string, bool>();
        public Signal<int> initRecordVideoItemSignal = new Signal<int>();

        public int curRandomVideoIndex = -1;

        #region Show Game Design Dance & Show Data

        public DanceStep curDanceStep;

        public List<string> listDesignStageData;
        public List<string> listRecordDesignStage;
        public List<string> listRecordDanceEffect;

        /// <summary>
        /// Index of the selected dance slot. It is set to -1 when that slot is cleared, and it
        /// follows its entry when two slots are swapped.
        /// </summary>
        public int curDanceListIndex;
        /// <summary>
        /// Slot indexes that can be swap targets in CheckChangeDanceListItemData. Its Count also
        /// limits how many slots CheckDanceListItemInitDisByPress searches.
        /// </summary>
        public List<int> listAvailableDanceItem;

        /// <summary>
        /// Eight parallel slot arrays created by InitShowData and ResetDanceData: animation index
        /// per slot, advanced flag and UI transform. A negative animation index marks a free slot
        /// for CheckDanceListItemInitDisByPress; a new array holds 0 in every slot, which that
        /// method treats as filled.
        /// </summary>
        public int[] designDanceDataArray;
        public bool[] designDanceAdvancedArray;
        public Transform[] danceListItemPosArray;
        public bool canPlayDanceEffect;
        public Signal updateNewFlagUISignal = new Signal();
        public bool isPlayingRecord;
        public bool IsTeachStep { get; set; }
        /// <summary>
        /// Scales the pixel thresholds in the distance checks. It is squared there because the
        /// distances are compared as squared magnitudes. If it is left at 0, every threshold is 0.
        /// </summary>
        public float ScreenUIFactor { get; set; }
        /// <summary>
        /// Finds the nearest available slot, other than the dragged one, by screen distance and
        /// acts on that distance d, with a factor of 1: if d is under 30 px the two slots swap; if
        /// d is from 30 to under 60 px nothing changes; if d is 60 px or more the dragged slot is
        /// cleared. For example, a nearest slot at 80 px empties slot pTargetIndex. All slot
        /// transforms must be assigned before this runs.
        /// </summary>
        public void CheckChangeDanceListItemData(Camera pTargetCam, int pTargetIndex, Transform pTargetTrans)
        {
            float dis1 = float.MaxValue;
            Vector3 screenTargetPos = pTargetCam.WorldToScreenPoint(pTargetTrans.position);
            int targetIndex = -1;
            for (int i = 0; i < danceListItemPosArray.Length; i++)
            {
                if (pTargetIndex == i)
                {
                    continue;
                }
                if (!listAvailableDanceItem.Contains(i))
                {
                    continue;
                }
                
                Vector3 screenPos = pTargetCam.WorldToScreenPoint(danceListItemPosArray[i].position);

                // sqrMagnitude avoids a square root, which is why the thresholds below are
                // squared.
                float dis = (screenPos - screenTargetPos).sqrMagnitude;
                // Uses a strict greater-than, so a later slot at exactly the same distance
                // replaces the earlier one as nearest.
                if (dis > dis1)
                {
                    continue;
                }
                dis1 = dis;
                // dis1 only shrinks, so once the nearest slot is under 30 px, targetIndex stays a
                // real index. A value of -2 means the nearest slot was in the 30 to 60 px band.
                if (dis1 < 60f * 60f * ScreenUIFactor * ScreenUIFactor)
                {
                    targetIndex = -2;
                }

                if (dis1 < 30f * 30f * ScreenUIFactor * ScreenUIFactor)
                {
                    targetIndex = i;
                }                
            }

            // -2 returns with nothing changed. -1 clears the dragged slot, resets the selection if
            // it pointed there, and sends a null texture for that slot.
            if (targetIndex < 0)
            {
                if (targetIndex == -1)
                {
                    designDanceDataArray[pTargetIndex] = -1;
                    if (curDanceListIndex == pTargetIndex)
                    {
                        curDanceListIndex = -1;
                    }
                    this.setDanceItemListItemDataSignal.Dispatch(pTargetIndex, null);
                }
                return;
            }

            // Swaps the animation index and the advanced flag together, so the two parallel arrays
            // stay aligned.
            int tmpTargetAnimIndx = designDanceDataArray[targetIndex];
            designDanceDataArray[targetIndex] = designDanceDataArray[pTargetIndex];
            designDanceDataArray[pTargetIndex] = tmpTargetAnimIndx;

            bool tmpDanceIsAdvanced = designDanceAdvancedArray[targetIndex];
            designDanceAdvancedArray[targetIndex] = designDanceAdvancedArray[pTargetIndex];
            designDanceAdvancedArray[pTargetIndex] = tmpDanceIsAdvanced;


            // Makes the selected index follow its entry. For example, if slot 2 was selected and
            // slots 2 and 5 swap, the selection becomes 5.
            if (curDanceListIndex == targetIndex)
            {
                curDanceListIndex = pTargetIndex;
            }
            else if (curDanceListIndex == pTargetIndex)
            {
                curDanceListIndex = targetIndex;
            }
            

            // Both textures are read before either dispatch. A slot whose Image has no sprite
            // passes a null texture, and each transform must have an Image component.
            Texture2D tmpCurTargetTexture2d = ((Image)pTargetTrans.GetComponent<Image>()).sprite == null ? null : ((Image)pTargetTrans.GetComponent<Image>()).sprite.texture;
            Texture2D tmpNearTargetTexture2d = ((Image)danceListItemPosArray[targetIndex].GetComponent<Image>()).sprite == null ? null : ((Image)danceListItemPosArray[targetIndex].GetComponent<Image>()).sprite.texture;

            // Each slot receives the other slot's texture, so the listener's view matches the
            // swapped arrays.
            this.setDanceItemListItemDataSignal.Dispatch(pTargetIndex, tmpNearTargetTexture2d);
            this.setDanceItemListItemDataSignal.Dispatch(targetIndex, tmpCurTargetTexture2d);

            
        }

        /// <summary>
        /// Picks the nearest slot of all eight, whether or not it is available, and accepts it only
        /// if its distance is under 100 px times ScreenUIFactor. For example, with a factor of 1, a
        /// nearest slot at 90 px receives the dispatch and one at 120 px does not. The arrays
        /// themselves are not changed here.
        /// </summary>
        public void CheckDanceListItemInitDis(Camera pCamera, Transform pTargetTrans, Texture2D pTexture, int pTargetAnimIndex, bool pIsAdvanced)
        {
            float dis1 = float.MaxValue;
            Vector3 screenTargetPos = pCamera.WorldToScreenPoint(pTargetTrans.position);
            int targetIndex = -1;
            for (int i = 0; i < danceListItemPosArray.Length; i++)
            {
                Vector3 screenPos = pCamera.WorldToScreenPoint(danceListItemPosArray[i].position);

                float dis = (screenPos - screenTargetPos).sqrMagnitude;
                if (dis > dis1)
                {
                    continue;
                }
                dis1 = dis;
                if (dis1 > 100f * 100f * ScreenUIFactor * ScreenUIFactor)
                {
                    continue;
                }
                targetIndex = i;                
            }

            if (targetIndex < 0)
            {
                return;
            }
            

            this.initDanceListItemSignal.Dispatch(targetIndex, pTexture, pTargetAnimIndex, pIsAdvanced);
        }

        /// <summary>
        /// Takes the first slot holding a negative value among the first
        /// listAvailableDanceItem.Count slots. For example, with four available slots holding 3,
        /// -1, -1 and 2, slot 1 is chosen. If none is free it returns without dispatching.
        /// Otherwise it records the animation index and sends the move data to listeners.
        /// </summary>
        public void CheckDanceListItemInitDisByPress(Transform pTrans, Texture2D pTexture, int pTargetAnimIndex, bool pIsAdvanced)
        {
            int tmpIndex = -1;
            for (int i = 0; i < designDanceDataArray.Length; i++)
            {
                if (i == listAvailableDanceItem.Count)
                {
                    break;
                }
                if (designDanceDataArray[i] < 0)
                {
                    tmpIndex = i;
                    break;
                }
            }

            if (tmpIndex < 0)
            {
                return;
            }

            DesignDanceEffectData tmpDanceEffectData = new DesignDanceEffectData();
            tmpDanceEffectData.fromTrans = pTrans;
            tmpDanceEffectData.toTrans = danceListItemPosArray[tmpIndex];
            tmpDanceEffectData.targetIndex = tmpIndex;
            tmpDanceEffectData.targetImage = pTexture;
            tmpDanceEffectData.targetAnimIndex = pTargetAnimIndex;
            tmpDanceEffectData.isAdvanced = pIsAdvanced;

            designDanceDataArray[tmpIndex] = pTargetAnimIndex;
            this.initDanceListItemDataSignal.Dispatch(tmpDanceEffectData);
        }

        /// <summary>
        /// Allocates new empty lists and eight-slot arrays, so references obtained earlier keep
        /// their old contents. It also resets the selected slot to 0, the skill index to 1, effect
        /// playback to off and the step to None.
        /// </summary>
        public void ResetDanceData()
        {
            listDesignStageData = new List<string>();
            listAvailableDanceItem = new List<int>();
            designDanceDataArray = new int[8];
            danceListItemPosArray = new Transform[8];
            designDanceAdvancedArray = new bool[8];

            curDanceListIndex = 0;
            curDanceSkillIndex = 1;
            canPlayDanceEffect = false;
            curDanceStep = DanceStep.None;

            listRecordDesignStage = new List<string>();
            listRecordDanceEffect = new List<string>();
        }

        #endregion


        #region RecordVideo Data

        public RecordVideoData curRecordVideoData { get; set; }
        public int curTimeIndex { get; set; }
        public RecordVideoData curRandomVideoData { get; set; }
        #endregion

        #region Spa Scene Data Implement
        /// <summary>
        /// Seven fixed points whose components all lie between 0 and 1. InitSpaToolsData copies
        /// them into the two pimple lists.
        /// </summary>
        public Vector2[] mRandPimplePos;
        public List<Vector2> listSpaNozzlePos;
        public List<Vector2> listSpaPaintPos;
        public List<Vector3> listSpaPutPos;

        public List<Vector2> listPimeplePos;
        public List<Vector2> listPimepleSwabPos;
        public bool spaDropItemInUse;
        public List<Transform> listNoseStripTrans;

        public List<AssetCategoryType> listSpaOverCategory; //finish to play
        /// <summary>
        /// Sets mRandPimplePos first because InitSpaToolsData reads it. It also creates the
        /// makeup-finished list and the table of next spa steps.
        /// </summary>
        private void InitSpaData()
        {
            mRandPimplePos = new Vector2[]{
                new Vector2(0.5186f,0.5664f),
                new Vector2(0.5957f,0.5476f),
                new Vector2(0.5781f,0.4639f),
                new Vector2(0.3839f,0.3135f),
                new Vector2(0.4277f,0.2354f),
                new Vector2(0.6709f,0.3281f),
				new Vector2(0.7471f,0.2871f)
            };

            InitSpaToolsData();
            listNoseStripTrans = new List<Transform>();
            listSpaPaintPos = new List<Vector2>();

            listSpaOverCategory = new List<AssetCategoryType>();
            listTipCategoryDatas = new List<AssetCategoryType>();

            listMakeupOverCategory = new List<AssetCategoryType>();

            // Each spa step names the next one. Pimple and PimpleSwab both lead to Nosestrip, and
            // Perfume points to itself, which marks the end of the chain. For example, Steam leads
            // to "Spa_Pouch".
            dicNextCategoryNames = new Dictionary<AssetCategoryType, string>();
            dicNextCategoryNames.Add(AssetCategoryType.Spa_Cleanser, "Spa_Mask");
            dicNextCategoryNames.Add(AssetCategoryType.Spa_Mask, "Spa_Pimple");
            dicNextCategoryNames.Add(AssetCategoryType.Spa_Pimple, "Spa_Nosestrip");
            dicNextCategoryNames.Add(AssetCategoryType.Spa_PimpleSwab, "Spa_Nosestrip");
            dicNextCategoryNames.Add(AssetCategoryType.Spa_Nosestrip, "Spa_Steam");
            dicNextCategoryNames.Add(AssetCategoryType.Spa_Steam, "Spa_Pouch");
            dicNextCategoryNames.Add(AssetCategoryType.Spa_Pouch, "Spa_Concealer");
            dicNextCategoryNames.Add(AssetCategoryType.Spa_Concealer, "Spa_Perfume");
            dicNextCategoryNames.Add(AssetCategoryType.Spa_Perfume, "Spa_Perfume");
        }

        private Dictionary<AssetCategoryType, string> dicNextCategoryNames;
        /// <summary>
        /// A category with no entry, such as any makeup category, returns string.Empty.
        /// </summary>
        public string GetNextSpaCategoryName(AssetCategoryType pTargetCategoryType)
        {
            return dicNextCategoryNames.ContainsKey(pTargetCategoryType) == true ? dicNextCategoryNames[pTargetCategoryType] : string.Empty;
        }

        /// <summary>
        /// Copies the points into two separate lists, so removing a point from one list leaves the
        /// other untouched. The method is public, so calling it again restores all seven points in
        /// both lists and empties the finished and tip lists.
        /// </summary>
        public void InitSpaToolsData()
        {
            listPimeplePos = new List<Vector2>();
            listPimepleSwabPos = new List<Vector2>();

            for (int i = 0; i < mRandPimplePos.Length; i++)
            {
                listPimeplePos.Add(mRandPimplePos[i]);
                listPimepleSwabPos.Add(mRandPimplePos[i]);
            }

            listSpaOverCategory = new List<AssetCategoryType>();
            listTipCategoryDatas = new List<AssetCategoryType>();
        }

        public List<AssetCategoryType> listTipCategoryDatas; // tip drag category type
        public bool isTipShow;



        #endregion

        #region MakeUp Scence Data Implement
        public List<AssetCategoryType> listMakeupOverCategory; //finish to play
        /// <summary>
        /// Starts at 240 and adds 80 for each finished entry that belongs to the six listed
        /// categories. Other categories add nothing, and a category listed twice counts twice. For
        /// example, Cheek, Lipstick and Eyebrow finished give 240 + 160 = 400, and the six listed
        /// categories once each give 720.
        /// </summary>
        public int GetMakeupScore()
        {
            int tmpScore = 200 + 40;
            List<AssetCategoryType> tmpDanceCategoryList = new List<AssetCategoryType>();
            tmpDanceCategoryList.Add(AssetCategoryType.Makeup_Cheek);
            tmpDanceCategoryList.Add(AssetCategoryType.Makeup_Eyeline);
            tmpDanceCategoryList.Add(AssetCategoryType.Makeup_EyeShadow);
            tmpDanceCategoryList.Add(AssetCategoryType.Makeup_Lipgloss);
            tmpDanceCategoryList.Add(AssetCategoryType.Makeup_Lipstick);
            tmpDanceCategoryList.Add(AssetCategoryType.Makeup_Painting);

            foreach (AssetCategoryType item in listMakeupOverCategory)
            {
                if(!tmpDanceCategoryList.Contains(item))
                {
                    continue;
                }
                tmpScore += 80;
            }
            return tmpScore;
        }

        #endregion

        #region Score
        /// <summary>
        /// Gets the T show score.
        /// </summary>
        /// <returns>The T show score.</returns>
        public int TShowScore { get; set; }
        public int SPAScore { get; set; }
        public int DressUpScore { get; set; }
        public int MakeUpScore { get; set; }

        public int HairSalonScore { get; set; }
        public int StageScore { get; set; }
        public int DanceScore { get; set; }
        public int EffectsScore { get; set; }

        public int FansScore { get; set; }

        /// <summary>
        /// Sums six of the scores. TShowScore, SPAScore and FansScore are not included.
        /// </summary>
        public int TotalScore
        {
            get
            {
                return DressUpScore + MakeUpScore + HairSalonScore + StageScore + DanceScore + EffectsScore;
            }
        }
        #endregion

        #region Hair Game Implement
        public Dictionary<HairType, Dictionary<AssetColorType, string>> HairTypeID;
        /// <summary>
        /// Ten hair styles, each with eight colours. The id pattern is hairsalon_hair_item_NNN_C,
        /// where NNN is the style's position from 001 to 010 and C is the colour's position from 1
        /// to 8. For example, Hair_05 with Color_Red gives "hairsalon_hair_item_005_3".
        /// </summary>
        public void InitHairData()
        {
            HairTypeID = new Dictionary<HairType, Dictionary<AssetColorType, string>>();

            Dictionary<AssetColorType, string> colorIdDic = null;
            colorIdDic = new Dictionary<AssetColorType, string>();
            colorIdDic.Add(AssetColorType.Color_LightBrown, "hairsalon_hair_item_001_1");
            colorIdDic.Add(AssetColorType.Color_Yellow, "hairsalon_hair_item_001_2");
            colorIdDic.Add(AssetColorType.Color_Red, "hairsalon_hair_item_001_3");
            colorIdDic.Add(AssetColorType.Color_Mauve, "hairsalon_hair_item_001_4");
            colorIdDic.Add(AssetColorType.Color_Cyan, "hairsalon_hair_item_001_5");
            colorIdDic.Add(AssetColorType.Color_Blue, "hairsalon_hair_item_001_6");
            colorIdDic.Add(AssetColorType.Color_Purple, "hairsalon_hair_item_001_7");
            colorIdDic.Add(AssetColorType.Color_Lime, "hairsalon_hair_item_001_8");
            HairTypeID.Add(HairType.Default, colorIdDic);

            colorIdDic = new Dictionary<AssetColorType, string>();
            colorIdDic.Add(AssetColorType.Color_LightBrown, "hairsalon_hair_item_002_1");
            colorIdDic.Add(AssetColorType.Color_Yellow, "hairsalon_hair_item_002_2");
            colorIdDic.Add(AssetColorType.Color_Red, "hairsalon_hair_item_002_3");
            colorIdDic.Add(AssetColorType.Color_Mauve, "hairsalon_hair_item_002_4");
            colorIdDic.Add(AssetColorType.Color_Cyan, "hairsalon_hair_item_002_5");
            colorIdDic.Add(AssetColorType.Color_Blue, "hairsalon_hair_item_002_6");
            colorIdDic.Add(AssetColorType.Color_Purple, "hairsalon_hair_item_002_7");
            colorIdDic.Add(AssetColorType.Color_Lime, "hairsalon_hair_item_002_8");
            HairTypeID.Add(HairType.Hair_02, colorIdDic);

            colorIdDic = new Dictionary<AssetColorType, string>();
            colorIdDic.Add(AssetColorType.Color_LightBrown, "hairsalon_hair_item_003_1");
            colorIdDic.Add(AssetColorType.Color_Yellow, "hairsalon_hair_item_003_2");
            colorIdDic.Add(AssetColorType.Color_Red, "hairsalon_hair_item_003_3");
            colorIdDic.Add(AssetColorType.Color_Mauve, "hairsalon_hair_item_003_4");
            colorIdDic.Add(AssetColorType.Color_Cyan, "hairsalon_hair_item_003_5");
            colorIdDic.Add(AssetColorType.Color_Blue, "hairsalon_hair_item_003_6");
            colorIdDic.Add(AssetColorType.Color_Purple, "hairsalon_hair_item_003_7");
            colorIdDic.Add(AssetColorType.Color_Lime, "hairsalon_hair_item_003_8");
            HairTypeID.Add(HairType.Hair_03, colorIdDic);

            colorIdDic = new Dictionary<AssetColorType, string>();
            colorIdDic.Add(AssetColorType.Color_LightBrown, "hairsalon_hair_item_004_1");
            colorIdDic.Add(AssetColorType.Color_Yellow, "hairsalon_hair_item_004_2");
            colorIdDic.Add(AssetColorType.Color_Red, "hairsalon_hair_item_004_3");
            colorIdDic.Add(AssetColorType.Color_Mauve, "hairsalon_hair_item_004_4");
            colorIdDic.Add(AssetColorType.Color_Cyan, "hairsalon_hair_item_004_5");
            colorIdDic.Add(AssetColorType.Color_Blue, "hairsalon_hair_item_004_6");
            colorIdDic.Add(AssetColorType.Color_Purple, "hairsalon_hair_item_004_7");
            colorIdDic.Add(AssetColorType.Color_Lime, "hairsalon_hair_item_004_8");
            HairTypeID.Add(HairType.Hair_04, colorIdDic);

            colorIdDic = new Dictionary<AssetColorType, string>();
            colorIdDic.Add(AssetColorType.Color_LightBrown, "hairsalon_hair_item_005_1");
            colorIdDic.Add(AssetColorType.Color_Yellow, "hairsalon_hair_item_005_2");
            colorIdDic.Add(AssetColorType.Color_Red, "hairsalon_hair_item_005_3");
            colorIdDic.Add(AssetColorType.Color_Mauve, "hairsalon_hair_item_005_4");
            colorIdDic.Add(AssetColorType.Color_Cyan, "hairsalon_hair_item_005_5");
            colorIdDic.Add(AssetColorType.Color_Blue, "hairsalon_hair_item_005_6");
            colorIdDic.Add(AssetColorType.Color_Purple, "hairsalon_hair_item_005_7");
            colorIdDic.Add(AssetColorType.Color_Lime, "hairsalon_hair_item_005_8");
            HairTypeID.Add(HairType.Hair_05, colorIdDic);

            colorIdDic = new Dictionary<AssetColorType, string>();
            colorIdDic.Add(AssetColorType.Color_LightBrown, "hairsalon_hair_item_006_1");
            colorIdDic.Add(AssetColorType.Color_Yellow, "hairsalon_hair_item_006_2");
            colorIdDic.Add(AssetColorType.Color_Red, "hairsalon_hair_item_006_3");
            colorIdDic.Add(AssetColorType.Color_Mauve, "hairsalon_hair_item_006_4");
            colorIdDic.Add(AssetColorType.Color_Cyan, "hairsalon_hair_item_006_5");
            colorIdDic.Add(AssetColorType.Color_Blue, "hairsalon_hair_item_006_6");
            colorIdDic.Add(AssetColorType.Color_Purple, "hairsalon_hair_item_006_7");
            colorIdDic.Add(AssetColorType.Color_Lime, "hairsalon_hair_item_006_8");
            HairTypeID.Add(HairType.Hair_06, colorIdDic);

            colorIdDic = new Dictionary<AssetColorType, string>();
            colorIdDic.Add(AssetColorType.Color_LightBrown, "hairsalon_hair_item_007_1");
            colorIdDic.Add(AssetColorType.Color_Yellow, "hairsalon_hair_item_007_2");
            colorIdDic.Add(AssetColorType.Color_Red, "hairsalon_hair_item_007_3");
            colorIdDic.Add(AssetColorType.Color_Mauve, "hairsalon_hair_item_007_4");
            colorIdDic.Add(AssetColorType.Color_Cyan, "hairsalon_hair_item_007_5");
            colorIdDic.Add(AssetColorType.Color_Blue, "hairsalon_hair_item_007_6");
            colorIdDic.Add(AssetColorType.Color_Purple, "hairsalon_hair_item_007_7");
            colorIdDic.Add(AssetColorType.Color_Lime, "hairsalon_hair_item_007_8");
            HairTypeID.Add(HairType.Hair_07, colorIdDic);

            colorIdDic = new Dictionary<AssetColorType, string>();
            colorIdDic.Add(AssetColorType.Color_LightBrown, "hairsalon_hair_item_008_1");
            colorIdDic.Add(AssetColorType.Color_Yellow, "hairsalon_hair_item_008_2");
            colorIdDic.Add(AssetColorType.Color_Red, "hairsalon_hair_item_008_3");
            colorIdDic.Add(AssetColorType.Color_Mauve, "hairsalon_hair_item_008_4");
            colorIdDic.Add(AssetColorType.Color_Cyan, "hairsalon_hair_item_008_5");
            colorIdDic.Add(AssetColorType.Color_Blue, "hairsalon_hair_item_008_6");
            colorIdDic.Add(AssetColorType.Color_Purple, "hairsalon_hair_item_008_7");
            colorIdDic.Add(AssetColorType.Color_Lime, "hairsalon_hair_item_008_8");
            HairTypeID.Add(HairType.Hair_08, colorIdDic);

            colorIdDic = new Dictionary<AssetColorType, string>();
            colorIdDic.Add(AssetColorType.Color_LightBrown, "hairsalon_hair_item_009_1");
            colorIdDic.Add(AssetColorType.Color_Yellow, "hairsalon_hair_item_009_2");
            colorIdDic.Add(AssetColorType.Color_Red, "hairsalon_hair_item_009_3");
            colorIdDic.Add(AssetColorType.Color_Mauve, "hairsalon_hair_item_009_4");
            colorIdDic.Add(AssetColorType.Color_Cyan, "hairsalon_hair_item_009_5");
            colorIdDic.Add(AssetColorType.Color_Blue, "hairsalon_hair_item_009_6");
            colorIdDic.Add(AssetColorType.Color_Purple, "hairsalon_hair_item_009_7");
            colorIdDic.Add(AssetColorType.Color_Lime, "hairsalon_hair_item_009_8");
            HairTypeID.Add(HairType.Horsetail, colorIdDic);

            colorIdDic = new Dictionary<AssetColorType, string>();
            colorIdDic.Add(AssetColorType.Color_LightBrown, "hairsalon_hair_item_010_1");
            colorIdDic.Add(AssetColorType.Color_Yellow, "hairsalon_hair_item_010_2");
            colorIdDic.Add(AssetColorType.Color_Red, "hairsalon_hair_item_010_3");
            colorIdDic.Add(AssetColorType.Color_Mauve, "hairsalon_hair_item_010_4");
            colorIdDic.Add(AssetColorType.Color_Cyan, "hairsalon_hair_item_010_5");
            colorIdDic.Add(AssetColorType.Color_Blue, "hairsalon_hair_item_010_6");
            colorIdDic.Add(AssetColorType.Color_Purple, "hairsalon_hair_item_010_7");
            colorIdDic.Add(AssetColorType.Color_Lime, "hairsalon_hair_item_010_8");
            HairTypeID.Add(HairType.Chaplet, colorIdDic);
        }

        #endregion

        #region dance Debug Mode Implement
        /// <summary>
        /// Allocates the same lists and eight-slot arrays as ResetDanceData but leaves the other
        /// dance fields at their field defaults.
        /// </summary>
        private void InitShowData()
        {
            listDesignStageData = new List<string>();

            listAvailableDanceItem = new List<int>();
            designDanceDataArray = new int[8];
            danceListItemPosArray = new Transform[8];
            designDanceAdvancedArray = new bool[8];

            listRecordDesignStage = new List<string>();
            listRecordDanceEffect = new List<string>();
        }

        private Dictionary<TShowAniName, string> mCharacterTShowAniNames;
        private Dictionary<TPoesAniValue, TShowAniName> mTPosAniNames;

        private TallenorDanceOneButtonClickData[] mDanceOneButtonDatas;
        private TallenorDanceTwoButtonClickData[] mDanceTwoButtonDatas;

        private bool isFristEnterTShow = true;

        /// <summary>
        /// Resets four scores to 0, maps show animation names to their Animator state paths in
        /// "Layer.state" form, maps the five pose values to those names, and fills the two
        /// button-data arrays with five fixed entries each.
        /// </summary>
        public void initTShowData()
        {
            TShowScore = 0;
            DressUpScore = 0;
            SPAScore = 0;
            MakeUpScore = 0;

            mCharacterTShowAniNames = new Dictionary<TShowAniName, string>();
            mCharacterTShowAniNames.Add(TShowAniName.AniName_Stand, "Base Layer.stand");
            mCharacterTShowAniNames.Add(TShowAniName.AniName_Walk, "Base Layer.walk");
            mCharacterTShowAniNames.Add(TShowAniName.AniName_Error, "Base Layer.error");
            mCharacterTShowAniNames.Add(TShowAniName.AniName_Win, "Base Layer.win");
            mCharacterTShowAniNames.Add(TShowAniName.AniName_Fall, "Base Layer.fall");
            mCharacterTShowAniNames.Add(TShowAniName.AniName_Fall1, "Base Layer.fall_ce");
            mCharacterTShowAniNames.Add(TShowAniName.AniName_TPoes1, "Base Layer.Tpose_01");
            mCharacterTShowAniNames.Add(TShowAniName.AniName_TPoes2, "Base Layer.Tpose_02");
            mCharacterTShowAniNames.Add(TShowAniName.AniName_TPoes3, "Base Layer.Tpose_03");
            mCharacterTShowAniNames.Add(TShowAniName.AniName_TPoes4, "Base Layer.Tpose_04");
            mCharacterTShowAniNames.Add(TShowAniName.AniName_TPoes5, "Base Layer.Tpose_05");

            mTPosAniNames = new Dictionary<TPoesAniValue, TShowAniName>();
            mTPosAniNames.Add(TPoesAniValue.AniValue_TPoes1, TShowAniName.AniName_TPoes1);
            mTPosAniNames.Add(TPoesAniValue.AniValue_TPoes2, TShowAniName.AniName_TPoes2);
            mTPosAniNames.Add(TPoesAniValue.AniValue_TPoes3, TShowAniName.AniName_TPoes3);
            mTPosAniNames.Add(TPoesAniValue.AniValue_TPoes4, TShowAniName.AniName_TPoes4);
            mTPosAniNames.Add(TPoesAniValue.AniValue_TPoes5, TShowAniName.AniName_TPoes5);

            mDanceOneButtonDatas = new TallenorDanceOneButtonClickData[]{
                new TallenorDanceOneButtonClickData(177,116),
                new TallenorDanceOneButtonClickData(-235,104),
                new TallenorDanceOneButtonClickData(171,-211),
                new TallenorDanceOneButtonClickData(-246,-186),
                new TallenorDanceOneButtonClickData(187,-232),
            };


            mDanceTwoButtonDatas = new TallenorDanceTwoButtonClickData[]{
                new TallenorDanceTwoButtonClickData(-246,-203,180,-123),
                new TallenorDanceTwoButtonClickData(-243,83,223,135),
                new TallenorDanceTwoButtonClickData(-245,-209,181,-125),
                new TallenorDanceTwoButtonClickData(-206,94,180,135),
                new TallenorDanceTwoButtonClickData(-270,-226,190,-166),
            };

            this.loadTShowData();
        }

        /// <summary>
        /// The last picked index starts at -1, so the first random pick is never rejected.
        /// </summary>
        private int mDanceFontIndex = -1;

        private int mDanceTwoFontIndex = -1;
        public void loadTShowData()
        {
        }
        public bool IsFristEnterTShow
        {
            get
            {
                return isFristEnterTShow;
            }
            set
            {
                isFristEnterTShow = value;
            }
        }

        /// <summary>
        /// Indexes the dictionary directly, so a name that is not among the eleven mapped ones
        /// throws KeyNotFoundException.
        /// </summary>
        public string getTShowAniName(TShowAniName pAniName)
        {
            return mCharacterTShowAniNames[pAniName];
        }

        /// <summary>
        /// Index 2 selects the second fall animation. Every other value, including 1, 0 and
        /// negatives, selects the first.
        /// </summary>
        public string getFallAniName(int pIndex)
        {

            switch (pIndex)
            {
                case 1:
                    {
                        return getTShowAniName(TShowAniName.AniName_Fall);
                    }
                case 2:
                    {
                        return getTShowAniName(TShowAniName.AniName_Fall1);
                    }
                default:
                    {
                        return getTShowAniName(TShowAniName.AniName_Fall);
                    }
            }
        }

        /// <summary>
        /// Converts the int to the enum and then looks it up in the pose table. A value that is not
        /// one of the five pose values throws KeyNotFoundException.
        /// </summary>
        public string getTShowTpoesAniName(int pValue)
        {
            TPoesAniValue tmpValue = (TPoesAniValue)((int)System.Enum.ToObject(typeof(TPoesAniValue), pValue));
            return getTShowAniName(mTPosAniNames[tmpValue]);
        }

        /// <summary>
        /// Draws again until the index differs from the previous pick, so the same entry never
        /// appears twice in a row. With five entries, each call returns one of the four not picked
        /// last time. The loop can end only because the array holds more than one entry.
        /// </summary>
        public TallenorDanceOneButtonClickData getDanceOneButtonData()
        {
            int tmpIndex = UnityEngine.Random.Range(0, mDanceOneButtonDatas.Length);
            while (tmpIndex == mDanceFontIndex)
            {
                tmpIndex = UnityEngine.Random.Range(0, mDanceOneButtonDatas.Length);
            }
            mDanceFontIndex = tmpIndex;
            return (mDanceOneButtonDatas[tmpIndex]);
        }

        /// <summary>
        /// Uses the same no-repeat draw as getDanceOneButtonData, with its own last-index field, so
        /// the one-button and two-button picks do not affect each other.
        /// </summary>
        public TallenorDanceTwoButtonClickData getDanceTwoButtonData()
        {
            int tmpIndex = UnityEngine.Random.Range(0, mDanceTwoButtonDatas.Length);
            while (tmpIndex == mDanceTwoFontIndex)
            {
                tmpIndex = UnityEngine.Random.Range(0, mDanceTwoButtonDatas.Length);
            }
            mDanceTwoFontIndex = tmpIndex;
            return (mDanceTwoButtonDatas[tmpIndex]);
        }
        #endregion
    }
}
