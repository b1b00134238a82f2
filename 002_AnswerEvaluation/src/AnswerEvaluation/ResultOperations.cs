/*
 * Compares, transforms and combines Mathematics.Results.Result values for answer evaluation.
 * CompareResults orders two results, exactly when both are rationals and otherwise by an
 * approximate float comparison. Sign and the complex inverse hyperbolic helpers are plain scalar
 * functions. The nested sealed classes are F# function objects, so callers can pass them wherever
 * an FSharpFunc is expected. Each class without fields is stateless and is reached through its
 * shared static Instance; ComplexDivider carries its two operands as fields.
 */
namespace AnswerEvaluation;

internal static class ResultOperations
{
    /// <summary>
    /// Returns the sign of y minus x: 1 when y is larger, -1 when x is larger, 0 when they are
    /// equal or approximately equal. It returns ValueNone when either side has no float view.
    /// </summary>
    internal static global::Microsoft.FSharp.Core.FSharpValueOption<int> CompareResults(global::Mathematics.Results.Result x, global::Mathematics.Results.Result y, global::Microsoft.FSharp.Core.Unit unitVar0)
    {
        // Exact path, taken only when both results have Tag 1. If just one side is rational,
        // control falls through to the float path below.
        if (x.Tag == 1)
        {
            var variable = (global::Mathematics.Results.Result.RationalCase)x;
            if (y.Tag == 1)
            {
                var variable_1 = (global::Mathematics.Results.Result.RationalCase)y;
                var item = variable_1.item;
                var item_1 = variable.item;
                // Cross-multiplies, giving y.n·x.d − x.n·y.d; with positive denominators its sign
                // matches y − x. Example: x = 1/2, y = 2/3 gives 2·2 − 1·3 = 1, so the result is
                // 1.
                return global::Microsoft.FSharp.Core.FSharpValueOption<int>.NewValueSome(global::System.Math.Sign((item.n * item_1.d) - (item_1.n * item.d)));
            }
        }

        // A null from AsMaybeFloat means that side has no float value, so the pair is reported as
        // not comparable.
        var x_1 = global::Mathematics.Results.ResultAPs.AsMaybeFloat(x);
        if (x_1 is null)
        {
            return global::Microsoft.FSharp.Core.FSharpValueOption<int>.ValueNone;
        }

        var x_2 = global::Mathematics.Results.ResultAPs.AsMaybeFloat(y);
        if (x_2 is null)
        {
            return global::Microsoft.FSharp.Core.FSharpValueOption<int>.ValueNone;
        }

        var value = x_2.Value;
        var value_1 = x_1.Value;
        // Values within the approximate-equality tolerance count as equal (0), so rounding noise
        // cannot flip the order.
        bool x_3 = global::Mathematics.Numeric.approxEqMorePrecise(value_1, value);
        int item_2;
        if (x_3)
        {
            item_2 = 0;
        }
        else
        {
            // Same orientation as the rational path: positive when y exceeds x. Math.Sign throws
            // ArithmeticException if the difference is NaN.
            item_2 = global::System.Math.Sign(value - value_1);
        }

        return global::Microsoft.FSharp.Core.FSharpValueOption<int>.NewValueSome(item_2);
    }

    /// <summary>
    /// Float-valued sign that never throws, unlike Math.Sign.
    /// </summary>
    internal static double Sign(double x)
    {
        // -0.0 == 0.0 is true, so negative zero also yields 0.0.
        if (x == 0.0)
        {
            return 0.0;
        }

        if (x > 0.0)
        {
            return 1.0;
        }

        // Reached for negative values and also for NaN, because NaN fails both comparisons above;
        // NaN therefore maps to -1.0.
        return -1.0;
    }

    /// <summary>
    /// Complex inverse hyperbolic cosine as log(x + sqrt(x² − 1)). Example: x = 1 gives log(1 + 0)
    /// = 0.
    /// </summary>
    internal static global::System.Numerics.Complex ComplexAcosh(global::System.Numerics.Complex x)
    {
        return global::System.Numerics.Complex.Log(x + global::System.Numerics.Complex.Sqrt(global::System.Numerics.Complex.Pow(x, 2.0) - new global::System.Numerics.Complex(1.0, 0.0)));
    }

    /// <summary>
    /// Complex inverse hyperbolic sine as log(x + sqrt(x² + 1)). Example: x = 0 gives log(1) = 0.
    /// </summary>
    internal static global::System.Numerics.Complex ComplexAsinh(global::System.Numerics.Complex x)
    {
        return global::System.Numerics.Complex.Log(x + global::System.Numerics.Complex.Sqrt(global::System.Numerics.Complex.Pow(x, 2.0) + new global::System.Numerics.Complex(1.0, 0.0)));
    }

