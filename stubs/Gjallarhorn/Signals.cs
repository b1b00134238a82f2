// Stand-in for the Gjallarhorn library: only the members this app calls.
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;

namespace Gjallarhorn
{
    /// A value that changes over time; observers hear of each change (not of the value current when they subscribe).
    public interface ISignal<T> : IObservable<T>, IDisposable
    {
        T Value { get; }
    }

    /// A signal whose value can be set.
    public interface IMutatable<T> : ISignal<T>
    {
        new T Value { get; set; }

        /// A read-only view of this value.
        ISignal<T> AsSignal { get; }
    }

    public static class Mutable
    {
        public static IMutatable<T> create<T>(T value) => new Internal.Mutable<T>(value);

        public static IMutatable<T> Create<T>(T value) => new Internal.Mutable<T>(value);
    }

    [CompilationMapping(SourceConstructFlags.Module)]
    public static class SignalModule
    {
        /// A signal holding f applied to the source's value.
        public static ISignal<B> map<A, B>(FSharpFunc<A, B> f, ISignal<A> source) =>
            new Internal.DerivedSignal<B>(() => f.Invoke(source.Value), new IObservable<object>[] { new Internal.AnyChange<A>(source) });

        /// A signal holding f applied to the values of both sources.
        public static ISignal<C> map2<A, B, C>(FSharpFunc<A, FSharpFunc<B, C>> f, ISignal<A> source1, ISignal<B> source2) =>
            new Internal.DerivedSignal<C>(() => FSharpFunc<A, B>.InvokeFast(f, source1.Value, source2.Value),
                new IObservable<object>[] { new Internal.AnyChange<A>(source1), new Internal.AnyChange<B>(source2) });

        /// A signal that never changes.
        public static ISignal<T> constant<T>(T value) => new Internal.ConstantSignal<T>(value);

        [CompilationMapping(SourceConstructFlags.Module)]
        public static class Subscription
        {
            /// Calls f with each new value of the signal until the returned subscription is disposed.
            public static IDisposable create<T>(FSharpFunc<T, Unit> f, ISignal<T> signal) =>
                signal.Subscribe(new Internal.ActionObserver<T>(v => f.Invoke(v)));
        }
    }

    /// The same mapping as SignalModule.map, under the name C# callers use.
    public static class Signal
    {
        public static ISignal<B> Map<A, B>(FSharpFunc<A, B> f, ISignal<A> source) => SignalModule.map(f, source);
    }
}

namespace Gjallarhorn.Internal
{
    /// A settable value; setting a different value tells every observer.
    public class Mutable<T> : IMutatable<T>
    {
        private T value;
        private readonly Observers<T> observers = new Observers<T>();
        private readonly object gate = new object();

        public Mutable(T value)
        {
            this.value = value;
        }

        public T Value
        {
            get { lock (gate) return value; }
            set
            {
                lock (gate)
                {
                    if (EqualityComparer<T>.Default.Equals(this.value, value)) return;
                    this.value = value;
                }
                observers.OnNext(value);
            }
        }

        public ISignal<T> AsSignal => new DerivedSignal<T>(() => Value, new IObservable<object>[] { new AnyChange<T>(this) });

        public IDisposable Subscribe(IObserver<T> observer) => observers.Add(observer);

        public void Dispose() => observers.Clear();
    }

    /// The observers of one signal; each is told in the order it subscribed.
    internal sealed class Observers<T>
    {
        private readonly List<IObserver<T>> list = new List<IObserver<T>>();

        internal int Count { get { lock (list) return list.Count; } }

        internal IDisposable Add(IObserver<T> observer)
        {
            lock (list) list.Add(observer);
            return new Unsubscriber(() => Remove(observer));
        }

        internal bool Remove(IObserver<T> observer)
        {
            lock (list) return list.Remove(observer);
        }

        internal void Clear()
        {
            lock (list) list.Clear();
        }

        internal void OnNext(T value)
        {
            IObserver<T>[] snapshot;
            lock (list) snapshot = list.ToArray();
            foreach (var o in snapshot) o.OnNext(value);
        }
    }

    /// A signal computed from other signals. While it has observers it follows its sources and
    /// tells its observers when the computed value changes.
    internal sealed class DerivedSignal<T> : ISignal<T>
    {
        private readonly Func<T> compute;
        private readonly IObservable<object>[] sources;
        private readonly Observers<T> observers = new Observers<T>();
        private readonly object gate = new object();
        private IDisposable[] sourceSubscriptions;
        private T cached;
        private bool disposed;

        internal DerivedSignal(Func<T> compute, IObservable<object>[] sources)
        {
            this.compute = compute;
            this.sources = sources;
        }

        /// Computed on each read, so it never lags behind a source that changed a moment ago.
        public T Value => compute();

        public IDisposable Subscribe(IObserver<T> observer)
        {
            lock (gate)
            {
                if (disposed) return new Unsubscriber(null);
                if (sourceSubscriptions == null)
                {
                    cached = compute();
                    var subs = new IDisposable[sources.Length];
                    for (int i = 0; i < sources.Length; i++)
                        subs[i] = sources[i].Subscribe(new ActionObserver<object>(_ => SourceChanged()));
                    sourceSubscriptions = subs;
                }
            }
            var unsubscribe = observers.Add(observer);
            return new Unsubscriber(() =>
            {
                unsubscribe.Dispose();
                lock (gate)
                {
                    if (observers.Count == 0) StopFollowing();
                }
            });
        }

        private void SourceChanged()
        {
            T next = compute();
            lock (gate)
            {
                if (sourceSubscriptions == null || EqualityComparer<T>.Default.Equals(cached, next)) return;
                cached = next;
            }
            observers.OnNext(next);
        }

        private void StopFollowing()
        {
            if (sourceSubscriptions == null) return;
            foreach (var s in sourceSubscriptions) s.Dispose();
            sourceSubscriptions = null;
            cached = default(T);
        }

        public void Dispose()
        {
            lock (gate)
            {
                disposed = true;
                StopFollowing();
            }
            observers.Clear();
        }
    }

    /// A signal whose value never changes, so its observers are never called.
    internal sealed class ConstantSignal<T> : ISignal<T>
    {
        private readonly T value;

        internal ConstantSignal(T value)
        {
            this.value = value;
        }

        public T Value => value;

        public IDisposable Subscribe(IObserver<T> observer) => new Unsubscriber(null);

        public void Dispose() { }
    }

    /// The changes of a signal, with the value dropped, so signals of different types can be followed together.
    internal sealed class AnyChange<T> : IObservable<object>
    {
        private readonly ISignal<T> source;

        internal AnyChange(ISignal<T> source)
        {
            this.source = source;
        }

        public IDisposable Subscribe(IObserver<object> observer) =>
            source.Subscribe(new ActionObserver<T>(v => observer.OnNext(v)));
    }

    internal sealed class ActionObserver<T> : IObserver<T>
    {
        private readonly Action<T> onNext;

        internal ActionObserver(Action<T> onNext)
        {
            this.onNext = onNext;
        }

        public void OnNext(T value) => onNext(value);

        public void OnError(Exception error) { }

        public void OnCompleted() { }
    }

    internal sealed class Unsubscriber : IDisposable
    {
        private Action onDispose;

        internal Unsubscriber(Action onDispose)
        {
            this.onDispose = onDispose;
        }

        public void Dispose()
        {
            var a = System.Threading.Interlocked.Exchange(ref onDispose, null);
            a?.Invoke();
        }
    }
}
