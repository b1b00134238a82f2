using System;
using System.Collections.Generic;
using Formulas;
using Mathematics.Results;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Mathematics.SymbolicAlgebra.Simplification {
    /// <summary>
    /// Exact sine, cosine and tangent of the multiples of π/12. The map is keyed by the angle
    /// divided by π, as a reduced Rational in [0, 2): 1/6 is π/6, 3/2 is 3π/2. Each value is
    /// (sin, cos, tan), with tan ValueNone at π/2 and 3π/2.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class TrigCommonAnglesData {
        static Formula rational(int n, int d) => Formula.NewResult(Result.NewRA(new Rational(n, d)));
        static Formula sqrt(int n) => Formula.NewF1(Univariate.Sqrt, Formula.Int(n));
        static Formula neg(Formula f) => Formula.NewF1(Univariate.Neg, f);

        /// <summary>1/2</summary>
        public static readonly Formula AngleFormula01 = rational(1, 2);
        /// <summary>√2/2</summary>
        public static readonly Formula AngleFormula02 = sqrt(2) / 2;
        /// <summary>√3/2</summary>
        public static readonly Formula AngleFormula03 = sqrt(3) / 2;
        /// <summary>√3</summary>
        public static readonly Formula AngleFormula04 = sqrt(3);
        /// <summary>√3/3</summary>
        public static readonly Formula AngleFormula05 = sqrt(3) / 3;
        /// <summary>(√6 - √2)/4, the sine of π/12</summary>
        public static readonly Formula AngleFormula06 = (sqrt(6) - sqrt(2)) / 4;
        /// <summary>(√6 + √2)/4, the cosine of π/12</summary>
        public static readonly Formula AngleFormula07 = (sqrt(6) + sqrt(2)) / 4;
        /// <summary>2 - √3, the tangent of π/12</summary>
        public static readonly Formula AngleFormula08 = 2 - sqrt(3);
        /// <summary>2 + √3, the tangent of 5π/12</summary>
        public static readonly Formula AngleFormula09 = 2 + sqrt(3);
        public static readonly Formula AngleFormula10 = neg(AngleFormula01);
        public static readonly Formula AngleFormula11 = neg(AngleFormula02);
        public static readonly Formula AngleFormula12 = neg(AngleFormula03);
        public static readonly Formula AngleFormula13 = neg(AngleFormula04);
        public static readonly Formula AngleFormula14 = neg(AngleFormula05);
        public static readonly Formula AngleFormula15 = neg(AngleFormula06);
        public static readonly Formula AngleFormula16 = neg(AngleFormula07);
        public static readonly Formula AngleFormula17 = neg(AngleFormula08);
        public static readonly Formula AngleFormula18 = neg(AngleFormula09);
        /// <summary>1</summary>
        public static readonly Formula AngleFormula19 = Formula.Int(1);
        /// <summary>-1</summary>
        public static readonly Formula AngleFormula20 = Formula.Int(-1);

        static readonly Formula zero = Formula.Int(0);

        public static readonly FSharpMap<Rational, Tuple<Formula, Formula, FSharpValueOption<Formula>>> CommonAngles = build();

        static FSharpMap<Rational, Tuple<Formula, Formula, FSharpValueOption<Formula>>> build() {
            // Sines of 0, π/12, ..., π/2 and their negatives; a cosine is the sine of the
            // complementary angle.
            Formula[] s = { zero, AngleFormula06, AngleFormula01, AngleFormula02, AngleFormula03, AngleFormula07, AngleFormula19 };
            Formula[] minusS = { zero, AngleFormula15, AngleFormula10, AngleFormula11, AngleFormula12, AngleFormula16, AngleFormula20 };
            // Tangents of 0, π/12, ..., 5π/12 and their negatives; π/2 has none.
            Formula[] t = { zero, AngleFormula08, AngleFormula05, AngleFormula19, AngleFormula04, AngleFormula09 };
            Formula[] minusT = { zero, AngleFormula17, AngleFormula14, AngleFormula20, AngleFormula13, AngleFormula18 };
            var entries = new List<Tuple<Rational, Tuple<Formula, Formula, FSharpValueOption<Formula>>>>();
            for (var k = 0; k < 24; k++) {
                Formula sin, cos;
                if (k <= 6) { sin = s[k]; cos = s[6 - k]; }
                else if (k <= 12) { sin = s[12 - k]; cos = minusS[k - 6]; }
                else if (k <= 18) { sin = minusS[k - 12]; cos = minusS[18 - k]; }
                else { sin = minusS[24 - k]; cos = s[k - 18]; }
                var m = k % 12;
                var tan = m == 6 ? FSharpValueOption<Formula>.ValueNone
                        : FSharpValueOption<Formula>.NewValueSome(m < 6 ? t[m] : minusT[12 - m]);
                entries.Add(Tuple.Create(Rational.SimpRA(k, 12), Tuple.Create(sin, cos, tan)));
            }
            return MapModule.OfSeq(entries);
        }
    }
}
