/*
 * Tests two TalveLio helpers on their own, without a scene: a Bézier path fitted through points,
 * and a ScreenAligner that keeps a bounds box against a camera corner.
 */
using System.Collections.Generic;
using TalveLio;
using UnityEngine;
using Xunit;

namespace Robots.Tests
{
    public class TalveLioTests : GameTest
    {
        [Fact]
        public void BezierPathRunsThroughItsPoints()
        {
            List<Vector3> points = new List<Vector3> { new Vector3(0, 0, 0), new Vector3(2, 1, 0), new Vector3(4, -1, 0), new Vector3(6, 0, 0) };
            BezierPath path = new BezierPath();
            // Four points give three curves, one for each gap, and the path's parameter is spread
            // evenly over the curves, so point k lands at t = k/3.
            path.Interpolate(points, 0.25f);

            Assert.Equal(3, path.CurveCount);
            Assert.Equal(points[0], path.Evaluate(0f));
            Assert.Equal(points[1], path.Evaluate(1f / 3f));
            Assert.Equal(points[2], path.Evaluate(2f / 3f));
            Assert.Equal(points[3], path.Evaluate(1f));
        }

        [Fact]
        public void ScreenAlignerPinsToTheCameraEdge()
        {
            Camera camera = new GameObject("Camera").AddComponent<Camera>();
            camera.orthographicSize = 3f;
            camera.transform.position = new Vector3(1, 0, -10);
            ScreenAligner aligner = new GameObject("Aligned").AddComponent<ScreenAligner>();
            aligner.Camera = camera;
            aligner.Bounds = new Bounds(Vector3.zero, new Vector3(1, 2, 0));
            aligner.HorizontalAlignment = ScreenAligner.AlignHorizontal.Right;
            aligner.VerticalAlignment = ScreenAligner.AlignVertical.Top;
            // Constant keeps re-aligning on every step, which the second check relies on after the
            // camera moves.
            aligner.Constant = true;

            Host.Step();
            // Half the view is 3 high and 4 wide at 1024 x 768; the bounds stay inside the corner.
            Assert.Equal(new Vector3(1 + 4 - 0.5f, 3 - 1, -9), aligner.transform.position);

            // Moving the camera 3 to the left shifts the aligned x by the same amount and leaves y
            // and z as they were.
            camera.transform.position = new Vector3(-2, 0, -10);
            Host.Step();
            Assert.Equal(new Vector3(-2 + 4 - 0.5f, 3 - 1, -9), aligner.transform.position);
        }
    }
}
