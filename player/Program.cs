using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using MelvoRo;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    /// <summary>
    /// The start of the program: it does the engine's part. It loads the first scene, then turns each line of its
    /// input into frames and pointer events and prints what happens.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The first argument names the scene to start; with no arguments "World" is loaded.
        /// </summary>
        public static int Main(string[] args)
        {
            Console.OutputEncoding = Encoding.UTF8;
            return Run(args.Length > 0 ? args[0] : "World", Console.In);
        }

        /// <summary>
        /// Returns 1 only when the scene is not registered. Quit, end of input and every other case
        /// return 0.
        /// </summary>
        public static int Run(string sceneName, TextReader input)
        {
            Host.Reset();
            Scenes.RegisterAll();
            if (!Host.HasScene(sceneName))
            {
                Host.Print("There is no scene named '" + sceneName + "'.");
                return 1;
            }
            // The session starts with an empty scene list, so the ReportScenes below prints the
            // first scene as loaded.
            Session session = new Session();
            Host.LoadScene(sceneName);
            session.ReportScenes();
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                // Blank lines and lines starting with '#' are skipped without running a frame.
                if (line.Length == 0 || line.StartsWith("#")) continue;
                try
                {
                    // Execute returns false only for quit. Any later input is then left unread.
                    if (!session.Execute(line)) return 0;
                }
                catch (FormatException e)
                {
                    Host.Print("? " + e.Message);
                }
            }
            return 0;
        }
    }

    /// <summary>Runs the commands: wait, tap, drag, down, move, up, show, quit.</summary>
    public class Session
    {
        private List<string> m_Scenes = new List<string>();

        /// <summary>Returns false once the program should end.</summary>
        public bool Execute(string line)
        {
            // A null separator splits on any white space, and RemoveEmptyEntries drops the gaps.
            // The line is never empty here, so words[0] exists.
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            string[] rest = words.Skip(1).ToArray();
            switch (words[0])
            {
                case "wait":
                    // "wait" with no number still runs one frame, because Wait never runs fewer
                    // than one.
                    Wait(rest.Length > 0 ? Number(rest[0]) : 0f);
                    break;
                // The press and the release each get a frame of their own, so they never land in
                // the same frame.
                case "tap":
                    Press(Point(rest, 0));
                    Frame();
                    Host.PointerUp();
                    Frame();
                    break;
                case "drag":
                    int next = 0;
                    // next is the index after the first point. A point is either two numbers or
                    // one name: "drag 0 0 Box 2" ends at Box and lasts 2 seconds.
                    Vector2 from = Point(rest, 0, out next);
                    Vector2 to = Point(rest, next, out next);
                    Drag(from, to, next < rest.Length ? Number(rest[next]) : 0.5f);
                    break;
                case "down":
                    Press(Point(rest, 0));
                    Frame();
                    break;
                case "move":
                    Host.PointerMove(Point(rest, 0));
                    Frame();
                    break;
                case "up":
                    Host.PointerUp();
                    Frame();
                    break;
                case "show":
                    // The remaining words are joined again, so a name that contains spaces can
                    // still be found.
                    Show(rest.Length > 0 ? string.Join(" ", rest) : null);
                    break;
                case "quit":
                    Host.Quit();
                    return false;
                default:
                    throw new FormatException("unknown command '" + words[0] + "'");
            }
            return true;
        }

        public void Wait(float seconds)
        {
            // seconds / FixedStep is rounded and is at least 1. For example, 0.5 s with a 0.02 s
            // step gives 25 frames.
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / Time.FixedStep));
            for (int i = 0; i < frames; i++) Frame();
        }

        public void Drag(Vector2 from, Vector2 to, float seconds)
        {
            Press(from);
            Frame();
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / Time.FixedStep));
            // Counting from 1 means the first move is already past from, and the last move (i ==
            // frames) lands exactly on to.
            for (int i = 1; i <= frames; i++)
            {
                Host.PointerMove(Vector2.Lerp(from, to, i / (float)frames));
                Frame();
            }
            Host.PointerUp();
            Frame();
        }

        /// <summary>
        /// Any held pointer is released first, in its own frame. Press itself steps no frame after
        /// the down, so each caller steps one.
        /// </summary>
        private void Press(Vector2 screen)
        {
            if (Host.PointerHeld)
            {
                Host.PointerUp();
                Frame();
            }
            Host.PointerDown(screen);
        }

        /// <summary>One frame, then a line for each scene that came or went.</summary>
        public void Frame()
        {
            Host.Step();
            ReportScenes();
        }

        public void ReportScenes()
        {
            // Scenes are compared by name, and Except works like a set, so two scenes with the
            // same name count as one.
            List<string> now = Host.LoadedScenes.Select(s => s.name).ToList();
            foreach (string name in now.Except(m_Scenes)) Host.Print("[scene loaded: " + name + "]");
            foreach (string name in m_Scenes.Except(now)) Host.Print("[scene unloaded: " + name + "]");
            m_Scenes = now;
        }

        #region Points

        private static float Number(string word)
        {
            float value;
            // The invariant culture means "1.5" always parses, while "1,5" never does.
            if (!float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                throw new FormatException("'" + word + "' is not a number");
            return value;
        }

        private static bool IsNumber(string word)
        {
            float value;
            return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        private static Vector2 Point(string[] words, int start)
        {
            int next;
            return Point(words, start, out next);
        }

        /// <summary>"X Y" in world units, or the name of an active object; the screen point under it.</summary>
        private static Vector2 Point(string[] words, int start, out int next)
        {
            if (start >= words.Length) throw new FormatException("a point is missing");
            Vector3 world;
            // A word that parses as a number is always read as X, so an object whose name is a
            // number cannot be named here.
            if (IsNumber(words[start]))
            {
                if (start + 1 >= words.Length) throw new FormatException("a point needs X and Y");
                world = new Vector3(Number(words[start]), Number(words[start + 1]), 0f);
                next = start + 2;
            }
            else
            {
                GameObject go = Find(words[start]);
                if (go == null) throw new FormatException("no active object named '" + words[start] + "'");
                world = go.transform.position;
                next = start + 1;
            }
            Camera camera = Camera.main;
            // Without a main camera, the world X and Y are used directly as the screen point.
            return camera == null ? (Vector2)world : (Vector2)camera.WorldToScreenPoint(world);
        }

        /// <summary>
        /// Returns the first match in scene order, then hierarchy order, or null.
        /// </summary>
        private static GameObject Find(string name)
        {
            foreach (Scene scene in Host.LoadedScenes)
                foreach (GameObject root in scene.GetRootGameObjects())
                    foreach (Transform t in root.GetComponentsInChildren<Transform>())
                        if (t.name == name) return t.gameObject;
            return null;
        }

        #endregion

        #region Show

        public void Show(string name)
        {
            foreach (Scene scene in Host.LoadedScenes)
                Host.Print("scene " + scene.name + (scene == SceneManager.GetActiveScene() ? " (active)" : ""));
            if (name != null)
            {
                GameObject go = Find(name);
                if (go == null) Host.Print("no active object named '" + name + "'");
                else Show(go.transform, 0);
                return;
            }
            foreach (Scene scene in Host.LoadedScenes)
                foreach (GameObject root in scene.GetRootGameObjects())
                    if (root.activeSelf) Show(root.transform, 0);
        }

        private static void Show(Transform t, int depth)
        {
            Vector3 p = t.position;
            StringBuilder line = new StringBuilder();
            // Each level is indented by two spaces. The position has two decimals and always uses
            // '.' as the decimal point.
            line.Append(' ', depth * 2).Append(t.name)
                .Append(string.Format(CultureInfo.InvariantCulture, " ({0:0.00}, {1:0.00}, {2:0.00})", p.x, p.y, p.z));
            MeshAnimator animator = t.GetComponent<MeshAnimator>();
            // The animation name and index are printed only for an enabled animator that has an
            // animation.
            if (animator != null && animator.enabled && animator.Animation != null)
                line.Append(" [").Append(animator.Animation.name).Append(' ').Append(animator.CurrentIndex).Append(']');
            Host.Print(line.ToString());
            foreach (Transform child in t)
                if (child.gameObject.activeSelf) Show(child, depth + 1);
        }

        #endregion
    }
}
