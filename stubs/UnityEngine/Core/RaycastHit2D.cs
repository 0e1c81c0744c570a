// Stand-in for Unity's RaycastHit2D (UnityEngine): the nearest collider a Physics2D.Raycast met, or none.
namespace UnityEngine
{
    public struct RaycastHit2D
    {
        internal RaycastHit2D(Collider2D collider, float distance)
        {
            this.collider = collider;
            this.distance = distance;
        }

        public Collider2D collider { get; }

        public float distance { get; }
    }
}
