using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Text;
using Microsoft.FSharp.Core;
using Tables = Mathematics.NumericTables.Numeric;

namespace Mathematics {
    /// <summary>
    /// Number-theoretic helpers, float comparison, root finding, integration and special
    /// functions. The constant tables (primes, variable letters, the erf and gamma coefficients)
    /// live in Mathematics.NumericTables.Numeric.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class Numeric {
        /// <summary>The first primes in ascending order, 2 to 173.</summary>
        public static ImmutableArray<int> smallPrimes => Tables.Primes;

        /// <summary>Variable letters in order of preference: x, y, z, a, b, c, ...</summary>
        public static IEnumerable<char> niceVars => Tables.VariableLetters;

        /// <summary>The greatest common divisor of |a| and |b|; gcd(a, 0) = |a|.</summary>
        public static int gcd(int a, int b) {
            long x = Math.Abs((long)a), y = Math.Abs((long)b);
            while (y != 0) {
                var t = x % y;
                x = y;
                y = t;
            }
            return (int)x;
        }

        /// <summary>
        /// Equal up to rounding: within 5e-6 absolutely or, when |y| is at least 1, within a
        /// relative 1e-6.
        /// </summary>
        public static bool approxEq(double x, double y) {
            if (x == y) return true;
            var diff = Math.Abs(x - y);
            if (diff < 5e-6) return true;
            return Math.Abs(y) >= 1.0 && Math.Abs(x / y - 1.0) < 1e-6;
        }

        /// <summary>As approxEq with the bounds tightened to 1e-10, for values computed two ways from exact inputs.</summary>
        public static bool approxEqMorePrecise(double x, double y) {
            if (x == y) return true;
            var diff = Math.Abs(x - y);
            if (diff < 1e-10) return true;
            return Math.Abs(y) >= 1.0 && Math.Abs(x / y - 1.0) < 1e-10;
        }

        /// <summary>The int value of x when x is a whole number within the int range, else None.</summary>
        public static FSharpOption<int> maybeInt(double x) =>
            Math.Floor(x) == x && x >= int.MinValue && x <= int.MaxValue ? FSharpOption<int>.Some((int)x) : FSharpOption<int>.None;

        /// <summary>
        /// The integer r with r^k = n, when there is one. Negative n has a root only for odd k:
        /// tryIntegerRoot(-8, 3) gives -2, tryIntegerRoot(8, 2) gives ValueNone.
        /// </summary>
        public static FSharpValueOption<int> tryIntegerRoot(int n, int k) {
            if (k <= 0) return FSharpValueOption<int>.ValueNone;
            if (k == 1) return FSharpValueOption<int>.NewValueSome(n);
            if (n < 0 && k % 2 == 0) return FSharpValueOption<int>.ValueNone;
            long m = Math.Abs((long)n);
            var guess = (long)Math.Round(Math.Pow(m, 1.0 / k));
            for (var r = Math.Max(0, guess - 1); r <= guess + 1; r++) {
                long p = 1;
                for (var i = 0; i < k; i++) { p *= r; if (p > m) break; }
                if (p == m) return FSharpValueOption<int>.NewValueSome(n < 0 ? (int)-r : (int)r);
            }
            return FSharpValueOption<int>.ValueNone;
        }

        public static bool isPrime(int n) {
            if (n < 2) return false;
            if (n % 2 == 0) return n == 2;
            for (long d = 3; d * d <= n; d += 2)
                if (n % d == 0) return false;
            return true;
        }

        /// <summary>Whether some integer d > 1 has d^order dividing n; hasFactorOfOrder(2, 12) is true (4 divides 12).</summary>
        public static bool hasFactorOfOrder(int order, int n) {
            long m = Math.Abs((long)n);
            if (m == 0) return true;
            for (long d = 2; ; d++) {
                long p = 1;
                for (var i = 0; i < order && p <= m; i++) p *= d;
                if (p > m) return false;
                if (m % p == 0) return true;
            }
        }

        /// <summary>
        /// The angle of the point (x, y) in (-π, π], as Math.Atan2(y, x) but with the signed zeros
        /// of the arguments ignored: the result is never -0 and never -π.
        /// </summary>
        public static double correctedAtan2(double y, double x) {
            var a = Math.Atan2(y == 0.0 ? 0.0 : y, x == 0.0 ? 0.0 : x);
            return a == 0.0 ? 0.0 : a;
        }

