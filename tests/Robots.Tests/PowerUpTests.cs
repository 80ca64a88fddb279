/*
 * Drives the power-up spot, where a crank turned by the pointer spins a flywheel whose power level
 * charges an arc, a latch can hold that charge, and the robot is raised and jolted while the crank
 * turns. Tests start the scene directly, or reach it from the parts spot, then turn the crank with
 * the pointer held down through Turn and step frames with Host. The helper properties look their
 * objects up on every read, so they follow whatever is in the scene at that moment. Expected
 * sounds are read from Host.Printed, and power levels and crank angles are checked against worked
 * values.
 */
using System.Collections.Generic;
using System.Linq;
using Robots.ChooseParts;
using Robots.Core;
using Robots.PowerUp;
using Robots.Robot;
using UnityEngine;
using Xunit;

namespace Robots.Tests
{
    public class PowerUpTests : GameTest
    {
        static PowerUpSpotController Spot
        {
            // The cast throws if the world's power-up controller is of another type.
            get { return (PowerUpSpotController)WorldPlay.World.GetSpotController(SpotType.PowerUpSpot); }
        }

        static Generator Generator
        {
            get { return Object.FindObjectOfType<Generator>(); }
        }

        static GeneratorCrank Crank
        {
            get { return Object.FindObjectOfType<GeneratorCrank>(); }
        }

        static GeneratorFlywheel Flywheel
        {
            get { return Object.FindObjectOfType<GeneratorFlywheel>(); }
        }

        static GeneratorLatch Latch
        {
            get { return Object.FindObjectOfType<GeneratorLatch>(); }
        }

        static Vector2 Around(float degrees)
        {
            // A point 0.4 units from the crank's centre, at an angle counter-clockwise from its
            // right; 90 gives the point straight above it.
            return (Vector2)Crank.Position + 0.4f * (Vector2)(Quaternion.Euler(0f, 0f, degrees) * Vector2.right);
        }

        /// <summary>Presses by the crank at an angle and moves round it, step degrees a frame; the pointer stays down.</summary>
        static void Turn(float from, float step, int frames)
        {
            RobotWorld.Press(Around(from));
            for (int i = 1; i <= frames; i++)
            {
                // Each frame moves the pointer a further step degrees round; with step 20 and 90
                // frames that is 1800 degrees, five full turns.
                Host.PointerMove(RobotWorld.ScreenPoint(Around(from + step * i)));
                Host.Step();
            }
        }

        static bool IsCharged()
        {
            // The robot counts as charged while its face is one of the spot's charged expressions.
            return Spot.ChargedExpresions.Contains(WorldPlay.Robot.GetFaceExpressionType());
        }

        [Fact]
        public void ReachedFromThePartsSpotTheGeneratorSlidesInWithItsArcSoundAndTheRobotIsHeldForPowering()
        {
            ChoosePartsSpotController parts = WorldPlay.GoToParts();
            // The head attached to the heads dispenser is dragged onto the neck's prong, so a
            // robot with a head moves on to the power-up spot.
            Part head = Object.FindObjectsOfType<PartDispenser>().Single(d => d.name == "Heads").Limb.Prong.AttachedPart;
            WorldPlay.DragAndDrop(head.Collider.bounds.center, WorldPlay.Robot.FindLimbByType(LimbType.Neck).Prong.Position);
            WorldPlay.Tap(parts.ContinueButton);

            List<float> heights = new List<float>();
            for (int i = 0; i < 400; i++)
            {
                Host.Step();
                // The check on Generator is false until one exists in the scene, so heights are
                // only taken once it has appeared.
                if (Generator) heights.Add(Generator.transform.position.y);
            }

            Assert.Equal(SpotType.PowerUpSpot, WorldPlay.World.SpotType);
            // Heights are compared to three decimals: it enters at -6 and ends at -1.5.
            Assert.Equal(-6f, heights.First(), 3);
            Assert.Equal(-1.5f, heights.Last(), 3);
            Assert.Contains("♪ Generator Arc", Host.Printed);
            Assert.Same(head, WorldPlay.Robot.FindLimbByType(LimbType.Neck).Prong.AttachedPart);
            // While it is held for powering, the limbs cannot be posed and the torso animation is
            // stopped at a speed of 0.
            Assert.False(WorldPlay.Robot.IsLimbsPoseable);
            Assert.Equal(0f, WorldPlay.Robot.Torso.Animator.PlaybackSpeed);
            Assert.Equal(ContinueButton.States.Showing, Spot.ContinueButton.State);
        }

