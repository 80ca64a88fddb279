/*
 * Drives one limb drawn as a Bezier curve from the transform's origin to an end point. The
 * controller components on the same object, each fetched once and cached, run in a fixed order
 * each update. The input drivers set or add end velocity, the restorer pulls toward rest when
 * idle, the mover integrates the end, and the resolver shapes the control points. The curve is
 * then redrawn and the prong at the end is placed along the end tangent.
 */
using UnityEngine;
using TalveLio;

namespace Robots.Robot
{
    public class RoboLimb : MonoBehaviour
    {
        /// <summary>
        /// The limb's reach. The control arm length and the restorer's rest band are derived from
        /// it.
        /// </summary>
        [SerializeField]
        [Range(0, 5)]
        public float Length;

        [SerializeField]
        public LimbType Type;

        /// <summary>
        /// Each component reference is resolved on first use and cached.
        /// </summary>
        private ILimbObserver m_Observer;
        private LimbDragger m_Dragger;
        private LimbDangler m_Dangler;
        private LimbSequencer m_Sequencer;
        private LimbTriggerer m_Triggerer;
        private LimbRestorer m_Restorer;
        private LimbMover m_Mover;
        private LimbResolver m_Resolver;
        private BezierRenderer m_Bezier;
        private float m_ControlLengthRatio;
        private PartProng m_Prong;
        private Transform m_Transform;

        public ILimbObserver Observer
        {
            get
            {
                // Searched from this object upward through its parents.
                m_Observer = m_Observer ?? GetComponentInParent(typeof(ILimbObserver)) as ILimbObserver;
                return m_Observer;
            }
        }

        public LimbDragger Dragger
        {
            get
            {
                m_Dragger = m_Dragger ?? GetComponent<LimbDragger>();
                return m_Dragger;
            }
        }

        public LimbDangler Dangler
        {
            get
            {
                m_Dangler = m_Dangler ?? GetComponent<LimbDangler>();
                return m_Dangler;
            }
        }

        public LimbSequencer Sequencer
        {
            get
            {
                m_Sequencer = m_Sequencer ?? GetComponent<LimbSequencer>();
                return m_Sequencer;
            }
        }

        public LimbTriggerer Triggerer
        {
            get
            {
                m_Triggerer = m_Triggerer ?? GetComponent<LimbTriggerer>();
                return m_Triggerer;
            }
        }

        public LimbRestorer Restorer
        {
            get
            {
                m_Restorer = m_Restorer ?? GetComponent<LimbRestorer>();
                return m_Restorer;
            }
        }

        public LimbMover Mover
        {
            get
            {
                m_Mover = m_Mover ?? GetComponent<LimbMover>();
                return m_Mover;
            }
        }

        public LimbResolver Resolver
        {
            get
            {
                m_Resolver = m_Resolver ?? GetComponent<LimbResolver>();
                return m_Resolver;
            }
        }

        public BezierRenderer Bezier
        {
            get
            {
                m_Bezier = m_Bezier ?? GetComponentInChildren<BezierRenderer>();
                return m_Bezier;
            }
        }

        public Vector2 ControlPointA
        {
            // Reads return world x and y. Writes keep the Bezier transform's z, so the curve stays
            // on its own depth layer.
            get
            {
                return Bezier.StartControl.position;
            }
            set
            {
                Bezier.StartControl.position = ControlToWorldPoint(value);
            }
        }

        public Vector2 ControlPointB
        {
            get
            {
                return Bezier.EndControl.position;
            }
            set
            {
                Bezier.EndControl.position = ControlToWorldPoint(value);
            }
        }

        public Vector2 EndPoint
        {
            get
            {
                return Bezier.EndPoint.position;
            }
            set
            {
                Bezier.EndPoint.position = ControlToWorldPoint(value);
            }
        }

        public Vector2 Origin
        {
            get
            {
                return Transform.position;
            }
            set
            {
                // The origin moves in x and y only, keeping the limb's depth.
                Transform.position = (Vector3)value + Transform.position.z * Vector3.forward;
            }
        }

        public float Rotation
        {
            get
            {
                return MathUtil.WrappedAngle(Transform.eulerAngles.z);
            }
            set
            {
                // Only the z angle is set, and x and y rotation are zeroed.
                Transform.eulerAngles = value * Vector3.forward;
            }
        }

        public float ControlLength
        {
            get
            {
                // With the default ratio of one third, a limb of Length 3 has control arms of
                // length 1.
                return ControlLengthRatio * Length;
            }
        }

        public float SqrControlLength
        {
            get
            {
                // Squared once here for the resolver's triangle-height test.
                return ControlLength * ControlLength;
            }
        }

        public PartProng Prong
        {
            get
            {
                m_Prong = m_Prong ?? GetComponentInChildren<PartProng>();
                return m_Prong;
            }
        }

        public Transform Transform
        {
            get
            {
                m_Transform = m_Transform ?? GetComponent<Transform>();
                return m_Transform;
            }
        }

        //--------------------------- Public Update Methods --------------------------------

        public void ApplyUpdate()
        {
            // Order matters. Velocity sources run before the mover applies the velocity, and the
            // resolver runs last so it shapes the curve around the end's new position.
            Dragger.ApplyUpdate();
            Dangler.ApplyUpdate();
            Triggerer.ApplyUpdate();
            Restorer.ApplyUpdate();
            Mover.ApplyUpdate();
            Resolver.ApplyUpdate();

            // The curve is redrawn after every point has moved, and the prong then follows the
            // final end point.
            UpdateBezier();
            UpdateProng();
        }

        //-------------------------------- Private Methods ---------------------------------

        private float ControlLengthRatio
        {
            get
            {
                // Zero is read as unset and replaced by one third. A ratio of exactly zero
                // therefore cannot be kept.
                if (m_ControlLengthRatio == 0)
                {
                    m_ControlLengthRatio = 1f / 3f;
                }
                return m_ControlLengthRatio;
            }
        }

        private void UpdateBezier()
        {
            Bezier.ManualUpdate();
        }

        private void UpdateProng()
        {
            Prong.Position = EndPoint;
            Prong.Rotation = CalculateProngRotation();
            // Position and rotation are set first and then applied together.
            Prong.Apply();
        }

        private float CalculateProngRotation()
        {
            // The tangent runs from control point B to the end. For example, B directly below the
            // end gives (0,1) and a rotation of 90 degrees.
            Vector2 tangent = EndPoint - ControlPointB;

            float radians = Mathf.Atan2(tangent.y, tangent.x);
            return Mathf.Rad2Deg * radians;
        }

        private Vector3 ControlToWorldPoint(Vector2 value)
        {
            // Keeps the Bezier transform's z on any point written in 2D.
            return (Vector3)value + Bezier.Transform.position.z * Vector3.forward;
        }
    }
}
