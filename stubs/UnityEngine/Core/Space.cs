// Stand-in for Unity's Space (UnityEngine): whether Transform.Rotate turns in the object's own axes or the world's.
namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }
}
