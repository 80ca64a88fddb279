// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes the host registered, loaded by name.
// Not the engine; just enough for the game's scripts to run.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    internal class SceneData
    {
        private static int s_NextHandle = 1;

        public readonly string name;
        public readonly int handle = s_NextHandle++;
        public bool loaded;

        public SceneData(string name)
        {
            this.name = name;
        }
    }

    public struct Scene
    {
        internal readonly SceneData m_Data;

        internal Scene(SceneData data)
        {
            m_Data = data;
        }

        public string name { get { return m_Data == null ? null : m_Data.name; } }
        public bool isLoaded { get { return m_Data != null && m_Data.loaded; } }
        public int handle { get { return m_Data == null ? 0 : m_Data.handle; } }

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in Engine.LiveGameObjects())
                if (go.transform.parent == null && go.m_Scene == m_Data) roots.Add(go);
            return roots.ToArray();
        }

        public static bool operator ==(Scene a, Scene b) { return a.m_Data == b.m_Data; }
        public static bool operator !=(Scene a, Scene b) { return a.m_Data != b.m_Data; }
        public override bool Equals(object other) { return other is Scene && this == (Scene)other; }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> s_Registered = new Dictionary<string, Action>();
        private static readonly List<SceneData> s_Loaded = new List<SceneData>();
        private static SceneData s_Active;
        private static SceneData s_DontDestroyOnLoad;

        internal static SceneData ActiveSceneData
        {
            get
            {
                if (s_Active == null)
                {
                    s_Active = new SceneData("Untitled") { loaded = true };
                    s_Loaded.Add(s_Active);
                }
                return s_Active;
            }
        }

        internal static SceneData DontDestroyOnLoadScene
        {
            get { return s_DontDestroyOnLoad ?? (s_DontDestroyOnLoad = new SceneData("DontDestroyOnLoad") { loaded = true }); }
        }

        internal static void Register(string name, Action build)
        {
            s_Registered[name] = build;
        }

        internal static bool IsRegistered(string name)
        {
            return s_Registered.ContainsKey(name);
        }

        internal static void Reset()
        {
            s_Registered.Clear();
            s_Loaded.Clear();
            s_Active = null;
            s_DontDestroyOnLoad = null;
        }

        /// <summary>The loaded scenes, the DontDestroyOnLoad one last when it holds anything.</summary>
        internal static IEnumerable<Scene> AllLoaded()
        {
            foreach (SceneData data in s_Loaded) yield return new Scene(data);
            if (s_DontDestroyOnLoad != null && new Scene(s_DontDestroyOnLoad).GetRootGameObjects().Length > 0)
                yield return new Scene(s_DontDestroyOnLoad);
        }

        public static Scene GetActiveScene()
        {
            return new Scene(ActiveSceneData);
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded || scene.m_Data == s_DontDestroyOnLoad) return false;
            s_Active = scene.m_Data;
            return true;
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            // A child object or an unloaded scene makes this return silently, whereas Unity
            // reports an error for either.
            if (go.transform.parent != null || !scene.isLoaded) return;
            go.MoveToScene(scene.m_Data);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Action build;
            if (!s_Registered.TryGetValue(sceneName, out build))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            // Unity finishes LoadScene on the next frame, but here the old scenes are dropped from
            // the loaded list and the new scene is listed and made active before this call
            // returns.
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData old in s_Loaded.ToArray()) Unload(old);
                s_Active = null;
            }
            SceneData scene = new SceneData(sceneName) { loaded = true };
            s_Loaded.Add(scene);
            if (s_Active == null) s_Active = scene;
            Engine.Build(scene, build);
        }

        /// <summary>The scene is built on the next frame, and the operation is done then.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation operation = new AsyncOperation();
            operation.m_Work = () => LoadScene(sceneName, mode);
            Engine.QueueOperation(operation);
            return operation;
        }

        /// <summary>The scene and everything in it go on the next frame, and the operation is done then.</summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            AsyncOperation operation = new AsyncOperation();
            operation.m_Work = () => Unload(scene.m_Data);
            Engine.QueueOperation(operation);
            return operation;
        }

        internal static void Unload(SceneData scene)
        {
            if (scene == null || !s_Loaded.Contains(scene)) return;
            Engine.DestroyScene(scene);
            scene.loaded = false;
            s_Loaded.Remove(scene);
            if (s_Active == scene) s_Active = s_Loaded.Count > 0 ? s_Loaded[0] : null;
        }
    }
}
