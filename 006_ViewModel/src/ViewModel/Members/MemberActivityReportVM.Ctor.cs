using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Gjallarhorn;
using Model.Activity;
using FSUtils;
using GraphRendering;

namespace ViewModel.Members {
    public partial class MemberActivityReportVM {
        /// <summary>2 once the file's start-up code (ViewModelSetup) has set the shared start instant.</summary>
        internal static int InitializationStage;

        /// <summary>
        /// Touching the class runs the start-up code of its file first, as an F# file does, so the
        /// shared start instant exists before any report view model reads it.
        /// </summary>
        static MemberActivityReportVM() {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ViewModelSetup).TypeHandle);
        }

        /// <summary>
        /// One member's activity since the shared start instant: fetched now and again whenever
        /// the start changes.
        /// </summary>
        public MemberActivityReportVM(int userId, ServerComm.ServerComm serverConnection) {
            this.userId = userId;
            ServerConnection = serverConnection;
            Disposables = new SimpleCD();
            userName = Mutable.create<FSharpOption<string>>(null);
            timedActivityReports = Mutable.create<FSharpOption<ImmutableArray<TimedActivityReport>>>(null);
            Disposables.Add(Signal2.bind(new ViewModelSetup.ActivityReportRefresher { @this = this }, startInst));
        }
    }
}
