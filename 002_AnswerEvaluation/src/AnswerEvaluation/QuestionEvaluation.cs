/*
 * Decides whether a list of scores meets a scorer's completion condition, and supplies the
 * function objects used around that check together with the status rules they rely on.
 * IsConditionMet reads the scorer's condition and either counts full-mark scores or checks the
 * final run of scores. PrefixCompletionCheck applies that test to leading slices of the scorer's
 * score array, and ScoreWindowSelector cuts fixed-length windows from the same array. The status
 * predicates classify QuestionStatus values, several of them through QuestionStatusModule.isOK and
 * isUnfinished. ImprovementMessageSequence lazily yields up to two advice strings, chosen from an
 * evaluation's condition percentage and its statuses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.FSharp.Collections;

using FSUtils;
using EduTypes;
using Questions;
using Questions.Attempts;

namespace AnswerEvaluation
{
    internal static class CompletionChecks {
        /// <summary>
        /// For AtLeastNRight, counts the full-mark scores anywhere in l. Any other condition is
        /// treated as Streak, which needs the final streakLength scores all at full marks.
        /// </summary>
        internal static bool IsConditionMet(RQLScorer @this, ImmutableArray<Score> l)
        {
            RQLScorer scorer = @this;
            int count = l.Length;
            CompletionCondition condition = scorer.cc;
            CompletionCondition.AtLeastNRight atLeast = condition as CompletionCondition.AtLeastNRight;
            if (atLeast != null)
            {
                // Example: with item 3 and scores 2/2, 1/2, 2/2, 2/2, three are full marks and 3
                // <= 3 holds. The full marks need not be consecutive.
                return atLeast.item <= Seq.countWhere<Score>(CompletionChecks.FullMarkScorePredicate.Instance, l);
            }
            else
            {
                // Any condition other than AtLeastNRight must be a Streak, because another case
                // makes this cast throw InvalidCastException.
                CompletionCondition.Streak streak = (CompletionCondition.Streak)condition;
                int streakLength = streak.item;
                if (count >= streakLength)
                {
                    // Slices from count - streakLength to count - 1. With 5 scores and a streak of
                    // 3, that is indices 2 to 4.
                    ImmutableArray<Score> tail = Extensions.Slice<Score>(l, count - streakLength, count - 1);
                    return SeqModule.ForAll<Score>(CompletionChecks.FullMarkScoreCheck.Instance, tail);
                }
                else
                {
                    // Fewer scores than the streak length can never meet the condition, even if
                    // every one is full marks.
                    return false;
                }
            }
        }

        [Serializable]
        internal sealed class ScoreNormaliser : FSharpFunc<Score, Score> {
            [DebuggerNonUserCode()]
            internal ScoreNormaliser() {
            }
            public override Score Invoke(Score rqs) {
                double factor = 1d / rqs.marksAvailable;
                return factor * rqs;
            }

            internal static readonly CompletionChecks.ScoreNormaliser Instance = new CompletionChecks.ScoreNormaliser();
        }

        [Serializable]
        internal sealed class IdentityBoolFunction : FSharpFunc<bool, bool> {
            [DebuggerNonUserCode()]
            internal IdentityBoolFunction() {
            }
            public override bool Invoke(bool x) {
                return x;
            }

            internal static readonly CompletionChecks.IdentityBoolFunction Instance = new CompletionChecks.IdentityBoolFunction();
        }

        [Serializable]
        internal sealed class PrefixCompletionCheck : FSharpFunc<int, bool> {
            /// <summary>
            /// Must be assigned before Invoke, since no constructor sets it.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public RQLScorer @this;
            public override bool Invoke(int i) {
                return CompletionChecks.IsConditionMet(@this, Extensions.Slice<Score>(@this.scores, 0, i));
            }
        }

        [Serializable]
        internal sealed class NegatedMarksSelector : FSharpFunc<Score, double> {
            [DebuggerNonUserCode()]
            internal NegatedMarksSelector() {
            }
            public override double Invoke(Score s) {
                return -(s.marks);
            }

            internal static readonly CompletionChecks.NegatedMarksSelector Instance = new CompletionChecks.NegatedMarksSelector();
        }

        [Serializable]
        internal sealed class ScoreWindowSelector : FSharpFunc<int, ImmutableArray<Score>> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public RQLScorer @this;
            public int WindowLength;
            public override ImmutableArray<Score> Invoke(int j) {
                return Extensions.Slice<Score>(@this.scores, j, j + WindowLength - 1);
            }
        }

        [Serializable]
        internal sealed class WindowScoreFunction : FSharpFunc<ImmutableArray<Score>, double> {
            /// <summary>
            /// Fixed divisor for the mean, set by the constructor and independent of how many
            /// scores a window actually holds.
            /// </summary>
            public int Size;
            [DebuggerNonUserCode()]
            internal WindowScoreFunction(int i) {
                this.Size = i;
            }
            /// <summary>
            /// The mean mark over a window of Size scores; missing scores count as zero.
            /// </summary>
            public override double Invoke(ImmutableArray<Score> window) {
                double sum = 0d;
                foreach (Score s in window) {
                    sum += s.marks;
                }
                // Example: Size 4 with window marks 1, 1 and 0 gives 2 / 4 = 0.5. A Size of zero
                // or less returns 0 instead of dividing.
                return Size <= 0 ? 0d : sum / Size;
            }
        }

        [Serializable]
        internal sealed class FullMarkScorePredicate : FSharpFunc<Score, bool> {
            [DebuggerNonUserCode()]
            internal FullMarkScorePredicate() {
            }
            public override bool Invoke(Score s) {
                return s.marks == s.marksAvailable;
            }

            internal static readonly CompletionChecks.FullMarkScorePredicate Instance = new CompletionChecks.FullMarkScorePredicate();
        }

        [Serializable]
        internal sealed class FullMarkScoreCheck : FSharpFunc<Score, bool> {
            [DebuggerNonUserCode()]
            internal FullMarkScoreCheck() {
            }
            public override bool Invoke(Score s) {
                return s.marks == s.marksAvailable;
            }

            internal static readonly CompletionChecks.FullMarkScoreCheck Instance = new CompletionChecks.FullMarkScoreCheck();
        }

        [Serializable]
        internal sealed class PerfectScoreCheck : FSharpFunc<Score, bool> {
            [DebuggerNonUserCode()]
            internal PerfectScoreCheck() {
            }
            public override bool Invoke(Score s) {
                return s.marks == s.marksAvailable;
            }

            internal static readonly CompletionChecks.PerfectScoreCheck Instance = new CompletionChecks.PerfectScoreCheck();
        }

        [Serializable]
        internal sealed class MaxMarksCheck : FSharpFunc<Score, bool> {
            [DebuggerNonUserCode()]
            internal MaxMarksCheck() {
            }
            public override bool Invoke(Score s) {
                return s.marks == s.marksAvailable;
            }

            internal static readonly CompletionChecks.MaxMarksCheck Instance = new CompletionChecks.MaxMarksCheck();
        }

        [Serializable]
        internal sealed class TexToTableConverter : FSharpFunc<string, Table.TableTerm> {
            [DebuggerNonUserCode()]
            internal TexToTableConverter() {
            }
            public override Table.TableTerm Invoke(string tex) {
                return Table.TableTerm.NewFromFT(FormulaTerm.NewTeX(tex));
            }

            internal static readonly CompletionChecks.TexToTableConverter Instance = new CompletionChecks.TexToTableConverter();
        }

        [Serializable]
        internal sealed class EvaluationScoreSelector : FSharpFunc<QorSampledRQLEvaluation, Score> {
            [DebuggerNonUserCode()]
            internal EvaluationScoreSelector() {
            }
            public override Score Invoke(QorSampledRQLEvaluation qEval) {
                return qEval.Score;
            }

            internal static readonly CompletionChecks.EvaluationScoreSelector Instance = new CompletionChecks.EvaluationScoreSelector();
        }

        [Serializable]
        internal sealed class EvaluationStatusSelector : FSharpFunc<QorSampledRQLEvaluation, QuestionStatus> {
            [DebuggerNonUserCode()]
            internal EvaluationStatusSelector() {
            }
            public override QuestionStatus Invoke(QorSampledRQLEvaluation eval) {
                return eval.QuestionStatus;
            }

            internal static readonly CompletionChecks.EvaluationStatusSelector Instance = new CompletionChecks.EvaluationStatusSelector();
        }

        [Serializable]
        internal sealed class EvaluationQuestionStatusSelector : FSharpFunc<QorSampledRQLEvaluation, QuestionStatus> {
            [DebuggerNonUserCode()]
            internal EvaluationQuestionStatusSelector() {
            }
            public override QuestionStatus Invoke(QorSampledRQLEvaluation qEval) {
                return qEval.QuestionStatus;
            }

            internal static readonly CompletionChecks.EvaluationQuestionStatusSelector Instance = new CompletionChecks.EvaluationQuestionStatusSelector();
        }

        [Serializable]
        internal sealed class IsCorrectStatus : FSharpFunc<QuestionStatus, bool> {
            [DebuggerNonUserCode()]
            internal IsCorrectStatus() {
            }
            public override bool Invoke(QuestionStatus e) {
                bool result;
                if (e == QuestionStatus.Correct) {
                    result = true;
                }
                else {
                    result = e == QuestionStatus.Corrected;
                }
                return result;
            }

            internal static readonly CompletionChecks.IsCorrectStatus Instance = new CompletionChecks.IsCorrectStatus();
        }

        [Serializable]
        internal sealed class IsOkStatusPredicate : FSharpFunc<QuestionStatus, bool> {
            [DebuggerNonUserCode()]
            internal IsOkStatusPredicate() {
            }
            public override bool Invoke(QuestionStatus status) {
                return QuestionStatusModule.isOK(status);
            }

            internal static readonly CompletionChecks.IsOkStatusPredicate Instance = new CompletionChecks.IsOkStatusPredicate();
        }

        [Serializable]
        internal sealed class EvaluationFromAttempts : FSharpFunc<QorSampledRQLAttempts, QorSampledRQLEvaluation> {
            [DebuggerNonUserCode()]
            internal EvaluationFromAttempts() {
            }
            public override QorSampledRQLEvaluation Invoke(QorSampledRQLAttempts attempts) {
                return QorSampledRQLEvaluation.FromQuestionAttempts(attempts);
            }

            internal static readonly CompletionChecks.EvaluationFromAttempts Instance = new CompletionChecks.EvaluationFromAttempts();
        }

        [Serializable]
        internal sealed class FinishedStatusPredicate : FSharpFunc<QuestionStatus, bool> {
            [DebuggerNonUserCode()]
            internal FinishedStatusPredicate() {
            }
            public override bool Invoke(QuestionStatus s) {
                return !QuestionStatusModule.isUnfinished(s);
            }

            internal static readonly CompletionChecks.FinishedStatusPredicate Instance = new CompletionChecks.FinishedStatusPredicate();
        }

        [Serializable]
        internal sealed class SettledStatusPredicate : FSharpFunc<QuestionStatus, bool> {
            [DebuggerNonUserCode()]
            internal SettledStatusPredicate() {
            }
            public override bool Invoke(QuestionStatus status) {
                bool result;
                if (status != QuestionStatus.StartedNotOK) {
                    if (status != QuestionStatus.Finished) {
                        result = false;
                    }
                    else {
                        result = true;
                    }
                }
                else {
                    result = true;
                }
                return result;
            }

            internal static readonly CompletionChecks.SettledStatusPredicate Instance = new CompletionChecks.SettledStatusPredicate();
        }

        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName()]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class ImprovementMessageSequence : GeneratedSequenceBase<string> {
            /// <summary>
            /// Read afresh on each GenerateNext call, so the messages reflect the evaluation's
            /// values at enumeration time.
            /// </summary>
            public RQLEvaluation Evaluation;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int StepIndex;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public string current;
            public ImprovementMessageSequence(RQLEvaluation t, int pc, string current) {
                this.Evaluation = t;
                this.StepIndex = pc;
                this.current = current;
            }
            /// <summary>
            /// Returns 1 after setting current, to yield it, and 0 to stop.
            /// </summary>
            public override int GenerateNext(ref IEnumerable<string> next) {
                bool checkStatuses;
                switch (this.StepIndex) {
                    case 1:
                        checkStatuses = true;
                        break;
                    case 2:
                        // Step 2 has already yielded the correction message, so it skips the
                        // status check and ends.
                        checkStatuses = false;
                        break;
                    case 3:
                        this.current = null;
                        return 0;
                    default:
                        // Example: 0.6 yields the instruction first. A value of 1 or more skips it
                        // and goes straight to the status check, and NaN also fails this test and
                        // skips it.
                        if (this.Evaluation.conditionPercentage < 1d) {
                            this.StepIndex = 1;
                            this.current = this.Evaluation.rql.completion.Instruction;
                            return 1;
                        }
                        checkStatuses = true;
                        break;
                }
                if (checkStatuses) {
                    ImmutableArray<QuestionStatus> statuses = this.Evaluation.statuses;
                    // A single StartedNotOK or Finished status is enough. An empty statuses array
                    // yields no correction message.
                    if (SeqModule.Exists<QuestionStatus>(CompletionChecks.SettledStatusPredicate.Instance, statuses)) {
                        this.StepIndex = 2;
                        this.current = "Correct existing answers to improve your average.";
                        return 1;
                    }
                }
                this.StepIndex = 3;
                this.current = null;
                return 0;
            }
            public override void Close() {
                // Forces step 3, so any later GenerateNext call ends at once.
                this.StepIndex = 3;
            }
            public override bool CheckClose {
                get {
                    // Reports that disposal needs no Close call, since the sequence holds only
                    // plain fields.
                    return false;
                }
            }
            [DebuggerNonUserCode()]
            public override string LastGenerated {
                get {
                    return this.current;
                }
            }
            [DebuggerNonUserCode()]
            public override IEnumerator<string> GetFreshEnumerator() {
                // Each enumeration gets a new instance at step 0 sharing the same evaluation, so
                // enumerating twice repeats the checks.
                return new ImprovementMessageSequence(this.Evaluation, 0, default(string));
            }
        }
    }
}

namespace Questions
{
    public static class QuestionStatusModule {
        /// <summary>
        /// True for NotStarted, StartedOK and StartedNotOK, and false for the four other listed
        /// states. Any value outside the seven listed throws MatchFailureException.
        /// </summary>
        public static bool isUnfinished(QuestionStatus status) {
            switch (status) {
                case QuestionStatus.NotStarted:
                case QuestionStatus.StartedOK:
                case QuestionStatus.StartedNotOK:
                    return true;
                case QuestionStatus.Finished:
                case QuestionStatus.Corrected:
                case QuestionStatus.Correct:
                case QuestionStatus.GaveUp:
                    return false;
                default:
                    throw new MatchFailureException("D:\\a\\1\\s\\Mathematics\\Questions\\QuestionEvaluation.fs", 21, 8);
                
            }
        }

        /// <summary>
        /// True for NotStarted, StartedOK and Correct. StartedNotOK, Finished, Corrected and GaveUp
        /// are not OK, so a corrected question never counts as OK here. An unlisted value throws
        /// MatchFailureException.
        /// </summary>
        public static bool isOK(QuestionStatus status) {
            switch (status) {
                case QuestionStatus.NotStarted:
                case QuestionStatus.StartedOK:
                case QuestionStatus.Correct:
                    return true;
                case QuestionStatus.StartedNotOK:
                case QuestionStatus.Finished:
                case QuestionStatus.Corrected:
                case QuestionStatus.GaveUp:
                    return false;
                default:
                    throw new MatchFailureException("D:\\a\\1\\s\\Mathematics\\Questions\\QuestionEvaluation.fs", 30, 8);
                
            }
        }
    }
}
