// Replacement for the UniRx library, handed on to System.Reactive: Unit, Subject, ReactiveProperty, ReactiveCollection, ReactiveDictionary.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace UniRx
{
    [Serializable]
    public struct Unit
    {
        public static readonly Unit Default = new Unit();
        public override string ToString() => "()";
    }

    public class Subject<T> : IObservable<T>, IObserver<T>, IDisposable
    {
        readonly System.Reactive.Subjects.Subject<T> inner = new System.Reactive.Subjects.Subject<T>();
        public void OnNext(T value) => inner.OnNext(value);
        public void OnError(Exception error) => inner.OnError(error);
        public void OnCompleted() => inner.OnCompleted();
        public IDisposable Subscribe(IObserver<T> observer) => inner.Subscribe(observer);
        public void Dispose() => inner.Dispose();
    }

    // Sends its current value to each new subscriber; `Value =` notifies only on a change. The value is
    // serialized (Instantiate and JsonUtility copy it); the subscribers are not.
    [Serializable]
    public class ReactiveProperty<T> : IObservable<T>, IDisposable
    {
        [SerializeField] T value;
        [NonSerialized] Subject<T> subject;
        [NonSerialized] bool noValue;          // made from a stream that has not sent yet
        [NonSerialized] IDisposable sourceSubscription;

        public ReactiveProperty() { }

        public ReactiveProperty(T initialValue) { value = initialValue; }

        internal ReactiveProperty(IObservable<T> source)
        {
            noValue = true;
            sourceSubscription = source.Subscribe(x => Value = x, e => Subject.OnError(e));
        }

        Subject<T> Subject => subject ?? (subject = new Subject<T>());

        public T Value
        {
            get => value;
            set
            {
                if (!noValue && EqualityComparer<T>.Default.Equals(this.value, value)) return;
                SetValueAndForceNotify(value);
            }
        }

        public void SetValueAndForceNotify(T value)
        {
            this.value = value;
            noValue = false;
            subject?.OnNext(value);
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (!noValue) observer.OnNext(value);
            return Subject.Subscribe(observer);
        }

        public void Dispose()
        {
            sourceSubscription?.Dispose();
            subject?.OnCompleted();
        }

        public override string ToString() => value == null ? "null" : value.ToString();
    }

    [Serializable]
    public class IntReactiveProperty : ReactiveProperty<int>
    {
        public IntReactiveProperty() { }
        public IntReactiveProperty(int initialValue) : base(initialValue) { }
    }

    [Serializable]
    public class FloatReactiveProperty : ReactiveProperty<float>
    {
        public FloatReactiveProperty() { }
        public FloatReactiveProperty(float initialValue) : base(initialValue) { }
    }

    [Serializable]
    public class BoolReactiveProperty : ReactiveProperty<bool>
    {
        public BoolReactiveProperty() { }
        public BoolReactiveProperty(bool initialValue) : base(initialValue) { }
    }

    public struct CollectionAddEvent<T>
    {
        public int Index { get; }
        public T Value { get; }
        public CollectionAddEvent(int index, T value) { Index = index; Value = value; }
    }

    public struct CollectionRemoveEvent<T>
    {
        public int Index { get; }
        public T Value { get; }
        public CollectionRemoveEvent(int index, T value) { Index = index; Value = value; }
    }

    /// <summary>
    /// Setting an item by index sends no event in this stub, and there is no move or count stream,
    /// unlike UniRx's ReactiveCollection with its ObserveReplace, ObserveMove and
    /// ObserveCountChanged.
    /// </summary>
    public class ReactiveCollection<T> : Collection<T>
    {
        Subject<CollectionAddEvent<T>> add;
        Subject<CollectionRemoveEvent<T>> remove;
        Subject<Unit> reset;

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            add?.OnNext(new CollectionAddEvent<T>(index, item));
        }

        protected override void RemoveItem(int index)
        {
            var item = this[index];
            base.RemoveItem(index);
            remove?.OnNext(new CollectionRemoveEvent<T>(index, item));
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            reset?.OnNext(Unit.Default);
        }

        public IObservable<CollectionAddEvent<T>> ObserveAdd() => add ?? (add = new Subject<CollectionAddEvent<T>>());
        public IObservable<CollectionRemoveEvent<T>> ObserveRemove() => remove ?? (remove = new Subject<CollectionRemoveEvent<T>>());
        public IObservable<Unit> ObserveReset() => reset ?? (reset = new Subject<Unit>());
    }

    public struct DictionaryAddEvent<TKey, TValue>
    {
        public TKey Key { get; }
        public TValue Value { get; }
        public DictionaryAddEvent(TKey key, TValue value) { Key = key; Value = value; }
    }

    public struct DictionaryRemoveEvent<TKey, TValue>
    {
        public TKey Key { get; }
        public TValue Value { get; }
        public DictionaryRemoveEvent(TKey key, TValue value) { Key = key; Value = value; }
    }

    public class ReactiveDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
    {
        readonly Dictionary<TKey, TValue> inner = new Dictionary<TKey, TValue>();
        Subject<DictionaryAddEvent<TKey, TValue>> add;
        Subject<Unit> reset;

        public int Count => inner.Count;
        /// <summary>
        /// The indexer only reads and there is no Remove in this stub, unlike UniRx's
        /// ReactiveDictionary, whose indexer also sets and whose Remove reports through
        /// ObserveRemove.
        /// </summary>
        public TValue this[TKey key] => inner[key];

        public void Add(TKey key, TValue value)
        {
            inner.Add(key, value);
            add?.OnNext(new DictionaryAddEvent<TKey, TValue>(key, value));
        }

        public void Clear()
        {
            inner.Clear();
            reset?.OnNext(Unit.Default);
        }

        public bool ContainsKey(TKey key) => inner.ContainsKey(key);
        public bool TryGetValue(TKey key, out TValue value) => inner.TryGetValue(key, out value);
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => inner.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public IObservable<DictionaryAddEvent<TKey, TValue>> ObserveAdd() => add ?? (add = new Subject<DictionaryAddEvent<TKey, TValue>>());
        // No single key is ever removed, so this never sends.
        public IObservable<DictionaryRemoveEvent<TKey, TValue>> ObserveRemove() => new Subject<DictionaryRemoveEvent<TKey, TValue>>();
        public IObservable<Unit> ObserveReset() => reset ?? (reset = new Subject<Unit>());
    }
}
