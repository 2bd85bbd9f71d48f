// Stand-in for the Unity engine: colliders as world axis-aligned boxes, rays, rigid bodies and contacts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Impulse }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        internal bool live => enabled && !destroyed && gameObject.activeInHierarchy;

        /// <summary>The world box: its centre and half its size.</summary>
        internal virtual bool Box(out Vector3 center, out Vector3 extents)
        {
            center = extents = Vector3.zero;
            return false;
        }

        internal bool Bounds(out Vector3 min, out Vector3 max)
        {
            bool has = Box(out Vector3 c, out Vector3 e);
            min = c - e;
            max = c + e;
            return has;
        }

        protected bool WorldBox(Vector3 localCenter, Vector3 localSize, out Vector3 center, out Vector3 extents)
        {
            center = transform.TransformPoint(localCenter);
            Vector3 s = Vector3.Scale(localSize, transform.lossyScale) / 2;
            extents = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override bool Box(out Vector3 c, out Vector3 e) => WorldBox(center, size, out c, out e);
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }

        internal override bool Box(out Vector3 c, out Vector3 e)
        {
            Vector3[] v = sharedMesh?.vertices;
            if (v == null || v.Length == 0) return base.Box(out c, out e);
            Vector3 min = v[0], max = v[0];
            foreach (Vector3 p in v)
            {
                min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
            }
            return WorldBox((min + max) / 2, max - min, out c, out e);
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider?.transform;
    }

    public static class LayerMask
    {
        private static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            ["Default"] = 0, ["TransparentFX"] = 1, ["Ignore Raycast"] = 2, ["Water"] = 4, ["UI"] = 5
        };

        /// <summary>Names it does not know are skipped.</summary>
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
                if (layers.TryGetValue(n, out int layer)) mask |= 1 << layer;
            return mask;
        }
    }

    public static class Physics
    {
        internal const int DefaultMask = ~(1 << 2);
        internal static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);

        internal static IEnumerable<Collider> Colliders() => Object.FindObjectsOfType<Collider>().Where(c => c.live);

        /// <summary>Where a ray enters the box grown by grow, or -1; a ray that starts inside or on it does not hit.</summary>
        private static float Enter(Collider c, Vector3 origin, Vector3 dir, float grow, bool hitFromInside)
        {
            if (!c.Bounds(out Vector3 min, out Vector3 max)) return -1;
            Vector3 g = new Vector3(grow, grow, grow);
            min -= g;
            max += g;
            float[] o = { origin.x, origin.y, origin.z }, d = { dir.x, dir.y, dir.z };
            float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            float tMin = 0, tMax = float.PositiveInfinity;
            bool inside = true;
            for (int i = 0; i < 3; i++)
            {
                if (o[i] < lo[i] || o[i] > hi[i]) inside = false;
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return -1;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
                if (tMin > tMax) return -1;
            }
            if (inside) return hitFromInside ? 0 : -1;
            return tMin;
        }

        private static RaycastHit[] Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, float radius)
        {
            Vector3 dir = direction.normalized;
            var hits = new List<RaycastHit>();
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                // For a sphere cast the box is grown by the radius on every side, so near its
                // edges and corners it catches more than Unity's swept sphere would.
                float t = Enter(c, origin, dir, radius, radius > 0);
                if (t < 0 || t > maxDistance) continue;
                // A collider the sphere already overlaps at the start gets distance 0 and the
                // origin as its point here, whereas Unity gives the zero vector as the point for
                // such a hit.
                hits.Add(new RaycastHit { point = origin + dir * t, distance = t, collider = c });
            }
            // Hits come sorted nearest first, whereas Unity leaves the order of RaycastAll and
            // SphereCastAll results undefined.
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultMask)
        {
            RaycastHit[] hits = Cast(origin, direction, maxDistance, layerMask, 0);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) =>
            Raycast(origin, direction, out _, maxDistance);

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask) =>
            Raycast(start, end - start, out hitInfo, Vector3.Distance(start, end), layerMask);

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) =>
            Cast(origin, direction, maxDistance, layerMask, 0);

        /// <summary>Also returns what the sphere overlaps where it starts.</summary>
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance) =>
            Cast(origin, direction, maxDistance, DefaultMask, radius);

        internal static bool Overlap(Collider a, Collider b, float skin)
        {
            if (!a.Bounds(out Vector3 amin, out Vector3 amax) || !b.Bounds(out Vector3 bmin, out Vector3 bmax)) return false;
            return amin.x < bmax.x + skin && bmin.x < amax.x + skin
                && amin.y < bmax.y + skin && bmin.y < amax.y + skin
                && amin.z < bmax.z + skin && bmin.z < amax.z + skin;
        }

        /// <summary>The shortest move that takes a out of b, or zero.</summary>
        internal static Vector3 PushOut(Collider a, Collider b)
        {
            if (!Overlap(a, b, 0)) return Vector3.zero;
            a.Bounds(out Vector3 amin, out Vector3 amax);
            b.Bounds(out Vector3 bmin, out Vector3 bmax);
            Vector3[] moves =
            {
                new Vector3(bmax.x - amin.x, 0, 0), new Vector3(bmin.x - amax.x, 0, 0),
                new Vector3(0, bmax.y - amin.y, 0), new Vector3(0, bmin.y - amax.y, 0),
                new Vector3(0, 0, bmax.z - amin.z), new Vector3(0, 0, bmin.z - amax.z)
            };
            return moves.OrderBy(m => m.magnitude).First();
        }
    }

    public class Collision
    {
        public Vector3 impulse { get; internal set; }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }

        internal Vector3 angularVelocity;
        private Vector3 force, torque;

        public void AddForce(Vector3 value, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Impulse) velocity += value / mass;
            else force += value;
        }

        public void AddRelativeForce(Vector3 value, ForceMode mode = ForceMode.Force) => AddForce(transform.TransformDirection(value), mode);

        public void AddRelativeTorque(Vector3 value) { torque += transform.TransformDirection(value); }

        /// <summary>One fixed step: gravity, forces and drag, then the move.</summary>
        internal void Step(float dt)
        {
            Vector3 acceleration = force / mass + (useGravity ? Physics.gravity : Vector3.zero);
            velocity = (velocity + acceleration * dt) * Mathf.Clamp01(1 - drag * dt);
            // Torque is divided by mass here, whereas Unity divides it by the body's inertia
            // tensor.
            angularVelocity = (angularVelocity + torque / mass * dt) * Mathf.Clamp01(1 - angularDrag * dt);
            force = torque = Vector3.zero;
            transform.position += velocity * dt;
            float angle = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
            if (angle > 0) transform.Rotate(angularVelocity.normalized * angle, Space.World);
        }
    }
}
