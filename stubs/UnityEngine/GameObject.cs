// Stand-in for the Unity engine (UnityEngine): GameObject, its hierarchy, activation and component lookups.
// Not the engine; just enough for the game's scripts to run.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        /// <summary>The scene of a root object; null for a prefab outside every scene.</summary>
        internal SceneData m_Scene;

        /// <summary>
        /// Tag and layer are plain fields here, so any string and any int are taken as they are.
        /// Unity's tag and layer properties reject a tag the project does not define and a layer
        /// outside 0 to 31.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool withTransform)
        {
            this.name = name;
            m_Scene = Engine.SceneForNewObjects;
            Engine.Register(this);
            if (withTransform) Engine.Attach(this, new Transform());
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public Scene scene
        {
            get { return new Scene(transform.root.gameObject.m_Scene); }
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        /// <summary>True when the object lies in a loaded scene (not a prefab) and is not destroyed.</summary>
        internal bool IsLive
        {
            get
            {
                if (m_Destroyed) return false;
                SceneData scene = m_Transform.root.m_GameObject.m_Scene;
                return scene != null && scene.loaded;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            Engine.Refresh(this);
        }

        /// <summary>
        /// A tag that is not defined just compares unequal here and gives false, whereas Unity
        /// reports an error for it.
        /// </summary>
        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        internal void MoveToScene(SceneData scene)
        {
            if (m_Transform.m_Parent != null) return;
            m_Scene = scene;
        }

        #region Components

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            foreach (object attribute in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                Type required = ((RequireComponent)attribute).m_RequiredComponent;
                if (required != null && GetComponent(required) == null) AddComponent(required);
            }
            Component component = (Component)Activator.CreateInstance(componentType, true);
            Engine.Attach(this, component);
            Engine.Refresh(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            GetComponents(result);
            return result.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && c is T) results.Add((T)(object)c);
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (Component c in InChildren(type, includeInactive)) return c;
            return null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            GetComponentsInChildren(includeInactive, result);
            return result.ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            foreach (Component c in InChildren(typeof(T), includeInactive)) results.Add((T)(object)c);
        }

        public T GetComponentInParent<T>()
        {
            return GetComponentInParent<T>(false);
        }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInParent(typeof(T), includeInactive);
        }

        public Component GetComponentInParent(Type type, bool includeInactive = false)
        {
            foreach (Component c in InParents(type, includeInactive)) return c;
            return null;
        }

        /// <summary>Depth-first, pre-order; inactive objects (and so their subtrees) are skipped unless asked for.</summary>
        private IEnumerable<Component> InChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            Stack<Transform> stack = new Stack<Transform>();
            stack.Push(m_Transform);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                GameObject go = t.m_GameObject;
                if (go.m_Destroyed || (!includeInactive && !go.m_ActiveSelf)) continue;
                foreach (Component c in go.m_Components.ToArray())
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
                for (int i = t.m_Children.Count - 1; i >= 0; i--) stack.Push(t.m_Children[i]);
            }
        }

        private IEnumerable<Component> InParents(Type type, bool includeInactive)
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                GameObject go = t.m_GameObject;
                if (!includeInactive && !go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components.ToArray())
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        #endregion

        #region Find

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.LiveGameObjects())
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        #endregion

        internal override void OnDestroyNow()
        {
            Engine.DestroyGameObject(this);
        }
    }
}
