/*
 * Scores how complex a formula looks as a vector of five counts (functions, sums, products,
 * powers, negations) and compares such vectors. ofFormula walks the formula tree recursively. It
 * hands numeric leaves to OfResult and unary operators to UnivariateComplexity, and adds shared
 * static unit vectors such as Arithmetic, Variable and High using the componentwise + and scalar *
 * operators. One vector counts as greater only when all five per-level checks in ComplexityHelpers
 * pass and its total over complexityArray is strictly larger. IsNotSimplest combines helper checks
 * on a formula and an optional reference formula.
 */
using System;
using System.Numerics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Mathematics.Results;
using Formulas;
using AnswerEvaluation;

namespace Mathematics
{
    namespace SymbolicAlgebra
    {
        namespace Simplification
        {
            [CompilationMapping(SourceConstructFlags.ObjectType)]
            [Serializable]
            public partial class Complexity
            {
                /// <summary>
                /// The + and * operators combine the five counts componentwise and IgnoringNegation
                /// copies them; each passes them to the constructor in the order function, sum,
                /// product, power, negation.
                /// </summary>
                internal int FunctionCount;

                internal int SumCount;

                internal int ProductCount;

                internal int PowerCount;

                internal int NegationCount;

                /// <summary>
                /// Shared unit vectors that the scoring methods add together; + and * return new
                /// instances, so the arithmetic here never changes these fields.
                /// </summary>
                internal static Complexity UnaryNegation;

                internal static Complexity PositiveInteger;

                internal static Complexity Variable;

                internal static Complexity Arithmetic;

                internal static Complexity ComplexBivariateOrUnivariate;

                internal static Complexity High;

                internal static Complexity PositiveFraction;

                /// <summary>
                /// Read by atLeast, which sums at most the first five entries.
                /// </summary>
                internal int[] complexityArray;

                static internal int InitializationLevel;

                /// <summary>
                /// Location passed to MatchFailureException when a formula or operator case has no
                /// matching branch.
                /// </summary>
                private const string SourceFile = "D:\\a\\1\\s\\Mathematics\\SymbolicAlgebra\\FormulaSimplicity.fs";

                /// <summary>
                /// Strictly greater needs two things: every per-level comparison in
                /// isVectorGreaterEqualThan holds, and the total from atLeast(0) is larger. Equal
                /// totals therefore give false even when each level compares as greater or equal.
                /// </summary>
                public bool IsVectorGreaterThan(Complexity b)
                {
                    return (this.isVectorGreaterEqualThan(b) ? (this.atLeast(0) > b.atLeast(0)) : false);
                }

                /// <summary>
                /// Adds count by count; for example (1,0,0,0,0) + (0,1,0,0,1) gives (1,1,0,0,1).
                /// </summary>
                public static Complexity operator +(Complexity a, Complexity b)
                {
                    return new Complexity(a.FunctionCount + b.FunctionCount, a.SumCount + b.SumCount, a.ProductCount + b.ProductCount, a.PowerCount + b.PowerCount, a.NegationCount + b.NegationCount);
                }

                /// <summary>
                /// Scales every count by i, so 2 * Arithmetic charges two arithmetic operations, as
                /// the complex-number cases in OfResult do.
                /// </summary>
                public static Complexity operator *(int i, Complexity a)
                {
                    return new Complexity(i * a.FunctionCount, i * a.SumCount, i * a.ProductCount, i * a.PowerCount, i * a.NegationCount);
                }

                /// <summary>
                /// Copy with NegationCount set to zero, so a comparison on the result is not
                /// affected by signs.
                /// </summary>
                public Complexity IgnoringNegation
                {
                    get
                    {
                        return new Complexity(this.FunctionCount, this.SumCount, this.ProductCount, this.PowerCount, 0);
                    }
                }

                /// <summary>
                /// The second helper call runs only when the first returns true. If both return
                /// true the answer is true without the triviality check; otherwise the result comes
                /// from IsTrivialUnderLightSimplify alone. The two calls differ only in the final
                /// flag, and an omitted official arrives as null.
                /// </summary>
                public static bool IsNotSimplest(Formula f, [OptionalArgument] FSharpOption<Formula> official)
                {
                    return ComplexityHelpers.IsMoreComplexThanSimplified(official, f, true) && ComplexityHelpers.IsMoreComplexThanSimplified(official, f, false)
                    ? true
                    : ComplexityHelpers.IsTrivialUnderLightSimplify(f, null);
                }