        /// <summary>
        /// A root of f in [a, b] by bisection, to within 1e-12 of the interval or 200 halvings.
        /// f(a) and f(b) must have opposite signs (or one be 0). When they do not, the search
        /// fails: with throwOnNoSignChange it throws, otherwise it returns NaN.
        /// </summary>
        public static double bisection(FSharpFunc<double, double> f, double a, double b, bool throwOnNoSignChange) {
            var fa = f.Invoke(a);
            if (fa == 0.0) return a;
            var fb = f.Invoke(b);
            if (fb == 0.0) return b;
            if (double.IsNaN(fa) || double.IsNaN(fb) || Math.Sign(fa) == Math.Sign(fb)) {
                if (throwOnNoSignChange) throw new ArgumentException("bisection: f(a) and f(b) have the same sign on [" + a + ", " + b + "]");
                return double.NaN;
            }
            var tol = 1e-12 * Math.Max(1.0, Math.Max(Math.Abs(a), Math.Abs(b)));
            for (var i = 0; i < 200 && Math.Abs(b - a) > tol; i++) {
                var m = 0.5 * (a + b);
                var fm = f.Invoke(m);
                if (fm == 0.0) return m;
                if (Math.Sign(fm) == Math.Sign(fa)) {
                    a = m;
                    fa = fm;
                } else {
                    b = m;
                }
            }
            return 0.5 * (a + b);
        }

        /// <summary>
        /// The integral of f from a to b by the composite Simpson rule on 1000 intervals. With
        /// checkConvergence the rule is also run on 500 intervals, and a disagreement beyond a
        /// relative 1e-6 throws.
        /// </summary>
        public static double simpsonIntegralApprox(FSharpFunc<double, double> f, double a, double b, bool checkConvergence) {
            var fine = simpson(f, a, b, 1000);
            if (checkConvergence) {
                var coarse = simpson(f, a, b, 500);
                if (Math.Abs(fine - coarse) > 1e-6 * Math.Max(1.0, Math.Abs(fine)))
                    throw new ArithmeticException("simpsonIntegralApprox did not converge");
            }
            return fine;
        }

        static double simpson(FSharpFunc<double, double> f, double a, double b, int n) {
            var h = (b - a) / n;
            var sum = f.Invoke(a) + f.Invoke(b);
            for (var i = 1; i < n; i++) sum += (i % 2 == 1 ? 4.0 : 2.0) * f.Invoke(a + i * h);
            return sum * h / 3.0;
        }

        /// <summary>
        /// A minimising t of f over [a, b]: f is sampled at samples + 1 evenly spaced points, the
        /// search narrows to the neighbours of the best one, and this repeats levels times. It
        /// finds the global minimum whenever the samples of the first level bracket it.
        /// </summary>
        public static double minimum(FSharpFunc<double, double> f, double a, double b, int levels, int samples) {
            double lo = Math.Min(a, b), hi = Math.Max(a, b);
            var n = Math.Max(2, samples);
            var best = lo;
            var bestValue = f.Invoke(lo);
            for (var level = 0; level < Math.Max(1, levels); level++) {
                var step = (hi - lo) / n;
                for (var i = 0; i <= n; i++) {
                    var t = lo + i * step;
                    var v = f.Invoke(t);
                    if (v < bestValue || double.IsNaN(bestValue)) {
                        bestValue = v;
                        best = t;
                    }
                }
                var newLo = Math.Max(lo, best - step);
                var newHi = Math.Min(hi, best + step);
                lo = newLo;
                hi = newHi;
                if (!(hi > lo)) break;
            }
            return best;
        }

        /// <summary>1 gives "a", 26 "z", 27 "aa", 28 "ab": the letters of a list counted in base 26 without a zero digit.</summary>
        public static string toAlphabets(int n) {
            if (n <= 0) return n.ToString();
            var sb = new StringBuilder();
            while (n > 0) {
                n--;
                sb.Insert(0, (char)('a' + n % 26));
                n /= 26;
            }
            return sb.ToString();
        }

        static readonly Tuple<int, string>[] romanNumerals = {
            Tuple.Create(1000, "m"), Tuple.Create(900, "cm"), Tuple.Create(500, "d"), Tuple.Create(400, "cd"),
            Tuple.Create(100, "c"), Tuple.Create(90, "xc"), Tuple.Create(50, "l"), Tuple.Create(40, "xl"),
            Tuple.Create(10, "x"), Tuple.Create(9, "ix"), Tuple.Create(5, "v"), Tuple.Create(4, "iv"), Tuple.Create(1, "i")
        };

