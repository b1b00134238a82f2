/*
 * Gives the Question2 union structural equality under a caller-supplied comparer, and adds static
 * builders that fill in defaults or derive a case by solving an equation. Equals first requires
 * the other object to be a Question2 with the same _tag, then casts both sides to the matching
 * case class and compares that case's fields. Nested structural values get the comparer passed
 * down, and options, arrays and other values go through F# generic equality with the same
 * comparer. FloatPart, FormulaPart and FaSet wrap the union constructors with default precision,
 * condition and context. SolveSingle and SolveMany call the symbolic solver for one variable and
 * turn its solutions into a float, complex or formula case, using FloatPart, FormulaPart and FaSet
 * where those fit; they throw when solving, counting or evaluating fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Numerics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Questions
{
    public abstract partial class Question2 : global::System.IEquatable<Question2>, global::System.Collections.IStructuralEquatable
    {
        /// <summary>
        /// Structural equality for every case. The comparer is threaded into each field comparison
        /// that accepts one, so a comparer chosen by an outer structural comparison also governs
        /// nested options, arrays and substitutions. Because of the `as` cast, a null obj or an
        /// object of another type gives false, as do two values of different cases.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                Question2 qp = obj as Question2;
                // Matching _tag is what makes the paired casts below valid: both sides are then
                // the same case class, so neither cast can fail. Without this check, comparing an
                // Int-tagged value with a Str-tagged one would throw InvalidCastException instead
                // of returning false.
                if (qp != null && _tag == qp._tag)
                {
                    // Tag is read once and dispatched through the if chain below. Tags 0 to 23
                    // each have a branch, and any other value falls through to false.
                    int tag = Tag;
                    if (tag == 0)
                    {
                        Question2.ѪInt ѪInt = (Question2.ѪInt)this;
                        Question2.ѪInt ѪInt2 = (Question2.ѪInt)qp;
                        // All three fields must match, and && short-circuits, so once item1
                        // differs the substitutions are not compared. item1 uses plain ==, item2
                        // its own comparer-aware Equals, and _context F# generic equality.
                        return ѪInt.item1 == ѪInt2.item1 && ѪInt.item2.Equals(ѪInt2.item2, comp) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Mathematics.SymbolicAlgebra.Substitution.Substitutions>(comp, ѪInt._context, ѪInt2._context);
                    }
                    else if (tag == 1)
                    {
                        Question2.ѪFlPrec ѪFlPrec = (Question2.ѪFlPrec)this;
                        Question2.ѪFlPrec ѪFlPrec2 = (Question2.ѪFlPrec)qp;
                        // Five fields must all agree: the exact answer by ==, precision and
                        // condition by their own structural Equals, and the optional units and the
                        // substitution context by generic equality, where two None units count as
                        // equal.
                        return ѪFlPrec._exactAns == ѪFlPrec2._exactAns && ѪFlPrec.item2.Equals(ѪFlPrec2.item2, comp) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<EduTypes.Units>>(comp, ѪFlPrec.item3, ѪFlPrec2.item3) && ѪFlPrec.item4.Equals(ѪFlPrec2.item4, comp) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Mathematics.SymbolicAlgebra.Substitution.Substitutions>(comp, ѪFlPrec._context, ѪFlPrec2._context);
                    }
                    else
                    {
                        if (tag == 2)
                        {
                            Question2.Complex complex = (Question2.Complex)this;
                            Question2.Complex complex2 = (Question2.Complex)qp;
                            // The System.Numerics.Complex answer goes through generic equality
                            // with comp, while the precision is compared with == and so takes no
                            // part in custom comparer semantics.
                            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<System.Numerics.Complex>(comp, complex.item1, complex2.item1) && complex._precision == complex2._precision;
                        }
                        if (tag == 3)
                        {
                            Question2.Str str = (Question2.Str)this;
                            Question2.Str str2 = (Question2.Str)qp;
                            // The static string.Equals makes an ordinal comparison and treats two
                            // null strings as equal. The comparer plays no part for this case.
                            return string.Equals(str.item, str2.item);
                        }
                        if (tag == 4)
                        {
                            Question2.ѪMat ѪMat = (Question2.ѪMat)this;
                            Question2.ѪMat ѪMat2 = (Question2.ѪMat)qp;
                            // The double[,] answer matrix is handed to F# generic equality with
                            // comp rather than compared by reference. The decimal-place count must
                            // match exactly, and the optional units compare None with None as
                            // equal.
                            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<double[,]>(comp, ѪMat.item1, ѪMat2.item1) && ѪMat.decimalPlaces == ѪMat2.decimalPlaces && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<EduTypes.Units>>(comp, ѪMat.item3, ѪMat2.item3);
                        }
                        if (tag == 5)
                        {
                            Question2.ѪMatFormulas ѪMatFormulas = (Question2.ѪMatFormulas)this;
                            Question2.ѪMatFormulas ѪMatFormulas2 = (Question2.ѪMatFormulas)qp;
                            // The formula matrix, the extra global requirement and the optional
                            // units must all match; the requirement is compared through its own
                            // comparer-aware Equals.
                            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Formulas.Formula[,]>(comp, ѪMatFormulas.item1, ѪMatFormulas2.item1) && ѪMatFormulas._additionalGlobalRequirement.Equals(ѪMatFormulas2._additionalGlobalRequirement, comp) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<EduTypes.Units>>(comp, ѪMatFormulas.item3, ѪMatFormulas2.item3);
                        }
                        if (tag == 6)
                        {
                            Question2.CoordsFl coordsFl = (Question2.CoordsFl)this;
                            Question2.CoordsFl coordsFl2 = (Question2.CoordsFl)qp;
                            // Both coordinate fields are structural values compared with the same
                            // comparer.
                            return coordsFl.item1.Equals(coordsFl2.item1, comp) && coordsFl.item2.Equals(coordsFl2.item2, comp);
                        }
                        if (tag == 7)
                        {
                            Question2.CoordsFormulas coordsFormulas = (Question2.CoordsFormulas)this;
                            Question2.CoordsFormulas coordsFormulas2 = (Question2.CoordsFormulas)qp;
                            // Same pattern as CoordsFl, with the second field being the global
                            // requirement.
                            return coordsFormulas.item1.Equals(coordsFormulas2.item1, comp) && coordsFormulas._globalRequirement.Equals(coordsFormulas2._globalRequirement, comp);
                        }
                        if (tag == 8)
                        {
                            Question2.ѪMCf ѪMCf = (Question2.ѪMCf)this;
                            Question2.ѪMCf ѪMCf2 = (Question2.ѪMCf)qp;
                            // Besides the options, the correct option number and the randomize
                            // flag must be identical, so the same choices with a different correct
                            // index or a different randomize flag are unequal. The optional
                            // correct formula goes through generic equality.
                            return ѪMCf.item1.Equals(ѪMCf2.item1, comp) && ѪMCf._correctOptionNumber == ѪMCf2._correctOptionNumber && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<Formulas.Formula>>(comp, ѪMCf._correctFormula, ѪMCf2._correctFormula) && ѪMCf._randomize == ѪMCf2._randomize;
                        }
                        if (tag == 9)
                        {
                            Question2.ѪMCs ѪMCs = (Question2.ѪMCs)this;
                            Question2.ѪMCs ѪMCs2 = (Question2.ѪMCs)qp;
                            // Choices and randomize flag only; this case has no correct-answer
                            // field to compare.
                            return ѪMCs.item1.Equals(ѪMCs2.item1, comp) && ѪMCs._randomize == ѪMCs2._randomize;
                        }
                        if (tag == 10)
                        {
                            Question2.Order order = (Question2.Order)this;
                            Question2.Order order2 = (Question2.Order)qp;
                            // _numberValid is an F# int option, so None equals None and Some 2
                            // differs from Some 3 or None.
                            return order._choices.Equals(order2._choices, comp) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<int>>(comp, order._numberValid, order2._numberValid);
                        }
                        if (tag == 11)
                        {
                            Question2.ѪFaEqualPlusCond ѪFaEqualPlusCond = (Question2.ѪFaEqualPlusCond)this;
                            Question2.ѪFaEqualPlusCond ѪFaEqualPlusCond2 = (Question2.ѪFaEqualPlusCond)qp;
                            // Same five-field layout as the ѪFlPrec branch: a formula, a property,
                            // optional units, a condition and a substitution context.
                            return ѪFaEqualPlusCond.item1.Equals(ѪFaEqualPlusCond2.item1, comp) && ѪFaEqualPlusCond.item2.Equals(ѪFaEqualPlusCond2.item2, comp) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<EduTypes.Units>>(comp, ѪFaEqualPlusCond.item3, ѪFaEqualPlusCond2.item3) && ѪFaEqualPlusCond.item4.Equals(ѪFaEqualPlusCond2.item4, comp) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Mathematics.SymbolicAlgebra.Substitution.Substitutions>(comp, ѪFaEqualPlusCond._context, ѪFaEqualPlusCond2._context);
                        }
                        if (tag == 12)
                        {
                            Question2.FormulaCondition formulaCondition = (Question2.FormulaCondition)this;
                            Question2.FormulaCondition formulaCondition2 = (Question2.FormulaCondition)qp;
                            // The example-right answer takes part in equality, so two conditions
                            // that differ only in their example answer are not equal.
                            return formulaCondition.item1.Equals(formulaCondition2.item1, comp) && formulaCondition._exampleRight.Equals(formulaCondition2._exampleRight, comp) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<EduTypes.Units>>(comp, formulaCondition.item3, formulaCondition2.item3);
                        }
                        if (tag == 13)
                        {
                            Question2.Graph graph = (Question2.Graph)this;
                            Question2.Graph graph2 = (Question2.Graph)qp;
                            // The panel goes through generic equality, and the requirement and
                            // example right answer through their own structural Equals.
                            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<GraphTypes.GPanel>(comp, graph.item1, graph2.item1) && graph._requirement.Equals(graph2._requirement, comp) && graph._aRightAnswer.Equals(graph2._aRightAnswer, comp);
                        }
                        if (tag == 14)
                        {
                            Question2.FaSetCond faSetCond = (Question2.FaSetCond)this;
                            Question2.FaSetCond faSetCond2 = (Question2.FaSetCond)qp;
                            // The reveal flag is part of equality: the same formula set with
                            // revealNumber true and false gives two unequal questions.
                            return faSetCond.item1.Equals(faSetCond2.item1, comp) && faSetCond._revealNumber == faSetCond2._revealNumber;
                        }
                        if (tag == 15)
                        {
                            Question2.FlSet flSet = (Question2.FlSet)this;
                            Question2.FlSet flSet2 = (Question2.FlSet)qp;
                            // Exact answers, reveal flag, precision and optional units must all
                            // match.
                            return flSet._exactAnswers.Equals(flSet2._exactAnswers, comp) && flSet._revealNumber == flSet2._revealNumber && flSet.item3.Equals(flSet2.item3, comp) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<EduTypes.Units>>(comp, flSet.item4, flSet2.item4);
                        }
                        if (tag == 16)
                        {
                            Question2.SetMatFl setMatFl = (Question2.SetMatFl)this;
                            Question2.SetMatFl setMatFl2 = (Question2.SetMatFl)qp;
                            // Same layout as FlSet, applied to a set of float matrices.
                            return setMatFl.item1.Equals(setMatFl2.item1, comp) && setMatFl._revealNumber == setMatFl2._revealNumber && setMatFl.item3.Equals(setMatFl2.item3, comp) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<EduTypes.Units>>(comp, setMatFl.item4, setMatFl2.item4);
                        }
                        if (tag == 17)
                        {
                            Question2.SetMatFa setMatFa = (Question2.SetMatFa)this;
                            Question2.SetMatFa setMatFa2 = (Question2.SetMatFa)qp;
                            // Matrix formulas, reveal flag and optional units; no precision field
                            // is involved.
                            return setMatFa.item1.Equals(setMatFa2.item1, comp) && setMatFa._revealNumber == setMatFa2._revealNumber && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<EduTypes.Units>>(comp, setMatFa.item3, setMatFa2.item3);
                        }
                        if (tag == 18)
                        {
                            Question2.SetCoordsFl setCoordsFl = (Question2.SetCoordsFl)this;
                            Question2.SetCoordsFl setCoordsFl2 = (Question2.SetCoordsFl)qp;
                            // Coordinate set, reveal flag and precision.
                            return setCoordsFl.item1.Equals(setCoordsFl2.item1, comp) && setCoordsFl._revealNumber == setCoordsFl2._revealNumber && setCoordsFl.item3.Equals(setCoordsFl2.item3, comp);
                        }
                        if (tag == 19)
                        {
                            Question2.SetCoordsFa setCoordsFa = (Question2.SetCoordsFa)this;
                            Question2.SetCoordsFa setCoordsFa2 = (Question2.SetCoordsFa)qp;
                            // Formula coordinates compared with only the reveal flag besides.
                            return setCoordsFa.item1.Equals(setCoordsFa2.item1, comp) && setCoordsFa._revealNumber == setCoordsFa2._revealNumber;
                        }
                        if (tag == 20)
                        {
                            Question2.ComplexSet complexSet = (Question2.ComplexSet)this;
                            Question2.ComplexSet complexSet2 = (Question2.ComplexSet)qp;
                            // The answer list is compared with comp, while the reveal flag and
                            // precision use ==.
                            return complexSet._exactAnswers.Equals(complexSet2._exactAnswers, comp) && complexSet._revealNumber == complexSet2._revealNumber && complexSet._precision == complexSet2._precision;
                        }
                        if (tag == 21)
                        {
                            Question2.Equation equation = (Question2.Equation)this;
                            Question2.Equation equation2 = (Question2.Equation)qp;
                            // A single equation compared through generic equality.
                            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Formulas.Equation>(comp, equation.item, equation2.item);
                        }
                        if (tag == 22)
                        {
                            Question2.Intervals intervals = (Question2.Intervals)this;
                            Question2.Intervals intervals2 = (Question2.Intervals)qp;
                            // The interval list, reveal flag and range input type must all match.
                            return intervals.item1.Equals(intervals2.item1, comp) && intervals._revealNumber == intervals2._revealNumber && intervals._rangeInputType.Equals(intervals2._rangeInputType, comp);
                        }
                        // After every case from 0 to 22 has been checked, only 23 remains valid;
                        // any other tag returns false rather than attempting a cast.
                        if (tag != 23)
                        {
                            return false;
                        }
                        Question2.Ratio ratio = (Question2.Ratio)this;
                        Question2.Ratio ratio2 = (Question2.Ratio)qp;
                        // Both ratio parts are compared structurally with the same comparer.
                        return ratio.item1.Equals(ratio2.item1, comp) && ratio.item2.Equals(ratio2.item2, comp);
                    }
                }
                // Reached when obj is not a Question2 or the two tags differ.
                return false;
            }
            return obj == null;
        }

        /// <summary>
        /// Builds the ѪFlPrec case with defaults: an omitted precision becomes three decimal places
        /// (DP 3), an omitted condition NamedVarCond.Default, and an omitted context
        /// Substitutions.Empty. Units stay None when omitted. Example: FloatPart(2.5) yields
        /// ѪFlPrec(2.5, DP 3, None, NamedVarCond.Default, Substitutions.Empty). C# null arguments
        /// stand for F# None here.
        /// </summary>
        public static Question2 FloatPart(double f, FSharpOption<EduTypes.FloatPrecision> prec = null, FSharpOption<EduTypes.Units> units = null, FSharpOption<NamedVarCond> nvc = null, FSharpOption<Mathematics.SymbolicAlgebra.Substitution.Substitutions> context = null)
        {
            return Question2.NewѪFlPrec(f, Operators.DefaultArg<EduTypes.FloatPrecision>(prec, EduTypes.FloatPrecision.NewDP(3)), units, Operators.DefaultArg<NamedVarCond>(nvc, NamedVarCond.Default), Operators.DefaultArg<Mathematics.SymbolicAlgebra.Substitution.Substitutions>(context, Mathematics.SymbolicAlgebra.Substitution.Substitutions.Empty));
        }

        /// <summary>
        /// Builds ѪFaEqualPlusCond with the formula property fixed to FormulaProperty.True, so no
        /// extra property is demanded of the formula. The condition and context get the same
        /// defaults as in FloatPart, and units stay None when omitted.
        /// </summary>
        public static Question2 FormulaPart(Formulas.Formula f, FSharpOption<EduTypes.Units> units = null, FSharpOption<NamedVarCond> nvc = null, FSharpOption<Mathematics.SymbolicAlgebra.Substitution.Substitutions> context = null)
        {
            return Question2.NewѪFaEqualPlusCond(f, Formulas.FormulaProperty.True, units, Operators.DefaultArg<NamedVarCond>(nvc, NamedVarCond.Default), Operators.DefaultArg<Mathematics.SymbolicAlgebra.Substitution.Substitutions>(context, Mathematics.SymbolicAlgebra.Substitution.Substitutions.Empty));
        }

        /// <summary>
        /// Pairs every formula with FormulaProperty.True, keeping list order, and wraps the result
        /// as FaSetCond. revealNumber defaults to false; an empty list gives an empty set rather
        /// than an error.
        /// </summary>
        public static Question2 FaSet(FSharpList<Formulas.Formula> fas, FSharpOption<bool> revealNumber = null)
        {
            FSharpList<Tuple<Formulas.FormulaProperty, Formulas.Formula>> source = ListModule.Map<Formulas.Formula, Tuple<Formulas.FormulaProperty, Formulas.Formula>>(
                  FSharpFunc<Formulas.Formula, Tuple<Formulas.FormulaProperty, Formulas.Formula>>.FromConverter(f => Tuple.Create(Formulas.FormulaProperty.True, f)), fas);
            return Question2.NewFaSetCond(source, Operators.DefaultArg<bool>(revealNumber, false));
        }

        /// <summary>
        /// Solves eq for var and requires exactly one solution. A Real solution type yields a
        /// FloatPart, a Complex one a Complex case, and any other type keeps the solution as a
        /// symbolic FormulaPart. Every failure throws a plain Exception with a message naming the
        /// equation or the problem.
        /// </summary>
        public static Question2 SolveSingle(char var, Formulas.Equation eq, SolutionType st)
        {
            // The solver runs in Complex mode only for SolutionType.Complex; Real and every other
            // solution type solve over the reals.
            FSharpValueOption<FSharpList<Formulas.Formula>> fsharpValueOption = Mathematics.SymbolicAlgebra.Solver.solveEqForVar(st is SolutionType.Complex ? Mathematics.SymbolicAlgebra.Solver.RealOrComplex.Complex : Mathematics.SymbolicAlgebra.Solver.RealOrComplex.Real, var, eq);
            // Tag 1 is ValueSome. A non-null tail whose own tail is null means exactly one
            // element: for [x] the tail is the empty list, which is non-null and has a null tail.
            // An empty list has a null tail and so fails this test.
            if (fsharpValueOption.Tag == 1 && fsharpValueOption.Item.TailOrNull != null && fsharpValueOption.Item.TailOrNull.TailOrNull == null)
            {
                Formulas.Formula headOrDefault = fsharpValueOption.Item.HeadOrDefault;
                if (!(st is SolutionType.Real))
                {
                    if (!(st is SolutionType.Complex))
                    {
                        // Neither Real nor Complex: the single solution is returned unevaluated as
                        // a formula answer with default units, condition and context.
                        return Question2.FormulaPart(headOrDefault, null, null, null);
                    }
                    double precision = ((SolutionType.Complex)st)._precision;
                    // The solution must evaluate with no inputs; ValueNone (Tag 0) means it still
                    // depends on something unknown and is reported as not evaluatable.
                    FSharpValueOption<Mathematics.Results.Result> fsharpValueOption2 = Mathematics.SymbolicAlgebra.Evaluation.Formula.evalWithoutInputs.Invoke(headOrDefault);
                    if (fsharpValueOption2.Tag == 0)
                    {
                        throw new Exception("formula not evaluatable");
                    }
                    Mathematics.Results.Result item = fsharpValueOption2.Item;
                    // The evaluated result is converted to a complex number and stored with the
                    // precision taken from the solution type.
                    return Question2.NewComplex(item.AsComplex, precision);
                }
                else
                {
                    EduTypes.FloatPrecision item2 = ((SolutionType.Real)st).item;
                    FSharpValueOption<Mathematics.Results.Result> fsharpValueOption2 = Mathematics.SymbolicAlgebra.Evaluation.Formula.evalWithoutInputs.Invoke(headOrDefault);
                    // Two things must hold for the Real branch: evaluation must succeed, and the
                    // result must have a float form. AsMaybeFloat returns None (null) otherwise,
                    // and either failure reaches the throw below.
                    if (fsharpValueOption2.Tag == 1)
                    {
                        FSharpOption<double> fsharpOption = Mathematics.Results.ResultAPs.AsMaybeFloat(fsharpValueOption2.Item);
                        if (fsharpOption != null)
                        {
                            double value = fsharpOption.Value;
                            // The precision carried by SolutionType.Real replaces FloatPart's
                            // three-decimal default; units, condition and context take their
                            // defaults.
                            return Question2.FloatPart(value, FSharpOption<EduTypes.FloatPrecision>.Some(item2), null, null, null);
                        }
                    }
                    throw new Exception("formula does not evaluate to a real number");
                }
            }
            else if (fsharpValueOption.Tag == 1)
            {
                // Solved, but not exactly one solution. Example: two roots give "... but there
                // were 2 solutions.", and an empty solution list lands here too with 0.
                FSharpList<Formulas.Formula> item3 = fsharpValueOption.Item;
                string text = string.Concat("A single solution was expected for ", eq.ToString(), " but there were ", item3.Length.ToString(), " solutions.");
                throw new Exception(text);
            }
            else
            {
                // ValueNone from the solver means the equation could not be solved at all.
                string text = "Could not solve equation " + eq.ToString() + ". A single solution was expected.";
                throw new Exception(text);
            }
        }

        /// <summary>
        /// Solves eq for var and keeps every solution as a set answer, with revealNumberOfSols
        /// stored in the set. A Real type gives FlSet, Complex gives ComplexSet, and any other type
        /// gives a formula set through FaSet.
        /// </summary>
        public static Question2 SolveMany(char var, Formulas.Equation eq, SolutionType st, bool revealNumberOfSols)
        {
            // Same mode choice as SolveSingle: Complex mode only for SolutionType.Complex.
            FSharpValueOption<FSharpList<Formulas.Formula>> fsharpValueOption = Mathematics.SymbolicAlgebra.Solver.solveEqForVar(st is SolutionType.Complex ? Mathematics.SymbolicAlgebra.Solver.RealOrComplex.Complex : Mathematics.SymbolicAlgebra.Solver.RealOrComplex.Real, var, eq);
            if (fsharpValueOption.Tag == 1)
            {
                FSharpList<Formulas.Formula> item = fsharpValueOption.Item;
                if (!(st is SolutionType.Real))
                {
                    if (!(st is SolutionType.Complex))
                    {
                        // Formula path: the solutions go through FaSet, so each is paired with
                        // FormulaProperty.True. An empty solution list gives an empty set here
                        // rather than an exception.
                        return Question2.FaSet(item, FSharpOption<bool>.Some(revealNumberOfSols));
                    }
                    double precision = ((SolutionType.Complex)st)._precision;
                    // Each solution formula is mapped to an optional complex value and the list is
                    // combined into one value option; a ValueNone result (Tag 0) stops the build
                    // with an exception.
                    FSharpValueOption<FSharpList<System.Numerics.Complex>> fsharpValueOption2 = FSUtils.ValueOption.ofList<System.Numerics.Complex>(
                            ListModule.Map<Formulas.Formula, FSharpValueOption<System.Numerics.Complex>>(AnswerEvaluation.QuizHelpers.FormulaToOptionalComplex.Instance, item));
                    if (fsharpValueOption2.Tag == 0)
                    {
                        throw new Exception("not all solutions were real numbers");
                    }
                    // The complex solutions, the reveal flag and the precision from the solution
                    // type become the ComplexSet case.
                    return Question2.NewComplexSet(fsharpValueOption2.Item, revealNumberOfSols, precision);
                }
                else
                {
                    EduTypes.FloatPrecision item2 = ((SolutionType.Real)st).item;
                    // Same combining step as the complex branch, but each solution is mapped to an
                    // optional float.
                    FSharpValueOption<FSharpList<double>> fsharpValueOption3 = FSUtils.ValueOption.ofList<double>(
                            ListModule.Map<Formulas.Formula, FSharpValueOption<double>>(AnswerEvaluation.QuizHelpers.FormulaToOptionalFloat.Instance,
                                item));
                    if (fsharpValueOption3.Tag == 0)
                    {
                        throw new Exception("not all solutions were real numbers");
                    }
                    // The float solutions become FlSet with the precision from SolutionType.Real
                    // and no units.
                    return Question2.NewFlSet(fsharpValueOption3.Item, revealNumberOfSols, item2, null);
                }
            }
            else
            {
                // Unlike SolveSingle, no count check is made; only a solver ValueNone reaches this
                // throw.
                string text = "Could not solve equation " + eq.ToString();
                throw new Exception(text);
            }
        }
    }
}
