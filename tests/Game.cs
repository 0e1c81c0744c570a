using Assets.Scripts;
using UnityEngine;
using UnityEngine.SceneManagement;

// Starts the game as the host does, as in a fresh process: the engine, the backend and the game's start-up statics
// reset, the host's scenes, the Menu scene loaded and started up.
// The tests drive it with the host's own commands (Program.Click, Type, Set, Key).
public static class Game
{
    private static bool registered;

    public static void StartMenu(string titleFile = null)
    {
        Host.Reset();
        PlayFab.Backend.Load(titleFile);
        PlayerPrefs.DeleteAll();
        ControlCenter.ControlCenterAwoke = false;
        GameController.GameParametersSetup = false;
        GameController.ServerIP = string.Empty;
        GameController.ServerPort = 0;
        PersistentData.ServerIP = string.Empty;
        PersistentData.ServerPort = 8888;
        PersistentData.MyPlayerName = string.Empty;
        PersistentData.Klinks = 0;
        PersistentData.IsPlayerAdmin = false;
        PersistentData.DebugInfoDisplayed = false;
        PersistentData.IngameDebugConsole = null;
        PersistentData.ScrollWheelUnlocked = false;
        PersistentData.ClientRequestsServerToEndGame = false;
        PersistentData.ErrorMessageForMenu = string.Empty;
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
