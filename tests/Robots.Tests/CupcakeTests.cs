/*
 * Plays the cupcake spot through the test host. It starts the spot, swipes the belt, drags
 * cupcakes and limbs, taps the lever and the dispenser buttons, and steps or runs frames. Results
 * are read from the scene's objects, from the sound lines in Host.Printed and from particle
 * counts. Start loads the spot and records m_Mark, and Played counts clips only after that mark.
 * So sounds made while the spot comes in are left out unless a test reads Host.Printed directly.
 * Positions are given relative to the spot's world position through At, and DragOff holds its drag
 * open, so each caller releases it.
 */
using System.Collections.Generic;
using System.Linq;
using MelvoRo;
using Robots.Core;
using Robots.Cupcake;
using Robots.Robot;
using UnityEngine;
using Xunit;

namespace Robots.Tests
{
    using Cupcake = Robots.Cupcake.Cupcake;

    public class CupcakeTests : GameTest
    {
        // Seeds under which the grab's smash roll hits, or misses.
        const int Smash = 2;
        const int Miss = 1;

        /// <summary>
        /// Number of printed lines right after the spot started. Played skips these.
        /// </summary>
        int m_Mark;

        static CupcakeSpotController Spot
        {
            get { return Object.FindObjectOfType<CupcakeSpotController>(); }
        }

        static Vector2 At(float x, float y)
        {
            // The cast to Vector2 drops the spot's z, so the offsets are in the spot's x and y
            // only.
            return (Vector2)Spot.Transform.position + new Vector2(x, y);
        }

        /// <summary>The cupcakes that can be touched, the one furthest along the belt first.</summary>
        static Cupcake[] Cupcakes
        {
            // Cupcakes with a disabled touch area are left out. That includes the crumbs left by a
            // smash, whose touch area the smash test shows is off.
            get { return Object.FindObjectsOfType<Cupcake>().Where(c => c.TouchArea.enabled).OrderByDescending(c => c.Transform.position.x).ToArray(); }
        }

        static T Find<T>() where T : Object
        {
            return Object.FindObjectOfType<T>();
        }

        static ParticleSystem Emitter(ParticleType type)
        {
            // Single throws unless exactly one emitter has this type.
            return Object.FindObjectsOfType<Find_ParticleEmitterType>().Single(e => e.Type == type).ParticleSystem;
        }

        static int Emitted(ParticleType type)
        {
            // This is the number of live particles at the time of the call, so tests read it soon
            // after the burst.
            return Emitter(type).particleCount;
        }

        static string Animation(Cupcake cupcake)
        {
            return cupcake.GetComponentInChildren<MeshAnimatorMultiplexer>().Animator.name;
        }

        /// <summary>
        /// Tests call this first, except the face test, which loads the scene itself to watch its
        /// first moments.
        /// </summary>
        void Start()
        {
            WorldPlay.Start("CupcakeSpot");
            m_Mark = Host.Printed.Count;
        }

        /// <summary>How often the sound played since the spot came in.</summary>
        int Played(string clip)
        {
            // A line counts only if it is exactly the clip name after the note sign and a space.
            return Host.Printed.Skip(m_Mark).Count(line => line == "♪ " + clip);
        }

        static void Swipe(float fromX, float toX)
        {
            // Every swipe runs at belt height and takes 4 move steps. The tests show that only a
            // swipe to the right, with fromX less than toX, rolls the belt.
            RobotWorld.Press(At(fromX, Player.CupcakeSpot.BeltHeight));
            RobotWorld.Move(At(fromX, Player.CupcakeSpot.BeltHeight), At(toX, Player.CupcakeSpot.BeltHeight), 4);
            RobotWorld.Release();
        }

        /// <summary>Grabs the cupcake furthest along (its smash roll seeded) and drags it to a world point, holding it there.</summary>
        static Cupcake DragOff(int seed, Vector2 to)
        {
            Cupcake cupcake = Cupcakes[0];
            Random.InitState(seed);
            // The grab point is 0.3 above the cupcake's position. The drag takes 20 steps and is
            // not released.
            RobotWorld.Drag((Vector2)cupcake.Transform.position + new Vector2(0f, 0.3f), to, 20);
            return cupcake;
        }

