/*
 * Buys a product through the billing service and answers with ResultPurchaseProductSignal. The
 * billing service says whether the product's IAP is paid; a paid product goes into the inventory.
 */
using strange.extensions.command.impl;

namespace TabTale.Zenmenia
{
    public class RequestPurchaseProductCommand : Command
    {
        [Inject]
        public GameProductId productId { get; set; }

        [Inject]
        public GameData gameData { get; set; }

        [Inject]
        public IAPConfigModel iapConfigModel { get; set; }

        [Inject]
        public IBillingService billingService { get; set; }

        [Inject]
        public InventoryStateModel inventoryStateModel { get; set; }

        [Inject]
        public ResultPurchaseProductSignal resultSignal { get; set; }

        public override void Execute()
        {
            string itemId = gameData.GetProductBundleIdentifier(productId);
            bool purchased = !string.IsNullOrEmpty(itemId) && billingService.IsPurchased(iapConfigModel.GetIAPId(itemId));
            if (purchased)
                inventoryStateModel.SetQuantity(itemId, 1);
            resultSignal.Dispatch(productId, purchased);
        }
    }
}
