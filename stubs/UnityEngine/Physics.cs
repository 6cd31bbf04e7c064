// Stand-in for the Unity engine: colliders, Rigidbody2D, raycasts against collider bounds and trigger-enter messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Every Collider here is an axis-aligned box built from center and size scaled by lossyScale,
    /// with the transform's rotation ignored. In Unity the base Collider has no size, and each
    /// collider shape is tested with its own rotated geometry.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public Collider() { Physics.colliders.Add(this); }
        internal bool Live => enabled && !destroyed && go.activeInHierarchy;
        internal void Box(out Vector3 min, out Vector3 max)
        {
            var s = Vector3.Scale(size, transform.lossyScale);
            var half = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) * 0.5f;
            var c = transform.position + Vector3.Scale(center, transform.lossyScale);
            min = c - half; max = c + half;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public Collider2D() { Physics2D.colliders.Add(this); }
        internal bool Live => enabled && !destroyed && go.activeInHierarchy;
        internal Vector2 Center => transform.position + Vector3.Scale(offset, transform.lossyScale);
        internal virtual bool Contains(Vector2 p) => false;
        // Entry distance of the ray (direction normalised) into the shape, or -1.
        internal virtual float Hit(Vector2 o, Vector2 d) => Contains(o) ? 0 : -1;
        internal virtual bool Overlaps(Collider2D other) => false;
        internal virtual void Bounds(out Vector2 min, out Vector2 max) { min = max = Center; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        /// <summary>
        /// The box ignores the transform's rotation here. Unity tests a rotated BoxCollider2D as
        /// rotated.
        /// </summary>
        internal override void Bounds(out Vector2 min, out Vector2 max)
        {
            var s = Vector3.Scale(size, transform.lossyScale);
            var half = new Vector2(Math.Abs(s.x), Math.Abs(s.y)) * 0.5f;
            min = Center - half; max = Center + half;
        }
        internal override bool Contains(Vector2 p)
        {
            Bounds(out var min, out var max);
            return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y;
        }
        internal override float Hit(Vector2 o, Vector2 d)
        {
            Bounds(out var min, out var max);
            return Physics.Slab(new Vector3(o.x, o.y, 0), new Vector3(d.x, d.y, 0), new Vector3(min.x, min.y, -1), new Vector3(max.x, max.y, 1), true);
        }
        internal override bool Overlaps(Collider2D other)
        {
            Bounds(out var min, out var max);
            if (other is CircleCollider2D c)
            {
                var p = c.Center;
                var q = new Vector2(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y));
                return Vector2.Distance(p, q) <= c.Radius;
            }
            other.Bounds(out var omin, out var omax);
            return min.x <= omax.x && omin.x <= max.x && min.y <= omax.y && omin.y <= max.y;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal float Radius { get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
        internal override void Bounds(out Vector2 min, out Vector2 max)
        {
            var r = new Vector2(Radius, Radius);
            min = Center - r; max = Center + r;
        }
        internal override bool Contains(Vector2 p) => Vector2.Distance(p, Center) <= Radius;
        internal override float Hit(Vector2 o, Vector2 d)
        {
            if (Contains(o)) return 0;
            if (d == Vector2.zero) return -1;
            Vector2 m = o - Center;
            float b = Vector2.Dot(m, d), c = Vector2.Dot(m, m) - Radius * Radius, disc = b * b - c;
            if (disc < 0) return -1;
            float t = -b - (float)Math.Sqrt(disc);
            return t >= 0 ? t : -1;
        }
        internal override bool Overlaps(Collider2D other) =>
            other is CircleCollider2D c ? Vector2.Distance(Center, c.Center) <= Radius + c.Radius : other.Overlaps(this);
    }

    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        Vector2 force;
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;
        public bool isKinematic { get; set; }
        public Rigidbody2D() { Physics2D.bodies.Add(this); }
        public void AddForce(Vector2 f) => force += f;
        public void AddForce(Vector2 f, ForceMode2D mode) { if (mode == ForceMode2D.Impulse) velocity += f / mass; else force += f; }
        public void AddTorque(float torque) => angularVelocity += torque / mass * Mathf.Rad2Deg * Time.fixedDeltaTime;

        internal void Step(float dt)
        {
            // In this stub a kinematic body does not move at all. Unity still moves a kinematic
            // Rigidbody2D by its velocity and only ignores forces and gravity.
            if (isKinematic) { force = Vector2.zero; return; }
            velocity += force / mass * Time.fixedDeltaTime + Physics2D.gravity * gravityScale * dt;
            force = Vector2.zero;
            transform.position += (Vector3)(velocity * dt);
            transform.localEulerAngles += new Vector3(0, 0, angularVelocity * dt);
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider?.transform;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        /// <summary>
        /// Here this is always the collider's transform. Unity returns the attached Rigidbody's
        /// transform when there is one.
        /// </summary>
        public Transform transform => collider?.transform;
    }

    public static class Physics2D
    {
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => Raycast(origin, direction, float.PositiveInfinity);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask = -5) =>
            RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5)
        {
            var d = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (var c in colliders.ToArray())
            {
                if (!c.Live || (layerMask & 1 << c.go.layer) == 0) continue;
                float t = c.Hit(origin, d);
                if (t >= 0 && t <= distance) hits.Add(new RaycastHit2D { collider = c, point = origin + d * t, distance = t });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        // One physics step: bodies move, then colliders that start to overlap (one being a trigger) are told.
        internal static void Step(float dt)
        {
            colliders.RemoveAll(c => c.destroyed);
            bodies.RemoveAll(b => b.destroyed);
            foreach (var b in bodies.ToArray()) if (b.go.activeInHierarchy) b.Step(dt);
            var live = colliders.Where(c => c.Live).ToArray();
            var lo = new Vector2[live.Length];
            var hi = new Vector2[live.Length];
            for (int i = 0; i < live.Length; i++) live[i].Bounds(out lo[i], out hi[i]);
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Length; i++)
                for (int j = i + 1; j < live.Length; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    // Only pairs with a trigger are handled, and only OnTriggerEnter2D is sent,
                    // with no Rigidbody2D required. Unity needs a Rigidbody2D on one side of the
                    // pair, also sends OnTriggerStay2D and OnTriggerExit2D, and pushes solid
                    // colliders apart.
                    if ((!a.isTrigger && !b.isTrigger) || lo[i].x > hi[j].x || lo[j].x > hi[i].x || lo[i].y > hi[j].y || lo[j].y > hi[i].y
                        || ReferenceEquals(a.go, b.go) || !a.Overlaps(b)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    Tell(a.go, "OnTriggerEnter2D", b);
                    Tell(b.go, "OnTriggerEnter2D", a);
                }
            touching = now;
            Physics.Step();
        }

        internal static void Tell(GameObject go, string message, Object other)
        {
            foreach (var m in go.GetComponents<MonoBehaviour>())
                if (m.isActiveAndEnabled) Messages.Magic(m, message, other);
        }

        internal static void Reset()
        {
            colliders.Clear(); bodies.Clear(); touching.Clear();
            gravity = new Vector2(0, -9.81f);
            Physics.Reset();
        }
    }

    public static class Physics
    {
        internal static readonly List<Collider> colliders = new List<Collider>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) =>
            Raycast(origin, direction, out hitInfo, maxDistance, -5);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            var d = direction.normalized;
            float best = float.PositiveInfinity;
            foreach (var c in colliders.ToArray())
            {
                if (!c.Live || (layerMask & 1 << c.go.layer) == 0) continue;
                c.Box(out var min, out var max);
                float t = Slab(origin, d, min, max, false);
                if (t >= 0 && t <= maxDistance && t < best)
                {
                    best = t;
                    hitInfo = new RaycastHit { collider = c, point = origin + d * t, distance = t };
                }
            }
            return hitInfo.collider != null;
        }

        // Ray against an axis-aligned box: the entry distance, or -1. A ray starting inside counts (at 0) only if asked.
        internal static float Slab(Vector3 o, Vector3 d, Vector3 min, Vector3 max, bool insideCounts)
        {
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z }, lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dd[i]) < 1e-9f) { if (oo[i] < lo[i] || oo[i] > hi[i]) return -1; continue; }
                float t1 = (lo[i] - oo[i]) / dd[i], t2 = (hi[i] - oo[i]) / dd[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            if (tmax < tmin || tmax < 0) return -1;
            if (tmin < 0) return insideCounts ? 0 : -1;
            return tmin;
        }

        internal static void Step()
        {
            colliders.RemoveAll(c => c.destroyed);
            var live = colliders.Where(c => c.Live).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Length; i++)
                for (int j = i + 1; j < live.Length; j++)
                {
                    Collider a = live[i], b = live[j];
                    // As in the 2D step, only OnTriggerEnter is sent and no Rigidbody is required.
                    // Unity also sends OnTriggerStay and OnTriggerExit and resolves collisions
                    // between solid colliders.
                    if ((!a.isTrigger && !b.isTrigger) || a.go == b.go) continue;
                    a.Box(out var amin, out var amax);
                    b.Box(out var bmin, out var bmax);
                    if (amin.x > bmax.x || bmin.x > amax.x || amin.y > bmax.y || bmin.y > amax.y || amin.z > bmax.z || bmin.z > amax.z) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    Physics2D.Tell(a.go, "OnTriggerEnter", b);
                    Physics2D.Tell(b.go, "OnTriggerEnter", a);
                }
            touching = now;
        }

        internal static void Reset() { colliders.Clear(); touching.Clear(); }
    }
}
