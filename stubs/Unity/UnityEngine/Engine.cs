// The engine's own loop, which Unity keeps in native code: the list of live objects, messages in
// Unity's order (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), coroutines,
// Invoke timers, the destroy queue, Instantiate's deep copy and a SynchronizationContext that
// brings `await` and network replies back to the frame loop, with a TaskScheduler that does the same
// for task continuations. The host drives it with Frame().
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Timer> timers = new List<Timer>();
        static readonly ConcurrentQueue<Action> mainThreadQueue = new ConcurrentQueue<Action>();
        /// <summary>Per-frame work of plug-ins (tweens), called after the coroutines.</summary>
        public static event Action<float> OnFrame;
        public static event Action<string> OnLog;
        internal static int CurrentSceneHandle = 1;
        internal static readonly SceneManagement.Scene DontDestroyScene = new SceneManagement.Scene(-1);
        internal static bool loading;
        static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
        public static Thread MainThread { get; private set; }

        class Routine
        {
            public MonoBehaviour owner;
            public Coroutine handle;
            public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public object wait;
            public float resumeAt;
            public int frame;
            public bool endOfFrame;
        }

        class Timer
        {
            public MonoBehaviour owner;
            public string method;
            public Action action;
            public float due, repeat;
        }

        /// <summary>
        /// Starts the engine afresh on the calling thread, which becomes the game's thread with Unity's
        /// SynchronizationContext; whatever an earlier start left is destroyed.
        /// </summary>
        public static void Init()
        {
            foreach (var go in objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
            routines.Clear(); timers.Clear(); destroyQueue.Clear(); pendingAwake.Clear();
            while (mainThreadQueue.TryDequeue(out _)) { }
            SceneManagement.SceneManager.Reset();
            MainThread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(new UnitySynchronizationContext());
            Time.Reset();
        }

        /// <summary>Queues an action to run on the game's thread inside the next frame.</summary>
        public static void Post(Action action) => mainThreadQueue.Enqueue(action);

        public static void Log(string line) => OnLog?.Invoke(line);

        sealed class UnitySynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => Engine.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread == MainThread) d(state);
                else { var done = new ManualResetEventSlim(); Engine.Post(() => { d(state); done.Set(); }); done.Wait(); }
            }
        }

        /// <summary>
        /// Runs game code as a task of the game's thread, so a task continuation that names no
        /// scheduler (TaskScheduler.Current) comes back to this thread inside a frame, as the
        /// plug-ins' tasks do.
        /// </summary>
        public static void Run(Action action)
        {
            var task = new Task(action);
            task.RunSynchronously(gameScheduler);
            if (task.IsFaulted) ExceptionDispatchInfo.Capture(task.Exception.InnerException).Throw();
        }

        static readonly TaskScheduler gameScheduler = new GameThreadScheduler();

        sealed class GameThreadScheduler : TaskScheduler
        {
            protected override void QueueTask(Task task) => Post(() => TryExecuteTask(task));
            protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) =>
                Thread.CurrentThread == MainThread && TryExecuteTask(task);
            protected override IEnumerable<Task> GetScheduledTasks() => Enumerable.Empty<Task>();
        }

        /// <summary>Runs one frame of the game, dt seconds of real time after the last one.</summary>
        public static void Frame(float realDeltaTime) => Run(() => RunFrame(realDeltaTime));

        static void RunFrame(float realDeltaTime)
        {
            Time.Advance(realDeltaTime);
            SceneManagement.SceneManager.ProcessPending();
            while (mainThreadQueue.TryDequeue(out var action)) Guard(action);

            foreach (var mb in Behaviours()) if (mb.startPending && IsRunning(mb)) { mb.startPending = false; mb.started = true; RunStart(mb); }
            // Only Update is sent in this phase, and the loop has no FixedUpdate step, while Unity
            // also sends FixedUpdate at its fixed timestep.
            foreach (var mb in Behaviours()) if (mb.started && IsRunning(mb)) Call(mb, "Update");

            foreach (var t in timers.ToList())
            {
                if (!timers.Contains(t) || Time.time < t.due) continue;
                if (t.repeat >= 0) t.due += Math.Max(t.repeat, 0.0001f); else timers.Remove(t);
                if (t.action != null) Guard(t.action);
                else if (t.owner != null) Guard(() => Call(t.owner, t.method));
                else timers.Remove(t);
            }

            StepRoutines(false);
            var frame = OnFrame;
            if (frame != null) Guard(() => frame(Time.deltaTime));
            foreach (var mb in Behaviours()) if (mb.started && IsRunning(mb)) Call(mb, "LateUpdate");
            StepRoutines(true);
            FlushDestroyed();
        }

        static List<MonoBehaviour> Behaviours() =>
            objects.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        static bool IsRunning(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;

        static void RunStart(MonoBehaviour mb)
        {
            var result = Call(mb, "Start");
            if (result is IEnumerator e) StartCoroutine(mb, e);
        }

        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // ----- messages -----
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Method(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return methodCache[(type, name)] = m;
        }

        /// <summary>Calls a message or method by name, as Unity does; an exception is logged, not thrown.</summary>
        internal static object Call(MonoBehaviour mb, string name, object arg = null)
        {
            var m = Method(mb.GetType(), name);
            if (m == null) return null;
            try
            {
                return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        /// <summary>Sends a message with an argument to every live script (OnApplicationPause, OnApplicationFocus).</summary>
        public static void Broadcast(string message, object arg)
        {
            foreach (var mb in Behaviours()) if (!mb.destroyed && mb.awoken) Call(mb, message, arg);
        }

        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            if (loading) { pendingAwake.Add(mb); return; }
            if (c.gameObject.activeInHierarchy) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.onEnabled && mb.gameObject.activeInHierarchy)
            {
                mb.onEnabled = true;
                Call(mb, "OnEnable");
                if (!mb.started) mb.startPending = true;
            }
        }

        /// <summary>Ends a scene load: Awake and OnEnable for all that the loader created.</summary>
        internal static void EndLoad()
        {
            loading = false;
            var list = pendingAwake.ToList();
            pendingAwake.Clear();
            foreach (var mb in list) if (mb.gameObject.activeInHierarchy) Wake(mb);
        }

        internal static void Activate(GameObject go)
        {
            foreach (var t in go.transform.SelfAndDescendants().ToList())
                if (t.gameObject.activeInHierarchy)
                    foreach (var mb in t.gameObject.components.OfType<MonoBehaviour>().ToList())
                        if (!loading || !pendingAwake.Contains(mb)) Wake(mb);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var t in go.transform.SelfAndDescendants().ToList())
                foreach (var mb in t.gameObject.components.OfType<MonoBehaviour>().ToList())
                    Disable(mb);
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.onEnabled) return;
            mb.onEnabled = false;
            StopAllCoroutines(mb);
            Call(mb, "OnDisable");
        }

        // ----- destroy -----
        static void FlushDestroyed()
        {
            while (destroyQueue.Count > 0)
            {
                var list = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (var o in list) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                foreach (var t in go.transform.SelfAndDescendants().Reverse().ToList())
                {
                    foreach (var c in t.gameObject.components.ToList()) DestroyComponent(c);
                    t.gameObject.destroyed = true;
                    objects.Remove(t.gameObject);
                }
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is Transform tr) DestroyNow(tr.gameObject);
            else if (obj is Component c) { DestroyComponent(c); c.gameObject.components.Remove(c); }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                Disable(mb);
                if (mb.awoken) Call(mb, "OnDestroy");
                CancelInvoke(mb, null);
            }
            c.destroyed = true;
        }

        /// <summary>Destroys every object of the loaded scene, keeping those marked DontDestroyOnLoad.</summary>
        internal static void UnloadScene()
        {
            foreach (var go in objects.Where(g => g.transform.parent == null && g.sceneHandle != DontDestroyScene.handle).ToList())
                DestroyNow(go);
        }

        public static IEnumerable<Object> FindObjectsOfType(Type type, bool includeInactive)
        {
            var live = objects.Where(g => !g.destroyed && (includeInactive || g.activeInHierarchy)).ToList();
            if (type == typeof(GameObject)) return live;
            return live.SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c)
                && (includeInactive || !(c is Behaviour b) || b.enabled));
        }

        // ----- coroutines -----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var r = new Routine { owner = owner, handle = new Coroutine() };
            if (routine == null) { r.handle.done = true; return r.handle; }
            r.stack.Push(routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                r.handle.done = true;
                return r.handle;
            }
            routines.Add(r);
            Step(r);
            return r.handle;
        }

        internal static void StopCoroutine(Coroutine c)
        {
            if (c == null) return;
            foreach (var r in routines.Where(r => r.handle == c).ToList()) Finish(r);
        }
        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator e)
        {
            foreach (var r in routines.Where(r => r.owner == owner && r.stack.Contains(e)).ToList()) Finish(r);
        }
        internal static void StopCoroutine(MonoBehaviour owner, string name)
        {
            // Matches any coroutine whose outermost iterator's type name holds the name in angle
            // brackets, however it was started; Unity's string form stops only coroutines that
            // were started by name.
            foreach (var r in routines.Where(r => r.owner == owner && r.stack.Last().GetType().Name.Contains("<" + name + ">")).ToList()) Finish(r);
        }
        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (var r in routines.Where(r => ReferenceEquals(r.owner, owner)).ToList()) Finish(r);
        }

        static void Finish(Routine r)
        {
            routines.Remove(r);
            r.handle.done = true;
        }

        static bool Ready(Routine r, bool endOfFrame)
        {
            if (r.endOfFrame) return endOfFrame;
            if (endOfFrame || Time.frameCount <= r.frame) return false;
            switch (r.wait)
            {
                case null: return true;
                case WaitForSeconds w: return Time.time >= r.resumeAt;
                case WaitForSecondsRealtime w: return Time.realtimeSinceStartup >= r.resumeAt;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case Coroutine c: return c.done;
                case AsyncOperation a: return a.isDone;
                default: return true;
            }
        }

        static void StepRoutines(bool endOfFrame)
        {
            foreach (var r in routines.ToList())
            {
                if (!routines.Contains(r)) continue;
                if (r.owner.destroyed) { Finish(r); continue; }
                if (!Ready(r, endOfFrame)) continue;
                Step(r);
            }
        }

        static void Step(Routine r)
        {
            r.wait = null; r.endOfFrame = false;
            while (r.stack.Count > 0)
            {
                var top = r.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(r); return; }
                if (!routines.Contains(r)) return;
                if (!more) { r.stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested) { r.stack.Push(nested); continue; }
                r.wait = y;
                r.frame = Time.frameCount;
                if (y is WaitForSeconds w) r.resumeAt = Time.time + w.seconds;
                else if (y is WaitForSecondsRealtime wr) r.resumeAt = Time.realtimeSinceStartup + wr.waitTime;
                else if (y is WaitForEndOfFrame) r.endOfFrame = true;
                else if (y is CustomYieldInstruction c && !c.keepWaiting) continue;
                else if (y is Coroutine co && co.done) continue;
                return;
            }
            Finish(r);
        }

        // ----- Invoke -----
        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat) =>
            timers.Add(new Timer { owner = owner, method = method, due = Time.time + time, repeat = repeat });
        internal static void Delay(float time, Action action) => timers.Add(new Timer { action = action, due = Time.time + time, repeat = -1 });
        internal static void CancelInvoke(MonoBehaviour owner, string method) =>
            timers.RemoveAll(t => ReferenceEquals(t.owner, owner) && (method == null || t.method == method));
        internal static bool IsInvoking(MonoBehaviour owner, string method) =>
            timers.Any(t => ReferenceEquals(t.owner, owner) && (method == null || t.method == method));

        // ----- Instantiate -----
        internal static Object Clone(Object original, Transform parent)
        {
            if (original is GameObject go) return CloneTree(go, parent);
            if (original is Component c)
            {
                var copy = CloneTree(c.gameObject, parent);
                int index = c.gameObject.components.IndexOf(c);
                return copy.components[index];
            }
            var o = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, o, new Dictionary<Object, Object>());
            return o;
        }

        static GameObject CloneTree(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            bool wasLoading = loading;
            loading = true;
            var copy = CopyObject(original, map);
            foreach (var pair in map)
                if (pair.Key is Component from) CopyFields(from, pair.Value, map);
            copy.name = original.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent, false);
            if (!wasLoading) EndLoad();
            return copy;
        }

        static GameObject CopyObject(GameObject original, Dictionary<Object, Object> map)
        {
            var t = (Transform)Activator.CreateInstance(original.transform.GetType(), true);
            var go = new GameObject(original.name, t) { active = original.active };
            map[original] = go;
            map[original.transform] = t;
            foreach (var c in original.components)
            {
                if (c is Transform || c.destroyed) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = go;
                go.components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in original.transform.children)
            {
                var cg = CopyObject(child.gameObject, map);
                cg.transform.SetParent(t, false);
            }
            foreach (var c in go.components.Skip(1)) ComponentAdded(c);
            return go;
        }

        static readonly HashSet<string> skipOnCopy = new HashSet<string>
            { "_parent", "children", "awoken", "started", "startPending", "onEnabled", "<gameObject>k__BackingField" };

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (var type = from.GetType(); type != null && type != typeof(Object); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (type == typeof(GameObject) || skipOnCopy.Contains(f.Name)) continue;
                    if (!IsSerialized(f) && type.Assembly != typeof(Engine).Assembly) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
        }

        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case Array a:
                {
                    var copy = (Array)a.Clone();
                    for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                    return copy;
                }
                case IList list when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                {
                    var copy = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var item in list) copy.Add(CopyValue(item, map));
                    return copy;
                }
                default:
                    var type = v.GetType();
                    if (type.IsClass && type != typeof(string) && type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type)
                        && type.GetConstructor(Type.EmptyTypes) != null)
                    {
                        var copy = Activator.CreateInstance(type);
                        CopyFields(v, copy, map);
                        return copy;
                    }
                    return v;
            }
        }

        // ----- scene deserializer -----
        /// <summary>
        /// Gives every serialized UnityEngine.Object field that the loader left null a blank object, as
        /// Unity's deserializer finds one in the scene: a child GameObject holding the component, or the
        /// scene's existing instance of a script type. Null strings, arrays, lists and [Serializable]
        /// classes get empty ones (Empty).
        /// </summary>
        internal static void FillSerializedFields(IEnumerable<GameObject> created)
        {
            var work = new Queue<Component>(created.SelectMany(g => g.components).OfType<MonoBehaviour>());
            while (work.Count > 0)
            {
                var c = work.Dequeue();
                for (var type = c.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
                    foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // The engine's own components only have their references to other components wired.
                        if (type.Assembly == typeof(Engine).Assembly && !typeof(Component).IsAssignableFrom(f.FieldType)) continue;
                        if (!IsSerialized(f)) continue;
                        var value = f.GetValue(c);
                        var ft = f.FieldType;
                        if (value == null && !typeof(Object).IsAssignableFrom(ft)) f.SetValue(c, Empty(ft, 0));
                        if (value != null || !typeof(Object).IsAssignableFrom(ft) || ft.IsAbstract) continue;
                        f.SetValue(c, Blank(ft, f.Name, c.transform, work));
                    }
            }
        }

        /// <summary>
        /// What the serializer leaves in a field that the scene does not set: an empty string, array or
        /// list, or an instance of a [Serializable] class (a UnityEvent among them) whose fields are
        /// filled the same way, down to Unity's depth of 10; null for anything else.
        /// </summary>
        static object Empty(Type ft, int depth)
        {
            if (ft == typeof(string)) return "";
            if (ft.IsArray) return Array.CreateInstance(ft.GetElementType(), 0);
            if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(ft);
            if (depth > 10 || !ft.IsClass || ft.IsAbstract || !ft.IsSerializable || ft.Namespace?.StartsWith("System") == true || ft.GetConstructor(Type.EmptyTypes) == null) return null;
            var value = Activator.CreateInstance(ft);
            foreach (var f in ft.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(IsSerialized))
                if (f.GetValue(value) == null && !typeof(Object).IsAssignableFrom(f.FieldType)) f.SetValue(value, Empty(f.FieldType, depth + 1));
            return value;
        }

        /// <summary>Places a script on a new object of the current scene, as a scene author would.</summary>
        public static Component Place(Type type)
        {
            loading = true;
            var go = new GameObject(type.Name);
            var c = go.AddComponent(type);
            FillSerializedFields(new[] { go });
            EndLoad();
            return c;
        }

        static Object Blank(Type type, string name, Transform parent, Queue<Component> work)
        {
            if (type == typeof(Object)) return null;
            if (typeof(MonoBehaviour).IsAssignableFrom(type) && type.Assembly != typeof(Engine).Assembly)
            {
                var existing = objects.SelectMany(g => g.components).FirstOrDefault(x => !x.destroyed && type.IsInstanceOfType(x));
                if (existing != null) return existing;
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = new GameObject(name);
                go.transform.SetParent(parent, false);
                if (type == typeof(GameObject)) return go;
                if (typeof(Transform).IsAssignableFrom(type)) return type == typeof(RectTransform) ? go.RectTransform() : go.transform;
                var comp = go.AddComponent(type);
                if (comp is MonoBehaviour) work.Enqueue(comp);
                return comp;
            }
            var blank = (Object)Activator.CreateInstance(type, true);
            blank.name = name;
            return blank;
        }
    }
}
