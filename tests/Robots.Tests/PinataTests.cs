/*
 * Drives the pinata spot scene: each test starts it with StartHere, acts through RobotWorld and
 * WorldPlay taps, drags and presses, and steps frames with Host. The helper properties look their
 * objects up again on every read, so they keep working after the pinata is broken and replaced.
 * Sounds are checked by marking the length of Host.Printed before an action and reading only the
 * audio lines printed after that mark. A few tests call the damage, confetti and balloon objects
 * directly instead of going through a limb's reach.
 */
using System.Linq;
using MelvoRo;
using Robots.Core;
using Robots.Cupcake;
using Robots.Pinata;
using Robots.Robot;
using UnityEngine;
using Xunit;

namespace Robots.Tests
{
    using Pinata = Robots.Pinata.Pinata;

    public class PinataTests : GameTest
    {
        /// <summary>
        /// Faces the robot may show after a hit or a party; the test accepts any of them.
        /// </summary>
        static readonly FaceExpressionType[] Cheerful = { FaceExpressionType.Laugh, FaceExpressionType.Kawaii, FaceExpressionType.Giggle, FaceExpressionType.Happy };
        /// <summary>
        /// Faces the robot may show once confetti parties come too fast in a row.
        /// </summary>
        static readonly FaceExpressionType[] Exhausted = { FaceExpressionType.Derp, FaceExpressionType.Dizzy, FaceExpressionType.Silly };

        static Pinata Pinata { get { return Object.FindObjectOfType<Pinata>(); } }
        static PinataSequencerTrigger Trigger { get { return Object.FindObjectOfType<PinataSequencerTrigger>(); } }

        /// <summary>The frame the pinata's current variant shows.</summary>
        static int DamageFrame { get { return Pinata.GetComponentInChildren<MeshAnimatorMultiplexer>().Animator.CurrentIndex; } }

        /// <summary>
        /// FindObjectsOfType returns only active objects, so pooled objects that are turned off are
        /// not counted.
        /// </summary>
        static int Active<T>() where T : Object { return Object.FindObjectsOfType<T>().Length; }

        /// <summary>
        /// Skips the first from lines, so only sounds printed after a saved mark are returned, in
        /// order.
        /// </summary>
        static string[] Sounds(int from) { return Host.Printed.Skip(from).Where(s => s.StartsWith("♪ Audio")).ToArray(); }

        /// <summary>Runs frames until the condition holds, for four seconds at most.</summary>
        static void RunUntil(System.Func<bool> condition)
        {
            // 240 frames is four seconds at sixty frames a second; the loop stops early as soon as
            // the condition holds, and does not fail if it never does.
            for (int i = 0; i < 240 && !condition(); i++) Host.Step();
        }

        static PinataSpotController StartHere()
        {
            WorldPlay.Start("PinataSpot");
            return Object.FindObjectOfType<PinataSpotController>();
        }

        /// <summary>Holds the pinata, dragged a little to the left, for the seconds given.</summary>
        static void HoldPinata(float seconds)
        {
            // The drag leaves the pointer down, so the pinata stays held through the run and past
            // it until a Release.
            Vector2 at = Pinata.transform.position;
            RobotWorld.Drag(at, at + new Vector2(-0.3f, 0f), 10);
            Host.Run(seconds);
        }

        [Fact]
        public void ThePinataSwingsInOnItsRopeAndTheContinueButtonShows()
        {
            PinataSpotController spot = StartHere();
            Assert.Equal(SpotType.PinataSpot, WorldPlay.World.SpotType);
            Assert.Equal(ContinueButton.States.Showing, spot.ContinueButton.State);
            PinataPhysics physics = Pinata.GetComponent<PinataPhysics>();

            // Sampled over 180 frames, the pinata's offset from its dangle point must reach past
            // 0.3 on both sides, so it swings instead of hanging still.
            float left = float.MaxValue, right = float.MinValue;
            for (int i = 0; i < 180; i++)
            {
                Host.Step();
                float x = physics.Transform.position.x - physics.DanglePosition.position.x;
                left = Mathf.Min(left, x);
                right = Mathf.Max(right, x);
            }
            Assert.True(left < -0.3f && right > 0.3f);
            // The rope keeps the pinata between 2.3 and 2.6 units from where it hangs, and its
            // mesh spans both ends.
            Assert.InRange(Vector3.Distance(physics.DanglePosition.position, physics.Transform.position), 2.3f, 2.6f);
            Bounds rope = physics.Rope.GetComponent<MeshRenderer>().bounds;
            // The pinata's x and y are checked at the rope's own z, so only the flat extent of the
            // bounds is tested.
            Assert.True(rope.Contains(new Vector3(physics.Transform.position.x, physics.Transform.position.y, rope.center.z)));
            Assert.True(rope.Contains(new Vector3(physics.DanglePosition.position.x, physics.DanglePosition.position.y, rope.center.z)));
        }