        /// <summary>Lower-case Roman numerals for list labels: 4 gives "iv", 14 "xiv". Numbers below 1 are written in digits.</summary>
        public static string toRoman(int n) {
            if (n <= 0) return n.ToString();
            var sb = new StringBuilder();
            foreach (var p in romanNumerals)
                while (n >= p.Item1) {
                    sb.Append(p.Item2);
                    n -= p.Item1;
                }
            return sb.ToString();
        }

        /// <summary>The circled digit character for 1 to 50 (① to ㊿); other numbers as "(n)".</summary>
        public static string toCircled(int n) {
            if (n >= 1 && n <= 20) return ((char)(0x2460 + n - 1)).ToString();
            if (n >= 21 && n <= 35) return ((char)(0x3251 + n - 21)).ToString();
            if (n >= 36 && n <= 50) return ((char)(0x32B1 + n - 36)).ToString();
            return "(" + n + ")";
        }

        [CompilationMapping(SourceConstructFlags.Module)]
        public static class SpecialFunctions {
            /// <summary>Lanczos approximation, g = 10.900511, with the eleven coefficients of Mathematics.NumericTables.Numeric.</summary>
            const double lanczosG = 10.900511;
            // log(2 * sqrt(e / pi))
            static readonly double logTwoSqrtEOverPi = Math.Log(2.0 * Math.Sqrt(Math.E / Math.PI));

            /// <summary>log |Γ(z)|; for z below 0.5 by the reflection formula.</summary>
            public static double gammaLn(double z) {
                var dk = Tables.PolynomialCoefficients;
                if (z < 0.5) {
                    var s = dk[0];
                    for (var i = 1; i < dk.Length; i++) s += dk[i] / (i - z);
                    return Math.Log(Math.PI) - Math.Log(Math.Abs(Math.Sin(Math.PI * z))) - Math.Log(s) - logTwoSqrtEOverPi
                           - (0.5 - z) * Math.Log((0.5 - z + lanczosG) / Math.E);
                } else {
                    var s = dk[0];
                    for (var i = 1; i < dk.Length; i++) s += dk[i] / (z + i - 1.0);
                    return Math.Log(s) + logTwoSqrtEOverPi + (z - 0.5) * Math.Log((z - 0.5 + lanczosG) / Math.E);
                }
            }

            /// <summary>Γ(z), with NaN at the poles 0, -1, -2, ...</summary>
            public static double gamma(double z) {
                if (z <= 0.0 && Math.Floor(z) == z) return double.NaN;
                var dk = Tables.PolynomialCoefficients;
                if (z < 0.5) {
                    // Reflection: Γ(z) Γ(1 - z) = π / sin(πz)
                    return Math.PI / (Math.Sin(Math.PI * z) * gamma(1.0 - z));
                }
                var s = dk[0];
                for (var i = 1; i < dk.Length; i++) s += dk[i] / (z + i - 1.0);
                return s * Math.Exp(logTwoSqrtEOverPi + (z - 0.5) * Math.Log((z - 0.5 + lanczosG) / Math.E));
            }

            /// <summary>
            /// x! extended to real x as Γ(x + 1). Whole x from 0 to 170 is multiplied out exactly;
            /// negative whole x gives NaN.
            /// </summary>
            public static double factorialExt(double x) {
                if (Math.Floor(x) == x && x >= 0.0 && x <= 170.0) {
                    var r = 1.0;
                    for (var i = 2; i <= (int)x; i++) r *= i;
                    return r;
                }
                return gamma(x + 1.0);
            }

