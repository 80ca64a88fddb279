/*
 * Tests a robot's direct handling. Dragging a limb end or the torso moves it, and it springs back
 * on release. A tap on the torso fires a burst of bolts, jolts the limbs and spins a motorized
 * part. Attached parts follow their limb end and come off only when detaching is on. The bolt
 * emitter's pool is shared by bursts, and an emitting part's stars go under the robot's root
 * transform. All input goes in world points through RobotWorld, and time advances by frames or
 * seconds through Host.
 */
using Robots.Robot;
using UnityEngine;
using Xunit;

namespace Robots.Tests
{
    public class RobotTests : GameTest
    {
        readonly RoboPuppet m_Robot;

        public RobotTests()
        {
            m_Robot = RobotWorld.CreateRobot();
            Host.Step();
        }

        RoboLimb Limb(LimbType type)
        {
            return m_Robot.FindLimbByType(type);
        }

        /// <summary>
        /// Centre of the torso's shape bounds, the point every torso drag and tap in these tests
        /// uses.
        /// </summary>
        Vector2 TorsoMiddle
        {
            get { return m_Robot.Torso.Shape.Bounds.center; }
        }

        [Fact]
        public void ADraggedLimbEndFollowsTheFingerAndSpringsBackToRest()
        {
            RoboLimb arm = Limb(LimbType.ArmRight);
            // Saved to show that dragging moves the limb end but leaves its local rest point
            // unchanged.
            Vector2 localRest = arm.Restorer.LocalRestPoint;
            Vector2 finger = arm.EndPoint + new Vector2(0.8f, 0.8f);

            // A 20-frame drag followed by half a second of holding brings the end to within 0.05
            // of the finger.
            RobotWorld.Drag(arm.EndPoint, finger, 20);
            Host.Run(0.5f);
            Assert.True(Vector2.Distance(finger, arm.EndPoint) < 0.05f);

            RobotWorld.Release();
            Host.Run(1.5f);
            Assert.True(Vector2.Distance(arm.Restorer.RestPoint, arm.EndPoint) < 0.05f);
            Assert.Equal(localRest, arm.Restorer.LocalRestPoint);
        }

        [Fact]
        public void DraggingTheTorsoTiltsItAndATapJoltsBurstsBoltsAndSpinsAMotorizedPart()
        {
            Spinner spinner = RobotWorld.Attach(m_Robot, LimbType.ArmLeft, () => Player.Robot.BuildSpinner("Spinner", null, Vector3.zero));
            SpinnerWheel wheel = spinner.GetComponentInChildren<SpinnerWheel>();
            Host.Run(5f);

            RobotWorld.Drag(TorsoMiddle, TorsoMiddle + Vector2.right, 20);
            // Dragging one unit right from the torso's middle tilts it below -5 degrees. After
            // release it settles to within 1 degree, and the drag alone fires no bolts.
            Assert.True(m_Robot.Torso.Rotation < -5f);
            RobotWorld.Release();
            Host.Run(3f);
            Assert.True(Mathf.Abs(m_Robot.Torso.Rotation) < 1f);
            Assert.DoesNotContain("♪ Bolt", Host.Printed);

            Vector2 hand = Limb(LimbType.ArmRight).EndPoint;
            RobotWorld.Tap(TorsoMiddle);
            // A tap, unlike the drag, prints the bolt sound and puts four bolts under the emitter.
            Assert.Contains("♪ Bolt", Host.Printed);
            Assert.Equal(4, m_Robot.BoltEmitter.GetComponentsInChildren<Bolt>().Length);
            Host.Step(3);
            // Within three frames of the tap, the right hand has been jolted more than 0.15 from
            // where it was.
            Assert.True(Vector2.Distance(hand, Limb(LimbType.ArmRight).EndPoint) > 0.15f);
            Host.Run(0.25f);
            float angle = wheel.Rotation;
            Host.Step();
            // DeltaAngle keeps a wrap past 360 from reading as a huge turn: 358 to 3 degrees
            // counts as 5 degrees. Here the wheel must turn by more than that in one frame.
            Assert.True(Mathf.Abs(Mathf.DeltaAngle(angle, wheel.Rotation)) > 5f);
        }

