/*
 * Checks the torso carousel at the start of the world. The tests pick a tile by a tap or the
 * continue button, or scroll the carousel by dragging and by tapping beside the centre. xUnit
 * builds a new instance for each test, so the constructor starts a fresh "World" and finds its
 * torso spot controller for every test. CentreTile and TileAfter let the tests name tiles by their
 * place in the carousel rather than by their world position.
 */
using System.Linq;
using Robots.ChooseParts;
using Robots.ChooseTorso;
using Robots.Core;
using UnityEngine;
using Xunit;

namespace Robots.Tests
{
    public class ChooseTorsoTests : GameTest
    {
        readonly WorldController m_World;
        readonly ChooseTorsoSpotController m_Spot;

        public ChooseTorsoTests()
        {
            m_World = WorldPlay.Start("World");
            m_Spot = Object.FindObjectOfType<ChooseTorsoSpotController>();
        }

        /// <summary>The carousel's tile nearest the middle of the view.</summary>
        Transform CentreTile
        {
            // Tiles are ranked by the distance of their x from zero. If two tie, OrderBy keeps the
            // one earlier in Tiles.
            get { return m_Spot.Scroller.Tiles.OrderBy(t => Mathf.Abs(t.position.x)).First(); }
        }

        /// <summary>The tile that many steps along the carousel from the given one.</summary>
        Transform TileAfter(Transform tile, int steps)
        {
            int count = m_Spot.Scroller.Tiles.Count;
            // Adding count before the modulo keeps the index non-negative for steps down to minus
            // count. For example, with 5 tiles, index 0 and steps -1, this gives (0 - 1 + 5) % 5 =
            // 4, the last tile.
            return m_Spot.Scroller.Tiles[(m_Spot.Scroller.Tiles.IndexOf(tile) + steps + count) % count];
        }

        [Fact]
        public void TappingTheCentreTileMakesItTheWorldsRobotAndTheArmPullsItToTheParts()
        {
            Transform tile = CentreTile;

            // This tap point lies on the centre tile: the next line expects that tile to become
            // the robot.
            RobotWorld.Tap(new Vector2(0.2f, -0.5f));
            Assert.Same(tile, m_World.RobotController.Robot.transform);
            Assert.Equal(SpotType.ChoosePartsSpot, m_World.SpotType);
            Host.Run(1.5f);
            // After 1.5 seconds the arm's mesh hangs under the robot controller while it carries
            // the torso. Five more seconds let the arm finish and hide.
            Assert.Same(m_World.RobotController.transform, m_World.HugbotArm.Mesh.parent);
            Host.Run(5f);

            string[] sounds = { "♪ Selected", "♪ Arm In", "♪ Grab", "♪ Move", "♪ Arm Out" };
            Assert.Equal(sounds, Host.Printed.Where(sounds.Contains));
            Assert.Equal(m_World.GetSpotMarker(SpotType.ChoosePartsSpot).RobotPosition, tile.position);
            Assert.False(m_World.HugbotArm.Mesh.gameObject.activeSelf);
            // The == operator is used rather than Assert.Null, so Object's own equality decides
            // whether the torso spot controller is gone, not a plain reference check.
            Assert.True(m_Spot == null);
            Assert.NotNull(m_World.GetSpotController(SpotType.ChoosePartsSpot));
        }

        [Fact]
        public void DraggingTheCarouselScrollsItAndATapBesideTheCentreStepsOneTile()
        {
            Transform first = CentreTile;

            // A drag from x 1.5 to x -1.5 in 30 steps pulls the first tile past x -2. After
            // release and 2 seconds, the carousel settles with the next tile in the middle.
            RobotWorld.Drag(new Vector2(1.5f, -0.5f), new Vector2(-1.5f, -0.5f), 30);
            Assert.True(first.position.x < -2f);
            RobotWorld.Release();
            Host.Run(2f);
            Assert.Same(TileAfter(first, 1), CentreTile);

            // A tap to the right of the centre steps one tile forward, and the tap at x -3 below
            // steps one back.
            RobotWorld.Tap(new Vector2(3f, -0.5f));
            Host.Run(2f);
            Assert.Same(TileAfter(first, 2), CentreTile);
            RobotWorld.Tap(new Vector2(-3f, -0.5f));
            Host.Run(2f);
            Assert.Same(TileAfter(first, 1), CentreTile);
            // The settled tile's x must match 0 to two decimal places.
            Assert.Equal(0f, CentreTile.position.x, 2);
            Assert.Null(m_World.RobotController.Robot);
        }

        [Fact]
        public void TheContinueButtonPicksTheCentreTileToo()
        {
            Transform tile = CentreTile;

            WorldPlay.Tap(m_Spot.ContinueButton);
            Host.Run(0.5f);

            Assert.Same(tile, m_World.RobotController.Robot.transform);
            Assert.Equal(SpotType.ChoosePartsSpot, m_World.SpotType);
            // Continuing plays the Tapped clip instead of the Selected clip that a direct tile tap
            // plays.
            Assert.DoesNotContain("♪ Selected", Host.Printed);
            Assert.Contains("♪ Tapped", Host.Printed);
        }
    }
}
