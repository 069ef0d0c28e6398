// Stands in for UnityEngine.Collider, BoxCollider, SphereCollider, CapsuleCollider and MeshCollider:
// world-space shapes through the Transform (position, rotation, lossyScale). Boxes are oriented boxes;
// spheres and capsules are a segment with a radius; a MeshCollider is the box of its mesh bounds.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody>() is Rigidbody rb && rb) return rb;
                return null;
            }
        }

        /// <summary>Local box (center, size) of a box-shaped collider.</summary>
        internal virtual void LocalBox(out Vector3 center, out Vector3 size) { center = Vector3.zero; size = Vector3.one; }
        /// <summary>World segment and radius of a sphere or capsule; false for boxes.</summary>
        internal virtual bool Capsule(out Vector3 a, out Vector3 b, out float r) { a = b = Vector3.zero; r = 0; return false; }

        internal Vector3 World(Vector3 local) => transform.position + transform.rotation * Vector3.Scale(local, transform.lossyScale);
        void WorldBox(out Vector3 c, out Quaternion q, out Vector3 h)
        {
            LocalBox(out var lc, out var ls);
            var s = Vector3.Scale(ls, transform.lossyScale);
            c = World(lc); q = transform.rotation; h = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) * 0.5f;
        }
        static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
        static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
        static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));
        internal static Vector3 OnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            var ab = b - a; float l2 = Vector3.Dot(ab, ab);
            return l2 < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / l2);
        }

        /// <summary>World axis-aligned box around the shape.</summary>
        public Bounds bounds
        {
            // The box here ignores enabled. Unity returns an empty bounding box for a disabled
            // collider or one on an inactive game object.
            get
            {
                if (Capsule(out var a, out var b, out var r))
                {
                    var rv = new Vector3(r, r, r); var bb = new Bounds(); bb.SetMinMax(Min(a, b) - rv, Max(a, b) + rv); return bb;
                }
                WorldBox(out var c, out var q, out var h);
                var e = Abs(q * new Vector3(h.x, 0, 0)) + Abs(q * new Vector3(0, h.y, 0)) + Abs(q * new Vector3(0, 0, h.z));
                return new Bounds(c, e * 2f);
            }
        }

        /// <summary>The point of the shape nearest to p (p itself when inside).</summary>
        public Vector3 ClosestPoint(Vector3 p)
        {
            if (Capsule(out var a, out var b, out var r))
            {
                var s = OnSegment(a, b, p); var d = p - s; float m = d.magnitude;
                return m <= r ? p : s + d * (r / m);
            }
            WorldBox(out var c, out var q, out var h);
            var l = Quaternion.Inverse(q) * (p - c);
            return c + q * new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z));
        }

        /// <summary>First entry of the ray (unit dir) into the shape; a ray starting inside does not hit it, as in Unity.</summary>
        internal bool Ray(Vector3 o, Vector3 d, out float t, out Vector3 n)
        {
            t = float.PositiveInfinity; n = Vector3.zero;
            if (Capsule(out var a, out var b, out var r))
            {
                if ((o - OnSegment(a, b, o)).sqrMagnitude <= r * r) return false;
                Sphere(o, d, a, r, ref t, ref n); Sphere(o, d, b, r, ref t, ref n);
                var ab = b - a; float len = ab.magnitude;
                if (len > 1e-6f)
                {
                    var u = ab / len; var m = o - a;
                    var dd = d - u * Vector3.Dot(d, u); var mm = m - u * Vector3.Dot(m, u);
                    float A = Vector3.Dot(dd, dd), B = Vector3.Dot(mm, dd), C = Vector3.Dot(mm, mm) - r * r, disc = B * B - A * C;
                    if (A > 1e-12f && disc >= 0)
                    {
                        float tc = (-B - (float)Math.Sqrt(disc)) / A, y = Vector3.Dot(m + d * tc, u);
                        if (tc >= 0 && tc < t && y >= 0 && y <= len) { t = tc; n = (o + d * tc - (a + u * y)) / r; }
                    }
                }
                return !float.IsPositiveInfinity(t);
            }
            WorldBox(out var c, out var q, out var h);
            var iq = Quaternion.Inverse(q); var lo = iq * (o - c); var ld = iq * d;
            float[] O = { lo.x, lo.y, lo.z }, D = { ld.x, ld.y, ld.z }, H = { h.x, h.y, h.z };
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; int axis = 0; float sign = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(D[i]) < 1e-9f) { if (Math.Abs(O[i]) > H[i]) return false; continue; }
                float t1 = (-H[i] - O[i]) / D[i], t2 = (H[i] - O[i]) / D[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tmin) { tmin = t1; axis = i; sign = D[i] > 0 ? -1 : 1; }
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            if (tmin < 0) return false;
            t = tmin; n = q * new Vector3(axis == 0 ? sign : 0, axis == 1 ? sign : 0, axis == 2 ? sign : 0);
            return true;
        }

        static void Sphere(Vector3 o, Vector3 d, Vector3 s, float r, ref float t, ref Vector3 n)
        {
            var m = o - s; float b = Vector3.Dot(m, d), disc = b * b - (Vector3.Dot(m, m) - r * r);
            if (disc < 0) return;
            float ts = -b - (float)Math.Sqrt(disc);
            if (ts >= 0 && ts < t) { t = ts; n = (o + d * ts - s) / r; }
        }

        /// <summary>Whether two convex shapes touch: alternating nearest points converge into the overlap or to the gap.</summary>
        internal static bool Overlap(Collider x, Collider y)
        {
            var p = x.ClosestPoint(y.transform.position);
            for (int i = 0; i < 32; i++)
            {
                var q = y.ClosestPoint(p); var p2 = x.ClosestPoint(q);
                if ((p2 - q).sqrMagnitude < 1e-8f) return true;
                if ((p2 - p).sqrMagnitude < 1e-10f) return false;
                p = p2;
            }
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = size; }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override bool Capsule(out Vector3 a, out Vector3 b, out float r)
        {
            var s = transform.lossyScale;
            a = b = World(center); r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            return true;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        /// <summary>0 = X, 1 = Y, 2 = Z.</summary>
        public int direction { get; set; } = 1;
        internal override bool Capsule(out Vector3 a, out Vector3 b, out float r)
        {
            var s = transform.lossyScale; float[] S = { Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z) };
            int i = direction, j = (i + 1) % 3, k = (i + 2) % 3;
            r = radius * Math.Max(S[j], S[k]);
            float half = Math.Max(0, height * S[i] * 0.5f - r);
            var axis = transform.rotation * new Vector3(i == 0 ? 1 : 0, i == 1 ? 1 : 0, i == 2 ? 1 : 0);
            var c = World(center); a = c - axis * half; b = c + axis * half;
            return true;
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        /// <summary>
        /// convex is stored but read nowhere here, so both settings use the bounds box. Unity
        /// collides a non-convex MeshCollider against its triangles and a convex one against their
        /// hull.
        /// </summary>
        public bool convex { get; set; }
        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            if (sharedMesh != null) { var b = sharedMesh.bounds; c = b.center; s = b.size; } else base.LocalBox(out c, out s);
        }
    }
}
