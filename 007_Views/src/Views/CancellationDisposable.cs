using System;
using System.Threading;

namespace Views
{
    /// <summary>
    /// A disposable whose disposal requests cancellation: work started with its Token stops, and
    /// loops that check DisposedRequested end.
    /// </summary>
    public class CancellationDisposable : IDisposable
    {
        private readonly CancellationTokenSource cts = new CancellationTokenSource();

        public CancellationToken Token => cts.Token;

        public bool DisposedRequested => cts.IsCancellationRequested;

        public void Dispose()
        {
            if (!cts.IsCancellationRequested) cts.Cancel();
        }
    }
}
