/*
 * Reports the mouth's motion as given by the current animation's position curve for that part,
 * scaled by a gain of 10 and converted to world space. Start records the mouth's resting local
 * position. Displacement measures the curve position against that resting position, and
 * Acceleration tracks a smoothed velocity across successive reads.
 */
using UnityEngine;

namespace Robots.Robot
{
    public class FaceMotionTracker : MonoBehaviour
    {
        private FaceAnimator m_FaceAnimator;
        private Transform m_Transform;

        public Vector2 Acceleration
        {
            get { return CalculateAcceleration(); }
        }

        public Vector2 Displacement
        {
            get { return CalculateDisplacement(); }
        }

        public FaceAnimator FaceAnimator
        {
            get {
                m_FaceAnimator = m_FaceAnimator ?? GetComponentInChildren<FaceAnimator>();
                return m_FaceAnimator;
            }
        }

        public Transform Transform
        {
            get {
                m_Transform = m_Transform ?? this.GetComponent<Transform>();
                return m_Transform;
            }
        }

        private FacePartType MotionKey
        {
            get {
                return FacePartType.Mouth;
            }
        }

        private float InputGain
        {
            get { return 10; }
        }

        private float VelocitySmoothing
        {
            get { return 0.9f; }
        }

        private Vector2 LocalOrigin { get; set; }

        private Vector2 LocalPosition { get; set; }

        private Vector2 LocalVelocity { get; set; }

        private void Start()
        {
            // The Vector3 localPosition is stored as a Vector2, which drops z.
            LocalOrigin = FaceAnimator.Parts[MotionKey].Transform.localPosition;
        }

        private Vector2 CalculateAcceleration()
        {
            Vector2 localPosition = CalculateLocalPosition();
            // Exponential smoothing: the new velocity is 10% of this step's movement plus 90% of
            // the previous velocity. From rest, a step of 1 gives a velocity of 0.1 and an
            // acceleration of 0.1.
            Vector2 velocity = Vector2.Lerp(localPosition - LocalPosition, LocalVelocity, VelocitySmoothing);
            Vector2 acceleration = velocity - LocalVelocity;

            // Reading Acceleration updates the stored position and velocity, so every read counts
            // as one more step.
            LocalPosition = localPosition;
            LocalVelocity = velocity;

            // TransformVector applies this object's rotation and scale but not its position.
            return Transform.TransformVector(acceleration);
        }

        private Vector2 CalculateDisplacement()
        {
            Vector2 position = Vector2.zero;

            if (HasPositionCurve) {
                // LocalOrigin is the unscaled mouth position from Start, so it is scaled by
                // InputGain like the curve position.
                position = CalculateLocalPosition() - InputGain * LocalOrigin;
            }

            return Transform.TransformVector(position);
        }

        /// <summary>
        /// Returns zero when there is no curve or TimerProgress is NaN; otherwise it returns the
        /// curve value at that progress times InputGain.
        /// </summary>
        private Vector2 CalculateLocalPosition()
        {
            Vector2 position = Vector2.zero;

            if (HasPositionCurve) {
                position = FaceAnimator.Animation.GetPositionCurve(MotionKey).Evaluate(FaceAnimator.TimerProgress);
            }

            return InputGain * position;
        }

        private bool HasPositionCurve
        {
            get {
                TalveLio.BezierPath curve = this.FaceAnimator.Animation.GetPositionCurve(MotionKey);
                float progress = FaceAnimator.TimerProgress;

                return curve != null && !float.IsNaN(progress);
            }
        }
    }
}
