// Stand-in for the Unity engine (UnityEngine): the base Object with Unity's fake null, Destroy and Instantiate.
// Not the engine; just enough for the game's scripts to run.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        HideInHierarchy = 1,
        HideAndDontSave = 61
    }

    public class Object
    {
        private static int s_NextInstanceID = 1;

        private readonly int m_InstanceID = s_NextInstanceID++;
        [SerializeField] private string m_Name = "";
        internal bool m_Destroyed;
        internal bool m_DestroyPending;

        public virtual string name
        {
            // This stub still returns the stored name after the object is destroyed, whereas in
            // Unity reading the name of a destroyed object throws.
            get { return m_Name; }
            set { m_Name = value; }
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID()
        {
            return m_InstanceID;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) return false;
            return this == (Object)other;
        }

        public override int GetHashCode()
        {
            return m_InstanceID;
        }

        private static bool IsNull(Object o)
        {
            return (object)o == null || o.m_Destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            if ((object)x != null && (object)y != null) return ReferenceEquals(x, y);
            return IsNull(x) && IsNull(y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        #region Destroy

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if ((object)go == null && target is Component) go = ((Component)target).gameObject;
            // For a child object this moves its whole root hierarchy into the kept scene, whereas
            // Unity acts only on root objects (or components on them) and otherwise warns and does
            // nothing.
            if (go != null) go.transform.root.gameObject.MoveToScene(SceneManagement.SceneManager.DontDestroyOnLoadScene);
        }

        /// <summary>Assets (anything that is not a GameObject or Component) die at once.</summary>
        internal virtual void OnDestroyNow()
        {
            m_Destroyed = true;
        }

        #endregion

        #region Instantiate

        public static Object Instantiate(Object original)
        {
            return Engine.Instantiate(original);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        #endregion

        #region Find

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in Engine.FindLive(type)) return o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> result = new List<T>();
            foreach (Object o in Engine.FindLive(typeof(T))) result.Add((T)o);
            return result.ToArray();
        }

        #endregion
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject o = (ScriptableObject)Activator.CreateInstance(type, true);
            Engine.SendMessage(o, "Awake");
            Engine.SendMessage(o, "OnEnable");
            return o;
        }
    }
}
