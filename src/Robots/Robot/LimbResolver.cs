/*
 * Shapes the limb's curve after the end has moved. First it keeps control point B within reach of
 * the origin, then it places control point A at the apex of an isosceles triangle with two sides
 * of ControlLength standing on origin and B. A eases toward that apex. The side of the bend is
 * chosen once and then held, so the limb does not flip while it flexes.
 */
using UnityEngine;

namespace Robots.Robot
{
    public class LimbResolver : LimbController
    {
        /// <summary>
        /// The fraction of the gap to the computed target that A covers each update.
        /// </summary>
        [Range(0, 1)]
        [SerializeField]
        public float ResponseControlA;

        /// <summary>
        /// Only its sign is used. It is zero while the limb is fully stretched and latched on the
        /// first update that has room to bend.
        /// </summary>
        private float BendDirection
        {
            get;
            set;
        }

        private Vector2 ControlTargetA
        {
            get;
            set;
        }

        //--------------------------- LimbController Methods -------------------------------

        public override void ApplyUpdate()
        {
            ConstrainControlB();
            ResolveControlA();
        }

        //------------------------------ Private Methods -----------------------------------

        private void ConstrainControlB()
        {
            Vector2 originToB = Limb.ControlPointB - Limb.Origin;
            // The cap is two control lengths, the longest base for which two sides of
            // ControlLength can still meet, so an apex for A always exists.
            Limb.ControlPointB = Limb.Origin + Vector2.ClampMagnitude(originToB, 2 * Limb.ControlLength);
        }

        private void ResolveControlA()
        {
            Vector2 halfSpan = 0.5f * (Limb.ControlPointB - Limb.Origin);
            // A perpendicular to the origin–B line, turned clockwise from halfSpan.
            Vector2 normal = new Vector2(halfSpan.y, -halfSpan.x).normalized;

            // This is the squared height of the triangle. With ControlLength 1 and B 1.2 from the
            // origin, the half span is 0.6 and the height is sqrt(1 − 0.36) = 0.8.
            float sqrMagnitude = Mathf.Max(0, Limb.SqrControlLength - halfSpan.sqrMagnitude);
            if (sqrMagnitude == 0)
            {
                // With no height the limb is straight, and the side is forgotten so the next bend
                // can choose afresh.
                BendDirection = 0;
            }
            else if (BendDirection == 0)
            {
                // The side is picked from where the end point lies relative to the origin–B line,
                // and is kept until the limb straightens again.
                BendDirection = Vector2.Dot(Limb.Origin - Limb.EndPoint, normal);
            }

            ControlTargetA = Limb.Origin + halfSpan + Mathf.Sign(BendDirection) * Mathf.Sqrt(sqrMagnitude) * normal;
            // Moves A part of the way each update rather than snapping it to the target.
            Limb.ControlPointA += ResponseControlA * (ControlTargetA - Limb.ControlPointA);
        }
    }
}
