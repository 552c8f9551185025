// Stand-in for the publisher SDK's billing and store (TabTale.IBillingService, StoreManager,
// purchase results and signals) and its network check (TabTale.NetworkCheck). Nothing is sold:
// every product reads unpaid and a purchase ends unpaid, unless a test sets BillingService.Paid.
// A product's price is the one its item data (ItemConfig) gives.
using System;
using strange.extensions.signal.impl;
using UnityEngine;

namespace TabTale
{
    public enum StoreType
    {
        Normal,
        Mini
    }

    public enum CurrencyType
    {
        AutoDetect,
        Real
    }

    public enum PurchaseIAPResultSeverity
    {
        Success,
        Failed,
        Cancelled
    }

    // The callers compare PurchaseIAPResult.result with both PurchaseResult.Succeed and
    // PurchaseIAPResultSeverity.Success.
    public static class PurchaseResult
    {
        public const PurchaseIAPResultSeverity Succeed = PurchaseIAPResultSeverity.Success;
        public const PurchaseIAPResultSeverity Failed = PurchaseIAPResultSeverity.Failed;
    }

    public class PurchasedItem
    {
        public string id;
    }

    public class PurchaseIAPResult
    {
        public PurchaseIAPResultSeverity result;
        public PurchasedItem purchasedItem = new PurchasedItem();
    }

    public class PurchasedIAPSignal : Signal<PurchaseIAPResult> { }

    public class PurchasesRestoredSignal : Signal<bool> { }

    public class RequestRestoreSignal : Signal { }

    public interface IBillingService
    {
        bool IsPurchased(string iapId);
        bool IsConsumable(string iapId);
        string GetLocalizedPriceString(string iapId);
    }

    public class BillingService : IBillingService
    {
        // Set by tests alone: every product then reads paid and a purchase succeeds.
        public static bool Paid { get; internal set; }

        public bool IsPurchased(string iapId)
        {
            return Paid;
        }

        public bool IsConsumable(string iapId)
        {
            return false;
        }

        [Inject]
        public ItemConfigModel itemConfigModel { get; set; }

        public string GetLocalizedPriceString(string iapId)
        {
            ItemConfigData item = itemConfigModel.GetItemByIapConfigId(iapId);
            return item != null ? item.price : string.Empty;
        }
    }

    public class StoreManager
    {
        [Inject]
        public IAPConfigModel iapConfigModel { get; set; }

        [Inject]
        public PurchasedIAPSignal purchasedIAPSignal { get; set; }

        public void BuyItem(string itemId, CurrencyType currency)
        {
            var result = new PurchaseIAPResult
            {
                result = BillingService.Paid ? PurchaseIAPResultSeverity.Success : PurchaseIAPResultSeverity.Failed,
                purchasedItem = new PurchasedItem { id = iapConfigModel.GetIAPId(itemId) }
            };
            Debug.Log("StoreManager.BuyItem " + itemId + " -> " + result.result);
            purchasedIAPSignal.Dispatch(result);
        }
    }

    public class NetworkCheck
    {
        // Env GAME_NETWORK=offline starts disconnected; code may change it.
        public static bool Connected { get; set; } =
            !string.Equals(Environment.GetEnvironmentVariable("GAME_NETWORK"), "offline", StringComparison.OrdinalIgnoreCase);

        public bool HasInternetConnection()
        {
            return Connected;
        }

        public void ShowNoConnectionPopup()
        {
            Debug.Log("NetworkCheck: no internet connection");
        }
    }
}
