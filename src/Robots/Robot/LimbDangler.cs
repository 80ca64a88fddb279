/*
 * Makes a limb hang and swing while it is enabled and not being dragged. Each update adds gravity
 * and a pull toward the limb's origin to the mover's end velocity, then damps that velocity, in
 * that order.
 */
using UnityEngine;

namespace Robots.Robot
{
    public class LimbDangler : LimbController
    {
        [SerializeField]
        public bool IsEnabled;

        [SerializeField]
        [Range(0, 1)]
        public float Damping;

        [SerializeField]
        [Range(0, 1)]
        public float Gravity;

        [SerializeField]
        [Range(0, 1)]
        public float LengthTrim;

        public bool IsActive
        {
            get { return IsEnabled && !Dragger.IsActive; }
        }

        public override void ApplyUpdate()
        {
            if (IsActive) {
                ApplyGravity();
                ApplyRestoringForce();
                ApplyDamping();
            }
        }

        private void ApplyGravity()
        {
            Mover.EndVelocity += Gravity * (Vector2)Vector3.down;
        }

        private void ApplyRestoringForce()
        {
            Vector2 distance = Limb.Origin - Limb.EndPoint;
            // The pull starts only beyond LengthTrim times the limb length. With a Length of 2 and
            // a LengthTrim of 0.5, an end 1.5 from the origin gives a strength of 0.5 toward the
            // origin, scaled by Restorer.Strength.
            float strength = distance.magnitude - LengthTrim * Limb.Length;

            if (strength > 0) {
                Mover.EndVelocity += Restorer.Strength * strength * distance.normalized;
            }
        }

        private void ApplyDamping()
        {
            Mover.DampEndVelocity(Damping);
        }
    }
}
