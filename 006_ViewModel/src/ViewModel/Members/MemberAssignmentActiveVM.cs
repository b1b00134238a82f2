using System;
using Gjallarhorn;
using Microsoft.FSharp.Core;
using Questions;

namespace ViewModel.Members
{
    /// <summary>
    /// Only one assignment may be active (ready to take) at once, per member.
    /// </summary>
    [Serializable]
    public class MemberAssignmentActiveVM
    {
        /// <summary>
        /// Starts as None, meaning no assignment is active; holding one optional pair keeps the
        /// limit of one at a time.
        /// </summary>
        internal IMutatable<FSharpOption<Tuple<TestAssignment, Questions.Test>>> testAssignmentAndTest =
            Mutable.Create(FSharpOption<Tuple<TestAssignment, Questions.Test>>.None);

        public ISignal<FSharpOption<Tuple<TestAssignment, Questions.Test>>> TestAssignmentAndTest
        {
            get
            {
                // Exposed read-only, so only code in this assembly can change the active
                // assignment.
                return testAssignmentAndTest.AsSignal;
            }
        }

        /// <summary>The assignment of the given id and its test, fetched now.</summary>
        public MemberAssignmentActiveVM(int taId, ServerComm.ServerComm serverComm)
        {
            Microsoft.FSharp.Control.FSharpAsync.Start(Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
                new GraphRendering.ViewModelSetup.TestAssignmentRequest { @this = this, AssignmentId = taId, Server = serverComm }), null);
        }
    }
}
