using System;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Control;
using Mathematics.SymbolicAlgebra.Substitution;
using Formula = Formulas.Formula;
using Formulas;

namespace ViewModel.MutableVarHolder {
    public partial class MutableVarHolder {
        /// <summary>
        /// The variables a panel's controls move: float values (set together through TrySetVars,
        /// while the condition holds), formulas and datasets from the non-float substitutions.
        /// </summary>
        public MutableVarHolder(ImmutableArray<ValueTuple<char, double>> floats, Substitutions nonFloats, Formulas.Statement manipulablesCondition) {
            this.manipulablesCondition = manipulablesCondition;
            variablesChanged = new FSharpEvent<ImmutableArray<ValueTuple<char, double>>>();
            nonFloatChange = new FSharpEvent<Tuple<Substitutions, ImmutableArray<ValueTuple<char, double>>>>();
            // A char given twice keeps its last value.
            var fb = ImmutableDictionary.CreateBuilder<char, Gjallarhorn.IMutatable<double>>();
            foreach (var cv in floats) fb[cv.Item1] = Gjallarhorn.Mutable.create(cv.Item2);
            floatD = fb.ToImmutable();
            formulaD = nonFloats.Formulas.ToImmutableDictionary(t => t.Item1, t => Gjallarhorn.Mutable.create(t.Item2));
            univariateDataFD = nonFloats.Data.ToImmutableDictionary(t => t.Item1, t => Gjallarhorn.Mutable.create(t.Item2));
            allSubs = Gjallarhorn.Mutable.create(getAllSubs());
        }
    }
}
