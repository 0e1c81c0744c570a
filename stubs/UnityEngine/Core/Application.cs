// Stand-in for Unity's Application (UnityEngine): Quit asks the host's loop to end, OpenURL writes the address to the log.
namespace UnityEngine
{
    public static class Application
    {
        public static bool isEditor
        {
            get { return false; }
        }

        public static bool runInBackground { get; set; }

        public static int targetFrameRate { get; set; } = -1;

        // Sends OnApplicationQuit (at the end of the frame) and sets Host.QuitRequested.
        public static void Quit()
        {
            PlayerLoop.RequestQuit();
        }

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }
    }
}
