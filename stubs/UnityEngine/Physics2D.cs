// Stand-in for the Unity engine (UnityEngine): 2D colliders (circle and box), overlap triggers and circle casts.
// No bodies move by physics. Not the engine; just enough for the game's scripts to run.
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        [SerializeField] private bool m_IsTrigger;
        [SerializeField] private Vector2 m_Offset;

        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }

        internal bool IsLiveAndEnabled
        {
            get { return !m_Destroyed && enabled && gameObject.IsLive && gameObject.activeInHierarchy; }
        }

        /// <summary>The shape in world space as a polygon (a box) or a circle.</summary>
        internal abstract void GetWorldShape(out Vector2[] polygon, out Vector2 center, out float radius);

        public Bounds bounds
        {
            get
            {
                Vector2[] polygon;
                Vector2 center;
                float radius;
                GetWorldShape(out polygon, out center, out radius);
                Vector3 z = new Vector3(0f, 0f, transform.position.z);
                if (polygon == null) return new Bounds((Vector3)center + z, new Vector3(radius * 2f, radius * 2f, 0f));
                Bounds b = new Bounds((Vector3)polygon[0] + z, Vector3.zero);
                foreach (Vector2 p in polygon) b.Encapsulate((Vector3)p + z);
                return b;
            }
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        [SerializeField] private float m_Radius = 0.5f;

        public float radius { get { return m_Radius; } set { m_Radius = value; } }

        internal override void GetWorldShape(out Vector2[] polygon, out Vector2 center, out float radius)
        {
            polygon = null;
            center = transform.TransformPoint(offset);
            Vector3 scale = transform.lossyScale;
            radius = m_Radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = Vector2.one;

        public Vector2 size { get { return m_Size; } set { m_Size = value; } }

        internal override void GetWorldShape(out Vector2[] polygon, out Vector2 center, out float radius)
        {
            Vector2 h = m_Size * 0.5f;
            polygon = new Vector2[]
            {
                transform.TransformPoint(offset + new Vector2(-h.x, -h.y)),
                transform.TransformPoint(offset + new Vector2(-h.x, h.y)),
                transform.TransformPoint(offset + new Vector2(h.x, h.y)),
                transform.TransformPoint(offset + new Vector2(h.x, -h.y))
            };
            center = transform.TransformPoint(offset);
            radius = 0f;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics2D
    {
        private static readonly HashSet<KeyValuePair<Collider2D, Collider2D>> s_Touching = new HashSet<KeyValuePair<Collider2D, Collider2D>>();

        internal static void Reset()
        {
            s_Touching.Clear();
        }

        private static List<Collider2D> LiveColliders()
        {
            List<Collider2D> result = new List<Collider2D>();
            foreach (Object o in Engine.FindLive(typeof(Collider2D)))
                if (((Collider2D)o).IsLiveAndEnabled) result.Add((Collider2D)o);
            return result;
        }

        /// <summary>Overlapping pairs that start or stop touching send OnTriggerEnter2D / OnTriggerExit2D to both objects.</summary>
        internal static void Step()
        {
            // Every overlapping pair of live, enabled colliders on different objects gets trigger
            // messages here, whatever isTrigger says and with no Rigidbody2D needed. In Unity a
            // pair needs a Rigidbody2D on at least one side, and only pairs involving a trigger
            // get OnTriggerEnter2D and OnTriggerExit2D, while the others get collision messages.
            List<Collider2D> colliders = LiveColliders();
            HashSet<KeyValuePair<Collider2D, Collider2D>> now = new HashSet<KeyValuePair<Collider2D, Collider2D>>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject) continue;
                    if (Overlap(a, b)) now.Add(Pair(a, b));
                }
            foreach (KeyValuePair<Collider2D, Collider2D> pair in now)
                if (!s_Touching.Contains(pair)) Send(pair, "OnTriggerEnter2D");
            foreach (KeyValuePair<Collider2D, Collider2D> pair in s_Touching)
                if (!now.Contains(pair)) Send(pair, "OnTriggerExit2D");
            s_Touching.Clear();
            s_Touching.UnionWith(now);
        }

        private static KeyValuePair<Collider2D, Collider2D> Pair(Collider2D a, Collider2D b)
        {
            return a.GetInstanceID() < b.GetInstanceID() ? new KeyValuePair<Collider2D, Collider2D>(a, b) : new KeyValuePair<Collider2D, Collider2D>(b, a);
        }

        private static void Send(KeyValuePair<Collider2D, Collider2D> pair, string message)
        {
            SendTo(pair.Key, pair.Value, message);
            SendTo(pair.Value, pair.Key, message);
        }

        private static void SendTo(Collider2D receiver, Collider2D other, string message)
        {
            if (receiver.m_Destroyed || other.m_Destroyed) return;
            foreach (Component c in receiver.gameObject.m_Components.ToArray())
                if (c is MonoBehaviour && !c.m_Destroyed) Engine.SendMessage(c, message, other);
        }

        #region Geometry

        private static bool Overlap(Collider2D a, Collider2D b)
        {
            Vector2[] polyB;
            Vector2 centerB;
            float radiusB;
            b.GetWorldShape(out polyB, out centerB, out radiusB);
            if (polyB == null) return Overlaps(a, centerB, radiusB);
            Vector2[] polyA;
            Vector2 centerA;
            float radiusA;
            a.GetWorldShape(out polyA, out centerA, out radiusA);
            if (polyA == null) return Overlaps(b, centerA, radiusA);
            return !Separated(polyA, polyB) && !Separated(polyB, polyA);
        }

        /// <summary>Whether a circle (a point when the radius is 0) touches the collider.</summary>
        internal static bool Overlaps(Collider2D collider, Vector2 center, float radius)
        {
            Vector2[] polygon;
            Vector2 c;
            float r;
            collider.GetWorldShape(out polygon, out c, out r);
            if (polygon == null) return (center - c).sqrMagnitude <= (r + radius) * (r + radius);
            return Inside(polygon, center) || DistanceToEdges(polygon, center) <= radius;
        }

        private static bool Separated(Vector2[] a, Vector2[] b)
        {
            for (int i = 0; i < a.Length; i++)
            {
                Vector2 edge = a[(i + 1) % a.Length] - a[i];
                Vector2 axis = new Vector2(-edge.y, edge.x);
                float minA = float.MaxValue, maxA = float.MinValue, minB = float.MaxValue, maxB = float.MinValue;
                foreach (Vector2 p in a) { float d = Vector2.Dot(p, axis); minA = Mathf.Min(minA, d); maxA = Mathf.Max(maxA, d); }
                foreach (Vector2 p in b) { float d = Vector2.Dot(p, axis); minB = Mathf.Min(minB, d); maxB = Mathf.Max(maxB, d); }
                if (maxA < minB || maxB < minA) return true;
            }
            return false;
        }

        private static bool Inside(Vector2[] polygon, Vector2 point)
        {
            bool inside = false;
            for (int i = 0, j = polygon.Length - 1; i < polygon.Length; j = i++)
                if ((polygon[i].y > point.y) != (polygon[j].y > point.y) &&
                    point.x < (polygon[j].x - polygon[i].x) * (point.y - polygon[i].y) / (polygon[j].y - polygon[i].y) + polygon[i].x)
                    inside = !inside;
            return inside;
        }

        private static float DistanceToEdges(Vector2[] polygon, Vector2 point)
        {
            float best = float.MaxValue;
            for (int i = 0; i < polygon.Length; i++)
            {
                Vector2 a = polygon[i], b = polygon[(i + 1) % polygon.Length];
                Vector2 ab = b - a;
                float t = ab.sqrMagnitude == 0f ? 0f : Mathf.Clamp01(Vector2.Dot(point - a, ab) / ab.sqrMagnitude);
                best = Mathf.Min(best, (a + ab * t - point).magnitude);
            }
            return best;
        }

        #endregion

        #region Casts

        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction)
        {
            return CircleCastAll(origin, radius, direction, Mathf.Infinity);
        }

        /// <summary>Every collider the circle touches as it sweeps from the origin along the direction, nearest first.</summary>
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance)
        {
            Vector2 dir = direction.normalized;
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            // Layers are never looked at, so colliders on any layer can be hit, whereas Unity's
            // overloads without a layer mask skip the Ignore Raycast layer.
            foreach (Collider2D collider in LiveColliders())
            {
                float t = SweepDistance(collider, origin, radius, dir, distance);
                if (t < 0f) continue;
                // The point stored here is where the circle's centre is when it first touches,
                // which Unity gives as centroid; Unity's point is the contact point on the
                // collider's surface.
                hits.Add(new RaycastHit2D { collider = collider, distance = t, point = origin + dir * t });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        /// <summary>How far the circle travels before it first touches the collider, or -1.</summary>
        private static float SweepDistance(Collider2D collider, Vector2 origin, float radius, Vector2 dir, float distance)
        {
            if (Overlaps(collider, origin, radius)) return 0f;
            Vector2[] polygon;
            Vector2 center;
            float r;
            collider.GetWorldShape(out polygon, out center, out r);
            if (polygon == null) return RayCircle(origin, dir, center, r + radius, distance);
            // A box grown by the radius: its edges pushed out, and a circle at each corner.
            float best = -1f;
            for (int i = 0; i < polygon.Length; i++)
            {
                float t = RayCircle(origin, dir, polygon[i], radius, distance);
                if (t >= 0f && (best < 0f || t < best)) best = t;
                Vector2 a = polygon[i], b = polygon[(i + 1) % polygon.Length];
                Vector2 edge = b - a;
                Vector2 normal = new Vector2(edge.y, -edge.x).normalized;
                if (Vector2.Dot(normal, a - center) < 0f) normal = -normal;
                t = RaySegment(origin, dir, a + normal * radius, b + normal * radius, distance);
                if (t >= 0f && (best < 0f || t < best)) best = t;
            }
            return best;
        }

        private static float RayCircle(Vector2 origin, Vector2 dir, Vector2 center, float radius, float distance)
        {
            Vector2 m = origin - center;
            float b = Vector2.Dot(m, dir);
            float c = m.sqrMagnitude - radius * radius;
            if (c <= 0f) return 0f;
            float disc = b * b - c;
            if (b > 0f || disc < 0f) return -1f;
            float t = -b - Mathf.Sqrt(disc);
            return t <= distance ? t : -1f;
        }

        private static float RaySegment(Vector2 origin, Vector2 dir, Vector2 a, Vector2 b, float distance)
        {
            Vector2 edge = b - a;
            float denom = dir.x * edge.y - dir.y * edge.x;
            if (Mathf.Abs(denom) < 1e-8f) return -1f;
            Vector2 ao = a - origin;
            float t = (ao.x * edge.y - ao.y * edge.x) / denom;
            float u = (ao.x * dir.y - ao.y * dir.x) / denom;
            if (t < 0f || u < 0f || u > 1f || t > distance) return -1f;
            return t;
        }

        #endregion
    }
}
