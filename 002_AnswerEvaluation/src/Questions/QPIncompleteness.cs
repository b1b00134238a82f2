/*
 * Models, as a closed set of nine cases, the reasons an answer that is right so far is not yet
 * final. Eight cases carry no data, and each of their static properties returns one shared
 * instance. SubstitutionNeeded carries a set of variable characters, and NewSubstitutionNeeded
 * builds a new one on each call. Equality, hashing and ordering compare the tag first and look at
 * the variable set only when both sides are SubstitutionNeeded. Callers branch on Tag or on the Is
 * properties, and IsEquationAnswerToScalar groups two of the cases.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Questions
{
    /// <summary>
    /// Why an answer that is right so far is not yet final.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract partial class QPIncompleteness : IEquatable<QPIncompleteness>, IStructuralEquatable, IComparable<QPIncompleteness>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Each value here must match the integer the case passes to its base constructor and the
        /// index in its UnionCase attribute. If they drift apart, the Is properties, hashing,
        /// ordering and ToString break.
        /// </summary>
        public static class Tags
        {
            public const int Unsimplified = 0;
            public const int CondNotSatisfied = 1;
            public const int IntNeeded = 2;
            public const int FloatNeeded = 3;
            public const int WrongForm = 4;
            public const int TooPrecise = 5;
            public const int EquationImpliedByRightAns = 6;
            public const int SolveEquation = 7;
            public const int SubstitutionNeeded = 8;
            // The same tags under the names of the requirement each case states.
            public const int AnswerMustBeSimplified = Unsimplified;
            public const int AnswerMustSatisfyRequirement = CondNotSatisfied;
            public const int AnswerMustBeInteger = IntNeeded;
            public const int AnswerMustBeDecimal = FloatNeeded;
            public const int AnswerRequiresCorrectForm = WrongForm;
            public const int AnswerRequiresCorrectPrecision = TooPrecise;
            public const int IncorrectAnswerReminder = EquationImpliedByRightAns;
            public const int NoFinalAnswerHasBeenGiven = SolveEquation;
        }

        /// <summary>
        /// Set once by the constructor; every Is property, Equals, GetHashCode, CompareTo and
        /// ToString branches on it.
        /// </summary>
        internal readonly int _tag;
        internal QPIncompleteness(int tag) { _tag = tag; }
        public int Tag => _tag;
        /// <summary>
        /// The data-free cases are shared instances. Equality still goes through the tag
        /// comparison, so it doesn't depend on reference identity.
        /// </summary>
        internal static readonly QPIncompleteness _unique_Unsimplified = new _Unsimplified();
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static QPIncompleteness Unsimplified => _unique_Unsimplified;
        public bool IsUnsimplified => _tag == 0;
        internal static readonly QPIncompleteness _unique_CondNotSatisfied = new _CondNotSatisfied();
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static QPIncompleteness CondNotSatisfied => _unique_CondNotSatisfied;
        public bool IsCondNotSatisfied => _tag == 1;
        internal static readonly QPIncompleteness _unique_IntNeeded = new _IntNeeded();
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        public static QPIncompleteness IntNeeded => _unique_IntNeeded;
        public bool IsIntNeeded => _tag == 2;
        internal static readonly QPIncompleteness _unique_FloatNeeded = new _FloatNeeded();
        [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
        public static QPIncompleteness FloatNeeded => _unique_FloatNeeded;
        public bool IsFloatNeeded => _tag == 3;
        internal static readonly QPIncompleteness _unique_WrongForm = new _WrongForm();
        [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
        public static QPIncompleteness WrongForm => _unique_WrongForm;
        public bool IsWrongForm => _tag == 4;
        internal static readonly QPIncompleteness _unique_TooPrecise = new _TooPrecise();
        [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
        public static QPIncompleteness TooPrecise => _unique_TooPrecise;
        public bool IsTooPrecise => _tag == 5;
        internal static readonly QPIncompleteness _unique_EquationImpliedByRightAns = new _EquationImpliedByRightAns();
        [CompilationMapping(SourceConstructFlags.UnionCase, 6)]
        public static QPIncompleteness EquationImpliedByRightAns => _unique_EquationImpliedByRightAns;
        public bool IsEquationImpliedByRightAns => _tag == 6;
        internal static readonly QPIncompleteness _unique_SolveEquation = new _SolveEquation();
        [CompilationMapping(SourceConstructFlags.UnionCase, 7)]
        public static QPIncompleteness SolveEquation => _unique_SolveEquation;
        public bool IsSolveEquation => _tag == 7;
        /// <summary>
        /// Unlike the other cases, this allocates on every call. Two results built from equal sets
        /// are Equals but are not the same reference.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 8)]
        public static QPIncompleteness NewSubstitutionNeeded(FSharpSet<char> _variables) => new SubstitutionNeeded(_variables);
        public bool IsSubstitutionNeeded => _tag == 8;

        /// <summary>
        /// The case constructors are internal, so code outside the assembly obtains cases only
        /// through the static properties and NewSubstitutionNeeded.
        /// </summary>
        [Serializable]
        internal sealed class _Unsimplified : QPIncompleteness { internal _Unsimplified() : base(0) { } }
        [Serializable]
        internal sealed class _CondNotSatisfied : QPIncompleteness { internal _CondNotSatisfied() : base(1) { } }
        [Serializable]
        internal sealed class _IntNeeded : QPIncompleteness { internal _IntNeeded() : base(2) { } }
        [Serializable]
        internal sealed class _FloatNeeded : QPIncompleteness { internal _FloatNeeded() : base(3) { } }
        [Serializable]
        internal sealed class _WrongForm : QPIncompleteness { internal _WrongForm() : base(4) { } }
        [Serializable]
        internal sealed class _TooPrecise : QPIncompleteness { internal _TooPrecise() : base(5) { } }
        [Serializable]
        internal sealed class _EquationImpliedByRightAns : QPIncompleteness { internal _EquationImpliedByRightAns() : base(6) { } }
        [Serializable]
        internal sealed class _SolveEquation : QPIncompleteness { internal _SolveEquation() : base(7) { } }
        [Serializable]
        public class SubstitutionNeeded : QPIncompleteness
        {
            internal readonly FSharpSet<char> _variables;
            internal SubstitutionNeeded(FSharpSet<char> _variables) : base(8)
            {
                this._variables = _variables;
            }
            [CompilationMapping(SourceConstructFlags.Field, 8, 0)]
            public FSharpSet<char> variables => _variables;
        }

        /// <summary>
        /// A data-free case hashes to its tag alone; for example, TooPrecise hashes to 5. For
        /// SubstitutionNeeded, the tag 8 is shifted both ways and added to the set's hash and a
        /// fixed constant, so equal sets under the same comparer give equal hashes.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            int num = _tag;
            switch (_tag)
            {
                case 8:
                {
                    var c = (SubstitutionNeeded)this;
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpSet<char>>(comp, c._variables) + ((num << 6) + (num >> 2)));
                    return num;
                }
                default:
                    return num;
            }
        }
        /// <summary>
        /// Sealed, so a case class can't change hashing apart from Equals.
        /// </summary>
        public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        public bool Equals(object obj, IEqualityComparer comp)
        {
            // Null, an object of another type, or a different tag is unequal at once, before any
            // field is read.
            if (!(obj is QPIncompleteness that) || that._tag != _tag) return false;
            switch (_tag)
            {
                case 8:
                {
                    var a = (SubstitutionNeeded)this;
                    var b = (SubstitutionNeeded)that;
                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpSet<char>>(comp, a._variables, b._variables);
                }
                default:
                    // Same tag and no data means equal.
                    return true;
            }
        }
        /// <summary>
        /// Uses the ER comparer; Equals(object) routes here whenever the argument is a
        /// QPIncompleteness.
        /// </summary>
        public bool Equals(QPIncompleteness obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public sealed override bool Equals(object obj) => obj is QPIncompleteness that && Equals(that);

        public int CompareTo(object obj, IComparer comp)
        {
            // Only null reaches the result 1; an argument of any other type makes this cast throw
            // InvalidCastException.
            var that = (QPIncompleteness)obj;
            if (that == null) return 1;
            // Cases order by tag first. For example, Unsimplified (0) sorts before TooPrecise (5),
            // and every SubstitutionNeeded sorts after all the data-free cases.
            if (_tag != that._tag) return _tag < that._tag ? -1 : 1;
            switch (_tag)
            {
                case 8:
                {
                    var a = (SubstitutionNeeded)this;
                    var b = (SubstitutionNeeded)that;
                    int r;
                    // Two SubstitutionNeeded values order by comparing their variable sets with
                    // the given comparer.
                    return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpSet<char>>(comp, a._variables, b._variables);
                }
                default:
                    return 0;
            }
        }
        public int CompareTo(QPIncompleteness obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);
        public int CompareTo(object obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);

        /// <summary>
        /// True when an equation was given where a value was asked for, so the answer is not yet a
        /// value.
        /// </summary>
        public bool IsEquationAnswerToScalar => _tag == Tags.SolveEquation || _tag == Tags.EquationImpliedByRightAns;

        /// <summary>
        /// A data-free case prints its case name. SubstitutionNeeded prints its name followed by
        /// the set's own text in parentheses.
        /// </summary>
        public override string ToString()
        {
            switch (_tag)
            {
                case 0: return "Unsimplified";
                case 1: return "CondNotSatisfied";
                case 2: return "IntNeeded";
                case 3: return "FloatNeeded";
                case 4: return "WrongForm";
                case 5: return "TooPrecise";
                case 6: return "EquationImpliedByRightAns";
                case 7: return "SolveEquation";
                case 8: { var c = (SubstitutionNeeded)this; return "SubstitutionNeeded (" + string.Join(", ", new object[] { c._variables }) + ")"; }
                default: return base.ToString();
            }
        }
    }
}
