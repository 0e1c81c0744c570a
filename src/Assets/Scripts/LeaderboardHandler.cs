/*
 * Drives a two-tab PlayFab leaderboard screen for the "Lifetime Kills" and "Lifetime Wins"
 * statistics. On enable it updates the title text and asks ControlCenter for both leaderboards. It
 * then shows either the player's own row or a sign-up prompt, depending on login.
 * UpdateLeaderboardFromResult rebuilds the tab for a fetched statistic, then requests the player's
 * own spot for whichever tab is visible; UpdatePlayerEntryFromResult fills that row. The visible
 * tab is inferred from whether the wins container is active in the hierarchy.
 */
using UnityEngine;
using PlayFab.ClientModels;
using TMPro;

public class LeaderboardHandler : MonoBehaviour
{

    [Header("Lifetime Kills References")] 
    public static string kStatisticName = "Lifetime Kills";
    /// <summary>
    /// Set in Awake so other code can reach the handler statically.
    /// </summary>
    public static LeaderboardHandler leaderboardHandler;
    public GameObject LeaderboardObjectPrefab;
    public TMP_Text StatText;

    public GameObject kLayoutGroupParent;
    public TabHandler kTabHandler;


    [Header("Lifetime wins References")]
    public static string wStatisticName = "Lifetime Wins";

    public GameObject wLayoutGroupParent;
    public TabHandler wTabHandler;

    [Space]
    public GameObject SignupText;

    // Player Leaderboard components
    public LeaderboardItem PlayerLeaderboardEntry;


    public void Awake() {
        leaderboardHandler = this;
    }

    void OnEnable() {
        UpdateStatText();
        ControlCenter.instance.UpdateLeaderboardData(new string[]{kStatisticName, wStatisticName});
        if (ControlCenter.IsPlayerLoggedIn)
        {
            PlayerLeaderboardEntry.gameObject.SetActive(true);      // Shows player ranking at bottom of leaderboard
            SignupText.SetActive(false);
        } else {
            PlayerLeaderboardEntry.gameObject.SetActive(false);
            SignupText.SetActive(true);
        }
    }

    public void UpdateLeaderboardFromResult (GetLeaderboardResult data, string statistic) {
        GameObject currentTab = null;
        if (statistic == kStatisticName) {
            currentTab = kLayoutGroupParent;
        } else if (statistic == wStatisticName) {
            currentTab = wLayoutGroupParent;
        } 

        // A statistic other than the two names logs an error and changes nothing.
        if (currentTab == null) {
            Debug.LogError("Got request to update leaderboard that isn't implemented.");
            return;
        }

        // Old rows are destroyed before the new rows are added under the same parent.
        foreach (Transform t in currentTab.transform) {
            Destroy(t.gameObject);
        }
        foreach (PlayerLeaderboardEntry entry in data.Leaderboard) {
            GameObject newEntry = Instantiate(LeaderboardObjectPrefab, currentTab.transform);
            LeaderboardItem LeaderboardData = newEntry.GetComponent<LeaderboardItem>();
            // PlayFab positions start at 0, so position 0 is shown as rank 1.
            LeaderboardData.SetupItem(entry.Position + 1, entry.DisplayName, entry.StatValue);
        }

        DisplayPlayerSpotForStatistic(GetSelectedStatistic());
    }

    /// <summary>
    /// Treats the kills tab as selected whenever the wins container is not active in the hierarchy.
    /// </summary>
    private string GetSelectedStatistic() {
        if (!wLayoutGroupParent.activeInHierarchy)
        {
            return kStatisticName;
        }

        return wStatisticName;
    }

    public void DisplayPlayerSpotForStatistic(string statistic) {
        ControlCenter.instance.UpdatePlayerLeaderboardSpot(statistic);
    }

    public void UpdateStatText() {
        TabHandler tHandler;
        if (wLayoutGroupParent.activeInHierarchy) {
            tHandler = wTabHandler;
        } else {
            tHandler = kTabHandler;
        }

        // Update stat text to reflect that value we are displaying
        if (StatText != null) {
            StatText.text = tHandler.TitleOfTab;
        }
    }

    public void UpdatePlayerEntryFromResult (GetLeaderboardAroundPlayerResult data) {
        // Uses the first entry of the around-player result as the player's own row, with the same
        // +1 rank shift.
        PlayerLeaderboardEntry.SetupItem(data.Leaderboard[0].Position + 1, data.Leaderboard[0].DisplayName, data.Leaderboard[0].StatValue);
    }
}
