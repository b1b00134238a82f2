/*
 * Each converter walks its input in order, copies out the Item of each element, and stops with
 * ValueNone at the first ValueNone, so later elements are never read. toOption only turns a struct
 * option into a reference option, and the functions share no state.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace FSUtils {
    /// <summary>
    /// Turns a collection of value options into an optional collection: ValueSome of all the
    /// values when every element is ValueSome, otherwise ValueNone.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class ValueOption {
        /// <summary>
        /// Values are gathered in a List&lt;T&gt; and become an F# list at the end, which keeps the
        /// input order; an empty input gives ValueSome of the empty list.
        /// </summary>
        public static FSharpValueOption<FSharpList<T>> ofList<T>(FSharpList<FSharpValueOption<T>> l) {
            var values = new List<T>();
            foreach (var x in l) {
                if (x.IsNone) return FSharpValueOption<FSharpList<T>>.ValueNone;
                values.Add(x.Item);
            }
            return FSharpValueOption<FSharpList<T>>.NewValueSome(ListModule.OfSeq(values));
        }

        /// <summary>The result keeps the shape and the base indices of the input.</summary>
        public static FSharpValueOption<T[,]> ofArray2D<T>(FSharpValueOption<T>[,] a) {
            // The lower bounds are read so that arrays not based at 0 are indexed correctly: with
            // base 1 and length 3, the loop visits 1, 2 and 3.
            int b0 = a.GetLowerBound(0), b1 = a.GetLowerBound(1);
            int n0 = a.GetLength(0), n1 = a.GetLength(1);
            var res = Array2DModule.ZeroCreateBased<T>(b0, b1, n0, n1);
            for (var i = b0; i < b0 + n0; i++)
                for (var j = b1; j < b1 + n1; j++) {
                    var x = a[i, j];
                    if (x.IsNone) return FSharpValueOption<T[,]>.ValueNone;
                    res[i, j] = x.Item;
                }
            return FSharpValueOption<T[,]>.NewValueSome(res);
        }

        public static FSharpValueOption<ImmutableArray<T>> ofImmArray<T>(IReadOnlyCollection<FSharpValueOption<T>> a) {
            // MoveToImmutable needs the count to equal the capacity, which holds here because each
            // element adds one item whenever no ValueNone returns early.
            var b = ImmutableArray.CreateBuilder<T>(a.Count);
            foreach (var x in a) {
                if (x.IsNone) return FSharpValueOption<ImmutableArray<T>>.ValueNone;
                b.Add(x.Item);
            }
            return FSharpValueOption<ImmutableArray<T>>.NewValueSome(b.MoveToImmutable());
        }

        public static FSharpOption<T> toOption<T>(FSharpValueOption<T> v) =>
            v.IsSome ? FSharpOption<T>.Some(v.Item) : FSharpOption<T>.None;
    }
}
