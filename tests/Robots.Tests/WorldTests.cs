/*
 * Starts the world through the player program or the host and checks the spot system: which spot
 * is reached, how a starter robot comes through with its parts, the home button, music switching,
 * the quit analytics line, and the guards against overlapping transitions and duplicate spot
 * loads.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Robots.ChooseTorso;
using Robots.Core;
using Robots.Robot;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Robots.Tests
{
    public class WorldTests : GameTest
    {
        /// <summary>
        /// Includes DontDestroyOnLoad, which the home-button test filters out.
        /// </summary>
        static string[] SceneNames
        {
            get { return Host.LoadedScenes.Select(s => s.name).ToArray(); }
        }

        [Fact]
        public void ThePlayerStartsTheWorldWhichGoesToTheTorsoSpotWhereTheHugbotComesInAndDrHarveyPoints()
        {
            // Program.Run reads its commands from the reader; "wait 5" runs five seconds, and a
            // return of 0 is expected.
            Assert.Equal(0, Player.Program.Run("World", new StringReader("wait 5\n")));

            Assert.Equal(SpotType.ChooseTorsoSpot, WorldPlay.World.SpotType);
            ChooseTorsoSpotController spot = (ChooseTorsoSpotController)WorldPlay.World.GetSpotController(SpotType.ChooseTorsoSpot);
            Assert.Equal(ChooseTorsoSpotController.TorsoSpotStates.Ready, spot.State);
            // After five seconds the hugbot's In animation is at index 35, and DrHarvey has passed
            // Point at index 29 and is playing Out3.
            Assert.Equal(35, spot.Hugbot.GetAnimator("In").CurrentIndex);
            Assert.Equal(29, WorldPlay.World.DrHarvey.HostMultiplexer.GetAnimator("Point").CurrentIndex);
            Assert.Equal("Out3", WorldPlay.World.DrHarvey.HostMultiplexer.Animator.name);
            Assert.Contains("♪ Torso Music", Host.Printed);
            Assert.Equal(ContinueButton.States.Showing, spot.ContinueButton.State);
        }

        [Fact]
        public void StartingInThePartsSpotLoadsTheWorldAndHandsItTheStartersRobotWithItsParts()
        {
            Assert.Equal(0, Player.Program.Run("ChoosePartsSpot", new StringReader("wait 3\n")));

            Assert.Equal(SpotType.ChoosePartsSpot, WorldPlay.World.SpotType);
            RoboPuppet robot = WorldPlay.Robot;
            Assert.Same(WorldPlay.World.RobotController.transform, robot.transform.parent);
            Assert.Equal("TwoEyedHead", robot.FindLimbByType(LimbType.Neck).Prong.AttachedPart.name);
            Assert.Equal("Claw", robot.FindLimbByType(LimbType.ArmRight).Prong.AttachedPart.name);
            Assert.Equal(WorldPlay.World.GetSpotMarker(SpotType.ChoosePartsSpot).CameraPosition, Camera.main.transform.position);
            Assert.Equal(WorldPlay.World.GetSpotMarker(SpotType.ChoosePartsSpot).RobotPosition, robot.transform.position);
        }

        [Fact]
        public void AStartersRobotBuiltInactiveIsWokenWithItsPartsOn()
        {
            // The template's starter robot is deactivated inside Host.Prefab, so instantiating it
            // has to wake the robot with its parts attached.
            Transform spot = Host.Prefab(() =>
            {
                Transform built = new GameObject("Spot").transform;
                Player.Robot.BuildStarter(built, new[] { LimbType.Neck }, "TwoEyedHead");
                built.GetComponentInChildren<RoboPuppet>().gameObject.SetActive(false);
                return built;
            });

            // The true argument lets GetComponentInChildren find the robot even if it were still
            // inactive.
            RoboPuppet robot = UnityEngine.Object.Instantiate(spot).GetComponentInChildren<RoboPuppet>(true);

            Assert.Empty(Host.Exceptions);
            Assert.True(robot.gameObject.activeSelf);
            Assert.Equal("TwoEyedHead", robot.FindLimbByType(LimbType.Neck).Prong.AttachedPart.name);
        }

        [Fact]
        public void TheHomeButtonLeadsToTheTitleTearingDownTheSpotsAndClearingTheStarter()
        {
            WorldPlay.Start("World");
            SpotController spot = WorldPlay.World.GetSpotController(SpotType.ChooseTorsoSpot);

            WorldPlay.Tap(WorldPlay.World.HomeButton);
            Host.Step();

            Assert.Equal(new[] { "Title" }, SceneNames.Where(n => n != "DontDestroyOnLoad"));
            Assert.True(spot == null);
            // State is a non-public instance property read through reflection; Unknown shows the
            // starter was cleared.
            PropertyInfo state = typeof(SpotStarter).GetProperty("State", BindingFlags.Instance | BindingFlags.NonPublic);
            Assert.Equal(SpotStarterState.Unknown, state.GetValue(SpotStarter.Instance));
        }

        [Fact]
        public void MusicSwitchedAwayFromBeforeItsDelayNeverStarts()
        {
            WorldPlay.Start("World");
            WorldAudioController audio = UnityEngine.Object.FindObjectOfType<WorldAudioController>();

            // Cupcake music is asked for and then, one step later, replaced by the music spot's
            // audio; only the later one may start within two seconds.
            audio.PlaySpotAudio(SpotType.CupcakeSpot);
            Host.Step();
            audio.PlaySpotAudio(SpotType.MusicSpot);
            Host.Run(2f);

            Assert.Contains("♪ Music Music", Host.Printed);
            Assert.DoesNotContain("♪ Cupcake Music", Host.Printed);
        }

        [Fact]
        public void QuittingTracksTheAppExitWithTheCurrentSpot()
        {
            WorldPlay.Start("World");

            Host.Quit();

            Assert.Equal("Analytics: App Exit, Spot: ChooseTorsoSpot", Host.Printed.Last());
        }

        [Fact]
        public void OneTransitionRunsAtATimeAndAnotherAskedMeanwhileIsDropped()
        {
            // Only two steps, so the world's own first transition is still running when GoToSpot
            // asks for another.
            Host.LoadScene("World");
            Host.Step(2);

            WorldPlay.World.GoToSpot(SpotType.ChoosePartsSpot, true);
            Host.Run(5f);

            Assert.Contains("Warning: Cannot go to spot [ChoosePartsSpot] because a SpotTransition is already running", Host.Printed);
            Assert.Equal(SpotType.ChooseTorsoSpot, WorldPlay.World.SpotType);
            Assert.Null(WorldPlay.World.GetSpotController(SpotType.ChoosePartsSpot));
        }

        [Fact]
        public void ASpotLoadsOnceAndASecondControllerForItIsRefused()
        {
            Host.LoadScene("World");
            Host.Step();

            // The first load returns a coroutine, and once the spot is loaded a second request
            // returns null.
            Assert.IsType<Coroutine>(WorldPlay.World.LoadSpotAsync(SpotType.ChooseTorsoSpot));
            Host.Run(5f);
            Assert.Single(SceneNames, n => n == "ChooseTorsoSpot");
            SpotController spot = WorldPlay.World.GetSpotController(SpotType.ChooseTorsoSpot);
            Assert.Null(WorldPlay.World.LoadSpotAsync(SpotType.ChooseTorsoSpot));

            // Loading the scene directly, past the world, makes a second controller, which throws
            // and leaves the first one registered.
            SceneManager.LoadSceneAsync("ChooseTorsoSpot", LoadSceneMode.Additive);
            Host.Step();

            Assert.Contains(Host.Exceptions, e => e is InvalidOperationException && e.Message == "Spot controller already exists: ChooseTorsoSpot");
            Assert.Same(spot, WorldPlay.World.GetSpotController(SpotType.ChooseTorsoSpot));
        }
    }
}
