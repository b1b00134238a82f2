using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using PeterO.Cbor;

namespace Serialization
{
    /// <summary>
    /// Codecs of the mathematical values: formulas, statements, formula text, units, numbers with
    /// their display properties, intervals, data sets and distributions. Each δ reads what its σ
    /// writes; the trees are written case by case through Structural.
    /// </summary>
    public static class Mathematics
    {
        public static CBORObject σFormula(Formulas.Formula f) => Structural.σ(f);
        public static Formulas.Formula δFormula(CBORObject a) => Structural.δ<Formulas.Formula>(a);

        public static CBORObject σStatement(Formulas.Statement s) => Structural.σ(s);
        public static Formulas.Statement δStatement(CBORObject a) => Structural.δ<Formulas.Statement>(a);

        /// <summary>An equation is the pair [left side, right side].</summary>
        public static Formulas.Equation δEquation(CBORObject a) => new Formulas.Equation(δFormula(a[0]), δFormula(a[1]));

        public static CBORObject σFT(EduTypes.FormulaTerm ft) => Structural.σ(ft);
        public static EduTypes.FormulaTerm δFT(CBORObject a) => Structural.δ<EduTypes.FormulaTerm>(a);

        public static CBORObject σUnits(EduTypes.Units u) => Structural.σ(u);
        public static EduTypes.Units δUnits(CBORObject a) => Structural.δ<EduTypes.Units>(a);

        public static CBORObject σFloatProperties(EduTypes.FloatProperties fp) => Structural.σ(fp);
        public static EduTypes.FloatProperties δFloatProperties(CBORObject a) => Structural.δ<EduTypes.FloatProperties>(a);

        public static CBORObject σInterval(Intervals.Interval i) => Structural.σ(i);
        public static Intervals.Interval δInterval(CBORObject a) => Structural.δ<Intervals.Interval>(a);

        public static CBORObject σRangeDisplayType(Intervals.RangeDisplayType r) => Structural.σ(r);
        public static Intervals.RangeDisplayType δRangeDisplayType(CBORObject a) => Structural.δ<Intervals.RangeDisplayType>(a);

        public static CBORObject σDistribution(StatisticalTypes.Distribution d) => Structural.σ(d);
        public static StatisticalTypes.Distribution δDistribution(CBORObject a) => Structural.δ<StatisticalTypes.Distribution>(a);

        public static CBORObject σUnivariateDataF(Formulas.UnivariateDataF d) => Structural.σ(d);
        public static Formulas.UnivariateDataF δUnivariateDataF(CBORObject a) => Structural.δ<Formulas.UnivariateDataF>(a);

        /// <summary>A data set of numbers is the array of its values.</summary>
        public static class DataSetEncoder
        {
            internal static readonly FSharpFunc<ImmutableArray<double>, CBORObject> DataSetToCbor =
                FSharpFunc<ImmutableArray<double>, CBORObject>.FromConverter(xs => Core.σFromSeq(FSharpFunc<double, CBORObject>.FromConverter(x => CBORObject.FromObject(x)), xs));
        }

        public static class DoubleDecoder
        {
            internal static readonly FSharpFunc<CBORObject, double> DoubleFromCbor = FSharpFunc<CBORObject, double>.FromConverter(cb => cb.AsDouble());
        }

        /// <summary>Reads a data set, each value with the given reader.</summary>
        [Serializable]
        public sealed class DataSetDecoder : FSharpFunc<CBORObject, ImmutableArray<double>>
        {
            internal readonly FSharpFunc<CBORObject, double> δ;
            internal DataSetDecoder(FSharpFunc<CBORObject, double> δ) { this.δ = δ; }
            public override ImmutableArray<double> Invoke(CBORObject a) => Core.δToImmArray(δ, a);
        }
    }
}
