/*
 * Solves equations symbolically for a single-character variable and compares two equations by
 * their solution sets. solve calls solveEqForVar once per variable. Each call fully simplifies the
 * equation, then EquationSolver either isolates the variable by undoing outer operations (root,
 * SolveInverse, InverseWithSteps) or reduces the equation to a polynomial whose roots PolyRoot
 * finds up to degree two. Results are F# value options: ValueNone means no root list could be
 * produced, while an empty list means the code found no roots. equationEquivalence solves both
 * equations for the same variable and pairs their roots by bipartite matching; when that is
 * impossible it falls back to substituting the first equation's roots into the second. The nested
 * sealed classes are the function objects handed to the F# list and option helpers.
 */
using System;
using System.Collections.Immutable;
using Formulas;
using Mathematics.Results;

namespace Mathematics.SymbolicAlgebra
{
    public static partial class Solver
    {
        /// <summary>
        /// Returns the formula that undoes u applied to the value f, so that u(z) = f becomes z =
        /// result. For example, Sin gives Asin(f) and Sqrt gives f squared. Cases that return
        /// ValueNone have no inverse here, and InverseWithSteps stops peeling when it meets them. A
        /// Univariate value outside every listed case throws a match failure.
        /// </summary>
        internal static Microsoft.FSharp.Core.FSharpValueOption<Formula> inverseUnivariate(Univariate u, Formula f)
        {
            switch (u)
            {
                case Univariate.Log: return Microsoft.FSharp.Core.FSharpValueOption<Formula>.NewValueSome(Formula.NewF1(Univariate.Exp, f));
                case Univariate.Exp: return Microsoft.FSharp.Core.FSharpValueOption<Formula>.NewValueSome(Formula.NewF1(Univariate.Log, f));
                // Both square-root kinds are undone by squaring the right side.
                case Univariate.Sqrt:
                case Univariate.ComplexSqrt: return Microsoft.FSharp.Core.FSharpValueOption<Formula>.NewValueSome(Formula.Pow(f, 2));
                // Negation is its own inverse, so Neg(z) = f gives z = Neg(f).
                case Univariate.Neg: return Microsoft.FSharp.Core.FSharpValueOption<Formula>.NewValueSome(Formula.NewF1(Univariate.Neg, f));
                case Univariate.Abs:
                case Univariate.Fact:
                case Univariate.Floor:
                case Univariate.Indicator:
                case Univariate.Sign:
                case Univariate.RealPart:
                case Univariate.ImaginaryPart:
                // No inverse is built for these functions; InverseWithSteps then returns its
                // current state unchanged.
                case Univariate.Ceiling: return Microsoft.FSharp.Core.FSharpValueOption<Formula>.ValueNone;
                case Univariate.Sin: return Microsoft.FSharp.Core.FSharpValueOption<Formula>.NewValueSome(Formula.NewF1(Univariate.Asin, f));
                case Univariate.Cos: return Microsoft.FSharp.Core.FSharpValueOption<Formula>.NewValueSome(Formula.NewF1(Univariate.Acos, f));
                case Univariate.Tan: return Microsoft.FSharp.Core.FSharpValueOption<Formula>.NewValueSome(Formula.NewF1(Univariate.Atan, f));
                case Univariate.Asin: return Microsoft.FSharp.Core.FSharpValueOption<Formula>.NewValueSome(Formula.NewF1(Univariate.Sin, f));
                case Univariate.Acos: return Microsoft.FSharp.Core.FSharpValueOption<Formula>.NewValueSome(Formula.NewF1(Univariate.Cos, f));
                case Univariate.Atan: return Microsoft.FSharp.Core.FSharpValueOption<Formula>.NewValueSome(Formula.NewF1(Univariate.Tan, f));
                // The reciprocal functions are inverted through 1 / f: Csc(z) = f gives z = Asin(1
                // / f), and Sec and Cot follow the same pattern with Acos and Atan.
                case Univariate.Csc: return Microsoft.FSharp.Core.FSharpValueOption<Formula>.NewValueSome(Formula.NewF1(Univariate.Asin, 1 / f));
                case Univariate.Sec: return Microsoft.FSharp.Core.FSharpValueOption<Formula>.NewValueSome(Formula.NewF1(Univariate.Acos, 1 / f));
                case Univariate.Cot: return Microsoft.FSharp.Core.FSharpValueOption<Formula>.NewValueSome(Formula.NewF1(Univariate.Atan, 1 / f));
                case Univariate.Sinh: return Microsoft.FSharp.Core.FSharpValueOption<Formula>.NewValueSome(Formula.NewF1(Univariate.Asinh, f));
                case Univariate.Cosh: return Microsoft.FSharp.Core.FSharpValueOption<Formula>.NewValueSome(Formula.NewF1(Univariate.Acosh, f));
                case Univariate.Tanh: return Microsoft.FSharp.Core.FSharpValueOption<Formula>.NewValueSome(Formula.NewF1(Univariate.Atanh, f));
                // Erf is given no inverse either.
                case Univariate.Erf: return Microsoft.FSharp.Core.FSharpValueOption<Formula>.ValueNone;
                // Identity leaves the right side as it is.
                case Univariate.Identity: return Microsoft.FSharp.Core.FSharpValueOption<Formula>.NewValueSome(f);
                case Univariate.Acosh: return Microsoft.FSharp.Core.FSharpValueOption<Formula>.NewValueSome(Formula.NewF1(Univariate.Cosh, f));
                case Univariate.Asinh: return Microsoft.FSharp.Core.FSharpValueOption<Formula>.NewValueSome(Formula.NewF1(Univariate.Sinh, f));
                case Univariate.Atanh: return Microsoft.FSharp.Core.FSharpValueOption<Formula>.NewValueSome(Formula.NewF1(Univariate.Tanh, f));
                default: throw new Microsoft.FSharp.Core.MatchFailureException("D:\\a\\1\\s\\Mathematics\\SymbolicAlgebra\\Solver.fs", 13, 10);
            }
        }