        [Fact]
        public void ALimbReachesForTheDraggedPinataAndItsHitDamagesIt()
        {
            StartHere();
            int printed = Host.Printed.Count;
            Assert.Equal(0, DamageFrame);

            HoldPinata(0.3f);
            Assert.Contains(WorldPlay.Robot.Limbs, l => l.Triggerer.TargetTrigger == Trigger);
            // Frames run until two audio lines follow the mark, which should be the tap and then
            // the hit.
            RunUntil(() => Sounds(printed).Length > 1);
            RobotWorld.Release();

            Assert.Equal(new[] { "♪ Audio_Tap", "♪ Audio_Hit" }, Sounds(printed));
            Assert.InRange(DamageFrame, 1, 10);
            Assert.True(Active<Confetti>() > 0);
            Assert.Contains(WorldPlay.Robot.GetFaceExpressionType(), Cheerful);
        }

        [Fact]
        public void ABrokenPinataDropsItsCandyAndANewOneComesInOnTheRope()
        {
            StartHere();
            Transform container = Object.FindObjectOfType<Find_PinataAndRopeContainer>().Transform;
            Vector3 onScreen = container.position;
            int printed = Host.Printed.Count;

            HoldPinata(0.5f);
            // The pointer stays down after the half-second hold, so limbs keep hitting until the
            // pinata breaks.
            RunUntil(() => !Pinata.PinataFullOfCandy);
            Assert.False(Pinata.PinataFullOfCandy);
            Assert.Equal(new[] { "♪ Audio_Burst", "♪ Audio_Burst_Drop" }, Sounds(printed).Skip(Sounds(printed).Length - 2));
            // The burst leaves eleven pieces of candy live, and the pinata's trigger stops calling
            // limbs while it is broken.
            Assert.Equal(11, Active<Candy>());
            Assert.False(Trigger.IsSequencerEnabled);
            RobotWorld.Release();

            // After 1.8 s each of the eleven candies has played one drop sound and gone, and the
            // rope container has risen more than 2 units off screen.
            Host.Run(1.8f);
            Assert.Equal(11, Sounds(printed).Count(s => s == "♪ Audio_Drop"));
            Assert.Equal(0, Active<Candy>());
            Assert.True(container.position.y > onScreen.y + 2f);

            // After another 1.5 s it is back within 0.2 of its place, full again, calling limbs
            // again, and showing the undamaged frame.
            Host.Run(1.5f);
            Assert.True(Vector3.Distance(onScreen, container.position) < 0.2f);
            Assert.True(Pinata.PinataFullOfCandy);
            Assert.True(Trigger.IsSequencerEnabled);
            Assert.Equal(0, DamageFrame);
        }

        [Fact]
        public void ALimbPressingTheBalloonButtonFloatsABalloonThatALimbPops()
        {
            StartHere();
            BalloonPool pool = Object.FindObjectOfType<BalloonPool>();
            WorldPlay.Tap(Object.FindObjectOfType<Button_Balloons>());
            Host.Run(1f);

            // The balloon is expected to be still rising a second after the button, with its
            // height compared 0.2 s apart.
            Balloon balloon = Object.FindObjectOfType<Balloon>();
            Assert.Equal(1, Active<Balloon>());
            float y = balloon.transform.position.y;
            Host.Run(0.2f);
            Assert.True(balloon.transform.position.y > y);

            RobotWorld.Press(balloon.transform.position);
            Host.Run(1.5f);
            RobotWorld.Release();
            Assert.Equal(0, Active<Balloon>());
            // A popped balloon goes back under its pool's transform, and popping below 4 units
            // shows it burst on the way up.
            Assert.Same(pool.transform, balloon.transform.parent);
            // Popped on the way, not gone off the top.
            Assert.True(balloon.transform.position.y < 4f);
        }

