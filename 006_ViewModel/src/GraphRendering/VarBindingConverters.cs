/*
 * Provides F# function objects that move character-keyed variables between dictionaries of
 * Gjallarhorn mutables, tuples and Formula values. The inserter classes keep the dictionary given
 * to their constructor and add a new Mutable for each (key, value) tuple they are invoked with,
 * skipping keys already present. The entry-to-tuple singletons read a dictionary entry's current
 * value into a tuple, wrapping a double with Formula.Fl where the target is a Formula.
 * DoubleVarChangedPredicate compares such a tuple against the value a MutableVarHolder currently
 * holds for the same key.
 */
using System;
using System.Collections.Generic;

using Microsoft.FSharp.Core;

using Gjallarhorn;
using Gjallarhorn.Internal;

using Formulas;


namespace GraphRendering
{
    internal static class VarBindingConverters
    {
        [Serializable]
        internal sealed class DoubleVarInserter : FSharpFunc<ValueTuple<char, double>, Unit>
        {
            /// <summary>
            /// A reference to the caller's dictionary, so every entry this function adds is visible
            /// to the caller afterwards.
            /// </summary>
            public Dictionary<char, IMutatable<double>> Variables;

            [System.Diagnostics.DebuggerNonUserCode]
            internal DoubleVarInserter(Dictionary<char, IMutatable<double>> d)
            {
                this.Variables = d;
            }

            public override Unit Invoke(ValueTuple<char, double> _arg1)
            {
                char t = _arg1.Item1;
                double deltaV = _arg1.Item2;
                // First value wins: a key already present keeps its existing mutable, so invoking
                // with ('x', 1.0) and then ('x', 5.0) leaves x at 1.0. Checking first also avoids
                // the ArgumentException that Dictionary.Add throws on a duplicate key.
                if (Variables.ContainsKey(t))
                    return null;
                Variables.Add(t, new Mutable<double>(deltaV));
                return null;
            }
        }
        [Serializable]
        internal sealed class FormulaVarInserter : FSharpFunc<Tuple<char, Formula>, Unit>
        {
            public Dictionary<char, IMutatable<Formula>> Variables;

            [System.Diagnostics.DebuggerNonUserCode]
            internal FormulaVarInserter(Dictionary<char, IMutatable<Formula>> d)
            {
                this.Variables = d;
            }

            public override Unit Invoke(Tuple<char, Formula> tupledArg)
            {
                var participant = tupledArg.Item1;
                var partformula = tupledArg.Item2;
                // Same first-wins rule as the double inserter; each new key gets its own Mutable
                // wrapping the given Formula.
                if (Variables.ContainsKey(participant))
                    return null;
                Variables.Add(participant, new Mutable<Formula>(partformula));
                return null;
            }
        }
        [Serializable]
        internal sealed class UnivariateVarInserter : FSharpFunc<Tuple<char, UnivariateDataF>, Unit>
        {
            public Dictionary<char, IMutatable<UnivariateDataF>> Variables;

            [System.Diagnostics.DebuggerNonUserCode]
            internal UnivariateVarInserter(Dictionary<char, IMutatable<UnivariateDataF>> d)
            {
                this.Variables = d;
            }

            public override Unit Invoke(Tuple<char, UnivariateDataF> tupledArg)
            {
                var t = tupledArg.Item1;
                var partformula = tupledArg.Item2;
                // Duplicate keys are skipped here too, leaving the existing mutable and its value
                // untouched.
                if (Variables.ContainsKey(t))
                    return null;
                Variables.Add(t, new Mutable<UnivariateDataF>(partformula));
                return null;
            }
        }

        [Serializable]
        internal sealed class DoubleEntryToTuple : FSharpFunc<KeyValuePair<char, IMutatable<double>>, ValueTuple<char, double>>
        {
            /// <summary>
            /// Holds no state, so one shared instance serves every call.
            /// </summary>
            internal static readonly DoubleEntryToTuple Instance = new DoubleEntryToTuple();

            [System.Diagnostics.DebuggerNonUserCode]
            internal DoubleEntryToTuple()
            {
            }

            public override ValueTuple<char, double> Invoke(KeyValuePair<char, IMutatable<double>> kvp)
            {
                // Reads the mutable's Value at call time, so the tuple is a snapshot and later
                // changes to the mutable do not show in it.
                return new ValueTuple<char, double>(kvp.Key, kvp.Value.Value);
            }
        }

        [Serializable]
        internal sealed class DoubleVarChangedPredicate : FSharpFunc<ValueTuple<char, double>, bool>
        {

