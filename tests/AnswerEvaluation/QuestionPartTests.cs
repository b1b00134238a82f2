/*
 * Tests how answers to a question part are evaluated, using xUnit. The helpers build a part around
 * a Question2 answer kind, parse TeX into formulas and typed numbers, and turn outcome names from
 * the InlineData into the evaluations they expect. Most tests grade one attempt through Eval and
 * compare it with Outcome. The remaining tests grade a sequence of attempts with QPEval, or check
 * that an answer of another kind is refused. Each test builds its own part, so no state is shared
 * between tests.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Xunit;
using EduTypes;
using Formulas;
using Mathematics;
using Questions;
using Subs = Mathematics.SymbolicAlgebra.Substitution.Substitutions;

namespace Tests.AnswerEvaluation
{
    public class QuestionPartTests
    {
        static Formula F(string tex) => FormulaTests.parse(tex);

        /// <summary>
        /// Binds one variable letter to a parsed formula. FormulaPart binds k to 2x, so a typed
        /// answer that uses k, such as x^2+k, is expected to come back as SubstitutionNeeded k.
        /// </summary>
        static Subs Context(char c, string tex) => new Subs(new[] { Tuple.Create(c, F(tex)) }, null);

        // A part as the content holds it: text, answer part, no hint, no solution, one mark.
        static QPart Part(Question2 qp) => new QPart("Give the answer.", qp, null, null, null);

        /// <summary>
        /// The part expects the given formula, must meet cond, and is evaluated in the context
        /// where k is 2x.
        /// </summary>
        static QPart FormulaPart(string expected, FormulaProperty cond) =>
            Part(Question2.NewѪFaEqualPlusCond(F(expected), cond, null, NamedVarCond.Default, Context('k', "2x")));

        /// <summary>
        /// Value fails when fromTex yields none, so each test number must be valid numeric TeX.
        /// </summary>
        static FloatProperties Fl(string number) => FloatPropertiesModule.fromTex(number).Value;

        static QPAns Typed(string number) => QPAns.NewFl(Fl(number));

        static QPAttemptEval Eval(QPart part, QPAns ans)
        {
            // Evaluation gives none when the part refuses the kind of answer, as
            // AnAnswerOfAnotherKindIsRefused shows, so Eval suits only answers the part accepts.
            var r = QPAttemptEval.EvaluateQPAns(part.QP, ans);
            Assert.True(r.IsValueSome);
            return r.Value;
        }

        /// <summary>
        /// Unknown names throw ArgumentException, so a mistyped case fails the test instead of
        /// comparing against the wrong outcome.
        /// </summary>
        static QPAttemptEval Outcome(string name) => name switch
        {
            "Right" => QPAttemptEval.Right,
            "WrongFormula" => QPAttemptEval.NewWrong(QPWrongReason.WrongFormula),
            "WrongNum" => QPAttemptEval.NewWrong(QPWrongReason.WrongNum),
            "WrongOption" => QPAttemptEval.NewWrong(QPWrongReason.WrongOption),
            "Empty" => QPAttemptEval.NewWrong(QPWrongReason.Empty),
            "WrongSizeMatrix" => QPAttemptEval.NewWrong(QPWrongReason.WrongSizeMatrix),
            "Unsimplified" => QPAttemptEval.NewRightButNotFinal(QPIncompleteness.Unsimplified),
            "WrongForm" => QPAttemptEval.NewRightButNotFinal(QPIncompleteness.WrongForm),
            "FloatNeeded" => QPAttemptEval.NewRightButNotFinal(QPIncompleteness.FloatNeeded),
            "IntNeeded" => QPAttemptEval.NewRightButNotFinal(QPIncompleteness.IntNeeded),
            "TooPrecise" => QPAttemptEval.NewRightButNotFinal(QPIncompleteness.TooPrecise),
            "SubstitutionNeeded k" => QPAttemptEval.NewRightButNotFinal(QPIncompleteness.NewSubstitutionNeeded(SetModule.Singleton('k'))),
            _ => throw new ArgumentException(name),
        };

        [Fact]
        public void AnswersToAPartAreEvaluatedInTurn()
        {
            // The answers are equal up to factorising, and FormulaProperty.True asks for no
            // particular form.
            var part = FormulaPart("x^2+2x", FormulaProperty.True);
            var answers = ImmutableArray.Create(QPAns.NewFa(F("x^2")), QPAns.NewFa(F("x(x+2)")));
            // x^2 first is wrong and x(x+2) is right, so the pair grades Corrected; with the first
            // answer removed, the single right answer grades Right.
            Assert.Equal(QPEval.Corrected, QPEval.EvaluateQPAnswers(part.QP, answers).Value);
            Assert.Equal(QPEval.Right, QPEval.EvaluateQPAnswers(part.QP, answers.RemoveAt(0)).Value);
            Assert.True(part.ValidateAnswers(answers));
        }

        // Only the last attempt is graded; a wrong one before it turns Right into Corrected.
        [Theory]
        [InlineData("Right", "Right")]
        [InlineData("Wrong Right", "Corrected")]
        [InlineData("Unsimplified", "RightButNotFinal")]
        [InlineData("Wrong Unsimplified", "CorrectedButNotFinal")]
        [InlineData("Right Wrong", "Wrong")]
        [InlineData("Wrong GaveUp", "GaveUp")]
        [InlineData("", null)]
        public void TheLastAttemptIsGradedInTheLightOfThoseBefore(string attempts, string grade)
        {
            // Names other than Wrong and GaveUp go through Outcome. An empty string splits into no
            // attempts at all.
            var evals = attempts.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(a => a switch
            {
                "Wrong" => QPAttemptEval.NewWrong(QPWrongReason.WrongFormula),
                "GaveUp" => QPAttemptEval.GaveUp,
                _ => Outcome(a),
            });
            var r = QPEval.EvaluateQPEvals(evals.ToImmutableArray());
            // The grade name is looked up as a static field of QPEval.Tags by reflection. For
            // example, "Wrong Unsimplified" must give the CorrectedButNotFinal tag, and no
            // attempts must give none, compared here as -1.
            Assert.Equal(grade == null ? -1 : (int)typeof(QPEval.Tags).GetField(grade).GetValue(null), r.IsValueSome ? r.Value.Tag : -1);
        }

        [Fact]
        public void AnAnswerOfAnotherKindIsRefused()
        {
            var part = Part(Question2.NewѪInt(12, NamedVarCond.Default, Subs.Empty));
            // A list with an integer and a choice does not validate, because the part takes
            // integers only.
            Assert.False(part.ValidateAnswers(ImmutableArray.Create(QPAns.NewInt(12), QPAns.NewChoice(0, null))));
            Assert.True(QPAttemptEval.EvaluateQPAns(part.QP, QPAns.NewChoice(0, null)).IsValueNone);
        }

        /// <summary>
        /// Equal values are graded by form. x^2+x+x is Unsimplified, the fraction and the
        /// coefficient form of x/2 are both Right, but 0.5x is Unsimplified.
        /// </summary>
        [Theory]
        [InlineData("x^2+2x", "x^2+x+x", "Unsimplified")]
        [InlineData("x^2+2x", "x^2+3x", "WrongFormula")]
        [InlineData("x^2+2x", "x^2+k", "SubstitutionNeeded k")]
        [InlineData("\\frac{x}{2}", "\\frac{1}{2}x", "Right")]
        [InlineData("\\frac{x}{2}", "0.5x", "Unsimplified")]
        [InlineData("|x-1|", "|1-x|", "Right")]
        public void FormulaAnswers(string expected, string typed, string outcome) =>
            Assert.Equal(Outcome(outcome), Eval(FormulaPart(expected, FormulaProperty.True), QPAns.NewFa(F(typed))));

        [Theory]
        [InlineData("\\left(1+i\\right)^2", "Unsimplified")]
        [InlineData("e^{i\\pi}", "WrongFormula")]
        public void ComplexFormulaAnswers(string typed, string outcome)
        {
            // As for a target with complex values: i is the imaginary unit.
            var ctx = new TeX.ParsingContext(SetModule.Empty<char>(), true, false, false);
            // This parser context reads i as the imaginary unit, so (1+i)^2 equals 2i but is
            // Unsimplified, while e^{iπ} is -1 and is wrong.
            Formula Fi(string tex) => TeX.Parse.parseFormula(ctx, tex).ResultValue;
            var part = Part(Question2.NewѪFaEqualPlusCond(Fi("2i"), FormulaProperty.True, null, NamedVarCond.Default, Subs.Empty));
            Assert.Equal(Outcome(outcome), Eval(part, QPAns.NewFa(Fi(typed))));
        }

        /// <summary>
        /// x(x+2) equals x^2+2x, but it is not the expanded polynomial the part asks for.
        /// </summary>
        [Fact]
        public void FormulaAnswerNotInTheAskedForm() =>
            Assert.Equal(Outcome("WrongForm"), Eval(FormulaPart("x^2+2x", FormulaProperty.IsExpandedPolynomial), QPAns.NewFa(F("x(x+2)"))));

        /// <summary>
        /// A zero sf means dp decimal places; otherwise it means sf significant figures. π is 3.14
        /// to 2 dp and to 3 sf, so 3.1416 is TooPrecise, and 3.14×10^0 still counts as Right.
        /// </summary>
        [Theory]
        [InlineData("3.14", 2, 0, "Right")]
        [InlineData("3.15", 2, 0, "WrongNum")]
        [InlineData("3.1416", 2, 0, "TooPrecise")]
        [InlineData("3.14", 0, 3, "Right")]
        [InlineData("3.15", 0, 3, "WrongNum")]
        [InlineData("3.14\\times10^{0}", 0, 3, "Right")]
        public void FloatAnswersToAPrecision(string typed, int dp, int sf, string outcome) =>
            Assert.Equal(Outcome(outcome), Eval(Part(Question2.NewѪFlPrec(Math.PI, sf > 0 ? FloatPrecision.NewSF(sf) : FloatPrecision.NewDP(dp), null, NamedVarCond.Default, Subs.Empty)), Typed(typed)));

        /// <summary>
        /// An exact π is FloatNeeded; 16/5 is 3.2, which does not round to 3.14 and so is
        /// WrongFormula.
        /// </summary>
        [Theory]
        [InlineData("\\pi", "FloatNeeded")]
        [InlineData("\\frac{16}{5}", "WrongFormula")]
        public void FormulaAnswersToAFloatPart(string typed, string outcome) =>
            Assert.Equal(Outcome(outcome), Eval(Part(Question2.NewѪFlPrec(Math.PI, FloatPrecision.NewDP(2), null, NamedVarCond.Default, Subs.Empty)), QPAns.NewFa(F(typed))));

        // The standard form the part asks for is worked out from the typed value.
        [Fact]
        public void FormulaAnswerToAStandardFormPart() =>
            Assert.Equal(Outcome("FloatNeeded"), Eval(Part(Question2.NewѪFlPrec(31415.9, FloatPrecision.NewStandardForm(3), null, NamedVarCond.Default, Subs.Empty)), QPAns.NewFa(F("31400"))));

        /// <summary>
        /// The six entries are the same, but a 3×2 answer to a 2×3 part is the wrong size.
        /// </summary>
        [Fact]
        public void AMatrixOfAnotherShapeIsTheWrongSize() =>
            Assert.Equal(Outcome("WrongSizeMatrix"), Eval(Part(Question2.NewѪMat(new double[,] { { 1, 2, 3 }, { 4, 5, 6 } }, 0, null)),
                QPAns.NewMatFl(new[,] { { Fl("1"), Fl("2") }, { Fl("3"), Fl("4") }, { Fl("5"), Fl("6") } })));

        /// <summary>
        /// The test expects a wrong integer to be reported as Empty, not WrongNum.
        /// </summary>
        [Theory]
        [InlineData(12, "Right")]
        [InlineData(13, "Empty")]
        public void IntAnswers(int typed, string outcome) =>
            Assert.Equal(Outcome(outcome), Eval(Part(Question2.NewѪInt(12, NamedVarCond.Default, Subs.Empty)), QPAns.NewInt(typed)));

        /// <summary>
        /// 5+7 equals 12 but is left as a sum, so an evaluated integer is still needed.
        /// </summary>
        [Fact]
        public void UnevaluatedSumForAnIntPart() =>
            Assert.Equal(Outcome("IntNeeded"), Eval(Part(Question2.NewѪInt(12, NamedVarCond.Default, Subs.Empty)), QPAns.NewFa(F("5+7"))));

        [Theory]
        [InlineData(1, "Right")]
        [InlineData(0, "WrongOption")]
        public void MultipleChoice(int chosen, string outcome)
        {
            // Each option pairs its TeX with whether it is correct; option 1 is the only true one.
            var options = ListModule.OfArray(new[] { Tuple.Create("$x=1$", false), Tuple.Create("$x=2$", true), Tuple.Create("$x=3$", false) });
            var part = Part(Question2.NewѪMCf(options, 1, null, false));
            Assert.Equal(Outcome(outcome), Eval(part, QPAns.NewChoice(chosen, null)));
        }

        [Fact]
        public void MultipleSelection()
        {
            var options = ListModule.OfArray(new[] { Tuple.Create("$2$", true), Tuple.Create("$4$", false), Tuple.Create("$5$", true) });
            var qp = Question2.NewѪMCs(options, false);
            // The selection must match each option's flag. Choosing all three, the wrong option
            // included, is expected to give Empty.
            Assert.Equal(Outcome("Right"), Eval(Part(qp), QPAns.NewChoices(new[] { true, false, true })));
            Assert.Equal(Outcome("Empty"), Eval(Part(qp), QPAns.NewChoices(new[] { true, true, true })));
        }
    }
}
