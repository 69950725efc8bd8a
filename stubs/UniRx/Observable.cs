// Replacement for the UniRx library, handed on to System.Reactive: Observable factories and operators, Subscribe, AddTo, triggers, and the engine-driven clock.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    // Cancellation flag handed to a FromCoroutine coroutine; set when the subscription is disposed.
    public struct CancellationToken
    {
        readonly Func<bool> cancelled;
        internal CancellationToken(Func<bool> cancelled) { this.cancelled = cancelled; }
        public bool IsCancellationRequested => cancelled != null && cancelled();
    }

    // Virtual time; a subscriber that throws is logged and ends its own stream only, as in Unity.
    internal sealed class GameScheduler : HistoricalScheduler
    {
        public override IDisposable ScheduleAbsolute<TState>(TState state, DateTimeOffset dueTime, Func<IScheduler, TState, IDisposable> action) =>
            base.ScheduleAbsolute(state, dueTime, (s, st) =>
            {
                try { return action(s, st); }
                catch (Exception e) { Debug.LogError(e.ToString()); return Disposable.Empty; }
            });
    }

    // Time base driven by the engine loop: virtual time advanced by each frame's game time, per-frame
    // handlers, and work posted from other threads (HTTP answers). A reset starts everything afresh.
    internal static class Clock
    {
        internal static HistoricalScheduler scheduler = new GameScheduler();
        internal static int generation;
        internal static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        static readonly List<Action> frameHandlers = new List<Action>();

        static Clock()
        {
            EngineLoop.Ticked += Tick;
            EngineLoop.Resetting += () =>
            {
                scheduler = new GameScheduler();
                frameHandlers.Clear();
                posted.Clear();
                generation++;
            };
        }

        static void Tick(float dt)
        {
            while (posted.TryDequeue(out var a)) Guard(a);
            // Whole ticks per frame, so that 40 frames of 0.02 s make exactly 0.8 s.
            scheduler.AdvanceBy(TimeSpan.FromTicks((long)Math.Round(dt * (double)TimeSpan.TicksPerSecond)));
            foreach (var h in frameHandlers.ToArray()) Guard(h);
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogError(e.ToString()); }
        }

        internal static IObservable<long> Frames() => Rx.Create<long>(o =>
        {
            long n = 0;
            Action h = () => o.OnNext(n++);
            frameHandlers.Add(h);
            return () => frameHandlers.Remove(h);
        });
    }

    public static class Observable
    {
        // ---- factories ----
        public static IObservable<long> Timer(TimeSpan dueTime) => Rx.Defer(() => Rx.Timer(dueTime, Clock.scheduler));

        public static IObservable<long> Interval(TimeSpan period) => Rx.Defer(() => Rx.Interval(period, Clock.scheduler));

        // Ticks once a frame (after Update), sending 0, 1, 2, ...
        public static IObservable<long> EveryUpdate() => Clock.Frames();

        public static IObservable<long> TimerFrame(int dueTimeFrameCount) => Rx.Defer(() =>
        {
            int due = Time.frameCount + dueTimeFrameCount;
            return EveryUpdate().Where(_ => Time.frameCount >= due).Take(1).Select(_ => 0L);
        });

        public static IObservable<long> IntervalFrame(int intervalFrameCount) => Rx.Defer(() =>
        {
            int start = Time.frameCount;
            long n = 0;
            return EveryUpdate().Where(_ => Time.frameCount > start && (Time.frameCount - start) % intervalFrameCount == 0).Select(_ => n++);
        });

        public static IObservable<T> Return<T>(T value) => Rx.Return(value);

        // Runs the coroutine on the engine's runner; sends one Unit when it ends, then completes.
        public static IObservable<Unit> FromCoroutine(Func<IEnumerator> coroutine) =>
            FromCoroutine<Unit>((o, _) => RunToEnd(coroutine(), o));

        static IEnumerator RunToEnd(IEnumerator routine, IObserver<Unit> observer)
        {
            yield return routine;
            observer.OnNext(Unit.Default);
            observer.OnCompleted();
        }

        public static IObservable<T> FromCoroutine<T>(Func<IObserver<T>, CancellationToken, IEnumerator> coroutine) => Rx.Create<T>(o =>
        {
            bool stopped = false;
            var c = EngineLoop.StartCoroutine(coroutine(o, new CancellationToken(() => stopped)));
            return () => { stopped = true; EngineLoop.StopCoroutine(c); };
        });

        // ---- operators ----
        public static IObservable<R> Select<T, R>(this IObservable<T> source, Func<T, R> selector) => Rx.Select(source, selector);

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.Where(source, predicate);

        public static IObservable<T> Take<T>(this IObservable<T> source, int count) => Rx.Take(source, count);

        public static IObservable<T> TakeWhile<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.TakeWhile(source, predicate);

        public static IObservable<T> First<T>(this IObservable<T> source) => Rx.FirstAsync(source);

        public static IObservable<T> DistinctUntilChanged<T>(this IObservable<T> source) => Rx.DistinctUntilChanged(source);

        public static IObservable<TResult> CombineLatest<TLeft, TRight, TResult>(this IObservable<TLeft> left, IObservable<TRight> right, Func<TLeft, TRight, TResult> selector) =>
            Rx.CombineLatest(left, right, selector);

        public static IObservable<T> Switch<T>(this IObservable<IObservable<T>> sources) => Rx.Switch(sources);

        // Runs the same coroutine object after each value.
        public static IObservable<Unit> SelectMany<T>(this IObservable<T> source, IEnumerator coroutine) =>
            Rx.SelectMany(source, _ => FromCoroutine(() => coroutine));

        public static IObservable<Unit> SelectMany<T>(this IObservable<T> source, Func<IEnumerator> selector) =>
            Rx.SelectMany(source, _ => FromCoroutine(selector));

        // Passes a value, then drops the values of the next dueTime of game time.
        public static IObservable<T> ThrottleFirst<T>(this IObservable<T> source, TimeSpan dueTime) => Rx.Defer(() =>
        {
            var next = DateTimeOffset.MinValue;
            return source.Where(_ =>
            {
                var now = Clock.scheduler.Now;
                if (now < next) return false;
                next = now + dueTime;
                return true;
            });
        });

        public static IObservable<T> ThrottleFirstFrame<T>(this IObservable<T> source, int frameCount) => Rx.Defer(() =>
        {
            int next = int.MinValue;
            return source.Where(_ =>
            {
                if (Time.frameCount < next) return false;
                next = Time.frameCount + frameCount;
                return true;
            });
        });

        // Each value (and the completion, after the last value) comes frameCount frames later.
        public static IObservable<T> DelayFrame<T>(this IObservable<T> source, int frameCount) => Rx.SelectMany(source, x =>
        {
            int due = Time.frameCount + frameCount;
            return EveryUpdate().Where(_ => Time.frameCount >= due).Take(1).Select(_ => x);
        });

        // Completes when target's GameObject is deactivated or destroyed.
        public static IObservable<T> TakeUntilDisable<T>(this IObservable<T> source, Component target)
        {
            var go = target.gameObject;
            return Rx.TakeUntil(source, Rx.Create<Unit>(o =>
            {
                Action h = () => o.OnNext(Unit.Default);
                go.disabled += h;
                return () => go.disabled -= h;
            }));
        }

        public static ReactiveProperty<T> ToReactiveProperty<T>(this IObservable<T> source) => new ReactiveProperty<T>(source);

        // Sends the value at once, then once a frame when it changed; completes when a Unity source is destroyed.
        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> propertySelector)
            where TSource : class
        {
            var unityObject = source as UnityEngine.Object;
            return Rx.StartWith(EveryUpdate(), 0L)
                .TakeWhile(_ => unityObject is null || unityObject != null)
                .Select(_ => propertySelector(source))
                .DistinctUntilChanged();
        }

        public static IObservable<Unit> OnClickAsObservable(this Button button) => Rx.Create<Unit>(o =>
        {
            UnityAction h = () => o.OnNext(Unit.Default);
            button.onClick.AddListener(h);
            return () => button.onClick.RemoveListener(h);
        });

        // Collision triggers (UniRx.Triggers in the library; here in UniRx, as the callers need).
        static IObservable<Collision2D> Collisions(GameObject g, int kind) => Rx.Create<Collision2D>(o =>
        {
            Action<Collision2D> h = o.OnNext;
            if (kind == 0) g.collisionEnter2D += h; else if (kind == 1) g.collisionStay2D += h; else g.collisionExit2D += h;
            return () =>
            {
                if (kind == 0) g.collisionEnter2D -= h; else if (kind == 1) g.collisionStay2D -= h; else g.collisionExit2D -= h;
            };
        });

        public static IObservable<Collision2D> OnCollisionEnter2DAsObservable(this GameObject g) => Collisions(g, 0);
        public static IObservable<Collision2D> OnCollisionStay2DAsObservable(this GameObject g) => Collisions(g, 1);
        public static IObservable<Collision2D> OnCollisionExit2DAsObservable(this GameObject g) => Collisions(g, 2);
        public static IObservable<Collision2D> OnCollisionEnter2DAsObservable(this Component c) => Collisions(c.gameObject, 0);

        // ---- Subscribe (an error with no onError handler is thrown) ----
        public static IDisposable Subscribe<T>(this IObservable<T> source) =>
            source.Subscribe(System.Reactive.Observer.Create<T>(_ => { }));

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) =>
            source.Subscribe(System.Reactive.Observer.Create(onNext));

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError) =>
            source.Subscribe(System.Reactive.Observer.Create(onNext, onError));

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action onCompleted) =>
            source.Subscribe(System.Reactive.Observer.Create(onNext, onCompleted));

        // ---- AddTo ----
        public static T AddTo<T>(this T disposable, ICollection<IDisposable> container) where T : IDisposable
        {
            container.Add(disposable);
            return disposable;
        }

        // Disposed when the component's GameObject is destroyed (at once if it already is).
        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
        {
            if (component == null) disposable.Dispose();
            else component.gameObject.destroyed += disposable.Dispose;
            return disposable;
        }
    }
}