        [Fact]
        public void CrankingRoundSpinsTheFlywheelChargesTheArcAndRaisesAndJoltsTheRobot()
        {
            WorldPlay.Start("PowerUpSpot");
            Mesh arc = Object.FindObjectOfType<GeneratorArcRenderer>().MeshFilter.sharedMesh;
            Vector3[] before = arc.vertices;
            RoboLimb arm = WorldPlay.Robot.FindLimbByType(LimbType.ArmLeft);
            float armY = arm.EndPoint.y;

            // Sixty frames at 20 degrees turns the crank 1200 degrees counter-clockwise with the
            // pointer held.
            Turn(0f, 20f, 60);

            Assert.NotEqual(0f, Crank.Rotation);
            Assert.True(Flywheel.RotationVelocity > 10f);
            Assert.True(Generator.ArcPowerLevel > 0.5f);
            Assert.NotEqual(before, arc.vertices);
            Assert.True(arm.EndPoint.y > armY + 0.5f);
            Assert.True(WorldPlay.Robot.Torso.Animator.PlaybackSpeed > 1f);
            Assert.Contains("♪ Bolt", Host.Printed);
        }

        [Fact]
        public void ATapOnTheCrankNudgesItAQuarterTurnTheWayTheFlywheelTurns()
        {
            WorldPlay.Start("PowerUpSpot");

            WorldPlay.Tap(Crank);
            Host.Run(1f);

            // A tap with the flywheel at rest moves the crank to -90 degrees, a clockwise quarter
            // turn, and the flywheel then spins the negative way.
            Assert.Equal(-90f, Crank.Rotation, 1);
            Assert.True(Flywheel.RotationVelocity < 0f);
        }

        [Fact]
        public void AtFullChargeTheLatchHoldsTheArcUntilTappedThenItFallsWithTheFlywheel()
        {
            WorldPlay.Start("PowerUpSpot");
            Assert.False(Latch.IsActive);

            // Five full turns bring full charge: the latch comes up, the power sting plays, and
            // the robot shows a charged face.
            Turn(0f, 20f, 90);
            RobotWorld.Release();
            Assert.True(Latch.IsActive);
            Assert.Contains("♪ Power Sting", Host.Printed);
            Assert.True(IsCharged());

            // Three seconds later the flywheel has run down below 0.1 while the latched arc stays
            // at or above the charged level.
            Host.Run(3f);
            Assert.True(Generator.FlywheelPowerLevel < 0.1f);
            Assert.True(Generator.ArcPowerLevel >= Spot.ChargedPowerLevel);

            // Tapping the latch drops it, and within a second the arc falls below 0.1 and the face
            // goes back to idle.
            WorldPlay.Tap(Latch);
            Assert.Contains("♪ Button Click", Host.Printed);
            Assert.False(Latch.IsActive);
            Host.Run(1f);
            Assert.True(Generator.ArcPowerLevel < 0.1f);
            Assert.Equal(FaceExpressionType.Idle, WorldPlay.Robot.GetFaceExpressionType());
        }

        [Fact]
        public void TheContinueButtonMovesOnToTheCupcakeShuttingTheRobotAnimatorsAndTheLoopsDown()
        {
            WorldPlay.Start("PowerUpSpot");
            GeneratorAudioController audio = Object.FindObjectOfType<GeneratorAudioController>();
            GameObject powerUp = Object.FindObjectOfType<RobotPowerUpAnimator>().gameObject;

            WorldPlay.Tap(Spot.ContinueButton);
            Host.Run(0.5f);

            Assert.Equal(SpotType.CupcakeSpot, WorldPlay.World.SpotType);
            Assert.True(WorldPlay.Robot.IsLimbsPoseable);
            Assert.Equal(1f, WorldPlay.Robot.Torso.Animator.PlaybackSpeed);
            Assert.False(powerUp.activeSelf);
            Assert.IsType<IdleBehaviour>(WorldPlay.Robot.BehaviourController.ActiveBehaviour);
            Assert.False(audio.SpinLoop.IsPlaying || audio.ArcLoop.IsPlaying);
        }

        [Fact]
        public void LeavingTheSpotSlidesTheGeneratorBackDownToItsHiddenPlace()
        {
            WorldPlay.Start("PowerUpSpot");
            Transform generator = Generator.transform;
            float hidden = GameObject.Find("GeneratorHidden").transform.position.y;

            WorldPlay.Tap(Spot.ContinueButton);
            float lowest = generator.position.y;
            // Frames stop once the generator is destroyed or after 120 frames; the lowest height
            // it reached must equal the hidden marker's, to three places.
            for (int i = 0; i < 120 && generator; i++)
            {
                lowest = Mathf.Min(lowest, generator.position.y);
                Host.Step();
            }
            Assert.Equal(hidden, lowest, 3);
        }

