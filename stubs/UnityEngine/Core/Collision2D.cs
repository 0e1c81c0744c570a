// Stand-in for Unity's Collision2D (UnityEngine): what OnCollisionEnter2D receives about the other body.
namespace UnityEngine
{
    public class Collision2D
    {
        internal Collision2D(Collider2D collider, Collider2D otherCollider, Vector2 relativeVelocity)
        {
            this.collider = collider;
            this.otherCollider = otherCollider;
            this.relativeVelocity = relativeVelocity;
        }

        // The incoming collider and its body.
        public Collider2D collider { get; }

        // This object's own collider.
        public Collider2D otherCollider { get; }

        public Rigidbody2D rigidbody
        {
            get { return collider.attachedRigidbody; }
        }

        // The incoming body's GameObject (its collider's when it has no body).
        public GameObject gameObject
        {
            get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; }
        }

        // Velocity of the incoming body relative to this one, at the moment of contact.
        public Vector2 relativeVelocity { get; }
    }
}
