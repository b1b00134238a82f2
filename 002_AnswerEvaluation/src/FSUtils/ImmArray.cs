using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace FSUtils {
    /// <summary>
    /// Array-module functions over ImmutableArray. Every function builds a new array and leaves
    /// its input alone. Inputs are taken as IReadOnlyCollection so an ImmutableArray, an array or
    /// an F# list can be passed; outputs are always ImmutableArray.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class ImmArray {
        public static ImmutableArray<U> map<T, U>(FSharpFunc<T, U> mapping, IReadOnlyCollection<T> source) {
            var b = ImmutableArray.CreateBuilder<U>(source.Count);
            foreach (var x in source) b.Add(mapping.Invoke(x));
            return b.MoveToImmutable();
        }

        /// <summary>The mapping gets the index first, then the element.</summary>
        public static ImmutableArray<U> mapi<T, U>(FSharpFunc<int, FSharpFunc<T, U>> mapping, IReadOnlyCollection<T> source) {
            var f = OptimizedClosures.FSharpFunc<int, T, U>.Adapt(mapping);
            var b = ImmutableArray.CreateBuilder<U>(source.Count);
            var i = 0;
            foreach (var x in source) b.Add(f.Invoke(i++, x));
            return b.MoveToImmutable();
        }

        /// <summary>Pairs elements by position. Both inputs must have the same length.</summary>
        public static ImmutableArray<V> map2<T, U, V>(FSharpFunc<T, FSharpFunc<U, V>> mapping, IReadOnlyCollection<T> source1, IReadOnlyCollection<U> source2) {
            if (source1.Count != source2.Count)
                throw new ArgumentException("The arrays have different lengths: " + source1.Count + " and " + source2.Count, nameof(source2));
            var f = OptimizedClosures.FSharpFunc<T, U, V>.Adapt(mapping);
            var b = ImmutableArray.CreateBuilder<V>(source1.Count);
            using (var e2 = source2.GetEnumerator())
                foreach (var x in source1) {
                    e2.MoveNext();
                    b.Add(f.Invoke(x, e2.Current));
                }
            return b.MoveToImmutable();
        }

        public static ImmutableArray<T> init<T>(int count, FSharpFunc<int, T> initializer) {
            if (count < 0) throw new ArgumentException("The input must be non-negative.", nameof(count));
            var b = ImmutableArray.CreateBuilder<T>(count);
            for (var i = 0; i < count; i++) b.Add(initializer.Invoke(i));
            return b.MoveToImmutable();
        }

        public static ImmutableArray<T> filter<T>(FSharpFunc<T, bool> predicate, IReadOnlyCollection<T> source) {
            var b = ImmutableArray.CreateBuilder<T>();
            foreach (var x in source) if (predicate.Invoke(x)) b.Add(x);
            return b.ToImmutable();
        }

        /// <summary>Keeps the ValueSome results of chooser, in order.</summary>
        public static ImmutableArray<U> chooseV<T, U>(FSharpFunc<T, FSharpValueOption<U>> chooser, IReadOnlyCollection<T> source) {
            var b = ImmutableArray.CreateBuilder<U>();
            foreach (var x in source) {
                var r = chooser.Invoke(x);
                if (r.IsSome) b.Add(r.Item);
            }
            return b.ToImmutable();
        }

        /// <summary>Item1 holds the elements that satisfy the predicate, Item2 the rest; both keep their order.</summary>
        public static Tuple<ImmutableArray<T>, ImmutableArray<T>> partition<T>(FSharpFunc<T, bool> predicate, IReadOnlyCollection<T> source) {
            var yes = ImmutableArray.CreateBuilder<T>();
            var no = ImmutableArray.CreateBuilder<T>();
            foreach (var x in source) (predicate.Invoke(x) ? yes : no).Add(x);
            return Tuple.Create(yes.ToImmutable(), no.ToImmutable());
        }

        /// <summary>Stable sort on the projected keys, compared with F# structural comparison.</summary>
        public static ImmutableArray<T> sortBy<T, K>(FSharpFunc<T, K> projection, IReadOnlyCollection<T> source) {
            var comparer = Comparer<K>.Create((a, b) => LanguagePrimitives.HashCompare.GenericComparisonIntrinsic(a, b));
            return source.OrderBy(projection.Invoke, comparer).ToImmutableArray();
        }

        /// <summary>
        /// Groups by key under F# structural equality. Groups come in the order their keys first
        /// appear, and each group keeps the order of its elements.
        /// </summary>
        public static ImmutableArray<Tuple<K, ImmutableArray<T>>> groupBy<T, K>(FSharpFunc<T, K> projection, IReadOnlyCollection<T> source) {
            var groups = new Dictionary<K, ImmutableArray<T>.Builder>(HashIdentity.Structural<K>());
            var keys = new List<K>();
            foreach (var x in source) {
                var k = projection.Invoke(x);
                if (!groups.TryGetValue(k, out var g)) {
                    g = ImmutableArray.CreateBuilder<T>();
                    groups.Add(k, g);
                    keys.Add(k);
                }
                g.Add(x);
            }
            return keys.Select(k => Tuple.Create(k, groups[k].ToImmutable())).ToImmutableArray();
        }

        /// <summary>Drops repeats under F# structural equality; the first occurrence stays in place.</summary>
        public static ImmutableArray<T> distinct<T>(IReadOnlyCollection<T> source) =>
            source.Distinct(HashIdentity.Structural<T>()).ToImmutableArray();

        public static ImmutableArray<T> concat<T>(IEnumerable<ImmutableArray<T>> sources) {
            var b = ImmutableArray.CreateBuilder<T>();
            foreach (var s in sources) b.AddRange(s);
            return b.ToImmutable();
        }

        /// <summary>Each element with its index, from 0.</summary>
        public static ImmutableArray<ValueTuple<int, T>> indexed<T>(IReadOnlyCollection<T> source) {
            var b = ImmutableArray.CreateBuilder<ValueTuple<int, T>>(source.Count);
            var i = 0;
            foreach (var x in source) b.Add(new ValueTuple<int, T>(i++, x));
            return b.MoveToImmutable();
        }

        /// <summary>Neighbouring pairs: [a; b; c] gives [(a, b); (b, c)]. Fewer than two elements give an empty array.</summary>
        public static ImmutableArray<ValueTuple<T, T>> pairwise<T>(IReadOnlyCollection<T> source) {
            var b = ImmutableArray.CreateBuilder<ValueTuple<T, T>>(Math.Max(0, source.Count - 1));
            var first = true;
            T prev = default(T);
            foreach (var x in source) {
                if (!first) b.Add(new ValueTuple<T, T>(prev, x));
                prev = x;
                first = false;
            }
            return b.ToImmutable();
        }

        public static FSharpValueOption<T> tryLastV<T>(IReadOnlyCollection<T> source) =>
            source.Count == 0 ? FSharpValueOption<T>.ValueNone : FSharpValueOption<T>.NewValueSome(source.Last());

        /// <summary>ValueNone when index is outside the array.</summary>
        public static FSharpValueOption<T> tryItem<T>(int index, IReadOnlyCollection<T> source) =>
            index < 0 || index >= source.Count ? FSharpValueOption<T>.ValueNone : FSharpValueOption<T>.NewValueSome(source.ElementAt(index));

        public static T[] toArray<T>(IReadOnlyCollection<T> source) => source.ToArray();
    }
}
