using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using PeterO.Cbor;
using QPAns = Questions.QPAns;

namespace Serialization
{
    /// <summary>
    /// Codecs of questions: whole questions, their parts' answer specifications (QP) and solution
    /// segments, and the attempts made at them. The question trees are written case by case
    /// through Structural; each δ reads what its σ writes.
    /// </summary>
    public static class Questions
    {
        public static CBORObject σQuestion(global::Questions.Question q) => Structural.σ(q);
        public static global::Questions.Question δQuestion(CBORObject a) => Structural.δ<global::Questions.Question>(a);

        public static CBORObject σQP(global::Questions.Question2 qp) => Structural.σ(qp);
        public static global::Questions.Question2 δQP(CBORObject a) => Structural.δ<global::Questions.Question2>(a);

        public static CBORObject σSSList(FSharpList<global::Questions.SS> ss) => Structural.σ(ss);
        public static FSharpList<global::Questions.SS> δSSList(CBORObject a) => Structural.δ<FSharpList<global::Questions.SS>>(a);

        /// <summary>A question is [0, code]; a sampled random question list [1, code, replacements].</summary>
        public static CBORObject σQorSampledRQLId(global::Questions.QorSampledRQLId id)
        {
            if (id is global::Questions.QorSampledRQLId.RQL r)
                return CBORObject.FromObject(new[] { CBORObject.FromObject(1), CBORObject.FromObject(r.Item.Code), RandomQuestions.σReplacements(r.Item.Replacements) });
            return CBORObject.FromObject(new[] { CBORObject.FromObject(0), CBORObject.FromObject(((global::Questions.QorSampledRQLId.Q)id).qCode) });
        }

        public static global::Questions.QorSampledRQLId δQorSampledRQLId(CBORObject a) =>
            a[0].AsInt32() == 1
                ? global::Questions.QorSampledRQLId.NewRQL(new global::Questions.RQLId(a[1].AsInt32(), RandomQuestions.δReplacements(a[2])))
                : global::Questions.QorSampledRQLId.NewQ(a[1].AsInt32());

        /// <summary>[question or list, part number, time, answer, hint used].</summary>
        public static CBORObject σQorSampledRQLAttempt(global::Questions.QorSampledRQLAttempt att) => CBORObject.FromObject(new[]
        {
            σQorSampledRQLId(att.QOrSampledRQLId),
            CBORObject.FromObject(att.PartNumber),
            Core.σInstant(att.Timestamp),
            AnsAndEvals.σQpAns(att.Answer),
            CBORObject.FromObject(att.HintUsed)
        });

        public static global::Questions.QorSampledRQLAttempt δQorSampledRQLAttempt(CBORObject a) =>
            new global::Questions.QorSampledRQLAttempt(δQorSampledRQLId(a[0]), a[1].AsNumber().ToInt16Checked(), Core.δInstant(a[2]), AnsAndEvals.δQpAns(a[3]), a[4].AsBoolean());
    }

    /// <summary>Codecs of random question lists and of the replacements that fix one sample of them.</summary>
    public static class RandomQuestions
    {
        public static CBORObject σRQL(global::Questions.RandomQuestionList rql) => Structural.σ(rql);
        public static global::Questions.RandomQuestionList δRQL(CBORObject a) => Structural.δ<global::Questions.RandomQuestionList>(a);

        public static CBORObject σReplacements(global::Questions.Replacements r) => Structural.σ(r);
        public static global::Questions.Replacements δReplacements(CBORObject a) => Structural.δ<global::Questions.Replacements>(a);
    }
}
