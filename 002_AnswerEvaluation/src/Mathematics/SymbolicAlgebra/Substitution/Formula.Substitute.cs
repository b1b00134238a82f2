using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Microsoft.FSharp.Core;

namespace Mathematics.SymbolicAlgebra.Substitution
{
    public static partial class Formula
    {
        /// <summary>
        /// Puts value in place of the letter x throughout t, as substituteMany does for one entry.
        /// </summary>
        public static Formulas.Formula substitute(char x, Formulas.Formula value, Formulas.Formula t) =>
            substituteMany(new Substitutions(ImmutableArray.Create(Tuple.Create(x, value)), null), t);
    }
}