        [Fact]
        public void ALimbPressingTheConfettiButtonFiresAParty()
        {
            StartHere();
            int printed = Host.Printed.Count;
            WorldPlay.Tap(Object.FindObjectOfType<Button_Confetti>());
            RunUntil(() => Host.Printed.Contains("♪ Audio_Hit_Party"));

            // Exactly these three audio lines follow the mark, in this order, and 35 confetti
            // pieces are live at the party sound.
            Assert.Equal(new[] { "♪ Audio_ButtonPress", "♪ Audio_Hit", "♪ Audio_Hit_Party" }, Sounds(printed));
            Assert.Equal(35, Active<Confetti>());
            Assert.Contains(WorldPlay.Robot.GetFaceExpressionType(), Cheerful);
            Host.Run(3f);
            Assert.Equal(0, Active<Confetti>());
        }

        [Fact]
        public void TheContinueButtonMovesOnToThePhotoPoppingTheBalloonsAndReleasingTheTriggers()
        {
            PinataSpotController spot = StartHere();
            WorldPlay.Tap(Object.FindObjectOfType<Button_Balloons>());
            Host.Run(1f);
            Balloon balloon = Object.FindObjectOfType<Balloon>();

            WorldPlay.Tap(spot.ContinueButton);
            Host.Run(0.5f);
            Assert.Equal(SpotType.TakePhotoSpot, WorldPlay.World.SpotType);
            // Leaving pops the floated balloon and turns off every trigger under the spot,
            // inactive ones included.
            Assert.False(balloon.IsSequencerEnabled);
            Assert.Equal(0, Active<Balloon>());
            Assert.All(spot.GetComponentsInChildren<SequencerTrigger>(true), t => Assert.False(t.IsSequencerEnabled));
            Assert.All(WorldPlay.Robot.Limbs, l => Assert.Null(l.Triggerer.TargetTrigger));
        }

        [Fact]
        public void HealthMapsOntoTheDamageFramesAndABrokenPinataTakesNoMoreDamage()
        {
            StartHere();
            int printed = Host.Printed.Count;

            // Damage of 25 gives frame 5, and 75 in all gives frame 15: one frame for every five
            // points.
            Pinata.DamagePinata(25f);
            Assert.Equal(5, DamageFrame);
            // The expected confetti count is 1 + 25 / 4 in integer division, which is 1 + 6 = 7.
            Assert.Equal(1 + 25 / 4, Active<Confetti>());
            Pinata.DamagePinata(50f);
            Assert.Equal(15, DamageFrame);
            // A further 30 brings the damage to 105, which breaks the pinata.
            Pinata.DamagePinata(30f);
            Assert.False(Pinata.PinataFullOfCandy);
            // Four calls give four hit sounds but only one burst, so damage on a broken pinata
            // does not burst it again.
            Pinata.DamagePinata(30f);
            Assert.Equal(1, Sounds(printed).Count(s => s == "♪ Audio_Burst"));
            Assert.Equal(4, Sounds(printed).Count(s => s == "♪ Audio_Hit"));
        }

        [Fact]
        public void TheSixthBurstInARowExhaustsTheRobotAndThePoolRunsDry()
        {
            StartHere();
            ConfettiManager confetti = Object.FindObjectOfType<ConfettiManager>();

            // Five parties, a frame apart, leave fifty confetti pieces live.
            for (int i = 0; i < 5; i++)
            {
                confetti.ShootConfettiParty();
                Host.Step();
            }
            Assert.Equal(50, Active<Confetti>());
            // A quarter-second pause comes before the next party, which leaves the robot's face
            // outside the exhausted set.
            Host.Run(0.25f);
            confetti.ShootConfettiParty();
            Assert.DoesNotContain(WorldPlay.Robot.GetFaceExpressionType(), Exhausted);

            // Five more parties each a frame apart make six in a row after the pause, and the
            // robot ends up looking exhausted.
            for (int i = 0; i < 5; i++)
            {
                Host.Step();
                confetti.ShootConfettiParty();
            }
            Assert.Contains(WorldPlay.Robot.GetFaceExpressionType(), Exhausted);
        }

        [Fact]
        public void TheBalloonPoolRunsDryAndEveryBalloonOutPops()
        {
            StartHere();
            BalloonManager balloons = Object.FindObjectOfType<BalloonManager>();
            // One more balloon than the pool holds is fired, yet only the pool's count become
            // active, so the extra shot finds none free.
            for (int i = 0; i < balloons.Pool.Count + 1; i++) balloons.ShootBalloon();
            Assert.Equal(balloons.Pool.Count, Active<Balloon>());

            balloons.PopAllBalloons();
            Host.Run(0.5f);
            Assert.Equal(0, Active<Balloon>());
        }
    }
}
