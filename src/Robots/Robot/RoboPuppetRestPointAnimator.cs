/*
 * Eases every limb's rest point from its current spot back to its initial rest point over a number
 * of frames, using one coroutine per limb.
 */
using System.Collections;

using UnityEngine;

namespace Robots.Robot
{
    public class RoboPuppetRestPointAnimator : MonoBehaviour
    {
        #region Private.Members

        private RoboPuppet m_Robot;

        private Coroutine Coroutine { get; set; }

        #endregion

        #region Properties

        private RoboPuppet Robot
        {
            get { return m_Robot = m_Robot ?? this.GetComponent<RoboPuppet>(); }
        }

        #endregion

        #region Methods

        #region Public.API

        public void RestoreRestPose(int durationInFrames)
        {
            // Stops any restore still running on this component, so a new call replaces it.
            StopAllCoroutines();

            foreach (var limb in Robot.Limbs)
            {
                StartCoroutine(RestoreLimbRestPoint(limb, durationInFrames));
            }
        }

        private IEnumerator RestoreLimbRestPoint(RoboLimb limb, float durationInFrames)
        {
            // Captured in limb-local space and turned back into world space each frame, so the
            // start follows the limb as it moves.
            Vector2 localStartPoint = limb.Restorer.LocalRestPoint;

            int frameCount = 0;
            // The counter increments before t is computed, so with 4 frames t runs 0.25, 0.5,
            // 0.75, 1 and the last frame lands on the target. A duration of zero or less does
            // nothing.
            while (frameCount++ < durationInFrames)
            {
                float  t          = (frameCount / durationInFrames);
                Vector2 startPoint = limb.Transform.TransformPoint(localStartPoint);
                Vector2 endPoint   = limb.Restorer.InitialRestPoint;

                Vector2 restPoint = CalterelEasing.Sine.EaseInOut(startPoint, endPoint, t);

                limb.Restorer.UpdateRestPoint(restPoint);

                yield return null;
            }
        }

        #endregion

        #endregion
    }
}