    /// <summary>
    /// Complex inverse hyperbolic tangent as ½·log((1 + x)/(1 − x)). At x = 1 the denominator is
    /// zero, so the result comes from Complex division by zero rather than from a finite value.
    /// </summary>
    internal static global::System.Numerics.Complex ComplexAtanh(global::System.Numerics.Complex x)
    {
        return new global::System.Numerics.Complex(0.5, 0.0) * global::System.Numerics.Complex.Log((new global::System.Numerics.Complex(1.0, 0.0) + x) / (new global::System.Numerics.Complex(1.0, 0.0) - x));
    }

    /// <summary>
    /// Turns a (numerator, denominator) pair into a rational Result, with ValueNone for a zero
    /// denominator.
    /// </summary>
    [global::System.Serializable]
    internal sealed class PairToRationalResult : global::Microsoft.FSharp.Core.FSharpFunc<global::System.Tuple<int, int>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Mathematics.Results.Result>>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal PairToRationalResult()
        {
        }

        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Mathematics.Results.Result> Invoke(global::System.Tuple<int, int> _arg1)
        {
            var item = _arg1.Item2;
            switch (item)
            {
                // A zero denominator is rejected before SimpRA is called, so SimpRA never sees d =
                // 0 from here.
                case 0:
                    {
                        return global::Microsoft.FSharp.Core.FSharpValueOption<global::Mathematics.Results.Result>.ValueNone;
                    }

                default:
                    {
                        var item_1 = _arg1.Item1;
                        var item_2 = _arg1.Item2;
                        // Item1 is the numerator and Item2 the denominator, both passed to SimpRA
                        // unchanged.
                        return global::Microsoft.FSharp.Core.FSharpValueOption<global::Mathematics.Results.Result>.NewValueSome(global::Mathematics.Results.Result.NewRA(global::Mathematics.Results.Rational.SimpRA(item_1, item_2)));
                    }
            }
        }

