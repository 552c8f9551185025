// Stand-in for the publisher SDK's other namespaces that the game's files name in their usings
// (TabTale.Plugins.*, Services, Utilities, Staples, Operations, Grow, DLC, ASM, tabtale,
// pumpkin.modality, TabTaleBehaviourData). Nothing of them is called; each holds one marker.
namespace TabTale.Plugins { internal static class PluginsNamespace { } }
namespace TabTale.Plugins.Ads { internal static class AdsNamespace { } }
namespace TabTale.Plugins.StoreKit { internal static class StoreKitNamespace { } }
namespace TabTale.Plugins.PointAndReward { internal static class PointAndRewardNamespace { } }
namespace TabTale.Plugins.Ext { internal static class ExtNamespace { } }
namespace TabTale.Plugins.Adjust { internal static class AdjustNamespace { } }
namespace TabTale.Services { internal static class ServicesNamespace { } }
namespace TabTale.Utilities { internal static class UtilitiesNamespace { } }
namespace TabTale.Staples { internal static class StaplesNamespace { } }
namespace TabTale.Operations.GameShop.Resources { internal static class GameShopResourcesNamespace { } }
namespace TabTale.Grow { internal static class GrowNamespace { } }
namespace TabTale.DLC { internal static class DlcNamespace { } }
namespace TabTale.ASM.AssetReference { internal static class AssetReferenceNamespace { } }
namespace tabtale { internal static class TabtaleNamespace { } }
namespace pumpkin.modality.impl { internal static class ModalityNamespace { } }
namespace TabTaleBehaviourData { internal static class BehaviourDataNamespace { } }