        [Fact]
        public void TheCrankTakesTheShortWayAcrossTheTouchSeamAndKeepsTurningAsItsTargetWrapsRound()
        {
            WorldPlay.Start("PowerUpSpot");

            // Pressing at 170 degrees and moving to 190 crosses the seam where touch angles wrap
            // from 180 to -180; a target of 20 shows the crank took the 20 degree step, not 340
            // the other way.
            Turn(170f, 20f, 1);
            Assert.Equal(20f, Crank.ScrollTarget, 3);

            for (int i = 1; i <= 30; i++)
            {
                // Thirty more steps of 20 add 600 degrees, and the crank's velocity must never
                // turn negative as they are applied.
                Host.PointerMove(RobotWorld.ScreenPoint(Around(190f + 20f * i)));
                Host.Step();
                Assert.True(Crank.Velocity >= 0f);
            }
            // 20 + 600 is 620, and the expected target is that less 1080, three whole turns, so
            // the target has wrapped while the crank kept turning forward.
            Assert.Equal(20f + 600f - 1080f, Crank.ScrollTarget, 3);
        }

        [Fact]
        public void CrankingEitherWayChargesTheArcWhichRisesAtItsResponseAndFallsTwiceAsFast()
        {
            WorldPlay.Start("PowerUpSpot");
            // Thirty steps of -20 turn the crank clockwise 600 degrees, so the flywheel spins the
            // negative way.
            Turn(0f, -20f, 30);
            Assert.True(Flywheel.RotationVelocity < 0f);

            float level = Generator.ArcPowerLevel;
            // One more clockwise step, to -620, makes the flywheel's level rise above the arc's.
            Host.PointerMove(RobotWorld.ScreenPoint(Around(-620f)));
            Host.Step();
            Assert.True(Generator.FlywheelPowerLevel > level);
            // On a rise the arc closes 0.05 of its gap to the flywheel each frame: from 0.4 toward
            // 0.6 it would reach 0.41.
            Assert.Equal(level + 0.05f * (Generator.FlywheelPowerLevel - level), Generator.ArcPowerLevel, 5);

            // The pointer stays down but does not move for half a second, so the flywheel's level
            // falls below the arc's.
            Host.Run(0.5f);
            level = Generator.ArcPowerLevel;
            Host.Step();
            Assert.True(Generator.FlywheelPowerLevel < level - 0.1f);
            // On a fall the arc closes 0.1 of the gap each frame, twice the rate it rises.
            Assert.Equal(level + 0.1f * (Generator.FlywheelPowerLevel - level), Generator.ArcPowerLevel, 5);
        }

        [Fact]
        public void AtAResponseOfOneTheArcFollowsTheFallingFlywheelAtOnce()
        {
            WorldPlay.Start("PowerUpSpot");
            // With a response of one the arc closes its whole gap each frame.
            Object.FindObjectOfType<GeneratorArcController>().PowerLevelResponse = 1f;
            // Ten steps of 20, 200 degrees, are too few to latch, so the arc is free to fall with
            // the flywheel.
            Turn(0f, 20f, 10);
            RobotWorld.Release();
            Assert.False(Generator.IsLatched);

            for (int i = 0; i < 30; i++)
            {
                Host.Step();
                Assert.Equal(Generator.FlywheelPowerLevel, Generator.ArcPowerLevel, 5);
            }
        }

        [Fact]
        public void TheRobotIsJoltedOnlyWhileTheCrankTurnsThoughTheLatchedArcStaysCharged()
        {
            WorldPlay.Start("PowerUpSpot");
            Turn(0f, 20f, 90);

            // Five turns latch the arc; after one second a mark is taken, and in the second after
            // it the crank has stopped and no bolt sound is printed, though the arc stays charged.
            Host.Run(1f);
            int printed = Host.Printed.Count;
            Host.Run(1f);

            Assert.False(Generator.IsCrankMoving);
            Assert.True(Generator.ArcPowerLevel >= Spot.ChargedPowerLevel);
            Assert.DoesNotContain("♪ Bolt", Host.Printed.Skip(printed));
        }

        [Fact]
        public void ALongPressDoesNotNudgeTheCrankAHiddenLatchLeavesItsTouchesToItAndATapFollowsAForwardFlywheel()
        {
            WorldPlay.Start("PowerUpSpot");

            // A one-second press is not a tap, so the crank's target stays at 0.
            RobotWorld.Press(Crank.Position);
            Host.Run(1f);
            RobotWorld.Release();
            Assert.Equal(0f, Crank.ScrollTarget);

            // While the latch is down a tap on it plays no click and moves the crank's target to
            // -90 instead.
            WorldPlay.Tap(Latch);
            Assert.DoesNotContain("♪ Button Click", Host.Printed);
            Assert.Equal(-90f, Crank.ScrollTarget);

            // After the crank is turned the positive way, a tap moves its target by +90 instead of
            // -90.
            Turn(0f, 20f, 10);
            RobotWorld.Release();
            float target = Crank.ScrollTarget;
            WorldPlay.Tap(Crank);
            Assert.Equal(target + 90f, Crank.ScrollTarget, 3);
        }
    }
}
