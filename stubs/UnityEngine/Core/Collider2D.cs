// Stand-in for Unity's Collider2D (UnityEngine): the shape physics queries and contacts use (at the object's position); this base is a point.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }

        public Rigidbody2D attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody2D>(); }
        }

        internal Vector2 WorldCenter
        {
            get { return transform.position; }
        }

        internal virtual float WorldRadius
        {
            get { return 0f; }
        }
    }
}
