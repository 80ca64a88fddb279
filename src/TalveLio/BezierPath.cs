/*
 * Builds a chain of cubic Bézier curves through a list of points and samples it with one path
 * parameter. Interpolate rebuilds ControlPoints from the points and sets CurveCount, so it must
 * run before Evaluate. The public Evaluate picks the curve that a path value falls in and rescales
 * that value for it. The private overload then passes that curve's four control points to
 * MathUtil.Bezier.
 */
namespace TalveLio
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    
    [Serializable]
    public class BezierPath
    {

        [SerializeField] private List<Vector3> m_ControlPoints;
        [SerializeField] private int m_CurveCount;
        
        public BezierPath()
        {
            ControlPoints = new List<Vector3>();
        }

        public List<Vector3> ControlPoints
        {
            get
            {
                return m_ControlPoints;
            }
            private set
            {
                m_ControlPoints = value;
            }
        }

        public int CurveCount
        {
            get
            {
                return m_CurveCount;
            }
            private set
            {
                m_CurveCount = value;
            }
        }

        /// <summary>
        /// Each inner point adds three control points and each end adds two, so n points give 3n-2
        /// control points and n-1 curves; for example, 3 points give 7 control points and 2 curves.
        /// </summary>
        public void Interpolate(List<Vector3> segmentPoints, float curvatureScale)
        {
            ControlPoints.Clear();

            //-Make path.

            if(segmentPoints.Count == 0) //-A bit of redundancy for edge cases to make them not explode.
            {
                // Pads the caller's list in place: an empty list becomes two copies of the origin,
                // and one point becomes two copies of itself, giving one degenerate curve.
                segmentPoints.Add(Vector3.zero);
            }
            if(segmentPoints.Count == 1)
            {
                segmentPoints.Add(segmentPoints[0]);
            }

            for(int i = 0; i < segmentPoints.Count; i++)
            {
                Vector3 prev = Vector3.zero, p1 = Vector3.zero, next = Vector3.zero, p1_to_p2 = Vector3.zero, leftControlPoint = Vector3.zero, rightControlPoint = Vector3.zero;

                //-Determine the control points.
                if(i == 0) //-Start point.
                {
                    p1 = segmentPoints[i];
                    next = segmentPoints[i + 1];
                    p1_to_p2 = next - p1;
                    rightControlPoint = p1 + curvatureScale * p1_to_p2;
                    ControlPoints.Add(p1);
                    ControlPoints.Add(rightControlPoint);
                }
                else if(i == segmentPoints.Count - 1) //-End Point.
                {
                    prev = segmentPoints[i - 1];
                    p1 = segmentPoints[i];
                    p1_to_p2 = p1 - prev;
                    leftControlPoint = p1 - curvatureScale * p1_to_p2;
                    ControlPoints.Add(leftControlPoint);
                    ControlPoints.Add(p1);
                }
                else //-In-between points.
                {
                    prev = segmentPoints[i - 1];
                    p1 = segmentPoints[i];
                    next = segmentPoints[i + 1];
                    Vector3 prev_to_next = (next - prev).normalized;
                    // Both handles lie on the line from the previous to the next point, which
                    // keeps the curve smooth through p1. Their lengths scale with the distance to
                    // each neighbour, and a curvatureScale of 0 puts them on p1.
                    leftControlPoint = p1 - curvatureScale * prev_to_next * (p1 - prev).magnitude;
                    rightControlPoint = p1 + curvatureScale * prev_to_next * (next - p1).magnitude;
                    ControlPoints.Add(leftControlPoint);
                    ControlPoints.Add(p1);
                    ControlPoints.Add(rightControlPoint);
                }
                
            }

            CurveCount = (ControlPoints.Count - 1) / 3;
        }

        public Vector3 Evaluate(float tPath)
        {
            // With CurveCount 2, tPath 0.75 gives index 1, tBegin 0.5, tEnd 1 and tCurve 0.5. At
            // tPath 1 the Min keeps the index at 1 and tCurve at 1.
            int curveIndex = Mathf.Min(Mathf.FloorToInt(tPath * CurveCount), CurveCount - 1);
            float tBegin = (curveIndex / (CurveCount * 1f));
            float tEnd = ((curveIndex + 1) / (CurveCount * 1f));
            float tCurve = (tPath - tBegin) / (tEnd - tBegin);
            
            return Evaluate(curveIndex, tCurve);
        }

        private Vector3 Evaluate(int curveIndex, float t)
        {
            // Neighbouring curves share an end point, so curve k starts at control point 3k.
            int cpIndex = curveIndex * 3;
            Vector3 p0 = ControlPoints[cpIndex];
            Vector3 p1 = ControlPoints[cpIndex + 1];
            Vector3 p2 = ControlPoints[cpIndex + 2];
            Vector3 p3 = ControlPoints[cpIndex + 3];
            return MathUtil.Bezier(p0, p1, p2, p3, t);
        }
    }
}
