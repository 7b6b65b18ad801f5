// Stand-in for Cysharp UniTask's UniTask/UniTask<T>/UniTaskVoid and factories (not UniTask's code): promises completed on the frame loop, no threads.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;
using Cysharp.Threading.Tasks.CompilerServices;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    public enum PlayerLoopTiming { Initialization, EarlyUpdate, FixedUpdate, PreUpdate, Update }

    public enum UniTaskStatus { Pending, Succeeded, Faulted, Canceled }

    /// <summary>The state behind a UniTask: completes once, then runs its continuations right away on the completing (main) thread.</summary>
    internal class Promise
    {
        internal UniTaskStatus status;
        ExceptionDispatchInfo error;
        List<Action> continuations;

        internal bool IsCompleted => status != UniTaskStatus.Pending;

        internal bool TrySetResultCore()
        {
            if (status != UniTaskStatus.Pending) return false;
            status = UniTaskStatus.Succeeded;
            RunContinuations();
            return true;
        }

        internal bool TrySetException(Exception e)
        {
            if (status != UniTaskStatus.Pending) return false;
            if (e is OperationCanceledException) { status = UniTaskStatus.Canceled; error = ExceptionDispatchInfo.Capture(e); }
            else { status = UniTaskStatus.Faulted; error = ExceptionDispatchInfo.Capture(e); }
            RunContinuations();
            return true;
        }

        internal bool TrySetCanceled(CancellationToken token = default) => TrySetException(new OperationCanceledException(token));

        internal void OnCompleted(Action continuation)
        {
            if (status != UniTaskStatus.Pending) { continuation(); return; }
            (continuations ??= new List<Action>()).Add(continuation);
        }

        internal void ThrowIfFailed() => error?.Throw();

        internal Exception Error => error?.SourceException;

        void RunContinuations()
        {
            var list = continuations;
            continuations = null;
            if (list == null) return;
            foreach (Action a in list) a();
        }
    }

    internal sealed class Promise<T> : Promise
    {
        internal T result;
        internal bool TrySetResult(T value)
        {
            if (IsCompleted) return false;
            result = value;
            return TrySetResultCore();
        }
    }

    /// <summary>Frame-loop work for UniTask and UniRx: each item runs once a frame on EngineLoop.TaskUpdate until it returns false.</summary>
    internal static class FrameRunner
    {
        static readonly List<Func<bool>> items = new List<Func<bool>>();
        static bool hooked;

        internal static void Add(Func<bool> item)
        {
            if (!hooked) { hooked = true; EngineLoop.TaskUpdate += Run; EngineLoop.Resetting += items.Clear; }
            items.Add(item);
        }

        static void Run()
        {
            Func<bool>[] now = items.ToArray();
            items.Clear();
            var keep = new List<Func<bool>>();
            foreach (Func<bool> f in now)
            {
                bool again;
                try { again = f(); }
                catch (Exception e) { Debug.LogException(e); again = false; }
                if (again) keep.Add(f);
            }
            items.InsertRange(0, keep);
        }
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder))]
    public readonly struct UniTask
    {
        internal readonly Promise source;

        internal UniTask(Promise source) { this.source = source; }

        public static readonly UniTask CompletedTask = default;

        public UniTaskStatus Status => source == null ? UniTaskStatus.Succeeded : source.status;

        public Awaiter GetAwaiter() => new Awaiter(source);

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            readonly Promise source;
            internal Awaiter(Promise source) { this.source = source; }
            public bool IsCompleted => source == null || source.IsCompleted;
            public void GetResult() => source?.ThrowIfFailed();
            public void OnCompleted(Action continuation) { if (source == null) continuation(); else source.OnCompleted(continuation); }
            public void UnsafeOnCompleted(Action continuation) => OnCompleted(continuation);
        }

        // ---- factories ----

        public static UniTask Delay(int millisecondsDelay, bool ignoreTimeScale = false, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
            => Delay(TimeSpan.FromMilliseconds(millisecondsDelay), ignoreTimeScale, delayTiming, cancellationToken);

        /// <summary>Completes after the given engine time (Time.deltaTime, or Time.unscaledDeltaTime when ignoreTimeScale) has passed.</summary>
        public static UniTask Delay(TimeSpan delayTimeSpan, bool ignoreTimeScale = false, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            var p = new Promise();
            if (cancellationToken.IsCancellationRequested) { p.TrySetCanceled(cancellationToken); return new UniTask(p); }
            float wait = (float)delayTimeSpan.TotalSeconds;
            float elapsed = 0f;
            int startFrame = EngineLoop.FrameCount;
            // delayTiming is ignored and the countdown always runs on the frame-loop tick. UniTask
            // instead runs it on the chosen player-loop timing.
            FrameRunner.Add(() =>
            {
                if (p.IsCompleted) return false;
                if (cancellationToken.IsCancellationRequested) { p.TrySetCanceled(cancellationToken); return false; }
                if (EngineLoop.FrameCount == startFrame && wait > 0f) return true;
                elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                if (elapsed < wait) return true;
                p.TrySetResultCore();
                return false;
            });
            return new UniTask(p);
        }

        public static YieldAwaitable Yield() => new YieldAwaitable(default);

        public static YieldAwaitable Yield(CancellationToken cancellationToken) => new YieldAwaitable(cancellationToken);

        /// <summary>Completes on the first frame the predicate is false (at once if it already is).</summary>
        public static UniTask WaitWhile(Func<bool> predicate, PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            // UniTask checks an already-cancelled token first, then evaluates the predicate only
            // on the player loop, never during this call. This stub calls the predicate at once
            // and completes synchronously when it is false, even if the token is cancelled. A
            // predicate that throws here throws to the caller instead of faulting the task.
            if (!predicate()) return CompletedTask;
            var p = new Promise();
            FrameRunner.Add(() =>
            {
                if (cancellationToken.IsCancellationRequested) { p.TrySetCanceled(cancellationToken); return false; }
                bool wait;
                try { wait = predicate(); }
                catch (Exception e) { p.TrySetException(e); return false; }
                if (wait) return true;
                p.TrySetResultCore();
                return false;
            });
            return new UniTask(p);
        }

        public static UniTask WhenAll(params UniTask[] tasks)
        {
            var p = new Promise();
            int left = tasks.Length;
            if (left == 0) return CompletedTask;
            foreach (UniTask t in tasks)
            {
                Promise s = t.source;
                void Done()
                {
                    if (s != null && s.Error != null) { p.TrySetException(s.Error); return; }
                    if (--left == 0) p.TrySetResultCore();
                }
                if (s == null) Done(); else s.OnCompleted(Done);
            }
            return new UniTask(p);
        }

        public static UniTask Create(Func<UniTask> factory) => factory();

        public static void Void(Func<UniTaskVoid> asyncAction) => asyncAction();

        /// <summary>A coroutine that waits (a frame at a time) for this task and rethrows its failure.</summary>
        public System.Collections.IEnumerator ToCoroutine()
        {
            Promise s = source;
            while (s != null && !s.IsCompleted) yield return null;
            s?.ThrowIfFailed();
        }

        /// <summary>Runs to completion unobserved; a failure is logged.</summary>
        public void Forget()
        {
            Promise s = source;
            if (s == null) return;
            s.OnCompleted(() => { if (s.status == UniTaskStatus.Faulted) Debug.LogException(s.Error); });
        }
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder<>))]
    public readonly struct UniTask<T>
    {
        internal readonly Promise<T> source;
        readonly T result;

        internal UniTask(Promise<T> source) { this.source = source; result = default; }


        public Awaiter GetAwaiter() => new Awaiter(this);


        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            readonly UniTask<T> task;
            internal Awaiter(UniTask<T> task) { this.task = task; }
            public bool IsCompleted => task.source == null || task.source.IsCompleted;
            public T GetResult()
            {
                if (task.source == null) return task.result;
                task.source.ThrowIfFailed();
                return task.source.result;
            }
            public void OnCompleted(Action continuation) { if (task.source == null) continuation(); else task.source.OnCompleted(continuation); }
            public void UnsafeOnCompleted(Action continuation) => OnCompleted(continuation);
        }
    }

    /// <summary>A fire-and-forget async method: UniTask.Void's lambdas return this.</summary>
    [AsyncMethodBuilder(typeof(AsyncUniTaskVoidMethodBuilder))]
    public readonly struct UniTaskVoid
    {
    }

    public readonly struct YieldAwaitable
    {
        readonly CancellationToken cancellationToken;
        internal YieldAwaitable(CancellationToken token) { cancellationToken = token; }

        public Awaiter GetAwaiter() => new Awaiter(cancellationToken);

        /// <summary>Resumes on the next frame-loop task tick; throws OperationCanceledException if cancelled by then.</summary>
        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            readonly CancellationToken cancellationToken;
            internal Awaiter(CancellationToken token) { cancellationToken = token; }
            public bool IsCompleted => false;
            public void GetResult() => cancellationToken.ThrowIfCancellationRequested();
            public void OnCompleted(Action continuation) => FrameRunner.Add(() => { continuation(); return false; });
            public void UnsafeOnCompleted(Action continuation) => OnCompleted(continuation);
        }
    }

    public class UniTaskCompletionSource
    {
        readonly Promise promise = new Promise();
        public UniTask Task => new UniTask(promise);
        public bool TrySetResult() => promise.TrySetResultCore();
    }
}
