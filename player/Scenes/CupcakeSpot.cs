using MelvoRo;
using Robots.Core;
using Robots.Cupcake;
using Robots.Robot;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The CupcakeSpot scene. The spot's root holds the controller, the robot's face reactions (with the places it looks
    /// at while idle), the sequencer that sends limbs to the triggers, and the particle emitters. Under the game root
    /// four pieces come in: the belt along the bottom (cupcakes roll in from the left and stop under the frost
    /// dispenser, then under the sprinkle dispenser), the two dispensers at the top with their buttons on the outside,
    /// and the lever on the right. A continue button leads to the photo; a robot with a head, a claw and a spinner
    /// stands ready for a start here.
    /// </summary>
    public static class CupcakeSpot
    {
        /// <summary>A belt module's width: the cupcakes stop at -ModuleWidth (frost) and 0 (sprinkles).</summary>
        public const float ModuleWidth = 1.6f;
        public const float BeltHeight = -2.95f;
        const float ModuleHeight = 0.5f;
        const int TriggerPriority = 30;

        static readonly Color[] FrostColours = { new Color(1f, 0.7f, 0.8f), Color.white, new Color(0.45f, 0.25f, 0.15f), new Color(0.6f, 1f, 0.8f) };
        static readonly Color[] SprinkleColours = { Color.red, Color.yellow, Color.blue, Color.green, new Color(1f, 0.5f, 0f) };

        public static void Create()
        {
            GameObject root = new GameObject("CupcakeSpot");
            root.AddComponent<CupcakeSpotController>().SpotType = SpotType.CupcakeSpot;
            RobotFaceReactionManager faces = root.AddComponent<RobotFaceReactionManager>();
            Build.Set(faces, "m_EatCupcake", new[] { FaceExpressionType.Silly });
            RobotSequencer sequencer = root.AddComponent<RobotSequencer>();
            sequencer.Delay = 0.3f;
            sequencer.AssignNearestLimbOnly = true;
            root.AddComponent<ParticleEmitterManager>();

            foreach (Vector3 place in new[] { new Vector3(-3f, 2.2f, 0f), new Vector3(2.5f, 2.2f, 0f), new Vector3(3.3f, -1.6f, 0f), new Vector3(-2.5f, -2.4f, 0f) })
                Build.Object("LookAt", root.transform, place).AddComponent<Find_RoboRandomLookAtTransform>();
            Transform particles = Build.Object("Particles", root.transform).transform;
            Emitter(particles, ParticleType.FrostingSplat);
            Emitter(particles, ParticleType.FrostingSmash);
            Emitter(particles, ParticleType.CupcakeExplode);

            Transform game = Build.Object("Game", root.transform).transform;
            game.gameObject.AddComponent<Find_CupcakeGameRootGameObject>();
            CreateBelt(game);
            CreateFrostDispenser(game, new Vector3(-ModuleWidth, 2.6f, 0f));
            CreateSprinkleDispenser(game, new Vector3(0f, 2.7f, 0f));
            CreateLever(game, new Vector3(3.3f, -1.6f, 0f));

            Build.ContinueButton(root.transform, new Vector3(3.6f, 2.6f, -3f), SpotType.TakePhotoSpot);
            Robot.BuildStarter(root.transform, new[] { LimbType.Neck, LimbType.ArmRight, LimbType.ArmLeft }, "TwoEyedHead", "Claw", "Spinner");
        }

        static void Emitter(Transform parent, ParticleType type)
        {
            GameObject go = Build.Object(type.ToString(), parent);
            go.AddComponent<ParticleSystem>();
            Build.Set(go.AddComponent<Find_ParticleEmitterType>(), "m_Type", type);
        }

        /// <summary>A piece that comes in from its out place to its in place (where it is built), with sounds.</summary>
        static void Transition(GameObject piece, Vector3 outOffset, float delay)
        {
            Transform parent = piece.transform.parent;
            Vector3 position = piece.transform.localPosition;
            Build.Transition(piece, Build.Object(piece.name + " In", parent, position).transform,
                Build.Object(piece.name + " Out", parent, position + outOffset).transform, delay, 5f, piece.transform);
        }

        #region Belt

        /// <summary>
        /// The belt's cupcakes and their pool; the belt clones its module template (kept below the view) into a line of
        /// seven; a right swipe along the belt rolls it.
        /// </summary>
        static void CreateBelt(Transform game)
        {
            GameObject piece = Build.Object("Belt", game, new Vector3(0f, BeltHeight, 0f));
            Transition(piece, new Vector3(0f, -1.5f, 0f), 0f);

            GameObject manager = Build.Object("Cupcakes", piece.transform);
            Build.Audio(manager, "Audio_CupcakeSmash");
            manager.AddComponent<CupcakeManager>();
            GameObject pool = Build.Object("CupcakePool", manager.transform);
            pool.AddComponent<CupcakePool>();
            for (int i = 0; i < 10; i++) Cupcakes.Cupcake(pool.transform, "Cupcake " + i);

            GameObject go = Build.Object("ConveyerBelt", manager.transform);
            Build.Audio(go, "Audio_NextItem");
            ConveyerBelt belt = go.AddComponent<ConveyerBelt>();

            GameObject module = Build.Object("ModuleTemplate", go.transform, new Vector3(0f, -2f, 0f));
            module.AddComponent<MeshFilter>().sharedMesh = Cupcakes.Mesh("Module", ModuleWidth, ModuleHeight);
            module.AddComponent<MeshRenderer>();
            BoxCollider2D box = module.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(ModuleWidth, ModuleHeight);
            Build.Object("SpawnPos", module.transform, new Vector3(0f, 0.5f * ModuleHeight + 0.1f, 0f)).AddComponent<Find_CupcakeSpawnPos>();
            GameObject plate = Build.Object("Plate", module.transform, new Vector3(0f, 0.5f * ModuleHeight, -0.005f));
            plate.transform.localScale = new Vector3(0.8f, 0.05f, 1f);
            Build.Quad(plate);
            plate.SetActive(false);
            Build.Set(module.AddComponent<ConveyerBeltModule>(), "m_PlateAsset", plate);

            Build.Set(belt, "m_BeltLine", Build.Object("BeltLine", go.transform).transform);
            Build.Set(belt, "m_RollNextItemDuration", 1f);
            Build.Set(belt, "m_MaximumQueue", 3);
            Build.Set(belt, "m_BeltLength", 7);

            GameObject swipe = Build.Object("BeltSwipeArea", go.transform);
            Build.Area(swipe, new Vector2(7 * ModuleWidth, 0.6f), 5);
            swipe.AddComponent<ConveyerBeltRollNextTouchAreaControl>();
        }

        #endregion

        #region Dispensers

        /// <summary>
        /// The frost dispenser: its shaker dips and drops frost from the spout; its pool of blobs; the button a limb
        /// presses, out to the left.
        /// </summary>
        static void CreateFrostDispenser(Transform game, Vector3 position)
        {
            GameObject go = Build.Object("DispenserFrost", game, position);
            Cupcakes.Sounds(go, "Audio_FrostDrop");
            go.AddComponent<DispenserFrost>();
            Transition(go, new Vector3(0f, 2f, 0f), 0.1f);

            GameObject shaker = Shaker(go.transform, "FrostShaker");
            shaker.AddComponent<Find_FrostShaker>();
            shaker.AddComponent<HorizontalSquishEffect>();
            Build.Object("FrostSpawnPos", shaker.transform, new Vector3(0f, -0.55f, 0f)).AddComponent<Find_DispenseFrostSpawnPos>();

            GameObject pool = Build.Object("FrostPool", go.transform);
            pool.AddComponent<FrostPool>();
            for (int i = 0; i < 24; i++) Cupcakes.Frost(pool.transform, FrostColours);

            Button<DispenseFrostButton>(go.transform, "DispenseFrostButton", new Vector3(-1.2f, -1.2f, 0f), new Vector3(-0.2f, 0f, 0f));
        }

        /// <summary>The sprinkle dispenser: its shaker, its pool of sprinkles, and its button out to the right.</summary>
        static void CreateSprinkleDispenser(Transform game, Vector3 position)
        {
            GameObject go = Build.Object("DispenserSprinkle", game, position);
            Cupcakes.Sounds(go, "Audio_SprinkleShake");
            go.AddComponent<DispenserSprinkle>();
            Transition(go, new Vector3(0f, 2f, 0f), 0.2f);

            GameObject shaker = Shaker(go.transform, "SprinkleShaker");
            shaker.AddComponent<Find_SprinkleShaker>();
            Build.Object("SprinkleSpawnPos", shaker.transform, new Vector3(0f, -0.5f, 0f)).AddComponent<Find_DispenseSprinkleSpawnPos>();

            GameObject pool = Build.Object("SprinklePool", go.transform);
            pool.AddComponent<SprinklePool>();
            Mesh[] meshes = { Cupcakes.Mesh("Sprinkle Long", 0.12f, 0.04f), Cupcakes.Mesh("Sprinkle Round", 0.05f, 0.05f) };
            for (int i = 0; i < 20; i++) Cupcakes.Sprinkle(pool.transform, meshes, SprinkleColours);

            Button<DispenseSprinklesButton>(go.transform, "DispenseSprinklesButton", new Vector3(2.8f, -1.3f, 0f), new Vector3(0.2f, 0f, 0f));
        }

        static GameObject Shaker(Transform dispenser, string name)
        {
            GameObject go = Build.Object(name, dispenser);
            GameObject art = Build.Object("Art", go.transform);
            art.transform.localScale = new Vector3(0.8f, 0.9f, 1f);
            Build.Quad(art);
            return go;
        }

        /// <summary>
        /// A button a limb presses on a tap: its cap bounces in scale and is pushed aside; its art is pressed (frame 1)
        /// while a limb is on it.
        /// </summary>
        static T Button<T>(Transform dispenser, string name, Vector3 localPosition, Vector3 push) where T : SequencerTrigger
        {
            GameObject go = Build.Object(name, dispenser, localPosition);
            Build.Area(go, new Vector2(0.7f, 0.7f), TriggerPriority);
            Build.Circle(go, 0.3f, Vector2.zero);
            Build.Audio(go, "Audio_Tap", "Audio_Hit");
            GameObject cap = Build.Object("Cap", go.transform);
            BounceScale scale = cap.AddComponent<BounceScale>();
            BouncePosition bounce = cap.AddComponent<BouncePosition>();
            GameObject art = Build.Object("Art", cap.transform);
            art.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
            art.AddComponent<MeshAnimatorMultiplexer>();
            Build.Animator(art.transform, Build.Animation("Press", 2, 12));
            T button = go.AddComponent<T>();
            button.TriggerMode = SequencerTriggerMode.Tap;
            Build.Set(button, "m_BounceObject", scale);
            Build.Set(button, "m_BouncePosition", bounce);
            Build.Set(button, "m_BouncePositionPower", push);
            return button;
        }

        #endregion

        #region Lever

        /// <summary>The lever a limb hits to roll the belt: its base bounces when tapped, its pole wobbles when hit.</summary>
        static void CreateLever(Transform game, Vector3 position)
        {
            GameObject go = Build.Object("ControlLever", game, position);
            Build.Area(go, new Vector2(0.8f, 1.2f), TriggerPriority);
            BoxCollider2D box = go.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(0.6f, 1f);
            Build.Audio(go, "Audio_Tap", "Audio_Hit", "Audio_TransitionIn", "Audio_TransitionOut");

            GameObject baseArt = Build.Object("Base", go.transform, new Vector3(0f, -0.4f, 0f));
            baseArt.transform.localScale = new Vector3(0.7f, 0.3f, 1f);
            Build.Quad(baseArt);
            BounceScale bounce = baseArt.AddComponent<BounceScale>();
            GameObject pole = Build.Object("Pole", go.transform, new Vector3(0f, -0.4f, 0f));
            GameObject stick = Build.Object("Stick", pole.transform, new Vector3(0f, 0.4f, 0f));
            stick.transform.localScale = new Vector3(0.1f, 0.8f, 1f);
            Build.Quad(stick);
            Build.Quad(Build.Object("Knob", pole.transform, new Vector3(0f, 0.85f, 0f))).transform.localScale = new Vector3(0.25f, 0.25f, 1f);
            WobblyPoleMotion wobble = pole.AddComponent<WobblyPoleMotion>();
            Build.Set(wobble, "m_WobbleAmount", 0.6f);

            ControlLever lever = go.AddComponent<ControlLever>();
            lever.TriggerMode = SequencerTriggerMode.Tap;
            Build.Set(lever, "m_LeverPole", wobble);
            Build.Set(lever, "m_BounceObject", bounce);
            Transition(go, new Vector3(2.5f, 0f, 0f), 0.3f);
        }

        #endregion
    }
}
