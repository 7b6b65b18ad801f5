// Stand-in for UniRx's Observable operators, Subscribe/AddTo, frame observables and Unity extensions (not UniRx's code): operators handed to System.Reactive.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;
using UniRx.Triggers;
using Rx = System.Reactive.Linq.Observable;
using RxDisposable = System.Reactive.Disposables.Disposable;

namespace UniRx
{
    public static class Observable
    {
        public static IObservable<TSource> Where<TSource>(this IObservable<TSource> source, Func<TSource, bool> predicate) => Rx.Where(source, predicate);

        public static IObservable<TResult> Select<TSource, TResult>(this IObservable<TSource> source, Func<TSource, TResult> selector) => Rx.Select(source, selector);

        public static IObservable<T> DistinctUntilChanged<T>(this IObservable<T> source) => Rx.DistinctUntilChanged(source);

        public static IObservable<T> DistinctUntilChanged<T, TKey>(this IObservable<T> source, Func<T, TKey> keySelector) => Rx.DistinctUntilChanged(source, keySelector);

        public static IObservable<T> Take<T>(this IObservable<T> source, int count) => Rx.Take(source, count);

        public static IObservable<TResult> CombineLatest<TLeft, TRight, TResult>(this IObservable<TLeft> left, IObservable<TRight> right, Func<TLeft, TRight, TResult> selector)
            => Rx.CombineLatest(left, right, selector);

        /// <summary>The property's later changes only, without the value it publishes on subscribe.</summary>
        public static IObservable<T> SkipLatestValueOnSubscribe<T>(this IReadOnlyReactiveProperty<T> source)
        {
            if (source is ReactiveProperty<T> rp) return Rx.Create<T>(o => rp.SubscribeChanges(o));
            return Rx.Skip(source, 1);
        }

        /// <summary>Publishes the frame count once a frame (on the frame loop) while subscribed.</summary>
        public static IObservable<long> EveryUpdate()
            => Rx.Create<long>(observer =>
            {
                bool stopped = false;
                FrameLoop.Add(() =>
                {
                    if (stopped) return false;
                    // UniRx's EveryUpdate publishes a count that starts at 0 for each subscription
                    // and grows by one a frame. This stub publishes EngineLoop.FrameCount instead,
                    // so values depend on the current frame and not on when the subscription
                    // began.
                    observer.OnNext(EngineLoop.FrameCount);
                    return !stopped;
                });
                return RxDisposable.Create(() => stopped = true);
            });
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
            => source.Subscribe(new ActionObserver<T>(onNext, null, null));



        sealed class ActionObserver<T> : IObserver<T>
        {
            readonly Action<T> onNext;
            readonly Action<Exception> onError;
            readonly Action onCompleted;
            internal ActionObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted) { this.onNext = onNext; this.onError = onError; this.onCompleted = onCompleted; }
            public void OnNext(T value) => onNext?.Invoke(value);
            public void OnError(Exception error) { if (onError != null) onError(error); else throw error; }
            public void OnCompleted() => onCompleted?.Invoke();
        }
    }

    public static class Disposable
    {
        /// <summary>Runs the action on the first Dispose only.</summary>
        public static IDisposable Create(Action disposeAction) => RxDisposable.Create(disposeAction);
    }

    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, ICollection<IDisposable> container) where T : IDisposable
        {
            container.Add(disposable);
            return disposable;
        }

        /// <summary>Disposes it when the component's GameObject is destroyed (at once if it already is).</summary>
        public static T AddTo<T>(this T disposable, Component gameObjectComponent) where T : IDisposable
        {
            if (gameObjectComponent == null) { disposable.Dispose(); return disposable; }
            return AddTo(disposable, gameObjectComponent.gameObject);
        }

        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            if (gameObject == null) { disposable.Dispose(); return disposable; }
            // UniRx also watches a trigger added to a GameObject that was never active, because
            // Unity calls no OnDestroy on such an object. This stub adds no such watch, so a
            // disposable tied to that object is not disposed when it is destroyed.
            ObservableDestroyTrigger trigger = ObservableTriggerExtensions.GetOrAdd<ObservableDestroyTrigger>(gameObject);
            trigger.AddDisposableOnDestroy(disposable);
            return disposable;
        }
    }

    public static class ObserveExtensions
    {
        /// <summary>Publishes the selected value now and then on each frame it differs; completes when a Unity source is destroyed.</summary>
        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> propertySelector, FrameCountType frameCountType = FrameCountType.Update, bool fastDestroyCheck = false)
            where TSource : class
        {
            IEqualityComparer<TProperty> comparer = EqualityComparer<TProperty>.Default;
            // frameCountType and fastDestroyCheck are ignored here, and every check runs on the
            // frame loop. In UniRx, FixedUpdate or EndOfFrame polling is used when asked.
            return Rx.Create<TProperty>(observer =>
            {
                bool stopped = false;
                UnityEngine.Object unitySource = source as UnityEngine.Object;
                bool Dead() => source == null || !ReferenceEquals(unitySource, null) && unitySource == null;
                if (Dead()) { observer.OnCompleted(); return RxDisposable.Empty; }
                TProperty last = propertySelector(source);
                observer.OnNext(last);
                FrameLoop.Add(() =>
                {
                    if (stopped) return false;
                    if (Dead()) { observer.OnCompleted(); return false; }
                    TProperty now = propertySelector(source);
                    if (!comparer.Equals(last, now))
                    {
                        last = now;
                        observer.OnNext(now);
                    }
                    return !stopped;
                });
                return RxDisposable.Create(() => stopped = true);
            });
        }
    }

    public static class UnityUIComponentExtensions
    {
        /// <summary>The slider's value now, then each change.</summary>
        public static IObservable<float> OnValueChangedAsObservable(this Slider slider)
            => Rx.Create<float>(observer =>
            {
                observer.OnNext(slider.value);
                UnityEngine.Events.UnityAction<float> call = observer.OnNext;
                slider.onValueChanged.AddListener(call);
                return RxDisposable.Create(() => slider.onValueChanged.RemoveListener(call));
            });
    }

    public static class CoroutineAsyncExtensions
    {
        /// <summary>Lets `await StartCoroutine(...)` resume when the coroutine ends.</summary>
        public static CoroutineAwaiter GetAwaiter(this Coroutine coroutine) => new CoroutineAwaiter(coroutine);
    }

    public readonly struct CoroutineAwaiter : ICriticalNotifyCompletion
    {
        readonly Coroutine coroutine;
        internal CoroutineAwaiter(Coroutine coroutine) { this.coroutine = coroutine; }
        public bool IsCompleted => coroutine == null || coroutine.isDone;
        public void GetResult() { }
        public void OnCompleted(Action continuation)
        {
            if (IsCompleted) continuation();
            else coroutine.Finished += continuation;
        }
        public void UnsafeOnCompleted(Action continuation) => OnCompleted(continuation);
    }

    /// <summary>Runs UniRx's per-frame work on the same frame-loop tick as UniTask.</summary>
    internal static class FrameLoop
    {
        internal static void Add(Func<bool> item) => Cysharp.Threading.Tasks.FrameRunner.Add(item);
    }
}
