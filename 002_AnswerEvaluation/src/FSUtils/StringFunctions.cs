using System;
using System.Globalization;
using Microsoft.FSharp.Core;

namespace FSUtils {
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class StringFunctions {
        /// <summary>A fraction as a whole percentage, halves rounded up: 0.75 gives "75%", 0.125 gives "13%".</summary>
        public static string formatPercentage(double p) =>
            Math.Round(p * 100.0, MidpointRounding.AwayFromZero).ToString("0", CultureInfo.InvariantCulture) + "%";
    }
}
