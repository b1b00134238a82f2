/*
 * Models three ways to set a histogram's class boundaries as a tagged class hierarchy. A base
 * class holds an integer tag, there is one nested subclass per case, and a static factory builds
 * each case. Hashing folds the tag and then each field of the case into a running integer.
 * Ordering compares tags first and sends same-case pairs to GraphComparers; equality is handed to
 * GraphComparers in full. Replace builds a new value with symbolic substitutions applied to the
 * formulas.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace GraphTypes
{
    /// <summary>
    /// Class boundaries of a histogram: listed, n equal classes from a start, or equal classes without
    /// end.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract partial class HistogramDividers : IEquatable<HistogramDividers>, IStructuralEquatable, IComparable<HistogramDividers>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Each constant equals the tag that the matching subclass passes to the base constructor
        /// and the number in its UnionCase attribute. Switches written with these names and
        /// switches written with bare literals therefore pick the same case.
        /// </summary>
        public static class Tags
        {
            public const int Heterogeneous = 0;
            public const int Uniform = 1;
            public const int Infinite = 2;
        }

        /// <summary>
        /// Set once by the subclass constructor and readonly afterwards. The Is properties, every
        /// switch and the cross-case ordering read it instead of testing the runtime type.
        /// </summary>
        internal readonly int _tag;
        /// <summary>
        /// Internal, so only subclasses in this assembly can choose a tag; outside code builds
        /// values through the New factories.
        /// </summary>
        internal HistogramDividers(int tag) { _tag = tag; }
        public int Tag => _tag;
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static HistogramDividers NewHeterogeneous(FSharpList<double> item) => new Heterogeneous(item);
        public bool IsHeterogeneous => _tag == 0;
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static HistogramDividers NewUniform(global::Formulas.Formula _start, global::Formulas.Formula _interval, global::Formulas.Formula _n) => new Uniform(_start, _interval, _n);
        public bool IsUniform => _tag == 1;
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        public static HistogramDividers NewInfinite(global::Formulas.Formula _interval) => new Infinite(_interval);
        public bool IsInfinite => _tag == 2;

        [Serializable]
        public class Heterogeneous : HistogramDividers
        {
            /// <summary>
            /// The boundaries are plain doubles with no symbols, so Replace returns a Heterogeneous
            /// value unchanged.
            /// </summary>
            internal readonly FSharpList<double> item;
            internal Heterogeneous(FSharpList<double> item) : base(0)
            {
                this.item = item;
            }
            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            public FSharpList<double> Item => item;
        }
        [Serializable]
        public class Uniform : HistogramDividers
        {
            /// <summary>
            /// All three are symbolic formulas, and Replace rewrites each one. Hashing folds them
            /// in the order start, interval, n.
            /// </summary>
            internal readonly global::Formulas.Formula _start;
            internal readonly global::Formulas.Formula _interval;
            internal readonly global::Formulas.Formula _n;
            internal Uniform(global::Formulas.Formula _start, global::Formulas.Formula _interval, global::Formulas.Formula _n) : base(1)
            {
                this._start = _start;
                this._interval = _interval;
                this._n = _n;
            }
            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            public global::Formulas.Formula start => _start;
            [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
            public global::Formulas.Formula interval => _interval;
            [CompilationMapping(SourceConstructFlags.Field, 1, 2)]
            public global::Formulas.Formula n => _n;
        }
        [Serializable]
        public class Infinite : HistogramDividers
        {
            internal readonly global::Formulas.Formula _interval;
            internal Infinite(global::Formulas.Formula _interval) : base(2)
            {
                this._interval = _interval;
            }
            [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            public global::Formulas.Formula interval => _interval;
        }

        /// <summary>
        /// Seeds with the tag, then for each field sets num = C + (fieldHash + (num &lt;&lt; 6) +
        /// (num &gt;&gt; 2)), where C is the fixed negative constant. For Infinite, num starts at
        /// 2, so the step adds 2 &lt;&lt; 6 = 128 and 2 &gt;&gt; 2 = 0 to the interval's hash
        /// before adding C. Under C#'s default unchecked context, int overflow wraps.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            int num = _tag;
            switch (_tag)
            {
                case 0:
                {
                    var c = (Heterogeneous)this;
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpList<double>>(comp, c.item) + ((num << 6) + (num >> 2)));
                    return num;
                }
                case 1:
                {
                    var c = (Uniform)this;
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Formulas.Formula>(comp, c._start) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Formulas.Formula>(comp, c._interval) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Formulas.Formula>(comp, c._n) + ((num << 6) + (num >> 2)));
                    return num;
                }
                case 2:
                {
                    var c = (Infinite)this;
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Formulas.Formula>(comp, c._interval) + ((num << 6) + (num >> 2)));
                    return num;
                }
                // Reached only by a tag outside 0 to 2, which the factories never produce; the
                // hash is then the tag alone.
                default:
                    return num;
            }
        }
        /// <summary>
        /// Uses F#'s generic equality comparer, so list and formula fields are hashed structurally.
        /// </summary>
        public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        /// <summary>
        /// Null and objects of other types fail the pattern and give false. Otherwise the whole
        /// comparison of the two values is left to GraphComparers.EqualDividers, with the given
        /// comparer and a null last argument.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) =>
            obj is HistogramDividers that && global::AnswerEvaluation.GraphComparers.EqualDividers(this, that, comp, null);
        /// <summary>
        /// Passes F#'s ER comparer, whose semantics treat NaN as equal to NaN.
        /// </summary>
        public bool Equals(HistogramDividers obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public sealed override bool Equals(object obj) => obj is HistogramDividers that && Equals(that);

        public int CompareTo(object obj, IComparer comp)
        {
            // The cast throws InvalidCastException when obj is some other type; null passes the
            // cast and is handled next.
            var that = (HistogramDividers)obj;
            if (that == null) return 1;
            // Different cases order by tag alone: Heterogeneous before Uniform before Infinite,
            // whatever their fields.
            if (_tag != that._tag) return _tag < that._tag ? -1 : 1;
            // Only values of the same case reach the field comparison in GraphComparers.
            return global::AnswerEvaluation.GraphComparers.CompareDividersWithComparer(comp, this, that, null);
        }
        public int CompareTo(HistogramDividers obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);
        public int CompareTo(object obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);

        public override string ToString()
        {
            switch (_tag)
            {
                // The list is passed as a single object, so the text in parentheses is the list's
                // own ToString.
                case 0: { var c = (Heterogeneous)this; return "Heterogeneous (" + string.Join(", ", new object[] { c.item }) + ")"; }
                case 1: { var c = (Uniform)this; return "Uniform (" + string.Join(", ", new object[] { c._start, c._interval, c._n }) + ")"; }
                case 2: { var c = (Infinite)this; return "Infinite (" + string.Join(", ", new object[] { c._interval }) + ")"; }
                default: return base.ToString();
            }
        }

        /// <summary>
        /// Returns a new value for the two cases that hold formulas and this same instance
        /// otherwise. Because every field is readonly, the receiver is never changed.
        /// </summary>
        public HistogramDividers Replace(global::Mathematics.SymbolicAlgebra.Substitution.Substitutions subs)
        {
            switch (_tag)
            {
                case Tags.Uniform:
                {
                    var u = (Uniform)this;
                    // The same substitution set is applied to each of the three formulas
                    // independently.
                    return NewUniform(global::Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, u._start), global::Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, u._interval), global::Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, u._n));
                }
                case Tags.Infinite:
                    return NewInfinite(global::Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, ((Infinite)this)._interval));
                // Heterogeneous boundaries hold no formulas, so no copy is made.
                default:
                    return this;
            }
        }
    }
}
