// Stands in for UnityEngine.Physics, RaycastHit and QueryTriggerInteraction: queries over the
// active, enabled colliders, and the fixed step that moves rigidbodies and raises trigger messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Rigidbody rigidbody => collider == null ? null : collider.attachedRigidbody;
        /// <summary>The rigidbody's transform when there is one, else the collider's.</summary>
        public Transform transform => rigidbody != null ? rigidbody.transform : collider == null ? null : collider.transform;
    }

    public static class Physics
    {
        public const int AllLayers = -1, DefaultRaycastLayers = ~4;
        /// <summary>
        /// Unlike Unity, where Physics.queriesHitTriggers is a settable static property that
        /// defaults to true, this stub fixes it at true, so UseGlobal queries here always include
        /// triggers.
        /// </summary>
        const bool queriesHitTriggers = true; // Unity's default for UseGlobal

        static IEnumerable<T> Live<T>() where T : Component =>
            Engine.components.OfType<T>().Where(c => c && c.gameObject.activeInHierarchy);
        static List<Collider> Colliders() => Live<Collider>().Where(c => c.enabled).ToList();
        static bool Pass(Collider c, int mask, QueryTriggerInteraction q) =>
            (mask & (1 << c.gameObject.layer)) != 0 &&
            (!c.isTrigger || q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers));

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Colliders().Where(c => Pass(c, layerMask, queryTriggerInteraction) && (c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();

        /// <summary>All hits along the ray within maxDistance, nearest first.</summary>
        static RaycastHit[] Hits(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var d = direction.normalized; var hits = new List<RaycastHit>();
            if (d == Vector3.zero) return hits.ToArray();
            foreach (var c in Colliders())
                if (Pass(c, layerMask, queryTriggerInteraction) && c.Ray(origin, d, out var t, out var n) && t <= maxDistance)
                    hits.Add(new RaycastHit { collider = c, point = origin + d * t, normal = n, distance = t });
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var all = Hits(origin, direction, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = all.FirstOrDefault();
            return all.Length > 0;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Raycast(origin, direction, out _, maxDistance, layerMask, queryTriggerInteraction);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask, queryTriggerInteraction);

        // Trigger pairs touching after the last step (first element is the trigger).
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>(new PairComparer());

        /// <summary>One fixed step: moves the rigidbodies, then sends OnTriggerEnter/OnTriggerExit for
        /// trigger pairs that began or ended touching. A pair whose collider was disabled, deactivated or
        /// destroyed is dropped without OnTriggerExit, as in Unity.</summary>
        internal static void Step(float dt)
        {
            foreach (var rb in Live<Rigidbody>().ToList()) rb.Step(dt);
            var cols = Colliders();
            var rbs = cols.Select(c => c.attachedRigidbody).ToArray(); var box = cols.Select(c => c.bounds).ToArray();
            var now = new HashSet<(Collider, Collider)>(new PairComparer());
            // Unlike Unity, this stub never sends OnTriggerStay for pairs that stay touching, and
            // never sends collision messages for pairs of two solid colliders. It also ignores the
            // layer collision matrix, so a pair on layers that Unity would keep from interacting
            // still gets trigger messages here.
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    Rigidbody ra = rbs[i], rb = rbs[j];
                    if ((ra == null && rb == null) || (ra != null && ReferenceEquals(ra, rb))) continue;
                    if (box[i].Intersects(box[j]) && Collider.Overlap(a, b)) now.Add(a.isTrigger ? (a, b) : (b, a));
                }
            var entered = now.Where(p => !touching.Contains(p)).ToList();
            var exited = touching.Where(p => !now.Contains(p) && Alive(p.Item1) && Alive(p.Item2)).ToList();
            touching = now;
            foreach (var (a, b) in exited) { Send(a, b, "OnTriggerExit"); Send(b, a, "OnTriggerExit"); }
            foreach (var (a, b) in entered) { Send(a, b, "OnTriggerEnter"); Send(b, a, "OnTriggerEnter"); }
        }

        static bool Alive(Collider c) => c && c.enabled && c.gameObject.activeInHierarchy;

        /// <summary>To the collider's object and, when different, its rigidbody's object.</summary>
        static void Send(Collider to, Collider other, string message)
        {
            if (!to || !other) return;
            var go = to.gameObject; var rb = to.attachedRigidbody;
            go.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            if (rb != null && rb.gameObject != go && rb) rb.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
        }

        class PairComparer : IEqualityComparer<(Collider, Collider)>
        {
            public bool Equals((Collider, Collider) a, (Collider, Collider) b) => ReferenceEquals(a.Item1, b.Item1) && ReferenceEquals(a.Item2, b.Item2);
            public int GetHashCode((Collider, Collider) p) => HashCode.Combine(RuntimeHelpers.GetHashCode(p.Item1), RuntimeHelpers.GetHashCode(p.Item2));
        }
    }
}
