// Camera helpers used as methods of the camera, e.g. camera.LayerCullingToggle("Nametags") to show or hide the name tags.

using UnityEngine;

public static class CameraExtensions
{
    // Shows the layer if the camera hides it, hides it if the camera shows it
    public static void LayerCullingToggle(this Camera camera, string layerName)
    {
        camera.cullingMask ^= 1 << LayerMask.NameToLayer(layerName);
    }
}