        /// <summary>
        /// Selects the root domain. Of the code here, only QuadraticRoots reads it: under Real, a
        /// negative numeric discriminant yields no roots.
        /// </summary>
        public enum RealOrComplex
        {
            Real,
            Complex
        }
        /// <summary>
        /// Finds the roots of p by its coefficient count, where coefficients[i] multiplies x to the
        /// power i, so a length of 3 means a quadratic. Constants and linear polynomials are
        /// handled directly and quadratics use the quadratic formula. An empty array, or four or
        /// more coefficients, yields ValueNone. The returned roots are left unsimplified; the
        /// callers in this file pass them through simplifyRoots.
        /// </summary>
        internal static Microsoft.FSharp.Core.FSharpValueOption<Microsoft.FSharp.Collections.FSharpList<Formula>> PolyRoot(RealOrComplex roc, Polynomial p)
        {
            var a = p.coefficients;
            // a and b are the same coefficient array; b only selects the case.
            var b = p.coefficients;
            switch (b.Length)
            {
                case 0: return Microsoft.FSharp.Core.FSharpValueOption<Microsoft.FSharp.Collections.FSharpList<Formula>>.ValueNone;
                // Constant polynomial. If the fully simplified constant is a Result for which
                // AsMaybeZero returns non-null, the answer is ValueNone. If simplification fails,
                // it is also ValueNone. Any other constant, symbolic ones included, gives an empty
                // root list.
                case 1:
                    {
                        var constant = Simplification.Simplify.simplify(Simplification.SimplificationLevel.Full, a[0]);
                        if (constant.IsSome && constant.Item is Formula.Result constantResult && ResultAPs.AsMaybeZero(constantResult.item) != null)
                        {
                            return Microsoft.FSharp.Core.FSharpValueOption<Microsoft.FSharp.Collections.FSharpList<Formula>>.ValueNone;
                        }
                        if (constant.IsNone) return Microsoft.FSharp.Core.FSharpValueOption<Microsoft.FSharp.Collections.FSharpList<Formula>>.ValueNone;
                        return Microsoft.FSharp.Core.FSharpValueOption<Microsoft.FSharp.Collections.FSharpList<Formula>>.NewValueSome(Microsoft.FSharp.Collections.FSharpList<Formula>.Empty);
                    }
                // Linear polynomial a0 + a1·x has the root −a0 / a1. For 3 + 2x that is Divide(Neg
                // 3, 2). A slope for which AsMaybeZero returns non-null gives an empty list
                // instead of being divided by.
                case 2:
                    {
                        var p2 = Simplification.Simplify.simplify(Simplification.SimplificationLevel.Full, a[1]);
                        if (p2.IsSome && p2.Item is Formula.Result slopeResult && ResultAPs.AsMaybeZero(slopeResult.item) != null)
                        {
                            return Microsoft.FSharp.Core.FSharpValueOption<Microsoft.FSharp.Collections.FSharpList<Formula>>.NewValueSome(Microsoft.FSharp.Collections.FSharpList<Formula>.Empty);
                        }
                        if (p2.IsNone) return Microsoft.FSharp.Core.FSharpValueOption<Microsoft.FSharp.Collections.FSharpList<Formula>>.ValueNone;
                        var value = p2.Item;
                        // Only the slope is simplified; a0 is used as given and the quotient stays
                        // unsimplified.
                        var p3 = Formula.NewF2(Bivariate.Divide, Formula.NewF1(Univariate.Neg, a[0]), value);
                        return Microsoft.FSharp.Core.FSharpValueOption<Microsoft.FSharp.Collections.FSharpList<Formula>>.NewValueSome(Microsoft.FSharp.Collections.FSharpList<Formula>.Cons(p3, Microsoft.FSharp.Collections.FSharpList<Formula>.Empty));
                    }
                // Quadratic a0 + a1·x + a2·x². For x² − 3x + 2 the coefficients are [2, −3, 1],
                // the discriminant is 9 − 8 = 1, and QuadraticRoots builds (3 ± √1)/2, which
                // simplifies to 2 and 1.
                case 3:
                    {
                        var c = a[2];
                        var b2 = a[1];
                        var a2 = a[0];
                        var pf = new QuadraticRoots(roc, c, b2);
                        var squared = Formula.Pow(b2, 2);
                        var fourAC = 4 * c * a2;
                        // The discriminant a1² − 4·a2·a0 is fully simplified before QuadraticRoots
                        // sees it; if that fails, the whole result is ValueNone.
                        return Microsoft.FSharp.Core.ValueOption.Map(pf, Simplification.Simplify.simplify(Simplification.SimplificationLevel.Full, squared - fourAC));
                    }
                // Cubic and quartic polynomials are not solved here.
                case 4:
                case 5: return Microsoft.FSharp.Core.FSharpValueOption<Microsoft.FSharp.Collections.FSharpList<Formula>>.ValueNone;
                default: return Microsoft.FSharp.Core.FSharpValueOption<Microsoft.FSharp.Collections.FSharpList<Formula>>.ValueNone;
            }
        }

        /// <summary>
        /// Solves p after dividing out the lowest power of x. It finds the first coefficient not
        /// structurally equal to the rational 0, divides by x to that power and puts a single 0
        /// root in front of the quotient's roots. For x³ − x² the coefficients are [0, 0, −1, 1],
        /// so the index is 2; the quotient x − 1 gives root 1 and the result is [0, 1]. Zero is
        /// listed once whatever its multiplicity, and a cubic can be solved this way when the
        /// quotient has at most three coefficients.
        /// </summary>
        internal static Microsoft.FSharp.Core.FSharpValueOption<Microsoft.FSharp.Collections.FSharpList<Formula>> polyRootWithSimpleFactors(RealOrComplex roc, Polynomial p)
        {
            // Full simplification comes first, so coefficients that reduce to zero appear as the
            // rational 0 that DiffersFrom compares against. A failure here gives ValueNone.
            var matchValue1 = global::Simplification.Polynomial.simplify(Simplification.SimplificationLevel.Full, p);
            if (matchValue1.IsNone)
            {
                return Microsoft.FSharp.Core.FSharpValueOption<Microsoft.FSharp.Collections.FSharpList<Formula>>.ValueNone;
            }
            var q = matchValue1.Item;
            var a = q.coefficients;
            var index = Microsoft.FSharp.Collections.SeqModule.TryFindIndex(new DiffersFrom(Formula.NewResult(Result.NewRA(new Rational(0, 1)))), a);
            // A null index is F# None: no coefficient differs from 0, and control falls through to
            // the final ValueNone.
            if (index != null)
            {
                var firstNonZero = index.Value;
                switch (firstNonZero)
                {
                    // With a nonzero constant term there is no x factor to remove.
                    case 0:
                        return PolyRoot(roc, q);
                    default:
                        var i = firstNonZero;
                        // The divisor is the monomial 1·x^i, and the division simplifies lightly
                        // through PolynomialSimplifier. The first component of the division result
                        // is taken as the quotient.
                        var matchValue = Polynomial.Divide(q, Polynomial.Monomial(q.var, Formula.NewResult(Result.NewRA(new Rational(1, 1))), i), PolynomialSimplifier.Shared);
                        if (matchValue.IsNone)
                        {
                            return Microsoft.FSharp.Core.FSharpValueOption<Microsoft.FSharp.Collections.FSharpList<Formula>>.ValueNone;
                        }
                        var q_ = matchValue.Item.Item1;
                        var matchValue_1 = PolyRoot(roc, q_);
                        if (matchValue_1.IsNone)
                        {
                            return Microsoft.FSharp.Core.FSharpValueOption<Microsoft.FSharp.Collections.FSharpList<Formula>>.ValueNone;
                        }
                        var ls = matchValue_1.Item;
                        // The divided-out x^i contributes the root 0, placed ahead of the
                        // quotient's roots.
                        return Microsoft.FSharp.Core.FSharpValueOption<Microsoft.FSharp.Collections.FSharpList<Formula>>.NewValueSome(Microsoft.FSharp.Collections.FSharpList<Formula>.Cons(Formula.NewResult(Result.NewRA(new Rational(0, 1))), ls));
                }
            }
            // Reached when every coefficient is exactly the rational 0 or there are none; no root
            // list is given.
            return Microsoft.FSharp.Core.FSharpValueOption<Microsoft.FSharp.Collections.FSharpList<Formula>>.ValueNone;
        }

