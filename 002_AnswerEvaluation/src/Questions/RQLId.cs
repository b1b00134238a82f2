/*
 * Identifies a sampled variant by the list code and its Replacements. Equality and hashing are
 * structural over both fields, so two ids built from equal values compare equal and hash alike
 * under the same comparer.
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
    /// Identifies a sampled variant: the code of the random question list and the replacements it was
    /// drawn with.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public partial class RQLId : IEquatable<RQLId>, IStructuralEquatable
    {
        internal int code;
        internal global::Questions.Replacements replacements;
        public RQLId(int code, global::Questions.Replacements replacements)
        {
            this.code = code;
            this.replacements = replacements;
        }
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public int Code => code;
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public global::Questions.Replacements Replacements => replacements;

        public int GetHashCode(IEqualityComparer comp)
        {
            int num = 0;
            // Folds the replacements hash first and then the code hash into num, each step adding
            // the previous value shifted left by 6 and right by 2; swapping the two lines would
            // change every hash.
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Questions.Replacements>(comp, this.replacements) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<int>(comp, this.code) + ((num << 6) + (num >> 2)));
            return num;
        }
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        public bool Equals(object obj, IEqualityComparer comp)
        {
            // A null or non-RQLId argument is unequal; otherwise code is compared first, so
            // replacements are compared only when the codes match.
            if (!(obj is RQLId that)) return false;
            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<int>(comp, this.code, that.code) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Questions.Replacements>(comp, this.replacements, that.replacements);
        }
        /// <summary>
        /// Compares under GenericEqualityERComparer, while the parameterless GetHashCode hashes
        /// under GenericEqualityComparer.
        /// </summary>
        public bool Equals(RQLId obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public override bool Equals(object obj) => obj is RQLId that && Equals(that);
        public override string ToString() => "RQLId { " + string.Join("; ", new object[] { this.code, this.replacements }) + " }";
        /// <summary>
        /// Takes replacements before code, the reverse of the constructor's parameter order.
        /// </summary>
        public static RQLId NewRqlId(global::Questions.Replacements replacements, int code) => new RQLId(code, replacements);
    }
}
