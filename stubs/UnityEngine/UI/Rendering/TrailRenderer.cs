// Stand-in for Unity's TrailRenderer (UnityEngine): keeps its colours, gradient, texture mode and emitting flag; no trail
// points are kept, so Clear has nothing to remove.
namespace UnityEngine
{
    public enum LineTextureMode
    {
        Stretch = 0,
        Tile = 1,
        DistributePerSegment = 2,
        RepeatPerSegment = 3
    }

    public class TrailRenderer : Renderer
    {
        public Color startColor { get; set; } = new Color(1f, 1f, 1f, 1f);

        public Gradient colorGradient { get; set; } = new Gradient();

        public LineTextureMode textureMode { get; set; }

        public bool emitting { get; set; } = true;

        public void Clear()
        {
        }
    }
}
