/*
 * The game's enums. Several names are matched as strings: AssetCategoryType, AssetColorType,
 * AssetBasicType, DressPersonType and DressAssetType against the item configuration,
 * DesignFaceStep and GameCharacterTypes against saved records. Values matter where noted.
 */
namespace TabTale.Zenmenia
{
    /// <summary>
    /// Because None shares 0 with Map, CoverPage follows as 1, Home 2 and so on to Video 15; a
    /// comparison with either name matches both, and ToString of 0 may give either name.
    /// </summary>
    public enum GameSceneId
    {
        // A closed phone message reports None, which the map then handles as Map.
        Map = 0,
        None = Map,
        CoverPage,
        Home,
        Role,
        Dress,
        MakeUp,
        Spa,
        HairSalon,
        Clinic,
        Restaurant,
        TrainingRoom,
        Show,
        PhotoStudio,
        Store,
        Rank,
        Video,
    }

    // GameData.curMapPopupStatus is an int, compared and switched against these.
    public static class GameMapPopupStatus
    {
        public const int None = 0;
        public const int Ranking = 1;
        public const int Videos = 2;
        public const int Phone = 3;
    }

    public enum EnteySceneClickType
    {
        From_Other,
        From_Phone_Click,
        From_Thought_Bubble_Click,
        From_Invite_Click,
        From_Map_Click,
        From_Done_Click,
    }

    /// <summary>
    /// Each member becomes a store id through GameData.GetProductBundleIdentifier; in
    /// GameDressupItemView, owning AllItems unlocks locked dress items and owning NoAds stops
    /// rewarded-ad offers.
    /// </summary>
    public enum GameProductId
    {
        FullVersion,
        Spa,
        Photo,
        AllItems,
        NoAds,
        Clinic,
        DanceTime,
        UltimateDance,
        DanceMoves,
    }

    public enum ButtonLayerType
    {
        None,
        All,
    }

    /// <summary>
    /// These ids travel through GameCommonIdButtonSignal when a GameCommonIdButtonView is clicked.
    /// </summary>
    public enum GameButtonID
    {
        Photo_SwitchToCamera,
        Photo_ChangeCamera,
        Photo_SwitchToImageBg,
        Photo_PickImageByAlbum,
        Photo_ScreenShot,
        Photo_ParticleEffect,
        Photo_SavePhoto,
        CoverShoot_SavePhoto,
        RankPlayerClick,
        RankPlayerClickName,
        TShow_Turital_OK,
        TShow_Pause,
        TShow_Pause_Continue,
        TShow_Pause_Map,
        TShow_Finish_OK,
    }

    /// <summary>
    /// The member name is also sent to DressAniPlaySignal when an item of the category is worn, so
    /// a rename changes that string as well.
    /// </summary>
    public enum AssetCategoryType
    {
        None,
        Basic_Body,
        Basic_Head,
        Character_Color,
        Dressup_Leotards,
        Dressup_Tutus,
        Dressup_Skirts,
        Dressup_Tights,
        Dressup_Ring,
        Dressup_Shoes,
        Dressup_Hairdeco,
        Dressup_Earrings,
        Dressup_Necklace,
        Dressup_Gloves,
        Dressup_Glasses,
        Dressup_Dress,
        HairSalon_Hair,
        Makeup_Eyebrow,
        Makeup_EyeShadow,
        Makeup_Lipstick,
        Makeup_Lipgloss,
        Makeup_Eyeline,
        Makeup_Cheek,
        Makeup_Eyelash,
        Makeup_Eyecolor,
        Makeup_Painting,
        Spa_Cleanser,
        Spa_Nosestrip,
        Spa_Pimple,
        Spa_PimpleSwab,
        Spa_Mask,
        Spa_Steam,
        Spa_Pouch,
        Spa_Concealer,
        Spa_Perfume,
        Photo_BgTxture,
        Photo_AlbumImage,
    }

    public enum AssetColorType
    {
        Default,
        Color_Blue,
        Color_Red,
        Color_Green,
        Color_Purple,
        Color_Yellow,
        Color_Mauve,
        Color_Cyan,
        Color_Lime,
        Color_Brown,
        Color_LightBrown,
    }

    public enum AssetBasicType
    {
        Basic,
    }

    public enum DressAssetType
    {
        Model,
        Material,
        Icon,
    }

    public enum DressPersonType
    {
        None,
        tallenor,
        boogie,
    }

    public enum GameDressGroup
    {
        None,
        Basic,
        Random_All,
        Random_Lock,
        Random_Unlock,
        Spa_Towel,
    }

    /// <summary>
    /// The role chooses outfit, face shape and skin in the GameDesign commands through GameData;
    /// None (0) is outside the random range.
    /// </summary>
    public enum GameCharacterTypes
    {
        None = 0,
        // Ada..Regina are drawn at random as 1..4.
        Ada = 1,
        Bella,
        Kelly,
        Regina,
    }

    /// <summary>
    /// GameDesignSkinColorByTextureCommand finds meshes by the lower-cased name plus an underscore,
    /// e.g. Body gives "body_", so a rename changes which assets match; Facelift goes through
    /// GameData.MegaMapping instead.
    /// </summary>
    public enum RoleMegaTypes
    {
        Head,
        Eyecolor,
        Eyebrow,
        Eyelash,
        Body,
    }

