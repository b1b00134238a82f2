/*
 * Holds a column width that is either an absolute or a relative double. Values are made only
 * through NewAbsolute and NewRelative, because the case constructors are internal. Ordering is
 * handed to AnswerEvaluation.DocumentFunctions. Equality and hashing are worked out here from
 * which case a value is and its stored double.
 */
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;

namespace Document
{
    /// <summary>
    /// Since the constructor is internal, code outside this assembly cannot add cases beyond the
    /// nested Absolute and Relative. Code that switches on the case with an "is Relative" test
    /// treats every other instance as Absolute.
    /// </summary>
    [Serializable()]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    [RequireQualifiedAccess()]
    public abstract class ColumnWidth : IEquatable<ColumnWidth>, System.Collections.IStructuralEquatable, IComparable<ColumnWidth>, IComparable, System.Collections.IStructuralComparable
    {
        [Serializable()]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Absolute : ColumnWidth
        {
            /// <summary>
            /// Equals and GetHashCode read this field directly, so it must stay in step with the
            /// Item getter.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly double item;

            [DebuggerNonUserCode()]
            internal Absolute(double item) : base()
            {
                this.item = item;
            }

            [DebuggerNonUserCode()]
            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            public double Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item;
                }
            }
        }

        [Serializable()]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Relative : ColumnWidth
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly double item;

            [DebuggerNonUserCode()]
            internal Relative(double item) : base()
            {
                this.item = item;
            }

            [DebuggerNonUserCode()]
            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            public double Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item;
                }
            }
        }

        [DebuggerNonUserCode()]
        internal ColumnWidth()
        {
        }

        /// <summary>
        /// NewAbsolute is the factory for the Absolute case. It stores the double as given, with no
        /// range check, so negative, NaN or infinite widths are accepted.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static ColumnWidth NewAbsolute(double item)
        {
            return new ColumnWidth.Absolute(item);
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static ColumnWidth NewRelative(double item)
        {
            return new ColumnWidth.Relative(item);
        }

        public override string ToString()
        {
            // The text comes from FSUtils.ToStr.anyToString, which prints union cases the way
            // F#'s "%A" does.
            return FSUtils.ToStr.anyToString(this);
        }

        /// <summary>
        /// A null argument is passed on to CompareColumnWidths unchanged. The -1 and 0 branches run
        /// only when this is null.
        /// </summary>
        public int CompareTo(ColumnWidth obj)
        {
            ColumnWidth _this = this;
            if (_this != null)
            {
                return AnswerEvaluation.DocumentFunctions.CompareColumnWidths(_this, obj, null);
            }
            else if (obj != null)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// The cast throws InvalidCastException when obj is not a ColumnWidth. A null obj passes
        /// through as a null ColumnWidth.
        /// </summary>
        public int CompareTo(object obj)
        {
            return this.CompareTo((ColumnWidth)obj);
        }

        /// <summary>
        /// obj is passed twice, once uncast and once already cast, so the comparer can inspect
        /// either form.
        /// </summary>
        public int CompareTo(object obj, System.Collections.IComparer comp)
        {
            ColumnWidth _this = this;
            var objTemp = (ColumnWidth)obj;
            if (_this != null)
            {
                return AnswerEvaluation.DocumentFunctions.CompareColumnWidthsWithComparer(comp, _this, obj, objTemp, null);
            }
            else if ((ColumnWidth)obj != null)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// The hash is the item's hash under comp plus a case offset. For example, if the item
        /// hashes to 10, Absolute gives -1640531527 + 10 = -1640531517. Relative adds 64 more and
        /// gives -1640531453.
        /// </summary>
        public int GetHashCode(System.Collections.IEqualityComparer comp)
        {
            ColumnWidth _this = this;
            if (_this != null)
            {
                var this2 = _this;
                if (this2 is ColumnWidth.Absolute)
                {
                    var tag0 = (ColumnWidth.Absolute)this2;
                    var i_hash0 = LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, tag0.item);
                    // For Absolute the case index is 0, so (0 << 6) + (0 >> 2) adds nothing to the
                    // sum.
                    var combine_hash_values0 = (-1640531527 + (i_hash0 + ((0 << 6) + (0 >> 2))));
                    return combine_hash_values0;
                }
                else
                {
                    var tag1 = (ColumnWidth.Relative)this2;
                    var i_hash1 = LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, tag1.item);
                    // For Relative the case index is 1, so (1 << 6) + (1 >> 2) = 64 + 0 adds 64.
                    // Sums that pass int range wrap around unless the build checks overflow.
                    var combine_hash_values1 = (-1640531527 + (i_hash1 + ((1 << 6) + (1 >> 2))));
                    return combine_hash_values1;
                }
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Uses the generic F# equality comparer, so a plain GetHashCode call agrees with
        /// GetHashCode(comp) when it is given that comparer.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Two values are equal only if they are the same case and their doubles match. A null
        /// argument gives false.
        /// </summary>
        public bool Equals(ColumnWidth obj)
        {
            ColumnWidth _this = this;
            if (_this != null)
            {
                if (obj != null)
                {
                    // The "is Relative" test maps each value to 1 or 0, so this checks that both
                    // values are the same case before either cast below.
                    if ((_this is ColumnWidth.Relative ? 1 : 0) == (obj is ColumnWidth.Relative ? 1 : 0))
                    {
                        if (_this is ColumnWidth.Absolute)
                        {
                            ColumnWidth.Absolute tag1 = (ColumnWidth.Absolute)_this;
                            ColumnWidth.Absolute tag2 = (ColumnWidth.Absolute)obj;
                            // NaN never equals itself under ==, so the extra IsNaN check makes two
                            // NaN widths of the same case count as equal here.
                            return tag1.item == tag2.item || (double.IsNaN(tag1.item) && double.IsNaN(tag2.item));
                        }
                        else
                        {
                            ColumnWidth.Relative tag1 = (ColumnWidth.Relative)_this;
                            ColumnWidth.Relative tag2 = (ColumnWidth.Relative)obj;
                            return tag1.item == tag2.item || (double.IsNaN(tag1.item) && double.IsNaN(tag2.item));
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return obj is null;
            }
        }

        /// <summary>
        /// Any obj that is not a ColumnWidth, including null, gives false. Otherwise the call goes
        /// to the typed Equals and keeps its NaN handling.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            var other = obj as ColumnWidth;
            if (other != null)
            {
                return this.Equals(other);
            }
            return false;
        }

        /// <summary>
        /// The comparer comp is not used in this body. The case and the item are compared directly,
        /// just as in Equals(ColumnWidth).
        /// </summary>
        public bool Equals(object obj, System.Collections.IEqualityComparer comp)
        {
            ColumnWidth _this = this;
            if (_this != null)
            {
                var tmp0 = obj as ColumnWidth;
                if (tmp0 != null)
                {
                    if ((_this is ColumnWidth.Relative ? 1 : 0) == (tmp0 is ColumnWidth.Relative ? 1 : 0))
                    {
                        var this2 = _this;
                        if (this2 is ColumnWidth.Absolute)
                        {
                            var tag1 = (ColumnWidth.Absolute)this2;
                            var tag2 = (ColumnWidth.Absolute)tmp0;
                            // Here only == is used, so two NaN items compare unequal.
                            // Equals(ColumnWidth) treats them as equal.
                            return tag1.item == tag2.item;
                        }
                        else
                        {
                            var tag1 = (ColumnWidth.Relative)this2;
                            var tag2 = (ColumnWidth.Relative)tmp0;
                            return tag1.item == tag2.item;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return obj is null;
            }
        }
    }
}
