// The name tag (or admin health tag) that floats over a ship; Ship moves it along and sets its text.
// Names on the in-game top three are coloured by their place.

using TMPro;
using UnityEngine;

public class Nametag : MonoBehaviour
{
    public TMP_Text myText;
    public Color[] LeaderColors = { new Color32(255, 215, 0, 255), new Color32(205, 205, 215, 255), new Color32(205, 127, 50, 255) }; // 1st, 2nd, 3rd
    private Color DefaultColor;

    void Awake()
    {
        DefaultColor = myText.color;
    }

    public void DefaultColors()
    {
        myText.color = DefaultColor;
    }

    // leaderPosition 0 is the leader
    public void ChangeColors(int leaderPosition)
    {
        myText.color = LeaderColors[leaderPosition];
    }
}
