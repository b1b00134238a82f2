/*
 * Builds 2×3 affine transforms whose six entries are symbolic formulas, and compiles them into one
 * machine calculator per entry for fast evaluation. FromTransformation turns each transformation
 * case into a matrix, recursing through compositions and combining the results with multiply.
 * multiply keeps an implied bottom row of 0 0 1, so translations add up through the third column.
 * FastTransform.FromMatrixTransform builds the per-entry calculators, and SetVar pushes a variable
 * update to every calculator in its mcs list. MachinePoint pairs two calculators for x and y.
 */
using System;
using Mathematics;
using Mathematics.Results;
using Formula = Formulas.Formula;
using Formulas;
using GraphRendering;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using GraphTypes;
using V2D = GraphTypes.Vector2D;
using P = GraphTypes.Point;

namespace ViewModel.FastGraphs {
    [Serializable]
    public partial class MachinePoint {
        internal MachineCalc.MachineCalc YCalc;
        internal MachineCalc.MachineCalc XCalc;
        /// <summary>
        /// Both coordinates are evaluated with the same argument f, so one parameter value yields
        /// one point.
        /// </summary>
        public V2D CalculateWith(double f) => new V2D(XCalc.CalculateWith(f), YCalc.CalculateWith(f));
        /// <summary>
        /// The + on F# sets is union, so a variable used by either coordinate appears once in the
        /// result.
        /// </summary>
        public FSharpSet<char> Variables => XCalc.Variables+YCalc.Variables;
    }
    [Serializable]
    public partial class MatrixTransform {
        /// <summary>
        /// Entries are named by row then column: row 0 gives x, row 1 gives y, and column 2 holds
        /// the translation, as translate and multiply use them.
        /// </summary>
        internal Formula Element12;
        internal Formula Element11;
        internal Formula Element10;
        internal Formula Element02;
        internal Formula Element01;
        internal Formula Element00;
        /// <summary>
        /// A new instance is built on every access, with ones on the diagonal and zeros elsewhere,
        /// in constructor order 00, 01, 02, 10, 11, 12.
        /// </summary>
        public static MatrixTransform Identity =>
            new MatrixTransform(
                NumericLiteralZ.FromOne(),
                NumericLiteralZ.FromZero(),
                NumericLiteralZ.FromZero(),
                NumericLiteralZ.FromZero(),
                NumericLiteralZ.FromOne(),
                NumericLiteralZ.FromZero()
            );
        /// <summary>
        /// Any case other than Rotate, Translate and Matrix falls to the final branch and is cast
        /// to Compose, so any other case throws InvalidCastException there.
        /// </summary>
        public static MatrixTransform FromTransformation(Transformation t) {
            if (t is Transformation.Rotate r) {
                var θ = r.θ;
                var p = r.Center;
                // Rotation about p: shift p to the origin, rotate, then shift back. With column
                // vectors the rightmost factor acts first, so the centre p maps to 0, stays at 0
                // under the rotation, and returns to p.
                return multiply(translate(p), multiply(rotate(θ), translate(-p)));
            } else if (t is Transformation.Translate tr) {
                return translate(tr.Item);
            } else if (t is Transformation.Matrix m) {
                var d = m.Entry11;
                var b = m.Entry10;
                var c = m.Entry01;
                var a = m.Entry00;
                // The 2×2 entries fill the linear part in row order (a c / b d), and the
                // translation column is zero.
                return new MatrixTransform(a,c,NumericLiteralZ.FromZero(),b,d,NumericLiteralZ.FromZero());
            } else {
                var trans = ((Transformation.Compose)t).Item;
                var mts = ListModule.Map(FSharpFunc<Transformation, MatrixTransform>.FromConverter(x => MatrixTransform.FromTransformation(x)), trans);
                // Folds from Identity in list order, giving t1·t2·…·tn with the first listed
                // transformation leftmost; an empty list yields Identity.
                return ListModule.Fold(FSharpFunc<MatrixTransform, FSharpFunc<MatrixTransform, MatrixTransform>>.FromConverter(a => FSharpFunc<MatrixTransform, MatrixTransform>.FromConverter(b => multiply(a, b))), MatrixTransform.Identity, mts);
            }
        }
        /// <summary>
        /// Curried form of multiply for F# callers: Multiply.Invoke(a).Invoke(b) builds the same
        /// product as multiply(a, b).
        /// </summary>
        public static FSharpFunc<MatrixTransform, FSharpFunc<MatrixTransform, MatrixTransform>> Multiply => FSharpFunc<MatrixTransform, FSharpFunc<MatrixTransform,MatrixTransform>>.FromConverter(a=>FSharpFunc<MatrixTransform,MatrixTransform>.FromConverter(b=>multiply(a,b)));
        
