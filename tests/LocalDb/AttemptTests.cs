/*
 * Stores two attempts in the temporary general realm and reads them back: a formula answer to
 * question 1 at t1, and an answer at t0 on a sample drawn from random list 1. GetAttempts must
 * pick attempts by kind and time, scoreStatus must mark the question correct, and
 * randomQuestionReplacements must return the sample's stored replacements.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Xunit;
using FSUtils;
using Questions;
using LocalDbTypesQueries;

namespace Tests.LocalDb
{
    [Collection("General realm")]
    public class AttemptTests
    {
        public AttemptTests(GeneralRealm realm) { }

        /// <summary>
        /// Part 0, no hint used, with a whole-number answer.
        /// </summary>
        static QorSampledRQLAttempt Attempt(QorSampledRQLId id, int answer, Instant at) =>
            new QorSampledRQLAttempt(id, 0, at, QPAns.NewInt(answer), false);

        static (int, bool, QPAns, DateTime) Key(QorSampledRQLAttempt a) =>
            (a.QOrSampledRQLId.Code, a.QOrSampledRQLId.IsRQL, a.Answer, a.Timestamp.DTO.UtcDateTime);

        [Fact]
        public void AttemptsAreChosenByKindAndTimeAndScoreTheirTestItem()
        {
            var rql = ContentLookup.RQLByCode(1).Value;
            // Draws a sample of list 1 from an empty replacements array; its id carries the
            // replacements that set it apart from question 1.
            var sampled = QorSampledRQL.TryGenerateSampledRQL(rql, ImmutableArray<Replacements>.Empty).Value;
            var t0 = Instant.FromDateTimeOffset(new DateTimeOffset(2020, 1, 1, 0, 0, 0, TimeSpan.Zero));
            var t1 = Instant.FromDateTimeOffset(new DateTimeOffset(2020, 1, 2, 0, 0, 0, TimeSpan.Zero));
            var question = ContentLookup.QuestionByCode(1).Value;
            Attempts.AddAttempt(new QorSampledRQLAttempt(QorSampledRQLId.NewQ(1), 0, t1, QPAns.NewFa(TeX.Parse.parseFormula(TeX.ParsingContext.Default, "2x").ResultValue), false));
            Attempts.AddAttempt(Attempt(sampled.QorSampledRqlId, 0, t0));

            // The question code 1 and the list code 1 are told apart by the replacements stored with a list's attempt.
            var onList = Attempts.GetAttempts(1, true, t0, t1);
            Assert.Equal(sampled.QorSampledRqlId, Assert.Single(onList).QOrSampledRQLId);
            // The question's attempt is at t1, so the range t0 to t0 misses it, while t1 to t1, a
            // single instant, holds it.
            Assert.Empty(Attempts.GetAttempts(1, false, t0, t0));
            Assert.Single(Attempts.GetAttempts(1, false, t1, t1));

            var (score, status) = global::LocalDb.Attempts.scoreStatus(TestItem.NewQ(question), t0, t1);
            Assert.Equal((1.0, 1.0, QuestionStatus.Correct), (score.Marks, score.MarksAvailable, status));
            Assert.Equal(new[] { sampled.ReplacementsOpt.Value }, global::LocalDb.Attempts.randomQuestionReplacements(rql));
        }
    }
}
