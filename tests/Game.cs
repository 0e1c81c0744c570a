using UnityEngine;
using UnityEngine.SceneManagement;

// Starts the game as the host does: a fresh engine and backend, the host's scenes, the Menu scene loaded and started up.
// The tests drive it with the host's own commands (Program.Click, Type, Set, Key).
public static class Game
{
    private static bool registered;

    public static void StartMenu(string titleFile = null)
    {
        Host.Reset();
        PlayFab.Backend.Load(titleFile);
        if (!registered)
        {
            Scenes.Register();
            registered = true;
        }
        SceneManager.LoadScene(Scenes.MenuIndex);
        Host.Run(1f);
    }

    public static T Find<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }
}
