/*
 * Stand-in for the engine's player loop. It keeps the live objects and behaviours, runs the life
 * cycle (Awake and OnEnable inside Instantiate/AddComponent/activation, Start deferred to just before
 * the first Update, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy), coroutines, Invoke,
 * messages by name (protected methods included), Instantiate of a whole hierarchy with its fields,
 * and Destroy at the end of the frame. The host and the tests call Step once a frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Game state lives in static lists shared by every call: live objects, behaviours, running
    /// coroutines, pending invokes and objects waiting for destruction. Step drives a frame in a
    /// fixed order: time, pending scene work, Start, FixedUpdate, Update, due invokes, coroutines,
    /// frame hooks and LateUpdate, then delayed and pending destruction and the end-of-frame hooks.
    /// Destroy only marks an object, and a marked behaviour is skipped by Start and the update
    /// passes until DestroyNow runs at the frame's end. Callbacks are found by reflection and
    /// cached per type and name, and the exceptions they throw are caught, recorded and logged.
    /// </summary>
    public static class Engine
    {
        const BindingFlags InstanceAll = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly List<GameObject> live = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> running = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<KeyValuePair<Object, float>> delayedDestroy = new List<KeyValuePair<Object, float>>();
        static readonly HashSet<Object> markedForDestroy = new HashSet<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Hooks that other stand-ins (animation, tweens, physics) run each frame after Update.</summary>
        public static readonly List<Action> frameHooks = new List<Action>();
        /// <summary>Hooks run at the end of each frame (saving PlayerPrefs, for one).</summary>
        public static readonly List<Action> endOfFrameHooks = new List<Action>();
        /// <summary>Every exception a game callback threw, in order; the engine logs them and goes on.</summary>
        public static readonly List<Exception> exceptions = new List<Exception>();
        public static int frameCount { get; private set; }

        class InvokeEntry { public MonoBehaviour owner; public string method; public float time; public float repeat; }

        internal static GameObject[] LiveObjects() => live.Where(g => !g.destroyed).ToArray();

        internal static void RegisterNew(GameObject go)
        {
            go.live = true;
            go.sceneName = SceneManagement.SceneManager.activeSceneName;
            live.Add(go);
        }

        /// <summary>The object and its descendants in hierarchy order; without includeInactive, inactive subtrees are left out.</summary>
        public static IEnumerable<GameObject> Walk(GameObject root, bool includeInactive)
        {
            if (root == null || (!includeInactive && !root.activeInHierarchy)) yield break;
            var stack = new Stack<Transform>();
            stack.Push(root.transform);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                if (t.gameObject.destroyed) continue;
                if (!includeInactive && !t.gameObject.activeSelf) continue;
                yield return t.gameObject;
                for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
            }
        }

        // ---- messages by name ----

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(InstanceAll | BindingFlags.DeclaredOnly).Where(x => x.Name == name && x.GetParameters().Length <= 1)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                if (m != null) break;
            }
            methodCache[(type, name)] = m;
            return m;
        }

        internal static object Invoke(MonoBehaviour target, string name, object arg, bool report)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null)
            {
                if (report) Debug.LogError($"{target.GetType().Name}.{name} not found");
                return null;
            }
            return Call(target, m, arg);
        }

        internal static bool CallMessage(MonoBehaviour target, string name, object arg)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null) return false;
            Call(target, m, arg);
            return true;
        }

        static object Call(MonoBehaviour target, MethodInfo m, object arg)
        {
            try
            {
                object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
                return null;
            }
        }

        public static void Report(Exception e)
        {
            exceptions.Add(e);
            Debug.LogException(e);
        }

        static void Message(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null || m.GetParameters().Length != 0) return;
            object result = Call(mb, m, null);
            if (result is IEnumerator e && name == "Start") StartCoroutine(mb, e, null);
        }

        // ---- life cycle ----

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (r != null && go.GetComponent(r) == null) AddComponent(go, r);
            var c = (Component)Activator.CreateInstance(type, true);
            go.AttachInternal(c);
            if (c is MonoBehaviour mb && go.live && !go.isAsset)
            {
                behaviours.Add(mb);
                if (go.activeInHierarchy) Awaken(mb);
            }
            return c;
        }

        static void Awaken(MonoBehaviour mb)
        {
            if (mb.awoken || mb.IsDestroyed) return;
            mb.awoken = true;
            Message(mb, "Awake");
            if (mb.enabledFlag && !mb.IsDestroyed && mb.gameObject.activeInHierarchy) Message(mb, "OnEnable");
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            b.enabledFlag = value;
            if (!(b is MonoBehaviour mb) || !mb.gameObject.live || !mb.gameObject.activeInHierarchy) return;
            if (!mb.awoken) Awaken(mb);
            else Message(mb, value ? "OnEnable" : "OnDisable");
        }

        static List<(GameObject, bool)> ActiveStates(GameObject root) =>
            Walk(root, true).Select(g => (g, g.activeInHierarchy)).ToList();

        static void ApplyActivation(List<(GameObject, bool)> before)
        {
            foreach ((GameObject g, bool was) in before)
            {
                if (!g.live || g.isAsset || g.destroyed) continue;
                bool now = g.activeInHierarchy;
                if (was == now) continue;
                foreach (Component c in g.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                    if (now)
                    {
                        if (!mb.awoken) Awaken(mb);
                        else if (mb.enabledFlag) Message(mb, "OnEnable");
                    }
                    else
                    {
                        foreach (Coroutine co in mb.coroutines.ToArray()) StopCoroutine(co);
                        if (mb.awoken && mb.enabledFlag) Message(mb, "OnDisable");
                    }
                }
            }
        }

        internal static void SetActive(GameObject go, bool value)
        {
            var before = ActiveStates(go);
            go.activeSelfFlag = value;
            ApplyActivation(before);
        }

        internal static void Reparent(Transform t, Transform p)
        {
            GameObject go = t.gameObject;
            string scene = t.root.gameObject.sceneName;
            var before = ActiveStates(go);
            t.LinkParent(p);
            if (p == null) go.sceneName = scene;
            ApplyActivation(before);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            // The root of the target's hierarchy is moved to the kept scene even when the target
            // is a child, whereas Unity applies DontDestroyOnLoad only to root objects and warns
            // otherwise.
            if (go != null) go.transform.root.gameObject.sceneName = SceneManagement.SceneManager.DontDestroyScene;
        }

        // ---- destroy ----

        internal static void Destroy(Object obj, float t)
        {
            if (Object.IsNull(obj)) return;
            // Destroying an asset is ignored silently here, while Unity refuses it with an error.
            if (obj is GameObject g && g.isAsset || obj is Component c && c.gameObject != null && c.gameObject.isAsset) return;
            if (t > 0) { delayedDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); return; }
            if (markedForDestroy.Add(obj)) pendingDestroy.Add(obj);
        }

        internal static bool IsMarked(MonoBehaviour mb) =>
            markedForDestroy.Count > 0 && (markedForDestroy.Contains(mb) || mb.gameObject.transform.root != null && Marked(mb.transform));
        static bool Marked(Transform t)
        {
            for (; t != null; t = t.parentTr) if (markedForDestroy.Contains(t.gameObject)) return true;
            return false;
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject go)
            {
                var all = Walk(go, true).ToList();
                foreach (GameObject g in all)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour mb && mb.awoken && mb.enabledFlag && g.activeInHierarchy) Message(mb, "OnDisable");
                foreach (GameObject g in all)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour mb && mb.awoken) Message(mb, "OnDestroy");
                go.transform.LinkParent(null);
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components) Kill(c);
                    g.destroyed = true;
                    live.Remove(g);
                }
            }
            else if (obj is Transform) Debug.LogError("Can't destroy a Transform");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.awoken && mb.enabledFlag && mb.gameObject.activeInHierarchy) Message(mb, "OnDisable");
                    if (mb.awoken) Message(mb, "OnDestroy");
                }
                Kill(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Kill(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                foreach (Coroutine co in mb.coroutines.ToArray()) StopCoroutine(co);
                invokes.RemoveAll(i => i.owner == (object)mb);
                behaviours.Remove(mb);
            }
        }

        // ---- instantiate ----

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject g) return CloneLive(g, parent, worldStays, pos, rot);
            if (original is Component comp)
            {
                var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                CloneLive(comp.gameObject, parent, worldStays, pos, rot, map);
                return (Object)map[comp];
            }
            Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), true);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static GameObject CloneLive(GameObject src, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot, Dictionary<object, object> map = null)
        {
            map = map ?? new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(src, map);
            root.name = src.name + "(Clone)";
            var pairs = map.Where(kv => kv.Key is Component && !(kv.Key is Transform)).ToList();
            foreach (var kv in pairs) CopyFields(kv.Key, kv.Value, map, false);
            if (parent != null) root.transform.LinkParent(parent);
            if (pos.HasValue) { root.transform.position = pos.Value; root.transform.rotation = rot.Value; }
            else if (parent != null && worldStays)
            {
                root.transform.position = src.transform.position;
                root.transform.rotation = src.transform.rotation;
            }
            MakeLive(root);
            return root;
        }

        /// <summary>Registers a built (not yet live) hierarchy and runs Awake/OnEnable where it is active.</summary>
        internal static void MakeLive(GameObject root)
        {
            var all = Walk(root, true).ToList();
            foreach (GameObject g in all)
            {
                g.isAsset = false;
                if (!g.live) { g.live = true; live.Add(g); }
                foreach (Component c in g.components)
                    if (c is MonoBehaviour mb) behaviours.Add(mb);
            }
            root.sceneName = root.transform.parent != null ? null : SceneManagement.SceneManager.activeSceneName;
            foreach (GameObject g in all)
            {
                if (!g.activeInHierarchy || g.destroyed) continue;
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour mb) Awaken(mb);
            }
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var g = new GameObject(src.name, true) { tag = src.tag, layer = src.layer };
            g.activeSelfFlag = src.activeSelfFlag;
            Transform st = src.transform, gt = g.transform;
            gt.localPosition = st.localPosition; gt.localRotation = st.localRotation; gt.localScale = st.localScale;
            if (st is RectTransform sr && gt is RectTransform gr) { gr.sizeDelta = sr.sizeDelta; gr.pivot = sr.pivot; gr.anchorMin = sr.anchorMin; gr.anchorMax = sr.anchorMax; }
            map[src] = g; map[st] = gt;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)cc).enabledFlag = b.enabledFlag;
                g.AttachInternal(cc);
                map[c] = cc;
            }
            foreach (Transform child in st.children)
            {
                if (child.gameObject.destroyed) continue;
                CloneTree(child.gameObject, map).transform.LinkParent(gt);
            }
            return g;
        }

        static readonly Assembly engineAssembly = typeof(Engine).Assembly;
        static readonly HashSet<Type> bookkeeping = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(GameObject), typeof(Transform) };

        /// <summary>Whether the engine would serialize (and so copy or load) this field.</summary>
        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !bookkeeping.Contains(f.DeclaringType) && !f.IsNotSerialized &&
            (f.IsPublic || f.IsDefined(typeof(SerializeField), true) || f.DeclaringType.Assembly == engineAssembly && !f.Name.Contains("<"))
            && !typeof(Delegate).IsAssignableFrom(f.FieldType);

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(InstanceAll | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f)) yield return f;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, bool all)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
            {
                object v = f.GetValue(src);
                // UnityEvent fields are not copied, so a clone lacks the listeners the original
                // was set up with, whereas Unity's Instantiate copies persistent listeners.
                if (v is Events.UnityEventBase) continue;
                f.SetValue(dst, CloneValue(v, map));
            }
        }

        static object CloneValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            Type t = v.GetType();
            if (t.IsValueType) return v;
            if (v is Array arr)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CloneValue(arr.GetValue(i), map), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) list.Add(CloneValue(e, map));
                return list;
            }
            if (v is Events.UnityEventBase) return Activator.CreateInstance(t, true);
            if (t.IsSerializable && !(v is Delegate) && !(v is IDictionary))
            {
                object copy = Activator.CreateInstance(t, true);
                CopyFields(v, copy, map, false);
                return copy;
            }
            // Any other value, such as a dictionary or an object of a type not marked
            // serializable, is handed to the copy by reference, while Unity does not serialize
            // such fields and leaves the clone's own initial value.
            return v;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogWarning($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, root = routine, methodName = name };
            co.stack.Push(routine);
            owner.coroutines.Add(co);
            running.Add(co);
            Advance(co, true);
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            co.done = true;
            co.owner.coroutines.Remove(co);
            running.Remove(co);
        }

        static bool Waiting(Coroutine co)
        {
            object w = co.wait;
            switch (w)
            {
                case null: return frameCount <= co.yieldFrame;
                case WaitForSeconds s: return Time.time < co.until;
                case WaitForSecondsRealtime r: return Time.realtimeSinceStartup < co.until;
                case CustomYieldInstruction c: return c.keepWaiting;
                case AsyncOperation a: return !a.isDone;
                case Coroutine other: return !other.done;
                // WaitForEndOfFrame and WaitForFixedUpdate land here and resume in the next
                // frame's coroutine pass, not at the end of this frame or after a fixed update as
                // in Unity.
                default: return frameCount <= co.yieldFrame;
            }
        }

        static void Advance(Coroutine co, bool first)
        {
            if (!first && Waiting(co)) return;
            co.wait = null;
            while (!co.done && co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); StopCoroutine(co); return; }
                if (co.done) return;
                if (!more) { co.stack.Pop(); continue; }
                object cur = top.Current;
                if (cur is IEnumerator nested && !(cur is CustomYieldInstruction)) { co.stack.Push(nested); continue; }
                co.wait = cur;
                co.yieldFrame = frameCount;
                if (cur is WaitForSeconds s) co.until = Time.time + s.seconds;
                else if (cur is WaitForSecondsRealtime r) co.until = Time.realtimeSinceStartup + r.waitTime;
                return;
            }
            if (!co.done) StopCoroutine(co);
        }

        // ---- invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat) =>
            invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + Math.Max(0, time), repeat = repeat });
        internal static void CancelInvoke(MonoBehaviour owner, string method) =>
            invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
        internal static bool IsInvoking(MonoBehaviour owner, string method) =>
            invokes.Any(i => i.owner == (object)owner && (method == null || i.method == method));

        // ---- the frame ----

        /// <summary>Runs one frame of dt seconds (unscaled); the default is one frame at the target frame rate.</summary>
        public static void Step(float dt = -1)
        {
            if (dt < 0) dt = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);
            frameCount++;
            Time.Advance(dt);
            SceneManagement.SceneManager.ProcessPending();

            RunPendingStarts();
            // FixedUpdate runs exactly once a frame here, while Unity runs it zero or more times
            // to match fixedDeltaTime.
            ForEachActive("FixedUpdate");
            ForEachActive("Update");

            foreach (InvokeEntry i in invokes.ToArray())
            {
                if (Time.time < i.time || !invokes.Contains(i)) continue;
                if (i.owner.IsDestroyed) { invokes.Remove(i); continue; }
                if (i.repeat > 0) i.time += i.repeat; else invokes.Remove(i);
                Invoke(i.owner, i.method, null, true);
            }
            foreach (Coroutine co in running.ToArray())
                if (!co.done) Advance(co, false);
            foreach (Action hook in frameHooks.ToArray())
            {
                try { hook(); } catch (Exception e) { Report(e); }
            }
            ForEachActive("LateUpdate");

            foreach (var kv in delayedDestroy.ToArray())
                if (Time.time >= kv.Value) { delayedDestroy.Remove(kv); Destroy(kv.Key, 0); }
            while (pendingDestroy.Count > 0)
            {
                Object o = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                DestroyNow(o);
            }
            markedForDestroy.Clear();
            foreach (Action hook in endOfFrameHooks.ToArray()) hook();
        }

        /// <summary>Runs Start on each live behaviour that has not started yet (the frame does this before Update; the host
        /// before the player reads or touches the screen, as the engine starts a new page before it can be touched).</summary>
        public static void RunPendingStarts()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started || mb.IsDestroyed || !mb.awoken || !mb.isActiveAndEnabled || IsMarked(mb)) continue;
                mb.started = true;
                Message(mb, "Start");
            }
        }

        static void ForEachActive(string message)
        {
            // Behaviours run in the order they were added, with no script execution order as Unity
            // has.
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.started || mb.IsDestroyed || !mb.isActiveAndEnabled || IsMarked(mb)) continue;
                MethodInfo m = FindMethod(mb.GetType(), message);
                if (m != null && m.GetParameters().Length == 0) Call(mb, m, null);
            }
        }

        /// <summary>Destroys every live object (scene change or a test's reset); the DontDestroyOnLoad ones too when all is set.</summary>
        internal static void DestroyScene(bool all)
        {
            foreach (GameObject g in live.Where(g => g.transform.parent == null).ToArray())
                if (all || g.sceneName != SceneManagement.SceneManager.DontDestroyScene) DestroyNow(g);
            pendingDestroy.RemoveAll(o => Object.IsNull(o));
            delayedDestroy.RemoveAll(kv => Object.IsNull(kv.Key));
        }

        /// <summary>Clears the whole game as a new process would start it: every object (without OnDisable or
        /// OnDestroy, as at the end of a process), coroutine, invoke and pending scene; time starts over.</summary>
        public static void Reset()
        {
            foreach (GameObject g in live.ToArray())
            {
                foreach (Component c in g.components) Kill(c);
                g.destroyed = true;
            }
            live.Clear(); behaviours.Clear();
            running.Clear(); invokes.Clear(); pendingDestroy.Clear(); delayedDestroy.Clear(); markedForDestroy.Clear();
            exceptions.Clear();
            Time.Reset();
            SceneManagement.SceneManager.Reset();
            Input.Reset();
            HedgehogTeam.EasyTouch.EasyTouch.Reset();
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int yieldFrame;
        internal float until;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime : YieldInstruction
    {
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Progress is only ever 0 or 1 here, while Unity reports values in between as the work
        /// proceeds.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;
        internal void Complete() { isDone = true; completed?.Invoke(this); }
    }
}
