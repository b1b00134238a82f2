/*
 * Syncs the device's unsynced question attempts and timed activities with the server, and posts
 * in-app purchase receipts for verification, using F# function objects chained by the async
 * primitives. For attempts, SyncAttemptsComputation reads the unsynced attempts and the stored row
 * version, posts a Sync message, and BindSyncResponse feeds the reply to HandleSyncResponse. A
 * Sync reply is delayed into SaveAttemptsSync, which keeps attempts whose question or reproduced
 * random question list exists locally with the attempt's part, saves them, then saves the reply's
 * row version. Error and other replies end as Error results, and activities take the same path
 * with their own handler and row version.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Globalization;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;

namespace GraphRendering
{
    internal static partial class
      AccessWorkflows
    {
        internal sealed partial class InAppPurchaseWorkflow : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>>>
        {
            /// <summary>
            /// Returns an async that posts a VerifyAppPurchase message and passes the server's
            /// response to PurchaseResponseHandler, which produces the final Result; the handler
            /// only sees the response once the returned async runs.
            /// </summary>
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>> Invoke(Microsoft.FSharp.Core.Unit unitVar)
            {
                // The message carries the stored receipt and goes out through the server-comm
                // object's PostToServer function, which gives back an async of the server's
                // response.
                var computation = @this.sr.PostToServer.Invoke(Model.ApiMessage.Message.NewVerifyAppPurchase(inAppReceipt));
                var binder = PurchaseResponseHandler.Instance;
                // Pairs the posting computation with the handler so the handler can be bound to
                // the response under the caller's activation.
                var continuation = new PurchaseBindContinuation(computation, binder);
                // MakeAsync turns the continuation into an FSharpAsync, so running the result
                // invokes PurchaseBindContinuation with the running activation.
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>>(continuation);
            }
        }

        /// <summary>
        /// Function over one attempt that does nothing and returns unit; SyncAttemptsComputation
        /// iterates the unsynced attempts with it, so the sequence is walked once without changing
        /// any attempt.
        /// </summary>
        [Serializable]
        internal sealed class NoOpAttemptHandler : Microsoft.FSharp.Core.FSharpFunc<Questions.QorSampledRQLAttempt, Microsoft.FSharp.Core.Unit>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal NoOpAttemptHandler() { }

            public override Microsoft.FSharp.Core.Unit Invoke(Questions.QorSampledRQLAttempt unsyncedAttempt)
            {
                // In F# interop the unit value is represented by null, so returning null is
                // returning unit.
                return null;
            }

            /// <summary>
            /// The handler keeps no state, so one shared instance serves every iteration without
            /// new allocations.
            /// </summary>
            internal static readonly NoOpAttemptHandler Instance = new NoOpAttemptHandler();
        }

        /// <summary>
        /// Async body that finishes at once with a result fixed at construction; HandleSyncResponse
        /// uses it for the "Unexpected Response type" error.
        /// </summary>
        [Serializable]
        internal sealed class ImmediateResult : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string> arg;

            [System.Diagnostics.DebuggerNonUserCode]
            internal ImmediateResult(Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string> arg) { this.arg = arg; }

            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>> ctxt)
            {
                // OnSuccess hands the stored value to the success continuation, so the async
                // completes without waiting; the value can still be an Error Result, as success
                // here only means the async did not fail.
                return ctxt.OnSuccess(arg);
            }
        }

        /// <summary>
        /// Binder for ValueOption.Bind that turns a locally found random question list into the
        /// sampled form an attempt was made on, using the replacements recorded in the attempt's
        /// id.
        /// </summary>
        [Serializable]
        internal sealed class ReproduceRqlMapper : Microsoft.FSharp.Core.FSharpFunc<Questions.RandomQuestionList, Microsoft.FSharp.Core.FSharpValueOption<Questions.QorSampledRQL>>
        {
            /// <summary>
            /// Id of the attempt being checked; only its Replacements are read here, while its Code
            /// was already used to find the list.
            /// </summary>
            public Questions.RQLId rqlId;

            [System.Diagnostics.DebuggerNonUserCode]
            internal ReproduceRqlMapper(Questions.RQLId rqlId) { this.rqlId = rqlId; }

            public override Microsoft.FSharp.Core.FSharpValueOption<Questions.QorSampledRQL> Invoke(Questions.RandomQuestionList rql)
            {
                Microsoft.FSharp.Core.FSharpOption<Questions.QorSampledRQL> sampled;
                // TryReproduceSampledRQL returns an F# option, whose None case is null in interop,
                // so the null check below is the "could not reproduce" case.
                sampled = Questions.QorSampledRQL.TryReproduceSampledRQL(rql, rqlId.Replacements);
                if (sampled == null)
                {
                    // The list code is formatted with the invariant culture so the log text is the
                    // same on every device locale.
                    Log.Error("Unable to reproduce RQL: " + rql.Code.ToString(null, System.Globalization.CultureInfo.InvariantCulture));
                    // ValueNone makes SaveAttemptsSync log and drop the attempt, exactly as it
                    // does when the list is missing from the local db.
                    return Microsoft.FSharp.Core.FSharpValueOption<Questions.QorSampledRQL>.ValueNone;
                }

                // Converts the reference option's Some into ValueSome, since the surrounding Bind
                // works on value options.
                return Microsoft.FSharp.Core.FSharpValueOption<Questions.QorSampledRQL>.NewValueSome(sampled.Value);
            }
        }

        /// <summary>
        /// Mapper for ValueOption.Map that wraps a locally found plain question as QorSampledRQL,
        /// so question attempts and list attempts go through the same part check afterwards.
        /// </summary>
        [Serializable]
        internal sealed class QuestionToSampledRql : Microsoft.FSharp.Core.FSharpFunc<Questions.Question, Questions.QorSampledRQL>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal QuestionToSampledRql() { }

            public override Questions.QorSampledRQL Invoke(Questions.Question question)
            {
                var res = Questions.QorSampledRQL.FromQuestion(question);
                return res;
            }

            internal static readonly QuestionToSampledRql Instance = new QuestionToSampledRql();
        }

        /// <summary>
        /// Async body that completes with the Ok result once SaveAttemptsSync has written attempts
        /// and the row version.
        /// </summary>
        [Serializable]
        internal sealed class SyncAttemptsResult : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string> value;

            [System.Diagnostics.DebuggerNonUserCode]
            internal SyncAttemptsResult(Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string> value) { this.value = value; }

            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }

        /// <summary>
        /// Work run for a Sync reply: holds the reply's row version and downloaded attempts until
        /// the delayed async runs, then filters and saves them.
        /// </summary>
        [Serializable]
        internal sealed class SaveAttemptsSync : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>>>
        {
            /// <summary>
            /// Row version returned by the server; it is stored only after the filtered attempts
            /// are saved.
            /// </summary>
            public Model.UsersAndInstitutions.RowVersion SyncVersion;
            public Questions.QorSampledRQLAttempt[] downloadedAttempts;

            [System.Diagnostics.DebuggerNonUserCode]
            internal SaveAttemptsSync(Model.UsersAndInstitutions.RowVersion syncVersion, Questions.QorSampledRQLAttempt[] downloadedAttempts) { this.SyncVersion = syncVersion; this.downloadedAttempts = downloadedAttempts; }

            /// <summary>
            /// Because HandleSyncResponse wraps this in Delay, the local db reads and writes below
            /// happen when the returned async runs, not when the handler returns.
            /// </summary>
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>> Invoke(Microsoft.FSharp.Core.Unit unitVar)
            {
                // A builder is used since the final count is unknown until every attempt is
                // checked; rejected attempts are simply never added.
                var builder = (System.Collections.Immutable.ImmutableArray.CreateBuilder<Questions.QorSampledRQLAttempt>());
                var i = 0;
                for (; i < downloadedAttempts.Length; i++)
                {
                    var attempt = (downloadedAttempts[i]);
                    Microsoft.FSharp.Core.FSharpValueOption<Questions.QorSampledRQL> qOption;
                    // Random-list ids need their sampled list rebuilt from the stored list and
                    // replacements; every other id is handled as a plain question in the else
                    // branch.
                    if (attempt.QOrSampledRQLId is Questions.QorSampledRQLId.RQL)
                    {
                        var rqlId = ((Questions.QorSampledRQLId.RQL)attempt.QOrSampledRQLId).Item;
                        // Bind is used because both steps can fail: an unknown code yields
                        // ValueNone without calling the mapper, and a found list can still fail to
                        // reproduce inside ReproduceRqlMapper.
                        qOption = Microsoft.FSharp.Core.ValueOption.Bind<Questions.RandomQuestionList, Questions.QorSampledRQL>(new ReproduceRqlMapper(rqlId), LocalDbTypesQueries.ContentLookup.RQLByCode(rqlId.Code));
                    }
                    else
                    {
                        // Reached for any id that is not RQL; the cast to Q takes its question
                        // code for the lookup.
                        var qId = ((Questions.QorSampledRQLId.Q)attempt.QOrSampledRQLId);
                        // Map suffices here because wrapping a found question cannot fail, so only
                        // a missing question code gives ValueNone.
                        qOption = Microsoft.FSharp.Core.ValueOption.Map<Questions.Question, Questions.QorSampledRQL>(QuestionToSampledRql.Instance, LocalDbTypesQueries.ContentLookup.QuestionByCode(qId.qCode));
                    }

                    // Tag 0 is ValueNone: the attempt's content is not on this device, so it is
                    // logged and skipped rather than saved, and the loop moves on to the next
                    // attempt.
                    if (qOption.Tag == 0)
                    {
                        Log.Error("Missing q when syncing: " + attempt.QOrSampledRQLId.Code.ToString());
                        continue;
                    }

                    var sampled = (qOption.Item);
                    var parts = (sampled.QData.QParts);
                    // Looks up the attempt's PartNumber among the sampled content's parts, so an
                    // attempt whose part number finds no part is rejected even when its question
                    // exists.
                    var part = FSUtils.ImmArray.tryItem<Questions.QPart>(attempt.PartNumber, parts);
                    // Tag 0 is the empty case; such an attempt is logged and skipped like a
                    // missing question.
                    if (part.Tag == 0)
                    {
                        Log.Error("Q with wrong number of parts: " + attempt.QOrSampledRQLId.Code.ToString());
                        continue;
                    }

                    // The found part itself is not needed; only attempts that passed both checks
                    // are kept, in their downloaded order.
                    builder.Add(attempt);
                }

                var newlyDownloadedUnsyncedAttempts = (builder.ToImmutable());
                // Only the filtered attempts are saved; skipped ones leave just a log line, so
                // with every attempt rejected an empty array is still saved.
                LocalDbTypesQueries.Attempts.SaveSyncData(newlyDownloadedUnsyncedAttempts);
                // Saved after the attempts, so if saving them throws the old version stays and the
                // next sync sends it again; when it succeeds the version advances even if some
                // attempts were skipped.
                LocalDb.Dictionary.saveRowVersion(Microsoft.FSharp.Core.FSharpOption<Model.UsersAndInstitutions.RowVersion>.Some(SyncVersion));
                // Ok carries unit, which is null in interop.
                var result = (Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>.NewOk(null));
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>>(new SyncAttemptsResult(result));
            }
        }

        /// <summary>
        /// Async body that completes with the Error Result built from the server's error reply to a
        /// Sync message.
        /// </summary>
        [Serializable]
        internal sealed class SyncResponseErrorResult : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string> arg;

            [System.Diagnostics.DebuggerNonUserCode]
            internal SyncResponseErrorResult(Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string> arg) { this.arg = arg; }

            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>> ctxt)
            {
                return ctxt.OnSuccess(arg);
            }
        }

        /// <summary>
        /// Binder applied to the server's reply to a Sync message; it picks the save path, a server
        /// error, or an unexpected-type error, and every branch returns an async of Result.
        /// </summary>
        [Serializable]
        internal sealed class HandleSyncResponse : Microsoft.FSharp.Core.FSharpFunc<Model.ApiMessage.Response, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>>>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal HandleSyncResponse() { }

            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>> Invoke(Model.ApiMessage.Response response)
            {
                switch (response.Tag)
                {
                    case Model.ApiMessage.Response.Tags.Sync:
                        {
                            var sync = (Model.ApiMessage.Response.Sync)response;
                            var rowVersion = (sync.rowVersion);
                            var download = (sync.download);
                            // Delay defers SaveAttemptsSync until the returned async runs, so the
                            // local saves happen as part of the bound workflow.
                            return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>>(new SaveAttemptsSync(rowVersion, download));
                        }
                    case Model.ApiMessage.Response.Tags.Error:
                        {
                            var error = (Model.ApiMessage.Response.Error)response;
                            var errorStr = (error.Item);
                            // The server's error text becomes the Error payload unchanged, and
                            // nothing is written locally.
                            var errorResult = (Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>.NewError(errorStr));
                            return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>>(new SyncResponseErrorResult(errorResult));
                        }
                    default:
                        {
                            // Any other reply kind, including an activities reply, is treated as
                            // an error and leaves local data and the row version untouched.
                            var unexpected = (Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>.NewError("Unexpected Response type"));
                            return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>>(new ImmediateResult(unexpected));
                        }
                }
            }

            /// <summary>
            /// Stateless, so one shared instance serves as the binder for every sync.
            /// </summary>
            internal static readonly HandleSyncResponse Instance = new HandleSyncResponse();
        }

        /// <summary>
        /// Async body that runs the posting computation and then the binder on its Response, both
        /// under the same activation.
        /// </summary>
        [Serializable]
        internal sealed class BindSyncResponse : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<Model.ApiMessage.Response> computation;

            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<Model.ApiMessage.Response, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>>> binder;

            [System.Diagnostics.DebuggerNonUserCode]
            internal BindSyncResponse(Microsoft.FSharp.Control.FSharpAsync<Model.ApiMessage.Response> computation, Microsoft.FSharp.Core.FSharpFunc<Model.ApiMessage.Response, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>>> binder) { this.computation = computation; this.binder = binder; }

            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>> ctxt)
            {
                // AsyncPrimitives.Bind runs computation with ctxt and passes its result to binder,
                // whose async then completes ctxt with the final Result.
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>, Model.ApiMessage.Response>(ctxt, computation, binder);
            }
        }

        /// <summary>
        /// Starts an attempts sync: gathers local unsynced attempts and the last stored row
        /// version, posts them, and binds the reply to HandleSyncResponse.
        /// </summary>
        [Serializable]
        internal sealed class SyncAttemptsComputation : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>>>
        {
            /// <summary>
            /// Server-comm object whose PostToServer sends the Sync message.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ServerComm.ServerComm @this;

            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>> Invoke(Microsoft.FSharp.Core.Unit unitVar)
            {
                // Both values are read before posting so the message carries the device's pending
                // attempts and the version saved by the previous successful SaveAttemptsSync.
                var unsyncedAttempts = (LocalDbTypesQueries.Attempts.GetAllUnsyncedAttempts());
                var v = (LocalDb.Dictionary.getRowVersion());
                // Walks every unsynced attempt with the handler that returns unit, leaving the
                // attempts unchanged.
                Microsoft.FSharp.Collections.SeqModule.Iterate(NoOpAttemptHandler.Instance, unsyncedAttempts);
                // The Sync message carries the unsynced attempts together with the row version,
                // and the returned async yields the server's Response.
                var computation = @this.sr.PostToServer.Invoke(Model.ApiMessage.Message.NewSync(unsyncedAttempts, v));
                var binder = HandleSyncResponse.Instance;
                var continuation = new BindSyncResponse(computation, binder);
                // Same pattern as the purchase workflow: the bind continuation becomes an
                // FSharpAsync that runs when the caller starts it.
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>>(continuation);
            }
        }

        /// <summary>
        /// Function over one timed activity that does nothing and returns unit, the activity
        /// counterpart of NoOpAttemptHandler.
        /// </summary>
        [Serializable]
        internal sealed class NoOpActivityHandler : Microsoft.FSharp.Core.FSharpFunc<Model.Activity.TimedActivity, Microsoft.FSharp.Core.Unit>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal NoOpActivityHandler() { }

            public override Microsoft.FSharp.Core.Unit Invoke(Model.Activity.TimedActivity unsyncedAttempt)
            {
                return null;
            }

            /// <summary>
            /// Stateless, so one shared instance is reused.
            /// </summary>
            internal static readonly NoOpActivityHandler Instance = new NoOpActivityHandler();
        }

        /// <summary>
        /// Async body that completes with the "Unexpected Response type" Error for the activities
        /// path.
        /// </summary>
        [Serializable]
        internal sealed class UnexpectedActivitiesResult : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string> arg;

            [System.Diagnostics.DebuggerNonUserCode]
            internal UnexpectedActivitiesResult(Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string> arg) { this.arg = arg; }

            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>> ctxt)
            {
                return ctxt.OnSuccess(arg);
            }
        }

        /// <summary>
        /// Async body that completes with the Ok result after SaveActivitiesSync has written
        /// activities and their row version.
        /// </summary>
        [Serializable]
        internal sealed class SaveActivitiesResult : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string> value;

            [System.Diagnostics.DebuggerNonUserCode]
            internal SaveActivitiesResult(Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string> value) { this.value = value; }

            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }

        /// <summary>
        /// Work run for a SyncActivities reply; unlike attempts, downloaded activities are not
        /// checked against local content, so every one is saved.
        /// </summary>
        [Serializable]
        internal sealed class SaveActivitiesSync : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>>>
        {
            public Model.UsersAndInstitutions.RowVersion SyncVersion;
            public Model.Activity.TimedActivity[] downloadedActivities;

            [System.Diagnostics.DebuggerNonUserCode]
            internal SaveActivitiesSync(Model.UsersAndInstitutions.RowVersion syncVersion, Model.Activity.TimedActivity[] downloadedActivities) { this.SyncVersion = syncVersion; this.downloadedActivities = downloadedActivities; }

            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>> Invoke(Microsoft.FSharp.Core.Unit unitVar)
            {
                // Copies the downloaded array into an ImmutableArray; an empty array still leads
                // to a save and a row-version update.
                var activities = (System.Collections.Immutable.ImmutableArray.ToImmutableArray<Model.Activity.TimedActivity>(downloadedActivities));
                LocalDbTypesQueries.Activities.SaveSyncData(activities);
                // Activities keep their own row version, separate from the attempts version, so
                // the two syncs advance independently; it is written only after the activities are
                // saved.
                LocalDb.Dictionary.saveActivityRowVersion(Microsoft.FSharp.Core.FSharpOption<Model.UsersAndInstitutions.RowVersion>.Some(SyncVersion));
                var result = (Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>.NewOk(null));
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>>(new SaveActivitiesResult(result));
            }
        }

        /// <summary>
        /// Async body that completes with the Error Result built from the server's error reply to
        /// an activities sync.
        /// </summary>
        [Serializable]
        internal sealed class SyncActivitiesErrorResult : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string> arg;

            [System.Diagnostics.DebuggerNonUserCode]
            internal SyncActivitiesErrorResult(Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string> arg) { this.arg = arg; }

            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>> ctxt)
            {
                return ctxt.OnSuccess(arg);
            }
        }

        /// <summary>
        /// Binder for the reply to an activities sync: a SyncActivities reply is saved, an Error
        /// reply becomes an Error Result, and any other reply, including an attempts Sync reply, is
        /// unexpected.
        /// </summary>
        [Serializable]
        internal sealed class HandleActivitiesSyncResponse : Microsoft.FSharp.Core.FSharpFunc<Model.ApiMessage.Response, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>>>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal HandleActivitiesSyncResponse() { }

            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>> Invoke(Model.ApiMessage.Response response)
            {
                switch (response.Tag)
                {
                    case Model.ApiMessage.Response.Tags.Error:
                        {
                            var error = (Model.ApiMessage.Response.Error)response;
                            var errorStr = (error.Item);
                            var errorResult = (Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>.NewError(errorStr));
                            return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>>(new SyncActivitiesErrorResult(errorResult));
                        }
                    case Model.ApiMessage.Response.Tags.SyncActivities:
                        {
                            var sync = (Model.ApiMessage.Response.SyncActivities)response;
                            var rowVersion = (sync.rowVersion);
                            var download = (sync.download);
                            // Delay defers the activity saves until the returned async runs within
                            // the bound workflow.
                            return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>>(new SaveActivitiesSync(rowVersion, download));
                        }
                    default:
                        {
                            // Nothing is saved on this path, so the stored activity row version
                            // stays as it was.
                            var unexpected = (Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>.NewError("Unexpected Response type"));
                            return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>>(new UnexpectedActivitiesResult(unexpected));
                        }
                }
            }

            /// <summary>
            /// Stateless, so one shared instance is reused for every activities sync.
            /// </summary>
            internal static readonly HandleActivitiesSyncResponse Instance = new HandleActivitiesSyncResponse();
        }

        [Serializable]
        internal sealed partial class BindSyncActivitiesResponse : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>>, Microsoft.FSharp.Control.AsyncReturn>
        {
            /// <summary>
            /// Async of the server's Response to an activities message, run first when the
            /// continuation is invoked.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<Model.ApiMessage.Response> computation;

            /// <summary>
            /// Function that turns that Response into the final async Result.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<Model.ApiMessage.Response, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>>> binder;
        }
    }
}
