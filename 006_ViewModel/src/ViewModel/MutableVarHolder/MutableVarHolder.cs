/*
 * Keeps the current values of manipulable variables, keyed by character, in three mutable maps:
 * numbers, formulas and univariate datasets. Numeric changes go through TrySetVars. It first
 * checks the proposed values against manipulablesCondition and only then writes them, fires
 * variablesChanged and recomputes allSubs. Formula and dataset changes are written without a
 * check, recompute allSubs and fire nonFloatChange. getAllSubs merges the three maps into one
 * Substitutions, substituting the numbers into the formulas.
 */
using EduTypes;
using FSUtils;
using Mathematics;
using Mathematics.SymbolicAlgebra.Evaluation;
using Mathematics.SymbolicAlgebra.Substitution;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Formula = Formulas.Formula;
using Formulas;

namespace ViewModel.MutableVarHolder {
    [Serializable]
    public partial class MutableVarHolder : IGetSubs {
        /// <summary>
        /// The statement that a proposed set of numeric values must satisfy before TrySetVars
        /// writes them.
        /// </summary>
        internal Formulas.Statement manipulablesCondition;
        internal FSharpEvent<ImmutableArray<ValueTuple<char, double>>> variablesChanged;
        internal FSharpEvent<Tuple<Substitutions, ImmutableArray<ValueTuple<char, double>>>> nonFloatChange;
        /// <summary>
        /// Holds the numeric variables; the keys of this map decide which characters TrySetVars and
        /// GetFloatValue accept.
        /// </summary>
        internal ImmutableDictionary<char, Gjallarhorn.IMutatable<double>> floatD;
        internal ImmutableDictionary<char, Gjallarhorn.IMutatable<Formula>> formulaD;
        internal ImmutableDictionary<char, Gjallarhorn.IMutatable<UnivariateDataF>> univariateDataFD;
        /// <summary>
        /// Holds the result of getAllSubs and is reassigned after every change, so AllSubstitutions
        /// subscribers receive the merged view.
        /// </summary>
        internal Gjallarhorn.IMutatable<Substitutions> allSubs;

        public double GetFloatValue(char c) => floatD[c].Value;

        public ImmutableArray<ValueTuple<char, double>> CharFloatArray => ImmutableArray.ToImmutableArray(
            floatD.Select(kv => new ValueTuple<char, double>(kv.Key, kv.Value.Value))
        );

        /// <summary>
        /// Returns None when no listed value differs from its current one, or when a lookup throws
        /// during the comparison. It returns Some(false) when the condition rejects the values, and
        /// then nothing is written. It returns Some(true) after writing them. For example, with a =
        /// 1, passing (a, 1) returns None, while (a, 2) is checked against the condition.
        /// </summary>
        public FSharpOption<bool> TrySetVars(ImmutableArray<ValueTuple<char, double>> l) {
            bool good;
            try {
                good = l.Any(x => floatD[x.Item1].Value != x.Item2);
            } catch (Exception e) {
                Log.Exception(e, "Invalid TrySetVars");
                good = false;
            }
            if (good) {
                if (evaluateStatementWithVals(l)) {
                    foreach (var tup in l) {
                        var it = tup.Item2;
                        var c = tup.Item1;
                        // Values are written before the event fires, so handlers that read
                        // GetFloatValue see the new numbers. allSubs is refreshed only after the
                        // event, so handlers that read it still see the previous substitutions.
                        floatD[c].Value=it;
                    }
                    variablesChanged.Trigger(l);
                    allSubs.Value = getAllSubs();
                    return FSharpOption<bool>.Some(true);
                } else return FSharpOption<bool>.Some(false);
            } else return null;
        }

        /// <summary>
        /// Replaces the dataset for c without any condition check; c must already be a key, or the
        /// ImmutableDictionary indexer throws.
        /// </summary>
        public void SetData(char c, ImmutableArray<double> data) {
            univariateDataFD[c].Value=UnivariateDataF.NewDataset(data);
            allSubs.Value = getAllSubs();
            // The event carries the unsubstituted formulas and datasets, together with a snapshot
            // of every numeric value.
            nonFloatChange.Trigger(new Tuple<Substitutions, ImmutableArray<ValueTuple<char, double>>>(getNonFloatSubs(), CharFloatArray));
        }

