// Stand-in for the Unity engine: the host side that the player program and the tests use in place of the engine's
// own player - register scenes and resources, build prefabs outside every scene, load a scene, step frames, drive
// the pointer, quit, and reset everything. Not part of Unity's API.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>Every line printed (Debug, the speaker) since the last reset.</summary>
        public static readonly List<string> Printed = new List<string>();

        /// <summary>Exceptions the engine caught and logged since the last reset.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Whether printed lines also go to standard output.</summary>
        public static bool Echo = true;

        public static void Print(string line)
        {
            Printed.Add(line);
            if (Echo) Console.WriteLine(line);
        }

        public static void RegisterScene(string name, Action build)
        {
            SceneManager.Register(name, build);
        }

        public static bool HasScene(string name)
        {
            return SceneManager.IsRegistered(name);
        }

        public static void RegisterResource(string path, Func<Object> build)
        {
            Resources.Register(path, build);
        }

        /// <summary>Builds objects that lie outside every scene: they get no messages until instantiated.</summary>
        public static T Prefab<T>(Func<T> build) where T : Object
        {
            T result = null;
            Engine.Build(null, () => result = build());
            return result;
        }

        public static void LoadScene(string name)
        {
            SceneManager.LoadScene(name, LoadSceneMode.Single);
        }

        public static IEnumerable<Scene> LoadedScenes
        {
            get { return SceneManager.AllLoaded(); }
        }

        public static void Step()
        {
            Engine.Step();
        }

        public static void Step(int frames)
        {
            for (int i = 0; i < frames; i++) Engine.Step();
        }

        /// <summary>Runs frames for the given time, at least one.</summary>
        public static void Run(float seconds)
        {
            Step(Math.Max(1, (int)Math.Round(seconds / Time.FixedStep)));
        }

        public static void PointerDown(Vector2 screenPosition)
        {
            Input.Press(screenPosition);
        }

        public static void PointerMove(Vector2 screenPosition)
        {
            Input.Move(screenPosition);
        }

        public static void PointerUp()
        {
            Input.Release();
        }

        public static bool PointerHeld
        {
            get { return Input.Held; }
        }

        public static void Quit()
        {
            Application.Quit();
        }

        public static void Reset()
        {
            Engine.Reset();
            SceneManager.Reset();
            Resources.Reset();
            PlayerPrefs.DeleteAll();
            Time.Reset();
            Input.Reset();
            Random.InitState(Random.DefaultSeed);
            Application.isQuitting = false;
            Printed.Clear();
            Exceptions.Clear();
        }
    }
}
