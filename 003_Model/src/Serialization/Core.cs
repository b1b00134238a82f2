using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Core;
using PeterO.Cbor;

namespace Serialization
{
    /// <summary>
    /// The generic helpers of the codecs: options, sequences, arrays, matrices and choices. Each σ
    /// has the δ that reads back what it writes.
    /// </summary>
    public static partial class Core
    {
        /// <summary>
        /// None is an empty array and Some x the one-element array [σVal x], so that an option
        /// of an option, or an option holding CBOR null, stays readable.
        /// </summary>
        public static CBORObject σOpt<T>(FSharpFunc<T, CBORObject> σVal, FSharpOption<T> opt)
        {
            var a = CBORObject.NewArray();
            if (opt != null) a.Add(σVal.Invoke(opt.Value));
            return a;
        }

        /// <summary>
        /// Reads what σOpt writes. A CBOR null (or an absent value) also reads as None.
        /// </summary>
        public static FSharpOption<T> δOpt<T>(FSharpFunc<CBORObject, T> δVal, CBORObject cb)
        {
            if (cb == null || cb.IsNull) return null;
            return cb.Count == 0 ? null : FSharpOption<T>.Some(δVal.Invoke(cb[0]));
        }

        /// <summary>Item i of the array, or None when the array is shorter (fields added later).</summary>
        internal static FSharpOption<CBORObject> TryItem(CBORObject a, int i) =>
            a.Type == CBORType.Array && a.Count > i ? FSharpOption<CBORObject>.Some(a[i]) : null;

        /// <summary>Encodes each item of a sequence, in order, into one CBOR array.</summary>
        public static CBORObject σFromSeq<T>(FSharpFunc<T, CBORObject> f, IEnumerable<T> s)
        {
            var a = CBORObject.NewArray();
            foreach (var x in s) a.Add(f.Invoke(x));
            return a;
        }

        /// <summary>Encodes a row (any read-only collection, e.g. an ImmutableArray) into one CBOR array.</summary>
        public static CBORObject σFromRow<T>(FSharpFunc<T, CBORObject> f, IEnumerable<T> row) => σFromSeq(f, row);

        public static ImmutableArray<T> δToImmArray<T>(FSharpFunc<CBORObject, T> δ, CBORObject b)
        {
            var builder = ImmutableArray.CreateBuilder<T>(b.Count);
            foreach (var x in b.Values) builder.Add(δ.Invoke(x));
            return builder.MoveToImmutable();
        }

        public static T[] δToArray<T>(FSharpFunc<CBORObject, T> δ, CBORObject b)
        {
            var r = new T[b.Count];
            for (int i = 0; i < r.Length; i++) r[i] = δ.Invoke(b[i]);
            return r;
        }

        /// <summary>Reads what σArray2D writes: an array of rows, all of the first row's length.</summary>
        public static T[,] δArray2D<T>(FSharpFunc<CBORObject, T> δ, CBORObject b)
        {
            int rows = b.Count;
            int cols = rows == 0 ? 0 : b[0].Count;
            var m = new T[rows, cols];
            for (int i = 0; i < rows; i++)
            {
                var row = b[i];
                for (int j = 0; j < cols; j++) m[i, j] = δ.Invoke(row[j]);
            }
            return m;
        }

        /// <summary>Choice1Of2 a is [0, σ1 a] and Choice2Of2 b is [1, σ2 b].</summary>
        public static CBORObject σChoice<T1, T2>(FSharpFunc<T1, CBORObject> σ1, FSharpFunc<T2, CBORObject> σ2, FSharpChoice<T1, T2> c)
        {
            if (c is FSharpChoice<T1, T2>.Choice1Of2 c1)
                return CBORObject.FromObject(new[] { CBORObject.FromObject(0), σ1.Invoke(c1.Item) });
            var c2 = (FSharpChoice<T1, T2>.Choice2Of2)c;
            return CBORObject.FromObject(new[] { CBORObject.FromObject(1), σ2.Invoke(c2.Item) });
        }

        public static FSharpChoice<T1, T2> δChoice<T1, T2>(FSharpFunc<CBORObject, T1> δ1, FSharpFunc<CBORObject, T2> δ2, CBORObject a)
        {
            switch (a[0].AsInt32())
            {
                case 0: return FSharpChoice<T1, T2>.NewChoice1Of2(δ1.Invoke(a[1]));
                case 1: return FSharpChoice<T1, T2>.NewChoice2Of2(δ2.Invoke(a[1]));
                default: throw new MatchFailureException("SerializationCore.fs", 0, 0);
            }
        }

        /// <summary>An instant is its UTC DateTime in DateTime.ToBinary form, as σTimedActivity writes it.</summary>
        public static CBORObject σInstant(FSUtils.Instant i) => CBORObject.FromObject(i.DT.ToBinary());

        public static FSUtils.Instant δInstant(CBORObject cb) =>
            FSUtils.Instant.FromUTCDateTime(DateTime.FromBinary(cb.AsNumber().ToInt64Checked()));

        /// <summary>A TimeSpan is its tick count, which δTimeSpan reads back.</summary>
        public static CBORObject σTimeSpan(TimeSpan t) => CBORObject.FromObject(t.Ticks);

    }
}
