using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Mathematics.Results;
using Microsoft.FSharp.Core;

namespace Mathematics {
    public static partial class Statistics {
        public static partial class UnivariateData {
            /// <summary>
            /// The most frequent values of data, in ascending order: [1; 2; 2; 3; 3] gives [2; 3].
            /// Equal frequencies give every value; empty data gives an empty array.
            /// </summary>
            public static ImmutableArray<double> mode(ImmutableArray<double> data) {
                if (data.IsDefaultOrEmpty) return ImmutableArray<double>.Empty;
                var counts = new Dictionary<double, int>();
                foreach (var x in data) counts[x] = counts.TryGetValue(x, out var c) ? c + 1 : 1;
                var most = counts.Values.Max();
                return counts.Where(kv => kv.Value == most).Select(kv => kv.Key).OrderBy(x => x).ToImmutableArray();
            }

            /// <summary>The arithmetic mean as a float result; ValueNone for empty data or a non-finite sum.</summary>
            public static FSharpValueOption<Result> safeMean(ImmutableArray<double> data) {
                if (data.IsDefaultOrEmpty) return FSharpValueOption<Result>.ValueNone;
                var sum = 0.0;
                foreach (var x in data) sum += x;
                var mean = sum / data.Length;
                return double.IsNaN(mean) || double.IsInfinity(mean)
                    ? FSharpValueOption<Result>.ValueNone
                    : FSharpValueOption<Result>.NewValueSome(Result.NewFL(mean));
            }
        }
    }
}
