using System;
using System.Collections;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Core;
using FSUtils;
using AnswerEvaluation;
using Questions.Attempts;

namespace Questions
{
    /// <summary>
    /// The evaluation of a question or sampled variant: one evaluation per part, ValueNone for a
    /// part not yet attempted.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public partial class QorSampledRQLEvaluation : IEquatable<QorSampledRQLEvaluation>, IStructuralEquatable
    {
        internal QorSampledRQL q;
        internal ImmutableArray<FSharpValueOption<QPEval>> evals;

        public QorSampledRQLEvaluation(QorSampledRQL q, ImmutableArray<FSharpValueOption<QPEval>> evals)
        {
            this.q = q;
            this.evals = evals;
        }

        public QorSampledRQL Q => q;
        public ImmutableArray<FSharpValueOption<QPEval>> Evals => evals;

        /// <summary>
        /// Evaluates each part from its attempts, in part order.
        /// </summary>
        public static QorSampledRQLEvaluation FromQuestionAttempts(QorSampledRQLAttempts attempts) =>
            new QorSampledRQLEvaluation(attempts.SampledRql,
                ImmArray.map(QPartEvaluationHelpers.QPartEvaluator.Instance, attempts.attemptDataByQPart));

        /// <summary>
        /// The parts' scores added up; an unattempted part scores zero of its marks.
        /// </summary>
        public Score Score
        {
            get
            {
                var partScores = ImmArray.mapi(new QPartEvaluationHelpers.PartScoreSelector(this), evals);
                var total = new Score(0.0, 0.0);
                foreach (var s in partScores)
                    total = total + s;
                return total;
            }
        }

        /// <summary>
        /// Not started when no part is attempted. Once every part is settled (right, corrected or
        /// given up): Correct when all are right, Corrected when all are right or corrected,
        /// GaveUp when all were given up, else Finished. Otherwise started, and not OK when some
        /// part's evaluation is not OK.
        /// </summary>
        public QuestionStatus QuestionStatus
        {
            get
            {
                if (evals.All(e => e.IsNone))
                    return QuestionStatus.NotStarted;
                if (evals.All(e => QPartEvaluationHelpers.IsSettledQPredicate.Instance.Invoke(e)))
                {
                    var right = new QPartEvaluationHelpers.ValueEqualityPredicate(FSharpValueOption<QPEval>.NewValueSome(QPEval.Right));
                    var gaveUp = new QPartEvaluationHelpers.ValueEqualityFilter(FSharpValueOption<QPEval>.NewValueSome(QPEval.GaveUp));
                    if (evals.All(e => right.Invoke(e)))
                        return QuestionStatus.Correct;
                    if (evals.All(e => QPartEvaluationHelpers.IsRightOrCorrectedPredicate.Instance.Invoke(e)))
                        return QuestionStatus.Corrected;
                    if (evals.All(e => gaveUp.Invoke(e)))
                        return QuestionStatus.GaveUp;
                    return QuestionStatus.Finished;
                }
                return evals.Any(e => QPartEvaluationHelpers.NotOkQPredicate.Instance.Invoke(e))
                    ? QuestionStatus.StartedNotOK
                    : QuestionStatus.StartedOK;
            }
        }

        /// <summary>
        /// True when every part is passed: right, corrected or given up.
        /// </summary>
        public bool IsFinished => evals.All(e => QPartEvaluationHelpers.IsPassingQPredicate.Instance.Invoke(e));

        public int GetHashCode(IEqualityComparer comp)
        {
            int num = 0;
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, evals) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, q) + ((num << 6) + (num >> 2)));
            return num;
        }
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        public bool Equals(object obj, IEqualityComparer comp) =>
            obj is QorSampledRQLEvaluation that
            && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, q, that.q)
            && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, evals, that.evals);
        public bool Equals(QorSampledRQLEvaluation obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public override bool Equals(object obj) => obj is QorSampledRQLEvaluation that && Equals(that);
    }
}
