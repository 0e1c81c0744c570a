using UnityEngine;

public class AccountHandler : MonoBehaviour
{
    public static AccountHandler accountHandler;
    public GameObject AccountPage;

    void Awake()
    {
        accountHandler = this;
    }


    public void Login(string username, string email, string password)
    {
        Debug.Log("(Debugging) Logged in. " + email);
        ControlCenter.instance.LogInPlayerWithUserName(username, password);
        AccountPage.GetComponent<AccountPage>().PlayerUsername = username;
    }

    public void Signup(string username, string email, string password)
    {
        Debug.Log("(Debugging) Signed up. " + username + ", " + email);

        ControlCenter.instance.SignUpPlayer(username, email, password);
    }
}
