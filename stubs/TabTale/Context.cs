// Stand-in for the publisher SDK's framework over StrangeIoC: TabTale.BaseContext (the context
// GameContext extends; it binds the SDK's own services for every context), TabTale.GameView (the
// view base: OnRegister once injected, OnUnRegister when destroyed) and the lifecycle signals.
using strange.extensions.context.impl;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using TabTale.Analytics;
using TabTale.Publishing;
using UnityEngine;

namespace TabTale
{
    public class StartSignal : Signal { }

    public class OnDestroySignal : Signal { }

    public class GameView : View
    {
        protected virtual void OnRegister()
        {
        }

        protected virtual void OnUnRegister()
        {
        }

        // Listeners a view keeps while registered (the back button, for one).
        protected virtual void AddListeners()
        {
        }

        protected virtual void RemoveListeners()
        {
        }

        protected override void OnViewRegistered()
        {
            OnRegister();
            AddListeners();
        }

        protected override void OnViewRemoved()
        {
            RemoveListeners();
            OnUnRegister();
        }
    }

    public class BaseContext : MVCSContext
    {
        public BaseContext(MonoBehaviour view) : base(view)
        {
            GameApplication.RegisterReset();
            BindSdkServices();
        }

        // Shared by every context; a later context finds them already bound.
        private bool Unbound<T>()
        {
            return injectionBinder.GetBinding<T>() == null;
        }

        private void Single<T>()
        {
            if (Unbound<T>())
                injectionBinder.Bind<T>().ToSingleton().CrossContext();
        }

        private void Single<TKey, TImpl>()
        {
            if (Unbound<TKey>())
                injectionBinder.Bind<TKey>().To<TImpl>().ToSingleton().CrossContext();
        }

        private void BindSdkServices()
        {
            Single<PurchasedIAPSignal>();
            Single<PurchasesRestoredSignal>();
            Single<RequestRestoreSignal>();
            Single<LocationClosedSignal>();
            Single<RewardedAdReadySignal>();
            Single<RewardedAdResultSignal>();
            Single<RequestRewardedAdsSignal>();

            Single<SoundManager>();
            Single<InventoryStateModel>();
            Single<SettingsStateModel>();
            Single<ItemConfigModel>();
            Single<IAPConfigModel>();
            Single<IBillingService, BillingService>();
            Single<StoreManager>();
            Single<NetworkCheck>();
            Single<ModelSyncService>();
            Single<IModalityManager, ModalityManager>();
            Single<ILocationManager, LocationManager>();
            Single<IAnalyticsService, AnalyticsService>();

            if (Unbound<BackButtonService>())
            {
                var backButton = new BackButtonService();
                injectionBinder.Bind<BackButtonService>().ToValue(backButton).CrossContext();
                injectionBinder.Bind<IBackButtonService>().ToValue(backButton).CrossContext();
                var runner = new GameObject("SdkBackButtonRunner");
                Object.DontDestroyOnLoad(runner);
                runner.AddComponent<BackButtonRunner>().service = backButton;
            }

            if (Unbound<IRewardedAds>())
            {
                var ads = new RewardedAds();
                injectionBinder.Bind<IRewardedAds>().ToValue(ads).CrossContext();
                injectionBinder.injector.Inject(ads);
                injectionBinder.GetInstance<RequestRewardedAdsSignal>().AddListener(ads.Play);
            }
        }
    }

    // Reads the device back button (Escape on the host) each frame.
    public class BackButtonRunner : MonoBehaviour
    {
        public BackButtonService service;

        private void Update()
        {
            if (service != null && Input.GetKeyDown(KeyCode.Escape))
                service.HandleBackButton();
        }
    }
}
