/*
 * Exposes one shared evaluator: an EvalFormula built over Inputs whose character-to-Result and
 * character-to-dataset maps are both empty, so no variable or dataset bindings are supplied.
 */
using System.Collections.Immutable;
using Formulas;
using Mathematics.Results;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace AnswerEvaluation
{
    internal static class DefaultEvaluator
    {
        internal static readonly FSharpFunc<Formula, FSharpValueOption<Result>> Evaluate =
            new Mathematics.SymbolicAlgebra.Evaluation.Formula.EvalFormula(
                new Inputs(MapModule.Empty<char, Result>(), MapModule.Empty<char, ImmutableArray<double>>()));
    }
}
