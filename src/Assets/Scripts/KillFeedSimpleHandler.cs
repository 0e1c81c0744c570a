/*
 * Keeps a time-limited list of rich-text death messages and redraws them into one TMP text field
 * every frame. AddKillFeedMessage formats a message by cause of death and appends it with an
 * expiry SecondsToLive ahead of the current fixed time. Update drops at most one expired message
 * from the front per frame. It then writes up to MaximumItems of the newest messages, newest
 * first, one per line.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class KillFeedSimpleHandler : MonoBehaviour
{
    /// <summary>
    /// The numbering is explicit, starting with Zone at 0.
    /// </summary>
    public enum CauseOfDeath { Zone=0, Collision, OutOfBounds, Enemy }

    public static KillFeedSimpleHandler instance;
    public int MaximumItems = 6;
    public string VictimColor = "#86ecfe";
    public string SourceColor = "red";
    public float SecondsToLive = 5.0f;

    private class KillFeedElement
    {
        public float timeToDestroy;
        public string message;
    }
    public TMP_Text KillFeedTextField;
    /// <summary>
    /// Appended in order, so with a constant SecondsToLive the expiry times rise from index 0 and
    /// only the front needs checking.
    /// </summary>
    private List<KillFeedElement> KillFeed;

    void Awake()
    {
        instance = this;
        KillFeed = new List<KillFeedElement>();
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // check for an old message that needs to go away
        if (KillFeed.Count > 0 && KillFeed[0].timeToDestroy <= Time.fixedTime)
        {
            // Removes only one message per frame, so three messages that expire together leave
            // over three frames.
            KillFeed.RemoveAt(0);
        }

        string output = string.Empty;
        // Starts from the newest message; with 8 messages and MaximumItems 6, indices 7 down to 2
        // are shown, and with 2 messages the loop passes beyond index 0 are skipped.
        int start = KillFeed.Count-1;

        // output the last MaximumItems messages, 1 per line
        for (int i=0; i<MaximumItems; i++)
        {
            if ((start-i) >= 0)
            {
                KillFeedElement thisOne = KillFeed[start-i];
                output = output + thisOne.message + "\n";
            }
        }

        KillFeedTextField.text = output;
   }

   public void AddKillFeedMessage (string player, string source, CauseOfDeath causeOfDeath)
   {
      KillFeedElement kfNew = new KillFeedElement();
      // Expiry is measured in fixed time, the same clock Update compares against.
      kfNew.timeToDestroy = Time.fixedTime + SecondsToLive;
      kfNew.message = CreateDeathMessge(player, source, causeOfDeath);
      KillFeed.Add(kfNew);
   }

   /// <summary>
   /// Wraps names in TMP colour tags. A source that is blank after trimming gets the fallback
   /// wording, and an unknown cause logs an error and returns an empty message.
   /// </summary>
   string CreateDeathMessge (string player, string source, CauseOfDeath causeOfDeath)
   {
      string message = string.Empty;

      switch(causeOfDeath)
      {
         case CauseOfDeath.Zone:
            message = "<color=" + VictimColor + ">" + player + "</color> succumbed to the <color=red>Zone</color>";
            break;

         case CauseOfDeath.Collision:
            if (source.Trim() != "")
            {
               message = "<color=" + VictimColor + ">" + player + "</color> crashed into <color=" + SourceColor + ">" + source + "</color> and died";
            }
            else
            {
               message = "<color=" + VictimColor + ">" + player + "</color> died to a collision";
            }
            break;

         case CauseOfDeath.OutOfBounds:
            message = "<color=" + VictimColor + ">" + player + "</color> wandered too far.";
            break;

         case CauseOfDeath.Enemy:
            if (source.Trim() != "")
            {
               message = "<color=" + SourceColor + ">" + source + "</color> killed <color=" + VictimColor + ">" + player + "</color>";
            }
            else
            {
               message = "<color=" + VictimColor + ">" + player + "</color> broke the universe";
            }
            break;

         default:
            Debug.LogError(Time.fixedTime + " Bad cause of death " + causeOfDeath);
            break;
      }

      Debug.Log(message);
      return message;
   }
}
