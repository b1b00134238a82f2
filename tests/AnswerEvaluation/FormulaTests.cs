/*
 * Checks the TeX formula pipeline end to end: parseFormula turns typed TeX into a formula,
 * simplify reduces it at a chosen level, Display writes it back as TeX, and substitution followed
 * by evaluation gives its number. Every test starts from the parse helper, which fails the test on
 * any parse error; MachineCalcTests reuses that helper.
 */
using System;
using Microsoft.FSharp.Core;
using Xunit;
using Mathematics.SymbolicAlgebra.Simplification;
using TeX;
using Subs = Mathematics.SymbolicAlgebra.Substitution.Substitutions;

namespace Tests.AnswerEvaluation
{
    public class FormulaTests
    {
        /// <summary>
        /// Fails with the offending TeX as the assertion message when parsing returns an error, so
        /// callers can take ResultValue without checking it.
        /// </summary>
        internal static Formulas.Formula parse(string tex)
        {
            var r = Parse.parseFormula(ParsingContext.Default, tex);
            Assert.True(r.IsOk, tex);
            return r.ResultValue;
        }

        [Fact]
        public void TypedTexIsParsedSimplifiedAndDisplayed()
        {
            // simplify returns an option; None means the formula has no value, as in the 1/(x-x)
            // case below.
            var f = Simplify.simplify(SimplificationLevel.Full, parse(@"2x+3x"));
            Assert.True(f.IsSome);
            Assert.Equal("5x", Display.formulaDefault.Invoke(f.Item));
        }

        // What the keypad types, read with the usual precedence, worked out at x = 2.
        [Theory]
        [InlineData(@"2x^2", 8)]
        [InlineData(@"-x^2", -4)]
        [InlineData(@"2(x+1)", 6)]
        [InlineData(@"x\times3-1", 5)]
        [InlineData(@"\frac{x+2}{2}", 2)]
        [InlineData(@"\left(x+1\right)^2", 9)]
        [InlineData(@"2^{x+1}", 8)]
        [InlineData(@"\sqrt{x+2}", 2)]
        [InlineData(@"\sqrt[3]{4x}", 2)]
        [InlineData(@"|1-x|", 1)]
        [InlineData(@"\ln\left(e^x\right)", 2)]
        public void TypedTexIsReadWithPrecedence(string tex, double atTwo)
        {
            // Replaces every x with the parsed constant 2 and then evaluates to a float. For
            // example, -x^2 gives -(2^2) = -4 rather than (-2)^2 = 4, which shows the power binds
            // before the minus sign.
            var f = Mathematics.SymbolicAlgebra.Substitution.Formula.substituteMany(new Subs(new[] { Tuple.Create('x', parse("2")) }, null), parse(tex));
            // The comparison uses 9 decimal places because cube roots and ln(e^2) come out of
            // floating point arithmetic.
            Assert.Equal(atTwo, Mathematics.SymbolicAlgebra.Evaluation.Formula.tryToFl(f).Value, 9);
        }

        /// <summary>
        /// Each refused input gives an Error whose ToString names the reason and, for a command or
        /// a token, the offending text in quotes.
        /// </summary>
        [Theory]
        [InlineData(@" ", "EmptyInput")]
        [InlineData(@"2+", "UnexpectedEnd")]
        [InlineData(@"(x+1", "UnexpectedEnd")]
        [InlineData(@"\frac{1}{}", "IncompleteInput")]
        [InlineData(@"x=2", "EquationNotAllowed")]
        [InlineData(@"\foo x", "UnknownCommand \"foo\"")]
        [InlineData(@"2**3", "UnexpectedToken \"*\"")]
        public void BadTexIsRefusedWithTheReason(string tex, string reason)
        {
            var r = Parse.parseFormula(ParsingContext.Default, tex);
            Assert.True(r.IsError);
            Assert.Equal(reason, r.ErrorValue.ToString());
        }

        /// <summary>
        /// Light keeps √8 while Full takes out the square factor, so 8 = 4·2 becomes 2√2. 1/(x-x)
        /// has a zero denominator and yields None, which is expected as null.
        /// </summary>
        [Theory]
        [InlineData(SimplificationLevel.Full, @"x\cdot x^2", "{x}^{3}")]
        [InlineData(SimplificationLevel.Full, @"\frac{2x}{4}", @"\frac{x}{2}")]
        [InlineData(SimplificationLevel.Full, @"\frac{1}{2}+\frac{1}{3}", @"\frac{5}{6}")]
        [InlineData(SimplificationLevel.Full, @"\sqrt{8}", @"2\sqrt{2}")]
        [InlineData(SimplificationLevel.Light, @"\sqrt{8}", @"\sqrt{8}")]
        [InlineData(SimplificationLevel.Full, @"\sin\left(\frac{\pi}{6}\right)", @"\frac{1}{2}")]
        [InlineData(SimplificationLevel.Full, @"\frac{1}{x-x}", null)]
        public void SimplificationRules(SimplificationLevel level, string tex, string simplest)
        {
            var f = Simplify.simplify(level, parse(tex));
            // None maps to null so the case with no value can be compared with a null in the
            // InlineData.
            Assert.Equal(simplest, f.IsSome ? Display.formulaDefault.Invoke(f.Item) : null);
        }
    }
}