        /// <summary>
        /// Builds y / x, but turns division by a power with a negative numeric exponent into
        /// multiplication. For example, y / b^(−1) becomes y·b and y / b^(−3) becomes y·b^3. Any
        /// other x, including a power whose exponent is symbolic or not negative, produces a plain
        /// Divide node. The sign test reads the exponent through ToFloat.
        /// </summary>
        public static Formula simplifyingDivide(Formula y, Formula x)
        {
            if (x is Formula.BinaryFormula p && p.item1 == Bivariate.Power && p.item3 is Formula.Result r)
            {
                var b = p.item2;
                var e = r.item;
                if (e.ToFloat == -1d)
                {
                    return y * b;
                }
                if (e.ToFloat < 0d)
                {
                    var e2 = Formula.NewF2(Bivariate.Power, b, Formula.NewResult(-e));
                    return y * e2;
                }
            }
            return Formula.NewF2(Bivariate.Divide, y, x);
        }

        /// <summary>
        /// Isolates x in the equation fx = y by repeatedly removing the outermost operation of fx
        /// and applying its inverse to y. Each step is rendered with teX and appended to prevSteps.
        /// The result is (remaining fx, transformed y, solved, steps). For Sin around the product
        /// of 2 and x, one pass gives the product = Asin(y), the next gives x = Asin(y) / 2, and
        /// the third sets the flag. At the first shape it cannot invert, it stops and returns the
        /// current state with solved false.
        /// </summary>
        internal static Tuple<Formula, Formula, bool, Microsoft.FSharp.Collections.FSharpList<string>> InverseWithSteps(char
                                      x, 
                                      Microsoft.FSharp.Core.FSharpFunc<Formula, string> teX, 
                                      Formula y, 
                                      Formula fx, 
                                      Microsoft.FSharp.Collections.FSharpList<string> prevSteps)
        {
            while (true)
            {
                // This is the state returned whenever fx cannot be inverted further; it carries
                // the steps gathered so far.
                var unchanged = new Tuple<Formula, Formula, bool, Microsoft.FSharp.Collections.FSharpList<string>>(fx, y, false, prevSteps);
                Formula next;
                Formula nextY;
                string step;
                if (fx is Formula.UnaryFormula unary)
                {
                    // A unary function is undone through inverseUnivariate; when that has no
                    // inverse, the loop stops.
                    var inverted = inverseUnivariate(unary.item1, y);
                    if (inverted.IsNone)
                    {
                        return unchanged;
                    }
                    next = unary.item2;
                    nextY = inverted.Item;
                    step = string.Concat(teX.Invoke(next), " = ", teX.Invoke(nextY));
                }
                else if (fx is Formula.BinaryFormula binary)
                {
                    // x must appear on exactly one side of the fraction. When only the numerator
                    // holds it, n/d = y becomes n = y·d; when only the denominator does, d = n /
                    // y. When x is on both sides or neither, the loop stops.
                    if (binary.item1 == Bivariate.Divide)
                    {
                        var numerator = binary.item2;
                        var denominator = binary.item3;
                        bool inNumerator = numerator.Variables.Contains(x);
                        bool inDenominator = denominator.Variables.Contains(x);
                        if (inNumerator && !inDenominator)
                        {
                            next = numerator;
                            nextY = y * denominator;
                            step = string.Concat(teX.Invoke(next), "=", teX.Invoke(nextY));
                        }
                        else if (!inNumerator && inDenominator)
                        {
                            next = denominator;
                            nextY = Formula.NewF2(Bivariate.Divide, numerator, y);
                            step = string.Concat(teX.Invoke(next), "=", teX.Invoke(nextY));
                        }
                        else
                        {
                            return unchanged;
                        }
                    }
                    else if (binary.item1 == Bivariate.Power)
                    {
                        // When the base's Tag is 3, the exponent becomes the new target and y is
                        // replaced by Log(y).
                        if (binary.item2.Tag == 3)
                        {
                            next = binary.item3;
                            nextY = Formula.NewF1(Univariate.Log, y);
                            step = string.Concat(teX.Invoke(next), " = ", teX.Invoke(nextY));
                        }
                        else if (binary.item3 is Formula.Result exponent
                                 && exponent.item is Result.RationalCase rationalExponent
                                 && rationalExponent.item.Denominator == 1
                                 && rationalExponent.item.Numerator % 2 == 1)
                        {
                            // Integer exponents with an odd numerator are undone by the reciprocal
                            // power: b^3 = 8 becomes b = 8^(1/3). Under the C# remainder a
                            // negative odd numerator gives −1, so those exponents, like even ones,
                            // reach the unchanged branch.
                            next = binary.item2;
                            nextY = Formula.NewF2(Bivariate.Power, y, Formula.NewResult(Result.NewRA(new Rational(1, rationalExponent.item.Numerator))));
                            step = string.Concat(teX.Invoke(next), " = ", teX.Invoke(nextY));
                        }
                        else
                        {
                            return unchanged;
                        }
                    }
                    else if (binary.item1 == Bivariate.LogBase)
                    {
                        // item3 is the base and item2 the argument, so the argument is isolated as
                        // base^y. When x occurs inside the base, the code throws rather than
                        // returning unchanged.
                        var logBase = binary.item3;
                        if (logBase.Variables.Contains(x))
                        {
                            throw new Exception("solving for variable inside base not implemented");
                        }
                        next = binary.item2;
                        nextY = Formula.NewF2(Bivariate.Power, logBase, y);
                        step = string.Concat(teX.Invoke(next), " = ", teX.Invoke(nextY));
                    }
                    else
                    {
                        return unchanged;
                    }
                }
                else if (fx is Formula.Product product)
                {
                    // Factors are split by whether they mention x. If none do, there is nothing to
                    // isolate. If two or more do, the loop ends without recording a step: it
                    // returns the product of the x factors against y divided by the other factors,
                    // with solved false.
                    var partitioned = Microsoft.FSharp.Collections.ListModule.Partition(new ProductHasVariable(x), product.item);
                    var withVariable = partitioned.Item1;
                    var withoutVariable = partitioned.Item2;
                    if (withVariable.IsEmpty)
                    {
                        return unchanged;
                    }
                    if (!withVariable.Tail.IsEmpty)
                    {
                        return new Tuple<Formula, Formula, bool, Microsoft.FSharp.Collections.FSharpList<string>>(Formula.NewProduct(withVariable), simplifyingDivide(y, Formula.NewProduct(withoutVariable)), false, prevSteps);
                    }
                    // Exactly one factor holds x, so y is divided by the rest: 3·x = y gives x = y
                    // / 3. Divisors that are powers with negative exponents become products
                    // through simplifyingDivide.
                    next = withVariable.Head;
                    if (withoutVariable.IsEmpty)
                    {
                        nextY = y;
                    }
                    else if (withoutVariable.Tail.IsEmpty)
                    {
                        nextY = simplifyingDivide(y, withoutVariable.Head);
                    }
                    else
                    {
                        nextY = simplifyingDivide(y, Formula.NewProduct(withoutVariable));
                    }
                    // This step string puts nextY on the left, the reverse of the unary, quotient
                    // and power branches.
                    step = string.Concat(teX.Invoke(nextY), "=", teX.Invoke(next));
                }
                else if (fx is Formula.Sum sum)
                {
                    // Exactly one term may contain x; it is isolated by subtracting the other
                    // terms from y, so x + 2 + a = y gives x = y − (2 + a). If no term or several
                    // terms hold x, the loop stops.
                    var partitioned = Microsoft.FSharp.Collections.ListModule.Partition(new SumHasVariable(x), sum.item);
                    var withVariable = partitioned.Item1;
                    var withoutVariable = partitioned.Item2;
                    if (withVariable.IsEmpty || !withVariable.Tail.IsEmpty)
                    {
                        return unchanged;
                    }
                    next = withVariable.Head;
                    if (withoutVariable.IsEmpty)
                    {
                        nextY = y;
                    }
                    else if (withoutVariable.Tail.IsEmpty)
                    {
                        nextY = y - withoutVariable.Head;
                    }
                    else
                    {
                        nextY = y - Formula.NewSum(withoutVariable);
                    }
                    step = string.Concat(teX.Invoke(nextY), "=", teX.Invoke(next));
                }
                else if (fx.Equals(Formula.NewVar(x), Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer))
                {
                    // Only an fx structurally equal to the variable x counts as solved; this is
                    // the one place the flag becomes true.
                    return new Tuple<Formula, Formula, bool, Microsoft.FSharp.Collections.FSharpList<string>>(fx, y, true, prevSteps);
                }
                else
                {
                    // Constants, other variables and any node kind not handled above end the loop.
                    return unchanged;
                }

                // Appending keeps the steps in the order they were taken; each append copies the
                // existing F# list.
                prevSteps = Microsoft.FSharp.Collections.ListModule.Append(prevSteps, Microsoft.FSharp.Collections.FSharpList<string>.Cons(step, Microsoft.FSharp.Collections.FSharpList<string>.Empty));
                // fx and y are the loop state, so the next pass inspects the inner formula against
                // the transformed right side.
                fx = next;
                y = nextY;
            }
        }