                /// <summary>
                /// Abs costs an extra PositiveFraction unless treatSurdsAsSimple is set; Neg costs
                /// one negation, Identity nothing, and every other operator the generic function
                /// cost.
                /// </summary>
                internal static Complexity UnivariateComplexity(Univariate u, bool treatSurdsAsSimple)
                {
                    switch (u)
                    {
                        case Univariate.Abs:
#pragma warning disable IDE0004 // Remove Unnecessary Cast
                            return treatSurdsAsSimple ? ComplexBivariateOrUnivariate : ComplexBivariateOrUnivariate + PositiveFraction;
#pragma warning restore IDE0004 // Remove Unnecessary Cast
                        case Univariate.Neg:
                            return UnaryNegation;
                        case Univariate.Identity:
                            return new Complexity(0, 0, 0, 0, 0);
                        default:
                            return ComplexBivariateOrUnivariate;
                    }
                }

                /// <summary>
                /// Sums entries from index i (raised to 0 if negative) through index 4 or the last
                /// index, whichever is smaller. With five entries and i = 2 it adds entries 2, 3
                /// and 4; with i above 4 or an empty array the slice is empty and the result is 0.
                /// </summary>
                internal int atLeast(int i)
                {
                    int[] a;
                    int[] array = this.complexityArray;
                    int num = array.Length;
                    int num2 = ((i >= 0) ? i : 0);
                    int num3 = ((4 < num) ? 4 : (num - 1));
                    int num4 = num3 - num2 + 1;
                    int newSize = ((num4 >= 0) ? num4 : 0);
                    int[] array2 = new int[newSize];
                    for (int k = 0; k <= newSize - 1; k++)
                    {
                        array2[k] = array[num2 + k];
                    }
                    a = array2;
                    int num5 = 0;
                    int num6 = 0;
                    while (num6 < a.Length)
                    {
                        // Checked addition makes an overflowing total raise OverflowException
                        // instead of wrapping.
                        num5 = checked(num5 + a[num6]);
                        num6++;
                    }
                    return num5;
                }

                /// <summary>
                /// Evaluates CompareAtLevel for levels 0 to 4 and returns true only if all five are
                /// true.
                /// </summary>
                internal bool isVectorGreaterEqualThan(Complexity b)
                {
                    bool[] array = new bool[5];
                    int num = 0;
                    while (num < array.Length)
                    {
                        array[num] = ComplexityHelpers.CompareAtLevel(this, b, num);
                        num++;
                    }
                    return ArrayModule.ForAll<bool>(ComplexityHelpers.IdentityBoolFunction.Instance, array);
                }

