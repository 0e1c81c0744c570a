// Stand-in for Unity's Rigidbody2D (UnityEngine): a body moved by its velocity and spin each fixed step (no gravity);
// forces change the velocity at the next step, impulses at once.
namespace UnityEngine
{
    public sealed class Rigidbody2D : Component
    {
        private Vector2 velocityValue;
        private float angularVelocityValue;
        private Vector2 pendingForce;
        private float pendingTorque;

        public Vector2 velocity
        {
            get { return velocityValue; }
            set { velocityValue = value; }
        }

        // Degrees per second, counter-clockwise.
        public float angularVelocity
        {
            get { return angularVelocityValue; }
            set { angularVelocityValue = value; }
        }

        public float mass { get; set; } = 1f;

        public float drag { get; set; }

        public float angularDrag { get; set; } = 0.05f;

        public RigidbodyConstraints2D constraints { get; set; }

        public RigidbodyInterpolation2D interpolation { get; set; }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        // A circle's moment of inertia from the body's own circle collider, else that of a unit circle.
        internal float inertia
        {
            get
            {
                CircleCollider2D circle = GetComponentInChildren<CircleCollider2D>();
                float r = circle != null ? circle.WorldRadius : 0.5f;
                return Mathf.Max(0.5f * mass * r * r, 1e-4f);
            }
        }

        internal float inverseMass
        {
            get { return mass <= 0f || (constraints & RigidbodyConstraints2D.FreezePosition) == RigidbodyConstraints2D.FreezePosition ? 0f : 1f / mass; }
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse)
            {
                velocityValue += force / mass;
            }
            else
            {
                pendingForce += force;
            }
        }

        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse)
            {
                angularVelocityValue += torque / inertia * Mathf.Rad2Deg;
            }
            else
            {
                pendingTorque += torque;
            }
        }

        internal void Integrate(float dt)
        {
            velocityValue += pendingForce / mass * dt;
            angularVelocityValue += pendingTorque / inertia * Mathf.Rad2Deg * dt;
            velocityValue *= 1f / (1f + dt * drag);
            angularVelocityValue *= 1f / (1f + dt * angularDrag);
            pendingForce = Vector2.zero;
            pendingTorque = 0f;
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0)
            {
                velocityValue.x = 0f;
            }
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0)
            {
                velocityValue.y = 0f;
            }
            if ((constraints & RigidbodyConstraints2D.FreezeRotation) != 0)
            {
                angularVelocityValue = 0f;
            }
            Transform t = transform;
            Vector3 p = t.position;
            t.position = new Vector3(p.x + velocityValue.x * dt, p.y + velocityValue.y * dt, p.z);
            if (angularVelocityValue != 0f)
            {
                t.rotation = Quaternion.AngleAxis(angularVelocityValue * dt, Vector3.forward) * t.rotation;
            }
        }
    }
}
