/*
 * Converts collections to and from CBOR arrays for the serialization layer: each σ function maps
 * every element through a caller-supplied encoder and wraps the results in one CBOR array, and
 * δToList reads a CBOR object's Values back through a decoder. Lists, CBOR values, rows and
 * matrices are walked by small lazy sequence classes that share one state scheme: 0 is not
 * started, 2 means an element is current and 3 is finished. The inner enumerator is opened on the
 * first step and disposed at the end or on Close. A matrix becomes an array of inner arrays, each
 * built by a row sequence. The partial class also holds codecs for complex numbers, value options
 * and tick-count time spans, and ModuleValues holds their shared reader instances.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using PeterO.Cbor;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Serialization.ModuleValues
{
    /// <summary>
    /// Shared codec instances for numeric data sets, built once on first use of the class and
    /// reused by every caller.
    /// </summary>
    internal static class Mathematics
    {
        /// <summary>
        /// Writes each double of the immutable array as a CBOR number, in order, through
        /// Core.σFromSeq.
        /// </summary>
        internal static readonly FSharpFunc<ImmutableArray<double>, CBORObject> ToCbor = Serialization.Mathematics.DataSetEncoder.DataSetToCbor;
        /// <summary>
        /// Gives the data-set reader AsDouble as its per-value reader, so every item is read as a
        /// double and collected by Core.δToImmArray.
        /// </summary>
        internal static readonly FSharpFunc<CBORObject, ImmutableArray<double>> FromCbor = new Serialization.Mathematics.DataSetDecoder(Serialization.Mathematics.DoubleDecoder.DoubleFromCbor);
    }
}

namespace Serialization
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class Core
    {
        /// <summary>
        /// Hands out the shared TimeSpanMapper instance instead of building one on each access, so
        /// callers can pass it wherever an F# function value is expected.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static FSharpFunc<CBORObject, TimeSpan> δTimeSpan
        {
            get
            {
                return ModuleValues.Core.TimeSpanFromCbor;
            }
        }

        /// <summary>
        /// Writes a complex number as a two-item array with the real part first; for example 3 + 4i
        /// becomes [3.0, 4.0], so a reader must take index 0 as the real part.
        /// </summary>
        public static CBORObject σComplex(Complex c)
        {
            return CBORObject.FromObject(new CBORObject[]
            {
                CBORObject.FromObject(c.Real),
                CBORObject.FromObject(c.Imaginary)
            });
        }

        /// <summary>
        /// Maps an array eagerly, calling f once per element in index order; for example [1, 2]
        /// gives [f 1, f 2], and an empty array gives an empty CBOR array.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static CBORObject σFromArray<T>(FSharpFunc<T, CBORObject> f, T[] l)
        {
            // The null check must come before l.Length is read, so that a null array raises
            // ArgumentNullException instead of a NullReferenceException.
            bool flag = l == null;
            if (flag)
            {
                throw new ArgumentNullException("array");
            }
            CBORObject[] array = new CBORObject[l.Length];
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = f.Invoke(l[i]);
            }
            return CBORObject.FromObject(array);
        }

        /// <summary>
        /// Maps an F# list lazily through MappedList; f runs only while SeqModule.ToArray walks the
        /// sequence, so an exception from f surfaces from that call.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static CBORObject σFromList<T>(FSharpFunc<T, CBORObject> f, FSharpList<T> l)
        {
            return CBORObject.FromObject(SeqModule.ToArray<CBORObject>(new Core.MappedList<T>(f, l, null, 0, null)));
        }

        /// <summary>
        /// Reads every item of b's Values collection through δ, in the order that collection gives,
        /// into an F# list; a CBOR object with no values yields the empty list.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static FSharpList<T> δToList<T>(FSharpFunc<CBORObject, T> δ, CBORObject b)
        {
            // Only a placeholder for the sequence's current slot until the first item is decoded.
            T initial = default(T);
            return SeqModule.ToList<T>(new Core.MappedValues<T>(δ, b, null, 0, initial));
        }

        /// <summary>
        /// Encodes a two-dimensional array as an array of inner arrays, one for each T[] that
        /// FSUtils.Array2D.toJaggedArray yields for m.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        internal static CBORObject σArray2D<T>(FSharpFunc<T, CBORObject> f, T[,] m)
        {
            return CBORObject.FromObject(SeqModule.ToArray<CBORObject>(new Core.MappedMatrix<T>(f, m, null, 0, null)));
        }

        /// <summary>
        /// ValueNone becomes CBOR null and ValueSome x becomes whatever σVal gives for x, with no
        /// wrapper, so a σVal that itself yields null for some x cannot be told apart from
        /// ValueNone when the value is read back.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static CBORObject σVOpt<T>(FSharpFunc<T, CBORObject> σVal, FSharpValueOption<T> opt)
        {
            if (opt.Tag == 0)
            {
                return CBORObject.Null;
            }
            return σVal.Invoke(opt.Item);
        }

        /// <summary>
        /// Lazy sequence that yields f x for each element x of an F# list; State 0 means not
        /// started, 2 means current holds the last mapped element, and 3 means it has finished and
        /// released its enumerator.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto)]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class MappedList<T> : GeneratedSequenceBase<CBORObject>
        {
            /// <summary>
            /// Callers in this class pass State 0 and a null enum and current; the extra parameters
            /// only fill those slots.
            /// </summary>
            public MappedList(FSharpFunc<T, CBORObject> mapper, FSharpList<T> source, IEnumerator<T> @enum, int state, CBORObject current)
            {
                this.Mapper = mapper;
                this.Source = source;
                this.@enum = @enum;
                this.State = state;
                this.current = current;
            }

            /// <summary>
            /// Advances one step: returns 1 after putting the next mapped element in current and 0
            /// once the list is exhausted; for [a; b], successive calls give f a, then f b, then 0.
            /// </summary>
            public override int GenerateNext(ref IEnumerable<CBORObject> next)
            {
                // A finished sequence stays finished, and further calls keep returning 0 without
                // touching the list again.
                if (this.State == 3)
                {
                    this.current = null;
                    return 0;
                }
                if (this.State != 1)
                {
                    if (this.State != 2)
                    {
                        // The list's enumerator is opened only on the first step, so building a
                        // MappedList costs nothing until it is walked.
                        @enum = ((IEnumerable<T>)Source).GetEnumerator();
                        State = 1;
                    }
                    // An empty list fails the very first MoveNext and falls straight to the
                    // finishing code below, so it yields nothing.
                    if (@enum.MoveNext())
                    {
                        T elem = @enum.Current;
                        State = 2;
                        current = Mapper.Invoke(elem);
                        return 1;
                    }
                }
                // Finishing disposes the enumerator and clears current, so the sequence keeps no
                // reference to the list's elements or to the last mapped value.
                this.State = 3;
                LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<T>>(this.@enum);
                this.@enum = null;
                this.current = null;
                return 0;
            }

            /// <summary>
            /// Releases the enumerator if enumeration started but did not finish. The loop runs
            /// only once, because State is set to 3 before Dispose, so even a throwing Dispose
            /// leaves the loop.
            /// </summary>
            public override void Close()
            {
                Exception e = null;
                while (this.State != 3)
                {
                    try
                    {
                        if (this.State != 0)
                        {
                            this.State = 3;
                            LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<T>>(this.@enum);
                        }
                        this.State = 3;
                        this.current = null;
                    }
                    catch (Exception ex)
                    {
                        object obj = (ex is RuntimeWrappedException) ? ((RuntimeWrappedException)ex).WrappedException : ex;
                        e = (Exception)obj;
                    }
                }
                // The captured exception is rethrown only after State has reached 3, so the
                // sequence is marked finished even when disposal fails.
                if (e != null)
                {
                    throw e;
                }
            }

            /// <summary>
            /// True only between the first step and the end, the span in which an enumerator may
            /// still be open and Close has work to do.
            /// </summary>
            public override bool CheckClose
            {
                get
                {
                    return this.State != 0 && this.State != 3;
                }
            }

            [DebuggerNonUserCode]
            public override CBORObject LastGenerated
            {
                get
                {
                    return this.current;
                }
            }

            /// <summary>
            /// Each new enumeration restarts from State 0 over the same list and mapper, so the
            /// sequence can be walked more than once and maps the elements again each time.
            /// </summary>
            [DebuggerNonUserCode]
            public override IEnumerator<CBORObject> GetFreshEnumerator()
            {
                return new Core.MappedList<T>(Mapper, Source, null, 0, null);
            }

            public FSharpFunc<T, CBORObject> Mapper;

            public FSharpList<T> Source;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerator<T> @enum;

            /// <summary>
            /// Step state read and written by GenerateNext, Close and CheckClose; 1 is set only
            /// between opening the enumerator and the first MoveNext.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int State;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public CBORObject current;
        }

        /// <summary>
        /// Lazy sequence that decodes each item of a CBOR object's Values collection with δ, using
        /// the same step states as MappedList.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto)]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class MappedValues<T0> : GeneratedSequenceBase<T0>
        {
            public MappedValues(FSharpFunc<CBORObject, T0> δ, CBORObject source, IEnumerator<CBORObject> @enum, int state, T0 current)
            {
                this.δ = δ;
                this.Source = source;
                this.@enum = @enum;
                this.State = state;
                this.current = current;
            }

            public override int GenerateNext(ref IEnumerable<T0> next)
            {
                // default(T0) stands for an empty current slot, because T0 may be a value type
                // that cannot be null.
                T0 t = default(T0);
                if (this.State == 3)
                {
                    this.current = t;
                    return 0;
                }
                if (this.State != 1)
                {
                    if (this.State != 2)
                    {
                        // Values is read only on the first step, so the CBOR object must still
                        // hold its items when enumeration starts, not merely when the sequence is
                        // built.
                        @enum = Source.Values.GetEnumerator();
                        State = 1;
                    }
                    if (@enum.MoveNext())
                    {
                        CBORObject elem = @enum.Current;
                        this.State = 2;
                        // δ runs once per item during enumeration, and State is already 2 when it
                        // runs, so if decoding throws, a later Close still disposes the
                        // enumerator.
                        current = δ.Invoke(elem);
                        return 1;
                    }
                }
                this.State = 3;
                LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<CBORObject>>(this.@enum);
                this.@enum = null;
                this.current = t;
                return 0;
            }

            public override void Close()
            {
                Exception e = null;
                while (this.State != 3)
                {
                    try
                    {
                        if (this.State != 0)
                        {
                            this.State = 3;
                            LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<CBORObject>>(this.@enum);
                        }
                        this.State = 3;
                        this.current = default(T0);
                    }
                    catch (Exception ex)
                    {
                        object obj = (ex is RuntimeWrappedException) ? ((RuntimeWrappedException)ex).WrappedException : ex;
                        e = (Exception)obj;
                    }
                }
                if (e != null)
                {
                    throw e;
                }
            }

            public override bool CheckClose
            {
                get
                {
                    return this.State != 0 && this.State != 3;
                }
            }

            [DebuggerNonUserCode]
            public override T0 LastGenerated
            {
                get
                {
                    return this.current;
                }
            }

            [DebuggerNonUserCode]
            public override IEnumerator<T0> GetFreshEnumerator()
            {
                T0 b = default(T0);
                // Restarts from the same CBOR object and δ, so a second walk decodes every item
                // again.
                return new Core.MappedValues<T0>(δ, Source, null, 0, b);
            }

            public FSharpFunc<CBORObject, T0> δ;

            public CBORObject Source;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerator<CBORObject> @enum;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int State;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public T0 current;
        }

        /// <summary>
        /// Lazy sequence over one plain array that maps each element with the mapper; MappedMatrix
        /// uses it to build one inner CBOR array per T[].
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto)]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class MappedRow<T> : GeneratedSequenceBase<CBORObject>
        {
            public MappedRow(FSharpFunc<T, CBORObject> mapper, T[] row, IEnumerator<T> @enum, int state, CBORObject current)
            {
                this.Mapper = mapper;
                this.row = row;
                this.@enum = @enum;
                this.State = state;
                this.current = current;
            }

            public override int GenerateNext(ref IEnumerable<CBORObject> next)
            {
                if (this.State == 3)
                {
                    this.current = null;
                    return 0;
                }
                if (this.State != 1)
                {
                    if (this.State != 2)
                    {
                        @enum = ((IEnumerable<T>)row).GetEnumerator();
                        State = 1;
                    }
                    if (@enum.MoveNext())
                    {
                        T elem = @enum.Current;
                        State = 2;
                        current = Mapper.Invoke(elem);
                        return 1;
                    }
                }
                this.State = 3;
                LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<T>>(this.@enum);
                this.@enum = null;
                this.current = null;
                return 0;
            }

            public override void Close()
            {
                Exception e = null;
                while (this.State != 3)
                {
                    try
                    {
                        if (this.State != 0)
                        {
                            this.State = 3;
                            LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<T>>(this.@enum);
                        }
                        this.State = 3;
                        this.current = null;
                    }
                    catch (Exception ex)
                    {
                        object obj = (ex is RuntimeWrappedException) ? ((RuntimeWrappedException)ex).WrappedException : ex;
                        e = (Exception)obj;
                    }
                }
                if (e != null)
                {
                    throw e;
                }
            }

            public override bool CheckClose
            {
                get
                {
                    return this.State != 0 && this.State != 3;
                }
            }

            [DebuggerNonUserCode]
            public override CBORObject LastGenerated
            {
                get
                {
                    return this.current;
                }
            }

            [DebuggerNonUserCode]
            public override IEnumerator<CBORObject> GetFreshEnumerator()
            {
                return new Core.MappedRow<T>(Mapper, row, null, 0, null);
            }

            public FSharpFunc<T, CBORObject> Mapper;

            public T[] row;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerator<T> @enum;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int State;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public CBORObject current;
        }

        /// <summary>
        /// Lazy sequence over a two-dimensional array that yields one finished inner CBOR array for
        /// each T[] of the jagged form.
        /// </summary>
        [global::System.Serializable]
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto)]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class MappedMatrix<T> : GeneratedSequenceBase<CBORObject>
        {
            public MappedMatrix(FSharpFunc<T, CBORObject> mapper, T[,] matrix, IEnumerator<T[]> @enum, int state, CBORObject current)
            {
                this.Mapper = mapper;
                this.Matrix = matrix;
                this.@enum = @enum;
                this.State = state;
                this.current = current;
            }

            public override int GenerateNext(ref IEnumerable<CBORObject> next)
            {
                if (this.State == 3)
                {
                    this.current = null;
                    return 0;
                }
                if (this.State != 1)
                {
                    if (this.State != 2)
                    {
                        // Matrix is passed to FSUtils.Array2D.toJaggedArray only on the first
                        // step, not when the sequence is built.
                        @enum = ((IEnumerable<T[]>)FSUtils.Array2D.toJaggedArray<T>(Matrix)).GetEnumerator();
                        State = 1;
                    }
                    if (@enum.MoveNext())
                    {
                        T[] elem = @enum.Current;
                        State = 2;
                        // Each inner array is filled eagerly by walking a MappedRow to the end
                        // before it is yielded; for example, if the jagged form yields [a, b] and
                        // then [c, d], the outer array becomes [[f a, f b], [f c, f d]].
                        current = CBORObject.FromObject(SeqModule.ToArray<CBORObject>(new Core.MappedRow<T>(Mapper, elem, null, 0, null)));
                        return 1;
                    }
                }
                this.State = 3;
                LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<T[]>>(this.@enum);
                this.@enum = null;
                this.current = null;
                return 0;
            }

            public override void Close()
            {
                Exception e = null;
                while (this.State != 3)
                {
                    try
                    {
                        if (this.State != 0)
                        {
                            this.State = 3;
                            LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<T[]>>(this.@enum);
                        }
                        this.State = 3;
                        this.current = null;
                    }
                    catch (Exception ex)
                    {
                        object obj = (ex is RuntimeWrappedException) ? ((RuntimeWrappedException)ex).WrappedException : ex;
                        e = (Exception)obj;
                    }
                }
                if (e != null)
                {
                    throw e;
                }
            }

            public override bool CheckClose
            {
                get
                {
                    return this.State != 0 && this.State != 3;
                }
            }

            [DebuggerNonUserCode]
            public override CBORObject LastGenerated
            {
                get
                {
                    return this.current;
                }
            }

            [DebuggerNonUserCode]
            public override IEnumerator<CBORObject> GetFreshEnumerator()
            {
                return new Core.MappedMatrix<T>(Mapper, Matrix, null, 0, null);
            }

            public FSharpFunc<T, CBORObject> Mapper;

            public T[,] Matrix;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerator<T[]> @enum;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int State;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public CBORObject current;
        }

        /// <summary>
        /// Decoder from a CBOR tick count to a TimeSpan, written as an F# function class so that
        /// one instance can be shared wherever a reader function is passed.
        /// </summary>
        [global::System.Serializable]
        internal sealed class TimeSpanMapper : FSharpFunc<CBORObject, TimeSpan>
        {
            [DebuggerNonUserCode]
            internal TimeSpanMapper()
            {
            }

            public override TimeSpan Invoke(CBORObject x)
            {
                // x must be a CBOR number whose value fits in a long, or the checked conversion
                // throws; a tick is 100 ns, so 10000000 reads back as one second.
                return TimeSpan.FromTicks(x.AsNumber().ToInt64Checked());
            }

            /// <summary>
            /// One shared instance; the class has no fields, so sharing carries no state between
            /// calls.
            /// </summary>
            internal static readonly Core.TimeSpanMapper Instance = new Core.TimeSpanMapper();
        }
    }
}

namespace Serialization.ModuleValues
{
    /// <summary>
    /// Holder of the shared time-span reader that Core.δTimeSpan returns.
    /// </summary>
    internal static class Core
    {
        internal static readonly FSharpFunc<CBORObject, TimeSpan> TimeSpanFromCbor = Serialization.Core.TimeSpanMapper.Instance;
    }
}