                /// <summary>
                /// Values for which AsMaybeInt yields an int are scored as integers before the tag
                /// switch. Zero costs nothing, and a negative integer costs PositiveInteger plus
                /// one negation, so -3 gives PositiveInteger + UnaryNegation.
                /// </summary>
                internal static Complexity OfResult(Result r)
                {
                    FSharpOption<int> fSharpOption = ResultAPs.AsMaybeInt(r);
                    if (fSharpOption != null)
                    {
                        int value = fSharpOption.Value;
                        if (value == 0)
                        {
                            return new Complexity(0, 0, 0, 0, 0);
                        }
                        if (value > 0)
                        {
                            return PositiveInteger;
                        }
                        return PositiveInteger + UnaryNegation;
                    }
                    switch (r.Tag)
                    {
                        case 0:
                            {
                                double item2 = ((Result.FloatResult)r).item;
                                // Only a strictly positive float escapes the negation charge; 0.0
                                // and NaN also get UnaryNegation.
                                if (item2 > 0.0)
                                {
                                    return PositiveFraction;
                                }
                                return PositiveFraction + UnaryNegation;
                            }
                        case 1:
                            {
                                Rational item = ((Result.RationalCase)r).item;
                                return ComplexityHelpers.ComplexityOfRational(item);
                            }
                        case 2:
                            {
                                Complex item3 = ((Result.ComplexResult)r).item;
                                // A zero real part is scored as one imaginary term (fraction, one
                                // arithmetic operation, one variable), with a negation when the
                                // imaginary part is not positive. Otherwise the value costs two
                                // fractions, two arithmetic operations and one variable, and only
                                // the real part's sign decides the negation, so 2-3i and 2+3i
                                // score the same.
                                if (item3.Real == 0.0)
                                {
#pragma warning disable IDE0004 // Remove Unnecessary Cast
                                    return !(item3.Imaginary > 0.0) ? (PositiveFraction + (Arithmetic + Variable) + UnaryNegation) : (PositiveFraction + (Arithmetic + Variable));
#pragma warning restore IDE0004 // Remove Unnecessary Cast
                                }
#pragma warning disable IDE0004 // Remove Unnecessary Cast
                                return !(item3.Real > 0.0) ? (2 * PositiveFraction + (2 * Arithmetic + Variable) + UnaryNegation) : (2 * PositiveFraction + (2 * Arithmetic + Variable));
#pragma warning restore IDE0004 // Remove Unnecessary Cast
                            }
                        // Any other tag is cast to ComplexRationalResult, so an unexpected tag
                        // raises InvalidCastException. A zero real numerator drops the real part
                        // and one arithmetic operation; for example 0 + (1/2)i costs the rational
                        // 1/2 plus Arithmetic and Variable.
                        default:
                            {
                                Rational _re = ((Result.ComplexRationalResult)r)._re;
                                Rational item4 = ((Result.ComplexRationalResult)r)._im;
                                if (_re.Numerator == 0)
                                {
                                    return ComplexityHelpers.ComplexityOfRational(item4) + (Arithmetic + Variable);
                                }
                                return ComplexityHelpers.ComplexityOfRational(_re) + 2 * Arithmetic + ComplexityHelpers.ComplexityOfRational(item4) + Variable;
                            }
                    }
                }

