/*
 * Represents how a set of numbers is displayed, as a closed union of two cases: Interval, one
 * shared instance, and Inequality, which carries the variable letter. Every instance stores an
 * integer tag. Hashing, equality, ordering and ToString switch on that tag and cast to the case
 * class to reach the letter. EmptySetTeX also picks its TeX by case.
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
    /// How a set of numbers is written: interval notation, or inequalities in a variable.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract partial class RangeDisplayType : IEquatable<RangeDisplayType>, IStructuralEquatable, IComparable<RangeDisplayType>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Tag values match the Tag property: 0 for Interval, 1 for Inequality. They also fix the
        /// sort order, with Interval first.
        /// </summary>
        public static class Tags
        {
            public const int Interval = 0;
            public const int Inequality = 1;
        }

        internal readonly int _tag;
        /// <summary>
        /// The constructor is internal, so instances come only from Interval and NewInequality. The
        /// tag passed here must agree with the subclass, because the casts in every switch rely on
        /// it.
        /// </summary>
        internal RangeDisplayType(int tag) { _tag = tag; }
        public int Tag => _tag;
        /// <summary>
        /// Interval has no data, so this one instance is reused for every use of the case.
        /// </summary>
        internal static readonly RangeDisplayType _unique_Interval = new _Interval();
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static RangeDisplayType Interval => _unique_Interval;
        public bool IsInterval => _tag == 0;
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static RangeDisplayType NewInequality(char _var) => new Inequality(_var);
        public bool IsInequality => _tag == 1;

        [Serializable]
        internal sealed class _Interval : RangeDisplayType { internal _Interval() : base(0) { } }
        [Serializable]
        public class Inequality : RangeDisplayType
        {
            internal readonly char _var;
            internal Inequality(char _var) : base(1)
            {
                this._var = _var;
            }
            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            public char var => _var;
        }

        /// <summary>
        /// Interval hashes to its tag, 0. Inequality mixes the letter's hash with the tag: with tag
        /// 1, (1 &lt;&lt; 6) + (1 &gt;&gt; 2) = 64, so the result is -1640531527 + hash(letter) +
        /// 64.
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
                default:
                    return num;
            }
        }
        public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        public bool Equals(object obj, IEqualityComparer comp)
        {
            // Different cases are never equal, and a null or non-RangeDisplayType argument gives
            // false.
            if (!(obj is RangeDisplayType that) || that._tag != _tag) return false;
            switch (_tag)
            {
                case 1:
                {
                    var a = (Inequality)this;
                    var b = (Inequality)that;
                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<char>(comp, a._var, b._var);
                }
                default:
                    return true;
            }
        }
        public bool Equals(RangeDisplayType obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public sealed override bool Equals(object obj) => obj is RangeDisplayType that && Equals(that);

        public int CompareTo(object obj, IComparer comp)
        {
            // A non-null argument of another type fails this cast; a null argument makes this
            // value the greater.
            var that = (RangeDisplayType)obj;
            if (that == null) return 1;
            // Different cases order by tag, so Interval sorts before any Inequality.
            if (_tag != that._tag) return _tag < that._tag ? -1 : 1;
            switch (_tag)
            {
                case 1:
                {
                    var a = (Inequality)this;
                    var b = (Inequality)that;
                    int r;
                    // Within the same case the letter's char value decides, so Inequality 'x'
                    // sorts before Inequality 'y'.
                    return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<char>(comp, a._var, b._var);
                }
                default:
                    return 0;
            }
        }
        public int CompareTo(RangeDisplayType obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);
        public int CompareTo(object obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);

        public override string ToString()
        {
            switch (_tag)
            {
                case 0: return "Interval";
                // An Inequality in x prints as "Inequality (x)".
                case 1: { var c = (Inequality)this; return "Inequality (" + string.Join(", ", new object[] { c._var }) + ")"; }
                default: return base.ToString();
            }
        }

        /// <summary>
        /// TeX for the empty set, in text mode.
        /// </summary>
        public string EmptySetTeX => this is Inequality i ? "no $" + i._var.ToString() + "$" : "$\\emptyset$";
    }
}
