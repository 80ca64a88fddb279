/*
 * Integrates the limb's end point. Other controllers accumulate and damp EndVelocity through
 * PullEndToward and DampEndVelocity during the same update. ApplyUpdate then adds the velocity to
 * the end point and drags the end control point along so it stays at ControlLength behind the end.
 */
using UnityEngine;

namespace Robots.Robot
{
    public class LimbMover : LimbController
    {
        /// <summary>
        /// The velocity is kept between updates, so without damping it keeps moving the end each
        /// frame.
        /// </summary>
        public Vector2 EndVelocity
        {
            get;
            set;
        }

        //--------------------------- LimbController Methods -------------------------------

        public override void ApplyUpdate()
        {
            ApplyEndVelocity();
            ConstrainControlB();
        }

        //-------------------------------- Public Methods ----------------------------------

        public void PullEndToward(Vector2 point, float strength, float distanceLimit)
        {
            // The pull is proportional to the distance but capped. With the point 4 away,
            // distanceLimit 1 and strength 0.2, the velocity gains 0.2 toward the point.
            Vector2 delta = point - Limb.EndPoint;
            Vector2 clamped = Vector2.ClampMagnitude(delta, distanceLimit);
            EndVelocity += strength * clamped;
        }

        public void DampEndVelocity(float damping)
        {
            // Clamped, so damping of 1 or more stops the end, 0.2 keeps 80 % of the velocity, and
            // a negative damping is capped at keeping all of it.
            EndVelocity *= Mathf.Clamp01(1 - damping);
        }

        //------------------------------- Private Methods ----------------------------------

        private void ApplyEndVelocity()
        {
            Limb.EndPoint += EndVelocity;
        }

        private void ConstrainControlB()
        {
            // Keeps control point B exactly ControlLength from the end along its current
            // direction. If B sits on the end point, the direction normalizes to zero and B
            // collapses onto the end.
            Limb.ControlPointB = Limb.EndPoint + Limb.ControlLength * (Limb.ControlPointB - Limb.EndPoint).normalized;
        }
    }
}
