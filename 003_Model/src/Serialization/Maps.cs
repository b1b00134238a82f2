/*
 * Converts lists of character-keyed pairs, with either double or Formula values, to and from CBOR,
 * where each pair becomes a two-element CBOR array holding the key and then the value. Encoding
 * passes a list and a shared stateless pair encoder to Core.σFromList. The decoding properties
 * return mappers from SymbolMaps. The pair decoders and list decoders defined here pair each
 * element decoder with Core.δToList. The float and formula paths differ only in how the second
 * array slot is written and read.
 */
using System;
using System.Diagnostics;
using PeterO.Cbor;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Formulas;
using App;
namespace Serialization
{
    [CompilationMapping(SourceConstructFlags.Module)]
    internal static class Maps
    {
        /// <summary>
        /// Hands the list and the shared FloatPairEncoder to Core.σFromList, which decides how the
        /// encoded pairs are combined.
        /// </summary>
        internal static CBORObject σFloatMap(FSharpList<Tuple<char, double>> m)
        {
            return Core.σFromList<Tuple<char, double>>(FloatPairEncoder.Instance, m);
        }
        /// <summary>
        /// Returns SymbolMaps.NumericSymbolMappers as it stands, so the decoding rules for float
        /// maps are defined there and not in this class.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static FSharpFunc<CBORObject, FSharpList<Tuple<char, double>>> δFloatMap
        {
            get
            {
                return SymbolMaps.NumericSymbolMappers;
            }
        }
        [Serializable]
        internal sealed class FloatPairEncoder : FSharpFunc<Tuple<char, double>, CBORObject>
        {
            [DebuggerNonUserCode]
            internal FloatPairEncoder()
            {
            }
            /// <summary>
            /// Writes the key first and the value second, which is the order FloatPairDecoder reads
            /// back. For example, ('x', 2.5) becomes a two-element array whose second element is
            /// 2.5.
            /// </summary>
            public override CBORObject Invoke(Tuple<char, double> tupledArg)
            {
                char item = tupledArg.Item1;
                double item2 = tupledArg.Item2;
                return CBORObject.FromObject(new CBORObject[]
                {
                    CBORObject.FromObject((object)item),
                    CBORObject.FromObject(item2)
                });
            }
            /// <summary>
            /// A single shared instance is enough because the encoder keeps no state between calls.
            /// </summary>
            internal static readonly FloatPairEncoder Instance = new FloatPairEncoder();
        }
        [Serializable]
        internal sealed class FloatPairDecoder : FSharpFunc<CBORObject, Tuple<char, double>>
        {
            [DebuggerNonUserCode]
            internal FloatPairDecoder()
            {
            }
            /// <summary>
            /// Reads slot 0 with AsInt32 and narrows it to char, so an input of 65 decodes to 'A'.
            /// Slot 1 is read with AsDouble, and any elements after index 1 are ignored.
            /// </summary>
            public override Tuple<char, double> Invoke(CBORObject b)
            {
                CBORObject cborobject = b[0];
                return new Tuple<char, double>((char)cborobject.AsInt32(), b[1].AsDouble());
            }
            internal static readonly FloatPairDecoder Instance = new FloatPairDecoder();
        }
        [Serializable]
        internal sealed class FloatMapListDecoder : FSharpFunc<CBORObject, FSharpList<Tuple<char, double>>>
        {
            /// <summary>
            /// The element decoder that Invoke applies through Core.δToList. It is set once by the
            /// constructor.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<CBORObject, Tuple<char, double>> δ;
            [DebuggerNonUserCode]
            internal FloatMapListDecoder(FSharpFunc<CBORObject, Tuple<char, double>> δ)
            {
                this.δ = δ;
            }
            public override FSharpList<Tuple<char, double>> Invoke(CBORObject a)
            {
                return Core.δToList<Tuple<char, double>>(this.δ, a);
            }
        }
        /// <summary>
        /// Follows the same path as σFloatMap, but the value slot is encoded by
        /// Mathematics.σFormula.
        /// </summary>
        internal static CBORObject σMap(FSharpList<Tuple<char, Formula>> m)
        {
            return Core.σFromList<Tuple<char, Formula>>(FormulaPairEncoder.Instance, m);
        }
        /// <summary>
        /// Returns SymbolMaps.FormulaSymbolMappers, so formula-map decoding is defined there.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static FSharpFunc<CBORObject, FSharpList<Tuple<char, Formula>>> δMap
        {
            get
            {
                return SymbolMaps.FormulaSymbolMappers;
            }
        }
        [Serializable]
        internal sealed class FormulaPairEncoder : FSharpFunc<Tuple<char, Formula>, CBORObject>
        {
            [DebuggerNonUserCode]
            internal FormulaPairEncoder()
            {
            }
            /// <summary>
            /// The second slot holds whatever Mathematics.σFormula produces. FormulaPairDecoder
            /// expects that same form, since it reads the slot back with Mathematics.δFormula.
            /// </summary>
            public override CBORObject Invoke(Tuple<char, Formula> tupledArg)
            {
                char item = tupledArg.Item1;
                Formula item2 = tupledArg.Item2;
                return CBORObject.FromObject(new CBORObject[]
                {
                    CBORObject.FromObject((object)item),
                    Mathematics.σFormula(item2)
                });
            }
            internal static readonly FormulaPairEncoder Instance = new FormulaPairEncoder();
        }
        [Serializable]
        internal sealed class FormulaPairDecoder : FSharpFunc<CBORObject, Tuple<char, Formula>>
        {
            [DebuggerNonUserCode]
            internal FormulaPairDecoder()
            {
            }
            /// <summary>
            /// Decodes the key the same way as FloatPairDecoder and passes slot 1 to
            /// Mathematics.δFormula.
            /// </summary>
            public override Tuple<char, Formula> Invoke(CBORObject b)
            {
                CBORObject cborobject = b[0];
                return new Tuple<char, Formula>((char)cborobject.AsInt32(), Mathematics.δFormula(b[1]));
            }
            internal static readonly FormulaPairDecoder Instance = new FormulaPairDecoder();
        }
        [Serializable]
        internal sealed class FormulaListDecoder : FSharpFunc<CBORObject, FSharpList<Tuple<char, Formula>>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<CBORObject, Tuple<char, Formula>> δ;
            [DebuggerNonUserCode]
            internal FormulaListDecoder(FSharpFunc<CBORObject, Tuple<char, Formula>> δ)
            {
                this.δ = δ;
            }
            /// <summary>
            /// Decoding depends entirely on the element decoder given to the constructor.
            /// </summary>
            public override FSharpList<Tuple<char, Formula>> Invoke(CBORObject a)
            {
                return Core.δToList<Tuple<char, Formula>>(this.δ, a);
            }
        }
    }
}
