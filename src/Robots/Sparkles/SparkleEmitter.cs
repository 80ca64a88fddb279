/*
 * Spawns sparkles from a child pool at random points around a centre given in local space. Each
 * frame a counter advances, and when it passes the interval a sparkle is taken from the pool and
 * placed.
 */
using UnityEngine;

namespace Robots.Sparkles
{
    public class SparkleEmitter : MonoBehaviour
    {
        [SerializeField][Range(0, 60)] public int IntervalInFrames;
        [SerializeField] public Vector2 LocalCenter;
        [SerializeField][Range(0, 10f)] public float Radius;

        public Vector2 Center
        {
            get { return Transform.TransformPoint(LocalCenter); }
            set { LocalCenter = transform.InverseTransformPoint(value); }
        }
        public Transform Transform
        {
            get { return m_Transform = m_Transform ?? GetComponent<Transform>(); }
        }

        int FramesSinceEmit { get; set; }

        SparklePool Pool
        {
            // The true argument also finds a pool on an inactive child.
            get { return m_Pool = m_Pool ?? GetComponentInChildren<SparklePool>(true); }
        }

        void Update()
        {
            // An interval of 0 disables emission; with interval 3 the counter reaches 4 before
            // emitting, so a sparkle appears every fourth frame.
            if (IntervalInFrames > 0 && IntervalInFrames < ++FramesSinceEmit)
            {
                FramesSinceEmit = 0;
                EmitSparkle(Center, Radius);
            }
        }

        void EmitSparkle(Vector2 center, float radius)
        {
            // The angle is a whole degree from 0 to 359 and the distance is uniform along the
            // radius, so points gather more densely near the centre than near the edge.
            var addedPosition = (Vector2)(Quaternion.AngleAxis(UnityEngine.Random.Range(0, 360), Vector3.forward) *
                                          Vector3.right * UnityEngine.Random.value * radius);
            var position = center + addedPosition;
            var sparkle = Pool.Depool();
            if (sparkle)
            {
                sparkle.Position = position;
            }
        }

        SparklePool m_Pool;
        Transform m_Transform;
    }
}
