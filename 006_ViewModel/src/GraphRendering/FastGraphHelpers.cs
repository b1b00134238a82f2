using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core.CompilerServices;

namespace GraphRendering
{
    /// <summary>
    /// Nested closure classes that capture nothing expose one static Instance meant for reuse,
    /// while those with fields are created per use with the values they capture.
    /// </summary>
    internal static class FastGraphHelpers
    {
        internal static int CachedCount;
        /// <summary>
        /// Runs full-level symbolic simplification and always returns a formula. When the
        /// simplifier yields ValueNone, the failure is logged and the zero literal from
        /// NumericLiteralZ.FromZero is returned instead. Callers therefore cannot tell a failed
        /// simplification from a formula that genuinely simplifies to zero.
        /// </summary>
        internal static Formulas.Formula SimplifyOrZero(Formulas.Formula f)
        {
            FSharpValueOption<Formulas.Formula> simplF = Mathematics.SymbolicAlgebra.Simplification.Simplify.simplify(Mathematics.SymbolicAlgebra.Simplification.SimplificationLevel.Full, f);
            // ValueNone is the one outcome handled here; the logged message uses the text of the
            // unsimplified input formula.
            if (simplF.IsNone) { Log.Error("Could not simplify " + f.ToString()); return Formulas.NumericLiteralZ.FromZero(); }
            else return simplF.Item;
        }
        /// <summary>
        /// Replaces variables in f with the given substitutions, evaluates the result with no
        /// further inputs and converts it to double through ToFloat. The evaluation result is
        /// unwrapped with FSharp.Core's ValueOption.GetValue without a check, so there is no
        /// fallback as in SimplifyOrZero: a ValueNone evaluation raises an exception here instead
        /// of producing a number.
        /// </summary>
        internal static double EvaluateSubstituted(Mathematics.SymbolicAlgebra.Substitution.Substitutions subs, Formulas.Formula f) { return Microsoft.FSharp.Core.ValueOption.GetValue(Mathematics.SymbolicAlgebra.Evaluation.Formula.evalWithoutInputs.Invoke(Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, f))).ToFloat; }
        /// <summary>
        /// Same replace, evaluate, unwrap and convert steps as EvaluateSubstituted, with the same
        /// exception when evaluation yields ValueNone.
        /// </summary>
        internal static double EvaluateSubstitutedSecond(Mathematics.SymbolicAlgebra.Substitution.Substitutions subs, Formulas.Formula f) { return Microsoft.FSharp.Core.ValueOption.GetValue(Mathematics.SymbolicAlgebra.Evaluation.Formula.evalWithoutInputs.Invoke(Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, f))).ToFloat; }
        /// <summary>
        /// Also performs the identical four steps; each of the three variants has its own body, so
        /// editing one leaves the other two unchanged.
        /// </summary>
        internal static double EvaluateSubstitutedThird(Mathematics.SymbolicAlgebra.Substitution.Substitutions subs, Formulas.Formula f) { return Microsoft.FSharp.Core.ValueOption.GetValue(Mathematics.SymbolicAlgebra.Evaluation.Formula.evalWithoutInputs.Invoke(Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, f))).ToFloat; }

        /// <summary>
        /// Computes a structural hash of a MachineDragOptions value under the supplied comparer.
        /// The case tag seeds the accumulator (Normal 0, Constraint 1, Function 2). Each field is
        /// then folded in as num = C + h + (num &lt;&lt; 6) + (num &gt;&gt; 2), where C is the
        /// fixed constant repeated on every line and h is that field's hash. Fields are folded in
        /// the reverse of the order the equality routines compare them. C#'s default unchecked
        /// context lets the int wrap, and &gt;&gt; keeps the sign, so negative intermediate values
        /// are normal. unitVar is ignored.
        /// </summary>
        internal static int HashMachineDragOptions(System.Collections.IEqualityComparer comp, ViewModel.FastGraphs.MachineDragOptions @this, Microsoft.FSharp.Core.Unit unitVar)
        {
            int num = (0);
            ViewModel.FastGraphs.MachineDragOptions machineDragOptions = @this;
            ViewModel.FastGraphs.MachineDragOptions.Normal normal;
            // The first test catches Normal. The innermost else below takes any value matching
            // none of the three tests and casts it to Normal. A null therefore reaches that cast,
            // which succeeds for null, and then throws NullReferenceException on the first field
            // access.
            if (!(machineDragOptions is ViewModel.FastGraphs.MachineDragOptions.Normal))
            {
                ViewModel.FastGraphs.MachineDragOptions.Constraint constraint;
                if (!(machineDragOptions is ViewModel.FastGraphs.MachineDragOptions.Constraint))
                {
                    if (!(machineDragOptions is ViewModel.FastGraphs.MachineDragOptions.Function))
                    {
                        // Reached only when @this is none of Normal, Constraint or Function. The
                        // cast throws InvalidCastException for any other runtime type, and the
                        // hashing steps repeat those of the Normal branch at the end.
                        normal = (ViewModel.FastGraphs.MachineDragOptions.Normal)@this;
                        num = (0);
                        // With num = 0 the mixing term (0 << 6) + (0 >> 2) is 0, so after this
                        // line num is just C plus the hash of _snap. Each later line multiplies
                        // the previous value by 64 through the shift, adds a quarter of it, then
                        // adds the next field's hash.
                        num = (-1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<double>>(comp, normal._snap) + ((num << 6) + (num >> 2)));
                        num = (-1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<char>>(comp, normal._yVar) + ((num << 6) + (num >> 2)));
                        num = (-1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<char>>(comp, normal._xVar) + ((num << 6) + (num >> 2)));
                    }
                    else
                    {
                        ViewModel.FastGraphs.MachineDragOptions.Function function = (ViewModel.FastGraphs.MachineDragOptions.Function)@this;
                        // Function uses tag 2. Worked step: from 2, (2 << 6) + (2 >> 2) = 128 + 0,
                        // so the next line yields C + hash(_xSnap) + 128.
                        num = (2);
                        num = (-1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<double>>(comp, function._xSnap) + ((num << 6) + (num >> 2)));
                        num = (-1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<MachineCalc.MachineCalc>(comp, function.item3) + ((num << 6) + (num >> 2)));
                        // Char fields are hashed inline rather than through the comparer. The code
                        // point is placed in both 16-bit halves: 'x' (120) gives (120 << 16) | 120
                        // = 7864440.
                        num = (-1640531527 + ((function._yVar << 16 | function._yVar) + ((num << 6) + (num >> 2))));
                        num = (-1640531527 + ((function._xVar << 16 | function._xVar) + ((num << 6) + (num >> 2))));
                    }
                }
                else
                {
                    constraint = (ViewModel.FastGraphs.MachineDragOptions.Constraint)@this;
                    // Constraint uses tag 1 and folds in seven fields. The two MachineCalc values
                    // and the MachinePoint go through the comparer, so their own generic hashing
                    // decides how they contribute.
                    num = (1);
                    num = (-1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<double>>(comp, constraint._snapY) + ((num << 6) + (num >> 2)));
                    num = (-1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<double>>(comp, constraint._snapX) + ((num << 6) + (num >> 2)));
                    num = (-1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<MachineCalc.MachineCalc>(comp, constraint._final) + ((num << 6) + (num >> 2)));
                    num = (-1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<MachineCalc.MachineCalc>(comp, constraint._initial) + ((num << 6) + (num >> 2)));
                    num = (-1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ViewModel.FastGraphs.MachinePoint>(comp, constraint._parametric) + ((num << 6) + (num >> 2)));
                    num = (-1640531527 + ((constraint._yVar << 16 | constraint._yVar) + ((num << 6) + (num >> 2))));
                    num = (-1640531527 + ((constraint._xVar << 16 | constraint._xVar) + ((num << 6) + (num >> 2))));
                }
            }
            else
            {
                normal = (ViewModel.FastGraphs.MachineDragOptions.Normal)@this;
                num = (0);
                num = (-1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<double>>(comp, normal._snap) + ((num << 6) + (num >> 2)));
                num = (-1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<char>>(comp, normal._yVar) + ((num << 6) + (num >> 2)));
                num = (-1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<char>>(comp, normal._xVar) + ((num << 6) + (num >> 2)));
            }
            return num;
        }

        internal static bool EqualMachineDragOptions(ViewModel.FastGraphs.MachineDragOptions @this, ViewModel.FastGraphs.MachineDragOptions that, System.Collections.IEqualityComparer comp, Microsoft.FSharp.Core.Unit unitVar)
        {
            ViewModel.FastGraphs.MachineDragOptions machineDragOptions = @this;
            ViewModel.FastGraphs.MachineDragOptions.Normal normal;
            ViewModel.FastGraphs.MachineDragOptions.Normal normal2;
            bool result;
            if (!(machineDragOptions is ViewModel.FastGraphs.MachineDragOptions.Normal))
            {
                ViewModel.FastGraphs.MachineDragOptions.Constraint constraint;
                if (!(machineDragOptions is ViewModel.FastGraphs.MachineDragOptions.Constraint))
                {
                    if (!(machineDragOptions is ViewModel.FastGraphs.MachineDragOptions.Function))
                    {
                        // Fallback for values matching none of the three tests, treated exactly
                        // like Normal; a null @this fails here on field access.
                        normal = (ViewModel.FastGraphs.MachineDragOptions.Normal)@this;
                        normal2 = (ViewModel.FastGraphs.MachineDragOptions.Normal)that;
                        result = ((Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<char>>(comp, normal._xVar, normal2._xVar) && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<char>>(comp, normal._yVar, normal2._yVar)) && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<double>>(comp, normal._snap, normal2._snap));
                    }
                    else
                    {
                        ViewModel.FastGraphs.MachineDragOptions.Function function = (ViewModel.FastGraphs.MachineDragOptions.Function)@this;
                        ViewModel.FastGraphs.MachineDragOptions.Function function2 = (ViewModel.FastGraphs.MachineDragOptions.Function)that;
                        // The char fields are compared directly with ==. A mismatch in xVar or
                        // yVar therefore returns false before the comparer is consulted for item3
                        // or _xSnap.
                        result = (((function._xVar == function2._xVar && function._yVar == function2._yVar) && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<MachineCalc.MachineCalc>(comp, function.item3, function2.item3)) && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<double>>(comp, function._xSnap, function2._xSnap));
                    }
                }
                else
                {
                    constraint = (ViewModel.FastGraphs.MachineDragOptions.Constraint)@this;
                    ViewModel.FastGraphs.MachineDragOptions.Constraint constraint2 = (ViewModel.FastGraphs.MachineDragOptions.Constraint)that;
                    // Seven-way conjunction in the order xVar, yVar, parametric point, initial,
                    // final, snapX, snapY. The parentheses only group the && chain and do not
                    // change its left-to-right short-circuit order.
                    result = (((((constraint._xVar == constraint2._xVar && constraint._yVar == constraint2._yVar) && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<ViewModel.FastGraphs.MachinePoint>(comp, constraint._parametric, constraint2._parametric)) && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<MachineCalc.MachineCalc>(comp, constraint._initial, constraint2._initial)) && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<MachineCalc.MachineCalc>(comp, constraint._final, constraint2._final)) && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<double>>(comp, constraint._snapX, constraint2._snapX) && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<double>>(comp, constraint._snapY, constraint2._snapY));
                }
            }
            else
            {
                normal = (ViewModel.FastGraphs.MachineDragOptions.Normal)@this;
                normal2 = (ViewModel.FastGraphs.MachineDragOptions.Normal)that;
                result = ((Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<char>>(comp, normal._xVar, normal2._xVar) && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<char>>(comp, normal._yVar, normal2._yVar)) && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Microsoft.FSharp.Core.FSharpOption<double>>(comp, normal._snap, normal2._snap));
            }
            return result;
        }
        /// <summary>
        /// Same case dispatch and field order as EqualMachineDragOptions, but every non-char field
        /// goes through GenericEqualityERIntrinsic instead of a passed comparer. The ER form
        /// applies F#'s equivalence-relation equality, under which a NaN float equals another NaN,
        /// so options holding NaN snaps still match themselves. The same-case precondition on obj
        /// applies.
        /// </summary>
        internal static bool StructurallyEqualMachineDragOptions(ViewModel.FastGraphs.MachineDragOptions @this, ViewModel.FastGraphs.MachineDragOptions obj, Microsoft.FSharp.Core.Unit unitVar)
        {
            ViewModel.FastGraphs.MachineDragOptions machineDragOptions = @this;
            ViewModel.FastGraphs.MachineDragOptions.Normal normal;
            ViewModel.FastGraphs.MachineDragOptions.Normal normal2;
            bool result;
            if (!(machineDragOptions is ViewModel.FastGraphs.MachineDragOptions.Normal))
            {
                ViewModel.FastGraphs.MachineDragOptions.Constraint constraint;
                if (!(machineDragOptions is ViewModel.FastGraphs.MachineDragOptions.Constraint))
                {
                    if (!(machineDragOptions is ViewModel.FastGraphs.MachineDragOptions.Function))
                    {
                        normal = (ViewModel.FastGraphs.MachineDragOptions.Normal)@this;
                        normal2 = (ViewModel.FastGraphs.MachineDragOptions.Normal)obj;
                        result = ((Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Core.FSharpOption<char>>(normal._xVar, normal2._xVar) && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Core.FSharpOption<char>>(normal._yVar, normal2._yVar)) && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Core.FSharpOption<double>>(normal._snap, normal2._snap));
                    }
                    else
                    {
                        ViewModel.FastGraphs.MachineDragOptions.Function function = (ViewModel.FastGraphs.MachineDragOptions.Function)@this;
                        ViewModel.FastGraphs.MachineDragOptions.Function function2 = (ViewModel.FastGraphs.MachineDragOptions.Function)obj;
                        result = (((function._xVar == function2._xVar && function._yVar == function2._yVar) && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<MachineCalc.MachineCalc>(function.item3, function2.item3)) && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Core.FSharpOption<double>>(function._xSnap, function2._xSnap));
                    }
                }
                else
                {
                    constraint = (ViewModel.FastGraphs.MachineDragOptions.Constraint)@this;
                    ViewModel.FastGraphs.MachineDragOptions.Constraint constraint2 = (ViewModel.FastGraphs.MachineDragOptions.Constraint)obj;
                    result = (((((constraint._xVar == constraint2._xVar && constraint._yVar == constraint2._yVar) && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ViewModel.FastGraphs.MachinePoint>(constraint._parametric, constraint2._parametric)) && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<MachineCalc.MachineCalc>(constraint._initial, constraint2._initial)) && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<MachineCalc.MachineCalc>(constraint._final, constraint2._final)) && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Core.FSharpOption<double>>(constraint._snapX, constraint2._snapX) && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Core.FSharpOption<double>>(constraint._snapY, constraint2._snapY));
                }
            }
            else
            {
                normal = (ViewModel.FastGraphs.MachineDragOptions.Normal)@this;
                normal2 = (ViewModel.FastGraphs.MachineDragOptions.Normal)obj;
                result = ((Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Core.FSharpOption<char>>(normal._xVar, normal2._xVar) && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Core.FSharpOption<char>>(normal._yVar, normal2._yVar)) && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Microsoft.FSharp.Core.FSharpOption<double>>(normal._snap, normal2._snap));
            }
            return result;
        }

        internal static int CompareCalculatedShapes(ViewModel.FastGraphs.CalculatedShape @this, ViewModel.FastGraphs.CalculatedShape obj, Microsoft.FSharp.Core.Unit unitVar)
        {
            ViewModel.FastGraphs.CalculatedShape calculatedShape = @this;
            ViewModel.FastGraphs.CalculatedShape.Ellipse ellipse;
            int result;
            if (!(calculatedShape is ViewModel.FastGraphs.CalculatedShape.Ellipse))
            {
                ViewModel.FastGraphs.CalculatedShape.Polygon polygon;
                if (!(calculatedShape is ViewModel.FastGraphs.CalculatedShape.Polygon))
                {
                    ViewModel.FastGraphs.CalculatedShape.HalfPlane halfPlane;
                    if (!(calculatedShape is ViewModel.FastGraphs.CalculatedShape.HalfPlane))
                    {
                        ViewModel.FastGraphs.CalculatedShape.Point point = (ViewModel.FastGraphs.CalculatedShape.Point)@this;
                        ViewModel.FastGraphs.CalculatedShape.Point point2 = (ViewModel.FastGraphs.CalculatedShape.Point)obj;
                        // Point compares its location first; only equal locations fall through to
                        // size. For example, equal _p with sizes 2.0 and 3.0 gives a negative
                        // result from the size comparison.
                        int num = point._p.CompareTo(point2._p, Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer);
                        // A non-zero result returns from the whole method at once, bypassing the
                        // shared return at the end. Its sign and magnitude pass through unchanged
                        // rather than being normalised to -1 or 1.
                        if(num < 0) { return num; }
                        if(num > 0) { return num; }
                        result = (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, point._size, point2._size));
                    }
                    else
                    {
                        halfPlane = (ViewModel.FastGraphs.CalculatedShape.HalfPlane)@this;
                        ViewModel.FastGraphs.CalculatedShape.HalfPlane halfPlane2 = (ViewModel.FastGraphs.CalculatedShape.HalfPlane)obj;
                        // HalfPlane lets _p1 decide first; _p2 only breaks ties.
                        int num2 = halfPlane._p1.CompareTo(halfPlane2._p1, Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer);
                        if(num2 < 0) { return num2; }
                        if(num2 > 0) { return num2; }
                        result = (halfPlane._p2.CompareTo(halfPlane2._p2, Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer));
                    }
                }
                else
                {
                    polygon = (ViewModel.FastGraphs.CalculatedShape.Polygon)@this;
                    ViewModel.FastGraphs.CalculatedShape.Polygon polygon2 = (ViewModel.FastGraphs.CalculatedShape.Polygon)obj;
                    // The polygon point arrays are compared as whole values by F#'s generic
                    // comparison, which recurses into the Vector2D elements.
                    result = (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<GraphTypes.Vector2D[]>(Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, polygon._points, polygon2._points));
                }
            }
            else
            {
                ellipse = (ViewModel.FastGraphs.CalculatedShape.Ellipse)@this;
                ViewModel.FastGraphs.CalculatedShape.Ellipse ellipse2 = (ViewModel.FastGraphs.CalculatedShape.Ellipse)obj;
                // Ellipse lets the centre point decide first; when the centres are equal,
                // CompareEllipses continues with the axes and the angle.
                int num16 = ellipse._point.CompareTo(ellipse2._point, Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer);
                if(num16 < 0) { return num16; }
                if(num16 > 0) { return num16; }
                // null fills the ignored Unit parameter, since F# represents unit as null.
                result = (CompareEllipses(ellipse, ellipse2, null));
            }
            return result;
        }
        /// <summary>
        /// Compares ellipses lexicographically by _a, then _b, then _θ, each through
        /// GenericComparer. Worked case: equal _a values give 0, so _b is compared; _b values of
        /// 2.0 and 3.0 give a negative result and _θ is never examined. The int results are tested
        /// against 0.0, which promotes them to double and gives the same sign test as comparing
        /// with 0.
        /// </summary>
        internal static int CompareEllipses(ViewModel.FastGraphs.CalculatedShape.Ellipse thisCast, ViewModel.FastGraphs.CalculatedShape.Ellipse objCast, Microsoft.FSharp.Core.Unit unitVar)
        {
            int num = (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, thisCast._a, objCast._a));
            int num2;
            if(num < 0.0)
            {
                num2 = (num);
            }
            else
            {
                if(num > 0.0)
                {
                    num2 = (num);
                }
                else
                {
                    num2 = (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, thisCast._b, objCast._b));
                }
            }
            // num2 holds the combined (a, b) result; the _θ comparison below runs only when both
            // earlier comparisons returned 0.
            int num3 = (num2);
            int result;
            if(num3 < 0.0)
            {
                result = (num3);
            }
            else
            {
                if(num3 > 0.0)
                {
                    result = (num3);
                }
                else
                {
                    result = (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, thisCast._θ, objCast._θ));
                }
            }
            return result;
        }

        /// <summary>
        /// Same ordering as CompareCalculatedShapes, but every nested comparison uses the caller's
        /// IComparer instead of GenericComparer. This covers Vector2D.CompareTo, the array
        /// comparison and the ellipse fields, so the ordering follows whatever that comparer does
        /// for each field. The same-case precondition on objTemp applies.
        /// </summary>
        internal static int CompareCalculatedShapesWith(System.Collections.IComparer comp, ViewModel.FastGraphs.CalculatedShape @this, ViewModel.FastGraphs.CalculatedShape objTemp, Microsoft.FSharp.Core.Unit unitVar)
        {
            ViewModel.FastGraphs.CalculatedShape calculatedShape = @this;
            ViewModel.FastGraphs.CalculatedShape.Ellipse ellipse;
            int result;
            if (!(calculatedShape is ViewModel.FastGraphs.CalculatedShape.Ellipse))
            {
                ViewModel.FastGraphs.CalculatedShape.Polygon polygon;
                if (!(calculatedShape is ViewModel.FastGraphs.CalculatedShape.Polygon))
                {
                    ViewModel.FastGraphs.CalculatedShape.HalfPlane halfPlane;
                    if (!(calculatedShape is ViewModel.FastGraphs.CalculatedShape.HalfPlane))
                    {
                        ViewModel.FastGraphs.CalculatedShape.Point point = (ViewModel.FastGraphs.CalculatedShape.Point)@this;
                        ViewModel.FastGraphs.CalculatedShape.Point point2 = (ViewModel.FastGraphs.CalculatedShape.Point)objTemp;
                        int num = point._p.CompareTo(point2._p, comp);
                        if(num < 0) { return num; }
                        if(num > 0) { return num; }
                        result = (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, point._size, point2._size));
                    }
                    else
                    {
                        halfPlane = (ViewModel.FastGraphs.CalculatedShape.HalfPlane)@this;
                        ViewModel.FastGraphs.CalculatedShape.HalfPlane halfPlane2 = (ViewModel.FastGraphs.CalculatedShape.HalfPlane)objTemp;
                        int num2 = halfPlane._p1.CompareTo(halfPlane2._p1, comp);
                        if(num2 < 0) { return num2; }
                        if(num2 > 0) { return num2; }
                        result = (halfPlane._p2.CompareTo(halfPlane2._p2, comp));
                    }
                }
                else
                {
                    polygon = (ViewModel.FastGraphs.CalculatedShape.Polygon)@this;
                    ViewModel.FastGraphs.CalculatedShape.Polygon polygon2 = (ViewModel.FastGraphs.CalculatedShape.Polygon)objTemp;
                    result = (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<GraphTypes.Vector2D[]>(comp, polygon._points, polygon2._points));
                }
            }
            else
            {
                ellipse = (ViewModel.FastGraphs.CalculatedShape.Ellipse)@this;
                ViewModel.FastGraphs.CalculatedShape.Ellipse ellipse2 = (ViewModel.FastGraphs.CalculatedShape.Ellipse)objTemp;
                int num3 = (ellipse._point.CompareTo(ellipse2._point, comp));
                if(num3 < 0) { return num3; }
                if(num3 > 0) { return num3; }
                result = (CompareEllipsesWith(comp, ellipse, ellipse2, null));
            }
            return result;
        }
        /// <summary>
        /// Orders ellipses by _a, then _b, then _θ under comp. For _a it first tries the primitive
        /// &lt;, &gt; and == operators, and asks the comparer only when all three are false, which
        /// happens only when at least one side is NaN. For example, _a = 1.0 against NaN skips the
        /// first three branches and returns whatever comp gives for that pair. _b and _θ always go
        /// straight to the comparer.
        /// </summary>
        internal static int CompareEllipsesWith(System.Collections.IComparer comp, ViewModel.FastGraphs.CalculatedShape.Ellipse thisCastu, ViewModel.FastGraphs.CalculatedShape.Ellipse thatCastu, Microsoft.FSharp.Core.Unit unitVar)
        {
            int num;
            if(thisCastu._a < thatCastu._a)
            {
                num = (-1);
            }
            else
            {
                if (thisCastu._a > thatCastu._a)
                {
                    num = (1);
                }
                else
                {
                    if (thisCastu._a == thatCastu._a)
                    {
                        num = (0);
                    }
                    else
                    {
                        // Reached only when thisCastu._a or thatCastu._a is NaN, since then <, >
                        // and == all return false.
                        num = (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, thisCastu._a, thatCastu._a));
                    }
                }
            }
            int num2 = (num);
            int result;
            if(num2 < 0.0)
            {
                result = (num2);
            }
            else
            {
                if(num2 > 0.0)
                {
                    result = (num2);
                }
                else
                {
                    // _b is compared only when _a compared equal. A non-zero _b result is returned
                    // as it is; otherwise _θ decides.
                    int num3 = (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, thisCastu._b, thatCastu._b));
                    if (num3 < 0)
                    {
                        result = (num3);
                    }
                    else if (num3 > 0)
                    {
                        result = (num3);
                    }
                    else
                    {
                        result = (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, thisCastu._θ, thatCastu._θ));
                    }
                }
            }
            return result;
        }

        internal static int HashCalculatedShape(System.Collections.IEqualityComparer comp, ViewModel.FastGraphs.CalculatedShape @this, Microsoft.FSharp.Core.Unit unitVar)
        {
            int num = (0);
            ViewModel.FastGraphs.CalculatedShape calculatedShape = @this;
            ViewModel.FastGraphs.CalculatedShape.Ellipse ellipse;
            if (!(calculatedShape is ViewModel.FastGraphs.CalculatedShape.Ellipse))
            {
                ViewModel.FastGraphs.CalculatedShape.Polygon polygon;
                if (!(calculatedShape is ViewModel.FastGraphs.CalculatedShape.Polygon))
                {
                    ViewModel.FastGraphs.CalculatedShape.HalfPlane halfPlane;
                    if (!(calculatedShape is ViewModel.FastGraphs.CalculatedShape.HalfPlane))
                    {
                        ViewModel.FastGraphs.CalculatedShape.Point point = (ViewModel.FastGraphs.CalculatedShape.Point)@this;
                        // Point tag 3: the next step computes C + hash(_size) + (3 << 6) + (3 >>
                        // 2), which is C + hash(_size) + 192 + 0.
                        num = 3;
                        num = (-1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, point._size) + ((num << 6) + (num >> 2)));
                        num = (-1640531527 + point._p.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                    }
                    else
                    {
                        halfPlane = (ViewModel.FastGraphs.CalculatedShape.HalfPlane)@this;
                        num = (2);
                        num = (-1640531527 + halfPlane._p2.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                        num = (-1640531527 + halfPlane._p1.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                    }
                }
                else
                {
                    polygon = (ViewModel.FastGraphs.CalculatedShape.Polygon)@this;
                    num = (1);
                    // The whole point array is hashed as a single value through the comparer.
                    num = (-1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<GraphTypes.Vector2D[]>(comp, polygon._points) + ((num << 6) + (num >> 2)));
                }
            }
            else
            {
                ellipse = (ViewModel.FastGraphs.CalculatedShape.Ellipse)@this;
                num = (0);
                num = (-1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, ellipse._θ) + ((num << 6) + (num >> 2)));
                num = (-1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, ellipse._b) + ((num << 6) + (num >> 2)));
                num = (-1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, ellipse._a) + ((num << 6) + (num >> 2)));
                num = (-1640531527 + ellipse._point.GetHashCode(comp) + ((num << 6) + (num >> 2)));
            }
            return num;
        }
        /// <summary>
        /// Field-by-field equality under comp, with the same dispatch and same-case precondition as
        /// the other routines. The double fields (_size, _a, _b, _θ) use the primitive == operator,
        /// so a NaN on either side makes a shape unequal even to itself. Only the Vector2D values
        /// and the point arrays consult the comparer.
        /// </summary>
        internal static bool EqualCalculatedShapes(ViewModel.FastGraphs.CalculatedShape @this, ViewModel.FastGraphs.CalculatedShape that, System.Collections.IEqualityComparer comp, Microsoft.FSharp.Core.Unit unitVar)
        {
            ViewModel.FastGraphs.CalculatedShape calculatedShape = @this;
            ViewModel.FastGraphs.CalculatedShape.Ellipse ellipse;
            bool result;
            if (!(calculatedShape is ViewModel.FastGraphs.CalculatedShape.Ellipse))
            {
                ViewModel.FastGraphs.CalculatedShape.Polygon polygon;
                if (!(calculatedShape is ViewModel.FastGraphs.CalculatedShape.Polygon))
                {
                    ViewModel.FastGraphs.CalculatedShape.HalfPlane halfPlane;
                    if (!(calculatedShape is ViewModel.FastGraphs.CalculatedShape.HalfPlane))
                    {
                        ViewModel.FastGraphs.CalculatedShape.Point point = (ViewModel.FastGraphs.CalculatedShape.Point)@this;
                        ViewModel.FastGraphs.CalculatedShape.Point point2 = (ViewModel.FastGraphs.CalculatedShape.Point)that;
                        result = (point._p.Equals(point2._p, comp) && point._size == point2._size);
                    }
                    else
                    {
                        halfPlane = (ViewModel.FastGraphs.CalculatedShape.HalfPlane)@this;
                        ViewModel.FastGraphs.CalculatedShape.HalfPlane halfPlane2 = (ViewModel.FastGraphs.CalculatedShape.HalfPlane)that;
                        result = (halfPlane._p1.Equals(halfPlane2._p1, comp) && halfPlane._p2.Equals(halfPlane2._p2, comp));
                    }
                }
                else
                {
                    polygon = (ViewModel.FastGraphs.CalculatedShape.Polygon)@this;
                    ViewModel.FastGraphs.CalculatedShape.Polygon polygon2 = (ViewModel.FastGraphs.CalculatedShape.Polygon)that;
                    result = (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<GraphTypes.Vector2D[]>(comp, polygon._points, polygon2._points));
                }
            }
            else
            {
                ellipse = (ViewModel.FastGraphs.CalculatedShape.Ellipse)@this;
                ViewModel.FastGraphs.CalculatedShape.Ellipse ellipse2 = (ViewModel.FastGraphs.CalculatedShape.Ellipse)that;
                // Ellipse compares the centre through the comparer, then _a, _b and _θ with ==,
                // stopping at the first mismatch.
                result = ((ellipse._point.Equals(ellipse2._point, comp) && ellipse._a == ellipse2._a) && ellipse._b == ellipse2._b && ellipse._θ == ellipse2._θ);
            }
            return result;
        }
        /// <summary>
        /// Equality variant that takes no comparer: Vector2D values use their parameterless Equals
        /// and point arrays use ER equality. Each double test has the form x == y || (x != x
        /// &amp;&amp; y != y), and x != x holds only for NaN, so two NaNs count as equal. For
        /// example, sizes NaN and NaN fail the first test but pass both self-inequalities, while
        /// NaN against 1.0 still fails.
        /// </summary>
        internal static bool StructurallyEqualCalculatedShapes(ViewModel.FastGraphs.CalculatedShape @this, ViewModel.FastGraphs.CalculatedShape obj, Microsoft.FSharp.Core.Unit unitVar)
        {
            ViewModel.FastGraphs.CalculatedShape calculatedShape = @this;
            ViewModel.FastGraphs.CalculatedShape.Ellipse ellipse;
            bool result;
            if (!(calculatedShape is ViewModel.FastGraphs.CalculatedShape.Ellipse))
            {
                ViewModel.FastGraphs.CalculatedShape.Polygon polygon;
                if (!(calculatedShape is ViewModel.FastGraphs.CalculatedShape.Polygon))
                {
                    ViewModel.FastGraphs.CalculatedShape.HalfPlane halfPlane;
                    if (!(calculatedShape is ViewModel.FastGraphs.CalculatedShape.HalfPlane))
                    {
                        ViewModel.FastGraphs.CalculatedShape.Point point = (ViewModel.FastGraphs.CalculatedShape.Point)@this;
                        ViewModel.FastGraphs.CalculatedShape.Point point2 = (ViewModel.FastGraphs.CalculatedShape.Point)obj;
                        result = (point._p.Equals(point2._p) && ((point._size == point2._size || (point._size != point._size && point2._size != point2._size))));
                    }
                    else
                    {
                        halfPlane = (ViewModel.FastGraphs.CalculatedShape.HalfPlane)@this;
                        ViewModel.FastGraphs.CalculatedShape.HalfPlane halfPlane2 = (ViewModel.FastGraphs.CalculatedShape.HalfPlane)obj;
                        result = (halfPlane._p1.Equals(halfPlane2._p1) && halfPlane._p2.Equals(halfPlane2._p2));
                    }
                }
                else
                {
                    polygon = (ViewModel.FastGraphs.CalculatedShape.Polygon)@this;
                    ViewModel.FastGraphs.CalculatedShape.Polygon polygon2 = (ViewModel.FastGraphs.CalculatedShape.Polygon)obj;
                    result = (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<GraphTypes.Vector2D[]>(polygon._points, polygon2._points));
                }
            }
            else
            {
                ellipse = (ViewModel.FastGraphs.CalculatedShape.Ellipse)@this;
                ViewModel.FastGraphs.CalculatedShape.Ellipse ellipse2 = (ViewModel.FastGraphs.CalculatedShape.Ellipse)obj;
                // The NaN-tolerant half needs both sides to be NaN: an ellipse._a of NaN against
                // an ellipse2._a of 2.0 fails both halves.
                result = (ellipse._point.Equals(ellipse2._point) && ((ellipse._a == ellipse2._a || (ellipse._a != ellipse._a && ellipse2._a != ellipse2._a))) && ((ellipse._b == ellipse2._b || (ellipse._b != ellipse._b && ellipse2._b != ellipse2._b))) && ((ellipse._θ == ellipse2._θ || (ellipse._θ != ellipse._θ && ellipse2._θ != ellipse2._θ))));
            }
            return result;
        }
        /// <summary>
        /// Hashes FastShape with tags Ellipse 0, Polygon 1, PolygonFa 2, HalfPlane 3, Point 4,
        /// using the same accumulator step as the other hash routines. MachinePoint and MachineCalc
        /// fields contribute through the comparer's generic hash; nothing here calls Calculate on
        /// them.
        /// </summary>
        internal static int HashFastShape(System.Collections.IEqualityComparer comp, ViewModel.FastGraphs.FastShape @this, Microsoft.FSharp.Core.Unit unitVar)
        {
            int num = (0);
            ViewModel.FastGraphs.FastShape fastShape = @this;
            ViewModel.FastGraphs.FastShape.Ellipse ellipse;
            if (!(fastShape is ViewModel.FastGraphs.FastShape.Ellipse))
            {
                ViewModel.FastGraphs.FastShape.Polygon polygon;
                if (!(fastShape is ViewModel.FastGraphs.FastShape.Polygon))
                {
                    ViewModel.FastGraphs.FastShape.PolygonFa polygonFa;
                    if (!(fastShape is ViewModel.FastGraphs.FastShape.PolygonFa))
                    {
                        ViewModel.FastGraphs.FastShape.HalfPlane halfPlane;
                        if (!(fastShape is ViewModel.FastGraphs.FastShape.HalfPlane))
                        {
                            ViewModel.FastGraphs.FastShape.Point point = (ViewModel.FastGraphs.FastShape.Point)@this;
                            // Point tag 4: the next step adds (4 << 6) + (4 >> 2) = 256 + 1 = 257
                            // to C and the hash of _size.
                            num = (4);
                            num = (-1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, point._size) + ((num << 6) + (num >> 2)));
                            num = (-1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ViewModel.FastGraphs.MachinePoint>(comp, point.Location) + ((num << 6) + (num >> 2)));
                        }
                        else
                        {
                            halfPlane = (ViewModel.FastGraphs.FastShape.HalfPlane)@this;
                            num = (3);
                            num = (-1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ViewModel.FastGraphs.MachinePoint>(comp, halfPlane.End) + ((num << 6) + (num >> 2)));
                            num = (-1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ViewModel.FastGraphs.MachinePoint>(comp, halfPlane.Start) + ((num << 6) + (num >> 2)));
                        }
                    }
                    else
                    {
                        polygonFa = (ViewModel.FastGraphs.FastShape.PolygonFa)@this;
                        num = (2);
                        // PolygonFa folds Count in before _pointi, the reverse of the order the
                        // equality routines compare them.
                        num = (-1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<MachineCalc.MachineCalc>(comp, polygonFa.Count) + ((num << 6) + (num >> 2)));
                        num = (-1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ViewModel.FastGraphs.MachinePoint>(comp, polygonFa._pointi) + ((num << 6) + (num >> 2)));
                    }
                }
                else
                {
                    polygon = (ViewModel.FastGraphs.FastShape.Polygon)@this;
                    num = (1);
                    num = (-1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ViewModel.FastGraphs.MachinePoint[]>(comp, polygon._points) + ((num << 6) + (num >> 2)));
                }
            }
            else
            {
                ellipse = (ViewModel.FastGraphs.FastShape.Ellipse)@this;
                num = (0);
                num = (-1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<MachineCalc.MachineCalc>(comp, ellipse._θ) + ((num << 6) + (num >> 2)));
                num = (-1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<MachineCalc.MachineCalc>(comp, ellipse.SemiAxisB) + ((num << 6) + (num >> 2)));
                num = (-1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<MachineCalc.MachineCalc>(comp, ellipse.SemiAxisA) + ((num << 6) + (num >> 2)));
                num = (-1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ViewModel.FastGraphs.MachinePoint>(comp, ellipse._point) + ((num << 6) + (num >> 2)));
            }
            return num;
        }
        /// <summary>
        /// Comparer-based equality for FastShape, with the same-case precondition on that. Every
        /// field except Point._size goes through the comparer; _size uses ==, so NaN sizes never
        /// match. The &amp;&amp; chains short-circuit, so comparer calls on later MachineCalc
        /// fields run only when earlier fields matched.
        /// </summary>
        internal static bool EqualFastShapes(ViewModel.FastGraphs.FastShape @this, ViewModel.FastGraphs.FastShape that, System.Collections.IEqualityComparer comp, Microsoft.FSharp.Core.Unit unitVar)
        {
            ViewModel.FastGraphs.FastShape fastShape = @this;
            ViewModel.FastGraphs.FastShape.Ellipse ellipse;
            bool result;
            if (!(fastShape is ViewModel.FastGraphs.FastShape.Ellipse))
            {
                ViewModel.FastGraphs.FastShape.Polygon polygon;
                if (!(fastShape is ViewModel.FastGraphs.FastShape.Polygon))
                {
                    ViewModel.FastGraphs.FastShape.PolygonFa polygonFa;
                    if (!(fastShape is ViewModel.FastGraphs.FastShape.PolygonFa))
                    {
                        ViewModel.FastGraphs.FastShape.HalfPlane halfPlane;
                        if (!(fastShape is ViewModel.FastGraphs.FastShape.HalfPlane))
                        {
                            ViewModel.FastGraphs.FastShape.Point point = (ViewModel.FastGraphs.FastShape.Point)@this;
                            ViewModel.FastGraphs.FastShape.Point point2 = (ViewModel.FastGraphs.FastShape.Point)that;
                            result = (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<ViewModel.FastGraphs.MachinePoint>(comp, point.Location, point2.Location) && point._size == point2._size);
                        }
                        else
                        {
                            halfPlane = (ViewModel.FastGraphs.FastShape.HalfPlane)@this;
                            ViewModel.FastGraphs.FastShape.HalfPlane halfPlane2 = (ViewModel.FastGraphs.FastShape.HalfPlane)that;
                            result = (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<ViewModel.FastGraphs.MachinePoint>(comp, halfPlane.Start, halfPlane2.Start) && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<ViewModel.FastGraphs.MachinePoint>(comp, halfPlane.End, halfPlane2.End));
                        }
                    }
                    else
                    {
                        polygonFa = (ViewModel.FastGraphs.FastShape.PolygonFa)@this;
                        ViewModel.FastGraphs.FastShape.PolygonFa polygonFa2 = (ViewModel.FastGraphs.FastShape.PolygonFa)that;
                        // _pointi is compared before Count, opposite to the hash order. Hash and
                        // equality still cover the same two fields, so equal values hash alike.
                        result = (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<ViewModel.FastGraphs.MachinePoint>(comp, polygonFa._pointi, polygonFa2._pointi) && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<MachineCalc.MachineCalc>(comp, polygonFa.Count, polygonFa2.Count));
                    }
                }
                else
                {
                    polygon = (ViewModel.FastGraphs.FastShape.Polygon)@this;
                    ViewModel.FastGraphs.FastShape.Polygon polygon2 = (ViewModel.FastGraphs.FastShape.Polygon)that;
                    result = (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<ViewModel.FastGraphs.MachinePoint[]>(comp, polygon._points, polygon2._points));
                }
            }
            else
            {
                ellipse = (ViewModel.FastGraphs.FastShape.Ellipse)@this;
                ViewModel.FastGraphs.FastShape.Ellipse ellipse2 = (ViewModel.FastGraphs.FastShape.Ellipse)that;
                result = ((((Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<ViewModel.FastGraphs.MachinePoint>(comp, ellipse._point, ellipse2._point) && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<MachineCalc.MachineCalc>(comp, ellipse.SemiAxisA, ellipse2.SemiAxisA)) && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<MachineCalc.MachineCalc>(comp, ellipse.SemiAxisB, ellipse2.SemiAxisB)) && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<MachineCalc.MachineCalc>(comp, ellipse._θ, ellipse2._θ)));
            }
            return result;
        }
        /// <summary>
        /// Converts a MachinePoint to a plain Vector2D by calling Calculate on XCalc and then
        /// YCalc. Each call runs both calculations again and builds a new vector from the two
        /// results.
        /// </summary>
        internal static GraphTypes.Vector2D ToV2D(ViewModel.FastGraphs.MachinePoint p)
        {
            return new GraphTypes.Vector2D(p.XCalc.Calculate(), p.YCalc.Calculate());
        }
        /// <summary>
        /// ER-equality variant of EqualFastShapes: every field, including the double _size, goes
        /// through GenericEqualityERIntrinsic. A NaN size therefore matches another NaN here,
        /// unlike in EqualFastShapes. Dispatch and the same-case precondition on obj match the
        /// other routines.
        /// </summary>
        internal static bool StructurallyEqualFastShapes(ViewModel.FastGraphs.FastShape @this, ViewModel.FastGraphs.FastShape obj, Microsoft.FSharp.Core.Unit unitVar)
        {
            ViewModel.FastGraphs.FastShape fastShape = @this;
            ViewModel.FastGraphs.FastShape.Ellipse ellipse;
            bool result;
            if (!(fastShape is ViewModel.FastGraphs.FastShape.Ellipse))
            {
                ViewModel.FastGraphs.FastShape.Polygon polygon;
                if (!(fastShape is ViewModel.FastGraphs.FastShape.Polygon))
                {
                    ViewModel.FastGraphs.FastShape.PolygonFa polygonFa;
                    if (!(fastShape is ViewModel.FastGraphs.FastShape.PolygonFa))
                    {
                        ViewModel.FastGraphs.FastShape.HalfPlane halfPlane;
                        if (!(fastShape is ViewModel.FastGraphs.FastShape.HalfPlane))
                        {
                            ViewModel.FastGraphs.FastShape.Point point = (ViewModel.FastGraphs.FastShape.Point)@this;
                            ViewModel.FastGraphs.FastShape.Point point2 = (ViewModel.FastGraphs.FastShape.Point)obj;
                            // ER equality on the double is what lets two NaN sizes compare equal
                            // here.
                            result = (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ViewModel.FastGraphs.MachinePoint>(point.Location, point2.Location) && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<double>(point._size, point2._size));
                        }
                        else
                        {
                            halfPlane = (ViewModel.FastGraphs.FastShape.HalfPlane)@this;
                            ViewModel.FastGraphs.FastShape.HalfPlane halfPlane2 = (ViewModel.FastGraphs.FastShape.HalfPlane)obj;
                            result = (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ViewModel.FastGraphs.MachinePoint>(halfPlane.Start, halfPlane2.Start) && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ViewModel.FastGraphs.MachinePoint>(halfPlane.End, halfPlane2.End));
                        }
                    }
                    else
                    {
                        polygonFa = (ViewModel.FastGraphs.FastShape.PolygonFa)@this;
                        ViewModel.FastGraphs.FastShape.PolygonFa polygonFa2 = (ViewModel.FastGraphs.FastShape.PolygonFa)obj;
                        result = (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ViewModel.FastGraphs.MachinePoint>(polygonFa._pointi, polygonFa2._pointi) && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<MachineCalc.MachineCalc>(polygonFa.Count, polygonFa2.Count));
                    }
                }
                else
                {
                    polygon = (ViewModel.FastGraphs.FastShape.Polygon)@this;
                    ViewModel.FastGraphs.FastShape.Polygon polygon2 = (ViewModel.FastGraphs.FastShape.Polygon)obj;
                    result = (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ViewModel.FastGraphs.MachinePoint[]>(polygon._points, polygon2._points));
                }
            }
            else
            {
                ellipse = (ViewModel.FastGraphs.FastShape.Ellipse)@this;
                ViewModel.FastGraphs.FastShape.Ellipse ellipse2 = (ViewModel.FastGraphs.FastShape.Ellipse)obj;
                result = ((((Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ViewModel.FastGraphs.MachinePoint>(ellipse._point, ellipse2._point) && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<MachineCalc.MachineCalc>(ellipse.SemiAxisA, ellipse2.SemiAxisA)) && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<MachineCalc.MachineCalc>(ellipse.SemiAxisB, ellipse2.SemiAxisB)) && Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<MachineCalc.MachineCalc>(ellipse._θ, ellipse2._θ)));
            }
            return result;
        }
        
        /// <summary>
        /// Builds pairs from l with FSUtils.ImmArray.pairwise and keeps those that
        /// ViewportIntervalFilter accepts, reading each pair as (lower, upper). The right edge
        /// viewR comes before the left edge viewL in the parameter list, and they are passed to the
        /// filter in that same order.
        /// </summary>
        internal static System.Collections.Immutable.ImmutableArray<ValueTuple<double, double>> FilterVisibleIntervals(double viewR, double viewL, System.Collections.Immutable.ImmutableArray<double> l)
        {
            return FSUtils.ImmArray.filter(new ViewportIntervalFilter(viewR, viewL), FSUtils.ImmArray.pairwise(l));
        }
        /// <summary>
        /// Builds a bar centred on tupledArg0 with the given width, passes tupledArg1 as its value
        /// and pairs it with the empty style override. For example, width 2, centre 5 and value 3
        /// give edges 4 and 6. The final flag is true here, whereas BarGraphFromHeights passes
        /// false.
        /// </summary>
        internal static Tuple<ViewModel.FastGraphs.FastGraph, ViewModel.FastGraphs.GraphStyleOverride> NewBarGraph(double width, double tupledArg0, double tupledArg1)
        {
            double item = tupledArg0;
            double item2 = tupledArg1;
            return new Tuple<ViewModel.FastGraphs.FastGraph, ViewModel.FastGraphs.GraphStyleOverride>(ViewModel.FastGraphs.FastGraph.NewBar(item - width / 2.0, item + width / 2.0, item2, true), ViewModel.FastGraphs.GraphStyleOverride.Empty);
        }

        /// <summary>
        /// Runs once, before the first access to any FastGraphHelpers member, following C#
        /// static-constructor rules. It assigns static fields that belong to other types: the empty
        /// GraphStyleOverride and the two MachineGraph text constants. These writes happen as part
        /// of initialising this class, not when GraphStyleOverride or MachineGraph are first
        /// touched.
        /// </summary>
        static FastGraphHelpers()
        {
            // Three null parts and ValueNone for the transform give an override with no part set.
            ViewModel.FastGraphs.GraphStyleOverride.empty = new ViewModel.FastGraphs.GraphStyleOverride(null, null, null, FSharpValueOption<ViewModel.FastGraphs.MatrixTransform>.ValueNone);
            ViewModel.FastGraphs.MachineGraph.externalXTextHeightConstant = 35.0;
            ViewModel.FastGraphs.MachineGraph.externalYTextWidthConstant = 45.0;
        }

        /// <summary>
        /// F# function object that maps a GraphTypes.Transformation to a MatrixTransform through
        /// FromTransformation. It holds no state, so the single Instance can be shared by every
        /// caller.
        /// </summary>
        internal sealed class MatrixTransformConverter : FSharpFunc<GraphTypes.Transformation, ViewModel.FastGraphs.MatrixTransform>
        {
            internal MatrixTransformConverter()
            {
            }
            public override ViewModel.FastGraphs.MatrixTransform Invoke(GraphTypes.Transformation transformation)
            {
                return ViewModel.FastGraphs.MatrixTransform.FromTransformation(transformation);
            }
            internal static readonly MatrixTransformConverter Instance = new MatrixTransformConverter();
        }

        /// <summary>
        /// Two-argument F# closure over MatrixTransform.multiply. Deriving from
        /// OptimizedClosures.FSharpFunc lets F# callers apply both arguments in one Invoke rather
        /// than building a partially applied function. A and B are passed on in the order received,
        /// and a matrix product generally depends on that order.
        /// </summary>
        internal sealed class MatrixMultiplier : OptimizedClosures.FSharpFunc<ViewModel.FastGraphs.MatrixTransform, ViewModel.FastGraphs.MatrixTransform, ViewModel.FastGraphs.MatrixTransform>
        {
            internal MatrixMultiplier()
            {
            }
            public override ViewModel.FastGraphs.MatrixTransform Invoke(ViewModel.FastGraphs.MatrixTransform A, ViewModel.FastGraphs.MatrixTransform B)
            {
                return ViewModel.FastGraphs.MatrixTransform.multiply(A, B);
            }
            internal static readonly MatrixMultiplier Instance = new MatrixMultiplier();
        }

        /// <summary>
        /// Behaves the same as MatrixMultiplier, calling multiply(A, B) with the arguments
        /// unchanged, but is a separate type with its own Instance.
        /// </summary>
        internal sealed class MatrixMultiplierAlt : OptimizedClosures.FSharpFunc<ViewModel.FastGraphs.MatrixTransform, ViewModel.FastGraphs.MatrixTransform, ViewModel.FastGraphs.MatrixTransform>
        {
            internal MatrixMultiplierAlt()
            {
            }
            public override ViewModel.FastGraphs.MatrixTransform Invoke(ViewModel.FastGraphs.MatrixTransform A, ViewModel.FastGraphs.MatrixTransform B)
            {
                return ViewModel.FastGraphs.MatrixTransform.multiply(A, B);
            }
            internal static readonly MatrixMultiplierAlt Instance = new MatrixMultiplierAlt();
        }

        /// <summary>
        /// Projects a MachineCalc to its Variables set of chars, for F# collection functions that
        /// need a function value.
        /// </summary>
        internal sealed class VariablesSelector : FSharpFunc<MachineCalc.MachineCalc, FSharpSet<char>>
        {
            internal VariablesSelector()
            {
            }
            public override FSharpSet<char> Invoke(MachineCalc.MachineCalc mc)
            {
                return mc.Variables;
            }
            internal static readonly VariablesSelector Instance = new VariablesSelector();
        }

        /// <summary>
        /// Stateless converter from MatrixTransform to FastTransform through FromMatrixTransform.
        /// </summary>
        internal sealed class FastTransformConverter : FSharpFunc<ViewModel.FastGraphs.MatrixTransform, ViewModel.FastGraphs.FastTransform>
        {
            internal FastTransformConverter()
            {
            }
            public override ViewModel.FastGraphs.FastTransform Invoke(ViewModel.FastGraphs.MatrixTransform t)
            {
                return ViewModel.FastGraphs.FastTransform.FromMatrixTransform(t);
            }
            internal static readonly FastTransformConverter Instance = new FastTransformConverter();
        }

        /// <summary>
        /// Translates GraphTypes.DragOptions into MachineDragOptions, wrapping each raw formula in
        /// a MachineCalc and the parametric point in a MachinePoint. Constraint and Function are
        /// tested explicitly; anything else is cast to Normal.
        /// </summary>
        internal sealed class DragOptionsConverter : FSharpFunc<GraphTypes.DragOptions, ViewModel.FastGraphs.MachineDragOptions>
        {
            internal DragOptionsConverter()
            {
            }
            public override ViewModel.FastGraphs.MachineDragOptions Invoke(GraphTypes.DragOptions options)
            {
                if (options is GraphTypes.DragOptions.Constraint)
                {
                    GraphTypes.DragOptions.Constraint constraint = (GraphTypes.DragOptions.Constraint)options;
                    // The parametric point receives Some(parameter) as its second argument, while
                    // initial and final receive None in both option slots. xVar, yVar and both
                    // snaps are copied unchanged.
                    return ViewModel.FastGraphs.MachineDragOptions.NewConstraint(
                        constraint.xVar,
                        constraint.yVar,
                        new ViewModel.FastGraphs.MachinePoint(constraint.parametric, FSharpOption<char>.Some(constraint.parameter)),
                        new MachineCalc.MachineCalc(constraint.initial, FSharpOption<char>.None, FSharpOption<char>.None),
                        new MachineCalc.MachineCalc(constraint.final, FSharpOption<char>.None, FSharpOption<char>.None),
                        constraint.xSnap,
                        constraint.ySnap);
                }
                if (options is GraphTypes.DragOptions.Function)
                {
                    GraphTypes.DragOptions.Function function = (GraphTypes.DragOptions.Function)options;
                    // The function formula receives Some(xVar) in the first option slot and None
                    // in the second, unlike the Constraint bounds, which receive None in both.
                    return ViewModel.FastGraphs.MachineDragOptions.NewFunction(
                        function.xVar,
                        function.yVar,
                        new MachineCalc.MachineCalc(function.Item3, FSharpOption<char>.Some(function.xVar), FSharpOption<char>.None),
                        function.xSnap);
                }
                // Fallback cast: any other runtime type throws InvalidCastException here. A null
                // options value passes the cast and then throws NullReferenceException on
                // normal.xVar.
                GraphTypes.DragOptions.Normal normal = (GraphTypes.DragOptions.Normal)options;
                return ViewModel.FastGraphs.MachineDragOptions.NewNormal(normal.xVar, normal.yVar, normal.snap);
            }
            internal static readonly DragOptionsConverter Instance = new DragOptionsConverter();
        }

        /// <summary>
        /// Lazy sequence yielding the Variables set of each MachinePoint in Points, in array order,
        /// built as a GeneratedSequenceBase state machine. StateIndex encodes progress: 0 not
        /// started, 1 enumerator just created, 2 an item was yielded, 3 finished.
        /// GetFreshEnumerator hands out a new object at state 0 for each enumeration.
        /// </summary>
        internal sealed class MachinePointVariablesSeq : GeneratedSequenceBase<FSharpSet<char>>
        {
            public ViewModel.FastGraphs.MachinePoint[] Points;
            /// <summary>
            /// Enumerator over Points, created on the first GenerateNext and disposed when the
            /// sequence ends or is closed.
            /// </summary>
            public IEnumerator<ViewModel.FastGraphs.MachinePoint> @enum;
            public int StateIndex;
            /// <summary>
            /// Item exposed through LastGenerated; reset to null at the end or on Close.
            /// </summary>
            public FSharpSet<char> current;
            public MachinePointVariablesSeq(ViewModel.FastGraphs.MachinePoint[] points, IEnumerator<ViewModel.FastGraphs.MachinePoint> @enum, int stateIndex, FSharpSet<char> current)
            {
                this.Points = points;
                this.@enum = @enum;
                this.StateIndex = stateIndex;
                this.current = current;
            }
            /// <summary>
            /// Advances one step and returns 1 when current holds a new item, or 0 when the
            /// sequence is over; the next parameter is never assigned. Trace for two points: the
            /// first call at state 0 creates the enumerator, moves to the first point and returns 1
            /// at state 2. The second call yields the second point. The third finds MoveNext false,
            /// disposes the enumerator, sets state 3 and returns 0, and any later call returns 0 at
            /// once.
            /// </summary>
            public override int GenerateNext(ref IEnumerable<FSharpSet<char>> next)
            {
                if (StateIndex == 3)
                {
                    current = null;
                    return 0;
                }
                // advance is false only when a call enters at state 1. No call ever leaves state 1
                // behind, because each ends in 2 or 3, so that path arises only from a constructor
                // argument of 1 and finishes without yielding.
                bool advance = StateIndex != 1;
                if (StateIndex != 1 && StateIndex != 2)
                {
                    // Enumeration reads the Points array as it is when this first step runs.
                    @enum = ((IEnumerable<ViewModel.FastGraphs.MachinePoint>)Points).GetEnumerator();
                    StateIndex = 1;
                }
                if (advance && @enum.MoveNext())
                {
                    ViewModel.FastGraphs.MachinePoint point = @enum.Current;
                    StateIndex = 2;
                    current = point.Variables;
                    return 1;
                }
                StateIndex = 3;
                // The enumerator is disposed through F#'s intrinsic Dispose before the reference
                // is cleared.
                Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose(@enum);
                @enum = null;
                current = null;
                return 0;
            }
            /// <summary>
            /// Stops an enumeration that is in progress. Both paths inside the loop set StateIndex
            /// to 3 before anything that can throw, so the body runs once. If Dispose throws, the
            /// exception is kept and rethrown after the loop. From state 0 nothing was created, so
            /// the sequence is only marked finished.
            /// </summary>
            public override void Close()
            {
                Exception error = null;
                while (StateIndex != 3)
                {
                    try
                    {
                        if (StateIndex != 0)
                        {
                            StateIndex = 3;
                            Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose(@enum);
                        }
                        StateIndex = 3;
                        current = null;
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                }
                if (error != null)
                {
                    throw error;
                }
            }
            /// <summary>
            /// True only in states 1 and 2, where an enumerator may be open, which signals to the
            /// base class that Close has work to do.
            /// </summary>
            public override bool CheckClose
            {
                get { return StateIndex != 0 && StateIndex != 3; }
            }
            public override FSharpSet<char> LastGenerated
            {
                get { return current; }
            }
            /// <summary>
            /// Each fresh enumerator starts with no enumerator and no current value, sharing only
            /// the Points array, so separate enumerations do not disturb each other.
            /// </summary>
            public override IEnumerator<FSharpSet<char>> GetFreshEnumerator()
            {
                return new MachinePointVariablesSeq(Points, null, 0, null);
            }
        }

        /// <summary>
        /// Same state machine as MachinePointVariablesSeq, but it walks an F# list of
        /// GraphTypes.Point and yields a new MachinePoint for each one. Every enumeration therefore
        /// creates fresh MachinePoint objects instead of reusing earlier ones.
        /// </summary>
        internal sealed class MachinePointSeq : GeneratedSequenceBase<ViewModel.FastGraphs.MachinePoint>
        {
            public FSharpList<GraphTypes.Point> Points;
            public IEnumerator<GraphTypes.Point> @enum;
            public int StateIndex;
            public ViewModel.FastGraphs.MachinePoint current;
            public MachinePointSeq(FSharpList<GraphTypes.Point> points, IEnumerator<GraphTypes.Point> @enum, int stateIndex, ViewModel.FastGraphs.MachinePoint current)
            {
                this.Points = points;
                this.@enum = @enum;
                this.StateIndex = stateIndex;
                this.current = current;
            }
            public override int GenerateNext(ref IEnumerable<ViewModel.FastGraphs.MachinePoint> next)
            {
                if (StateIndex == 3)
                {
                    current = null;
                    return 0;
                }
                bool advance = StateIndex != 1;
                if (StateIndex != 1 && StateIndex != 2)
                {
                    @enum = ((IEnumerable<GraphTypes.Point>)Points).GetEnumerator();
                    StateIndex = 1;
                }
                if (advance && @enum.MoveNext())
                {
                    GraphTypes.Point p = @enum.Current;
                    StateIndex = 2;
                    // null is passed as the second MachinePoint argument for every point.
                    current = new ViewModel.FastGraphs.MachinePoint(p, null);
                    return 1;
                }
                StateIndex = 3;
                Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose(@enum);
                @enum = null;
                current = null;
                return 0;
            }
            /// <summary>
            /// Same single-pass shutdown as in MachinePointVariablesSeq: the state becomes 3 before
            /// Dispose, and a Dispose failure is rethrown after the loop.
            /// </summary>
            public override void Close()
            {
                Exception error = null;
                while (StateIndex != 3)
                {
                    try
                    {
                        if (StateIndex != 0)
                        {
                            StateIndex = 3;
                            Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose(@enum);
                        }
                        StateIndex = 3;
                        current = null;
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                }
                if (error != null)
                {
                    throw error;
                }
            }
            public override bool CheckClose
            {
                get { return StateIndex != 0 && StateIndex != 3; }
            }
            public override ViewModel.FastGraphs.MachinePoint LastGenerated
            {
                get { return current; }
            }
            /// <summary>
            /// Fresh enumerators share Points, and F# lists are immutable, so re-enumerating yields
            /// the same points in the same order.
            /// </summary>
            public override IEnumerator<ViewModel.FastGraphs.MachinePoint> GetFreshEnumerator()
            {
                return new MachinePointSeq(Points, null, 0, null);
            }
        }

        /// <summary>
        /// Predicate over (variable, formula) pairs that rejects the pair whose variable equals
        /// Owner.localVar and keeps all the others.
        /// </summary>
        internal sealed class NotLocalVarFilter : FSharpFunc<Tuple<char, Formulas.Formula>, bool>
        {
            public ViewModel.FastGraphs.SubsWithLocal Owner;
            internal NotLocalVarFilter(ViewModel.FastGraphs.SubsWithLocal owner)
            {
                this.Owner = owner;
            }
            public override bool Invoke(Tuple<char, Formulas.Formula> tupledArg)
            {
                char variable = tupledArg.Item1;
                // localVar is read from Owner on every call rather than copied at construction.
                return !(variable == Owner.localVar);
            }
        }

        /// <summary>
        /// Maps an index to Start + i * Increment. Each value is derived directly from its index
        /// rather than by repeated addition, so rounding does not build up across steps. For
        /// example, Start 1.0, Increment 0.5 and i = 4 give 3.0; negative indices extend below
        /// Start.
        /// </summary>
        internal sealed class IndexToValue : FSharpFunc<int, double>
        {
            public double Start;
            public double Increment;
            internal IndexToValue(double start, double increment)
            {
                this.Start = start;
                this.Increment = increment;
            }
            public override double Invoke(int i)
            {
                // i is converted to double before the multiplication, so the product is computed
                // in floating point, not int.
                return Start + i * Increment;
            }
        }

        /// <summary>
        /// Interval predicate with viewR and viewL captured at construction, in that order. An
        /// interval (lower, upper) passes when lower &lt; viewR; otherwise it passes only when
        /// upper &gt; viewL. For example, with viewL 0 and viewR 10, (3, 4) passes on the first
        /// test without the second being checked. A NaN lower fails the first test and falls
        /// through to the test on upper.
        /// </summary>
        internal sealed class ViewportIntervalFilter : FSharpFunc<ValueTuple<double, double>, bool>
        {
            public double viewR;
            public double viewL;
            internal ViewportIntervalFilter(double viewR, double viewL)
            {
                this.viewR = viewR;
                this.viewL = viewL;
            }
            public override bool Invoke(ValueTuple<double, double> interval)
            {
                double upper = interval.Item2;
                double lower = interval.Item1;
                if (lower < viewR)
                {
                    return true;
                }
                return upper > viewL;
            }
        }

        /// <summary>
        /// Half-open membership test Lower &lt;= d &lt; Upper; note the constructor takes upper
        /// before lower. With Lower 0 and Upper 1, 0 and 0.999 pass and 1 fails. NaN always fails
        /// because Lower &lt;= NaN is false, and when Lower &gt;= Upper no value passes.
        /// </summary>
        internal sealed class InRangeCheck : FSharpFunc<double, bool>
        {
            public double Upper;
            public double Lower;
            internal InRangeCheck(double upper, double lower)
            {
                this.Upper = upper;
                this.Lower = lower;
            }
            public override bool Invoke(double d)
            {
                if (Lower <= d)
                {
                    return d < Upper;
                }
                return false;
            }
        }

        /// <summary>
        /// Maps an interval (lower, upper) to (lower, upper, count), using FSUtils.Seq.countWhere
        /// over the whole data array with an InRangeCheck for [lower, upper). The upper end is
        /// excluded, so a value on the shared endpoint of two adjacent intervals satisfies only the
        /// interval it starts. With data [0.5, 1, 1, 2.5], the values InRangeCheck accepts for (1,
        /// 2) are the two 1s, and for (0, 1) only 0.5.
        /// </summary>
        internal sealed class CountInRange : FSharpFunc<ValueTuple<double, double>, ValueTuple<double, double, int>>
        {
            public System.Collections.Immutable.ImmutableArray<double> data;
            internal CountInRange(System.Collections.Immutable.ImmutableArray<double> data)
            {
                this.data = data;
            }
            public override ValueTuple<double, double, int> Invoke(ValueTuple<double, double> interval)
            {
                double upper = interval.Item2;
                double lower = interval.Item1;
                return new ValueTuple<double, double, int>(lower, upper, FSUtils.Seq.countWhere<double>(new InRangeCheck(upper, lower), data));
            }
        }

        /// <summary>
        /// Lazy sequence of the Variables sets of four captured MachineCalc values, using the same
        /// state machine as the other sequence classes. Exactly four sets are produced per
        /// enumeration, in the list order built below rather than in field order.
        /// </summary>
        internal sealed class FourCalcVariablesSeq : GeneratedSequenceBase<FSharpSet<char>>
        {
            public MachineCalc.MachineCalc FirstCalc;
            public MachineCalc.MachineCalc SecondCalc;
            public MachineCalc.MachineCalc ThirdCalc;
            public MachineCalc.MachineCalc FourthCalc;
            public IEnumerator<MachineCalc.MachineCalc> @enum;
            public int StateIndex;
            public FSharpSet<char> current;
            public FourCalcVariablesSeq(MachineCalc.MachineCalc firstCalc, MachineCalc.MachineCalc secondCalc, MachineCalc.MachineCalc thirdCalc, MachineCalc.MachineCalc fourthCalc, IEnumerator<MachineCalc.MachineCalc> @enum, int stateIndex, FSharpSet<char> current)
            {
                this.FirstCalc = firstCalc;
                this.SecondCalc = secondCalc;
                this.ThirdCalc = thirdCalc;
                this.FourthCalc = fourthCalc;
                this.@enum = @enum;
                this.StateIndex = stateIndex;
                this.current = current;
            }
            public override int GenerateNext(ref IEnumerable<FSharpSet<char>> next)
            {
                if (StateIndex == 3)
                {
                    current = null;
                    return 0;
                }
                bool advance = StateIndex != 1;
                if (StateIndex != 1 && StateIndex != 2)
                {
                    // Cons prepends, so reading the nesting from the outside in gives the yield
                    // order: FourthCalc, SecondCalc, ThirdCalc, FirstCalc.
                    FSharpList<MachineCalc.MachineCalc> calcs =
                        FSharpList<MachineCalc.MachineCalc>.Cons(FourthCalc,
                            FSharpList<MachineCalc.MachineCalc>.Cons(SecondCalc,
                                FSharpList<MachineCalc.MachineCalc>.Cons(ThirdCalc,
                                    FSharpList<MachineCalc.MachineCalc>.Cons(FirstCalc, FSharpList<MachineCalc.MachineCalc>.Empty))));
                    @enum = ((IEnumerable<MachineCalc.MachineCalc>)calcs).GetEnumerator();
                    StateIndex = 1;
                }
                if (advance && @enum.MoveNext())
                {
                    MachineCalc.MachineCalc calc = @enum.Current;
                    StateIndex = 2;
                    current = calc.Variables;
                    return 1;
                }
                StateIndex = 3;
                Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose(@enum);
                @enum = null;
                current = null;
                return 0;
            }
            /// <summary>
            /// Same single-pass shutdown as the other sequences, rethrowing a Dispose failure once
            /// the state is 3.
            /// </summary>
            public override void Close()
            {
                Exception error = null;
                while (StateIndex != 3)
                {
                    try
                    {
                        if (StateIndex != 0)
                        {
                            StateIndex = 3;
                            Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose(@enum);
                        }
                        StateIndex = 3;
                        current = null;
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                }
                if (error != null)
                {
                    throw error;
                }
            }
            public override bool CheckClose
            {
                get { return StateIndex != 0 && StateIndex != 3; }
            }
            public override FSharpSet<char> LastGenerated
            {
                get { return current; }
            }
            /// <summary>
            /// Fresh enumerators keep the same four MachineCalc references and rebuild the list on
            /// their first step.
            /// </summary>
            public override IEnumerator<FSharpSet<char>> GetFreshEnumerator()
            {
                return new FourCalcVariablesSeq(FirstCalc, SecondCalc, ThirdCalc, FourthCalc, null, 0, null);
            }
        }

        /// <summary>
        /// Returns its optional char unchanged, for F# APIs that require a mapping function where
        /// no change is wanted.
        /// </summary>
        internal sealed class IdentityOption : FSharpFunc<FSharpOption<char>, FSharpOption<char>>
        {
            internal IdentityOption()
            {
            }
            public override FSharpOption<char> Invoke(FSharpOption<char> x)
            {
                return x;
            }
            internal static readonly IdentityOption Instance = new IdentityOption();
        }

        /// <summary>
        /// Writes the double of a (variable, value) entry into Target, ignoring the variable. It
        /// returns null, which is how F# represents unit.
        /// </summary>
        internal sealed class SetMutableFloat : FSharpFunc<ValueTuple<char, double>, Unit>
        {
            public ViewModel.FastGraphs.MutableFloat Target;
            internal SetMutableFloat(ViewModel.FastGraphs.MutableFloat target)
            {
                this.Target = target;
            }
            public override Unit Invoke(ValueTuple<char, double> entry)
            {
                Target.Value = entry.Item2;
                return null;
            }
        }

        /// <summary>
        /// Predicate that is true for entries whose variable char equals the captured one; the
        /// value part is not examined.
        /// </summary>
        internal sealed class MatchVariable : FSharpFunc<ValueTuple<char, double>, bool>
        {
            public char @var;
            internal MatchVariable(char @var)
            {
                this.@var = @var;
            }
            public override bool Invoke(ValueTuple<char, double> entry)
            {
                return entry.Item1 == @var;
            }
        }

        /// <summary>
        /// For a given variable, finds the first entry in floats with that char and, if one exists,
        /// copies its value into Target. When no entry matches, Target keeps its previous value;
        /// when several match, only the first in array order is used. For example, floats [('a',
        /// 1.0), ('b', 2.0), ('a', 3.0)] with 'a' sets Target.Value to 1.0.
        /// </summary>
        internal sealed class SetFloatForVariable : FSharpFunc<char, Unit>
        {
            public System.Collections.Immutable.ImmutableArray<ValueTuple<char, double>> floats;
            public ViewModel.FastGraphs.MutableFloat Target;
            internal SetFloatForVariable(System.Collections.Immutable.ImmutableArray<ValueTuple<char, double>> floats, ViewModel.FastGraphs.MutableFloat target)
            {
                this.floats = floats;
                this.Target = target;
            }
            public override Unit Invoke(char @var)
            {
                // TryFind returns None when nothing matches, and Option.iter then does nothing,
                // which is why a missing variable leaves Target untouched.
                OptionModule.Iterate<ValueTuple<char, double>>(new SetMutableFloat(Target), SeqModule.TryFind<ValueTuple<char, double>>(new MatchVariable(@var), floats));
                return null;
            }
        }

        /// <summary>
        /// Attaches native drawing properties and an appearance to a (graph, style override) pair.
        /// The pair's own override is combined with the captured outer one as Combine(gpwt,
        /// outerGpwt) and then converted with NativeGProperties.FromGPWT. The graph passes through,
        /// and the captured appearance ã becomes the third element.
        /// </summary>
        internal sealed class WithNativeProperties : FSharpFunc<Tuple<ViewModel.FastGraphs.FastGraph, ViewModel.FastGraphs.GraphStyleOverride>, Tuple<ViewModel.FastGraphs.FastGraph, ViewModel.FastGraphs.NativeGProperties, GraphTypes.GAppear>>
        {
            public GraphTypes.GAppear ã;
            public ViewModel.FastGraphs.GraphStyleOverride outerGpwt;
            internal WithNativeProperties(GraphTypes.GAppear ã, ViewModel.FastGraphs.GraphStyleOverride outerGpwt)
            {
                this.ã = ã;
                this.outerGpwt = outerGpwt;
            }
            public override Tuple<ViewModel.FastGraphs.FastGraph, ViewModel.FastGraphs.NativeGProperties, GraphTypes.GAppear> Invoke(Tuple<ViewModel.FastGraphs.FastGraph, ViewModel.FastGraphs.GraphStyleOverride> tupledArg)
            {
                ViewModel.FastGraphs.FastGraph graph = tupledArg.Item1;
                ViewModel.FastGraphs.GraphStyleOverride gpwt = tupledArg.Item2;
                return new Tuple<ViewModel.FastGraphs.FastGraph, ViewModel.FastGraphs.NativeGProperties, GraphTypes.GAppear>(graph, ViewModel.FastGraphs.NativeGProperties.FromGPWT(ViewModel.FastGraphs.GraphStyleOverride.Combine(gpwt, outerGpwt)), ã);
            }
        }

        internal sealed class GetFastGraphsWithAppear : FSharpFunc<Tuple<GraphTypes.Graph2, GraphTypes.GStyle, GraphTypes.GAppear>, System.Collections.Immutable.ImmutableArray<Tuple<ViewModel.FastGraphs.FastGraph, ViewModel.FastGraphs.NativeGProperties, GraphTypes.GAppear>>>
        {
            public ViewModel.FastGraphs.MachineGraph @this;
            public ViewModel.MutableVarHolder.IGetSubs VarHolder;
            public override System.Collections.Immutable.ImmutableArray<Tuple<ViewModel.FastGraphs.FastGraph, ViewModel.FastGraphs.NativeGProperties, GraphTypes.GAppear>> Invoke(Tuple<GraphTypes.Graph2, GraphTypes.GStyle, GraphTypes.GAppear> tupledArg)
            {
                GraphTypes.Graph2 graph = tupledArg.Item1;
                GraphTypes.GStyle style = tupledArg.Item2;
                GraphTypes.GAppear appear = tupledArg.Item3;
                ViewModel.FastGraphs.GraphStyleOverride gpwt = ViewModel.FastGraphs.GraphStyleOverride.FromGStyle(style);
                // The result is an array, and each element is mapped separately, keeping its own
                // override as the first argument to Combine.
                System.Collections.Immutable.ImmutableArray<Tuple<ViewModel.FastGraphs.FastGraph, ViewModel.FastGraphs.GraphStyleOverride>> fastGraphs = this.@this.getFastGraphs(graph, VarHolder);
                return FSUtils.ImmArray.map<Tuple<ViewModel.FastGraphs.FastGraph, ViewModel.FastGraphs.GraphStyleOverride>, Tuple<ViewModel.FastGraphs.FastGraph, ViewModel.FastGraphs.NativeGProperties, GraphTypes.GAppear>>(new WithNativeProperties(appear, gpwt), fastGraphs);
            }
        }

        /// <summary>
        /// Projects the third element, the appearance, out of a (graph, native properties,
        /// appearance) triple.
        /// </summary>
        internal sealed class GetAppearance : FSharpFunc<Tuple<ViewModel.FastGraphs.FastGraph, ViewModel.FastGraphs.NativeGProperties, GraphTypes.GAppear>, GraphTypes.GAppear>
        {
            internal GetAppearance()
            {
            }
            public override GraphTypes.GAppear Invoke(Tuple<ViewModel.FastGraphs.FastGraph, ViewModel.FastGraphs.NativeGProperties, GraphTypes.GAppear> tupledArg)
            {
                return tupledArg.Item3;
            }
            internal static readonly GetAppearance Instance = new GetAppearance();
        }

        /// <summary>
        /// Predicate over positions in Graph.appearing. The argument i picks the entry, and the
        /// captured Index is the value that entry is asked about through IsShownAt; swapping the
        /// two would query a different entry.
        /// </summary>
        internal sealed class IsShownAtIndex : FSharpFunc<int, bool>
        {
            public ViewModel.FastGraphs.MachineGraph Graph;
            public int Index;
            internal IsShownAtIndex(ViewModel.FastGraphs.MachineGraph graph, int index)
            {
                this.Graph = graph;
                this.Index = index;
            }
            public override bool Invoke(int i)
            {
                return Graph.appearing[i].IsShownAt(Index);
            }
        }

        /// <summary>
        /// Copies the red, green, blue and alpha bytes of a System.Drawing.Color into a SkiaSharp
        /// SKColor, whose constructor takes alpha last. No colour-space conversion is applied.
        /// </summary>
        internal sealed class ColorToSkColor : FSharpFunc<System.Drawing.Color, SkiaSharp.SKColor>
        {
            internal ColorToSkColor()
            {
            }
            public override SkiaSharp.SKColor Invoke(System.Drawing.Color f)
            {
                return new SkiaSharp.SKColor(f.R, f.G, f.B, f.A);
            }
            internal static readonly ColorToSkColor Instance = new ColorToSkColor();
        }

        /// <summary>
        /// Wraps each FormulaTerm in an UpdatingFT bound to the captured IGetSubs, so every term
        /// mapped by one instance shares that substitution source.
        /// </summary>
        internal sealed class ToUpdatingFT : FSharpFunc<EduTypes.FormulaTerm, ViewModel.FastGraphs.UpdatingFT>
        {
            public ViewModel.MutableVarHolder.IGetSubs GetSubs;
            internal ToUpdatingFT(ViewModel.MutableVarHolder.IGetSubs getSubs)
            {
                this.GetSubs = getSubs;
            }
            public override ViewModel.FastGraphs.UpdatingFT Invoke(EduTypes.FormulaTerm ft)
            {
                return new ViewModel.FastGraphs.UpdatingFT(ft, GetSubs);
            }
        }

        /// <summary>
        /// Builds bar i from Heights[i] and the edges Boundaries[i] and Boundaries[i + 1], so i + 1
        /// must be a valid index into Boundaries. The value passed to NewBar is Heights[i] divided
        /// by the bin width, so value times width gives back Heights[i]. For example, Heights[0] =
        /// 6 with edges 0 and 2 gives 3. A zero-width bin divides by zero in double arithmetic,
        /// giving infinity, or NaN when the height is also zero.
        /// </summary>
        internal sealed class BarGraphFromHeights : FSharpFunc<int, Tuple<ViewModel.FastGraphs.FastGraph, ViewModel.FastGraphs.GraphStyleOverride>>
        {
            public System.Collections.Immutable.ImmutableArray<double> Heights;
            public System.Collections.Immutable.ImmutableArray<double> Boundaries;
            internal BarGraphFromHeights(System.Collections.Immutable.ImmutableArray<double> heights, System.Collections.Immutable.ImmutableArray<double> boundaries)
            {
                this.Heights = heights;
                this.Boundaries = boundaries;
            }
            public override Tuple<ViewModel.FastGraphs.FastGraph, ViewModel.FastGraphs.GraphStyleOverride> Invoke(int i)
            {
                double density = Heights[i] / (Boundaries[i + 1] - Boundaries[i]);
                return new Tuple<ViewModel.FastGraphs.FastGraph, ViewModel.FastGraphs.GraphStyleOverride>(ViewModel.FastGraphs.FastGraph.NewBar(Boundaries[i], Boundaries[i + 1], density, false), ViewModel.FastGraphs.GraphStyleOverride.Empty);
            }
        }

        /// <summary>
        /// Callback that stores each value it receives in Local.value, the mutable slot shared with
        /// whatever reads that SubsWithLocal.
        /// </summary>
        internal sealed class SetLocalValue : FSharpFunc<double, Unit>
        {
            public ViewModel.FastGraphs.SubsWithLocal Local;
            internal SetLocalValue(ViewModel.FastGraphs.SubsWithLocal local)
            {
                Local = local;
            }
            public override Unit Invoke(double value)
            {
                Local.value = value;
                return null;
            }
        }

        internal sealed class ForLoopGraph : FSharpFunc<Tuple<ViewModel.FastGraphs.FastGraph, ViewModel.FastGraphs.GraphStyleOverride>, Tuple<ViewModel.FastGraphs.FastGraph, ViewModel.FastGraphs.GraphStyleOverride>>
        {
            public char @var;
            public Formulas.Formula Formula;
            public ViewModel.FastGraphs.SubsWithLocal Local;
            internal ForLoopGraph(char @var, Formulas.Formula formula, ViewModel.FastGraphs.SubsWithLocal local)
            {
                this.@var = @var;
                this.Formula = formula;
                Local = local;
            }
            public override Tuple<ViewModel.FastGraphs.FastGraph, ViewModel.FastGraphs.GraphStyleOverride> Invoke(Tuple<ViewModel.FastGraphs.FastGraph, ViewModel.FastGraphs.GraphStyleOverride> tupledArg)
            {
                ViewModel.FastGraphs.FastGraph graph = tupledArg.Item1;
                ViewModel.FastGraphs.GraphStyleOverride gpwt = tupledArg.Item2;
                return new Tuple<ViewModel.FastGraphs.FastGraph, ViewModel.FastGraphs.GraphStyleOverride>(ViewModel.FastGraphs.FastGraph.NewFor(@var, new MachineCalc.MachineCalc(Formula, FSharpOption<char>.None, FSharpOption<char>.None), graph, new SetLocalValue(Local)), gpwt);
            }
        }

        /// <summary>
        /// Same behaviour as SetLocalValue: stores the received value in Local.value.
        /// ForFromToGraphStep is the closure that creates it.
        /// </summary>
        internal sealed class SetLocalValueAlt : FSharpFunc<double, Unit>
        {
            public ViewModel.FastGraphs.SubsWithLocal Local;
            internal SetLocalValueAlt(ViewModel.FastGraphs.SubsWithLocal local)
            {
                Local = local;
            }
            public override Unit Invoke(double value)
            {
                Local.value = value;
                return null;
            }
        }

        /// <summary>
        /// Like ForLoopGraph, but builds a ForFromTo node. The constructor takes (step, goesTo,
        /// from), while NewForFromTo receives from, step, goesTo in that order, so both orders
        /// matter when editing. Each bound becomes a MachineCalc with None in both option slots.
        /// </summary>
        internal sealed class ForFromToGraphStep : FSharpFunc<Tuple<ViewModel.FastGraphs.FastGraph, ViewModel.FastGraphs.GraphStyleOverride>, Tuple<ViewModel.FastGraphs.FastGraph, ViewModel.FastGraphs.GraphStyleOverride>>
        {
            public char @var;
            public Formulas.Formula step;
            public Formulas.Formula goesTo;
            public Formulas.Formula from;
            public ViewModel.FastGraphs.SubsWithLocal Local;
            internal ForFromToGraphStep(char @var, Formulas.Formula step, Formulas.Formula goesTo, Formulas.Formula from, ViewModel.FastGraphs.SubsWithLocal local)
            {
                this.@var = @var;
                this.step = step;
                this.goesTo = goesTo;
                this.from = from;
                Local = local;
            }
            public override Tuple<ViewModel.FastGraphs.FastGraph, ViewModel.FastGraphs.GraphStyleOverride> Invoke(Tuple<ViewModel.FastGraphs.FastGraph, ViewModel.FastGraphs.GraphStyleOverride> tupledArg)
            {
                ViewModel.FastGraphs.FastGraph graph = tupledArg.Item1;
                ViewModel.FastGraphs.GraphStyleOverride gpwt = tupledArg.Item2;
                return new Tuple<ViewModel.FastGraphs.FastGraph, ViewModel.FastGraphs.GraphStyleOverride>(
                    ViewModel.FastGraphs.FastGraph.NewForFromTo(
                        @var,
                        new MachineCalc.MachineCalc(from, FSharpOption<char>.None, FSharpOption<char>.None),
                        new MachineCalc.MachineCalc(step, FSharpOption<char>.None, FSharpOption<char>.None),
                        new MachineCalc.MachineCalc(goesTo, FSharpOption<char>.None, FSharpOption<char>.None),
                        graph,
                        new SetLocalValueAlt(Local)),
                    gpwt);
            }
        }

        /// <summary>
        /// Turns (share, colour) pairs into consecutive arc or sector graphs around Origin. The
        /// captured angle reference is shared mutable state: each call starts at its current
        /// contents, adds a sweep of 2π × share / total and stores the end back. The order of calls
        /// therefore decides placement, and a reused instance continues where it stopped. Starting
        /// at 0 with total 10 and shares 5, 3, 2, the sweeps π, 0.6π and 0.4π give spans [0, π],
        /// [π, 1.6π] and [1.6π, 2π].
        /// </summary>
        internal sealed class ArcSectorGraph : FSharpFunc<Tuple<Formulas.Formula, System.Drawing.Color>, Tuple<ViewModel.FastGraphs.FastGraph, ViewModel.FastGraphs.GraphStyleOverride>>
        {
            public Formulas.Formula Radius;
            public GraphTypes.Point Origin;
            public Formulas.Formula total;
            public FSharpRef<Formulas.Formula> angle;
            internal ArcSectorGraph(Formulas.Formula radius, GraphTypes.Point origin, Formulas.Formula total, FSharpRef<Formulas.Formula> angle)
            {
                this.Radius = radius;
                this.Origin = origin;
                this.total = total;
                this.angle = angle;
            }
            public override Tuple<ViewModel.FastGraphs.FastGraph, ViewModel.FastGraphs.GraphStyleOverride> Invoke(Tuple<Formulas.Formula, System.Drawing.Color> tupledArg)
            {
                Formulas.Formula share = tupledArg.Item1;
                System.Drawing.Color color = tupledArg.Item2;
                // Angles are symbolic formulas, so finish is the expression start + sweep and each
                // slice's bounds build on the previous slice's expression. Nothing is evaluated
                // here, so a zero total is not detected at this point.
                Formulas.Formula start = angle.contents;
                Formulas.Formula fullTurn = 2 * Formulas.Formula.Pi;
                // Divide is built as an explicit F2 node, giving the expression fullTurn × share ÷
                // total.
                Formulas.Formula sweep = Formulas.Formula.NewF2(Mathematics.Results.Bivariate.Divide, fullTurn * share, total);
                Formulas.Formula finish = start + sweep;
                angle.contents = finish;
                // The style override carries only the colour; line style and line weight are left
                // as None.
                return new Tuple<ViewModel.FastGraphs.FastGraph, ViewModel.FastGraphs.GraphStyleOverride>(
                    ViewModel.FastGraphs.FastGraph.NewArcOrSector(
                        new ViewModel.FastGraphs.MachinePoint(Origin, null),
                        new MachineCalc.MachineCalc(start, FSharpOption<char>.None, FSharpOption<char>.None),
                        new MachineCalc.MachineCalc(finish, FSharpOption<char>.None, FSharpOption<char>.None),
                        new MachineCalc.MachineCalc(Radius, FSharpOption<char>.None, FSharpOption<char>.None),
                        true),
                    ViewModel.FastGraphs.GraphStyleOverride.FromGStyle(new GraphTypes.GStyle(FSharpOption<System.Drawing.Color>.Some(color), FSharpOption<GraphTypes.LineStyle>.None, FSharpOption<GraphTypes.LineWeight>.None)));
            }
        }

        /// <summary>
        /// Adapter that exposes MachineGraph.getFastGraphs as an F# function of a single Graph2,
        /// with the substitution source fixed in GetSubs. Both fields must be set before Invoke.
        /// </summary>
        internal sealed class GetFastGraphsFromG : FSharpFunc<GraphTypes.Graph2, System.Collections.Immutable.ImmutableArray<Tuple<ViewModel.FastGraphs.FastGraph, ViewModel.FastGraphs.GraphStyleOverride>>>
        {
            public ViewModel.FastGraphs.MachineGraph @this;
            public ViewModel.MutableVarHolder.IGetSubs GetSubs;
            public override System.Collections.Immutable.ImmutableArray<Tuple<ViewModel.FastGraphs.FastGraph, ViewModel.FastGraphs.GraphStyleOverride>> Invoke(GraphTypes.Graph2 graph)
            {
                return this.@this.getFastGraphs(graph, GetSubs);
            }
        }

        /// <summary>
        /// Adds a transformation to a (graph, override) pair. It builds an override whose only set
        /// part is the MatrixTransform from Transformation and combines it after the pair's own
        /// override as Combine(gpwt, transformGpwt). A new MatrixTransform is built on every call,
        /// and the graph itself is returned unchanged.
        /// </summary>
        internal sealed class TransformFastGraph : FSharpFunc<Tuple<ViewModel.FastGraphs.FastGraph, ViewModel.FastGraphs.GraphStyleOverride>, Tuple<ViewModel.FastGraphs.FastGraph, ViewModel.FastGraphs.GraphStyleOverride>>
        {
            public GraphTypes.Transformation Transformation;
            internal TransformFastGraph(GraphTypes.Transformation transformation)
            {
                this.Transformation = transformation;
            }
            public override Tuple<ViewModel.FastGraphs.FastGraph, ViewModel.FastGraphs.GraphStyleOverride> Invoke(Tuple<ViewModel.FastGraphs.FastGraph, ViewModel.FastGraphs.GraphStyleOverride> tupledArg)
            {
                ViewModel.FastGraphs.FastGraph graph = tupledArg.Item1;
                ViewModel.FastGraphs.GraphStyleOverride gpwt = tupledArg.Item2;
                ViewModel.FastGraphs.GraphStyleOverride transformGpwt = new ViewModel.FastGraphs.GraphStyleOverride(null, null, null, FSharpValueOption<ViewModel.FastGraphs.MatrixTransform>.NewValueSome(ViewModel.FastGraphs.MatrixTransform.FromTransformation(Transformation)));
                return new Tuple<ViewModel.FastGraphs.FastGraph, ViewModel.FastGraphs.GraphStyleOverride>(graph, ViewModel.FastGraphs.GraphStyleOverride.Combine(gpwt, transformGpwt));
            }
        }

        /// <summary>
        /// Builds a plain line between a (start, end) pair of points, with default line ends at
        /// both ends, null for the last two NewLine arguments and the empty style override.
        /// </summary>
        internal sealed class LineFromPoints : FSharpFunc<ValueTuple<GraphTypes.Point, GraphTypes.Point>, Tuple<ViewModel.FastGraphs.FastGraph, ViewModel.FastGraphs.GraphStyleOverride>>
        {
            internal LineFromPoints()
            {
            }
            public override Tuple<ViewModel.FastGraphs.FastGraph, ViewModel.FastGraphs.GraphStyleOverride> Invoke(ValueTuple<GraphTypes.Point, GraphTypes.Point> points)
            {
                GraphTypes.Point end = points.Item2;
                GraphTypes.Point start = points.Item1;
                return new Tuple<ViewModel.FastGraphs.FastGraph, ViewModel.FastGraphs.GraphStyleOverride>(ViewModel.FastGraphs.FastGraph.NewLine(new ViewModel.FastGraphs.MachinePoint(start, null), new ViewModel.FastGraphs.MachinePoint(end, null), default(GraphTypes.LineEnd), default(GraphTypes.LineEnd), null, null), ViewModel.FastGraphs.GraphStyleOverride.Empty);
            }
            internal static readonly LineFromPoints Instance = new LineFromPoints();
        }

        /// <summary>
        /// Same channel-by-channel copy as ColorToSkColor, held in its own singleton.
        /// </summary>
        internal sealed class ColorToSkColorAlt : FSharpFunc<System.Drawing.Color, SkiaSharp.SKColor>
        {
            internal ColorToSkColorAlt()
            {
            }
            public override SkiaSharp.SKColor Invoke(System.Drawing.Color f)
            {
                return new SkiaSharp.SKColor(f.R, f.G, f.B, f.A);
            }
            internal static readonly ColorToSkColorAlt Instance = new ColorToSkColorAlt();
        }

        /// <summary>
        /// Also copies R, G, B and A unchanged into an SKColor, through a third separate singleton.
        /// </summary>
        internal sealed class ColorToSkColorSecond : FSharpFunc<System.Drawing.Color, SkiaSharp.SKColor>
        {
            internal ColorToSkColorSecond()
            {
            }
            public override SkiaSharp.SKColor Invoke(System.Drawing.Color f)
            {
                return new SkiaSharp.SKColor(f.R, f.G, f.B, f.A);
            }
            internal static readonly ColorToSkColorSecond Instance = new ColorToSkColorSecond();
        }
    }
}
