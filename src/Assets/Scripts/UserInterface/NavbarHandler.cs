// The menu's navigation bar: opens one page of the menu at a time (home, login, store, inventory, leaderboards, ...).
// The home page depends on the login: SignedInHomePage (start a game) or SignedOutHomePage (sign up or log in).

using Assets.Scripts;
using UnityEngine;

public class NavbarHandler : MonoBehaviour
{
    public static NavbarHandler instance;

    public GameObject HomePage;          // the page the home button opens, SignedInHomePage or SignedOutHomePage
    public GameObject SignedInHomePage;
    public GameObject SignedOutHomePage;
    public GameObject LoginPage;
    public GameObject[] Pages;           // every page of the navbar

    void Awake()
    {
        Debug.Log($"{Time.fixedTime} NavbarHandler Awake");
        instance = this;
    }

    void Start()
    {
        // Back in the menu after a match: show the player's login again, reload the inventory of the new menu and open the home page.
        // (At the first start ControlCenter's title data login is still going on and opens the home page itself.)
        if (GameController.GameParametersSetup)
        {
            ControlCenter.instance.NavbarLoginCheck();
            ControlCenter.instance.UpdateKlinkBalance();
            OpenHomePage();
        }
    }

    public void OpenHomePage()
    {
        OpenPage(HomePage);
    }

    public void OpenLoginPage()
    {
        OpenPage(LoginPage);
    }

    // Closes every page and opens this one
    public void OpenPage(GameObject page)
    {
        Debug.Log($"{Time.fixedTime} NavbarHandler OpenPage {page.name}");
        foreach (GameObject p in Pages)
        {
            if (p != page)
            {
                p.SetActive(false);
            }
        }
        page.SetActive(true);
    }
}
