/*
 * Lets other code move and measure a skin's pattern renderer, with cached component lookups.
 */
using UnityEngine;

namespace Robots.Robot
{
    public class TorsoSkinPattern : MonoBehaviour
    {
        public Renderer Renderer
        {
            get { return m_Renderer = m_Renderer ?? GetComponent<Renderer>(); }
        }

        public Bounds Bounds
        {
            get { return Renderer.bounds; }
        }

        public Vector2 Position
        {
            get { return Transform.position; }
            // Keeps the pattern's existing depth; only x and y change.
            set { Transform.position = (Vector3)value + Transform.position.z * Vector3.forward; }
        }

        public Transform Transform
        {
            get { return m_Transform = m_Transform ?? GetComponent<Transform>(); }
        }
        Renderer m_Renderer;
        Transform m_Transform;
    }
}
