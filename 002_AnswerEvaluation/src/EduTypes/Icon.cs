/*
 * A three-case union, each case a nested subclass that passes its tag number to the base
 * constructor. Equals, GetHashCode and ToString switch on that tag and cast to the matching
 * subclass. CompareTo orders values of different cases by tag and passes values of the same case
 * to ContentAndIconComparers.CompareIconWithComparer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace EduTypes
{
    /// <summary>
    /// The icon of a folder: TeX, a text symbol, or SVG markup with a margin.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract partial class Icon : IEquatable<Icon>, IStructuralEquatable, IComparable<Icon>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// These constants are the numbers each case passes to base(...), and they match the cases
        /// in every switch below.
        /// </summary>
        public static class Tags
        {
            public const int MathTeX = 0;
            public const int TextSymbol = 1;
            public const int SVG = 2;
        }

        /// <summary>
        /// Set once by the case constructor. Every switch relies on it agreeing with the runtime
        /// subclass, which the internal constructors ensure.
        /// </summary>
        internal readonly int _tag;
        internal Icon(int tag) { _tag = tag; }
        public int Tag => _tag;
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static Icon NewMathTeX(string item) => new MathTeX(item);
        public bool IsMathTeX => _tag == 0;
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static Icon NewTextSymbol(string item) => new TextSymbol(item);
        public bool IsTextSymbol => _tag == 1;
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        public static Icon NewSVG(double _margin, string _svg) => new SVG(_margin, _svg);
        public bool IsSVG => _tag == 2;

        [Serializable]
        public class MathTeX : Icon
        {
            internal readonly string item;
            internal MathTeX(string item) : base(0)
            {
                this.item = item;
            }
            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            public string Item => item;
        }
        [Serializable]
        public class TextSymbol : Icon
        {
            internal readonly string item;
            internal TextSymbol(string item) : base(1)
            {
                this.item = item;
            }
            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            public string Item => item;
        }
        [Serializable]
        public class SVG : Icon
        {
            internal readonly double _margin;
            internal readonly string _svg;
            internal SVG(double _margin, string _svg) : base(2)
            {
                this._margin = _margin;
                this._svg = _svg;
            }
            [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            public double margin => _margin;
            [CompilationMapping(SourceConstructFlags.Field, 2, 1)]
            public string svg => _svg;
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            // The hash is seeded with the tag, so the same string hashes differently per case.
            // MathTeX "x" gives -1640531527 + h("x"), while TextSymbol "x" starts from 1 and gets
            // the extra (1 << 6) + (1 >> 2) = 64.
            int num = _tag;
            switch (_tag)
            {
                case 0:
                {
                    var c = (MathTeX)this;
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<string>(comp, c.item) + ((num << 6) + (num >> 2)));
                    return num;
                }
                case 1:
                {
                    var c = (TextSymbol)this;
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<string>(comp, c.item) + ((num << 6) + (num >> 2)));
                    return num;
                }
                case 2:
                {
                    var c = (SVG)this;
                    // SVG folds the margin first and then the markup, so both fields feed the
                    // hash, just as both are checked by Equals.
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, c._margin) + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<string>(comp, c._svg) + ((num << 6) + (num >> 2)));
                    return num;
                }
                // Reached only for a tag outside 0–2, which then hashes to the tag itself.
                default:
                    return num;
            }
        }
        /// <summary>
        /// Sealed, so no case subclass can change the hashing; it always goes through the comparer
        /// overload.
        /// </summary>
        public sealed override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        public bool Equals(object obj, IEqualityComparer comp)
        {
            // Rejecting a different tag first means both values are the same case before the casts
            // below.
            if (!(obj is Icon that) || that._tag != _tag) return false;
            switch (_tag)
            {
                case 0:
                {
                    var a = (MathTeX)this;
                    var b = (MathTeX)that;
                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<string>(comp, a.item, b.item);
                }
                case 1:
                {
                    var a = (TextSymbol)this;
                    var b = (TextSymbol)that;
                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<string>(comp, a.item, b.item);
                }
                case 2:
                {
                    var a = (SVG)this;
                    var b = (SVG)that;
                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<double>(comp, a._margin, b._margin) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<string>(comp, a._svg, b._svg);
                }
                default:
                    // A tag outside 0–2 is equal to any value with the same tag.
                    return true;
            }
        }
        public bool Equals(Icon obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public sealed override bool Equals(object obj) => obj is Icon that && Equals(that);

        public int CompareTo(object obj, IComparer comp)
        {
            // A non-Icon argument makes the cast throw; null gives 1, so any icon sorts after
            // null.
            var that = (Icon)obj;
            if (that == null) return 1;
            // Different cases order by tag alone, whatever their fields: MathTeX before TextSymbol
            // before SVG.
            if (_tag != that._tag) return _tag < that._tag ? -1 : 1;
            // Only values of the same case get here, and the comparer is passed on for their
            // fields.
            return global::AnswerEvaluation.ContentAndIconComparers.CompareIconWithComparer(comp, this, that, null);
        }
        public int CompareTo(Icon obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);
        public int CompareTo(object obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);

        public override string ToString()
        {
            switch (_tag)
            {
                // MathTeX "x" prints as "MathTeX (x)", and SVG with margin 2 and "<svg/>" prints
                // as "SVG (2, <svg/>)".
                case 0: { var c = (MathTeX)this; return "MathTeX (" + string.Join(", ", new object[] { c.item }) + ")"; }
                case 1: { var c = (TextSymbol)this; return "TextSymbol (" + string.Join(", ", new object[] { c.item }) + ")"; }
                case 2: { var c = (SVG)this; return "SVG (" + string.Join(", ", new object[] { c._margin, c._svg }) + ")"; }
                // An unknown tag falls back to object.ToString, the type name.
                default: return base.ToString();
            }
        }
    }
}
