/*
 * Holds a record of a formula term, a label position and an offset vector, with structural hashing
 * and equality over all three fields through F#'s generic comparers. Replace substitutes into the
 * term only and rebuilds the record around it.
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
    /// Text attached to a point: its text, where it sits relative to the point, and an extra offset.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public partial class Label : IEquatable<Label>, IStructuralEquatable
    {
        internal global::EduTypes.FormulaTerm ft;
        internal global::GraphTypes.LPos lPos;
        internal global::GraphTypes.Vector2D offset;
        public Label(global::EduTypes.FormulaTerm ft, global::GraphTypes.LPos lPos, global::GraphTypes.Vector2D offset)
        {
            this.ft = ft;
            this.lPos = lPos;
            this.offset = offset;
        }
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public global::EduTypes.FormulaTerm FT => ft;
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public global::GraphTypes.LPos LPos => lPos;
        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public global::GraphTypes.Vector2D Offset => offset;

        /// <summary>
        /// Starts from 0 and folds offset, then position, then term, using the same mixing step as
        /// the union types. This is the reverse of the order Equals uses, but both cover the same
        /// three fields, so labels that compare equal hash alike.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            int num = 0;
            // With num at 0 both shifts add nothing, so after this step num is just the fixed
            // constant plus the offset's hash.
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::GraphTypes.Vector2D>(comp, this.offset) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::GraphTypes.LPos>(comp, this.lPos) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::EduTypes.FormulaTerm>(comp, this.ft) + ((num << 6) + (num >> 2)));
            return num;
        }
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (!(obj is Label that)) return false;
            // Stops at the first unequal field, checking in the order term, position, offset. A
            // null or non-Label argument fails the pattern above and gives false.
            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::EduTypes.FormulaTerm>(comp, this.ft, that.ft) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::GraphTypes.LPos>(comp, this.lPos, that.lPos) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::GraphTypes.Vector2D>(comp, this.offset, that.offset);
        }
        /// <summary>
        /// Passes F#'s ER comparer, under which NaN compares equal to NaN inside the fields.
        /// </summary>
        public bool Equals(Label obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        public override bool Equals(object obj) => obj is Label that && Equals(that);
        public override string ToString() => "Label { " + string.Join("; ", new object[] { this.ft, this.lPos, this.offset }) + " }";

        /// <summary>
        /// Only the term goes through the substitutions; the new label reuses the same position and
        /// offset values.
        /// </summary>
        public Label Replace(global::Mathematics.SymbolicAlgebra.Substitution.Substitutions subs) => new Label(ft.Replace(subs), lPos, offset);
    }
}