            /// <summary>
            /// Holder whose floatD entries supply the current values to compare against.
            /// </summary>
            public ViewModel.MutableVarHolder.MutableVarHolder Holder;

            [System.Diagnostics.DebuggerNonUserCode]
            internal DoubleVarChangedPredicate(ViewModel.MutableVarHolder.MutableVarHolder t)
            {
                this.Holder = t;
            }

            public override bool Invoke(ValueTuple<char, double> _arg3)
            {
                double value = _arg3.Item2;
                char t = _arg3.Item1;
                // True when the tuple's value differs from the holder's current value for that
                // key; for example, a holder value of 2.0 and the tuple ('a', 2.5) give true. The
                // comparison is exact, so a NaN on either side always counts as changed, and the
                // lookup uses the tuple's key with no check that floatD contains it.
                return Holder.floatD[t].Value != value;
            }
        }
        [Serializable]
        internal sealed class FormulaEntryToTuple : FSharpFunc<KeyValuePair<char, IMutatable<Formula>>, Tuple<char, Formula>>
        {
            internal static readonly FormulaEntryToTuple Instance = new FormulaEntryToTuple();

            [System.Diagnostics.DebuggerNonUserCode]
            internal FormulaEntryToTuple()
            {
            }

            public override Tuple<char, Formula> Invoke(KeyValuePair<char, IMutatable<Formula>> kvp)
            {
                // Pairs the key with the formula the mutable holds at call time.
                return new Tuple<char, Formula>(kvp.Key, kvp.Value.Value);
            }
        }
        [Serializable]
        internal sealed class UnivariateEntryToTuple : FSharpFunc<KeyValuePair<char, IMutatable<UnivariateDataF>>, Tuple<char, UnivariateDataF>>
        {
            internal static readonly UnivariateEntryToTuple Instance = new UnivariateEntryToTuple();

            [System.Diagnostics.DebuggerNonUserCode]
            internal UnivariateEntryToTuple()
            {
            }

            public override Tuple<char, UnivariateDataF> Invoke(KeyValuePair<char, IMutatable<UnivariateDataF>> kvp)
            {
                return new Tuple<char, UnivariateDataF>(kvp.Key, kvp.Value.Value);
            }
        }
        [Serializable]
        internal sealed class DoubleEntryToFormulaTuple : FSharpFunc<KeyValuePair<char, IMutatable<double>>, Tuple<char, Formula>>
        {
            internal static readonly DoubleEntryToFormulaTuple Instance = new DoubleEntryToFormulaTuple();

            [System.Diagnostics.DebuggerNonUserCode]
            internal DoubleEntryToFormulaTuple()
            {
            }

            public override Tuple<char, Formula> Invoke(KeyValuePair<char, IMutatable<double>> kvp)
            {
                // Wraps the current double as a Formula, so the entry ('k', 3.0) becomes ('k',
                // Formula.Fl(3.0)).
                return new Tuple<char, Formula>(kvp.Key, Formula.Fl(kvp.Value.Value));
            }
        }
        [Serializable]
        internal sealed class UnivariateEntryToTupleCopy : FSharpFunc<KeyValuePair<char, IMutatable<UnivariateDataF>>, Tuple<char, UnivariateDataF>>
        {
            internal static readonly UnivariateEntryToTupleCopy Instance = new UnivariateEntryToTupleCopy();

            [System.Diagnostics.DebuggerNonUserCode]
            internal UnivariateEntryToTupleCopy()
            {
            }

            public override Tuple<char, UnivariateDataF> Invoke(KeyValuePair<char, IMutatable<UnivariateDataF>> kvp)
            {
                // Same mapping as UnivariateEntryToTuple: the key paired with the value read at
                // call time.
                return new Tuple<char, UnivariateDataF>(kvp.Key, kvp.Value.Value);
            }
        }
        [Serializable]
        internal sealed class DoubleTupleToFormulaTuple : FSharpFunc<ValueTuple<char, double>, Tuple<char, Formula>>
        {
            internal static readonly DoubleTupleToFormulaTuple Instance = new DoubleTupleToFormulaTuple();

            [System.Diagnostics.DebuggerNonUserCode]
            internal DoubleTupleToFormulaTuple()
            {
            }

            public override Tuple<char, Formula> Invoke(ValueTuple<char, double> _arg2)
            {
                double value = _arg2.Item2;
                // Turns a value-tuple snapshot into the reference-tuple form the formula entries
                // use, wrapping the double with Formula.Fl.
                return new Tuple<char, Formula>(_arg2.Item1, Formula.Fl(value));
            }
        }
    }
}
