using Microsoft.FSharp.Core;

namespace EduTypes
{
    public abstract partial class FormulaTerm
    {
        /// <summary>
        /// Equal when both are the same case with equal fields under the comparer, in step with
        /// GetHashCode(IEqualityComparer).
        /// </summary>
        public bool Equals(object obj, System.Collections.IEqualityComparer comp) =>
            obj is FormulaTerm other && global::AnswerEvaluation.StructuralEquality.CaseEquals(this, other, comp);

        public bool Equals(FormulaTerm obj) =>
            obj != null && global::AnswerEvaluation.StructuralEquality.CaseEquals(this, obj, LanguagePrimitives.GenericEqualityERComparer);
    }
}
