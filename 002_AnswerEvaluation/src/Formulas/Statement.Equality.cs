using Microsoft.FSharp.Core;

namespace Formulas
{
    public partial class Statement
    {
        /// <summary>
        /// Equal when both are the same case with equal fields under the comparer, in step with
        /// GetHashCode(IEqualityComparer).
        /// </summary>
        public bool Equals(object obj, System.Collections.IEqualityComparer comp) =>
            obj is Statement other && global::AnswerEvaluation.StructuralEquality.CaseEquals(this, other, comp);

        public bool Equals(Statement obj) =>
            obj != null && global::AnswerEvaluation.StructuralEquality.CaseEquals(this, obj, LanguagePrimitives.GenericEqualityERComparer);
    }
}
