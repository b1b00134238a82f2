/*
 * Supplies reusable F# function objects for evaluating question parts and classifying the results.
 * QPartEvaluator turns a part and its attempts into an optional evaluation, using
 * AttemptAnswerSelector to take each attempt's answer. The predicate classes then test such
 * optional evaluations, where ValueNone means the part had no attempts. PartScoreSelector turns an
 * indexed optional evaluation into a Score against that part's marks. The stateless helpers are
 * shared through a static Instance, while the equality filters and the score selector hold a value
 * captured at construction.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Runtime.CompilerServices;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

using FSUtils;
using EduTypes;
using Questions;

namespace AnswerEvaluation
{
    internal static class QPartEvaluationHelpers
    {
        [Serializable]
        internal sealed class AttemptAnswerSelector : FSharpFunc<QPAttemptData, QPAns> {
            [DebuggerNonUserCode()]
            internal AttemptAnswerSelector() {
            }
            public override QPAns Invoke(QPAttemptData att) {
                return att.ans;
            }

            /// <summary>
            /// One shared instance serves every caller because the class holds no state.
            /// </summary>
            internal static readonly QPartEvaluationHelpers.AttemptAnswerSelector Instance = new QPartEvaluationHelpers.AttemptAnswerSelector();
        }

        [Serializable]
        internal sealed class QPartEvaluator : FSharpFunc<Tuple<QPart, ImmutableArray<QPAttemptData>>, FSharpValueOption<QPEval>> {
            [DebuggerNonUserCode()]
            internal QPartEvaluator() {
            }
            /// <summary>
            /// Part and attempts arrive as one tuple so the function fits FSharpFunc's single
            /// argument.
            /// </summary>
            public override FSharpValueOption<QPEval> Invoke(Tuple<QPart, ImmutableArray<QPAttemptData>> partAttempts) {
                QPart part = partAttempts.Item1;
                ImmutableArray<QPAttemptData> attempts = partAttempts.Item2;
                bool hasAttempts;
                // An empty attempt array gives ValueNone without calling EvaluateQPAnswers, so an
                // unattempted part has no evaluation rather than a failing one.
                if (attempts.IsEmpty) {
                    hasAttempts = false;
                }
                else {
                    hasAttempts = true;
                }
                FSharpValueOption<QPEval> voption;
                if (!hasAttempts) {
                    voption = FSharpValueOption<QPEval>.ValueNone;
                }
                else {
                    Question2 qp = part.qp;
                    FSharpFunc<QPAttemptData, QPAns> selector = QPartEvaluationHelpers.AttemptAnswerSelector.Instance;
                    IReadOnlyCollection<QPAttemptData> attemptCollection = attempts;
                    // With two attempts, the array holds the first attempt's answer and then the
                    // second's.
                    ImmutableArray<QPAns> answers = ImmArray.map<QPAttemptData, QPAns>(selector, attemptCollection);
                    // The evaluator's ValueOption is returned unchanged, so a non-empty attempt
                    // list can still produce ValueNone.
                    voption = QPEval.EvaluateQPAnswers(qp, answers);
                }
                return voption;
            }

            internal static readonly QPartEvaluationHelpers.QPartEvaluator Instance = new QPartEvaluationHelpers.QPartEvaluator();
        }

        [Serializable]
        internal sealed class ValueEqualityFilter : FSharpFunc<FSharpValueOption<QPEval>, bool> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpValueOption<QPEval> Expected;
            [DebuggerNonUserCode()]
            internal ValueEqualityFilter(FSharpValueOption<QPEval> x) {
                this.Expected = x;
            }
            public override bool Invoke(FSharpValueOption<QPEval> y) {
                // GenericEqualityComparer gives F# structural equality on the QPEval case and its
                // fields, not reference identity.
                return Expected.Equals(y, LanguagePrimitives.GenericEqualityComparer);
            }
        }

        [Serializable]
        internal sealed class IsRightOrCorrectedPredicate : FSharpFunc<FSharpValueOption<QPEval>, bool> {
            [DebuggerNonUserCode()]
            internal IsRightOrCorrectedPredicate() {
            }
            public override bool Invoke(FSharpValueOption<QPEval> e) {
                FSharpValueOption<QPEval> expected = FSharpValueOption<QPEval>.NewValueSome(QPEval.Right);
                if (e.Equals(expected, LanguagePrimitives.GenericEqualityComparer)) {
                    return true;
                }
                expected = FSharpValueOption<QPEval>.NewValueSome(QPEval.Corrected);
                return e.Equals(expected, LanguagePrimitives.GenericEqualityComparer);
            }

            internal static readonly QPartEvaluationHelpers.IsRightOrCorrectedPredicate Instance = new QPartEvaluationHelpers.IsRightOrCorrectedPredicate();
        }

        [Serializable]
        internal sealed class IsSettledQPredicate : FSharpFunc<FSharpValueOption<QPEval>, bool> {
            [DebuggerNonUserCode()]
            internal IsSettledQPredicate() {
            }
            public override bool Invoke(FSharpValueOption<QPEval> e) {
                FSharpValueOption<QPEval> expected = FSharpValueOption<QPEval>.NewValueSome(QPEval.Right);
                if (e.Equals(expected, LanguagePrimitives.GenericEqualityComparer)) {
                    return true;
                }
                expected = FSharpValueOption<QPEval>.NewValueSome(QPEval.Corrected);
                if (e.Equals(expected, LanguagePrimitives.GenericEqualityComparer)) {
                    return true;
                }
                expected = FSharpValueOption<QPEval>.NewValueSome(QPEval.GaveUp);
                return e.Equals(expected, LanguagePrimitives.GenericEqualityComparer);
            }

            internal static readonly QPartEvaluationHelpers.IsSettledQPredicate Instance = new QPartEvaluationHelpers.IsSettledQPredicate();
        }

        [Serializable]
        internal sealed class IsPassingQPredicate : FSharpFunc<FSharpValueOption<QPEval>, bool> {
            [DebuggerNonUserCode()]
            internal IsPassingQPredicate() {
            }
            public override bool Invoke(FSharpValueOption<QPEval> evaluation) {
                bool result;
                // Tag 1 is ValueSome, so ValueNone (tag 0) is never passing.
                if (evaluation.Tag != 1) {
                    result = false;
                }
                else {
                    // Branches on the QPEval case tag: tags 0, 2 and 3 pass and any other tag
                    // fails. Adding or reordering QPEval cases therefore changes this result.
                    switch (evaluation.Item.Tag) {
                        case 0:
                        case 2:
                        case 3:
                            result = true;
                            break;
                        default:
                            result = false;
                            break;
                        
                    }
                }
                return result;
            }

            internal static readonly QPartEvaluationHelpers.IsPassingQPredicate Instance = new QPartEvaluationHelpers.IsPassingQPredicate();
        }

        [Serializable]
        internal sealed class ValueEqualityPredicate : FSharpFunc<FSharpValueOption<QPEval>, bool> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpValueOption<QPEval> Expected;
            [DebuggerNonUserCode()]
            internal ValueEqualityPredicate(FSharpValueOption<QPEval> x) {
                this.Expected = x;
            }
            public override bool Invoke(FSharpValueOption<QPEval> y) {
                return Expected.Equals(y, LanguagePrimitives.GenericEqualityComparer);
            }
        }

        [Serializable]
        internal sealed class NotOkQPredicate : FSharpFunc<FSharpValueOption<QPEval>, bool> {
            [DebuggerNonUserCode()]
            internal NotOkQPredicate() {
            }
            public override bool Invoke(FSharpValueOption<QPEval> e) {
                bool result;
                // ValueNone gives false, so a part with no attempts is never counted as not OK.
                // ValueSome is judged by the evaluation's IsOK.
                if (e.Tag == 1) {
                    QPEval partEval = e.Item;
                    result = !partEval.IsOK;
                }
                else {
                    result = false;
                }
                return result;
            }

            internal static readonly QPartEvaluationHelpers.NotOkQPredicate Instance = new QPartEvaluationHelpers.NotOkQPredicate();
        }

        [Serializable]
        internal sealed class PartScoreSelector : OptimizedClosures.FSharpFunc<int, FSharpValueOption<QPEval>, Score> {
            public QorSampledRQLEvaluation Evaluation;
            [DebuggerNonUserCode()]
            internal PartScoreSelector(QorSampledRQLEvaluation @_) {
                this.Evaluation = @_;
            }
            public override Score Invoke(int i, FSharpValueOption<QPEval> eval) {
                // ValueNone scores zero out of the part's marks, for example 0 of 3 for a 3-mark
                // part. An unattempted part therefore still carries its available marks.
                if (eval.Tag == 0) {
                    return new Score(0d, Evaluation.q.qData.qparts[i].marks);
                }
                // Otherwise the evaluation computes its own score, given the part's marks.
                return eval.Item.Score(Evaluation.q.qData.qparts[i].marks);
            }
        }
    }
}
