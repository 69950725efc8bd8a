// Replacement for the UniRx library, handed on to System.Reactive: CompositeDisposable, Disposable, MessageBroker, ObservableWWW, and the UniRx.Triggers / UniRx.Async namespaces.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    // Clear disposes the items and stays usable; after Dispose, added items are disposed at once.
    public class CompositeDisposable : ICollection<IDisposable>, IDisposable
    {
        readonly List<IDisposable> items = new List<IDisposable>();
        bool disposed;

        public int Count => items.Count;
        public bool IsReadOnly => false;

        public void Add(IDisposable item)
        {
            if (disposed) item.Dispose();
            else items.Add(item);
        }

        public bool Remove(IDisposable item)
        {
            if (!items.Remove(item)) return false;
            item.Dispose();
            return true;
        }

        public void Clear()
        {
            var all = items.ToArray();
            items.Clear();
            foreach (var d in all) d.Dispose();
        }

        public void Dispose()
        {
            disposed = true;
            Clear();
        }

        public bool Contains(IDisposable item) => items.Contains(item);
        public void CopyTo(IDisposable[] array, int arrayIndex) => items.CopyTo(array, arrayIndex);
        public IEnumerator<IDisposable> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public static class Disposable
    {
        public static readonly IDisposable Empty = System.Reactive.Disposables.Disposable.Empty;
        public static IDisposable Create(Action dispose) => System.Reactive.Disposables.Disposable.Create(dispose);
    }

    public interface IMessageBroker
    {
        void Publish<T>(T message);
        IObservable<T> Receive<T>();
    }

    // One subject per message type; subscriptions outlive an engine reset, like the game's statics.
    public class MessageBroker : IMessageBroker
    {
        public static readonly IMessageBroker Default = new MessageBroker();
        readonly Dictionary<Type, object> subjects = new Dictionary<Type, object>();

        public void Publish<T>(T message)
        {
            if (subjects.TryGetValue(typeof(T), out var s)) ((Subject<T>)s).OnNext(message);
        }

        public IObservable<T> Receive<T>()
        {
            if (!subjects.TryGetValue(typeof(T), out var s)) subjects[typeof(T)] = s = new Subject<T>();
            return (Subject<T>)s;
        }
    }

    // A real HTTP GET; the answer (or the error) is delivered on the engine loop's next frame tick.
    public static class ObservableWWW
    {
        static readonly HttpClient http = new HttpClient();

        public static IObservable<string> Get(string url) => Rx.Create<string>(o =>
        {
            var cancel = new System.Threading.CancellationTokenSource();
            int generation = Clock.generation;
            http.GetStringAsync(url, cancel.Token).ContinueWith(t => Clock.posted.Enqueue(() =>
            {
                if (generation != Clock.generation || cancel.IsCancellationRequested) return;
                if (t.IsCompletedSuccessfully)
                {
                    o.OnNext(t.Result);
                    o.OnCompleted();
                }
                else o.OnError(t.Exception?.GetBaseException() ?? new OperationCanceledException());
            }), TaskScheduler.Default);
            return () => cancel.Cancel();
        });
    }
}

namespace UniRx.Triggers
{
    // Placeholder: the trigger extensions live in namespace UniRx (see Observable.cs).
    public static class ObservableTriggerExtensions { }
}

namespace UniRx.Async
{
    // Placeholder: imported by the game, nothing in it used.
    public struct UniTask { }
}
