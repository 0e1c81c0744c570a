// Stand-in for Unity's GL (UnityEngine): nothing is drawn, so Clear has no target.
namespace UnityEngine
{
    public static class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1f)
        {
        }
    }
}
