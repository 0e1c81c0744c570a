// Stand-in for Unity's Physics2D (UnityEngine): circle queries, and each fixed step moves the bodies and reports contacts
// (OnCollisionEnter2D, or OnTriggerEnter2D when either collider is a trigger) when two circles start to meet;
// touching solid bodies stop moving into each other (no bounce) and are pushed apart.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        private sealed class Contact
        {
            public Collider2D A;
            public Collider2D B;
            public bool Trigger;
            public Vector2 VelocityA;
            public Vector2 VelocityB;
        }

        private static HashSet<long> touching = new HashSet<long>();

        private static List<Collider2D> LiveColliders(int layerMask)
        {
            List<Collider2D> found = new List<Collider2D>();
            foreach (Component c in PlayerLoop.SceneComponents())
            {
                if (c is Collider2D collider && collider.isActiveAndEnabled && (layerMask & (1 << collider.gameObject.layer)) != 0)
                {
                    found.Add(collider);
                }
            }
            return found;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            List<Collider2D> found = new List<Collider2D>();
            foreach (Collider2D collider in LiveColliders(layerMask))
            {
                float reach = radius + collider.WorldRadius;
                if ((collider.WorldCenter - point).sqrMagnitude <= reach * reach)
                {
                    found.Add(collider);
                }
            }
            return found.ToArray();
        }

        // The nearest collider the ray enters within `distance`; colliders the ray starts inside are not hit.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            Vector2 dir = direction.normalized;
            RaycastHit2D nearest = new RaycastHit2D();
            if (dir == Vector2.zero)
            {
                return nearest;
            }
            float best = distance;
            foreach (Collider2D collider in LiveColliders(layerMask))
            {
                Vector2 center = collider.WorldCenter;
                float r = collider.WorldRadius;
                Vector2 m = origin - center;
                float c = m.sqrMagnitude - r * r;
                if (c <= 0f)
                {
                    continue;
                }
                float b = Vector2.Dot(m, dir);
                float disc = b * b - c;
                if (b > 0f || disc < 0f)
                {
                    continue;
                }
                float t = -b - Mathf.Sqrt(disc);
                if (t <= best)
                {
                    best = t;
                    nearest = new RaycastHit2D(collider, t);
                }
            }
            return nearest;
        }

        internal static void Step(float dt)
        {
            List<Collider2D> colliders = new List<Collider2D>();
            foreach (Component c in PlayerLoop.SceneComponents())
            {
                if (c is Rigidbody2D body && body.gameObject.activeInHierarchy)
                {
                    body.Integrate(dt);
                }
                else if (c is Collider2D collider && collider.isActiveAndEnabled)
                {
                    colliders.Add(collider);
                }
            }
            int count = colliders.Count;
            Rigidbody2D[] bodies = new Rigidbody2D[count];
            Vector2[] centers = new Vector2[count];
            float[] radii = new float[count];
            for (int i = 0; i < count; i++)
            {
                bodies[i] = colliders[i].attachedRigidbody;
                centers[i] = colliders[i].WorldCenter;
                radii[i] = colliders[i].WorldRadius;
            }
            HashSet<long> now = new HashSet<long>();
            List<Contact> started = new List<Contact>();
            for (int i = 0; i < count; i++)
            {
                for (int j = i + 1; j < count; j++)
                {
                    if ((bodies[i] == null && bodies[j] == null) || bodies[i] == bodies[j])
                    {
                        continue;
                    }
                    float reach = radii[i] + radii[j];
                    Vector2 d = centers[j] - centers[i];
                    if (reach <= 0f || d.sqrMagnitude > reach * reach)
                    {
                        continue;
                    }
                    Collider2D a = colliders[i];
                    Collider2D b = colliders[j];
                    long key = ((long)Math.Min(a.GetInstanceID(), b.GetInstanceID()) << 32) | (uint)Math.Max(a.GetInstanceID(), b.GetInstanceID());
                    now.Add(key);
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!touching.Contains(key))
                    {
                        started.Add(new Contact
                        {
                            A = a,
                            B = b,
                            Trigger = trigger,
                            VelocityA = bodies[i] != null ? bodies[i].velocity : Vector2.zero,
                            VelocityB = bodies[j] != null ? bodies[j].velocity : Vector2.zero,
                        });
                    }
                    if (!trigger)
                    {
                        Separate(bodies[i], bodies[j], d, reach);
                    }
                }
            }
            touching = now;
            foreach (Contact contact in started)
            {
                if (contact.Trigger)
                {
                    Report(contact.A, "OnTriggerEnter2D", contact.B);
                    Report(contact.B, "OnTriggerEnter2D", contact.A);
                }
                else
                {
                    Report(contact.A, "OnCollisionEnter2D", new Collision2D(contact.B, contact.A, contact.VelocityB - contact.VelocityA));
                    Report(contact.B, "OnCollisionEnter2D", new Collision2D(contact.A, contact.B, contact.VelocityA - contact.VelocityB));
                }
            }
        }

        // To the collider's GameObject and, when elsewhere, its body's.
        private static void Report(Collider2D self, string message, object argument)
        {
            if (self.destroyed)
            {
                return;
            }
            PlayerLoop.SendToObject(self.gameObject, message, argument);
            Rigidbody2D body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject)
            {
                PlayerLoop.SendToObject(body.gameObject, message, argument);
            }
        }

        private static void Separate(Rigidbody2D bodyA, Rigidbody2D bodyB, Vector2 d, float reach)
        {
            float invA = bodyA != null ? bodyA.inverseMass : 0f;
            float invB = bodyB != null ? bodyB.inverseMass : 0f;
            float invSum = invA + invB;
            if (invSum <= 0f)
            {
                return;
            }
            float dist = d.magnitude;
            Vector2 n = dist > 1e-6f ? d / dist : Vector2.up;
            Vector2 vA = bodyA != null ? bodyA.velocity : Vector2.zero;
            Vector2 vB = bodyB != null ? bodyB.velocity : Vector2.zero;
            float closing = Vector2.Dot(vB - vA, n);
            if (closing < 0f)
            {
                float impulse = -closing / invSum;
                if (invA > 0f)
                {
                    bodyA.velocity = vA - n * (impulse * invA);
                }
                if (invB > 0f)
                {
                    bodyB.velocity = vB + n * (impulse * invB);
                }
            }
            float depth = reach - dist;
            if (invA > 0f)
            {
                bodyA.position = bodyA.position - n * (depth * invA / invSum);
            }
            if (invB > 0f)
            {
                bodyB.position = bodyB.position + n * (depth * invB / invSum);
            }
        }

        internal static void Reset()
        {
            touching = new HashSet<long>();
        }
    }
}
