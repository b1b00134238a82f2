/*
 * Gives option-returning views of a Result: as an integer, as a real double, and as tests for
 * exactly zero or exactly one. Each function switches over the float, complex and complex-rational
 * cases and treats anything else as the rational case, which it casts to RationalCase. A value
 * outside these four cases would throw InvalidCastException. A complex value only counts when its
 * imaginary part is zero, and all checks use exact equality with no tolerance.
 */
using System.Numerics;
using Microsoft.FSharp.Core;

namespace Mathematics.Results
{
    [AutoOpen]
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class ResultAPs
    {
        /// <summary>
        /// Returns Some only for a real integer. Float values and real complex values defer to
        /// Numeric.maybeInt, while rationals qualify only with a denominator of exactly 1, so 6/1
        /// gives Some 6 and 3/2 gives None.
        /// </summary>
        public static FSharpOption<int> AsMaybeInt(Result r)
        {
            switch (r)
            {
                case Result.FloatResult floating:
                    return Numeric.maybeInt(floating.item);
                case Result.ComplexResult complex:
                {
                    Complex value = complex.item;
                    if (value.Imaginary == 0.0)
                    {
                        return Numeric.maybeInt(value.Real);
                    }
                    return FSharpOption<int>.None;
                }
                case Result.ComplexRationalResult complexRational:
                {
                    Rational re = complexRational._re;
                    Rational im = complexRational._im;
                    // Both conditions are needed: a zero imaginary numerator makes the value real,
                    // and a real denominator of 1 makes it whole.
                    if (im.n == 0 && re.d == 1)
                    {
                        return FSharpOption<int>.Some(re.n);
                    }
                    return FSharpOption<int>.None;
                }
                default:
                {
                    Rational rational = ((Result.RationalCase)r).item;
                    if (rational.d == 1)
                    {
                        return FSharpOption<int>.Some(rational.n);
                    }
                    return FSharpOption<int>.None;
                }
            }
        }

        /// <summary>
        /// Returns the real value as a double, or None when a complex value has a nonzero imaginary
        /// part; a float or a rational always gives Some.
        /// </summary>
        public static FSharpOption<double> AsMaybeFloat(Result r)
        {
            switch (r)
            {
                case Result.FloatResult floating:
                    return FSharpOption<double>.Some(floating.item);
                case Result.ComplexResult complex:
                {
                    Complex value = complex.item;
                    if (value.Imaginary == 0.0)
                    {
                        return FSharpOption<double>.Some(value.Real);
                    }
                    return FSharpOption<double>.None;
                }
                case Result.ComplexRationalResult complexRational:
                {
                    Rational re = complexRational._re;
                    Rational im = complexRational._im;
                    if (im.n == 0)
                    {
                        // Casting the denominator to double first forces floating-point division:
                        // 1/2 gives 0.5, whereas integer division would give 0.
                        return FSharpOption<double>.Some(re.n / (double)re.d);
                    }
                    return FSharpOption<double>.None;
                }
                default:
                {
                    Rational rational = ((Result.RationalCase)r).item;
                    return FSharpOption<double>.Some(rational.n / (double)rational.d);
                }
            }
        }

        /// <summary>
        /// F# represents Unit by null, so Some(null) is the success value and None means the value
        /// is not zero.
        /// </summary>
        public static FSharpOption<Unit> AsMaybeZero(Result r)
        {
            switch (r)
            {
                case Result.FloatResult floating:
                {
                    double value = floating.item;
                    // Exact comparison: -0.0 matches, while NaN and tiny values such as 1e-300
                    // don't.
                    if (value == 0.0)
                    {
                        return FSharpOption<Unit>.Some(null);
                    }
                    return FSharpOption<Unit>.None;
                }
                case Result.ComplexResult complex:
                {
                    Complex value = complex.item;
                    if (value.Real == 0.0 && value.Imaginary == 0.0)
                    {
                        return FSharpOption<Unit>.Some(null);
                    }
                    return FSharpOption<Unit>.None;
                }
                case Result.ComplexRationalResult complexRational:
                {
                    Rational re = complexRational._re;
                    Rational im = complexRational._im;
                    // Only the numerators are checked, since a zero numerator makes a part zero
                    // whatever its denominator.
                    if (re.n == 0 && im.n == 0)
                    {
                        return FSharpOption<Unit>.Some(null);
                    }
                    return FSharpOption<Unit>.None;
                }
                default:
                {
                    Rational rational = ((Result.RationalCase)r).item;
                    if (rational.n == 0)
                    {
                        return FSharpOption<Unit>.Some(null);
                    }
                    return FSharpOption<Unit>.None;
                }
            }
        }

        /// <summary>
        /// Uses the same success convention and the same exact comparisons as AsMaybeZero.
        /// </summary>
        public static FSharpOption<Unit> AsMaybeOne(Result r)
        {
            switch (r)
            {
                case Result.FloatResult floating:
                {
                    double value = floating.item;
                    if (value == 1.0)
                    {
                        return FSharpOption<Unit>.Some(null);
                    }
                    return FSharpOption<Unit>.None;
                }
                case Result.ComplexResult complex:
                {
                    Complex value = complex.item;
                    if (value.Real == 1.0 && value.Imaginary == 0.0)
                    {
                        return FSharpOption<Unit>.Some(null);
                    }
                    return FSharpOption<Unit>.None;
                }
                case Result.ComplexRationalResult complexRational:
                {
                    Rational re = complexRational._re;
                    Rational im = complexRational._im;
                    // Requires the real part's numerator and denominator both to be exactly 1 and
                    // the imaginary numerator to be 0, so 1/1 + 0i matches.
                    if (re.n == 1 && re.d == 1 && im.n == 0)
                    {
                        return FSharpOption<Unit>.Some(null);
                    }
                    return FSharpOption<Unit>.None;
                }
                default:
                {
                    Rational rational = ((Result.RationalCase)r).item;
                    if (rational.n == 1 && rational.d == 1)
                    {
                        return FSharpOption<Unit>.Some(null);
                    }
                    return FSharpOption<Unit>.None;
                }
            }
        }
    }
}
