/*
 * Gives other code access to the torso's mesh, renderer and transform, each found once on the same
 * object and cached.
 */
using UnityEngine;

namespace Robots.Robot
{
    public class TorsoShape : MonoBehaviour
    {
        public Bounds Bounds
        {
            get
            {
                var bounds = Renderer.bounds;
                // Casting to Vector2 drops the z coordinate, so the returned bounds are centred on
                // the z = 0 plane regardless of the renderer's depth.
                bounds.center = (Vector2)bounds.center;
                return bounds;
            }
        }

        public MeshFilter MeshFilter
        {
            get { return m_MeshFilter = m_MeshFilter ?? GetComponent<MeshFilter>(); }
        }

        public Renderer Renderer
        {
            get { return m_Renderer = m_Renderer ?? GetComponent<Renderer>(); }
        }

        public Transform Transform
        {
            get { return m_Transform = m_Transform ?? GetComponent<Transform>(); }
        }

        MeshFilter m_MeshFilter;
        Renderer m_Renderer;
        Transform m_Transform;
    }
}
