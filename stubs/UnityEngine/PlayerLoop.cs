// Stand-in for the Unity engine's frame loop: Start/Update/LateUpdate, coroutines, Invoke, deferred Destroy and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> routines = new Stack<IEnumerator>();
        internal int resumeFrame;
        internal double resumeTime;
        internal Coroutine waitingOn;
        internal bool done;
    }

    public static class Time
    {
        public const float step = 1f / 30f;
        internal static double now;
        public static float time { get { return (float)now; } }
        public static float deltaTime { get { return step; } }
        public static float realtimeSinceStartup { get { return (float)now; } }
        public static int frameCount { get; internal set; }
    }

    /// <summary>The host's entry to the engine: one call runs one frame with a fixed time step.</summary>
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(MonoBehaviour owner, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        private static readonly List<(Object target, double due)> destroys = new List<(Object, double)>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Raised by Reset so that other stand-ins drop their state too.</summary>
        public static event Action onReset;

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++) { RunFrame(); }
        }

        public static void RunFor(float seconds)
        {
            var end = Time.now + seconds - 1e-6;
            do { RunFrame(); } while (Time.now < end);
        }

        public static void RunFrame()
        {
            Time.frameCount++;
            if (Time.frameCount > 1) { Time.now += Time.step; }
            RemoteSettings.OnFrame();

            foreach (var b in LiveBehaviours().Where(b => !b.started))
            {
                if (!IsRunnable(b) || b.started) { continue; }
                b.started = true;
                Call(b, "Start");
            }
            foreach (var b in LiveBehaviours().Where(b => b.started)) { if (IsRunnable(b)) { Call(b, "Update"); } }
            StepCoroutines();
            foreach (var invoke in invokes.Where(i => i.due <= Time.now + 1e-6).ToList())
            {
                invokes.Remove(invoke);
                if (invoke.owner) { Call(invoke.owner, invoke.method); }
            }
            foreach (var b in LiveBehaviours().Where(b => b.started)) { if (IsRunnable(b)) { Call(b, "LateUpdate"); } }

            foreach (var entry in destroys.Where(d => d.due <= Time.now + 1e-6).ToList())
            {
                destroys.Remove(entry);
                DestroyNow(entry.target);
            }
            SceneManagement.SceneManager.OnEndOfFrame();
        }

        /// <summary>Destroys every object and clears time, input, prefs and loaded resources, for a fresh start.</summary>
        public static void Reset()
        {
            foreach (var go in sceneObjects.Where(g => g.transform.parent == null).ToList()) { DestroyNow(go); }
            sceneObjects.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            Time.now = 0;
            Time.frameCount = 0;
            PlayerPrefs.DeleteAll();
            Input.SetTouches();
            Resources.ClearCache();
            RemoteSettings.Clear();
            SceneManagement.SceneManager.Clear();
            Debug.messages.Clear();
            AudioSource.played.Clear();
            Analytics.Analytics.sentEvents.Clear();
            Application.quitRequested = false;
            onReset?.Invoke();
        }

        private static List<MonoBehaviour> LiveBehaviours()
        {
            return sceneObjects.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        }

        private static bool IsRunnable(MonoBehaviour b)
        {
            return !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy;
        }

        internal static void Awake(Component component)
        {
            if (component.awoken || component.destroyed) { return; }
            component.awoken = true;
            Call(component, "Awake");
        }

        internal static void AwakeTree(GameObject go)
        {
            if (!go.activeInHierarchy) { return; }
            foreach (var c in go.components.ToList()) { Awake(c); }
            foreach (Transform child in go.transform) { AwakeTree(child.gameObject); }
        }

        internal static void Call(object target, string name, params object[] args)
        {
            var type = target.GetType();
            if (!methods.TryGetValue((type, name), out var method))
            {
                for (var t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
                }
                methods[(type, name)] = method;
            }
            if (method == null) { return; }
            try
            {
                var result = method.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour mb) { StartCoroutine(mb, routine); }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.routines.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co == null) { return; }
            co.done = true;
            coroutines.Remove(co);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines.Where(c => c.owner == (object)owner).ToList()) { StopCoroutine(co); }
        }

        private static void StepCoroutines()
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done) { continue; }
                if (!co.owner || !co.owner.gameObject.activeInHierarchy) { StopCoroutine(co); continue; }
                if (co.waitingOn != null && !co.waitingOn.done) { continue; }
                if (Time.frameCount < co.resumeFrame || Time.now + 1e-6 < co.resumeTime) { continue; }
                Step(co);
            }
        }

        private static void Step(Coroutine co)
        {
            co.waitingOn = null;
            while (co.routines.Count > 0)
            {
                var routine = co.routines.Peek();
                bool more;
                try { more = routine.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.routines.Clear();
                    break;
                }
                if (!more)
                {
                    co.routines.Pop();
                    continue;
                }
                var current = routine.Current;
                co.resumeFrame = Time.frameCount + 1;
                co.resumeTime = 0;
                if (current is WaitForSeconds wait) { co.resumeTime = Time.now + wait.seconds; }
                else if (current is Coroutine other) { co.waitingOn = other; }
                else if (current is IEnumerator nested) { co.routines.Push(nested); continue; }
                return;
            }
            co.done = true;
            coroutines.Remove(co);
        }

        internal static void ScheduleInvoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add((owner, method, Time.now + delay));
        }

        internal static void CancelInvoke(MonoBehaviour owner)
        {
            invokes.RemoveAll(i => ReferenceEquals(i.owner, owner));
        }

        internal static void ScheduleDestroy(Object target, float delay)
        {
            destroys.Add((target, Time.now + delay));
        }

        internal static void DestroyNow(Object target)
        {
            if (Object.IsNull(target)) { return; }
            if (target is GameObject go)
            {
                foreach (Transform child in go.transform) { DestroyNow(child.gameObject); }
                foreach (var c in go.components.ToList()) { DestroyComponent(c); }
                go.destroyed = true;
                go.transform.SetParent(null, false);
                sceneObjects.Remove(go);
            }
            else if (target is Transform t)
            {
                DestroyNow(t.gameObject);
            }
            else if (target is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else
            {
                target.destroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c.destroyed) { return; }
            if (c.awoken && c is MonoBehaviour mb)
            {
                Call(mb, "OnDestroy");
                StopCoroutines(mb);
                CancelInvoke(mb);
            }
            c.destroyed = true;
        }
    }
}
