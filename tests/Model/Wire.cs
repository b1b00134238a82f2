/*
 * Shared fixture values for the model tests: a teacher, a class, an institution, a test record,
 * the question it refers to and two attempts against that record's items. The codes match across
 * values: the record's fixed item is question 5, its random list is 9, and the attempts point at
 * those same codes. Every timestamp comes from At, so values and their comparisons repeat from run
 * to run. Assignment joins the record, class and teacher with settings the caller chooses.
 */
using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using FSUtils;
using EduTypes;
using Model.Activity;
using Model.UsersAndInstitutions;
using Questions;
using Subs = Mathematics.SymbolicAlgebra.Substitution.Substitutions;

namespace Tests.Model
{
    // Values of the protocol as the server and the client hold them.
    static class Wire
    {
        /// <summary>
        /// Builds a UTC instant on the given day at minute 30, so At(2, 10) is 10:30 on day 2, and
        /// attempts made with it fall after an assignment made at At(1).
        /// </summary>
        internal static Instant At(int day, int hour = 9) => Instant.FromUTCDateTime(new DateTime(2026, 3, day, hour, 30, 0));

        internal static readonly User Teacher = new User("Noether", 7, "Emmy", "emmy@school.test");
        internal static readonly Class Class9 = new Class(31, 2, "9B", false);
        internal static readonly Institution School = new Institution(2, "Hill School", FSharpOption<string>.Some("school.test"), null);

        /// <summary>
        /// Assignment is a method, so it reads Fractions only after the type's static fields have
        /// all been set.
        /// </summary>
        internal static TestAssignment Assignment(int id, AssignmentSettings settings) =>
            new TestAssignment(id, Fractions, Class9, Teacher, At(1), settings);

        /// <summary>
        /// Items are referenced by kind and code: Q 5 is SumQuestion below and RQL 9 is the random
        /// list named in the second attempt.
        /// </summary>
        internal static readonly TestRecord Fractions = new TestRecord(new Guid("6f1c2b9e-1d2a-4c35-9e61-0b8f7d3a2c10"), "Fractions",
            ImmutableArray.Create(new TestItemByCode(TestItemType.Q, 5), new TestItemByCode(TestItemType.RQL, 9)),
            FSharpList<Tag>.Empty, FSharpOption<int>.Some(7), FSharpOption<short>.Some(2));

        /// <summary>
        /// The integer answer 12 is 5+7, which is the answer the first attempt stores.
        /// </summary>
        internal static readonly Question SumQuestion = new Question(5, new QuestionData("What is $5+7$?",
            ImmutableArray.Create(new QPart("Add.", Question2.NewѪInt(12, NamedVarCond.Default, Subs.Empty), null, null, null)),
            ImmutableArray<Tag>.Empty, global::AnswerEvaluation.DifficultyPresets.AsMediumDefault, null, null, ImmutableArray<Link>.Empty));

        // An answer to a fixed question and one to a sampled random question list.
        internal static readonly ImmutableArray<QorSampledRQLAttempt> Attempts = ImmutableArray.Create(
            new QorSampledRQLAttempt(QorSampledRQLId.NewQ(5), 0, At(2), QPAns.NewInt(12), false),
            new QorSampledRQLAttempt(QorSampledRQLId.NewRQL(new RQLId(9, new Replacements(new Subs(new[] { Tuple.Create('a', Tests.AnswerEvaluation.FormulaTests.parse("3")) }, null), 1))),
                1, At(2, 10), QPAns.NewFa(Tests.AnswerEvaluation.FormulaTests.parse("x^2+1")), true));
    }
}
