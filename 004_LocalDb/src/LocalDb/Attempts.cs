/*
 * Collects the replacement sets used by attempts on a random question list. It asks
 * rqlAttemptStatus for every attempt from Instant.MinValue up to now, with answerAtLeastOnce false
 * and no visitor. It keeps only the attempts whose identifier is the RQL case, takes their
 * Replacements, and passes them through ImmArray.distinct.
 */
using System.Collections.Immutable;
using Instant = global::FSUtils.Instant;
using ImmArray = global::FSUtils.ImmArray;
using Questions;
using FuncConvert = global::Microsoft.FSharp.Core.FuncConvert;
using QorSampledRQLAttempts = global::Questions.Attempts.QorSampledRQLAttempts;
using Microsoft.FSharp.Core;

namespace LocalDb {
    [global::Microsoft.FSharp.Core.CompilationMappingAttribute(global::Microsoft.FSharp.Core.SourceConstructFlags.Module)]
    public static partial class Attempts {
        public static ImmutableArray<Replacements> randomQuestionReplacements(Questions.RandomQuestionList rql) {
            var attempts = rqlAttemptStatus(
                rql: rql,
                answerAtLeastOnce: false,
                fromTime: Instant.MinValue,
                toTime: Instant.Now,
                visitor: null).QorSampledRQLAttempts;
            // chooseV keeps only the values returned as ValueSome, so plain-question attempts
            // leave nothing behind before distinct runs.
            return ImmArray.distinct(ImmArray.chooseV(FuncConvert.FromFunc<QorSampledRQLAttempts, FSharpValueOption<Replacements>>(qas => {
                var qOrSampledRql = qas.QorSampledRQL.QorSampledRqlId;
                // Only the RQL case carries Replacements, so the Q case maps to ValueNone.
                if (qOrSampledRql.IsRQL) {
                    var rqlCase = (QorSampledRQLId.RQL)qOrSampledRql;
                    var rqlId = rqlCase.Item;
                    return FSharpValueOption<Replacements>.NewValueSome(rqlId.Replacements);
                } else
                    return FSharpValueOption<Replacements>.ValueNone;
            }), attempts));
        }
    }
}
