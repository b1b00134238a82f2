/*
 * Loads a member's timed activity reports and, in a second class, one question set.
 * getActivityReports clears the report mutable to None, then starts a request built from a
 * ViewModelSetup closure holding this instance and the start instant, without waiting for it.
 * MemberQuestionSetActiveVM starts its loader from its constructor. Dispose hands cleanup to the
 * Disposables holder.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Gjallarhorn;
using Model.Activity;
using System.Collections.Immutable;
using FSUtils;
using GraphRendering;

namespace ViewModel.Members{
    public partial class MemberActivityReportVM: IDisposable{
        internal int userId;
        internal ServerComm.ServerComm ServerConnection;

        internal IMutatable<FSharpOption<string>> userName;
        public ISignal<FSharpOption<string>> UserName =>  userName.AsSignal;
        /// <summary>
        /// Static, so every MemberActivityReportVM shares one start instant, and setting Start on
        /// one instance changes it for all.
        /// </summary>
        internal static IMutatable<Instant> startInst;
        public Instant Start{ get => startInst.Value; set => startInst.Value = value; }

        internal SimpleCD Disposables;
        internal IMutatable<FSharpOption<ImmutableArray<TimedActivityReport>>> timedActivityReports;
        public ISignal<FSharpOption<ImmutableArray<TimedActivityReport>>> TimedActivityReports => timedActivityReports.AsSignal;

        void IDisposable.Dispose(){
            Disposables.Dispose();
        }        
        internal void getActivityReports(Instant s){
            // Cleared before the request starts, so reports for an earlier instant are not shown
            // while the new request runs.
            timedActivityReports.Value = FSharpOption<ImmutableArray<TimedActivityReport>>.None;
            FSharpAsync.Start(
                ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ViewModelSetup.UserActivityReportRequest(this, s)),
                null
            );
        }

    }
    public class MemberQuestionSetActiveVM{
        internal int userId;        
        internal IMutatable<FSharpOption<Questions.Test>> test;

        public int UserId => userId;
        public ISignal<FSharpOption<Questions.Test>> Test => test.AsSignal;

        /// <summary>The member's question set of the given test, fetched now.</summary>
        public MemberQuestionSetActiveVM(int userId, Guid testGuid, ServerComm.ServerComm serverComm){
            this.userId = userId;
            // Null is how F# represents None, so Test reports None until the loader sets a value.
            test = Mutable.create<FSharpOption<Questions.Test>>(null);
            FSharpAsync.Start(ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
                new ViewModelSetup.QuestionSetLoader { @this = this, testGuid = testGuid, Server = serverComm }), null);
        }

    }
}
