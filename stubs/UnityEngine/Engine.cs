// Stand-in only (no Unity counterpart): the frame driver that does the engine's part. It keeps the
// scene, calls lifecycle methods by name (Awake, OnEnable, Start, Update, OnDisable, OnDestroy),
// runs coroutines and tweens on a fixed-step clock, destroys, loads scenes through registered
// builders and keeps the run's log.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FixedStep = 1f / 30f;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Component> pendingStart = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, float time)> pendingDestroy = new List<(Object, float)>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static int assetDepth;
        internal static bool loadingScene;
        internal static string activeScene = "";
        static string s_PendingScene;

        /// <summary>Each frame after coroutines: the tween engine's update with the scaled delta.</summary>
        internal static event Action<float> tweenUpdate;
        /// <summary>Called by Reset so the other stand-ins can clear their own state.</summary>
        public static event Action reset;

        public static readonly List<string> log = new List<string>();
        public static readonly List<string> errors = new List<string>();
        public static bool echo = true;

        internal static void Write(string line)
        {
            log.Add(line);
            if (echo) Console.WriteLine($"[{Time.time,6:0.00}] {line}");
        }

        public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }

        /// <summary>Loads at the end of the current frame, as Unity does; an unknown name is reported.</summary>
        internal static void RequestScene(string name)
        {
            if (!scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' has no builder");
                return;
            }
            s_PendingScene = name;
        }

        /// <summary>Destroys the scene (not DontDestroyOnLoad objects) and builds the named one now.</summary>
        public static void LoadSceneNow(string name)
        {
            foreach (GameObject go in roots.ToArray())
                if (!go.m_DontDestroy) DestroyNow(go);
            activeScene = name;
            Write("scene: " + name);
            var before = new HashSet<GameObject>(roots);
            loadingScene = true;
            try { scenes[name](); }
            finally { loadingScene = false; }
            foreach (GameObject go in roots.ToArray())
                if (!before.Contains(go)) RefreshTree(go);
        }

        /// <summary>Builds a prefab asset: objects made inside are outside the scene and never wake.</summary>
        public static GameObject BuildAsset(Func<GameObject> build)
        {
            assetDepth++;
            try { return build(); }
            finally { assetDepth--; }
        }

        public static void Step(float dt = FixedStep)
        {
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.NextFrame();

            foreach (Component c in pendingStart.ToArray())
            {
                pendingStart.Remove(c);
                c.m_StartQueued = false;
                if (c.m_Destroyed || c.m_Started) continue;
                if (!c.gameObject.activeInHierarchy || (c is Behaviour b && !b.enabled)) continue;
                c.m_Started = true;
                Call(c, "Start");
            }

            EventSystems.EventSystem.current.Process();

            foreach (GameObject go in SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components.ToArray())
                    if (c.m_Started && !c.m_Destroyed && (!(c is Behaviour b) || b.enabled)) Call(c, "Update");
            }

            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || !co.owner || !co.owner.gameObject.activeInHierarchy) { coroutines.Remove(co); continue; }
                // WaitForEndOfFrame, like a plain null, counts as ready on the next frame's pass,
                // so the routine resumes one frame later in this loop. In Unity it resumes at the
                // end of the same frame, after rendering.
                bool ready = co.wait is WaitForSeconds ? Time.time >= co.resumeTime - 1e-4f
                    : co.wait is Coroutine other ? other.done : true;
                if (ready) Advance(co);
                if (co.done) coroutines.Remove(co);
            }

            tweenUpdate?.Invoke(Time.deltaTime);

            foreach (var item in pendingDestroy.ToArray())
                if (item.time <= Time.time + 1e-4f)
                {
                    pendingDestroy.Remove(item);
                    DestroyNow(item.obj);
                }

            if (s_PendingScene != null)
            {
                string name = s_PendingScene;
                s_PendingScene = null;
                LoadSceneNow(name);
            }
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FixedStep);
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>Clears the scene, the clock, the log and every stand-in's state (for a fresh run).</summary>
        public static void Reset()
        {
            foreach (GameObject go in roots.ToArray()) DestroyNow(go);
            roots.Clear();
            pendingStart.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            s_PendingScene = null;
            activeScene = "";
            Time.timeScale = 1;
            Time.time = 0;
            Random.InitState(0);
            Input.SetPointer(Vector3.zero, false);
            Input.NextFrame();
            Input.NextFrame();
            AudioListener.volume = 1;
            PlayerPrefs.DeleteAll();
            log.Clear();
            errors.Clear();
            reset?.Invoke();
        }

        /// <summary>Every object of the scene (DontDestroyOnLoad ones included), parents before children.</summary>
        public static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject root in roots.ToArray())
                foreach (GameObject go in Walk(root.transform))
                    yield return go;
        }

        static IEnumerable<GameObject> Walk(Transform t)
        {
            yield return t.gameObject;
            foreach (Transform child in t.m_Children.ToArray())
                foreach (GameObject go in Walk(child))
                    yield return go;
        }

        // ---- lifecycle ----

        static readonly Dictionary<(Type, string, Type), MethodInfo> s_Methods = new Dictionary<(Type, string, Type), MethodInfo>();

        /// <summary>The first method of that name walking from the class to its bases, any visibility,
        /// taking no argument or one the value fits.</summary>
        internal static MethodInfo FindMethod(Type type, string name, object arg = null)
        {
            var key = (type, name, arg?.GetType());
            if (s_Methods.TryGetValue(key, out MethodInfo found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 || (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))))
                    {
                        found = m;
                        if (ps.Length == (arg == null ? 0 : 1)) break;
                    }
                }
            s_Methods[key] = found;
            return found;
        }

        internal static void Invoke(Component c, MethodInfo m, object[] args)
        {
            try
            {
                object result = m.Invoke(c, args);
                if (result is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void Call(Component c, string name)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m != null && m.GetParameters().Length == 0) Invoke(c, m, null);
        }

        /// <summary>Brings a component in line with its object's state: Awake when first active, then
        /// OnEnable/OnDisable as it is switched on or off, and Start queued for the next frame.</summary>
        internal static void Refresh(Component c)
        {
            if (loadingScene || c.m_Destroyed || c.gameObject.m_IsAsset) return;
            if (!c.gameObject.activeInHierarchy)
            {
                if (c.m_EnabledCalled) { c.m_EnabledCalled = false; Call(c, "OnDisable"); }
                return;
            }
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                Call(c, "Awake");
                if (c.m_Destroyed || !c.gameObject.activeInHierarchy) return;
            }
            bool enabled = !(c is Behaviour b) || b.enabled;
            if (enabled && !c.m_EnabledCalled)
            {
                c.m_EnabledCalled = true;
                Call(c, "OnEnable");
                if (!c.m_Started && !c.m_StartQueued) { c.m_StartQueued = true; pendingStart.Add(c); }
            }
            else if (!enabled && c.m_EnabledCalled)
            {
                c.m_EnabledCalled = false;
                Call(c, "OnDisable");
            }
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (GameObject each in Walk(go.transform))
                foreach (Component c in each.m_Components.ToArray())
                    Refresh(c);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.m_Children.ToArray()) DestroyNow(child.gameObject);
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components.ToArray())
                    if (!(c is Transform)) DestroyNow(c);
                go.transform.m_Destroyed = true;
                if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
                roots.Remove(go);
                return;
            }
            var comp = (Component)obj;
            // Destroying a Transform here destroys its whole GameObject. Unity refuses to destroy
            // a Transform component and logs an error instead.
            if (comp is Transform) { DestroyNow(comp.gameObject); return; }
            if (comp.m_EnabledCalled) { comp.m_EnabledCalled = false; Call(comp, "OnDisable"); }
            if (comp.m_Awoken) Call(comp, "OnDestroy");
            comp.m_Destroyed = true;
            comp.gameObject.m_Components.Remove(comp);
        }

        // ---- coroutines ----

        internal static void Advance(Coroutine co)
        {
            co.wait = null;
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; return; }
                if (!more) { co.stack.Pop(); continue; }
                object current = top.Current;
                if (current is IEnumerator nested && !(top is CustomYieldInstruction)) { co.stack.Push(nested); continue; }
                co.wait = current;
                if (current is WaitForSeconds w) co.resumeTime = Time.time + w.seconds;
                return;
            }
            co.done = true;
        }

        // ---- instantiate ----

        internal static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            var copies = new List<(Component from, Component to)>();
            GameObject copy = CloneObject(source, map, copies);
            foreach (var (from, to) in copies) CopyFields(from, to, map);
            return copy;
        }

        static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> copies)
        {
            var go = new GameObject(source.name, source.transform is RectTransform, assetDepth > 0)
            {
                tag = source.tag,
                m_ActiveSelf = source.m_ActiveSelf
            };
            map[source] = go;
            map[source.transform] = go.transform;
            copies.Add((source.transform, go.transform));
            foreach (Component c in source.m_Components)
            {
                if (c is Transform) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObject = go;
                go.m_Components.Add(nc);
                map[c] = nc;
                copies.Add((c, nc));
            }
            foreach (Transform child in source.transform.m_Children)
            {
                GameObject childCopy = CloneObject(child.gameObject, map, copies);
                childCopy.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(childCopy.transform);
            }
            return go;
        }

        /// <summary>Copies what Unity serializes (public or [SerializeField] fields), pointing
        /// references into the copied tree at their copies. Events and delegates are not copied.</summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                    // UnityEvent fields are skipped, so a clone keeps whatever its constructor
                    // gives them. Unity serializes a UnityEvent's persistent listeners and copies
                    // them on Instantiate.
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType) || typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(to, MapValue(f.GetValue(from), map));
                }
        }

        static object MapValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o: return map.TryGetValue(o, out Object copy) ? copy : o;
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(MapValue(array.GetValue(i), map), i);
                    return newArray;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) newList.Add(MapValue(item, map));
                    return newList;
                // Dictionaries are copied into the clone here, although Unity does not serialize
                // them. In Unity a clone's dictionary field gets only its field initializer's
                // value.
                case IDictionary dict:
                    var newDict = (IDictionary)Activator.CreateInstance(value.GetType());
                    foreach (DictionaryEntry e in dict) newDict[e.Key] = MapValue(e.Value, map);
                    return newDict;
                // Any other reference value is shared by the original and the clone, including an
                // instance of a [Serializable] class. Unity serializes such a class by value, so
                // each clone gets its own copy.
                default: return value;
            }
        }

        /// <summary>Puts a fresh copy into the scene and wakes it.</summary>
        internal static void Attach(GameObject copy)
        {
            if (copy.m_IsAsset) return;
            if (copy.transform.parent == null && !roots.Contains(copy)) roots.Add(copy);
            RefreshTree(copy);
        }
    }
}
