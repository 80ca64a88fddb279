/*
 * Draws an arc between two world points as a ribbon mesh whose vertex positions are recomputed on
 * each UpdateArc call. The mesh is built once, on first access, with 2 × (Segments + 1) vertices,
 * overlapping triangle pairs and one flat color; later calls only rewrite positions. Each vertex
 * takes a phase from its index and gets an envelope that is zero at whole-number phases and
 * alternates sides. On top of that come a travelling sine offset of the baseline and wobble and
 * wiggle terms scaled by the envelope, all moving with Time.time. The power level sets the
 * envelope size.
 */
using UnityEngine;
using System.Collections.Generic;
using TalveLio;

namespace Robots.PowerUp {
        public class GeneratorArcRenderer : MonoBehaviour
        {
                [Header("Color")] public Color ArcColor;

                /// <summary>
                /// Read only when the mesh is first built; changing it afterward does not resize
                /// the mesh.
                /// </summary>
                [Header("Fidelity"), Range(2,100)] public int Segments;

                /// <summary>
                /// Scales the eased power level into the envelope amplitude passed to each vertex.
                /// </summary>
                [Header("Envelope"), Range(0,1)] public float MaxEnvelope;

                /// <summary>
                /// Cycles of the baseline sine per unit of phase, while BaseVelocity is cycles per
                /// second it travels; Wobble and Wiggle settings work the same way.
                /// </summary>
                [Header("Baseline"), Range(0,100)] public float BaseFrequency;
                [Range(0,100)] public float BaseVelocity;

                [Header("Wobble"),Range(0,1)] public float     WobbleAmount;
                [Range(0,100)] public float WobbleFrequency;
                [Range(0,100)] public float WobbleVelocity;

                [Header("Wiggle"),Range(0,1)] public float     WiggleAmount;
                [Range(0,100)] public float WiggleFrequency;
                [Range(0,100)] public float WiggleVelocity;

                Mesh m_Mesh;
                MeshFilter m_MeshFilter;
                Transform m_Transform;

                public MeshFilter MeshFilter
                {
                        get { return m_MeshFilter ?? (m_MeshFilter = GetComponent<MeshFilter>()); }
                }

                public Transform Transform
                {
                        get { return m_Transform ?? (m_Transform = GetComponent<Transform>()); }
                }

                /// <summary>
                /// Endpoints are converted to this object's local space because vertices are local;
                /// Mesh.vertices returns a copy, so the array is edited and then assigned back.
                /// </summary>
                public void UpdateArc(Vector2 pointA, Vector2 pointB, float powerLevel)
                {
                        Vector2 start = Transform.InverseTransformPoint(pointA);
                        Vector2 end = Transform.InverseTransformPoint(pointB);

                        Vector3[] verts = Mesh.vertices;

                        // Phase step per vertex index: with 10 segments each index adds 0.1.
                        float segmentRatio = 1.0f / (1.0f * Segments);
                        float totalEnvAmplitude =
                            CalterelEasing.Sine.EaseOut(0f,1f, powerLevel) * MaxEnvelope;

                        for (int i = 0; i < verts.Length; i++)
                        {
                                verts[i] = CalculateVertPosition(i, segmentRatio, start, end,
                                                totalEnvAmplitude);
                        }

                        Mesh.vertices = verts;
                }

                float SegmentRatio { get; set; }

                Mesh Mesh
                {
                        get { return m_Mesh ?? (m_Mesh = CreateMesh(Segments)); }
                }

                /// <summary>
                /// The mesh is created at runtime, not loaded as an asset, so it is destroyed here
                /// with this component.
                /// </summary>
                void OnDestroy()
                {
                        if (m_Mesh != null) {
                                Destroy(m_Mesh);
                        }
                }

                Vector2 CalculateVertPosition(int index, float segmentRatio,
                                Vector2 arcStart, Vector2 arcEnd, float envAmp)
                {
                        // +1 for even indices and -1 for odd, so alternate vertices form the
                        // ribbon's two sides.
                        float envSign = Mathf.Pow(-1, (index % 2));
                        float envPhase = index * segmentRatio;
                        float arcEnv = CalculateEnvelope(envSign, envPhase, envAmp);
                        Vector2 arcBaseline = CalculateBaseline(
                            arcStart, arcEnd, arcEnv, envPhase);
                        float arcWobble = CalculateWobble(arcEnv, envPhase);
                        float arcWiggle = CalculateWiggle(arcEnv, envPhase);
                        // All offsets go along local up, not perpendicular to the line from start
                        // to end.
                        return arcBaseline + (arcEnv + arcWobble + arcWiggle) * Vector2.up;
                }

