/*
 * Declares StrangeIoC signals for the category UI. One carries category data for building items,
 * two report an item selection either by asset data or by a string, and one reports by category
 * type that item setup has finished. None of them holds state; each only fixes the payload type
 * its listeners receive.
 */
namespace TabTale.Zenmenia {

    #region UICategoryItemsInit

    public class CreateUICategoryItemsSignal : strange.extensions.signal.impl.Signal<TallenorUICategoryData> {

        public CreateUICategoryItemsSignal() {

        }

    }

    #endregion

    #region UICategoryItemButtonSelect

    public class UICategoryItemButtonSelectSignal : strange.extensions.signal.impl.Signal<TallenorAssetData> {

        public UICategoryItemButtonSelectSignal() {

        }

    }

    #endregion

    #region UICategoryItemButtonSelectByName

    public class UICategoryItemButtonSelectByNameSignal : strange.extensions.signal.impl.Signal<string> {

        public UICategoryItemButtonSelectByNameSignal() {

        }

    }

    #endregion

    #region UIItemInitFinished

    public class UIItemInitFinishedSignal : strange.extensions.signal.impl.Signal<AssetCategoryType> {

        public UIItemInitFinishedSignal() {

        }

    }

    #endregion

}
