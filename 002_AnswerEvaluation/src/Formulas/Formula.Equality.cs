using Microsoft.FSharp.Core;

namespace Formulas
{
    public partial class Formula
    {
        /// <summary>
        /// Equal when both are the same case with equal fields under the comparer, in step with
        /// GetHashCode(IEqualityComparer).
        /// </summary>
        public bool Equals(object obj, System.Collections.IEqualityComparer comp) =>
            obj is Formula other && global::AnswerEvaluation.StructuralEquality.CaseEquals(this, other, comp);

        public bool Equals(Formula obj) =>
            obj != null && global::AnswerEvaluation.StructuralEquality.CaseEquals(this, obj, LanguagePrimitives.GenericEqualityERComparer);

        /// <summary>
        /// The same order as CompareTo(Formula), which compares nested values with the generic comparer.
        /// </summary>
        public int CompareTo(object obj, System.Collections.IComparer comp) => CompareTo((Formula)obj);
    }
}
