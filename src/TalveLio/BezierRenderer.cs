using System.Collections.Generic;
using UnityEngine;

namespace TalveLio
{
    /// <summary>
    /// Draws a cubic Bezier curve as a flat tube in its MeshFilter: from its own position, pulled by
    /// StartControl and EndControl, to EndPoint. The mesh is rebuilt only by ManualUpdate, so the
    /// owner decides when the points are final.
    /// </summary>
    [RequireComponent(typeof(MeshFilter))]
    public class BezierRenderer : MonoBehaviour
    {
        #region Fields

        [SerializeField] public Transform StartControl;
        [SerializeField] public Transform EndControl;
        [SerializeField] public Transform EndPoint;
        [SerializeField][Range(0f, 1f)] public float Width = 0.1f;

        /// <summary>
        /// The curve is sampled at SegmentCount + 1 points.
        /// </summary>
        protected const int SegmentCount = 16;

        MeshFilter m_MeshFilter;
        Transform m_Transform;
        List<Vector3> m_Vertices;
        List<int> m_Triangles;

        #endregion

        #region Properties

        public Transform Transform
        {
            get { return m_Transform ?? (m_Transform = GetComponent<Transform>()); }
        }

        MeshFilter MeshFilter
        {
            get { return m_MeshFilter ?? (m_MeshFilter = GetComponent<MeshFilter>()); }
        }

        protected List<Vector3> Vertices
        {
            get { return m_Vertices ?? (m_Vertices = new List<Vector3>()); }
        }

        protected List<int> Triangles
        {
            get { return m_Triangles ?? (m_Triangles = new List<int>()); }
        }

        #endregion

        #region Methods

        public virtual void ManualUpdate()
        {
            Rebuild(StartControl.position, EndControl.position);
        }

        /// <summary>
        /// Rebuilds the mesh from world-space controls; the vertices are in this object's local
        /// space, starting at its origin.
        /// </summary>
        protected void Rebuild(Vector3 startControl, Vector3 endControl)
        {
            Vector3 p0 = Vector3.zero;
            Vector3 p1 = Transform.InverseTransformPoint(startControl);
            Vector3 p2 = Transform.InverseTransformPoint(endControl);
            Vector3 p3 = Transform.InverseTransformPoint(EndPoint.position);

            Vertices.Clear();
            Triangles.Clear();
            AddShape(p0, p1, p2, p3);

            Mesh mesh = MeshFilter.mesh;
            mesh.Clear();
            mesh.SetVertices(Vertices);
            mesh.SetTriangles(Triangles, 0);
            mesh.RecalculateBounds();
        }

        protected virtual void AddShape(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
        {
            AddTube(p0, p1, p2, p3);
        }

        /// <summary>
        /// A strip Width wide centred on the curve, two vertices per sample, wound clockwise as
        /// seen from the camera.
        /// </summary>
        protected void AddTube(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
        {
            int first = Vertices.Count;
            float halfWidth = 0.5f * Width;
            float step = 1f / SegmentCount;
            for (int i = 0; i <= SegmentCount; i++)
            {
                float t = i * step;
                Vector3 point = MathUtil.Bezier(p0, p1, p2, p3, t);
                // The direction comes from the neighbouring samples, so a control lying on its end
                // point (a zero derivative there) still gives the tube a side.
                Vector3 tangent = MathUtil.Bezier(p0, p1, p2, p3, Mathf.Min(1f, t + step)) -
                                  MathUtil.Bezier(p0, p1, p2, p3, Mathf.Max(0f, t - step));
                Vector3 side = halfWidth * new Vector3(-tangent.y, tangent.x, 0f).normalized;
                Vertices.Add(point - side);
                Vertices.Add(point + side);
                if (i > 0)
                {
                    int a = first + 2 * (i - 1);
                    Triangles.Add(a);
                    Triangles.Add(a + 1);
                    Triangles.Add(a + 3);
                    Triangles.Add(a);
                    Triangles.Add(a + 3);
                    Triangles.Add(a + 2);
                }
            }
        }

        #endregion
    }
}
