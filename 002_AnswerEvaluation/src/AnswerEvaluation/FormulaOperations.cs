/*
 * Provides structural ordering, equality and hashing for several formula union types, along with
 * small function objects and lazy sequences that formula and polynomial code hands to F#
 * collection functions. The compare, equality and hash methods switch on the case tag and cast
 * both operands to that case. Compare methods then check fields in a fixed order and return the
 * first nonzero result. Stateless function objects are shared through a static Instance. Closures
 * hold captured values in public fields. The three sequence classes are state machines on
 * GeneratedSequenceBase: GenerateNext moves StateIndex forward, and Close and CheckClose release
 * the inner enumerator once iteration has opened it.
 */
using System;
using System.Collections;
using System.Collections.Immutable;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using FSUtils;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Reflection;
using R = Mathematics.Results.Rational;
using Result = Mathematics.Results.Result;
using Univariate = Mathematics.Results.Univariate;
using Bivariate = Mathematics.Results.Bivariate;

namespace AnswerEvaluation {

internal static partial class FormulaOperations {
    internal static int CompareUnivariateData(Formulas.UnivariateDataF @this, Formulas.UnivariateDataF obj, Microsoft.FSharp.Core.Unit unitVar) {
      if (obj != null) {
      int num = @this._tag;
      int num2 = obj._tag;
        if (num == num2) {
          switch (@this.Tag) {
            default: {
              Formulas.UnivariateDataF.Dataset dataset =  (Formulas.UnivariateDataF.Dataset)@this;
              Formulas.UnivariateDataF.Dataset obj2 =  (Formulas.UnivariateDataF.Dataset)obj;
              // The F# generic comparer orders the immutable double arrays structurally rather
              // than by reference.
              return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<System.Collections.Immutable.ImmutableArray<double>>(Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, dataset.item, obj2.item);
            }
            case 1: {
              Formulas.UnivariateDataF.Var var =  (Formulas.UnivariateDataF.Var)@this;
              Formulas.UnivariateDataF.Var var2 =  (Formulas.UnivariateDataF.Var)obj;
              System.Collections.IComparer comp = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
              char c = var.item;
              char c2 = var2.item;
              // Gives -1, 0 or 1 from the character codes; for example, 'a' against 'b' yields -1.
              return (c >= c2) ? ((c > c2) ? 1 : 0) : -1;
            }
            case 2: {
              Formulas.UnivariateDataF.Mode mode =  (Formulas.UnivariateDataF.Mode)@this;
              Formulas.UnivariateDataF.Mode obj3 =  (Formulas.UnivariateDataF.Mode)obj;
              System.Collections.IComparer comp2 = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
              Formulas.UnivariateDataF item = mode.item;
              Formulas.UnivariateDataF item2 = obj3.item;
              // Recurses with the generic comparer, so nested Mode or Sort wrappers are compared
              // layer by layer until a Dataset or Var is reached.
              return item.CompareTo(item2, comp2);
            }
            case 3: {
              Formulas.UnivariateDataF.Sort sort =  (Formulas.UnivariateDataF.Sort)@this;
              Formulas.UnivariateDataF.Sort obj4 =  (Formulas.UnivariateDataF.Sort)obj;
              System.Collections.IComparer comp3 = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
              Formulas.UnivariateDataF item3 = sort.item;
              Formulas.UnivariateDataF item4 = obj4.item;
              return item3.CompareTo(item4, comp3);
            }
          }
        } else {
          // The result is a tag difference, not limited to -1/0/1; for example, tag 1 against tag
          // 3 returns -2.
          return num - num2;
        }
      } else {
        // A null obj is placed before any non-null value.
        return 1;
      }
    }
    internal static int CompareStatisticalFormula(Formulas.StatisticalFormula @this, Formulas.StatisticalFormula obj, Microsoft.FSharp.Core.Unit unitVar) {
      switch (@this.Tag) {
        default:
          return 0;
        case 1: {
          Formulas.StatisticalFormula.Percentile percentile =  (Formulas.StatisticalFormula.Percentile)@this;
          Formulas.StatisticalFormula.Percentile obj2 =  (Formulas.StatisticalFormula.Percentile)obj;
          System.Collections.IComparer comp = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
          Formulas.Formula percentile2 = percentile._percentile;
          Formulas.Formula percentile3 = obj2._percentile;
          return percentile2.CompareTo(percentile3, comp);
        }
        case 2: {
          Formulas.StatisticalFormula.CF cF =  (Formulas.StatisticalFormula.CF)@this;
          Formulas.StatisticalFormula.CF obj3 =  (Formulas.StatisticalFormula.CF)obj;
          System.Collections.IComparer comp2 = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
          Formulas.Formula x = cF._x;
          Formulas.Formula x2 = obj3._x;
          return x.CompareTo(x2, comp2);
        }
        case 4: {
          Formulas.StatisticalFormula.CountWhere countWhere =  (Formulas.StatisticalFormula.CountWhere)@this;
          Formulas.StatisticalFormula.CountWhere obj4 =  (Formulas.StatisticalFormula.CountWhere)obj;
          System.Collections.IComparer comp3 = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
          Formulas.Formula atLeast = countWhere._atLeast;
          Formulas.Formula atLeast2 = obj4._atLeast;
          // CountWhere is ordered lexicographically: _atLeast decides first, and _lessThan is
          // compared only when the lower bounds are equal.
          int num = atLeast.CompareTo(atLeast2, comp3);
          if (num < 0) {
            return num;
          }
          if (num > 0) {
            return num;
          }
          System.Collections.IComparer comp4 = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
          Formulas.Formula lessThan = countWhere._lessThan;
          Formulas.Formula lessThan2 = obj4._lessThan;
          return lessThan.CompareTo(lessThan2, comp4);
        }
        case 5: {
          Formulas.StatisticalFormula.ItemN itemN =  (Formulas.StatisticalFormula.ItemN)@this;
          Formulas.StatisticalFormula.ItemN obj5 =  (Formulas.StatisticalFormula.ItemN)obj;
          System.Collections.IComparer comp5 = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
          Formulas.Formula itemNo = itemN._itemNo;
          Formulas.Formula itemNo2 = obj5._itemNo;
          return itemNo.CompareTo(itemNo2, comp5);
        }
      }
    }
    internal static int CompareStatisticalFormulaUsing(IComparer comp, Formulas.StatisticalFormula @this, Formulas.StatisticalFormula objTemp, Microsoft.FSharp.Core.Unit unitVar) {
      switch (@this.Tag) {
        default:
          return 0;
        case 1: {
          Formulas.StatisticalFormula.Percentile percentile =  (Formulas.StatisticalFormula.Percentile)@this;
          Formulas.StatisticalFormula.Percentile percentile2 =  (Formulas.StatisticalFormula.Percentile)objTemp;
          Formulas.Formula percentile3 = percentile._percentile;
          Formulas.Formula percentile4 = percentile2._percentile;
          return percentile3.CompareTo(percentile4, comp);
        }
        case 2: {
          Formulas.StatisticalFormula.CF cF =  (Formulas.StatisticalFormula.CF)@this;
          Formulas.StatisticalFormula.CF cF2 =  (Formulas.StatisticalFormula.CF)objTemp;
          Formulas.Formula x = cF._x;
          Formulas.Formula x2 = cF2._x;
          return x.CompareTo(x2, comp);
        }
        case 4: {
          Formulas.StatisticalFormula.CountWhere countWhere =  (Formulas.StatisticalFormula.CountWhere)@this;
          Formulas.StatisticalFormula.CountWhere countWhere2 =  (Formulas.StatisticalFormula.CountWhere)objTemp;
          Formulas.Formula atLeast = countWhere._atLeast;
          Formulas.Formula atLeast2 = countWhere2._atLeast;
          // As above, _atLeast is the primary key and _lessThan breaks ties.
          int num = atLeast.CompareTo(atLeast2, comp);
          if (num < 0) {
            return num;
          }
          if (num > 0) {
            return num;
          }
          Formulas.Formula lessThan = countWhere._lessThan;
          Formulas.Formula lessThan2 = countWhere2._lessThan;
          return lessThan.CompareTo(lessThan2, comp);
        }
        case 5: {
          Formulas.StatisticalFormula.ItemN itemN =  (Formulas.StatisticalFormula.ItemN)@this;
          Formulas.StatisticalFormula.ItemN itemN2 =  (Formulas.StatisticalFormula.ItemN)objTemp;
          Formulas.Formula itemNo = itemN._itemNo;
          Formulas.Formula itemNo2 = itemN2._itemNo;
          return itemNo.CompareTo(itemNo2, comp);
        }
      }
    }
    /// <summary>
    /// Hashes a StatisticalFormula with the given equality comparer. Field-less cases return the
    /// bare tag. Field cases seed num with the tag and fold each field as constant + (fieldHash +
    /// (num &lt;&lt; 6) + (num &gt;&gt; 2)). For tag 1 that mixing term is 64 + 0 = 64, so the
    /// result is constant + fieldHash + 64. Every field that the equality below checks is folded
    /// in, so equal values hash equally.
    /// </summary>
    internal static int HashStatisticalFormula(IEqualityComparer comp, Formulas.StatisticalFormula @this, Microsoft.FSharp.Core.Unit unitVar) {
      int num = 0;
      switch (@this.Tag) {
        default:
          return @this._tag;
        case 1: {
          Formulas.StatisticalFormula.Percentile percentile =  (Formulas.StatisticalFormula.Percentile)@this;
          num = 1;
          num = -1640531527 + (percentile._percentile.GetHashCode(comp) + ((num << 6) + (num >> 2)));
          return num;
        }
        case 2: {
          Formulas.StatisticalFormula.CF cF =  (Formulas.StatisticalFormula.CF)@this;
          num = 2;
          num = -1640531527 + (cF._x.GetHashCode(comp) + ((num << 6) + (num >> 2)));
          return num;
        }
        case 4: {
          Formulas.StatisticalFormula.CountWhere countWhere =  (Formulas.StatisticalFormula.CountWhere)@this;
          num = 4;
          // CountWhere folds _lessThan before _atLeast. The order only affects the hash value;
          // both fields still contribute.
          num = -1640531527 + (countWhere._lessThan.GetHashCode(comp) + ((num << 6) + (num >> 2)));
          num = -1640531527 + (countWhere._atLeast.GetHashCode(comp) + ((num << 6) + (num >> 2)));
          return num;
        }
        case 5: {
          Formulas.StatisticalFormula.ItemN itemN =  (Formulas.StatisticalFormula.ItemN)@this;
          num = 5;
          num = -1640531527 + (itemN._itemNo.GetHashCode(comp) + ((num << 6) + (num >> 2)));
          return num;
        }
      }
    }
    /// <summary>
    /// Structural equality for StatisticalFormula. Different tags are unequal. Same-tag cases with
    /// no fields are equal. Otherwise each Formula field is compared with the supplied comparer.
    /// </summary>
    internal static bool EqualStatisticalFormulas(Formulas.StatisticalFormula @this, Formulas.StatisticalFormula that, IEqualityComparer comp, Microsoft.FSharp.Core.Unit unitVar) {
      int num = @this._tag;
      int num2 = that._tag;
      if (num == num2) {
        switch (@this.Tag) {
          default:
            return true;
          case 1: {
            Formulas.StatisticalFormula.Percentile percentile =  (Formulas.StatisticalFormula.Percentile)@this;
            Formulas.StatisticalFormula.Percentile percentile2 =  (Formulas.StatisticalFormula.Percentile)that;
            Formulas.Formula percentile3 = percentile._percentile;
            Formulas.Formula percentile4 = percentile2._percentile;
            return percentile3.Equals(percentile4, comp);
          }
          case 2: {
            Formulas.StatisticalFormula.CF cF =  (Formulas.StatisticalFormula.CF)@this;
            Formulas.StatisticalFormula.CF cF2 =  (Formulas.StatisticalFormula.CF)that;
            Formulas.Formula x = cF._x;
            Formulas.Formula x2 = cF2._x;
            return x.Equals(x2, comp);
          }
          case 4: {
            Formulas.StatisticalFormula.CountWhere countWhere =  (Formulas.StatisticalFormula.CountWhere)@this;
            Formulas.StatisticalFormula.CountWhere countWhere2 =  (Formulas.StatisticalFormula.CountWhere)that;
            Formulas.Formula atLeast = countWhere._atLeast;
            Formulas.Formula atLeast2 = countWhere2._atLeast;
            Formulas.Formula right;
            // The _lessThan fields are compared only when the _atLeast fields match; a mismatch
            // returns false at once.
            if (atLeast.Equals(atLeast2, comp)) {
              Formulas.Formula lessThan = countWhere._lessThan;
              right = countWhere2._lessThan;
              return lessThan.Equals(right, comp);
            }
            return false;
          }
          case 5: {
            Formulas.StatisticalFormula.ItemN itemN =  (Formulas.StatisticalFormula.ItemN)@this;
            Formulas.StatisticalFormula.ItemN itemN2 =  (Formulas.StatisticalFormula.ItemN)that;
            Formulas.Formula itemNo = itemN._itemNo;
            Formulas.Formula itemNo2 = itemN2._itemNo;
            return itemNo.Equals(itemNo2, comp);
          }
        }
      } else {
        return false;
      }
    }
    /// <summary>
    /// Orders two formulas that must both be Root cases, since both are cast without a check.
    /// Fields are compared in this order: the item1 character, then item2, then _l, then _u. The
    /// first nonzero result is returned; for example, roots over 'x' and 'y' differ at item1 and
    /// give -1 before any formula is compared.
    /// </summary>
    internal static int CompareRootFormula(Formulas.Formula @this, Formulas.Formula obj, Microsoft.FSharp.Core.Unit unitVar) {
      Formulas.Formula.Root root =  (Formulas.Formula.Root)@this;
      Formulas.Formula.Root root2 =  (Formulas.Formula.Root)obj;
      int t;
      System.Collections.IComparer comp = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
      char i = root.item1;
      char i2 = root2.item1;
      int num;
      if (i < i2) {
        num = -1;
      } else {
        num = ((i > i2) ? 1 : 0);
      }
      t = num;
      if (t < 0) {
        return t;
      }
      if (t > 0) {
        return t;
      }
      System.Collections.IComparer comp2 = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
      Formulas.Formula item = root.item2;
      Formulas.Formula item2 = root2.item2;
      // Reached only when the characters are equal; nested Formula comparisons may return any sign
      // value, not just -1/0/1.
      int num2 = item.CompareTo(item2, comp2);
      if (num2 < 0) {
        return num2;
      }
      if (num2 > 0) {
        return num2;
      }
      System.Collections.IComparer comp3 = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
      Formulas.Formula l = root._l;
      Formulas.Formula l2 = root2._l;
      int num3 = l.CompareTo(l2, comp3);
      if (num3 < 0) {
        return num3;
      }
      if (num3 > 0) {
        return num3;
      }
      System.Collections.IComparer comp4 = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
      Formulas.Formula u = root._u;
      Formulas.Formula u2 = root2._u;
      return u.CompareTo(u2, comp4);
    }
    /// <summary>
    /// Orders two SumF formulas with the same lexicographic scheme as Root: item1 character, item2,
    /// _l, then _u. Both arguments must be SumF cases.
    /// </summary>
    internal static int CompareSumFormula(Formulas.Formula @this, Formulas.Formula obj, Microsoft.FSharp.Core.Unit unitVar) {
      Formulas.Formula.SumF sumF =  (Formulas.Formula.SumF)@this;
      Formulas.Formula.SumF sumF2 =  (Formulas.Formula.SumF)obj;
      int t;
      IComparer comp = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
      char i = sumF.item1;
      char i2 = sumF2.item1;
      int num;
      if (i < i2) {
        num = -1;
      } else {
        num = ((i > i2) ? 1 : 0);
      }
      t = num;
      if (t < 0) {
        return t;
      }
      if (t > 0) {
        return t;
      }
      IComparer comp2 = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
      Formulas.Formula item = sumF.item2;
      Formulas.Formula item2 = sumF2.item2;
      int num2 = item.CompareTo(item2, comp2);
      if (num2 < 0) {
        return num2;
      }
      if (num2 > 0) {
        return num2;
      }
      IComparer comp3 = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
      Formulas.Formula l = sumF._l;
      Formulas.Formula l2 = sumF2._l;
      int num3 = l.CompareTo(l2, comp3);
      if (num3 < 0) {
        return num3;
      }
      if (num3 > 0) {
        return num3;
      }
      IComparer comp4 = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
      Formulas.Formula u = sumF._u;
      Formulas.Formula u2 = sumF2._u;
      return u.CompareTo(u2, comp4);
    }
    /// <summary>
    /// Orders two Integral formulas lexicographically by the item1 character, item2, _l and finally
    /// _y. Both arguments must be Integral cases.
    /// </summary>
    internal static int CompareIntegralFormula(Formulas.Formula @this, Formulas.Formula obj, Microsoft.FSharp.Core.Unit unitVar) {
      Formulas.Formula.Integral integral =  (Formulas.Formula.Integral)@this;
      Formulas.Formula.Integral integral2 =  (Formulas.Formula.Integral)obj;
      int t;
      IComparer comp = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
      char i = integral.item1;
      char i2 = integral2.item1;
      int num;
      if (i < i2) {
        num = -1;
      } else {
        num = ((i > i2) ? 1 : 0);
      }
      t = num;
      if (t < 0) {
        return t;
      }
      if (t > 0) {
        return t;
      }
      IComparer comp2 = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
      Formulas.Formula item = integral.item2;
      Formulas.Formula item2 = integral2.item2;
      int num2 = item.CompareTo(item2, comp2);
      if (num2 < 0) {
        return num2;
      }
      if (num2 > 0) {
        return num2;
      }
      IComparer comp3 = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
      Formulas.Formula l = integral._l;
      Formulas.Formula l2 = integral2._l;
      int num3 = l.CompareTo(l2, comp3);
      if (num3 < 0) {
        return num3;
      }
      if (num3 > 0) {
        return num3;
      }
      IComparer comp4 = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
      Formulas.Formula y = integral._y;
      Formulas.Formula y2 = integral2._y;
      return y.CompareTo(y2, comp4);
    }
    /// <summary>
    /// Returns coefficient n of a coefficient array, or the exact rational 0/1 wrapped as a Result
    /// formula when n is past the last index. This lets polynomials of different lengths be
    /// combined term by term; for example, an array of length 3 asked for n = 5 yields zero.
    /// </summary>
    internal static Formulas.Formula CoefficientOrZero(ImmutableArray<Formulas.Formula> a, int n) {
      if (n <= a.Length - 1) {
        return a[n];
      }
      return Formulas.Formula.NewResult(Result.NewRA(new R(0, 1)));
    }
    /// <summary>
    /// Uses the same rule as CoefficientOrZero. The difference closure uses this method, and the
    /// sum closure uses the other.
    /// </summary>
    internal static Formulas.Formula CoefficientOrZeroFallback(ImmutableArray<Formulas.Formula> a, int n) {
      if (n <= a.Length - 1) {
        return a[n];
      }
      return Formulas.Formula.NewResult(Result.NewRA(new R(0, 1)));
    }
    /// <summary>
    /// Function object that maps a formula to its set of variable characters, so it can be passed
    /// where an F# function is expected.
    /// </summary>
    [Serializable]
    internal sealed class VariablesSelector:Microsoft.FSharp.Core.FSharpFunc<Formulas.Formula, Microsoft.FSharp.Collections.FSharpSet<char>> {
         [System.Diagnostics.DebuggerNonUserCode]
         internal VariablesSelector(){}
         
        


