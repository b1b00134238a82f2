using System;
using FSUtils;
using Microsoft.FSharp.Core;

namespace Discussion {
    /// <summary>
    /// Draws the random numbers at which formulas are compared. A value is a whole part from
    /// getRandomRange plus a fraction from getRandomRemainder; the whole part's range widens with
    /// each failed try, so a formula undefined near 0 (such as log x or 1/x) still gets points it
    /// can be evaluated at.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class W {
        /// <summary>
        /// A random whole number in [-r, r), where r is 2 on the first try and doubles with each
        /// further try, up to 2^20.
        /// </summary>
        public static int getRandomRange(int triesSoFar) {
            var r = 2 << Math.Min(Math.Max(triesSoFar, 0), 19);
            return Misc.random.Next(-r, r);
        }

        /// <summary>A random fraction in (0, 1), never exactly 0, so the sum with a whole part is never a whole number.</summary>
        public static double getRandomRemainder() {
            double x;
            do x = Misc.random.NextDouble(); while (x == 0.0);
            return x;
        }
    }
}
