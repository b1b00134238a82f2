using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using PeterO.Cbor;
using Serialization;

namespace App
{
    /// <summary>
    /// The readers of the symbol maps (letter to number, letter to formula) that Serialization.Maps
    /// writes: a list of [letter code, value] pairs.
    /// </summary>
    internal static class SymbolMaps
    {
        internal static readonly FSharpFunc<CBORObject, FSharpList<Tuple<char, double>>> NumericSymbolMappers =
            new Maps.FloatMapListDecoder(Maps.FloatPairDecoder.Instance);

        internal static readonly FSharpFunc<CBORObject, FSharpList<Tuple<char, Formulas.Formula>>> FormulaSymbolMappers =
            new Maps.FormulaListDecoder(Maps.FormulaPairDecoder.Instance);
    }
}
