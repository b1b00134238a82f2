/*
 * Wraps two conversions as F# function objects that produce (char, Result) tuples. One copies a
 * key/value pair into a tuple; the other pairs a given char with the Result returned by
 * Inputs.randomNumeric.
 */
using Mathematics;
using Mathematics.Results;
using Microsoft.FSharp.Core;


namespace AnswerEvaluation
{
    using System.Collections.Generic;
    using System;
    internal static class TupleConversions
    {
        [Serializable]
        internal sealed class KeyValuePairToTuple : FSharpFunc<KeyValuePair<char, Result>, Tuple<char, Result>>
        {
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal KeyValuePairToTuple()
            {
            }


            public override Tuple<char, Result> Invoke(KeyValuePair<char, Result> kvp)
            {
                return new Tuple<char, Result>(kvp.Key, kvp.Value);
            }

            internal static readonly TupleConversions.KeyValuePairToTuple Instance = new TupleConversions.KeyValuePairToTuple();
        }

        [Serializable]
        internal sealed class RandomNumericTupler : FSharpFunc<char, Tuple<char, Result>>
        {
            /// <summary>
            /// Fixed when the object is built and passed unchanged to Inputs.randomNumeric on every
            /// Invoke.
            /// </summary>
            public int triesSoFar;
            [System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal RandomNumericTupler(int triesSoFar)
            {
                this.triesSoFar = triesSoFar;
            }


            public override Tuple<char, Result> Invoke(char c)
            {
                return new Tuple<char, Result>(c, Mathematics.Results.Inputs.randomNumeric(triesSoFar));
            }
        }

    }
}
