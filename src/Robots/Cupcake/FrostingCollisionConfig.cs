/*
 * Holds an inspector-set radius, 0.5 by default, and a Transform looked up once on first access,
 * as collision settings for frosting.
 */
using UnityEngine;

namespace Robots.Cupcake
{
    public class FrostingCollisionConfig : MonoBehaviour
    {
        [SerializeField]
        private float m_Radius = 0.5f;

        private Transform m_Transform;

        public float Radius
        {
            get
            {
                return m_Radius;
            }
        }

        public Transform Transform
        {
            get {
                m_Transform = m_Transform ?? GetComponent<Transform>();
                return m_Transform;
            }
        }
    }
}
