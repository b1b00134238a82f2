/*
 * Pairs a test assignment with its optional start instant and orders groups of such pairs for
 * assigning and starting tests. AppendTestAssignmentRank turns each pair into the assignment plus
 * an (int, double) rank produced by TimeRemainingMapper. Sort ranks the whole list and then orders
 * it with SortByGroupAndRank. Partition first splits the ranked pairs with the HasNoTimeRemaining
 * predicate and then orders each half the same way. Equality and hashing cover both fields.
 */
using System;
using System.Collections;
using System.Collections.Immutable;
using FSUtils;
using Microsoft.FSharp.Core;

namespace Questions {
    /// A tuple between TestAssigment and StartedTest
    [Serializable]
    [Struct]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public partial struct AssignmentWithStartTime : IEquatable<AssignmentWithStartTime>, IStructuralEquatable {
        /// test to start
        internal TestAssignment Assignment;
        /// start time of the test, if already started
        internal FSharpValueOption<Instant> started;

        public AssignmentWithStartTime(TestAssignment assignment, FSharpValueOption<Instant> started) {
            this.Assignment = assignment;
            this.started = started;
        }

        /// start paired with assignment
        internal static ImmutableArray<Tuple<TestAssignment, Tuple<int, double>>> AppendTestAssignmentRank(ImmutableArray<AssignmentWithStartTime> tawsts) {
            // Output keeps the input's length and order; only the assignment survives, next to its
            // rank.
            return ImmArray.map<AssignmentWithStartTime, Tuple<TestAssignment, Tuple<int, double>>>(App.AssignmentScheduling.TimeRemainingMapper.Instance, tawsts);
        }

        /// sort as we want to assign and start tests
        public static ImmutableArray<TestAssignment> Sort(ImmutableArray<AssignmentWithStartTime> l) {
            return SortByGroupAndRank(AppendTestAssignmentRank(l));
        }

        /// partition in two sets and sort each of them
        public static Tuple<ImmutableArray<TestAssignment>, ImmutableArray<TestAssignment>> Partition(ImmutableArray<AssignmentWithStartTime> l) {
            // Ranking happens once, before the split, so both halves carry ranks computed the same
            // way.
            var parts = ImmArray.partition<Tuple<TestAssignment, Tuple<int, double>>>(App.AssignmentScheduling.HasNoTimeRemaining.Instance, AppendTestAssignmentRank(l));
            // Item1 holds the pairs the predicate accepted and Item2 the rest; the result tuple
            // keeps that order.
            var matching = parts.Item1;
            var others = parts.Item2;
            return new Tuple<ImmutableArray<TestAssignment>, ImmutableArray<TestAssignment>>(SortByGroupAndRank(matching), SortByGroupAndRank(others));
        }

        public int GetHashCode(IEqualityComparer comp) {
            int num = 0;
            // started is folded in first, starting from num = 0, so this step alone gives
            // -1640531527 plus the started hash.
            num = -1640531527 + (started.GetHashCode(comp) + ((num << 6) + (num >> 2)));
            // The Assignment hash is mixed with the shifted previous num. Swapping these two steps
            // would change every hash, so they must stay in this order to match stored values.
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<TestAssignment>(comp, Assignment) + ((num << 6) + (num >> 2)));
            return num;
        }

        public override int GetHashCode() {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, IEqualityComparer comp) {
            if (!(obj is AssignmentWithStartTime)) {
                return false;
            }
            AssignmentWithStartTime other = (AssignmentWithStartTime)obj;
            // Compares Assignment first and checks started only on a match, both with the caller's
            // comparer.
            if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<TestAssignment>(comp, Assignment, other.Assignment)) {
                return started.Equals((object)other.started, comp);
            }
            return false;
        }

        public bool Equals(AssignmentWithStartTime obj) {
            if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<TestAssignment>(Assignment, obj.Assignment)) {
                // Uses F# equivalence-relation equality, under which NaN values inside a field
                // compare equal to themselves, unlike the comparer overload.
                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpValueOption<Instant>>(started, obj.started);
            }
            return false;
        }

        public override bool Equals(object obj) {
            if (!(obj is AssignmentWithStartTime)) {
                return false;
            }
            return Equals((AssignmentWithStartTime)obj);
        }
    }
}
