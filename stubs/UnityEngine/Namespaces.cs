// Stand-in for the Unity engine: namespaces that src names in using directives but takes no type from
// (UnityEngine.Purchasing, .Purchasing.Security, .SocialPlatforms, .Rendering). One marker type each keeps them.
namespace UnityEngine.Purchasing { internal static class NamespaceMarker { } }
namespace UnityEngine.Purchasing.Security { internal static class NamespaceMarker { } }
namespace UnityEngine.SocialPlatforms { internal static class NamespaceMarker { } }
namespace UnityEngine.Rendering { internal static class NamespaceMarker { } }
