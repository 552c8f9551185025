/*
 * Opens the full store popup.
 */
using strange.extensions.command.impl;

namespace TabTale.Zenmenia
{
    /// <summary>
    /// Adds the popup by its Resources path with no mask, passing the same two flags as the mini
    /// store command.
    /// </summary>
    public class GameShowNormalStoreCommand : Command
    {
        public const string StorePopupPath = "UIPrefabs/StorePopup";

        [Inject]
        public IModalityManager modalityManager { get; set; }

        public override void Execute()
        {
            modalityManager.Add(new AppModalHandle(StorePopupPath, IModalMaskType.NonMasked), true, false);
        }
    }
}
