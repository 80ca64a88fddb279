/*
 * Positions a background layer relative to the shared parallax origin. Given the camera's offset
 * from that origin, it moves to the origin plus that offset times its factor, keeping its starting
 * depth. The origin is found once from the root of its hierarchy.
 */
using System;
using UnityEngine;

namespace Robots.Core
{
    public class ParallaxLayer : MonoBehaviour
    {
        // 1 = match camera movement
        // 0 = don't move
        // -1 = opposite of camera movement
        [Range( -3, 3 )]
        [SerializeField] float ParallaxMovementPercent = 1;

        [NonSerialized] Transform m_ParallaxOrigin;
        [NonSerialized] Transform m_Transform;
        /// <summary>
        /// Recorded in Awake. Only its z is used, so the layer never changes depth.
        /// </summary>
        [NonSerialized] Vector3 OriginalPosition;
        
        public Transform Transform
        {
            get { return m_Transform = m_Transform ?? GetComponent<Transform>(); }
        }

        Transform ParallaxOrigin
        {
            get
            {
                if( m_ParallaxOrigin == null )
                {
                    var transform = Transform;
                    while( transform.parent != null )
                    {
                        transform = transform.parent;
                    }

                    m_ParallaxOrigin = transform.GetComponentInChildren<ParallaxOrigin>().Transform;
                }
                
                return m_ParallaxOrigin;
            }
        }
        
        void Awake()
        {
            OriginalPosition = Transform.position;
        }
        
        public void UpdatePosition(Vector3 difVector)
        {
            // Example: a factor of 0.5 with the camera 10 units right of the origin puts the layer
            // 5 units right of the origin.
            var newPos = ParallaxOrigin.position + difVector * ParallaxMovementPercent;
            newPos.z = OriginalPosition.z;
            Transform.position = newPos;
        }
    }
}
