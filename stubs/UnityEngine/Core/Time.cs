// Stand-in for Unity's Time (UnityEngine): game time; each frame advances it by fixedDeltaTime (one fixed step a frame).
namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        private static float fixedDelta = 0.02f;

        public static float time
        {
            get { return (float)now; }
        }

        public static float fixedTime
        {
            get { return (float)now; }
        }

        public static float unscaledTime
        {
            get { return (float)now; }
        }

        public static float deltaTime
        {
            get { return fixedDelta; }
        }

        public static float fixedDeltaTime
        {
            get { return fixedDelta; }
            set { fixedDelta = value; }
        }

        internal static void Advance()
        {
            now += fixedDelta;
        }

        internal static void Reset()
        {
            now = 0;
            fixedDelta = 0.02f;
        }
    }
}
