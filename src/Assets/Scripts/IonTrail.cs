/*
 * Applies one colour setting, or a clear, to every TrailRenderer in TrailObjects.
 */
using UnityEngine;

public class IonTrail : MonoBehaviour
{
    public TrailRenderer[] TrailObjects;

    public void SetColorOfTrail(Color color)
    {
        foreach(TrailRenderer trail in TrailObjects)
        {
            // Only the start colour changes; each trail's end colour is left as it was.
            trail.startColor = color;
        }
    }

    public void SetGradientOfTrail(Gradient gradient)
    {
        foreach (TrailRenderer trail in TrailObjects)
        {
            trail.colorGradient = gradient;
        }
    }

    public void Clear()
    {
        foreach (TrailRenderer trail in TrailObjects)
        {
            trail.Clear();
        }
    }
}
