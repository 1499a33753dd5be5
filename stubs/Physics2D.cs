// Stand-in for the Unity engine's 2D physics: bodies under gravity, circle and box colliders,
// trigger and collision messages, and bodies bouncing off solid colliders without a body. No
// rotation, friction, joints, or bounce between two bodies.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1f;
        public float gravityScale = 1f;

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += force / mass * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f);
        }

        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            // Unity divides torque by the body's inertia, but this stub divides by mass, and Step
            // never applies angularVelocity, so nothing turns.
            angularVelocity += torque / mass * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f);
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal Rigidbody2D body
        {
            get { return GetComponent<Rigidbody2D>(); }
        }

        internal Vector2 center
        {
            get { return transform.position; }
        }

        /// <summary>Half the width and height of the collider's box, scaled with the object.</summary>
        internal abstract Vector2 extents { get; }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float scaledRadius
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
            }
        }

        internal override Vector2 extents
        {
            get { return new Vector2(scaledRadius, scaledRadius); }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2 extents
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return new Vector2(size.x * Math.Abs(scale.x), size.y * Math.Abs(scale.y)) / 2f;
            }
        }
    }

    public class Collision2D
    {
        public Collider2D collider;

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }

        public Transform transform
        {
            get { return collider.transform; }
        }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);
        static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset()
        {
            ignoredLayers.Clear();
            touching.Clear();
        }

        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            // Unity's IgnoreLayerCollision takes a flag that can turn collisions back on, but here
            // an ignored pair stays ignored until Reset.
            ignoredLayers.Add((layer1, layer2));
            ignoredLayers.Add((layer2, layer1));
        }

        /// <summary>One fixed step: bodies fall and move, then new contacts are reported once.</summary>
        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            foreach (Rigidbody2D body in Engine.Live<Rigidbody2D>())
            {
                if (body.gameObject.activeInHierarchy)
                {
                    body.velocity += gravity * body.gravityScale * dt;
                    body.position += body.velocity * dt;
                }
            }

            List<Collider2D> colliders = Engine.Live<Collider2D>();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i];
                    Collider2D b = colliders[j];
                    if (!a.isActiveAndEnabled || !b.isActiveAndEnabled || ignoredLayers.Contains((a.gameObject.layer, b.gameObject.layer)))
                    {
                        continue;
                    }
                    Rigidbody2D bodyA = a.body;
                    Rigidbody2D bodyB = b.body;
                    if ((bodyA == null && bodyB == null) || !Overlap(a, b))
                    {
                        continue;
                    }
                    now.Add((a, b));
                    // Only enter messages are sent, whereas Unity also sends stay and exit
                    // messages for triggers and collisions.
                    bool entered = !touching.Contains((a, b));
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (entered)
                        {
                            Send(a, "OnTriggerEnter2D", b);
                            Send(b, "OnTriggerEnter2D", a);
                        }
                        continue;
                    }
                    if (bodyA == null)
                    {
                        Bounce(bodyB, b, a);
                    }
                    else if (bodyB == null)
                    {
                        Bounce(bodyA, a, b);
                    }
                    if (entered)
                    {
                        Send(a, "OnCollisionEnter2D", new Collision2D { collider = b });
                        Send(b, "OnCollisionEnter2D", new Collision2D { collider = a });
                    }
                }
            }
            touching = now;
        }

        static void Send(Collider2D target, string message, object other)
        {
            foreach (Component c in target.gameObject.components.ToArray())
            {
                // Unity delivers collision and trigger messages to disabled scripts as well, but
                // here only active and enabled MonoBehaviours receive them.
                if (c is MonoBehaviour m && m.isActiveAndEnabled)
                {
                    Engine.Send(m, message, other);
                }
            }
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            Vector2 d = b.center - a.center;
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
            {
                return d.magnitude < ca.scaledRadius + cb.scaledRadius;
            }
            CircleCollider2D circle = a as CircleCollider2D ?? b as CircleCollider2D;
            if (circle != null)
            {
                Collider2D box = circle == a ? b : a;
                Vector2 e = box.extents;
                Vector2 c = circle.center - box.center;
                Vector2 closest = new Vector2(Mathf.Clamp(c.x, -e.x, e.x), Mathf.Clamp(c.y, -e.y, e.y));
                return (c - closest).magnitude < circle.scaledRadius;
            }
            Vector2 ea = a.extents;
            Vector2 eb = b.extents;
            return Math.Abs(d.x) < ea.x + eb.x && Math.Abs(d.y) < ea.y + eb.y;
        }

        /// <summary>
        /// Pushes the body out of the solid collider on the side of least overlap and reflects its
        /// velocity on that side.
        /// </summary>
        static void Bounce(Rigidbody2D body, Collider2D mover, Collider2D solid)
        {
            Vector2 d = mover.center - solid.center;
            Vector2 e = mover.extents;
            Vector2 s = solid.extents;
            float overlapX = e.x + s.x - Math.Abs(d.x);
            float overlapY = e.y + s.y - Math.Abs(d.y);
            Vector2 v = body.velocity;
            if (overlapX < overlapY)
            {
                float side = Math.Sign(d.x);
                body.position += new Vector2(side * overlapX, 0f);
                if (v.x * side < 0f)
                {
                    // The velocity on the contact side is reversed at full speed, whereas in Unity
                    // a collider without a bouncy material would not throw the body back.
                    v.x = -v.x;
                }
            }
            else
            {
                float side = Math.Sign(d.y);
                body.position += new Vector2(0f, side * overlapY);
                if (v.y * side < 0f)
                {
                    v.y = -v.y;
                }
            }
            body.velocity = v;
        }
    }
}
