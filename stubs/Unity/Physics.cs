// Stand-in for UnityEngine's physics: box and sphere colliders, Physics.Raycast with layer masks and trigger rules,
// and OnTriggerEnter/Stay/Exit between overlapping colliders when one of them is a trigger.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
    }

    public abstract class Collider : Component
    {
        [field: SerializeField] public bool enabled { get; set; } = true;
        [field: SerializeField] public bool isTrigger { get; set; }
        internal abstract bool Raycast(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal);
        internal abstract (Vector3 min, Vector3 max) Bounds();
    }

    public class BoxCollider : Collider
    {
        [field: SerializeField] public Vector3 center { get; set; }
        [field: SerializeField] public Vector3 size { get; set; } = Vector3.one;

        internal override bool Raycast(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            var inv = Quaternion.Inverse(transform.rotation);
            var o = inv * (origin - transform.TransformPoint(center));
            var d = inv * dir;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1; float sign = 0;
            distance = 0; normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                // The box size is not scaled by the transform here, whereas Unity scales a box
                // collider by the transform's lossy scale.
                float half = size[i] / 2;
                if (System.MathF.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < -half || o[i] > half) return false;
                    continue;
                }
                float t1 = (-half - o[i]) / d[i], t2 = (half - o[i]) / d[i];
                float s = -1;
                if (t1 > t2) { (t1, t2) = (t2, t1); s = 1; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (axis < 0 || tmin < 0) return false;
            var n = Vector3.zero; n[axis] = sign;
            distance = tmin;
            normal = transform.rotation * n;
            return true;
        }

        internal override (Vector3, Vector3) Bounds()
        {
            var min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            var max = -min;
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
                var p = transform.TransformPoint(center + new Vector3(corner.x * size.x, corner.y * size.y, corner.z * size.z));
                for (int a = 0; a < 3; a++) { min[a] = System.MathF.Min(min[a], p[a]); max[a] = System.MathF.Max(max[a], p[a]); }
            }
            return (min, max);
        }
    }

    public class SphereCollider : Collider
    {
        [field: SerializeField] public Vector3 center { get; set; }
        /// <summary>
        /// The radius is used unscaled in Raycast and Bounds, while Unity scales it by the
        /// transform's largest scale axis.
        /// </summary>
        [field: SerializeField] public float radius { get; set; } = 0.5f;

        internal override bool Raycast(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            var c = transform.TransformPoint(center);
            var oc = origin - c;
            float b = Vector3.Dot(oc, dir), cc = oc.sqrMagnitude - radius * radius;
            distance = 0; normal = Vector3.zero;
            float disc = b * b - cc;
            if (cc < 0 || disc < 0) return false;
            float t = -b - System.MathF.Sqrt(disc);
            if (t < 0) return false;
            distance = t;
            normal = (origin + dir * t - c) / radius;
            return true;
        }

        internal override (Vector3, Vector3) Bounds()
        {
            var c = transform.TransformPoint(center);
            var r = new Vector3(radius, radius, radius);
            return (c - r, c + r);
        }
    }

    public static class Physics
    {
        public static int defaultSolverVelocityIterations { get; set; } = 6;
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset() => touching.Clear();

        static IEnumerable<Collider> Colliders() => Engine.Objects.Where(o => o.activeInHierarchy)
            .SelectMany(o => o.components.OfType<Collider>()).Where(c => c.enabled);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
            => Raycast(origin, direction, out hitInfo, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction query)
        {
            hitInfo = default;
            var dir = direction.normalized;
            if (dir == Vector3.zero) return false;
            bool hitTriggers = query != QueryTriggerInteraction.Ignore;
            bool found = false;
            foreach (var c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || c.isTrigger && !hitTriggers) continue;
                if (!c.Raycast(origin, dir, out var d, out var n) || d > maxDistance || found && d >= hitInfo.distance) continue;
                hitInfo = new RaycastHit { point = origin + dir * d, normal = n, distance = d, collider = c };
                found = true;
            }
            return found;
        }

        /// <summary>Sends the trigger messages for this physics step to both colliders' objects.</summary>
        internal static void StepTriggers()
        {
            var all = Colliders().ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    var (a, b) = (all[i], all[j]);
                    // Any pair with a trigger is checked here; Unity also needs a Rigidbody on one
                    // side before it sends trigger messages.
                    if (!a.isTrigger && !b.isTrigger || a.transform == b.transform) continue;
                    // World-space bounding boxes are compared here, whereas Unity tests the actual
                    // shapes, so rotated boxes and spheres count as touching sooner.
                    var (amin, amax) = a.Bounds(); var (bmin, bmax) = b.Bounds();
                    if (amin.x <= bmax.x && bmin.x <= amax.x && amin.y <= bmax.y && bmin.y <= amax.y && amin.z <= bmax.z && bmin.z <= amax.z)
                        now.Add((a, b));
                }
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToList()) Send(pair, "OnTriggerExit");
            foreach (var pair in now) Send(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            touching = now;
        }

        static void Send((Collider a, Collider b) pair, string message)
        {
            // Only active and enabled Behaviours are messaged here, whereas Unity also sends
            // trigger messages to disabled MonoBehaviours.
            foreach (var c in pair.a.gameObject.components.OfType<Behaviour>().Where(c => c.isActiveAndEnabled).ToList()) Engine.Call(c, message, pair.b);
            foreach (var c in pair.b.gameObject.components.OfType<Behaviour>().Where(c => c.isActiveAndEnabled).ToList()) Engine.Call(c, message, pair.a);
        }
    }
}
