/*
 * Builds questions in memory for the view-model tests, with no realm or file involved. F parses
 * TeX with the default parsing context, and the part builders wrap a formula or integer answer
 * with the default named-variable condition and no substitutions. Question wraps parts under a
 * code, and SumList makes a random list whose only question draws two distinct integers and asks
 * for their sum.
 */
using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using EduTypes;
using Formulas;
using Questions;
using Subs = Mathematics.SymbolicAlgebra.Substitution.Substitutions;

namespace Tests.ViewModels
{
    /// <summary>
    /// Questions for the view-model tests, built in memory. Each test takes its own question codes,
    /// since the attempts stay in the shared test realm.
    /// </summary>
    static class Build
    {
        /// <summary>
        /// Used for both answers and conditions, so every formula here goes through the same
        /// default parsing context.
        /// </summary>
        internal static Formula F(string tex) => TeX.Parse.parseFormula(TeX.ParsingContext.Default, tex).ResultValue;

        internal static FSharpOption<T> Some<T>(T v) => FSharpOption<T>.Some(v);

        /// <summary>
        /// The answer is checked by equality with the formula, under a condition that is always
        /// true.
        /// </summary>
        internal static QPart FormulaPart(string text, string answer) =>
            new QPart(text, Question2.NewѪFaEqualPlusCond(F(answer), FormulaProperty.True, null, NamedVarCond.Default, Subs.Empty), null, null, null);

        internal static QPart IntPart(string text, int answer) =>
            new QPart(text, Question2.NewѪInt(answer, NamedVarCond.Default, Subs.Empty), null, null, null);

        /// <summary>
        /// The question text is just "Q" followed by the code, so each code yields a distinct
        /// question.
        /// </summary>
        internal static Question Question(int code, params QPart[] parts) =>
            new Question(code, new QuestionData("Q" + code, ImmutableArray.Create(parts), ImmutableArray<Tag>.Empty, DifficultyModule.Default, null, null, ImmutableArray<Link>.Empty));

        /// <summary>A random list of one question: add a and b, drawn from 1..to with a ≠ b.</summary>
        internal static RandomQuestionList SumList(int code, int to, CompletionCondition cc)
        {
            // Both a and b are drawn as integers from 1 to `to`.
            var draws = ImmutableArray.Create(Tuple.Create('a', RandomFormula.NewInt(1, to)), Tuple.Create('b', RandomFormula.NewInt(1, to)));
            // Rejects draws where a equals b; with `to` 2, that leaves only 1+2 and 2+1.
            var condition = Statement.NewNot(Statement.NewRel(Mathematics.Results.Relation.Equals, F("a"), F("b")));
            var part = new RQPart(QPF.NewѪInt(F("a+b"), NamedVarCond.Default, Subs.Empty), FormulaTerm.NewTeX("Add them."), FSharpList<SS>.Empty, Mathematics.SymbolicAlgebra.Simplification.SimplificationLevel.Full, 1.0, null);
            var rq = new RandomQuestion(FSharpList<Tag>.Empty, ListModule.Singleton(part),
                new RandomSubstitution(draws, ImmutableArray<Tuple<char, StatisticalTypes.RandomDataset>>.Empty, condition),
                FormulaTerm.NewѪFormula(F("a+b"), null, null, true), null, default, FSharpList<FormulaTerm>.Empty, ImmutableArray<Link>.Empty);
            // A list titled Sums holding that one question with weight 1.0; the completion
            // condition comes from the caller.
            return new RandomQuestionList(FSharpOption<string>.Some("Sums"), ListModule.OfArray(new[] { Tuple.Create(1.0, rq) }), code, cc, 1.0);
        }
    }
}
