/*
 * Models a numeric range whose ends are symbolic formulas, so ranges can be shown as TeX and
 * tested for whether they meet. IntervalBound has three cases: an unbounded end, an open end and a
 * closed end, where the last two each hold one Formula. It gives them tag-based equality, ordering
 * and hashing, plus per-case helpers for simplifying, substituting and collecting variables.
 * Interval pairs a start bound with an end bound and forwards Simplify, Replace and Variables to
 * both ends, returning a new Interval in each case. IntervalsOverlap first builds the symbolic
 * intersection of two intervals and then evaluates its ends numerically to decide whether it is
 * empty.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Intervals
{
  /// <summary>
  /// The case is told apart by runtime subclass, and several members below map it to a tag: 0 for
  /// Infinite, 1 for OpenBounded and 2 for Closed. Equality, ordering and hashing all check that
  /// tag before they look at any formula. The constructors are internal, so code outside the
  /// assembly gets bounds only through Infinite, NewOpenBounded and NewClosed.
  /// </summary>
  [global::System.Serializable]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
  public abstract class IntervalBound : global::System.IEquatable<global::Intervals.IntervalBound>, global::System.Collections.IStructuralEquatable, global::System.IComparable<global::Intervals.IntervalBound>, global::System.IComparable, global::System.Collections.IStructuralComparable
  {
    /// <summary>
    /// This is the shared unbounded instance that Infinite hands out. Equality is decided by tag,
    /// not by reference, so any _Infinite compares equal to this one.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Intervals.IntervalBound _unique_Infinite = new global::Intervals.IntervalBound._Infinite();

    [global::System.Diagnostics.DebuggerNonUserCode]
    internal IntervalBound()
    {
    }

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    [global::System.Diagnostics.DebuggerNonUserCode]
    public static global::Intervals.IntervalBound Infinite
    {
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
      get
      {
        return global::Intervals.IntervalBound._unique_Infinite;
      }
    }

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    [global::System.Diagnostics.DebuggerNonUserCode]
    public bool IsInfinite
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      get
      {
        // This is a type test, so it is true for every _Infinite and not just the shared instance.
        return this is global::Intervals.IntervalBound._Infinite;
      }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
    public static global::Intervals.IntervalBound NewOpenBounded(global::Formulas.Formula item)
    {
      return new global::Intervals.IntervalBound.OpenBounded(item);
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
    public static global::Intervals.IntervalBound NewClosed(global::Formulas.Formula item)
    {
      return new global::Intervals.IntervalBound.Closed(item);
    }

    public override string ToString()
    {
      // The text depends entirely on FSUtils.ToStr.anyToString; nothing here formats the case or
      // its formula.
      return FSUtils.ToStr.anyToString(this);
    }

    public int CompareTo(global::Intervals.IntervalBound obj)
    {
      // Null sorts before every bound, so this returns 1.
      if (obj == null)
        return 1;
      // Tags fix the order Infinite < OpenBounded < Closed whatever the formulas are. For example,
      // Infinite against Closed gives 0 - 2 = -2, and OpenBounded(x) against Closed(y) gives -1
      // for any x and y.
      int thisTag = this is IntervalBound.Closed ? 2 : (this is IntervalBound.OpenBounded ? 1 : 0);
      int objTag = obj is IntervalBound.Closed ? 2 : (obj is IntervalBound.OpenBounded ? 1 : 0);
      if (thisTag != objTag)
        return thisTag - objTag;
      // Formulas are compared only when both bounds are of the same case, and then the generic
      // comparer decides.
      if (this is IntervalBound.OpenBounded openBounded)
        return openBounded.item.CompareTo(((OpenBounded)obj).item, LanguagePrimitives.GenericComparer);
      if (this is IntervalBound.Closed closed)
        return closed.item.CompareTo(((Closed)obj).item, LanguagePrimitives.GenericComparer);
      // Only two Infinite bounds reach this line, and they are equal.
      return 0;
    }

    public int CompareTo(object obj)
    {
      // A non-null argument that is not an IntervalBound makes the cast throw
      // InvalidCastException. A null argument passes the cast and yields 1.
      return this.CompareTo((global::Intervals.IntervalBound) obj);
    }

    /// <summary>
    /// This follows the same tag-first order as the typed CompareTo, but passes the supplied
    /// comparer down to the formula comparison.
    /// </summary>
    public int CompareTo(object obj, global::System.Collections.IComparer comp)
    {
      global::Intervals.IntervalBound intervalBound = (global::Intervals.IntervalBound) obj;
      if (intervalBound == null)
        return 1;
      int thisTag = this is IntervalBound.Closed ? 2 : (this is IntervalBound.OpenBounded ? 1 : 0);
      int otherTag = intervalBound is IntervalBound.Closed ? 2 : (intervalBound is IntervalBound.OpenBounded ? 1 : 0);
      if (thisTag != otherTag)
        return thisTag - otherTag;
      if (this is IntervalBound.OpenBounded openBounded)
        return openBounded.item.CompareTo(((OpenBounded)intervalBound).item, comp);
      if (this is IntervalBound.Closed closed)
        return closed.item.CompareTo(((Closed)intervalBound).item, comp);
      return 0;
    }

    /// <summary>
    /// Infinite hashes to 0. The other cases mix the formula hash with a per-case seed: seed 1 adds
    /// (1&lt;&lt;6)+(1&gt;&gt;2) = 64 and seed 2 adds 128, each added to the fixed constant. As a
    /// result, an open bound and a closed bound over the same formula usually hash differently.
    /// </summary>
    public int GetHashCode(global::System.Collections.IEqualityComparer comp)
    {
      if (this is IntervalBound.OpenBounded openBounded)
      {
        int seed = 1;
        return -1640531527 + (openBounded.item.GetHashCode(comp) + ((seed << 6) + (seed >> 2)));
      }
      if (this is IntervalBound.Closed closed)
      {
        int seed = 2;
        return -1640531527 + (closed.item.GetHashCode(comp) + ((seed << 6) + (seed >> 2)));
      }
      return 0;
    }

    public sealed override int GetHashCode()
    {
      // The formula hash is taken with LanguagePrimitives.GenericEqualityComparer.
      return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// Unlike CompareTo(object, comp), this uses `as`, so an argument of the wrong type gives false
    /// rather than an exception. The tags must match, and the formulas are then compared with the
    /// supplied comparer.
    /// </summary>
    public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
    {
      global::Intervals.IntervalBound intervalBound = obj as global::Intervals.IntervalBound;
      if (intervalBound == null)
        return false;
      int thisTag = this is IntervalBound.Closed ? 2 : (this is IntervalBound.OpenBounded ? 1 : 0);
      int otherTag = intervalBound is IntervalBound.Closed ? 2 : (intervalBound is IntervalBound.OpenBounded ? 1 : 0);
      if (thisTag != otherTag)
        return false;
      if (this is IntervalBound.OpenBounded openBounded)
        return openBounded.item.Equals(((OpenBounded)intervalBound).item, comp);
      if (this is IntervalBound.Closed closed)
        return closed.item.Equals(((Closed)intervalBound).item, comp);
      return true;
    }

    public FSharpOption<global::Formulas.Formula> Formula
    {
      get
      {
        // Both bounded cases give Some(formula). Infinite gives null, which is the None value of
        // FSharpOption, so callers must test for None before using the value.
        return this is IntervalBound.OpenBounded openBounded ? FSharpOption<global::Formulas.Formula>.Some(openBounded.item) : (!(this is IntervalBound.Closed closed) ? null : FSharpOption<global::Formulas.Formula>.Some(closed.item));
      }
    }

    public FSharpSet<char> Variables
    {
      get
      {
        // Infinite contributes the empty set, which lets Interval.Variables take a union over
        // unbounded ends without a special case.
        return this is IntervalBound.OpenBounded openBounded ? openBounded.item.Variables : (!(this is IntervalBound.Closed closed) ? SetModule.Empty<char>() : closed.item.Variables);
      }
    }

    public global::Intervals.IntervalBoundEnum ToEnum
    {
      get
      {
        // Each case maps to the IntervalBoundEnum member of the same name.
        return !(this is IntervalBound.OpenBounded) ? (!(this is IntervalBound.Closed) ? global::Intervals.IntervalBoundEnum.Infinite : global::Intervals.IntervalBoundEnum.Closed) : global::Intervals.IntervalBoundEnum.OpenBounded;
      }
    }

    /// <summary>
    /// The formula is simplified at level sl and rewrapped in the same case. When Simplify.simplify
    /// returns ValueNone, the bound becomes ValueNone too. Infinite is always ValueSome(Infinite),
    /// so an unbounded end never makes simplification fail.
    /// </summary>
    public FSharpValueOption<global::Intervals.IntervalBound> Simplify(global::Mathematics.SymbolicAlgebra.Simplification.SimplificationLevel sl)
    {
      return this is IntervalBound.OpenBounded openBounded ? ValueOption.Map<global::Formulas.Formula, global::Intervals.IntervalBound>(FSharpFunc<global::Formulas.Formula, global::Intervals.IntervalBound>.FromConverter(global::Intervals.IntervalBound.NewOpenBounded), global::Mathematics.SymbolicAlgebra.Simplification.Simplify.simplify(sl, openBounded.item)) : (this is IntervalBound.Closed closed ? ValueOption.Map<global::Formulas.Formula, global::Intervals.IntervalBound>(FSharpFunc<global::Formulas.Formula, global::Intervals.IntervalBound>.FromConverter(global::Intervals.IntervalBound.NewClosed), global::Mathematics.SymbolicAlgebra.Simplification.Simplify.simplify(sl, closed.item)) : FSharpValueOption<global::Intervals.IntervalBound>.NewValueSome(global::Intervals.IntervalBound.Infinite));
    }

    public global::Intervals.IntervalBound Replace(global::Mathematics.SymbolicAlgebra.Substitution.Substitutions subs)
    {
      // The substitutions are applied inside the formula and the case is kept. Infinite comes back
      // unchanged because it has no formula.
      return this is IntervalBound.OpenBounded openBounded ? global::Intervals.IntervalBound.NewOpenBounded(global::Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, openBounded.item)) : (this is IntervalBound.Closed closed ? global::Intervals.IntervalBound.NewClosed(global::Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, closed.item)) : global::Intervals.IntervalBound.Infinite);
    }

    /// <summary>
    /// This applies the same tag rules as Equals(object, comp), but compares formulas with
    /// Formula's own Equals rather than with a supplied comparer.
    /// </summary>
    public bool Equals(global::Intervals.IntervalBound obj)
    {
      if (obj == null)
        return false;
      int thisTag = this is IntervalBound.Closed ? 2 : (this is IntervalBound.OpenBounded ? 1 : 0);
      int objTag = obj is IntervalBound.Closed ? 2 : (obj is IntervalBound.OpenBounded ? 1 : 0);
      if (thisTag != objTag)
        return false;
      if (this is IntervalBound.OpenBounded openBounded)
        return openBounded.item.Equals(((IntervalBound.OpenBounded) obj).item);
      if (this is IntervalBound.Closed closed)
        return closed.item.Equals(((IntervalBound.Closed) obj).item);
      return true;
    }

    public sealed override bool Equals(object obj)
    {
      // The type test comes before the cast, so null or any other type gives false.
      return obj is global::Intervals.IntervalBound && this.Equals((global::Intervals.IntervalBound) obj);
    }

    [global::System.Serializable]
    [global::System.Runtime.CompilerServices.SpecialName]
    [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    internal class _Infinite : global::Intervals.IntervalBound
    {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal _Infinite()
      {
      }
    }

    [global::System.Serializable]
    [global::System.Runtime.CompilerServices.SpecialName]
    [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class OpenBounded : global::Intervals.IntervalBound
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly global::Formulas.Formula item;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal OpenBounded(global::Formulas.Formula item)
      {
        this.item = item;
      }

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
      [global::System.Diagnostics.DebuggerNonUserCode]
      public global::Formulas.Formula Item
      {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get
        {
          return this.item;
        }
      }
    }

    [global::System.Serializable]
    [global::System.Runtime.CompilerServices.SpecialName]
    [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class Closed : global::Intervals.IntervalBound
    {
      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly global::Formulas.Formula item;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal Closed(global::Formulas.Formula item)
      {
        this.item = item;
      }

      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
      [global::System.Diagnostics.DebuggerNonUserCode]
      public global::Formulas.Formula Item
      {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get
        {
          return this.item;
        }
      }
    }
  }

  [global::System.Serializable]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  public partial class Interval
  {
    /// <summary>
    /// This is the lower end. Infinite here means there is no lower limit; TeX renders it as
    /// -\infty, or leaves it out in inequality form.
    /// </summary>
    internal global::Intervals.IntervalBound startBound;
    /// <summary>
    /// This is the upper end. Infinite here means there is no upper limit, rendered as \infty or
    /// left out.
    /// </summary>
    internal global::Intervals.IntervalBound endBound;

    public FSharpSet<char> Variables
    {
      get
      {
        // This is the set union of the variable characters in both ends; an unbounded end adds
        // none.
        return this.startBound.Variables + this.endBound.Variables;
      }
    }

    public string TeX(global::Intervals.RangeDisplayType rdt)
    {
      // Inequality form is used only when rdt is RangeDisplayType.Inequality, whose character
      // names the variable. Any other rdt value falls through to bracket notation.
      if (rdt is RangeDisplayType.Inequality)
      {
        RangeDisplayType.Inequality inequality = (RangeDisplayType.Inequality) rdt;
        char var = inequality._var;
        // The case where both ends are unbounded is handled first. Without it, the general path
        // would produce a bare "$x$" for variable x.
        if (this.startBound.Equals(IntervalBound.Infinite, LanguagePrimitives.GenericEqualityComparer) && this.endBound.Equals(IntervalBound.Infinite, LanguagePrimitives.GenericEqualityComparer))
          return "any $" + var.ToString() + "$";
        string str1;
        // Each bounded side contributes its rendered formula and a relation, while an unbounded
        // side contributes nothing. For example, a closed start rendered as 1, an open end
        // rendered as 5 and variable x give "$1 \leq x < 5$".
        switch (this.startBound)
        {
          case IntervalBound.Closed _:
            IntervalBound.Closed closed1 = (IntervalBound.Closed) this.startBound;
            str1 = global::TeX.Display.formulaDefault.Invoke(closed1.item) + " \\leq ";
            break;
          case IntervalBound._Infinite _:
            str1 = "";
            break;
          // Closed and Infinite are matched above, so the default branch is the open case; the
          // cast relies on that.
          default:
            IntervalBound.OpenBounded openBounded1 = (IntervalBound.OpenBounded) this.startBound;
            str1 = global::TeX.Display.formulaDefault.Invoke(openBounded1.item) + " < ";
            break;
        }
        string str2 = str1;
        string str3;
        switch (this.endBound)
        {
          case IntervalBound.Closed _:
            IntervalBound.Closed closed2 = (IntervalBound.Closed) this.endBound;
            str3 = " \\leq " + global::TeX.Display.formulaDefault.Invoke(closed2.item);
            break;
          case IntervalBound._Infinite _:
            str3 = "";
            break;
          default:
            IntervalBound.OpenBounded openBounded2 = (IntervalBound.OpenBounded) this.endBound;
            str3 = " < " + global::TeX.Display.formulaDefault.Invoke(openBounded2.item);
            break;
        }
        string str4 = str3;
        // An unbounded start with a closed end rendered as 3 gives "$x \leq 3$", because str2 is
        // empty.
        return $"${str2}{var.ToString()}{str4}$";
      }
      // In bracket notation an open end takes a parenthesis and a closed end takes a square
      // bracket. An unbounded end always takes a parenthesis together with the infinity symbol.
      string str5;
      switch (this.startBound)
      {
        case IntervalBound.OpenBounded _:
          IntervalBound.OpenBounded openBounded3 = (IntervalBound.OpenBounded) this.startBound;
          str5 = $"({(global::TeX.Display.formulaDefault.Invoke(openBounded3.item))}";
          break;
        case IntervalBound.Closed _:
          IntervalBound.Closed closed = (IntervalBound.Closed) this.startBound;
          str5 = $"[{(global::TeX.Display.formulaDefault.Invoke(closed.item))}";
          break;
        // Here the default branch is the unbounded case, because the other two cases are matched
        // above. For example, an open start rendered as 0 with an unbounded end gives "$(0,
        // \infty)$".
        default:
          str5 = "(-\\infty";
          break;
      }
      string str6 = str5;
      string str7;
      switch (this.endBound)
      {
        case IntervalBound.OpenBounded _:
          IntervalBound.OpenBounded openBounded4 = (IntervalBound.OpenBounded) this.endBound;
          str7 = $"{(global::TeX.Display.formulaDefault.Invoke(openBounded4.item))})";
          break;
        case IntervalBound.Closed _:
          IntervalBound.Closed closed = (IntervalBound.Closed) this.endBound;
          str7 = $"{(global::TeX.Display.formulaDefault.Invoke(closed.item))}]";
          break;
        default:
          str7 = "\\infty)";
          break;
      }
      string str8 = str7;
      return $"${str6}, {str8}$";
    }

    public FSharpValueOption<global::Intervals.Interval> Simplify(global::Mathematics.SymbolicAlgebra.Simplification.SimplificationLevel sl)
    {
      FSharpValueOption<global::Intervals.IntervalBound> fsharpValueOption1 = this.startBound.Simplify(sl);
      FSharpValueOption<global::Intervals.IntervalBound> fsharpValueOption2 = this.endBound.Simplify(sl);
      // Tag 1 is ValueSome. If either end fails to simplify, the whole result is ValueNone, never
      // an interval with only one end simplified.
      return fsharpValueOption1.Tag == 1 && fsharpValueOption2.Tag == 1 ? FSharpValueOption<global::Intervals.Interval>.NewValueSome(new global::Intervals.Interval(fsharpValueOption1.Item, fsharpValueOption2.Item)) : FSharpValueOption<global::Intervals.Interval>.ValueNone;
    }

    public global::Intervals.Interval Replace(global::Mathematics.SymbolicAlgebra.Substitution.Substitutions subs)
    {
      // A new interval is built from the substituted ends, and this one is left as it was.
      return new global::Intervals.Interval(this.startBound.Replace(subs), this.endBound.Replace(subs));
    }

    /// <summary>
    /// The intersection start is the later of the two starts and the intersection end is the
    /// earlier of the two ends. The intervals overlap when that intersection is not empty. The ends
    /// stay symbolic until the final test, which needs numbers only for bounded ends.
    /// </summary>
    public static bool IntervalsOverlap(global::Intervals.Interval i1, global::Intervals.Interval i2)
    {
      IntervalBound startBound1 = i1.startBound;
      IntervalBound startBound2 = i2.startBound;
      // intervalBound1 receives the intersection start.
      IntervalBound intervalBound1;
      switch (startBound1)
      {
        case IntervalBound.Closed _:
          IntervalBound.Closed closed1 = (IntervalBound.Closed) startBound1;
          switch (startBound2)
          {
            case IntervalBound.Closed _:
              IntervalBound.Closed closed2 = (IntervalBound.Closed) startBound2;
              // When both starts are closed, the result stays closed over a symbolic Max of both
              // formulas, which is evaluated only in the final test.
              intervalBound1 = IntervalBound.NewClosed(global::Formulas.Formula.NewF2(global::Mathematics.Results.Bivariate.Max, closed1.item, closed2.item));
              break;
            case IntervalBound.OpenBounded _:
              IntervalBound.OpenBounded openBounded = (IntervalBound.OpenBounded) startBound2;
              // A mixed pair is chosen by the generic structural order on Formula, not by numeric
              // value. On a tie the open start is kept.
              intervalBound1 = !LanguagePrimitives.HashCompare.GenericLessThanIntrinsic<global::Formulas.Formula>(openBounded.item, closed1.item) ? IntervalBound.NewOpenBounded(openBounded.item) : IntervalBound.NewClosed(closed1.item);
              break;
            default:
              // startBound2 is unbounded here, so the bounded start1 is the later start.
              intervalBound1 = startBound1;
              break;
          }
          break;
        case IntervalBound.OpenBounded _:
          IntervalBound.OpenBounded openBounded1 = (IntervalBound.OpenBounded) startBound1;
          switch (startBound2)
          {
            case IntervalBound.OpenBounded _:
              IntervalBound.OpenBounded openBounded2 = (IntervalBound.OpenBounded) startBound2;
              // Two open starts give an open start over Max of both formulas.
              intervalBound1 = IntervalBound.NewOpenBounded(global::Formulas.Formula.NewF2(global::Mathematics.Results.Bivariate.Max, openBounded1.item, openBounded2.item));
              break;
            case IntervalBound.Closed _:
              IntervalBound.Closed closed = (IntervalBound.Closed) startBound2;
              intervalBound1 = !LanguagePrimitives.HashCompare.GenericLessThanIntrinsic<global::Formulas.Formula>(openBounded1.item, closed.item) ? IntervalBound.NewOpenBounded(openBounded1.item) : IntervalBound.NewClosed(closed.item);
              break;
            default:
              intervalBound1 = startBound1;
              break;
          }
          break;
        default:
          // When start1 is unbounded, start2 is taken whatever its case, including a second
          // unbounded start.
          intervalBound1 = startBound2;
          break;
      }
      IntervalBound endBound1 = i1.endBound;
      IntervalBound endBound2 = i2.endBound;
      // intervalBound3 receives the intersection end. It mirrors the start logic, using Min in
      // place of Max.
      IntervalBound intervalBound3;
      switch (endBound1)
      {
        case IntervalBound.Closed _:
          IntervalBound.Closed closed3 = (IntervalBound.Closed) endBound1;
          switch (endBound2)
          {
            case IntervalBound.Closed _:
              IntervalBound.Closed closed4 = (IntervalBound.Closed) endBound2;
              intervalBound3 = IntervalBound.NewClosed(global::Formulas.Formula.NewF2(global::Mathematics.Results.Bivariate.Min, closed3.item, closed4.item));
              break;
            case IntervalBound.OpenBounded _:
              IntervalBound.OpenBounded openBounded = (IntervalBound.OpenBounded) endBound2;
              // A closed end is kept only when its formula is strictly less than the open one
              // under the generic order, so on a tie the open end is kept.
              intervalBound3 = !LanguagePrimitives.HashCompare.GenericLessThanIntrinsic<global::Formulas.Formula>(closed3.item, openBounded.item) ? IntervalBound.NewOpenBounded(openBounded.item) : IntervalBound.NewClosed(closed3.item);
              break;
            default:
              intervalBound3 = endBound1;
              break;
          }
          break;
        case IntervalBound.OpenBounded _:
          IntervalBound.OpenBounded openBounded1 = (IntervalBound.OpenBounded) endBound1;
          switch (endBound2)
          {
            case IntervalBound.OpenBounded _:
              IntervalBound.OpenBounded openBounded2 = (IntervalBound.OpenBounded) endBound2;
              // Two open ends give an open end over Min of both formulas.
              intervalBound3 = IntervalBound.NewOpenBounded(global::Formulas.Formula.NewF2(global::Mathematics.Results.Bivariate.Min, openBounded1.item, openBounded2.item));
              break;
            case IntervalBound.Closed _:
              IntervalBound.Closed closed = (IntervalBound.Closed) endBound2;
              // Keeps the open end unless the closed formula is strictly less under the generic
              // order, so on a tie the open end wins, as in the case above.
              intervalBound3 = !LanguagePrimitives.HashCompare.GenericLessThanIntrinsic<global::Formulas.Formula>(closed.item, openBounded1.item) ? IntervalBound.NewOpenBounded(openBounded1.item) : IntervalBound.NewClosed(closed.item);
              break;
            default:
              intervalBound3 = endBound1;
              break;
          }
          break;
        default:
          // When end1 is unbounded, end2 is taken whatever its case.
          intervalBound3 = endBound2;
          break;
      }

      // This is true only when both formulas evaluate to doubles through tryToFl and lower < upper
      // holds. If either formula cannot be evaluated, the result is false.
      bool StrictlyBefore(global::Formulas.Formula lower, global::Formulas.Formula upper)
      {
        FSharpValueOption<double> lowerValue = global::Mathematics.SymbolicAlgebra.Evaluation.Formula.tryToFl(lower);
        FSharpValueOption<double> upperValue = global::Mathematics.SymbolicAlgebra.Evaluation.Formula.tryToFl(upper);
        return lowerValue.Tag == 1 && upperValue.Tag == 1 && lowerValue.Item < upperValue.Item;
      }

      // With both ends closed, equal values still count as overlap, so a single point meets. For
      // example, [1,5] and [3,8] give Closed(Max(1,3)) and Closed(Min(5,8)); if these evaluate to
      // 3 and 5, then 3 <= 5 and the result is true.
      if (intervalBound1 is IntervalBound.Closed closedStart)
      {
        if (intervalBound3 is IntervalBound.Closed closedEnd)
        {
          FSharpValueOption<double> startValue = global::Mathematics.SymbolicAlgebra.Evaluation.Formula.tryToFl(closedStart.item);
          FSharpValueOption<double> endValue = global::Mathematics.SymbolicAlgebra.Evaluation.Formula.tryToFl(closedEnd.item);
          // If either end does not evaluate to a number, the result is false.
          return startValue.Tag == 1 && endValue.Tag == 1 && startValue.Item <= endValue.Item;
        }
        if (intervalBound3 is IntervalBound.OpenBounded openEnd)
          return StrictlyBefore(closedStart.item, openEnd.item);
        // A closed start with an unbounded end counts as overlap without the start being
        // evaluated.
        return true;
      }
      if (intervalBound1 is IntervalBound.OpenBounded openStart)
      {
        // Any open end at the intersection start demands a strict gap, so (3,5] and [1,3] do not
        // overlap when both threes evaluate equal.
        if (intervalBound3 is IntervalBound.OpenBounded openEndOfOpen)
          return StrictlyBefore(openStart.item, openEndOfOpen.item);
        if (intervalBound3 is IntervalBound.Closed closedEndOfOpen)
          return StrictlyBefore(openStart.item, closedEndOfOpen.item);
        // An open start with an unbounded end counts as overlap.
        return true;
      }
      // An unbounded intersection start always counts as overlap, whatever the end is and whether
      // or not its formula can be evaluated.
      return true;
    }
  }
}
