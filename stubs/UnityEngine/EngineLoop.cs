// Stand-in for the Unity engine: the single-threaded player loop that the host and the tests drive
// frame by frame with a fixed frame time. Each frame: Start for new behaviours, Update, Invoke
// calls, coroutines, the Updated hook (tween libraries), LateUpdate, end-of-frame coroutines, then
// deferred Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal class PendingInvoke
        {
            public string Method;
            public float Due;
            public float Repeat;
        }

        class PendingDestroy
        {
            public Object Target;
            public float Due;
        }

        static readonly List<GameObject> _objects = new List<GameObject>();
        static readonly List<PendingDestroy> _destroys = new List<PendingDestroy>();
        static readonly List<AsyncOperation> _operations = new List<AsyncOperation>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<int, Action>> _later = new List<KeyValuePair<int, Action>>();
        static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();

        /// <summary>Seconds of game time per frame before timeScale.</summary>
        public static float FrameTime { get; set; } = 1f / 30f;

        /// <summary>Runs once a frame after coroutines and before LateUpdate.</summary>
        public static event Action Updated;

        /// <summary>Runs when the loop is reset, so libraries drop their state.</summary>
        public static event Action Resetting;

        /// <summary>
        /// Destroys every object and starts over on a data folder: the start of a run or a test.
        /// </summary>
        public static void Reset(string persistentDataPath)
        {
            Resetting?.Invoke();
            foreach (var go in AllGameObjects().Where(g => g.transform.parent == null)) DestroyNow(go);
            foreach (var go in _objects.ToArray()) MarkDestroyed(go);
            _objects.Clear();
            _destroys.Clear();
            _operations.Clear();
            coroutines.Clear();
            _later.Clear();
            Time.Reset();
            Resources.Clear();
            PlayerPrefs.Forget();
            Application.ResetEvents();
            Application.persistentDataPath = persistentDataPath;
            SceneManagement.SceneManager.ResetScenes();
            // These run on every reset, after the scenes are reset, and all at this one point,
            // while Unity calls each at the stage its RuntimeInitializeLoadType names; the list,
            // taken from assemblies that reference Stubs, is gathered once and then reused.
            foreach (var method in InitializeOnLoadMethods()) method.Invoke(null, null);
        }

        static List<MethodInfo> _onLoadMethods;

        static List<MethodInfo> InitializeOnLoadMethods()
        {
            if (_onLoadMethods != null) return _onLoadMethods;
            _onLoadMethods = new List<MethodInfo>();
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetReferencedAssemblies().Any(r => r.Name == "Stubs")))
                foreach (var type in asm.GetTypes())
                    _onLoadMethods.AddRange(type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() != null));
            return _onLoadMethods;
        }

        internal static void Register(GameObject go) { _objects.Add(go); }

        /// <summary>Runs the action on the next frame, after Update: how a stand-in answers asynchronously.</summary>
        public static void NextFrame(Action action) { _later.Add(new KeyValuePair<int, Action>(Time.frameCount, action)); }

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            return _objects.Where(g => !g.destroyed && !g.isAsset).ToArray();
        }

        internal static void Track(AsyncOperation op) { _operations.Add(op); }

        public static void RunFrames(int frames)
        {
            for (int i = 0; i < frames && !Application.hasQuit; i++) Step();
        }

        public static void RunSeconds(float seconds) { RunFrames(Mathf.CeilToInt(seconds / FrameTime)); }

        /// <summary>Plays one frame.</summary>
        public static void Step()
        {
            // Time moves by exactly FrameTime per Step (scaled by timeScale for deltaTime)
            // whatever the wall clock does, unlike Unity's measured frame times: with FrameTime
            // 0.5, RunSeconds(2) plays 4 frames and, at timeScale 1, Time.time gains 2.
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.unscaledTime += Time.unscaledDeltaTime;
            Time.time += Time.deltaTime;
            Time.frameCount++;

            foreach (var b in LiveBehaviours())
                if (b.isActiveAndEnabled && !b.started)
                {
                    b.started = true;
                    if (CallMessage(b, "Start", null) is IEnumerator routine && b is MonoBehaviour mb) mb.StartCoroutine(routine);
                }
            // No FixedUpdate is sent and no physics step runs in this loop, whereas Unity calls
            // FixedUpdate on its fixed timestep before Update.
            foreach (var b in LiveBehaviours())
                if (b.isActiveAndEnabled && b.started) CallMessage(b, "Update", null);
            RunInvokes();
            foreach (var op in _operations.ToArray())
                if (--op.framesLeft <= 0) { _operations.Remove(op); op.Finish(); }
            RunCoroutines(false);
            foreach (var later in _later.ToArray())
                if (later.Key < Time.frameCount)
                {
                    _later.Remove(later);
                    try { later.Value(); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            Updated?.Invoke();
            foreach (var b in LiveBehaviours())
                if (b.isActiveAndEnabled && b.started) CallMessage(b, "LateUpdate", null);
            RunCoroutines(true);
            foreach (var d in _destroys.ToArray())
                if (d.Due <= Time.time)
                {
                    _destroys.Remove(d);
                    if (d.Target) DestroyNow(d.Target);
                }
        }

        static List<Behaviour> LiveBehaviours()
        {
            var list = new List<Behaviour>();
            foreach (var go in AllGameObjects())
                if (go.activeInHierarchy)
                    foreach (var c in go.components)
                        if (c is Behaviour b && !b.destroyed) list.Add(b);
            return list;
        }

        static void RunInvokes()
        {
            foreach (var mb in LiveBehaviours().OfType<MonoBehaviour>())
                foreach (var inv in mb.invokes.ToArray())
                {
                    if (inv.Due > Time.time || mb.destroyed) continue;
                    if (inv.Repeat < 0f) mb.invokes.Remove(inv);
                    else inv.Due += Mathf.Max(inv.Repeat, FrameTime * 0.5f);
                    CallMessage(mb, inv.Method, null);
                }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
                if (co.Ready(endOfFrame) && co.owner && co.owner.gameObject.activeInHierarchy) co.Advance();
        }

        /// <summary>Sends OnApplicationQuit, raises Application.quitting and writes PlayerPrefs.</summary>
        public static void Quit()
        {
            if (Application.hasQuit) return;
            Broadcast("OnApplicationQuit", null);
            Application.RaiseQuitting();
            PlayerPrefs.Save();
            Application.hasQuit = true;
        }

        /// <summary>Sends OnApplicationPause to every active behaviour, as the player does when the app goes to the background.</summary>
        public static void Pause(bool paused)
        {
            Broadcast("OnApplicationFocus", new object[] { !paused });
            Broadcast("OnApplicationPause", new object[] { paused });
        }

        static void Broadcast(string message, object[] args)
        {
            foreach (var b in LiveBehaviours().OfType<MonoBehaviour>()) CallMessage(b, message, args);
        }

        // ---- lifecycle ----

        internal static void Activate(Component c)
        {
            if (!(c is Behaviour b) || b.destroyed) return;
            if (!b.awoken)
            {
                b.awoken = true;
                CallMessage(b, "Awake", null);
            }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy && !b.onEnableCalled) Enable(b);
        }

        internal static void Enable(Behaviour b)
        {
            b.onEnableCalled = true;
            CallMessage(b, "OnEnable", null);
        }

        internal static void Disable(Behaviour b)
        {
            if (!b.onEnableCalled) return;
            b.onEnableCalled = false;
            CallMessage(b, "OnDisable", null);
        }

        internal static void ActivateHierarchy(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray()) Activate(c);
            foreach (var child in go.transform.children.ToArray()) ActivateHierarchy(child.gameObject);
        }

        internal static void DeactivateHierarchy(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is Behaviour b)
                {
                    if (b.enabled) Disable(b);
                    if (b is MonoBehaviour mb) mb.StopAllCoroutines();
                }
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) DeactivateHierarchy(child.gameObject);
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            _destroys.Add(new PendingDestroy { Target = obj, Due = Time.time + t });
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (var c in go.components.ToArray()) DestroyComponent(c, active);
                go.transform.parent?.children.RemoveAll(t => ReferenceEquals(t, go.transform));
                go.destroyed = true;
                _objects.Remove(go);
            }
            else if (obj is Transform)
                DestroyNow(((Transform)obj).gameObject);
            else if (obj is Component c)
            {
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else
            {
                if (obj is ScriptableObject) CallMessage(obj, "OnDestroy", null);
                obj.destroyed = true;
            }
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c.destroyed) return;
            if (c is Behaviour b)
            {
                if (active && b.enabled) Disable(b);
                if (b is MonoBehaviour mb) { mb.StopAllCoroutines(); mb.CancelInvoke(); }
                if (b.awoken) CallMessage(b, "OnDestroy", null);
            }
            c.destroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (var c in go.components) c.destroyed = true;
            go.destroyed = true;
        }

        /// <summary>Unloads a scene's root objects (those not kept by DontDestroyOnLoad).</summary>
        internal static void DestroyScene(string sceneName)
        {
            foreach (var go in AllGameObjects().Where(g => g.transform.parent == null && !g.dontDestroyOnLoad && g.sceneOf.name == sceneName))
                DestroyNow(go);
        }

        // ---- messages ----

        /// <summary>Calls a message method by name, as the engine does: private or public, the most derived one.</summary>
        internal static object CallMessage(object target, string name, object[] args)
        {
            var method = FindMethod(target.GetType(), name, args?.Length ?? 0);
            if (method == null) return null;
            try { return method.Invoke(target, args); }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            string key = type.FullName + ":" + name + ":" + argCount;
            if (_methods.TryGetValue(key, out var cached)) return cached;
            MethodInfo found = null;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition);
            _methods[key] = found;
            return found;
        }

        internal static string RoutineName(IEnumerator routine)
        {
            // The compiler names an iterator's class "<Method>d__N".
            string n = routine.GetType().Name;
            int end = n.IndexOf('>');
            return n.StartsWith("<") && end > 1 ? n.Substring(1, end - 1) : n;
        }
    }
}
