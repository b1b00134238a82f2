/*
 * Builds a new Inputs that assigns random numeric values to given variables, keeping the current
 * numeric entries and data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mathematics.Results;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Discussion;
using System.Collections.Immutable;

namespace Mathematics.Results
{
    [Serializable]
    public partial class Inputs
    {
        internal FSharpMap<char, Result> numeric;
        internal FSharpMap<char, ImmutableArray<double>> data;

        public Inputs WithRandomInputs(IEnumerable<char> numericVars, int triesSoFar)
        {
            var ns = Inputs.randomNumericInputs(numericVars, triesSoFar);
            // Existing entries follow the random ones, so when Map.ofSeq meets a repeated key the
            // later entry wins and an already-set variable keeps its value.
            var ns2 = ns.Concat(from kv in this.numeric select Tuple.Create(kv.Key, kv.Value));
            var mapToUse = MapModule.OfSeq(ns2);
            return new Inputs(mapToUse, this.data);
        }

        /// <summary>
        /// Yields one entry per character in the sequence, including any repeats.
        /// </summary>
        internal static IEnumerable<Tuple<char, Result>> randomNumericInputs(IEnumerable<char> vars, int triesSoFar)
        {
            return from x in vars
                   select Tuple.Create(x, Result.NewNumeric(W.getRandomRange(triesSoFar), W.getRandomRemainder()));
        }
    }
}
