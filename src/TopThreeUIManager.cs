using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TopThreeUIManager : MonoBehaviour {

    //top text is entire anchor, separate object
    public TMP_Text EliminationTextHeader; //ELIMINATION is disabled if 2 or less players, TOP3 UI stay enabled
    [SerializeField]
    private TextMeshProUGUI[] namesTxt;
    [SerializeField]
    private TextMeshProUGUI[] killsTxt;

    public int topAmount = 3;

    private bool TopThreeUIActive;

    // Use this for initialization
    private void Start()
    {
        // the TOP3 UI is activated with first data transmission
        TopThreeUIActive = false;
        ToggleObjects(TopThreeUIActive);
    }

    public int UpdateLeadersText(int[] killsArray)
    {
        //show TOP3 UI if not already active
        if (!TopThreeUIActive)
        {
            TopThreeUIActive = true;
            ToggleObjects(TopThreeUIActive);
        }

        //match up each player with their corresponding killcount
        Dictionary<string, int> playerKillsDictionary = new Dictionary<string, int>();

        //match the kills of each player to its key in the dictionary
        //kills are ordered by playerID
        for (int i = 0; i < killsArray.Length; i++)
        {
            string key = GameController.instance.PlayerNames[i];
            int value = killsArray[i];

            playerKillsDictionary[key] = value;
        }

        //dictionary will be sorted by its value, in descending order
        var descendingOrderByValue = from u in playerKillsDictionary
                                     orderby u.Value descending
                                     select u;

        for (int i = 0; i < topAmount && i < playerKillsDictionary.Count; i++)
        {
            KeyValuePair<string, int> aLeader = descendingOrderByValue.ElementAt(i);
            namesTxt[i].text = aLeader.Key;
            killsTxt[i].text = aLeader.Value.ToString();

            //keep track of who is currently a leader
            GameController.instance.LeadersInGame[i] = aLeader.Key;
        }

        //Send back the lowest point value on the leadboard
        //that way, if the player has more kills, the leaderboard qill be updated
        return descendingOrderByValue.ElementAtOrDefault(topAmount - 1).Value;
    }

    private void ToggleObjects(bool active)
    {
        EliminationTextHeader.gameObject.SetActive(active);

        Image background = GetComponent<Image>();
        if (background != null)
        {
            background.gameObject.SetActive(active);
        }

        foreach (TextMeshProUGUI nameText in namesTxt)
        {
            nameText.transform.parent.gameObject.SetActive(active);
        }

        foreach (TextMeshProUGUI killText in killsTxt)
        {
            killText.transform.parent.gameObject.SetActive(active);
        }
    }
}
