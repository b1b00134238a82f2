using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Questions;
using Questions.Attempts;
using Instant = global::FSUtils.Instant;

namespace LocalDb {
    public static partial class Attempts {
        /// <summary>
        /// The stored attempts on the random question list from fromTime to toTime, grouped by
        /// sampled variant. The visitor (the variant now shown) is listed even without attempts;
        /// with no visitor and answerAtLeastOnce false, the stored sampling, drawn but perhaps
        /// never answered, is listed the same way.
        /// </summary>
        public static RQLAttempts rqlAttemptStatus(RandomQuestionList rql, bool answerAtLeastOnce, Instant fromTime, Instant toTime, FSharpOption<Replacements> visitor) {
            var qpas = LocalDbTypesQueries.Attempts.GetAttempts(rql.Code, true, fromTime, toTime);
            var unattempted = (visitor != null || answerAtLeastOnce) ? visitor : LocalDbTypesQueries.Attempts.GetRQLSampling(rql.Code);
            return RQLAttempts.StatusesFromQPAttemptsAtRQL(rql, qpas, unattempted);
        }

        static ImmutableArray<QorSampledRQLAttempt> testItemAttempts(TestItem ti, Instant from, Instant until) =>
            ti is TestItem.RandomListItem rli
                ? LocalDbTypesQueries.Attempts.GetAttempts(rli.Item.Code, true, from, until)
                : LocalDbTypesQueries.Attempts.GetAttempts(((TestItem.QuestionItem)ti).Item.Code, false, from, until);

        /// <summary>
        /// Score and status of a test item from its stored attempts between from and until.
        /// </summary>
        public static Tuple<Score, QuestionStatus> scoreStatus(TestItem ti, Instant from, Instant until) {
            var evaluation = TestItemEvaluation.FromTestItemAttempts(TestItemAttempts.FromQPAttempts(ti, testItemAttempts(ti, from, until)));
            return Tuple.Create(evaluation.Score, evaluation.QuestionStatus);
        }

        public static bool isUnfinished(TestItem ti, Instant from, Instant until) =>
            QuestionStatusModule.isUnfinished(scoreStatus(ti, from, until).Item2);
    }
}
