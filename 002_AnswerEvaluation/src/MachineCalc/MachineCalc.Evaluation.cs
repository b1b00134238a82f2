using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Formulas;
using Mathematics.Results;

namespace MachineCalc
{
    internal partial class CalcData
    {
        /// <summary>
        /// Lays out the slots for f: one per free letter, in order, then one for the result. The
        /// whole formula is one step, which the project's evaluator carries out with the letters'
        /// current values.
        /// </summary>
        internal CalcData(Formula f, FSharpOption<char> xVar, FSharpOption<char> yVar)
        {
            varsPos = new Dictionary<char, int>();
            foreach (var c in f.Variables)
                varsPos[c] = varsPos.Count;
            nVars = varsPos.Count;
            VarSlots = varsPos;
            xPos = xVar != null && varsPos.TryGetValue(xVar.Value, out var xp) ? xp : -1;
            yPos = yVar != null && varsPos.TryGetValue(yVar.Value, out var yp) ? yp : -1;
            nConsts = 0;
            constOffset = nVars;
            consts = new Result[0];
            ConstantResults = ImmutableArray<Result>.Empty;
            nCalcs = 1;
            nNodes = nVars + 1;
            calcArr = new[] { new Calculation { Kind = CalcType.NullCalc, CalcNum = nVars, Operand1 = -1, Operand2 = -1 } };
            Calculations = ImmutableArray.Create(calcArr);
            dataSets = new ImmutableArray<double>[0];
            DataSetsCopy = dataSets;
        }

        /// <summary>
        /// The letters with the values in their slots, as evaluator inputs.
        /// </summary>
        internal Inputs InputsFrom(Func<int, Result> slotValue) =>
            new Inputs(MapModule.OfSeq(varsPos.Select(kv => Tuple.Create(kv.Key, slotValue(kv.Value)))),
                MapModule.Empty<char, ImmutableArray<double>>());
    }

    internal partial class MachineCalcFloat
    {
        internal MachineCalcFloat(Formula f, FSharpOption<char> xVar, FSharpOption<char> yVar)
        {
            Expression = f;
            cdata = new CalcData(f, xVar, yVar);
            farr = new double[cdata.nNodes];
        }

        /// <summary>
        /// Carries out step i: evaluates the formula with the letters' values and writes the result
        /// to the step's slot; NaN when it has no real value.
        /// </summary>
        internal void calculate(int i)
        {
            var step = cdata.calcArr[i];
            var r = Mathematics.SymbolicAlgebra.Evaluation.Formula.eval(cdata.InputsFrom(slot => Result.NewFL(farr[slot])), Expression);
            double value = double.NaN;
            if (r.IsSome)
            {
                var fl = r.Item.TryToFloat;
                if (fl.IsSome) value = fl.Item;
            }
            farr[step.CalcNum] = value;
        }
    }

    internal partial class MachineCalcComplex
    {
        internal MachineCalcComplex(Formula f, FSharpOption<char> xVar, FSharpOption<char> yVar)
        {
            Expression = f;
            cdata = new CalcData(f, xVar, yVar);
            farr = Enumerable.Repeat(Result.NewFL(0.0), cdata.nNodes).ToArray();
        }

        /// <summary>
        /// Carries out step i as MachineCalcFloat does, keeping complex values; NaN when the
        /// formula cannot be evaluated.
        /// </summary>
        internal void calculate(int i)
        {
            var step = cdata.calcArr[i];
            var r = Mathematics.SymbolicAlgebra.Evaluation.Formula.eval(cdata.InputsFrom(slot => farr[slot]), Expression);
            farr[step.CalcNum] = r.IsSome ? r.Item : Result.NewFL(double.NaN);
        }
    }

    /// <summary>
    /// The calculator of a formula that is a number: every calculation gives that number.
    /// </summary>
    [Serializable]
    internal sealed class SimpleMachineCalc : IMachineCalc
    {
        private readonly double value;
        internal SimpleMachineCalc(double value) { this.value = value; }
        public void SetVar(char var, double val) { }
        public double Calculate() => value;
        public double CalculateWith(double val) => value;
        public double CalculateWith2(double val0, double val1) => value;
        public FSharpSet<char> Variables => SetModule.Empty<char>();
    }
}
