// Stand-in for the Unity engine's player loop: a simulated clock stepped frame by frame by the host
// (the example or a test), life-cycle calls, coroutines, Invoke, input, scene loading and the host's controls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    internal static class Engine
    {
        internal class Invocation { public MonoBehaviour owner; public string method; public double due; }
        internal class Routine
        {
            public MonoBehaviour owner; public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public object wait; public double until; public Coroutine handle;
        }

        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static List<Routine> coroutines = new List<Routine>();
        internal static Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static List<GameObject> assets = new List<GameObject>();
        internal static int sceneIndex = -1, pendingScene = -1;
        internal static bool inFrame;
        internal static LoopContext context = new LoopContext();

        internal class LoopContext : SynchronizationContext
        {
            readonly Queue<(SendOrPostCallback, object)> queue = new Queue<(SendOrPostCallback, object)>();
            public override void Post(SendOrPostCallback d, object state) { lock (queue) queue.Enqueue((d, state)); }
            public override void Send(SendOrPostCallback d, object state) { Post(d, state); }
            public void Run()
            {
                int n; lock (queue) n = queue.Count;
                for (int i = 0; i < n; i++)
                {
                    (SendOrPostCallback d, object s) item; lock (queue) item = queue.Dequeue();
                    Guard(() => item.d(item.s));
                }
            }
        }

        internal static void Enter()
        {
            if (SynchronizationContext.Current != context) SynchronizationContext.SetSynchronizationContext(context);
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(type, name)] = m;
        }
        internal static void Call(MonoBehaviour b, string name)
        {
            var m = Method(b.GetType(), name);
            if (m != null) Guard(() => m.Invoke(b, null));
        }

        // As in the Unity player, an exception in a script is logged and the frame goes on.
        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Console.Error.WriteLine((e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).ToString()); }
        }

        // Runs Awake and OnEnable for behaviours that just became active in the hierarchy.
        internal static void Refresh(GameObject go)
        {
            var list = new List<MonoBehaviour>();
            Collect(go.transform, list);
            foreach (var b in list)
            {
                if (b.destroyed) continue;
                bool on = b.gameObject.activeInHierarchy;
                if (on && !b.awoken) { b.awoken = true; Call(b, "Awake"); }
                on = on && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy;
                if (on && !b.enabledState) { b.enabledState = true; Call(b, "OnEnable"); }
                else if (!on && b.enabledState) { b.enabledState = false; Call(b, "OnDisable"); }
            }
        }
        static void Collect(Transform t, List<MonoBehaviour> list)
        {
            list.AddRange(t.gameObject.components.OfType<MonoBehaviour>());
            foreach (var c in t.children.ToList()) Collect(c, list);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var r = new Routine { owner = owner, handle = new Coroutine() };
            r.stack.Push(routine);
            coroutines.Add(r);
            Step(r);
            return r.handle;
        }

        static bool Ready(Routine r)
        {
            switch (r.wait)
            {
                case null: return true;
                case WaitForSeconds _: return Time.timeAsDouble >= r.until;
                case WaitForEndOfFrame _: return false;
                case Coroutine c: return c.done;
                case CustomYieldInstruction y: return !y.keepWaiting;
                default: return true;
            }
        }

        // A coroutine that throws stops, with the exception logged.
        static void Step(Routine r)
        {
            while (r.stack.Count > 0)
            {
                var top = r.stack.Peek();
                bool next = false, failed = true;
                Guard(() => { next = top.MoveNext(); failed = false; });
                if (failed) r.stack.Clear();
                else if (!next) r.stack.Pop();
                if (!next) continue;
                var y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { r.stack.Push(nested); continue; }
                r.wait = y;
                if (y is WaitForSeconds w) r.until = Time.timeAsDouble + w.seconds;
                return;
            }
            r.handle.done = true;
            coroutines.Remove(r);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var r in coroutines.ToList())
            {
                if (!coroutines.Contains(r)) continue;
                if (r.owner == null || !r.owner.gameObject.activeInHierarchy) { coroutines.Remove(r); r.handle.done = true; continue; }
                if (endOfFrame ? r.wait is WaitForEndOfFrame : Ready(r)) Step(r);
            }
        }

        /// <summary>
        /// Only Start and Update are called by name each frame, unlike Unity, which also calls
        /// FixedUpdate and LateUpdate; coroutines, Invokes and tweens then run after Update.
        /// </summary>
        internal static void Frame(Action input)
        {
            Enter();
            inFrame = true;
            try
            {
                Time.timeAsDouble += Time.deltaTime;
                foreach (var b in behaviours.ToList())
                    if (b.enabledState && !b.started && !b.destroyed && b.gameObject.activeInHierarchy) { b.started = true; Call(b, "Start"); }
                context.Run();
                input?.Invoke();
                foreach (var b in behaviours.ToList())
                    if (b.started && b.enabledState && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "Update");
                RunCoroutines(false);
                foreach (var i in invokes.Where(i => i.due <= Time.timeAsDouble).OrderBy(i => i.due).ToList())
                {
                    invokes.Remove(i);
                    if (i.owner != null) Call(i.owner, i.method);
                }
                DG.Tweening.DOTween.Tick(Time.deltaTime);
                RunCoroutines(true);
                ProcessDestroys();
            }
            finally
            {
                inFrame = false;
                Input.Clear();
            }
            if (pendingScene >= 0) { var s = pendingScene; pendingScene = -1; LoadScene(s); }
        }

        /// <summary>
        /// Destroyed behaviours get no OnDisable or OnDestroy call here, neither from this queue
        /// nor from a scene load, unlike Unity, which calls both before the object goes.
        /// </summary>
        internal static void ProcessDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                var list = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (var o in list)
                {
                    if (o.destroyed) continue;
                    if (o is GameObject go) DestroyTree(go);
                    else if (o is Component c) { c.destroyed = true; c.gameObject.components.Remove(c); behaviours.Remove(c as MonoBehaviour); }
                }
            }
        }

        internal static void DestroyTree(GameObject go)
        {
            var t = go.transform;
            if (t.parent_ != null) t.parent_.children.Remove(t); else roots.Remove(go);
            Mark(go);
        }
        static void Mark(GameObject go)
        {
            go.destroyed = true;
            foreach (var c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour b) behaviours.Remove(b);
            }
            foreach (var child in go.transform.children) Mark(child.gameObject);
        }

        internal static void LoadScene(int index)
        {
            Enter();
            foreach (var go in roots.ToList()) if (!go.dontDestroy) DestroyTree(go);
            destroyQueue.Clear();
            invokes.RemoveAll(i => i.owner == null);
            coroutines.RemoveAll(r => r.owner == null);
            sceneIndex = index;
            scenes[index]();
        }
    }

    /// <summary>
    /// Unlike Unity's Coroutine, which derives from YieldInstruction, this handle derives from
    /// nothing; Ready only tells when it is done, through its done flag.
    /// </summary>
    public sealed class Coroutine { internal bool done; }
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    /// <summary>The host's side of the engine: what the example and the tests do in place of the Unity player.</summary>
    public static class Host
    {
        public static void Reset()
        {
            Engine.context = new Engine.LoopContext();
            Engine.Enter();
            foreach (var go in Engine.roots.Concat(Engine.assets).ToList()) Engine.DestroyTree(go);
            Engine.roots.Clear(); Engine.assets.Clear(); Engine.behaviours.Clear(); Engine.destroyQueue.Clear();
            Engine.invokes.Clear(); Engine.coroutines.Clear(); Engine.scenes.Clear(); Engine.resources.Clear();
            Engine.sceneIndex = Engine.pendingScene = -1;
            Time.timeAsDouble = 0;
            Input.Clear();
            PlayerPrefs.Reset();
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            DG.Tweening.DOTween.Clear();
        }
        public static void RegisterScene(int buildIndex, Action build) { Engine.scenes[buildIndex] = build; }
        public static void RegisterResource(string path, Object asset) { Engine.resources[path] = asset; }
        public static GameObject NewPrefab(string path)
        {
            var go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
            Engine.roots.Remove(go);
            go.isAsset = true;
            Engine.assets.Add(go);
            RegisterResource(path, go);
            return go;
        }
        public static void LoadScene(int buildIndex) { Engine.LoadScene(buildIndex); }
        public static void Frame() { Engine.Frame(null); }
        public static void Wait(float seconds)
        {
            var end = Time.timeAsDouble + seconds - 1e-6;
            while (Time.timeAsDouble < end) Frame();
        }
        public static bool WaitReal(Func<bool> until, float seconds)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (!until())
            {
                if (DateTime.UtcNow > end) return false;
                Frame();
                Thread.Sleep(5);
            }
            return true;
        }
        public static bool Click(string path) { return Click(GameObject.Find(path)); }
        public static bool Click(GameObject go)
        {
            bool landed = go != null && go.activeInHierarchy
                && go.GetComponents<UI.Graphic>().Any(g => g.raycastTarget)
                && Engine.behaviours.OfType<EventSystem>().Any(e => e.gameObject.activeInHierarchy);
            Input.mouseDown = landed;
            Engine.Frame(landed ? () =>
            {
                for (var t = go.transform; t != null; t = t.parent)
                {
                    var handlers = t.gameObject.GetComponents<IPointerClickHandler>();
                    if (handlers.Length == 0) continue;
                    var data = new PointerEventData(EventSystem.current);
                    foreach (var h in handlers) Engine.Guard(() => h.OnPointerClick(data));
                    break;
                }
            } : (Action)null);
            return landed;
        }
        public static bool MouseDown(string path) { return MouseDown(GameObject.Find(path)); }
        public static bool MouseDown(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            Input.mouseDown = true;
            Engine.Frame(() => { foreach (var b in go.GetComponents<MonoBehaviour>()) Engine.Call(b, "OnMouseDown"); });
            return true;
        }
        public static void Press(KeyCode key)
        {
            Input.keys.Add(key);
            Frame();
        }
        public static string PrefsFile { get { return PlayerPrefs.file; } set { PlayerPrefs.Open(value); } }
    }
}
