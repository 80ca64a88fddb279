/*
 * Tracks the torso base as a displacement from a rest point. The rest point is stored in the
 * parent's local space, so it follows the parent when the parent moves. Offset is the world
 * position minus the world rest position, and setting Offset moves the anchor to rest plus that
 * value. Position writes keep the current z depth.
 */
using UnityEngine;

namespace Robots.Robot
{
	public class TorsoAnchor : MonoBehaviour
	{
        // Private Fields //

        private Transform m_Transform;

        // Public Accessors //

        // The displacement from the restposition
        public Vector2 Offset
        {
            get
            {
                return Position - RestPosition;
            }
            set
            {
                Position = RestPosition + value;
            }
        }

        // The socket world position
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

        // The rest world position
        public Vector2 RestPosition
        {
            get
            {
                // Needs a parent transform, because the rest point is converted through
                // Transform.parent in both directions.
                return Transform.parent.TransformPoint(LocalRestPosition);
            }
            set
            {
                LocalRestPosition = Transform.parent.InverseTransformPoint(value);
            }
        }

        // The socket local position
        public Vector2 LocalPosition
        {
            get
            {
                return Transform.localPosition;
            }
            set
            {
                Transform.localPosition = value;
            }
        }

        // The rest local position
        public Vector2 LocalRestPosition { get; set; }

        // The unity transform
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
