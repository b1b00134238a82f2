/*
 * Defines F# function objects that fetch member data from the server and write the results into
 * view-model value holders. Each request or loader closure starts a server call through
 * ServerComm, then binds its async result to a handler closure that inspects the response case and
 * sets the view model's `Value` fields. Test assignments take two chained steps: the assignment
 * response is turned into a test with `FromTestRecord`, and a second handler pairs that test with
 * the assignment. The static constructor seeds the activity-report start instant before any of
 * these closures run.
 */
using System;
using System.Collections.Immutable;
using FSUtils;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using ViewModel.Members;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;

namespace GraphRendering
{
    internal static partial class ViewModelSetup
    {
        internal static int DefaultCount;

        /// <summary>
        /// The start instant is computed once, 31 days back from when the class is first touched,
        /// so it is not recomputed on later use.
        /// </summary>
        static ViewModelSetup()
        {
            MemberActivityReportVM.startInst = new Gjallarhorn.Internal.Mutable<Instant>(Instant.FromUTCDateTime(DateTime.UtcNow.AddDays(-31)));
            // Set after `startInst` is assigned, so the stage value is only visible once the start
            // instant exists.
            MemberActivityReportVM.InitializationStage = 2;
        }

        [Serializable]
        internal sealed class ActivityReportRefresher : FSharpFunc<Instant, Unit>
        {
            public MemberActivityReportVM @this;

            public override Unit Invoke(Instant s)
            {
                @this.getActivityReports(s);
                // A null return is how F# `unit` is represented when called from C#.
                return null;
            }
        }

        [Serializable]
        internal sealed partial class UserActivityReportHandler : FSharpFunc<Model.ApiMessage.Response, FSharpAsync<Unit>>
        {
            public MemberActivityReportVM @this;
            internal UserActivityReportHandler(MemberActivityReportVM this_) { this.@this = this_; }

            /// <summary>
            /// Only the `UserActivityReports` case fills in real data. Any other response sets the
            /// name to "Not found" and the reports to `Some` empty array rather than `None`, so
            /// consumers always see a finished result.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Model.ApiMessage.Response _arg1)
            {
                if (_arg1.IsUserActivityReports)
                {
                    var tupledArg = (Model.ApiMessage.Response.UserActivityReports)_arg1;
                    var u = tupledArg.Item1;
                    var tars = tupledArg.Reports;
                    @this.timedActivityReports.Value = FSharpOption<ImmutableArray<Model.Activity.TimedActivityReport>>.Some(tars);
                    @this.userName.Value = FSharpOption<string>.Some(u.FullName);
                    return DefaultAsyncBuilder.Zero();
                }
                @this.userName.Value = FSharpOption<string>.Some("Not found");
                @this.timedActivityReports.Value = FSharpOption<ImmutableArray<Model.Activity.TimedActivityReport>>.Some(ImmutableArray<Model.Activity.TimedActivityReport>.Empty);
                return DefaultAsyncBuilder.Zero();
            }
        }