        [Fact]
        public void ThePiecesComeInAndTheBeltRollsTheFirstCupcakeUnderTheFrost()
        {
            Start();

            // Host.Printed is counted as a whole here, because these clips play before the mark
            // that Played uses. Four pieces come in, one clip each.
            Assert.Equal(4, Host.Printed.Count(line => line == "♪ Audio_TransitionIn"));
            foreach (TransitionInOut piece in Object.FindObjectsOfType<TransitionInOut>())
            {
                Assert.False(piece.IsRunning);
                // Every piece has stopped running and rests on the "<name> In" marker under the
                // spot's Game child.
                Assert.Equal(Spot.Transform.Find("Game/" + piece.name + " In").position, piece.Transform.position);
            }
            Assert.Equal(1, Host.Printed.Count(line => line == "♪ Audio_NextItem"));
            Cupcake cupcake = Assert.Single(Cupcakes);
            // The first cupcake sits one module width left of the spot and 0.25 above belt height,
            // within 0.01.
            Assert.True(Vector2.Distance(At(-Player.CupcakeSpot.ModuleWidth, Player.CupcakeSpot.BeltHeight + 0.25f), cupcake.Transform.position) < 0.01f);
            Assert.Equal("Full", Animation(cupcake));
            Assert.Equal(ContinueButton.States.Showing, Spot.ContinueButton.State);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void ARightSwipeOnTheBeltOrALimbHittingTheLeverRollsTheNextCupcakeIn()
        {
            Start();
            Cupcake first = Cupcakes[0];

            // A swipe to the left plays no NextItem, and the reverse swipe after it plays one.
            Swipe(-1.4f, -2.4f);
            Host.Run(1.5f);
            Assert.Equal(0, Played("Audio_NextItem"));
            Swipe(-2.4f, -1.4f);
            Host.Run(1.5f);
            Assert.Equal(1, Played("Audio_NextItem"));
            Assert.Equal(2, Cupcakes.Length);
            // The roll carries the first cupcake one module to the right, to x 0 relative to the
            // spot.
            Assert.True(Vector2.Distance(At(0f, Player.CupcakeSpot.BeltHeight + 0.25f), first.Transform.position) < 0.01f);

            ControlLever lever = Find<ControlLever>();
            WorldPlay.Tap(lever);
            Assert.Equal(1, Played("Audio_Tap"));
            // Three frames after the tap, the lever's Base child is scaled above 0.75 on x.
            Host.Step(3);
            Assert.True(lever.Transform.Find("Base").localScale.x > 0.75f);
            while (Played("Audio_Hit") == 0) Host.Step();
            Host.Run(0.1f);
            // A non-zero x in the pole's up vector means the hit has tilted it.
            Assert.True(Mathf.Abs(Find<WobblyPoleMotion>().Transform.up.x) > 0.01f);
            Assert.Equal(2, Played("Audio_NextItem"));
            Host.Run(1.5f);
            Assert.False(first.gameObject.activeSelf);
            // Another 1.5 seconds takes the first cupcake out of play, and two touchable cupcakes
            // remain.
            Assert.Equal(2, Cupcakes.Length);
        }

        [Fact]
        public void AWeirdCupcakeRollPicksAnyOfTheWeirdVariations()
        {
            Start();
            CupcakeManager manager = Find<CupcakeManager>();
            ConveyerBeltModule module = Find<ConveyerBelt>().AssemblyModules[0];
            HashSet<string> variations = new HashSet<string>();
            // Forty rolls are made, and the test passes only if both weird variations appear among
            // them. DiscardCupcakes empties the module after each roll, so GetComponentInChildren
            // finds the new cupcake each time.
            for (int i = 0; i < 40; i++)
            {
                manager.AddCupcakeToConveyerBeltModule(module);
                variations.Add(module.GetComponentInChildren<MeshAnimatorMultiplexer>().name);
                module.DiscardCupcakes();
            }
            Assert.Contains("Weird 3", variations);
            Assert.Contains("Weird 4", variations);
        }

        [Fact]
        public void ALeverSetToMoveTheBeltLeftWrapsItsFirstModuleNextToItsLast()
        {
            Start();
            ConveyerBelt belt = Find<ConveyerBelt>();
            // Player.Build.Set writes the named private field and returns the component, so the
            // tap below uses the lever turned to move the belt left.
            ControlLever lever = Player.Build.Set(Find<ControlLever>(), "m_MoveBeltRight", false);

            WorldPlay.Tap(lever);
            Host.Run(2.5f);
            List<ConveyerBeltModule> modules = belt.AssemblyModules;
            // Each module must lie one ModuleWidth to the right of the one before it, to three
            // decimal places, so none is left with a gap or overlap after wrapping.
            for (int i = 1; i < modules.Count; i++)
            {
                Assert.Equal(Player.CupcakeSpot.ModuleWidth, modules[i].Transform.position.x - modules[i - 1].Transform.position.x, 3);
            }
        }

        [Fact]
        public void ACupcakeDraggedOffTheBeltIsSmashedByTheLimbThatReachesForIt()
        {
            Start();
            Transform module = Cupcakes[0].Transform.parent;
            // The "as" cast gives null unless the left arm carries a Spinner; its motor's powered
            // frames show that the limb moved to hit.
            Spinner spinner = WorldPlay.Robot.FindLimbByType(LimbType.ArmLeft).Prong.AttachedPart as Spinner;

            // The colour is read before the cupcake is smashed, so it can be compared with the
            // start colour of the burst.
            Color colour = Cupcakes[0].GetComponentInChildren<Find_CupcakeColor>().Color;
            Cupcake cupcake = DragOff(Smash, At(-2.6f, 0.2f));
            // Waits at most 60 frames and stops early once the cupcake is gone.
            for (int i = 0; i < 60 && cupcake.gameObject.activeSelf; i++) Host.Step();

            Assert.False(cupcake.gameObject.activeSelf);
            Assert.True(spinner.Motor.PoweredFrames > 0);
            Assert.Equal(1, Played("Audio_CupcakeSmash"));
            // One smash gives 30 particles; the next test expects 60 after two.
            Assert.Equal(30, Emitted(ParticleType.CupcakeExplode));
            Assert.Equal(colour, Emitter(ParticleType.CupcakeExplode).startColor);
            // The smashed cupcake leaves a crumbs cupcake in its module, and that one cannot be
            // touched.
            Cupcake crumbs = module.GetComponentInChildren<Cupcake>();
            Assert.Equal("Crums", Animation(crumbs));
            Assert.False(crumbs.TouchArea.enabled);
            Assert.Contains(WorldPlay.Robot.GetFaceExpressionType(), new[] { FaceExpressionType.Laugh, FaceExpressionType.Kawaii, FaceExpressionType.Giggle, FaceExpressionType.Happy });
            // DragOff holds the drag, so it is let go here.
            RobotWorld.Release();
        }

        [Fact]
        public void ACupcakeDroppedOnTheRobotsHeadIsEatenAndOneDroppedElsewhereBurstsOnTheBelt()
        {
            Start();
            // Held above the spot with the miss seed, the cupcake draws no limb, so every limb's
            // target trigger stays null.
            Cupcake eaten = DragOff(Miss, At(0f, 1.2f));
            Host.Run(1f);
            Assert.All(WorldPlay.Robot.Limbs, limb => Assert.Null(limb.Triggerer.TargetTrigger));
            RobotWorld.Release();

            Assert.False(eaten.gameObject.activeSelf);
            Assert.Equal(1, Played("Audio_CupcakeSmash"));
            Assert.Equal(FaceExpressionType.Silly, WorldPlay.Robot.GetFaceExpressionType());

            // The eaten cupcake has gone, so the belt is rolled to bring another in before the
            // second drag.
            Swipe(-2.4f, -1.4f);
            Host.Run(1.5f);
            Cupcake dropped = DragOff(Miss, At(-3f, 1.5f));
            Host.Run(1f);
            RobotWorld.Release();
            Host.Run(0.2f);
            Assert.True(dropped.gameObject.activeSelf);
            Assert.False(dropped.TouchArea.enabled);
            // After release the dropped cupcake falls below where it was let go, its touch area
            // off, before it bursts.
            Assert.True(dropped.Transform.position.y < At(0f, 1.2f).y);
            Host.Run(1.5f);
            Assert.False(dropped.gameObject.activeSelf);
            Assert.Equal(2, Played("Audio_CupcakeSmash"));
            // The total is 60 because each of the two bursts adds 30.
            Assert.Equal(60, Emitted(ParticleType.CupcakeExplode));
        }

        [Fact]
        public void ALimbOnTheFrostButtonDropsFrostThatSticksOnTheCupcakeAndSprinklesStickOnTheFrost()
        {
            Start();
            Cupcake cupcake = Cupcakes[0];

            WorldPlay.Tap(Find<DispenseFrostButton>());
            Host.Run(2f);
            Assert.Equal(1, Played("Audio_Hit"));
            Assert.Equal(1, Played("Audio_FrostDrop"));
            Assert.Equal(1, Played("Audio_FrostStick"));
            Assert.Equal(10, Emitted(ParticleType.FrostingSplat));
            // Only the top frost of a stack keeps its collider on. One drop gives a stack count of
            // 2.
            Frost top = Object.FindObjectsOfType<Frost>().Single(f => f.Collider.enabled);
            Assert.Equal(2, top.CurrentStackCount);
            Assert.Same(cupcake, top.Cupcake);
            Assert.Equal(1f, cupcake.TouchArea.Bounds.size.y, 3);
            Assert.True(top.Transform.position.y > cupcake.Transform.position.y);

            Swipe(-2.4f, -1.4f);
            Host.Run(1.5f);
            // After a roll, the frost has moved with the cupcake and stays within 0.05 of it on x.
            Assert.True(Mathf.Abs(top.Transform.position.x - cupcake.Transform.position.x) < 0.05f);
            Random.InitState(Smash);
            WorldPlay.Tap(Find<DispenseSprinklesButton>());
            Host.Run(2f);
            Assert.Equal(1, Played("Audio_SprinkleShake"));
            Sprinkle sprinkle = top.Sprinkles.First();
            Assert.Same(top, sprinkle.FrostStuckedTo);
            // The sprinkle hangs three levels under the frost it stuck to.
            Assert.Same(top.Transform, sprinkle.Transform.parent.parent.parent);
            Assert.True(Played("Audio_SprinkleStick") > 0);
        }

        [Fact]
        public void WhileIdleTheRobotLooksAroundAndGrowsFromNormalToWaitingToBored()
        {
            Start();
            List<FaceExpressionType> faces = new List<FaceExpressionType>();
            HashSet<Transform> looks = new HashSet<Transform>();
            Head head = WorldPlay.Robot.Heads.Single();
            for (int i = 0; i < 40; i++)
            {
                Host.Run(0.5f);
                faces.Add(WorldPlay.Robot.GetFaceExpressionType());
                looks.Add(head.FaceLook.TargetTransform);
            }

            int waiting = faces.FindIndex(f => f == FaceExpressionType.Wary || f == FaceExpressionType.Miffed);
            int bored = faces.FindIndex(f => f == FaceExpressionType.Sleep || f == FaceExpressionType.Wince);
            Assert.All(faces.Take(waiting), f => Assert.Contains(f, new[] { FaceExpressionType.Idle, FaceExpressionType.Happy }));
            // FindIndex gives -1 when no face matches. This range needs the waiting face to appear
            // after at least one earlier face, and a bored face to appear later. For example,
            // waiting at 3 and bored at 7 passes. A bored index of -1 fails.
            Assert.InRange(waiting, 1, bored - 1);
            // The head must have looked at more than one distinct random look-at target during the
            // 20 seconds.
            Assert.True(looks.Count(t => t != null && t.GetComponent<Find_RoboRandomLookAtTransform>() != null) > 1);
        }

        [Fact]
        public void TheFaceReactsToThePiecesComingInWithinTheSpotsFirstSecond()
        {
            // The scene is loaded without Start, so the face is read 0.7 seconds after the spot
            // begins.
            Host.LoadScene("CupcakeSpot");
            Host.Run(0.7f);
            Assert.Contains(WorldPlay.Robot.GetFaceExpressionType(), new[] { FaceExpressionType.Happy, FaceExpressionType.Giggle, FaceExpressionType.Kawaii });
        }

        [Fact]
        public void TheContinueButtonMovesTheWorldOnToThePhotoClearingTheQueuesAndReleasingTheTriggers()
        {
            Start();
            // Four rolls and a frost press are queued, then the continue button is tapped. The
            // counts below show that one roll plays and the frost press never reaches a hit, so
            // the rest are cleared.
            for (int i = 0; i < 4; i++) Swipe(-2.4f, -1.4f);
            WorldPlay.Tap(Find<DispenseFrostButton>());

            WorldPlay.Tap(Spot.ContinueButton);
            Host.Run(1.5f);

            Assert.Equal(SpotType.TakePhotoSpot, Find<WorldController>().SpotType);
            Assert.Equal(1, Played("Audio_NextItem"));
            Assert.Equal(0, Played("Audio_Hit"));
            Assert.Equal(4, Played("Audio_TransitionOut"));
            // The true argument includes inactive triggers, which the next check expects all of
            // them to be.
            SequencerTrigger[] triggers = Spot.GetComponentsInChildren<SequencerTrigger>(true);
            Assert.All(triggers, t => Assert.False(t.IsSequencerEnabled));
            Assert.All(triggers, t => Assert.False(t.gameObject.activeSelf));
            Assert.All(WorldPlay.Robot.Limbs, limb => Assert.Null(limb.Triggerer.TargetTrigger));
            Assert.Contains(WorldPlay.Robot.GetFaceExpressionType(), new[] { FaceExpressionType.Shocked, FaceExpressionType.Giggle });
        }

        [Fact]
        public void AScreenSizeAdjusterOnA4To3ScreenLeavesItsObjectWhereItIsDepthIncluded()
        {
            Start();
            // The spot is moved 1 along z so that the check below covers depth too.
            Spot.Transform.position += new Vector3(0f, 0f, 1f);
            Transform button = Spot.ContinueButton.transform;
            Vector3 at = button.position;
            foreach (Axis axis in new[] { Axis.X, Axis.Y })
            {
                PositionRelativeToScreenSizeAdjuster adjuster = Player.Build.Set(button.gameObject.AddComponent<PositionRelativeToScreenSizeAdjuster>(), "m_Axis", axis);
                adjuster.AdjustPosition();
                // Running the adjustment twice shows that repeating it does not shift the button,
                // which must stay within 0.001 of where it was.
                adjuster.AdjustPosition();
                Assert.True(Vector3.Distance(at, button.position) < 0.001f);
            }
        }

        [Fact]
        public void TheBeltQueuesThreeRollsAtMostAndALimbDraggedFastThroughACupcakeSmashesItInPlace()
        {
            Start();
            for (int i = 0; i < 5; i++) Swipe(-2.4f, -1.4f);
            Host.Run(6f);
            // Five swipes give four rolls, which fits the test name: at most three rolls are held
            // in the queue, on top of the one running.
            Assert.Equal(4, Played("Audio_NextItem"));

            Cupcake cupcake = Cupcakes.Last();
            RoboLimb arm = WorldPlay.Robot.FindLimbByType(LimbType.ArmLeft);
            // The arm's end is dragged in just two steps to 0.5 below the rightmost cupcake's
            // opposite end of the list. That is the leftmost touchable one, and the fast drag
            // passes through it.
            RobotWorld.Drag(arm.EndPoint, (Vector2)cupcake.Transform.position + new Vector2(0f, -0.5f), 2);
            Host.Run(0.2f);
            RobotWorld.Release();
            Assert.Equal(1, Played("Audio_CupcakeSmash"));
            // A smash in place keeps the cupcake active but switches it to the crumbs animation.
            Assert.True(cupcake.gameObject.activeSelf);
            Assert.Equal("Crums", Animation(cupcake));
        }

        [Fact]
        public void AFrostStackStopsAtEightAndTheDispensersServeFourQueuedPressesAtMostTakingWhatIsLeftInThePool()
        {
            Start();
            DispenserFrost frost = Find<DispenserFrost>();
            // Six presses give four drops and four more presses give four more, eight in all. Only
            // seven stick, because the stack is full at eight.
            for (int i = 0; i < 6; i++) frost.DispenseFrost();
            Host.Run(3f);
            for (int i = 0; i < 4; i++) frost.DispenseFrost();
            Host.Run(4f);
            Assert.Equal(8, Played("Audio_FrostDrop"));
            Assert.Equal(7, Played("Audio_FrostStick"));
            Assert.Equal(8, Object.FindObjectsOfType<Frost>().Single(f => f.Collider.enabled).CurrentStackCount);
            // The touch area is 1 high at stack 2 and 2.5 at stack 8, that is 1 + (8 - 2) × 0.25,
            // or 0.25 per layer.
            Assert.Equal(2.5f, Cupcakes[0].TouchArea.Bounds.size.y, 3);

            DispenserSprinkle sprinkles = Find<DispenserSprinkle>();
            for (int i = 0; i < 6; i++) sprinkles.DispenseSprinkle();
            int most = 0;
            // Samples the sprinkle count before each of 180 frames and keeps the highest.
            for (int i = 0; i < 180; i++, Host.Step()) most = Mathf.Max(most, Object.FindObjectsOfType<Sprinkle>().Length);
            Assert.Equal(4, Played("Audio_SprinkleShake"));
            // Six presses give only four shakes, and no more than 20 sprinkles are alive at once.
            Assert.Equal(20, most);
            Assert.Empty(Host.Exceptions);
        }
    }
}
