/*
 * Works out how long each test assignment has left before its deadline, and supplies the F#
 * function objects that order, filter and project assignments and attempts by that deadline.
 * TimeRemainingMapper pairs each assignment with a signed remaining-time tuple built by
 * RemainingTime. TimeRemainingComparer orders those pairs, HasNoTimeRemaining filters them, and
 * TestAssignmentSelector turns a pair back into its assignment. DueDateSelector and the two
 * attempt predicates work on due settings and attempts directly.
 */
using System;
using Microsoft.FSharp.Core;
using FSUtils;
using Questions;
using static Microsoft.FSharp.Core.LanguagePrimitives.HashCompare;

namespace App {
    static class AssignmentScheduling {
        /// <summary>
        /// Returns a sign flag and a non-negative number of seconds. A deadline 90 s ahead gives
        /// (-1, 90.0), and one 30 s ago gives (+1, 30.0). A deadline at exactly the current instant
        /// takes the +1 branch. The flag comes first, so comparing these tuples puts upcoming
        /// deadlines before passed ones.
        /// </summary>
        internal static Tuple<int, double> RemainingTime(Instant dt) {
            double t;
            var now = Instant.Now;
            var delta = dt - now;
            t = delta.TotalSeconds;
            return (t > 0.0) ? Tuple.Create(-1,t) : Tuple.Create(+1,-t);
        }

        /// <summary>
        /// Stateless selector, so the single shared Instance serves every call.
        /// </summary>
        [Serializable]
        internal sealed class DueDateSelector : FSharpFunc<AssignmentDueSettings, Instant> {
            internal DueDateSelector() {
            }
            public override Instant Invoke(AssignmentDueSettings ads) {
                return ads.due;
            }
            internal static readonly DueDateSelector Instance = new DueDateSelector();
        }

        /// <summary>
        /// Keeps only attempts stamped at or before the due instant. The bound is inclusive, so an
        /// attempt stamped exactly at the due time passes.
        /// </summary>
        [Serializable]
        internal sealed class AttemptBeforeDueFilter : FSharpFunc<QorSampledRQLAttempt, bool> {
            public AssignmentDueSettings DueSettings;
            internal AttemptBeforeDueFilter(AssignmentDueSettings ads) {
                this.DueSettings = ads;
            }
            public override bool Invoke(QorSampledRQLAttempt qpa) {
                return GenericLessOrEqualIntrinsic(qpa.Timestamp, DueSettings.due);
            }
        }

        /// <summary>
        /// The no-limit counterpart to AttemptBeforeDueFilter: it accepts every attempt whatever
        /// its timestamp.
        /// </summary>
        [Serializable]
        internal sealed class AcceptAllAttempts : FSharpFunc<QorSampledRQLAttempt, bool> {
            internal AcceptAllAttempts() {
            }
            public override bool Invoke(QorSampledRQLAttempt _arg1) {
                return true;
            }
            internal static readonly AcceptAllAttempts Instance = new AcceptAllAttempts();
        }

        [Serializable]
        internal sealed class TimeRemainingMapper : FSharpFunc<AssignmentWithStartTime, Tuple<TestAssignment, Tuple<int, double>>> {
            internal TimeRemainingMapper() {
            }
            public override Tuple<TestAssignment, Tuple<int, double>> Invoke(AssignmentWithStartTime taws) {
                var assignment = taws.Assignment;
                var settings = taws.Assignment.assignmentSettings;
                Tuple<int, double> remaining;
                // An exam that has not started is timed against the window end. A started exam is
                // timed against whichever comes first, the window end or start plus examLength.
                // For example, a 60-minute exam started 20 minutes before the window closes is cut
                // off at the window close.
                if (settings is AssignmentSettings.Exam exam) {
                    var examSettings = exam.item;
                    var started = taws.started;
                    if (!started.IsSome) {
                        remaining = RemainingTime(examSettings.endTime);
                    } else {
                        var start = started.Value;
                        // When the two instants are equal the endTime branch runs, which gives the
                        // same result either way.
                        if (GenericLessOrEqualIntrinsic(examSettings.endTime, start + examSettings.examLength)) {
                            remaining = RemainingTime(examSettings.endTime);
                        } else {
                            remaining = RemainingTime(start + examSettings.examLength);
                        }
                    }
                } else {
                    var homework = (AssignmentSettings.Assignment)settings;
                    if (homework._due != null) {
                        var dueSettings = homework._due.Value;
                        remaining = RemainingTime(dueSettings.due);
                    } else {
                        // Homework with no due date gets flag 0, so in comparisons it sits between
                        // upcoming (-1) and passed (+1) deadlines.
                        remaining = new Tuple<int, double>(0, 0.0);
                    }
                }
                return new Tuple<TestAssignment, Tuple<int, double>>(assignment, remaining);
            }
            internal static readonly TimeRemainingMapper Instance = new TimeRemainingMapper();
        }

        /// <summary>
        /// Compares the remaining-time tuples structurally: by flag first, then by seconds.
        /// Upcoming deadlines sort soonest first, and passed ones sort most recently passed first.
        /// For example, (-1, 90) precedes (-1, 300), and (-1, 5) precedes (+1, 2).
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Closure)]
        [Serializable]
        internal static class TimeRemainingComparer {
            internal static int Invoke(Tuple<TestAssignment, Tuple<int, double>> tupledArg, Tuple<TestAssignment, Tuple<int, double>> other) {
                var left = tupledArg.Item2;
                var right = other.Item2;
                if (GenericLessThanIntrinsic(left, right)) {
                    return -1;
                }
                if (GenericLessOrEqualIntrinsic(left, right)) {
                    return 0;
                }
                return 1;
            }
        }

        [Serializable]
        internal sealed class TestAssignmentSelector : FSharpFunc<Tuple<TestAssignment, Tuple<int, double>>, TestAssignment> {
            internal TestAssignmentSelector() {
            }
            public override TestAssignment Invoke(Tuple<TestAssignment, Tuple<int, double>> tupledArg) {
                return tupledArg.Item1;
            }
            internal static readonly TestAssignmentSelector Instance = new TestAssignmentSelector();
        }

        /// <summary>
        /// True when the flag is -1 or 0, meaning a deadline still ahead or no due date. Only
        /// passed deadlines (+1) are rejected.
        /// </summary>
        [Serializable]
        internal sealed class HasNoTimeRemaining : FSharpFunc<Tuple<TestAssignment, Tuple<int, double>>, bool> {
            internal HasNoTimeRemaining() {
            }
            public override bool Invoke(Tuple<TestAssignment, Tuple<int, double>> tupledArg) {
                var Item1 = tupledArg.Item2.Item1;
                return Item1 <= 0;
            }
            internal static readonly HasNoTimeRemaining Instance = new HasNoTimeRemaining();
        }
    }
}
