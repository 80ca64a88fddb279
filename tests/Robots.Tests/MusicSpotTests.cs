/*
 * Drives the music spot scene through the shared engine host, starting from the reset state the
 * base class sets up. Most tests load the scene with Start, pick one of its four instrument
 * buttons by its scene name, and act on it through RobotWorld pointer calls while stepping frames
 * with Host. Results are read from scene objects and from Host.Printed, where each played sound
 * shows up as a line beginning with a note sign. The final test checks RandomIndexGenerator on its
 * own, without loading a scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Robots.Core;
using Robots.MusicActivity;
using Robots.Robot;
using UnityEngine;
using Xunit;

namespace Robots.Tests
{
    public class MusicSpotTests : GameTest
    {
        /// <summary>
        /// Loads the scene into the world, then looks up its controller, so the controller only
        /// exists once the start call has run.
        /// </summary>
        static MusicSpotController Start()
        {
            WorldPlay.Start("MusicSpot");
            return UnityEngine.Object.FindObjectOfType<MusicSpotController>();
        }

        static Button_ExecuteIntrument Button(string name)
        {
            // Single throws unless exactly one button carries this name, so a renamed or
            // duplicated button fails the test here rather than later.
            return UnityEngine.Object.FindObjectsOfType<Button_ExecuteIntrument>().Single(b => b.name == name);
        }

        /// <summary>The one instrument the button shows.</summary>
        static MusicInstrument Shown(Button_ExecuteIntrument button)
        {
            // Without the include-inactive flag only active instruments are returned, so Single
            // holds only while exactly one of a button's five instruments is active.
            return button.GetComponentsInChildren<MusicInstrument>().Single();
        }

        /// <summary>Swipes the button by dy over a few frames, lets go, and gives it two seconds to settle.</summary>
        static void Swipe(Button_ExecuteIntrument button, float dy)
        {
            RobotWorld.Drag(button.Position, button.Position + new Vector2(0f, dy), 10);
            RobotWorld.Release();
            // Two seconds is 120 frames at the sixty a second the tests' frame counts imply.
            Host.Run(2f);
        }

        [Fact]
        public void EachButtonComesInWithOneInstrumentAndTheContinueButtonShows()
        {
            MusicSpotController spot = Start();

            Assert.Equal(SpotType.MusicSpot, WorldPlay.World.SpotType);
            Button_ExecuteIntrument[] buttons = UnityEngine.Object.FindObjectsOfType<Button_ExecuteIntrument>();
            Assert.Equal(4, buttons.Length);
            foreach (Button_ExecuteIntrument button in buttons)
            {
                // Counted with inactive ones included: each button holds five instruments, of
                // which Shown expects exactly one to be active.
                Assert.Equal(5, button.GetComponentsInChildren<MusicInstrument>(true).Length);
                Assert.NotNull(Shown(button));
                Assert.True(button.TouchArea.enabled && button.GetComponent<Collider2D>().enabled);
            }
            // The expected count of transition-in sounds is three.
            Assert.Equal(3, Host.Printed.Count(l => l == "♪ Audio_TransitionIn"));
            Transform panel = GameObject.Find("LeftPanel").transform;
            // The left panel has reached its on-screen marker by the time Start returns.
            Assert.Equal(GameObject.Find("LeftIn").transform.position, panel.position);
            // It came from beyond the screen's left edge.
            Vector3 edge = Camera.main.ViewportToWorldPoint(Vector3.zero);
            // The off-screen marker must sit more than 0.6 world units left of the viewport's
            // bottom-left corner, so the panel starts wholly out of view.
            Assert.True(GameObject.Find("LeftOut").transform.position.x + 0.6f < edge.x);
            Assert.Equal(ContinueButton.States.Showing, spot.ContinueButton.State);
        }

        [Fact]
        public void HoldingAButtonSendsALimbWhoseHitPlaysSquishesAndShootsANoteAndTheRobotReacts()
        {
            Start();
            Button_ExecuteIntrument button = Button("UpperRightButton");
            MusicInstrument instrument = Shown(button);
            RoboPuppet robot = WorldPlay.Robot;
            RoboLimb arm = robot.FindLimbByType(LimbType.ArmRight);

            RobotWorld.Press(button.Position);
            Assert.Equal("♪ Audio_ButtonPress", Host.Printed.Last());
            // The pointer stays down while frames run, for at most 120 (two seconds), until the
            // limb's hit plays the music sound.
            for (int i = 0; i < 120 && !Host.Printed.Contains("♪ Audio_MusicSound"); i++) Host.Step();
            RobotWorld.Release();

            Assert.Contains("♪ Audio_MusicSound", Host.Printed);
            Assert.Same(button, arm.Triggerer.TargetTrigger);
            Assert.True(arm.Triggerer.IsReachedTarget);
            // The face on the neck's part is made to look at the instrument that was hit.
            Assert.Same(instrument.Transform, robot.FindLimbByType(LimbType.Neck).Prong.AttachedPart.GetComponentInChildren<FaceLook>().TargetTransform);
            Assert.Contains(robot.GetFaceExpressionType(), new[] { FaceExpressionType.Shocked, FaceExpressionType.Whoa });
            // The squish stretches the instrument to more than 1.1 times its height at the moment
            // of the hit.
            Assert.True(instrument.GetComponentInChildren<SquishEffect>().Transform.localScale.y > 1.1f);
            MusicNoteObject note = UnityEngine.Object.FindObjectsOfType<MusicNoteObject>().Single();
            Vector3 start = note.transform.position;
            Assert.StartsWith("Note_", note.GetComponentInChildren<MelvoRo.MeshAnimatorMultiplexer>().Animator.name);

            // After 0.6 s the note has risen more than half a unit and grown to nearly full size;
            // after 1.2 s it has been turned off and handed back to its pool.
            Host.Run(0.6f);
            Assert.True(note.transform.position.y > start.y + 0.5f);
            Assert.True(note.transform.localScale.x > 0.9f);
            Host.Run(0.6f);
            Assert.False(note.gameObject.activeSelf);
            Assert.Equal("NotePool", note.transform.parent.name);
        }

        [Fact]
        public void ASwipePastTheRestSpotSwapsTheInstrumentAndAShortDragSpringsBackUnchanged()
        {
            Start();
            Button_ExecuteIntrument button = Button("UpperLeftButton");
            Vector3 rest = button.transform.localPosition;
            MusicInstrument before = Shown(button);

            // A 0.1 upward drag is too short to pass the rest spot, so the same instrument stays
            // and the button springs back to within 0.02 of where it rested.
            Swipe(button, 0.1f);
            Assert.Same(before, Shown(button));
            Assert.True(Vector3.Distance(rest, button.transform.localPosition) < 0.02f);

            // A 1.2 drag passes the rest spot: a different instrument shows, the button still
            // returns to rest, and it can still call limbs.
            Swipe(button, 1.2f);
            Assert.NotSame(before, Shown(button));
            Assert.True(Vector3.Distance(rest, button.transform.localPosition) < 0.02f);
            Assert.True(button.IsSequencerEnabled);
        }

        [Fact]
        public void AButtonGrabbedAgainAsItSpringsBackStaysUnderTheFinger()
        {
            Start();
            Button_ExecuteIntrument button = Button("UpperLeftButton");
            // Released after a 0.15 drag, the button is eight frames into its spring back when it
            // is pressed again.
            RobotWorld.Drag(button.Position, button.Position + new Vector2(0f, 0.15f), 10);
            RobotWorld.Release();
            Host.Step(8);

            Vector2 grabbed = button.Position;
            RobotWorld.Press(grabbed);
            // Pressed at its current spot, it must not jump by more than 0.001 toward its rest
            // spot or the finger's start.
            Assert.True(Vector2.Distance(grabbed, button.Position) < 0.001f);
        }

        [Fact]
        public void TheContinueButtonMovesTheWorldOnToThePhotoAndReleasesTheTriggers()
        {
            MusicSpotController spot = Start();
            Button_ExecuteIntrument button = Button("UpperRightButton");
            RoboLimb arm = WorldPlay.Robot.FindLimbByType(LimbType.ArmRight);

            // Continue is tapped first, so the button tap comes while the spot is leaving: after
            // 0.1 s the arm has taken the button as its target but not reached it.
            WorldPlay.Tap(spot.ContinueButton);
            RobotWorld.Tap(button.Position);
            Host.Run(0.1f);
            Assert.Same(button, arm.Triggerer.TargetTrigger);
            Assert.False(arm.Triggerer.IsReachedTarget);
            Host.Run(0.4f);

            // By 0.5 s the world is at the photo spot, the arm's target has been cleared, and no
            // button still asks for limbs.
            Assert.Equal(SpotType.TakePhotoSpot, WorldPlay.World.SpotType);
            Assert.Null(arm.Triggerer.TargetTrigger);
            Assert.All(UnityEngine.Object.FindObjectsOfType<Button_ExecuteIntrument>(), b => Assert.False(b.IsSequencerEnabled));
        }

        [Fact]
        public void OnlyASwipeThatEndsOnItsButtonsSwapSideOfTheRestSpotSwaps()
        {
            Start();
            Button_ExecuteIntrument upper = Button("UpperRightButton");
            Button_ExecuteIntrument lower = Button("LowerRightButton");
            MusicInstrument upperBefore = Shown(upper);
            MusicInstrument lowerBefore = Shown(lower);

            // Upper buttons swap on an upward swipe and lower ones on a downward swipe, so these
            // two swipes, each toward its button's wrong side, change nothing.
            Swipe(upper, -1.2f);
            Swipe(lower, 1.2f);
            Assert.Same(upperBefore, Shown(upper));
            Assert.Same(lowerBefore, Shown(lower));

            Swipe(lower, -1.2f);
            Assert.NotSame(lowerBefore, Shown(lower));
        }

        [Fact]
        public void HoldingAButtonAsksForReachesEverSoonerButNeverLessThanAFifthOfASecondApart()
        {
            Start();
            RobotSequencer sequencer = UnityEngine.Object.FindObjectOfType<RobotSequencer>();
            // Nothing is handed to a limb, so every request stays in the queue.
            sequencer.Delay = 60f;
            RobotWorld.Press(Button("UpperLeftButton").Position);
            List<int> hits = new List<int>();
            // The length is read again after every frame, so a frame is recorded only when the
            // step added a request.
            for (int frame = 0, length = sequencer.Length; frame < 480; frame++, length = sequencer.Length)
            {
                Host.Step();
                if (sequencer.Length > length) hits.Add(frame);
            }

            // In frames: 0.7 s over 1.2 (the second hit), shrinking to 0.2 s, where it stays.
            int[] gaps = hits.Skip(1).Select((f, i) => f - hits[i]).ToArray();
            Assert.Equal(35, gaps[0]);
            for (int i = 1; i < gaps.Length; i++) Assert.True(gaps[i] <= gaps[i - 1]);
            Assert.Equal(12, gaps.Min());
            Assert.Equal(new[] { 12, 12, 12, 12, 12 }, gaps.Skip(gaps.Length - 5));
        }

        [Fact]
        public void TheRandomIndexNeverRepeatsAtOnceAndRefusesASizeUnderOne()
        {
            // With three indices the first three draws are some order of 0, 1 and 2, and no draw
            // in thirty equals the one before it.
            RandomIndexGenerator three = new RandomIndexGenerator(3);
            int[] drawn = Enumerable.Range(0, 30).Select(i => three.GetRandomIndex()).ToArray();
            Assert.Equal(new[] { 0, 1, 2 }, drawn.Take(3).OrderBy(i => i));
            for (int i = 1; i < drawn.Length; i++) Assert.NotEqual(drawn[i - 1], drawn[i]);

            // A size of one can only ever give index 0, so two draws in a row both give 0, which
            // is allowed.
            RandomIndexGenerator one = new RandomIndexGenerator(1);
            Assert.Equal(new[] { 0, 0 }, new[] { one.GetRandomIndex(), one.GetRandomIndex() });

            // Size zero is reported in the log when built, and drawing from it then throws
            // ArgumentOutOfRangeException.
            RandomIndexGenerator none = new RandomIndexGenerator(0);
            Assert.Equal("Error: RandomIndexGenerator :: Collection Size can not be set less than 1", Host.Printed.Last());
            Assert.Throws<ArgumentOutOfRangeException>(() => none.GetRandomIndex());
        }
    }
}
