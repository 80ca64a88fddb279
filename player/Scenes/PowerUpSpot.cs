using CalterelTouch;
using Robots.Core;
using Robots.PowerUp;
using Robots.Robot;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The PowerUpSpot scene: the generator at the left (crank, flywheel, two rods with the arc between them, the latch
    /// and the loops), which slides up from below when the spot appears; the robot animators that pose and jolt the
    /// robot as the power rises; the continue button to the cupcake; and a robot with a head and a claw for a start here.
    /// </summary>
    public static class PowerUpSpot
    {
        static readonly Vector3 GeneratorPosition = new Vector3(-2.8f, -1.5f, -0.5f);

        public static void Create()
        {
            GameObject root = new GameObject("PowerUpSpot");

            // The generator comes first: the latch's AudioSet is the first one under the spot, which the controller plays
            // its sting from.
            Transform generator = CreateGenerator(root.transform);
            Transform hidden = Build.Object("GeneratorHidden", root.transform, GeneratorPosition + new Vector3(0f, -4.5f, 0f)).transform;

            PowerUpSpotAnimator animator = root.AddComponent<PowerUpSpotAnimator>();
            animator.Generator = generator;
            animator.GeneratorHiddenMarker = hidden;
            animator.AppearDelay = 0.3f;
            animator.DisappearDelay = 0f;
            animator.GeneratorAppearDuration = 0.8f;
            animator.GeneratorDisappearDuration = 0.5f;

            PowerUpSpotController controller = root.AddComponent<PowerUpSpotController>();
            controller.SpotType = SpotType.PowerUpSpot;
            controller.ChargedPowerLevel = 0.9f;
            controller.IdleExpression = FaceExpressionType.Idle;
            controller.ChargedExpresions = new FaceExpressionType[] { FaceExpressionType.Happy, FaceExpressionType.Laugh, FaceExpressionType.Kawaii };

            CreateRobotAnimators(root.transform);
            Build.ContinueButton(root.transform, new Vector3(3.5f, -2.4f, -3f), SpotType.CupcakeSpot);
            Robot.BuildStarter(root.transform, new[] { LimbType.Neck, LimbType.ArmRight }, "TwoEyedHead", "Claw");
        }

        /// <summary>
        /// The generator takes the touches that turn its crank over its whole box; the latch, above it, only while shown.
        /// </summary>
        static Transform CreateGenerator(Transform root)
        {
            GameObject go = Build.Object("Generator", root, GeneratorPosition);
            TouchArea area = go.AddComponent<TouchArea>();
            area.Bounds = new Bounds(new Vector3(0f, 0.2f, 0f), new Vector3(2f, 2.4f, 0f));
            area.Priority = 30;
            go.AddComponent<Generator>();
            Build.Art(go.transform, "Body", new Vector3(0f, -0.2f, 0.1f), new Vector3(1.6f, 1f, 1f));

            GeneratorFlywheel flywheel = Build.Object("Flywheel", go.transform, new Vector3(-0.4f, -0.2f, -0.01f)).AddComponent<GeneratorFlywheel>();
            flywheel.Damping = 0.04f;
            flywheel.Response = 0.1f;
            flywheel.FullPowerRotationVelocity = 20f;
            Build.Art(flywheel.transform, "Wheel", Vector3.zero, new Vector3(0.8f, 0.8f, 1f));

            GeneratorCrank crank = Build.Object("Crank", go.transform, new Vector3(0.45f, -0.2f, -0.02f)).AddComponent<GeneratorCrank>();
            crank.RotationsPerScroll = 3;
            crank.ScrollPerTap = 90f;
            crank.ScrollResponse = 0.2f;
            crank.StartScrollTarget = 0f;
            Build.Art(crank.transform, "Handle", new Vector3(0.2f, 0f, 0f), new Vector3(0.4f, 0.1f, 1f));
            Build.Art(crank.transform, "Knob", new Vector3(0.4f, 0f, -0.01f), new Vector3(0.15f, 0.15f, 1f));

            Rod(go.transform, "RodLeft", -0.6f, 4f);
            Rod(go.transform, "RodRight", 0.6f, -4f);

            GameObject arc = Build.Object("Arc", go.transform, new Vector3(0f, 0f, -0.05f));
            arc.AddComponent<GeneratorArcController>().PowerLevelResponse = 0.05f;
            GameObject strip = Build.Object("ArcRenderer", arc.transform);
            strip.AddComponent<MeshFilter>();
            strip.AddComponent<MeshRenderer>();
            GeneratorArcRenderer renderer = strip.AddComponent<GeneratorArcRenderer>();
            renderer.ArcColor = new Color(0.6f, 0.85f, 1f, 1f);
            renderer.Segments = 16;
            renderer.MaxEnvelope = 0.15f;
            renderer.BaseFrequency = 1f;
            renderer.BaseVelocity = 2f;
            renderer.WobbleAmount = 0.5f;
            renderer.WobbleFrequency = 3f;
            renderer.WobbleVelocity = 5f;
            renderer.WiggleAmount = 0.3f;
            renderer.WiggleFrequency = 8f;
            renderer.WiggleVelocity = 12f;

            GameObject latch = Build.Object("Latch", go.transform, new Vector3(0f, -0.6f, -0.03f));
            Build.Area(latch, new Vector2(0.7f, 0.4f), 40).enabled = false;
            GameObject view = Build.Object("ActiveView", latch.transform);
            view.transform.localScale = new Vector3(0.6f, 0.3f, 1f);
            Build.Quad(view);
            view.SetActive(false);
            latch.AddComponent<GeneratorLatch>().ActiveView = view;
            Build.Audio(latch, "Power Sting", "Button Click");

            GeneratorAudioController audio = Build.Object("Audio", go.transform).AddComponent<GeneratorAudioController>();
            audio.SpinAudioClip = Build.Clip("Generator Spin");
            audio.ArcAudioClip = Build.Clip("Generator Arc");
            return go.transform;
        }

        /// <summary>An upright rod; the arc runs between the rods from their feet up to their caps as power rises.</summary>
        static void Rod(Transform generator, string name, float x, float maxShake)
        {
            GameObject go = Build.Object(name, generator, new Vector3(x, 0.3f, -0.02f));
            GeneratorRod rod = go.AddComponent<GeneratorRod>();
            rod.MaxShake = maxShake;
            rod.ShakeFreq = 3f;
            Build.Object("Foot", go.transform).AddComponent<GeneratorRodFoot>();
            Build.Object("Cap", go.transform, new Vector3(0f, 1.3f, 0f)).AddComponent<GeneratorRodCap>();
            Build.Art(go.transform, "Shaft", new Vector3(0f, 0.65f, 0.01f), new Vector3(0.1f, 1.3f, 1f));
        }

        /// <summary>The master forwards to its children: the pose and sway with power, and the jolts while cranking.</summary>
        static void CreateRobotAnimators(Transform root)
        {
            GameObject go = Build.Object("RobotAnimators", root);
            go.AddComponent<RobotMasterAnimator>();

            RobotPowerUpAnimator powerUp = Build.Object("PowerUp", go.transform).AddComponent<RobotPowerUpAnimator>();
            powerUp.NeckAngleStart = 0f;
            powerUp.NeckAngleEnd = 10f;
            powerUp.NeckExtensionStart = 0.8f;
            powerUp.NeckExtensionEnd = 0.95f;
            powerUp.NeckWaveAngle = 6f;
            powerUp.ArmAngleStart = 45f;
            powerUp.ArmAngleEnd = 150f;
            powerUp.ArmExtensionStart = 0.7f;
            powerUp.ArmExtensionMid = 0.95f;
            powerUp.ArmExtensionEnd = 0.85f;
            powerUp.ArmWaveAngle = 8f;
            powerUp.LegWaveAngle = 4f;
            powerUp.TorsoWaveAmplitude = 0.1f;
            powerUp.TorsoPlaybackSpeedLimit = 3f;
            powerUp.WavePeriod = 30;

            RobotJoltAnimator jolt = Build.Object("Jolt", go.transform).AddComponent<RobotJoltAnimator>();
            jolt.JoltThreshold = 0.5f;
            jolt.JoltInterval = 20;
            jolt.JoltRadiusRange = 0.4f;
        }
    }
}
