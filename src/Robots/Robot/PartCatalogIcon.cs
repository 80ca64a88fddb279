/*
 * Marks the icon object of a catalog element and caches its Transform on first access.
 */
using UnityEngine;

namespace Robots.Robot
{
    public class PartCatalogIcon : MonoBehaviour
    {
        private Transform m_Transform;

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
