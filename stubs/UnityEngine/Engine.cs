// Stand-in for the Unity engine (UnityEngine): the frame loop that the host and tests drive (Engine),
// Time, the component messages (Awake, OnEnable, Start, Update, ...) and coroutines.
// Not the engine's code; written from what the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>The frame loop. The host and the tests call Step (or RunUntil); Reset clears everything.</summary>
    public static class Engine
    {
        private static readonly List<GameObject> gameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<Action> nextFrame = new List<Action>();
        private static readonly List<Task> pendingRequests = new List<Task>();
        private static bool levelLoaded;
        private static bool quitSent;
        private static bool stepping;

        /// <summary>Set by Application.Quit; the host stops when it sees it.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Runs one frame of deltaSeconds: time, Start, Update, coroutines, LateUpdate, destroys.</summary>
        public static void Step(float deltaSeconds)
        {
            if (stepping) throw new InvalidOperationException("Engine.Step called from inside a frame");
            stepping = true;
            try
            {
                Time.Advance(deltaSeconds);
                Input.NextFrame();

                Action[] actions;
                lock (nextFrame) { actions = nextFrame.ToArray(); nextFrame.Clear(); }
                foreach (var a in actions) Lifecycle.Guard(a);

                foreach (var mb in LiveBehaviours())
                    if (!mb.started && mb.awoken && Runs(mb)) { mb.started = true; Lifecycle.Send(mb, "Start"); }
                foreach (var mb in LiveBehaviours())
                    if (mb.started && Runs(mb)) Lifecycle.Send(mb, "Update");
                Coroutines.Advance();
                foreach (var mb in LiveBehaviours())
                    if (mb.started && Runs(mb)) Lifecycle.Send(mb, "LateUpdate");

                ProcessDestroys();
                if (levelLoaded)
                {
                    levelLoaded = false;
                    // Every receiver gets 0 as the level here, whatever scene was loaded; Unity
                    // passes the build index of the loaded level to OnLevelWasLoaded.
                    foreach (var mb in LiveBehaviours())
                        if (mb.awoken && mb.gameObject.activeInHierarchy) Lifecycle.Send(mb, "OnLevelWasLoaded", 0);
                }
                if (QuitRequested && !quitSent)
                {
                    quitSent = true;
                    foreach (var mb in LiveBehaviours())
                        if (mb.awoken && mb.gameObject.activeInHierarchy) Lifecycle.Send(mb, "OnApplicationQuit");
                }
            }
            finally { stepping = false; }
        }

        /// <summary>
        /// Steps frames of frameSeconds until condition is true (checked before each frame) or maxSeconds of
        /// game time have passed. While a WWW is in flight it waits (in real time, up to one frame) for it.
        /// </summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds, float frameSeconds = 0.05f)
        {
            float end = Time.time + maxSeconds;
            while (true)
            {
                if (condition()) return true;
                if (Time.time >= end) return false;
                Task[] pending;
                lock (pendingRequests) { pendingRequests.RemoveAll(t => t.IsCompleted); pending = pendingRequests.ToArray(); }
                if (pending.Length > 0) Task.WaitAny(pending, TimeSpan.FromSeconds(frameSeconds));
                Step(frameSeconds);
            }
        }

        /// <summary>Destroys every object (OnDisable/OnDestroy run), stops coroutines, resets Time, Input,
        /// the scene name, the quit flag, Resources' cache and reloads PlayerPrefs from its file.</summary>
        public static void Reset()
        {
            foreach (var go in gameObjects.ToArray())
                if (!Object.IsNull(go) && go.transform.parentValue == null) Object.Destroy(go);
            ProcessDestroys();
            gameObjects.Clear();
            behaviours.Clear();
            destroyQueue.Clear();
            lock (nextFrame) nextFrame.Clear();
            Coroutines.Clear();
            levelLoaded = false;
            quitSent = false;
            QuitRequested = false;
            stepping = false;
            Time.ResetClock();
            Input.ResetState();
            SceneManagement.SceneManager.ResetState();
            Resources.ClearCache();
            TouchScreenKeyboard.Last = null;
            PlayerPrefs.Reload();
        }

        // ---- internal bookkeeping ----

        private static bool Runs(MonoBehaviour mb) { return mb.enabled && mb.gameObject.activeInHierarchy; }

        internal static void RegisterGameObject(GameObject go) { gameObjects.Add(go); }
        internal static void RegisterBehaviour(MonoBehaviour mb) { behaviours.Add(mb); }
        // An asset (a prefab of Resources or of a bundle) is no part of the scene.
        internal static void Forget(GameObject go) { gameObjects.Remove(go); behaviours.RemoveAll(b => b.owner == go); }
        internal static void QueueDestroy(Object o) { destroyQueue.Add(o); }
        internal static void NextFrame(Action a) { lock (nextFrame) nextFrame.Add(a); }
        internal static void TrackRequest(Task t) { lock (pendingRequests) { pendingRequests.RemoveAll(p => p.IsCompleted); pendingRequests.Add(t); } }
        internal static void SceneLoaded() { levelLoaded = true; }

        // Only ProcessDestroys destroys, and it drops the destroyed from both lists: what they hold is live.
        internal static List<MonoBehaviour> LiveBehaviours() { return behaviours.ToList(); }

        internal static List<GameObject> LiveGameObjects() { return gameObjects.ToList(); }

        internal static List<Object> FindLive(Type type, int max)
        {
            var result = new List<Object>();
            foreach (var go in LiveGameObjects())
            {
                if (result.Count >= max) break;
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) { result.Add(go); continue; }
                foreach (var c in go.components)
                    if (GameObject.Matches(c, type) && result.Count < max) result.Add(c);
            }
            return result;
        }

        internal static void ProcessDestroys()
        {
            for (int guard = 0; destroyQueue.Count > 0 && guard < 100; guard++)
            {
                var batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var o in batch) Lifecycle.DestroyNow(o);
            }
            behaviours.RemoveAll(b => b.destroyed);
            gameObjects.RemoveAll(g => g.destroyed);
        }
    }

    public static class Time
    {
        private static int frames;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get { return frames; } }

        internal static void Advance(float dt)
        {
            frames++;
            // Nothing caps the step here, so a long frame keeps its full length times timeScale;
            // Unity limits deltaTime by Time.maximumDeltaTime.
            deltaTime = dt * timeScale;
            time += deltaTime;
            // This grows only by the frame lengths passed to Step, so it stands still between
            // steps; in Unity realtimeSinceStartup follows the real clock.
            realtimeSinceStartup += dt;
        }

        internal static void ResetClock()
        {
            frames = 0;
            time = deltaTime = realtimeSinceStartup = 0f;
            timeScale = 1f;
        }
    }

    /// <summary>Finds and sends the component messages by reflection.</summary>
    internal static class Lifecycle
    {
        private static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, params Type[] args)
        {
            var key = (type, name, args.Length);
            MethodInfo m;
            lock (cache)
            {
                if (cache.TryGetValue(key, out m)) return m;
                for (var t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
                cache[key] = m;
            }
            return m;
        }

        internal static void Send(Object target, string name)
        {
            var m = Find(target.GetType(), name);
            if (m == null) return;
            var result = Call(target, m, null);
            var routine = result as IEnumerator;
            var mb = target as MonoBehaviour;
            if (routine != null && mb != null && name == "Start") mb.StartCoroutine(routine);
        }

        internal static void Send(Object target, string name, int arg)
        {
            var m = Find(target.GetType(), name, typeof(int));
            if (m != null) Call(target, m, new object[] { arg });
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // Awake, then OnEnable if enabled: when the component is added to (or first activated on) an active object.
        internal static void Wake(MonoBehaviour mb)
        {
            if (mb.awoken || mb.destroyed) return;
            mb.awoken = true;
            Send(mb, "Awake");
            if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
        }

        internal static void EnabledChanged(MonoBehaviour mb, bool enabled)
        {
            if (!mb.awoken || mb.owner == null || !mb.owner.activeInHierarchy) return;
            Send(mb, enabled ? "OnEnable" : "OnDisable");
        }

        // Runs change (which alters activeSelf or the parent), then sends the messages of every object
        // in the subtree whose activeInHierarchy changed.
        internal static void ChangeActivation(GameObject root, Action change)
        {
            var subtree = new List<GameObject>();
            Collect(root, subtree);
            var before = subtree.Select(g => g.activeInHierarchy).ToArray();
            change();
            for (int i = 0; i < subtree.Count; i++)
            {
                var go = subtree[i];
                bool now = go.activeInHierarchy;
                if (now == before[i] || go.destroyed) continue;
                foreach (var c in go.components.ToArray())
                {
                    var mb = c as MonoBehaviour;
                    if (Object.IsNull(mb)) continue;
                    if (now)
                    {
                        if (!mb.awoken) Wake(mb);
                        else if (mb.enabled) Send(mb, "OnEnable");
                    }
                    else
                    {
                        if (mb.awoken && mb.enabled) Send(mb, "OnDisable");
                        Coroutines.Stop(mb, co => true);
                    }
                }
            }
        }

        // Messages for a fresh copy made by Instantiate.
        internal static void ActivateNew(GameObject root)
        {
            var subtree = new List<GameObject>();
            Collect(root, subtree);
            foreach (var go in subtree)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (var c in go.components.ToArray())
                {
                    var mb = c as MonoBehaviour;
                    if (!Object.IsNull(mb)) Wake(mb);
                }
            }
        }

        internal static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (var child in go.transform.children.ToArray()) Collect(child.gameObject, into);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            var go = o as GameObject;
            if (go != null)
            {
                var subtree = new List<GameObject>();
                Collect(go, subtree);
                foreach (var g in subtree)
                    foreach (var c in g.components.ToArray())
                    {
                        var mb = c as MonoBehaviour;
                        if (!Object.IsNull(mb) && mb.awoken && mb.enabled && g.activeInHierarchy) Send(mb, "OnDisable");
                    }
                foreach (var g in subtree)
                    foreach (var c in g.components.ToArray())
                    {
                        var mb = c as MonoBehaviour;
                        if (!Object.IsNull(mb) && mb.awoken) Send(mb, "OnDestroy");
                        Coroutines.Stop(mb, co => true);
                        c.destroyed = true;
                    }
                foreach (var g in subtree) g.destroyed = true;
                go.transform.AttachTo(null);
                return;
            }
            var comp = o as Component;
            if (comp != null)
            {
                var mb = comp as MonoBehaviour;
                if (mb != null)
                {
                    if (mb.awoken && mb.enabled && mb.owner != null && mb.owner.activeInHierarchy) Send(mb, "OnDisable");
                    if (mb.awoken) Send(mb, "OnDestroy");
                    Coroutines.Stop(mb, co => true);
                }
                comp.destroyed = true;
                if (comp.owner != null) comp.owner.components.Remove(comp);
                return;
            }
            if (o is ScriptableObject)
            {
                Send(o, "OnDisable");
                Send(o, "OnDestroy");
            }
            o.destroyed = true;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal int doneFrame;
        /// <summary>
        /// The operation counts as done on the next frame whatever it loads; in Unity isDone
        /// follows the actual progress of the load.
        /// </summary>
        internal AsyncOperation() { doneFrame = Time.frameCount + 1; }
        public bool isDone { get { return Time.frameCount >= doneFrame; } }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal AssetBundleRequest() { }
        public Object asset { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitFor;
        internal float resumeAt;
        internal int lastFrame = -1;
        internal bool done;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
        internal Coroutine() { }
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            running.Add(co);
            Resume(co);
            return co;
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            if (ReferenceEquals(owner, null)) return;
            foreach (var co in running.ToArray())
                if (!co.done && ReferenceEquals(co.owner, owner) && which(co)) { co.done = true; running.Remove(co); }
        }

        internal static void Clear() { running.Clear(); }

        internal static void Advance()
        {
            foreach (var co in running.ToArray())
            {
                if (co.done) continue;
                if (Object.IsNull(co.owner) || !co.owner.gameObject.activeInHierarchy) { co.done = true; running.Remove(co); continue; }
                if (co.lastFrame == Time.frameCount || !Ready(co)) continue;
                Resume(co);
            }
        }

        private static bool Ready(Coroutine co)
        {
            var w = co.waitFor;
            if (w is WaitForSeconds) return Time.time >= co.resumeAt;
            if (w is WWW) return ((WWW)w).isDone;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            if (w is Coroutine) return ((Coroutine)w).done;
            return true;
        }

        private static void Resume(Coroutine co)
        {
            co.lastFrame = Time.frameCount;
            co.waitFor = null;
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (co.done) return; // stopped from inside
            if (!more) { Finish(co); return; }
            var y = co.routine.Current;
            var nested = y as IEnumerator;
            if (nested != null) y = Start(co.owner, nested);
            var child = y as Coroutine;
            if (child != null)
            {
                if (!child.done) child.waiters.Add(co);
                co.waitFor = child;
                return;
            }
            var wait = y as WaitForSeconds;
            if (wait != null) co.resumeAt = Time.time + wait.seconds;
            co.waitFor = y;
        }

        private static void Finish(Coroutine co)
        {
            co.done = true;
            running.Remove(co);
            foreach (var parent in co.waiters.ToArray())
                if (!parent.done && parent.waitFor == co && !Object.IsNull(parent.owner) && parent.owner.gameObject.activeInHierarchy)
                    Resume(parent);
            co.waiters.Clear();
        }
    }
}
