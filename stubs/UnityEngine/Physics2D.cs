// Part of the plain UnityEngine stand-in: small 2D physics (gravity, impulses, resting on boxes, trigger enter/exit).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal int m_nShape;

        /// <summary>Disabling drops the collider's contacts: enabled again, it enters anew.</summary>
        internal override void OnDisabled() => m_nShape++;
    }

    /// <summary>An axis-aligned box: center = transform.position + center, size = size * |lossyScale| (rotation ignored).</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public Vector2 center;

        internal void FitSprite()
        {
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            if (sr != null && sr.sprite != null)
            {
                size = sr.sprite.rect.size / sr.sprite.pixelsPerUnit;
            }
        }

        internal void GetBox(out Vector2 c, out Vector2 half)
        {
            Vector3 scale = transform.lossyScale;
            c = (Vector2)transform.position + center;
            half = new Vector2(size.x * Mathf.Abs(scale.x), size.y * Mathf.Abs(scale.y)) * 0.5f;
        }
    }

    public enum ForceMode2D
    {
        Impulse
    }

    public class Rigidbody2D : Component
    {
        private bool m_bKinematic;

        public Vector2 velocity;

        /// <summary>Switching to kinematic drops the velocity.</summary>
        public bool isKinematic
        {
            get { return m_bKinematic; }
            set
            {
                m_bKinematic = value;
                if (value)
                {
                    velocity = Vector2.zero;
                }
            }
        }

        /// <summary>An impulse: the velocity changes at once (unit mass).</summary>
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (!m_bKinematic)
            {
                velocity += force;
            }
        }
    }

    public static class Physics2D
    {
        private static readonly Vector2 DEFAULT_GRAVITY = new Vector2(0f, -9.81f);
        private const float CONTACT = 0.005f;

        public static Vector2 gravity = DEFAULT_GRAVITY;

        private static Dictionary<long, Contact> s_dictTouching = new Dictionary<long, Contact>();

        private record struct Contact(BoxCollider2D A, BoxCollider2D B, int ShapeA, int ShapeB);

        internal static void Reset()
        {
            gravity = DEFAULT_GRAVITY;
            s_dictTouching.Clear();
        }

        private static Rigidbody2D BodyOf(Collider2D c)
        {
            for (Transform t = c.transform; !(t is null); t = t.m_parent)
            {
                Rigidbody2D body = t.gameObject.GetComponent<Rigidbody2D>();
                if (!(body is null))
                {
                    return body;
                }
            }
            return null;
        }

        /// <summary>apart = a's center - b's center; depth = how far they overlap on each axis.</summary>
        private static bool Overlap(BoxCollider2D a, BoxCollider2D b, float margin, out Vector2 depth, out Vector2 apart)
        {
            a.GetBox(out Vector2 ca, out Vector2 ha);
            b.GetBox(out Vector2 cb, out Vector2 hb);
            apart = ca - cb;
            depth = new Vector2(ha.x + hb.x - Mathf.Abs(apart.x), ha.y + hb.y - Mathf.Abs(apart.y));
            return depth.x > margin && depth.y > margin;
        }

        /// <summary>Moves the bodies, pushes them out of solid boxes, then sends trigger enter/exit.</summary>
        internal static void Step(float dt)
        {
            // Only BoxCollider2D takes part: colliders of any other Collider2D type neither block
            // nor trigger here. Solid contacts send no OnCollisionEnter2D, OnCollisionStay2D or
            // OnCollisionExit2D messages, unlike Unity, which sends them.
            List<BoxCollider2D> colliders = Engine.s_listComponents.OfType<BoxCollider2D>()
                .Where(c => c.enabled && !c.m_bDestroyed && c.gameObject.activeInHierarchy).ToList();
            Dictionary<BoxCollider2D, Rigidbody2D> bodies = new Dictionary<BoxCollider2D, Rigidbody2D>(ReferenceEqualityComparer.Instance);
            colliders.ForEach(c => bodies[c] = BodyOf(c));
            foreach (Rigidbody2D body in Engine.s_listComponents.OfType<Rigidbody2D>().ToList())
            {
                if (!body.isKinematic && !body.m_bDestroyed && body.gameObject.activeInHierarchy)
                {
                    Move(body, dt, colliders, bodies);
                }
            }

            Dictionary<long, Contact> touching = new Dictionary<long, Contact>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    BoxCollider2D a = colliders[i];
                    BoxCollider2D b = colliders[j];
                    Rigidbody2D ba = bodies[a];
                    Rigidbody2D bb = bodies[b];
                    if ((a.isTrigger || b.isTrigger) && (!(ba is null) || !(bb is null)) && !ReferenceEquals(ba, bb) && Overlap(a, b, -CONTACT, out _, out _))
                    {
                        touching[Key(a, b)] = new Contact(a, b, a.m_nShape, b.m_nShape);
                    }
                }
            }
            Dictionary<long, Contact> before = s_dictTouching;
            s_dictTouching = touching;
            foreach (KeyValuePair<long, Contact> pair in before)
            {
                if (!touching.TryGetValue(pair.Key, out Contact now) || now != pair.Value)
                {
                    Notify("OnTriggerExit2D", pair.Value.A, pair.Value.B);
                }
            }
            foreach (KeyValuePair<long, Contact> pair in touching)
            {
                if (!before.TryGetValue(pair.Key, out Contact old) || old != pair.Value)
                {
                    Notify("OnTriggerEnter2D", pair.Value.A, pair.Value.B);
                }
            }
        }

        private static long Key(Collider2D a, Collider2D b) => ((long)System.Math.Min(a.m_nId, b.m_nId) << 32) | (uint)System.Math.Max(a.m_nId, b.m_nId);

        private static void Move(Rigidbody2D body, float dt, List<BoxCollider2D> colliders, Dictionary<BoxCollider2D, Rigidbody2D> bodies)
        {
            body.velocity += gravity * dt;
            body.transform.position += (Vector3)(body.velocity * dt);
            List<BoxCollider2D> own = colliders.Where(c => !c.isTrigger && ReferenceEquals(bodies[c], body)).ToList();
            List<BoxCollider2D> solid = colliders.Where(c => !c.isTrigger && !ReferenceEquals(bodies[c], body)).ToList();
            // Only the moving body is pushed, by the whole overlap, even when the other box
            // belongs to another dynamic body. Unity's solver moves both bodies, which this stub
            // never does.
            for (int pass = 0; pass < 4; pass++)
            {
                bool moved = false;
                foreach (BoxCollider2D a in own)
                {
                    foreach (BoxCollider2D b in solid)
                    {
                        if (!Overlap(a, b, 0f, out Vector2 depth, out Vector2 apart))
                        {
                            continue;
                        }
                        // Out along the axis of least overlap, away from b; a velocity into b stops.
                        int axis = depth.x < depth.y ? 0 : 1;
                        float sign = apart[axis] >= 0f ? 1f : -1f;
                        Vector2 push = Vector2.zero;
                        push[axis] = sign * depth[axis];
                        if (body.velocity[axis] * sign < 0f)
                        {
                            // Only the part of the velocity that points into the box is zeroed, so
                            // there is no bounce and no friction along the surface, unlike Unity's
                            // default physics material, which has friction.
                            body.velocity[axis] = 0f;
                        }
                        body.transform.position += (Vector3)push;
                        moved = true;
                    }
                }
                if (!moved)
                {
                    break;
                }
            }
        }

        /// <summary>To both colliders' objects and to their bodies' objects; each gets the other collider.</summary>
        private static void Notify(string message, Collider2D a, Collider2D b)
        {
            HashSet<GameObject> toA = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);
            HashSet<GameObject> toB = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);
            Receivers(a, toA);
            Receivers(b, toB);
            foreach (GameObject go in toA)
            {
                Engine.SendToObject(go, message, b);
            }
            foreach (GameObject go in toB)
            {
                Engine.SendToObject(go, message, a);
            }
        }

        private static void Receivers(Collider2D c, HashSet<GameObject> set)
        {
            if (c.m_bDestroyed)
            {
                return;
            }
            set.Add(c.gameObject);
            Rigidbody2D body = BodyOf(c);
            if (!(body is null))
            {
                set.Add(body.gameObject);
            }
        }
    }
}