        public void SetFormula(char c, Formula f) {
            formulaD[c].Value=f;
            allSubs.Value = getAllSubs();
            nonFloatChange.Trigger(new Tuple<Substitutions, ImmutableArray<ValueTuple<char, double>>>(getNonFloatSubs(), CharFloatArray));
        }

        public Gjallarhorn.ISignal<Substitutions> AllSubstitutions => allSubs.AsSignal;
        /// <summary>
        /// Computed fresh on each read rather than taken from allSubs.
        /// </summary>
        Substitutions IGetSubs.Subs => getAllSubs();
        internal Substitutions getNonFloatSubs() => new Substitutions(
            ImmutableArray.ToImmutableArray(formulaD.Select(kv => Tuple.Create(kv.Key, kv.Value.Value))),
            FSharpOption<IReadOnlyCollection<Tuple<char,UnivariateDataF>>>.Some(ImmutableArray.ToImmutableArray(univariateDataFD.Select(kv => Tuple.Create(kv.Key, kv.Value.Value))))
        );
        /// <summary>
        /// Lists every number as a literal, then each formula with only the numbers substituted, so
        /// a formula that refers to another formula keeps that reference. For example, a = 2 and b
        /// = a + 1 give a → 2 and b → a + 1 with 2 substituted for a. Datasets pass through
        /// unchanged.
        /// </summary>
        internal Substitutions getAllSubs() {
            // Used only as the source for substituting numbers into formulas, so it carries no
            // datasets.
            var floatSubs = new Substitutions(
                FSUtils.ImmArray.map(FSharpFunc<KeyValuePair<char, Gjallarhorn.IMutatable<double>>, Tuple<char,Formula>>.FromConverter(kv => new Tuple<char,Formula>(kv.Key, Formula.Fl(kv.Value.Value))), floatD),
                null
            );
            var formulaSubs = ImmutableArray.CreateBuilder<Tuple<char,Formula>>();
            foreach (var kv in floatD) {
                formulaSubs.Add(new Tuple<char,Formula>(kv.Key, Formula.Fl(kv.Value.Value)));
            }
            foreach (var kv in formulaD){
                formulaSubs.Add(new Tuple<char,Formula>(kv.Key, Mathematics.SymbolicAlgebra.Substitution.Formula.substituteMany(floatSubs, kv.Value.Value)));
            }
            var res = formulaSubs.ToImmutable();
            var univariateSubs = FSUtils.ImmArray.map(FSharpFunc<KeyValuePair<char, Gjallarhorn.IMutatable<UnivariateDataF>>, Tuple<char,UnivariateDataF>>.FromConverter(kv => new Tuple<char,UnivariateDataF>(kv.Key, kv.Value.Value)), univariateDataFD);
            return new Substitutions(
                res,
                FSharpOption<IReadOnlyCollection<Tuple<char,UnivariateDataF>>>.Some(univariateSubs)
            );
        }
        /// <summary>
        /// Combines the proposed values with the current substitutions, replaces them into the
        /// condition and evaluates it; an evaluation that yields None counts as false.
        /// </summary>
        internal bool evaluateStatementWithVals(ImmutableArray<ValueTuple<char, double>> l) {
            var subs = new Substitutions(
                FSUtils.ImmArray.map(FSharpFunc<ValueTuple<char, double>, Tuple<char,Formula>>.FromConverter(x => new Tuple<char,Formula>(x.Item1, Formula.Fl(x.Item2))), l),
                FSharpOption<IReadOnlyCollection<Tuple<char,UnivariateDataF>>>.Some(ImmutableArray.Create<Tuple<char,UnivariateDataF>>())
            );
            var all = Substitutions.Combine(getAllSubs(), subs);
            var r = Mathematics.SymbolicAlgebra.Substitution.Statement.replace(all, manipulablesCondition);
            var evaluated = Mathematics.SymbolicAlgebra.Evaluation.Statement.evaluateWithoutSubs(r);
            if (evaluated.IsSome) {
                return evaluated.Item;
            } else return false;
        }
    }
}
