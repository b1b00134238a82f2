using Microsoft.FSharp.Core;
using Xunit;
using Mathematics.SymbolicAlgebra.Simplification;
using TeX;

namespace Tests.AnswerEvaluation
{
    public class FormulaTests
    {
        static Formulas.Formula parse(string tex)
        {
            var r = Parse.parseFormula(ParsingContext.Default, tex);
            Assert.True(r.IsOk, tex);
            return r.ResultValue;
        }

        [Fact]
        public void TypedTexIsParsedSimplifiedAndDisplayed()
        {
            var f = Simplify.simplify(SimplificationLevel.Full, parse(@"2x+3x"));
            Assert.True(f.IsSome);
            Assert.Equal("5x", Display.formulaDefault.Invoke(f.Item));
        }
    }
}
