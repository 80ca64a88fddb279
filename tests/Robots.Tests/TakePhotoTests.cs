/*
 * Runs the TakePhotoSpot scene through the test host: the spot rising in, the photo button, the
 * continue button that packs and ships the robot, and the part catalog that saves unlocked keys to
 * PlayerPrefs. The helpers build on each other. Start loads the scene and finds the spot
 * controller, TakePhoto taps the photo button and runs two seconds, and TakePhotoAndLeave then
 * taps continue and runs fourteen more. Host.Printed grows across a run, so tests record its count
 * first and check only the lines printed since. A PlayerPrefs string set before a test decides
 * which parts count as already unlocked.
 */
using System.Collections.Generic;
using System.Linq;
using Robots.Core;
using Robots.Robot;
using Robots.TakePhoto;
using Robots.Utils;
using UnityEngine;
using Xunit;

namespace Robots.Tests
{
    public class TakePhotoTests : GameTest
    {
        /// <summary>
        /// WorldPlay.Start runs five seconds after loading, so the controller returned belongs to a
        /// spot that has already come in; the first test loads the scene itself to watch the
        /// arrival.
        /// </summary>
        static TakePhotoSpotController Start()
        {
            WorldPlay.Start("TakePhotoSpot");
            return Object.FindObjectOfType<TakePhotoSpotController>();
        }

        /// <summary>
        /// Two seconds covers the shutter, the save and the photograph sliding in; after that the
        /// continue button is showing, as the continue-button test checks.
        /// </summary>
        static TakePhotoSpotController TakePhoto()
        {
            TakePhotoSpotController spot = Start();
            WorldPlay.Tap(spot.CameraRig.PhotoButton);
            Host.Run(2f);
            return spot;
        }

        /// <summary>Takes the photo, taps the continue button and runs until the world is back at the torso spot.</summary>
        static void TakePhotoAndLeave()
        {
            // Fourteen seconds is longer than the 12.5 s after the continue tap at which the
            // continue-button test finds the world back at the torso spot.
            WorldPlay.Tap(TakePhoto().ContinueButton);
            Host.Run(14f);
        }

        /// <summary>
        /// Skips the first count printed lines and keeps, in printed order, only those equal to one
        /// of lines, so Assert.Equal can check order as well as presence; a wanted line printed
        /// twice appears twice.
        /// </summary>
        static string[] PrintedSince(int count, params string[] lines)
        {
            return Host.Printed.Skip(count).Where(lines.Contains).ToArray();
        }

