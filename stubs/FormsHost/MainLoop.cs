// Stand-in for the Xamarin.Forms platform: the host's main thread, which runs posted work in order.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace FormsHost
{
    /// One thread that runs the work posted to it, one item at a time, in the order posted.
    internal sealed class MainLoop : SynchronizationContext
    {
        private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        private readonly Thread thread;
        private readonly List<Exception> errors = new List<Exception>();
        private readonly ManualResetEventSlim stopped = new ManualResetEventSlim(false);

        internal MainLoop()
        {
            thread = new Thread(Loop) { Name = "FormsHost main thread", IsBackground = true };
            thread.Start();
        }

        internal bool IsMainThread => Thread.CurrentThread == thread;

        internal IReadOnlyList<Exception> Errors { get { lock (errors) return errors.ToArray(); } }

        internal void Stop() => queue.CompleteAdding();

        internal void WaitUntilStopped() => stopped.Wait();

        /// False when the application has quit: work posted after that is not run.
        internal bool Enqueue(Action work)
        {
            try
            {
                queue.Add(work);
                return true;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        public override void Post(SendOrPostCallback d, object state) => Enqueue(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsMainThread)
            {
                d(state);
                return;
            }
            Exception failure = null;
            using (var done = new ManualResetEventSlim(false))
            {
                bool queued = Enqueue(() =>
                {
                    try { d(state); }
                    catch (Exception e) { failure = e; }
                    finally { done.Set(); }
                });
                if (!queued) throw new InvalidOperationException("The application has quit.");
                done.Wait();
            }
            if (failure != null) ExceptionDispatchInfo.Capture(failure).Throw();
        }

        public override SynchronizationContext CreateCopy() => this;

        private void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var work in queue.GetConsumingEnumerable())
            {
                try
                {
                    work();
                }
                catch (Exception e)
                {
                    // A platform would end the app here; the host reports the failure and goes on.
                    lock (errors) errors.Add(e);
                    Console.Error.WriteLine("FormsHost: unhandled exception on the main thread: " + e);
                }
            }
            stopped.Set();
        }
    }
}
