/*
 * Controls the scene camera. Moving it through SetPosition also repositions every parallax layer
 * found under the same root. The origin and the layers are looked up once, from the top of this
 * object's hierarchy, and then reused.
 */
using System;
using UnityEngine;

namespace Robots.Core
{
    public class CameraController : MonoBehaviour
    {
        [NonSerialized] Camera m_Camera;
        [NonSerialized] Transform m_Transform;
        [NonSerialized] Transform m_ParallaxOrigin;
        [NonSerialized] ParallaxLayer[] m_ParallaxLayers;
        
        public Camera Camera
        {
            get
            {
                m_Camera = m_Camera ?? GetComponent<Camera>();
                return m_Camera;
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

        Transform ParallaxOrigin
        {
            get
            {
                // Climbs to the root and searches it and its descendants. The first origin found
                // is cached, so later origins are ignored.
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

        public ParallaxLayer[] ParallaxLayers
        {
            get
            {
                if (m_ParallaxLayers == null)
                {
                    var transform = Transform;
                    while (transform.parent != null)
                    {
                        transform = transform.parent;
                    }

                    // Collected once, so layers added afterward are not moved.
                    m_ParallaxLayers = transform.GetComponentsInChildren<ParallaxLayer>();
                }

                return m_ParallaxLayers;
            }
        }

        public void SetPosition(Vector3 value)
        {
            Transform.position = value;

            // Update parallax layer positions.
            var ParallaxOriginDif = Transform.position - ParallaxOrigin.position;
            foreach (var layer in ParallaxLayers)
                layer.UpdatePosition(ParallaxOriginDif);
        }
    }
}
