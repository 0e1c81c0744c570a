// Stand-in for Unity's UnityEngine.Networking.Types namespace, which the scripts only import; NetworkID is its one type here.
namespace UnityEngine.Networking.Types
{
    public enum NetworkID : ulong
    {
        Invalid = ulong.MaxValue
    }
}
