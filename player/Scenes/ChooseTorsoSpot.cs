using MelvoRo;
using Robots.ChooseTorso;
using Robots.Core;
using Robots.Utils;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The ChooseTorsoSpot scene: the torso machine with its carousel of robots, its doors, the Hugbot that comes in,
    /// the sequences that bring the machine in, open its doors and take it out, and the continue button.
    /// </summary>
    public static class ChooseTorsoSpot
    {
        /// <summary>The carousel's robots: their names and torso sizes (width, length).</summary>
        static readonly string[] Torsos = new string[] { "Square", "Wide", "Tall", "Small", "Big" };
        static readonly Vector2[] TorsoSizes = new Vector2[] { new Vector2(1.2f, 1.2f), new Vector2(1.6f, 1f), new Vector2(1f, 1.6f), new Vector2(0.9f, 0.9f), new Vector2(1.5f, 1.5f) };

        public static void Create()
        {
            GameObject root = new GameObject("ChooseTorsoSpot");

            Transform machine = Build.Object("Machine", root.transform, new Vector3(0f, 0.3f, 1f)).transform;
            Build.Quad(machine.gameObject);
            Transform leftDoor = Build.Object("LeftDoor", machine, new Vector3(-1f, -0.8f, -2f)).transform;
            Build.Quad(leftDoor.gameObject);
            Transform rightDoor = Build.Object("RightDoor", machine, new Vector3(1f, -0.8f, -2f)).transform;
            Build.Quad(rightDoor.gameObject);

            CreateScroller(root.transform, machine);

            MeshAnimatorMultiplexer hugbot = Build.Object("Hugbot", root.transform, new Vector3(0f, 2.4f, -1f)).AddComponent<MeshAnimatorMultiplexer>();
            Build.Animator(hugbot.transform, Build.Animation("In", 36, 24));

            ChooseTorsoSpotController controller = root.AddComponent<ChooseTorsoSpotController>();
            controller.SpotType = SpotType.ChooseTorsoSpot;
            // Above the robots' own touches, so the carousel gets the touches on its tiles.
            controller.TouchPriority = Robot.LimbTouchPriority + 10;
            controller.Hugbot = hugbot;
            controller.Sequences = CreateSequences(root.transform, machine, leftDoor, rightDoor);

            Build.ContinueButton(root.transform, new Vector3(3.5f, -2.4f, -3f), SpotType.ChoosePartsSpot);
        }

        /// <summary>
        /// The carousel hides itself on its start; its tiles (the robots) lie in the machine, outside it, so they stay
        /// shown and come up with the machine, standing where the world's robot stands once the machine is up.
        /// </summary>
        static void CreateScroller(Transform root, Transform machine)
        {
            GameObject go = Build.Object("Scroller", root, World.RobotOffset);
            Build.Audio(go, "ShakeLoop", "Selected", "Release");
            Scroller scroller = go.AddComponent<Scroller>();
            scroller.TileContainer = Build.Object("Tiles", machine, World.RobotOffset - machine.localPosition).transform;
            scroller.LeftBound = Build.Object("LeftBound", go.transform, new Vector3(-5.5f, 0f, 0f)).transform;
            scroller.RightBound = Build.Object("RightBound", go.transform, new Vector3(5.5f, 0f, 0f)).transform;
            scroller.PagedScrolling = true;
            for (int i = 0; i < Torsos.Length; i++)
            {
                Robot.BuildRobot("Robot " + Torsos[i], scroller.TileContainer, Vector3.right * (scroller.TileWidth * i), TorsoSizes[i].x, TorsoSizes[i].y);
            }
        }

        /// <summary>
        /// SceneIn lifts the machine up into view, OpenDoors slides its doors apart, SceneOut closes them and lowers
        /// the machine out of view.
        /// </summary>
        static SequenceMultiplexer CreateSequences(Transform root, Transform machine, Transform leftDoor, Transform rightDoor)
        {
            GameObject go = Build.Object("Sequences", root);
            Transform points = Build.Object("Points", go.transform).transform;
            Transform machineHidden = Build.Object("MachineHidden", points, machine.localPosition + Vector3.down * 7f).transform;
            Transform machineShown = Build.Object("MachineShown", points, machine.localPosition).transform;
            Transform leftClosed = Build.Object("LeftDoorClosed", points, machine.localPosition + leftDoor.localPosition).transform;
            Transform leftOpen = Build.Object("LeftDoorOpen", points, leftClosed.localPosition + Vector3.left * 2.2f).transform;
            Transform rightClosed = Build.Object("RightDoorClosed", points, machine.localPosition + rightDoor.localPosition).transform;
            Transform rightOpen = Build.Object("RightDoorOpen", points, rightClosed.localPosition + Vector3.right * 2.2f).transform;

            Sequence sceneIn = Build.Object("SceneIn", go.transform).AddComponent<Sequence>();
            sceneIn.SequenceItems.Add(Move(sceneIn, machine, machineHidden, machineShown, EaseMethod.Back, 0.6f, 0.6f, "Machine Up"));

            Sequence openDoors = Build.Object("OpenDoors", go.transform).AddComponent<Sequence>();
            openDoors.SequenceItems.Add(Move(openDoors, leftDoor, leftClosed, leftOpen, EaseMethod.Quadratic, 0.4f, 0f, "Doors Open"));
            openDoors.SequenceItems.Add(Move(openDoors, rightDoor, rightClosed, rightOpen, EaseMethod.Quadratic, 0.4f, 0.4f, null));

            Sequence sceneOut = Build.Object("SceneOut", go.transform).AddComponent<Sequence>();
            sceneOut.SequenceItems.Add(Move(sceneOut, leftDoor, leftOpen, leftClosed, EaseMethod.Quadratic, 0.3f, 0f, "Doors Close"));
            sceneOut.SequenceItems.Add(Move(sceneOut, rightDoor, rightOpen, rightClosed, EaseMethod.Quadratic, 0.3f, 0.3f, null));
            sceneOut.SequenceItems.Add(Move(sceneOut, machine, machineShown, machineHidden, EaseMethod.Quadratic, 0.6f, 0.6f, null));

            // The machine waits out of view until SceneIn.
            machine.localPosition = machineHidden.localPosition;
            return go.AddComponent<SequenceMultiplexer>();
        }

        static MovingSequenceItem Move(Sequence sequence, Transform target, Transform from, Transform to, EaseMethod ease, float time, float blockingTime, string sound)
        {
            MovingSequenceItem item = Build.Object(target.name + " to " + to.name, sequence.transform).AddComponent<MovingSequenceItem>();
            item.ItemName = item.name;
            item.MovementObject = target;
            item.Origin = from;
            item.Destination = to;
            item.EasingMethod = ease;
            item.EasingType = EaseType.Out;
            item.MovementTime = time;
            item.BlockingTime = blockingTime;
            item.Sound = sound == null ? null : Build.Clip(sound);
            return item;
        }
    }
}
