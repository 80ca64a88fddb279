/*
 * Marks the reference point that parallax layers and the camera search for, caching its Transform.
 */
using System;
using UnityEngine;

namespace Robots.Core
{
    public class ParallaxOrigin : MonoBehaviour
    {
        [NonSerialized] Transform m_Transform;

        public Transform Transform
        {
            get { return m_Transform = m_Transform ?? GetComponent<Transform>(); }
        }
    }
}
