using System.Collections.Generic;
using MelvoRo;
using Robots;
using Robots.Core;
using Robots.Robot;
using TalsaVio;
using TalsaVio.Analytics;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The World scene: the camera and its parallax, the robot's holder, the music, DrHarvey, the Hugbot arm, a marker,
    /// a transition and a face expression group for every spot, the home button and the analytics. The spots lie in a
    /// row along the route, the activities stacked at the cupcake's column.
    /// </summary>
    public static class World
    {
        /// <summary>Where each spot's marker is, and the transition that brings the world there.</summary>
        public static readonly Dictionary<SpotType, Vector3> SpotPositions = new Dictionary<SpotType, Vector3>
        {
            { SpotType.ChooseTorsoSpot, new Vector3(0f, 0f, 0f) },
            { SpotType.ChoosePartsSpot, new Vector3(16f, 0f, 0f) },
            { SpotType.PowerUpSpot, new Vector3(32f, 0f, 0f) },
            { SpotType.CupcakeSpot, new Vector3(48f, 0f, 0f) },
            { SpotType.MusicSpot, new Vector3(48f, 10f, 0f) },
            // At height 0, as the cupcake: the pinata spot's candy, confetti and balloons leave at fixed world heights.
            { SpotType.PinataSpot, new Vector3(48f, 0f, 0f) },
            { SpotType.TakePhotoSpot, new Vector3(64f, 0f, 0f) },
        };

        /// <summary>Where the robot stands, from the spot's centre.</summary>
        public static readonly Vector3 RobotOffset = new Vector3(0f, -1f, 0f);

        public static void Create()
        {
            GameObject world = new GameObject("World");
            // The first AudioSet under the world is the world's own.
            Build.Audio(world, "Transition", "Finish Sting");
            world.AddComponent<WorldController>();

            Transform camera = CreateCamera(world.transform);
            CreateParallax(world.transform);
            Build.Object("Robot", world.transform, SpotPositions[SpotType.ChooseTorsoSpot] + RobotOffset).AddComponent<RobotController>();
            CreateAudio(world.transform);
            CreateDrHarvey(world.transform);
            CreateHugbotArm(camera);
            CreateSpots(world.transform);
            CreateHomeButton(camera);
            Build.Object("SpotExitObserver", world.transform).AddComponent<SpotExitObserver>();

            // The analytics service (a stand-in) keeps itself across scene loads and tracks the app's exit.
            new GameObject("Analytics").AddComponent<AnalyticsService>();
        }

        static Transform CreateCamera(Transform world)
        {
            GameObject go = Build.Object("Main Camera", world, SpotPositions[SpotType.ChooseTorsoSpot] + Vector3.back * 10f);
            go.tag = "MainCamera";
            Camera camera = go.AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 3.2f;
            go.AddComponent<CameraController>();
            return go.transform;
        }

        /// <summary>The far hills drift at half the camera's pace, the near bushes against it.</summary>
        static void CreateParallax(Transform world)
        {
            Build.Object("ParallaxOrigin", world).AddComponent<ParallaxOrigin>();
            GameObject far = Build.Object("Hills", world, new Vector3(0f, 0f, 20f));
            Build.Quad(far);
            Build.Set(far.AddComponent<ParallaxLayer>(), "ParallaxMovementPercent", 0.5f);
            GameObject near = Build.Object("Bushes", world, new Vector3(0f, 0f, -2f));
            Build.Quad(near);
            Build.Set(near.AddComponent<ParallaxLayer>(), "ParallaxMovementPercent", -0.2f);
        }

        static void CreateAudio(Transform world)
        {
            WorldAudioController audio = Build.Object("WorldAudio", world).AddComponent<WorldAudioController>();
            audio.SpotAudios = new SpotAudio[]
            {
                Music(SpotType.ChooseTorsoSpot, "Torso Music"),
                Music(SpotType.ChoosePartsSpot, "Parts Music"),
                Music(SpotType.PowerUpSpot, "PowerUp Music"),
                Music(SpotType.CupcakeSpot, "Cupcake Music"),
                Music(SpotType.MusicSpot, "Music Music"),
                Music(SpotType.PinataSpot, "Pinata Music"),
                Music(SpotType.TakePhotoSpot, "Photo Music"),
            };
        }

        static SpotAudio Music(SpotType spot, string clip)
        {
            SpotAudio audio = new SpotAudio();
            audio.Spot = spot;
            audio.AudioClip = Build.Clip(clip);
            audio.Volume = 0.8f;
            audio.Loop = true;
            audio.DelayIn = 0.2f;
            audio.FadeInDuration = 1f;
            audio.DelayOut = 0f;
            audio.FadeOutDuration = 1f;
            return audio;
        }

        /// <summary>DrHarvey stands in the bottom left corner of the spot he looks at.</summary>
        static void CreateDrHarvey(Transform world)
        {
            GameObject go = Build.Object("DrHarvey", world);
            Transform animations = Build.Object("Animations", go.transform).transform;
            animations.gameObject.AddComponent<MeshAnimatorMultiplexer>();
            MeshAnimator idle = Build.Animator(animations, Build.Animation("Idle", 24, 12));
            Build.Animator(animations, Build.Animation("Point", 30, 24));
            MeshAnimator out3 = Build.Animator(animations, Build.Animation("Out3", 20, 24));
            Build.Animator(animations, Build.Animation("Bark", 18, 24));

            DrHarvey harvey = go.AddComponent<DrHarvey>();
            harvey.HorizontalAlignment = DrHarvey.AlignHorizontal.Left;
            harvey.VerticalAlignment = DrHarvey.AlignVertical.Bottom;
            harvey.Bounds = new Bounds(Vector3.zero, new Vector3(2.4f, 3f, 0f));
            harvey.Idle = idle;
            harvey.OutAnimators = new List<MeshAnimator> { out3 };
        }

        /// <summary>The arm rests just past the right edge of the view and goes along with the camera.</summary>
        static void CreateHugbotArm(Transform camera)
        {
            GameObject go = Build.Object("HugbotArm", camera, new Vector3(6f, RobotOffset.y, 10f));
            HugbotArm arm = go.AddComponent<HugbotArm>();
            GameObject mesh = Build.Object("Mesh", go.transform);
            Build.Quad(mesh);
            mesh.SetActive(false);
            arm.Mesh = mesh.transform;
            arm.ControlPoint = Build.Object("ControlPoint", go.transform).transform;
        }

        static void CreateSpots(Transform world)
        {
            Transform markers = Build.Object("Markers", world).transform;
            Transform transitions = Build.Object("Transitions", world).transform;
            Transform faces = Build.Object("FaceExpressions", world).transform;
            foreach (KeyValuePair<SpotType, Vector3> spot in SpotPositions)
            {
                GameObject marker = Build.Object(spot.Key + " Marker", markers, spot.Value);
                marker.AddComponent<SpotMarker>().SpotType = spot.Key;
                Build.Object("CameraMarker", marker.transform, Vector3.back * 10f).AddComponent<CameraMarker>();
                Build.Object("RobotMarker", marker.transform, RobotOffset).AddComponent<RobotMarker>();

                Transition(transitions, spot.Key).SpotType = spot.Key;

                SpotFaceExpressionGroup group = Build.Object(spot.Key + " Faces", faces).AddComponent<SpotFaceExpressionGroup>();
                group.SpotType = spot.Key;
                group.FaceExpressionTypes = FaceExpressions(spot.Key);
                group.IncludeAllFaceExpressions = group.FaceExpressionTypes.Length == 0;
            }
        }

        static SpotTransition Transition(Transform parent, SpotType spot)
        {
            GameObject go = Build.Object(spot + " Transition", parent);
            switch (spot)
            {
                case SpotType.ChooseTorsoSpot: return go.AddComponent<ChooseTorsoSpotTransition>();
                case SpotType.ChoosePartsSpot:
                    Build.Audio(go, "Arm In", "Grab", "Move", "Arm Out");
                    return go.AddComponent<ChoosePartsSpotTransition>();
                case SpotType.PowerUpSpot: return go.AddComponent<PowerUpSpotTransition>();
                case SpotType.CupcakeSpot: return go.AddComponent<CupcakeSpotTransition>();
                case SpotType.MusicSpot: return go.AddComponent<MusicSpotTransition>();
                case SpotType.PinataSpot: return go.AddComponent<PinataSpotTransition>();
                default: return go.AddComponent<TakePhotoSpotTransition>();
            }
        }

        /// <summary>The building spots need only a few faces; the others load them all (an empty list).</summary>
        static FaceExpressionType[] FaceExpressions(SpotType spot)
        {
            switch (spot)
            {
                case SpotType.ChooseTorsoSpot:
                    return new FaceExpressionType[] { FaceExpressionType.Idle, FaceExpressionType.Blink };
                case SpotType.ChoosePartsSpot:
                    return new FaceExpressionType[] { FaceExpressionType.Idle, FaceExpressionType.Blink, FaceExpressionType.Happy, FaceExpressionType.Whoa };
                default:
                    return new FaceExpressionType[0];
            }
        }

        /// <summary>The home button sits in the top left corner of the view, on a holder in the world's plane.</summary>
        static void CreateHomeButton(Transform camera)
        {
            Transform hud = Build.Object("HUD", camera, Vector3.forward * 10f).transform;
            GameObject go = Build.Object("HomeButton", hud);
            Build.Quad(go);
            Build.Set(go.AddComponent<SpotAlign>(), "m_Horizontal", SpotAlignHorizontal.Left);
            Build.Set(go.GetComponent<SpotAlign>(), "m_Vertical", SpotAlignVertical.Top);
            // Above every spot's touches: the torso carousel takes any touch it is offered.
            Build.Area(go, new Vector2(0.8f, 0.8f), 100);
            go.AddComponent<HomeButton>();
        }
    }
}