        [Fact]
        public void AnAttachedPartFollowsItsLimbEndAndComesOffWhenDraggedFar()
        {
            RoboLimb arm = Limb(LimbType.ArmRight);
            Claw claw = RobotWorld.Attach(m_Robot, LimbType.ArmRight, () => Player.Robot.BuildClaw("Claw", null, Vector3.zero));
            // Detaching has to be on for the far move below to pull the claw off.
            m_Robot.IsPartsDetachable = true;
            Host.Step();
            Assert.Same(claw, arm.Prong.AttachedPart);

            Vector2 grip = claw.Collider.bounds.center;
            Vector2 near = grip + new Vector2(0.4f, 0.4f);
            RobotWorld.Drag(grip, near, 20);
            Assert.True(arm.Dragger.IsActive);
            // While the claw is dragged, the limb end, the prong and the claw coincide to within
            // 1e-4.
            Assert.True(Vector2.Distance(arm.EndPoint, arm.Prong.Position) < 1e-4f);
            Assert.True(Vector2.Distance(arm.Prong.Position, claw.Position) < 1e-4f);

            // Two more units of movement pull the claw off. The prong lets go, the drag stops, and
            // the claw ends more than a unit beyond the limb end.
            RobotWorld.Move(near, near + new Vector2(2f, 0f), 30);
            Assert.False(claw.IsAttached);
            Assert.Null(arm.Prong.AttachedPart);
            Assert.False(arm.Dragger.IsActive);
            Assert.True(claw.Position.x > arm.EndPoint.x + 1f);

            RobotWorld.Release();
            float height = claw.Position.y;
            Host.Run(0.5f);
            // Once released, the loose claw falls more than half a unit in half a second.
            Assert.True(claw.Position.y < height - 0.5f);
        }

        [Fact]
        public void PartsStayOnWhileDetachingIsOff()
        {
            RoboLimb arm = Limb(LimbType.ArmRight);
            Spinner spinner = RobotWorld.Attach(m_Robot, LimbType.ArmRight, () => Player.Robot.BuildSpinner("Spinner", null, Vector3.zero));
            Host.Step();
            Vector2 grip = spinner.Collider.bounds.center;

            // With detaching off, a three-unit drag keeps the spinner on and stretches the arm
            // past its length plus the prong's stretch length.
            RobotWorld.Drag(grip, grip + new Vector2(3f, 0f), 30);
            Assert.Same(spinner, arm.Prong.AttachedPart);
            Assert.True(Vector2.Distance(arm.Origin, arm.EndPoint) > arm.Length + arm.Prong.StretchLength);

            RobotWorld.Release();
            Host.Run(1.5f);
            // After release the arm springs back to rest with the spinner still on its end.
            Assert.True(Vector2.Distance(arm.Restorer.RestPoint, arm.EndPoint) < 0.05f);
            Assert.True(Vector2.Distance(arm.EndPoint, spinner.Position) < 1e-4f);
        }

        [Fact]
        public void BurstsTakeWhatIsLeftInTheBoltPoolAndSpentBoltsGoBack()
        {
            BoltEmitter emitter = m_Robot.BoltEmitter;
            // Three bursts of four, the size the previous test shows, would need 12 bolts. Only
            // the pool's 10 come out, all at once, so the third burst gets just what is left.
            for (int i = 0; i < 3; i++) RobotWorld.Tap(TorsoMiddle);
            Assert.Equal(3, Host.Printed.FindAll(line => line == "♪ Bolt").Count);
            Assert.Equal(emitter.Pool.Count, emitter.GetComponentsInChildren<Bolt>().Length);
            Assert.Equal(10, emitter.Pool.Count);

            Host.Run(0.5f);
            // Within half a second every spent bolt has left the emitter, and a new tap emits a
            // full BurstSize.
            Assert.Empty(emitter.GetComponentsInChildren<Bolt>());
            RobotWorld.Tap(TorsoMiddle);
            Assert.Equal(emitter.BurstSize, emitter.GetComponentsInChildren<Bolt>().Length);
        }

        [Fact]
        public void AnEmittingPartsStarsGoUnderTheTopOfItsTreeWhenTheMotorTurns()
        {
            RobotWorld.Attach(m_Robot, LimbType.ArmRight, () => Player.Robot.BuildEmittingPart("StarHorn", null, Vector3.zero));
            Host.Step();

            RobotWorld.Tap(TorsoMiddle);
            Host.Run(0.3f);

            EmitterItem_Star[] stars = Object.FindObjectsOfType<EmitterItem_Star>();
            Assert.NotEmpty(stars);
            // Each star the emitting part spawns is parented directly to the robot's root
            // transform.
            Assert.All(stars, star => Assert.Same(m_Robot.transform, star.transform.parent));
        }
    }
}
