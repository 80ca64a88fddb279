/*
 * Marks a point in the scene that a limb's origin is pinned to. Position and Rotation read and
 * write the transform in 2D, and Apply copies the position onto the attached limb.
 */
using UnityEngine;
using TalveLio;

namespace Robots.Robot
{
    public class LimbSocket : MonoBehaviour
    {
        [SerializeField]
        public RoboLimb Limb;

        private Transform m_Transform;

        public Vector2 Position
        {
            get
            {
                return Transform.position;
            }
            set
            {
                // Only x and y change, and the socket's existing z depth is kept.
                Transform.position = (Vector3)value + Transform.position.z * Vector3.forward;
            }
        }

        public float Rotation
        {
            get
            {
                // Wrapped by a helper from the z Euler angle.
                return MathUtil.WrappedAngle(Transform.eulerAngles.z);
            }
            set
            {
                // Sets only the z angle and zeroes x and y rotation.
                Transform.eulerAngles = value * Vector3.forward;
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

        public void Apply()
        {
            // Without a limb assigned, Apply does nothing.
            if (Limb)
            {
                Limb.Origin = Position;
            }
        }
    }
}
