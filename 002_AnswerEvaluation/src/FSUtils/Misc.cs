using System;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace FSUtils {
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class Misc {
        /// <summary>The one generator behind every random draw of the library.</summary>
        public static readonly Random random = new Random();

        /// <summary>Letters tried in order by getNewChar: lower case, then upper case, then Greek.</summary>
        static readonly char[] candidateChars =
            Enumerable.Range('a', 26).Concat(Enumerable.Range('A', 26)).Concat(Enumerable.Range('α', 25))
                .Select(i => (char)i).Where(c => c != 'ς').ToArray();

        /// <summary>The first letter, in the order a–z, A–Z, α–ω, that is not in used.</summary>
        public static char getNewChar(FSharpSet<char> used) {
            foreach (var c in candidateChars)
                if (!used.Contains(c)) return c;
            throw new ArgumentException("No unused variable letter is left.", nameof(used));
        }

        /// <summary>A uniformly random ordering of 0 .. n-1 (Fisher–Yates shuffle).</summary>
        public static int[] randomPermutation(int n) {
            var a = new int[n];
            for (var i = 0; i < n; i++) a[i] = i;
            for (var i = n - 1; i > 0; i--) {
                var j = random.Next(i + 1);
                var t = a[i];
                a[i] = a[j];
                a[j] = t;
            }
            return a;
        }

        /// <summary>["a"] gives "a", ["a"; "b"] gives "a and b", ["a"; "b"; "c"] gives "a, b and c"; [] gives "".</summary>
        public static string combineStringsWithAnds(FSharpList<string> l) {
            var a = l.ToArray();
            if (a.Length <= 1) return a.Length == 0 ? "" : a[0];
            return string.Join(", ", a.Take(a.Length - 1)) + " and " + a[a.Length - 1];
        }
    }

    [CompilationMapping(SourceConstructFlags.Module)]
    public static class Helpers {
        /// <summary>
        /// A uniform random int from minimum to maximum inclusive, never 0. A range holding only 0
        /// has no such int and throws.
        /// </summary>
        public static int nonZeroInt(int minimum, int maximum) {
            var lo = Math.Min(minimum, maximum);
            var hi = Math.Max(minimum, maximum);
            var count = (long)hi - lo + 1 - (lo <= 0 && 0 <= hi ? 1 : 0);
            if (count <= 0) throw new ArgumentException("The range " + minimum + " to " + maximum + " holds no non-zero int.");
            // Draw among the non-zero values only, then step over 0.
            var v = lo + Math.Min(count - 1, (long)(Misc.random.NextDouble() * count));
            if (lo <= 0 && v >= 0) v = v + 1;
            return (int)v;
        }
    }
}
