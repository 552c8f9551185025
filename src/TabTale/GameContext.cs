/*
 * Sets up a Strange IoC context. It records how each signal, service, model and command is bound
 * so that injection and dispatch resolve through this game's types. The constructor captures the
 * application instance and then runs StartStrange, which calls the binding groups in a fixed
 * order: lifecycle, config models, services, state models, custom data, custom configs and custom
 * classes. Most entries bind a signal type as a singleton, so every class that injects it shares
 * one instance for dispatching and listening. A matching commandBinder entry makes each dispatch
 * of that signal run the bound command. CrossContext entries are also resolvable from other
 * contexts.
 */
using TabTale.Analytics;
using strange.extensions.injector.impl;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using UnityEngine;
using strange.extensions.injector.api;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using TabTale;
using strange.extensions.signal.impl;
using strange.extensions.mediation.api;
using TabTale.Zenmenia;

namespace TabTale
{
    /// <summary>
    /// Holds no shared game state of its own. All state lives in the singletons and cross-context
    /// bindings it registers, so changing a binding here changes what every injection point in the
    /// game receives.
    /// </summary>
    public class GameContext : BaseContext
    {
        /// <summary>
        /// Set once in the constructor from GameApplication.Instance. It is not read anywhere else
        /// in this class.
        /// </summary>
        IGameApplication _container;

        /// <summary>
        /// base(view) runs first. Only after that are the container and all bindings set up.
        /// </summary>
        public GameContext(MonoBehaviour view)
            : base(view)
        {                      
            _container = GameApplication.Instance;
            // Every binding is registered during construction. Any code that gets the finished
            // context already sees the full set of signals, services and commands.
            StartStrange();
        }

        /// <summary>
        /// Calls every binding group exactly once, in order. Base groups come first, then the
        /// game-specific groups. Binding the same key again with Bind rather than ReBind adds a
        /// second binding instead of replacing the first, so adding a group that repeats a key
        /// needs care.
        /// </summary>
        public void StartStrange()
        {
            BindLifecycle();
            BindConfigModels();
            BindServices();
            BindStateModels();

            BindCustomDatas();
            BindCustomConfigModels();//custom configs
            BindCustomClass();
        }

        void BindLifecycle()
        {
            // Lifecycle signals are singletons. The object that dispatches start or destroy and
            // the objects that listen for them hold the same instance.
            injectionBinder.Bind<StartSignal>().ToSingleton();
            injectionBinder.Bind<OnDestroySignal>().ToSingleton();
        }

        void BindServices()
        {
            // ReBind drops any existing IAnalyticsService binding before adding this one, so the
            // call does not clash with an earlier registration. Because it is ToSingleton and
            // CrossContext, one AnalyticsService instance is shared by this context and the
            // others.
            injectionBinder.ReBind<IAnalyticsService>().To<AnalyticsService>().ToSingleton().CrossContext();         
            // Runs after the analytics binding. In the current code it adds nothing, because
            // BindSocialNetworkService is empty.
            BindSocialNetworkService();
            BindRateUs();
        }

        /// <summary>
        /// Binds nothing, so its place early in StartStrange has no effect at present.
        /// </summary>
        void BindConfigModels()
        {            
        }

        void BindStateModels()
        {
            // As a singleton, GameRecordStateModel gives every class that injects it the same
            // record. A change made by one class is seen by all the others in this context.
            injectionBinder.Bind<GameRecordStateModel>().ToSingleton();
        }

        /// <summary>
        /// Empty, so no social network service is bound by this context.
        /// </summary>
        void BindSocialNetworkService()
        {
        }

        void BindRateUs()
        {
            // IRateUsService resolves to one shared RateUsService instance, and other contexts can
            // reach it as well.
            injectionBinder.Bind<IRateUsService>().To<RateUsService>().ToSingleton().CrossContext();
        }

