/*
 * Tests a robot head's face animator: loading expressions over several steps, playing an
 * expression's In phase and then its Loop phase, leaving through Out before a queued expression
 * starts, letting startled or blinking expressions cut in, and moving a pupil toward a target. The
 * constructor records each phase start the animator reports into one shared list, so a test can
 * assert the exact phase order its calls caused. An expression must be loaded before it is set,
 * and the Load helper steps frames until it is.
 */
using System.Collections.Generic;
using MelvoRo;
using Robots.Robot;
using UnityEngine;
using Xunit;

namespace Robots.Tests
{
    public class RobotFaceTests : GameTest
    {
        readonly RoboPuppet m_Robot;
        readonly Head m_Head;
        /// <summary>
        /// Filled by the three animator events hooked in the constructor, in the order the phases
        /// start; two tests compare the whole list.
        /// </summary>
        readonly List<string> m_Phases = new List<string>();

        /// <summary>A robot with a two-eyed head on its neck; the face's phases are logged as "In Happy" and so on.</summary>
        public RobotFaceTests()
        {
            m_Robot = RobotWorld.CreateRobot();
            m_Head = RobotWorld.Attach(m_Robot, LimbType.Neck, () => Player.Robot.BuildHead("Head", null, Vector3.zero, FaceType.TwoEyed));
            Face.OnInAnimationDidStart += animator => m_Phases.Add("In " + animator.Current.ExpressionType);
            Face.OnLoopAnimationDidStart += animator => m_Phases.Add("Loop " + animator.Current.ExpressionType);
            Face.OnOutAnimationDidStart += animator => m_Phases.Add("Out " + animator.Current.ExpressionType);
            // Runs one frame after the head is attached, before any test reads the face animator.
            Host.Step();
        }

        FaceAnimator Face
        {
            get { return m_Head.FaceAnimator; }
        }

        void Load(params FaceExpressionType[] types)
        {
            m_Robot.LoadFaceExpressions(types);
            // Steps one frame more than there are types. The first test shows two types still
            // unloaded right after the request and loaded after three steps.
            Host.Step(types.Length + 1);
        }

        [Fact]
        public void AHeadLoadsItsExpressionsPlaysInThenLoopAndLooksAtATarget()
        {
            FaceExpressionType[] types = { FaceExpressionType.Idle, FaceExpressionType.Happy };
            m_Robot.LoadFaceExpressions(types);
            Assert.False(m_Robot.FaceExpressionsAreLoaded(types));
            Host.Step(3);
            Assert.True(m_Robot.FaceExpressionsAreLoaded(types));

            m_Robot.SetFaceExpressionType(FaceExpressionType.Happy);
            MeshAnimator mouth = Face.Parts[FacePartType.Mouth].Animator;
            // Setting a loaded expression starts its In phase in the same call: the mouth plays
            // "Happy In Mouth" and the expression's sound is printed.
            Assert.Equal(FaceAnimatorState.In, Face.State);
            Assert.Equal("Happy In Mouth", mouth.Animation.name);
            Assert.Contains("♪ Happy", Host.Printed);
            Host.Run(0.25f);
            // A quarter second into In, the mouth has reached frame index 6.
            Assert.Equal(6, mouth.CurrentIndex);
            Host.Run(0.25f);
            // After half a second in total, In has ended and Loop has begun, and the mouth's loop
            // animation has exactly as many frames as the face's animation.
            Assert.Equal(FaceAnimatorState.Loop, Face.State);
            Assert.Equal("Happy Loop Mouth", mouth.Animation.name);
            Assert.Equal(Face.Animation.FrameCount, mouth.Animation.Frames.Length);

            FacePart eye = Face.Parts[FacePartType.RightEye];
            FacePart pupil = Face.Parts[FacePartType.RightPupil];
            // Before any target is set, the pupil sits centred on its eye horizontally, to 4
            // decimal places.
            Assert.Equal(eye.Transform.position.x, pupil.Transform.position.x, 4);
            GameObject target = new GameObject("Target");
            // The target is 3 units right of and 1 unit below the eye, so the pupil should move
            // right and down, which the margins below check.
            target.transform.position = eye.Transform.position + new Vector3(3f, -1f, 0f);
            m_Robot.LookAt(target.transform);
            Host.Run(0.5f);
            Assert.True(pupil.Transform.position.x > eye.Transform.position.x + 0.03f);
            Assert.True(pupil.Transform.position.y < eye.Transform.position.y - 0.005f);
        }

        [Fact]
        public void ANewExpressionWaitsForTheCurrentOneToLeaveThroughItsOut()
        {
            Load(FaceExpressionType.Idle, FaceExpressionType.Happy, FaceExpressionType.Sad);
            m_Robot.SetFaceExpressionType(FaceExpressionType.Happy);
            Host.Run(0.5f);
            // Setting Happy again while it loops is followed by Sad. Happy then plays Out, the
            // head still reports Happy, and Sad waits in Next.
            m_Robot.SetFaceExpressionType(FaceExpressionType.Happy);
            m_Robot.SetFaceExpressionType(FaceExpressionType.Sad);
            Assert.Equal(FaceAnimatorState.Out, Face.State);
            Assert.Equal(FaceExpressionType.Happy, m_Head.FaceExpressionType);
            Assert.Equal(FaceExpressionType.Sad, Face.Next.ExpressionType);

            Host.Run(1f);
            // One more second covers Happy's Out and then Sad's In and Loop; Next is cleared once
            // Sad has started.
            Assert.Equal(new[] { "In Happy", "Loop Happy", "Out Happy", "In Sad", "Loop Sad" }, m_Phases);
            Assert.Null(Face.Next);
        }

        [Fact]
        public void UnloadedExpressionsAreSkippedStartledOnesCutInAndABlinkFallsBackToIdle()
        {
            Load(FaceExpressionType.Idle, FaceExpressionType.Happy, FaceExpressionType.Whoa, FaceExpressionType.Blink);
            // Sad was not loaded, so the animator never starts and stays Unknown, but the robot
            // still reports Sad as its requested type.
            m_Robot.SetFaceExpressionType(FaceExpressionType.Sad);
            Assert.Equal(FaceAnimatorState.Unknown, Face.State);
            Assert.Equal(FaceExpressionType.Sad, m_Robot.GetFaceExpressionType());

            m_Robot.SetFaceExpressionType(FaceExpressionType.Happy);
            Host.Run(0.5f);
            // Whoa cuts in: the same call logs Happy's Out and then Whoa's In, so the animator is
            // already in In and the head reports Whoa.
            m_Robot.SetFaceExpressionType(FaceExpressionType.Whoa);
            Assert.Equal(FaceAnimatorState.In, Face.State);
            Assert.Equal(FaceExpressionType.Whoa, m_Head.FaceExpressionType);

            // Blink, set with the extra true argument, starts over Whoa's In with no Out for Whoa.
            // After Blink's Out the face goes to Idle, not back to Whoa.
            m_Robot.SetFaceExpressionType(FaceExpressionType.Blink, true);
            Host.Run(0.5f);
            Assert.Equal(new[] { "In Happy", "Loop Happy", "Out Happy", "In Whoa", "In Blink", "Out Blink", "In Idle", "Loop Idle" }, m_Phases);
        }
    }
}
