/*
 * Tests MachineCalc, which evaluates a parsed formula numerically, with x as its horizontal letter
 * and y as its vertical one. SetVar gives other letters a value, either directly or through a
 * Refresh that also substitutes formulas for letters, and CalculateWith or CalculateWith2 then
 * evaluates at the given x, or x and y.
 */
using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Xunit;
using MachineCalc;
using Subs = Mathematics.SymbolicAlgebra.Substitution.Substitutions;

namespace Tests.AnswerEvaluation
{
    public class MachineCalcTests
    {
        static MachineCalc.MachineCalc Calc(string tex) =>
            new MachineCalc.MachineCalc(FormulaTests.parse(tex), FSharpOption<char>.Some('x'), FSharpOption<char>.Some('y'));

        [Fact]
        public void AGraphedFormulaIsCalculatedAtEachX()
        {
            var calc = Calc(@"ax^2+1");
            // With a = 2, x = 3 gives 2·9+1 = 19 and x = -1 gives 2·1+1 = 3.
            calc.SetVar(MCUpdate.NewSetVar(('a', 2.0)));
            Assert.Equal(19.0, calc.CalculateWith(3.0));
            Assert.Equal(3.0, calc.CalculateWith(-1.0));
        }

        [Fact]
        public void XAndYGoToTheirOwnLetters() => Assert.Equal(3.0, Calc(@"x-y").CalculateWith2(5.0, 2.0));

        [Fact]
        public void ARefreshSubstitutesAndKeepsTheValuesSet()
        {
            var calc = Calc(@"x+k");
            // The Refresh replaces k with ax and sets a = 3, so at x = 2 the result is 2 + 3·2 =
            // 8.
            calc.SetVar(MCUpdate.NewRefresh(new Subs(new[] { Tuple.Create('k', FormulaTests.parse("ax")) }, null), ImmutableArray.Create(('a', 3.0))));
            Assert.Equal(8.0, calc.CalculateWith(2.0));
        }

        [Theory]
        [InlineData(@"2^{10}", 1024.0)]
        [InlineData(@"\left|3+4i\right|", 5.0)]
        [InlineData(@"\left(x+i\right)\left(x-i\right)", 2.0)]
        [InlineData(@"\sqrt{x}", double.NaN)]
        public void ConstantsComplexNumbersAndUndefinedValues(string tex, double value)
        {
            // A context where i is the imaginary unit, as for a target formula with complex values.
            var f = TeX.Parse.parseFormula(new TeX.ParsingContext(Microsoft.FSharp.Collections.SetModule.Empty<char>(), true, false, false), tex).ResultValue;
            // At x = -1, (x+i)(x-i) = x²+1 = 2 and |3+4i| = 5, while √x has no real value and
            // gives NaN. No vertical letter is given.
            Assert.Equal(value, new MachineCalc.MachineCalc(f, FSharpOption<char>.Some('x'), null).CalculateWith(-1.0), 9);
        }
    }
}
