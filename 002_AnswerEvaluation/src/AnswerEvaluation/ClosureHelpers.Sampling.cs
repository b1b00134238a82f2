using System;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Core;
using Questions;

namespace AnswerEvaluation
{
    internal static partial class ClosureHelpers
    {
        /// <summary>
        /// Draws up to maxTries variants of the list and gives the first whose replacements are not
        /// among those to avoid and which builds a valid question; None when every draw fails.
        /// </summary>
        internal static FSharpOption<Tuple<RandomQuestion, Replacements>> TryGenerateNewRQ(RandomQuestionList rql, ImmutableArray<Replacements> replacementsToAvoid, int maxTries)
        {
            if (rql.rqs.IsEmpty) return null;
            for (int i = 0; i < maxTries; i++)
            {
                var drawn = PickWeightedRandomQuestion(rql, null);
                if (replacementsToAvoid.Any(r => r.Equals(drawn.Item2)))
                    continue;
                if (drawn.Item1.TryReproduceQData(drawn.Item2.subs, null) != null)
                    return FSharpOption<Tuple<RandomQuestion, Replacements>>.Some(drawn);
            }
            return null;
        }
    }
}
