/*
 * Pushes the torso in response to its limbs, applying forces through the shared torso mover at
 * each limb's origin. Limb motion gives a force scaled from the limb end's velocity, while a pull
 * only acts when the limb is being dragged or triggered and grows with how far the limb reaches
 * past a trimmed rest length.
 */
using UnityEngine;

namespace Robots.Robot
{
    public class TorsoLimbReactor : TorsoController
    {
        [Header("Limb Pull Force")]
        [SerializeField][Range(0f, 1f)] public float Strength;
        [SerializeField][Range(0f, 1f)] public float LengthTrim;
        [SerializeField][Range(0f, 5f)] public float DisplacementLimit;

        public void ReactLimbMove(RoboLimb limb, float amount)
        {
            Mover.ApplyForceAt(amount * limb.Mover.EndVelocity, limb.Origin);
        }

        public void ReactLimbPull(RoboLimb limb)
        {
            if (LimbIsPullEnabled(limb))
            {
                Mover.ApplyForceAt(CalculateForceFromLimb(limb), limb.Origin);
            }
        }

        bool LimbIsPullEnabled(RoboLimb limb)
        {
            return limb.Dragger.IsActive || limb.Triggerer.IsActive;
        }

        Vector2 CalculateForceFromLimb(RoboLimb limb)
        {
            var pullVector = limb.EndPoint - limb.Origin;
            // The excess is measured beyond a fraction of the limb's length: a reach of 3 with
            // LengthTrim 0.5 and Length 4 leaves an excess of 1, and with DisplacementLimit 2 the
            // normalized excess is 0.5.
            var endExcess = pullVector.magnitude - LengthTrim * limb.Length;
            // Clamping to 0..1 means a limb pulled shorter than the trimmed length gives no force,
            // and one pulled past the limit gives no more force than one pulled exactly to the
            // limit.
            var normalizedExcess = Mathf.Clamp01(endExcess / DisplacementLimit);
            var strengthEase = CalterelEasing.Cubic.EaseInOut(0f, DisplacementLimit, normalizedExcess);
            return Strength * strengthEase * pullVector.normalized;
        }
    }
}
