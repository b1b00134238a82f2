using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Collections;
using Discussion;

namespace Mathematics.Results
{
    public partial class Inputs
    {
        /// <summary>
        /// Values for letters standing for numbers, and data series for letters standing for
        /// datasets.
        /// </summary>
        public Inputs(FSharpMap<char, Result> numeric, FSharpMap<char, ImmutableArray<double>> data)
        {
            this.numeric = numeric;
            this.data = data;
        }

        public FSharpMap<char, Result> Numeric => numeric;
        public FSharpMap<char, ImmutableArray<double>> Data => data;

        /// <summary>
        /// A random value for each letter and no data series.
        /// </summary>
        public static Inputs Random(IEnumerable<char> vars, int triesSoFar) =>
            new Inputs(MapModule.OfSeq(randomNumericInputs(vars, triesSoFar)), MapModule.Empty<char, ImmutableArray<double>>());

        /// <summary>
        /// One random number, drawn as in randomNumericInputs.
        /// </summary>
        public static Result randomNumeric(int triesSoFar) => Result.NewNumeric(W.getRandomRange(triesSoFar), W.getRandomRemainder());

        /// <summary>
        /// The same inputs with x standing for a, replacing any value x had.
        /// </summary>
        public Inputs AddNumeric(char x, Result a) => new Inputs(numeric.Add(x, a), data);
    }

    public partial class Result
    {
        /// <summary>
        /// The float whole + fraction.
        /// </summary>
        public static Result NewNumeric(int whole, double fraction) => NewFL(whole + fraction);
    }
}
