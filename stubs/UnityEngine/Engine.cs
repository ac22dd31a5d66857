// Stand-in for the Unity engine (UnityEngine): the host's frame loop (Engine), Time, Application, Debug and the shared enums.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    /// Host API: builds scenes, runs frames. Nothing here exists in Unity itself.
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();      // every live GameObject, creation order
        internal static readonly List<Component> components = new List<Component>();     // every live component, creation order
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double due)> pendingDestroy = new List<(Object, double)>();
        internal static bool loading, inEndOfFrame;
        internal static int frame;
        [ThreadStatic] internal static GameObject constructingFor;

        /// Live scene GameObjects (not assets), in creation order.
        public static List<GameObject> SceneObjects => objects.Where(g => !g.destroyed && g.inScene).ToList();

        /// Drops every object (scene and assets) without callbacks; clears Invokes, coroutines, destroys, input; Time.time = 0.
        public static void Reset()
        {
            foreach (var c in components) c.destroyed = true;
            foreach (var g in objects) g.destroyed = true;
            objects.Clear(); components.Clear(); invokes.Clear(); coroutines.Clear(); pendingDestroy.Clear();
            loading = false; inEndOfFrame = false; frame = 0;
            Time.Reset(); Input.Reset();
        }

        /// While loading, Awake of components on scene objects is deferred to EndScene.
        public static void BeginScene() => loading = true;

        /// Runs the deferred Awakes (creation order) of components on active scene objects.
        public static void EndScene()
        {
            loading = false;
            foreach (var c in components.ToArray()) Sync(c);
        }

        /// The root and its hierarchy become a prefab asset: out of the scene, never found, updated or awoken.
        public static GameObject MakeAsset(GameObject root)
        {
            if (root.transform.parent != null) root.transform.parent = null;
            root.assetRoot = true;
            foreach (var g in root.Subtree()) foreach (var c in g.components) if (c is MonoBehaviour m) StopRoutines(m);
            return root;
        }

        /// One frame.
        public static void Step(float dt)
        {
            frame++;
            Time.Advance(dt);
            Input.BeginFrame();
            foreach (var c in components.ToArray()) if (!c.awoken) Sync(c);
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour m && !m.started && Live(m)) { m.started = true; CallLife(m, "Start"); }
            // Physics bodies tick once a frame with the scaled frame time. Unity instead steps
            // them in fixed steps of fixedDeltaTime, which this loop never reads, and those steps
            // can run several times in one frame or not at all. No FixedUpdate is ever sent to
            // behaviours here.
            foreach (var c in components.ToArray()) if (c is Rigidbody && Live(c)) c.Tick(Time.deltaTime);
            foreach (var c in components.ToArray()) if (c is MonoBehaviour m && m.started && Live(m)) CallLife(m, "Update");
            RunInvokes();
            RunCoroutines(false);
            foreach (var c in components.ToArray()) if (!(c is MonoBehaviour) && !(c is Rigidbody) && Live(c)) c.Tick(Time.deltaTime);
            foreach (var c in components.ToArray()) if (c is MonoBehaviour m && m.started && Live(m)) CallLife(m, "LateUpdate");
            inEndOfFrame = true;
            try { RunCoroutines(true); } finally { inEndOfFrame = false; }
            // Pending destroys are carried out only here, after the end-of-frame coroutines. Unity
            // carries them out before rendering, which is earlier than WaitForEndOfFrame. So an
            // object destroyed in LateUpdate is still present to end-of-frame coroutines here.
            RunDestroys();
            Input.EndFrame();
        }

        internal static bool Live(Component c) =>
            !c.destroyed && c.awoken && (!(c is Behaviour b) || b.enabled) && c.gameObject.activeInHierarchy && c.gameObject.inScene;

        // ---- Awake / OnEnable / OnDisable bookkeeping ----

        internal static void Sync(Component c)
        {
            if (c.destroyed) return;
            var go = c.gameObject;
            bool act = go.activeInHierarchy && go.inScene;
            if (!c.awoken && act && !loading)
            {
                c.awoken = true;
                if (c is MonoBehaviour am) CallLife(am, "Awake"); else c.EngineAwake();
                if (c.destroyed) return;
                act = go.activeInHierarchy && go.inScene;
            }
            if (c is Behaviour b)
            {
                bool live = act && c.awoken && b.enabled;
                if (live != b.liveNotified)
                {
                    b.liveNotified = live;
                    if (b is MonoBehaviour m) CallLife(m, live ? "OnEnable" : "OnDisable");
                }
            }
            if (!go.activeInHierarchy && c is MonoBehaviour mb) StopRoutines(mb);
        }

        internal static void SyncTree(GameObject root)
        {
            foreach (var g in root.Subtree()) foreach (var c in g.components.ToArray()) Sync(c);
        }

        // ---- reflection: lifecycle methods and messages ----

        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
        const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// Methods named `name` with at most one parameter, most derived first, declared below MonoBehaviour.
        internal static MethodInfo[] Methods(Type t, string name)
        {
            if (methodCache.TryGetValue((t, name), out var found)) return found;
            var list = new List<MethodInfo>();
            for (var k = t; k != null && k != typeof(MonoBehaviour) && k != typeof(Behaviour) && k != typeof(Component); k = k.BaseType)
                foreach (var mi in k.GetMethods(AnyInstance))
                    if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethodDefinition) list.Add(mi);
            return methodCache[(t, name)] = list.ToArray();
        }

        internal static MethodInfo Method0(Type t, string name) => Methods(t, name).FirstOrDefault(m => m.GetParameters().Length == 0);

        /// Engine callback: exceptions are logged, as Unity does.
        internal static void CallLife(MonoBehaviour m, string name)
        {
            var mi = Method0(m.GetType(), name);
            if (mi == null) return;
            try
            {
                var r = mi.Invoke(m, null);
                if (r is IEnumerator e && name == "Start") m.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
            catch (Exception ex) { Debug.LogException(ex); }
        }

        /// Invokes a method found by reflection; exceptions of the method propagate unwrapped.
        internal static object CallRaw(MethodInfo mi, object target, object[] args)
        {
            try { return mi.Invoke(target, args); }
            catch (TargetInvocationException ex) when (ex.InnerException != null) { ExceptionDispatchInfo.Capture(ex.InnerException).Throw(); throw; }
        }

        static bool TryConvert(object value, Type to, out object result)
        {
            result = value;
            if (value == null) return !to.IsValueType;
            if (to.IsInstanceOfType(value)) return true;
            try
            {
                var u = Nullable.GetUnderlyingType(to) ?? to;
                if (u.IsEnum && value is IConvertible) { result = Enum.ToObject(u, Convert.ChangeType(value, Enum.GetUnderlyingType(u))); return true; }
                if ((u.IsPrimitive || u == typeof(decimal) || u == typeof(string)) && value is IConvertible) { result = Convert.ChangeType(value, u); return true; }
            }
            catch (Exception) { }
            return false;
        }

        /// Delivers a message to one behaviour; returns whether it had a method of that name.
        internal static bool Deliver(MonoBehaviour m, string name, object value, bool hasValue)
        {
            var ms = Methods(m.GetType(), name);
            if (ms.Length == 0) return false;
            MethodInfo call = null; object[] args = null;
            if (hasValue)
                foreach (var mi in ms)
                {
                    var ps = mi.GetParameters();
                    if (ps.Length == 1 && TryConvert(value, ps[0].ParameterType, out var conv)) { call = mi; args = new[] { conv }; break; }
                }
            if (call == null) call = ms.FirstOrDefault(mi => mi.GetParameters().Length == 0);
            if (call == null && !hasValue)
            {
                var p = ms[0].GetParameters()[0];
                if (p.HasDefaultValue) { call = ms[0]; args = new[] { p.DefaultValue }; }
            }
            if (call == null)
            {
                Debug.LogError("Failed to call function " + name + " of class " + m.GetType().Name + ": " +
                    (hasValue ? "the parameter (" + (value?.GetType().Name ?? "null") + ") does not fit" : "the function requires 1 parameter"));
                return true;
            }
            var r = CallRaw(call, m, args);
            if (r is IEnumerator e) m.StartCoroutine(e);
            return true;
        }

        // ---- Invoke ----

        internal sealed class Invocation { public MonoBehaviour target; public string method; public double due; }

        static void RunInvokes()
        {
            var due = invokes.Where(i => i.due <= Time.timeD + 1e-6).OrderBy(i => i.due).ToList();
            foreach (var inv in due)
            {
                if (!invokes.Contains(inv)) continue;
                invokes.Remove(inv);
                if (inv.target.destroyed) continue;
                var mi = Method0(inv.target.GetType(), inv.method);
                if (mi == null) { Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called."); continue; }
                try { mi.Invoke(inv.target, null); }
                catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
            }
        }

        // ---- coroutines ----

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.Stop(); continue; }
                if (c.endOfFrame != endOfFrame) continue;
                if (c.waitingOn != null) { if (!c.waitingOn.done) continue; }
                else if (frame < c.waitFrame) continue;
                c.Resume();
            }
        }

        internal static void StopRoutines(MonoBehaviour m)
        {
            foreach (var c in coroutines.Where(c => ReferenceEquals(c.owner, m)).ToList()) c.Stop();
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float t) => pendingDestroy.Add((obj, Time.timeD + t));

        static void RunDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var due = pendingDestroy.Where(p => p.due <= Time.timeD + 1e-6).ToList();
                if (due.Count == 0) break;
                pendingDestroy.RemoveAll(p => p.due <= Time.timeD + 1e-6);
                foreach (var p in due) DestroyNow(p.obj);
            }
            components.RemoveAll(c => c.destroyed);
            objects.RemoveAll(g => g.destroyed);
        }

        internal static void DestroyNow(Object o)
        {
            if (o == null) return;
            switch (o)
            {
                case GameObject g:
                    var all = g.Subtree().ToList();
                    foreach (var x in all) foreach (var c in x.components) if (c is Behaviour b && b.liveNotified)
                            { b.liveNotified = false; if (b is MonoBehaviour m) CallLife(m, "OnDisable"); }
                    foreach (var x in all) foreach (var c in x.components.ToArray()) if (c is MonoBehaviour m && m.awoken) CallLife(m, "OnDestroy");
                    var parent = g.transform.parent;
                    if (parent != null) parent.children.RemoveAll(t => ReferenceEquals(t, g.transform));
                    foreach (var x in all) { x.destroyed = true; foreach (var c in x.components) Forget(c); }
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    if (c is Behaviour bh && bh.liveNotified) { bh.liveNotified = false; if (bh is MonoBehaviour m1) CallLife(m1, "OnDisable"); }
                    if (c is MonoBehaviour m2 && m2.awoken) CallLife(m2, "OnDestroy");
                    c.gameObject.components.RemoveAll(x => ReferenceEquals(x, c));
                    Forget(c);
                    break;
                default:
                    o.destroyed = true;
                    break;
            }
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour m) { invokes.RemoveAll(i => ReferenceEquals(i.target, m)); StopRoutines(m); }
        }
    }

    public static class Time
    {
        internal static double timeD, realD;
        public static float time => (float)timeD;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt; realD += dt;
            deltaTime = dt * timeScale; timeD += deltaTime;
        }
        internal static void Reset() { timeD = 0; realD = 0; deltaTime = 0; unscaledDeltaTime = 0; timeScale = 1f; }
    }

    public static class Application
    {
        /// <summary>
        /// In Unity this is read-only and reports the platform that is actually running. Here the
        /// host may set it, and it reports Android until changed.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        /// Set by Quit(); the host reads it.
        public static bool quitRequested;
        /// <summary>
        /// Unity would close the player here. This stub only raises the flag and keeps running
        /// frames.
        /// </summary>
        public static void Quit() => quitRequested = true;
    }

    public static class Debug
    {
        static string Text(object message) => message?.ToString() ?? "Null";
        /// <summary>
        /// Output goes to the process's standard error stream, with "Error: " and "Exception: "
        /// prefixes for the other two calls, rather than to Unity's console and log file.
        /// </summary>
        public static void Log(object message) => Console.Error.WriteLine(Text(message));
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + Text(message));
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
    public enum Space { World = 0, Self = 1 }
    public enum RuntimePlatform { WindowsEditor = 7, Android = 11 }
}
