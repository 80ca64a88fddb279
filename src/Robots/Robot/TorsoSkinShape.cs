/*
 * Lets other code reach a skin's shape mesh, renderer and transform, and remembers the mesh it
 * started with. Attaching to a robot replaces the shared mesh, and the saved InitialMesh is what
 * ResetShapeMesh puts back when the skin is pooled.
 */
using UnityEngine;

namespace Robots.Robot
{
    public class TorsoSkinShape : MonoBehaviour
    {
        public MeshFilter MeshFilter
        {
            get { return m_MeshFilter = m_MeshFilter ?? GetComponent<MeshFilter>(); }
        }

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
            set { Transform.position = (Vector3)value + Transform.position.z * Vector3.forward; }
        }

        public Mesh InitialMesh { get; private set; }

        public Transform Transform
        {
            get { return m_Transform = m_Transform ?? GetComponent<Transform>(); }
        }

        void Start()
        {
            // Captured in Start, before any attach can swap the mesh; a reset before Start runs
            // would assign null.
            InitialMesh = MeshFilter.sharedMesh;
        }

        MeshFilter m_MeshFilter;
        Renderer m_Renderer;
        Transform m_Transform;
    }
}
