namespace Mathematics.SymbolicAlgebra
{
    using System;
    using Mathematics.Results;
    using RV = Mathematics.Results.Rational;
    using Formula = Formulas.Formula;
    using Microsoft.FSharp.Core;
    using Microsoft.FSharp.Collections;

    public static partial class Equality
    {
        /// <summary>
        /// Sum against sum (f1 = sum of summands1, f2 = sum of summands2, both simplified and
        /// canonical). Summands that occur on both sides are cancelled one pair at a time, and the
        /// question goes on with what is left of each side: x + y + z against x + w is decided as
        /// y + z against w. When no summand is shared the structural test cannot go further and
        /// the answer is Unknown on the two sums.
        /// </summary>
        internal static SymEqResult MatchSums(Formula f1, Formula f2, FSharpList<Formula> summands1, FSharpList<Formula> summands2, Unit _unit)
        {
            var pair = FindFirstMatchingPair(summands1, summands2);

            if (pair == null)
            {
                return SymEqResult.NewUnknown(f1, f2);
            }

            var rest1 = ListModule.RemoveAt(pair.Value.Item1, summands1);
            var rest2 = ListModule.RemoveAt(pair.Value.Item2, summands2);

            // An emptied side is the empty sum 0, a single summand stands for itself.
            Formula AsSum(FSharpList<Formula> summands) =>
                summands.IsEmpty ? Formula.NewResult(Result.NewRA(new RV(0, 1)))
                : summands.Tail.IsEmpty ? summands.Head
                : Formula.NewSum(summands);

            return simpSymEqTest(AsSum(rest1), AsSum(rest2));
        }
    }
}