      public override FSharpSet<char> Invoke(Formulas.Formula f) {
        return f.Variables;
      }

      internal static readonly FormulaOperations.VariablesSelector Instance = new VariablesSelector(); // singleton
    }
    /// <summary>
    /// Predicate function object that reports the formula's IsDefConstant flag.
    /// </summary>
    [Serializable]
    internal sealed class DefConstantTest:Microsoft.FSharp.Core.FSharpFunc<Formulas.Formula, bool> {
         [System.Diagnostics.DebuggerNonUserCode]
         internal DefConstantTest(){}
         
        


      public override bool Invoke(Formulas.Formula f) {
        return f.IsDefConstant;
      }

      internal static readonly FormulaOperations.DefConstantTest Instance = new DefConstantTest(); // singleton
    }
    /// <summary>
    /// Predicate function object that reports the formula's IsDefSmooth flag.
    /// </summary>
    [Serializable]
    internal sealed class DefSmoothTest:Microsoft.FSharp.Core.FSharpFunc<Formulas.Formula, bool> {
         [System.Diagnostics.DebuggerNonUserCode]
         internal DefSmoothTest(){}
         
        


      public override bool Invoke(Formulas.Formula f) {
        return f.IsDefSmooth;
      }

      internal static readonly FormulaOperations.DefSmoothTest Instance = new DefSmoothTest(); // singleton
    }
    /// <summary>
    /// Predicate function object that reports the formula's IsDefContinuous flag.
    /// </summary>
    [Serializable]
    internal sealed class DefContinuousTest:Microsoft.FSharp.Core.FSharpFunc<Formulas.Formula, bool> {
         [System.Diagnostics.DebuggerNonUserCode]
         internal DefContinuousTest(){}
         
        


