/*
 * Exposes this object's Transform, fetched on first access and cached for later calls.
 */
using System;
using UnityEngine;

namespace Robots.Core
{
    public class CameraMarker : MonoBehaviour
    {
        [NonSerialized] Transform m_Transform;
        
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
