/*
 * Pulls the limb's end back toward a rest point whenever nothing else drives it, meaning no drag,
 * dangle or trigger target. The rest point is stored in the limb's local space, so it follows the
 * limb as its transform moves. It is set at Start from the initial end point, and again from a
 * drop position when a drag is released, always clamped to a band of distances from the origin.
 */
using UnityEngine;

namespace Robots.Robot
{
    public class LimbRestorer : LimbController
    {
        /// <summary>
        /// Passed as the strength of PullEndToward each active update.
        /// </summary>
        [Header("Restoring Force")]
        [Range(0, 1)]
        [SerializeField]
        public float Strength;

        /// <summary>
        /// Also borrowed by the triggerer as its damping.
        /// </summary>
        [Range(0, 1)]
        [SerializeField]
        public float Damping;

        [Range(0, 5)]
        [SerializeField]
        public float DistanceLimit;

        /// <summary>
        /// The ratios are fractions of Limb.Length that bound how close to and how far from the
        /// origin a rest point may sit.
        /// </summary>
        [Header("Rest Point")]
        [Range(0, 1)]
        [SerializeField]
        public float MinRestLengthRatio;

        [Range(0, 1)]
        [SerializeField]
        public float MaxRestLengthRatio;

        public bool IsActive
        {
            get
            {
                // The restorer yields to any of the three other drivers, so its spring never
                // fights a drag or a trigger pull.
                return !Dragger.IsActive && !Dangler.IsActive && !Triggerer.IsActive;
            }
        }
        
        public Vector2 RestPoint
        {
            get
            {
                return Limb.Transform.TransformPoint(LocalRestPoint);
            }
            private set
            {
                // Converted to local space so the stored point rides along with the limb
                // transform.
                LocalRestPoint = Limb.Transform.InverseTransformPoint(value);
            }
        }

        public Vector2 LocalRestPoint
        {
            get;
            private set;
        }

        public Vector2 InitialRestPoint
        {
            get
            {
                return Limb.Transform.TransformPoint(InitialLocalRestPoint);
            }
            private set
            {
                InitialLocalRestPoint = Limb.Transform.InverseTransformPoint(value);
            }
        }

        public Vector2 InitialLocalRestPoint
        {
            get;
            private set;
        }
        //--------------------------- LimbController Methods -------------------------------

        public override void ApplyUpdate()
        {
            if (IsActive)
            {
                // Pull first, then damp, both on the mover's velocity before the mover applies it
                // later in the same update.
                Mover.PullEndToward(RestPoint, Strength, DistanceLimit);
                Mover.DampEndVelocity(Damping);
            }
        }

        //-------------------------------- Public Methods ----------------------------------

        public void UpdateRestPoint(Vector2 target)
        {
            // Min and max are ordered here, so swapped ratios in the inspector still give a valid
            // band.
            float min = Limb.Length * Mathf.Min(MinRestLengthRatio, MaxRestLengthRatio);
            float max = Limb.Length * Mathf.Max(MinRestLengthRatio, MaxRestLengthRatio);
            Vector2 line = target - Limb.Origin;
            // With Length 2 and ratios 0.3 and 0.9 the band is 0.6 to 1.8, so a target 3 away
            // lands 1.8 from the origin in the same direction. A target on the origin normalizes
            // to zero and the rest point becomes the origin.
            float distance = Mathf.Clamp(line.magnitude, min, max);
            RestPoint = Limb.Origin + distance * line.normalized;
        }

        //-------------------------------- Unity Methods -----------------------------------

        private void Start()
        {
            // The first rest point comes from the authored end position, passed through the same
            // clamp, and is kept as InitialRestPoint.
            UpdateRestPoint(Limb.EndPoint);
            InitialRestPoint = RestPoint;
        }
    }
}