        /// <summary>
        /// Simplifies each root at level sl when a list is present and drops any root whose
        /// simplification fails; ValueNone passes through unchanged.
        /// </summary>
        internal static Microsoft.FSharp.Core.FSharpValueOption<Microsoft.FSharp.Collections.FSharpList<Formula>>
            simplifyRoots(Simplification.SimplificationLevel sl, 
             Microsoft.FSharp.Core.FSharpValueOption<Microsoft.FSharp.Collections.FSharpList<Formula>> lOpt)
        {
            return Microsoft.FSharp.Core.ValueOption.Map(new SimplifyRootLists(
                                     sl), lOpt);
        }

        /// <summary>
        /// Solves fx = y for x. inverse peels fx and returns (remaining formula, new right side,
        /// solved). When solved is true, the lightly simplified right side is the only root.
        /// Otherwise the right side becomes a constant polynomial ps. The remaining formula, read
        /// as a polynomial r or as a rational function n/d, yields r − ps = 0 or n − ps·d = 0 for
        /// polyRootWithSimpleFactors. If the right side fails to simplify, or the remainder is
        /// neither form, the result is ValueNone.
        /// </summary>
        internal static Microsoft.FSharp.Core.FSharpValueOption<Microsoft.FSharp.Collections.FSharpList<Formula>> SolveInverse(RealOrComplex roc, 
                                                 char x, 
                                                 Formula fx, 
                                                 Formula y, 
                                                 Microsoft.FSharp.Core.Unit unitVar)
        {
            var matchValue = inverse(x, y, fx);
            var newValue = matchValue.Item2;
            var item3 = matchValue.Item3;
            var item1 = matchValue.Item1;
            if (item3)
            {
                // A failed light simplification turns the single root into ValueNone.
                return Microsoft.FSharp.Core.ValueOption.Map(SingletonList.Shared, 
                               Simplification.Simplify.simplify(Simplification.SimplificationLevel.Light, 
                                 newValue));
            }
            else
            {
                var r2 = Simplification.Simplify.simplify(Simplification.SimplificationLevel.Light, 
                                   newValue);
                if (r2.IsSome)
                {
                    var r2_ = r2.Item;
                    // A one-coefficient polynomial, holding the transformed right side as a
                    // constant in x.
                    var ps = new Polynomial(x, ImmutableArray.Create(r2_));
                    var r1 = Polynomial.FromFormula(x, item1);
                    if (r1 != null)
                    {
                        var r1_ = r1.Value;
                        var matchValue_3 = simplifyRoots(Simplification.SimplificationLevel.Light, 
                                             polyRootWithSimpleFactors(roc, 
                                               r1_ - ps));
                        return matchValue_3;
                    }
                    else
                    {
                        var rationalOpt = RationalFunction.OfFormula(x, item1);
                        if (rationalOpt != null)
                        {
                            var rational = rationalOpt.Value;
                            var numerator = rational.numerator;
                            var denominator = rational.denominator;
                            // Multiplying by the denominator clears the fraction, so n/d = c
                            // becomes n − c·d = 0.
                            var scaled = ps * denominator;
                            var difference = numerator - scaled;
                            var matchValue_2 = polyRootWithSimpleFactors(roc, difference);
                            return simplifyRoots(Simplification.SimplificationLevel.Light, matchValue_2);
                        }
                        else
                        {
                            return Microsoft.FSharp.Core.FSharpValueOption<Microsoft.FSharp.Collections.FSharpList<Formula>>.ValueNone;
                        }
                    }
                }
                else
                {
                    return Microsoft.FSharp.Core.FSharpValueOption<Microsoft.FSharp.Collections.FSharpList<Formula>>.ValueNone;
                }
            }
        }

        /// <summary>
        /// Entry point for solving fx = y. A quotient set equal to the exact rational 0 is reduced
        /// to its numerator, so (x − 1)/(x + 2) = 0 is solved as x − 1 = 0; the recursion repeats
        /// if the numerator is itself a quotient. Everything else goes to SolveInverse.
        /// </summary>
        public static Microsoft.FSharp.Core.FSharpValueOption<Microsoft.FSharp.Collections.FSharpList<Formula>> root(RealOrComplex roc,
                                   char x,
                                   Formula fx, 
                                   Formula y)
        {
            if (fx is Formula.BinaryFormula p && p.item1 == Bivariate.Divide)
            {
                // Only a y structurally equal to the rational 0 takes this path; a zero written in
                // another form goes to SolveInverse with the whole quotient.
                if (y.Equals(Formula.NewResult(Result.NewRA(new Rational(0, 1))), Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer))
                {
                    var b = p.item2;
                    return root(roc, x, b, Formula.NewResult(Result.NewRA(new Rational(0, 1))));
                }
            }
            return SolveInverse(roc, x, fx, y, null);
        }