        void BindCustomDatas()
        {
            // GameData is a singleton. Commands and mediators that inject it all read and write
            // one object.
            injectionBinder.Bind<GameData>().ToSingleton();
            injectionBinder.Bind<GameLoadLevelSignal>().ToSingleton();
            // Each time GameLoadLevelSignal is dispatched, Strange creates and runs a
            // GameLoadLevelButtonCommand, which gets the signal's values injected.
            commandBinder.Bind<GameLoadLevelSignal>().To<GameLoadLevelButtonCommand>();

            // The delayed-load and load-finished signals have no command here. They only reach
            // classes that add listeners to the injected instance.
            injectionBinder.Bind<GameDelayLoadLevelSignal>().ToSingleton();
            injectionBinder.Bind<GameLoadLevelFinishedSignal>().ToSingleton();
            injectionBinder.Bind<GameForParentSignal>().ToSingleton();
            // Dispatching GameForParentSignal runs GameForParentButtonCommand. Other listeners on
            // the same singleton are also called.
            commandBinder.Bind<GameForParentSignal>().To<GameForParentButtonCommand>();

            injectionBinder.Bind<ShowOrHideMoreAppsSignal>().ToSingleton();
            injectionBinder.Bind<GameRoleSignal>().ToSingleton();

            #region 
            // InSequence runs the three commands one after another. Each one starts only when the
            // previous one finishes, including a command that retains itself for async work. For
            // example, dispatching GameRoleSignal applies dress, then facelift, then skin colour
            // by texture.
            commandBinder.Bind<GameRoleSignal>()
                .To<GameDesignDressCommand>()
                .To<GameDesignFaceliftCommand>()
                .To<GameDesignSkinColorByTextureCommand>().InSequence();

            injectionBinder.Bind<GameDesignDressSignal>().ToSingleton();
            // The same command types used in the GameRoleSignal sequence are also bound to their
            // own signals. This lets dress, facelift or skin colour run alone without the full
            // sequence.
            commandBinder.Bind<GameDesignDressSignal>().To<GameDesignDressCommand>();

            injectionBinder.Bind<GameDesignFaceliftSignal>().ToSingleton();
            commandBinder.Bind<GameDesignFaceliftSignal>().To<GameDesignFaceliftCommand>();

            // MegaMorph and skin colour by plain colour are reached only through their own
            // signals. They are not part of the GameRoleSignal sequence.
            injectionBinder.Bind<GameMegaMorphSignal>().ToSingleton();
            commandBinder.Bind<GameMegaMorphSignal>().To<GameMegaMorphCommand>();

            injectionBinder.Bind<GameDesignSkinColorByColorSignal>().ToSingleton();
            commandBinder.Bind<GameDesignSkinColorByColorSignal>().To<GameDesignSkinColorByColorCommand>();

            injectionBinder.Bind<GameDesignSkinColorByTextureSignal>().ToSingleton();
            commandBinder.Bind<GameDesignSkinColorByTextureSignal>().To<GameDesignSkinColorByTextureCommand>();

            injectionBinder.Bind<GameRoleUiSwitchButtonSignal>().ToSingleton();//界面切换

            #endregion
            //游戏进度
            injectionBinder.Bind<GameDesignCharacterFinishedSignal>().ToSingleton();
        }

