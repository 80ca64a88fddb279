/*
 * Builds a robot before each test and presses, drags and taps at world points to see which dragger
 * takes the touch and whether the torso plays its bolt sound.
 */
using Robots.Robot;
using UnityEngine;
using Xunit;

namespace Robots.Tests
{
    /// <summary>How the robot's touch observers share the pointer: priority, and binding a touch nobody took.</summary>
    public class TouchTests : GameTest
    {
        readonly RoboPuppet m_Robot;
        readonly RoboLimb m_Arm;

        /// <summary>
        /// xUnit makes a new instance for every test, so each test gets a fresh robot; the step
        /// lets it set up before any touch.
        /// </summary>
        public TouchTests()
        {
            m_Robot = RobotWorld.CreateRobot();
            m_Arm = m_Robot.FindLimbByType(LimbType.ArmRight);
            Host.Step();
        }

        [Fact]
        public void ALimbEndPosedOverTheTorsoTakesTheTouchBeforeTheTorso()
        {
            m_Robot.IsLimbsPoseable = true;
            Vector2 pose = new Vector2(0.1f, 0.5f);
            // Precondition: the posed end lies inside the torso, so both the arm and the torso are
            // under the press.
            Assert.True(m_Robot.Torso.Shape.Bounds.Contains(pose));
            RobotWorld.Drag(m_Arm.EndPoint, pose, 20);
            Host.Run(0.5f);
            RobotWorld.Release();
            Host.Run(1f);
            Assert.True(Vector2.Distance(pose, m_Arm.EndPoint) < 0.1f);

            RobotWorld.Press(pose);
            Assert.True(m_Arm.Dragger.IsActive);
            Assert.False(m_Robot.Torso.Dragger.IsActive);
            RobotWorld.Release();
            // A press that the arm takes plays no bolt sound, while a tap on the torso away from
            // the arm does.
            Assert.DoesNotContain("♪ Bolt", Host.Printed);

            RobotWorld.Tap(new Vector2(-0.3f, 0.9f));
            Assert.Contains("♪ Bolt", Host.Printed);
        }

        [Fact]
        public void ATouchThatBeganOnNothingBindsToTheLimbEndItSlidesOnto()
        {
            Vector2 empty = m_Arm.EndPoint + new Vector2(1f, 0f);
            // The drag starts one unit right of the arm's end, on nothing, so no dragger binds.
            RobotWorld.Drag(empty, empty + Vector2.up, 10);
            Assert.False(m_Arm.Dragger.IsActive);

            // The same touch, still down, slides onto the end and binds to the arm's dragger.
            RobotWorld.Move(empty + Vector2.up, m_Arm.EndPoint, 10);
            Assert.True(m_Arm.Dragger.IsActive);
            Vector2 finger = m_Arm.EndPoint + new Vector2(0.5f, 0.5f);
            RobotWorld.Move(m_Arm.EndPoint, finger, 10);
            Host.Run(0.5f);
            Assert.True(Vector2.Distance(finger, m_Arm.EndPoint) < 0.05f);

            RobotWorld.Release();
            Assert.False(m_Arm.Dragger.IsActive);
            Assert.False(m_Robot.Torso.Dragger.IsActive);
        }
    }
}
