/*
 * Lights four corner indicators to show which direction freighters lie in relative to the player's
 * ship, coloured by how far the nearest one in each quadrant is. Each frame during an active game
 * it scans the freighter slots of the controller's object table. It sorts each freighter into a
 * quadrant by the sign of its x and y offset and colours that quadrant's image green, yellow or
 * red against squared distance thresholds. Images for quadrants with no freighter within the
 * disappear range are disabled at the end of the scan. The thresholds are squared once in Start so
 * comparisons can use sqrMagnitude without a square root.
 */
using Assets.Scripts;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This is a separate class because the freighter is far from the ship and no trackable by the radar
/// </summary>
public class FreighterRadar : MonoBehaviour
{
    public Image NE;
    public Image NW;
    public Image SE;
    public Image SW;

    Color32 green;
    Color32 red;
    Color32 yellow;

    /// <summary>
    /// Reset at the start of every scan and set when a quadrant holds at least one freighter in
    /// range.
    /// </summary>
    bool NEActive = false;
    bool NWActive = false;
    bool SEActive = false;
    bool SWActive = false;

    float NearDistanceSquared;
    float FarDistanceSquared;
    float DisappearDistanceSquared;

    private void Awake()
    {
        Debug.Log($"{Time.fixedTime} FreighterRadar awake");
    }

    // Start is called before the first frame update
    void Start()
    {
        green = new Color32(100, 234, 163, 255);
        red = new Color32(234, 100, 100, 255);
        yellow = new Color32(232, 236, 83, 255);

        // Example: a close distance of 10 becomes 100, so a freighter 8 units away (squared 64)
        // counts as near.
        NearDistanceSquared = GameParameters.FreighterCloseDistance * GameParameters.FreighterCloseDistance;
        FarDistanceSquared = GameParameters.FreighterFarDistance * GameParameters.FreighterFarDistance;
        DisappearDistanceSquared = GameParameters.FreighterDisappearDistance * GameParameters.FreighterDisappearDistance;
    }

    // Update is called once per frame
    void Update()
    {
        // Outside a started, non-pregame game, or without a player ship, the images keep whatever
        // state the last scan left.
        if (GameController.instance.GameStarted && !GameController.instance.InPregame && GameController.instance.PlayerShipID >= 0)
        {
            SpaceObject Ship = GameController.instance.AllSpaceGameObjects[GameController.instance.PlayerShipID];

            if (Ship != null)
            {
                ManageQuadrants(Ship.GetPosition());
            }
        }
    }