    public enum DesignFaceStep
    {
        Face,
        Eye,
        Nose,
        Mouth,
        Skin,
    }

    public enum ChangeColorType
    {
        BeDefault,
    }

    public enum HairType
    {
        Default,
        Hair_02,
        Hair_03,
        Hair_04,
        Hair_05,
        Hair_06,
        Hair_07,
        Hair_08,
        Horsetail,
        Chaplet,
    }

    public enum MakeupStepType
    {
        LipStick,
        LipGloss,
        Cheek,
        EyeLine,
        EyeShadow,
        EyeBrow,
        FacePainting,
        PimpleSwab,
    }

    // Animation codes sent with RequestPlayAnimSignal, the same codes other views pass as numbers
    // at the same moments (start 5, release 6, step over 2, tip -2, painting 3).
    public enum SpaStrType
    {
        AnimDrugTip = -2,
        AnimEffect = 2,
        /// <summary>
        /// Same value as AnimEffect, so the two are one code to the Animator; AnimMaskSpray
        /// likewise equals AnimDrugClean.
        /// </summary>
        AnimParticleShow = 2,
        AnimDrugClean = 5,
        AnimMaskSpray = 5,
        AnimDrugSqueeze = 6,
    }

    public enum CharacterAnimationState
    {
        Makeup = 3,
    }

    // Each value is the index of its step in the salon.
    public enum GameSalonItemId
    {
        /// <summary>
        /// Reordering members changes which step each item is.
        /// </summary>
        Shampo,
        Shower,
        Drier,
        Bacteria_comb,
        Dye,
        Comb,
    }

    public enum GameClinicItemId
    {
        Corron,
        IceBag,
        Injector,
        Pill,
        Spray,
        Stethoscope,
        Termomete,
        Perspective,
    }

    public enum MoveType
    {
        Up,
        Down,
    }

    // One-based: the food's animation is itemAnims[value - 1].
    public enum GameRestaurantItemId
    {
        /// <summary>
        /// E.g. Hamburg is 1 and takes itemAnims[0]; coffee is 5 and takes itemAnims[4].
        /// </summary>
        Hamburg = 1,
        Cake,
        Salad,
        Juice,
        coffee,
    }

    public enum PhoneMsgType
    {
        None,
        FirstPlay,
        FirstPlayNext,
        FirstPlayNextTwo,
        FirstHomeFinish,
        FirstMainFinish,
        DailyInviation,
        StarEnough,
        WinMain,
        LoseMain,
        EndDress,
        EndMakeUp,
        EndSpa,
        ShowRank,
        ShowRankFirst,
        ShowRankDrop,
    }

    public enum PhoneSenderName
    {
        None,
        Name1,
        Name2,
        Name3,
        Name4,
        Name5,
    }

    public enum PhoneSenderType
    {
        None,
        Friends,
    }

    public enum PhoneMessageCloseStatus
    {
        Close,
        Go,
        Later,
    }

    public enum MyStatusType
    {
        Rank,
        Video,
    }

    public enum LockGameObjectType
    {
        ThreeDimensional,
        UI,
    }

    // Indices into the cover sprites.
    public enum CoverIndex
    {
        /// <summary>
        /// TallenorBook_ID is 2, the third cover sprite.
        /// </summary>
        Visionplay_ID = 0,
        Ella_ID,
        TallenorBook_ID,
    }

    // The photo counter 0..2 is cast to these.
    public enum PhotoIndex
    {
        Photo0_ID = 0,
        Photo1_ID,
        Photo2_ID,
        /// <summary>
        /// None is 3, one past the last photo, so a cast counter never reaches it.
        /// </summary>
        None,
    }

    public enum PhotoBgType
    {
        ImageBg,
        RealBg_BackCamera,
        RealBg_FrontCamera,
        // The image backgrounds know themselves as PRODUCT and answer the manager's ImageBg.
        PRODUCT = ImageBg,
    }

    public enum DanceStep
    {
        /// <summary>
        /// After None the steps are numbered 1 to 7 in the order listed, Start 1 up to Finished 7.
        /// </summary>
        None = 0,
        Start,
        DesignStage,
        DesignDance,
        PlayDance,
        ShowFinalScore,
        ViewVideo,
        Finished,
    }

    public enum TShowSceneStatus
    {
        None,
        Enter,
        Show,
        Finished,
    }

    public enum TShowAniName
    {
        /// <summary>
        /// Values differ from TPoesAniValue: AniName_TPoes1 is 6 here but AniValue_TPoes1 is 1, so
        /// a cast between the two enums does not map pose to pose.
        /// </summary>
        AniName_Stand,
        AniName_Walk,
        AniName_Error,
        AniName_Win,
        AniName_Fall,
        AniName_Fall1,
        AniName_TPoes1,
        AniName_TPoes2,
        AniName_TPoes3,
        AniName_TPoes4,
        AniName_TPoes5,
    }

    // One-based, as the Animator's "TPose" integer.
    public enum TPoesAniValue
    {
        /// <summary>
        /// AniValue_TPoes5 is 5, the highest "TPose" value listed.
        /// </summary>
        AniValue_TPoes1 = 1,
        AniValue_TPoes2,
        AniValue_TPoes3,
        AniValue_TPoes4,
        AniValue_TPoes5,
    }

    public enum TrainingGameType
    {
        Jumping,
    }
}
