/*
 * Represents how a learner may enter a set of numbers, as a closed union of three cases: Interval,
 * one shared instance, and Inequality and IntervalOrInequality, which each carry a variable
 * letter. An integer tag set at construction drives hashing, equality, ordering and ToString; each
 * switches on the tag and casts to the case class to reach the letter. ToRangeDisplayType turns an
 * input rule into the display for a right answer. Only Inequality keeps its letter; Interval and
 * IntervalOrInequality both map to the shared Interval display.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Intervals
{
    /// <summary>
    /// How the learner may enter a set of numbers: as intervals, as inequalities in a variable, or
    /// either.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract partial class RangeInputType : IEquatable<RangeInputType>, IStructuralEquatable, IComparable<RangeInputType>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Tags 0, 1 and 2 match the Tag property and the union-case attributes. They also fix the
        /// ordering: Interval, then Inequality, then IntervalOrInequality.
        /// </summary>
        public static class Tags
        {
            public const int Interval = 0;
            public const int Inequality = 1;
            public const int IntervalOrInequality = 2;
        }

        internal readonly int _tag;
        /// <summary>
        /// The constructor is internal, so instances come only from Interval, NewInequality and
        /// NewIntervalOrInequality. The tag must match the subclass, since every switch casts by
        /// it.
        /// </summary>
        internal RangeInputType(int tag) { _tag = tag; }
        public int Tag => _tag;
        internal static readonly RangeInputType _unique_Interval = new _Interval();
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static RangeInputType Interval => _unique_Interval;
        public bool IsInterval => _tag == 0;
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static RangeInputType NewInequality(char _var) => new Inequality(_var);
        public bool IsInequality => _tag == 1;
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        public static RangeInputType NewIntervalOrInequality(char _var) => new IntervalOrInequality(_var);
        public bool IsIntervalOrInequality => _tag == 2;

        [Serializable]
        internal sealed class _Interval : RangeInputType { internal _Interval() : base(0) { } }
        [Serializable]
        public class Inequality : RangeInputType
        {
            internal readonly char _var;
            internal Inequality(char _var) : base(1)
            {
                this._var = _var;
            }
            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            public char var => _var;
        }
        [Serializable]
        public class IntervalOrInequality : RangeInputType
        {
            internal readonly char _var;
            internal IntervalOrInequality(char _var) : base(2)
            {
                this._var = _var;
            }
            [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            public char var => _var;
        }

        /// <summary>
        /// The two letter cases hash alike except for the tag. Inequality adds (1 &lt;&lt; 6) + (1
        /// &gt;&gt; 2) = 64 and IntervalOrInequality adds (2 &lt;&lt; 6) + (2 &gt;&gt; 2) = 128 to
        /// -1640531527 plus the letter's hash, so the same letter gives different hashes.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            int num = _tag;
            switch (_tag)
            {
                case 1:
                {
                    var c = (Inequality)this;
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<char>(comp, c._var) + ((num << 6) + (num >> 2)));
                    return num;
                }
                case 2:
                {
                    var c = (IntervalOrInequality)this;
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<char>(comp, c._var) + ((num << 6) + (num >> 2)));
                    return num;
                }
                default:
                    // Interval hashes to its tag, 0.
                    return num;
            }
        }
        public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        public bool Equals(object obj, IEqualityComparer comp)
        {
            // Tags are compared first, so the casts below only ever see two instances of the same
            // case.
            if (!(obj is RangeInputType that) || that._tag != _tag) return false;
            switch (_tag)
            {
                case 1:
                {
                    var a = (Inequality)this;
                    var b = (Inequality)that;
                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<char>(comp, a._var, b._var);
                }
                case 2:
                {
                    var a = (IntervalOrInequality)this;
                    var b = (IntervalOrInequality)that;
                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<char>(comp, a._var, b._var);
                }
                default:
                    return true;
            }
        }
        /// <summary>
        /// Equals(object) defers to this overload, so both compare letters with the same comparer.
        /// </summary>
        public bool Equals(RangeInputType obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public sealed override bool Equals(object obj) => obj is RangeInputType that && Equals(that);

        public int CompareTo(object obj, IComparer comp)
        {
            // The cast rejects a non-null argument of another type; a null argument makes this
            // value the greater.
            var that = (RangeInputType)obj;
            if (that == null) return 1;
            // Between cases the tag decides, whatever the letters: Interval < Inequality <
            // IntervalOrInequality.
            if (_tag != that._tag) return _tag < that._tag ? -1 : 1;
            switch (_tag)
            {
                case 1:
                {
                    var a = (Inequality)this;
                    var b = (Inequality)that;
                    int r;
                    return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<char>(comp, a._var, b._var);
                }
                case 2:
                {
                    var a = (IntervalOrInequality)this;
                    var b = (IntervalOrInequality)that;
                    int r;
                    // Within the same case the letters' char values decide, so
                    // IntervalOrInequality 'a' precedes IntervalOrInequality 'x'.
                    return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<char>(comp, a._var, b._var);
                }
                default:
                    // Interval has no data, so two Intervals compare equal.
                    return 0;
            }
        }
        public int CompareTo(RangeInputType obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);
        public int CompareTo(object obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);

        public override string ToString()
        {
            switch (_tag)
            {
                case 0: return "Interval";
                case 1: { var c = (Inequality)this; return "Inequality (" + string.Join(", ", new object[] { c._var }) + ")"; }
                // Prints the case name and letter, e.g. "IntervalOrInequality (x)".
                case 2: { var c = (IntervalOrInequality)this; return "IntervalOrInequality (" + string.Join(", ", new object[] { c._var }) + ")"; }
                default: return base.ToString();
            }
        }

        /// <summary>
        /// The display used for a right answer: inequalities only when they are required.
        /// </summary>
        public RangeDisplayType ToRangeDisplayType => this is Inequality i ? RangeDisplayType.NewInequality(i._var) : RangeDisplayType.Interval;
    }
}
