/*
 * Drives the parts-choosing spot end to end: each test first moves the world there with
 * WorldPlay.GoToParts. It then drags parts and torso skins with WorldPlay.DragAndDrop and checks
 * where they end up, which sounds appear in Host.Printed, and the continue button's state. Prong
 * reads the prong of the robot's limb of a given type. Dispenser finds a dispenser by its name.
 * Bring combines the two to move a dispenser's offered part onto a prong.
 */
using System.Linq;
using Robots.ChooseParts;
using Robots.Core;
using Robots.Robot;
using UnityEngine;
using Xunit;

namespace Robots.Tests
{
    public class ChoosePartsTests : GameTest
    {
        static PartProng Prong(LimbType type)
        {
            return WorldPlay.Robot.FindLimbByType(type).Prong;
        }

        static PartDispenser Dispenser(string category)
        {
            // Single throws if no dispenser, or more than one, has this name, so a category name
            // that is missing or duplicated fails the test at once.
            return Object.FindObjectsOfType<PartDispenser>().Single(d => d.name == category);
        }

        /// <summary>Takes the part held out by the category's dispenser and drops it on the prong.</summary>
        static Part Bring(string category, PartProng prong)
        {
            // The part is read before the drop because a successful drop makes the dispenser hold
            // out a different part, as the first test checks.
            Part part = Dispenser(category).Limb.Prong.AttachedPart;
            WorldPlay.DragAndDrop(part.Collider.bounds.center, prong.Position);
            return part;
        }

        [Fact]
        public void APartDraggedFromADispenserOntoAProngAttachesAndTheContinueButtonMovesOnToThePowerUp()
        {
            ChoosePartsSpotController spot = WorldPlay.GoToParts();
            Assert.Equal(ContinueButton.States.Hidden, spot.ContinueButton.State);

            // Marks how many lines were printed so far, so the sound check below sees only lines
            // printed after this point.
            int printed = Host.Printed.Count;

            Part head = Bring("Heads", Prong(LimbType.Neck));

            Assert.Same(head, Prong(LimbType.Neck).AttachedPart);
            string[] sounds = { "♪ DetachPart", "♪ AttachPart", "♪ Bolt" };
            // Only the three listed clips pass the filter, and their order is checked. Here that
            // is a detach then a bolt, then an attach then a bolt.
            Assert.Equal(new[] { "♪ DetachPart", "♪ Bolt", "♪ AttachPart", "♪ Bolt" }, Host.Printed.Skip(printed).Where(sounds.Contains));
            Part next = Dispenser("Heads").Limb.Prong.AttachedPart;
            Assert.NotNull(next);
            Assert.NotSame(head, next);
            Assert.Equal(ContinueButton.States.Showing, spot.ContinueButton.State);

            WorldPlay.Tap(spot.ContinueButton);
            Host.Run(0.5f);
            Assert.Equal(SpotType.PowerUpSpot, WorldPlay.World.SpotType);
            // Moving on leaves a part named BlankPart on the left leg's prong, while the chosen
            // head stays on the neck.
            Assert.Equal("BlankPart", Prong(LimbType.LegLeft).AttachedPart.name);
            Assert.Same(head, Prong(LimbType.Neck).AttachedPart);
        }

        [Fact]
        public void APartDroppedOnAnOccupiedProngSwapsTheOldOneBackToItsDispenser()
        {
            WorldPlay.GoToParts();
            Part first = Bring("Heads", Prong(LimbType.Neck));

            // The second Bring takes the new part the dispenser offered after the first drop and
            // puts it on the prong the first part already holds.
            Part second = Bring("Heads", Prong(LimbType.Neck));

            Assert.Same(second, Prong(LimbType.Neck).AttachedPart);
            Assert.Same(first, Dispenser("Heads").Limb.Prong.AttachedPart);
            Assert.False(WorldPlay.Robot.ContainsPart(first));
        }

        [Fact]
        public void AFarDropLeavesThePartLooseAndTheContinueButtonShowsOnlyWhileAPartIsOn()
        {
            ChoosePartsSpotController spot = WorldPlay.GoToParts();
            // With no part attached, tapping continue and waiting leaves the world in the
            // choose-parts spot.
            WorldPlay.Tap(spot.ContinueButton);
            Host.Run(0.5f);
            Assert.Equal(SpotType.ChoosePartsSpot, WorldPlay.World.SpotType);

            Part loose = Bring("Claws", Prong(LimbType.ArmRight));
            // The part is dragged 1 to the right and 2.5 up from where it landed on the prong. It
            // ends up loose, under the spot's DroppedParts object.
            WorldPlay.DragAndDrop(loose.Collider.bounds.center, loose.Collider.bounds.center + new Vector3(1f, 2.5f));
            Assert.False(loose.IsAttached);
            Assert.Same(spot.DroppedParts.transform, loose.transform.parent);
            // Half a second passes before the check, so the button has time to react to the part
            // coming off.
            Host.Run(0.5f);
            Assert.Equal(ContinueButton.States.Hidden, spot.ContinueButton.State);

            WorldPlay.Tap(spot.ContinueButton);
            Host.Run(0.5f);
            Assert.Equal(SpotType.ChoosePartsSpot, WorldPlay.World.SpotType);
        }

        [Fact]
        public void ASkinDraggedOntoTheTorsoGoesOnAndTheNextOneTakesItsPlace()
        {
            WorldPlay.GoToParts();
            TorsoSkinDispenser dispenser = Object.FindObjectOfType<TorsoSkinDispenser>();
            TorsoSkin first = dispenser.CurrentSkin;
            Vector2 torso = WorldPlay.Robot.Torso.Shape.Bounds.center;

            WorldPlay.DragAndDrop(first.transform.position, torso);
            Assert.Same(WorldPlay.Robot, first.AttachedRobot);
            Assert.Same(WorldPlay.Robot.Torso.transform, first.transform.parent);

            // CurrentSkin is read again after the first drop, so it gives the skin that took the
            // first one's place.
            TorsoSkin second = dispenser.CurrentSkin;
            WorldPlay.DragAndDrop(second.transform.position, torso);
            Assert.Same(WorldPlay.Robot, second.AttachedRobot);
            Assert.False(first.IsAttached);
            // One skin at most stays under the torso: dropping the second one takes the first off.
            Assert.Single(WorldPlay.Robot.Torso.GetComponentsInChildren<TorsoSkin>());
        }
    }
}
