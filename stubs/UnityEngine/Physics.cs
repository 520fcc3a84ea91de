// Stands in for Unity's physics queries: colliders as world-space boxes, Raycast/RaycastAll/Linecast, Rigidbody as plain data.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Answers ray and line queries by testing every enabled collider in the scene against its
    /// world-space axis-aligned box with a slab test, filtered by layer mask and trigger setting,
    /// while Rigidbody only stores values and nothing moves it. Unlike Unity, a rotated box, a
    /// capsule or a mesh collider is hit on that enclosing box rather than its real shape, so hit
    /// points sit on the box and every normal lies along a world axis.
    /// </summary>
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1f;
        public float maxDepenetrationVelocity = 1e10f;
        public float maxAngularVelocity = 7f;
        public RigidbodyConstraints constraints;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;

        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        // The collider's box in its own space; subclasses say what it is.
        internal virtual Bounds LocalBounds() { return new Bounds(Vector3.zero, Vector3.zero); }

        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBounds();
                Vector3 c = local.center, e = local.extents;
                Bounds b = new Bounds(transform.TransformPoint(c - e), Vector3.zero);
                for (int i = 1; i < 8; i++)
                {
                    Vector3 corner = new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z);
                    b.Encapsulate(transform.TransformPoint(c + corner));
                }
                return b;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override Bounds LocalBounds() { return new Bounds(center, size); }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        internal override Bounds LocalBounds()
        {
            float d = Mathf.Max(height, radius * 2f);
            Vector3 size = new Vector3(radius * 2f, radius * 2f, radius * 2f);
            if (direction == 0) size.x = d; else if (direction == 1) size.y = d; else size.z = d;
            return new Bounds(center, size);
        }
    }

    public class MeshCollider : Collider
    {
        Mesh m_Mesh;

        // Like Unity, a MeshCollider without its own mesh uses the MeshFilter's.
        public Mesh sharedMesh
        {
            get
            {
                if (m_Mesh != null) return m_Mesh;
                MeshFilter f = GetComponent<MeshFilter>();
                return f != null ? f.sharedMesh : null;
            }
            set { m_Mesh = value; }
        }

        internal override Bounds LocalBounds()
        {
            Mesh m = sharedMesh;
            return m != null ? m.bounds : new Bounds(Vector3.zero, Vector3.zero);
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;
        public static bool queriesHitTriggers = true;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<RaycastHit> hits = Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction).ToArray();
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit hit;
            return Linecast(start, end, out hit, layerMask, queryTriggerInteraction);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Vector3 d = end - start;
            return Raycast(start, d, out hitInfo, d.magnitude, layerMask, queryTriggerInteraction);
        }

        // Every enabled collider on an active object that the ray enters within maxDistance, nearest first.
        // A ray starting inside a box does not hit it, as with Unity's convex colliders.
        static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (direction.sqrMagnitude < 1e-20f) return hits;
            Vector3 dir = direction.normalized;
            bool triggers = q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c == null || !c.enabled || !c.gameObject.activeInHierarchy) continue;
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.isTrigger && !triggers) continue;
                Bounds b = c.bounds;
                float dist;
                Vector3 normal;
                if (!IntersectBox(b.min, b.max, origin, dir, out dist, out normal) || dist > maxDistance) continue;
                RaycastHit h = new RaycastHit();
                h.point = origin + dir * dist;
                h.normal = normal;
                h.distance = dist;
                h.collider = c;
                hits.Add(h);
            }
            // Unity's RaycastAll gives its hits in no set order; here callers always get them
            // sorted by distance.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        static bool IntersectBox(Vector3 min, Vector3 max, Vector3 o, Vector3 d, out float dist, out Vector3 normal)
        {
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, los = { min.x, min.y, min.z }, his = { max.x, max.y, max.z };
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int hitAxis = -1;
            float hitSign = 0f;
            normal = Vector3.zero;
            dist = 0f;
            for (int axis = 0; axis < 3; axis++)
            {
                if (Math.Abs(ds[axis]) < 1e-12f)
                {
                    if (os[axis] < los[axis] || os[axis] > his[axis]) return false;
                    continue;
                }
                float t1 = (los[axis] - os[axis]) / ds[axis], t2 = (his[axis] - os[axis]) / ds[axis];
                float sign = -1f;
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; sign = 1f; }
                if (t1 > tmin) { tmin = t1; hitAxis = axis; hitSign = sign; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (hitAxis < 0 || tmin < 0f) return false;
            dist = tmin;
            normal = new Vector3(hitAxis == 0 ? hitSign : 0f, hitAxis == 1 ? hitSign : 0f, hitAxis == 2 ? hitSign : 0f);
            return true;
        }
    }
}
