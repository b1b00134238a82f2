/*
 * Marks a learner's answer against an expected value and returns a QPAttemptEval: Right, Wrong
 * with a reason, or RightButNotFinal with an incompleteness. Scalar markers handle floats, complex
 * numbers, formulas, fractions, equations with one free variable and interval bounds. Collection
 * markers check sizes first. They then pair items by position through EvaluateImmutablePairs, or
 * in any order through EvaluateListPairs and EvaluateMatchedEvals, which rates every item against
 * every other and keeps a maximum one-to-one matching. The nested FSharpFunc classes hold the
 * fixed arguments (precision, property, expected arrays), so a marker can be handed to F#
 * collection functions. Those with no fields share one static Instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;

namespace AnswerEvaluation
{
    /// <summary>
    /// The static methods keep no fields of their own. Every result comes from the arguments and
    /// from the float-marking and symbolic-algebra calls they make, so calling them in any order or
    /// repeatedly gives the same answer for the same input.
    /// </summary>
    internal static class AnswerEvaluator
    {
        /// <summary>
        /// Maps a float mark onto an attempt evaluation. Too precise and wrong format are right but
        /// not final, and an incorrect value gives WrongNum.
        /// </summary>
        internal static global::Questions.QPAttemptEval EvaluateFloatAnswer(
          double tupledArg0,
          global::EduTypes.FloatPrecision tupledArg1,
          global::EduTypes.FloatProperties tupledArg2)
        {
            // The incoming arguments are only given local names here. tupledArg0 is the expected
            // value and tupledArg2 is the learner's float as parsed, as the pairing classes below
            // pass them.
            double f = tupledArg0;
            global::EduTypes.FloatPrecision precision = tupledArg1;
            global::EduTypes.FloatProperties format = tupledArg2;
            // markFloat makes every decision. This method only turns its four outcomes into
            // attempt evaluations and adds no tolerance or rounding of its own.
            global::EduTypes.FloatInput.MarkFloatResult markFloatResult = global::EduTypes.FloatInput.markFloat(f, precision, format);
            switch (markFloatResult)
            {
                case global::EduTypes.FloatInput.MarkFloatResult.Correct:
                    return global::Questions.QPAttemptEval.Right;
                // TooPrecise and WrongForm both become RightButNotFinal, each with the
                // incompleteness of the same name, so the number is accepted and the two cases
                // still stay apart.
                case global::EduTypes.FloatInput.MarkFloatResult.TooPrecise:
                    return global::Questions.QPAttemptEval.NewRightButNotFinal(global::Questions.QPIncompleteness.TooPrecise);
                case global::EduTypes.FloatInput.MarkFloatResult.Incorrect:
                    return global::Questions.QPAttemptEval.NewWrong(global::Mathematics.QPWrongReason.WrongNum);
                case global::EduTypes.FloatInput.MarkFloatResult.WrongForm:
                    return global::Questions.QPAttemptEval.NewRightButNotFinal(global::Questions.QPIncompleteness.WrongForm);
                // The default branch is reached only if markFloat returns a value outside the four
                // named cases, such as an out-of-range enum value. The method then throws
                // MatchFailureException instead of returning a result.
                default:
                    throw new global::Microsoft.FSharp.Core.MatchFailureException("D:\\a\\1\\s\\Mathematics\\Questions\\QPEvaluation.fs", 164, 18);
            }
        }

        /// <summary>
        /// tupledArg0 is the expected value, tupledArg1 the tolerance and tupledArg2 the answer.
        /// The bound is inclusive: expected 1+i with answer 1+1.05i gives a distance of 0.05, which
        /// is Right under a tolerance of 0.1.
        /// </summary>
        internal static global::Questions.QPAttemptEval EvaluateComplexAnswer(
          System.Numerics.Complex tupledArg0,
          double tupledArg1,
          System.Numerics.Complex tupledArg2)
        {
            // The difference is answer minus expected, and Magnitude is its Euclidean length,
            // sqrt(re² + im²). For example, expected 3+4i and answer 0 give a difference of -3-4i
            // and a distance of 5.
            System.Numerics.Complex difference = tupledArg2 - tupledArg0;
            // A negative tolerance always gives Wrong, because a magnitude is never below zero. A
            // NaN tolerance or a NaN part also gives Wrong, because any comparison with NaN is
            // false. The reason Empty carries no specific cause.
            return difference.Magnitude <= tupledArg1 ? global::Questions.QPAttemptEval.Right : global::Questions.QPAttemptEval.NewWrong(global::Mathematics.QPWrongReason.Empty);
        }

        /// <summary>
        /// Marks a formula answer (tupledArg3) against the expected formula. First the answer is
        /// tested for equality as given. Only if that fails is it tested again after tupledArg2 has
        /// been applied.
        /// </summary>
        internal static global::Questions.QPAttemptEval EvaluateFormulaAnswer(
          global::Formulas.Formula tupledArg0,
          global::Formulas.FormulaProperty tupledArg1,
          global::Mathematics.SymbolicAlgebra.Substitution.Substitutions tupledArg2,
          global::Formulas.Formula tupledArg3)
        {
            // formula is the expected formula, property is the required form, tupledArg2 holds
            // substitutions and tupledArg3 is the learner's formula.
            global::Formulas.Formula formula = tupledArg0;
            global::Formulas.FormulaProperty property = tupledArg1;
            // tryHybridEqualityTest may be inconclusive, and ValueNone is treated as not equal
            // throughout this class.
            if (global::Microsoft.FSharp.Core.ValueOption.DefaultValue<bool>(false, global::Mathematics.SymbolicAlgebra.Equality.tryHybridEqualityTest(formula, tupledArg3)))
            {
                // An answer equal to the expected one must still meet the required property. Tag 1
                // of FSharpResult is the Error case.
                FSharpResult<global::Microsoft.FSharp.Core.Unit, global::Mathematics.FPNotSatisfiedReason> result = global::Formulas.FormulaProperties.isSatisfiedBy(tupledArg3, property);
                if (result.Tag == 1)
                {
                    // Property cases 1, 10, 11 and 12 report a failure as WrongForm, and every
                    // other property reports it as CondNotSatisfied.
                    switch (property.Tag)
                    {
                        case 1:
                        case 10:
                        case 11:
                        case 12:
                            return global::Questions.QPAttemptEval.NewRightButNotFinal(global::Questions.QPIncompleteness.WrongForm);
                        default:
                            return global::Questions.QPAttemptEval.NewRightButNotFinal(global::Questions.QPIncompleteness.CondNotSatisfied);
                    }
                }
                // An answer that is equal and meets the property is Right only if it is no less
                // simple than the expected formula.
                return global::Mathematics.SymbolicAlgebra.Simplification.Complexity.IsNotSimplest(tupledArg3, FSharpOption<global::Formulas.Formula>.Some(formula)) ? global::Questions.QPAttemptEval.NewRightButNotFinal(global::Questions.QPIncompleteness.Unsimplified) : global::Questions.QPAttemptEval.Right;
            }
            // This line is reached only when the first test does not confirm equality. On this
            // path the property and simplicity checks are skipped. For example, with expected x+1,
            // substitution y→x and answer y+1, the substituted answer x+1 matches, so the result
            // is SubstitutionNeeded with the variable set {y} minus {x}, that is {y}.
            global::Formulas.Formula substituted = global::Mathematics.SymbolicAlgebra.Substitution.Formula.substituteMany(tupledArg2, tupledArg3);
            // When the answer matches only after substitution, the incompleteness lists the
            // variables it uses that the expected formula lacks. Those are the variables still to
            // be replaced.
            return global::Microsoft.FSharp.Core.ValueOption.DefaultValue<bool>(false, global::Mathematics.SymbolicAlgebra.Equality.tryHybridEqualityTest(formula, substituted)) ? global::Questions.QPAttemptEval.NewRightButNotFinal(global::Questions.QPIncompleteness.NewSubstitutionNeeded(tupledArg3.Variables - formula.Variables)) : global::Questions.QPAttemptEval.NewWrong(global::Mathematics.QPWrongReason.WrongFormula);
        }

        /// <summary>
        /// Passes result through unchanged and logs the pair only when it is ValueNone, meaning no
        /// evaluation was possible.
        /// </summary>
        internal static FSharpValueOption<global::Questions.QPAttemptEval> LogInvalidAnswer(
          global::Questions.QPAns qpAns,
          global::Questions.Question2 qp,
          FSharpValueOption<global::Questions.QPAttemptEval> result)
        {
            // Tag 0 of FSharpValueOption is ValueNone. A ValueSome result, whether Right or Wrong,
            // passes through silently.
            if (result.Tag == 0)
                global::Log.Error("Invalid qpAns. qp: " + qp.ToString() + "; qpAns: " + qpAns.ToString());
            // The same value is returned either way, so the call can wrap an evaluation without
            // changing its outcome.
            return result;
        }

        /// <summary>
        /// false maps to Wrong with the reason Empty, not a specific one. BoolToAttemptEval wraps
        /// this method for use as an F# function.
        /// </summary>
        internal static global::Questions.QPAttemptEval EvaluateBool(bool b)
        {
            return b ? global::Questions.QPAttemptEval.Right : global::Questions.QPAttemptEval.NewWrong(global::Mathematics.QPWrongReason.Empty);
        }

        /// <summary>
        /// Returns whether formula tupledArg2 evaluates to a number that marks as tupledArg0.
        /// Formulas with no numeric value are never correct.
        /// </summary>
        internal static bool IsFloatFormulaCorrect(
          double tupledArg0,
          global::EduTypes.FloatPrecision tupledArg1,
          global::Formulas.Formula tupledArg2)
        {
            // tryToFl gives ValueNone when the formula cannot be reduced to a float, for example
            // when it still contains a variable. The early return then makes the formula count as
            // incorrect.
            FSharpValueOption<double> value = global::Mathematics.SymbolicAlgebra.Evaluation.Formula.tryToFl(tupledArg2);
            if (value.Tag == 0)
                return false;
            double f = value.Item;
            double target = tupledArg0;
            global::EduTypes.FloatPrecision precision = tupledArg1;
            // The format is derived from the learner's own value, so the formula is held to its
            // own precision rather than a required format.
            global::EduTypes.FloatProperties format = global::EduTypes.FloatPropertiesModule.FromPrecision(f, precision);
            // The target, not the learner's value, is passed as the value to mark, while the
            // format comes from the learner's value f. This is the reverse of the order used in
            // EvaluateFloatAnswer's callers.
            global::EduTypes.FloatInput.MarkFloatResult markFloatResult = global::EduTypes.FloatInput.markFloat(target, precision, format);
            switch (markFloatResult)
            {
                // Correct, TooPrecise and WrongForm all return true. Unlike EvaluateFloatAnswer,
                // this method keeps no incompleteness, so callers get only a yes or no.
                case global::EduTypes.FloatInput.MarkFloatResult.Correct:
                // Too precise and wrong format both count as correct. Only a wrong number fails.
                case global::EduTypes.FloatInput.MarkFloatResult.TooPrecise:
                    return true;
                case global::EduTypes.FloatInput.MarkFloatResult.Incorrect:
                    return false;
                case global::EduTypes.FloatInput.MarkFloatResult.WrongForm:
                    return true;
                // As in EvaluateFloatAnswer, an outcome outside the four named cases throws
                // instead of returning false.
                default:
                    throw new global::Microsoft.FSharp.Core.MatchFailureException("D:\\a\\1\\s\\Mathematics\\Questions\\QPEvaluation.fs", 209, 22);
            }
        }

        /// <summary>
        /// Marks an equation given as an answer where one value is expected. tupledArg0 holds the
        /// variables that do not count as free, tupledArg2 tests a candidate value, tupledArg3 is
        /// the expected value and tupledArg4 gives substitutions applied first.
        /// </summary>
        internal static global::Questions.QPAttemptEval EvaluateSingleFreeVariable(
          FSharpSet<char> tupledArg0,
          global::Formulas.Equation tupledArg1,
          FSharpFunc<global::Formulas.Formula, bool> tupledArg2,
          global::Formulas.Formula tupledArg3,
          global::Mathematics.SymbolicAlgebra.Substitution.Substitutions tupledArg4)
        {
            // Free variables are those in the equation that are neither excluded nor being
            // substituted. Their number picks the branch below: none, exactly one, or more than
            // one.
            FSharpList<char> cs = SetModule.ToList<char>(tupledArg1.Variables - tupledArg0 - tupledArg4.variables);
            // x is the equation with the substitutions of tupledArg4 already applied. Every branch
            // below works on x, not on the raw tupledArg1. For example, with y = 2x and
            // substitution x→3, no variables excluded, the free set is {x,y} minus {x}, which is
            // {y}, and x becomes y = 2·3.
            global::Formulas.Equation x = global::Mathematics.SymbolicAlgebra.Substitution.Equation.replace(tupledArg4, tupledArg1);
            // An FSharpList with a non-null tail is non-empty. The empty case falls through to the
            // check of the substituted equation itself.
            if (cs.TailOrNull != null)
            {
                // A second element means two or more free variables, which this method does not
                // solve.
                if (cs.TailOrNull.TailOrNull != null)
                    return global::Questions.QPAttemptEval.NewWrong(global::Mathematics.QPWrongReason.MoreThan1FreeVar);
                // head is the single free variable, since the list has exactly one element at this
                // point.
                char head = cs.HeadOrDefault;
                // The equation is solved over the complex numbers. The learner gets SolveEquation
                // only when the solver returns exactly one solution and tupledArg2 accepts it.
                FSharpValueOption<FSharpList<global::Formulas.Formula>> solutions = global::Mathematics.SymbolicAlgebra.Solver.solveEqForVar(global::Mathematics.SymbolicAlgebra.Solver.RealOrComplex.Complex, head, x);
                // solvedRight stays false unless the solver returns a single-element list and the
                // candidate test accepts that element. In the y = 2·3 example, the solver should
                // return [6], and tupledArg2 decides whether 6 is the expected value.
                bool solvedRight = false;
                // Tag 1 of FSharpValueOption is ValueSome. A solver that gives up returns
                // ValueNone and goes straight to the substitution test.
                if (solutions.Tag == 1)
                {
                    FSharpList<global::Formulas.Formula> solutionList = solutions.Item;
                    // This accepts a list of length exactly one. An empty result or several roots
                    // fall through to the substitution test.
                    if (solutionList.TailOrNull != null && solutionList.TailOrNull.TailOrNull == null)
                        solvedRight = tupledArg2.Invoke(solutionList.HeadOrDefault);
                }
                // Solving gives SolveEquation rather than Right, because the learner gave an
                // equation and not the value itself.
                if (solvedRight)
                    return global::Questions.QPAttemptEval.NewRightButNotFinal(global::Questions.QPIncompleteness.SolveEquation);
                // Otherwise the expected value is put in for the free variable with no univariate
                // data. If both sides then agree, the equation holds for the right answer, though
                // it was not solved.
                global::Formulas.Equation equation = global::Mathematics.SymbolicAlgebra.Substitution.Equation.replace(new global::Mathematics.SymbolicAlgebra.Substitution.Substitutions(ImmutableArray.Create<global::System.Tuple<char, global::Formulas.Formula>>(new global::System.Tuple<char, global::Formulas.Formula>(head, tupledArg3)), FSharpOption<IReadOnlyCollection<global::System.Tuple<char, global::Formulas.UnivariateDataF>>>.Some(ImmutableArray.Create<global::System.Tuple<char, global::Formulas.UnivariateDataF>>())), x);
                // After head is replaced by tupledArg3, the two sides are compared directly. No
                // solver result is used here.
                global::Formulas.Formula lhs = equation.lhs;
                global::Formulas.Formula rhs = equation.rhs;
                // An inconclusive equality test (ValueNone) counts as false here, so it gives
                // WrongEq.
                return global::Microsoft.FSharp.Core.ValueOption.DefaultValue<bool>(false, global::Mathematics.SymbolicAlgebra.Equality.tryHybridEqualityTest(lhs, rhs)) ? global::Questions.QPAttemptEval.NewRightButNotFinal(global::Questions.QPIncompleteness.EquationImpliedByRightAns) : global::Questions.QPAttemptEval.NewWrong(global::Mathematics.QPWrongReason.WrongEq);
            }
            // With no free variable left, the substituted equation must hold as it stands.
            global::Formulas.Formula lhs1 = x.lhs;
            // With no free variable left, no solving is tried, and the equation after substitution
            // is checked as it stands.
            global::Formulas.Formula rhs1 = x.rhs;
            // As in the one-variable branch, a confirmed equality gives EquationImpliedByRightAns
            // and anything else gives WrongEq.
            if (global::Microsoft.FSharp.Core.ValueOption.DefaultValue<bool>(false, global::Mathematics.SymbolicAlgebra.Equality.tryHybridEqualityTest(lhs1, rhs1)))
                return global::Questions.QPAttemptEval.NewRightButNotFinal(global::Questions.QPIncompleteness.EquationImpliedByRightAns);
            // This also covers an inconclusive test, because the ValueNone default is false.
            return global::Questions.QPAttemptEval.NewWrong(global::Mathematics.QPWrongReason.WrongEq);
        }

        /// <summary>
        /// Pairs items in any order. Every first item is rated against every second item to build
        /// the square grid used by EvaluateMatchedEvals. Lists of different lengths are
        /// WrongNumAnswers.
        /// </summary>
        internal static global::Questions.QPAttemptEval EvaluateListPairs<TFirst, TSecond>(
          FSharpList<TFirst> tupledArg0,
          FSharpList<TSecond> tupledArg1,
          FSharpFunc<global::System.Tuple<TFirst, TSecond>, global::Questions.QPAttemptEval> tupledArg2)
        {
            // tupledArg0 is indexed per row and tupledArg1 per column of the grid built below.
            FSharpList<TFirst> firstList = tupledArg0;
            FSharpList<TSecond> secondList = tupledArg1;
            // The lengths are compared before any item is rated, so EvaluateMatchedEvals always
            // gets a square grid and no evaluator call is made for lists of different sizes.
            if (firstList.Length != secondList.Length)
                return global::Questions.QPAttemptEval.NewWrong(global::Mathematics.QPWrongReason.WrongNumAnswers);
            // count is the side of the grid. For example, 4 items give 16 cells and 16 calls to
            // tupledArg2.
            int count = firstList.Length;
            // The second list is copied into an immutable array so that column lookups by j take
            // constant time. The first list is still indexed as an FSharpList, and each such
            // lookup walks the list from its head.
            ImmutableArray<TSecond> immutableArray = secondList.ToImmutableArray<TSecond>();
            // InitializeBased with base 0 and size count by count calls the cell function at every
            // (i, j). Cell [i, j] therefore rates first item i against second item j, which is the
            // row and column layout EvaluateMatchedEvals expects.
            return EvaluateMatchedEvals(Array2DModule.InitializeBased<global::Questions.QPAttemptEval>(0, 0, count, count, new IndexedPairAttemptEval<TFirst, TSecond>(firstList, tupledArg2, immutableArray)));
        }

        /// <summary>
        /// Pairs items by position, not by matching, and Merge combines the per-item results.
        /// Arrays of different lengths are WrongNumAnswers.
        /// </summary>
        internal static global::Questions.QPAttemptEval EvaluateImmutablePairs<TFirst, TSecond>(
          ImmutableArray<TFirst> tupledArg0,
          ImmutableArray<TSecond> tupledArg1,
          FSharpFunc<global::System.Tuple<TFirst, TSecond>, global::Questions.QPAttemptEval> tupledArg2)
        {
            // Positions pair up directly: element k of the first array is rated only against
            // element k of the second.
            ImmutableArray<TFirst> immutableArray1 = tupledArg0;
            ImmutableArray<TSecond> immutableArray2 = tupledArg1;
            // For example, arrays of length 2 and 3 give WrongNumAnswers with no evaluator call.
            // Equal lengths send each (first[k], second[k]) pair through PairAttemptEval and
            // combine the results with Merge.
            return immutableArray1.Length != immutableArray2.Length ? global::Questions.QPAttemptEval.NewWrong(global::Mathematics.QPWrongReason.WrongNumAnswers) : global::Questions.QPAttemptEval.Merge(global::FSUtils.ImmArray.map2<TFirst, TSecond, global::Questions.QPAttemptEval>(new PairAttemptEval<TFirst, TSecond>(tupledArg2), immutableArray1, immutableArray2));
        }

        /// <summary>
        /// tupledArg0 holds the expected formulas and tupledArg2 the learner's formulas, passed in
        /// that order to EvaluateImmutablePairs. Every pair is marked by EvaluateFormulaAnswer
        /// under the single property tupledArg1, with no substitutions.
        /// </summary>
        internal static global::Questions.QPAttemptEval EvaluateFormulaLists(
          ImmutableArray<global::Formulas.Formula> tupledArg0,
          global::Formulas.FormulaProperty tupledArg1,
          ImmutableArray<global::Formulas.Formula> tupledArg2)
        {
            return EvaluateImmutablePairs<global::Formulas.Formula, global::Formulas.Formula>(tupledArg0, tupledArg2, new FormulaPairAttemptEval(tupledArg1));
        }

        /// <summary>
        /// tupledArg0 holds the expected values and tupledArg2 the learner's parsed floats. Each
        /// pair goes through EvaluateFloatAnswer with the one shared precision tupledArg1.
        /// </summary>
        internal static global::Questions.QPAttemptEval EvaluateFloatLists(
          ImmutableArray<double> tupledArg0,
          global::EduTypes.FloatPrecision tupledArg1,
          ImmutableArray<global::EduTypes.FloatProperties> tupledArg2)
        {
            return EvaluateImmutablePairs<double, global::EduTypes.FloatProperties>(tupledArg0, tupledArg2, new FloatPairAttemptEval(tupledArg1));
        }

        /// <summary>
        /// Both grids are flattened with toSeq and paired position by position. The size check
        /// compares the number of rows and the number of columns.
        /// </summary>
        internal static global::Questions.QPAttemptEval EvaluateMatrixPairs<TFirst, TSecond>(
          TFirst[,] tupledArg0,
          TSecond[,] tupledArg1,
          FSharpFunc<global::System.Tuple<TFirst, TSecond>, global::Questions.QPAttemptEval> tupledArg2)
        {
            // Both grids are flattened before the size check, so the flattening work is done even
            // when the sizes differ.
            ImmutableArray<TFirst> immutableArray1 = ImmutableArray.CreateRange<TFirst>(global::FSUtils.Array2D.toSeq<TFirst>(tupledArg0));
            ImmutableArray<TSecond> immutableArray2 = ImmutableArray.CreateRange<TSecond>(global::FSUtils.Array2D.toSeq<TSecond>(tupledArg1));
            // The dimension checks catch what the length check cannot. A 2×3 and a 3×2 grid both
            // flatten to 6 items, but their row counts differ, so the result is WrongSizeMatrix.
            // With equal shapes, cells are paired position by position in flattened order.
            return immutableArray1.Length != immutableArray2.Length || tupledArg0.GetLength(0) != tupledArg1.GetLength(0) || tupledArg0.GetLength(1) != tupledArg1.GetLength(1) ? global::Questions.QPAttemptEval.NewWrong(global::Mathematics.QPWrongReason.WrongSizeMatrix) : EvaluateImmutablePairs<TFirst, TSecond>(immutableArray1, immutableArray2, tupledArg2);
        }

        /// <summary>
        /// tupledArg0 holds the expected values and tupledArg2 the learner's parsed floats. Each
        /// cell goes through EvaluateFloatAnswer.
        /// </summary>
        internal static global::Questions.QPAttemptEval EvaluateFloatMatrices(
          double[,] tupledArg0,
          global::EduTypes.FloatPrecision tupledArg1,
          global::EduTypes.FloatProperties[,] tupledArg2)
        {
            return EvaluateMatrixPairs<double, global::EduTypes.FloatProperties>(tupledArg0, tupledArg2, new FloatPairEvaluator(tupledArg1));
        }

        /// <summary>
        /// tupledArg0 holds the expected formulas and tupledArg2 the learner's. Each cell goes
        /// through EvaluateFormulaAnswer with no substitutions.
        /// </summary>
        internal static global::Questions.QPAttemptEval EvaluateFormulaMatrices(
          global::Formulas.Formula[,] tupledArg0,
          global::Formulas.FormulaProperty tupledArg1,
          global::Formulas.Formula[,] tupledArg2)
        {
            return EvaluateMatrixPairs<global::Formulas.Formula, global::Formulas.Formula>(tupledArg0, tupledArg2, new FormulaPairEvaluator(tupledArg1));
        }

        /// <summary>
        /// Two bounds are equal when both are open or both are closed with equal formulas. A bound
        /// that is neither open nor closed equals only an _Infinite bound.
        /// </summary>
        internal static bool AreBoundsEqual(
          global::Intervals.IntervalBound tupledArg0,
          global::Intervals.IntervalBound tupledArg1)
        {
            // The kind of bound must match before values are compared. For example, an open bound
            // at 1 and a closed bound at 1 are not equal, even though their formulas are.
            if (tupledArg0 is global::Intervals.IntervalBound.OpenBounded openBounded1)
            {
                // An open bound never equals a closed or an infinite bound.
                if (!(tupledArg1 is global::Intervals.IntervalBound.OpenBounded openBounded2))
                    return false;
                global::Formulas.Formula formula1 = openBounded2.item;
                global::Formulas.Formula formula2 = openBounded1.item;
                // An inconclusive equality test counts as not equal here too.
                return global::Microsoft.FSharp.Core.ValueOption.DefaultValue<bool>(false, global::Mathematics.SymbolicAlgebra.Equality.tryHybridEqualityTest(formula2, formula1));
            }
            if (!(tupledArg0 is global::Intervals.IntervalBound.Closed closed1))
                return tupledArg1 is global::Intervals.IntervalBound._Infinite;
            // A closed bound equals only another closed bound whose formula tests equal.
            if (!(tupledArg1 is global::Intervals.IntervalBound.Closed closed2))
                return false;
            global::Formulas.Formula formula3 = closed2.item;
            global::Formulas.Formula formula4 = closed1.item;
            return global::Microsoft.FSharp.Core.ValueOption.DefaultValue<bool>(false, global::Mathematics.SymbolicAlgebra.Equality.tryHybridEqualityTest(formula4, formula3));
        }

        /// <summary>
        /// Marks a fraction fInput/gInput against the expected f/g, assumed already judged equal in
        /// value. Tag 0 is the Formula.Result case.
        /// </summary>
        internal static global::Questions.QPAttemptEval EvaluateFractionEquivalence(
          global::Formulas.Formula gInput,
          global::Formulas.Formula g,
          global::Formulas.Formula fInput,
          global::Formulas.Formula f,
          global::Microsoft.FSharp.Core.Unit unitVar)
        {
            // The integer path needs f, g, fInput and gInput all to be Result formulas that
            // AsMaybeInt turns into ints. Each failed check drops to a later step.
            if (f.Tag == 0)
            {
                // AsMaybeInt returns an F# option, and None is represented as null, which is why
                // these checks compare with null.
                global::Microsoft.FSharp.Core.FSharpOption<int> fValue = global::Mathematics.Results.ResultAPs.AsMaybeInt(((global::Formulas.Formula.Result) f).item);
                // Integer handling applies only when f and g are both integer results.
                if (fValue != null && g.Tag == 0)
                {
                    global::Microsoft.FSharp.Core.FSharpOption<int> gValue = global::Mathematics.Results.ResultAPs.AsMaybeInt(((global::Formulas.Formula.Result) g).item);
                    if (gValue != null)
                    {
                        if (fInput.Tag == 0)
                        {
                            global::Microsoft.FSharp.Core.FSharpOption<int> fInputValue = global::Mathematics.Results.ResultAPs.AsMaybeInt(((global::Formulas.Formula.Result) fInput).item);
                            if (fInputValue != null && gInput.Tag == 0)
                            {
                                global::Microsoft.FSharp.Core.FSharpOption<int> gInputValue = global::Mathematics.Results.ResultAPs.AsMaybeInt(((global::Formulas.Formula.Result) gInput).item);
                                if (gInputValue != null)
                                {
                                    // When all four values are integers, the fraction is final
                                    // exactly when numerator and denominator share no factor. For
                                    // example, 2/4 has gcd 2 and is Unsimplified, while 3/4 is
                                    // Right.
                                    int integerValue = gInputValue.Value;
                                    int integerValue2 = fInputValue.Value;
                                    // Only the learner's numerator and denominator decide here.
                                    // The expected f and g only have to be integers. For example,
                                    // 6/9 has gcd 3 and gives Unsimplified, while 5/7 has gcd 1
                                    // and gives Right.
                                    return global::Mathematics.Numeric.gcd(integerValue2, integerValue) > 1 ? global::Questions.QPAttemptEval.NewRightButNotFinal(global::Questions.QPIncompleteness.Unsimplified) : global::Questions.QPAttemptEval.Right;
                                }
                            }
                        }
                        // If the expected parts are integers but either input part is not, the
                        // answer is always Unsimplified.
                        return global::Questions.QPAttemptEval.NewRightButNotFinal(global::Questions.QPIncompleteness.Unsimplified);
                    }
                }
            }
            // In the general case each part must be simplest on its own.
            if (global::Mathematics.SymbolicAlgebra.Simplification.Complexity.IsNotSimplest(fInput, null) || global::Mathematics.SymbolicAlgebra.Simplification.Complexity.IsNotSimplest(gInput, null))
                return global::Questions.QPAttemptEval.NewRightButNotFinal(global::Questions.QPIncompleteness.Unsimplified);
            // The quotient is judged in both orientations, and it is Unsimplified only when both
            // input/expected and its reciprocal are less simple.
            if (global::Mathematics.SymbolicAlgebra.Simplification.Complexity.IsNotSimplest(global::Formulas.Formula.NewF2(global::Mathematics.Results.Bivariate.Divide, fInput, gInput), FSharpOption<global::Formulas.Formula>.Some(global::Formulas.Formula.NewF2(global::Mathematics.Results.Bivariate.Divide, f, g))) && global::Mathematics.SymbolicAlgebra.Simplification.Complexity.IsNotSimplest(global::Formulas.Formula.NewF2(global::Mathematics.Results.Bivariate.Divide, gInput, fInput), FSharpOption<global::Formulas.Formula>.Some(global::Formulas.Formula.NewF2(global::Mathematics.Results.Bivariate.Divide, g, f))))
                return global::Questions.QPAttemptEval.NewRightButNotFinal(global::Questions.QPIncompleteness.Unsimplified);
            // Right is reached when both parts are simplest on their own and at least one
            // orientation of the quotient is not less simple than the expected one.
            return global::Questions.QPAttemptEval.Right;
        }

        /// <summary>
        /// Decides whether every expected item is matched by a distinct acceptable answer, in any
        /// order. evals2D[i, j] rates expected item i against answer j, and the grid must be square
        /// (EvaluateListPairs builds it count by count). Cells that are OK become edges of a
        /// bipartite graph, and a maximum matching finds the best one-to-one pairing. For example,
        /// with 3 items where only 2 can be paired, the result is Wrong(NanswersAreRight 2).
        /// </summary>
        internal static global::Questions.QPAttemptEval EvaluateMatchedEvals(
          global::Questions.QPAttemptEval[,] evals2D)
        {
            // Only the row count is read. The column count is taken to be the same, as
            // EvaluateListPairs guarantees.
            int length = evals2D.GetLength(0);
            // Only IsOk is used to build the graph, so a RightButNotFinal cell can still be
            // matched. Its incompleteness comes back through the cell lookup below.
            ImmutableArray<FSharpValueOption<int>> matching = global::Mathematics.GraphTheory.maxBipartiteMatchingMap(Array2DModule.Map<global::Questions.QPAttemptEval, bool>(IsOkPredicate.Instance, evals2D));
            // indexed pairs each row index with its matched column, or with ValueNone when the row
            // was left unpaired.
            ImmutableArray<global::System.ValueTuple<int, FSharpValueOption<int>>> source = global::FSUtils.ImmArray.indexed<FSharpValueOption<int>>(matching);
            // Rows the matching left unpaired are ValueNone and are dropped here. After this step,
            // seq.Length counts only the matched rows.
            ImmutableArray<global::System.ValueTuple<int, int>> matchedPairs = global::FSUtils.ImmArray.chooseV<global::System.ValueTuple<int, FSharpValueOption<int>>, global::System.ValueTuple<int, int>>(ChooseMatchedPair.Instance, source);
            // Each matched (row, column) pair is turned back into the original cell evaluation, so
            // a matched cell keeps its own Right or RightButNotFinal value.
            ImmutableArray<global::Questions.QPAttemptEval> seq = global::FSUtils.ImmArray.map<global::System.ValueTuple<int, int>, global::Questions.QPAttemptEval>(new MatrixCellLookup(evals2D), matchedPairs);
            // The check is against the row count, so an answer counts as right only when every
            // expected item is matched. The matching picks which cells are used, so the
            // incompleteness reported can depend on that choice.
            if (seq.Length != length)
                return global::Questions.QPAttemptEval.NewWrong(global::Mathematics.QPWrongReason.NewNanswersAreRight(seq.Length));
            // When every row is matched, the first RightButNotFinal among the matched cells
            // decides the result, and only if there is none is the answer plain Right.
            FSharpOption<global::Questions.QPAttemptEval> fsharpOption = SeqModule.TryFind<global::Questions.QPAttemptEval>(IsRightButNotFinalPredicate.Instance, seq);
            // TryFind returns null for None, which means no matched cell is RightButNotFinal. For
            // example, matched cells Right, RightButNotFinal(Unsimplified) and Right give
            // RightButNotFinal(Unsimplified).
            return fsharpOption == null ? global::Questions.QPAttemptEval.Right : fsharpOption.Value;
        }

        /// <summary>
        /// A predicate that is true when its argument equals the stored evaluation x.
        /// </summary>
        [Serializable]
        internal sealed class AttemptEqualityTest : FSharpFunc<global::Questions.QPAttemptEval, bool>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public global::Questions.QPAttemptEval x;

            [DebuggerNonUserCode]
            internal AttemptEqualityTest(global::Questions.QPAttemptEval x) => this.x = x;

            /// <summary>
            /// Equality uses F#'s generic structural comparer, so union case and carried data must
            /// both match, not just object identity.
            /// </summary>
            public override bool Invoke(global::Questions.QPAttemptEval y) => this.x.Equals(y, LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Maps an evaluation to its incompleteness as a value option. It has no fields, so the
        /// single shared Instance serves every caller.
        /// </summary>
        [Serializable]
        internal sealed class IncompletenessExtractor : FSharpFunc<global::Questions.QPAttemptEval, FSharpValueOption<global::Questions.QPIncompleteness>>
        {
            [DebuggerNonUserCode]
            internal IncompletenessExtractor()
            {
            }

            public override FSharpValueOption<global::Questions.QPIncompleteness> Invoke(
              global::Questions.QPAttemptEval _arg2)
            {
                // Tag 3 is RightButNotFinal, and only that case carries an incompleteness.
                if (_arg2.Tag != 3)
                    return FSharpValueOption<global::Questions.QPIncompleteness>.ValueNone;
                return FSharpValueOption<global::Questions.QPIncompleteness>.NewValueSome(((global::Questions.QPAttemptEval.RightButNotFinal) _arg2).item);
            }

            internal static readonly IncompletenessExtractor Instance = new IncompletenessExtractor();
        }

        /// <summary>
        /// A function-object form of EvaluateBool. true gives Right and false gives Wrong with
        /// reason Empty.
        /// </summary>
        [Serializable]
        internal sealed class BoolToAttemptEval : FSharpFunc<bool, global::Questions.QPAttemptEval>
        {
            [DebuggerNonUserCode]
            internal BoolToAttemptEval()
            {
            }

            public override global::Questions.QPAttemptEval Invoke(bool b) => AnswerEvaluator.EvaluateBool(b);

            internal static readonly BoolToAttemptEval Instance = new BoolToAttemptEval();
        }

        /// <summary>
        /// A formula predicate that checks, through IsFloatFormulaCorrect, whether the formula
        /// evaluates to the float the stored Index stands for. It has the shape of the candidate
        /// test taken by EvaluateSingleFreeVariable.
        /// </summary>
        [Serializable]
        internal sealed class FloatCorrectnessCheck : FSharpFunc<global::Formulas.Formula, bool>
        {
            public int Index;
            public global::EduTypes.FloatPrecision Precision;

            [DebuggerNonUserCode]
            internal FloatCorrectnessCheck(int index, global::EduTypes.FloatPrecision precision)
            {
                this.Index = index;
                this.Precision = precision;
            }

            /// <summary>
            /// The stored int is used as the target value.
            /// </summary>
            public override bool Invoke(global::Formulas.Formula b) => AnswerEvaluator.IsFloatFormulaCorrect(Index, this.Precision, b);
        }

        /// <summary>
        /// Same test as FloatCorrectnessCheck, but with a double target. The fields are stored
        /// precision first and target second, and Invoke passes them in IsFloatFormulaCorrect's
        /// order of target, then precision.
        /// </summary>
        [Serializable]
        internal sealed class FloatCorrectnessCheckSwapped : FSharpFunc<global::Formulas.Formula, bool>
        {
            public global::EduTypes.FloatPrecision fp;
            public double Target;

            [DebuggerNonUserCode]
            internal FloatCorrectnessCheckSwapped(global::EduTypes.FloatPrecision fp, double target)
            {
                this.fp = fp;
                this.Target = target;
            }

            public override bool Invoke(global::Formulas.Formula b) => AnswerEvaluator.IsFloatFormulaCorrect(this.Target, this.fp, b);
        }

        /// <summary>
        /// A formula predicate that is true only when the stored formula f and the argument test
        /// equal. An inconclusive test gives false.
        /// </summary>
        [Serializable]
        internal sealed class FormulaEqualityTest : FSharpFunc<global::Formulas.Formula, bool>
        {
            public global::Formulas.Formula f;

            [DebuggerNonUserCode]
            internal FormulaEqualityTest(global::Formulas.Formula f) => this.f = f;

            public override bool Invoke(global::Formulas.Formula a) => global::Microsoft.FSharp.Core.ValueOption.DefaultValue<bool>(false, global::Mathematics.SymbolicAlgebra.Equality.tryHybridEqualityTest(this.f, a));
        }

        /// <summary>
        /// A restartable sequence of the bool in each (string, bool) pair of Pairs, in list order.
        /// The strings are ignored. For example, [("a", true); ("b", false)] yields true, then
        /// false.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class SatisfiedFlagsSequence : GeneratedSequenceBase<bool>
        {
            /// <summary>
            /// The source list is kept so that GetFreshEnumerator can start a new pass over it.
            /// </summary>
            public FSharpList<Tuple<string, bool>> Pairs;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerator<Tuple<string, bool>> @enum;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int State;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool current;

            public SatisfiedFlagsSequence(
              FSharpList<Tuple<string, bool>> pairs,
              IEnumerator<Tuple<string, bool>> @enum,
              int state,
              bool current)
            {
                this.Pairs = pairs;
                this.@enum = @enum;
                this.State = state;
                this.current = current;
            }

            /// <summary>
            /// State 0 means not started, 1 means the enumerator is open, 2 means an item has been
            /// yielded, and 3 means finished. Only the flag of each pair is yielded.
            /// </summary>
            public override int GenerateNext(ref IEnumerable<bool> next)
            {
                // Once in state 3, every further call returns 0 without touching the enumerator.
                if (this.State != 3)
                {
                    // State 1 skips straight to the end and disposal. State 1 is set just before
                    // the first MoveNext and is replaced by 2 on a yield, so a call leaves state 1
                    // behind only if MoveNext throws.
                    if (this.State != 1)
                    {
                        // Only state 0 opens a new enumerator. State 2 goes on with the one
                        // already open.
                        if (this.State != 2)
                        {
                            this.@enum = ((IEnumerable<Tuple<string, bool>>) this.Pairs).GetEnumerator();
                            this.State = 1;
                        }
                        if (this.@enum.MoveNext())
                        {
                            Tuple<string, bool> pair = this.@enum.Current;
                            this.State = 2;
                            this.current = pair.Item2;
                            // Returning 1 tells the sequence base that a value is ready in
                            // LastGenerated.
                            return 1;
                        }
                    }
                    // Reaching the end disposes of the enumerator once and nulls it, so Close
                    // later finds state 3 and does nothing.
                    this.State = 3;
                    LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<Tuple<string, bool>>>(this.@enum);
                    this.@enum = null;
                }
                // After the end, current is reset so that LastGenerated reads false, and 0 signals
                // that the sequence has no more items.
                this.current = false;
                return 0;
            }

            /// <summary>
            /// Disposes of the enumerator if the sequence was started, and leaves the instance in
            /// state 3.
            /// </summary>
            public override void Close()
            {
                Exception exception = null;
                // The loop sets state 3 before disposing, so it runs at most once even if disposal
                // throws. Any exception is rethrown after cleanup.
                while (this.State != 3)
                {
                    try
                    {
                        // State 0 has no enumerator yet, so nothing is disposed and only the state
                        // is set.
                        if (this.State != 0)
                        {
                            this.State = 3;
                            LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<Tuple<string, bool>>>(this.@enum);
                        }
                        this.State = 3;
                        this.current = false;
                    }
                    catch (Exception ex)
                    {
                        // A RuntimeWrappedException is unwrapped to the object it carries, and
                        // that object is then treated as the exception.
                        object obj = ex is RuntimeWrappedException ? ((RuntimeWrappedException) ex).WrappedException : ex;
                        exception = (Exception) obj;
                    }
                }
                if (exception != null)
                    throw exception;
            }

            /// <summary>
            /// Close has work only while an enumerator may be open, that is in states 1 and 2.
            /// </summary>
            public override bool CheckClose
            {
                // Reports whether Close has work left to do.
                get
                {
                    switch (this.State)
                    {
                        case 0:
                        case 3:
                            return false;
                        default:
                            return true;
                    }
                }
            }

            [DebuggerNonUserCode]
            public override bool LastGenerated => this.current;

            /// <summary>
            /// Each new enumerator is a fresh instance in state 0 that shares Pairs, so separate
            /// passes do not disturb one another's state.
            /// </summary>
            [DebuggerNonUserCode]
            public override IEnumerator<bool> GetFreshEnumerator() => new SatisfiedFlagsSequence(this.Pairs, null, 0, false);
        }

        /// <summary>
        /// Selects the optional question from a (string, question) pair. A missing question stays
        /// null, the F# None.
        /// </summary>
        [Serializable]
        internal sealed class OptionSecondItemSelector : FSharpFunc<global::System.Tuple<string, FSharpOption<global::Questions.Question2>>, FSharpOption<global::Questions.Question2>>
        {
            [DebuggerNonUserCode]
            internal OptionSecondItemSelector()
            {
            }

            public override FSharpOption<global::Questions.Question2> Invoke(global::System.Tuple<string, FSharpOption<global::Questions.Question2>> tupledArg) => tupledArg.Item2;

            internal static readonly OptionSecondItemSelector Instance = new OptionSecondItemSelector();
        }

        /// <summary>
        /// An identity function on optional evaluations. It returns its argument unchanged, and
        /// None stays null.
        /// </summary>
        [Serializable]
        internal sealed class OptionIdentity : FSharpFunc<FSharpOption<global::Questions.QPAttemptEval>, FSharpOption<global::Questions.QPAttemptEval>>
        {
            [DebuggerNonUserCode]
            internal OptionIdentity()
            {
            }

            public override FSharpOption<global::Questions.QPAttemptEval> Invoke(FSharpOption<global::Questions.QPAttemptEval> x) => x;

            internal static readonly OptionIdentity Instance = new OptionIdentity();
        }

        /// <summary>
        /// Marks one item of an ordering answer. qpos holds, by position, the optional question
        /// expected at each place.
        /// </summary>
        [Serializable]
        internal sealed class OrderAnswerEvaluator : OptimizedClosures.FSharpFunc<int, global::System.Tuple<int, FSharpOption<global::Questions.QPAns>>, FSharpOption<global::Questions.QPAttemptEval>>
        {
            public FSharpList<FSharpOption<global::Questions.Question2>> qpos;

            [DebuggerNonUserCode]
            internal OrderAnswerEvaluator(FSharpList<FSharpOption<global::Questions.Question2>> qpos) => this.qpos = qpos;

            /// <summary>
            /// i is the position in the learner's order and tupledArg.Item1 is the index the answer
            /// claims. Any mismatch is WrongOrder before the content is looked at.
            /// </summary>
            public override FSharpOption<global::Questions.QPAttemptEval> Invoke(
              int i,
              global::System.Tuple<int, FSharpOption<global::Questions.QPAns>> tupledArg)
            {
                int index = tupledArg.Item1;
                FSharpOption<global::Questions.QPAns> answer = tupledArg.Item2;
                // For example, an answer at position 2 that claims index 0 is WrongOrder, whatever
                // its content.
                if (i != index)
                    return FSharpOption<global::Questions.QPAttemptEval>.Some(global::Questions.QPAttemptEval.NewWrong(global::Mathematics.QPWrongReason.WrongOrder));
                // The index equals i here, so it is the item's own position. Indexing the
                // FSharpList walks it from the head and throws if the index is outside qpos.
                FSharpOption<global::Questions.Question2> question = this.qpos[index];
                // An answer must match its question's presence. Both present are evaluated, both
                // absent count as Right, and a mix is logged and marked InvalidCombination.
                if (question != null && answer != null)
                {
                    // EvaluateQPAns gives ValueNone when no evaluation is possible. toOption turns
                    // that into None, so such an item yields None instead of a Wrong.
                    FSharpValueOption<global::Questions.QPAttemptEval> result = global::Questions.QPAttemptEval.EvaluateQPAns(question.Value, answer.Value);
                    return global::FSUtils.ValueOption.toOption<global::Questions.QPAttemptEval>(result);
                }
                if (question == null && answer == null)
                    return FSharpOption<global::Questions.QPAttemptEval>.Some(global::Questions.QPAttemptEval.Right);
                // A question with no answer, or an answer with no question, is treated as
                // malformed input. It is logged and marked InvalidCombination, not WrongOrder.
                global::Log.Error("Invalid combination of Order answers.");
                return FSharpOption<global::Questions.QPAttemptEval>.Some(global::Questions.QPAttemptEval.NewWrong(global::Mathematics.QPWrongReason.InvalidCombination));
            }
        }

        /// <summary>
        /// Behaves the same as AttemptEqualityTest: true when the argument equals the stored x
        /// under F# structural equality.
        /// </summary>
        [Serializable]
        internal sealed class AttemptEquals : FSharpFunc<global::Questions.QPAttemptEval, bool>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public global::Questions.QPAttemptEval x;

            [DebuggerNonUserCode]
            internal AttemptEquals(global::Questions.QPAttemptEval x) => this.x = x;

            public override bool Invoke(global::Questions.QPAttemptEval y) => this.x.Equals(y, LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// A predicate over evaluations that separates tags 0 and 3 from all other cases.
        /// </summary>
        [Serializable]
        internal sealed class IsPartialAttempt : FSharpFunc<global::Questions.QPAttemptEval, bool>
        {
            [DebuggerNonUserCode]
            internal IsPartialAttempt()
            {
            }

            /// <summary>
            /// True for every case except tags 0 and 3. Tag 3 is RightButNotFinal.
            /// </summary>
            public override bool Invoke(global::Questions.QPAttemptEval _arg4)
            {
                switch (_arg4.Tag)
                {
                    case 0:
                    case 3:
                        return false;
                    default:
                        return true;
                }
            }

            internal static readonly IsPartialAttempt Instance = new IsPartialAttempt();
        }

        /// <summary>
        /// Like IncompletenessExtractor, but it returns an FSharpOption, where null is None,
        /// instead of a value option.
        /// </summary>
        [Serializable]
        internal sealed class RightButNotFinalIncompleteness : FSharpFunc<global::Questions.QPAttemptEval, FSharpOption<global::Questions.QPIncompleteness>>
        {
            [DebuggerNonUserCode]
            internal RightButNotFinalIncompleteness()
            {
            }

            public override FSharpOption<global::Questions.QPIncompleteness> Invoke(
              global::Questions.QPAttemptEval _arg5)
            {
                if (_arg5.Tag != 3)
                    return null;
                return FSharpOption<global::Questions.QPIncompleteness>.Some(((global::Questions.QPAttemptEval.RightButNotFinal) _arg5).item);
            }

            internal static readonly RightButNotFinalIncompleteness Instance = new RightButNotFinalIncompleteness();
        }

        /// <summary>
        /// A predicate that is true when an incompleteness equals the stored x under F# structural
        /// equality.
        /// </summary>
        [Serializable]
        internal sealed class IncompletenessEquals : FSharpFunc<global::Questions.QPIncompleteness, bool>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public global::Questions.QPIncompleteness x;

            [DebuggerNonUserCode]
            internal IncompletenessEquals(global::Questions.QPIncompleteness x) => this.x = x;

            public override bool Invoke(global::Questions.QPIncompleteness y) => this.x.Equals(y, LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Marks a formula only on the required property and on simplicity. No equality test is
        /// made against the paired formula.
        /// </summary>
        [Serializable]
        internal sealed class FormulaSatisfiedAttemptEval : FSharpFunc<global::System.Tuple<global::System.Tuple<global::Formulas.FormulaProperty, global::Formulas.Formula>, global::Formulas.Formula>, global::Questions.QPAttemptEval>
        {
            [DebuggerNonUserCode]
            internal FormulaSatisfiedAttemptEval()
            {
            }

            /// <summary>
            /// A formula that fails the property is wrong with no reason given. Otherwise it is
            /// judged only on simplicity against the paired formula.
            /// </summary>
            public override global::Questions.QPAttemptEval Invoke(
              global::System.Tuple<global::System.Tuple<global::Formulas.FormulaProperty, global::Formulas.Formula>, global::Formulas.Formula> tupledArg)
            {
                // The input has the shape ((property, reference formula), learner formula). orig
                // is the learner's formula and formula is the reference.
                global::System.Tuple<global::Formulas.FormulaProperty, global::Formulas.Formula> tuple = tupledArg.Item1;
                global::Formulas.Formula orig = tupledArg.Item2;
                global::Formulas.Formula formula = tuple.Item2;
                global::Formulas.FormulaProperty formulaProperty = tuple.Item1;
                FSharpResult<global::Microsoft.FSharp.Core.Unit, global::Mathematics.FPNotSatisfiedReason> result = global::Formulas.FormulaProperties.isSatisfiedBy(orig, formulaProperty);
                // For example, when the property fails the result is Wrong(Empty) and no
                // simplicity test is made. When it holds but orig is less simple than formula, the
                // result is Unsimplified.
                return result.Tag == 1 ? global::Questions.QPAttemptEval.NewWrong(global::Mathematics.QPWrongReason.Empty) : (global::Mathematics.SymbolicAlgebra.Simplification.Complexity.IsNotSimplest(orig, FSharpOption<global::Formulas.Formula>.Some(formula)) ? global::Questions.QPAttemptEval.NewRightButNotFinal(global::Questions.QPIncompleteness.Unsimplified) : global::Questions.QPAttemptEval.Right);
            }

            internal static readonly FormulaSatisfiedAttemptEval Instance = new FormulaSatisfiedAttemptEval();
        }

        /// <summary>
        /// Adapts F# lists of expected floats and parsed learner floats to EvaluateFloatLists,
        /// using the stored Precision. Lengths are checked there.
        /// </summary>
        [Serializable]
        internal sealed class FloatListAttemptEval : FSharpFunc<global::System.Tuple<FSharpList<double>, FSharpList<global::EduTypes.FloatProperties>>, global::Questions.QPAttemptEval>
        {
            public global::EduTypes.FloatPrecision Precision;

            [DebuggerNonUserCode]
            internal FloatListAttemptEval(global::EduTypes.FloatPrecision precision) => this.Precision = precision;

            public override global::Questions.QPAttemptEval Invoke(
              global::System.Tuple<FSharpList<double>, FSharpList<global::EduTypes.FloatProperties>> tupledArg)
            {
                FSharpList<double> values = tupledArg.Item1;
                FSharpList<global::EduTypes.FloatProperties> properties = tupledArg.Item2;
                return AnswerEvaluator.EvaluateFloatLists(values.ToImmutableArray<double>(), this.Precision, properties.ToImmutableArray<global::EduTypes.FloatProperties>());
            }
        }

        /// <summary>
        /// Adapts F# lists to EvaluateFormulaLists, which pairs items by position.
        /// </summary>
        [Serializable]
        internal sealed class FormulaListAttemptEval : FSharpFunc<global::System.Tuple<global::System.Tuple<FSharpList<global::Formulas.Formula>, global::Formulas.FormulaProperty>, FSharpList<global::Formulas.Formula>>, global::Questions.QPAttemptEval>
        {
            [DebuggerNonUserCode]
            internal FormulaListAttemptEval()
            {
            }

            public override global::Questions.QPAttemptEval Invoke(
              global::System.Tuple<global::System.Tuple<FSharpList<global::Formulas.Formula>, global::Formulas.FormulaProperty>, FSharpList<global::Formulas.Formula>> tupledArg)
            {
                global::System.Tuple<FSharpList<global::Formulas.Formula>, global::Formulas.FormulaProperty> tuple = tupledArg.Item1;
                FSharpList<global::Formulas.Formula> actualInput = tupledArg.Item2;
                // requested is the expected list and actualInput the learner's. They are passed in
                // that order, so the expected side stays the first argument.
                global::Formulas.FormulaProperty formulaProperty = tuple.Item2;
                FSharpList<global::Formulas.Formula> requested = tuple.Item1;
                return AnswerEvaluator.EvaluateFormulaLists(requested.ToImmutableArray<global::Formulas.Formula>(), formulaProperty, actualInput.ToImmutableArray<global::Formulas.Formula>());
            }

            internal static readonly FormulaListAttemptEval Instance = new FormulaListAttemptEval();
        }

        /// <summary>
        /// Passes an expected float grid and a grid of parsed learner floats to
        /// EvaluateFloatMatrices, using the stored precision fp.
        /// </summary>
        [Serializable]
        internal sealed class FloatMatrixAttemptEval : FSharpFunc<global::System.Tuple<double[,], global::EduTypes.FloatProperties[,]>, global::Questions.QPAttemptEval>
        {
            public global::EduTypes.FloatPrecision fp;

            [DebuggerNonUserCode]
            internal FloatMatrixAttemptEval(global::EduTypes.FloatPrecision fp) => this.fp = fp;

            public override global::Questions.QPAttemptEval Invoke(
              global::System.Tuple<double[,], global::EduTypes.FloatProperties[,]> tupledArg)
            {
                return AnswerEvaluator.EvaluateFloatMatrices(tupledArg.Item1, this.fp, tupledArg.Item2);
            }
        }

        /// <summary>
        /// Unpacks ((expected grid, property), learner grid) and passes it to
        /// EvaluateFormulaMatrices.
        /// </summary>
        [Serializable]
        internal sealed class FormulaMatrixAttemptEval : FSharpFunc<global::System.Tuple<global::System.Tuple<global::Formulas.Formula[,], global::Formulas.FormulaProperty>, global::Formulas.Formula[,]>, global::Questions.QPAttemptEval>
        {
            [DebuggerNonUserCode]
            internal FormulaMatrixAttemptEval()
            {
            }

            public override global::Questions.QPAttemptEval Invoke(
              global::System.Tuple<global::System.Tuple<global::Formulas.Formula[,], global::Formulas.FormulaProperty>, global::Formulas.Formula[,]> tupledArg)
            {
                global::System.Tuple<global::Formulas.Formula[,], global::Formulas.FormulaProperty> tuple = tupledArg.Item1;
                return AnswerEvaluator.EvaluateFormulaMatrices(tuple.Item1, tuple.Item2, tupledArg.Item2);
            }

            internal static readonly FormulaMatrixAttemptEval Instance = new FormulaMatrixAttemptEval();
        }

        /// <summary>
        /// For example, ('x', 2.5) becomes ('x', Result(FL 2.5)).
        /// </summary>
        [Serializable]
        internal sealed class CharFloatToFormulaPair : FSharpFunc<global::System.ValueTuple<char, double>, global::System.Tuple<char, global::Formulas.Formula>>
        {
            [DebuggerNonUserCode]
            internal CharFloatToFormulaPair()
            {
            }

            public override global::System.Tuple<char, global::Formulas.Formula> Invoke(
              global::System.ValueTuple<char, double> _arg5)
            {
                double fl = _arg5.Item2;
                // Wraps each float as a constant formula so it can serve as a substitution value.
                return new global::System.Tuple<char, global::Formulas.Formula>(_arg5.Item1, global::Formulas.Formula.NewResult(global::Mathematics.Results.Result.NewFL(fl)));
            }

            internal static readonly CharFloatToFormulaPair Instance = new CharFloatToFormulaPair();
        }

        /// <summary>
        /// Marks an answer that may be a parsed float or a formula against a float target, using
        /// the stored precision fp.
        /// </summary>
        [Serializable]
        internal sealed class FloatOrFormulaAttemptEval : FSharpFunc<global::System.Tuple<double, FSharpChoice<global::EduTypes.FloatProperties, global::Formulas.Formula>>, global::Questions.QPAttemptEval>
        {
            public global::EduTypes.FloatPrecision fp;

            [DebuggerNonUserCode]
            internal FloatOrFormulaAttemptEval(global::EduTypes.FloatPrecision fp) => this.fp = fp;

            /// <summary>
            /// A formula given where a float is expected is at best FloatNeeded, never Right.
            /// </summary>
            public override global::Questions.QPAttemptEval Invoke(
              global::System.Tuple<double, FSharpChoice<global::EduTypes.FloatProperties, global::Formulas.Formula>> tupledArg)
            {
                double target = tupledArg.Item1;
                FSharpChoice<global::EduTypes.FloatProperties, global::Formulas.Formula> answer = tupledArg.Item2;
                // Choice2Of2 carries a formula. Its value must mark as the target through
                // IsFloatFormulaCorrect, otherwise the answer is WrongFormula.
                if (answer is FSharpChoice<global::EduTypes.FloatProperties, global::Formulas.Formula>.Choice2Of2 formulaChoice)
                    return AnswerEvaluator.IsFloatFormulaCorrect(target, this.fp, formulaChoice.Item) ? global::Questions.QPAttemptEval.NewRightButNotFinal(global::Questions.QPIncompleteness.FloatNeeded) : global::Questions.QPAttemptEval.NewWrong(global::Mathematics.QPWrongReason.WrongFormula);
                // The only other case is Choice1Of2, a parsed float, which goes through the
                // ordinary float marking.
                return AnswerEvaluator.EvaluateFloatAnswer(target, this.fp, ((FSharpChoice<global::EduTypes.FloatProperties, global::Formulas.Formula>.Choice1Of2) answer).Item);
            }
        }

        /// <summary>
        /// Marks an (expected, answer) pair of complex numbers within the stored distance prec. The
        /// inclusive bound is set by EvaluateComplexAnswer.
        /// </summary>
        [Serializable]
        internal sealed class ComplexEqualityAttemptEval : FSharpFunc<global::System.Tuple<System.Numerics.Complex, System.Numerics.Complex>, global::Questions.QPAttemptEval>
        {
            public double prec;

            [DebuggerNonUserCode]
            internal ComplexEqualityAttemptEval(double prec) => this.prec = prec;

            public override global::Questions.QPAttemptEval Invoke(
              global::System.Tuple<System.Numerics.Complex, System.Numerics.Complex> tupledArg)
            {
                return AnswerEvaluator.EvaluateComplexAnswer(tupledArg.Item1, this.prec, tupledArg.Item2);
            }
        }

        /// <summary>
        /// A grid cell test over two interval arrays. It is true only when both the start and the
        /// end bounds are equal under AreBoundsEqual. No other relation between the intervals is
        /// tested.
        /// </summary>
        [Serializable]
        internal sealed class IntervalContainmentTest : OptimizedClosures.FSharpFunc<int, int, bool>
        {
            public global::Intervals.Interval[] Expected;
            public global::Intervals.Interval[] Response;

            [DebuggerNonUserCode]
            internal IntervalContainmentTest(global::Intervals.Interval[] expected, global::Intervals.Interval[] response)
            {
                this.Expected = expected;
                this.Response = response;
            }

            public override bool Invoke(int i, int j)
            {
                // Indexing throws if i is outside Expected or j is outside Response.
                global::Intervals.Interval interval1 = this.Expected[i];
                global::Intervals.Interval interval2 = this.Response[j];
                // The response bounds are passed first. i indexes expected intervals and j indexes
                // response intervals.
                return AnswerEvaluator.AreBoundsEqual(interval2.startBound, interval1.startBound) && AnswerEvaluator.AreBoundsEqual(interval2.endBound, interval1.endBound);
            }
        }

        /// <summary>
        /// Builds cell [i, j] of the square grid in EvaluateListPairs by rating first item i
        /// against second item j with the tupled evaluator.
        /// </summary>
        [Serializable]
        internal sealed class IndexedPairAttemptEval<TFirst, TSecond> : OptimizedClosures.FSharpFunc<int, int, global::Questions.QPAttemptEval>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpList<TFirst> tupledArg0;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<global::System.Tuple<TFirst, TSecond>, global::Questions.QPAttemptEval> tupledArg2;
            public ImmutableArray<TSecond> SecondItems;

            [DebuggerNonUserCode]
            internal IndexedPairAttemptEval(
              FSharpList<TFirst> tupledArg0,
              FSharpFunc<global::System.Tuple<TFirst, TSecond>, global::Questions.QPAttemptEval> tupledArg2,
              ImmutableArray<TSecond> secondItems)
            {
                this.tupledArg0 = tupledArg0;
                this.tupledArg2 = tupledArg2;
                this.SecondItems = secondItems;
            }

            /// <summary>
            /// tupledArg0[i] walks the F# list for each cell, while SecondItems[j] is a direct
            /// array lookup.
            /// </summary>
            public override global::Questions.QPAttemptEval Invoke(int i, int j) => this.tupledArg2.Invoke(new global::System.Tuple<TFirst, TSecond>(this.tupledArg0[i], this.SecondItems[j]));
        }

        /// <summary>
        /// Turns the two-argument call made by map2 into the single tuple that the evaluator takes.
        /// </summary>
        [Serializable]
        internal sealed class PairAttemptEval<TFirst, TSecond> : OptimizedClosures.FSharpFunc<TFirst, TSecond, global::Questions.QPAttemptEval>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<global::System.Tuple<TFirst, TSecond>, global::Questions.QPAttemptEval> tupledArg2;

            [DebuggerNonUserCode]
            internal PairAttemptEval(FSharpFunc<global::System.Tuple<TFirst, TSecond>, global::Questions.QPAttemptEval> tupledArg2) => this.tupledArg2 = tupledArg2;

            public override global::Questions.QPAttemptEval Invoke(TFirst c, TSecond s) => this.tupledArg2.Invoke(new global::System.Tuple<TFirst, TSecond>(c, s));
        }

        /// <summary>
        /// Marks an (expected, learner) formula pair through EvaluateFormulaAnswer, using the
        /// stored property and no substitutions.
        /// </summary>
        [Serializable]
        internal sealed class FormulaPairAttemptEval : FSharpFunc<global::System.Tuple<global::Formulas.Formula, global::Formulas.Formula>, global::Questions.QPAttemptEval>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public global::Formulas.FormulaProperty tupledArg1;

            [DebuggerNonUserCode]
            internal FormulaPairAttemptEval(global::Formulas.FormulaProperty tupledArg1) => this.tupledArg1 = tupledArg1;

            public override global::Questions.QPAttemptEval Invoke(
              global::System.Tuple<global::Formulas.Formula, global::Formulas.Formula> tupledArg)
            {
                global::Formulas.Formula formula = tupledArg.Item1;
                return AnswerEvaluator.EvaluateFormulaAnswer(formula, this.tupledArg1, global::Mathematics.SymbolicAlgebra.Substitution.Substitutions.Empty, tupledArg.Item2);
            }
        }

        /// <summary>
        /// Marks an (expected, learner) float pair through EvaluateFloatAnswer, using the stored
        /// precision.
        /// </summary>
        [Serializable]
        internal sealed class FloatPairAttemptEval : FSharpFunc<global::System.Tuple<double, global::EduTypes.FloatProperties>, global::Questions.QPAttemptEval>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public global::EduTypes.FloatPrecision tupledArg1;

            [DebuggerNonUserCode]
            internal FloatPairAttemptEval(global::EduTypes.FloatPrecision tupledArg1) => this.tupledArg1 = tupledArg1;

            public override global::Questions.QPAttemptEval Invoke(
              global::System.Tuple<double, global::EduTypes.FloatProperties> tupledArg)
            {
                return AnswerEvaluator.EvaluateFloatAnswer(tupledArg.Item1, this.tupledArg1, tupledArg.Item2);
            }
        }

        /// <summary>
        /// Behaves the same as FloatPairAttemptEval. This type is the one EvaluateFloatMatrices
        /// uses.
        /// </summary>
        [Serializable]
        internal sealed class FloatPairEvaluator : FSharpFunc<global::System.Tuple<double, global::EduTypes.FloatProperties>, global::Questions.QPAttemptEval>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public global::EduTypes.FloatPrecision tupledArg1;

            [DebuggerNonUserCode]
            internal FloatPairEvaluator(global::EduTypes.FloatPrecision tupledArg1) => this.tupledArg1 = tupledArg1;

            public override global::Questions.QPAttemptEval Invoke(
              global::System.Tuple<double, global::EduTypes.FloatProperties> tupledArg)
            {
                return AnswerEvaluator.EvaluateFloatAnswer(tupledArg.Item1, this.tupledArg1, tupledArg.Item2);
            }
        }

        /// <summary>
        /// Behaves the same as FormulaPairAttemptEval. This type is the one EvaluateFormulaMatrices
        /// uses.
        /// </summary>
        [Serializable]
        internal sealed class FormulaPairEvaluator : FSharpFunc<global::System.Tuple<global::Formulas.Formula, global::Formulas.Formula>, global::Questions.QPAttemptEval>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public global::Formulas.FormulaProperty tupledArg1;

            [DebuggerNonUserCode]
            internal FormulaPairEvaluator(global::Formulas.FormulaProperty tupledArg1) => this.tupledArg1 = tupledArg1;

            public override global::Questions.QPAttemptEval Invoke(
              global::System.Tuple<global::Formulas.Formula, global::Formulas.Formula> tupledArg)
            {
                global::Formulas.Formula formula = tupledArg.Item1;
                return AnswerEvaluator.EvaluateFormulaAnswer(formula, this.tupledArg1, global::Mathematics.SymbolicAlgebra.Substitution.Substitutions.Empty, tupledArg.Item2);
            }
        }

        /// <summary>
        /// Turns each cell of an evaluation grid into a bool for the bipartite matching in
        /// EvaluateMatchedEvals.
        /// </summary>
        [Serializable]
        internal sealed class IsOkPredicate : FSharpFunc<global::Questions.QPAttemptEval, bool>
        {
            [DebuggerNonUserCode]
            internal IsOkPredicate()
            {
            }

            public override bool Invoke(global::Questions.QPAttemptEval qpae) => qpae.IsOk;

            internal static readonly IsOkPredicate Instance = new IsOkPredicate();
        }

        /// <summary>
        /// Pairs the stored row index i with a matched column. For example, i = 2 and column 5 give
        /// (2, 5).
        /// </summary>
        [Serializable]
        internal sealed class PairWithRowIndex : FSharpFunc<int, global::System.ValueTuple<int, int>>
        {
            public int i;

            [DebuggerNonUserCode]
            internal PairWithRowIndex(int i) => this.i = i;

            public override global::System.ValueTuple<int, int> Invoke(int mtch) => new global::System.ValueTuple<int, int>(this.i, mtch);
        }

        /// <summary>
        /// Keeps a row only if it was matched. For example, (2, ValueSome 5) becomes ValueSome (2,
        /// 5), and (2, ValueNone) becomes ValueNone, which chooseV drops.
        /// </summary>
        [Serializable]
        internal sealed class ChooseMatchedPair : FSharpFunc<global::System.ValueTuple<int, FSharpValueOption<int>>, FSharpValueOption<global::System.ValueTuple<int, int>>>
        {
            [DebuggerNonUserCode]
            internal ChooseMatchedPair()
            {
            }

            public override FSharpValueOption<global::System.ValueTuple<int, int>> Invoke(
              global::System.ValueTuple<int, FSharpValueOption<int>> _arg1)
            {
                FSharpValueOption<int> mtch = _arg1.Item2;
                int i = _arg1.Item1;
                return global::Microsoft.FSharp.Core.ValueOption.Map<int, global::System.ValueTuple<int, int>>(new PairWithRowIndex(i), mtch);
            }

            internal static readonly ChooseMatchedPair Instance = new ChooseMatchedPair();
        }

        /// <summary>
        /// Reads the evaluation at (row, column) from the stored grid. The first tuple item is the
        /// row, as the matched pairs are built.
        /// </summary>
        [Serializable]
        internal sealed class MatrixCellLookup : FSharpFunc<global::System.ValueTuple<int, int>, global::Questions.QPAttemptEval>
        {
            public global::Questions.QPAttemptEval[,] evals2D;

            [DebuggerNonUserCode]
            internal MatrixCellLookup(global::Questions.QPAttemptEval[,] evals2D) => this.evals2D = evals2D;

            public override global::Questions.QPAttemptEval Invoke(global::System.ValueTuple<int, int> _arg2) => this.evals2D[_arg2.Item1, _arg2.Item2];
        }

        /// <summary>
        /// Tag 3 is RightButNotFinal. EvaluateMatchedEvals uses this to find the first matched cell
        /// that is not final.
        /// </summary>
        [Serializable]
        internal sealed class IsRightButNotFinalPredicate : FSharpFunc<global::Questions.QPAttemptEval, bool>
        {
            [DebuggerNonUserCode]
            internal IsRightButNotFinalPredicate()
            {
            }

            public override bool Invoke(global::Questions.QPAttemptEval _arg3) => _arg3.Tag == 3;

            internal static readonly IsRightButNotFinalPredicate Instance = new IsRightButNotFinalPredicate();
        }

        /// <summary>
        /// The inverse of IsOkPredicate.
        /// </summary>
        [Serializable]
        internal sealed class IsNotOkPredicate : FSharpFunc<global::Questions.QPAttemptEval, bool>
        {
            [DebuggerNonUserCode]
            internal IsNotOkPredicate()
            {
            }

            public override bool Invoke(global::Questions.QPAttemptEval qpae) => !qpae.IsOk;

            internal static readonly IsNotOkPredicate Instance = new IsNotOkPredicate();
        }

        /// <summary>
        /// Holds the earlier evaluations and turns a new attempt evaluation into a QPEval in the
        /// light of them.
        /// </summary>
        [Serializable]
        internal sealed class EvaluateAgainstPastEvals : FSharpFunc<global::Questions.QPAttemptEval, global::Questions.QPEval>
        {
            public ImmutableArray<global::Questions.QPAttemptEval> qpEvals;

            [DebuggerNonUserCode]
            internal EvaluateAgainstPastEvals(ImmutableArray<global::Questions.QPAttemptEval> qpEvals) => this.qpEvals = qpEvals;

            public override global::Questions.QPEval Invoke(global::Questions.QPAttemptEval qpae) => global::Questions.QPEval.EvaluateQPAttemptEvalGivenPastEvals(qpae, this.qpEvals);
        }

        /// <summary>
        /// Fixes the question so that answers can be mapped one by one. A ValueNone result means no
        /// evaluation was possible, which is the case LogInvalidAnswer reports.
        /// </summary>
        [Serializable]
        internal sealed class EvaluateAnswerFor : FSharpFunc<global::Questions.QPAns, FSharpValueOption<global::Questions.QPAttemptEval>>
        {
            public global::Questions.Question2 Question;

            [DebuggerNonUserCode]
            internal EvaluateAnswerFor(global::Questions.Question2 question) => this.Question = question;

            public override FSharpValueOption<global::Questions.QPAttemptEval> Invoke(global::Questions.QPAns qpa) => global::Questions.QPAttemptEval.EvaluateQPAns(this.Question, qpa);
        }

        /// <summary>
        /// An identity function on value-option evaluations. It returns its argument unchanged.
        /// </summary>
        [Serializable]
        internal sealed class ValueOptionIdentity : FSharpFunc<FSharpValueOption<global::Questions.QPAttemptEval>, FSharpValueOption<global::Questions.QPAttemptEval>>
        {
            [DebuggerNonUserCode]
            internal ValueOptionIdentity()
            {
            }

            public override FSharpValueOption<global::Questions.QPAttemptEval> Invoke(FSharpValueOption<global::Questions.QPAttemptEval> x) => x;

            internal static readonly ValueOptionIdentity Instance = new ValueOptionIdentity();
        }
    }
}
