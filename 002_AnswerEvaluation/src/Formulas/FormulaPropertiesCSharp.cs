/*
 * Decides whether a formula satisfies a FormulaProperty, returning Ok or an Error that carries an
 * FPNotSatisfiedReason. isSatisfiedBy switches on the property case and hands each case to a
 * helper. Structural predicates such as isMonomial, isMonomialIn and isExpandedPolynomial walk the
 * formula tree. The up-to-a-constant and class checks build a quotient or difference and ask
 * probablyConstant whether it is constant, while the numeric properties evaluate the formula and
 * inspect the value. Random-input evaluation in probablyEqFixedVar and numericallyConstant retries
 * with a higher try count whenever evaluation fails, and Not, And, Or and the OfForm parts handled
 * by fFormIsSatisfiedBy call back into isSatisfiedBy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Mathematics;
using FSUtils;
using Formulas;
using Mathematics.SymbolicAlgebra.Evaluation;
using Mathematics.Results;
using Microsoft.FSharp.Collections;
using static Mathematics.SymbolicAlgebra.Evaluation.Formula;
using Mathematics.SymbolicAlgebra.Simplification;
using Mathematics.SymbolicAlgebra.Substitution;
using Mathematics.SymbolicAlgebra;
using List = Microsoft.FSharp.Collections.ListModule;
using Microsoft.FSharp.Control;

namespace Formulas
{
    public static partial class FormulaProperties
    {
        /// <summary>
        /// Flattens nested sums and applies condition to every leaf term that is not itself a sum.
        /// An empty sum gives true because ForAll of an empty list is true. For example, with
        /// condition IsVar, Sum[x, Sum[y, 2]] fails on the constant 2, while Sum[x, Sum[y, z]]
        /// passes.
        /// </summary>
        internal static bool isSumOf(FSharpFunc<Formula, bool> condition, Formula f)
        {
            if (f.IsSum)
            {
                var a = (Formula.Sum) f;
                // Each member may itself be a sum, so the recursion goes down through any depth of
                // nesting before it applies the condition.
                return ListModule.ForAll(FuncConvert.FromFunc<Formula, bool>(b => isSumOf(condition, b)), a.item);
            }

            else
            {
                // A non-sum formula is judged whole by condition, even a product that contains
                // sums.
                return condition.Invoke(f);
            }
        }

        /// <summary>
        /// Compares f1 and f2 numerically at one point. Variables in fixedVars keep their given
        /// numeric values, and every other variable of either formula gets a random value chosen
        /// with triesSoFar. When f1 cannot be evaluated at that point, the loop retries with
        /// triesSoFar raised by one; it stops only once f1 evaluates. If f1 evaluates but f2 does
        /// not, the answer is false rather than a retry. The final comparison uses Result.approx,
        /// so close values count as equal.
        /// </summary>
        internal static bool probablyEqFixedVar(Formula f1, Formula f2, Inputs fixedVars, int triesSoFar)
        {
            while (true)
            {
                // The + on F# sets is union and the - below is difference. Example: f1 = x*y, f2 =
                // x + 2 and a fixed x give {x, y} minus {x}, so only y is drawn at random.
                var varsF = f1.Variables + f2.Variables;
                var fixedVarsF = fixedVars.numeric;
                // Only the keys of the numeric map matter here; they form the set of variables
                // that already have values.
                var varsF2 = new FSharpSet<char>(
                    SeqModule.Map(FuncConvert.FromFunc<KeyValuePair<char, Result>, char>(tuple => tuple.Key), fixedVarsF));
                var unknownVars = varsF - varsF2;
                // Passing triesSoFar means each retry asks for a different set of random values
                // for the unknown variables.
                var remainingInputs = fixedVars.WithRandomInputs(
                    unknownVars, triesSoFar);
                var ans1 = Mathematics.SymbolicAlgebra.Evaluation.Formula.eval(remainingInputs, f1);
                var ans2 = Mathematics.SymbolicAlgebra.Evaluation.Formula.eval(remainingInputs, f2);
                if (ans1.IsValueNone)
                {
                    triesSoFar = triesSoFar + 1;
                    continue;
                }
                else if (ans2.IsValueNone) { return false; }
                else
                {
                    return Result.approx(ans1.Item, ans2.Item);
                }
            }
        }

        /// <summary>
        /// Simplifies f fully and reports whether no member of vars survives in the simplified
        /// form. If the simplifier returns no result, the answer is false. With an empty vars list,
        /// the answer is true whenever simplification succeeds. Example: x - x + y simplified to y
        /// gives true with vars [x] and false with vars [y].
        /// </summary>
        internal static bool definitelyConstant(Formula f, FSharpList<char> vars)
        {
            var res = Simplify.simplify(SimplificationLevel.Full, f);
            if (res.IsValueNone) { return false; }
            else
            {
                var simplified = res.Item;
                return List.ForAll(FuncConvert.FromFunc<char, bool>(x => !simplified.Variables.Contains(x)), vars);
            }
        }

        /// <summary>
        /// Tests numerically whether f does not depend on vars. It first picks random values for
        /// the variables of f outside vars, then adds random values for vars, and evaluates once to
        /// get a reference value. That reference, wrapped as a constant formula, goes to
        /// probablyEqFixedVar with the other variables still held at their values, so only vars are
        /// drawn again. A match means that changing vars did not change f at that point.
        /// </summary>
        internal static bool numericallyConstant(Formula f, FSharpList<char> vars, int triesSoFar)
        {
            while (true)
            {
                // These values, for f's variables minus vars, stay fixed for the whole comparison
                // below.
                var remainingRandomInputs = Inputs.Random(
                    f.Variables - new FSharpSet<char>(vars), triesSoFar);
                var randomInputs = remainingRandomInputs.WithRandomInputs(vars, triesSoFar);
                var ans = Mathematics.SymbolicAlgebra.Evaluation.Formula.eval(randomInputs, f);
                // If this point cannot be evaluated, the whole draw is repeated with triesSoFar
                // raised by one, so both the fixed values and the varied values change. The loop
                // continues until a point can be evaluated.
                if (ans.IsValueSome)
                {
                    var ans2 = ans.Item;
                    // probablyEqFixedVar starts its own try count at 0 rather than continuing from
                    // triesSoFar.
                    return probablyEqFixedVar(
                        f1: f,
                        f2: Formula.NewResult(ans2),
                        fixedVars: remainingRandomInputs,
                        triesSoFar: 0);
                }
                else
                {
                    triesSoFar = triesSoFar + 1;
                    continue;
                }
            }
        }

        /// <summary>
        /// Decides whether a formula is acceptable as an exponent inside a monomial. Constants that
        /// AsMaybeInt accepts and variables pass, and a negation passes when its operand does. A
        /// power passes when both base and exponent pass, and sums and products pass when every
        /// member does. SumF terms and every other shape are rejected. Example: x^(n + 1) passes
        /// because the base x is a variable, and the loop then moves to n + 1, a sum of a variable
        /// and an integer constant.
        /// </summary>
        internal static bool monomialExp(Formula _arg1)
        {
            while (true)
            {
                // AsMaybeInt returning null (F# None) rejects the constant; only constants it
                // converts pass here.
                if (_arg1.IsResult && ResultAPs.AsMaybeInt(((Formula.Result)_arg1).item) != null)
                {
                    return true;
                }
                else if (_arg1.IsUnaryFormula && ((Formula.UnaryFormula)_arg1).item1 == Univariate.Neg)
                {
                    var f = ((Formula.UnaryFormula)_arg1).item2;
                    _arg1 = f;
                }
                else if (_arg1.IsBinaryFormula && ((Formula.BinaryFormula)_arg1).item1 == Bivariate.Power)
                {
                    var f1 = ((Formula.BinaryFormula)_arg1).item2;
                    var f2 = ((Formula.BinaryFormula)_arg1).item3;

                    // The base is checked recursively; on success only the exponent remains, so
                    // the loop continues with it instead of recursing.
                    if (monomialExp(f1))
                    {
                        _arg1 = f2;
                    }
                    else { return false; }
                }
                else if (_arg1.IsProduct) { return ListModule.ForAll(FuncConvert.FromFunc<Formula, bool>(monomialExp), ((Formula.Product)_arg1).item); }
                else if (_arg1.IsSum) { return ListModule.ForAll(FuncConvert.FromFunc<Formula, bool>(monomialExp), ((Formula.Sum)_arg1).item); }
                else if (_arg1.IsSumF) { return false; }
                else if (_arg1.IsVar) { return true; }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Decides whether f is a single monomial term. Constants of any kind, variables and
        /// formulas whose Tag is 2 or 3 are accepted as leaves, and negations are unwrapped.
        /// Products need every factor to be a monomial. A power needs a monomial base and an
        /// exponent that monomialExp accepts. Sums and every other shape are rejected. Example:
        /// 3*x^2*y passes through the product branch, while x + y fails because it is a sum.
        /// </summary>
        public static bool isMonomial(Formula _arg1)
        {
            while (true)
            {
                if (_arg1.IsResult ||
                        _arg1.IsVar ||
                        _arg1.Tag == 2 ||
                        _arg1.Tag == 3
                    )
                {
                    return true;
                }
                else if (_arg1.IsUnaryFormula && ((Formula.UnaryFormula)_arg1).item1 == Univariate.Neg)
                {
                    var f = ((Formula.UnaryFormula)_arg1).item2;
                    _arg1 = f;
                }
                else if (_arg1.IsBinaryFormula && ((Formula.BinaryFormula)_arg1).item1 == Bivariate.Power)
                {
                    var f1 = ((Formula.BinaryFormula)_arg1).item2;
                    var f2 = ((Formula.BinaryFormula)_arg1).item3;
                    // Unlike the exponent check, the base must itself be a monomial, so (x + 1)^2
                    // fails here and is not treated as one term.
                    if (isMonomial(f1))
                    {
                        return monomialExp(f2);
                    }
                    else { return false; }
                }
                else if (_arg1.IsProduct) { return ListModule.ForAll(FuncConvert.FromFunc<Formula, bool>(isMonomial), ((Formula.Product)_arg1).item); }
                else { return false; }
            }
        }

        /// <summary>
        /// Works like isMonomial but relative to one variable x: any subformula that does not
        /// contain x counts as a coefficient and passes, whatever its shape. Example: (y + 1)*x
        /// passes because y + 1 lacks x and x is a variable. (x + 1)*x fails because x + 1 contains
        /// x and is a sum.
        /// </summary>
        public static bool isMonomialIn(char x, Formula f)
        {
            while (true)
            {
                // This check runs first at every level, so it also lets through sums, quotients
                // and other shapes that are free of x.
                if (!f.Variables.Contains(x))
                {
                    return true;
                }
                else if
                    (
                        f.IsResult ||
                        f.IsVar ||
                        f.Tag == 2 ||
                        f.Tag == 3)
                {
                    return true;
                }
                else if (f.IsUnaryFormula && ((Formula.UnaryFormula)f).item1 == Univariate.Neg)
                {
                    var f1 = ((Formula.UnaryFormula)f).item2;
                    f = f1;
                }
                else if (f.IsBinaryFormula && ((Formula.BinaryFormula)f).item1 == Bivariate.Power)
                {
                    var f1 = ((Formula.BinaryFormula)f).item2;
                    var f2 = ((Formula.BinaryFormula)f).item3;
                    // The base of a power is checked with isMonomial rather than isMonomialIn. A
                    // base containing x must therefore be a monomial in every variable, not just
                    // in x.
                    if (isMonomial(f1))
                    {
                        return monomialExp(f2);
                    }
                    else { return false; }
                }
                else if (f.IsProduct) { return ListModule.ForAll(FuncConvert.FromFunc<Formula, bool>(a => isMonomialIn(x, a)), ((Formula.Product)f).item); }
                else { return false; }
            }
        }

        /// <summary>
        /// Decides whether a formula is a sum of monomials, with the monomial test supplied by the
        /// caller so that the same walk serves both isMonomial and isMonomialIn. Leaves pass. A
        /// negation passes only when its operand is a monomial. A sum passes when every term is
        /// itself an expanded polynomial, and a product passes when every factor is a monomial.
        /// SumF and non-negation unary formulas fail. Example: x^2 + 3*x - 1 passes term by term,
        /// while (x + 1)*(x - 1) fails because its factors are sums.
        /// </summary>
        public static bool isExpandedPolynomial(FSharpFunc<Formula, bool> isMonomial, Formula _arg1)
        {
            // The caller's predicate is tried first, so anything it accepts passes regardless of
            // the branches below.
            if (isMonomial.Invoke(_arg1))
            {
                return true;
            }
            else if (
                    _arg1.IsResult ||
                    _arg1.IsVar ||
                    _arg1.Tag == 2 ||
                    _arg1.Tag == 3)
            {
                return true;
            }
            else if (_arg1.IsUnaryFormula)
            {
                var f1 = ((Formula.UnaryFormula)_arg1).item2;
                if (((Formula.UnaryFormula)_arg1).item1 == Univariate.Neg)
                {
                    // Only one level of negation is allowed around a monomial; a negated sum such
                    // as -(x + y) fails unless the predicate accepts it.
                    return isMonomial.Invoke(f1);
                }
                else
                {
                    return false;
                }
            }
            else if (_arg1.IsSumF)
            {
                return false;
            }
            else if (_arg1.IsSum)
            {
                var fs = ((Formula.Sum)_arg1).item;
                // Recursion on each term allows nested sums, since a term may itself be a sum.
                return ListModule.ForAll(FuncConvert.FromFunc<Formula, bool>(_arg11 => isExpandedPolynomial(isMonomial, _arg11)), fs);
            }
            else if (_arg1.IsProduct)
            {
                var fs = ((Formula.Product)_arg1).item;
                // Each factor must pass the caller's predicate; a factor that is a sum, such as (x
                // + 1), makes the product fail.
                return ListModule.ForAll(isMonomial, fs);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Collects the distinct non-constant factors of f as a set. Constants give no factors, a
        /// product gives the union of its members' factors, a power contributes only its base, and
        /// any other formula is one factor. Exponents are dropped, so x^2*y and x*y give the same
        /// set {x, y}. Example: 3*(x + 1)^2*x gives {x + 1, x}.
        /// </summary>
        internal static FSharpSet<Formula> getNonTrivialFactors(Formula f)
        {
            while (true)
            {
                if (f.IsResult) return SetModule.Empty<Formula>();
                else if (f.IsProduct)
                {
                    var fs = ((Formula.Product)f).item;
                    return SetModule.UnionMany(
                        ListModule.Map(FuncConvert.FromFunc<Formula, FSharpSet<Formula>>(getNonTrivialFactors), fs));
                }
                else if (f.IsBinaryFormula && ((Formula.BinaryFormula)f).item1 == Bivariate.Power)
                {
                    var f1 = ((Formula.BinaryFormula)f).item2;
                    f = f1;
                }
                else
                {
                    return SetModule.Singleton(f);
                }
            }
        }

        /// <summary>
        /// Checks that every non-trivial factor of g matches some factor of f up to a constant
        /// multiple, judged by probablyConstant on u / v over f's variables. If g has no
        /// non-constant factors, the check passes at once. Multiplicities are not compared, because
        /// exponents are dropped when factors are collected. Example: for f = (x + 1)*(x - 2) and g
        /// = 2*(x + 1)*(x - 2), g's factors are {x + 1, x - 2}, and each divides a factor of f to a
        /// constant.
        /// </summary>
        internal static bool isFactorizedPolynomial(Formula f, Formula g)
        {
            var fFactors = getNonTrivialFactors(f);
            return SetModule.ForAll(FuncConvert.FromFunc<Formula, bool>(u => SetModule.Exists(FuncConvert.FromFunc<Formula, bool>(v =>
                    {
                        var q = Formula.NewF2(Bivariate.Divide, u, v);
                        return Formulas.FormulaProperties.probablyConstant(q, SeqModule.ToList(f.Variables), 0);
                    }),
                fFactors)),
                getNonTrivialFactors(g)
            );
        }

        /// <summary>
        /// Accepts a monomial in x, or a quotient, possibly negated, whose parts fit a simple
        /// fraction in x. A denominator without x is stripped and the numerator is checked again.
        /// Otherwise the denominator's degree in x is taken, using the base when the denominator is
        /// a base raised to an integer constant. Degree 1 needs a numerator free of x, degree 2
        /// needs a numerator linear in x, and any other degree fails. Example: (3*x + 1)/(x^2 + 1)
        /// has degree 2 and a linear numerator, so it passes.
        /// </summary>
        internal static bool CheckVariableForm(char x, Formula f)
        {
            while (true)
            {
                Formula numerator;
                Formula denominator;
                if (f.IsUnaryFormula && ((Formula.UnaryFormula)f).item1 == Univariate.Neg &&
                    ((Formula.UnaryFormula)f).item2.IsBinaryFormula &&
                    ((Formula.BinaryFormula)((Formula.UnaryFormula)f).item2).item1 == Bivariate.Divide)
                {
                    var quotient = (Formula.BinaryFormula)((Formula.UnaryFormula)f).item2;
                    numerator = quotient.item2;
                    denominator = quotient.item3;
                }
                else if (f.IsBinaryFormula && ((Formula.BinaryFormula)f).item1 == Bivariate.Divide)
                {
                    numerator = ((Formula.BinaryFormula)f).item2;
                    denominator = ((Formula.BinaryFormula)f).item3;
                }
                else
                {
                    return isMonomialIn(x, f);
                }

                // With a denominator free of x, the quotient is treated as a scaled numerator, so
                // the loop restarts on the numerator alone and drops the negation.
                if (IsAbsentFrom(x, denominator))
                {
                    f = numerator;
                    continue;
                }

                FSharpOption<int> degree;
                if (denominator.IsBinaryFormula &&
                    ((Formula.BinaryFormula)denominator).item1 == Bivariate.Power &&
                    ((Formula.BinaryFormula)denominator).item3.IsResult &&
                    ResultAPs.AsMaybeInt(((Formula.Result)((Formula.BinaryFormula)denominator).item3).item) != null)
                {
                    var powerBase = ((Formula.BinaryFormula)denominator).item2;
                    // The degree is the coefficient count minus one. The exponent's own value is
                    // ignored, so (x - 2)^3 and x - 2 both get degree 1.
                    degree = OptionModule.Map(
                        FuncConvert.FromFunc<Polynomial, int>(p => p.coefficients.Length - 1),
                        Polynomial.FromFormula(x, powerBase));
                }
                else
                {
                    degree = OptionModule.Map(
                        FuncConvert.FromFunc<Polynomial, int>(p => p.coefficients.Length - 1),
                        Polynomial.FromFormula(x, denominator));
                }

                // If Polynomial.FromFormula cannot read the denominator as a polynomial in x, the
                // map gives None (null) and the form is rejected.
                if (degree == null) { return false; }
                var n = degree.Value;
                if (n == 1)
                {
                    return IsAbsentFrom(x, numerator);
                }
                else if (n == 2)
                {
                    return IsLinearIn(x, numerator);
                }
                else
                {
                    return false;
                }
            }
        }

        internal static bool IsAbsentFrom(char x, Formula f) => !f.Variables.Contains(x);

        /// <summary>
        /// True only when f reads as a polynomial in x of degree exactly 1. A constant (degree 0)
        /// or a formula that is not a polynomial in x fails; the type pattern fails on F# None,
        /// which is null.
        /// </summary>
        internal static bool IsLinearIn(char x, Formula f) =>
            Polynomial.FromFormula(x, f) is FSharpOption<Polynomial> polyF &&
            polyF.Value.coefficients.Length - 1 == 1;

        /// <summary>
        /// Matches formula f against pattern g, where the pattern variables listed in freeVars act
        /// as placeholders. found holds one slot per free variable, at the same index. An empty
        /// slot is filled with the first subformula that meets it, and a later occurrence must
        /// probably equal that binding. Other variables must match the same variable exactly,
        /// constants must be equal, and compound nodes need the same operator and matching children
        /// in the same order. Bindings written into found stay there even if a later part fails.
        /// Example: pattern a*x^2 with free a against 3*x^2 binds a to 3 and passes.
        /// </summary>
        internal static bool MatchesPattern(FSharpOption<Formula>[] found, Formula g, ImmutableArray<Tuple<char, FSharpOption<Formula>>> freeVars, Formula f)
        {
            while (true)
            {
                // Constants compare by F# structural equality, so values must be exactly equal,
                // not approximately equal.
                if (g.IsResult && f.IsResult)
                {
                    var v = ((Formula.Result)g).item;
                    var u = ((Formula.Result)f).item;
                    return LanguagePrimitives.GenericEquality(v, u);
                }
                else if (g.IsResult &&
                    f.IsUnaryFormula &&
                    ((Formula.UnaryFormula)f).item1 == Univariate.Neg &&
                    ((Formula.UnaryFormula)f).item2.IsResult &&
                    ((Formula.Result)((Formula.UnaryFormula)f).item2).item.IsPositive)
                {
                    var v = ((Formula.Result)g).item;
                    var u = ((Formula.Result)((Formula.UnaryFormula)f).item2).item;
                    return LanguagePrimitives.GenericEquality(v, -u);
                }
                else if (g.IsResult)
                {
                    return false;
                }
                else if (g.IsVar)
                {
                    var x = ((Formula.Var)g).item;
                    var found1 = SeqModule.TryFindIndex(
                        FuncConvert.FromFunc<Tuple<char, FSharpOption<Formula>>, bool>(tupledArg => tupledArg.Item1 == x),
                        freeVars);
                    if (found1 != null)
                    {
                        var index = found1.Value;
                        var matchValue = found[index];
                        // Non-null means this placeholder was already bound earlier in the walk,
                        // so the new subformula must agree with the earlier one.
                        if (matchValue != null)
                        {
                            var u = matchValue.Value;
                            // A failed or inconclusive comparison (ValueNone) counts as no match.
                            return ValueOption.DefaultValue(false, Equality.probablyEqCounted(u, f, 1000, 0));
                        }
                        else
                        {
                            // The binding is written into the shared array, so later branches of
                            // the same match see it.
                            found[index] = FSharpOption<Formula>.Some(f);
                            return true;
                        }
                    }
                    else
                    {
                        // A variable that is not a placeholder matches only the same variable.
                        var u = Formula.NewVar(x);
                        return f.Equals(u, LanguagePrimitives.GenericEqualityComparer);
                    }
                }
                else if (g.Tag == 2 || g.Tag == 3)
                {
                    return f.Tag == g.Tag;
                }
                else if (g.IsUnaryFormula)
                {
                    if (!f.IsUnaryFormula)
                    {
                        return false;
                    }
                    var g1 = (Formula.UnaryFormula)g;
                    var f1 = (Formula.UnaryFormula)f;
                    if (g1.item1 == f1.item1)
                    {
                        g = g1.item2;
                        f = f1.item2;
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (g.IsBinaryFormula)
                {
                    if (!f.IsBinaryFormula)
                    {
                        return false;
                    }
                    var g1 = (Formula.BinaryFormula)g;
                    var f1 = (Formula.BinaryFormula)f;
                    // The left child is matched by a recursive call. Only if it succeeds does the
                    // loop move on to the right child, so bindings from the left are in place
                    // before the right is checked.
                    if (g1.item1 == f1.item1 && MatchesPattern(found, g1.item2, freeVars, f1.item2))
                    {
                        g = g1.item3;
                        f = f1.item3;
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (g.IsSum)
                {
                    var gs = ((Formula.Sum)g).item;
                    if (!f.IsSum)
                    {
                        return false;
                    }
                    else
                    {
                        var fs = ((Formula.Sum)f).item;
                        // Terms are paired in order with ForAll2, so a sum with the same terms in
                        // a different order does not match. ForAll2 throws on lists of different
                        // length, which is why the lengths are compared first.
                        if (gs.Length == fs.Length)
                        {
                            var x = found;
                            var x0 = freeVars;
                            return ListModule.ForAll2(
                                FuncConvert.FromFunc<Formula, Formula, bool>(
                                    (x2, y) => MatchesPattern(x, x2, x0, y)), gs, fs);
                        }
                        else
                        {
                            return false;
                        }
                    }

                }
                else if (g.IsProduct)
                {
                    var g1 = ((Formula.Product)g).item;
                    if (!f.IsProduct)
                    {
                        return false;
                    }
                    else
                    {
                        var f1 = ((Formula.Product)f).item;
                        // The same rule applies as for sums: equal length, with factors paired in
                        // order.
                        if (g1.Length == f1.Length)
                        {
                            var x = found;
                            var x0 = freeVars;
                            return ListModule.ForAll2(
                                FuncConvert.FromFunc<Formula, Formula, bool>(
                                    (x2, y) => MatchesPattern(x, x2, x0, y)), g1, f1);
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                else if (g.Tag >= 8 && g.Tag <= 11)
                {
                    throw new Exception("isRightForm not implemented for this formula type");
                }
                else if (g.IsDerivative)
                {
                    if (!f.IsDerivative)
                    {
                        return false;
                    }
                    var g1 = (Formula.Derivative)g;
                    var f1 = (Formula.Derivative)f;
                    // Derivatives match only when item1 is equal; the walk then continues into
                    // item2 of both.
                    if (g1.item1 == f1.item1)
                    {
                        g = g1.item2;
                        f = f1.item2;
                    }
                    else
                    {
                        return false;
                    }
                }
                else { return false; }
            }
        }

        /// <summary>
        /// Works out whether f differs from g by exactly one extra parameter that can absorb the
        /// whole difference. The variables of f that are absent from g are listed. None gives
        /// FamilyOfFns or MissingIntConst, depending on the mode, and two or more give
        /// TooManyParams with the list. With one parameter v, f / g (multiplicative) or f - g
        /// (additive) is set equal to a new variable and solved for v over the complex numbers; no
        /// solution gives NewParamDoesntDescFamily. Example: g = x^2 and f = x^2 + C in additive
        /// mode give the extra set {C}, and solving C = k succeeds.
        /// </summary>
        internal static FSharpResult<Unit, FPNotSatisfiedReason> CheckSingleParamSolvable(bool multiplicative, Formula g, Formula f, Unit unitVar)
        {
            var variables = SetModule.ToList(SetModule.Difference(f.Variables, g.Variables));
            // An F# list whose tail is null is the empty list, so this branch means f has no
            // variables beyond those of g.
            if (variables.TailOrNull == null)
            {
                if (multiplicative)
                {
                    return FSharpResult<Unit, FPNotSatisfiedReason>.NewError(FPNotSatisfiedReason.FamilyOfFns);
                }
                else
                {
                    return FSharpResult<Unit, FPNotSatisfiedReason>.NewError(FPNotSatisfiedReason.MissingIntConst);
                }
            }
            else if (variables.TailOrNull.TailOrNull == null)
            {
                var v = variables.HeadOrDefault;

                Formula newF1;
                if (multiplicative)
                {
                    newF1 = Formula.NewF2(Bivariate.Divide, f, g);
                }
                else
                {
                    newF1 = f - g;
                }

                // The right-hand side is a single variable chosen by charNotInSet from the union
                // of both formulas' variables. Solving newF1 for v against it asks whether v can
                // take up any value of newF1.
                var newF2 = Formula.NewVar(VariableUtils.charNotInSet(SetModule.Union(f.Variables, g.Variables)));
                var ans = Solver.solveEqForVar(Solver.RealOrComplex.Complex, v, new Equation(newF1, newF2));
                // A failed solve (ValueNone) and an empty solution list both count as failure.
                if (ans.IsValueNone || ans.Item.IsEmpty)
                {
                    return FSharpResult<Unit, FPNotSatisfiedReason>.NewError(FPNotSatisfiedReason.NewParamDoesntDescFamily(v, multiplicative));
                }
                else
                {
                    return FSharpResult<Unit, FPNotSatisfiedReason>.NewOk(null);
                }
            }
            else
            {
                var varsAsList = variables;
                return FSharpResult<Unit, FPNotSatisfiedReason>.NewError(FPNotSatisfiedReason.NewTooManyParams(varsAsList, multiplicative));
            }
        }

        /// <summary>
        /// Checks whether f belongs to the family generated by g with an additive or multiplicative
        /// constant. First, f - g or f / g must be probably constant across g's variables; only
        /// then is the parameter check in CheckSingleParamSolvable run. Example: g = e^x and f =
        /// A*e^x in multiplicative mode give the quotient A, which is constant in x, and A is the
        /// single extra parameter.
        /// </summary>
        internal static FSharpResult<Unit, FPNotSatisfiedReason>
            isAdditiveOrMultiplicativeClass(Formula f, Formula g, bool multiplicative)
        {

            bool goodEnough;
            if (multiplicative)
            {
                // Constancy is tested only with respect to g's variables, so the extra parameter
                // in f may appear freely in the quotient or difference.
                var h = ListModule.OfSeq(g.Variables);
                goodEnough = Formulas.FormulaProperties.probablyConstant(Formula.NewF2(Bivariate.Divide, f, g), h, 0);
            }
            else
            {
                var h = ListModule.OfSeq(g.Variables);
                goodEnough = Formulas.FormulaProperties.probablyConstant(f - g, h, 0);

            }

            if (goodEnough)
            {
                return CheckSingleParamSolvable(multiplicative, g, f, null);
            }
            else
            {
                return FSharpResult<Unit, FPNotSatisfiedReason>.NewError(
                    FPNotSatisfiedReason.WrongFormula
                    );
            }
        }

        /// <summary>
        /// Handles the NonZero property. A single rational constant passes whatever its value. A
        /// quotient of two integer constants passes when the denominator's numerator is at least
        /// zero. Anything else falls through to IsPositiveRational, and failure gives
        /// FractionOrInteger. Example: 3/4 written as Divide(3, 4) passes because 4 is at least 0.
        /// </summary>
        internal static FSharpResult<Unit, FPNotSatisfiedReason> CheckNonNegativeRatio(Formula f, Unit unitVar)
        {
            bool condition;
            if (f.IsResult && ((Formula.Result)f).item.IsRationalCase)
            {
                condition = true;
            }
            else if (f.IsBinaryFormula && ((Formula.BinaryFormula)f).item1 == Bivariate.Divide &&
                ((Formula.BinaryFormula)f).item2.IsResult &&
                ((Formula.Result)((Formula.BinaryFormula)f).item2).item.IsRationalCase &&
                ((Formula.BinaryFormula)f).item3.IsResult &&
                ((Formula.Result)((Formula.BinaryFormula)f).item3).item.IsRationalCase &&
                ((Result.RationalCase)((Formula.Result)((Formula.BinaryFormula)f).item2).item).item.Denominator == 1 &&
                ((Result.RationalCase)((Formula.Result)((Formula.BinaryFormula)f).item3).item).item.Denominator == 1
                )
            {
                var q2 = ((Result.RationalCase)((Formula.Result)((Formula.BinaryFormula)f).item3).item).item;
                condition = q2.Numerator >= 0;
            }
            else
            {
                condition = IsPositiveRational(f, null);
            }

            if (condition)
            {
                return FSharpResult<Unit, FPNotSatisfiedReason>.NewOk(null);
            }
            else
            {
                return FSharpResult<Unit, FPNotSatisfiedReason>.NewError(FPNotSatisfiedReason.FractionOrInteger);
            }
        }

        /// <summary>
        /// Returns true only for a negated positive value. That is either -(p/q), where p and q are
        /// integer constants with positive numerators, or -(r), where r is a rational constant with
        /// a positive numerator. Every other shape gives false, including an unnegated positive
        /// constant. Example: -(3/4) gives true and 3/4 gives false.
        /// </summary>
        internal static bool IsPositiveRational(Formula f, Unit unitVar)
        {
            if (f.IsUnaryFormula && ((Formula.UnaryFormula)f).item1 == Univariate.Neg)
            {
                var negated = ((Formula.UnaryFormula)f).item2;
                if (negated.IsBinaryFormula &&
                    ((Formula.BinaryFormula)negated).item1 == Bivariate.Divide &&
                    ((Formula.BinaryFormula)negated).item2.IsResult &&
                    ((Formula.Result)((Formula.BinaryFormula)negated).item2).item.IsRationalCase &&
                    ((Formula.BinaryFormula)negated).item3.IsResult &&
                    ((Formula.Result)((Formula.BinaryFormula)negated).item3).item.IsRationalCase &&
                    ((Result.RationalCase)((Formula.Result)((Formula.BinaryFormula)negated).item2).item).item.Denominator == 1 &&
                    ((Result.RationalCase)((Formula.Result)((Formula.BinaryFormula)negated).item3).item).item.Denominator == 1)
                {
                    var q1 = ((Result.RationalCase)((Formula.Result)((Formula.BinaryFormula)negated).item2).item).item;
                    var q2 = ((Result.RationalCase)((Formula.Result)((Formula.BinaryFormula)negated).item3).item).item;
                    return q1.Numerator > 0 && q2.Numerator > 0;
                }
                else if (negated.IsResult && ((Formula.Result)negated).item.IsRationalCase)
                {
                    return ((Result.RationalCase)((Formula.Result)negated).item).item.Numerator > 0;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks one FormulaProperty against the formula f and returns Ok, or an Error whose
        /// reason names the kind of failure. The property is matched case by case. The compound
        /// properties Not, And and Or, and the OfForm case, call back into this method for their
        /// parts. The numeric cases report UnevaluateableFormula when evaluation fails.
        /// </summary>
        public static FSharpResult<Unit, FPNotSatisfiedReason> isSatisfiedBy(Formula f, FormulaProperty fp)
        {
            if (fp.IsRelation && ((FormulaProperty.Relation)fp).item1 == Relation.Equals)
            {
                var b = ((FormulaProperty.Relation)fp).item2;
                // tryHybridEqualityTest returns a value option; an inconclusive test (ValueNone)
                // counts as not equal.
                if (ValueOption.DefaultValue(false, Equality.tryHybridEqualityTest(b, f)))
                {
                    return FSharpResult<Unit, FPNotSatisfiedReason>.NewOk(null);
                }
                else
                {
                    return FSharpResult<Unit, FPNotSatisfiedReason>.NewError(FPNotSatisfiedReason.WrongFormula);
                }
            }
            else if (fp.IsRelation)
            {
                var type = ((FormulaProperty.Relation)fp).item1;
                var b = ((FormulaProperty.Relation)fp).item2;
                // Both sides must evaluate to numbers without inputs; if either fails, the
                // relation cannot be checked.
                var matchValue = Mathematics.SymbolicAlgebra.Evaluation.Formula.evalWithoutInputs.Invoke(f);
                var matchValue1 = Mathematics.SymbolicAlgebra.Evaluation.Formula.evalWithoutInputs.Invoke(b);
                if (matchValue.IsValueSome &&
                    matchValue1.IsValueSome)
                {
                    var x = matchValue1.Item;
                    var y = matchValue.Item;
                    // The argument order is the relation, then the value of f, then the value of
                    // the property's formula.
                    if (Result.probablySatisfies(type, y, x))
                    {
                        return FSharpResult<Unit, FPNotSatisfiedReason>.NewOk(null);
                    }
                    else
                    {
                        return FSharpResult<Unit, FPNotSatisfiedReason>.NewError(FPNotSatisfiedReason.RelNotSatisfied);
                    }
                }
                else
                {
                    return FSharpResult<Unit, FPNotSatisfiedReason>.NewError(FPNotSatisfiedReason.UnevaluateableFormula);
                }
            }
            else if (fp.IsIsExpandedPolynomial)
            {
                // The lambda wraps isMonomial, so the shared walk in isExpandedPolynomial tests
                // each term as a monomial in all variables.
                if (isExpandedPolynomial(FuncConvert.FromFunc<Formula, bool>(f1 => isMonomial(f1)), f))
                {
                    return FSharpResult<Unit, FPNotSatisfiedReason>.NewOk(null);
                }
                else
                {
                    return FSharpResult<Unit, FPNotSatisfiedReason>.NewError(FPNotSatisfiedReason.NotExpandedPoly);
                }
            }
            else if (fp.IsIsExpandedPolynomialIn)
            {
                var x = ((FormulaProperty.IsExpandedPolynomialIn)fp).item;
                // Here terms need only be monomial in x, so coefficients such as (y + 1) are
                // allowed.
                if (isExpandedPolynomial(FuncConvert.FromFunc<Formula, bool>(f1 => isMonomialIn(x, f1)), f))
                {
                    return FSharpResult<Unit, FPNotSatisfiedReason>.NewOk(null);
                }
                else
                {
                    return FSharpResult<Unit, FPNotSatisfiedReason>.NewError(FPNotSatisfiedReason.NotExpandedPoly);
                }
            }
            else if (fp.IsEvaluatesTo)
            {
                // The first item is passed to eval in the inputs position, and the second is the
                // expected value, compared by Result.approx.
                var type = ((FormulaProperty.EvaluatesTo)fp).item2;
                var g = ((FormulaProperty.EvaluatesTo)fp).item1;
                var ans = Mathematics.SymbolicAlgebra.Evaluation.Formula.eval(g, f);
                if (ans.IsValueNone)
                {
                    return FSharpResult<Unit, FPNotSatisfiedReason>.NewError(FPNotSatisfiedReason.UnevaluateableFormula);
                }
                else
                {
                    var targetValue = ans.Item;
                    if (Result.approx(targetValue, type))
                    {
                        return FSharpResult<Unit, FPNotSatisfiedReason>.NewOk(null);
                    }
                    else
                    {
                        return FSharpResult<Unit, FPNotSatisfiedReason>.NewError(FPNotSatisfiedReason.WrongFormula);
                    }
                }
            }
            else if (fp.IsIsAFactorOf)
            {
                var b = ((FormulaProperty.IsAFactorOf)fp).item;
                // f is read as a polynomial in the variable stored in b; if it is not one, p is
                // null (F# None) and the property fails with NotAFactor.
                var p = Polynomial.FromFormula(b.var, f);
                // Polynomial.Divide receives b, f's polynomial and a light simplification
                // function. Success requires the division to return a result whose Item2 has no
                // coefficients, meaning degree -1, the zero polynomial.
                if (p != null &&
                    Polynomial.Divide(b, p.Value,
                        FuncConvert.FromFunc<Polynomial, FSharpValueOption<Polynomial>>(
                            poly => Simplification.Polynomial.simplify(SimplificationLevel.Light, poly)))
                        is { IsSome: true } division &&
                    division.Value.Item2.coefficients.Length - 1 == -1)
                {
                    return FSharpResult<Unit, FPNotSatisfiedReason>.NewOk(null);
                }
                else
                {
                    return FSharpResult<Unit, FPNotSatisfiedReason>.NewError(FPNotSatisfiedReason.NotAFactor);
                }
            }
            else if (fp.IsEqualUpToConstant)
            {
                // The difference must be probably constant across b's variables. Example: b = x^2
                // and f = x^2 + 5 differ by 5, which is constant in x, so the result is Ok.
                var b = ((FormulaProperty.EqualUpToConstant)fp)._g;
                var f2 = ListModule.OfSeq(b.Variables);
                if (Formulas.FormulaProperties.probablyConstant(f - b, f2, 0))
                {
                    return FSharpResult<Unit, FPNotSatisfiedReason>.NewOk(null);
                }
                else
                {
                    return FSharpResult<Unit, FPNotSatisfiedReason>.NewError(FPNotSatisfiedReason.WrongFormula);
                }
            }
            else if (fp.IsEqualUpToMultiplicativeConstant)
            {
                var b = ((FormulaProperty.EqualUpToMultiplicativeConstant)fp).item;
                var f2 = ListModule.OfSeq(b.Variables);
                // The same test uses the quotient f / b: f = 3*x^2 against b = x^2 gives 3, which
                // is constant in x.
                if (Formulas.FormulaProperties.probablyConstant(Formula.NewF2(Bivariate.Divide, f, b), f2, 0))
                {
                    return FSharpResult<Unit, FPNotSatisfiedReason>.NewOk(null);
                }
                else
                {
                    return FSharpResult<Unit, FPNotSatisfiedReason>.NewError(FPNotSatisfiedReason.WrongFormula);
                }
            }
            else if (fp.IsIsAdditiveClass)
            {
                var g = ((FormulaProperty.IsAdditiveClass)fp).item;
                return isAdditiveOrMultiplicativeClass(f, g, false);
            }
            else if (fp.IsIsMultiplicativeClass)
            {
                var g = ((FormulaProperty.IsMultiplicativeClass)fp).item;
                return isAdditiveOrMultiplicativeClass(f, g, true);
            }
            else if (fp.IsIsFactorizedPolynomial)
            {
                // The property's formula goes first and f goes second, so each of f's factors must
                // match a factor of the property's formula.
                var b = ((FormulaProperty.IsFactorizedPolynomial)fp)._f;
                if (isFactorizedPolynomial(b, f))
                {
                    return FSharpResult<Unit, FPNotSatisfiedReason>.NewOk(null);
                }
                else
                {
                    return FSharpResult<Unit, FPNotSatisfiedReason>.NewError(FPNotSatisfiedReason.NotFactorizedPoly);
                }
            }
            else if (fp.IsOuterForm)
            {
                var b = ((FormulaProperty.OuterForm)fp)._outerForm;
                var freeVarsInList = ((FormulaProperty.OuterForm)fp)._freeVars;
                // Each free variable is paired with None (null) before being passed to isOfForm.
                if (isOfForm(b, ImmArray.map(FuncConvert.FromFunc<char, Tuple<char, FSharpOption<Formula>>>(c => Tuple.Create(c, (FSharpOption<Formula>)null)), freeVarsInList), f))
                {
                    return FSharpResult<Unit, FPNotSatisfiedReason>.NewOk(null);
                }
                else
                {
                    return FSharpResult<Unit, FPNotSatisfiedReason>.NewError(FPNotSatisfiedReason.NotRightForm);
                }
            }
            else if (fp.IsOuterFormWithInnerEqualities)
            {
                var b = ((FormulaProperty.OuterFormWithInnerEqualities)fp)._outerForm;
                var freeVarsInDict = ((FormulaProperty.OuterFormWithInnerEqualities)fp)._innerVars;
                // Each variable is paired with Some(formula) instead of None, so it enters
                // isOfForm already carrying the given formula.
                if (isOfForm(b, ImmArray.map(FuncConvert.FromFunc<Tuple<char, Formula>, Tuple<char, FSharpOption<Formula>>>(tupledArg => Tuple.Create(tupledArg.Item1, FSharpOption<Formula>.Some(tupledArg.Item2))), freeVarsInDict), f))
                {
                    return FSharpResult<Unit, FPNotSatisfiedReason>.NewOk(null);
                }
                else
                {
                    return FSharpResult<Unit, FPNotSatisfiedReason>.NewError(FPNotSatisfiedReason.NotRightForm);
                }
            }
            else if (fp.IsEqualsGivenEquation)
            {
                var b = ((FormulaProperty.EqualsGivenEquation)fp).item1;
                var eq = ((FormulaProperty.EqualsGivenEquation)fp).item2;
                // Solves the equation over the complex numbers; the result is a list of (variable,
                // solutions) pairs, and only the first pair is used.
                var v = Solver.solve(Solver.RealOrComplex.Complex, eq);
                if (v.TailOrNull != null)
                {
                    var matchValue = v.HeadOrDefault;
                    var v1 = matchValue.Item1;
                    var listW = matchValue.Item2;
                    // Both formulas are compared after substituting each solution for the
                    // variable, and every solution must agree. A pair with an empty solution list
                    // passes, since ForAll of an empty list is true. Example: with x = 2 from the
                    // equation, the property formula x^2 and f = 4 compare as 4 and 4.
                    if (ListModule.ForAll(FuncConvert.FromFunc<Formula, bool>(w =>
                            {
                                var g1 = Mathematics.SymbolicAlgebra.Substitution.Formula.substitute(v1, w, b);
                                var h2 = Mathematics.SymbolicAlgebra.Substitution.Formula.substitute(v1, w, f);
                                var x2 = Equality.tryHybridEqualityTest(g1, h2);
                                return ValueOption.DefaultValue(false, x2);
                            }),
                            listW))
                    {
                        return FSharpResult<Unit, FPNotSatisfiedReason>.NewOk(null);
                    }
                    else { return FSharpResult<Unit, FPNotSatisfiedReason>.NewError(FPNotSatisfiedReason.WrongFormula); }
                }
                else
                {
                    if (ValueOption.DefaultValue(false, Equality.tryHybridEqualityTest(b, f)))
                    {
                        return FSharpResult<Unit, FPNotSatisfiedReason>.NewOk(null);
                    }
                    else
                    {
                        return FSharpResult<Unit, FPNotSatisfiedReason>.NewError(FPNotSatisfiedReason.WrongFormula);
                    }
                }
            }
            else if (fp.IsNot)
            {
                var propertyOfF = ((FormulaProperty.Not)fp).item;
                // The result flips: an inner Error becomes Ok, and an inner Ok becomes the generic
                // Incorrect, without any specific reason.
                var matchValue = isSatisfiedBy(f, propertyOfF);
                if (matchValue.IsError)
                {
                    return FSharpResult<Unit, FPNotSatisfiedReason>.NewOk(null);
                }
                else
                {
                    return FSharpResult<Unit, FPNotSatisfiedReason>.NewError(FPNotSatisfiedReason.Incorrect);
                }
            }
            else if (fp.IsAnd)
            {
                var listP = ((FormulaProperty.And)fp).item;
                // Every sub-property is checked without stopping at the first failure, and Choose
                // keeps the reason from each failing one, in order. No failures means Ok;
                // otherwise all reasons are returned together in Concat. An empty And list is
                // therefore Ok.
                var v = List.Choose(FuncConvert.FromFunc<FormulaProperty, FSharpOption<FPNotSatisfiedReason>>(a =>
                    {
                        var x = isSatisfiedBy(f, a);
                        if (x.IsError)
                        {
                            return FSharpOption<FPNotSatisfiedReason>.Some(x.ErrorValue);
                        }
                        else
                        {
                            return null;
                        }
                    }),
                    listP);
                if (v.TailOrNull == null)
                {
                    return FSharpResult<Unit, FPNotSatisfiedReason>.NewOk(null);
                }
                else
                {
                    return FSharpResult<Unit, FPNotSatisfiedReason>.NewError(FPNotSatisfiedReason.NewConcat(v));
                }
            }
            else if (fp.IsOr)
            {
                var listP = ((FormulaProperty.Or)fp).item;
                // Exists stops at the first sub-property that returns Ok. An empty Or list, or a
                // list where all fail, gives Incorrect, and the individual reasons are dropped.
                if (ListModule.Exists(FuncConvert.FromFunc<FormulaProperty, bool>(g =>
                        {
                            var x = isSatisfiedBy(f, g);
                            return x.IsOk;
                        }),
                        listP))
                {
                    return FSharpResult<Unit, FPNotSatisfiedReason>.NewOk(null);
                }
                else
                {
                    return FSharpResult<Unit, FPNotSatisfiedReason>.NewError(FPNotSatisfiedReason.Incorrect);
                }
            }
            else if (fp.IsUnspecified)
            {
                // Unspecified always passes, and Impossible below always fails, whatever f is.
                return FSharpResult<Unit, FPNotSatisfiedReason>.NewOk(null);
            }
            else if (fp.IsImpossible)
            {
                return FSharpResult<Unit, FPNotSatisfiedReason>.NewError(FPNotSatisfiedReason.NotPossible);
            }
            else if (fp.IsRepresentableAsNaturalNumber)
            {
                // f is evaluated without inputs; the property passes when AsMaybeInt accepts the
                // value, and otherwise gives IntegerRequired.
                var matchValue = Mathematics.SymbolicAlgebra.Evaluation.Formula.evalWithoutInputs.Invoke(f);
                if (matchValue.IsValueNone)
                {
                    return FSharpResult<Unit, FPNotSatisfiedReason>.NewError(FPNotSatisfiedReason.UnevaluateableFormula);
                }
                else
                {
                    var x = matchValue.Item;
                    var matchValue1 = ResultAPs.AsMaybeInt(x);
                    if (matchValue1 != null)
                    {
                        return FSharpResult<Unit, FPNotSatisfiedReason>.NewOk(null);
                    }
                    else
                    {
                        return FSharpResult<Unit, FPNotSatisfiedReason>.NewError(FPNotSatisfiedReason.IntegerRequired);
                    }
                }
            }
            else if (fp.IsRepresentableAsInRangeCco_O_Int)
            {
                var matchValue = Mathematics.SymbolicAlgebra.Evaluation.Formula.evalWithoutInputs.Invoke(f);
                if (matchValue.IsValueNone)
                {
                    return FSharpResult<Unit, FPNotSatisfiedReason>.NewError(FPNotSatisfiedReason.UnevaluateableFormula);
                }
                else
                {
                    var x = matchValue.Item;
                    var matchValue1 = ResultAPs.AsMaybeInt(x);
                    // Passes only when AsMaybeInt accepts the value and Numeric.isPrime also
                    // accepts it; any other value that can be evaluated gives PrimeRequired.
                    if (matchValue1 != null && Numeric.isPrime(matchValue1.Value))
                    {
                        return FSharpResult<Unit, FPNotSatisfiedReason>.NewOk(null);
                    }
                    else
                    {
                        return FSharpResult<Unit, FPNotSatisfiedReason>.NewError(FPNotSatisfiedReason.PrimeRequired);
                    }
                }
            }
            else if (fp.IsRepresentableAsPositiveInteger)
            {
                var matchValue = Mathematics.SymbolicAlgebra.Evaluation.Formula.evalWithoutInputs.Invoke(f);
                if (matchValue.IsValueNone)
                {
                    return FSharpResult<Unit, FPNotSatisfiedReason>.NewError(FPNotSatisfiedReason.UnevaluateableFormula);
                }
                else
                {
                    var x = matchValue.Item;
                    var matchValue1 = ResultAPs.AsMaybeInt(x);
                    // Passes only when Numeric.hasFactorOfOrder(2, n) holds for the integer value;
                    // otherwise the reason is SquareFactReq.
                    if (matchValue1 != null && Numeric.hasFactorOfOrder(2, matchValue1.Value))
                    {
                        return FSharpResult<Unit, FPNotSatisfiedReason>.NewOk(null);
                    }
                    else
                    {
                        return FSharpResult<Unit, FPNotSatisfiedReason>.NewError(FPNotSatisfiedReason.SquareFactReq);
                    }
                }
            }
            else if (fp.IsIsCoprimeTo)
            {
                // Both f and g must evaluate without inputs to values that AsMaybeInt accepts, and
                // their Numeric.gcd must be 1. A value that AsMaybeInt rejects also gives
                // ShouldBeCoprime.
                var g = ((FormulaProperty.IsCoprimeTo)fp).item;
                var matchValue = Mathematics.SymbolicAlgebra.Evaluation.Formula.evalWithoutInputs.Invoke(f);
                var matchValue1 = Mathematics.SymbolicAlgebra.Evaluation.Formula.evalWithoutInputs.Invoke(g);
                if (matchValue.IsValueSome && matchValue1.IsValueSome)
                {
                    var matchValue2 = ResultAPs.AsMaybeInt(matchValue.Item);
                    var matchValue3 = ResultAPs.AsMaybeInt(matchValue1.Item);
                    if (matchValue2 != null && matchValue3 != null)
                    {
                        var n = matchValue2.Value;
                        var m = matchValue3.Value;
                        if (Numeric.gcd(n, m) == 1)
                        {
                            return FSharpResult<Unit, FPNotSatisfiedReason>.NewOk(null);
                        }
                        else
                        {
                            return FSharpResult<Unit, FPNotSatisfiedReason>.NewError(FPNotSatisfiedReason.ShouldBeCoprime);
                        }
                    }
                    else
                    {
                        return FSharpResult<Unit, FPNotSatisfiedReason>.NewError(FPNotSatisfiedReason.ShouldBeCoprime);
                    }
                }
                else if (matchValue.IsValueNone)
                {
                    if (matchValue1.IsValueNone)
                    {
                        Log.Error("Unevaluatable formula " + (g).ToString());
                        return FSharpResult<Unit, FPNotSatisfiedReason>.NewError(FPNotSatisfiedReason.UnevaluateableFormula);
                    }
                    else
                    {
                        return FSharpResult<Unit, FPNotSatisfiedReason>.NewError(FPNotSatisfiedReason.UnevaluateableFormula);
                    }
                }
                else
                {
                    Log.Error("Unevaluatable formula " + (g).ToString());
                    return FSharpResult<Unit, FPNotSatisfiedReason>.NewError(FPNotSatisfiedReason.UnevaluateableFormula);
                }
            }
            else if (fp.IsSimplestForm)
            {
                // Complexity.IsNotSimplest decides; a true result fails with SimplestForm.
                if (Complexity.IsNotSimplest(f, null))
                {
                    return FSharpResult<Unit, FPNotSatisfiedReason>.NewError(FPNotSatisfiedReason.SimplestForm);
                }
                else
                {
                    return FSharpResult<Unit, FPNotSatisfiedReason>.NewOk(null);
                }
            }
            else if (fp.IsNonZero)
            {
                // NonZero is checked by CheckNonNegativeRatio, which accepts the rational shapes
                // described there.
                return CheckNonNegativeRatio(f, null);
            }
            else if (fp.IsIsPartialFractions)
            {
                var a = ((FormulaProperty.IsPartialFractions)fp)._var;
                // isPartialFractions takes the variable and returns a predicate, which is then
                // applied to f.
                if (isPartialFractions(a).Invoke(f))
                {
                    return FSharpResult<Unit, FPNotSatisfiedReason>.NewOk(null);
                }
                else
                {
                    return FSharpResult<Unit, FPNotSatisfiedReason>.NewError(FPNotSatisfiedReason.PartialFractions);
                }
            }
            else
            {
                // Every case not matched above is treated as OfForm; if fp were any other case,
                // the cast would throw InvalidCastException.
                var ff = ((FormulaProperty.OfForm)fp).item;
                return fFormIsSatisfiedBy(f, ff);
            }
        }

        /// <summary>
        /// Checks an FForm shape. The Integer case needs f to be a single constant that AsMaybeInt
        /// accepts. The Minus case needs f to be a sum of exactly two terms whose second term is a
        /// negative constant or a negation. The first term is then checked against the first
        /// property, and the negated second term, turned positive, against the other property.
        /// Example: x - 3 stored as Sum[x, -3] checks x against firstProp and 3 against otherProp.
        /// Any other shape gives NotRightForm.
        /// </summary>
        internal static FSharpResult<Unit, FPNotSatisfiedReason> fFormIsSatisfiedBy(Formula f, FForm ff)
        {
            if (ff is FForm.IntegerCase)
            {
                if (f.IsResult && ResultAPs.AsMaybeInt(((Formula.Result)f).item) != null)
                {
                    return FSharpResult<Unit, FPNotSatisfiedReason>.NewOk(null);
                }
                else
                {
                    return FSharpResult<Unit, FPNotSatisfiedReason>.NewError(FPNotSatisfiedReason.NotRightForm);
                }
            }
            else
            {
                var otherProp = ((FForm.Minus)ff).item2;
                var firstProp = ((FForm.Minus)ff).item1;
                var isOfForm = f;
                if (isOfForm.IsSum)
                {
                    var isOfForm1 = (Formula.Sum)isOfForm;
                    // These nested tail checks require exactly two terms: the list is non-empty,
                    // has a second element, and has nothing after it.
                    if (isOfForm1.item.TailOrNull != null)
                    {
                        var isOfForm3 = isOfForm1.item;
                        if (isOfForm3.TailOrNull.TailOrNull != null)
                        {
                            var isOfForm4 = isOfForm3.TailOrNull;
                            if (isOfForm4.TailOrNull.TailOrNull == null)
                            {
                                var f2 = isOfForm4.HeadOrDefault;
                                var f1 = isOfForm3.HeadOrDefault;
                                FSharpValueOption<Formula> matchValue;
                                if (f2.IsResult && ((Formula.Result)f2).item.IsNegative)
                                {
                                    // A negative constant is turned into its positive counterpart,
                                    // so otherProp sees the magnitude; for example, -3 becomes 3.
                                    matchValue = FSharpValueOption<Formula>.NewValueSome(Formula.NewResult(-((Formula.Result)f2).item));
                                }
                                else
                                {
                                    if (f2.IsUnaryFormula &&
                                        ((Formula.UnaryFormula)f2).item1 == Univariate.Neg)
                                    {
                                        // For a negation, the operand itself is passed on, so x -
                                        // y stored as Sum[x, Neg(y)] checks y.
                                        var x = ((Formula.UnaryFormula)f2).item2;
                                        matchValue = FSharpValueOption<Formula>.NewValueSome(x);
                                    }
                                    else { matchValue = FSharpValueOption<Formula>.ValueNone; }
                                }

                                if (matchValue.IsValueNone)
                                {
                                    return FSharpResult<Unit, FPNotSatisfiedReason>.NewError(FPNotSatisfiedReason.NotRightForm);
                                }
                                else
                                {
                                    var y = matchValue.Item;
                                    // Both parts are always evaluated; when both fail, the first
                                    // term's reason wins.
                                    var c = isSatisfiedBy(f1, firstProp);
                                    var c2 = isSatisfiedBy(y, otherProp);
                                    if (c.IsError)
                                    {
                                        return FSharpResult<Unit, FPNotSatisfiedReason>.NewError(c.ErrorValue);
                                    }
                                    else if (c2.IsError)
                                    {
                                        return FSharpResult<Unit, FPNotSatisfiedReason>.NewError(c2.ErrorValue);
                                    }
                                    else
                                    {
                                        return FSharpResult<Unit, FPNotSatisfiedReason>.NewOk(null);
                                    }
                                }
                            }
                        }
                    }
                }

                // Reached by any sum that does not have exactly two terms, by such a sum whose
                // second term is neither a negative constant nor a negation, and by any formula
                // that is not a sum.
                return FSharpResult<Unit, FPNotSatisfiedReason>.NewError(FPNotSatisfiedReason.NotRightForm);
            }
        }
    }
}
