// Stand-in for Unity's player loop (not Unity's code): the host calls PlayerLoopDriver.RunFrame once per
// frame. It raises the MonoBehaviour messages (private methods found by reflection, OnGUI once), steps coroutines,
// drains a single-threaded SynchronizationContext so awaits resume on the loop thread, runs the UI
// scheduler and applies Destroy at the end of the frame. Also Time, Awaitable and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    // Awaits resume through the SynchronizationContext current at the await (the loop's on the loop thread).
    public class Awaitable
    {
        readonly Task task;
        internal Awaitable(Task task) { this.task = task; }

        public static Awaitable WaitForSecondsAsync(float seconds) => new Awaitable(PlayerLoopDriver.Delay(seconds));
        public Awaiter GetAwaiter() => new Awaiter(task);

        public readonly struct Awaiter : INotifyCompletion
        {
            readonly Task task;
            internal Awaiter(Task task) { this.task = task; }
            public bool IsCompleted => task.IsCompleted;
            public void OnCompleted(Action continuation) => task.ConfigureAwait(true).GetAwaiter().OnCompleted(continuation);
            public void GetResult() => task.GetAwaiter().GetResult();
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Task work = Task.CompletedTask;
        public bool isDone { get; private set; }
        internal void Finish() => isDone = true;
    }

    public static class AsyncOperationAwaitableExtensions
    {
        public static Awaitable.Awaiter GetAwaiter(this AsyncOperation operation) => new Awaitable(operation.work).GetAwaiter();
    }

    // The loop thread's SynchronizationContext: posts queue up and run when the loop drains them.
    internal sealed class MainThreadContext : SynchronizationContext
    {
        readonly ConcurrentQueue<(SendOrPostCallback callback, object state)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();
        internal int threadId = -1;

        public override void Post(SendOrPostCallback d, object state) => queue.Enqueue((d, state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Environment.CurrentManagedThreadId == threadId) { d(state); return; }
            using var done = new ManualResetEventSlim();
            Exception error = null;
            Post(_ => { try { d(state); } catch (Exception e) { error = e; } finally { done.Set(); } }, null);
            done.Wait();
            if (error != null) throw new TargetInvocationException(error);
        }

        public override SynchronizationContext CreateCopy() => this;

        internal void Drain()
        {
            for (int n = queue.Count; n > 0 && queue.TryDequeue(out var item); n--)
            {
                try { item.callback(item.state); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    public static class PlayerLoopDriver
    {
        internal static readonly Stopwatch Clock = Stopwatch.StartNew();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<(float due, TaskCompletionSource<bool> done)> timers = new List<(float, TaskCompletionSource<bool>)>();
        static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static double lastFrameReal;

        internal static MainThreadContext Context { get; } = new MainThreadContext();

        static PlayerLoopDriver()
        {
            TaskScheduler.UnobservedTaskException += (_, e) => { Debug.LogException(e.Exception); e.SetObserved(); };
        }

        // One frame. deltaSeconds < 0 takes the real time elapsed since the previous frame.
        public static void RunFrame(float deltaSeconds = -1f)
        {
            double now = Clock.Elapsed.TotalSeconds;
            float dt = deltaSeconds >= 0f ? deltaSeconds : Time.frameCount == 0 ? 0f : (float)(now - lastFrameReal);
            lastFrameReal = now;
            OnLoopThread(() =>
            {
                Time.frameCount++;
                // Like Unity's maximum delta time: a long stall advances game time by at most 1/3 s.
                Time.deltaTime = Math.Min(dt, 1f / 3f);
                Time.time += Time.deltaTime;
                Time.unscaledTime += dt;
                InputSystem.InputSystem.Update();
                Context.Drain();
                CompleteOperationsAndTimers();
                StartPending();
                // Only Update, LateUpdate and OnGUI are raised each frame here. Unity also runs
                // FixedUpdate on its fixed timestep, and this loop never calls it.
                foreach (MonoBehaviour b in Running()) Send(b, "Update");
                StepCoroutines();
                Context.Drain();
                UIElements.Scheduler.Tick((long)(Time.unscaledTime * 1000));
                foreach (MonoBehaviour b in Running()) Send(b, "LateUpdate");
                IMGUIInput.BeginPass();
                // Unity calls OnGUI several times a frame, once per IMGUI event such as layout,
                // repaint and input. Here it gets one pass, and that pass answers the captions the
                // host queued with IMGUIInput.Click.
                foreach (MonoBehaviour b in Running()) Send(b, "OnGUI");
                FlushDestroyed();
            });
        }

        public static void RaisePause(bool paused) => OnLoopThread(() => Broadcast("OnApplicationPause", paused));
        public static void RaiseFocus(bool focused) => OnLoopThread(() => Broadcast("OnApplicationFocus", focused));

        // OnApplicationQuit on every behaviour, then every object is destroyed (OnDestroy); prefs are written.
        public static void Quit() => OnLoopThread(() =>
        {
            Broadcast("OnApplicationQuit");
            foreach (GameObject go in GameObject.Live.ToArray()) DestroyNow(go);
            Context.Drain();
            coroutines.Clear();
            UIElements.Scheduler.Clear();
            lock (timers) timers.Clear();
            lock (operations) operations.Clear();
            // The next run in this process starts as a fresh player: prefs read again from disk, no location fix.
            PlayerPrefs.Unload();
            Input.location.ClearFix();
        });

        // Runs host work (UI input) as part of the loop: on its SynchronizationContext, exceptions logged.
        public static void Run(Action body) => OnLoopThread(() => { try { body(); } catch (Exception e) { Debug.LogException(e); } });

        static void OnLoopThread(Action body)
        {
            SynchronizationContext previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(Context);
            Context.threadId = Environment.CurrentManagedThreadId;
            try { body(); }
            finally { SynchronizationContext.SetSynchronizationContext(previous); }
        }

        static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.IsAlive) Send(b, message, args);
        }

        static IEnumerable<MonoBehaviour> Running() => behaviours.ToArray().Where(b => b.started && b.isActiveAndEnabled);

        internal static void Register(MonoBehaviour b) => behaviours.Add(b);

        static void StartPending()
        {
            while (true)
            {
                MonoBehaviour[] pending = behaviours.Where(b => !b.started && b.isActiveAndEnabled).ToArray();
                if (pending.Length == 0) return;
                foreach (MonoBehaviour b in pending)
                {
                    b.started = true;
                    if (Send(b, "Start") is IEnumerator routine) StartCoroutine(b, routine);
                }
            }
        }

        static object Send(MonoBehaviour target, string message, params object[] args)
        {
            MethodInfo method = Find(target.GetType(), message, args.Length);
            if (method == null) return null;
            try { return method.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        /// <summary>
        /// The method is matched by name and parameter count only, and parameter types are never
        /// compared. An overload with the same count but other types can therefore be chosen, which
        /// Unity's message lookup would not do.
        /// </summary>
        static MethodInfo Find(Type type, string message, int arity)
        {
            if (messages.TryGetValue((type, message), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == arity);
            return messages[(type, message)] = found;
        }

        internal static Task Delay(float seconds)
        {
            // Off the loop's context this waits real time through Task.Delay. On the loop it waits
            // scaled game time (Time.time), so the two calls can take very different spans for the
            // same argument. Unity counts game time in both cases.
            if (SynchronizationContext.Current != Context) return Task.Delay(TimeSpan.FromSeconds(Math.Max(0f, seconds)));
            var done = new TaskCompletionSource<bool>();
            lock (timers) timers.Add((Time.time + seconds, done));
            return done.Task;
        }

        internal static void Track(AsyncOperation operation)
        {
            lock (operations) operations.Add(operation);
        }

        static void CompleteOperationsAndTimers()
        {
            AsyncOperation[] finished;
            lock (operations)
            {
                finished = operations.Where(o => o.work.IsCompleted).ToArray();
                operations.RemoveAll(o => o.work.IsCompleted);
            }
            foreach (AsyncOperation o in finished) o.Finish();
            (float due, TaskCompletionSource<bool> done)[] due;
            lock (timers)
            {
                due = timers.Where(t => t.due <= Time.time).ToArray();
                timers.RemoveAll(t => t.due <= Time.time);
            }
            foreach (var t in due) t.done.TrySetResult(true);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            if (routine == null) { co.done = true; return co; }
            co.stack.Push(routine);
            Advance(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines) if (co.owner == (object)owner) co.stopped = true;
        }

        static void StepCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.stopped || !co.owner.IsAlive || !co.owner.gameObject.activeInHierarchy) co.done = true;
                else if (Ready(co.waitingOn) && (co.waitingOn != null || Time.frameCount > co.yieldFrame)) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        /// <summary>
        /// Any other non-null yield, such as an int, counts as ready at once. A routine that yields
        /// one during Update is therefore resumed in the same frame's coroutine step, while Unity
        /// treats an unrecognised yield value like null and waits one frame.
        /// </summary>
        static bool Ready(object waitingOn) => waitingOn switch
        {
            WaitForSeconds w => Time.time >= w.until,
            CustomYieldInstruction c => !c.keepWaiting,
            AsyncOperation o => o.isDone,
            Coroutine c => c.done,
            _ => true,
        };

        static void Advance(Coroutine co)
        {
            while (co.stack.Count > 0 && !co.stopped)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); break; }
                if (!moved) { co.stack.Pop(); continue; }
                object yielded = top.Current;
                if (yielded is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitingOn = yielded;
                co.yieldFrame = Time.frameCount;
                return;
            }
            co.done = true;
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        static void FlushDestroyed()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                    foreach (Component c in go.components.ToArray()) DestroyComponent(c);
                    go.destroyed = true;
                    go.transform.SetParent(null, false);
                    GameObject.Live.Remove(go);
                    break;
                // Destroying a Transform here destroys its whole GameObject. Unity refuses to
                // destroy a Transform component and logs an error instead.
                case Transform t:
                    DestroyNow(t.gameObject);
                    break;
                case Component c:
                    DestroyComponent(c);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour b)
            {
                StopCoroutines(b);
                Send(b, "OnDestroy");
                behaviours.Remove(b);
            }
            c.OnRemoved();
            c.destroyed = true;
            if (!(c is Transform)) c.gameObject.components.Remove(c);
        }
    }
}