            /// <summary>
            /// n choose k extended to real arguments as Γ(n+1) / (Γ(k+1) Γ(n-k+1)). For whole
            /// 0 ≤ k ≤ n it is the exact product n(n-1)...(n-k+1)/k!, and whole k outside 0..n
            /// (with whole n ≥ 0) gives 0.
            /// </summary>
            public static double binomialExt(double n, double k) {
                if (Math.Floor(n) == n && Math.Floor(k) == k && n >= 0.0) {
                    if (k < 0.0 || k > n) return 0.0;
                    var kk = Math.Min(k, n - k);
                    var r = 1.0;
                    for (var i = 1; i <= (int)kk; i++) r = r * (n - kk + i) / i;
                    return Math.Round(r);
                }
                if (Math.Floor(k) == k && k >= 0.0 && k <= 170.0) {
                    // Whole k: the falling product n(n-1)...(n-k+1)/k! holds for any real n.
                    var r = 1.0;
                    for (var i = 1; i <= (int)k; i++) r = r * (n - k + i) / i;
                    return r;
                }
                var sign = Math.Sign(gamma(n + 1.0)) * Math.Sign(gamma(k + 1.0)) * Math.Sign(gamma(n - k + 1.0));
                return sign * Math.Exp(gammaLn(n + 1.0) - gammaLn(k + 1.0) - gammaLn(n - k + 1.0));
            }

            /// <summary>
            /// The error function, from the fourteen rational approximations of Mathematics.NumericTables.Numeric: one
            /// for |x| below 0.5, and for erfc one on each of thirteen intervals from 0.5 up to 110.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.Module)]
            public static class Erf {
                static readonly double[][] numerators = {
                    Tables.RationalNumerator01, Tables.RationalNumerator02, Tables.RationalNumerator03, Tables.RationalNumerator04,
                    Tables.RationalNumerator05, Tables.RationalNumerator06, Tables.RationalNumerator07, Tables.RationalNumerator08,
                    Tables.RationalNumerator09, Tables.RationalNumerator10, Tables.RationalNumerator11, Tables.RationalNumerator12,
                    Tables.RationalNumerator13, Tables.RationalNumerator14 };
                static readonly double[][] denominators = {
                    Tables.RationalDenominator01, Tables.RationalDenominator02, Tables.RationalDenominator03, Tables.RationalDenominator04,
                    Tables.RationalDenominator05, Tables.RationalDenominator06, Tables.RationalDenominator07, Tables.RationalDenominator08,
                    Tables.RationalDenominator09, Tables.RationalDenominator10, Tables.RationalDenominator11, Tables.RationalDenominator12,
                    Tables.RationalDenominator13, Tables.RationalDenominator14 };
                // Lower ends of the erfc intervals (tables 02 to 14), and the leading constant of
                // each approximation: erfc(z) ≈ e^(-z²)/z · (c + P(z - lower)/Q(z - lower)).
                static readonly double[] lowerEnds = { 0.5, 0.75, 1.25, 2.25, 3.5, 5.25, 8.0, 11.5, 17.0, 24.0, 38.0, 60.0, 85.0 };
                // The constants are single-precision numbers, so that c + P/Q sums without loss.
                static readonly double[] leading = {
                    0.3440242112f, 0.419990927f, 0.4898625016f, 0.5317370892f, 0.5489973426f, 0.5571740866f, 0.5609807968f,
                    0.5626493692f, 0.5634598136f, 0.5638477802f, 0.5640528202f, 0.5641309023f, 0.5641584396f };

                static double polynomial(double z, double[] coefficients) {
                    var sum = 0.0;
                    for (var i = coefficients.Length - 1; i >= 0; i--) sum = sum * z + coefficients[i];
                    return sum;
                }

                /// <summary>erfc(z) for z ≥ 0.5.</summary>
                static double erfcLarge(double z) {
                    if (z >= 110.0) return 0.0;
                    var i = lowerEnds.Length - 1;
                    while (z < lowerEnds[i]) i--;
                    var t = z - lowerEnds[i];
                    var r = polynomial(t, numerators[i + 1]) / polynomial(t, denominators[i + 1]);
                    var g = Math.Exp(-z * z) / z;
                    return g * leading[i] + g * r;
                }

                public static double erf(double x) {
                    if (double.IsNaN(x)) return double.NaN;
                    if (x < 0.0) return -erf(-x);
                    if (x < 0.5) {
                        // 2/√π = 1.125 + 0.003379167...: the table gives the small correction to 1.125.
                        if (x < 1e-10) return x * 1.125 + x * 0.003379167095512573896158903121545171688;
                        return x * 1.125 + x * polynomial(x, numerators[0]) / polynomial(x, denominators[0]);
                    }
                    return 1.0 - erfcLarge(x);
                }

                public static double erfc(double x) {
                    if (double.IsNaN(x)) return double.NaN;
                    if (x < 0.5) return 1.0 - erf(x);
                    return erfcLarge(x);
                }
            }
        }
    }
}
