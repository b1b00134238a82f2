using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Mathematics.SymbolicAlgebra.Substitution
{
    public partial class Substitutions
    {
        /// <summary>
        /// Letters with the formulas and the datasets they stand for; no datasets when data is
        /// None. A letter listed twice takes its last entry.
        /// </summary>
        public Substitutions(IReadOnlyCollection<Tuple<char, Formulas.Formula>> formulas, FSharpOption<IReadOnlyCollection<Tuple<char, Formulas.UnivariateDataF>>> data)
        {
            formulaEntries = ImmutableArray.CreateRange(formulas);
            dataEntries = data == null ? ImmutableArray<Tuple<char, Formulas.UnivariateDataF>>.Empty : ImmutableArray.CreateRange(data.Value);
            formulasMap = MapModule.OfSeq(formulaEntries);
            dataMap = MapModule.OfSeq(dataEntries);
            var keys = SetModule.Empty<char>();
            foreach (var t in formulaEntries) keys = keys.Add(t.Item1);
            foreach (var t in dataEntries) keys = keys.Add(t.Item1);
            variables = keys;
        }
    }
}
