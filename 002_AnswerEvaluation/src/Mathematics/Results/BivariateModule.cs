/*
 * Classifies each Bivariate operation by continuity, smoothness and symmetry, and gives each one a
 * display string. Each method is a switch over the eight listed cases and throws
 * MatchFailureException for any other underlying value. In these tables Choose is the only smooth
 * operation, and every operation reported smooth is also reported continuous.
 */
using Microsoft.FSharp.Core;

namespace Mathematics.Results
{
    [CompilationMapping(SourceConstructFlags.Module)]
    [RequireQualifiedAccess]
    public static class BivariateModule
    {
        /// <summary>
        /// A case missing from this switch reaches the default and throws, so any new Bivariate
        /// member needs an entry here and in the other three methods.
        /// </summary>
        public static bool IsContinuous(Bivariate t)
        {
            switch (t)
            {
                case Bivariate.Divide:
                case Bivariate.LogBase:
                case Bivariate.Atan2:
                case Bivariate.GCD:
                    return false;
                case Bivariate.Power:
                case Bivariate.Choose:
                case Bivariate.Min:
                case Bivariate.Max:
                    return true;
                default:
                    throw new Microsoft.FSharp.Core.MatchFailureException("D:\\a\\1\\s\\Mathematics\\Primitives\\Result.fs", 29, 14);
            }
        }

        /// <summary>
        /// Stricter than IsContinuous: Power, Min and Max pass that test but fail this one, which
        /// leaves Choose as the only true case.
        /// </summary>
        public static bool IsSmooth(Bivariate t)
        {
            switch (t)
            {
                case Bivariate.Divide:
                case Bivariate.Power:
                case Bivariate.LogBase:
                case Bivariate.Min:
                case Bivariate.Atan2:
                case Bivariate.Max:
                case Bivariate.GCD:
                    return false;
                case Bivariate.Choose:
                    return true;
                default:
                    throw new Microsoft.FSharp.Core.MatchFailureException("D:\\a\\1\\s\\Mathematics\\Primitives\\Result.fs", 41, 14);
            }
        }

        /// <summary>
        /// Divide and Power yield the infix symbols / and ^, while the other six cases yield their
        /// names.
        /// </summary>
        public static string toString(Bivariate b)
        {
            switch (b)
            {
                case Bivariate.Divide:
                    return "/";
                case Bivariate.Power:
                    return "^";
                case Bivariate.LogBase:
                    return "LogBase";
                case Bivariate.Choose:
                    return "Choose";
                case Bivariate.Min:
                    return "Min";
                case Bivariate.Atan2:
                    return "Atan2";
                case Bivariate.Max:
                    return "Max";
                case Bivariate.GCD:
                    return "GCD";
                default:
                    throw new Microsoft.FSharp.Core.MatchFailureException("D:\\a\\1\\s\\Mathematics\\Primitives\\Result.fs", 54, 14);
            }
        }

        /// <summary>
        /// True only for Min, Max and GCD, whose result here does not depend on the order of the
        /// two arguments.
        /// </summary>
        public static bool isSymmetric(Bivariate b)
        {
            switch (b)
            {
                case Bivariate.Divide:
                case Bivariate.Power:
                case Bivariate.LogBase:
                case Bivariate.Choose:
                case Bivariate.Atan2:
                    return false;
                case Bivariate.Min:
                case Bivariate.Max:
                case Bivariate.GCD:
                    return true;
                default:
                    throw new Microsoft.FSharp.Core.MatchFailureException("D:\\a\\1\\s\\Mathematics\\Primitives\\Result.fs", 64, 14);
            }
        }


    }

}
