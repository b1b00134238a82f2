using Microsoft.FSharp.Core;

namespace Formulas
{
    public abstract partial class UnivariateDataF
    {
        /// <summary>
        /// Equal when both are the same case with equal fields under the comparer, in step with
        /// GetHashCode(IEqualityComparer).
        /// </summary>
        public bool Equals(object obj, System.Collections.IEqualityComparer comp) =>
            obj is UnivariateDataF other && global::AnswerEvaluation.StructuralEquality.CaseEquals(this, other, comp);

        public bool Equals(UnivariateDataF obj) =>
            obj != null && global::AnswerEvaluation.StructuralEquality.CaseEquals(this, obj, LanguagePrimitives.GenericEqualityERComparer);

        public int CompareTo(object obj, System.Collections.IComparer comp)
        {
            var other = (UnivariateDataF)obj;
            return global::AnswerEvaluation.StructuralEquality.CaseCompare(this, Tag, other, other == null ? -1 : other.Tag, comp);
        }
    }
}
