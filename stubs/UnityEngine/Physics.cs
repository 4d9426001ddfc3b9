// Stand-in for the engine's physics queries (UnityEngine): colliders as axis-aligned boxes, ray, sphere and line casts and sphere overlap against the active colliders, layer masks.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public partial struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public partial class Collision { }

    public abstract partial class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>
        /// The box is centred on the transform's position, whereas Unity's BoxCollider also adds
        /// its center offset.
        /// </summary>
        internal Vector3 WorldCenter => transform.position;
        internal abstract Vector3 HalfExtents { get; }

        // Distance along the ray (unit dir) where a sphere of radius r first touches this collider; no hit when it starts inside.
        internal bool Cast(Vector3 o, Vector3 d, float r, out float t, out Vector3 n)
        {
            Vector3 c = WorldCenter, h = HalfExtents;
            t = 0; n = Vector3.zero;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = 0;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x - c.x : i == 1 ? o.y - c.y : o.z - c.z;
                float di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                float hi = (i == 0 ? h.x : i == 1 ? h.y : h.z) + r;
                if (Math.Abs(di) < 1e-8f) { if (Math.Abs(oi) > hi) return false; continue; }
                float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > tmin) { tmin = t1; axis = i; }
                tmax = Math.Min(tmax, t2);
            }
            if (tmin > tmax || tmin < 0) return false;
            t = tmin;
            float sign = -Math.Sign(axis == 0 ? d.x : axis == 1 ? d.y : d.z);
            n = axis == 0 ? new Vector3(sign, 0, 0) : axis == 1 ? new Vector3(0, sign, 0) : new Vector3(0, 0, sign);
            return true;
        }

        internal bool Overlaps(Vector3 p, float r)
        {
            Vector3 c = WorldCenter, h = HalfExtents;
            Vector3 q = new Vector3(Mathf.Clamp(p.x, c.x - h.x, c.x + h.x), Mathf.Clamp(p.y, c.y - h.y, c.y + h.y), Mathf.Clamp(p.z, c.z - h.z, c.z + h.z));
            return Vector3.Distance(p, q) <= r;
        }

        internal static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
    }

    public partial class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        /// <summary>
        /// The box stays axis-aligned whatever the rotation, unlike Unity, whose BoxCollider turns
        /// with its transform.
        /// </summary>
        internal override Vector3 HalfExtents => Abs(Vector3.Scale(size, transform.lossyScale)) / 2;
    }

    public static partial class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = ~0;
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        static IEnumerable<Collider> Active(int mask)
        {
            // Trigger colliders are always skipped, whereas Unity's queries hit triggers by
            // default.
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (c.enabled && !c.isTrigger && (mask & (1 << c.gameObject.layer)) != 0) yield return c;
        }

        static bool Cast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            Vector3 d = direction.normalized;
            bool got = false;
            foreach (Collider c in Active(layerMask))
            {
                if (!c.Cast(origin, d, radius, out float t, out Vector3 n) || t > maxDistance || (got && t >= hit.distance)) continue;
                got = true;
                hit = new RaycastHit { collider = c, distance = t, point = origin + d * t - n * radius };
            }
            return got;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity)
            => Cast(origin, 0, direction, out hitInfo, maxDistance, DefaultRaycastLayers);

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
            => Cast(origin, radius, direction, out hitInfo, maxDistance, layerMask);

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers) => Linecast(start, end, out _, layerMask);

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
            => Cast(start, 0, end - start, out hitInfo, Vector3.Distance(start, end), layerMask);

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            var found = new List<Collider>();
            foreach (Collider c in Active(AllLayers)) if (c.Overlaps(position, radius)) found.Add(c);
            return found.ToArray();
        }
    }
}