        [Fact]
        public void TheSpotComesInTheRigFocusesAndZoomsAndTheRobotPullsRandomFaces()
        {
            // Loads and steps once instead of calling WorldPlay.Start, so the rise can be seen
            // still at its origin before the spot's in-sequence has run.
            Host.LoadScene("TakePhotoSpot");
            Host.Step();
            TakePhotoSpotController spot = Object.FindObjectOfType<TakePhotoSpotController>();
            // The cast throws if the in-sequence's first item is not a MovingSequenceItem.
            MovingSequenceItem rise = (MovingSequenceItem)spot.SceneInSequence.SequenceItems[0];
            Assert.Equal(rise.Origin.position, rise.MovementObject.position);
            Assert.False(spot.CameraRig.PhotoButton.enabled);
            Host.Run(3f);

            Assert.Equal(rise.Destination.position, rise.MovementObject.position);
            Assert.Equal(SpotType.TakePhotoSpot, WorldPlay.World.SpotType);
            Assert.True(spot.CameraRig.PhotoButton.enabled);
            Assert.Contains("♪ Focus", Host.Printed);
            // Precision 1 compares both sizes after rounding them to one decimal place.
            Assert.Equal(4f, Camera.main.orthographicSize, 1);

            HashSet<FaceExpressionType> faces = new HashSet<FaceExpressionType>();
            // Twenty-four samples half a second apart span twelve seconds; at least three distinct
            // faces, all from the listed set, are taken as random faces.
            for (int i = 0; i < 24; i++)
            {
                faces.Add(spot.Robot.GetFaceExpressionType());
                Host.Run(0.5f);
            }
            Assert.True(faces.Count >= 3);
            Assert.Subset(new HashSet<FaceExpressionType> { FaceExpressionType.Idle, FaceExpressionType.Happy, FaceExpressionType.Laugh, FaceExpressionType.Giggle,
                FaceExpressionType.Derp, FaceExpressionType.Silly, FaceExpressionType.Miffed, FaceExpressionType.Kawaii }, faces);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void ATapOnThePhotoButtonTakesAndSavesThePhotoWhichSlidesInWhileDrHarveyIdles()
        {
            TakePhotoSpotController spot = Start();
            // Counting first keeps the focus and music lines from the arrival out of the check.
            int printed = Host.Printed.Count;

            WorldPlay.Tap(spot.CameraRig.PhotoButton);
            Host.Run(2f);

            // The four lines must come in exactly this order: shutter sound, flash, save, then
            // sticker sound.
            Assert.Equal(new[] { "♪ Shutter", "Flash", "Saved a 1024 x 1024 photo to the camera roll", "♪ Sticker" },
                PrintedSince(printed, "♪ Shutter", "Flash", "Saved a 1024 x 1024 photo to the camera roll", "♪ Sticker"));
            Assert.False(spot.CameraRig.gameObject.activeSelf);
            Photograph photo = Object.FindObjectOfType<Photograph>();
            Assert.Same(spot.PhotoPosition, photo.transform.parent);
            Assert.Equal(spot.PhotoPosition.position, photo.transform.position);
            // The expected scale is 0.35 × 0.85 = 0.2975, compared to three decimal places.
            Assert.Equal(0.35f * 0.85f, photo.transform.localScale.x, 3);
            Assert.Equal(1024, photo.PhotoRenderer.material.mainTexture.width);
            // The camera zooms to 1.12 and centers on the photo; the Vector2 casts leave z out of
            // the comparison.
            Assert.Equal(1.12f, Camera.main.orthographicSize, 3);
            Assert.Equal((Vector2)spot.PhotoPosition.position, (Vector2)Camera.main.transform.position);
            Assert.Equal("Idle", WorldPlay.World.DrHarvey.HostMultiplexer.Animator.name);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void TheContinueButtonAfterThePhotoPacksTheRobotShipsTheBoxUnlocksAPartAndGoesBackToTheTorsoSpot()
        {
            TakePhotoSpotController spot = Start();
            // The button stays hidden until a photo has been taken.
            Assert.Equal(ContinueButton.States.Hidden, spot.ContinueButton.State);
            WorldPlay.Tap(spot.CameraRig.PhotoButton);
            Host.Run(2f);
            Assert.Equal(ContinueButton.States.Showing, spot.ContinueButton.State);
            Assert.Equal(SpotType.ChooseTorsoSpot, spot.ContinueButton.NextSpot);
            int printed = Host.Printed.Count;

            WorldPlay.Tap(spot.ContinueButton);
            Host.Run(4.5f);

            // Packing must be heard before the unlock sting.
            Assert.Equal(new[] { "♪ Packing", "♪ Unlock Sting" }, PrintedSince(printed, "♪ Packing", "♪ Unlock Sting"));
            Assert.Null(WorldPlay.Robot);
            Assert.True(spot.PackingParticles.isPlaying);
            // After 4.5 s the box's Ship animation is expected at frame index 23.
            Assert.Equal(23, spot.ShipBoxSequence.SequenceItems[0].GetComponent<MelvoRo.MeshAnimatorMultiplexer>().GetAnimator("Ship").CurrentIndex);
            // The photo has moved to x 9, y 0.2 in its parent's space while keeping its own local
            // z.
            Assert.Equal(spot.PhotoPosition.parent.TransformPoint(new Vector3(9f, 0.2f, spot.PhotoPosition.localPosition.z)), spot.PhotoPosition.position);
            PartCatalogElement unlocked = PartCatalog.Instance.FreshlyUnlockedElement;
            Assert.True(unlocked.IsUnlocked);
            Assert.Equal("Point", WorldPlay.World.DrHarvey.HostMultiplexer.Animator.name);
            // One more second lets the unlock panel's icon reach scale 1 and show its plus.
            Host.Run(1f);
            PartUnlock panel = spot.GetComponentInChildren<PartUnlock>();
            Assert.Equal(1f, panel.transform.Find("Icon(Clone)").localScale.x, 2);
            Assert.True(panel.Plus.activeSelf);

            // At 12.5 s after the tap the world is at the torso spot, the photo spot's controller
            // is destroyed and its scene unloaded.
            Host.Run(7f);
            Assert.Equal(SpotType.ChooseTorsoSpot, WorldPlay.World.SpotType);
            Assert.Contains("♪ Finish Sting", Host.Printed);
            // Uses == null rather than Assert.Null, so that Unity's overloaded equality counts a
            // destroyed controller as null.
            Assert.True(WorldPlay.World.GetSpotController(SpotType.TakePhotoSpot) == null);
            Assert.DoesNotContain(Host.LoadedScenes, scene => scene.name == "TakePhotoSpot");
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void TheUnlockedPartIsSavedAndTheNextPartsSpotOffersItFirstWithSparkles()
        {
            TakePhotoAndLeave();
            PartCatalogElement unlocked = PartCatalog.Instance.FreshlyUnlockedElement;
            // Unlocking appends ", " and the new key to the end of the saved list.
            Assert.EndsWith(", " + unlocked.Key, PlayerPrefs.GetString("UnlockedParts"));

            // Tapping the middle of the carousel picks that torso, and eight seconds reach the
            // parts spot, as WorldPlay.GoToParts does.
            RobotWorld.Tap(new Vector2(0f, -0.5f));
            Host.Run(8f);

            Assert.Equal(SpotType.ChoosePartsSpot, WorldPlay.World.SpotType);
            PartDispenser[] dispensers = Object.FindObjectsOfType<PartDispenser>();
            // Exactly one dispenser has the name of the unlocked element's parent, and it must
            // hold the unlocked part.
            PartDispenser fresh = Assert.Single(dispensers, d => d.name == unlocked.transform.parent.name);
            Assert.Equal(unlocked.Key, fresh.Limb.Prong.AttachedPart.name);
            // Only the dispenser with the fresh part sparkles.
            Assert.All(dispensers, d => Assert.Equal(d == fresh, d.SparkleEmitter.enabled));
        }

        [Fact]
        public void WithNothingLeftToUnlockTheSpotShowsNoUnlockAndStillGoesBackToTheTorsoSpot()
        {
            // With these two keys saved, nothing more is left to unlock, and the saved string must
            // stay unchanged.
            PlayerPrefs.SetString("UnlockedParts", "ThreeEyedHead, GrabberClaw");

            TakePhotoAndLeave();

            Assert.Equal(SpotType.ChooseTorsoSpot, WorldPlay.World.SpotType);
            Assert.DoesNotContain("♪ Unlock Sting", Host.Printed);
            Assert.Null(PartCatalog.Instance.FreshlyUnlockedElement);
            Assert.Equal("ThreeEyedHead, GrabberClaw", PlayerPrefs.GetString("UnlockedParts"));
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void TheCatalogReadsTheSavedKeysBackSkippingEmptyAndRepeatedOnesAndUnlocksWhatIsLeftInTurn()
        {
            // The saved string holds an empty entry, a key no element has, and a repeated key.
            PlayerPrefs.SetString("UnlockedParts", "GrabberClaw, , Bogus, GrabberClaw");

            // Claw counts as unlocked although it is not in the saved string, and GrabberClaw is
            // listed once despite the repeat.
            Assert.Equal(new[] { "Claw", "GrabberClaw" }, PartCatalog.Instance.GetUnlockedElementsInCategory("Claws").Select(e => e.Key));
            Assert.Equal("ThreeEyedHead", PartCatalog.Instance.UnlockNextElement().Key);
            // The string is rewritten: the empty and repeated entries are dropped, Bogus is kept,
            // the other unlocked keys follow, and ThreeEyedHead comes last.
            Assert.Equal("GrabberClaw, Bogus, TwoEyedHead, OneEyedHead, Spinner, Claw, StarHorn, ThreeEyedHead", PlayerPrefs.GetString("UnlockedParts"));

            // A second call finds nothing left and returns null, which also clears
            // FreshlyUnlockedElement; an unknown category gives null rather than an empty list.
            Assert.Null(PartCatalog.Instance.UnlockNextElement());
            Assert.Null(PartCatalog.Instance.FreshlyUnlockedElement);
            Assert.Null(PartCatalog.Instance.GetUnlockedElementsInCategory("Wheels"));
        }
    }
}
