using System;
using Robots.Robot;
using UnityEngine;

namespace Robots.Tests
{
    /// <summary>
    /// A robot test's world: a main camera of its own, sized as the World scene's but at (0, 0.5, -10) so that it frames
    /// a robot at the origin; the player's robot and parts; the pointer.
    /// </summary>
    public static class RobotWorld
    {
        public static Camera CreateCamera()
        {
            GameObject go = new GameObject("Main Camera");
            go.tag = "MainCamera";
            Camera camera = go.AddComponent<Camera>();
            camera.orthographicSize = 3.2f;
            go.transform.position = new Vector3(0f, 0.5f, -10f);
            return camera;
        }

        /// <summary>The camera and the robot, instantiated from the player's prefab.</summary>
        public static RoboPuppet CreateRobot()
        {
            CreateCamera();
            return UnityEngine.Object.Instantiate(Player.Robot.Prefab("Robot"));
        }

        /// <summary>A part instantiated from its prefab, its touch area seeing through the main camera, as a spot sets it.</summary>
        public static T CreatePart<T>(Func<T> build) where T : Part
        {
            T part = UnityEngine.Object.Instantiate(Host.Prefab(build));
            part.TouchArea.Camera = Camera.main;
            return part;
        }

        public static T Attach<T>(RoboPuppet robot, LimbType limb, Func<T> build) where T : Part
        {
            T part = CreatePart(build);
            robot.AttachPart(part, robot.FindLimbByType(limb).Prong);
            return part;
        }

        public static Vector2 ScreenPoint(Vector2 world)
        {
            return Camera.main.WorldToScreenPoint(world);
        }

        public static void Press(Vector2 world)
        {
            Host.PointerDown(ScreenPoint(world));
            Host.Step();
        }

        /// <summary>Moves the pointer from one world point to another over the frames given.</summary>
        public static void Move(Vector2 from, Vector2 to, int frames)
        {
            for (int i = 1; i <= frames; i++)
            {
                Host.PointerMove(ScreenPoint(Vector2.Lerp(from, to, i / (float)frames)));
                Host.Step();
            }
        }

        /// <summary>Presses at a world point, moves to another over the frames given, and holds there.</summary>
        public static void Drag(Vector2 from, Vector2 to, int frames)
        {
            Press(from);
            Move(from, to, frames);
        }

        public static void Release()
        {
            Host.PointerUp();
            Host.Step();
        }

        public static void Tap(Vector2 world)
        {
            Press(world);
            Release();
        }
    }
}