        /// <summary>
        /// Pushes a leading −1 factor into the sum that follows it: the product [−1; a + b; c]
        /// becomes (−1·a + −1·b)·c. The match requires −1 as the first factor and a Sum as the
        /// second, and the sum's terms are not visited further. Other products and sums are
        /// rewritten recursively, factor by factor or term by term; any other formula is returned
        /// as is.
        /// </summary>
        internal static Formula bringNegativesIntoSum(Formula formula)
        {
            if (formula is Formula.Product product
                && !product.item.IsEmpty
                && product.item.Head is Formula.Result result
                && result.item is Result.RationalCase ra
                && !product.item.Tail.IsEmpty
                && product.item.Tail.Head is Formula.Sum sum
                && ra.item.Equals(new Rational(-1, 1), Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer))
            {
                var l1 = product.item.Tail.Tail;
                var l2 = sum.item;
                // Each term of the sum is multiplied by −1, and the factors after the sum stay as
                // a product.
                return Formula.NewSum(Microsoft.FSharp.Collections.ListModule.Map(Negate.Shared, l2)) * Formula.NewProduct(l1);
            }

            // Recurses through every factor so that nested −1·sum patterns are also rewritten.
            if (formula is Formula.Product product1)
            {
                var l = product1.item;
                return Formula.NewProduct(Microsoft.FSharp.Collections.ListModule.Map(ProductNegativeMapper.Shared, l));
            }

            // Recurses through every term of a sum.
            if (formula is Formula.Sum sum1)
            {
                var l = sum1.item;
                return Formula.NewSum(Microsoft.FSharp.Collections.ListModule.Map(SumNegativeMapper.Shared, l));
            }

            return formula;
        }

        /// <summary>
        /// Fully simplifies f, flattens nested sums one level with FlattenSums, then fully
        /// simplifies again. A failure at either simplification gives ValueNone.
        /// </summary>
        internal static Microsoft.FSharp.Core.FSharpValueOption<Formula> simplifyExt(Formula f)
        {
            Microsoft.FSharp.Core.FSharpFunc<Formula, Formula> matchValue = FlattenSums.Shared;
            return Microsoft.FSharp.Core.ValueOption.Bind(SimplifyFull.Shared, 
                                  Microsoft.FSharp.Core.ValueOption.Map(matchValue, 
                                    Simplification.Simplify.simplify(
                                      Simplification.SimplificationLevel.Full, 
                                      f)));
        }

        /// <summary>
        /// Fully simplifies eq and, if that succeeds, hands it to EquationSolver for variable x; a
        /// failed simplification yields ValueNone.
        /// </summary>
        public static Microsoft.FSharp.Core.FSharpValueOption<Microsoft.FSharp.Collections.FSharpList<Formula>> solveEqForVar(RealOrComplex roc, 
                                                char x, 
                                                Equation eq)
        {
            return Microsoft.FSharp.Core.ValueOption.Bind(new EquationSolver(roc, x), 
                global::Simplification.Equation.simplify(Simplification.SimplificationLevel.Full, eq));
        }

        /// <summary>
        /// Tries each variable of eq in the order eq.Variables yields them and keeps only those for
        /// which solveEqForVar produced a list, paired with their roots. A variable with an empty
        /// root list is kept; one with ValueNone is dropped.
        /// </summary>
        public static Microsoft.FSharp.Collections.FSharpList<Tuple<char, 
                               Microsoft.FSharp.Collections.FSharpList<Formula>>> solve(RealOrComplex roc, 
                                                             Equation eq)
        {
            var variables = Microsoft.FSharp.Collections.SeqModule.ToList(eq.Variables);
            var solved = Microsoft.FSharp.Collections.ListModule.Map(new VariableSolver(roc, eq), variables);
            var fs = Microsoft.FSharp.Collections.ListModule.Choose(SolutionFilter.Shared, solved);
            return fs;
        }

        /// <summary>
        /// Checks, through SolutionChecker, that every root of eq1's first solved variable also
        /// satisfies eq2. Only the first pair from solve is looked at. If there is none, or its
        /// root list is empty, the method throws, whatever later variables would give.
        /// </summary>
        public static bool equationEquivalenceFallback(Equation eq1, 
                                        Equation eq2)
        {
            var head = Microsoft.FSharp.Collections.SeqModule.TryHead(solve(RealOrComplex.Complex, eq1));
            if (head != null && !head.Value.Item2.IsEmpty)
            {
                var solutions = head.Value.Item2;
                var variable = head.Value.Item1;
                return Microsoft.FSharp.Collections.ListModule.ForAll(new SolutionChecker(eq2, variable), solutions);
            }
            throw new Exception("No solution");
        }

        /// <summary>
        /// Decides whether eq1 and eq2 have the same roots. eq1's solved variables are ordered by
        /// root count, fewest first, and the first one for which eq2 can also be solved supplies
        /// both root lists. The two lists must have equal length, and the equations match when
        /// GraphTheory.maxBipartiteMatching over the equality table returns that length. If no
        /// variable works for eq2, equationEquivalenceFallback decides and may throw.
        /// </summary>
        public static bool equationEquivalence(Equation eq1, Equation eq2)
        {
            var fs = Microsoft.FSharp.Collections.ListModule.Choose(new SecondEquationSolutions(eq2), 
                   Microsoft.FSharp.Collections.ListModule.SortBy(SolutionCount.Shared, 
                     solve(RealOrComplex.Complex, eq1)));
            var ho = Microsoft.FSharp.Collections.SeqModule.TryHead(fs);
            if (ho == null)
            {
                return equationEquivalenceFallback(eq1, eq2);
            }
            else
            {
                var ho_ = ho.Value;
                var solutions1 = ho_.Item1;
                var solutions2 = ho_.Item2;
                // Different root counts give false without comparing any roots.
                if (solutions1.Length != solutions2.Length)
                {
                    return false;
                }
                else
                {
                    var len = solutions1.Length;
                    // Entry [i, j] is true when root i of eq1 and root j of eq2 test equal. For
                    // roots [1, 2] and [2, 1] the table is [[F, T], [T, F]], and both rows can be
                    // matched. For [1, 1] against [1, 2], both rows match only column 0, so no
                    // matching covers both rows and the result is false.
                    var bipartiteGraphOn2Lists = Microsoft.FSharp.Collections.Array2DModule.InitializeBased(
                                                  0, 
                                                  0, 
                                                  len, 
                                                  len, 
                                                  new SolutionMatch(
                                                    solutions2, 
                                                    solutions1));
                    var numMatches = GraphTheory.maxBipartiteMatching(bipartiteGraphOn2Lists);
                    return len == numMatches;
                }
            }
        }

        /// <summary>
        /// Turns a simplified discriminant into roots of leading·x² + linear·x + c with the
        /// quadratic formula. A numeric discriminant for which AsMaybeZero returns non-null gives
        /// the single root −linear/(2·leading). A negative numeric one under Real gives no roots.
        /// Otherwise the two roots (−linear ± ComplexSqrt(disc)) / (2·leading) are built. For x² +
        /// 1 the discriminant is −4, so Real yields an empty list and Complex yields two roots
        /// using ComplexSqrt(−4).
        /// </summary>
        internal sealed class QuadraticRoots : Microsoft.FSharp.Core.FSharpFunc<Formula, Microsoft.FSharp.Collections.FSharpList<Formula>>
        {
            /// <summary>
            /// The domain, the x² coefficient and the x coefficient, captured by PolyRoot; the
            /// constant term enters only through the discriminant.
            /// </summary>
            public RealOrComplex roc;
            public Formula leading;
            public Formula linear;

            internal QuadraticRoots(RealOrComplex roc, Formula leading, Formula linear)
            {
                this.roc = roc;
                this.leading = leading;
                this.linear = linear;
            }

