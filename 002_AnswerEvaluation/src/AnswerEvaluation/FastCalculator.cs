/*
 * Static helpers used while building and running compiled formula calculations. CalcData holds a
 * variable-position table and an array of Calculation entries, filled one slot at a time by
 * AddCalculation. RenameBoundVariables gives every binder a fresh character from a shared counter,
 * and CountNodes and UnivariateDepth measure formula trees. The two Recalc methods re-run a range
 * of calculations on a machine whose value array holds constants and variables first, followed by
 * calculation results. They then copy the last result back into a variable slot and report whether
 * it moved.
 */
using System;
using System.Linq;
using MachineCalc;
using Mathematics.Results;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using static Mathematics.SymbolicAlgebra.Substitution.Formula;

namespace AnswerEvaluation
{
    using Fmla = Formulas.Formula;
    using static Mathematics.SymbolicAlgebra.Substitution.Formula;

    internal static class FastCalculator
    {
        /// <summary>
        /// Returns -1 both when no variable is given (a None option, which is null) and when the
        /// lookup in varsPos finds nothing for the character.
        /// </summary>
        internal static int FindVarPosition(CalcData @this, FSharpOption<char> variable)
        {
            if (variable is null)
            {
                return -1;
            }
            var last = variable;
            var c = last.Value;
            var f = FSUtils.Extensions.__nec96a59f0f95fae2ee81a68f(@this.varsPos, c);
            if (f is null)
            {
                return -1;
            }
            return f.Value;
        }

        internal static int UnivariateDepth(Formulas.UnivariateDataF udf)
        {
            // Depth of dataset wrappers. A bare Dataset is 0, each Mode or Sort adds 1 to its
            // inner depth, and any other wrapper counts as 1 without recursing. For example,
            // Mode(Sort(Dataset)) gives 2.
            if (udf is Formulas.UnivariateDataF.Dataset ud)
            {
                return 0;
            }
            else if (udf is Formulas.UnivariateDataF.Mode um)
            {
                return 1 + UnivariateDepth(um.item);
            }
            else if (udf is Formulas.UnivariateDataF.Sort us)
            {
                return 1 + UnivariateDepth(us.item);
            }
            else
            {
                return 1;
            }
        }

        internal static int CountNodes(Fmla f)
        {
            switch (f)
            {
                case Fmla.BinaryFormula f1:
                    return CountNodes(f1.item2) + CountNodes(f1.item3);
                case Fmla.UnaryFormula f1:
                    return CountNodes(f1.item2);
                case Fmla.Let f1:
                    return CountNodes(f1.item2) + CountNodes(f1.item3);
                case Fmla.FixedPoint f2:
                    {
                        return CountNodes(f2.item2) + CountNodes(f2._initial);
                    }
                case Fmla.Product f4:
                    {
                        return f4.item.Sum(fa => CountNodes(fa));
                    }
                case Fmla.Sum f3:
                    {
                        return f3.item.Sum(fa => CountNodes(fa));
                    }
                case Fmla.SumF f3:
                    return CountNodes(f3._u) + CountNodes(f3._l) + CountNodes(f3.item2);
                case Fmla.Root f2:
                    return CountNodes(f2._u) + CountNodes(f2._l) + CountNodes(f2.item2);
                case Fmla.Integral f2:
                    return CountNodes(f2._y) + CountNodes(f2._l) + CountNodes(f2.item2);
                case Fmla.NamedFunction _:
                case Fmla.Derivative _:
                    // NamedFunction and Derivative nodes are rejected outright rather than counted
                    // as zero.
                    throw new Exception("not supported");

                case Fmla.Statistical f5:
                    {
                        var dim = UnivariateDepth(f5._dataset);
                        switch (f5.item1)
                        {
                            case Formulas.StatisticalFormula.Percentile sf:
                                return dim + CountNodes(sf._percentile);
                            case Formulas.StatisticalFormula.CF sf:
                                return dim + CountNodes(sf._x);
                            case Formulas.StatisticalFormula.CountWhere sf:
                                return dim + CountNodes(sf._lessThan) + CountNodes(sf._atLeast);
                            case Formulas.StatisticalFormula.ItemN sf:
                                return dim + CountNodes(sf._itemNo);
                            default:
                                return dim;
                        }
                    }
                default:
                    return 0;
            }
        }

