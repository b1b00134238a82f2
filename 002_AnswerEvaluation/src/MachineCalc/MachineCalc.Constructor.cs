/*
 * Builds a calculator for a formula with optional x and y letters. It forwards every calculation
 * and the Variables query to the calculator chosen by getIMachineCalc.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace MachineCalc
{
    public partial class MachineCalc
    {
        /// <summary>
        /// A calculator for formula, with x and y the letters CalculateWith and CalculateWith2 set.
        /// </summary>
        public MachineCalc(Formulas.Formula formula, FSharpOption<char> xVar, FSharpOption<char> yVar)
        {
            this.formula = formula;
            this.xVar = xVar;
            this.yVar = yVar;
            // This runs only after formula, xVar and yVar are set, so getIMachineCalc can already
            // read them.
            this.calculator = getIMachineCalc(formula);
        }

        public double Calculate() => calculator.Calculate();
        public double CalculateWith(double x) => calculator.CalculateWith(x);
        public double CalculateWith2(double x, double y) => calculator.CalculateWith2(x, y);
        public FSharpSet<char> Variables => calculator.Variables;
        public Formulas.Formula Formula => formula;
    }
}
