using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Threading;
using Gjallarhorn;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace FSUtils
{
    /// <summary>
    /// A composite disposable: collects disposables and disposes them all, in reverse order of
    /// adding, when it is disposed. Anything added after disposal is disposed at once. The optional
    /// file and line name the place that created it, for the log.
    /// </summary>
    [Serializable]
    public class SimpleCD : IDisposable
    {
        internal readonly List<IDisposable> items = new List<IDisposable>();
        internal bool disposed;
        internal readonly FSharpOption<string> file;
        internal readonly FSharpOption<int> line;

        public SimpleCD() { }

        public SimpleCD(FSharpOption<string> file, FSharpOption<int> line)
        {
            this.file = file;
            this.line = line;
        }

        public bool IsDisposed => disposed;

        /// <summary>Adds d and gives it back, so a disposable can be made and kept in one step.</summary>
        public T Track<T>(T d) where T : IDisposable
        {
            Add(d);
            return d;
        }

        public virtual void Add(IDisposable d)
        {
            if (d == null) return;
            if (disposed) { d.Dispose(); return; }
            items.Add(d);
        }

        public virtual void Dispose()
        {
            if (disposed) return;
            disposed = true;
            for (int i = items.Count - 1; i >= 0; i--)
            {
                try { items[i].Dispose(); }
                catch (Exception e) { Log.Exception(e, "Dispose failed in " + Place()); }
            }
            items.Clear();
        }

        internal string Place() =>
            (file == null ? "?" : file.Value) + ":" + (line == null ? "?" : line.Value.ToString());
    }

    /// <summary>A SimpleCD that can be added to and disposed from several threads at once.</summary>
    [Serializable]
    public class ConcurrentCD : SimpleCD
    {
        private readonly object gate = new object();
        private readonly CancellationTokenSource cts = new CancellationTokenSource();

        /// <summary>Cancelled when this is disposed, so work started under it stops.</summary>
        public CancellationToken CancellationToken => cts.Token;

        public ConcurrentCD() { }

        public ConcurrentCD(FSharpOption<string> file, FSharpOption<int> line) : base(file, line) { }

        public override void Add(IDisposable d)
        {
            bool disposeNow;
            lock (gate)
            {
                disposeNow = disposed;
                if (!disposeNow && d != null) items.Add(d);
            }
            if (disposeNow && d != null) d.Dispose();
        }

        public override void Dispose()
        {
            IDisposable[] toDispose;
            lock (gate)
            {
                if (disposed) return;
                disposed = true;
                toDispose = items.ToArray();
                items.Clear();
            }
            cts.Cancel();
            for (int i = toDispose.Length - 1; i >= 0; i--)
            {
                try { toDispose[i].Dispose(); }
                catch (Exception e) { Log.Exception(e, "Dispose failed in " + Place()); }
            }
        }
    }

    /// <summary>
    /// Holds one disposable at a time: switching to a new one disposes the one held before.
    /// Disposing it disposes the one held and any later one switched in.
    /// </summary>
    [Serializable]
    public class SerialDisposable : IDisposable
    {
        private readonly object gate = new object();
        private IDisposable current;
        private bool disposed;

        public void Switch(IDisposable next)
        {
            IDisposable old;
            bool disposeNext = false;
            lock (gate)
            {
                if (disposed) { old = null; disposeNext = true; }
                else { old = current; current = next; }
            }
            if (old != null) old.Dispose();
            if (disposeNext && next != null) next.Dispose();
        }

        public void Dispose()
        {
            IDisposable old;
            lock (gate)
            {
                if (disposed) return;
                disposed = true;
                old = current;
                current = null;
            }
            if (old != null) old.Dispose();
        }
    }

    /// <summary>A cancellation source that is cancelled when disposed.</summary>
    public class DisposableCancellationtoken : IDisposable
    {
        public readonly CancellationTokenSource cts = new CancellationTokenSource();

        public void Dispose() => cts.Cancel();
    }

    public static class Disposable
    {
        private sealed class Empty : IDisposable { public void Dispose() { } }

        /// <summary>A disposable that does nothing.</summary>
        public static readonly IDisposable empty = new Empty();
    }

    /// <summary>
    /// A timer source: StartTimer takes the action to run on each tick and returns the disposable
    /// that stops it. The platform supplies how ticks are made.
    /// </summary>
    [Serializable]
    public class DisposableTimer
    {
        internal readonly FSharpFunc<FSharpFunc<Unit, Unit>, IDisposable> startTimer;

        public DisposableTimer(FSharpFunc<FSharpFunc<Unit, Unit>, IDisposable> startTimer)
        {
            this.startTimer = startTimer;
        }

        public FSharpFunc<FSharpFunc<Unit, Unit>, IDisposable> StartTimer => startTimer;
    }

    /// <summary>Signal helpers beyond those the signal library gives.</summary>
    public static class Signal2
    {
        /// <summary>Calls f with the signal's current value and then with each new one, until disposed.</summary>
        public static IDisposable bind<T>(FSharpFunc<T, Unit> f, ISignal<T> s)
        {
            f.Invoke(s.Value);
            return SignalModule.Subscription.create(f, s);
        }

        /// <summary>A signal of f applied to the values of all the signals, in order.</summary>
        public static ISignal<U> mapFromImmArray<T, U>(FSharpFunc<ImmutableArray<T>, U> f, ImmutableArray<ISignal<T>> signals)
        {
            ISignal<ImmutableArray<T>> all = SignalModule.constant(ImmutableArray<T>.Empty);
            foreach (var s in signals)
                all = SignalModule.map2(
                    FuncConvert.FromFunc<ImmutableArray<T>, T, ImmutableArray<T>>((arr, v) => arr.Add(v)), all, s);
            return SignalModule.map(f, all);
        }
    }

    public static class Async
    {
        /// <summary>An async that runs a and gives f of its result.</summary>
        public static FSharpAsync<U> map<T, U>(FSharpFunc<T, U> f, FSharpAsync<T> a) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(a,
                FuncConvert.FromFunc<T, FSharpAsync<U>>(x => ExtraTopLevelOperators.DefaultAsyncBuilder.Return(f.Invoke(x))));
    }
}
