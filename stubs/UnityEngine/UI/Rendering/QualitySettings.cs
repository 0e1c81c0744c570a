// Stand-in for Unity's QualitySettings (UnityEngine): the quality level names, the current level, vSyncCount and
// antiAliasing, kept for the process.
namespace UnityEngine
{
    public static class QualitySettings
    {
        private static int s_Level = 5;

        public static string[] names { get; } = new string[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };

        public static int vSyncCount { get; set; } = 1;

        public static int antiAliasing { get; set; }

        public static int GetQualityLevel()
        {
            return s_Level;
        }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
        {
            s_Level = Mathf.Clamp(index, 0, names.Length - 1);
        }
    }
}
