using MelvoRo;
using Robots.Core;
using Robots.Cupcake;
using Robots.MusicActivity;
using Robots.Pinata;
using Robots.Robot;
using TalveLio;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The PinataSpot scene. Its root holds the spot's controller and balloon manager, the robot's face reactions and
    /// the sequencer every trigger sends the robot's limbs through. Under it the game: the pinata hanging on its rope
    /// at the right (it drops in on the rope when the spot appears, and a broken one is hauled up and a new one let
    /// down), the candy and confetti it gives, the balloon and confetti buttons on the floor (they come up from below),
    /// the balloons; then the continue button to the photo, and a robot with a part on every limb for a start here.
    /// </summary>
    public static class PinataSpot
    {
        /// <summary>Where the pinata's rope hangs from, and how long the rope is.</summary>
        public static readonly Vector3 RopeTop = new Vector3(1.9f, 3.6f, 0f);
        public const float RopeLength = 2.4f;

        /// <summary>The pinata variants and the colours of their confetti.</summary>
        static readonly string[] Variants = new string[] { "Donkey", "Star", "Fish" };
        static readonly Color[][] VariantColours = new Color[][]
        {
            new Color[] { new Color(1f, 0.5f, 0f), new Color(1f, 0.4f, 0.7f), Color.yellow },
            new Color[] { Color.yellow, new Color(0.3f, 0.6f, 1f) },
            new Color[] { new Color(0.3f, 0.6f, 1f), Color.green, new Color(0.6f, 0.3f, 0.9f) },
        };

        /// <summary>The pinata's damage frames: the first whole, the last nearly broken.</summary>
        public const int DamageFrames = 21;

        public const int BalloonCount = 6;
        public const int CandyCount = 16;
        public const int ConfettiCount = 50;

        /// <summary>The pinata's and the buttons' touches lie above the robot's limbs.</summary>
        const int TouchPriority = Robot.LimbTouchPriority + 10;

        public static void Create()
        {
            GameObject root = new GameObject("PinataSpot");
            PinataSpotController controller = root.AddComponent<PinataSpotController>();
            controller.SpotType = SpotType.PinataSpot;
            root.AddComponent<BalloonManager>();
            root.AddComponent<RobotFaceReactionManager>();
            RobotSequencer sequencer = root.AddComponent<RobotSequencer>();
            sequencer.Delay = 0.3f;
            sequencer.AssignNearestLimbOnly = true;
            foreach (Vector3 point in new Vector3[] { new Vector3(-3f, 2f, 0f), new Vector3(0f, 3f, 0f), new Vector3(3.2f, 2.4f, 0f), new Vector3(-2f, -2.5f, 0f) })
                Build.Object("LookAround", root.transform, point).AddComponent<Find_RoboRandomLookAtTransform>();

            GameObject game = Build.Object("PinataGame", root.transform);
            game.AddComponent<Find_PinataGameRootObject>();
            game.AddComponent<CandyManager>();
            ConfettiManager confetti = game.AddComponent<ConfettiManager>();
            Build.Set(confetti, "LookAtOnConfettiShoot", Build.Object("ConfettiLookAt", game.transform, new Vector3(0f, 1.5f, 0f)).transform);
            // Units a frame: a party piece flies up two or three units, slowed by its air resistance.
            Build.Set(confetti, "m_ShootForceMin", new Vector3(-0.25f, 0.2f, 0f));
            Build.Set(confetti, "m_ShootForceMax", new Vector3(0.25f, 0.45f, 0f));

            CreatePinata(game.transform);
            CreateButtons(game.transform);
            CreateSpawnLine<Find_ConfettiSpawnPosLeft, Find_ConfettiSpawnPosRight>("ConfettiSpawn", game.transform, 3f, 0.1f);
            CreateSpawnLine<Find_BalloonSpawnPosLeft, Find_BalloonSpawnPosRight>("BalloonSpawn", game.transform, 3.2f, -0.6f);
            CreatePool<CandyPool>("CandyPool", game.transform, CandyCount, Candy);
            CreatePool<ConfettiPool>("ConfettiPool", game.transform, ConfettiCount, Confetti);
            CreatePool<BalloonPool>("BalloonPool", game.transform, BalloonCount, Balloon);

            Build.ContinueButton(root.transform, new Vector3(3.5f, -2.4f, -3f), SpotType.TakePhotoSpot);
            Robot.BuildStarter(root.transform, new[] { LimbType.Neck, LimbType.ArmLeft, LimbType.ArmRight, LimbType.LegLeft, LimbType.LegRight },
                "TwoEyedHead", "Spinner", "Claw", "Claw", "Spinner");
        }

        #region Pinata

        /// <summary>
        /// The pinata manager hangs at the rope's top and comes in from above; under it the container it hauls up and
        /// lets down (on-screen where it is, off-screen above), holding the rope's top, the rope and the pinata.
        /// </summary>
        static void CreatePinata(Transform game)
        {
            GameObject managerObject = Build.Object("PinataManager", game, RopeTop);
            PinataManager manager = managerObject.AddComponent<PinataManager>();
            Build.Set(manager, "m_OnScreenPosition", Build.Object("OnScreen", managerObject.transform).transform);
            Build.Set(manager, "m_OffScreenPosition", Build.Object("OffScreen", managerObject.transform, new Vector3(0f, 5f, 0f)).transform);
            Build.Transition(managerObject, Build.Object("PinataManagerIn", game, RopeTop).transform,
                Build.Object("PinataManagerOut", game, RopeTop + new Vector3(2.5f, 5f, 0f)).transform, 0.2f, 6f, null);

            Transform container = Build.Object("PinataAndRope", managerObject.transform).transform;
            container.gameObject.AddComponent<Find_PinataAndRopeContainer>();
            Transform dangle = Build.Object("DanglePosition", container).transform;

            GameObject rope = Build.Object("Rope", container, new Vector3(0f, 0f, 0.1f));
            rope.AddComponent<Find_PinataRope>();
            rope.AddComponent<MeshFilter>();
            rope.AddComponent<MeshRenderer>();
            KnobAndTubeBezierRenderer renderer = rope.AddComponent<KnobAndTubeBezierRenderer>();
            renderer.Width = 0.06f;
            renderer.EndPoint = Build.Object("RopeEnd", rope.transform).transform;

            // It starts out to the side, the rope at 30 degrees, so it swings in.
            GameObject go = Build.Object("Pinata", container, RopeLength * new Vector3(0.5f, -0.866f, 0f));
            PinataPhysics physics = go.AddComponent<PinataPhysics>();
            Build.Set(physics, "m_DanglePosition", dangle);
            Build.Set(physics, "m_DangleDistance", RopeLength);
            Build.Set(physics, "m_OffsetYWhenReloaded", -RopeLength);
            Build.Set(physics, "m_Damping", 0.995f);
            Build.Set(physics, "m_Gravity", new Vector3(0f, 0.005f, 0f));
            Build.Set(physics, "m_Rope", renderer);
            go.AddComponent<Pinata>();
            go.AddComponent<BounceScale>();
            Build.Audio(go, "Audio_Hit", "Audio_Burst", "Audio_Burst_Drop");

            // The variants turn to face the rope's top as the pinata swings.
            GameObject variants = Build.Object("Variants", go.transform);
            variants.AddComponent<MeshAnimatorMultiplexer>();
            Build.Set(variants.AddComponent<LookAtTransformSmooth>(), "m_LookAtTransform", dangle);
            Build.Set(variants.GetComponent<LookAtTransformSmooth>(), "m_Ease", 5f);
            for (int i = 0; i < Variants.Length; i++)
            {
                MeshAnimator animator = Build.Animator(variants.transform, Build.Animation(Variants[i], DamageFrames, 24));
                animator.transform.localScale = new Vector3(1.2f, 1f, 1f);
                animator.gameObject.AddComponent<PinataConfig>().PinataColor = VariantColours[i];
                Build.Object("CandyExit", animator.transform, new Vector3(0f, -0.45f, 0f)).AddComponent<Find_PinataCandyExitPosAndRotation>();
            }
            Build.Object("CandyExit", go.transform).AddComponent<Find_CandyExitTransform>();

            GameObject trigger = Build.Object("Trigger", go.transform);
            PinataSequencerTrigger pinataTrigger = trigger.AddComponent<PinataSequencerTrigger>();
            // A limb's hit does its speed (units a frame) over this in damage: an arm's swing at 0.18 takes 18 of its 100.
            Build.Set(pinataTrigger, "m_SpeedPerDamagePoint", 0.01f);
            Build.Area(trigger, new Vector2(1.3f, 1.3f), TouchPriority);
            Build.Circle(trigger, 0.55f, Vector2.zero);
            Build.Audio(trigger, "Audio_Tap");
        }

        #endregion

        #region Buttons

        /// <summary>The balloon button on the floor at the left, the confetti button at the right; they rise from below.</summary>
        static void CreateButtons(Transform game)
        {
            GameObject buttons = Build.Object("Buttons", game);
            Build.Transition(buttons, Build.Object("ButtonsIn", game).transform, Build.Object("ButtonsOut", game, new Vector3(0f, -2.5f, 0f)).transform,
                0.4f, 6f, buttons.transform);

            Transform left = Build.Object("Left", buttons.transform, new Vector3(-1.7f, -3.2f, 0f)).transform;
            Build.Set(left.gameObject.AddComponent<PositionScreenEdgeAdjuster>(), "m_Edge", ScreenEdge.Down);
            GameObject balloons = Button(left, "Button_Balloons", "Audio_ButtonPress", "Audio_Hit");
            balloons.AddComponent<Button_Balloons>();

            Transform right = Build.Object("Right", buttons.transform, new Vector3(1.7f, -3.2f, 0f)).transform;
            Build.Set(right.gameObject.AddComponent<PositionScreenEdgeAdjuster>(), "m_Edge", ScreenEdge.Down);
            GameObject confetti = Button(right, "Button_Confetti", "Audio_ButtonPress", "Audio_Hit", "Audio_Hit_Party");
            confetti.AddComponent<Button_Confetti>();
        }

        /// <summary>A button above its anchor on the floor: its art bounces, its frames are up (0) and pressed (1).</summary>
        static GameObject Button(Transform anchor, string name, params string[] sounds)
        {
            GameObject go = Build.Object(name, anchor, new Vector3(0f, 0.7f, -0.2f));
            Build.Area(go, new Vector2(1f, 0.8f), TouchPriority);
            Box(go, new Vector2(1f, 0.8f));
            Build.Audio(go, sounds);
            go.AddComponent<MeshAnimatorMultiplexer>();
            GameObject bounce = Build.Object("Bounce", go.transform);
            bounce.AddComponent<BouncePosition>();
            bounce.AddComponent<BounceScale>();
            Build.Animator(bounce.transform, Build.Animation("Button", 2, 12)).transform.localScale = new Vector3(1f, 0.8f, 1f);
            return go;
        }

        #endregion

        #region Pools

        static void CreatePool<T>(string name, Transform parent, int count, System.Func<Transform, GameObject> element) where T : Component
        {
            GameObject pool = Build.Object(name, parent);
            pool.AddComponent<T>();
            for (int i = 0; i < count; i++)
                element(pool.transform).SetActive(false);
        }

        /// <summary>A candy falls (down: its gravity is negative) and drops off the pinata; its kinds and their looks.</summary>
        static GameObject Candy(Transform pool)
        {
            GameObject go = Build.Object("Candy", pool);
            Candy candy = go.AddComponent<Candy>();
            Build.Set(candy, "Gravity", new Vector3(0f, -0.01f, 0f));
            go.AddComponent<MeshAnimatorMultiplexer>();
            Build.Audio(go, "Audio_Drop");
            foreach (string kind in new string[] { "Lollipop", "Wrapped", "Gummy" })
                Build.Animator(go.transform, Build.Animation(kind, 4, 12)).transform.localScale = 0.25f * Vector3.one;
            return go;
        }

        /// <summary>A confetti piece: tumbling, spinning, tinted; a party piece or a pinata's.</summary>
        static GameObject Confetti(Transform pool)
        {
            GameObject go = Build.Object("Confetti", pool);
            Confetti confetti = go.AddComponent<Confetti>();
            Build.Set(confetti, "Colors", new Color[] { Color.red, Color.yellow, Color.green, new Color(0.3f, 0.6f, 1f) });
            Build.Set(confetti, "m_Gravity", new Vector3(0f, 0.004f, 0f));
            Effect_Rotate rotate = go.AddComponent<Effect_Rotate>();
            Build.Set(rotate, "m_MinRotationSpeed", -8f);
            Build.Set(rotate, "m_MaxRotationSpeed", 8f);
            Effect_SineScale scale = go.AddComponent<Effect_SineScale>();
            Build.Set(scale, "m_FrequencyMin", 6f);
            Build.Set(scale, "m_FrequencyMax", 18f);
            go.AddComponent<MeshAnimatorMultiplexer>();
            foreach (string kind in new string[] { "Confetti", "PinataConfetti" })
                Build.Animator(go.transform, Build.Animation(kind, 4, 12)).transform.localScale = 0.12f * Vector3.one;
            return go;
        }

        /// <summary>A balloon on a string: its colours are its pop animations, each swaying on its own.</summary>
        static GameObject Balloon(Transform pool)
        {
            GameObject go = Build.Object("Balloon", pool);
            Balloon balloon = go.AddComponent<Balloon>();
            Build.Set(balloon, "m_Boyancy", 0.002f);
            // Above the pinata's touches: a balloon floats up past it.
            Build.Area(go, new Vector2(0.8f, 1f), Robot.LimbTouchPriority + 20);
            Build.Circle(go, 0.4f, Vector2.zero);
            Build.Audio(go, "Audio_Tap", "Audio_Hit");
            go.AddComponent<MeshAnimatorMultiplexer>();
            GameObject bounce = Build.Object("Bounce", go.transform);
            bounce.AddComponent<BounceScale>();
            foreach (string colour in new string[] { "Red", "Blue", "Yellow" })
            {
                MeshAnimator animator = Build.Animator(bounce.transform, Build.Animation(colour, 6, 24));
                animator.transform.localScale = new Vector3(0.7f, 0.9f, 1f);
                Effect_LocalHorizontalSineMotion sway = animator.gameObject.AddComponent<Effect_LocalHorizontalSineMotion>();
                Build.Set(sway, "m_AmplitudeMin", 0.05f);
                Build.Set(sway, "m_AmplitudeMax", 0.2f);
            }
            GameObject rope = Build.Object("Rope", bounce.transform);
            rope.AddComponent<Rope>();
            Build.Quad(Build.Object("String", rope.transform, new Vector3(0f, -0.9f, 0f))).transform.localScale = new Vector3(0.02f, 0.8f, 1f);
            return go;
        }

        #endregion

        #region Parts of the scene

        /// <summary>A line along the bottom edge of the view, above it by the height given, with its left and right markers.</summary>
        static void CreateSpawnLine<TLeft, TRight>(string name, Transform game, float halfWidth, float height) where TLeft : Component where TRight : Component
        {
            GameObject go = Build.Object(name, game, new Vector3(0f, -3.2f, 0f));
            Build.Set(go.AddComponent<PositionScreenEdgeAdjuster>(), "m_Edge", ScreenEdge.Down);
            Build.Object("Left", go.transform, new Vector3(-halfWidth, height, 0f)).AddComponent<TLeft>();
            Build.Object("Right", go.transform, new Vector3(halfWidth, height, 0f)).AddComponent<TRight>();
        }

        static void Box(GameObject go, Vector2 size)
        {
            BoxCollider2D box = go.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = size;
        }

        #endregion
    }
}
