/*
 * Holds the substitutions and the question index for one drawn variant, with structural equality
 * and hashing over both fields. The type is a field of RQLId, whose equality and hash include it.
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
    /// The substitutions drawn for one variant of a random question, with the index of the question in
    /// its list. Together they rebuild exactly that variant.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public partial class Replacements : IEquatable<Replacements>, IStructuralEquatable
    {
        internal global::Mathematics.SymbolicAlgebra.Substitution.Substitutions subs;
        internal int item;
        public Replacements(global::Mathematics.SymbolicAlgebra.Substitution.Substitutions subs, int item)
        {
            this.subs = subs;
            this.item = item;
        }
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public global::Mathematics.SymbolicAlgebra.Substitution.Substitutions Subs => subs;
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public int Item => item;

        public int GetHashCode(IEqualityComparer comp)
        {
            int num = 0;
            // Folds the item hash first and then the subs hash, the reverse of the field order
            // that Equals and ToString use; each step adds the previous num shifted left by 6 and
            // right by 2.
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<int>(comp, this.item) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::Mathematics.SymbolicAlgebra.Substitution.Substitutions>(comp, this.subs) + ((num << 6) + (num >> 2)));
            return num;
        }
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        public bool Equals(object obj, IEqualityComparer comp)
        {
            // Null or another type gives false; subs is compared before item, and && skips the
            // item comparison when subs differ.
            if (!(obj is Replacements that)) return false;
            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::Mathematics.SymbolicAlgebra.Substitution.Substitutions>(comp, this.subs, that.subs) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<int>(comp, this.item, that.item);
        }
        /// <summary>
        /// Compares under GenericEqualityERComparer, whereas the parameterless GetHashCode hashes
        /// under GenericEqualityComparer.
        /// </summary>
        public bool Equals(Replacements obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public override bool Equals(object obj) => obj is Replacements that && Equals(that);
        public override string ToString() => "Replacements { " + string.Join("; ", new object[] { this.subs, this.item }) + " }";
    }
}
