// Stand-in for URP's UniversalAdditionalCameraData (UnityEngine.Rendering.Universal): a camera's post-processing and
// anti-aliasing settings, kept (nothing is rendered).
namespace UnityEngine.Rendering.Universal
{
    public enum AntialiasingMode
    {
        None,
        FastApproximateAntialiasing,
        SubpixelMorphologicalAntiAliasing
    }

    public enum AntialiasingQuality
    {
        Low,
        Medium,
        High
    }

    public class UniversalAdditionalCameraData : MonoBehaviour
    {
        public bool renderPostProcessing { get; set; }

        public AntialiasingMode antialiasing { get; set; }

        public AntialiasingQuality antialiasingQuality { get; set; } = AntialiasingQuality.High;
    }
}
