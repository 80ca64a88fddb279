using System.Collections.Generic;
using CalterelTouch;
using MelvoRo;
using Robots.Core;
using Robots.Robot;
using Robots.TakePhoto;
using Robots.Utils;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The TakePhotoSpot scene: the photo camera, the camera rig with its photo button (off until the rig focuses),
    /// the box the robot is packed into (its ship animation carries the photo along by a marker), the photo's place,
    /// the part unlock panel, the scene-in, post-photo and ship-box sequences, the continue button back to the torso
    /// spot, and a robot with a head, a spinner and a claw for a start here. Also the photograph prefab.
    /// </summary>
    public static class TakePhotoSpot
    {
        /// <summary>Where the photo rests once taken, from the spot's centre (beside the robot, in front of it).</summary>
        static readonly Vector3 PhotoRest = new Vector3(1.8f, 0.7f, -2f);

        public static void Create()
        {
            GameObject root = new GameObject("TakePhotoSpot");
            // The spot's own sounds come first among its AudioSets.
            Build.Audio(root, "Shutter", "Sticker", "Packing");

            Camera frameCamera = CreatePhotoCamera(root.transform);
            CameraRig rig = CreateCameraRig(root.transform, frameCamera);
            Transform photoPosition;
            MeshAnimatorMultiplexer box = CreateBox(root.transform, out photoPosition);
            CreatePartUnlock(root.transform);
            ContinueButton button = Build.ContinueButton(root.transform, PhotoRest + new Vector3(1.1f, -0.8f, -1f), SpotType.ChooseTorsoSpot);

            ParticleSystem particles = Build.Object("PackingParticles", root.transform, new Vector3(0f, -1.7f, -1.5f)).AddComponent<ParticleSystem>();
            particles.startLifetime = 1f;

            TakePhotoSpotController controller = root.AddComponent<TakePhotoSpotController>();
            controller.SpotType = SpotType.TakePhotoSpot;
            controller.PhotographPrefab = Host.Prefab(() => Photograph()).gameObject;
            controller.FrameCamera = frameCamera;
            controller.PhotoParent = Build.Object("PhotoParent", root.transform, World.RobotOffset + new Vector3(0f, 0.6f, 0f)).transform;
            controller.PhotoPosition = photoPosition;
            controller.PackingParticles = particles;
            controller.PackingExpressions = new List<FaceExpressionType> { FaceExpressionType.Whoa, FaceExpressionType.Shocked, FaceExpressionType.Worried };
            CreateSequences(root.transform, controller, rig, button, box);

            Robot.BuildStarter(root.transform, new[] { LimbType.Neck, LimbType.ArmLeft, LimbType.ArmRight }, "TwoEyedHead", "Spinner", "Claw");
        }

        /// <summary>The camera that frames the robot for its photo, with the device's photo plug-in on it.</summary>
        static Camera CreatePhotoCamera(Transform root)
        {
            GameObject go = Build.Object("PhotoCamera", root, new Vector3(0f, 0.4f, -10f));
            Camera camera = go.AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 2.4f;
            go.AddComponent<DradeFen.PhotoCamera>().Camera = camera;
            return camera;
        }

        /// <summary>A viewfinder round the robot and a photo button in its corner, off until the rig focuses.</summary>
        static CameraRig CreateCameraRig(Transform root, Camera frameCamera)
        {
            GameObject go = Build.Object("CameraRig", root, new Vector3(0f, 0f, -3f));
            Build.Audio(go, "Focus");
            GameObject viewfinder = Build.Object("Viewfinder", go.transform, new Vector3(0f, 0.4f, 0f));
            viewfinder.transform.localScale = new Vector3(6.4f, 4.8f, 1f);
            Build.Quad(viewfinder);

            GameObject button = Build.Object("PhotoButton", go.transform, new Vector3(3.6f, -2.6f, 0f));
            Build.Quad(button);
            // Above the robot's limbs, which lie under the viewfinder too.
            TouchArea area = Build.Area(button, new Vector2(1.2f, 1.2f), Robot.LimbTouchPriority + 10);
            area.enabled = false;
            button.AddComponent<PhotoButton>();

            CameraRig rig = go.AddComponent<CameraRig>();
            rig.PhotoCamera = frameCamera;
            rig.PhotoButton = area;
            return rig;
        }

        /// <summary>
        /// The box at the robot's feet. Its ship animation carries the photo's place (a child of the box, which the
        /// marker moves) onto the box's front and away to the right with it.
        /// </summary>
        static MeshAnimatorMultiplexer CreateBox(Transform root, out Transform photoPosition)
        {
            GameObject go = Build.Object("Box", root, new Vector3(0f, -2.3f, -1f));
            MeshAnimatorMultiplexer mux = go.AddComponent<MeshAnimatorMultiplexer>();
            MeshAnimator ship = Build.Animator(go.transform, Build.Animation("Ship", 24, 24));
            photoPosition = Build.Object("PhotoPosition", go.transform, PhotoRest - go.transform.localPosition).transform;

            BoxMarkerObserver observer = ship.gameObject.AddComponent<BoxMarkerObserver>();
            observer.HugbotMarker = ShipMarker(photoPosition.localPosition);
            observer.Photo = photoPosition;
            return mux;
        }

        /// <summary>The photo's path in the box's frame: onto the box's front (frames 0-7), held, then off to the right.</summary>
        static MarkerAnimation ShipMarker(Vector2 rest)
        {
            MarkerAnimation marker = ScriptableObject.CreateInstance<MarkerAnimation>();
            marker.name = "Ship Photo";
            Vector2 front = new Vector2(0f, 0.2f);
            Vector2 away = new Vector2(9f, 0.2f);
            MarkerAnimationFrame[] frames = new MarkerAnimationFrame[24];
            for (int i = 0; i < frames.Length; i++)
            {
                Vector2 position = i < 8 ? Vector2.Lerp(rest, front, i / 7f) : i < 12 ? front : Vector2.Lerp(front, away, (i - 11) / 12f);
                frames[i] = new MarkerAnimationFrame { Active = true, Position = position, Rotation = i < 8 ? -7f * (1f - i / 7f) : 0f, Scale = Vector2.one };
            }
            marker.Frames = frames;
            return marker;
        }

        /// <summary>The unlock panel in the middle of the view: a turning starburst behind the part, a plus badge.</summary>
        static void CreatePartUnlock(Transform root)
        {
            GameObject go = Build.Object("PartUnlock", root, new Vector3(0f, 0.8f, -4f));
            Build.Audio(go, "Unlock Sting");
            GameObject starburst = Build.Object("Starburst", go.transform, new Vector3(0f, 0f, 0.5f));
            Build.Quad(starburst);
            GameObject plus = Build.Object("Plus", go.transform, new Vector3(0.6f, 0.6f, -1.5f));
            plus.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
            Build.Quad(plus);
            plus.SetActive(false);

            PartUnlock unlock = go.AddComponent<PartUnlock>();
            unlock.Starburst = starburst.transform;
            unlock.Plus = plus;
        }

        /// <summary>
        /// SceneIn brings the photo button up and focuses the rig, PostPhoto shows the continue button once the
        /// photo is in, ShipBox plays the box's ship animation.
        /// </summary>
        static void CreateSequences(Transform root, TakePhotoSpotController controller, CameraRig rig, ContinueButton button, MeshAnimatorMultiplexer box)
        {
            GameObject go = Build.Object("Sequences", root);
            Transform photoButton = rig.PhotoButton.transform;
            Transform points = Build.Object("Points", go.transform).transform;
            Transform buttonHidden = Build.Object("PhotoButtonHidden", points, photoButton.position - root.position + Vector3.down * 3f).transform;
            Transform buttonShown = Build.Object("PhotoButtonShown", points, photoButton.position - root.position).transform;

            Sequence sceneIn = Build.Object("SceneIn", go.transform).AddComponent<Sequence>();
            MovingSequenceItem rise = Item<MovingSequenceItem>(sceneIn, "PhotoButton Up", 0.4f);
            rise.MovementObject = photoButton;
            rise.Origin = buttonHidden;
            rise.Destination = buttonShown;
            rise.EasingMethod = EaseMethod.Back;
            rise.EasingType = EaseType.Out;
            rise.MovementTime = 0.5f;
            Call(sceneIn, "Focus", rig, "AdjustBlurAndZoom", 0.8f);
            controller.SceneInSequence = sceneIn;

            Sequence postPhoto = Build.Object("PostPhoto", go.transform).AddComponent<Sequence>();
            Item<DelayingSequenceItem>(postPhoto, "Photo In", 1.5f);
            Call(postPhoto, "Continue", button, "Show", 0f);
            controller.PostPhotoSequence = postPhoto;

            Sequence shipBox = Build.Object("ShipBox", go.transform).AddComponent<Sequence>();
            AnimatingSequenceItem ship = box.gameObject.AddComponent<AnimatingSequenceItem>();
            ship.ItemName = "Ship";
            ship.Mux = box;
            ship.AnimationPool = new List<string> { "Ship" };
            ship.AnimationOnCompletePool = new List<string>();
            shipBox.SequenceItems.Add(ship);
            controller.ShipBoxSequence = shipBox;
        }

        static T Item<T>(Sequence sequence, string name, float blockingTime) where T : SequenceItem
        {
            T item = Build.Object(name, sequence.transform).AddComponent<T>();
            item.ItemName = name;
            item.BlockingTime = blockingTime;
            sequence.SequenceItems.Add(item);
            return item;
        }

        static void Call(Sequence sequence, string name, MonoBehaviour target, string method, float blockingTime)
        {
            CustomSequenceItem item = Item<CustomSequenceItem>(sequence, name, blockingTime);
            item.MonoBehaviour = target;
            item.MethodToCall = method;
        }

        /// <summary>The photograph, hidden until it slides in; its picture is as large as the world camera's view.</summary>
        static Photograph Photograph()
        {
            GameObject go = new GameObject("Photograph");
            Photograph photo = go.AddComponent<Photograph>();
            GameObject picture = Build.Object("Picture", go.transform);
            picture.transform.localScale = new Vector3(8f, 6f, 1f);
            photo.PhotoRenderer = Build.Quad(picture);
            go.SetActive(false);
            return photo;
        }
    }
}
