// Stand-in for Unity's 2D physics (UnityEngine): Physics2D, Rigidbody2D, ConstantForce2D, colliders, Collision2D.
// Plain boxes: every collider is its world AABB; a step moves bodies, pushes dynamic bodies out of solids, sends contacts.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Carries only the hit collider; Unity's RaycastHit2D also gives the point, normal and
    /// distance and converts to bool.
    /// </summary>
    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public class Collision2D
    {
        /// <summary>
        /// Only gameObject is filled here; Unity's Collision2D also gives the colliders, bodies and
        /// contact points.
        /// </summary>
        public GameObject gameObject;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1;
        public bool isKinematic;
        public float mass = 1;
        internal Vector2 force;
        internal Vector3 from;

        public void AddForce(Vector2 f)
        {
            force += f;
        }
    }

    public class ConstantForce2D : Component
    {
        public Vector2 force;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var rb = t.GetComponent<Rigidbody2D>();
                    if (rb != null)
                    {
                        return rb;
                    }
                }
                return null;
            }
        }

        // World AABB of a box of that world size, centred on the offset; turned a quarter, it swaps sides.
        internal Bounds Box(float w, float h)
        {
            // Sides only swap past 45 degrees, so a box turned 30 degrees keeps its unturned size
            // here; Unity's bounds always enclose the turned shape.
            if (Mathf.Abs(Mathf.Sin(transform.rotation.eulerAngles.z * Mathf.Deg2Rad)) > 0.7071f)
            {
                float t = w;
                w = h;
                h = t;
            }
            return new Bounds(transform.TransformPoint(offset), new Vector3(w, h, 0));
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        public override Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                return Box(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y));
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        public override Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                float d = 2 * radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
                return Box(d, d);
            }
        }
    }

    // Paths are stored only: this collider takes no part in contacts or raycasts.
    public class PolygonCollider2D : Collider2D
    {
        public int pathCount;
        internal Dictionary<int, Vector2[]> paths = new Dictionary<int, Vector2[]>();

        public void SetPath(int index, Vector2[] points)
        {
            paths[index] = points;
        }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        const float Touch = 0.01f;
        static Dictionary<(Collider2D, Collider2D), bool> touching = new Dictionary<(Collider2D, Collider2D), bool>();

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hit = new RaycastHit2D();
            var d = direction.normalized;
            float best = float.MaxValue;
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!c.enabled || c is PolygonCollider2D || (layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                var b = c.bounds;
                float t0 = 0, t1 = distance;
                if (!Slab(origin.x, d.x, b.min.x, b.max.x, ref t0, ref t1) || !Slab(origin.y, d.y, b.min.y, b.max.y, ref t0, ref t1))
                {
                    continue;
                }
                if (t0 < best)
                {
                    best = t0;
                    hit.collider = c;
                }
            }
            return hit;
        }

        // Narrows [t0, t1] to where the ray lies between lo and hi on one axis; false when empty.
        static bool Slab(float o, float d, float lo, float hi, ref float t0, ref float t1)
        {
            if (Mathf.Abs(d) < 1e-8f)
            {
                return o >= lo && o <= hi;
            }
            float a = (lo - o) / d, b = (hi - o) / d;
            if (a > b)
            {
                float t = a;
                a = b;
                b = t;
            }
            t0 = Mathf.Max(t0, a);
            t1 = Mathf.Min(t1, b);
            return t0 <= t1;
        }

        static float Overlap(float amin, float amax, float bmin, float bmax)
        {
            return Mathf.Min(amax, bmax) - Mathf.Max(amin, bmin);
        }

        internal static void Step(float dt)
        {
            foreach (var cf in Object.FindObjectsOfType<ConstantForce2D>())
            {
                var rb = cf.GetComponent<Rigidbody2D>();
                if (rb != null)
                {
                    rb.AddForce(cf.force);
                }
            }
            foreach (var rb in Object.FindObjectsOfType<Rigidbody2D>())
            {
                var tr = rb.transform;
                rb.from = tr.position;
                if (!rb.isKinematic)
                {
                    rb.velocity += (gravity * rb.gravityScale + rb.force / rb.mass) * dt;
                }
                rb.force = Vector2.zero;
                tr.position += (Vector3)(rb.velocity * dt);
                if (rb.angularVelocity != 0)
                {
                    tr.rotation = Quaternion.Euler(0, 0, tr.rotation.eulerAngles.z + rb.angularVelocity * dt);
                }
            }

            var cols = new List<(Collider2D c, Rigidbody2D rb, Bounds box)>();
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
            {
                if (c.enabled && !(c is PolygonCollider2D))
                {
                    cols.Add((c, c.attachedRigidbody, c.bounds));
                }
            }
            // Dynamic bodies out of static or kinematic solids (those do not move here).
            for (int i = 0; i < cols.Count; i++)
            {
                var (a, ra, A) = cols[i];
                if (ra == null || ra.isKinematic || a.isTrigger)
                {
                    continue;
                }
                foreach (var (b, rbb, B) in cols)
                {
                    // Only static and kinematic solids push a dynamic body here, so two dynamic
                    // bodies overlap freely and only get collision messages; Unity separates them
                    // as well.
                    if (!b.isTrigger && rbb != ra && (rbb == null || rbb.isKinematic) && Push(ra, A, B))
                    {
                        A = a.bounds;
                    }
                }
            }
            for (int i = 0; i < cols.Count; i++)
            {
                if (cols[i].rb != null)
                {
                    cols[i] = (cols[i].c, cols[i].rb, cols[i].c.bounds);
                }
            }

            var now = new Dictionary<(Collider2D, Collider2D), bool>();
            foreach (var (a, ra, A) in cols)
            {
                if (ra == null)
                {
                    continue;
                }
                foreach (var (b, rbb, B) in cols)
                {
                    if (rbb == ra || now.ContainsKey((b, a)))
                    {
                        continue;
                    }
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && ra.isKinematic && (rbb == null || rbb.isKinematic))
                    {
                        continue;
                    }
                    float e = trigger ? 0 : Touch;
                    if (Overlap(A.min.x, A.max.x, B.min.x, B.max.x) >= -e && Overlap(A.min.y, A.max.y, B.min.y, B.max.y) >= -e)
                    {
                        now[(a, b)] = trigger;
                    }
                }
            }

            var old = touching;
            touching = now;
            foreach (var p in now)
            {
                var (a, b) = p.Key;
                bool first = !old.ContainsKey((a, b)) && !old.ContainsKey((b, a));
                if (p.Value)
                {
                    string m = first ? "OnTriggerEnter2D" : "OnTriggerStay2D";
                    Notify(a, m, b);
                    Notify(b, m, a);
                }
                else
                {
                    string m = first ? "OnCollisionEnter2D" : "OnCollisionStay2D";
                    Notify(a, m, new Collision2D { gameObject = b.gameObject });
                    Notify(b, m, new Collision2D { gameObject = a.gameObject });
                }
            }
            foreach (var p in old)
            {
                var (a, b) = p.Key;
                // Only trigger pairs get an exit message here; Unity also sends OnCollisionExit2D
                // when two solid colliders stop touching.
                if (p.Value && !now.ContainsKey((a, b)) && !now.ContainsKey((b, a)))
                {
                    Notify(a, "OnTriggerExit2D", b);
                    Notify(b, "OnTriggerExit2D", a);
                }
            }
        }

        // Sends to the collider's object, and to its body's object when that is another one.
        static void Notify(Collider2D self, string message, object arg)
        {
            if (self == null || self.gameObject == null)
            {
                return;
            }
            Engine.Send(self.gameObject, message, arg);
            var rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject)
            {
                Engine.Send(rb.gameObject, message, arg);
            }
        }

        // Pushes the body out of B along one axis: the one it was already clear on before this step
        // (y first), else the one of smaller overlap; its speed into B is stopped.
        static bool Push(Rigidbody2D rb, Bounds A, Bounds B)
        {
            float ox = Overlap(A.min.x, A.max.x, B.min.x, B.max.x);
            float oy = Overlap(A.min.y, A.max.y, B.min.y, B.max.y);
            if (ox <= 1e-4f || oy <= 1e-4f)
            {
                return false;
            }
            var tr = rb.transform;
            var moved = tr.position - rb.from;
            bool clearX = Overlap(A.min.x - moved.x, A.max.x - moved.x, B.min.x, B.max.x) <= 1e-3f;
            bool clearY = Overlap(A.min.y - moved.y, A.max.y - moved.y, B.min.y, B.max.y) <= 1e-3f;
            bool alongY = clearY || (!clearX && oy <= ox);
            var v = rb.velocity;
            if (alongY)
            {
                float s = A.center.y >= B.center.y ? 1 : -1;
                tr.position += new Vector3(0, s * oy, 0);
                if (v.y * s < 0)
                {
                    v.y = 0;
                }
            }
            else
            {
                float s = A.center.x >= B.center.x ? 1 : -1;
                tr.position += new Vector3(s * ox, 0, 0);
                if (v.x * s < 0)
                {
                    v.x = 0;
                }
            }
            rb.velocity = v;
            return true;
        }
    }
}