            public override Microsoft.FSharp.Collections.FSharpList<Formula> Invoke(Formula disc)
            {
                if (disc is Formula.Result zeroCandidate && ResultAPs.AsMaybeZero(zeroCandidate.item) != null)
                {
                    // A repeated root is listed once.
                    return Microsoft.FSharp.Collections.FSharpList<Formula>.Cons(Formula.NewF2(Bivariate.Divide, Formula.NewF1(Univariate.Neg, linear), 2 * leading), Microsoft.FSharp.Collections.FSharpList<Formula>.Empty);
                }
                if (disc is Formula.Result discResult && discResult.item.IsNegative && roc == RealOrComplex.Real)
                {
                    return Microsoft.FSharp.Collections.FSharpList<Formula>.Empty;
                }
                // A symbolic discriminant always gets both roots, under Real as well, because only
                // a numeric negative value is filtered above.
                var sqrtDisc = Formula.NewF1(Univariate.ComplexSqrt, disc);
                var plus = Formula.NewF2(Bivariate.Divide, Formula.NewF1(Univariate.Neg, linear) + sqrtDisc, 2 * leading);
                var minus = Formula.NewF2(Bivariate.Divide, Formula.NewF1(Univariate.Neg, linear) - sqrtDisc, 2 * leading);
                return Microsoft.FSharp.Collections.FSharpList<Formula>.Cons(plus, Microsoft.FSharp.Collections.FSharpList<Formula>.Cons(minus, Microsoft.FSharp.Collections.FSharpList<Formula>.Empty));
            }
        }

        /// <summary>
        /// True when a formula is not structurally equal to the captured x.
        /// polyRootWithSimpleFactors uses it to skip low-order coefficients that are exactly the
        /// rational 0.
        /// </summary>
        internal sealed class DiffersFrom : Microsoft.FSharp.Core.FSharpFunc<Formula, bool>
        {
            public Formula x;

            internal DiffersFrom(Formula x)
            {
                this.x = x;
            }

            public override bool Invoke(Formula y)
            {
                return !x.Equals(y, Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }
        }

        /// <summary>
        /// Light polynomial simplification, passed to Polynomial.Divide while a power of x is
        /// divided out.
        /// </summary>
        internal sealed class PolynomialSimplifier : Microsoft.FSharp.Core.FSharpFunc<Polynomial, Microsoft.FSharp.Core.FSharpValueOption<Polynomial>>
        {
            internal static readonly PolynomialSimplifier Shared = new PolynomialSimplifier();

            internal PolynomialSimplifier()
            {
            }

            public override Microsoft.FSharp.Core.FSharpValueOption<Polynomial> Invoke(Polynomial p)
            {
                return global::Simplification.Polynomial.simplify(Simplification.SimplificationLevel.Light, p);
            }
        }

        /// <summary>
        /// True when a product factor mentions variable x; used to split factors in
        /// InverseWithSteps.
        /// </summary>
        internal sealed class ProductHasVariable : Microsoft.FSharp.Core.FSharpFunc<Formula, bool>
        {
            public char x;

            internal ProductHasVariable(char x)
            {
                this.x = x;
            }

            public override bool Invoke(Formula y)
            {
                return y.Variables.Contains(x);
            }
        }

        /// <summary>
        /// True when a sum term mentions variable x; used to split terms in InverseWithSteps.
        /// </summary>
        internal sealed class SumHasVariable : Microsoft.FSharp.Core.FSharpFunc<Formula, bool>
        {
            public char x;

            internal SumHasVariable(char x)
            {
                this.x = x;
            }

            public override bool Invoke(Formula y)
            {
                return y.Variables.Contains(x);
            }
        }

        /// <summary>
        /// Converts value options to reference options for ListModule.Choose. The null return is
        /// the F# representation of None, so failed entries are dropped from the list.
        /// </summary>
        internal sealed class ValueOptionToOption : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpValueOption<Formula>, Microsoft.FSharp.Core.FSharpOption<Formula>>
        {
            internal static readonly ValueOptionToOption Shared = new ValueOptionToOption();

            internal ValueOptionToOption()
            {
            }

            public override Microsoft.FSharp.Core.FSharpOption<Formula> Invoke(Microsoft.FSharp.Core.FSharpValueOption<Formula> value)
            {
                if (value.IsNone)
                {
                    return null;
                }
                return Microsoft.FSharp.Core.FSharpOption<Formula>.Some(value.Item);
            }
        }

        /// <summary>
        /// Simplifies a single root at the captured level.
        /// </summary>
        internal sealed class SimplifyAt : Microsoft.FSharp.Core.FSharpFunc<Formula, Microsoft.FSharp.Core.FSharpValueOption<Formula>>
        {
            public Simplification.SimplificationLevel sl;

            internal SimplifyAt(Simplification.SimplificationLevel sl)
            {
                this.sl = sl;
            }

            public override Microsoft.FSharp.Core.FSharpValueOption<Formula> Invoke(Formula f)
            {
                return Simplification.Simplify.simplify(sl, f);
            }
        }

        /// <summary>
        /// Simplifies each root at level sl and drops those whose simplification fails, keeping the
        /// order of the rest.
        /// </summary>
        internal sealed class SimplifyRootLists : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Collections.FSharpList<Formula>, Microsoft.FSharp.Collections.FSharpList<Formula>>
        {
            public Simplification.SimplificationLevel sl;

            internal SimplifyRootLists(Simplification.SimplificationLevel sl)
            {
                this.sl = sl;
            }

            public override Microsoft.FSharp.Collections.FSharpList<Formula> Invoke(Microsoft.FSharp.Collections.FSharpList<Formula> l)
            {
                return Microsoft.FSharp.Collections.ListModule.Choose(ValueOptionToOption.Shared, Microsoft.FSharp.Collections.ListModule.Map(new SimplifyAt(sl), l));
            }
        }

        /// <summary>
        /// Wraps one solved value as a one-element root list.
        /// </summary>
        internal sealed class SingletonList : Microsoft.FSharp.Core.FSharpFunc<Formula, Microsoft.FSharp.Collections.FSharpList<Formula>>
        {
            internal static readonly SingletonList Shared = new SingletonList();

            internal SingletonList()
            {
            }

            public override Microsoft.FSharp.Collections.FSharpList<Formula> Invoke(Formula value)
            {
                return Microsoft.FSharp.Collections.FSharpList<Formula>.Cons(value, Microsoft.FSharp.Collections.FSharpList<Formula>.Empty);
            }
        }

        /// <summary>
        /// Multiplies a term by −1; used to distribute a leading −1 over a sum's terms.
        /// </summary>
        internal sealed class Negate : Microsoft.FSharp.Core.FSharpFunc<Formula, Formula>
        {
            internal static readonly Negate Shared = new Negate();

            internal Negate()
            {
            }

            public override Formula Invoke(Formula y)
            {
                return -1 * y;
            }
        }

        /// <summary>
        /// Recursion hook that applies bringNegativesIntoSum to each product factor.
        /// </summary>
        internal sealed class ProductNegativeMapper : Microsoft.FSharp.Core.FSharpFunc<Formula, Formula>
        {
            internal static readonly ProductNegativeMapper Shared = new ProductNegativeMapper();

