/*
 * Holds a typeset item's extent as three floats (height above the baseline, depth below it, and
 * width) with value equality, hashing and ordering. Ordering is lexicographic over aboveLine, then
 * belowLine, then width. A caller's IComparer is consulted only for pairs that plain float tests
 * cannot decide.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;

namespace ViewModel.Typesetting {
    [Serializable]
    public struct Measurement : IEquatable<Measurement>, IStructuralEquatable, IComparable<Measurement>, IComparable, IStructuralComparable {
        internal float aboveLine;
        internal float belowLine;
        internal float width;

        public Measurement(float aboveLine, float belowLine, float width) {
            this.aboveLine = aboveLine;
            this.belowLine = belowLine;
            this.width = width;
        }

        /// <summary>
        /// Decides with &lt;, &gt; and == first. All three fail only when an operand is NaN, and
        /// only then does the passed comparer settle the result.
        /// </summary>
        static int CompareFloats(IComparer comp, float x, float y) {
            if (x < y) return -1;
            if (x > y) return 1;
            if (x == y) return 0;
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, x, y);
        }

        /// <summary>
        /// Example: (2, 1, 5) against (2, 3, 0) ties on aboveLine, then 1 &lt; 3 gives -1, and
        /// width is never read.
        /// </summary>
        int CompareWith(Measurement other, IComparer comp) {
            var result = CompareFloats(comp, aboveLine, other.aboveLine);
            if (result != 0) return result;
            result = CompareFloats(comp, belowLine, other.belowLine);
            if (result != 0) return result;
            return CompareFloats(comp, width, other.width);
        }

        public int CompareTo(Measurement obj) => CompareWith(obj, LanguagePrimitives.GenericComparer);

        /// <summary>
        /// Unboxes obj, so an argument that is not a Measurement throws instead of returning an
        /// ordering.
        /// </summary>
        public int CompareTo(object obj) => CompareTo((Measurement)obj);

        public int CompareTo(object obj, IComparer comp) => CompareWith((Measurement)obj, comp);

        static int CombineHash(int hash, int value) => -1640531527 + (value + ((hash << 6) + (hash >> 2)));

        public int GetHashCode(IEqualityComparer comp) {
            var hashCode = 0;
            // Starting from 0, the fields are mixed in reverse declaration order: width,
            // belowLine, aboveLine.
            hashCode = CombineHash(hashCode, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, width));
            hashCode = CombineHash(hashCode, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, belowLine));
            hashCode = CombineHash(hashCode, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, aboveLine));
            return hashCode;
        }

        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        /// <summary>
        /// Uses ==, so a NaN field makes this overload report inequality even against a copy of
        /// itself. Equals(Measurement) differs, because float.Equals treats NaN as equal to NaN.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) =>
            obj is Measurement other && aboveLine == other.aboveLine && belowLine == other.belowLine && width == other.width;

        public bool Equals(Measurement obj) =>
            aboveLine.Equals(obj.aboveLine) && belowLine.Equals(obj.belowLine) && width.Equals(obj.width);

        public override bool Equals(object obj) => obj is Measurement other && Equals(other);
    }
}
