/*
 * Draws the player ship's energy as a row of coloured segments under a grid layout. While the
 * player is alive and has a ship ID, each frame looks the ship up in the controller's object
 * table. It rebuilds the segment list when the ship's maximum energy changes. It recolours
 * segments only when the energy value differs from the last one drawn. CreateEnergyBar tops the
 * grid up with prefab instances and drops the grid's own transform from the list, so the colour
 * loops index segments only.
 */
using Assets.Scripts;
using UnityEngine;
using UnityEngine.UI;

public class EnergyBar : MonoBehaviour
{
    public GameObject EnergySegmentPrefab;
    public GridLayoutGroup Grid;

    [SerializeField] private Transform[] segmentList;
    public int Energy;
    private float OriginalXScale;
    private int OriginalMaxEnergy;
    private int prevEnergy;
    private int MaxEnergy;

    private void Awake()
    {
        segmentList = null;
    }

    // Start is called before the first frame update
    void Start()
    {
        OriginalXScale = transform.localScale.x;
        OriginalMaxEnergy = GameParameters.MaxEnergy;
        // -1 makes the next Update redraw unless the reported energy is itself -1.
        prevEnergy = -1;
    }

    // Update is called once per frame
    void Update()
    {
        if (GameController.instance.myPlayerAlive && GameController.instance.PlayerShipID >= 0)
        {

            // The first time a ship is available the bar is built; after that it is rebuilt only
            // when MaxEnergy changes.
            if (segmentList == null)
            {
                CreateEnergyBar();
            }

            Ship thisShip = (Ship)GameController.instance.AllSpaceGameObjects[GameController.instance.PlayerShipID];

            if (thisShip.MaxEnergy != MaxEnergy)
            {
                CreateEnergyBar();
            }


            Energy = thisShip.GetEnergy();
            if (Energy != prevEnergy)
            {
                DisableAllSegments();
                // Low energy uses the critical colour for at most two segments, e.g. Energy 1
                // colours segment 0 only, and Energy 0 leaves every segment inactive.
                if (Energy <= 2)
                {
                    for (int i = 0; i < Mathf.Min(2, Energy); i++)
                    {
                        segmentList[i].gameObject.GetComponent<Image>().color = GameParameters.UICriticalCellColor;

                    }
                }
                else
                {
                    // Min stops energy above the segment count from indexing past the end of the
                    // list.
                    for (int i = 0; i < Mathf.Min(segmentList.Length, Energy); i++)
                    {
                        segmentList[i].gameObject.GetComponent<Image>().color = GameParameters.UINormalCellColor;
                    }
                }
                prevEnergy = Energy;

            }
        }
    }

    private void DisableAllSegments()
    {
        for (int i = 0; i < segmentList.Length; i++)
        {
            if (segmentList[i].gameObject != Grid.gameObject)
            {
                segmentList[i].gameObject.GetComponent<Image>().color = GameParameters.UIInactiveCellColor;
            }
        }
    }

    public void CreateEnergyBar()
    {
        if (GameController.instance.PlayerShipID >= 0)
        {
            Debug.Log($"{Time.fixedTime}" +
                $" Creating energy bar");
            Ship thisShip = (Ship)GameController.instance.AllSpaceGameObjects[GameController.instance.PlayerShipID];

            prevEnergy = -1;
            MaxEnergy = thisShip.MaxEnergy;

            // GetComponentsInChildren includes the grid's own Transform as the first element,
            // hence the -1 and +1 adjustments below.
            segmentList = Grid.GetComponentsInChildren<Transform>();

            if (segmentList.Length - 1 < thisShip.MaxEnergy)
            {
                // Adds only the missing segments, e.g. MaxEnergy 10 with 6 existing children gives
                // a list of 7 and 10 - 7 + 1 = 4 new prefabs.
                for (int i = 0; i < MaxEnergy
                    - segmentList.Length + 1; i++)
                {
                    Instantiate(EnergySegmentPrefab, Grid.gameObject.transform);
                }
                segmentList = Grid.GetComponentsInChildren<Transform>();
            }

            //convert array to get rid of the grid itself
            Transform[] FinalArray = new Transform[segmentList.Length - 1];
            // Copies everything after index 0 so the grid itself is not treated as a segment.
            for (int i = 0; i < FinalArray.Length; i++)
            {
                FinalArray[i] = segmentList[i + 1];
            }
            segmentList = FinalArray;
        }
    }
}