            internal ProductNegativeMapper()
            {
            }

            public override Formula Invoke(Formula formula)
            {
                return bringNegativesIntoSum(formula);
            }
        }

        /// <summary>
        /// Recursion hook that applies bringNegativesIntoSum to each sum term.
        /// </summary>
        internal sealed class SumNegativeMapper : Microsoft.FSharp.Core.FSharpFunc<Formula, Formula>
        {
            internal static readonly SumNegativeMapper Shared = new SumNegativeMapper();

            internal SumNegativeMapper()
            {
            }

            public override Formula Invoke(Formula formula)
            {
                return bringNegativesIntoSum(formula);
            }
        }

        /// <summary>
        /// Selects the terms of a sum that are themselves sums.
        /// </summary>
        internal sealed class IsSum : Microsoft.FSharp.Core.FSharpFunc<Formula, bool>
        {
            internal static readonly IsSum Shared = new IsSum();

            internal IsSum()
            {
            }

            public override bool Invoke(Formula formula)
            {
                return formula is Formula.Sum;
            }
        }

        /// <summary>
        /// Returns a sum's terms, or an empty list for anything else, so collecting over non-sums
        /// adds nothing.
        /// </summary>
        internal sealed class SumItems : Microsoft.FSharp.Core.FSharpFunc<Formula, Microsoft.FSharp.Collections.FSharpList<Formula>>
        {
            internal static readonly SumItems Shared = new SumItems();

            internal SumItems()
            {
            }

            public override Microsoft.FSharp.Collections.FSharpList<Formula> Invoke(Formula formula)
            {
                if (formula is Formula.Sum sum)
                {
                    return sum.item;
                }
                return Microsoft.FSharp.Collections.FSharpList<Formula>.Empty;
            }
        }

        /// <summary>
        /// Splices the terms of directly nested sums into the outer sum ahead of the non-sum terms,
        /// then applies itself to every resulting term. Only one level is spliced per call: Sum[a;
        /// Sum[b; Sum[c; d]]] becomes Sum[b; Sum[c; d]; a], because the inner Sum[c; d] is only
        /// mapped, not spliced. Non-sum formulas, including products that contain sums, are
        /// returned unchanged.
        /// </summary>
        internal sealed class FlattenSums : Microsoft.FSharp.Core.FSharpFunc<Formula, Formula>
        {
            internal static readonly FlattenSums Shared = new FlattenSums();

            internal FlattenSums()
            {
            }

            public override Formula Invoke(Formula formula)
            {
                if (formula is Formula.Sum sum)
                {
                    var l = sum.item;
                    var matchValue = Microsoft.FSharp.Collections.ListModule.Partition(IsSum.Shared, l);
                    var sums = matchValue.Item1;
                    var notSums = matchValue.Item2;
                    var collected = Microsoft.FSharp.Collections.ListModule.Collect(SumItems.Shared, sums);
                    return Formula.NewSum(Microsoft.FSharp.Collections.ListModule.Map(this, Microsoft.FSharp.Collections.ListModule.Append(collected, notSums)));
                }
                return formula;
            }
        }

        /// <summary>
        /// Full simplification step chained after flattening in simplifyExt.
        /// </summary>
        internal sealed class SimplifyFull : Microsoft.FSharp.Core.FSharpFunc<Formula, Microsoft.FSharp.Core.FSharpValueOption<Formula>>
        {
            internal static readonly SimplifyFull Shared = new SimplifyFull();

            internal SimplifyFull()
            {
            }

            public override Microsoft.FSharp.Core.FSharpValueOption<Formula> Invoke(Formula f)
            {
                return Simplification.Simplify.simplify(Simplification.SimplificationLevel.Full, f);
            }
        }

        /// <summary>
        /// Used after rhs − lhs has been fully simplified in EquationSolver: pushes leading −1
        /// factors into sums, then runs simplifyExt.
        /// </summary>
        internal sealed class SimplifyNormalized : Microsoft.FSharp.Core.FSharpFunc<Formula, Microsoft.FSharp.Core.FSharpValueOption<Formula>>
        {
            internal static readonly SimplifyNormalized Shared = new SimplifyNormalized();

            internal SimplifyNormalized()
            {
            }

            public override Microsoft.FSharp.Core.FSharpValueOption<Formula> Invoke(Formula simplified)
            {
                return simplifyExt(bringNegativesIntoSum(simplified));
            }
        }

        /// <summary>
        /// Solves a simplified equation for x. When x occurs on only one side, that side becomes fx
        /// and the other side y for root. When x occurs on both sides or on neither, rhs − lhs is
        /// simplified and normalized, then read as a polynomial in x or as a rational function
        /// whose numerator is solved. If neither reading works, the result is ValueNone. For x = 2
        /// − x the difference 2 − 2x has coefficients [2, −2] and root 1.
        /// </summary>
        internal sealed class EquationSolver : Microsoft.FSharp.Core.FSharpFunc<Equation, Microsoft.FSharp.Core.FSharpValueOption<Microsoft.FSharp.Collections.FSharpList<Formula>>>
        {
            public RealOrComplex roc;
            public char x;

            internal EquationSolver(RealOrComplex roc, char x)
            {
                this.roc = roc;
                this.x = x;
            }

            public override Microsoft.FSharp.Core.FSharpValueOption<Microsoft.FSharp.Collections.FSharpList<Formula>> Invoke(Equation eq)
            {
                var ls = eq.lhs.Variables.Contains(x);
                var rs = eq.rhs.Variables.Contains(x);
                Microsoft.FSharp.Core.FSharpValueOption<Tuple<Formula, Formula>> sides;
                if (ls && !rs)
                {
                    sides = Microsoft.FSharp.Core.FSharpValueOption<Tuple<Formula, Formula>>.NewValueSome(new Tuple<Formula, Formula>(eq.lhs, eq.rhs));
                }
                else if (!ls && rs)
                {
                    sides = Microsoft.FSharp.Core.FSharpValueOption<Tuple<Formula, Formula>>.NewValueSome(new Tuple<Formula, Formula>(eq.rhs, eq.lhs));
                }
                else
                {
                    // x appears on both sides or on neither.
                    sides = Microsoft.FSharp.Core.FSharpValueOption<Tuple<Formula, Formula>>.ValueNone;
                }

                if (sides.IsNone)
                {
                    var difference = Microsoft.FSharp.Core.ValueOption.Bind(SimplifyNormalized.Shared,
                        Simplification.Simplify.simplify(Simplification.SimplificationLevel.Full, eq.rhs - eq.lhs));
                    if (difference.IsSome)
                    {
                        var polynomial = Polynomial.FromFormula(x, difference.Item);
                        if (polynomial != null)
                        {
                            // Roots here are simplified at NumericLight, whereas SolveInverse uses
                            // Light.
                            return simplifyRoots(Simplification.SimplificationLevel.NumericLight, polyRootWithSimpleFactors(roc, polynomial.Value));
                        }
                        var rational = RationalFunction.OfFormula(x, difference.Item);
                        if (rational != null)
                        {
                            // Only the numerator's roots are returned; the denominator is not
                            // checked against them.
                            return simplifyRoots(Simplification.SimplificationLevel.NumericLight, polyRootWithSimpleFactors(roc, rational.Value.numerator));
                        }
                    }
                    return Microsoft.FSharp.Core.FSharpValueOption<Microsoft.FSharp.Collections.FSharpList<Formula>>.ValueNone;
                }
                return root(roc, x, sides.Item.Item1, sides.Item.Item2);
            }
        }