        /// <summary>
        /// Binds request/result signal pairs for loading asset bundles, materials and icons, and
        /// for picking photos. A request signal runs its command. The matching result signal has no
        /// command and only reaches listeners. Both are CrossContext, so other contexts can send
        /// requests and receive results through the same instances.
        /// </summary>
        void BindCustomConfigModels()
        {
            //asset bundle loader
            injectionBinder.Bind<RequestClothAssetBundleSignal>().ToSingleton().CrossContext();
            // The cloth asset bundle request is handled by RequestAssetBundleCommand. That command
            // is not specific to cloth.
            commandBinder.Bind<RequestClothAssetBundleSignal>().To<RequestAssetBundleCommand>();
            injectionBinder.Bind<ResultClothAssetBundleSignal>().ToSingleton().CrossContext();

            //asset bundle material
            injectionBinder.Bind<RequestAssetMaterialSignal>().ToSingleton().CrossContext();
            commandBinder.Bind<RequestAssetMaterialSignal>().To<RequestAssetMaterialCommand>();
            injectionBinder.Bind<ResultAssetMaterialSignal>().ToSingleton().CrossContext();

            //图标加载
            injectionBinder.Bind<RequestAssetIconSignal>().ToSingleton().CrossContext();
            commandBinder.Bind<RequestAssetIconSignal>().To<RequestAssetIconCommand>();
            injectionBinder.Bind<ResultAssetIconSignal>().ToSingleton().CrossContext();


            //照片相关
            injectionBinder.Bind<RequestPickImageByAlbumSignal>().ToSingleton().CrossContext();
            commandBinder.Bind<RequestPickImageByAlbumSignal>().To<RequestPickImageByAlbumCommand>();
            injectionBinder.Bind<ResultPickImageByAlbumSignal>().ToSingleton().CrossContext();
            // Saving an image to the album has a command but no result signal bound here.
            injectionBinder.Bind<PhotoAlbumSaveImageSignal>().ToSingleton().CrossContext();
            commandBinder.Bind<PhotoAlbumSaveImageSignal>().To<PhotoAlbumSaveImageCommand>();

            // RequestAddClothGroupSignal has no command binding, so dispatching it only calls
            // listeners.
            injectionBinder.Bind<RequestAddClothGroupSignal>().ToSingleton().CrossContext();
        }

