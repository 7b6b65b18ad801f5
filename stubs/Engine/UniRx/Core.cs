// Stand-in for UniRx's Unit, subjects, reactive properties and disposables (not UniRx's code): wraps System.Reactive, whose names stay out of namespace UniRx.
using System;
using System.Collections;
using System.Collections.Generic;
using RxSubjects = System.Reactive.Subjects;
using RxDisposables = System.Reactive.Disposables;

namespace UniRx
{
    [Serializable]
    public struct Unit : IEquatable<Unit>
    {
        public static readonly Unit Default = new Unit();
        public bool Equals(Unit other) => true;
        public override bool Equals(object obj) => obj is Unit;
        public override int GetHashCode() => 0;
        public override string ToString() => "()";
    }

    public enum FrameCountType { Update, FixedUpdate }

    public interface ISubject<TSource, TResult> : IObserver<TSource>, IObservable<TResult> { }
    public interface ISubject<T> : ISubject<T, T>, IObserver<T>, IObservable<T> { }

    public sealed class Subject<T> : ISubject<T>, IDisposable
    {
        readonly RxSubjects.Subject<T> inner = new RxSubjects.Subject<T>();
        public void OnNext(T value) => inner.OnNext(value);
        public void OnError(Exception error) => inner.OnError(error);
        public void OnCompleted() => inner.OnCompleted();
        public IDisposable Subscribe(IObserver<T> observer) => inner.Subscribe(observer);
        public void Dispose() => inner.Dispose();
    }

    public interface IReadOnlyReactiveProperty<T> : IObservable<T>
    {
        T Value { get; }
    }

    public interface IReactiveProperty<T> : IReadOnlyReactiveProperty<T>
    {
        new T Value { get; set; }
    }

    /// <summary>A value that publishes itself to each new subscriber and then every change (equal values are not republished).</summary>
    [Serializable]
    public class ReactiveProperty<T> : IReactiveProperty<T>, IDisposable
    {
        [UnityEngine.SerializeField] T value;
        [NonSerialized] readonly RxSubjects.Subject<T> changes = new RxSubjects.Subject<T>();

        public ReactiveProperty() : this(default(T)) { }
        public ReactiveProperty(T initialValue) { value = initialValue; }

        protected virtual IEqualityComparer<T> EqualityComparer => EqualityComparer<T>.Default;

        public T Value
        {
            get => value;
            set
            {
                if (EqualityComparer.Equals(this.value, value)) return;
                this.value = value;
                changes.OnNext(value);
            }
        }


        public IDisposable Subscribe(IObserver<T> observer)
        {
            // Unlike UniRx, this still sends a subscriber that arrives after Dispose the current
            // value before completion; UniRx sends such a subscriber only OnCompleted.
            observer.OnNext(value);
            return changes.Subscribe(observer);
        }

        internal IDisposable SubscribeChanges(IObserver<T> observer) => changes.Subscribe(observer);

        public void Dispose() => changes.OnCompleted();

        public override string ToString() => value == null ? "(null)" : value.ToString();
    }

    [Serializable] public class BoolReactiveProperty : ReactiveProperty<bool> { public BoolReactiveProperty() { } public BoolReactiveProperty(bool initialValue) : base(initialValue) { } }
    [Serializable] public class IntReactiveProperty : ReactiveProperty<int> { public IntReactiveProperty() { } public IntReactiveProperty(int initialValue) : base(initialValue) { } }
    [Serializable] public class FloatReactiveProperty : ReactiveProperty<float> { public FloatReactiveProperty() { }  }
    [Serializable] public class StringReactiveProperty : ReactiveProperty<string> { public StringReactiveProperty() { }  }

    /// <summary>Disposes everything added to it, now or (if already disposed) at once on Add.</summary>
    public sealed class CompositeDisposable : ICollection<IDisposable>, IDisposable
    {
        readonly RxDisposables.CompositeDisposable inner = new RxDisposables.CompositeDisposable();
        public int Count => inner.Count;
        public bool IsReadOnly => false;
        public void Add(IDisposable item) => inner.Add(item);
        public bool Remove(IDisposable item) => inner.Remove(item);
        public void Clear() => inner.Clear();
        public bool Contains(IDisposable item) => inner.Contains(item);
        public void CopyTo(IDisposable[] array, int arrayIndex) => inner.CopyTo(array, arrayIndex);
        public IEnumerator<IDisposable> GetEnumerator() => inner.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public void Dispose() => inner.Dispose();
    }

    public sealed class SingleAssignmentDisposable : IDisposable
    {
        readonly RxDisposables.SingleAssignmentDisposable inner = new RxDisposables.SingleAssignmentDisposable();
        public IDisposable Disposable { get => inner.Disposable; set => inner.Disposable = value; }
        public void Dispose() => inner.Dispose();
    }
}