      public override bool Invoke(Formulas.Formula f) {
        return f.IsDefContinuous;
      }

      internal static readonly FormulaOperations.DefContinuousTest Instance = new DefContinuousTest(); // singleton
    }
    /// <summary>
    /// Predicate function object that reports whether the formula contains a complex value, through
    /// ContainsComplex.
    /// </summary>
    [Serializable]
    internal sealed class ContainsComplexTest:Microsoft.FSharp.Core.FSharpFunc<Formulas.Formula, bool> {
         [System.Diagnostics.DebuggerNonUserCode]
         internal ContainsComplexTest(){}
         
        


      public override bool Invoke(Formulas.Formula t) {
        return t.ContainsComplex;
      }

      internal static readonly FormulaOperations.ContainsComplexTest Instance = new ContainsComplexTest(); // singleton
    }
    /// <summary>
    /// Renders a formula's text inside parentheses; a formula printing as x+1 becomes (x+1).
    /// </summary>
    [Serializable]
    internal sealed class ParenthesizedFormulaText:Microsoft.FSharp.Core.FSharpFunc<Formulas.Formula, string> {
         [System.Diagnostics.DebuggerNonUserCode]
         internal ParenthesizedFormulaText(){}
         
        


      public override string Invoke(Formulas.Formula t) {
        return "(" + t.ToString() + ")";
      }

