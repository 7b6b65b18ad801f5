// Stand-in for UniTask's Unity/Addressables/Observable/IEnumerator await extensions (not UniTask's code): all polled on the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace Cysharp.Threading.Tasks
{
    public static class UniTaskExtensions
    {
        /// <summary>A token cancelled when the task ends (either way).</summary>
        public static CancellationToken ToCancellationToken<T>(this UniTask<T> task)
        {
            var cts = new CancellationTokenSource();
            if (task.source == null) { cts.Cancel(); return cts.Token; }
            task.source.OnCompleted(cts.Cancel);
            return cts.Token;
        }
    }


    public static class AddressablesAsyncExtensions
    {
        /// <summary>Completes with the handle's Result when its load is done; a failed load throws its exception.</summary>
        public static UniTask<T> ToUniTask<T>(this AsyncOperationHandle<T> handle)
        {
            var p = new Promise<T>();
            void Finish(AsyncOperationHandle<T> h)
            {
                if (h.Status == AsyncOperationStatus.Failed) p.TrySetException(h.OperationException ?? new Exception("Addressables load failed"));
                else p.TrySetResult(h.Result);
            }
            if (handle.IsDone) Finish(handle);
            else handle.Completed += Finish;
            return new UniTask<T>(p);
        }
    }

    public static class UniTaskObservableExtensions
    {
        /// <summary>Completes with the observable's last value when it completes (its first value if useFirstValue).</summary>
        public static UniTask<T> ToUniTask<T>(this IObservable<T> source, bool useFirstValue = false, CancellationToken cancellationToken = default)
        {
            var p = new Promise<T>();
            var observer = new LastValueObserver<T>(p, useFirstValue);
            IDisposable subscription = source.Subscribe(observer);
            observer.subscription = subscription;
            if (p.IsCompleted) subscription.Dispose();
            if (cancellationToken.CanBeCanceled) cancellationToken.Register(() => { subscription.Dispose(); p.TrySetCanceled(cancellationToken); });
            return new UniTask<T>(p);
        }

        sealed class LastValueObserver<T> : IObserver<T>
        {
            readonly Promise<T> promise;
            readonly bool useFirstValue;
            bool hasValue;
            T last;
            internal IDisposable subscription;
            internal LastValueObserver(Promise<T> promise, bool useFirstValue) { this.promise = promise; this.useFirstValue = useFirstValue; }

            public void OnNext(T value)
            {
                if (useFirstValue)
                {
                    promise.TrySetResult(value);
                    subscription?.Dispose();
                    return;
                }
                hasValue = true;
                last = value;
            }

            public void OnError(Exception error) => promise.TrySetException(error);

            public void OnCompleted()
            {
                // An empty sequence with useFirstValue set completes here with default(T). UniTask
                // instead fails that case with InvalidOperationException, as the branch below does
                // when useFirstValue is not set.
                if (hasValue || useFirstValue) promise.TrySetResult(last);
                else promise.TrySetException(new InvalidOperationException("Sequence contains no elements"));
            }
        }
    }

    public static class EnumeratorAsyncExtensions
    {
        /// <summary>Runs the enumerator as a coroutine on the frame loop (nested IEnumerators, WaitForSeconds, yield instructions) and awaits its end.</summary>
        public static UniTask.Awaiter GetAwaiter<T>(this T enumerator) where T : IEnumerator => ToUniTask(enumerator).GetAwaiter();

        public static UniTask ToUniTask(this IEnumerator enumerator)
        {
            var p = new Promise();
            var stack = new Stack<IEnumerator>();
            stack.Push(enumerator);
            object waitFor = null;
            float resumeAt = 0f;
            bool Step()
            {
                switch (waitFor)
                {
                    case WaitForSeconds _ when Time.time < resumeAt: return true;
                    case CustomYieldInstruction c when c.keepWaiting: return true;
                    case Coroutine co when !co.isDone: return true;
                    case AsyncOperation op when !op.isDone: return true;
                }
                waitFor = null;
                while (stack.Count > 0)
                {
                    IEnumerator top = stack.Peek();
                    bool more;
                    try { more = top.MoveNext(); }
                    catch (Exception e) { p.TrySetException(e); return false; }
                    if (!more) { stack.Pop(); continue; }
                    object y = top.Current;
                    if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { stack.Push(nested); continue; }
                    waitFor = y;
                    if (y is WaitForSeconds ws) resumeAt = Time.time + ws.m_Seconds;
                    return true;
                }
                p.TrySetResultCore();
                return false;
            }
            if (Step()) FrameRunner.Add(Step);
            return new UniTask(p);
        }
    }
}
