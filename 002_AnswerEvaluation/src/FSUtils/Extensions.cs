using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace FSUtils {
    /// <summary>Extension members on ImmutableArray, dictionaries, Result and the async builder.</summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class Extensions {
        /// <summary>
        /// The elements from index start to index finish, both inclusive, as F# slicing does:
        /// indices past either end are clamped and finish before start gives an empty array.
        /// </summary>
        public static ImmutableArray<T> Slice<T>(ImmutableArray<T> a, int start, int finish) {
            var s = Math.Max(0, start);
            var f = Math.Min(a.Length - 1, finish);
            return f < s ? ImmutableArray<T>.Empty : a.Slice(s, f - s + 1);
        }

        /// <summary>The elements from index start to index finish, both inclusive, as Slice.</summary>
        public static ImmutableArray<T> SliceBetween<T>(this ImmutableArray<T> a, int start, int finish) =>
            Slice(a, start, finish);

        /// <summary>Slice of an ImmutableArray with inclusive bounds (arr.[start..finish]).</summary>
        public static ImmutableArray<T> __n324cb63d7379ecbb71bc3c4a<T>(ImmutableArray<T> a, int start, int finish) =>
            Slice(a, start, finish);

        /// <summary>The value stored under key, or None.</summary>
        public static FSharpOption<V> __nec96a59f0f95fae2ee81a68f<K, V>(IDictionary<K, V> d, K key) =>
            d.TryGetValue(key, out var v) ? FSharpOption<V>.Some(v) : FSharpOption<V>.None;

        /// <summary>True for an Ok result.</summary>
        public static bool __n015f88f6d63c96af52f9f795<T, E>(FSharpResult<T, E> r) => r.IsOk;

        /// <summary>
        /// Lets an async workflow bind the result of a Task: awaits the task, then continues with
        /// binder. A faulted task raises its exception in the workflow.
        /// </summary>
        public static FSharpAsync<U> __n04b475371fcabd8c7d87987a<T, U>(FSharpAsyncBuilder builder, Task<T> task, FSharpFunc<T, FSharpAsync<U>> binder) =>
            builder.Bind(FSharpAsync.AwaitTask(task), binder);

        /// <summary>Ok becomes Choice1Of2 and Error becomes Choice2Of2.</summary>
        public static FSharpChoice<T, E> ofChoice<T, E>(FSharpResult<T, E> r) =>
            r.IsOk ? FSharpChoice<T, E>.NewChoice1Of2(r.ResultValue) : FSharpChoice<T, E>.NewChoice2Of2(r.ErrorValue);

        /// <summary>The Ok value; an Error throws.</summary>
        public static T UnwrapOk<T, E>(FSharpResult<T, E> r) {
            if (!r.IsOk) throw new ArgumentException("Expected an Ok result but got Error " + r.ErrorValue);
            return r.ResultValue;
        }

        /// <summary>The Error value; an Ok throws.</summary>
        public static E UnwrapError<T, E>(FSharpResult<T, E> r) {
            if (!r.IsError) throw new ArgumentException("Expected an Error result but got Ok " + r.ResultValue);
            return r.ErrorValue;
        }

        /// <summary>Stores value under key, replacing any value already there.</summary>
        public static void OverwriteExistingOrInsertNew<K, V>(IDictionary<K, V> d, K key, V value) {
            d[key] = value;
        }
    }
}
