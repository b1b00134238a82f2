/*
 * QPEval turns a list of attempt evaluations into one grading outcome and derives from it a
 * message, a score and several status flags. Each outcome is a QPEval with an integer tag: Right,
 * GaveUp and Corrected are shared instances, while Wrong, RightButNotFinal and
 * CorrectedButNotFinal are subclasses carrying a comment or a QPIncompleteness. The static
 * Evaluate methods grade the latest attempt and scan the full history, so an earlier Wrong turns a
 * later success into its Corrected counterpart. Equality, hashing and ordering all compare the tag
 * first and then the payload.
 */
using System;
using System.Collections;
using System.Collections.Immutable;
using System.Linq;
using FSUtils;
using Microsoft.FSharp.Core;

namespace Questions
{
    [Serializable]
    public partial class QPEval : IEquatable<QPEval>, IStructuralEquatable, IComparable<QPEval>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Tag values double as the sort order, because CompareWith returns the tag difference, so
        /// Right sorts before Wrong, which sorts before GaveUp, and so on.
        /// </summary>
        public static class Tags
        {
            public const int Right = 0;
            public const int Wrong = 1;
            public const int GaveUp = 2;
            public const int Corrected = 3;
            public const int RightButNotFinal = 4;
            public const int CorrectedButNotFinal = 5;
        }

        /// <summary>
        /// Set once in the constructor; every switch below branches on it, and subclasses pass
        /// their own constant to the base constructor.
        /// </summary>
        internal readonly int _tag;
        /// <summary>
        /// These three cases carry no data, so one shared instance each is enough; equality still
        /// compares tags rather than references.
        /// </summary>
        internal static readonly QPEval _unique_Right = new QPEval(Tags.Right);
        internal static readonly QPEval _unique_GaveUp = new QPEval(Tags.GaveUp);
        internal static readonly QPEval _unique_Corrected = new QPEval(Tags.Corrected);

        internal QPEval(int tag)
        {
            _tag = tag;
        }

        public static QPEval Right => _unique_Right;
        /// <summary>
        /// Each call allocates a new Wrong, unlike the shared payload-free cases.
        /// </summary>
        public static QPEval NewWrong(string comment) => new Wrong(comment);
        public static QPEval GaveUp => _unique_GaveUp;
        public static QPEval Corrected => _unique_Corrected;
        public static QPEval NewRightButNotFinal(QPIncompleteness item) => new RightButNotFinal(item);
        public static QPEval NewCorrectedButNotFinal(QPIncompleteness item) => new CorrectedButNotFinal(item);

        public int Tag => _tag;

        /// <summary>
        /// This uses FSUtils.ToStr.anyToString, which prints the case and its fields.
        /// </summary>
        public override string ToString() =>
            FSUtils.ToStr.anyToString(this);

        /// <summary>
        /// Wrong yields its comment with " Try again." appended, e.g. "Sign error." becomes "Sign
        /// error. Try again."; both not-final cases yield the instruction for their item; Right,
        /// GaveUp and Corrected yield ValueNone.
        /// </summary>
        public FSharpValueOption<string> Message
        {
            get
            {
                switch (this)
                {
                    case Wrong wrong:
                        return FSharpValueOption<string>.NewValueSome(wrong._comment + " Try again.");
                    case CorrectedButNotFinal k:
                        return FSharpValueOption<string>.NewValueSome(QPIncompletenessModule.instruction(k.item));
                    case RightButNotFinal k:
                        return FSharpValueOption<string>.NewValueSome(QPIncompletenessModule.instruction(k.item));
                    default:
                        return FSharpValueOption<string>.ValueNone;
                }
            }
        }

        /// <summary>
        /// Picks a relative Score by tag and multiplies it by outOf: Right gets Score(1, 1),
        /// Corrected Score(0.5, 1), and every other case Score(0, 1), so with outOf 10 a Corrected
        /// result is 10 * Score(0.5, 1).
        /// </summary>
        public Score Score(double outOf)
        {
            Score relScore;
            switch (_tag)
            {
                case Tags.Right:
                    relScore = new Score(1, 1);
                    break;
                case Tags.Corrected:
                    relScore = new Score(0.5, 1);
                    break;
                case Tags.Wrong:
                case Tags.GaveUp:
                case Tags.RightButNotFinal:
                case Tags.CorrectedButNotFinal:
                default:
                    relScore = new Score(0, 1);
                    break;
            }
            return outOf * relScore;
        }

        /// <summary>
        /// Only RightButNotFinal reports a non-final mark; CorrectedButNotFinal falls to the
        /// default and counts as final here.
        /// </summary>
        public bool MarkIsFinal
        {
            get
            {
                switch (_tag)
                {
                    case Tags.RightButNotFinal:
                        return false;
                    default:
                        return true;
                }
            }
        }

