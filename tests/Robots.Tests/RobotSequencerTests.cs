/*
 * Tests that a sequencer, half a second after a trigger is touched, sends a robot limb that holds
 * a part toward that trigger, but only when the trigger lies beyond the limb's length. A limb lets
 * go of its trigger when the press is released, when a tapped trigger has been reached, or when
 * the limb itself is grabbed. Each test attaches a spinner to the right arm and lets it settle for
 * five seconds before it creates triggers. A field counts the robot's touches on any trigger,
 * which shows whether the part actually got there.
 */
using CalterelTouch;
using Robots.Robot;
using UnityEngine;
using Xunit;

namespace Robots.Tests
{
    public class RobotSequencerTests : GameTest
    {
        readonly RoboPuppet m_Robot;
        readonly RobotSequencer m_Sequencer;
        /// <summary>
        /// Incremented by the RobotTouchBeginAction of every trigger that CreateTrigger makes.
        /// </summary>
        int m_RobotTouches;

        /// <summary>A robot and, in the test's world, a sequencer that sends limbs half a second after a touch.</summary>
        public RobotSequencerTests()
        {
            m_Robot = RobotWorld.CreateRobot();
            m_Sequencer = new GameObject("Sequencer").AddComponent<RobotSequencer>();
            // The tests check timing around this delay: there is no target at 0.4 s and there is
            // one by 0.7 s.
            m_Sequencer.Delay = 0.5f;
            m_Sequencer.AssignNearestLimbOnly = true;
        }

        SequencerTrigger CreateTrigger(Vector2 position)
        {
            GameObject go = new GameObject("Trigger");
            go.transform.SetParent(m_Sequencer.transform);
            go.transform.position = position;
            SequencerTrigger trigger = go.AddComponent<SequencerTrigger>();
            // The touch area and the trigger collider use the same 0.6 by 0.6 size, centred on the
            // trigger's position.
            go.AddComponent<TouchArea>().Bounds = new Bounds(Vector3.zero, new Vector3(0.6f, 0.6f, 0f));
            BoxCollider2D box = go.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(0.6f, 0.6f);
            trigger.RobotTouchBeginAction = t => m_RobotTouches++;
            return trigger;
        }

        Spinner AttachSpinner(LimbType limb)
        {
            Spinner spinner = RobotWorld.Attach(m_Robot, limb, () => Player.Robot.BuildSpinner("Spinner", null, Vector3.zero));
            // Five seconds lets the newly attached spinner settle before tests measure limb and
            // part positions.
            Host.Run(5f);
            return spinner;
        }

        [Fact]
        public void AGrabbedTriggerGetsALimbWhosePartTouchesIt()
        {
            Spinner spinner = AttachSpinner(LimbType.ArmRight);
            RoboLimb arm = m_Robot.FindLimbByType(LimbType.ArmRight);
            SequencerTrigger trigger = CreateTrigger(new Vector2(2.4f, 1.4f));

            RobotWorld.Press(trigger.Position);
            // At 0.4 s the 0.5 s delay has not yet passed, so the arm has no target.
            Host.Run(0.4f);
            Assert.Null(arm.Triggerer.TargetTrigger);
            // By 0.7 s the arm has taken the trigger and reached it: its part touched once and the
            // spinner's motor was powered.
            Host.Run(0.3f);
            Assert.Same(trigger, arm.Triggerer.TargetTrigger);
            Assert.True(arm.Triggerer.IsReachedTarget);
            Assert.Equal(1, m_RobotTouches);
            Assert.True(spinner.Motor.PoweredFrames > 0);
            // The spinner ends within 0.5 units of the trigger's centre.
            Assert.True(Vector2.Distance(trigger.Position, spinner.Collider.bounds.center) < 0.5f);

            RobotWorld.Release();
            // After release the arm drops its target and returns to within 0.1 of its rest point
            // within two seconds.
            Host.Run(2f);
            Assert.Null(arm.Triggerer.TargetTrigger);
            Assert.True(Vector2.Distance(arm.Restorer.RestPoint, arm.EndPoint) < 0.1f);
        }

        [Fact]
        public void ALimbLetsGoOfATappedTriggerOnlyOnceItHasReachedIt()
        {
            AttachSpinner(LimbType.ArmRight);
            RoboLimb arm = m_Robot.FindLimbByType(LimbType.ArmRight);
            SequencerTrigger trigger = CreateTrigger(new Vector2(3f, 2.5f));

            RobotWorld.Tap(trigger.Position);
            // Half a second after the tap the sequencer's Length is 0 and the arm holds the
            // trigger without having touched it yet.
            Host.Run(0.5f);
            Assert.Equal(0, m_Sequencer.Length);
            Assert.Same(trigger, arm.Triggerer.TargetTrigger);
            Assert.Equal(0, m_RobotTouches);
            // The arm lets go of a tapped trigger only after its part has touched it once.
            Host.Run(0.5f);
            Assert.Equal(1, m_RobotTouches);
            Assert.Null(arm.Triggerer.TargetTrigger);
        }

        [Fact]
        public void OnlyALimbWithAPartIsSentAndOnlyToATriggerBeyondItsLength()
        {
            AttachSpinner(LimbType.ArmRight);
            RoboLimb arm = m_Robot.FindLimbByType(LimbType.ArmRight);
            // This trigger is just 0.3 right and 0.85 above the arm's origin, within its length,
            // so tapping it sends no limb at all.
            SequencerTrigger near = CreateTrigger(arm.Origin + new Vector2(0.3f, 0.85f));
            SequencerTrigger left = CreateTrigger(new Vector2(-2.4f, 1.4f));

            RobotWorld.Tap(near.Position);
            Host.Run(1f);
            Assert.Equal(0, m_Sequencer.Length);
            foreach (RoboLimb limb in m_Robot.Limbs) Assert.Null(limb.Triggerer.TargetTrigger);

            // The far-left trigger is sent to the right arm, which holds the spinner, while the
            // left arm, which holds no part, gets nothing.
            RobotWorld.Press(left.Position);
            Host.Run(0.6f);
            Assert.Same(left, arm.Triggerer.TargetTrigger);
            Assert.Null(m_Robot.FindLimbByType(LimbType.ArmLeft).Triggerer.TargetTrigger);
        }

        [Fact]
        public void GrabbingTheLimbDropsItsTrigger()
        {
            Spinner spinner = AttachSpinner(LimbType.ArmRight);
            RoboLimb arm = m_Robot.FindLimbByType(LimbType.ArmRight);
            SequencerTrigger trigger = CreateTrigger(new Vector2(3f, 2.5f));
            RobotWorld.Tap(trigger.Position);
            Host.Run(0.5f);
            Assert.Same(trigger, arm.Triggerer.TargetTrigger);

            // Pressing the spinner starts dragging the arm and drops the arm's trigger in the same
            // frame, before the part has touched it.
            RobotWorld.Press(spinner.Collider.bounds.center);
            Assert.True(arm.Dragger.IsActive);
            Assert.Null(arm.Triggerer.TargetTrigger);
            RobotWorld.Release();
            Host.Run(1f);
            // The dropped trigger was never touched, and after release the arm is back at rest.
            Assert.Equal(0, m_RobotTouches);
            Assert.True(Vector2.Distance(arm.Restorer.RestPoint, arm.EndPoint) < 0.1f);
        }
    }
}
