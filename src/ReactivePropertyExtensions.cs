using System;
using UniRx;

/// <summary>Helpers for UniRx reactive properties.</summary>
public static class ReactivePropertyExtensions
{
    /// <summary>
    /// Emits (old value, new value) on every change of the property. The value the property holds
    /// when subscribed is not emitted; it only becomes the first old value.
    /// </summary>
    public static IObservable<Tuple<T, T>> AsOldAndNew<T>(this IReadOnlyReactiveProperty<T> source)
    {
        return new OldAndNewObservable<T>(source);
    }

    private class OldAndNewObservable<T> : IObservable<Tuple<T, T>>
    {
        private readonly IReadOnlyReactiveProperty<T> _source;

        public OldAndNewObservable(IReadOnlyReactiveProperty<T> source)
        {
            _source = source;
        }

        public IDisposable Subscribe(IObserver<Tuple<T, T>> observer)
        {
            return _source.Subscribe(new OldAndNewObserver<T>(_source.Value, observer));
        }
    }

    private class OldAndNewObserver<T> : IObserver<T>
    {
        private readonly IObserver<Tuple<T, T>> _observer;
        private T _old;
        private bool _first = true;

        public OldAndNewObserver(T current, IObserver<Tuple<T, T>> observer)
        {
            _old = current;
            _observer = observer;
        }

        public void OnNext(T value)
        {
            // A reactive property pushes its current value on subscribe; that one is no change.
            if (_first)
            {
                _first = false;
                _old = value;
                return;
            }
            var pair = Tuple.Create(_old, value);
            _old = value;
            _observer.OnNext(pair);
        }

        public void OnError(Exception error)
        {
            _observer.OnError(error);
        }

        public void OnCompleted()
        {
            _observer.OnCompleted();
        }
    }
}
