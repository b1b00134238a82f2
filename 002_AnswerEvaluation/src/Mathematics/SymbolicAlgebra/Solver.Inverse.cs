using System;
using Formulas;

namespace Mathematics.SymbolicAlgebra
{
    public static partial class Solver
    {
        /// <summary>
        /// InverseWithSteps without the steps: peels fx = y towards x and returns (remaining fx,
        /// y, isolated). The TeX lines are not wanted here, so none are written.
        /// </summary>
        internal static Tuple<Formula, Formula, bool> inverse(char x, Formula y, Formula fx)
        {
            var r = InverseWithSteps(x, NoTeX.Shared, y, fx, Microsoft.FSharp.Collections.FSharpList<string>.Empty);
            return new Tuple<Formula, Formula, bool>(r.Item1, r.Item2, r.Item3);
        }

        [Serializable]
        internal sealed class NoTeX : Microsoft.FSharp.Core.FSharpFunc<Formula, string>
        {
            internal static readonly NoTeX Shared = new NoTeX();

            public override string Invoke(Formula f)
            {
                return "";
            }
        }
    }
}
