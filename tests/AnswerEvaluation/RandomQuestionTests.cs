/*
 * Tests that a weighted list of random questions is sampled, reproduced and marked consistently.
 * Each test builds a list of "What is a + b?" questions with List and Sum, then draws from it,
 * either directly or through QorSampledRQL. Value reads the drawn integers back from the returned
 * replacements, so a test can compute the expected answer or check the a ≠ b condition.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Xunit;
using EduTypes;
using Formulas;
using Mathematics.Results;
using Mathematics.SymbolicAlgebra.Simplification;
using Questions;
using Subs = Mathematics.SymbolicAlgebra.Substitution.Substitutions;

namespace Tests.AnswerEvaluation
{
    public class RandomQuestionTests
    {
        static Formula F(string tex) => FormulaTests.parse(tex);

        // "What is a + b?" with a and b drawn from 1..to (a different from b), one integer part.
        static RandomQuestion Sum(int to)
        {
            var draws = ImmutableArray.Create(Tuple.Create('a', RandomFormula.NewInt(1, to)), Tuple.Create('b', RandomFormula.NewInt(1, to)));
            // This a ≠ b condition is why Sum(1) can never be satisfied and Sum(2) allows only two
            // draws.
            var condition = Statement.NewNot(Statement.NewRel(Relation.Equals, F("a"), F("b")));
            var part = new RQPart(QPF.NewѪInt(F("a+b"), NamedVarCond.Default, Subs.Empty), FormulaTerm.NewTeX("Add them."), FSharpList<SS>.Empty, SimplificationLevel.Full, 1.0, null);
            return new RandomQuestion(FSharpList<Tag>.Empty, ListModule.Singleton(part),
                new RandomSubstitution(draws, ImmutableArray<Tuple<char, StatisticalTypes.RandomDataset>>.Empty, condition),
                FormulaTerm.NewѪFormula(F("a+b"), null, null, true), null, default, FSharpList<FormulaTerm>.Empty, ImmutableArray<Link>.Empty);
        }

        /// <summary>
        /// Every list built here has the same fixed name, streak-of-2 completion and other
        /// settings; only the weighted questions vary.
        /// </summary>
        static RandomQuestionList List(params Tuple<double, RandomQuestion>[] weighted) =>
            new RandomQuestionList(FSharpOption<string>.Some("Sums"), ListModule.OfArray(weighted), 7, CompletionCondition.NewStreak(2), 1.0);

        /// <summary>
        /// Single throws unless exactly one substitution names c; the formula is converted to a
        /// float and truncated to int.
        /// </summary>
        static int Value(Subs s, char c) => (int)Mathematics.SymbolicAlgebra.Evaluation.Formula.tryToFl(s.Formulas.Single(t => t.Item1 == c).Item2).Value;

        [Fact]
        public void ASampledQuestionIsReproducedFromItsReplacements()
        {
            var rql = List(Tuple.Create(1.0, Sum(9)));
            var sampled = QorSampledRQL.TryGenerateSampledRQL(rql, ImmutableArray<Replacements>.Empty).Value;
            var r = sampled.ReplacementsOpt.Value;
            // Reproducing from the stored replacements must yield the same question data and id as
            // the original sample.
            var again = QorSampledRQL.TryReproduceSampledRQL(rql, r).Value;
            Assert.Equal(sampled.QData, again.QData);
            Assert.Equal(sampled.QorSampledRqlId, again.QorSampledRqlId);
            // The true answer is the drawn a plus the drawn b, so submitting it must be marked
            // Right.
            int sum = Value(r.Subs, 'a') + Value(r.Subs, 'b');
            Assert.Equal(QPAttemptEval.Right, QPAttemptEval.EvaluateQPAns(again.QData.QParts[0].QP, QPAns.NewInt(sum)).Value);
            // A fixed question has no replacements to reproduce it from.
            Assert.Null(QorSampledRQL.FromQuestion(new Question(5, again.QData)).ReplacementsOpt);
        }

        [Fact]
        public void DrawsMeetTheConditionAndAvoidTheGivenReplacements()
        {
            // a and b from 1..2, different: only (1,2) and (2,1) can be drawn.
            var rql = List(Tuple.Create(1.0, Sum(2)));
            var first = rql.GenerateNewRQAndReplacements(ImmutableArray<Replacements>.Empty).Value.Item2;
            Assert.NotEqual(Value(first.Subs, 'a'), Value(first.Subs, 'b'));
            var avoid = ImmutableArray.Create(first);
            // Draws are random, so ten tries give repeated chances to catch a repeat of the
            // avoided pair.
            for (int i = 0; i < 10; i++)
                Assert.NotEqual(first, rql.GenerateNewRQAndReplacements(avoid).Value.Item2);
            var second = rql.GenerateNewRQAndReplacements(avoid).Value.Item2;
            // With both (1,2) and (2,1) avoided no draw remains, so generation returns null
            // instead of a question.
            Assert.Null(QorSampledRQL.TryGenerateSampledRQL(rql, avoid.Add(second)));

            // a and b from 1..1 are never different: drawing gives up with an error.
            var never = List(Tuple.Create(1.0, Sum(1)));
            // Drawing runs as a task so a hang is bounded by the 60-second wait; its exception
            // surfaces wrapped in AggregateException.
            var drawing = System.Threading.Tasks.Task.Run(() => never.GenerateNewRQAndReplacements(ImmutableArray<Replacements>.Empty));
            var failed = Assert.Throws<AggregateException>(() => drawing.Wait(TimeSpan.FromSeconds(60)));
            Assert.StartsWith("Sampled 10000 without", failed.InnerException.Message);
        }

        [Fact]
        public void AQuestionOfWeightZeroIsNeverDrawn()
        {
            var never = Sum(9);
            var rql = List(Tuple.Create(0.0, never), Tuple.Create(1.0, Sum(3)));
            // Position 0 has weight 0, so every draw must pick position 1, Sum(3).
            for (int i = 0; i < 20; i++)
                Assert.Equal(1, rql.GenerateNewRQAndReplacements(ImmutableArray<Replacements>.Empty).Value.Item2.Item);
        }
    }
}
