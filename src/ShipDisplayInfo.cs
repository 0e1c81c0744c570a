/*
 * Serializable set of string keys describing how a ship looks. The constructor's color argument
 * fills ShipSkinKey and dualKey fills ShipDualColorKey, so argument order matters.
 */
using Assets.Scripts;
using System;
using UnityEngine;

[Serializable]
public class ShipDisplayInfo
{
    public string ShipTypeKey;
    public string ShipSkinKey;
    public string ShipDualColorKey;
    public string ShipThrusterKey;
    public string ShipIonTrailKey;
    public bool UsingDualColor;

    public ShipDisplayInfo(string type, string color, string dualKey, string thruster, string ionTrail, bool usingDual)
    {
        ShipTypeKey = type;
        ShipSkinKey = color;
        ShipDualColorKey = dualKey;
        ShipThrusterKey = thruster;
        ShipIonTrailKey = ionTrail;
        UsingDualColor = usingDual;
    }
}
