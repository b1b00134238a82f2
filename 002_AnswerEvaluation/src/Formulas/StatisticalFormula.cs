/*
 * Defines two tagged-union types for statistical answer formulas. UnivariateDataF is a literal
 * dataset, a one-character variable, or a Mode or Sort wrapped around another UnivariateDataF;
 * StatisticalFormula is Mean, Percentile, CF, N, CountWhere or ItemN, and all its fields are
 * readonly. Each instance stores an integer tag fixed by its case's constructor, and most members
 * switch on that tag and cast this to the matching nested class to reach its fields. Hashing for
 * UnivariateDataF and typed equality for StatisticalFormula are done here, while ordering,
 * comparer-based equality and StatisticalFormula hashing go to FormulaOperations.
 */
using System;
using System.Collections;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using AnswerEvaluation;

namespace Formulas {
  [Serializable]
  public abstract partial class UnivariateDataF: IEquatable<UnivariateDataF>, System.Collections.IStructuralEquatable, IComparable<UnivariateDataF>, IComparable, System.Collections.IStructuralComparable {
      /// <summary>
      /// Case discriminator: 0 Dataset, 1 Var, 2 Mode, 3 Sort. Each nested class's constructor sets
      /// it once, and every switch below reads it.
      /// </summary>
      internal readonly Int32 _tag;
      [System.Diagnostics.DebuggerNonUserCode]
      internal UnivariateDataF(Int32 _tag) {
          this._tag = _tag;
      }

      /// <summary>
      /// Builds tag 0. The array is stored as given, and no check is made on its length.
      /// </summary>
      public static UnivariateDataF NewDataset (ImmutableArray<Double> item) {
        return new UnivariateDataF.Dataset(item);
      }

      public static UnivariateDataF NewVar (char item) {
        return new UnivariateDataF.Var(item);
      }

      /// <summary>
      /// Mode and Sort hold another UnivariateDataF, so they can be stacked. For example,
      /// NewMode(NewSort(NewVar('x'))) is a Mode whose item is a Sort whose item is a Var.
      /// </summary>
      public static UnivariateDataF NewMode (UnivariateDataF item) {
        return new UnivariateDataF.Mode(item);
      }

      public static UnivariateDataF NewSort (UnivariateDataF item) {
        return new UnivariateDataF.Sort(item);
      }

      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      [System.Diagnostics.DebuggerNonUserCode]
      public Int32 Tag {
        [System.Diagnostics.DebuggerNonUserCode]
        get {
          return _tag;
        }
      }

      public override String ToString() =>
        FSUtils.ToStr.anyToString(this);

      /// <summary>
      /// Ordering is done entirely by FormulaOperations.CompareUnivariateData, with a null third
      /// argument.
      /// </summary>
      public Int32 CompareTo (UnivariateDataF obj) {
        return FormulaOperations.CompareUnivariateData(this, obj, null);
      }

      /// <summary>
      /// An argument of another type throws InvalidCastException here; null casts to null and is
      /// passed on.
      /// </summary>
      public Int32 CompareTo (Object obj) {
        return this.CompareTo((UnivariateDataF) obj);
      }

