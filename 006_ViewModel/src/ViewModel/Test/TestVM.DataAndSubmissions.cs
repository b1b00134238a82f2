using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Core;
using FSUtils;

namespace ViewModel.Test
{
    public partial class TestVM
    {
        /// <summary>The view models that live as long as this one (assignment settings ...).</summary>
        internal SimpleCD cd => disposable;

        /// <summary>
        /// Reads the stored attempts again, in the assignment's window: which items are still
        /// unfinished, and the test's score as the sum of its items' scores.
        /// </summary>
        internal void updateData()
        {
            var range = ViewModel.Question.AssignmentSettingsVM.UpdatedDateRangeFromVMOpt(settingsVMOpt);
            var from = range.Item1;
            var until = range.Item2;
            unFinished.Value = ImmArray.map(new GraphRendering.TestVMHelpers.UnfinishedItemFilter(until, from), test.Items);
            testScore.Value = test.Items.Aggregate(new Questions.Score(0.0, 0.0),
                (total, ti) => total + LocalDb.Attempts.scoreStatus(ti, from, until).Item1);
        }

        /// <summary>
        /// Each submission on an item is recorded as an attempt activity and synced, the data is
        /// read again, and the caller's own action (if any) runs.
        /// </summary>
        internal void followSubmissions(FSharpOption<Questions.TestAssignment> assignmentOpt, FSharpOption<FSharpFunc<Unit, Unit>> onSubmission)
        {
            var startAttempt = new GraphRendering.TestVMHelpers.StartAttemptAction { @this = this, assignmentOpt = assignmentOpt };
            disposable.Add(System.ObservableExtensions.Subscribe(submitEvent.Publish, _ =>
            {
                startAttempt.Invoke(null);
                if (onSubmission != null) onSubmission.Value.Invoke(null);
            }));
            updateData();
        }
    }
}
