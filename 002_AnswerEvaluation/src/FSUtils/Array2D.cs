using System.Collections.Generic;
using Microsoft.FSharp.Core;

namespace FSUtils {
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class Array2D {
        /// <summary>The elements row by row: all of the first row, then the second, and so on.</summary>
        public static IEnumerable<T> toSeq<T>(T[,] a) {
            int b0 = a.GetLowerBound(0), b1 = a.GetLowerBound(1);
            for (var i = b0; i <= a.GetUpperBound(0); i++)
                for (var j = b1; j <= a.GetUpperBound(1); j++)
                    yield return a[i, j];
        }

        /// <summary>One inner array per row, each indexed from 0.</summary>
        public static T[][] toJaggedArray<T>(T[,] a) {
            int b0 = a.GetLowerBound(0), b1 = a.GetLowerBound(1);
            int n0 = a.GetLength(0), n1 = a.GetLength(1);
            var res = new T[n0][];
            for (var i = 0; i < n0; i++) {
                res[i] = new T[n1];
                for (var j = 0; j < n1; j++) res[i][j] = a[b0 + i, b1 + j];
            }
            return res;
        }
    }
}
