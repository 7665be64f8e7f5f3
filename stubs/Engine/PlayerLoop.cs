// Stand-in for Unity's player loop: scenes, frames, lifecycle messages, coroutines, destruction.
// The host (the example) registers scene builders, loads the first scene and steps frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static string pendingScene;
        static AsyncOperation pendingOperation;
        internal static bool loading, buildingTemplate;
        internal static string activeScene = "";

        /// <summary>Set by Application.Quit: the host stops stepping.</summary>
        public static bool quitRequested;

        /// <summary>Makes a scene loadable by name; the builder creates its objects.</summary>
        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Destroys every object and clears the frame state, for a fresh start.</summary>
        public static void Reset()
        {
            foreach (var r in roots.ToList()) DestroyNow(r);
            roots.Clear();
            destroyQueue.Clear();
            nextFrame.Clear();
            pendingScene = null;
            quitRequested = false;
            Time.Reset();
            Input.Clear();
            lock (Debug.lines) Debug.lines.Clear();
        }

        internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
        internal static void RemoveRoot(GameObject go) => roots.Remove(go);
        internal static IEnumerable<GameObject> AllLive() => roots.Where(r => !r.destroyed).ToList();

        /// <summary>The root objects of the loaded scenes, for the host's screen.</summary>
        public static IEnumerable<GameObject> SceneRoots() => AllLive();

        internal static void RequestScene(string name, AsyncOperation op = null)
        {
            if (!scenes.ContainsKey(name)) { Debug.LogError($"Scene '{name}' couldn't be loaded"); return; }
            pendingScene = name;
            pendingOperation = op;
        }

        /// <summary>Swaps in the named scene now: old roots die unless kept, the new ones wake.</summary>
        public static void LoadNow(string name)
        {
            foreach (var r in roots.Where(r => !r.keepOnLoad).ToList()) DestroyNow(r);
            activeScene = name;
            var before = roots.ToList();
            loading = true;
            try { scenes[name](); }
            finally { loading = false; }
            var fresh = roots.Except(before).ToList();
            foreach (var r in fresh) Prefab.Wire(r);
            foreach (var r in fresh) if (r.activeInHierarchy) Activate(r);
        }

        static List<Action> nextFrame = new List<Action>();

        /// <summary>For stand-ins whose answer comes later (an ad that has played): runs at the next frame.</summary>
        internal static void NextFrame(Action action) => nextFrame.Add(action);

        /// <summary>Runs one frame: Start, FixedUpdate, Update, coroutines, LateUpdate, then the frame's end.</summary>
        public static void Step()
        {
            var due = nextFrame;
            nextFrame = new List<Action>();
            foreach (var a in due) a();
            foreach (var mb in Behaviours())
                if (!mb.started && mb.awoken && mb.enabledValue && mb.gameObject.activeInHierarchy)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            if (Time.timeScale > 0)
            {
                // FixedUpdate and the trigger pass run exactly once per stepped frame while
                // timeScale is above zero; Unity runs FixedUpdate zero or more times per frame,
                // depending on the fixed timestep.
                foreach (var mb in Running()) Call(mb, "FixedUpdate");
                TriggerPass.Step(AllLive());
            }
            foreach (var mb in Running()) Call(mb, "Update");
            foreach (var mb in Behaviours())
                foreach (var co in mb.coroutines.ToList()) co.Advance();
            foreach (var mb in Running()) Call(mb, "LateUpdate");
            // OnGUI runs once per frame here, whereas Unity may call it several times per frame,
            // once for each GUI event.
            foreach (var mb in Running()) Call(mb, "OnGUI");
            EndOfFrame();
            Time.Advance();
            Input.EndFrame();
        }

        static void EndOfFrame()
        {
            foreach (var d in destroyQueue.Where(d => d.at <= Time.time).ToList())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.obj);
            }
            if (pendingScene != null)
            {
                string name = pendingScene;
                var op = pendingOperation;
                pendingScene = null;
                LoadNow(name);
                if (op != null) op.isDone = true;
            }
        }

        static List<MonoBehaviour> Behaviours()
            => AllLive().SelectMany(r => r.transform.Walk()).SelectMany(t => t.gameObject.components)
                        .OfType<MonoBehaviour>().ToList();

        static IEnumerable<MonoBehaviour> Running()
            => Behaviours().Where(mb => mb.started && mb.enabledValue && !mb.destroyed && mb.gameObject.activeInHierarchy);

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.awoken || mb.destroyed) return;
            mb.awoken = true;
            Call(mb, "Awake");
            if (mb.enabledValue && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        internal static void Activate(GameObject go)
        {
            if (loading) return;
            foreach (var t in go.transform.Walk().ToList())
                foreach (var c in t.gameObject.components.ToList())
                {
                    if (!t.gameObject.activeInHierarchy) break;
                    if (!(c is MonoBehaviour mb)) continue;
                    if (!mb.awoken) Wake(mb);
                    else if (mb.enabledValue) Call(mb, "OnEnable");
                }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var t in go.transform.Walk().ToList())
            {
                if (!t.gameObject.activeSelfValue) continue;
                foreach (var mb in t.gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    foreach (var co in mb.coroutines.ToList()) co.Stop();
                    if (mb.awoken && mb.enabledValue) Call(mb, "OnDisable");
                }
            }
        }

        internal static void DestroyLater(Object obj, float t) => destroyQueue.Add((obj, Time.time + t));

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                foreach (var t in go.transform.Walk().Reverse().ToList())
                {
                    foreach (var c in t.gameObject.components.ToList()) DestroyComponent(c, false);
                    t.gameObject.destroyed = true;
                }
                go.transform.parentRef?.children.Remove(go.transform);
                roots.Remove(go);
            }
            else if (obj is Component c) DestroyComponent(c, true);
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool alone)
        {
            if (c is MonoBehaviour mb)
            {
                foreach (var co in mb.coroutines.ToList()) co.Stop();
                if (alone && mb.awoken && mb.enabledValue && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable");
                if (mb.awoken) Call(mb, "OnDestroy");
            }
            c.destroyed = true;
            if (alone) c.gameObject.components.Remove(c);
        }

        /// <summary>Application.Quit: every script hears OnApplicationQuit and the host stops.</summary>
        internal static void Quit()
        {
            foreach (var mb in Behaviours().Where(b => b.awoken)) Call(mb, "OnApplicationQuit");
            quitRequested = true;
        }

        /// <summary>Calls a message method by name, as Unity does; an IEnumerator one runs as a coroutine.</summary>
        internal static void Call(MonoBehaviour mb, string name, object arg = null)
        {
            if (mb.destroyed) return;
            var m = Find(mb.GetType(), name);
            if (m == null) return;
            try
            {
                var ps = m.GetParameters();
                if (ps.Length == 1 && arg != null && !ps[0].ParameterType.IsInstanceOfType(arg)) return;
                object result = m.Invoke(mb, ps.Length == 0 ? null : new[] { arg });
                if (result is IEnumerator e) StartCoroutine(mb, e, null);
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogError($"{mb.GetType().Name}.{name}: {ex.InnerException}");
            }
        }

        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod);
            return methods[(type, name)] = m;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine, methodName);
            owner.coroutines.Add(co);
            co.Advance();
            return co;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly IEnumerator root;
        internal readonly string methodName;
        object waiting;
        float until;
        int yieldFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            root = routine;
            this.methodName = methodName;
            stack.Push(routine);
            yieldFrame = -1;
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }

        /// <summary>What a coroutine waits on is looked at from the next frame on, as in Unity.</summary>
        bool Ready()
        {
            if (!(waiting is Coroutine) && Time.frameCount <= yieldFrame) return false;
            switch (waiting)
            {
                case null: return true;
                case WaitForSeconds _: return Time.time >= until;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case AsyncOperation op: return op.isDone;
                case Coroutine other: return other.done;
                default: return true;
            }
        }

        internal void Advance()
        {
            if (done || !Ready()) return;
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex)
                {
                    Debug.LogError($"{owner.GetType().Name} coroutine: {ex}");
                    Stop();
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                waiting = y;
                yieldFrame = Time.frameCount;
                if (y is WaitForSeconds w) until = Time.time + w.seconds;
                if (!(y is Coroutine c && c.done)) return;
            }
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) => until = Time.unscaledTime + time;
        public override bool keepWaiting => Time.unscaledTime < until;
    }

    /// <summary>
    /// Carries only isDone, set when the load ends; Unity's AsyncOperation also reports progress
    /// and has other members that this one lacks.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Holds only the scene's name, unlike Unity's Scene, which offers more members.
    /// </summary>
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>Scene loads take effect at the end of the frame, as in Unity.</summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => PlayerLoop.RequestScene(sceneName);

        /// <summary>
        /// The load happens all at once at this frame's end, with isDone set right after, whereas
        /// Unity's asynchronous load can span several frames.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            PlayerLoop.RequestScene(sceneName, op);
            return op;
        }

        public static Scene GetActiveScene() => new Scene { name = PlayerLoop.activeScene };
    }
}
