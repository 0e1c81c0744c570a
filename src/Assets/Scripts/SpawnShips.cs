using UnityEngine;

/// <summary>
/// Holds spawn area settings only; Start and Update are empty.
/// </summary>
public class SpawnShips : MonoBehaviour
{

    public float areaWidth;    // width of spawn area
    public float areaHeight;    // height of spawn area 
    public GameObject shipObject;  // object to spawn
    public int howManyShips;        // number of shipObjects to spawn 

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
