// Stand-in for Unity's RectTransform (UnityEngine): a Transform with the size a UI element has.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        private Vector2 sizeDeltaValue = new Vector2(100f, 100f);

        public Vector2 sizeDelta
        {
            get { return sizeDeltaValue; }
            set { sizeDeltaValue = value; }
        }
    }
}
