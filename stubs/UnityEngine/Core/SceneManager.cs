// Stand-in for Unity's SceneManager (UnityEngine.SceneManagement): loads the scenes the host registered (Host.RegisterScene).
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Destroys every object not kept by DontDestroyOnLoad and builds the scene; inside a frame at the frame's end.
        public static void LoadScene(int sceneBuildIndex)
        {
            PlayerLoop.LoadScene(sceneBuildIndex);
        }

        public static void LoadScene(string sceneName)
        {
            int index = PlayerLoop.SceneIndex(sceneName);
            if (index < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been registered.");
                return;
            }
            PlayerLoop.LoadScene(index);
        }

        public static Scene GetActiveScene()
        {
            return PlayerLoop.ActiveScene;
        }

        // The loaded scene with that build index, or an invalid scene.
        public static Scene GetSceneByBuildIndex(int buildIndex)
        {
            Scene active = PlayerLoop.ActiveScene;
            return active.buildIndex == buildIndex ? active : new Scene();
        }
    }
}