        internal static Fmla RenameBoundVariables(FSharpRef<char> d, Fmla f)
        {
            FSharpFunc<Fmla, Fmla> a = FSharpFunc<Fmla, Fmla>.FromConverter(fa => RenameBoundVariables(d, fa));

            switch (f)
            {
                case Fmla.UnaryFormula f1:
                    return Fmla.NewF1(f1.item1, RenameBoundVariables(d, f1.item2));
                case Fmla.BinaryFormula f2:
                    return Fmla.NewF2(f2.item1, RenameBoundVariables(d, f2.item2), RenameBoundVariables(d, f2.item3));
                case Fmla.Product f4:
                    return Fmla.NewProduct(ListModule.Map(a, f4.item));
                case Fmla.Sum f4:
                    return Fmla.NewSum(ListModule.Map(a, f4.item));
                case Fmla.Let f6:
                    {
                        var r = f6.item1;
                        var low = RenameBoundVariables(d, f6.item2);
                        var upper = RenameBoundVariables(d, f6.item3);
                        // `d.contents++` yields the old character and advances the counter for the
                        // next binder.
                        char ch = d.contents++;
                        // For Let, only the body (item3) is rewritten to use the new name. The
                        // bound value is outside the binder's scope.
                        return Fmla.NewLet(ch, low, substitute(r, Fmla.NewVar(ch), upper));
                    }
                case Fmla.FixedPoint f8:
                    {
                        var r = f8.item1;
                        var low = RenameBoundVariables(d, f8.item2);
                        var upper = RenameBoundVariables(d, f8._initial);
                        char ch = d.contents++;
                        // Only item2 sees the new name. The initial value is renamed internally
                        // but not substituted.
                        return Fmla.NewFixedPoint(ch, substitute(r, Fmla.NewVar(ch), low), upper);
                    }
                case Fmla.SumF f9:
                    {
                        var r = f9.item1;
                        var low = RenameBoundVariables(d, f9.item2);
                        var upper = RenameBoundVariables(d, f9._l);
                        var body = RenameBoundVariables(d, f9._u);
                        char ch = d.contents++;
                        // As with Root and Integral below, substitution applies to item2 only. The
                        // other two sub-formulas are renamed but keep any reference to the old
                        // bound character.
                        return Fmla.NewSumF(ch, substitute(r, Fmla.NewVar(ch), low), upper, body);
                    }
                case Fmla.Root f12:
                    {
                        var r = f12.item1;
                        var low = RenameBoundVariables(d, f12.item2);
                        var upper = RenameBoundVariables(d, f12._l);
                        var body = RenameBoundVariables(d, f12._u);
                        char ch = d.contents++;
                        return Fmla.NewRoot(ch, substitute(r, Fmla.NewVar(ch), low), upper, body);
                    }
                case Fmla.Integral f12:
                    {
                        var r = f12.item1;
                        var low = RenameBoundVariables(d, f12.item2);
                        var upper = RenameBoundVariables(d, f12._l);
                        var body = RenameBoundVariables(d, f12._y);
                        char ch = d.contents++;
                        return Fmla.NewIntegral(ch, substitute(r, Fmla.NewVar(ch), low), upper, body);
                    }
                case Fmla.NamedFunction _:
                    throw new Exception("NamedFunction not supported in FastCalculator");
                case Fmla.Derivative f23:
                    {
                        var frm = RenameBoundVariables(d, f23.item2);
                        return Fmla.NewDerivative(f23.item1, frm);
                    }

                case Fmla.Statistical f24:
                    {
                        // The rename is applied to the statistical formula's sub-formulas through
                        // the same shared-counter function. The dataset is passed through
                        // unchanged.
                        var frm = f24.item1.ApplyFormulaTransform(a);
                        return Fmla.NewStatistical(frm, f24._dataset);
                    }
                default:
                    // Leaves such as variables and constants are returned as the same object.
                    return f;
            }
        }

        internal static int AddCalculation(CalcData @this, Calculation calc)
        {
            int tmp = @this.calcNum;
            @this.calcArr[@this.calcNum] = calc;
            @this.calcNum = @this.calcNum + 1;
            return tmp;
        }

        internal static bool RecalcFloatChanged(MachineCalcFloat @this, int i, int xPos, FSharpRef<int> k, Unit unit)
        {
            var end = xPos + 1 - (@this.cdata.nConsts + @this.cdata.nVars);
            var last = i - 1;
            // The guard is required because a do-while runs at least once. If last < end, i1 would
            // start past last+1 and never meet the loop condition.
            if (last >= end)
            {
                var i1 = end;
                do
                {
                    @this.calculate(i1);
                    i1 = i1 + 1;
                }
                while (i1 != last + 1);
            }
            var k_ = @this.farr[@this.cdata.nConsts + @this.cdata.nVars + i - 1];
            // The change test uses approximate equality, so rounding-level differences count as
            // unchanged. The new value is written either way, and the shared counter `k` is bumped
            // on every call.
            var changed = !Mathematics.Numeric.approxEq(@this.farr[xPos], k_);
            @this.farr[xPos] = k_;
            k.contents = k.contents + 1;
            return changed;
        }

        internal static bool RecalcComplexChanged(MachineCalcComplex @this, int i, int xPos, FSharpRef<int> k, Unit unit)
        {
            var end = xPos + 1 - (@this.cdata.nConsts + @this.cdata.nVars);
            var last = i - 1;
            if (last >= end)
            {
                var i1 = end;
                do
                {
                    @this.calculate(i1);
                    i1 = i1 + 1;
                }
                while (i1 != last + 1);
            }
            // The same recalculation as the float version. Both the result and the old slot value
            // are compared through ToFloat, and the slot is overwritten with an FL result holding
            // that float.
            var k_ = @this.farr[@this.cdata.nConsts + @this.cdata.nVars + i - 1].ToFloat;
            var changed = !Mathematics.Numeric.approxEq(@this.farr[xPos].ToFloat, k_);
            @this.farr[xPos] = Result.NewFL(k_);
            k.contents = k.contents + 1;
            return changed;
        }
    }
}
