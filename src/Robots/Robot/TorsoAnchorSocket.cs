/*
 * Wraps the transform of the point where the torso meets its anchor, exposing its world position
 * as a 2D value. Writing the position keeps the current z depth.
 */
using UnityEngine;

namespace Robots.Robot
{
	public class TorsoAnchorSocket : MonoBehaviour
	{
        // Private //

        // Unity transform
        private Transform m_Transform;

        // Public Accessors //

        // The position
        public Vector2 Position
        {
            get
            {
                return Transform.position;
            }
            set
            {
                Transform.position = (Vector3)value + (Transform.position.z * Vector3.forward);
            }
        }

        // Unity transform
        public Transform Transform
        {
            get
            {
                m_Transform = m_Transform ?? GetComponent<Transform>();
                return m_Transform;
            }
        }
    }
}