        /// <summary>
        /// Holds most of the game's wiring: UI category data and signals, makeup and spa, store and
        /// purchase, gestures, the character view's mediators, and the per-scene signal groups
        /// (restaurant, clinic, hairdresser, dresser, training, global).
        /// </summary>
        void BindCustomClass()
        {
            // There is no ToSingleton here, so each injection of TallenorAssetData or
            // TallenorUICategoryData creates a new instance instead of sharing one.
            injectionBinder.Bind<TallenorAssetData>().CrossContext();
            injectionBinder.Bind<TallenorUICategoryData>().CrossContext();
            injectionBinder.Bind<InitUICategoryButtonSignal>().ToSingleton();
            injectionBinder.Bind<InitUICategoryItemButtonSignal>().ToSingleton();
            injectionBinder.Bind<CreateUICategorySignal>().ToSingleton();
            // Dispatching CreateUICategorySignal runs CreateUICategoryCommand. Creating the items
            // has its own signal and command at CreateUICategoryItemsSignal.
            commandBinder.Bind<CreateUICategorySignal>().To<CreateUICategoryCommand>();
            injectionBinder.Bind<UICategoryButtonSelectSignal>().ToSingleton();
            injectionBinder.Bind<UICategoryButtonSelectByNameSignal>().ToSingleton();
            injectionBinder.Bind<CreateUICategoryItemsSignal>().ToSingleton();
            commandBinder.Bind<CreateUICategoryItemsSignal>().To<CreateUICategoryItemsCommand>();

            injectionBinder.Bind<UICategoryItemButtonSelectSignal>().ToSingleton();
            injectionBinder.Bind<UICategoryItemButtonSelectByNameSignal>().ToSingleton();

            injectionBinder.Bind<UIItemInitFinishedSignal>().ToSingleton();//for photo studio

            #region 

            // Like the asset data above, the paint kit and makeup step data get a fresh instance
            // per injection, in this context and in others.
            injectionBinder.Bind<TallenorMakeupPaintKit>().CrossContext();
            injectionBinder.Bind<MakeupStepData>().CrossContext();

            // Makeup setup and spa setup are CrossContext with commands, so another context can
            // dispatch them and the command will run.
            injectionBinder.Bind<GameMakeupSetupSignal>().ToSingleton().CrossContext();
            commandBinder.Bind<GameMakeupSetupSignal>().To<GameMakeupSetupCommand>();

            injectionBinder.Bind<InitMakeupDragToolViewSignal>().ToSingleton();
            injectionBinder.Bind<HideMakeupDragToolViewSignal>().ToSingleton();
            injectionBinder.Bind<MoveModelByPosSignal>().ToSingleton();
            injectionBinder.Bind<ShowOrHideSpaPlateSignal>().ToSingleton();
            injectionBinder.Bind<GameSpaSetupSignal>().ToSingleton().CrossContext();
            commandBinder.Bind<GameSpaSetupSignal>().To<GameSpaSetupCommand>();
            injectionBinder.Bind<SpaNozzleStatusSignal>().ToSingleton();
            injectionBinder.Bind<SpaCleanMainPaintSignal>().ToSingleton().CrossContext();
            // Dispatching SpaCleanMainPaintSignal runs SpaCleanMainPaintCommand. The signal is
            // CrossContext.
            commandBinder.Bind<SpaCleanMainPaintSignal>().To<SpaCleanMainPaintCommand>();
            injectionBinder.Bind<SpaCategoryOverSignal>().ToSingleton();
            injectionBinder.Bind<ShowOrHideToolTipSignal>().ToSingleton();
            injectionBinder.Bind<RequestRefreshButtonRvSignal>().ToSingleton();
            injectionBinder.Bind<RequestGeneralLocalNotificationSignal>().ToSingleton();
            commandBinder.Bind<RequestGeneralLocalNotificationSignal>().To<RequestGeneralLocalNotificationCommand>();
            injectionBinder.Bind<RequestDressCodesSignal>().ToSingleton();
            commandBinder.Bind<RequestDressCodesSignal>().To<RequestDressCodesCommand>();
            injectionBinder.Bind<DressCodesChangeSignal>().ToSingleton();
            injectionBinder.Bind<GameShowMiniStoreSignal>().ToSingleton();
            commandBinder.Bind<GameShowMiniStoreSignal>().To<GameShowMiniStoreCommand>();
            injectionBinder.Bind<StorePopupCloseSignal>().ToSingleton();
            injectionBinder.Bind<AdsBannerPopupCloseSigin>().ToSingleton();
            injectionBinder.Bind<GameShowNormalStoreSignal>().ToSingleton();
            commandBinder.Bind<GameShowNormalStoreSignal>().To<GameShowNormalStoreCommand>();
            injectionBinder.Bind<RequestPurchaseProductSignal>().ToSingleton();
            // A purchase request runs RequestPurchaseProductCommand. The outcome comes back on
            // ResultPurchaseProductSignal, which has no command and reaches listeners only.
            commandBinder.Bind<RequestPurchaseProductSignal>().To<RequestPurchaseProductCommand>();
            injectionBinder.Bind<ResultPurchaseProductSignal>().ToSingleton();
            injectionBinder.Bind<PhotoStudioBgImageMoveSignal>().ToSingleton();
            injectionBinder.Bind<PhotoInitBgImageByTypeSignal>().ToSingleton();

            injectionBinder.Bind<GameCommonIdButtonSignal>().ToSingleton();
            injectionBinder.Bind<GameCommonNameButtonSignal>().ToSingleton();
            injectionBinder.Bind<HandleCommonNameButtonSignal>().ToSingleton();

            injectionBinder.Bind<ChangeSwitchButtonStatusSignal>().ToSingleton();

            injectionBinder.Bind<ChangeColorSignal>().ToSingleton();
            injectionBinder.Bind<ChangeColorButtonSignal>().ToSingleton();
            // The gesture signals are CrossContext singletons. A gesture dispatched in one context
            // reaches listeners in every context that injects the same signal.
            // EnableFingerGestureSignal is shared the same way.
            injectionBinder.Bind<TapGestureSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<DragGestureSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<PinchGestureSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<SwipeGestureSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<TwoFingerDragGestureSignal>().ToSingleton().CrossContext();
            injectionBinder.Bind<EnableFingerGestureSignal>().ToSingleton().CrossContext();

            injectionBinder.Bind<SelectCoverChangeSignal>().ToSingleton();
            injectionBinder.Bind<SelectPhotoChangeSignal>().ToSingleton();
            injectionBinder.Bind<PhotoSpriteChangeSingnal>().ToSingleton();

            injectionBinder.Bind<ShowUISplashScreenSignal>().ToSingleton();
            injectionBinder.Bind<HideUISplashScreenSignal>().ToSingleton();

            injectionBinder.Bind<CameraResetSignal>().ToSingleton();
            injectionBinder.Bind<CoverShootSelectCoverSignal>().ToSingleton();
            #endregion

            // Every GameCharacterController view gets three mediators attached: animator, shadow
            // and morph. Each works on the same view, and each is created for each instance of
            // that view.
            mediationBinder.Bind<GameCharacterController>()
                .To<GameAnimtorController>().To<GamePlayerShadowController>().To<GameMorphController>();

            //==================================================GameCharacterController========================
            injectionBinder.Bind<RequestPlayAnimSignal>().ToSingleton().CrossContext();
            // InitCharacterSignal is shared across contexts, so character setup can be triggered
            // from outside this context.
            injectionBinder.Bind<InitCharacterSignal>().ToSingleton().CrossContext();

            //various score
            injectionBinder.Bind<TShowSendScoreSignal>().ToSingleton();
            // The score signals have no commands. Score changes, resets and full-bar events pass
            // only between listeners on these singletons.
            injectionBinder.Bind<TShowScoreChangeSignal>().ToSingleton();
            injectionBinder.Bind<ScoreValueResetSignal>().ToSingleton();
            injectionBinder.Bind<ScoreBarFullSignal>().ToSingleton();

            injectionBinder.Bind<TShowCameraEffectSignal>().ToSingleton();

            #region rate us
            injectionBinder.Bind<GameShowRateUsSignal>().ToSingleton();
            // Dispatching GameShowRateUsSignal runs GameShowRateUsCommand. RateUsCloseSignal only
            // reaches listeners.
            commandBinder.Bind<GameShowRateUsSignal>().To<GameShowRateUsCommand>();
            injectionBinder.Bind<RateUsCloseSignal>().ToSingleton();
            #endregion

            injectionBinder.Bind<ForbidButtonUITouchSignal>().ToSingleton();
            injectionBinder.Bind<GameUITouchDownAnimationSignal>().ToSingleton();
            // Touch-down and touch-up each run their own animation command. The pair must both be
            // dispatched for a full press.
            commandBinder.Bind<GameUITouchDownAnimationSignal>().To<GameUITouchDownAnimationCommand>();
            injectionBinder.Bind<GameUITouchUpAnimationSignal>().ToSingleton();
            commandBinder.Bind<GameUITouchUpAnimationSignal>().To<GameUITouchUpAnimationCommand>();


            // The phone message show, close and destroy signals have no commands and are handled
            // by listeners only.
            injectionBinder.Bind<GamePhoneMessageSignal>().ToSingleton();
            injectionBinder.Bind<GamePhoneMessageCloseSignal>().ToSingleton();
            injectionBinder.Bind<GamePhoneMessageDestorySignal>().ToSingleton();

            injectionBinder.Bind<HaveMessageNowSignal>().ToSingleton();

            #region 基础UI

            //事件
            injectionBinder.Bind<GameSceneLockAutoToMiniStore>().ToSingleton();
            // Dispatching the lock-mask signal runs GameSceneLockMaskCommand.
            // GameSceneLockAutoToMiniStore, bound just before it, has no command.
            injectionBinder.Bind<GameSceneLockMaskSignal>().ToSingleton();
            commandBinder.Bind<GameSceneLockMaskSignal>().To<GameSceneLockMaskCommand>();
            #endregion
            
            #region restaurant
            // The restaurant signals bind no commands. They only connect classes that inject them
            // and add listeners.
            injectionBinder.Bind<RequestUpdatePriceSignal>().ToSingleton();
            injectionBinder.Bind<RestaurantPlayAniSignal>().ToSingleton();
            injectionBinder.Bind<IsRestaurantCanDragSignal>().ToSingleton();
            injectionBinder.Bind<RestaurantTipSignal>().ToSingleton();
            injectionBinder.Bind<GoldMoveFinishSignal>().ToSingleton();
            injectionBinder.Bind<GenerateStarSingal>().ToSingleton();
            injectionBinder.Bind<DestoryStarSingal>().ToSingleton();
            injectionBinder.Bind<GenerateTraningStarSignal>().ToSingleton();
            #endregion

            #region clinic
            // The clinic signals are the same: singletons with no commands, used only for
            // communication between listeners.
            injectionBinder.Bind<ClinicPlayAniSignal>().ToSingleton();
            injectionBinder.Bind<IsClinicCanDragSignal>().ToSingleton();
            injectionBinder.Bind<BornValueAddSignal>().ToSingleton();
            injectionBinder.Bind<PlayStandLoopSignal>().ToSingleton();
            injectionBinder.Bind<StopPlayStandLoopSignal>().ToSingleton();
            injectionBinder.Bind<CloseBornGameSignal>().ToSingleton();
            injectionBinder.Bind<PlaySparyAnimSingal>().ToSingleton();
            injectionBinder.Bind<ClinicTipSignal>().ToSingleton();
            injectionBinder.Bind<SprayHandTipSignal>().ToSingleton();
            injectionBinder.Bind<ClinicItemUpDownStateSignal>().ToSingleton();
            injectionBinder.Bind<ChangeNextItemSignal>().ToSingleton();
            injectionBinder.Bind<SetWaterActiveSignal>().ToSingleton();
            injectionBinder.Bind<BacteriaCountAddSignal>().ToSingleton();
            injectionBinder.Bind<CloseBactrtiaPanleSignal>().ToSingleton();
            #endregion

            #region hairdresser
            // The hairdresser signals are plain singletons with no commands.
            injectionBinder.Bind<ChangeHairColorSignal>().ToSingleton();
            injectionBinder.Bind<PlayIdleAniSignal>().ToSingleton();
            injectionBinder.Bind<ChangeMaterialColorSignal>().ToSingleton();
            injectionBinder.Bind<PayItemAnimationSignal>().ToSingleton();
            injectionBinder.Bind<ChangeHairTypeSignal>().ToSingleton();
            injectionBinder.Bind<ChangePreviousItemSignal>().ToSingleton();
            injectionBinder.Bind<ChangeColorToNextSignal>().ToSingleton();
            #endregion

            #region dresser
            injectionBinder.Bind<DressAniPlaySignal>().ToSingleton();
            #endregion

            #region training
            // The training signals (dance steps, timing, pause, score animation and gift panel)
            // are listener-only singletons.
            injectionBinder.Bind<ProcessDanceStepSignal>().ToSingleton();
            injectionBinder.Bind<TimeOutSignal>().ToSingleton();
            injectionBinder.Bind<StartTimingSignal>().ToSingleton();
            injectionBinder.Bind<SetTrainingTypeSignal>().ToSingleton();
            injectionBinder.Bind<ScoreAddAnimationSignal>().ToSingleton();
            injectionBinder.Bind<PauseTimeSignal>().ToSingleton();
            injectionBinder.Bind<TrainingOpenGiftPanel>().ToSingleton();
            #endregion

            #region global
            injectionBinder.Bind<GameLoadMyStatusSignal>().ToSingleton();
            // GameLoadMyStatusSignal is the only signal in the global group with a command. The
            // other global signals reach listeners only.
            commandBinder.Bind<GameLoadMyStatusSignal>().To<GameLoadMyStatusCommand>();
            injectionBinder.Bind<CanClickButtonSignal>().ToSingleton();

            injectionBinder.Bind<GameRequestGiftSignal>().ToSingleton();
            injectionBinder.Bind<GiftGoldMoveFinishSignal>().ToSingleton();
            injectionBinder.Bind<CloseBubbleTipSignal>().ToSingleton();
            injectionBinder.Bind<SendGameSceneIdSignal>().ToSingleton();
            injectionBinder.Bind<MapStarFlyFinishSignal>().ToSingleton();
            injectionBinder.Bind<CloseRankAndVideoSignal>().ToSingleton();
            injectionBinder.Bind<SetButtonStateSignal>().ToSingleton();
            // RankAttenuationSignal is the last binding registered. Like most here, it is a
            // singleton that listeners must subscribe to.
            injectionBinder.Bind<RankAttenuationSignal>().ToSingleton();
            #endregion
        }
    }
}
