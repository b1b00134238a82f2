using System;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Core;
using Xunit;
using FSUtils;
using Questions;
using static Tests.Model.Wire;

namespace Tests.Model
{
    public class AssignmentSchedulingTests
    {
        static Instant In(double minutes) => Instant.Now + TimeSpan.FromMinutes(minutes);

        static AssignmentWithStartTime Homework(int id, double? dueInMinutes) =>
            new AssignmentWithStartTime(Assignment(id, AssignmentSettings.NewAssignment(dueInMinutes == null ? null
                : FSharpOption<AssignmentDueSettings>.Some(new AssignmentDueSettings(In(dueInMinutes.Value), false)))), FSharpValueOption<Instant>.None);

        static AssignmentWithStartTime Exam(int id, double windowEndsIn, double? startedAgo, double lengthMinutes) =>
            new AssignmentWithStartTime(Assignment(id, AssignmentSettings.NewExam(new ExamSettings(In(-600), In(windowEndsIn), TimeSpan.FromMinutes(lengthMinutes)))),
                startedAgo == null ? FSharpValueOption<Instant>.None : FSharpValueOption<Instant>.NewValueSome(In(-startedAgo.Value)));

        // Pending work comes first, least time left first, then work with no due date, then work
        // past due, the most recently passed first. A started exam ends at its start plus its
        // length, or when its window closes if that is sooner.
        [Fact]
        public void AssignmentsSortAndPartitionByTheTimeLeft()
        {
            var all = ImmutableArray.Create(
                Homework(1, -60 * 48),        // overdue by two days
                Homework(2, null),            // no due date
                Homework(3, 60 * 24),         // due tomorrow
                Exam(4, 180, 50, 60),         // started 50 min ago, 10 min left
                Homework(5, -60),             // overdue by an hour
                Exam(6, 30, null, 60),        // not started, window closes in 30 min
                Exam(7, 180, 180, 60),        // ran out two hours ago
                Exam(8, 20, 10, 60),          // window closes (in 20 min) before the hour is up
                Homework(9, 120));            // due in two hours

            static int[] Ids(ImmutableArray<TestAssignment> tas) => tas.Select(t => t.Id).ToArray();
            Assert.Equal(new[] { 4, 8, 6, 9, 3, 2, 5, 7, 1 }, Ids(AssignmentWithStartTime.Sort(all)));
            var (current, past) = AssignmentWithStartTime.Partition(all);
            Assert.Equal(new[] { 4, 8, 6, 9, 3, 2 }, Ids(current));
            Assert.Equal(new[] { 5, 7, 1 }, Ids(past));
        }
    }
}
