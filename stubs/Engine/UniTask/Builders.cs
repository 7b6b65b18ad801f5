// Stand-in for UniTask's async method builders (not UniTask's code): continuations are called directly, no SynchronizationContext.
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Cysharp.Threading.Tasks.CompilerServices
{
    /// <summary>Boxes the state machine once, on its first real await, and hands out its MoveNext.</summary>
    internal sealed class StateMachineBox<TStateMachine> where TStateMachine : IAsyncStateMachine
    {
        internal TStateMachine stateMachine;
        internal readonly Action moveNext;
        StateMachineBox() { moveNext = () => stateMachine.MoveNext(); }

        /// <summary>The builder's continuation: on the first await the box is made and its MoveNext kept in the builder's field.</summary>
        internal static Action Continuation(ref Action moveNext, ref TStateMachine stateMachine)
        {
            if (moveNext == null)
            {
                var b = new StateMachineBox<TStateMachine>();
                moveNext = b.moveNext;
                b.stateMachine = stateMachine;   // copied after the builder holds the continuation, so the copy shares it
            }
            return moveNext;
        }
    }

    public struct AsyncUniTaskMethodBuilder
    {
        Promise promise;
        Action moveNext;

        public static AsyncUniTaskMethodBuilder Create() => new AsyncUniTaskMethodBuilder { promise = new Promise() };

        public UniTask Task => new UniTask(promise);

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => stateMachine.MoveNext();

        public void SetStateMachine(IAsyncStateMachine stateMachine) { }

        public void SetResult() => promise.TrySetResultCore();

        public void SetException(Exception exception) => promise.TrySetException(exception);

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
            => awaiter.OnCompleted(StateMachineBox<TStateMachine>.Continuation(ref moveNext, ref stateMachine));

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
            => awaiter.UnsafeOnCompleted(StateMachineBox<TStateMachine>.Continuation(ref moveNext, ref stateMachine));
    }

    public struct AsyncUniTaskMethodBuilder<T>
    {
        Promise<T> promise;
        Action moveNext;

        public static AsyncUniTaskMethodBuilder<T> Create() => new AsyncUniTaskMethodBuilder<T> { promise = new Promise<T>() };

        public UniTask<T> Task => new UniTask<T>(promise);

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => stateMachine.MoveNext();

        public void SetStateMachine(IAsyncStateMachine stateMachine) { }

        public void SetResult(T result) => promise.TrySetResult(result);

        public void SetException(Exception exception) => promise.TrySetException(exception);

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
            => awaiter.OnCompleted(StateMachineBox<TStateMachine>.Continuation(ref moveNext, ref stateMachine));

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
            => awaiter.UnsafeOnCompleted(StateMachineBox<TStateMachine>.Continuation(ref moveNext, ref stateMachine));
    }

    /// <summary>Builder of UniTaskVoid methods: nothing awaits them, so a failure is logged.</summary>
    public struct AsyncUniTaskVoidMethodBuilder
    {
        Action moveNext;

        public static AsyncUniTaskVoidMethodBuilder Create() => default;

        public UniTaskVoid Task => default;

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => stateMachine.MoveNext();

        public void SetStateMachine(IAsyncStateMachine stateMachine) { }

        public void SetResult() { }

        public void SetException(Exception exception)
        {
            // This always logs with Debug.LogException. UniTask hands the exception to
            // UniTaskScheduler, whose UnobservedTaskException handler or log type can change that.
            if (!(exception is OperationCanceledException)) Debug.LogException(exception);
        }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
            => awaiter.OnCompleted(StateMachineBox<TStateMachine>.Continuation(ref moveNext, ref stateMachine));

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
            => awaiter.UnsafeOnCompleted(StateMachineBox<TStateMachine>.Continuation(ref moveNext, ref stateMachine));
    }
}
