using System.Collections.Generic;
using Microsoft.FSharp.Core;

namespace FSUtils {
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class Seq {
        /// <summary>How many elements satisfy the predicate.</summary>
        public static int countWhere<T>(FSharpFunc<T, bool> predicate, IEnumerable<T> source) {
            var n = 0;
            foreach (var x in source) if (predicate.Invoke(x)) n++;
            return n;
        }

        /// <summary>The first ValueSome that chooser gives, trying the elements in order; ValueNone if there is none.</summary>
        public static FSharpValueOption<U> tryPickV<T, U>(FSharpFunc<T, FSharpValueOption<U>> chooser, IEnumerable<T> source) {
            foreach (var x in source) {
                var r = chooser.Invoke(x);
                if (r.IsSome) return r;
            }
            return FSharpValueOption<U>.ValueNone;
        }
    }
}