        /// <summary>
        /// Shared singleton; the class holds no state, so one instance can serve every caller.
        /// </summary>
        internal static readonly global::AnswerEvaluation.ResultOperations.PairToRationalResult Instance = new global::AnswerEvaluation.ResultOperations.PairToRationalResult();
    }

    /// <summary>
    /// Lifts a Rational into the RA case of Result with no other change.
    /// </summary>
    [global::System.Serializable]
    internal sealed class RationalToResult : global::Microsoft.FSharp.Core.FSharpFunc<global::Mathematics.Results.Rational, global::Mathematics.Results.Result>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal RationalToResult()
        {
        }

        public override global::Mathematics.Results.Result Invoke(global::Mathematics.Results.Rational arg0)
        {
            return global::Mathematics.Results.Result.NewRA(arg0);
        }

        internal static readonly global::AnswerEvaluation.ResultOperations.RationalToResult Instance = new global::AnswerEvaluation.ResultOperations.RationalToResult();
    }

    /// <summary>
    /// Closure that scales the conjugate of Real + Imaginary·i by a rational factor. When that
    /// factor is 1/(Real² + Imaginary²), the result is the reciprocal of the complex number.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ComplexDivider : global::Microsoft.FSharp.Core.FSharpFunc<global::Mathematics.Results.Rational, global::Mathematics.Results.Result>
    {
        public global::Mathematics.Results.Rational Real;

        public global::Mathematics.Results.Rational Imaginary;

        [global::System.Diagnostics.DebuggerNonUserCode]
        internal ComplexDivider(global::Mathematics.Results.Rational re, global::Mathematics.Results.Rational im)
        {
            this.Real = re;
            this.Imaginary = im;
        }

        /// <summary>
        /// Example: Real = 1, Imaginary = 1, dInv = 1/2 gives (1/2, −1/2), which is 1/(1 + i).
        /// </summary>
        public override global::Mathematics.Results.Result Invoke(global::Mathematics.Results.Rational dInv)
        {
            var obj = Real * dInv;
            // Negates only the numerator and keeps the denominator, so the sign of the imaginary
            // part flips.
            var obj_1 = new global::Mathematics.Results.Rational(-Imaginary.n, Imaginary.d);
            return global::Mathematics.Results.Result.NewCXRA(obj, obj_1 * dInv);
        }
    }

    /// <summary>
    /// Applies Result's unary minus operator, so it can be mapped over Results.
    /// </summary>
    [global::System.Serializable]
    internal sealed class ResultNegation : global::Microsoft.FSharp.Core.FSharpFunc<global::Mathematics.Results.Result, global::Mathematics.Results.Result>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal ResultNegation()
        {
        }

        public override global::Mathematics.Results.Result Invoke(global::Mathematics.Results.Result n)
        {
            return -n;
        }

        internal static readonly global::AnswerEvaluation.ResultOperations.ResultNegation Instance = new global::AnswerEvaluation.ResultOperations.ResultNegation();
    }

    /// <summary>
    /// Wraps Math.Sqrt through checkedFL. Negative input makes Math.Sqrt return NaN, and checkedFL
    /// decides what becomes of it.
    /// </summary>
    [global::System.Serializable]
    internal sealed class CheckedSqrtFunction : global::Microsoft.FSharp.Core.FSharpFunc<double, global::Microsoft.FSharp.Core.FSharpValueOption<global::Mathematics.Results.Result>>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal CheckedSqrtFunction()
        {
        }

        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Mathematics.Results.Result> Invoke(double x)
        {
            return global::Mathematics.Results.Result.checkedFL(global::System.Math.Sqrt(x));
        }

        internal static readonly global::AnswerEvaluation.ResultOperations.CheckedSqrtFunction Instance = new global::AnswerEvaluation.ResultOperations.CheckedSqrtFunction();
    }

    /// <summary>
    /// Floors and wraps the value as FL with no check, so NaN and infinities pass straight through.
    /// </summary>
    [global::System.Serializable]
    internal sealed class FloorFunction : global::Microsoft.FSharp.Core.FSharpFunc<double, global::Mathematics.Results.Result>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal FloorFunction()
        {
        }

        public override global::Mathematics.Results.Result Invoke(double f)
        {
            return global::Mathematics.Results.Result.NewFL(global::System.Math.Floor(f));
        }

        internal static readonly global::AnswerEvaluation.ResultOperations.FloorFunction Instance = new global::AnswerEvaluation.ResultOperations.FloorFunction();
    }

    /// <summary>
    /// Math.Asin returns NaN outside [-1, 1]; checkedFL then decides the outcome.
    /// </summary>
    [global::System.Serializable]
    internal sealed class CheckedAsinFunction : global::Microsoft.FSharp.Core.FSharpFunc<double, global::Microsoft.FSharp.Core.FSharpValueOption<global::Mathematics.Results.Result>>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal CheckedAsinFunction()
        {
        }

        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Mathematics.Results.Result> Invoke(double x)
        {
            return global::Mathematics.Results.Result.checkedFL(global::System.Math.Asin(x));
        }

        internal static readonly global::AnswerEvaluation.ResultOperations.CheckedAsinFunction Instance = new global::AnswerEvaluation.ResultOperations.CheckedAsinFunction();
    }

    /// <summary>
    /// Math.Acos returns NaN outside [-1, 1]; checkedFL then decides the outcome.
    /// </summary>
    [global::System.Serializable]
    internal sealed class CheckedAcosFunction : global::Microsoft.FSharp.Core.FSharpFunc<double, global::Microsoft.FSharp.Core.FSharpValueOption<global::Mathematics.Results.Result>>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal CheckedAcosFunction()
        {
        }

        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Mathematics.Results.Result> Invoke(double x)
        {
            return global::Mathematics.Results.Result.checkedFL(global::System.Math.Acos(x));
        }

        internal static readonly global::AnswerEvaluation.ResultOperations.CheckedAcosFunction Instance = new global::AnswerEvaluation.ResultOperations.CheckedAcosFunction();
    }

    /// <summary>
    /// Math.Atan is defined for every real input, and ±∞ map to ±π/2.
    /// </summary>
    [global::System.Serializable]
    internal sealed class CheckedAtanFunction : global::Microsoft.FSharp.Core.FSharpFunc<double, global::Microsoft.FSharp.Core.FSharpValueOption<global::Mathematics.Results.Result>>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal CheckedAtanFunction()
        {
        }

        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Mathematics.Results.Result> Invoke(double x)
        {
            return global::Mathematics.Results.Result.checkedFL(global::System.Math.Atan(x));
        }

        internal static readonly global::AnswerEvaluation.ResultOperations.CheckedAtanFunction Instance = new global::AnswerEvaluation.ResultOperations.CheckedAtanFunction();
    }

    /// <summary>
    /// Returns the exact rational 1 for values ≥ 0 and 0 otherwise.
    /// </summary>
    [global::System.Serializable]
    internal sealed class NonNegativeIndicator : global::Microsoft.FSharp.Core.FSharpFunc<double, global::Mathematics.Results.Result>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal NonNegativeIndicator()
        {
        }

        public override global::Mathematics.Results.Result Invoke(double f)
        {
            // -0.0 passes this test and gives 1. NaN fails it and gives 0.
            if (f >= 0.0)
            {
                return global::Mathematics.Results.Result.NewRA(new global::Mathematics.Results.Rational(1, 1));
            }

            return global::Mathematics.Results.Result.NewRA(new global::Mathematics.Results.Rational(0, 1));
        }

        internal static readonly global::AnswerEvaluation.ResultOperations.NonNegativeIndicator Instance = new global::AnswerEvaluation.ResultOperations.NonNegativeIndicator();
    }

    /// <summary>
    /// Evaluates the error function from Mathematics.Numeric and passes the value through
    /// checkedFL.
    /// </summary>
    [global::System.Serializable]
    internal sealed class CheckedErfFunction : global::Microsoft.FSharp.Core.FSharpFunc<double, global::Microsoft.FSharp.Core.FSharpValueOption<global::Mathematics.Results.Result>>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal CheckedErfFunction()
        {
        }

        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Mathematics.Results.Result> Invoke(double x)
        {
            return global::Mathematics.Results.Result.checkedFL(global::Mathematics.Numeric.SpecialFunctions.Erf.erf(x));
        }

        internal static readonly global::AnswerEvaluation.ResultOperations.CheckedErfFunction Instance = new global::AnswerEvaluation.ResultOperations.CheckedErfFunction();
    }

    /// <summary>
    /// Wraps Sign above as a float Result, so NaN input yields FL −1.0 instead of throwing.
    /// </summary>
    [global::System.Serializable]
    internal sealed class SignFunction : global::Microsoft.FSharp.Core.FSharpFunc<double, global::Mathematics.Results.Result>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal SignFunction()
        {
        }

        public override global::Mathematics.Results.Result Invoke(double f)
        {
            return global::Mathematics.Results.Result.NewFL(global::AnswerEvaluation.ResultOperations.Sign(f));
        }

        internal static readonly global::AnswerEvaluation.ResultOperations.SignFunction Instance = new global::AnswerEvaluation.ResultOperations.SignFunction();
    }

    /// <summary>
    /// Ceiling counterpart of FloorFunction, also unchecked.
    /// </summary>
    [global::System.Serializable]
    internal sealed class CeilingFunction : global::Microsoft.FSharp.Core.FSharpFunc<double, global::Mathematics.Results.Result>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal CeilingFunction()
        {
        }

        public override global::Mathematics.Results.Result Invoke(double f)
        {
            return global::Mathematics.Results.Result.NewFL(global::System.Math.Ceiling(f));
        }

        internal static readonly global::AnswerEvaluation.ResultOperations.CeilingFunction Instance = new global::AnswerEvaluation.ResultOperations.CeilingFunction();
    }

    /// <summary>
    /// Two-argument closure that adds two optional Results through Result.TryPlus. When used as a
    /// fold step, a ValueNone accumulator stays ValueNone.
    /// </summary>
    [global::System.Serializable]
    internal sealed class TryPlusOperation : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Microsoft.FSharp.Core.FSharpValueOption<global::Mathematics.Results.Result>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Mathematics.Results.Result>, global::Microsoft.FSharp.Core.FSharpValueOption<global::Mathematics.Results.Result>>
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal TryPlusOperation()
        {
        }

        public override global::Microsoft.FSharp.Core.FSharpValueOption<global::Mathematics.Results.Result> Invoke(global::Microsoft.FSharp.Core.FSharpValueOption<global::Mathematics.Results.Result> s, global::Microsoft.FSharp.Core.FSharpValueOption<global::Mathematics.Results.Result> rOpt)
        {
            // Tag 1 is ValueSome. Both operands must be present, or the sum is ValueNone without
            // TryPlus being called.
            if (s.Tag == 1)
            {
                if (rOpt.Tag == 1)
                {
                    var item = s.Item;
                    var item_1 = rOpt.Item;
                    return global::Mathematics.Results.Result.TryPlus(item, item_1);
                }
            }

            return global::Microsoft.FSharp.Core.FSharpValueOption<global::Mathematics.Results.Result>.ValueNone;
        }

        internal static readonly global::AnswerEvaluation.ResultOperations.TryPlusOperation Instance = new global::AnswerEvaluation.ResultOperations.TryPlusOperation();
    }
}
