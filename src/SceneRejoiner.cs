/*
 * Persists across scene loads to rejoin a game: Start calls UIHandler.RestartGame, and once the
 * Menu scene is active Update waits briefly, clears the end and terminate requests, calls JoinGame
 * and destroys itself.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneRejoiner : MonoBehaviour
{
    private float RejoinTimer = 0;
    GameObject MenuOverlay = null;
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
    // Start is called before the first frame update
    void Start()
    {
        UIHandler.instance.RestartGame();
    }

    // Update is called once per frame
    void Update()
    {
        if (SceneManager.GetActiveScene().name == "Menu")
        {
            if (MenuOverlay == null)
            {
                // Looked up once; an object named MenuOverlay must exist or GetChild fails.
                MenuOverlay = GameObject.Find("MenuOverlay");
                MenuOverlay.transform.GetChild(0).gameObject.SetActive(true);
            }

            // Zero marks the timer unset; the first Menu frame arms it 0.1 seconds ahead.
            if (RejoinTimer == 0)
            {
                RejoinTimer = Time.fixedTime + 0.1f;
            }
            else if ( Time.fixedTime > RejoinTimer )
            {
                Assets.Scripts.PersistentData.ClientRequestsServerToEndGame = false;
                Assets.Scripts.PersistentData.ClientRequestsServerToTerminate = false;
                UIHandler.instance.JoinGame();
                Destroy(gameObject);
            }
        }
    }
}
