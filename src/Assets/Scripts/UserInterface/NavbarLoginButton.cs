// The navbar's login button (object NavbarLogin): shows "Log In" to a guest and the player's name once logged in.

using TMPro;
using UnityEngine;

public class NavbarLoginButton : MonoBehaviour
{
    public static NavbarLoginButton instance;

    public TMP_Text ButtonText;
    private const string LoggedOutText = "Log In";

    void Awake()
    {
        instance = this;
        ButtonText.text = LoggedOutText;
    }

    public void HandleLogin(string name)
    {
        Debug.Log($"{Time.fixedTime} NavbarLoginButton HandleLogin {name}");
        ButtonText.text = name;
    }

    public void HandleLogout()
    {
        Debug.Log($"{Time.fixedTime} NavbarLoginButton HandleLogout");
        ButtonText.text = LoggedOutText;
    }
}
