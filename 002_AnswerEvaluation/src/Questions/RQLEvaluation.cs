using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using FSUtils;
using AnswerEvaluation;
using Questions.Attempts;

namespace Questions
{
    /// <summary>
    /// Scores a random question list from the scores of its variants, in the order they were
    /// answered, against its completion condition.
    /// </summary>
    [Serializable]
    public partial class RQLScorer
    {
        internal CompletionCondition cc;
        internal ImmutableArray<Score> scores;

        public RQLScorer(CompletionCondition cc, ImmutableArray<Score> scores)
        {
            this.cc = cc;
            this.scores = scores;
        }

        public CompletionCondition CompletionCondition => cc;
        public ImmutableArray<Score> Scores => scores;

        /// <summary>
        /// True once the condition has been met at some point of the answering.
        /// </summary>
        public bool CCIsSatisfied
        {
            get
            {
                var check = new CompletionChecks.PrefixCompletionCheck { @this = this };
                for (int i = 0; i < scores.Length; i++)
                    if (check.Invoke(i))
                        return true;
                return false;
            }
        }

        private ImmutableArray<Score> NormalisedScores => ImmArray.map(CompletionChecks.ScoreNormaliser.Instance, scores);

        /// <summary>
        /// The list's score out of one. For AtLeastNRight n it is the mean of the n best variant
        /// scores; for Streak n, the best mean over n consecutive variants. Missing variants count
        /// as zero.
        /// </summary>
        public Score Score
        {
            get
            {
                var normalised = NormalisedScores;
                if (cc is CompletionCondition.AtLeastNRight atLeast)
                {
                    int n = Math.Max(atLeast.item, 1);
                    var best = ImmArray.sortBy(CompletionChecks.NegatedMarksSelector.Instance, normalised);
                    double sum = best.Take(n).Sum(s => s.marks);
                    return new Score(sum / n, 1.0);
                }
                int k = Math.Max(((CompletionCondition.Streak)cc).item, 1);
                var windowScore = new CompletionChecks.WindowScoreFunction(k);
                if (normalised.Length < k)
                    return new Score(windowScore.Invoke(normalised), 1.0);
                var selector = new CompletionChecks.ScoreWindowSelector { @this = new RQLScorer(cc, normalised), WindowLength = k };
                double bestWindow = 0.0;
                for (int j = 0; j + k <= normalised.Length; j++)
                    bestWindow = Math.Max(bestWindow, windowScore.Invoke(selector.Invoke(j)));
                return new Score(bestWindow, 1.0);
            }
        }

        private int FullMarks => Seq.countWhere(CompletionChecks.FullMarkScorePredicate.Instance, scores);

        /// <summary>
        /// Whether variant i has been answered; from scores alone, every variant has.
        /// </summary>
        internal virtual bool IsAnswered(int i) => true;

        /// <summary>
        /// The full marks in a row at the end of the answered variants: a variant drawn and not
        /// answered yet neither counts nor breaks the streak.
        /// </summary>
        private int CurrentStreak
        {
            get
            {
                int n = 0;
                for (int i = scores.Length - 1; i >= 0; i--)
                {
                    if (!IsAnswered(i)) continue;
                    if (!CompletionChecks.FullMarkScoreCheck.Instance.Invoke(scores[i])) break;
                    n++;
                }
                return n;
            }
        }

        /// <summary>
        /// How far the condition is met, from 0 to 1.
        /// </summary>
        public double ConditionPercentage
        {
            get
            {
                if (CCIsSatisfied) return 1.0;
                if (cc is CompletionCondition.AtLeastNRight atLeast)
                    return atLeast.item <= 0 ? 1.0 : Math.Min(1.0, (double)FullMarks / atLeast.item);
                int k = ((CompletionCondition.Streak)cc).item;
                return k <= 0 ? 1.0 : Math.Min(1.0, (double)CurrentStreak / k);
            }
        }

        /// <summary>
        /// Progress toward the condition, e.g. "2 of 3 right." or "Current streak: 1 of 4."
        /// </summary>
        public virtual string ProgressText
        {
            get
            {
                if (cc is CompletionCondition.AtLeastNRight atLeast)
                    return $"{Math.Min(FullMarks, atLeast.item)} of {atLeast.item} right.";
                int k = ((CompletionCondition.Streak)cc).item;
                return $"Current streak: {Math.Min(CurrentStreak, k)} of {k}.";
            }
        }

        /// <summary>
        /// One row per variant answered: its number and its score.
        /// </summary>
        public Table.Table TableExplanation
        {
            get
            {
                var contents = new Table.TableTerm[scores.Length + 1, 2];
                contents[0, 0] = CompletionChecks.TexToTableConverter.Instance.Invoke("Variant");
                contents[0, 1] = CompletionChecks.TexToTableConverter.Instance.Invoke("Score");
                for (int i = 0; i < scores.Length; i++)
                {
                    contents[i + 1, 0] = CompletionChecks.TexToTableConverter.Instance.Invoke((i + 1).ToString());
                    contents[i + 1, 1] = CompletionChecks.TexToTableConverter.Instance.Invoke(scores[i].ToString());
                }
                return new Table.Table(contents, null, FSharpOption<Table.TableStyle>.Some(Table.TableStyle.Default(true, false, null)), null, null, null);
            }
        }
    }

    /// <summary>
    /// The evaluation of a random question list: its variants' evaluations in answering order,
    /// their statuses, and the scoring against the completion condition.
    /// </summary>
    [Serializable]
    public partial class RQLEvaluation : RQLScorer
    {
        internal RandomQuestionList rql;
        internal ImmutableArray<QorSampledRQLEvaluation> qEvals;
        internal ImmutableArray<QuestionStatus> statuses;
        internal double conditionPercentage;

        public RQLEvaluation(RandomQuestionList rql, ImmutableArray<QorSampledRQLEvaluation> qEvals)
            : base(rql.completion, ImmArray.map(CompletionChecks.EvaluationScoreSelector.Instance, qEvals))
        {
            this.rql = rql;
            this.qEvals = qEvals;
            this.statuses = ImmArray.map(CompletionChecks.EvaluationStatusSelector.Instance, qEvals);
            this.conditionPercentage = ConditionPercentage;
        }

        public static RQLEvaluation FromRQLAttempts(RQLAttempts attempts) =>
            new RQLEvaluation(attempts.rql, ImmArray.map(CompletionChecks.EvaluationFromAttempts.Instance, attempts.qas));

        public RandomQuestionList RQL => rql;
        public ImmutableArray<QorSampledRQLEvaluation> QEvals => qEvals;
        public ImmutableArray<QuestionStatus> Statuses => statuses;

        public override string ProgressText => rql == null ? "" : base.ProgressText;

        internal override bool IsAnswered(int i) => statuses[i] != QuestionStatus.NotStarted;

        /// <summary>
        /// What the learner can still do: meet the condition, then correct answers.
        /// </summary>
        public FSharpList<string> HintsToImprove =>
            rql == null ? FSharpList<string>.Empty : ListModule.OfSeq(new CompletionChecks.ImprovementMessageSequence(this, 0, null));
    }
}