      internal static readonly FormulaOperations.ParenthesizedFormulaText Instance = new ParenthesizedFormulaText(); // singleton
    }
    /// <summary>
    /// Behaves exactly like ParenthesizedFormulaText: it wraps ToString output in parentheses.
    /// </summary>
    [Serializable]
    internal sealed class ParenthesizedFormulaString:Microsoft.FSharp.Core.FSharpFunc<Formulas.Formula, string> {
         [System.Diagnostics.DebuggerNonUserCode]
         internal ParenthesizedFormulaString(){}
         
        


      public override string Invoke(Formulas.Formula t) {
        return "(" + t.ToString() + ")";
      }

      internal static readonly FormulaOperations.ParenthesizedFormulaString Instance = new ParenthesizedFormulaString(); // singleton
    }
    /// <summary>
    /// Lazy sequence of the key characters in inputs.numeric, in that collection's enumeration
    /// order. StateIndex 0 means not started, 2 means an item has just been produced, and 3 means
    /// finished and disposed. State 1 is set only briefly while the enumerator is being opened.
    /// </summary>
    [Serializable]
    internal sealed class NumericCharSequence:Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<char> {
      /// <summary>
      /// Source inputs. Only the numeric map is read, and only its keys are produced.
      /// </summary>
      public Mathematics.Results.Inputs inputs;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public IEnumerator<KeyValuePair<char, Result>> @enum;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public int StateIndex;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public char current;

      public NumericCharSequence(Mathematics.Results.Inputs inputs, IEnumerator<KeyValuePair<char, Result>> @enum, int stateIndex, char current) {
        this.inputs = inputs;
        this.@enum = @enum;
        this.StateIndex = stateIndex;
        this.current = current;
      }
    
