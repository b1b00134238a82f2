using Microsoft.FSharp.Core;

namespace Document
{
    public partial class DocumentElement
    {
        /// <summary>
        /// Equal when both are the same case with equal fields under the comparer, in step with
        /// GetHashCode(IEqualityComparer).
        /// </summary>
        public bool Equals(object obj, System.Collections.IEqualityComparer comp) =>
            obj is DocumentElement other && global::AnswerEvaluation.StructuralEquality.CaseEquals(this, other, comp);

        public bool Equals(DocumentElement obj) =>
            obj != null && global::AnswerEvaluation.StructuralEquality.CaseEquals(this, obj, LanguagePrimitives.GenericEqualityERComparer);
    }
}
