/*
 * Holds the layout data for a formula compiled into numbered steps, plus two evaluators that run
 * it. Calculation is one step of four ints (kind, step number, two operands) with lexicographic
 * ordering. CalcData has helpers that walk a formula tree to count constants and steps, rename
 * bound variables, and fill a dataset table for nested dataset expressions, alongside slot and
 * count fields. The float and complex evaluators share a CalcData: callers write variable values
 * into slots of a working array, then every step from 0 to nCalcs-1 runs in order and the last
 * node slot is read as the answer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using FSUtils;
using Formulas;
using Mathematics.Results;
using MachineCalc;
using Mathematics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace MachineCalc
{
  [Serializable]  
  internal struct Calculation : IEquatable<Calculation>, IStructuralEquatable, IComparable<Calculation>, IComparable, IStructuralComparable
  {
    /// <summary>
    /// Orders by Kind, then CalcNum, then Operand1, then Operand2, returning -1, 0 or 1 from the
    /// first field that differs. Example: two steps of the same kind with CalcNum 3 and 5 give -1
    /// whatever their operands.
    /// </summary>
    public int CompareTo(Calculation obj)
    {
      Int32 num;
      CalcType calcType = this.Kind;
      CalcType calcType2 = obj.Kind;
      bool flag = calcType < calcType2;
      if (flag)
      {
        num = -1;
      }
      else
      {
        bool flag2 = calcType > calcType2;
        if (flag2)
        {
          num = 1;
        }
        else
        {
          num = 0;
        }
      }
      Int32 num2 = num;
      bool flag3 = num2 < 0;
      Int32 result;
      if (flag3)
      {
        result = num2;
      }
      else
      {
        bool flag4 = num2 > 0;
        if (flag4)
        {
          result = num2;
        }
        else
        {
          Int32 num3;
          int num4 = this.CalcNum;
          int num5 = obj.CalcNum;
          bool flag5 = num4 < num5;
          if (flag5)
          {
            num3 = -1;
          }
          else
          {
            bool flag6 = num4 > num5;
            if (flag6)
            {
              num3 = 1;
            }
            else
            {
              num3 = 0;
            }
          }
          Int32 num6 = num3;
          bool flag7 = num6 < 0;
          if (flag7)
          {
            result = num6;
          }
          else
          {
            bool flag8 = num6 > 0;
            if (flag8)
            {
              result = num6;
            }
            else
            {
              Int32 num7;
              num5 = this.Operand1;
              int num8 = obj.Operand1;
              bool flag9 = num5 < num8;
              if (flag9)
              {
                num7 = -1;
              }
              else
              {
                bool flag10 = num5 > num8;
                if (flag10)
                {
                  num7 = 1;
                }
                else
                {
                  num7 = 0;
                }
              }
              Int32 num9 = num7;
              bool flag11 = num9 < 0;
              if (flag11)
              {
                result = num9;
              }
              else
              {
                bool flag12 = num9 > 0;
                if (flag12)
                {
                  result = num9;
                }
                else
                {
                  num5 = this.Operand2;
                  num8 = obj.Operand2;
                  bool flag13 = num5 < num8;
                  if (flag13)
                  {
                    result = -1;
                  }
                  else
                  {
                    bool flag14 = num5 > num8;
                    if (flag14)
                    {
                      result = 1;
                    }
                    else
                    {
                      result = 0;
                    }
                  }
                }
              }
            }
          }
        }
      }
      return result;
    }
    /// <summary>
    /// The cast requires a boxed Calculation; any other object makes it throw.
    /// </summary>
    public int CompareTo(Object obj) => this.CompareTo((Calculation)obj);
    /// <summary>
    /// Same ordering as the typed CompareTo; the supplied comparer is never used.
    /// </summary>
    public int CompareTo(Object obj, IComparer comp)
    {
      Calculation calculation = (Calculation)obj;
      Int32 num;
      CalcType calcType = this.Kind;
      CalcType calcType2 = calculation.Kind;
      bool flag = calcType < calcType2;
      if (flag)
      {
        num = -1;
      }
      else
      {
        bool flag2 = calcType > calcType2;
        if (flag2)
        {
          num = 1;
        }
        else
        {
          num = 0;
        }
      }
      Int32 num2 = num;
      bool flag3 = num2 < 0;
      Int32 result;
      if (flag3)
      {
        result = num2;
      }
      else
      {
        bool flag4 = num2 > 0;
        if (flag4)
        {
          result = num2;
        }
        else
        {
          Int32 num3;
          int num4 = this.CalcNum;
          int num5 = calculation.CalcNum;
          bool flag5 = num4 < num5;
          if (flag5)
          {
            num3 = -1;
          }
          else
          {
            bool flag6 = num4 > num5;
            if (flag6)
            {
              num3 = 1;
            }
            else
            {
              num3 = 0;
            }
          }
          Int32 num6 = num3;
          bool flag7 = num6 < 0;
          if (flag7)
          {
            result = num6;
          }
          else
          {
            bool flag8 = num6 > 0;
            if (flag8)
            {
              result = num6;
            }
            else
            {
              Int32 num7;
              num5 = this.Operand1;
              int num8 = calculation.Operand1;
              bool flag9 = num5 < num8;
              if (flag9)
              {
                num7 = -1;
              }
              else
              {
                bool flag10 = num5 > num8;
                if (flag10)
                {
                  num7 = 1;
                }
                else
                {
                  num7 = 0;
                }
              }
              Int32 num9 = num7;
              bool flag11 = num9 < 0;
              if (flag11)
              {
                result = num9;
              }
              else
              {
                bool flag12 = num9 > 0;
                if (flag12)
                {
                  result = num9;
                }
                else
                {
                  num5 = this.Operand2;
                  num8 = calculation.Operand2;
                  bool flag13 = num5 < num8;
                  if (flag13)
                  {
                    result = -1;
                  }
                  else
                  {
                    bool flag14 = num5 > num8;
                    if (flag14)
                    {
                      result = 1;
                    }
                    else
                    {
                      result = 0;
                    }
                  }
                }
              }
            }
          }
        }
      }
      return result;
    }
    /// <summary>
    /// Folds Operand2, Operand1, CalcNum and then Kind, the reverse of the comparison order, with
    /// shifts and adds in unchecked int arithmetic; the comparer argument is not used.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp)
    {
      Int32 num = 0;
      num = -1640531527 + this.Operand2 + ((num << 6) + (num >> 2));
      num = -1640531527 + this.Operand1 + ((num << 6) + (num >> 2));
      num = -1640531527 + this.CalcNum + ((num << 6) + (num >> 2));
      num = -1640531527 + (Int32)this.Kind + ((num << 6) + (num >> 2));
      return num;
    }
    public override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    /// <summary>
    /// Returns false for anything that is not a Calculation, null included, and ignores the
    /// comparer; otherwise all four fields must match.
    /// </summary>
    public bool Equals(Object obj, IEqualityComparer comp)
    {
      bool result;
      bool flag = obj is Calculation;
      if (flag)
      {
        Calculation calculation = (Calculation)obj;
        bool flag2 = this.Kind == calculation.Kind;
        if (flag2)
        {
          bool flag3 = this.CalcNum == calculation.CalcNum;
          if (flag3)
          {
            bool flag4 = this.Operand1 == calculation.Operand1;
            if (flag4)
            {
              result = (this.Operand2 == calculation.Operand2);
            }
            else
            {
              result = false;
            }
          }
          else
          {
            result = false;
          }
        }
        else
        {
          result = false;
        }
      }
      else
      {
        result = false;
      }
      return result;
    }
    public Calculation(CalcType calcType, int calcNum, int r1, int r2)
    {
      this.Kind = calcType;
      this.CalcNum = calcNum;
      this.Operand1 = r1;
      this.Operand2 = r2;
    }
    /// <summary>
    /// Checks the fields in comparison order and stops at the first mismatch.
    /// </summary>
    public bool Equals(Calculation obj)
    {
      return this.Kind == obj.Kind && this.CalcNum == obj.CalcNum && this.Operand1 == obj.Operand1 && this.Operand2 == obj.Operand2;
    }
    public override bool Equals(Object obj)
    {
      return obj is Calculation && this.Equals((Calculation)obj);
    }
    /// <summary>
    /// CalcType is compared by its underlying enum value in CompareTo.
    /// </summary>
    internal CalcType Kind;
    internal int CalcNum;
    internal int Operand1;
    internal int Operand2;
  }
  [Serializable]  
  internal partial class CalcData
  {
    internal static Formula noDuplicateVars(Formula f)
    {
      FSharpRef<char> c = new FSharpRef<char>('\uA000');
      return AnswerEvaluation.FastCalculator.RenameBoundVariables(c, f);
    }

    /// <summary>
    /// Counts the leaves of a formula tree: tag 1 adds 0, every tag not listed adds 1, and tags 13
    /// and 14 throw. Single-child cases reassign f and loop rather than recurse. Example: a binary
    /// node over a tag-1 node and a sum of two unlisted-tag leaves gives 0 + (1 + 1) = 2.
    /// </summary>
    internal static Int32 countConsts(Formula f)
    {
      while (true)
      {
        switch (f.Tag)
        {
          case 1:
            {
              return 0;
            }
          // Only the operand in item2 is counted; the loop carries on with it.
          case 4:
            {
              Formula.UnaryFormula f1 = (Formula.UnaryFormula)f;
              f = f1.item2;
              continue;
            }
          case 5:
            {
              Formula.BinaryFormula f2 = (Formula.BinaryFormula)f;
              return CalcData.countConsts(f2.item2) + CalcData.countConsts(f2.item3);
            }
          case 6:
          case 7:
            {
              // TailOrNull is null only on the empty-list cell, so the loop visits each element
              // once and an empty sum or product counts 0. The checked addition throws
              // OverflowException instead of wrapping.
              FSharpList<Formula> fSharpList = f.Tag == 6 ? ((Formula.Sum)f).item : ((Formula.Product)f).item;
              Int32 num = 0;
              for (FSharpList<Formula> rest = fSharpList; rest.TailOrNull != null; rest = rest.TailOrNull)
              {
                num = checked(num + CalcData.countConsts(rest.HeadOrDefault));
              }
              return num;
            }
          case 8:
            {
              Formula.Let let = (Formula.Let)f;
              return CalcData.countConsts(let.item2) + CalcData.countConsts(let.item3);
            }
          case 9:
            {
              Formula.FixedPoint fixedPoint = (Formula.FixedPoint)f;
              // Counts both the body and the initial value.
              return CalcData.countConsts(fixedPoint.item2) + CalcData.countConsts(fixedPoint._initial);
            }
          case 10:
            {
              Formula.Root root = (Formula.Root)f;
              return checked(CalcData.countConsts(root.item2) + CalcData.countConsts(root.Lower) + CalcData.countConsts(root.Upper));
            }
          case 11:
            {
              Formula.SumF sumF = (Formula.SumF)f;
              return checked(CalcData.countConsts(sumF.item2) + CalcData.countConsts(sumF.Lower) + CalcData.countConsts(sumF.Upper));
            }
          case 12:
            {
              Formula.Integral integral = (Formula.Integral)f;
              return checked(CalcData.countConsts(integral.item2) + CalcData.countConsts(integral.Lower) + CalcData.countConsts(integral.Upper));
            }
          case 13:
          case 14:
            {
              // A formula containing either of these tags cannot be sized by either counter.
              throw new Exception("not supported");
            }
          case 15:
            {
              Formula.Statistical statistical = (Formula.Statistical)f;
              StatisticalFormula statisticalFormula = statistical.item1;
              switch (statisticalFormula.Tag)
              {
                // These statistical tags contribute nothing; tags 1 and 5 and the default follow
                // one subformula, and tag 4 adds two.
                case 0:
                case 3:
                  {
                    return 0;
                  }
                case 1:
                  {
                    f = ((StatisticalFormula.Percentile)statisticalFormula)._percentile;
                    continue;
                  }
                case 4:
                  {
                    StatisticalFormula.CountWhere countWhere = (StatisticalFormula.CountWhere)statisticalFormula;
                    return CalcData.countConsts(countWhere._atLeast) + CalcData.countConsts(countWhere._lessThan);
                  }
                case 5:
                  {
                    StatisticalFormula.ItemN itemN = (StatisticalFormula.ItemN)statisticalFormula;
                    f = itemN._itemNo;
                    continue;
                  }
                // Any other statistical tag is cast to CF and its _x is followed.
                default:
                  {
                    f = ((StatisticalFormula.CF)statisticalFormula)._x;
                    continue;
                  }
              }
            }
          // Every formula tag without its own case counts as one constant.
          default:
            {
              return 1;
            }
        }
      }
    }

    /// <summary>
    /// Counts evaluation steps: unary and binary nodes add 1, sum and product add 1 plus one per
    /// element, fixed point adds 2, root, SumF and integral add 5, statistical nodes add 1, let
    /// adds none of its own, and tag 1 and unlisted tags add 0. Example: a sum of three
    /// unlisted-tag leaves gives 1 + 0 + 3 = 4; a binary node over that sum and a tag-1 node gives
    /// 1 + 4 + 0 = 5.
    /// </summary>
    internal static Int32 countCalcs(Formula f)
    {
      switch (f.Tag)
      {
        case 1:
          {
            return 0;
          }
        case 4:
          {
            Formula.UnaryFormula f1 = (Formula.UnaryFormula)f;
            return 1 + CalcData.countCalcs(f1.item2);
          }
        case 5:
          {
            Formula.BinaryFormula f2 = (Formula.BinaryFormula)f;
            return 1 + CalcData.countCalcs(f2.item2) + CalcData.countCalcs(f2.item3);
          }
        case 6:
        case 7:
          {
            FSharpList<Formula> fSharpList = f.Tag == 6 ? ((Formula.Sum)f).item : ((Formula.Product)f).item;
            Int32 num = 0;
            for (FSharpList<Formula> rest = fSharpList; rest.TailOrNull != null; rest = rest.TailOrNull)
            {
              num = checked(num + CalcData.countCalcs(rest.HeadOrDefault));
            }
            // The list length is added on top of the node's own 1, so an n-element sum needs n + 1
            // steps beyond its children.
            return 1 + num + fSharpList.Length;
          }
        case 8:
          {
            // A let adds only the steps of its two parts.
            Formula.Let let = (Formula.Let)f;
            return CalcData.countCalcs(let.item2) + CalcData.countCalcs(let.item3);
          }
        case 9:
          {
            Formula.FixedPoint fixedPoint = (Formula.FixedPoint)f;
            return 2 + CalcData.countCalcs(fixedPoint.item2) + CalcData.countCalcs(fixedPoint._initial);
          }
        case 10:
          {
            Formula.Root root = (Formula.Root)f;
            // The same fixed cost of 5 applies to root, SumF and integral nodes.
            return 5 + checked(CalcData.countCalcs(root.item2) + CalcData.countCalcs(root.Lower) + CalcData.countCalcs(root.Upper));
          }
        case 11:
          {
            Formula.SumF sumF = (Formula.SumF)f;
            return 5 + checked(CalcData.countCalcs(sumF.item2) + CalcData.countCalcs(sumF.Lower) + CalcData.countCalcs(sumF.Upper));
          }
        case 12:
          {
            Formula.Integral integral = (Formula.Integral)f;
            return 5 + checked(CalcData.countCalcs(integral.item2) + CalcData.countCalcs(integral.Lower) + CalcData.countCalcs(integral.Upper));
          }
        case 13:
        case 14:
          {
            throw new Exception("not supported");
          }
        case 15:
          {
            Formula.Statistical statistical = (Formula.Statistical)f;
            StatisticalFormula statisticalFormula = statistical.item1;
            switch (statisticalFormula.Tag)
            {
              case 0:
              case 3:
                {
                  // Statistical tags 0 and 3 cost one step with no subformula.
                  return 1;
                }
              case 1:
                {
                  return 1 + CalcData.countCalcs(((StatisticalFormula.Percentile)statisticalFormula)._percentile);
                }
              case 4:
                {
                  StatisticalFormula.CountWhere countWhere = (StatisticalFormula.CountWhere)statisticalFormula;
                  return 1 + CalcData.countCalcs(countWhere._atLeast) + CalcData.countCalcs(countWhere._lessThan);
                }
              case 5:
                {
                  StatisticalFormula.ItemN itemN = (StatisticalFormula.ItemN)statisticalFormula;
                  return 1 + CalcData.countCalcs(itemN._itemNo);
                }
              default:
                {
                  return 1 + CalcData.countCalcs(((StatisticalFormula.CF)statisticalFormula)._x);
                }
            }
          }
        default:
          {
            return 0;
          }
      }
    }

    /// <summary>
    /// Stores a dataset expression in dataSets and returns the slot index where its value sits.
    /// Inner expressions are handled first, so a derived dataset lands after its source. Example:
    /// Sort(Dataset d) with datasetNum 2 stores d at 2 and the sorted copy at 3, returns 3, and
    /// leaves datasetNum at 4. Failure returns -1.
    /// </summary>
    internal Int32 procUDF(UnivariateDataF udf)
    {
      switch (udf.Tag)
      {
        case 0:
          {
            ImmutableArray<double> data = ((UnivariateDataF.Dataset)udf).item;
            Int32 index = this.datasetNum;
            // This case has no try block, so dataSets must have room at datasetNum or the index
            // exception escapes.
            this.dataSets[index] = data;
            this.datasetNum = this.datasetNum + 1;
            return index;
          }
        case 2:
          {
            UnivariateDataF inner = ((UnivariateDataF.Mode)udf).item;
            try
            {
              // If the inner call returned -1, indexing slot -1 throws and the catch below returns
              // -1, so a failure passes outward through every Mode and Sort layer.
              ImmutableArray<double> source = this.dataSets[this.procUDF(inner)];
              Int32 index = this.datasetNum;
              // The mode of the source is stored as a new dataset; the source slot stays as it
              // was.
              this.dataSets[index] = Mathematics.Statistics.UnivariateData.mode(source);
              this.datasetNum = this.datasetNum + 1;
              return index;
            }
            catch (Exception)
            {
              return -1;
            }
          }
        case 3:
          {
            UnivariateDataF inner = ((UnivariateDataF.Sort)udf).item;
            try
            {
              ImmutableArray<double> source = this.dataSets[this.procUDF(inner)];
              Int32 index = this.datasetNum;
              // Stores an ascending copy keyed by the values themselves; the source slot stays as
              // it was.
              this.dataSets[index] = ImmArray.sortBy<double, double>(Mathematics.Statistics.UnivariateData.IdentityFunction.Instance, source);
              this.datasetNum = this.datasetNum + 1;
              return index;
            }
            catch (Exception)
            {
              return -1;
            }
          }
        default:
          {
            // Tag 1 and any other tag are not handled and report -1.
            return -1;
          }
      }
    }

#pragma warning disable CS0649

    internal Dictionary<char, int> varsPos;
    internal int nVars;
    /// <summary>
    /// A negative yPos or xPos means the formula has no slot for that variable; both evaluators
    /// check for 0 or more before writing.
    /// </summary>
    internal int yPos;
    internal int xPos;
    internal int nConsts;
    /// <summary>
    /// Number of steps the evaluators run, from 0 to nCalcs-1.
    /// </summary>
    internal int nCalcs;
    /// <summary>
    /// The evaluators read their answer from slot nNodes-1, so the working array needs at least
    /// nNodes entries.
    /// </summary>
    internal int nNodes;
    internal int calcNum;
    /// <summary>
    /// Next free slot in dataSets; procUDF writes there and then increments it.
    /// </summary>
    internal int datasetNum;
    internal Calculation[] calcArr;
    internal ImmutableArray<double>[] dataSets;
    internal Result[] consts;
    internal int constNum;
    internal int constOffset;

    internal ImmutableArray<Result> ConstantResults;
    internal ImmutableArray<Calculation> Calculations;
    /// <summary>
    /// Maps each variable letter to its slot in the evaluators' working array.
    /// </summary>
    internal Dictionary<char, int> VarSlots;
    internal ImmutableArray<double>[] DataSetsCopy;
#pragma warning restore CS0649
  }
}

namespace MachineCalc
{
  [Serializable]  
  internal partial class MachineCalcFloat : IMachineCalc
  {
    /// <summary>
    /// A letter without a slot is ignored without error. A written value stays in the array across
    /// evaluations until it is overwritten.
    /// </summary>
    void IMachineCalc.SetVar(char v, double x)
    {
      Int32 num = 0;
      bool flag = this.cdata.VarSlots.TryGetValue(v, out num);
      if (!flag) return;
      double[] array = this.farr;
      Int32 index = num;
      array[index] = x;
    }

    double IMachineCalc.Calculate()
    {
      return this.Evaluate();
    }

    /// <summary>
    /// Writes x only if the formula has an x slot; otherwise it evaluates with whatever values the
    /// array already holds.
    /// </summary>
    double IMachineCalc.CalculateWith(double xVal)
    {
      bool flag = this.cdata.xPos >= 0;
      if (flag)
      {
        this.farr[this.cdata.xPos] = xVal;
      }
      return this.Evaluate();
    }

    /// <summary>
    /// x and y are each written only if their slot exists, so a formula with just one of them still
    /// evaluates.
    /// </summary>
    double IMachineCalc.CalculateWith2(double xVal, double yVal)
    {
      bool flag = this.cdata.xPos >= 0;
      if (flag)
      {
        this.farr[this.cdata.xPos] = xVal;
      }
      bool flag2 = this.cdata.yPos >= 0;
      if (flag2)
      {
        this.farr[this.cdata.yPos] = yVal;
      }
      return this.Evaluate();
    }

    FSharpSet<char> IMachineCalc.Variables => this.Expression.Variables;

    /// <summary>
    /// Negative input gives positive infinity; otherwise multiplies 1 up to the largest integer not
    /// above x + 0.5, so x is rounded half up. Example: 3.4 gives 1·2·3 = 6, 3.6 gives 24, and 0
    /// gives 1. NaN also gives 1, because every comparison with NaN is false.
    /// </summary>
    internal Double fact(Double x)
    {
      bool flag = x < 0;
      Double result;
      if (flag)
      {
        result = Double.PositiveInfinity;
      }
      else
      {
        Double num = 1d;
        Double num2 = 1d;
        Double num3;
        for (bool flag2 = num <= x + 0.5; flag2; flag2 = (num3 <= x + 0.5))
        {
          num2 *= num;
          num = (num3 = num + 1);
        }
        result = num2;
      }
      return result;
    }
    /// <summary>
    /// Runs calculate once per step in ascending order, for example 0, 1 and 2 when nCalcs is 3.
    /// When nCalcs is 0 or less no step runs and the last node slot is returned as it stands.
    /// </summary>
    internal double Evaluate()
    {
      Int32 num = 0;
      Int32 num2 = this.cdata.nCalcs - 1;
      bool flag = num2 >= num;
      while (flag)
      {
        this.calculate(num);
        num++;
        bool flag2 = num == num2 + 1;
        if (flag2)
        {
          flag = false;
        }
      }
      return this.farr[this.cdata.nNodes - 1];
    }

    internal Formula Expression;
    internal CalcData cdata;
    internal Double[] farr;
  }
}

namespace MachineCalc
{
  [Serializable]  
  internal partial class MachineCalcComplex : IMachineCalc
  {
    /// <summary>
    /// The double is wrapped as an FL Result before it is stored; a letter without a slot is
    /// ignored.
    /// </summary>
    void IMachineCalc.SetVar(char v, double x)
    {
      Int32 num = 0;
      bool flag = this.cdata.VarSlots.TryGetValue(v, out num);
      if (!flag) return;
      Result[] array = this.farr;
      Int32 index = num;
      array[index] = Result.NewFL(x);
    }


    double IMachineCalc.Calculate()
    {
      return this.EvaluateComplex();
    }

    /// <summary>
    /// Writes x only if its slot exists, wrapped as an FL Result.
    /// </summary>
    double IMachineCalc.CalculateWith(double xVal)
    {
      bool flag = this.cdata.xPos >= 0;
      if (flag)
      {
        this.farr[this.cdata.xPos] = Result.NewFL(xVal);
      }
      return this.EvaluateComplex();
    }

    double IMachineCalc.CalculateWith2(double xVal, double yVal)
    {
      bool flag = this.cdata.xPos >= 0;
      if (flag)
      {
        this.farr[this.cdata.xPos] = Result.NewFL(xVal);
      }
      bool flag2 = this.cdata.yPos >= 0;
      if (flag2)
      {
        this.farr[this.cdata.yPos] = Result.NewFL(yVal);
      }
      return this.EvaluateComplex();
    }

    FSharpSet<char> IMachineCalc.Variables => this.Expression.Variables;

    /// <summary>
    /// Follows the same step order as the float evaluator, but over Result slots.
    /// </summary>
    internal double EvaluateComplex()
    {
      Int32 num = 0;
      Int32 num2 = this.cdata.nCalcs - 1;
      bool flag = num2 >= num;
      while (flag)
      {
        this.calculate(num);
        num++;
        bool flag2 = num == num2 + 1;
        if (flag2)
        {
          flag = false;
        }
      }
      // The final Result is converted to a double through ToFloat.
      return this.farr[this.cdata.nNodes - 1].ToFloat;
    }

    internal Formula Expression;
    internal CalcData cdata;
    internal Result[] farr;
  }
}
