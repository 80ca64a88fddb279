using UnityEngine;

namespace TalveLio
{
    /// <summary>
    /// A rope from this object's origin to EndPoint: a tube with a round knob at each end. It
    /// places its own controls, a third of the rope's length straight down from the origin and
    /// straight up from the end, so it hangs straight when the end is right below and bends in
    /// an S as the end swings out.
    /// </summary>
    public class KnobAndTubeBezierRenderer : BezierRenderer
    {
        #region Fields

        /// <summary>
        /// The rim of a knob has this many vertices.
        /// </summary>
        const int KnobSegmentCount = 12;

        #endregion

        #region Methods

        public override void ManualUpdate()
        {
            Vector3 origin = Transform.position;
            Vector3 end = EndPoint.position;
            float handle = Vector3.Distance(origin, end) / 3f;
            Rebuild(origin + handle * Vector3.down, end + handle * Vector3.up);
        }

        protected override void AddShape(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
        {
            AddTube(p0, p1, p2, p3);
            AddKnob(p0);
            AddKnob(p3);
        }

        /// <summary>
        /// A disc as wide as the tube, a fan around its centre.
        /// </summary>
        void AddKnob(Vector3 center)
        {
            int first = Vertices.Count;
            float radius = 0.5f * Width;
            Vertices.Add(center);
            for (int i = 0; i < KnobSegmentCount; i++)
            {
                // Clockwise from the top, so the fan faces the camera like the tube.
                float angle = 2f * Mathf.PI * i / KnobSegmentCount;
                Vertices.Add(center + radius * new Vector3(Mathf.Sin(angle), Mathf.Cos(angle), 0f));
                Triangles.Add(first);
                Triangles.Add(first + 1 + i);
                Triangles.Add(first + 1 + (i + 1) % KnobSegmentCount);
            }
        }

        #endregion
    }
}
