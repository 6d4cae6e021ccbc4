// Stand-in for UnityEngine: the sub-namespaces the game names in `using` lines (not Unity's code).
//
// A namespace exists in C# only when a type is declared in it. The game uses no name from these
// namespaces, so each holds one internal placeholder type, invisible outside this assembly.
// (UnityEngine.Rendering is declared by the rendering stand-in.)

namespace UnityEngine.UI { internal static class NamespacePlaceholder { } }
namespace UnityEngine.SceneManagement { internal static class NamespacePlaceholder { } }
namespace UnityEngine.EventSystems { internal static class NamespacePlaceholder { } }
namespace UnityEngine.Events { internal static class NamespacePlaceholder { } }
namespace UnityEngine.Networking { internal static class NamespacePlaceholder { } }
namespace UnityEngine.Profiling { internal static class NamespacePlaceholder { } }
namespace UnityEngine.Serialization { internal static class NamespacePlaceholder { } }
namespace UnityEngine.Assertions { internal static class NamespacePlaceholder { } }
namespace UnityEngine.Experimental.Rendering { internal static class NamespacePlaceholder { } }
namespace UnityEngine.SocialPlatforms { internal static class NamespacePlaceholder { } }
namespace UnityEngine.SocialPlatforms.Impl { internal static class NamespacePlaceholder { } }
namespace UnityEngine.iOS { internal static class NamespacePlaceholder { } }
