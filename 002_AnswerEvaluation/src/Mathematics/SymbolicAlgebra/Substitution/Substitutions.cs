/*
 * Holds substitutions keyed by single characters, each mapped either to a Formula or to
 * UnivariateDataF data, kept as ordered immutable arrays. Combine merges two instances with the
 * second taking precedence per character. Equality and hashing both work from the formula list and
 * the data list, so entry order matters.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using static Microsoft.FSharp.Core.LanguagePrimitives;
using ImmArray = FSUtils.ImmArray;
using ToStr = FSUtils.ToStr;


namespace Mathematics.SymbolicAlgebra.Substitution {
    [Serializable]
    public partial class Substitutions {
        internal ImmutableArray<Tuple<char, Formulas.Formula>> formulaEntries;
        public ImmutableArray<Tuple<char, Formulas.Formula>> Formulas {
            get => formulaEntries;
        }

        internal ImmutableArray<Tuple<char, Formulas.UnivariateDataF>> dataEntries;
        internal FSharpMap<char, Formulas.Formula> formulasMap;
        internal FSharpMap<char, Formulas.UnivariateDataF> dataMap;
        internal FSharpSet<char> variables;
        public FSharpSet<char> Variables {
            get => variables;
        }

        public ImmutableArray<Tuple<char, Formulas.UnivariateDataF>> Data {
            get => dataEntries;
        }

        public static Substitutions Empty {
            // Builds the empty instance by passing an empty formula array and Some of an empty
            // data array to the constructor.
            get => new Substitutions(ImmutableArray.Create<Tuple<char, Formulas.Formula>>(), FSharpOption<IReadOnlyCollection<Tuple<char, Formulas.UnivariateDataF>>>.Some(ImmutableArray.Create<Tuple<char, Formulas.UnivariateDataF>>()));
        }

        /// <summary>
        /// Keeps a's formula entries whose character is absent from b, then appends all of b's. For
        /// example, a = [x:f1, y:f2] and b = [y:f3] gives [x:f1, y:f3]. Duplicates already inside b
        /// are kept.
        /// </summary>
        public static Substitutions Combine(Substitutions a, Substitutions b) {
            var formulaEntries = ImmArray.concat(new[] {
                ImmArray.filter(FuncConvert.FromFunc<Tuple<char, Formulas.Formula>, bool>(tuple => !b.Formulas.Any(tuple1 => tuple1.Item1 == tuple.Item1)), a.Formulas),
                b.Formulas}
            );
            // Applies the same override rule to data, independently of formulas, so a formula for
            // 'x' in b does not drop a data entry for 'x' from a.
            var dataEntries = ImmArray.concat(new[] {ImmArray.filter(
                    FuncConvert.FromFunc<Tuple<char, Formulas.UnivariateDataF>, bool>(tuple => !b.Data.Any(tuple2 => tuple2.Item1 == tuple.Item1)),
                    a.Data),
                b.Data}
            );
            return new Substitutions(formulaEntries, FSharpOption<IReadOnlyCollection<Tuple<char, Formulas.UnivariateDataF>>>.Some(dataEntries));
        }

        public override string ToString() {
            // Only formula entries go into the text, so data entries do not appear in ToString.
            var props = ImmArray.map(
                FuncConvert.FromFunc<Tuple<char, Formulas.Formula>, object>(formula => formula),
                Formulas);
            return ToStr.typeProps("Substitutions", props);
        }

        public override int GetHashCode() {
            var hashCode = HashCompare.GenericHashWithComparerIntrinsic(GenericEqualityERComparer, Formulas);
            // Multiplies the formula hash by 33 (shift by 5 plus itself) before XOR-ing in the
            // data hash, so the two lists do not contribute symmetrically; overflow simply wraps.
            hashCode = (hashCode << 5) + hashCode;
            return hashCode ^ HashCompare.GenericHashWithComparerIntrinsic(GenericEqualityERComparer, Data);
        }

        public override bool Equals(object bObj) {
            // Compares formulas, then the data keys in order, then the data values in order,
            // short-circuiting at the first mismatch.
            if (bObj is Substitutions b)
                return HashCompare.GenericEqualityWithComparerIntrinsic(GenericEqualityComparer, Formulas, b.Formulas) &&
                       HashCompare.GenericEqualityWithComparerIntrinsic(GenericEqualityComparer,
                           ImmArray.map(FuncConvert.FromFunc<Tuple<char, Formulas.UnivariateDataF>, char>(tuple2 => tuple2.Item1), Data),
                           ImmArray.map(FuncConvert.FromFunc<Tuple<char, Formulas.UnivariateDataF>, char>(tuple => tuple.Item1), b.Data))
                       &&
                       HashCompare.GenericEqualityWithComparerIntrinsic(GenericEqualityComparer,
                           ImmArray.map(FuncConvert.FromFunc<Tuple<char, Formulas.UnivariateDataF>, Formulas.UnivariateDataF>(tuple1 => tuple1.Item2), Data),
                           ImmArray.map(FuncConvert.FromFunc<Tuple<char, Formulas.UnivariateDataF>, Formulas.UnivariateDataF>(tuple3 => tuple3.Item2), b.Data)
                       );
            // Null or any other type is never equal.
            return false;
        }
    }
}