      public override int GenerateNext(ref IEnumerable<char> next) {
        bool advance = false;
        switch (StateIndex) {
          case 1:
          case 3:
            break;
          case 2:
            advance = true;
            break;
          default: {
            // The enumerator is opened on the first pull, not in the constructor, so each fresh
            // enumerator walks the map independently.
            @enum = ((System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<char, Mathematics.Results.Result>>)inputs.numeric).GetEnumerator();
            this.StateIndex = 1;
            advance = true;
            break;
          }
        }
        // A successful MoveNext produces the key and returns 1. The Result value in each pair is
        // dropped.
        if (advance && @enum.MoveNext()) {
          KeyValuePair<char, Result> keyValuePair = @enum.Current;
          this.StateIndex = 2;
          this.current = keyValuePair.Key;
          return 1;
        }
        // Runs once when the source is exhausted. StateIndex is set to 3 before Dispose, so a
        // throwing Dispose is not retried on a later call.
        if (this.StateIndex != 3) {
          this.StateIndex = 3;
          LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<KeyValuePair<char, Result>>>(@enum);
          @enum = null;
          this.StateIndex = 3;
        }
        this.current = '\0';
        return 0;
      }
    
      /// <summary>
      /// Releases the enumerator if iteration had begun. Because StateIndex becomes 3 before
      /// Dispose, the loop makes one pass even if Dispose throws. The exception is caught,
      /// unwrapped from RuntimeWrappedException when needed, and rethrown after the loop.
      /// </summary>
      public override void Close() {
        Exception ex = null;
        while (this.StateIndex != 3) {
          try {
            if (this.StateIndex != 0) {
              this.StateIndex = 3;
              LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<KeyValuePair<char, Result>>>(@enum);
            }
            this.StateIndex = 3;
            this.current = '\0';
          }
          catch (Exception ex2) {
            RuntimeWrappedException ex3 = ex2 as RuntimeWrappedException;
            object obj;
            if (ex3 != null) {
              obj = ex3.WrappedException;
            } else {
              obj = ex2;
            }
            Exception ex4 = (Exception)obj;
            ex = ex4;
          }
        }
        if (ex != null) {
          throw ex;
        }
      }
    
