/*
 * Opens the mini store popup. Its buy buttons (GameBuyButtonView, storeType Mini) keep only the
 * product of the current or limited scene and the full version. The signal's flag (true from a
 * locked scene, false from a locked item) does not change what opens.
 */
using strange.extensions.command.impl;

namespace TabTale.Zenmenia
{
    public class GameShowMiniStoreCommand : Command
    {
        public const string MiniStorePopupPath = "UIPrefabs/MiniStorePopup";

        [Inject]
        public IModalityManager modalityManager { get; set; }

        public override void Execute()
        {
            modalityManager.Add(new AppModalHandle(MiniStorePopupPath, IModalMaskType.NonMasked), true, false);
        }
    }
}
