// Stand-in for UniRx.Triggers (not UniRx's code): hidden components that turn Update/OnDestroy into observables.
using System;
using System.Collections.Generic;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx.Triggers
{
    /// <summary>Publishes once per Update of its GameObject.</summary>
    [DisallowMultipleComponent]
    public class ObservableUpdateTrigger : MonoBehaviour
    {
        Subject<Unit> update;

        void Update() => update?.OnNext(Unit.Default);

        public IObservable<Unit> UpdateAsObservable() => update ??= new Subject<Unit>();

        void OnDestroy() => update?.OnCompleted();
    }

    /// <summary>Publishes (and completes) when its GameObject is destroyed; disposes what AddTo gave it.</summary>
    [DisallowMultipleComponent]
    public class ObservableDestroyTrigger : MonoBehaviour
    {
        bool calledDestroy;
        Subject<Unit> onDestroy;
        readonly List<IDisposable> disposeOnDestroy = new List<IDisposable>();

        public bool IsActivated { get; private set; }

        void Awake() => IsActivated = true;

        void OnDestroy()
        {
            if (calledDestroy) return;
            calledDestroy = true;
            foreach (IDisposable d in disposeOnDestroy.ToArray()) d.Dispose();
            disposeOnDestroy.Clear();
            onDestroy?.OnNext(Unit.Default);
            onDestroy?.OnCompleted();
        }

        public IObservable<Unit> OnDestroyAsObservable()
        {
            if (calledDestroy || this == null) return Rx.Return(Unit.Default);
            return onDestroy ??= new Subject<Unit>();
        }

        public void AddDisposableOnDestroy(IDisposable disposable)
        {
            if (calledDestroy) { disposable.Dispose(); return; }
            disposeOnDestroy.Add(disposable);
        }
    }

    public static class ObservableTriggerExtensions
    {
        public static IObservable<Unit> UpdateAsObservable(this Component component)
        {
            if (component == null || component.gameObject == null) return Rx.Empty<Unit>();
            return GetOrAdd<ObservableUpdateTrigger>(component.gameObject).UpdateAsObservable();
        }

        public static IObservable<Unit> OnDestroyAsObservable(this Component component)
        {
            if (component == null || component.gameObject == null) return Rx.Return(Unit.Default);
            return GetOrAdd<ObservableDestroyTrigger>(component.gameObject).OnDestroyAsObservable();
        }

        internal static T GetOrAdd<T>(GameObject gameObject) where T : Component
        {
            T t = gameObject.GetComponent<T>();
            return t != null ? t : gameObject.AddComponent<T>();
        }
    }
}