                /// <summary>
                /// Computes amp × (1 − cos 2π·phase): zero at phase 0 and 1, peak 2 × amp at 0.5.
                /// For example, amp 0.2 at phase 0.75 gives 0.2, negated for odd indices.
                /// </summary>
                float CalculateEnvelope(float sign, float phase, float amp)
                {
                        float amplitude = sign * amp;
                        float hump = -1 * amplitude * Mathf.Cos(phase * 2 * Mathf.PI);
                        return amplitude + hump;
                }

                /// <summary>
                /// The absolute envelope makes both sides shift together, bending the centerline
                /// instead of the width.
                /// </summary>
                Vector2 CalculateBaseline(Vector2 pointA, Vector2 pointB, float amp, float phase)
                {
                        float phaseArgument = ((BaseFrequency * phase) -
                                        (BaseVelocity * Time.time)) * 2f * Mathf.PI;
                        return Vector2.Lerp(pointA, pointB, phase) +
                            Mathf.Abs(amp) * (Mathf.Sin(phaseArgument) * Vector2.up);
                }

                /// <summary>
                /// Signed by the envelope, so it widens or narrows the ribbon instead of moving it;
                /// CalculateWiggle works the same way.
                /// </summary>
                float CalculateWobble(float env, float phase)
                {
                        float phaseArgument = ((WobbleFrequency * phase) -
                                        (WobbleVelocity * Time.time)) * 2f * Mathf.PI;
                        return WobbleAmount * env * Mathf.Sin(phaseArgument);
                }

                float CalculateWiggle(float env, float phase)
                {
                        float phaseArgument = ((WiggleFrequency * phase) -
                                        (WiggleVelocity * Time.time)) * 2f * Mathf.PI;
                        return WiggleAmount * env * Mathf.Sin(phaseArgument);
                }

                #region         Mesh
                /// <summary>
                /// Assigning sharedMesh makes the MeshFilter draw this instance; the Mesh property
                /// builds it lazily on the first UpdateArc.
                /// </summary>
                Mesh CreateMesh(int segments)
                {
                        Mesh mesh = new Mesh();
                        // Kept out of the scene and never saved; OnDestroy destroys it.
                        mesh.hideFlags = HideFlags.HideAndDontSave;
                        mesh.SetVertices(CreateVerts(segments));
                        mesh.SetTriangles(CreateTriangles(segments), 0);
                        mesh.SetColors(CreateColors(ArcColor, segments));
                        MeshFilter.sharedMesh = mesh;
                        return mesh; }

                List<Vector3> CreateVerts(int segmentCount)
                {
                        int totalPoints = CalculateVertsCount(segmentCount);
                        List<Vector3> verts = new List<Vector3>();

                        while (verts.Count < totalPoints) {
                                verts.Add(Vector3.zero);
                        }
                        return verts;
                }

                List<int> CreateTriangles(int segments)
                {
                        int i = 0;
                        List<int> triangles = new List<int>();
                        for (; i < segments; i++) {
                                AddTrianglesForSegment(triangles, i);
                        }
                        return triangles;
                }

                /// <summary>
                /// Segment s adds (s, s+1, s+2) and (s+3, s+2, s+1), the second wound in reverse so
                /// both face the same way; the highest index used is Segments + 2, within the
                /// vertex count.
                /// </summary>
                void AddTrianglesForSegment(List<int> triangles, int segment)
                {
                        triangles.Add(segment);
                        triangles.Add(segment + 1);
                        triangles.Add(segment + 2);

                        triangles.Add(segment + 3);
                        triangles.Add(segment + 2);
                        triangles.Add(segment + 1);
                }

                /// <summary>
                /// Every vertex takes ArcColor as read at build time, so later color changes are
                /// not applied.
                /// </summary>
                List<Color> CreateColors(Color color, int segments)
                {
                        int totalPoints = CalculateVertsCount(segments);
                        List<Color> colors = new List<Color>();
                        while (colors.Count < totalPoints) {
                                colors.Add(color);
                        }
                        return colors;
                }

                // There are are two vertices per "segment" (ie, per triangle set) and one more
                // guard segment added at the end to make things simple.
                int CalculateVertsCount(int segments)
                {
                        return 2 * (segments + 1);
                }
                #endregion
        }
}