        /// <summary>
        /// Drops variables whose solve gave ValueNone, returning null, which is F# None, for
        /// Choose.
        /// </summary>
        internal sealed class SolutionFilter : Microsoft.FSharp.Core.FSharpFunc<Tuple<char, Microsoft.FSharp.Core.FSharpValueOption<Microsoft.FSharp.Collections.FSharpList<Formula>>>, Microsoft.FSharp.Core.FSharpOption<Tuple<char, Microsoft.FSharp.Collections.FSharpList<Formula>>>>
        {
            internal static readonly SolutionFilter Shared = new SolutionFilter();

            internal SolutionFilter()
            {
            }

            public override Microsoft.FSharp.Core.FSharpOption<Tuple<char, Microsoft.FSharp.Collections.FSharpList<Formula>>> Invoke(Tuple<char, Microsoft.FSharp.Core.FSharpValueOption<Microsoft.FSharp.Collections.FSharpList<Formula>>> tupledArg)
            {
                var c = tupledArg.Item1;
                var ols = tupledArg.Item2;
                if (ols.IsNone)
                {
                    return null;
                }
                var ls = ols.Item;
                return Microsoft.FSharp.Core.FSharpOption<Tuple<char, Microsoft.FSharp.Collections.FSharpList<Formula>>>.Some(new Tuple<char, Microsoft.FSharp.Collections.FSharpList<Formula>>(c, ls));
            }
        }

        /// <summary>
        /// Pairs a variable with the result of solving the captured equation for it. The pair is
        /// made even when solving fails, and SolutionFilter drops it later.
        /// </summary>
        internal sealed class VariableSolver : Microsoft.FSharp.Core.FSharpFunc<char, Tuple<char, Microsoft.FSharp.Core.FSharpValueOption<Microsoft.FSharp.Collections.FSharpList<Formula>>>>
        {
            public RealOrComplex roc;
            public Equation eq;

            internal VariableSolver(RealOrComplex roc, Equation eq)
            {
                this.roc = roc;
                this.eq = eq;
            }

            public override Tuple<char, Microsoft.FSharp.Core.FSharpValueOption<Microsoft.FSharp.Collections.FSharpList<Formula>>> Invoke(char c)
            {
                return new Tuple<char, Microsoft.FSharp.Core.FSharpValueOption<Microsoft.FSharp.Collections.FSharpList<Formula>>>(c, solveEqForVar(roc, c, eq));
            }
        }

        /// <summary>
        /// True when substituting sol for c makes eq2.rhs − eq2.lhs test equal to 0 while the
        /// unsubstituted difference does not already test equal to 0. An eq2 whose difference tests
        /// as 0 therefore fails every check, and an undecided equality test counts as false.
        /// </summary>
        internal sealed class SolutionChecker : Microsoft.FSharp.Core.FSharpFunc<Formula, bool>
        {
            public Equation eq2;
            public char c;

            internal SolutionChecker(Equation eq2, char c)
            {
                this.eq2 = eq2;
                this.c = c;
            }

            public override bool Invoke(Formula sol)
            {
                var difference = eq2.rhs - eq2.lhs;
                var substituted = Substitution.Formula.substitute(c, sol, difference);
                if (Microsoft.FSharp.Core.ValueOption.DefaultValue(false, Equality.tryHybridEqualityTest(substituted, Formula.NewResult(Result.NewRA(new Rational(0, 1))))))
                {
                    return !Microsoft.FSharp.Core.ValueOption.DefaultValue(false, Equality.tryHybridEqualityTest(difference, Formula.NewResult(Result.NewRA(new Rational(0, 1)))));
                }
                return false;
            }
        }

        /// <summary>
        /// Solves eq2 in the complex domain for the same variable and pairs eq1's roots with eq2's;
        /// when eq2 cannot be solved for that variable, it is dropped.
        /// </summary>
        internal sealed class SecondEquationSolutions : Microsoft.FSharp.Core.FSharpFunc<Tuple<char, Microsoft.FSharp.Collections.FSharpList<Formula>>, Microsoft.FSharp.Core.FSharpOption<Tuple<Microsoft.FSharp.Collections.FSharpList<Formula>, Microsoft.FSharp.Collections.FSharpList<Formula>>>>
        {
            public Equation eq2;

            internal SecondEquationSolutions(Equation eq2)
            {
                this.eq2 = eq2;
            }

            public override Microsoft.FSharp.Core.FSharpOption<Tuple<Microsoft.FSharp.Collections.FSharpList<Formula>, Microsoft.FSharp.Collections.FSharpList<Formula>>> Invoke(Tuple<char, Microsoft.FSharp.Collections.FSharpList<Formula>> tupledArg)
            {
                var variable = tupledArg.Item1;
                var solutions1 = tupledArg.Item2;
                var solutions2 = solveEqForVar(RealOrComplex.Complex, variable, eq2);
                if (solutions2.IsNone)
                {
                    return null;
                }
                return Microsoft.FSharp.Core.FSharpOption<Tuple<Microsoft.FSharp.Collections.FSharpList<Formula>, Microsoft.FSharp.Collections.FSharpList<Formula>>>.Some(new Tuple<Microsoft.FSharp.Collections.FSharpList<Formula>, Microsoft.FSharp.Collections.FSharpList<Formula>>(solutions1, solutions2.Item));
            }
        }

        /// <summary>
        /// Sort key giving the number of roots found for a variable, so variables with fewer roots
        /// are tried first.
        /// </summary>
        internal sealed class SolutionCount : Microsoft.FSharp.Core.FSharpFunc<Tuple<char, Microsoft.FSharp.Collections.FSharpList<Formula>>, int>
        {
            internal static readonly SolutionCount Shared = new SolutionCount();

            internal SolutionCount()
            {
            }

            public override int Invoke(Tuple<char, Microsoft.FSharp.Collections.FSharpList<Formula>> tupledArg)
            {
                return tupledArg.Item2.Length;
            }
        }

        /// <summary>
        /// Cell test for the matching table: row i indexes eq1's roots and column j indexes eq2's,
        /// although the constructor takes them in the order sol2, sol1. Indexing walks the F# list,
        /// so each call takes time proportional to i + j. An undecided equality test counts as no
        /// edge.
        /// </summary>
        internal sealed class SolutionMatch : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, int, bool>
        {
            public Microsoft.FSharp.Collections.FSharpList<Formula> sol2;
            public Microsoft.FSharp.Collections.FSharpList<Formula> sol1;

            internal SolutionMatch(Microsoft.FSharp.Collections.FSharpList<Formula> sol2, Microsoft.FSharp.Collections.FSharpList<Formula> sol1)
            {
                this.sol2 = sol2;
                this.sol1 = sol1;
            }

            public override bool Invoke(int i, int j)
            {
                var a = sol1[i];
                var b = sol2[j];
                return Microsoft.FSharp.Core.ValueOption.DefaultValue(false, Equality.tryHybridEqualityTest(a, b));
            }
        }
    }
}
