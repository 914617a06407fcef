// Stand-in for Unity's 2D physics: Rigidbody2D integrates its velocity under gravity (0, -9.81)
// times gravityScale, with drag; CircleCollider2D and BoxCollider2D test overlaps in world space
// (a box is taken axis-aligned). A new contact sends OnCollisionEnter2D(Collision2D) to both
// objects. A dynamic body reflects off a collider that has no body of its own (a wall); there is
// no other response. Physics2D.IgnoreLayerCollision sets the layer matrix. It runs once a fixed step.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Every body here moves as a dynamic one under gravity and its velocity, because Unity's
    /// bodyType, mass and angularDrag are not present in this stub.
    /// </summary>
    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1f;
        public float drag;

        public Rigidbody2D()
        {
            Physics2D.s_Bodies.Add(this);
        }
    }

    public abstract class Collider2D : Behaviour
    {
        protected Collider2D()
        {
            Physics2D.s_Colliders.Add(this);
        }

        /// <summary>The body that moves this collider: the nearest Rigidbody2D on its object or a parent.</summary>
        internal Rigidbody2D Body
        {
            get { return gameObject.GetComponentInParent<Rigidbody2D>(); }
        }

        /// <summary>
        /// The collider's centre is its object's position, whereas Unity adds the collider's
        /// offset, which this stub does not hold.
        /// </summary>
        internal Vector2 Center
        {
            get { return transform.position; }
        }

        /// <summary>Half the size of the box around it, in world units.</summary>
        internal abstract Vector2 Extents { get; }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
            }
        }

        internal override Vector2 Extents
        {
            get { return new Vector2(WorldRadius, WorldRadius); }
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2 Extents
        {
            get
            {
                // The box ignores the object's rotation, but a rotated BoxCollider2D in Unity
                // turns with its object.
                Vector3 scale = transform.lossyScale;
                return new Vector2(size.x * Math.Abs(scale.x) / 2f, size.y * Math.Abs(scale.y) / 2f);
            }
        }
    }

    /// <summary>A contact as one of its two objects sees it: the other object, and its velocity relative to this one.</summary>
    public class Collision2D
    {
        internal GameObject m_Other;
        internal Vector2 m_RelativeVelocity;

        public GameObject gameObject
        {
            get { return m_Other; }
        }

        public Vector2 relativeVelocity
        {
            get { return m_RelativeVelocity; }
        }
    }

    public static class Physics2D
    {
        /// <summary>
        /// Gravity is fixed here, whereas Unity's Physics2D.gravity is a property that can be read
        /// and set, with this value as its default.
        /// </summary>
        private static readonly Vector2 s_Gravity = new Vector2(0f, -9.81f);
        internal static readonly List<Rigidbody2D> s_Bodies = new List<Rigidbody2D>();
        internal static readonly List<Collider2D> s_Colliders = new List<Collider2D>();
        private static readonly bool[,] s_Ignored = new bool[32, 32];
        private static HashSet<long> s_Touching = new HashSet<long>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            s_Ignored[layer1, layer2] = ignore;
            s_Ignored[layer2, layer1] = ignore;
        }

        internal static void Reset()
        {
            s_Bodies.Clear();
            s_Colliders.Clear();
            s_Touching.Clear();
            Array.Clear(s_Ignored, 0, s_Ignored.Length);
        }

        /// <summary>
        /// One fixed step. Fast bodies move in smaller steps, so that none passes through a
        /// collider between two tests.
        /// </summary>
        internal static void Step(float dt)
        {
            s_Bodies.RemoveAll(b => b.m_Destroyed);
            s_Colliders.RemoveAll(c => c.m_Destroyed);
            List<Rigidbody2D> bodies = s_Bodies.FindAll(b => b.gameObject.activeInHierarchy);
            List<Collider2D> colliders = s_Colliders.FindAll(c => c.enabled && c.gameObject.activeInHierarchy);
            float smallest = float.MaxValue;
            float fastest = 0f;
            foreach (Collider2D c in colliders)
            {
                Vector2 e = c.Extents;
                smallest = Math.Min(smallest, Math.Max(0.01f, Math.Min(e.x, e.y)));
            }
            foreach (Rigidbody2D b in bodies)
            {
                b.velocity = (b.velocity + s_Gravity * b.gravityScale * dt) * (1f / (1f + dt * b.drag));
                fastest = Math.Max(fastest, b.velocity.magnitude * dt);
            }
            int steps = Math.Min(16, Math.Max(1, (int)Math.Ceiling(fastest / smallest)));
            HashSet<long> touching = new HashSet<long>();
            for (int i = 0; i < steps; i++)
            {
                foreach (Rigidbody2D b in bodies)
                {
                    if (b && b.gameObject.activeInHierarchy)
                    {
                        b.transform.position = b.transform.position + (Vector3)(b.velocity * (dt / steps));
                    }
                }
                Collide(colliders, touching);
            }
            foreach (Rigidbody2D b in bodies)
            {
                if (b && b.angularVelocity != 0f)
                {
                    b.transform.Rotate(new Vector3(0f, 0f, b.angularVelocity * dt));
                }
            }
            s_Touching = touching;
        }

        private static void Collide(List<Collider2D> colliders, HashSet<long> touching)
        {
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i];
                    Collider2D b = colliders[j];
                    if (!a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy || s_Ignored[a.gameObject.layer, b.gameObject.layer])
                    {
                        continue;
                    }
                    Rigidbody2D bodyA = a.Body;
                    Rigidbody2D bodyB = b.Body;
                    Vector2 normal;
                    float depth;
                    if ((bodyA == null && bodyB == null) || bodyA == bodyB || !Overlap(a, b, out normal, out depth))
                    {
                        continue;
                    }
                    long pair = Pair(a, b);
                    bool isNew = touching.Add(pair) && !s_Touching.Contains(pair);
                    Vector2 velocityA = bodyA == null ? Vector2.zero : bodyA.velocity;
                    Vector2 velocityB = bodyB == null ? Vector2.zero : bodyB.velocity;
                    // Two colliders that both have a body only report the contact and go on moving
                    // through each other, whereas Unity would push them apart.
                    if (bodyB == null)
                    {
                        Reflect(bodyA, normal, depth);
                    }
                    else if (bodyA == null)
                    {
                        Reflect(bodyB, -normal, depth);
                    }
                    // Only a new contact sends a message; Unity also sends OnCollisionStay2D while
                    // the contact lasts and OnCollisionExit2D when it ends, and neither is ever
                    // sent here.
                    if (isNew)
                    {
                        Send(a, b.gameObject, velocityB - velocityA);
                        Send(b, a.gameObject, velocityA - velocityB);
                    }
                }
            }
        }

        /// <summary>Pushes the body out along the normal and turns back the part of its velocity that goes into the wall.</summary>
        private static void Reflect(Rigidbody2D body, Vector2 normal, float depth)
        {
            body.transform.position = body.transform.position + (Vector3)(normal * depth);
            float into = body.velocity.x * normal.x + body.velocity.y * normal.y;
            if (into < 0f)
            {
                // The inward part of the velocity is turned back in full, an elastic bounce with
                // no friction. Unity's default material has zero bounciness and some friction, so
                // there the body would stop moving into the wall instead.
                body.velocity = body.velocity - normal * (2f * into);
            }
        }

        private static void Send(Collider2D to, GameObject other, Vector2 relativeVelocity)
        {
            Collision2D collision = new Collision2D { m_Other = other, m_RelativeVelocity = relativeVelocity };
            HashSet<GameObject> receivers = new HashSet<GameObject> { to.gameObject };
            Rigidbody2D body = to.Body;
            if (body != null)
            {
                receivers.Add(body.gameObject);
            }
            foreach (GameObject receiver in receivers)
            {
                foreach (Component c in receiver.m_Components.ToArray())
                {
                    if (c is MonoBehaviour && !c.m_Destroyed && receiver.activeInHierarchy)
                    {
                        Messages.Send(c, "OnCollisionEnter2D", collision);
                    }
                }
            }
        }

        private static long Pair(Collider2D a, Collider2D b)
        {
            long x = System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(a);
            long y = System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(b);
            return x < y ? (x << 32) | (uint)y : (y << 32) | (uint)x;
        }

        /// <summary>Whether the two overlap; the normal points from b to a, depth is how far a must move along it to part.</summary>
        private static bool Overlap(Collider2D a, Collider2D b, out Vector2 normal, out float depth)
        {
            CircleCollider2D circleA = a as CircleCollider2D;
            CircleCollider2D circleB = b as CircleCollider2D;
            if (circleA != null && circleB != null)
            {
                Vector2 d = a.Center - b.Center;
                float distance = d.magnitude;
                depth = circleA.WorldRadius + circleB.WorldRadius - distance;
                normal = distance > 1E-05f ? d / distance : Vector2.up;
                return depth > 0f;
            }
            if (circleA != null || circleB != null)
            {
                CircleCollider2D circle = circleA ?? circleB;
                Collider2D box = circleA != null ? b : a;
                Vector2 e = box.Extents;
                Vector2 c = circle.Center;
                Vector2 bc = box.Center;
                Vector2 closest = new Vector2(Math.Max(bc.x - e.x, Math.Min(c.x, bc.x + e.x)), Math.Max(bc.y - e.y, Math.Min(c.y, bc.y + e.y)));
                Vector2 d = c - closest;
                float distance = d.magnitude;
                if (distance > 1E-05f)
                {
                    normal = d / distance;
                    depth = circle.WorldRadius - distance;
                }
                else
                {
                    BoxOverlap(c, circle.Extents, bc, e, out normal, out depth);
                }
                if (circle != a)
                {
                    normal = -normal;
                }
                return depth > 0f;
            }
            return BoxOverlap(a.Center, a.Extents, b.Center, b.Extents, out normal, out depth);
        }

        private static bool BoxOverlap(Vector2 ca, Vector2 ea, Vector2 cb, Vector2 eb, out Vector2 normal, out float depth)
        {
            Vector2 d = ca - cb;
            float overlapX = ea.x + eb.x - Math.Abs(d.x);
            float overlapY = ea.y + eb.y - Math.Abs(d.y);
            if (overlapX < overlapY)
            {
                normal = new Vector2(d.x < 0f ? -1f : 1f, 0f);
                depth = overlapX;
            }
            else
            {
                normal = new Vector2(0f, d.y < 0f ? -1f : 1f);
                depth = overlapY;
            }
            return overlapX > 0f && overlapY > 0f;
        }
    }
}
