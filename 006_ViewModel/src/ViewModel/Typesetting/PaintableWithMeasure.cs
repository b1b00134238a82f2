/*
 * Pairs a Paintable with the Measurement it occupies, so an item and its size travel together.
 * Equality and hashing combine both parts, and disposal forwards to the Paintable.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;

namespace ViewModel.Typesetting {
    [Serializable]
    public struct PaintableWithMeasure : IEquatable<PaintableWithMeasure>, IStructuralEquatable, IDisposable {
        internal Paintable PaintableItem;
        internal Measurement Measure;

        /// <summary>
        /// Folds the measure in first and the item second. PaintableItem must be non-null here and
        /// in both Equals overloads, and the constructor does not check this.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) {
            var hashCode = 0;
            hashCode = -1640531527 + (Measure.GetHashCode(comp) + ((hashCode << 6) + (hashCode >> 2)));
            hashCode = -1640531527 + (PaintableItem.GetHashCode(comp) + ((hashCode << 6) + (hashCode >> 2)));
            return hashCode;
        }

        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        public bool Equals(object obj, IEqualityComparer comp) => obj is PaintableWithMeasure o && PaintableItem.Equals(o.PaintableItem, comp) && Measure.Equals(o.Measure, comp);

        /// <summary>
        /// The cast is needed because Paintable implements Dispose explicitly; only word and
        /// footnote items release a paint.
        /// </summary>
        void IDisposable.Dispose() => ((IDisposable)PaintableItem).Dispose();

        public bool Equals(PaintableWithMeasure obj) => PaintableItem.Equals(obj.PaintableItem) && Measure.Equals(obj.Measure);

        public override bool Equals(object obj) => obj is PaintableWithMeasure o && Equals(o);

        public PaintableWithMeasure(Paintable pe, Measurement m) {
            this.PaintableItem = pe;
            this.Measure = m;
        }
    }
}
