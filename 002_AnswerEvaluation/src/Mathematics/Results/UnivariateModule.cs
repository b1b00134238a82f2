/*
 * Classifies each Univariate function as continuous and as smooth through a switch over its 30
 * listed cases, and throws MatchFailureException for any other underlying value. The two tables
 * agree except for Abs, which is continuous but not smooth. As a result, every function reported
 * smooth is also reported continuous.
 */
using Microsoft.FSharp.Core;

namespace Mathematics.Results
{ 
    [CompilationMapping(SourceConstructFlags.Module)]
    [RequireQualifiedAccess]
    public static class UnivariateModule
    {
        /// <summary>
        /// A case missing from this switch reaches the default and throws, so any new Univariate
        /// member needs an entry here and in IsSmooth. Fifteen functions are true here, among them
        /// Abs, and fifteen are false, including Floor, Ceiling, Sign and the inverse trigonometric
        /// and hyperbolic functions.
        /// </summary>
        public static bool IsContinuous(Univariate t)
        {
            switch (t)
            {
                case Univariate.Log:
                case Univariate.Exp:
                case Univariate.Sqrt:
                case Univariate.Neg:
                case Univariate.Abs:
                case Univariate.Sin:
                case Univariate.Cos:
                case Univariate.Tan:
                case Univariate.Sinh:
                case Univariate.Cosh:
                case Univariate.Tanh:
                case Univariate.Erf:
                case Univariate.Identity:
                case Univariate.RealPart:
                case Univariate.ImaginaryPart:
                    return true;
                case Univariate.Fact:
                case Univariate.Floor:
                case Univariate.Asin:
                case Univariate.Acos:
                case Univariate.Atan:
                case Univariate.Csc:
                case Univariate.Sec:
                case Univariate.Cot:
                case Univariate.Indicator:
                case Univariate.Sign:
                case Univariate.ComplexSqrt:
                case Univariate.Acosh:
                case Univariate.Asinh:
                case Univariate.Atanh:
                case Univariate.Ceiling:
                    return false;
                default:
                    throw new Microsoft.FSharp.Core.MatchFailureException("D:\\a\\1\\s\\Mathematics\\Primitives\\Result.fs", 113, 14);
            }
        }

        /// <summary>
        /// Matches IsContinuous case for case except Abs, which is false here; with that one
        /// change, no function is reported smooth without also being continuous.
        /// </summary>
        public static bool IsSmooth(Univariate t)
        {
            switch (t)
            {
                case Univariate.Log:
                case Univariate.Exp:
                case Univariate.Sqrt:
                case Univariate.Neg:
                case Univariate.Sin:
                case Univariate.Cos:
                case Univariate.Tan:
                case Univariate.Sinh:
                case Univariate.Cosh:
                case Univariate.Tanh:
                case Univariate.Erf:
                case Univariate.Identity:
                case Univariate.RealPart:
                case Univariate.ImaginaryPart:
                    return true;
                case Univariate.Abs:
                case Univariate.Fact:
                case Univariate.Floor:
                case Univariate.Asin:
                case Univariate.Acos:
                case Univariate.Atan:
                case Univariate.Csc:
                case Univariate.Sec:
                case Univariate.Cot:
                case Univariate.Indicator:
                case Univariate.Sign:
                case Univariate.ComplexSqrt:
                case Univariate.Acosh:
                case Univariate.Asinh:
                case Univariate.Atanh:
                case Univariate.Ceiling:
                    return false;
                default:
                    throw new Microsoft.FSharp.Core.MatchFailureException("D:\\a\\1\\s\\Mathematics\\Primitives\\Result.fs", 128, 14);
            }
        }


    }

}