        [Serializable]
        internal sealed class UserActivityReportRequest : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public MemberActivityReportVM @this;
            public Instant Since;
            internal UserActivityReportRequest(MemberActivityReportVM this_, Instant Since_) { this.@this = this_; this.Since = Since_; }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                var sc = @this.ServerConnection;
                // `Instant.Now` is read when the async is built in `Invoke`, not when the closure
                // is constructed, so the end of the range reflects call time.
                var fsapply = sc.responder.PostToServer.Invoke(Model.ApiMessage.Message.NewGetUserActivityReports(@this.userId, Since, Instant.Now));
                FSharpFunc<Model.ApiMessage.Response, FSharpAsync<Unit>> tempBinder = new UserActivityReportHandler(@this);
                // Bind only composes the steps; nothing is posted until the returned async is
                // actually run.
                return DefaultAsyncBuilder.Bind(fsapply, tempBinder);
            }
        }

        [Serializable]
        internal sealed partial class AssignmentTestResultHandler : FSharpFunc<FSharpValueOption<Questions.Test>, FSharpAsync<Unit>>
        {
            public MemberAssignmentActiveVM @this;
            public ImmutableArray<Questions.TestAssignment> TestAssignments;
            internal AssignmentTestResultHandler(MemberAssignmentActiveVM this_, ImmutableArray<Questions.TestAssignment> TestAssignments_) { this.@this = this_; this.TestAssignments = TestAssignments_; }

            /// <summary>
            /// A missing test clears `testAssignmentAndTest`, where null is F# `None`. A found test
            /// is paired with `TestAssignments[0]`, which relies on the caller passing a non-empty
            /// array.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(FSharpValueOption<Questions.Test> _arg2)
            {
                if (_arg2.IsNone)
                {
                    @this.testAssignmentAndTest.Value = null;
                    return DefaultAsyncBuilder.Zero();
                }
                var test = _arg2.Item;
                @this.testAssignmentAndTest.Value = FSharpOption<Tuple<Questions.TestAssignment, Questions.Test>>.Some(new Tuple<Questions.TestAssignment, Questions.Test>(TestAssignments[0], test));
                return DefaultAsyncBuilder.Zero();
            }
        }

        [Serializable]
        internal sealed partial class TestAssignmentResponseHandler : FSharpFunc<Model.ApiMessage.Response, FSharpAsync<Unit>>
        {
            public MemberAssignmentActiveVM @this;
            public ServerComm.ServerComm Server;
            internal TestAssignmentResponseHandler(MemberAssignmentActiveVM this_, ServerComm.ServerComm Server_) { this.@this = this_; this.Server = Server_; }

            public override FSharpAsync<Unit> Invoke(Model.ApiMessage.Response _arg1)
            {
                if (_arg1.IsTestAssignments)
                {
                    var tas = ((Model.ApiMessage.Response.TestAssignments)_arg1).Item;
                    // Only a response holding exactly one assignment continues. For zero or
                    // several assignments, or a different response case, control falls through and
                    // clears `testAssignmentAndTest`.
                    if (tas.Length == 1)
                    {
                        var fromRecord = ViewModel.Test.Test.FromTestRecord(tas[0].TestRecord, Server);
                        FSharpFunc<FSharpValueOption<Questions.Test>, FSharpAsync<Unit>> binder = new AssignmentTestResultHandler(@this, tas);
                        return DefaultAsyncBuilder.Bind(fromRecord, binder);
                    }
                }
                @this.testAssignmentAndTest.Value = null;
                return DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Fields are set with an object initializer. `Server` must be set because it is used for
        /// the post and is also passed on to the response handler.
        /// </summary>
        [Serializable]
        internal sealed class TestAssignmentRequest : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public MemberAssignmentActiveVM @this;
            public int AssignmentId;
            public ServerComm.ServerComm Server;

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                var response = Server.responder.PostToServer.Invoke(Model.ApiMessage.Message.NewGetTestAssignment(AssignmentId));
                FSharpFunc<Model.ApiMessage.Response, FSharpAsync<Unit>> binder = new TestAssignmentResponseHandler(@this, Server);
                return DefaultAsyncBuilder.Bind(response, binder);
            }
        }

        [Serializable]
        internal sealed partial class QuestionSetContentHandler : FSharpFunc<EduTypes.ContentResult<EduTypes.Content>, FSharpAsync<Unit>>
        {
            public MemberQuestionSetActiveVM @this;
            internal QuestionSetContentHandler(MemberQuestionSetActiveVM this_) { this.@this = this_; }

            /// <summary>
            /// Unlike the other handlers, any result other than found content of case `T` leaves
            /// `test` unchanged instead of clearing it.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(EduTypes.ContentResult<EduTypes.Content> _arg1)
            {
                if (_arg1 is EduTypes.ContentResult<EduTypes.Content>.FoundContent found)
                {
                    if (found.Item1.IsT)
                    {
                        var t = ((EduTypes.Content.T)found.Item1).Item;
                        @this.test.Value = FSharpOption<Questions.Test>.Some(t);
                        return DefaultAsyncBuilder.Zero();
                    }
                }
                return DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Looks up content by code `T` built from `testGuid` through `tryGetContentAndAuth`, then
        /// hands the result to `QuestionSetContentHandler`. All three fields must be set before
        /// `Invoke` runs.
        /// </summary>
        [Serializable]
        internal sealed class QuestionSetLoader : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public MemberQuestionSetActiveVM @this;
            public Guid testGuid;
            public ServerComm.ServerComm Server;

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                var content = Server.tryGetContentAndAuth(EduTypes.ContentByCode.NewT(testGuid));
                FSharpFunc<EduTypes.ContentResult<EduTypes.Content>, FSharpAsync<Unit>> binder = new QuestionSetContentHandler(@this);
                return DefaultAsyncBuilder.Bind(content, binder);
            }
        }
    }
}
