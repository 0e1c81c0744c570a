/*
 * Fills one leaderboard row's three texts: rank, name and the stat value's ToString() output.
 */
using UnityEngine;
using TMPro;

public class LeaderboardItem : MonoBehaviour
{
    public TMP_Text RankText;
    public TMP_Text NameText;
    public TMP_Text DataText;

    public void SetupItem(int Rank, string Name, object Data)
    {
        RankText.text = "" + Rank;
        NameText.text = Name;
        DataText.text = Data.ToString();
    }    
}
