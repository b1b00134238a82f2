/*
 * Serializes runs of an authentication operation behind a shared AutoResetEvent, so one caller
 * proceeds per signal while others wait up to a shared timeout. Waiting callers are recorded in a
 * shared bag for error logs, and a caller that times out gets a supplied default instead.
 */
using System.Collections.Concurrent;
using System.Text;
using System.Threading;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace Authentication
{
    internal static partial class Queuer
    {
        /// <summary>
        /// Joins every entry as details, a space, the Authorized flag and a semicolon, e.g. "load
        /// True;", for the error logs below.
        /// </summary>
        internal static string queueString(ConcurrentBag<QueuerDetails> queuers)
        {
            var sb = new StringBuilder();
            foreach (var qd in queuers)
            {
                sb.Append(qd.details + " " + qd.Authorized.ToString() + ";");
            }
            return sb.ToString();
        }

        internal static AutoResetEvent accessAuthServiceEvent => GraphRendering.AuthFlowClosures.AuthSignal;

        internal static System.TimeSpan timeout => GraphRendering.AuthFlowClosures.ResetTimeout;

        internal static ConcurrentBag<QueuerDetails> queuers => GraphRendering.AuthFlowClosures.PendingQueuerDetails;

        internal static FSharpAsync<T> queue<T>(T queueTimeoutDefault, string details, FSharpAsync<T> authOperation)
        {
            var builder = ExtraTopLevelOperators.DefaultAsyncBuilder;
            // Delay makes each start of the returned async add its own entry and wait afresh,
            // rather than doing so once when queue is called.
            return builder.Delay(FSharpFunc<Unit, FSharpAsync<T>>.FromConverter(_ =>
            {
                var queuerDetails = new QueuerDetails(details);
                queuers.Add(queuerDetails);
                // Blocks the running thread, not just the async workflow, until the event is
                // signalled or the timeout elapses.
                if (accessAuthServiceEvent.WaitOne(timeout))
                {
                    queuerDetails.Authorized = true;
                    return builder.TryFinally(authOperation, FSharpFunc<Unit, Unit>.FromConverter(u =>
                    {
                        // Releases the next waiter once authOperation ends, whether it returns or
                        // throws. Without it, later callers wait out the full timeout.
                        accessAuthServiceEvent.Set();
                        if (!queuers.TryTake(out QueuerDetails _))
                        {
                            Log.Error("Queue error removing item: " + queueString(queuers));
                        }
                        // Null stands for F# unit here.
                        return null;
                    }));
                }

                Log.Error("Queue timeout error. Details: " + queueString(queuers));
                if (!queuers.TryTake(out QueuerDetails _))
                {
                    Log.Error("Queue error removing item: " + queueString(queuers));
                }
                // Timed-out callers never Set the event, since they never acquired it, and skip
                // authOperation entirely.
                return builder.Return(queueTimeoutDefault);
            }));
        }

        internal partial class QueuerDetails
        {
            internal string details;
            internal bool Authorized;
        }
    }
}
