using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Questions
{
    public partial struct AssignmentWithStartTime
    {
        /// <summary>
        /// Orders assignments by their (group, time) key: pending ones first with the least time
        /// left first, then those without a due date, then those past due, the most recent first.
        /// Assignments with equal keys keep their order.
        /// </summary>
        internal static ImmutableArray<TestAssignment> SortByGroupAndRank(ImmutableArray<Tuple<TestAssignment, Tuple<int, double>>> ranked) =>
            ranked.OrderBy(x => x, Comparer<Tuple<TestAssignment, Tuple<int, double>>>.Create(App.AssignmentScheduling.TimeRemainingComparer.Invoke))
                  .Select(App.AssignmentScheduling.TestAssignmentSelector.Instance.Invoke)
                  .ToImmutableArray();
    }
}
