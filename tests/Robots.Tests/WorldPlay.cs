using Robots.ChooseParts;
using Robots.Core;
using Robots.Robot;
using UnityEngine;

namespace Robots.Tests
{
    /// <summary>The world tests' moves: the world started, a torso picked, a part dragged and dropped.</summary>
    public static class WorldPlay
    {
        public static WorldController World
        {
            get { return Object.FindObjectOfType<WorldController>(); }
        }

        public static RoboPuppet Robot
        {
            get { return World.RobotController.Robot; }
        }

        /// <summary>Loads the scene and runs until the world has shown its first spot.</summary>
        public static WorldController Start(string scene)
        {
            Host.LoadScene(scene);
            Host.Run(5f);
            return Object.FindObjectOfType<WorldController>();
        }

        /// <summary>From the start, picks the torso in the middle of the carousel and goes along to the parts spot.</summary>
        public static ChoosePartsSpotController GoToParts()
        {
            Start("World");
            RobotWorld.Tap(new Vector2(0f, -0.5f));
            Host.Run(8f);
            return Object.FindObjectOfType<ChoosePartsSpotController>();
        }

        /// <summary>Drags from one world point to another, holds still a second, and lets go.</summary>
        public static void DragAndDrop(Vector2 from, Vector2 to)
        {
            RobotWorld.Drag(from, to, 30);
            Host.Run(1f);
            RobotWorld.Release();
        }

        public static void Tap(Component target)
        {
            RobotWorld.Tap(target.transform.position);
        }
    }
}
