// Keeps the match's statistics for the stats panels: for now the time the red zone takes to close completely.

using UnityEngine;

public class StatsHandler : MonoBehaviour
{
    public static StatsHandler instance;

    public float zoneTime; // seconds from the begin of the match until the zone has closed completely (PlaceZones.TotalZoneClosureTimes)

    void Awake()
    {
        Debug.Log($"{Time.fixedTime} StatsHandler Awake");
        instance = this;
    }
}
