// Stand-in for Unity's Rect (UnityEngine): an axis-aligned rectangle (x, y, width, height).
using System.Globalization;

namespace UnityEngine
{
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y)
        {
        }

        // Inclusive of the lower edges, exclusive of the upper ones.
        public bool Contains(Vector2 point)
        {
            float xMin = System.Math.Min(x, x + width);
            float yMin = System.Math.Min(y, y + height);
            return point.x >= xMin && point.x < xMin + System.Math.Abs(width) && point.y >= yMin && point.y < yMin + System.Math.Abs(height);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
        }
    }
}
