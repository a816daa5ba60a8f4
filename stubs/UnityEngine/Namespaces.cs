// Stand-in for namespaces that the game's files import but never use (UnityEngine.Networking, UnityEngine.SocialPlatforms,
// UnityEngine.SocialPlatforms.GameCenter, UnityEngine.Windows, ShareSDK's cn.sharesdk.unity3d): each only needs to exist.
namespace UnityEngine.Networking { internal static class _Ns { } }
namespace UnityEngine.SocialPlatforms { internal static class _Ns { } }
namespace UnityEngine.SocialPlatforms.GameCenter { internal static class _Ns { } }
namespace UnityEngine.Windows { internal static class _Ns { } }
namespace cn.sharesdk.unity3d { internal static class _Ns { } }