        /// <summary>
        /// True for the three cases where the answer can still be changed: Wrong and both not-final
        /// cases.
        /// </summary>
        public bool IsEditable
        {
            get
            {
                switch (_tag)
                {
                    case Tags.Wrong:
                    case Tags.RightButNotFinal:
                    case Tags.CorrectedButNotFinal:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Only Wrong and GaveUp are not OK; both not-final cases count as OK.
        /// </summary>
        public bool IsOK
        {
            get
            {
                switch (_tag)
                {
                    case Tags.Wrong:
                    case Tags.GaveUp:
                        return false;
                    default:
                        return true;
                }
            }
        }

        /// right or incomplete final but not the equation that is the answer to the scalar cant type in
        public bool IsOkAndNotEqAnswerToScalar
        {
            // Matches IsOK except for RightButNotFinal, which is false when its item is the
            // equation answer to a scalar; CorrectedButNotFinal stays true as in IsOK.
            get
            {
                switch (this)
                {
                    case RightButNotFinal k:
                        return !k.item.IsEquationAnswerToScalar;
                    default:
                        return _tag != Tags.Wrong && _tag != Tags.GaveUp;
                }
            }
        }

        //ok so the way q's get added in only the latest evals are used for grading. this is the logic that corrects for cheating
        internal static QPEval EvaluateQPAttemptEvalGivenPastEvals(QPAttemptEval qpae, ImmutableArray<QPAttemptEval> allQpEvals)
        {
            // The scan covers the whole history, including the current attempt when callers add
            // it, e.g. [Wrong, Right] gives Corrected while [Right] gives Right.
            bool exists1 = allQpEvals.Any(w => w is QPAttemptEval.Wrong);
            switch (qpae)
            {
                case QPAttemptEval.Wrong ps:
                    return NewWrong(ps.item.UserMessage);
                case QPAttemptEval.RightButNotFinal k:
                    return exists1 ? NewCorrectedButNotFinal(k.item) : NewRightButNotFinal(k.item);
            }
            // GaveUp is returned regardless of earlier Wrong attempts; any other attempt tag not
            // matched above falls through to Right or Corrected.
            if (qpae.Tag == QPAttemptEval.Tags.GaveUp)
                return GaveUp;
            return exists1 ? Corrected : Right;
        }

        /// <summary>
        /// Grades the last element against the whole array; an empty array gives ValueNone.
        /// </summary>
        public static FSharpValueOption<QPEval> EvaluateQPEvals(ImmutableArray<QPAttemptEval> qpEvals)
        {
            var qpe = ImmArray.tryLastV(qpEvals);
            return qpe.IsValueSome
                ? FSharpValueOption<QPEval>.NewValueSome(EvaluateQPAttemptEvalGivenPastEvals(qpe.Value, qpEvals))
                : FSharpValueOption<QPEval>.ValueNone;
        }

        public static QPEval EvaluateQPEvalGivenPrevQPEvals(QPAttemptEval currentEval, ImmutableArray<QPAttemptEval> prevEvals)
        {
            // ImmutableArray.Add returns a new array, so prevEvals is unchanged, and the history
            // passed on ends with currentEval, the same shape EvaluateQPEvals uses.
            return EvaluateQPAttemptEvalGivenPastEvals(currentEval, prevEvals.Add(currentEval));
        }

        public static FSharpValueOption<QPEval> EvaluateQPAnswers(Question2 qp, ImmutableArray<QuestionAnswer> qpAns)
        {
            // Each answer is evaluated on its own against qp, and chooseV with the identity
            // function then drops the ValueNone results while keeping order; if none remain, the
            // result is ValueNone.
            var attempts = ImmArray.map(
                FuncConvert.FromFunc<QuestionAnswer, FSharpValueOption<QPAttemptEval>>(a => QPAttemptEval.EvaluateQPAns(qp, a)),
                qpAns);
            //Not cut off by vNone earlier because want to accept partial lists
            return EvaluateQPEvals(ImmArray.chooseV(
                FuncConvert.FromFunc<FSharpValueOption<QPAttemptEval>, FSharpValueOption<QPAttemptEval>>(attempt => attempt),
                attempts));
        }

        /// <summary>
        /// Mixes a shifted form of the tag into the payload hash, so a Wrong and a not-final case
        /// with equal payload hashes usually differ.
        /// </summary>
        private static int CombineHash(int tag, int itemHash) => -1640531527 + (itemHash + ((tag << 6) + (tag >> 2)));

        private int CompareWith(QPEval other, IComparer comp)
        {
            if (other == null) return 1;
            // Unequal tags order by difference, e.g. Right against GaveUp gives 0 - 2 = -2; equal
            // tags let the casts below assume both objects are the same subclass.
            if (_tag != other._tag) return _tag - other._tag;
            switch (this)
            {
                case Wrong wrong:
                    // Comments compare ordinally, by character code, without culture rules.
                    return string.CompareOrdinal(wrong._comment, ((Wrong)other)._comment);
                case RightButNotFinal rightButNotFinal:
                    return rightButNotFinal.item.CompareTo(((RightButNotFinal)other).item, comp);
                case CorrectedButNotFinal correctedButNotFinal:
                    return correctedButNotFinal.item.CompareTo(((CorrectedButNotFinal)other).item, comp);
                default:
                    return 0;
            }
        }

        public int CompareTo(QPEval obj) => CompareWith(obj, LanguagePrimitives.GenericComparer);

        /// <summary>
        /// A non-QPEval argument throws at the cast, while null reaches CompareWith and returns 1.
        /// </summary>
        public int CompareTo(object obj) => CompareTo((QPEval)obj);

        public int CompareTo(object obj, IComparer comp) => CompareWith((QPEval)obj, comp);

        /// <summary>
        /// Payload-free cases hash to their tag, so Corrected hashes to 3; a null Wrong comment
        /// hashes as 0.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            switch (this)
            {
                case Wrong wrong:
                    return CombineHash(Tags.Wrong, wrong._comment?.GetHashCode() ?? 0);
                case RightButNotFinal rightButNotFinal:
                    return CombineHash(Tags.RightButNotFinal, rightButNotFinal.item.GetHashCode(comp));
                case CorrectedButNotFinal correctedButNotFinal:
                    return CombineHash(Tags.CorrectedButNotFinal, correctedButNotFinal.item.GetHashCode(comp));
                default:
                    return _tag;
            }
        }

        /// <summary>
        /// Sealed, so all subclasses share this hash and stay consistent with the sealed Equals
        /// below.
        /// </summary>
        public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        /// <summary>
        /// Returns false for anything that is not a QPEval or has a different tag; payload items
        /// compare with the given comparer.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            var other = obj as QPEval;
            if (other == null || _tag != other._tag) return false;
            switch (this)
            {
                case Wrong wrong:
                    return string.Equals(wrong._comment, ((Wrong)other)._comment);
                case RightButNotFinal rightButNotFinal:
                    return rightButNotFinal.item.Equals(((RightButNotFinal)other).item, comp);
                case CorrectedButNotFinal correctedButNotFinal:
                    return correctedButNotFinal.item.Equals(((CorrectedButNotFinal)other).item, comp);
                default:
                    return true;
            }
        }

        /// <summary>
        /// Same checks as the comparer overload, but items use their own Equals.
        /// </summary>
        public bool Equals(QPEval obj)
        {
            if (obj == null || _tag != obj._tag) return false;
            switch (this)
            {
                case Wrong wrong:
                    return string.Equals(wrong._comment, ((Wrong)obj)._comment);
                case RightButNotFinal rightButNotFinal:
                    return rightButNotFinal.item.Equals(((RightButNotFinal)obj).item);
                case CorrectedButNotFinal correctedButNotFinal:
                    return correctedButNotFinal.item.Equals(((CorrectedButNotFinal)obj).item);
                default:
                    return true;
            }
        }

        /// <summary>
        /// Routes all object equality through the typed Equals, so two payload-free instances with
        /// the same tag are equal.
        /// </summary>
        public sealed override bool Equals(object obj) => obj is QPEval other && Equals(other);

        /// <summary>
        /// Has no public getter for its comment; Message, equality, hashing and ordering read
        /// _comment directly.
        /// </summary>
        [Serializable]
        public class Wrong : QPEval
        {
            internal readonly string _comment;

            internal Wrong(string comment) : base(Tags.Wrong)
            {
                _comment = comment;
            }
        }

        /// <summary>
        /// Created with the history free of Wrong attempts; otherwise CorrectedButNotFinal is used.
        /// </summary>
        [Serializable]
        public class RightButNotFinal : QPEval
        {
            /// <summary>
            /// Read by Message for the instruction and by IsOkAndNotEqAnswerToScalar.
            /// </summary>
            internal readonly QPIncompleteness item;

            internal RightButNotFinal(QPIncompleteness item) : base(Tags.RightButNotFinal)
            {
                this.item = item;
            }

            public QPIncompleteness Item => item;
        }

        [Serializable]
        public class CorrectedButNotFinal : QPEval
        {
            /// <summary>
            /// Same payload as RightButNotFinal, but tagged so that Score still gives zero while
            /// MarkIsFinal reports true.
            /// </summary>
            internal readonly QPIncompleteness item;

            internal CorrectedButNotFinal(QPIncompleteness item) : base(Tags.CorrectedButNotFinal)
            {
                this.item = item;
            }

            public QPIncompleteness Item => item;
        }
    }
}
