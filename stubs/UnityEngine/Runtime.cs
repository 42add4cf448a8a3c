// Stand-in for the Unity engine's player loop: life cycle, frames on virtual time, coroutines, Invoke, SendMessage, destroy and scene objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Root;
        internal string MethodName;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal object Waiting;
        internal float WaitUntilTime;
        internal bool Done, EndOfFrame;
    }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }
    public partial class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; protected internal set; }
        public float progress { get { return isDone ? 1f : progressValue; } }
        protected internal float progressValue;
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;
        protected internal void SetDone() { isDone = true; completed?.Invoke(this); }
    }

    public static partial class Time
    {
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        /// <summary>
        /// Just deltaTime, without Unity's smoothing.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// Equals time; Unity's fixedTime advances in fixedDeltaTime steps.
        /// </summary>
        public static float fixedTime { get { return time; } }
        /// <summary>
        /// Virtual time like unscaledTime, not the wall clock, so WaitForSecondsRealtime also
        /// finishes only as Frame is called.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeSinceLevelLoad { get { return time - EngineHost.levelLoadTime; } }
        public static int frameCount { get; internal set; }
        /// <summary>
        /// Stored only: Frame never clamps deltaTime with it, since every frame lasts exactly
        /// FrameStep.
        /// </summary>
        public static float maximumDeltaTime { get; set; } = 0.3333f;
        static float scale = 1f;
        public static float timeScale { get { return scale; } set { scale = Math.Max(0, value); } }
    }

    /// <summary>The engine's own loop, driven by the Host (or a test): one call to Frame is one frame of virtual time.</summary>
    public static partial class EngineHost
    {
        /// <summary>Virtual seconds that one frame lasts.</summary>
        public static float FrameStep = 1f / 30f;
        public static readonly List<string> Log = new List<string>();
        public static bool EchoLog;
        /// <summary>Builders of the prefabs that Resources.Load gives, by path; a path not here gives an empty placeholder.</summary>
        public static readonly Dictionary<string, Action<GameObject>> Prefabs = new Dictionary<string, Action<GameObject>>();
        /// <summary>How many elements a placeholder array for an empty serialized array field gets.</summary>
        public static int PlaceholderArrayLength = 10;
        internal static float levelLoadTime;

        static readonly List<GameObject> all = new List<GameObject>();
        static readonly List<Behaviour> pendingStart = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<(float at, Action action)> delayed = new List<(float, Action)>();
        static readonly List<Action> endOfFrame = new List<Action>();

        class InvokeEntry { public MonoBehaviour Owner; public string Method; public float At; public float Repeat; }

        internal static void Register(GameObject go) { all.Add(go); }
        internal static IEnumerable<GameObject> LiveObjects() { return all.Where(g => !g.destroyed && !g.isAsset).ToArray(); }
        /// <summary>Root objects of the running scene (and the ones kept across loads).</summary>
        public static GameObject[] Roots() { return LiveObjects().Where(g => g.transform.parent == null).ToArray(); }

        /// <summary>Clears every object, coroutine and timer: a fresh start of the program.</summary>
        public static void Reset()
        {
            foreach (GameObject g in all.ToArray())
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
            all.Clear(); pendingStart.Clear(); coroutines.Clear(); destroyQueue.Clear(); invokes.Clear(); delayed.Clear(); endOfFrame.Clear();
            assetCache.Clear(); Log.Clear(); building.Clear(); methodCache.Clear();
            Application.ClearHandlers(); Debug.ResetLogger(); Input.Clear(); SceneManagement.SceneManager.Clear(); PlayerPrefs.Reload(); AssetBundle.Loaded.Clear();
            Time.time = Time.unscaledTime = 0; Time.frameCount = 0; Time.timeScale = 1; Time.deltaTime = 0;
            ResetStatics?.Invoke();
        }
        /// <summary>Other parts of the stand-ins clear their state here on Reset.</summary>
        public static event Action ResetStatics;

        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / FrameStep - 1e-4));
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void Frame()
        {
            Time.unscaledDeltaTime = FrameStep;
            // Every frame lasts exactly FrameStep of virtual time, so with the default 1/30 and
            // timeScale 0.5, time gains about 0.0167 per frame while unscaledTime gains about
            // 0.0333.
            Time.deltaTime = FrameStep * Time.timeScale;
            Time.unscaledTime += FrameStep;
            Time.time += Time.deltaTime;
            Time.frameCount++;
            Input.BeginFrame();
            RunStarts();
            foreach (var d in delayed.Where(d => d.at <= Time.time).ToArray()) { delayed.Remove(d); Safe(d.action); }
            // FixedUpdate runs exactly once per frame whatever fixedDeltaTime is; Unity runs it
            // zero or more times to keep up with fixed steps.
            CallAll("FixedUpdate");
            CallAll("Update");
            StepCoroutines(false);
            RunInvokes();
            CallAll("LateUpdate");
            StepCoroutines(true);
            foreach (Action a in endOfFrame.ToArray()) { endOfFrame.Remove(a); Safe(a); }
            FlushDestroy();
            SceneManagement.SceneManager.ProcessPending();
        }

        /// <summary>Runs at the end of the current frame (after coroutines and LateUpdate).</summary>
        public static void AtEndOfFrame(Action action) { endOfFrame.Add(action); }
        internal static void Delay(float t, Action action) { delayed.Add((Time.time + t, action)); }

        static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                Behaviour b = pendingStart[0];
                pendingStart.RemoveAt(0);
                if (b.destroyed || b.lc_started) continue;
                if (!b.isActiveAndEnabled) continue;
                b.lc_started = true;
                Call(b, "Start");
            }
        }

        static void CallAll(string method)
        {
            foreach (GameObject go in LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour b) || !b.enabled || b.destroyed || !b.lc_awoken) continue;
                    if (!b.lc_started) { b.lc_started = true; Call(b, "Start"); }
                    if (b.isActiveAndEnabled) Call(b, method);
                }
                RunStarts();
            }
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        public static MethodInfo FindMethod(Type type, string name, bool withArg)
        {
            return FindMethod(type, name, withArg ? 1 : 0);
        }
        static MethodInfo FindMethod(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (methodCache.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && (args < 0 || m.GetParameters().Length == args));
                if (found != null) break;
            }
            methodCache[key] = found;
            return found;
        }

        static void Call(Component c, string method)
        {
            MethodInfo m = FindMethod(c.GetType(), method, 0);
            if (m == null) return;
            try
            {
                object r = m.Invoke(c, null);
                if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e, method);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
        }
        internal static void Safe(Action a)
        {
            try { a(); } catch (Exception ex) { Debug.LogException(ex is TargetInvocationException t ? t.InnerException : ex); }
        }

        /// <summary>SendMessage: calls the named method on every component of the object that has it.</summary>
        public static bool SendMessage(GameObject go, string method, object value, bool hasValue, SendMessageOptions options)
        {
            bool any = false;
            // Components are called whether or not the object is active or the behaviour enabled,
            // while Unity sends no messages to inactive objects.
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour)) continue;
                MethodInfo m = FindMethod(c.GetType(), method, hasValue ? 1 : 0) ?? (hasValue ? null : FindMethod(c.GetType(), method, 1));
                if (m == null && hasValue) m = FindMethod(c.GetType(), method, 0);
                if (m == null) continue;
                any = true;
                var ps = m.GetParameters();
                object[] args = ps.Length == 0 ? null : new[] { ps[0].ParameterType.IsValueType && value == null ? Activator.CreateInstance(ps[0].ParameterType) : value };
                try
                {
                    object r = m.Invoke(c, args);
                    if (r is IEnumerator e) StartCoroutine((MonoBehaviour)c, e, method);
                }
                catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
            }
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + method + " has no receiver!");
            return any;
        }

        // ---- life cycle ----
        internal static void ComponentAdded(Component c)
        {
            GameObject go = c.gameObject;
            if (!(c is Behaviour b) || go.isAsset) return;
            if (go.activeInHierarchy) Wake(b);
        }

        static void Wake(Behaviour b)
        {
            if (!b.lc_awoken)
            {
                b.lc_awoken = true;
                if (b is MonoBehaviour) Call(b, "Awake");
            }
            if (b.enabled && !b.lc_onEnableCalled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.lc_onEnableCalled = true;
                if (b is MonoBehaviour) Call(b, "OnEnable");
            }
            if (!b.lc_started && !pendingStart.Contains(b)) pendingStart.Add(b);
        }

        static void Sleep(Behaviour b)
        {
            if (b.lc_onEnableCalled)
            {
                b.lc_onEnableCalled = false;
                if (b is MonoBehaviour) Call(b, "OnDisable");
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.gameObject == null || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Wake(b); else Sleep(b);
        }

        /// <summary>Brings an object's state in line with whether it is active in the hierarchy.</summary>
        internal static void RefreshActive(GameObject go)
        {
            bool active = go.activeInHierarchy;
            if (active != go.wasActive)
            {
                go.wasActive = active;
                if (active)
                {
                    foreach (Component c in go.components.ToArray()) if (c is Behaviour b && !b.destroyed) Wake(b);
                }
                else
                {
                    foreach (Component c in go.components.ToArray())
                        if (c is Behaviour b)
                        {
                            Sleep(b);
                            if (b is MonoBehaviour mb) StopCoroutines(mb, x => true);
                        }
                }
            }
            foreach (Transform child in go.transform.children.ToArray()) RefreshActive(child.gameObject);
        }

        /// <summary>Wakes a new object tree (a scene root, a clone) as the engine does when it appears.</summary>
        public static void Activate(GameObject go)
        {
            go.wasActive = false;
            MarkInactive(go);
            RefreshActive(go);
        }
        static void MarkInactive(GameObject go)
        {
            go.wasActive = false;
            foreach (Transform c in go.transform.children) MarkInactive(c.gameObject);
        }

        internal static void QueueDestroy(Object obj) { if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj); }
        static void FlushDestroy()
        {
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (o) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyComponent(c);
                go.transform.parent?.children.Remove(go.transform);
                go.destroyed = true;
                all.Remove(go);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform destroys its whole object here, whereas Unity refuses and
                // logs an error.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }
        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                if (b.gameObject.activeInHierarchy) Sleep(b);
                if (b is MonoBehaviour mb)
                {
                    StopCoroutines(mb, x => true);
                    CancelInvoke(mb, null);
                    if (b.lc_awoken) Call(b, "OnDestroy");
                }
            }
            c.destroyed = true;
        }

        /// <summary>Destroys every root not kept with DontDestroyOnLoad (a scene change).</summary>
        internal static void ClearScene()
        {
            foreach (GameObject root in Roots()) if (!root.keepOnLoad) DestroyNow(root);
            levelLoadTime = Time.time;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            var co = new Coroutine { Owner = owner, Root = routine, MethodName = methodName };
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                co.Done = true;
                return co;
            }
            co.Stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.Where(c => c.Owner == owner && which(c)).ToArray()) { c.Done = true; coroutines.Remove(c); }
        }

        static bool Ready(Coroutine co, bool endOfFramePhase)
        {
            object w = co.Waiting;
            if (co.EndOfFrame) return endOfFramePhase;
            if (endOfFramePhase) return false;
            switch (w)
            {
                case null: return true;
                case WaitForSeconds _: return Time.time >= co.WaitUntilTime;
                case Coroutine other: return other.Done;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                // WaitForFixedUpdate lands here and resumes in the next normal step after Update,
                // not after the fixed step as in Unity.
                default: return true;
            }
        }

        static void StepCoroutines(bool endOfFramePhase)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.Done || !Ready(co, endOfFramePhase)) continue;
                if (co.Owner.destroyed || !co.Owner.gameObject.activeInHierarchy) { co.Done = true; coroutines.Remove(co); continue; }
                Step(co);
            }
        }

        static void Step(Coroutine co)
        {
            co.Waiting = null;
            co.EndOfFrame = false;
            while (co.Stack.Count > 0 && !co.Done)
            {
                IEnumerator top = co.Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    co.Stack.Clear();
                    break;
                }
                if (co.Done) return;
                if (!more) { co.Stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { co.Stack.Push(nested); continue; }
                if (y is CustomYieldInstruction cy && !cy.keepWaiting) { co.Waiting = null; return; }
                co.Waiting = y;
                if (y is WaitForSeconds ws) co.WaitUntilTime = Time.time + ws.seconds;
                if (y is WaitForEndOfFrame) co.EndOfFrame = true;
                return;
            }
            co.Done = true;
            coroutines.Remove(co);
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { Owner = owner, Method = method, At = Time.time + time, Repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string method) { invokes.RemoveAll(i => i.Owner == owner && (method == null || i.Method == method)); }
        internal static bool IsInvoking(MonoBehaviour owner, string method) { return invokes.Any(i => i.Owner == owner && (method == null || i.Method == method)); }
        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.Where(i => i.At <= Time.time).ToArray())
            {
                if (!invokes.Contains(e)) continue;
                if (e.Owner.destroyed) { invokes.Remove(e); continue; }
                if (e.Repeat > 0) e.At += e.Repeat; else invokes.Remove(e);
                if (!e.Owner.isActiveAndEnabled && e.Repeat > 0) continue;
                Call(e.Owner, e.Method);
            }
        }

        // ---- placeholders and clones ----
        public static GameObject NewPlaceholder(string name, bool asset)
        {
            var go = new GameObject(name, asset) { IsAuto = true };
            return go;
        }

        /// <summary>A new root made by a scene: it makes missing children and components on request.</summary>
        public static GameObject SceneObject(string name, params Type[] components)
        {
            GameObject go = NewPlaceholder(name, true);
            foreach (Type t in components) go.AddComponent(t);
            building.Add(go);
            return go;
        }
        static readonly List<GameObject> building = new List<GameObject>();
        /// <summary>Brings the roots that the scene builder made to life, in order (Awake, OnEnable).</summary>
        internal static void SpawnBuilt()
        {
            GameObject[] roots = building.ToArray();
            building.Clear();
            foreach (GameObject r in roots) Unasset(r);
            foreach (GameObject r in roots) if (r) Activate(r);
        }
        static void Unasset(GameObject go)
        {
            go.isAsset = false;
            foreach (Transform c in go.transform.children) Unasset(c.gameObject);
        }

        internal static readonly Dictionary<string, Object> assetCache = new Dictionary<string, Object>();

        internal static GameObject LoadPrefab(string path)
        {
            if (assetCache.TryGetValue("go:" + path, out Object cached) && cached) return (GameObject)cached;
            string name = path.Substring(path.LastIndexOf('/') + 1);
            // Unity's Resources.Load returns null for a missing path; here a placeholder is made
            // and cached under "go:" plus the path, so later loads give the same object until it
            // is destroyed.
            GameObject go = NewPlaceholder(name, true);
            if (Prefabs.TryGetValue(path, out Action<GameObject> build)) build(go);
            assetCache["go:" + path] = go;
            return go;
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField));
        }
        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }
        static bool OwnType(Type t) { return t.Assembly != typeof(EngineHost).Assembly; }

        /// <summary>Fills the empty serialized engine-object fields of a component on a scene or prefab object with placeholders named after the field.</summary>
        internal static void FillSerializedFields(Component c)
        {
            // Unity leaves unassigned references null; this fills them: empty object arrays and
            // lists get PlaceholderArrayLength items named after the field plus index (a field
            // spawns gives spawns0 to spawns9 by default), a null UnityEvent gets a new instance,
            // and a null or destroyed single reference gets one placeholder. Only component types
            // from outside this assembly are filled.
            if (!OwnType(c.GetType())) return;
            foreach (FieldInfo f in Fields(c.GetType()))
            {
                if (!IsSerialized(f)) continue;
                Type ft = f.FieldType;
                object value = f.GetValue(c);
                if (ft.IsArray && IsObjectType(ft.GetElementType()))
                {
                    if (value != null && ((Array)value).Length > 0) continue;
                    Array arr = Array.CreateInstance(ft.GetElementType(), PlaceholderArrayLength);
                    for (int i = 0; i < arr.Length; i++) arr.SetValue(MakeFor(ft.GetElementType(), f.Name + i, c.gameObject), i);
                    f.SetValue(c, arr);
                }
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && IsObjectType(ft.GetGenericArguments()[0]))
                {
                    var list = (System.Collections.IList)(value ?? Activator.CreateInstance(ft));
                    if (list.Count == 0)
                        for (int i = 0; i < PlaceholderArrayLength; i++) list.Add(MakeFor(ft.GetGenericArguments()[0], f.Name + i, c.gameObject));
                    f.SetValue(c, list);
                }
                else if (value == null && typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(ft) && !ft.IsAbstract)
                {
                    f.SetValue(c, Activator.CreateInstance(ft));
                }
                else if (IsObjectType(ft) && (value == null || !(Object)value))
                {
                    f.SetValue(c, MakeFor(ft, f.Name, c.gameObject));
                }
            }
        }
        static bool IsObjectType(Type t) { return typeof(Object).IsAssignableFrom(t) && !t.IsAbstract || t == typeof(Component) || t == typeof(Object); }

        static object MakeFor(Type t, string name, GameObject owner)
        {
            if (typeof(GameObject).IsAssignableFrom(t) || typeof(Component).IsAssignableFrom(t))
            {
                GameObject child = NewPlaceholder(name, owner.isAsset);
                child.transform.SetParent(owner.transform, false);
                if (!child.isAsset && owner.activeInHierarchy) child.wasActive = false;
                object result = child;
                if (typeof(Component).IsAssignableFrom(t)) result = t == typeof(Component) ? child.transform : child.GetComponent(t);
                if (!child.isAsset) RefreshActive(child);
                return result;
            }
            return Resources.Blank(t, name);
        }

        internal static GameObject CloneTree(GameObject src, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyObjects(src, parent, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)pair.Value, map);
            return copy;
        }
        static GameObject CopyObjects(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, false) { IsAuto = src.IsAuto, tag = src.tag, layer = src.layer };
            go.activeSelfFlag = src.activeSelfFlag;
            go.wasActive = false;
            map[src] = go;
            map[src.transform] = go.transform;
            Transform st = src.transform, ct = go.transform;
            ct.localPosition = st.localPosition; ct.localRotation = st.localRotation; ct.localScale = st.localScale;
            if (st is RectTransform sr && ct is RectTransform cr) { cr.sizeDelta = sr.sizeDelta; cr.anchorMin = sr.anchorMin; cr.anchorMax = sr.anchorMax; cr.pivot = sr.pivot; }
            if (parent != null) ct.SetParent(parent, false);
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.Attach(go);
                go.components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in st.children) CopyObjects(child.gameObject, ct, map);
            return go;
        }
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            bool own = OwnType(src.GetType());
            for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && f.GetValue(src) is UnityEngine.Events.UnityEventBase wired)
                    {
                        ((UnityEngine.Events.UnityEventBase)f.GetValue(dst))?.CopyWiredCalls(wired, o => map.TryGetValue(o, out Object m) ? m : o);
                        continue;
                    }
                    if (f.IsInitOnly && !own) continue;
                    if (own && !IsSerialized(f) && t != typeof(Behaviour)) continue;
                    if (t == typeof(Behaviour) && f.Name != "enabledFlag") continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, own));
                }
        }
        static object CopyValue(object v, Dictionary<Object, Object> map, bool own)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case Array a when !(v is string):
                    Array na = (Array)a.Clone();
                    for (int i = 0; i < na.Length; i++) na.SetValue(CopyValue(na.GetValue(i), map, own), i);
                    return na;
                case System.Collections.IList l when v.GetType().IsGenericType:
                    var nl = (System.Collections.IList)Activator.CreateInstance(v.GetType());
                    foreach (object e in l) nl.Add(CopyValue(e, map, own));
                    return nl;
            }
            if (v is UnityEngine.Events.UnityEventBase wired)
            {
                var copy = (UnityEngine.Events.UnityEventBase)Activator.CreateInstance(v.GetType());
                copy.CopyWiredCalls(wired, o => map.TryGetValue(o, out Object m) ? m : o);
                return copy;
            }
            return v;
        }
    }
}