    void ManageQuadrants(Vector3 shipPosition)
    {
        NEActive = false;
        NWActive = false;
        SEActive = false;
        SWActive = false;

        // Nearest squared distance seen so far per quadrant; starting at infinity lets the first
        // freighter in a quadrant always set the colour.
        float storeNEDistance = float.PositiveInfinity;
        float storeNWDistance = float.PositiveInfinity;
        float storeSEDistance = float.PositiveInfinity;
        float storeSWDistance = float.PositiveInfinity;

        // Freighters occupy MaxFreighters consecutive slots beginning at FreighterStartIndex;
        // empty slots are skipped.
        for (int i = 0; i < GameParameters.MaxFreighters; i++)
        {
            int CurrentListArrayIndex = i + GameParameters.FreighterStartIndex;
            SpaceObject AnyFreighter = GameController.instance.AllSpaceGameObjects[CurrentListArrayIndex];

            if (AnyFreighter != null)
            {
                GameObject FreighterGameObject = AnyFreighter.gameObject;

                Vector3 TwoDimDistance = FreighterGameObject.transform.position - shipPosition;
                // sqrMagnitude also counts any z difference, while the quadrant choice uses only x
                // and y.
                float currentFreighterDistance = (FreighterGameObject.transform.position - shipPosition).sqrMagnitude;

                //Quad NE
                if (currentFreighterDistance <= DisappearDistanceSquared && TwoDimDistance.x >= 0 && TwoDimDistance.y >= 0)
                {
                    // The >= 0 tests put a freighter lying exactly on an axis on the north or east
                    // side, e.g. an offset of (0, -5) lands in SE.
                    NEActive = true;
                    NE.enabled = true;

                    //storing the distance only Quad NE
                    if (currentFreighterDistance < storeNEDistance)
                    {
                        // Only a freighter nearer than any earlier one in the quadrant recolours
                        // it, so with squared distances 400 and 50 the colour ends up set by 50 in
                        // either order.
                        if (currentFreighterDistance <= NearDistanceSquared)
                        {
                            NE.color = green;
                        }
                        else if (currentFreighterDistance > NearDistanceSquared && currentFreighterDistance <= FarDistanceSquared)
                        {
                            NE.color = yellow;
                        }
                        else if (currentFreighterDistance < DisappearDistanceSquared)
                        {
                            // Strict < here means a freighter exactly at the disappear distance
                            // gets no colour and clears the active flag, so the image ends up off
                            // unless a nearer freighter in this quadrant sets it again.
                            NE.color = red;
                        }
                        else
                            NEActive = false;
                        storeNEDistance = currentFreighterDistance;
                    }
                }
                //Quad NW
                else if (currentFreighterDistance <= DisappearDistanceSquared && TwoDimDistance.x < 0 && TwoDimDistance.y >= 0)
                {
                    // Same steps as NE, for offsets with x < 0 and y >= 0.
                    NWActive = true;
                    NW.enabled = true;

                    //storing the distance only Quad NW
                    if (currentFreighterDistance < storeNWDistance)
                    {
                        if (currentFreighterDistance <= NearDistanceSquared)
                        {
                            NW.color = green;
                        }
                        else if (currentFreighterDistance > NearDistanceSquared && currentFreighterDistance <= FarDistanceSquared)
                        {
                            NW.color = yellow;
                        }
                        else if (currentFreighterDistance < DisappearDistanceSquared)
                        {
                            NW.color = red;
                        }
                        else
                            NWActive = false;
                        storeNWDistance = currentFreighterDistance;
                    }

                }
                //Quad SE
                else if (currentFreighterDistance <= DisappearDistanceSquared && TwoDimDistance.x >= 0 && TwoDimDistance.y < 0)
                {
                    // Same steps as NE, for offsets with x >= 0 and y < 0.
                    SEActive = true;
                    SE.enabled = true;

                    //storing the distance only Quad SE
                    if (currentFreighterDistance < storeSEDistance)
                    {
                        if (currentFreighterDistance <= NearDistanceSquared)
                        {
                            SE.color = green;
                        }
                        else if (currentFreighterDistance > NearDistanceSquared && currentFreighterDistance <= FarDistanceSquared)
                        {
                            SE.color = yellow;
                        }
                        else if (currentFreighterDistance < DisappearDistanceSquared)
                        {
                            SE.color = red;
                        }
                        else
                            SEActive = false;
                        storeSEDistance = currentFreighterDistance;
                    }
                }
                //Quad SW
                else if (currentFreighterDistance <= DisappearDistanceSquared && TwoDimDistance.x < 0 && TwoDimDistance.y < 0)
                {
                    // Same steps as NE, for offsets with both x and y below 0.
                    SWActive = true;
                    SW.enabled = true;

                    //storing the distance only Quad SW
                    if (currentFreighterDistance < storeSWDistance)
                    {
                        if (currentFreighterDistance <= NearDistanceSquared)
                        {
                            SW.color = green;
                        }
                        else if (currentFreighterDistance > NearDistanceSquared && currentFreighterDistance <= FarDistanceSquared)
                        {
                            SW.color = yellow;
                        }
                        else if (currentFreighterDistance < DisappearDistanceSquared)
                        {
                            SW.color = red;
                        }
                        else
                            SWActive = false;
                        storeSWDistance = currentFreighterDistance;
                    }
                }
            }
        }
        // Quadrants the scan left inactive are hidden here, which also turns off images that were
        // still enabled from an earlier frame.
        if (!NEActive)
        {
            NE.enabled = false;
        }

        if (!NWActive)
        {
            NW.enabled = false;
        }

        if (!SEActive)
        {
            SE.enabled = false;
        }

        if (!SWActive)
        {
            SW.enabled = false;
        }
    }
}
