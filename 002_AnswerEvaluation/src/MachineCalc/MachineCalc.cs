/*
 * Applies MCUpdate values to a calculator built from a stored formula. A refresh substitutes into
 * the stored formula, builds a fresh calculator from the result and then sets each listed variable
 * on it. A single assignment only sets one variable on whatever calculator is current.
 */
using System;
using Microsoft.FSharp.Core;

namespace MachineCalc
{
    [Serializable]
    public partial class MachineCalc
    {
        internal FSharpOption<char> yVar;
        internal FSharpOption<char> xVar;
        internal Formulas.Formula formula;
        internal IMachineCalc calculator;

        public void SetVar(MCUpdate mcu)
        {
            var j = this;
            if (mcu.Tag == 1)
            {
                var a = mcu.charFloats;
                var b = mcu.subs;
                // The stored formula is left as it is, so each refresh substitutes into the same
                // base formula, not into the previous result.
                var d = Mathematics.SymbolicAlgebra.Substitution.Formula.replace(b, j.formula);
                j.calculator = j.getIMachineCalc(d);
                var enumerator = a.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    var tuple = enumerator.Current;
                    var item = tuple.Item1;
                    var item2 = tuple.Item2;
                    // Values are set only after the new calculator replaces the old one, so
                    // assignments made on the old calculator are not carried over.
                    j.calculator.SetVar(item, item2);
                }
            }
            else
            {
                var a = mcu.setVar;
                var item = a.Item1;
                double item2 = a.Item2;
                j.calculator.SetVar(item, item2);
            }
        }

        internal IMachineCalc getIMachineCalc(Formulas.Formula f)
        {
            if (f is Formulas.Formula.Result result)
            {
                var brs = Mathematics.Results.ResultAPs.AsMaybeFloat(result.Item);
                if (brs != null)
                {
                    // AsMaybeFloat returns an F# option whose None is null; a formula that is just
                    // a float result gets the simple constant calculator.
                    return new SimpleMachineCalc(brs.Value);
                }
            }
            if (f.ContainsComplex)
            {
                return new MachineCalcComplex(f, xVar, yVar);
            }
            return new MachineCalcFloat(f, xVar, yVar);
        }
    }
}
