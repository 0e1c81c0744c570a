/*
 * Formats one death message into a TMP text, with wording matching KillFeedSimpleHandler's
 * messages.
 */
using UnityEngine;
using TMPro;


public class KillfeedItem : MonoBehaviour
{
    public TMP_Text myText;
    public string VictimColor = "#86ecfe";
    public string SourceColor = "red";
    public float SecondsToLive = 5.0f;

    /// <summary>
    /// Flags take precedence in the order zone, collision, off-map. With none set, a non-blank
    /// source gives a kill message and a blank source gives "broke the universe".
    /// </summary>
    public void Setup(string player, string source, bool toZone=false, bool toCollision=false, bool toOffMap=false)
    {
        if (toZone)
        {
            myText.text = "<color=" + VictimColor + ">" + player + "</color> succumbed to the <color=red>Zone</color>";
        }
        else if (toCollision)
        {
            if (source.Trim() != "")
            {
                myText.text = "<color=" + VictimColor + ">" + player + "</color> crashed into <color=" + SourceColor + ">" + source + "</color> and died";
            }
            else
            {
                myText.text = "<color=" + VictimColor + ">" + player + "</color> died to a collision";
            }
        }
        else if (toOffMap)
        {
            myText.text = "<color=" + VictimColor + ">" + player + "</color> wandered too far.";
        } 
        else if (source.Trim() != "")
        {
            myText.text = "<color=" + SourceColor + ">" + source + "</color> killed <color=" + VictimColor + ">" + player + "</color>";
        }
        else
        {
            myText.text = "<color=" + VictimColor + ">" + player + "</color> broke the universe";
        }

        Debug.Log(myText.text);
    }
}
