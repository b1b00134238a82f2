/*
 * Holds one draggable point as a record of five fields, with structural equality and hashing over
 * all five. Equals and GetHashCode(IEqualityComparer) each take every field under the same
 * comparer, so points that compare equal under a comparer also hash alike under it. Replace makes
 * a new point with a substitution applied to its start point and label, keeping the drag options
 * and drag letters.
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
    /// A point the learner can drag: where it starts, how it may move, the variables that move with its
    /// x and y, and an optional label.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public partial class DraggablePoint : IEquatable<DraggablePoint>, IStructuralEquatable
    {
        internal global::GraphTypes.Point init;
        internal global::GraphTypes.DragOptions dragOptions;
        internal FSharpList<char> xDragWith;
        internal FSharpList<char> yDragWith;
        /// <summary>
        /// None, stored as null, means the point has no label; Replace and ToString both allow for
        /// that.
        /// </summary>
        internal FSharpOption<global::EduTypes.FormulaTerm> label;
        public DraggablePoint(global::GraphTypes.Point init, global::GraphTypes.DragOptions dragOptions, FSharpList<char> xDragWith, FSharpList<char> yDragWith, FSharpOption<global::EduTypes.FormulaTerm> label)
        {
            this.init = init;
            this.dragOptions = dragOptions;
            this.xDragWith = xDragWith;
            this.yDragWith = yDragWith;
            this.label = label;
        }
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public global::GraphTypes.Point Init => init;
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public global::GraphTypes.DragOptions DragOptions => dragOptions;
        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public FSharpList<char> XDragWith => xDragWith;
        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public FSharpList<char> YDragWith => yDragWith;
        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public FSharpOption<global::EduTypes.FormulaTerm> Label => label;

        /// <summary>
        /// Mixes the fields from last to first, label down to init: each step adds the field's hash
        /// and the running value shifted left 6 and right 2 to a fixed constant, so the result
        /// depends on the order of the fields.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            int num = 0;
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<global::EduTypes.FormulaTerm>>(comp, this.label) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpList<char>>(comp, this.yDragWith) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpList<char>>(comp, this.xDragWith) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::GraphTypes.DragOptions>(comp, this.dragOptions) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<global::GraphTypes.Point>(comp, this.init) + ((num << 6) + (num >> 2)));
            return num;
        }
        /// <summary>
        /// Uses GenericEqualityComparer, while Equals(DraggablePoint) uses
        /// GenericEqualityERComparer; the two treat NaN differently, the ER one counting NaN as
        /// equal to itself.
        /// </summary>
        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        public bool Equals(object obj, IEqualityComparer comp)
        {
            // Null or an object of another type gives false before any field is compared.
            if (!(obj is DraggablePoint that)) return false;
            // Compares in field order and stops at the first unequal field.
            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::GraphTypes.Point>(comp, this.init, that.init) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<global::GraphTypes.DragOptions>(comp, this.dragOptions, that.dragOptions) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpList<char>>(comp, this.xDragWith, that.xDragWith) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpList<char>>(comp, this.yDragWith, that.yDragWith) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<global::EduTypes.FormulaTerm>>(comp, this.label, that.label);
        }
        public bool Equals(DraggablePoint obj) => Equals(obj, LanguagePrimitives.GenericEqualityERComparer);
        /// <summary>
        /// Equality through object also ends at the ER comparer, by way of Equals(DraggablePoint).
        /// </summary>
        public override bool Equals(object obj) => obj is DraggablePoint that && Equals(that);
        /// <summary>
        /// string.Join prints a null label (None) as an empty entry, so an unlabelled point's text
        /// has nothing between its last semicolon and the closing brace.
        /// </summary>
        public override string ToString() => "DraggablePoint { " + string.Join("; ", new object[] { this.init, this.dragOptions, this.xDragWith, this.yDragWith, this.label }) + " }";

        /// <summary>
        /// Substitutes into the start point, and into the label when there is one; the drag options
        /// and both drag-letter lists are kept as they are, and a missing label stays missing.
        /// </summary>
        public DraggablePoint Replace(global::Mathematics.SymbolicAlgebra.Substitution.Substitutions subs) =>
            new DraggablePoint(init.Replace(subs), dragOptions, xDragWith, yDragWith,
                label == null ? null : FSharpOption<global::EduTypes.FormulaTerm>.Some(label.Value.Replace(subs)));
    }
}