        /// <summary>
        /// The linear part is the identity, and p.X and p.Y go into the translation column.
        /// </summary>
        internal static MatrixTransform translate(P p) =>
            new MatrixTransform(
                NumericLiteralZ.FromOne(),
                NumericLiteralZ.FromZero(),
                p.X,
                NumericLiteralZ.FromZero(),
                NumericLiteralZ.FromOne(),
                p.Y
            );
        
        /// <summary>
        /// Builds the rotation matrix [cos −sin; sin cos] symbolically, so θ may itself contain
        /// variables.
        /// </summary>
        internal static MatrixTransform rotate(Formula θ) {
            return new MatrixTransform(
                    Formula.NewF1(Univariate.Cos, θ),
                    Formula.NewF1(Univariate.Neg, Formula.NewF1(Univariate.Sin, θ)),
                    NumericLiteralZ.FromZero(),
                    Formula.NewF1(Univariate.Sin, θ),
                    Formula.NewF1(Univariate.Cos, θ),
                    NumericLiteralZ.FromZero()
                );
        }

        /// <summary>
        /// Treats each operand as a 3×3 matrix with bottom row 0 0 1, so only the third column
        /// picks up A's own translation. For example, translate(p)·translate(q) gives a02 = 1·q.X +
        /// 0·q.Y + p.X = p.X + q.X. Every entry passes through FastGraphHelpers.SimplifyOrZero.
        /// </summary>
        internal static MatrixTransform multiply(MatrixTransform A, MatrixTransform B) {
            var a00 = FastGraphHelpers.SimplifyOrZero(A.Element00*B.Element00+A.Element01*B.Element10);
            var a01 = FastGraphHelpers.SimplifyOrZero(A.Element00*B.Element01+A.Element01*B.Element11);
            var a02 = FastGraphHelpers.SimplifyOrZero(A.Element00*B.Element02+A.Element01*B.Element12+A.Element02);
            var a10 = FastGraphHelpers.SimplifyOrZero(A.Element10*B.Element00+A.Element11*B.Element10);
            var a11 = FastGraphHelpers.SimplifyOrZero(A.Element10*B.Element01+A.Element11*B.Element11);
            var a12 = FastGraphHelpers.SimplifyOrZero(A.Element10*B.Element02+A.Element11*B.Element12+A.Element12);
            return new MatrixTransform(a00, a01, a02, a10, a11, a12);
        }
    }
    [Serializable]
    public partial class FastTransform {
        internal MachineCalc.MachineCalc Calc12;
        internal MachineCalc.MachineCalc Calc11;
        internal MachineCalc.MachineCalc Calc10;
        internal MachineCalc.MachineCalc Calc02;
        internal MachineCalc.MachineCalc Calc01;
        internal MachineCalc.MachineCalc Calc00;
        /// <summary>
        /// SetVar forwards updates only to the calculators held in this list.
        /// </summary>
        internal FSharpList<MachineCalc.MachineCalc> mcs;
        internal FSharpSet<char> Variables;
        public void SetVar(MachineCalc.MCUpdate mcu) {
            foreach (var mc in mcs) {
                mc.SetVar(mcu);
            }
        }
        /// <summary>
        /// Compiles each formula entry into its own MachineCalc and passes null for the other two
        /// constructor arguments.
        /// </summary>
        public static FastTransform FromMatrixTransform(MatrixTransform mt) {
            return new FastTransform(
                new MachineCalc.MachineCalc(mt.Element00, null, null),
                new MachineCalc.MachineCalc(mt.Element01, null, null),
                new MachineCalc.MachineCalc(mt.Element02, null, null),
                new MachineCalc.MachineCalc(mt.Element10, null, null),
                new MachineCalc.MachineCalc(mt.Element11, null, null),
                new MachineCalc.MachineCalc(mt.Element12, null, null)
            );
        }
    }
}
