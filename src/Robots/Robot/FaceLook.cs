/*
 * Moves the pupils of up to three eyes toward a target point that can be fixed, follow a touch, or
 * follow a transform. LookAt and LookForward only set the target and the mode. Each OnUpdate call
 * refreshes the target from the followed touch or transform, records its local position in a short
 * history, and computes a cross-eye factor when the target is slow and near the space between the
 * eyes. It then repaints each eye-pupil pair. Repainting moves each pupil within its eye's bounds
 * through a damped spring on FacePart.LookOffset, so pupils ease toward their goal and drift back
 * to their marker position when looking is off.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Touch = CalterelTouch.Touch;

namespace Robots.Robot
{
    public class FaceLook : MonoBehaviour
    {
        /// <summary>
        /// Number of local target samples kept for AverageVelocity, which gives up to five
        /// frame-to-frame distances.
        /// </summary>
        private const int HISTORY_SIZE = 6;
        /// <summary>
        /// Local distance at which a pupil reaches the edge of its eye; nearer targets deflect it
        /// proportionally less.
        /// </summary>
        private const float MAX_DISTANCE = 6;

        [NonSerialized]
        private List<Vector3> m_AverageVelocityData;

        [NonSerialized]
        private Camera m_Camera;

        [NonSerialized]
        private FacePart[] m_Eyes;

        [NonSerialized]
        private FacePart[] m_Pupils;

        [NonSerialized]
        private Transform m_Transform;

        /// <summary>
        /// Mean distance between consecutive recorded samples, measured per OnUpdate call rather
        /// than per second. Samples at x = 0, 0.1 and 0.3 give (0.1 + 0.2) / 2 = 0.15; fewer than
        /// two samples give 0.
        /// </summary>
        private float AverageVelocity
        {
            get {
                if (AverageVelocityData.Count > 1) {
                    float totalDistance = 0;

                    for (int i = 1; i < AverageVelocityData.Count; i++) {
                        totalDistance += (AverageVelocityData[i] - AverageVelocityData[i - 1]).magnitude;
                    }

                    return totalDistance / (AverageVelocityData.Count - 1);
                }

                return 0;
            }
        }

        private List<Vector3> AverageVelocityData
        {
            get {
                m_AverageVelocityData = m_AverageVelocityData ?? new List<Vector3>();
                return m_AverageVelocityData;
            }
        }

        public Camera Camera
        {
            get {
                m_Camera = m_Camera ?? CalterelTouch.CameraUtils.FindRootCamera(this.Transform);
                return m_Camera;
            }
        }

        /// <summary>
        /// Built once on first access from all child FaceParts, inactive ones included, and indexed
        /// by part type; parts added later are not picked up, and non-eye slots stay null.
        /// </summary>
        public FacePart[] Eyes
        {
            get {
                if (m_Eyes == null) {
                    m_Eyes = new FacePart[FaceUtil.FacePartTypes.Length];

                    foreach (FacePart part in GetComponentsInChildren<FacePart>(true)) {
                        switch (part.Type) {
                            case FacePartType.LeftEye:
                            case FacePartType.CenterEye:
                            case FacePartType.RightEye:
                                m_Eyes[(int)part.Type] = part;
                                break;
                        }
                    }
                }

                return m_Eyes;
            }
        }

        public Vector3 LookPoint { get; private set; }

        public FaceLookMode LookMode { get; private set; }

        public FacePart[] Pupils
        {
            get {
                if (m_Pupils == null) {
                    m_Pupils = new FacePart[FaceUtil.FacePartTypes.Length];

                    foreach (FacePart part in GetComponentsInChildren<FacePart>(true)) {
                        switch (part.Type) {
                            case FacePartType.LeftPupil:
                            case FacePartType.CenterPupil:
                            case FacePartType.RightPupil:
                                m_Pupils[(int)part.Type] = part;
                                break;
                        }
                    }
                }

                return m_Pupils;
            }
        }

        public Vector3 TargetPoint { get; private set; }

        public Touch TargetTouch { get; private set; }

        public Transform TargetTransform { get; private set; }

        public Transform Transform
        {
            get {
                m_Transform = m_Transform ?? this.GetComponent<Transform>();
                return m_Transform;
            }
        }

        /// <summary>
        /// Pins the look to a fixed world point and clears any followed touch or transform. With
        /// animated false, LookPoint jumps to the target at once; otherwise it keeps its previous
        /// value.
        /// </summary>
        public void LookAt(Vector3 point, bool animated = true)
        {
            TargetPoint = point;
            TargetTouch = null;
            TargetTransform = null;
            LookMode = FaceLookMode.On;
            LookPoint = animated ? LookPoint : TargetPoint;
        }

        public void LookAt(Touch touch, bool animated = true)
        {
            TargetPoint = this.GetTargetPoint(touch);
            TargetTouch = touch;
            TargetTransform = null;
            LookMode = FaceLookMode.On;
            LookPoint = animated ? LookPoint : TargetPoint;
        }

        public void LookAt(Transform transform, bool animated = true)
        {
            TargetPoint = this.GetTargetPoint(transform);
            TargetTouch = null;
            TargetTransform = transform;
            LookMode = FaceLookMode.On;
            LookPoint = animated ? LookPoint : TargetPoint;
        }

        /// <summary>
        /// Targets this object's own position and sets the mode to Off, which makes Repaint aim
        /// every pupil at a zero offset.
        /// </summary>
        public void LookForward(bool animated = true)
        {
            TargetPoint = Transform.position;
            TargetTouch = null;
            TargetTransform = null;
            LookMode = FaceLookMode.Off;
            LookPoint = animated ? LookPoint : TargetPoint;
        }

        public void OnRepaint()
        {
            Repaint(FacePartType.LeftEye, FacePartType.LeftPupil);
            Repaint(FacePartType.CenterEye, FacePartType.CenterPupil);
            Repaint(FacePartType.RightEye, FacePartType.RightPupil);
        }

        public void OnUpdate()
        {
            // A followed touch takes precedence over a followed transform. A destroyed transform
            // tests false, so the last TargetPoint is kept.
            if (TargetTouch != null) {
                TargetPoint = this.GetTargetPoint(TargetTouch);
            } else if (TargetTransform) {
                TargetPoint = this.GetTargetPoint(TargetTransform);
            }

            // Samples are kept in this object's local space, so moving the whole face does not
            // count as target motion.
            AverageVelocityData.Add(Transform.InverseTransformPoint(TargetPoint));

            if (AverageVelocityData.Count > HISTORY_SIZE) {
                AverageVelocityData.RemoveAt(0);
            }

            CrossEyes();
            OnRepaint();
        }

        private float CrossFactor { get; set; }

        private void CrossEyes()
        {
            FacePart leftEye = Eyes[(int)FacePartType.LeftEye];
            FacePart rightEye = Eyes[(int)FacePartType.RightEye];

            // Without both side eyes, CrossFactor keeps its previous value.
            if (leftEye && rightEye) {
                Vector2 localPosition = Transform.InverseTransformPoint(TargetPoint);
                // The reference point lies halfway between the eye markers and 0.15 below them.
                // With eyes at x = -1 and 1, maxDistance is 2 and threshold is 0.5, so the clamped
                // ratio is 0 within 0.5 of the centre and 1 at a distance of 2 or more. One minus
                // that ratio is eased and scaled by 3, and the result is forced to 0 whenever
                // AverageVelocity is 0.2 or more.
                Vector2 center = Vector2.Lerp(leftEye.MarkerPosition, rightEye.MarkerPosition, 0.5f) + Vector2.down * 0.15f;
                float maxDistance = rightEye.MarkerPosition.x - leftEye.MarkerPosition.x;
                float distance = (localPosition - center).magnitude;
                float threshold = maxDistance * 0.25f;
                CrossFactor = ((AverageVelocity < 0.2f) ? 1 : 0) * 3 *
                    CalterelEasing.Cubic.EaseIn(0, 1, 1 - Mathf.Clamp((distance - threshold) / (maxDistance - threshold), 0, 1));
            }
        }

        private void Repaint(FacePartType eyeType, FacePartType pupilType)
        {
            FacePart eye = Eyes[(int)eyeType];
            FacePart pupil = Pupils[(int)pupilType];
            Vector3 offset = Vector3.zero;

            // When either part is missing or inactive, or looking is off, offset stays zero and
            // the spring below returns the pupil to its marker position.
            if (eye != null && eye.gameObject.activeSelf &&
                pupil != null && pupil.gameObject.activeSelf &&
                LookMode == FaceLookMode.On) {
                Vector2 pupilPosition = pupil.MarkerPosition;
                Bounds bounds = eye.LocalBounds;
                Vector2 localPosition = Transform.InverseTransformPoint(TargetPoint);
                Vector2 direction = localPosition - pupilPosition;

                // cross eyes
                if (eyeType == FacePartType.LeftEye) {
                    direction.x += CrossFactor;
                    direction.y -= CrossFactor;
                } else if (eyeType == FacePartType.RightEye) {
                    direction.x -= CrossFactor;
                    direction.y -= CrossFactor;
                } else if (eyeType == FacePartType.CenterEye) {
                    direction.y -= CrossFactor;
                }

                // The unit direction is scaled by distance over MAX_DISTANCE, capped at 1; a
                // target 3 units away gives half length.
                Vector2 normal = direction.normalized * Mathf.Clamp(direction.magnitude / MAX_DISTANCE, 0, 1);

                // Each axis uses the room between the pupil marker and the eye bound on the side
                // it moves toward. With the pupil at x = 0, bounds from -0.4 to 0.4 and normal.x =
                // -0.5, offset.x is -0.5 × 0.4 = -0.2.
                if (direction.x < 0) {
                    offset.x = normal.x * (pupil.MarkerPosition.x - bounds.min.x);
                } else if (direction.x > 0) {
                    offset.x = normal.x * (bounds.max.x - pupil.MarkerPosition.x);
                }

                if (direction.y < 0) {
                    offset.y = normal.y * (pupilPosition.y - bounds.min.y);
                } else if (direction.y > 0) {
                    offset.y = normal.y * (bounds.max.y - pupilPosition.y);
                }
            }

            if (pupil != null) {
                // Damped spring: 10% of the gap is added to the velocity, which then keeps 70% of
                // itself. From rest with LookOffset 0 and a goal of 0.2, the first step moves
                // LookOffset to 0.014.
                pupil.LookVelocity += (offset - pupil.LookOffset) * 0.1f;
                pupil.LookVelocity *= 0.7f;
                pupil.LookOffset += pupil.LookVelocity;
                pupil.ApplyTransform();
            }
        }

        private Vector3 GetTargetPoint(Touch touch)
        {
            // Converts the touch through CalterelTouch using this transform and the cached Camera.
            return CalterelTouch.CameraUtils.TouchToWorldPoint(touch, Transform, Camera);
        }

        private Vector3 GetTargetPoint(Transform transform)
        {
            return transform ? transform.position : Transform.position;
        }
    }
}
