using System;
using System.Collections.Immutable;
using System.Linq;
using AnswerEvaluation;
using FSUtils;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Questions.Attempts;

namespace Questions
{
    public partial class Test
    {
        public Test(Guid guid, string title, ImmutableArray<TestItem> items, FSharpList<EduTypes.Tag> tags, string description, FSharpOption<int> createdByUser, FSharpOption<short> instId)
        {
            this.guid = guid;
            this.title = title;
            this.Items = items;
            this.tags = tags;
            this.description = description;
            this.createdByUser = createdByUser;
            this.instId = instId;
        }

        public Guid Guid => guid;
        public string Title => title;
        public FSharpList<EduTypes.Tag> Tags => tags;
        public string Description => description;
        public FSharpOption<int> CreatedByUser => createdByUser;
        public FSharpOption<short> InstId => instId;

        public EduTypes.TestSearchRecord ToTestSearchRecord() => new EduTypes.TestSearchRecord(guid, title, avgDifficulty());
    }

    /// <summary>
    /// The evaluation of one test item from its attempts: a question's evaluation or a random
    /// question list's.
    /// </summary>
    [Serializable]
    public abstract class TestItemEvaluation
    {
        internal TestItemEvaluation() { }

        [Serializable]
        public class Q : TestItemEvaluation
        {
            internal readonly QorSampledRQLEvaluation item;
            internal Q(QorSampledRQLEvaluation item) { this.item = item; }
            public QorSampledRQLEvaluation Item => item;
        }

        [Serializable]
        public class RQL : TestItemEvaluation
        {
            internal readonly RQLEvaluation item;
            internal RQL(RQLEvaluation item) { this.item = item; }
            public RQLEvaluation Item => item;
        }

        public static TestItemEvaluation NewQ(QorSampledRQLEvaluation item) => new Q(item);
        public static TestItemEvaluation NewRQL(RQLEvaluation item) => new RQL(item);

        public static TestItemEvaluation FromTestItemAttempts(TestItemAttempts tia)
        {
            if (tia is TestItemAttempts.QuestionAttempts q)
                return NewQ(QorSampledRQLEvaluation.FromQuestionAttempts(q.item));
            var rql = (TestItemAttempts.RandomListAttempts)tia;
            return NewRQL(RQLEvaluation.FromRQLAttempts(rql.item));
        }

        /// <summary>
        /// A list's score is its score out of one, counted at the list's marks.
        /// </summary>
        public Score Score
        {
            get
            {
                if (this is Q q) return q.item.Score;
                var e = ((RQL)this).item;
                return e.rql.totalMarks * e.Score;
            }
        }

        /// <summary>
        /// A list is Correct once its completion condition is met; before that it takes the status
        /// of its latest variant, and NotStarted while no variant has been attempted.
        /// </summary>
        public QuestionStatus QuestionStatus
        {
            get
            {
                if (this is Q q) return q.item.QuestionStatus;
                var e = ((RQL)this).item;
                if (e.CCIsSatisfied) return QuestionStatus.Correct;
                var started = e.statuses.Where(s => s != QuestionStatus.NotStarted).ToArray();
                return started.Length == 0 ? QuestionStatus.NotStarted : started[started.Length - 1];
            }
        }
    }

    /// <summary>
    /// What a random question list asks of the learner next: whether every variant drawn so far
    /// is finished, and whether the completion condition is met.
    /// </summary>
    [Serializable]
    public class RQLTodoStatus
    {
        internal bool allSamplesFinished;
        internal bool ccCompleted;

        public RQLTodoStatus(bool allSamplesFinished, bool ccCompleted)
        {
            this.allSamplesFinished = allSamplesFinished;
            this.ccCompleted = ccCompleted;
        }

        public bool AllSamplesFinished => allSamplesFinished;
        public bool CCCompleted => ccCompleted;

        public static RQLTodoStatus FromRQLEvaluation(RQLEvaluation e) =>
            new RQLTodoStatus(e.statuses.All(s => !QuestionStatusModule.isUnfinished(s)), e.CCIsSatisfied);

        public override bool Equals(object obj) =>
            obj is RQLTodoStatus o && o.allSamplesFinished == allSamplesFinished && o.ccCompleted == ccCompleted;

        public override int GetHashCode() => (allSamplesFinished ? 1 : 0) + (ccCompleted ? 2 : 0);
    }
}

namespace Questions.Attempts
{
    public partial class RQLAttempts
    {
        public ImmutableArray<QorSampledRQLAttempts> QorSampledRQLAttempts => qas;
    }

    public abstract partial class TestItemAttempts
    {
        /// <summary>
        /// The attempts on each item of the test, in the test's order: an item takes the attempts
        /// made at its code that pass the filter.
        /// </summary>
        public static ImmutableArray<TestItemAttempts> AttemptsFromTest(Test t, ImmutableArray<QorSampledRQLAttempt> atts, FSharpFunc<QorSampledRQLAttempt, bool> filter)
        {
            var itemFilter = new QuestionFunctions.TestItemAttemptsFilter(filter);
            return ImmArray.map(FuncConvert.FromFunc((TestItem ti) =>
            {
                EduTypes.TestItemByCode code = QuestionFunctions.TestItemToByCodeConverter.Invoke(ti);
                return itemFilter.Invoke(ti, atts.Where(att => QuestionFunctions.AttemptToByCodeConverter.Invoke(att).Equals(code)));
            }), t.Items);
        }
    }
}