      /// <summary>
      /// Returns true only in states 1 and 2, the states where an opened enumerator may still need
      /// disposing.
      /// </summary>
      public override bool CheckClose {
        get {
          switch (StateIndex) {
            case 0:
            case 3:
              return false;
            default:
              return true;
          }
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCode]
      public override char LastGenerated {
        get {
          return this.current;
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCode]
      public override IEnumerator<char> GetFreshEnumerator() {
        return new FormulaOperations.NumericCharSequence(inputs, null, 0, '\0');
      }
    }

    /// <summary>
    /// Function object that extracts the character from a (char, formula) pair.
    /// </summary>
    [Serializable]
    internal sealed class TupleFirstItemSelector:Microsoft.FSharp.Core.FSharpFunc<Tuple<char, Formulas.Formula>, char> {
         [System.Diagnostics.DebuggerNonUserCode]
         internal TupleFirstItemSelector(){}
         
        


      public override char Invoke(Tuple<char, Formulas.Formula> tupledArg) {
        return tupledArg.Item1;
      }

      internal static readonly FormulaOperations.TupleFirstItemSelector Instance = new TupleFirstItemSelector(); // singleton
    }
    /// <summary>
    /// Function object that returns the variable set of the formula in a (char, formula) pair; the
    /// character is read but not used.
    /// </summary>
    [Serializable]
    internal sealed class TupleFormulaVariablesSelector:Microsoft.FSharp.Core.FSharpFunc<Tuple<char, Formulas.Formula>, FSharpSet<char>> {
         [System.Diagnostics.DebuggerNonUserCode]
         internal TupleFormulaVariablesSelector(){}
         
        


      public override FSharpSet<char> Invoke(Tuple<char, Formulas.Formula> tupledArg) {
        char item = tupledArg.Item1;
        Formulas.Formula item2 = tupledArg.Item2;
        return item2.Variables;
      }

      internal static readonly FormulaOperations.TupleFormulaVariablesSelector Instance = new TupleFormulaVariablesSelector(); // singleton
    }
    /// <summary>
    /// Lazy sequence that yields each property's Variables set, in list order and without merging
    /// or removing duplicates. It uses the same 0/1/2/3 state scheme as NumericCharSequence, and an
    /// empty list finishes on the first pull.
    /// </summary>
    [Serializable]
    internal sealed class FormulaPropertyVariablesSequence:Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<FSharpSet<char>> {
      public FSharpList<Formulas.FormulaProperty> Properties;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public IEnumerator<Formulas.FormulaProperty> @enum;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public int StateIndex;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public FSharpSet<char> current;

      public FormulaPropertyVariablesSequence(FSharpList<Formulas.FormulaProperty> properties, IEnumerator<Formulas.FormulaProperty> @enum, int stateIndex, FSharpSet<char> current) {
        this.Properties = properties;
        this.@enum = @enum;
        this.StateIndex = stateIndex;
        this.current = current;
      }
    
      public override int GenerateNext(ref IEnumerable<FSharpSet<char>> next) {
        bool advance = false;
        switch (StateIndex) {
          case 1:
          case 3:
            break;
          case 2:
            advance = true;
            break;
          default: {
            // The list enumerator is opened lazily on the first pull.
            @enum = ((IEnumerable<Formulas.FormulaProperty>)Properties).GetEnumerator();
            this.StateIndex = 1;
            advance = true;
            break;
          }
        }
        if (advance && @enum.MoveNext()) {
          Formulas.FormulaProperty formulaProperty = @enum.Current;
          this.StateIndex = 2;
          this.current = formulaProperty.Variables;
          return 1;
        }
        if (this.StateIndex != 3) {
          this.StateIndex = 3;
          LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<Formulas.FormulaProperty>>(@enum);
          @enum = null;
          this.StateIndex = 3;
        }
        this.current = null;
        return 0;
      }
    
      /// <summary>
      /// Uses the same single-pass dispose-and-rethrow logic as NumericCharSequence.Close.
      /// </summary>
      public override void Close() {
        Exception ex = null;
        while (this.StateIndex != 3) {
          try {
            if (this.StateIndex != 0) {
              this.StateIndex = 3;
              LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<Formulas.FormulaProperty>>(@enum);
            }
            this.StateIndex = 3;
            this.current = null;
          }
          catch (Exception ex2) {
            RuntimeWrappedException ex3 = ex2 as RuntimeWrappedException;
            object obj;
            if (ex3 != null) {
              obj = ex3.WrappedException;
            } else {
              obj = ex2;
            }
            Exception ex4 = (Exception)obj;
            ex = ex4;
          }
        }
        if (ex != null) {
          throw ex;
        }
      }
    
      public override bool CheckClose {
        get {
          switch (StateIndex) {
            case 0:
            case 3:
              return false;
            default:
              return true;
          }
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCode]
      public override FSharpSet<char> LastGenerated {
        get {
          return this.current;
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCode]
      public override IEnumerator<FSharpSet<char>> GetFreshEnumerator() {
        return new FormulaOperations.FormulaPropertyVariablesSequence(Properties, null, 0, null);
      }
    }

    /// <summary>
    /// Deferred conversion that calls the captured formula's ToString only when invoked with unit.
    /// </summary>
    [Serializable]
    internal sealed class FormulaStringThunk:Microsoft.FSharp.Core.FSharpFunc<Unit, string> {
      public Formulas.Formula Formula;

         [System.Diagnostics.DebuggerNonUserCode]
         internal FormulaStringThunk(Formulas.Formula formula){this.Formula = formula;}
         
        


      public override string Invoke(Unit unitVar) {
        return this.Formula.ToString();
      }
    }
    /// <summary>
    /// Function object that turns a variable character into a one-character string.
    /// </summary>
    [Serializable]
    internal sealed class CharToStringConverter:Microsoft.FSharp.Core.FSharpFunc<char, string> {
         [System.Diagnostics.DebuggerNonUserCode]
         internal CharToStringConverter(){}
         
        


      public override string Invoke(char fv) {
        return fv.ToString();
      }

      internal static readonly FormulaOperations.CharToStringConverter Instance = new CharToStringConverter(); // singleton
    }
    /// <summary>
    /// Lazy sequence of display strings. It first yields the formula's text, then for each (char,
    /// formula) pair in freeVars it yields the character as a string followed by that formula's
    /// text. For example, formula f with freeVars [(a, g)] yields f's text, "a", then g's text.
    /// State 0 emits the formula, 1 opens the enumerator, 3 emits a pending formula, 4 advances,
    /// and 5 is finished.
    /// </summary>
    [Serializable]
    internal sealed class FormulaStringSequence:Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<object> {
      public Formulas.Formula Formula;

      /// <summary>
      /// Pairs of a free variable and its formula, visited in the collection's enumeration order.
      /// </summary>
      public IReadOnlyCollection<Tuple<char, Formulas.Formula>> freeVars;

      /// <summary>
      /// Holds the formula of the pair whose character was just produced, so the next call can
      /// produce its text.
      /// </summary>
      public Formulas.Formula CurrentVariableFormula;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public IEnumerator<Tuple<char, Formulas.Formula>> @enum;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public int StateIndex;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      public object current;

      public FormulaStringSequence(Formulas.Formula formula, IReadOnlyCollection<Tuple<char, Formulas.Formula>> freeVars, Formulas.Formula currentVariableFormula, IEnumerator<Tuple<char, Formulas.Formula>> @enum, int stateIndex, object current) {
        this.Formula = formula;
        this.freeVars = freeVars;
        this.CurrentVariableFormula = currentVariableFormula;
        this.@enum = @enum;
        this.StateIndex = stateIndex;
        this.current = current;
      }
    
      public override int GenerateNext(ref IEnumerable<object> next) {
        bool advance = false;
        switch (StateIndex) {
          default:
            this.StateIndex = 1;
            this.current = this.Formula.ToString();
            return 1;
          case 1: {
            // The enumerator is opened only after the main formula text has been produced, which
            // is why Close does not dispose in states 0 and 1.
            @enum = freeVars.GetEnumerator();
            this.StateIndex = 2;
            advance = true;
            break;
          }
          case 2:
          case 5:
            break;
          case 3:
            this.StateIndex = 4;
            this.current = this.CurrentVariableFormula.ToString();
            return 1;
          case 4:
            // Releases the reference to the formula already produced before moving to the next
            // pair.
            this.CurrentVariableFormula = null;
            advance = true;
            break;
        }
        if (advance && @enum.MoveNext()) {
          Tuple<char, Formulas.Formula> tuple = @enum.Current;
          char item = tuple.Item1;
          this.CurrentVariableFormula = tuple.Item2;
          this.StateIndex = 3;
          // Only the character is produced now. Its formula is kept and produced on the following
          // call, in state 3.
          this.current = item.ToString();
          return 1;
        }
        if (this.StateIndex != 5) {
          this.StateIndex = 5;
          LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<Tuple<char, Formulas.Formula>>>(@enum);
          @enum = null;
          this.StateIndex = 5;
        }
        this.current = null;
        return 0;
      }
    
      public override void Close() {
        Exception ex = null;
        while (this.StateIndex != 5) {
          try {
            // In states 0 and 1 the enumerator has not been opened yet, so there is nothing to
            // dispose and the state is simply set to 5.
            if (this.StateIndex != 0 && this.StateIndex != 1) {
              this.StateIndex = 5;
              LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<Tuple<char, Formulas.Formula>>>(@enum);
            }
            this.StateIndex = 5;
            this.current = null;
          }
          catch (Exception ex2) {
            RuntimeWrappedException ex3 = ex2 as RuntimeWrappedException;
            object obj;
            if (ex3 != null) {
              obj = ex3.WrappedException;
            } else {
              obj = ex2;
            }
            Exception ex4 = (Exception)obj;
            ex = ex4;
          }
        }
        if (ex != null) {
          throw ex;
        }
      }
    
      /// <summary>
      /// Returns true only in states 2 to 4, after freeVars has been opened and before disposal.
      /// </summary>
      public override bool CheckClose {
        get {
          switch (StateIndex) {
            case 0:
            case 1:
            case 5:
              return false;
            default:
              return true;
          }
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCode]
      public override object LastGenerated {
        get {
          return this.current;
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCode]
      public override IEnumerator<object> GetFreshEnumerator() {
        // Starts a new copy that shares Formula and freeVars but has no pending variable formula.
        return new FormulaOperations.FormulaStringSequence(Formula, freeVars, null, null, 0, null);
      }
    }

    [Serializable]
    internal sealed partial class FormulaPropertyToString:Microsoft.FSharp.Core.FSharpFunc<Formulas.FormulaProperty, string> {
         [System.Diagnostics.DebuggerNonUserCode]
         internal FormulaPropertyToString(){}

      internal static readonly FormulaOperations.FormulaPropertyToString Instance = new FormulaPropertyToString(); // singleton
    }
    [Serializable]
    internal sealed partial class FormulaPropertyLabel:Microsoft.FSharp.Core.FSharpFunc<Formulas.FormulaProperty, string> {
         [System.Diagnostics.DebuggerNonUserCode]
         internal FormulaPropertyLabel(){}

      internal static readonly FormulaOperations.FormulaPropertyLabel Instance = new FormulaPropertyLabel(); // singleton
    }
    /// <summary>
    /// Closure that yields the captured coefficient at position Index and the rational zero 0/1
    /// everywhere else. With Index 2, i = 2 gives the coefficient, and i = 0 or i = 3 gives zero.
    /// </summary>
    [Serializable]
    internal sealed class CoefficientSelector:Microsoft.FSharp.Core.FSharpFunc<int, Formulas.Formula> {
      public Formulas.Formula coefficient;

      public int Index;

         [System.Diagnostics.DebuggerNonUserCode]
         internal CoefficientSelector(Formulas.Formula coefficient, int index){this.coefficient = coefficient;this.Index = index;}
         
        


      /// <summary>
      /// Comparison is exact integer equality, so negative or large i simply produce zero.
      /// </summary>
      public override Formulas.Formula Invoke(int i) {
        if (i == this.Index) {
          return this.coefficient;
        }
        return Formulas.Formula.NewResult(Result.NewRA(new R(0, 1)));
      }
    }
    /// <summary>
    /// Closure that produces coefficient i of Left + Right. The shorter polynomial is padded with
    /// zero through CoefficientOrZero; for example, Left [1, 2] and Right [3] at i = 1 give 2 + 0.
    /// </summary>
    [Serializable]
    internal sealed class PolynomialSumTerm:Microsoft.FSharp.Core.FSharpFunc<int, Formulas.Formula> {
      public Formulas.Polynomial Left;

      public Formulas.Polynomial Right;

         [System.Diagnostics.DebuggerNonUserCode]
         internal PolynomialSumTerm(Formulas.Polynomial left, Formulas.Polynomial right){this.Left = left;this.Right = right;}
         
        


      public override Formulas.Formula Invoke(int i) {
        Formulas.Formula left = FormulaOperations.CoefficientOrZero(this.Left.coefficients, i);
        Formulas.Formula right = FormulaOperations.CoefficientOrZero(this.Right.coefficients, i);
        // Combines the two coefficients with the Formula addition operator; for index i that is
        // past both arrays, both operands are zero.
        return left + right;
      }
    }
    /// <summary>
    /// Closure that produces coefficient i of Left − Right, padding missing coefficients with zero.
    /// For example, Left [5] and Right [1, 4] at i = 1 give 0 − 4.
    /// </summary>
    [Serializable]
    internal sealed class PolynomialDifferenceTerm:Microsoft.FSharp.Core.FSharpFunc<int, Formulas.Formula> {
      public Formulas.Polynomial Left;

      public Formulas.Polynomial Right;

         [System.Diagnostics.DebuggerNonUserCode]
         internal PolynomialDifferenceTerm(Formulas.Polynomial left, Formulas.Polynomial right){this.Left = left;this.Right = right;}
         
        


      public override Formulas.Formula Invoke(int i) {
        Formulas.Formula left = FormulaOperations.CoefficientOrZeroFallback(this.Left.coefficients, i);
        Formulas.Formula right = FormulaOperations.CoefficientOrZeroFallback(this.Right.coefficients, i);
        return left - right;
      }
    }
    /// <summary>
    /// Negates a formula by wrapping it in a Univariate Neg node rather than computing a numeric
    /// value.
    /// </summary>
    [Serializable]
    internal sealed class NegateFormula:Microsoft.FSharp.Core.FSharpFunc<Formulas.Formula, Formulas.Formula> {
         [System.Diagnostics.DebuggerNonUserCode]
         internal NegateFormula(){}
         
        


      public override Formulas.Formula Invoke(Formulas.Formula n) {
        return Formulas.Formula.NewF1(Univariate.Neg, n);
      }

      internal static readonly FormulaOperations.NegateFormula Instance = new NegateFormula(); // singleton
    }
    /// <summary>
    /// Negates every coefficient of p. The result uses the captured Variable rather than p's own
    /// variable, so the two should match.
    /// </summary>
    [Serializable]
    internal sealed class PolynomialNegation:Microsoft.FSharp.Core.FSharpFunc<Formulas.Polynomial, Formulas.Polynomial> {
      public char Variable;

         [System.Diagnostics.DebuggerNonUserCode]
         internal PolynomialNegation(char variable){this.Variable = variable;}
         
        


      public override Formulas.Polynomial Invoke(Formulas.Polynomial p) {
        char d = Variable;
        // Keeps the coefficient order, so degree k stays at index k after negation.
        return new Formulas.Polynomial(d, FSUtils.ImmArray.map<Formulas.Formula, Formulas.Formula>(FormulaOperations.NegateFormula.Instance, p.coefficients));
      }
    }
    /// <summary>
    /// Closure that tries to read a formula as a polynomial in the captured variable; the result is
    /// an F# option.
    /// </summary>
    [Serializable]
    internal sealed class PolynomialFromFormula:Microsoft.FSharp.Core.FSharpFunc<Formulas.Formula, FSharpOption<Formulas.Polynomial>> {
      public char Variable;

         [System.Diagnostics.DebuggerNonUserCode]
         internal PolynomialFromFormula(char variable){this.Variable = variable;}
         
        


      public override FSharpOption<Formulas.Polynomial> Invoke(Formulas.Formula arg10) {
        return Formulas.Polynomial.FromFormula(Variable, arg10);
      }
    }
    /// <summary>
    /// Multiplies two optional polynomials. The result is Some only when both inputs are Some;
    /// otherwise it is null, which is F#'s None. Folding with it therefore gives None as soon as
    /// any operand is None.
    /// </summary>
    [Serializable]
    internal sealed class OptionalPolynomialProduct:Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpOption<Formulas.Polynomial>, FSharpOption<Formulas.Polynomial>, FSharpOption<Formulas.Polynomial>> {
         [System.Diagnostics.DebuggerNonUserCode]
         internal OptionalPolynomialProduct(){}
         
        


      public override FSharpOption<Formulas.Polynomial> Invoke(FSharpOption<Formulas.Polynomial> a, FSharpOption<Formulas.Polynomial> b) {
        FSharpOption<Formulas.Polynomial> fSharpOption = a;
        if (fSharpOption != null) {
          FSharpOption<Formulas.Polynomial> fSharpOption2 = b;
          if (fSharpOption2 != null) {
            Formulas.Polynomial value = fSharpOption.Value;
            Formulas.Polynomial polynomial = fSharpOption2.Value;
            return FSharpOption<Formulas.Polynomial>.Some(value * polynomial);
          }
        }
        return null;
      }

      internal static readonly FormulaOperations.OptionalPolynomialProduct Instance = new OptionalPolynomialProduct(); // singleton
    }
    /// <summary>
    /// Behaves the same as PolynomialFromFormula: it converts a formula to an optional polynomial
    /// in the captured variable.
    /// </summary>
    [Serializable]
    internal sealed class PolynomialFromVariable:Microsoft.FSharp.Core.FSharpFunc<Formulas.Formula, FSharpOption<Formulas.Polynomial>> {
      public char Variable;

         [System.Diagnostics.DebuggerNonUserCode]
         internal PolynomialFromVariable(char variable){this.Variable = variable;}
         
        


      public override FSharpOption<Formulas.Polynomial> Invoke(Formulas.Formula arg10) {
        return Formulas.Polynomial.FromFormula(Variable, arg10);
      }
    }
    /// <summary>
    /// Adds two optional polynomials. The result is Some only when both are Some, and None (null)
    /// otherwise.
    /// </summary>
    [Serializable]
    internal sealed class OptionalPolynomialSum:Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpOption<Formulas.Polynomial>, FSharpOption<Formulas.Polynomial>, FSharpOption<Formulas.Polynomial>> {
         [System.Diagnostics.DebuggerNonUserCode]
         internal OptionalPolynomialSum(){}
         
        


      public override FSharpOption<Formulas.Polynomial> Invoke(FSharpOption<Formulas.Polynomial> a, FSharpOption<Formulas.Polynomial> b) {
        FSharpOption<Formulas.Polynomial> fSharpOption = a;
        if (fSharpOption != null) {
          FSharpOption<Formulas.Polynomial> fSharpOption2 = b;
          if (fSharpOption2 != null) {
            Formulas.Polynomial value = fSharpOption.Value;
            Formulas.Polynomial polynomial = fSharpOption2.Value;
            return FSharpOption<Formulas.Polynomial>.Some(value + polynomial);
          }
        }
        return null;
      }

      internal static readonly FormulaOperations.OptionalPolynomialSum Instance = new OptionalPolynomialSum(); // singleton
    }
    /// <summary>
    /// Raises p to the captured non-negative Power by repeated multiplication, starting from the
    /// constant polynomial 1 in Variable. Power 3 gives p * (p * (p * 1)). Power 0 or any negative
    /// value skips the loop and returns 1.
    /// </summary>
    [Serializable]
    internal sealed class PolynomialPower:Microsoft.FSharp.Core.FSharpFunc<Formulas.Polynomial, Formulas.Polynomial> {
      public char Variable;

      public int Power;

         [System.Diagnostics.DebuggerNonUserCode]
         internal PolynomialPower(char variable, int power){this.Variable = variable;this.Power = power;}
         
        


      public override Formulas.Polynomial Invoke(Formulas.Polynomial p) {
        // The starting value is a one-coefficient polynomial holding the exact rational 1/1, the
        // identity for the multiplication below.
        Formulas.Polynomial polynomial = new Formulas.Polynomial(this.Variable, ImmutableArray.Create<Formulas.Formula>(Formulas.Formula.NewResult(Result.NewRA(new R(1, 1)))));
        for (int j = 1; j <= this.Power; j++) {
          Formulas.Polynomial polynomial2 = polynomial;
          polynomial = p * polynomial2;
        }
        return polynomial;
      }
    }
    /// <summary>
    /// Closure that adds the captured firstTerm to the first polynomial of a pair and passes the
    /// second one through unchanged; for example, (p, q) becomes (firstTerm + p, q).
    /// </summary>
    [Serializable]
    internal sealed class PolynomialPairFirstTermAdder:Microsoft.FSharp.Core.FSharpFunc<Tuple<Formulas.Polynomial, Formulas.Polynomial>, Tuple<Formulas.Polynomial, Formulas.Polynomial>> {
      public Formulas.Polynomial firstTerm;

         [System.Diagnostics.DebuggerNonUserCode]
         internal PolynomialPairFirstTermAdder(Formulas.Polynomial firstTerm){this.firstTerm = firstTerm;}
         
        


      public override Tuple<Formulas.Polynomial, Formulas.Polynomial> Invoke(Tuple<Formulas.Polynomial, Formulas.Polynomial> tupledArg) {
        Formulas.Polynomial item = tupledArg.Item1;
        Formulas.Polynomial item2 = tupledArg.Item2;
        return new Tuple<Formulas.Polynomial, Formulas.Polynomial>(this.firstTerm + item, item2);
      }
    }
    /// <summary>
    /// Function object that returns a statement's set of variable characters.
    /// </summary>
    [Serializable]
    internal sealed class StatementVariablesSelector:Microsoft.FSharp.Core.FSharpFunc<Formulas.Statement, FSharpSet<char>> {
         [System.Diagnostics.DebuggerNonUserCode]
         internal StatementVariablesSelector(){}
         
        


      public override FSharpSet<char> Invoke(Formulas.Statement s) {
        return s.Variables;
      }

      internal static readonly FormulaOperations.StatementVariablesSelector Instance = new StatementVariablesSelector(); // singleton
    }
    [Serializable]
    internal sealed partial class StatementText:Microsoft.FSharp.Core.FSharpFunc<Formulas.Statement, string> {
         [System.Diagnostics.DebuggerNonUserCode]
         internal StatementText(){}

      internal static readonly FormulaOperations.StatementText Instance = new StatementText(); // singleton
    }
    [Serializable]
    internal sealed partial class StatementLabel:Microsoft.FSharp.Core.FSharpFunc<Formulas.Statement, string> {
         [System.Diagnostics.DebuggerNonUserCode]
         internal StatementLabel(){}

      internal static readonly FormulaOperations.StatementLabel Instance = new StatementLabel(); // singleton
    }
}
}
