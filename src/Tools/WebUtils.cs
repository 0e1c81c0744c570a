// Opens web pages (e.g. Xsolla's payment page for buying Klinks) in the player's browser.

using UnityEngine;

public static class WebUtils
{
    public static void OpenWebPage(string url)
    {
        Debug.Log($"{Time.fixedTime} WebUtils OpenWebPage {url}");
        Application.OpenURL(url);
    }
}