                /// <summary>
                /// Recurses through the formula tree and passes both flags down unchanged, except
                /// in the product branch, which turns specialLogicForOneOver off for the remaining
                /// factors. Sums and unmatched products leave the switch for the shared loop at the
                /// end; every other case returns directly.
                /// </summary>
                internal static Complexity ofFormula(bool specialLogicForOneOver, bool treatSurdsAsSimple, Formula f)
                {
                    FSharpList<Formula> terms;
                    switch (f.Tag)
                    {
                        case 0:
                            return OfResult(((Formula.Result)f).item);
                        // Tags 1 to 3 are each scored as a single Variable.
                        case 1:
                        case 2:
                        case 3:
                            return Variable;
                        case 4:
                            {
                                Formula.UnaryFormula unary = (Formula.UnaryFormula)f;
                                return UnivariateComplexity(unary.item1, treatSurdsAsSimple) + ofFormula(specialLogicForOneOver, treatSurdsAsSimple, unary.item2);
                            }
                        case 5:
                            {
                                Formula.BinaryFormula binary = (Formula.BinaryFormula)f;
                                Bivariate operation = binary.item1;
                                Formula left = binary.item2;
                                Formula right = binary.item3;
                                Complexity operands = ofFormula(specialLogicForOneOver, treatSurdsAsSimple, left) + ofFormula(specialLogicForOneOver, treatSurdsAsSimple, right);
                                switch (operation)
                                {
                                    // Division adds one arithmetic operation to the cost of both
                                    // operands.
                                    case Bivariate.Divide:
                                        return operands + Arithmetic;
                                    case Bivariate.Power:
                                        {
                                            // A base with tag 3 is scored as an exponential
                                            // function of the exponent, and the base's own cost is
                                            // left out.
                                            if (left.Tag == 3)
                                            {
                                                return UnivariateComplexity(Univariate.Exp, treatSurdsAsSimple) + ofFormula(specialLogicForOneOver, treatSurdsAsSimple, right);
                                            }
                                            Complexity exponent;
                                            Formula.Result exponentResult = right as Formula.Result;
                                            Formula.UnaryFormula exponentUnary = right as Formula.UnaryFormula;
                                            // A negative literal or negated exponent is charged
                                            // Arithmetic + PositiveInteger plus the cost of its
                                            // magnitude instead of a negation; for example
                                            // exponent -2 becomes Arithmetic + PositiveInteger +
                                            // OfResult(2).
                                            if (exponentResult != null && exponentResult.item.StartsWithMinus)
                                            {
                                                exponent = Arithmetic + PositiveInteger + OfResult(-exponentResult.item);
                                            }
                                            else if (exponentUnary != null && exponentUnary.item1 == Univariate.Neg)
                                            {
                                                exponent = Arithmetic + PositiveInteger + ofFormula(specialLogicForOneOver, treatSurdsAsSimple, exponentUnary.item2);
                                            }
                                            else
                                            {
                                                exponent = ofFormula(specialLogicForOneOver, treatSurdsAsSimple, right);
                                            }
                                            // The power itself costs one generic function unit on
                                            // top of the base and exponent.
                                            return ComplexBivariateOrUnivariate + ofFormula(specialLogicForOneOver, treatSurdsAsSimple, left) + exponent;
                                        }
                                    default:
                                        // Operators ordered below Divide have no branch and raise
                                        // MatchFailureException; those above it cost one generic
                                        // function unit plus both operands.
                                        if (operation < Bivariate.Divide)
                                        {
                                            throw new MatchFailureException(SourceFile, 93, 18);
                                        }
                                        return operands + ComplexBivariateOrUnivariate;
                                }
                            }
                        // Sums leave the switch and are scored by the loop at the end.
                        case 6:
                            terms = ((Formula.Sum)f).item;
                            break;
                        case 7:
                            {
                                FSharpList<Formula> factors = ((Formula.Product)f).item;
                                // TailOrNull is null only for an empty list, so this runs for any
                                // non-empty product when the flag is set. The head is checked for
                                // a unit coefficient and the other factors are rebuilt as a
                                // product; with one factor that product is empty and costs
                                // Arithmetic.
                                if (specialLogicForOneOver && factors.TailOrNull != null)
                                {
                                    Formula head = factors.HeadOrDefault;
                                    Formula rest = Formula.NewProduct(factors.TailOrNull);
                                    Formula.Result headResult = head as Formula.Result;
                                    Result.RationalCase coefficient = headResult != null ? headResult.item as Result.RationalCase : null;
                                    Formula.BinaryFormula headQuotient = head as Formula.BinaryFormula;
                                    Result.RationalCase dividend = null;
                                    if (headQuotient != null && headQuotient.item1 == Bivariate.Divide)
                                    {
                                        Formula.Result dividendResult = headQuotient.item2 as Formula.Result;
                                        dividend = dividendResult != null ? dividendResult.item as Result.RationalCase : null;
                                    }
                                    // A rational head with numerator 1, such as 1/3, is charged
                                    // Arithmetic + PositiveInteger whatever its denominator, and
                                    // the rest is scored with the flag off. For example (1/3)·x
                                    // gives Arithmetic + PositiveInteger + Variable.
                                    if (coefficient != null && coefficient.item.Numerator == 1)
                                    {
                                        return Arithmetic + PositiveInteger + ofFormula(false, treatSurdsAsSimple, rest);
                                    }
                                    // A head of the form 1/d costs one Arithmetic plus the cost of
                                    // d. The flag stays on for d, so nested reciprocals are
                                    // treated the same way.
                                    if (dividend != null && dividend.item.Equals(new Rational(1, 1)))
                                    {
                                        return Arithmetic + ofFormula(true, treatSurdsAsSimple, headQuotient.item3) + ofFormula(false, treatSurdsAsSimple, rest);
                                    }
                                    // The negative cases mirror the positive ones with one extra
                                    // UnaryNegation. A head is either a result or a quotient, and
                                    // numerators 1 and -1 exclude each other, so at most one case
                                    // matches and the order does not change the result.
                                    if (coefficient != null && coefficient.item.Numerator == -1)
                                    {
                                        return Arithmetic + UnaryNegation + PositiveInteger + ofFormula(false, treatSurdsAsSimple, rest);
                                    }
                                    if (dividend != null && dividend.item.Equals(new Rational(-1, 1)))
                                    {
                                        return Arithmetic + UnaryNegation + ofFormula(true, treatSurdsAsSimple, headQuotient.item3) + ofFormula(false, treatSurdsAsSimple, rest);
                                    }
                                }
                                // Products that match no reciprocal pattern fall through to the
                                // shared loop.
                                terms = factors;
                                break;
                            }
                        case 8:
                            {
                                Formula.Let let = (Formula.Let)f;
                                // Let, FixedPoint, Root and Derivative forms add the High unit to
                                // the cost of their parts.
                                return ofFormula(specialLogicForOneOver, treatSurdsAsSimple, let.item2) + ofFormula(specialLogicForOneOver, treatSurdsAsSimple, let.item3) + High;
                            }
                        case 9:
                            {
                                Formula.FixedPoint fixedPoint = (Formula.FixedPoint)f;
                                return ofFormula(specialLogicForOneOver, treatSurdsAsSimple, fixedPoint.item2) + ofFormula(specialLogicForOneOver, treatSurdsAsSimple, fixedPoint._initial) + High;
                            }
                        case 10:
                            {
                                Formula.Root root = (Formula.Root)f;
                                return High + ofFormula(specialLogicForOneOver, treatSurdsAsSimple, root.item2) + ofFormula(specialLogicForOneOver, treatSurdsAsSimple, root.Lower) + ofFormula(specialLogicForOneOver, treatSurdsAsSimple, root.Upper);
                            }
                        case 11:
                            {
                                Formula.SumF sum = (Formula.SumF)f;
                                // SumF and Integral cost one generic function unit plus the body
                                // and both bounds.
                                return ComplexBivariateOrUnivariate + ofFormula(specialLogicForOneOver, treatSurdsAsSimple, sum.item2) + ofFormula(specialLogicForOneOver, treatSurdsAsSimple, sum.Lower) + ofFormula(specialLogicForOneOver, treatSurdsAsSimple, sum.Upper);
                            }
                        case 12:
                            {
                                Formula.Integral integral = (Formula.Integral)f;
                                return ComplexBivariateOrUnivariate + ofFormula(specialLogicForOneOver, treatSurdsAsSimple, integral.item2) + ofFormula(specialLogicForOneOver, treatSurdsAsSimple, integral.Lower) + ofFormula(specialLogicForOneOver, treatSurdsAsSimple, integral.Upper);
                            }
                        case 13:
                            // A named function is scored as Sin would be, which is the generic
                            // function cost, plus its argument.
                            return UnivariateComplexity(Univariate.Sin, treatSurdsAsSimple) + ofFormula(specialLogicForOneOver, treatSurdsAsSimple, ((Formula.NamedFunction)f)._argument);
                        case 14:
                            return ofFormula(specialLogicForOneOver, treatSurdsAsSimple, ((Formula.Derivative)f).item2) + High;
                        case 15:
                            {
                                StatisticalFormula statistic = ((Formula.Statistical)f).item1;
                                // Tags 1, 2, 4 and 5 add the cost of their formula arguments to
                                // High; all other statistics cost High alone.
                                switch (statistic.Tag)
                                {
                                    case 1:
                                        return High + ofFormula(specialLogicForOneOver, treatSurdsAsSimple, ((StatisticalFormula.Percentile)statistic)._percentile);
                                    case 2:
                                        return High + ofFormula(specialLogicForOneOver, treatSurdsAsSimple, ((StatisticalFormula.CF)statistic)._x);
                                    case 4:
                                        {
                                            StatisticalFormula.CountWhere countWhere = (StatisticalFormula.CountWhere)statistic;
                                            return High + ofFormula(specialLogicForOneOver, treatSurdsAsSimple, countWhere._atLeast) + ofFormula(specialLogicForOneOver, treatSurdsAsSimple, countWhere._lessThan);
                                        }
                                    case 5:
                                        return High + ofFormula(specialLogicForOneOver, treatSurdsAsSimple, ((StatisticalFormula.ItemN)statistic)._itemNo);
                                    default:
                                        return High;
                                }
                            }
                        default:
                            // Formula tags with no branch raise MatchFailureException.
                            throw new MatchFailureException(SourceFile, 88, 14);
                    }

                    // An empty sum or product costs one Arithmetic. Otherwise n terms cost their
                    // own total plus n-1 arithmetic operations: x + y + z gives 3 * Variable + 2 *
                    // Arithmetic, and a one-term list adds nothing extra.
                    if (terms.TailOrNull == null)
                    {
                        return Arithmetic;
                    }
                    Complexity total = new Complexity(0, 0, 0, 0, 0);
                    foreach (Formula term in terms)
                    {
                        total = total + ofFormula(specialLogicForOneOver, treatSurdsAsSimple, term);
                    }
                    return total + (terms.Length - 1) * Arithmetic;
                }
            }
        }
    }
}
