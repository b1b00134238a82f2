using System;
using Microsoft.FSharp.Core;

namespace EduTypes {
    /// <summary>Rounding to decimal places and significant figures, halves rounded away from zero.</summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class FloatUtils {
        /// <summary>
        /// x rounded to dp decimal places: roundToDp(2, 3.14159) = 3.14, roundToDp(2, 0.125) = 0.13.
        /// A negative dp rounds to tens, hundreds, ...: roundToDp(-1, 1234.0) = 1230. The rounding
        /// is done in decimal, so a value such as 2.675 (written that way) rounds to 2.68.
        /// </summary>
        public static double roundToDp(int dp, double x) {
            if (double.IsNaN(x) || double.IsInfinity(x)) return x;
            if (dp >= 0 && dp <= 28 && Math.Abs(x) < 7.9e27) {
                // The decimal conversion keeps 15 significant digits, which removes the binary
                // representation error of the written number before rounding.
                var d = Math.Round((decimal)x, Math.Min(dp, 28), MidpointRounding.AwayFromZero);
                return (double)d;
            }
            var scale = Math.Pow(10.0, dp);
            return Math.Round(x * scale, MidpointRounding.AwayFromZero) / scale;
        }

        /// <summary>x rounded to sf significant figures: roundToSf(3, 123456.0) = 123000, roundToSf(2, 0.004567) = 0.0046. Zero stays zero.</summary>
        public static double roundToSf(int sf, double x) {
            if (x == 0.0 || double.IsNaN(x) || double.IsInfinity(x)) return x;
            var dp = sf - 1 - (int)Math.Floor(Math.Log10(Math.Abs(x)));
            return roundToDp(dp, x);
        }
    }
}
