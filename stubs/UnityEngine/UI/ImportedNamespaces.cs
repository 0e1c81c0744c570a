// Stand-in for Unity's UnityEngine.SocialPlatforms and UnityEngine.Assertions.Must namespaces, which the scripts only
// import: each holds one internal marker type so that the namespace exists.
namespace UnityEngine.SocialPlatforms
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.Assertions.Must
{
    internal static class NamespaceMarker
    {
    }
}
