/*
 * Holds an institution's assignments and test records as optional mutables and refreshes them.
 * getData clears all three to None. It then returns a delayed workflow from AssignmentHelpers that
 * gets this instance, so the fetch can fill them once the caller runs it.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Gjallarhorn;
using System.Collections.Immutable;
using Questions;
using EduTypes;
using GraphRendering;

namespace ViewModel.Assignments{
    public partial class InstAssignmentsVM{

        internal short institutionId;
        internal ServerComm.ServerComm ServerConnection;
        
        internal IMutatable<FSharpOption<ImmutableArray<TestAssignment>>> assignedByMe;
        /// <summary>
        /// The public properties hand out the mutables themselves, so views can write them as well
        /// as observe them.
        /// </summary>
        public IMutatable<FSharpOption<ImmutableArray<TestAssignment>>> AssignedByMe => assignedByMe;
        internal IMutatable<FSharpOption<ImmutableArray<TestAssignment>>> otherInstAssignments;
        public IMutatable<FSharpOption<ImmutableArray<TestAssignment>>> OtherInstitutionalAssignments => otherInstAssignments;
        internal IMutatable<FSharpOption<ImmutableArray<TestRecord>>> institutionalTestRecords;
        public IMutatable<FSharpOption<ImmutableArray<TestRecord>>> InstitutionalTestRecords => institutionalTestRecords;
        public FSharpAsync<FSharpResult<string,string>> GetData() => getData();
        internal FSharpAsync<FSharpResult<string,string>> getData(){
            // These resets happen when getData is called, not when the workflow runs, so bound
            // views drop stale data at once even if the returned workflow is never started.
            assignedByMe.Value = FSharpOption<ImmutableArray<TestAssignment>>.None;
            otherInstAssignments.Value = FSharpOption<ImmutableArray<TestAssignment>>.None;
            institutionalTestRecords.Value = FSharpOption<ImmutableArray<TestRecord>>.None;
            
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<FSharpResult<string,string>>(new AssignmentHelpers.FetchInstitutionalAssignments(this));
        }
    }
}
