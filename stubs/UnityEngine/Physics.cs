// Plain stand-in for the Unity engine: box colliders, rigidbodies that move by their velocity,
// trigger and collision messages from overlapping boxes, solid boxes that stop a moving body,
// and raycasts against the boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// 27: Edges that only touch along x or y do not count as intersecting here, while Unity's
    /// Bounds.Intersects counts touching edges on every axis; here only z is inclusive.
    /// </summary>
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112, FreezeAll = 126
    }

    public struct Bounds
    {
        public Vector3 min, max;
        public Bounds(Vector3 center, Vector3 size) { min = center - size / 2f; max = center + size / 2f; }
        public Vector3 center { get { return (min + max) / 2f; } }
        public Vector3 size { get { return max - min; } }
        public Vector3 extents { get { return size / 2f; } }
        public bool Intersects(Bounds o)
        {
            return min.x < o.max.x && o.min.x < max.x && min.y < o.max.y && o.min.y < max.y && min.z <= o.max.z && o.min.z <= max.z;
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        /// <summary>
        /// Unity's RaycastHit.transform gives the attached rigidbody's transform when there is one;
        /// this stub always gives the collider's own transform.
        /// </summary>
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
        public T GetComponent<T>() { return collider.GetComponent<T>(); }
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool isTrigger;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public Rigidbody attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody>(); } }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        /// <summary>The world box around the collider's eight corners.</summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
                foreach (Vector3 w in Corners())
                {
                    min = Vector3.Min(min, w);
                    max = Vector3.Max(max, w);
                }
                return new Bounds { min = min, max = max };
            }
        }

        /// <summary>The collider's eight corners in the world.</summary>
        internal Vector3[] Corners()
        {
            Vector3[] corners = new Vector3[8];
            for (int i = 0; i < 8; i++)
                corners[i] = transform.TransformPoint(center + Vector3.Scale(size / 2f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1)));
            return corners;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public RigidbodyConstraints constraints;
        public bool isKinematic;
        /// <summary>
        /// Gravity is never applied in this stub: Physics.Step moves a body only by its velocity,
        /// so useGravity, mass, drag and angularVelocity have no effect, while Unity accelerates
        /// non-kinematic bodies that use gravity.
        /// </summary>
        public bool useGravity = true;
        public float mass = 1f, drag, angularDrag = 0.05f;
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        internal bool Moves { get { return !isKinematic && (constraints & RigidbodyConstraints.FreezePosition) != RigidbodyConstraints.FreezePosition; } }
    }

    public static class Physics
    {
        /// <summary>The project's setting: whether raycasts meet trigger boxes.</summary>
        public static bool queriesHitTriggers = true;
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Clear() { touching.Clear(); }

        static List<Collider> Live()
        {
            return PlayerLoop.AllObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled).ToList();
        }

        /// <summary>
        /// Moves each free body by its velocity, stops it at solid boxes, then sends Enter, Stay and
        /// Exit messages for each pair of boxes that overlap, where at least one has a rigidbody.
        /// </summary>
        internal static void Step(float dt)
        {
            List<Collider> all = Live();
            foreach (Rigidbody rb in all.Select(c => c.attachedRigidbody).Where(r => r != null && r.Moves).Distinct().ToList())
            {
                Vector3 v = rb.velocity;
                if ((rb.constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
                if ((rb.constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
                if ((rb.constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
                if (v == Vector3.zero) continue;
                Vector3 start = rb.transform.position;
                rb.transform.position = start + v * dt;
                if (Blocked(rb, all)) rb.transform.position = start + new Vector3(v.x * dt, 0, 0);
                if (Blocked(rb, all)) rb.transform.position = start + new Vector3(0, v.y * dt, 0);
                if (Blocked(rb, all)) rb.transform.position = start;
            }

            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            Dictionary<Collider, Bounds> box = all.ToDictionary(c => c, c => c.bounds);
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || (ra != null && ra == rb)) continue;
                    if (box[a].Intersects(box[b]) && Overlap(a, b)) now.Add((a, b));
                }
            foreach (var p in now)
            {
                if (!touching.Contains(p)) Tell(p, "Enter");
                Tell(p, "Stay");
            }
            foreach (var p in touching.Where(p => !now.Contains(p)).ToList())
                if (p.Item1 && p.Item2) Tell(p, "Exit");
            touching = now;
        }

        static bool Blocked(Rigidbody rb, List<Collider> all)
        {
            foreach (Collider own in all.Where(c => !c.isTrigger && c.attachedRigidbody == rb))
                foreach (Collider other in all)
                    if (!other.isTrigger && other.attachedRigidbody != rb && (other.attachedRigidbody == null || !other.attachedRigidbody.Moves)
                        && Overlap(own, other))
                        return true;
            return false;
        }

        /// <summary>
        /// Whether two colliders overlap: by their bounds, and boxes turned about z also by their own
        /// sides (no side of either box separates them).
        /// </summary>
        static bool Overlap(Collider a, Collider b)
        {
            if (!a.bounds.Intersects(b.bounds)) return false;
            BoxCollider x = a as BoxCollider, y = b as BoxCollider;
            if (x == null || y == null) return true;
            Vector3[] cx = x.Corners(), cy = y.Corners();
            foreach (Vector3 axis in new[] { x.transform.right, x.transform.up, y.transform.right, y.transform.up })
                if (cx.Max(c => Vector3.Dot(c, axis)) <= cy.Min(c => Vector3.Dot(c, axis)) || cy.Max(c => Vector3.Dot(c, axis)) <= cx.Min(c => Vector3.Dot(c, axis)))
                    return false;
            return true;
        }

        static void Tell((Collider a, Collider b) p, string phase)
        {
            if (!p.a || !p.b || !p.a.gameObject.activeInHierarchy || !p.b.gameObject.activeInHierarchy) return;
            if (p.a.isTrigger || p.b.isTrigger)
            {
                Notify(p.a, "OnTrigger" + phase, p.b);
                Notify(p.b, "OnTrigger" + phase, p.a);
            }
            else
            {
                Notify(p.a, "OnCollision" + phase, new Collision { collider = p.b });
                Notify(p.b, "OnCollision" + phase, new Collision { collider = p.a });
            }
        }

        static void Notify(Collider self, string message, object other)
        {
            Messages.Send(self.gameObject, message, other);
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) Messages.Send(rb.gameObject, message, other);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            RaycastHit[] hits = RaycastAll(origin, direction, maxDistance);
            hitInfo = hits.OrderBy(h => h.distance).FirstOrDefault();
            return hits.Length > 0;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity)
        {
            return RaycastAll(origin, direction, maxDistance).Length > 0;
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance);
        }

        /// <summary>Every box the ray meets within the distance, found by the slab test; a box the ray starts inside is not met.</summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity)
        {
            Vector3 d = direction.normalized;
            List<RaycastHit> hits = new List<RaycastHit>();
            if (d == Vector3.zero) return hits.ToArray();
            foreach (Collider c in Live().Where(c => queriesHitTriggers || !c.isTrigger))
            {
                // The ray is tested against the collider's world axis-aligned box, so a turned
                // BoxCollider is hit at its enclosing box, while Unity hits the turned box itself.
                Bounds b = c.bounds;
                float near = 0f, far = maxDistance;
                bool miss = false;
                bool inside = true;
                for (int k = 0; k < 3 && !miss; k++)
                {
                    inside &= origin[k] > b.min[k] && origin[k] < b.max[k];
                    if (Math.Abs(d[k]) < 1e-8f) { miss = origin[k] < b.min[k] || origin[k] > b.max[k]; continue; }
                    float t1 = (b.min[k] - origin[k]) / d[k], t2 = (b.max[k] - origin[k]) / d[k];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                    miss = near > far;
                }
                if (!miss && !inside) hits.Add(new RaycastHit { collider = c, distance = near, point = origin + d * near });
            }
            return hits.ToArray();
        }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity) { return RaycastAll(ray.origin, ray.direction, maxDistance); }
    }
}
