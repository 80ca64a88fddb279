/*
 * Makes limbs sway when the whole puppet moves. Each frame ApplyUpdate measures the transform's
 * displacement, smooths it into a velocity and takes the clamped change in velocity as the
 * acceleration. Above a threshold, every limb end gets a kick opposite to that acceleration, and
 * the torso then reacts through the neck limb. Position and velocity reset on enable, so the first
 * update afterwards measures from where the puppet stands.
 */
using UnityEngine;

namespace Robots.Robot
{
    public class RoboPuppetSwayer : MonoBehaviour
    {
        #region Editable Attributes

        [Range(0, 0.1f), SerializeField] public float AccelerationThreshold;
        [Range(0, 1f), SerializeField] public float AccelerationLimit;

        [SerializeField, Range(0, 1)] public float TorsoSwayAmount;
        [Range(0, 2), SerializeField] public float LimbSwayAmount;
        [SerializeField, Range(0, 1)] public float VelocitySmoothing;

        #endregion

        #region Private Members

        private RoboLimb m_Neck;
        private RoboPuppet m_Robot;

        #endregion

        #region Properties

        private RoboPuppet Robot
        {
            get { return m_Robot = m_Robot ?? this.GetComponent<RoboPuppet>(); }
        }

        private RoboLimb Neck
        {
            get { return m_Neck = m_Neck ?? Robot.FindLimbByType(LimbType.Neck); }
        }

        private Vector2 Position { get; set; }

        private Vector2 Velocity { get; set; }

        #endregion

        #region Methods

        #region Public.API

        public void ApplyUpdate()
        {
            Vector2 position = Robot.Transform.position;
            Vector2 delta = position - Position;
            // VelocitySmoothing is the weight on the previous velocity: 0 uses this frame's
            // displacement alone, and 1 keeps the old velocity unchanged.
            Vector2 velocity = Vector2.Lerp(delta, Velocity, VelocitySmoothing);
            Vector2 acceleration = Vector2.ClampMagnitude(velocity - Velocity, AccelerationLimit);

            Position = position;
            Velocity = velocity;

            // Compared squared to skip a square root: a threshold of 0.01 needs an acceleration
            // longer than 0.01.
            if (acceleration.sqrMagnitude > AccelerationThreshold * AccelerationThreshold)
            {
                ApplySwayForce(acceleration);
            }
        }

        public void ResetPosition()
        {
            Position = Robot.Transform.position;
        }

        public void ResetVelocity()
        {
            Velocity = Vector2.zero;
        }

        #endregion

        #region Private.Callbacks

        private void OnEnable()
        {
            ResetPosition();
            ResetVelocity();
        }

        #endregion

        #region Private.Methods.Sway

        private void ApplySwayForce(Vector2 acceleration)
        {
            foreach (var limb in Robot.Limbs) SwayLimb(limb, acceleration);
            // The neck limb is found by type once and cached; the torso reacts after all limbs
            // have been kicked.
            Robot.Torso.LimbReactor.ReactLimbMove(Neck, TorsoSwayAmount);
        }

        private void SwayLimb(RoboLimb limb, Vector2 acceleration)
        {
            // Opposite to the acceleration, so limb ends lag behind the body's motion.
            Vector2 swayForce     = -LimbSwayAmount * acceleration;
            Vector2 endVelocity   = limb.Mover.EndVelocity + swayForce;
            Vector2 endPoint      = limb.EndPoint + endVelocity;
            Vector2 endDelta      = limb.Origin - endPoint;
            // Predicts the end point one velocity step ahead. If it lands beyond the limb length,
            // a pull toward the origin proportional to the overshoot is added: for example length
            // 1, predicted distance 1.2 and strength 0.5 give 0.1.
            float   stretch       = endDelta.magnitude - limb.Length;
            if (stretch > 0) swayForce += limb.Restorer.Strength * stretch * endDelta.normalized;
            limb.Mover.EndVelocity += swayForce;
        }

        #endregion

        #endregion
    }
}
