// Stand-in for the Unity engine (UnityEngine): the runtime behind the object model - the live objects, messages by
// name, activation, coroutines, Invoke, deferred destruction, Instantiate's copy and the frame loop.
// Not the engine; just enough for the game's scripts to run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DefaultExecutionOrder : Attribute
    {
        public DefaultExecutionOrder(int order)
        {
            this.order = order;
        }

        public int order { get; private set; }
    }

    internal static class Engine
    {
        private class Invocation
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Time;
        }

        private class PendingDestroy
        {
            public Object Target;
            public float Time;
        }

        private static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<Invocation> s_Invocations = new List<Invocation>();
        private static readonly List<PendingDestroy> s_Destroys = new List<PendingDestroy>();
        private static readonly List<AsyncOperation> s_Operations = new List<AsyncOperation>();
        private static readonly Stack<SceneData> s_BuildContext = new Stack<SceneData>();
        private static readonly List<GameObject> s_PendingRefresh = new List<GameObject>();
        private static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
        private static readonly Dictionary<Type, int> s_Orders = new Dictionary<Type, int>();
        private static int s_Suspend;

        internal static int Frame;

        #region Registry

        internal static SceneData SceneForNewObjects
        {
            get
            {
                if (s_BuildContext.Count > 0) return s_BuildContext.Peek();
                return SceneManager.ActiveSceneData;
            }
        }

        internal static void Register(GameObject go)
        {
            s_GameObjects.Add(go);
        }

        internal static void Attach(GameObject go, Component component)
        {
            component.m_GameObject = go;
            go.m_Components.Add(component);
            Transform transform = component as Transform;
            if (transform != null) go.m_Transform = transform;
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null) s_Behaviours.Add(behaviour);
        }

        internal static IEnumerable<GameObject> LiveGameObjects()
        {
            foreach (GameObject go in s_GameObjects.ToArray())
                if (go.IsLive) yield return go;
        }

        /// <summary>Components of active live objects, or live ScriptableObjects, of the type.</summary>
        internal static IEnumerable<Object> FindLive(Type type)
        {
            foreach (GameObject go in LiveGameObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.m_Components.ToArray())
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        #endregion

        #region Building

        /// <summary>Runs a builder whose new objects go to the given scene (null: a prefab outside every scene).
        /// Awake and OnEnable wait until the builder is done and every value is in place.</summary>
        internal static void Build(SceneData scene, Action build)
        {
            s_BuildContext.Push(scene);
            s_Suspend++;
            try
            {
                build();
            }
            finally
            {
                s_BuildContext.Pop();
                Resume();
            }
        }

        private static void Resume()
        {
            if (--s_Suspend > 0) return;
            while (s_PendingRefresh.Count > 0)
            {
                List<GameObject> roots = new List<GameObject>();
                foreach (GameObject go in s_PendingRefresh)
                {
                    GameObject root = go.m_Transform.root.m_GameObject;
                    if (!roots.Contains(root)) roots.Add(root);
                }
                s_PendingRefresh.Clear();
                foreach (GameObject root in roots)
                {
                    if (root.m_Destroyed) continue;
                    NormalizeTree(root);
                    Refresh(root);
                }
            }
        }

        #endregion

        #region Activation and messages

        internal static void Refresh(GameObject go)
        {
            if (s_Suspend > 0)
            {
                s_PendingRefresh.Add(go);
                return;
            }
            if (go.m_Destroyed) return;
            foreach (Component c in go.m_Components.ToArray()) RefreshComponent(c);
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) Refresh(child.m_GameObject);
        }

        internal static void Refresh(Component component)
        {
            if (s_Suspend > 0)
            {
                s_PendingRefresh.Add(component.m_GameObject);
                return;
            }
            RefreshComponent(component);
        }

        private static void RefreshComponent(Component c)
        {
            if (c.m_Destroyed) return;
            GameObject go = c.m_GameObject;
            bool active = go.IsLive && go.activeInHierarchy;
            if (active && !c.m_Awoken)
            {
                c.m_Awoken = true;
                if (c is MonoBehaviour) SendMessage(c, "Awake");
                if (c.m_Destroyed) return;
                active = go.IsLive && go.activeInHierarchy;
            }
            Behaviour b = c as Behaviour;
            if (b != null)
            {
                bool enable = active && b.enabled && c.m_Awoken;
                if (enable && !b.m_OnEnableCalled)
                {
                    b.m_OnEnableCalled = true;
                    if (c is MonoBehaviour) SendMessage(c, "OnEnable");
                }
                else if (!enable && b.m_OnEnableCalled)
                {
                    b.m_OnEnableCalled = false;
                    if (c is MonoBehaviour) SendMessage(c, "OnDisable");
                }
            }
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !active) StopCoroutines(mb, co => true);
        }

        private static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            string key = type.FullName + ":" + name + ":" + parameterCount;
            MethodInfo method;
            if (s_Methods.TryGetValue(key, out method)) return method;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
            {
                method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameterCount && !m.IsGenericMethodDefinition);
                if (method != null) break;
            }
            s_Methods[key] = method;
            return method;
        }

        /// <summary>Calls the named message on the target if it declares one; an exception is logged, as the engine does.</summary>
        internal static object SendMessage(Object target, string name, params object[] args)
        {
            MethodInfo method = FindMethod(target.GetType(), name, args.Length);
            if (method == null) return null;
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        /// <summary>Calls a method by name with the given arguments; used by StartCoroutine(string) and Invoke.</summary>
        internal static object Invoke(MonoBehaviour target, string name, object[] args)
        {
            MethodInfo method = FindMethod(target.GetType(), name, args == null ? 0 : args.Length);
            if (method == null)
            {
                Debug.LogError("Trying to call method " + target.GetType().Name + "." + name + " which does not exist.");
                return null;
            }
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        private static int ExecutionOrder(Type type)
        {
            int order;
            if (!s_Orders.TryGetValue(type, out order))
            {
                DefaultExecutionOrder attribute = (DefaultExecutionOrder)type.GetCustomAttributes(typeof(DefaultExecutionOrder), true).FirstOrDefault();
                order = attribute == null ? 0 : attribute.order;
                s_Orders[type] = order;
            }
            return order;
        }

        private static List<MonoBehaviour> OrderedBehaviours()
        {
            return s_Behaviours.Where(b => !b.m_Destroyed).OrderBy(b => ExecutionOrder(b.GetType())).ToList();
        }

        #endregion

        #region Destroy

        internal static void ScheduleDestroy(Object target, float delay)
        {
            if (target.m_DestroyPending && delay <= 0f) return;
            if (delay <= 0f) target.m_DestroyPending = true;
            s_Destroys.Add(new PendingDestroy { Target = target, Time = UnityEngine.Time.time + delay });
        }

        internal static void DestroyNow(Object target)
        {
            if (target.m_Destroyed) return;
            target.OnDestroyNow();
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.m_Destroyed) return;
            List<GameObject> tree = new List<GameObject>();
            CollectTree(go.m_Transform, tree);
            foreach (GameObject g in tree)
                foreach (Component c in g.m_Components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b != null && b.m_OnEnableCalled)
                    {
                        b.m_OnEnableCalled = false;
                        if (c is MonoBehaviour) SendMessage(c, "OnDisable");
                    }
                }
            foreach (GameObject g in tree)
                foreach (Component c in g.m_Components.ToArray())
                    if (c.m_Awoken && c is MonoBehaviour) SendMessage(c, "OnDestroy");
            if ((object)go.m_Transform.m_Parent != null) go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.m_Components.ToArray()) Forget(c);
                g.m_Destroyed = true;
                s_GameObjects.Remove(g);
            }
        }

        internal static void DestroyComponent(Component c)
        {
            if (c is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + c.name + "'.");
                return;
            }
            Behaviour b = c as Behaviour;
            if (b != null && b.m_OnEnableCalled)
            {
                b.m_OnEnableCalled = false;
                if (c is MonoBehaviour) SendMessage(c, "OnDisable");
            }
            if (c.m_Awoken && c is MonoBehaviour) SendMessage(c, "OnDestroy");
            c.m_GameObject.m_Components.Remove(c);
            Forget(c);
        }

        private static void Forget(Component c)
        {
            c.m_Destroyed = true;
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb == null) return;
            StopCoroutines(mb, co => true);
            CancelInvokes(mb);
            s_Behaviours.Remove(mb);
        }

        private static void CollectTree(Transform t, List<GameObject> into)
        {
            into.Add(t.m_GameObject);
            foreach (Transform child in t.m_Children) CollectTree(child, into);
        }

        /// <summary>Destroys the roots of an unloaded scene, with their messages.</summary>
        internal static void DestroyScene(SceneData scene)
        {
            foreach (GameObject go in s_GameObjects.ToArray())
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null && go.m_Scene == scene) DestroyGameObject(go);
        }

        #endregion

        #region Instantiate

        internal static Object Instantiate(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original is Component ? ((Component)original).m_GameObject : null);
            if (source == null) return CloneAsset(original);

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            s_Suspend++;
            GameObject clone;
            try
            {
                s_BuildContext.Push(SceneForNewObjects);
                clone = CloneTree(source, map);
                s_BuildContext.Pop();
                foreach (KeyValuePair<Object, Object> pair in map.ToList())
                    if (pair.Key is Component) CopySerialized(pair.Key, pair.Value, map);
                clone.name = source.name + "(Clone)";
                Transform t = clone.m_Transform;
                t.m_LocalPosition = source.m_Transform.position;
                t.m_LocalRotation = source.m_Transform.rotation;
                t.m_LocalScale = source.m_Transform.m_LocalScale;
                s_PendingRefresh.Add(clone);
            }
            finally
            {
                Resume();
            }
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(source.name, false);
            clone.m_ActiveSelf = source.m_ActiveSelf;
            clone.tag = source.tag;
            clone.layer = source.layer;
            clone.hideFlags = source.hideFlags;
            map[source] = clone;
            foreach (Component c in source.m_Components)
            {
                if (c.m_Destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(clone, copy);
                map[c] = copy;
            }
            foreach (Transform child in source.m_Transform.m_Children)
            {
                if (child.m_GameObject.m_Destroyed) continue;
                GameObject childClone = CloneTree(child.m_GameObject, map);
                childClone.m_Transform.m_Parent = clone.m_Transform;
                clone.m_Transform.m_Children.Add(childClone.m_Transform);
            }
            return clone;
        }

        private static Object CloneAsset(Object original)
        {
            Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
            CopySerialized(original, copy, new Dictionary<Object, Object>());
            copy.name = original.name + "(Clone)";
            if (copy is ScriptableObject)
            {
                SendMessage(copy, "Awake");
                SendMessage(copy, "OnEnable");
            }
            return copy;
        }

        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializable(f.FieldType))
                        yield return f;
        }

        private static bool IsSerializable(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) return true;
            if (type.IsArray) return type.GetArrayRank() == 1 && IsElement(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return IsElement(type.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || type.IsGenericType) return false;
            if (type.Namespace != null && type.Namespace.StartsWith("System")) return false;
            return type.IsDefined(typeof(SerializableAttribute), false) || (type.IsValueType && type.Namespace == "UnityEngine");
        }

        private static bool IsElement(Type type)
        {
            return !type.IsArray && !(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializable(type);
        }

        private static void CopySerialized(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(source.GetType()))
                f.SetValue(target, CopyValue(f.GetValue(source), f.FieldType, map, 0));
        }

        /// <summary>A copy as the engine's serializer makes it: a null list, array, string or plain class comes
        /// back empty, and a reference to an object inside the copied tree points at its copy.</summary>
        private static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                Object o = value as Object;
                Object mapped;
                if ((object)o != null && map != null && map.TryGetValue(o, out mapped)) return mapped;
                return value;
            }
            if (type.IsPrimitive || type.IsEnum) return value;
            if (type == typeof(string)) return value ?? "";
            if (depth > 7) return value;
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                Array source = (Array)value;
                Array array = Array.CreateInstance(element, source == null ? 0 : source.Length);
                for (int i = 0; i < array.Length; i++) array.SetValue(CopyValue(source.GetValue(i), element, map, depth + 1), i);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(type);
                if (value != null)
                    foreach (object item in (IList)value) list.Add(CopyValue(item, element, map, depth + 1));
                return list;
            }
            if (type.IsValueType && type.Namespace == "UnityEngine") return value;
            object copy = type.IsValueType && value != null ? value : NewInstance(value == null ? type : value.GetType());
            if (value == null) value = copy;
            foreach (FieldInfo f in SerializedFields(value.GetType()))
                f.SetValue(copy, CopyValue(f.GetValue(value), f.FieldType, map, depth + 1));
            return copy;
        }

        private static object NewInstance(Type type)
        {
            if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(type, true);
            return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
        }

        /// <summary>What loading gives a built object: null lists, arrays, strings and plain classes come empty.</summary>
        private static void NormalizeTree(GameObject root)
        {
            List<GameObject> tree = new List<GameObject>();
            CollectTree(root.m_Transform, tree);
            foreach (GameObject go in tree)
                foreach (Component c in go.m_Components)
                    if (c is MonoBehaviour && !c.m_Awoken)
                        foreach (FieldInfo f in SerializedFields(c.GetType()))
                        {
                            if (f.FieldType.IsValueType || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                            if (f.GetValue(c) == null) f.SetValue(c, CopyValue(null, f.FieldType, null, 0));
                        }
        }

        #endregion

        #region Coroutines and Invoke

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            // A null routine returns null here with nothing logged. Unity's
            // StartCoroutine(IEnumerator) throws a NullReferenceException for a null routine.
            if (routine == null) return null;
            if (!owner.m_GameObject.IsLive || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
            c.m_Stack.Push(routine);
            s_Coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
                if (c.m_Owner == (object)owner && !c.m_Done && which(c))
                {
                    c.m_Done = true;
                    s_Coroutines.Remove(c);
                }
        }

        private static bool IsReady(Coroutine c)
        {
            object waiting = c.m_Waiting;
            if (waiting is WaitForSeconds) return UnityEngine.Time.time >= c.m_ResumeTime;
            if (waiting is Coroutine) return ((Coroutine)waiting).m_Done;
            if (waiting is AsyncOperation) return ((AsyncOperation)waiting).isDone;
            return true;
        }

        private static void Advance(Coroutine c)
        {
            c.m_LastFrame = Frame;
            c.m_Waiting = null;
            while (!c.m_Done)
            {
                IEnumerator top = c.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.m_Done = true;
                    s_Coroutines.Remove(c);
                    return;
                }
                if (c.m_Done) return;
                if (!moved)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0)
                    {
                        c.m_Done = true;
                        s_Coroutines.Remove(c);
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator)
                {
                    c.m_Stack.Push((IEnumerator)current);
                    continue;
                }
                c.m_Waiting = current;
                if (current is WaitForSeconds) c.m_ResumeTime = UnityEngine.Time.time + ((WaitForSeconds)current).m_Seconds;
                return;
            }
        }

        internal static void ScheduleInvoke(MonoBehaviour owner, string method, float time)
        {
            s_Invocations.Add(new Invocation { Owner = owner, Method = method, Time = UnityEngine.Time.time + time });
        }

        internal static void CancelInvokes(MonoBehaviour owner)
        {
            s_Invocations.RemoveAll(i => i.Owner == (object)owner);
        }

        #endregion

        #region Frames

        internal static void QueueOperation(AsyncOperation operation)
        {
            s_Operations.Add(operation);
        }

        /// <summary>One frame: pending loads, Start, Update (touches first), coroutines and Invoke, LateUpdate,
        /// 2D triggers, deferred destroys.</summary>
        internal static void Step()
        {
            Frame++;
            UnityEngine.Time.Advance();

            foreach (AsyncOperation operation in s_Operations.ToArray())
            {
                s_Operations.Remove(operation);
                operation.Complete();
            }

            RunStarts();

            foreach (MonoBehaviour b in OrderedBehaviours())
                if (b.m_OnEnableCalled && b.m_Started && !b.m_Destroyed) SendMessage(b, "Update");

            foreach (Coroutine c in s_Coroutines.ToArray())
                if (!c.m_Done && c.m_LastFrame < Frame && IsReady(c)) Advance(c);

            foreach (Invocation i in s_Invocations.OrderBy(i => i.Time).ToList())
            {
                if (i.Time > UnityEngine.Time.time || !s_Invocations.Contains(i)) continue;
                s_Invocations.Remove(i);
                if (!i.Owner.m_Destroyed) Invoke(i.Owner, i.Method, null);
            }

            foreach (MonoBehaviour b in OrderedBehaviours())
                if (b.m_OnEnableCalled && b.m_Started && !b.m_Destroyed) SendMessage(b, "LateUpdate");

            // 2D physics and its trigger messages run once per frame here, after LateUpdate. Unity
            // steps physics on a fixed timestep, zero or more times a frame, before Update.
            Physics2D.Step();

            foreach (PendingDestroy d in s_Destroys.ToArray())
            {
                if (d.Time > UnityEngine.Time.time) continue;
                s_Destroys.Remove(d);
                DestroyNow(d.Target);
            }

            Input.EndFrame();
        }

        private static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour b in OrderedBehaviours())
                {
                    if (!b.m_OnEnableCalled || b.m_Started || b.m_Destroyed) continue;
                    any = true;
                    b.m_Started = true;
                    IEnumerator routine = SendMessage(b, "Start") as IEnumerator;
                    if (routine != null) StartCoroutine(b, routine, "Start");
                }
                if (!any) return;
            }
        }

        internal static void Quit()
        {
            foreach (MonoBehaviour b in OrderedBehaviours())
                if (b.m_GameObject.IsLive) SendMessage(b, "OnApplicationQuit");
        }

        /// <summary>Forgets every object, scene, coroutine and pending call; the objects read as destroyed.</summary>
        internal static void Reset()
        {
            foreach (GameObject go in s_GameObjects)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
            }
            s_GameObjects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Invocations.Clear();
            s_Destroys.Clear();
            s_Operations.Clear();
            s_PendingRefresh.Clear();
            s_BuildContext.Clear();
            s_Suspend = 0;
            Frame = 0;
            Physics2D.Reset();
        }

        #endregion
    }
}
