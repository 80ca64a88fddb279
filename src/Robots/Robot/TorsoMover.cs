/*
 * Integrates the torso's motion as two scalar velocities: spin, and change in torso length. Forces
 * from other controllers land through ApplyForceAt, which splits each force into torque and a
 * stretch along the anchor axis, each divided by its own mass. The accumulated velocities are
 * added to rotation and length on every ApplyUpdate, and they persist until damping reduces them.
 */
using UnityEngine;

namespace Robots.Robot
{
    public class TorsoMover : TorsoController
    {
        [SerializeField][Range(1f, 100f)] public float AngularMass;
        [SerializeField][Range(1f, 100f)] public float LinearMass;

        public float AngularVelocity { get; set; }
        public float LinearVelocity { get; set; }

        /// <summary>
        /// Rotation is applied before length, and both use the velocities accumulated since the
        /// previous update.
        /// </summary>
        public override void ApplyUpdate()
        {
            ApplyAngularVelocity();
            ApplyLinearVelocity();
        }

        public void Pull(Vector2 sourcePoint, Vector2 targetPoint, float strength)
        {
            var pullForce = strength * (targetPoint - sourcePoint);
            ApplyForceAt(pullForce, sourcePoint);
        }

        /// <summary>
        /// Both parts come from the same force, so one push can both turn the torso and stretch or
        /// squash it; a larger mass gives a smaller velocity change.
        /// </summary>
        public void ApplyForceAt(Vector2 force, Vector2 point)
        {
            var torque = CalculateTorque(force, point);
            var linearForce = CalculateLinearForce(force, point);
            AngularVelocity += torque / AngularMass;
            LinearVelocity += linearForce / LinearMass;
        }

        /// <summary>
        /// Damping 0.2 keeps 80% of both velocities; damping of 1 or more stops all motion, and a
        /// negative damping is clamped so it never amplifies.
        /// </summary>
        public void ApplyDamping(float damping)
        {
            var multiplier = Mathf.Clamp01(1f - damping);
            AngularVelocity *= multiplier;
            LinearVelocity *= multiplier;
        }

        float CalculateTorque(Vector2 force, Vector2 point)
        {
            // The 2D vectors become 3D with z of zero, so their cross product lies only on the z
            // axis, and the dot with forward extracts that single signed value.
            var torque = Vector3.Cross(point - Torso.Position, force);
            return Vector3.Dot(torque, Vector3.forward);
        }

        float CalculateLinearForce(Vector2 force, Vector2 point)
        {
            // The force is first reduced to its part along the line from the torso centre to the
            // contact point, and that part is then projected onto the anchor direction, giving a
            // scalar that changes the length.
            var pointDirection = (point - Torso.Position).normalized;
            var anchorDirection = (Torso.AnchorSocket.Position - Torso.Position).normalized;
            return Vector2.Dot(Vector2.Dot(force, pointDirection) * pointDirection, anchorDirection);
        }

        void ApplyAngularVelocity()
        {
            // AngularVelocity is in radians; Mathf.Rad2Deg converts it to degrees for Rotation.
            Torso.Rotation += Mathf.Rad2Deg * AngularVelocity;
        }

        void ApplyLinearVelocity()
        {
            Torso.Length += LinearVelocity;
        }
    }
}