      /// <summary>
      /// Each case seeds hash with its tag and then computes K + (fieldHash + (hash &lt;&lt; 6) +
      /// (hash &gt;&gt; 2)). The seed adds 0, 64, 128 or 192 for tags 0 to 3, so cases whose field
      /// hashes match still hash apart.
      /// </summary>
      public Int32 GetHashCode (IEqualityComparer comp) {
        int hash;
        switch (Tag) {
          case 1: {
            var variable = (UnivariateDataF.Var) (Object) this;
            hash = 1;
            var ch = variable.item;
            // The char is copied into both 16-bit halves. For 'A' (65) that gives 4259905; adding
            // the seed's 64 gives 4259969, and adding the constant gives -1636271558.
            hash = -1640531527 + ((ch << 16 | ch) + ((hash << 6) + (hash >> 2)));
          } break;
          case 2: {
            var mode = (UnivariateDataF.Mode) (Object) this;
            hash = 2;
            // Hashes the nested value with the same comparer, so recursion depth equals nesting
            // depth.
            hash = -1640531527 + (mode.item.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
          } break;
          case 3: {
            var sort = (UnivariateDataF.Sort) (Object) this;
            hash = 3;
            hash = -1640531527 + (sort.item.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
          } break;
          // Tag 0, and any tag not matched above, is cast to Dataset.
          case 0:
          default: {
            var dataset = (UnivariateDataF.Dataset) (Object) this;
            hash = 0;
            // The array is hashed through F# generic hashing with the supplied comparer, then
            // mixed with the seed of 0.
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ImmutableArray<Double>>(comp, dataset.item) + ((hash << 6) + (hash >> 2)));
          } break;
        }

        return hash;
      }

      /// <summary>
      /// Uses GenericEqualityComparer, so this agrees with GetHashCode(comp) whenever comp is that
      /// comparer.
      /// </summary>
      public sealed override Int32 GetHashCode() {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Null or a non-UnivariateDataF returns false before the typed Equals overload is reached.
      /// </summary>
      public sealed override bool Equals(Object obj) {
        var other = obj as UnivariateDataF;
        if (other != null)
          return Equals(other);
        return false;
      }

        [Serializable]
        public class Dataset: UnivariateDataF {
      /// <summary>
      /// The sample values for tag 0.
      /// </summary>
      internal readonly ImmutableArray<Double> item;
      [System.Diagnostics.DebuggerNonUserCode]
          internal Dataset(ImmutableArray<Double> item): base(0) {
              this.item = item;
          }

      [System.Diagnostics.DebuggerNonUserCode]
      public ImmutableArray<Double> Item {
        [System.Diagnostics.DebuggerNonUserCode]
        get {
          return item;
        }
      }
        }

        [Serializable]
        public class Var: UnivariateDataF {
      /// <summary>
      /// The single character held by tag 1.
      /// </summary>
      internal readonly char item;

      [System.Diagnostics.DebuggerNonUserCode]
          internal Var(char item): base(1) {
              this.item = item;
          }

      [System.Diagnostics.DebuggerNonUserCode]
      public char Item {
        [System.Diagnostics.DebuggerNonUserCode]
        get {
          return item;
        }
      }
        }

        [Serializable]
        public class Mode: UnivariateDataF {
      /// <summary>
      /// Mode and Sort share this layout and differ only in their tag, 2 versus 3, so equal items
      /// still give different hashes.
      /// </summary>
      internal readonly UnivariateDataF item;

      [System.Diagnostics.DebuggerNonUserCode]
          internal Mode(UnivariateDataF item): base(2) {
              this.item = item;
          }

      [System.Diagnostics.DebuggerNonUserCode]
      public UnivariateDataF Item {
        [System.Diagnostics.DebuggerNonUserCode]
        get {
          return item;
        }
      }
        }

        [Serializable]
        public class Sort: UnivariateDataF {
      internal readonly UnivariateDataF item;

      [System.Diagnostics.DebuggerNonUserCode]
          internal Sort(UnivariateDataF item): base(3) {
              this.item = item;
          }

      [System.Diagnostics.DebuggerNonUserCode]
      public UnivariateDataF Item {
        [System.Diagnostics.DebuggerNonUserCode]
        get {
          return item;
        }
      }
        }
    }

  [Serializable]
  public partial class StatisticalFormula: IEquatable<StatisticalFormula>, System.Collections.IStructuralEquatable, IComparable<StatisticalFormula>, IComparable, System.Collections.IStructuralComparable {
      /// <summary>
      /// Case discriminator: 0 Mean, 1 Percentile, 2 CF, 3 N, 4 CountWhere, 5 ItemN.
      /// </summary>
      internal readonly Int32 _tag;
      [System.Diagnostics.DebuggerNonUserCode]
      internal StatisticalFormula(Int32 _tag) {
          this._tag = _tag;
      }

    /// <summary>
    /// Mean has no fields, so the Mean property always returns this one shared instance with tag 0.
    /// </summary>
    internal static readonly StatisticalFormula _unique_Mean = new StatisticalFormula(0);

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public static StatisticalFormula Mean {
      get {
        return _unique_Mean;
      }
    }

    public static StatisticalFormula NewPercentile (Formula _percentile) {
        return new StatisticalFormula.Percentile(_percentile);
    }

    public static StatisticalFormula NewCF (Formula _x) {
        return new StatisticalFormula.CF(_x);
    }
    /// <summary>
    /// Same for N with tag 3: the N property always returns this instance.
    /// </summary>
    internal static readonly StatisticalFormula _unique_N = new StatisticalFormula(3);

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public static StatisticalFormula N {
      get {
        return _unique_N;
      }
    }

    /// <summary>
    /// Arguments are stored in the same order, atLeast then lessThan.
    /// </summary>
    public static StatisticalFormula NewCountWhere (Formula _atLeast, Formula _lessThan) {
        return new StatisticalFormula.CountWhere(_atLeast, _lessThan);
    }

    public static StatisticalFormula NewItemN (Formula _itemNo) {
        return new StatisticalFormula.ItemN(_itemNo);
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public Int32 Tag {
      [System.Diagnostics.DebuggerNonUserCode]
      get {
        return _tag;
      }
    }

      /// <summary>
      /// Different tags return the tag difference, so the magnitude is not limited to 1. Mean
      /// against ItemN gives 0 - 5 = -5, so callers should test only the sign. Equal tags go to
      /// FormulaOperations to compare the fields.
      /// </summary>
      public Int32 CompareTo (StatisticalFormula obj) {
        var th = this;
        var cs = obj;
        if (th != null) {
          if (cs != null) {
            var tag1 = th._tag;
            var tag2 = cs._tag;
            if (tag1 == tag2)
              return FormulaOperations.CompareStatisticalFormula(this, obj, null);
            else
              return tag1 - tag2;
          } else {
            // A non-null value ranks above null.
            return 1;
          }
        } else if (cs != null) {
          return -1;
        } else {
          return 0;
        }
      }

      public Int32 CompareTo (Object obj) {
        return this.CompareTo((StatisticalFormula) obj);
      }

      /// <summary>
      /// Same scheme as the typed CompareTo, but comp is passed to CompareStatisticalFormulaUsing.
      /// obj is cast first, so a wrong type throws InvalidCastException before any tag is read.
      /// </summary>
      public Int32 CompareTo (Object obj, IComparer comp) {
        var cs = (StatisticalFormula) obj;
        var th = this;
        if (th != null) {
          if (cs != null) {
            var tag1 = th._tag;
            var tag2 = cs._tag;
            if (tag1 == tag2)
              return FormulaOperations.CompareStatisticalFormulaUsing(comp, this, cs, null);
            else
              return tag1 - tag2;
          } else {
            return 1;
          }
        } else if (cs != null) {
          return -1;
        } else {
          return 0;
        }
      }

      public Int32 GetHashCode (IEqualityComparer comp) {
        // Hashing is done entirely by FormulaOperations.HashStatisticalFormula with the given
        // comparer.
        return FormulaOperations.HashStatisticalFormula(comp, this, null);
      }

      public sealed override Int32 GetHashCode() {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Any obj that is not a StatisticalFormula, null included, yields false. A match is compared
      /// by FormulaOperations.EqualStatisticalFormulas using comp.
      /// </summary>
      public bool Equals (Object obj, IEqualityComparer comp) {
        var th = this;
        if (th != null)
          return (obj is StatisticalFormula cs) ?
            FormulaOperations.EqualStatisticalFormulas(this, cs, comp, null) :
            false;
        else
          return obj == null;
      }

      /// <summary>union of all variables appearing in the expressions</summary>
      public FSharpSet<char> Variables {
        get {
          // CountWhere returns the set union of both bounds' variables, so duplicates collapse.
          // For example, {a} from atLeast and {a, b} from lessThan give {a, b}. Mean and N fall to
          // the empty set.
          switch (Tag) {
            case 1: {
              var percentile = (StatisticalFormula.Percentile) (Object) this;
              var expr = percentile._percentile;
              return expr.Variables;
            }
            case 2: {
              var cf = (StatisticalFormula.CF) (Object) this;
              var expr = cf._x;
              return expr.Variables;
            }
            case 4: {
              var countWhere = (StatisticalFormula.CountWhere) (Object) this;
              var expr = countWhere._lessThan;
              var expr1 = countWhere._atLeast;
              var a = expr1.Variables;
              var b = expr.Variables;
              return a + b;
            }
            case 5: {
              var itemN = (StatisticalFormula.ItemN) (Object) this;
              var expr = itemN._itemNo;
              return expr.Variables;
            }
            default:
              return SetModule.Empty<char>();
          }
        }
      }

      public override String ToString() {
        // Cases with operands are formatted by FSUtils.ToStr.typeProps with the case name and
        // operand list. Operandless cases return a fixed name.
        switch (Tag) {
          case 1: {
            var percentile = (StatisticalFormula.Percentile) (Object) this;
            var expr = percentile._percentile;
            return FSUtils.ToStr.typeProps("Percentile", FSharpList<Object>.Cons(expr, FSharpList<Object>.Empty));
          }
          case 2: {
            var cf = (StatisticalFormula.CF) (Object) this;
            var expr = cf._x;
            return FSUtils.ToStr.typeProps("CF", FSharpList<Object>.Cons(expr, FSharpList<Object>.Empty));
          }
          case 3:
            return "N";
          case 4: {
            var countWhere = (StatisticalFormula.CountWhere) (Object) this;
            var expr = countWhere._lessThan;
            var expr1 = countWhere._atLeast;
            // atLeast is listed before lessThan, matching the factory's parameter order rather
            // than the local variables' order.
            return FSUtils.ToStr.typeProps("CountWhere", FSharpList<Object>.Cons(expr1, FSharpList<Object>.Cons(expr, FSharpList<Object>.Empty)));
          }
          case 5: {
            var itemN = (StatisticalFormula.ItemN) (Object) this;
            var expr = itemN._itemNo;
            return FSUtils.ToStr.typeProps("ItemN", FSharpList<Object>.Cons(expr, FSharpList<Object>.Empty));
          }
          // Covers tag 0 (Mean) and any tag not matched above.
          default:
            return "Mean";
        }
      }

      /// <summary>applies `g` to the expression</summary>
      public StatisticalFormula ApplyFormulaTransform (FSharpFunc<Formula, Formula> g) {
        // Each Formula operand is replaced by g's result inside a new instance of the same case.
        // CountWhere calls g on atLeast before lessThan, and that order shows if g has side
        // effects. Mean and N return this unchanged without calling g.
        switch (Tag) {
          case 1: {
            var percentile = (StatisticalFormula.Percentile) (Object) this;
            var expr = percentile._percentile;
            return NewPercentile(g.Invoke(expr));
          }
          case 2: {
            var cf = (StatisticalFormula.CF) (Object) this;
            var expr = cf._x;
            return NewCF(g.Invoke(expr));
          }
          case 4: {
            var countWhere = (StatisticalFormula.CountWhere) (Object) this;
            var expr = countWhere._lessThan;
            var expr1 = countWhere._atLeast;
            return NewCountWhere(g.Invoke(expr1), g.Invoke(expr));
          }
          case 5: {
            var itemN = (StatisticalFormula.ItemN) (Object) this;
            var expr = itemN._itemNo;
            return NewItemN(g.Invoke(expr));
          }
          default:
            return this;
        }
      }

      /// <summary>true if all expressions are defined constants</summary>
      public bool IsDefConstContSmooth {
        get {
          // Returns true only when every Formula operand reports IsDefConstant. Mean and N have no
          // operands and return true.
          switch (Tag) {
            case 1: {
              var percentile = (StatisticalFormula.Percentile) (Object) this;
              var expr = percentile._percentile;
              return expr.IsDefConstant;
            }
            case 2: {
              var cf = (StatisticalFormula.CF) (Object) this;
              var expr = cf._x;
              return expr.IsDefConstant;
            }
            case 4: {
              var countWhere = (StatisticalFormula.CountWhere) (Object) this;
              var expr = countWhere._lessThan;
              var expr1 = countWhere._atLeast;
              // && short-circuits, so lessThan is not queried once atLeast fails.
              return expr1.IsDefConstant && expr.IsDefConstant;
            }
            case 5: {
              var itemN = (StatisticalFormula.ItemN) (Object) this;
              var expr = itemN._itemNo;
              return expr.IsDefConstant;
            }
            default:
              return true;
          }
        }
      }

    /// <summary>
    /// Tags must match first; then the operands are compared with Formula.Equals. Mean and N have
    /// no fields, so a matching tag is enough and the default branch returns true.
    /// </summary>
    public bool Equals (StatisticalFormula obj) {
      var th = this;
      var cs = obj;
      if (th != null) {
        if (cs != null) {
          var tag1 = th._tag;
          var tag2 = cs._tag;
          if (tag1 != tag2)
            return false;
          switch (Tag) {
            case 1:
              return ((StatisticalFormula.Percentile) (object) this)._percentile.Equals(((StatisticalFormula.Percentile) (object) obj)._percentile);
            case 2:
              return ((StatisticalFormula.CF) (object) this)._x.Equals(((StatisticalFormula.CF) (object) obj)._x);
            case 4:
              // atLeast is compared before lessThan, and the check stops at the first mismatch.
              return ((StatisticalFormula.CountWhere) (object) this)._atLeast.Equals(((StatisticalFormula.CountWhere) (object) obj)._atLeast) && ((StatisticalFormula.CountWhere) (object) this)._lessThan.Equals(((StatisticalFormula.CountWhere) (object) obj)._lessThan);
            case 5:
              return ((StatisticalFormula.ItemN) (object) this)._itemNo.Equals(((StatisticalFormula.ItemN) (object) obj)._itemNo);
            default:
              return true;
          }
        } else {
          // A null argument is never equal to an instance.
          return false;
        }
      } else {
        return obj == null;
      }
    }

    public sealed override bool Equals(Object obj) {
      // Null or a non-StatisticalFormula returns false; otherwise the typed Equals above decides.
      var other = obj as StatisticalFormula;
      if (other != null)
        return Equals(other);
      return false;
    }

    [Serializable]
    public class Percentile: StatisticalFormula {
      /// <summary>
      /// The Formula operand of Percentile, read by every tag-1 branch.
      /// </summary>
      internal readonly Formula _percentile;

      [System.Diagnostics.DebuggerNonUserCode]
          internal Percentile(Formula _percentile): base(1) {
              this._percentile = _percentile;
          }

      [System.Diagnostics.DebuggerNonUserCode]
      public Formula percentile {
        [System.Diagnostics.DebuggerNonUserCode]
        get {
          return _percentile;
        }
      }
    }

    [Serializable]
    public class CF: StatisticalFormula {
      /// <summary>
      /// The Formula operand of CF, read by every tag-2 branch.
      /// </summary>
      internal readonly Formula _x;

      [System.Diagnostics.DebuggerNonUserCode]
          internal CF(Formula _x): base(2) {
              this._x = _x;
          }

      [System.Diagnostics.DebuggerNonUserCode]
      public Formula x {
        [System.Diagnostics.DebuggerNonUserCode]
        get {
          return _x;
        }
      }
    }

    [Serializable]
    public class CountWhere: StatisticalFormula {
      /// <summary>
      /// Both bounds are stored as given; nothing here checks how atLeast relates to lessThan.
      /// </summary>
      internal readonly Formula _atLeast;
      internal readonly Formula _lessThan;

      [System.Diagnostics.DebuggerNonUserCode]
          internal CountWhere(Formula _atLeast, Formula _lessThan): base(4) {
              this._atLeast = _atLeast;
              this._lessThan = _lessThan;
          }

      [System.Diagnostics.DebuggerNonUserCode]
      public Formula atLeast {
        [System.Diagnostics.DebuggerNonUserCode]
        get {
          return _atLeast;
        }
      }

      [System.Diagnostics.DebuggerNonUserCode]
      public Formula lessThan {
        [System.Diagnostics.DebuggerNonUserCode]
        get {
          return _lessThan;
        }
      }
    }

    [Serializable]
    public class ItemN: StatisticalFormula {
      /// <summary>
      /// The Formula operand of ItemN, read by every tag-5 branch.
      /// </summary>
      internal readonly Formula _itemNo;

      [System.Diagnostics.DebuggerNonUserCode]
          internal ItemN(Formula _itemNo): base(5) {
              this._itemNo = _itemNo;
          }

      [System.Diagnostics.DebuggerNonUserCode]
      public Formula itemNo {
        [System.Diagnostics.DebuggerNonUserCode]
        get {
          return _itemNo;
        }
      }
    }
  }
}
