using MelvoRo;
using Robots.Core;
using Robots.Cupcake;
using Robots.MusicActivity;
using Robots.Robot;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The MusicSpot scene: two panels of instrument buttons (left and right of the robot) and a banner that come in
    /// from the screen edges, each button holding every instrument and showing one at a time; the notes the
    /// instruments shoot; the robot's face reactions and the things it looks at; the sequencer that sends a limb to
    /// a held button; the continue button to the photo; and a robot with a head, a claw and a spinner for a start here.
    /// </summary>
    public static class MusicSpot
    {
        static readonly string[] Instruments = { "Drum", "Guitar", "Trumpet", "Xylophone", "Kazoo" };

        public static void Create()
        {
            GameObject root = new GameObject("MusicSpot");
            MusicSpotController controller = root.AddComponent<MusicSpotController>();
            controller.SpotType = SpotType.MusicSpot;
            root.AddComponent<RobotFaceReactionManager>();
            RobotSequencer sequencer = root.AddComponent<RobotSequencer>();
            sequencer.Delay = 0.1f;
            sequencer.AssignNearestLimbOnly = true;

            foreach (Vector3 point in new Vector3[] { new Vector3(-2.6f, 1.5f, 0f), new Vector3(2.6f, 1.5f, 0f), new Vector3(0f, 2.6f, 0f) })
            {
                Build.Object("LookAt", root.transform, point).AddComponent<Find_RoboRandomLookAtTransform>();
            }

            Transform game = Build.Object("Game", root.transform).AddComponent<Find_MusicGameRootGameObject>().transform;
            Transform buttons = Build.Object("Buttons", game).AddComponent<Find_Buttons>().transform;
            CreatePanel(buttons, game, "Left", -3.1f, ScreenEdge.Left, new Vector3(-1.5f, 0f, 0f), 0.2f);
            CreatePanel(buttons, game, "Right", 3.1f, ScreenEdge.Right, new Vector3(1.5f, 0f, 0f), 0.4f);
            CreateBanner(game);
            CreateNotes(game);

            Build.ContinueButton(root.transform, new Vector3(3.5f, -2.4f, -3f), SpotType.TakePhotoSpot);

            Robot.BuildStarter(root.transform, new[] { LimbType.Neck, LimbType.ArmRight, LimbType.ArmLeft }, "TwoEyedHead", "Claw", "Spinner");
        }

        /// <summary>
        /// A panel of two buttons that springs in from beyond its screen edge (its out anchor hangs off an edge
        /// adjuster); the upper button swaps its instrument on a swipe up, the lower one on a swipe down.
        /// </summary>
        static void CreatePanel(Transform buttons, Transform game, string side, float x, ScreenEdge edge, Vector3 beyondEdge, float delay)
        {
            Vector3 rest = new Vector3(x, 0.2f, -0.5f);
            Transform edgeAnchor = Build.Object(side + "Edge", game, rest).transform;
            Build.Set(edgeAnchor.gameObject.AddComponent<PositionScreenEdgeAdjuster>(), "m_Edge", edge);
            Transform outAnchor = Build.Object(side + "Out", edgeAnchor, beyondEdge).transform;
            Transform inAnchor = Build.Object(side + "In", game, rest).transform;

            GameObject panel = Build.Object(side + "Panel", buttons, rest);
            Build.Transition(panel, inAnchor, outAnchor, delay, 5f, panel.transform);
            CreateButton(panel.transform, "Upper" + side + "Button", new Vector3(0f, 0.9f, 0f), SpawInstrumentTapSwipeDirection.DownUp);
            CreateButton(panel.transform, "Lower" + side + "Button", new Vector3(0f, -0.9f, 0f), SpawInstrumentTapSwipeDirection.UpDown);
        }

        /// <summary>A banner across the top that drops in from above the screen.</summary>
        static void CreateBanner(Transform game)
        {
            Vector3 rest = new Vector3(0f, 2.6f, -0.5f);
            Transform edgeAnchor = Build.Object("TopEdge", game, rest).transform;
            Build.Set(edgeAnchor.gameObject.AddComponent<PositionScreenEdgeAdjuster>(), "m_Edge", ScreenEdge.Up);
            Transform outAnchor = Build.Object("BannerOut", edgeAnchor, new Vector3(0f, 1f, 0f)).transform;
            Transform inAnchor = Build.Object("BannerIn", game, rest).transform;

            GameObject banner = Build.Object("Banner", game, rest);
            GameObject art = Build.Object("Art", banner.transform);
            art.transform.localScale = new Vector3(4f, 0.8f, 1f);
            Build.Quad(art);
            Build.Transition(banner, inAnchor, outAnchor, 0f, 5f, banner.transform);
        }

        /// <summary>
        /// A button: its touch box and trigger box, its press sound; a child that bounces (position and scale) holding
        /// one of each instrument.
        /// </summary>
        static void CreateButton(Transform panel, string name, Vector3 localPosition, SpawInstrumentTapSwipeDirection swap)
        {
            GameObject go = Build.Object(name, panel, localPosition);
            Build.Area(go, new Vector2(1.2f, 1.2f), 30);
            BoxCollider2D box = go.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(1f, 1f);
            Build.Audio(go, "Audio_ButtonPress");
            Build.Set(go.AddComponent<Button_ExecuteIntrument>(), "SwapDirection", swap);

            GameObject bounce = Build.Object("Bounce", go.transform);
            bounce.AddComponent<BouncePosition>();
            bounce.AddComponent<BounceScale>();
            for (int i = 0; i < Instruments.Length; i++)
            {
                CreateInstrument(bounce.transform, Instruments[i], i == Instruments.Length - 1 ? InstrumentType.Silly : InstrumentType.Normal);
            }
        }

        /// <summary>An instrument: its sound, its art on a squishing child, and two points that shoot notes up and out.</summary>
        static void CreateInstrument(Transform parent, string name, InstrumentType type)
        {
            GameObject go = Build.Object(name, parent);
            Build.Audio(go, "Audio_MusicSound");
            Build.Set(go.AddComponent<MusicInstrument>(), "m_Type", type);
            GameObject squish = Build.Object("Squish", go.transform);
            Build.Set(squish.AddComponent<SquishEffect>(), "m_SquishAxis", SquishAxis.y);
            GameObject art = Build.Object("Art", squish.transform);
            art.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
            Build.Quad(art);
            foreach (float angle in new float[] { 25f, -25f })
            {
                GameObject shoot = Build.Object("ShootVector", go.transform, new Vector3(0f, 0.4f, -0.1f));
                shoot.transform.localRotation = Quaternion.Euler(0f, 0f, angle);
                shoot.AddComponent<Find_MusicInstrumentShootVector>();
            }
        }

        /// <summary>
        /// The note emitter (above every instrument, which looks for it up its parents) and its pool of hidden notes,
        /// each able to show any of four note shapes.
        /// </summary>
        static void CreateNotes(Transform game)
        {
            game.gameObject.AddComponent<MusicNoteEmitterManager>();
            GameObject pool = Build.Object("NotePool", game, new Vector3(0f, 0f, -1f));
            pool.AddComponent<MusicNotePool>();
            for (int i = 0; i < 16; i++)
            {
                GameObject note = Build.Object("Note", pool.transform);
                MusicNoteObject n = note.AddComponent<MusicNoteObject>();
                Build.Set(n, "m_MinSpawnSpeed", 0.08f);
                Build.Set(n, "m_MaxSpawnSpeed", 0.15f);
                Build.Set(n, "m_SpeedDamperY", 0.94f);
                Build.Set(n, "m_Duration", 1.2f);
                Build.Set(n, "m_MinScale", 0.2f);
                Transform shapes = Build.Object("Shapes", note.transform).transform;
                shapes.gameObject.AddComponent<MeshAnimatorMultiplexer>();
                for (int j = 0; j < 4; j++)
                {
                    Build.Animator(shapes, Build.Animation("Note_" + j, 1, 12));
                }
                note.SetActive(false);
            }
        }
    }
}
