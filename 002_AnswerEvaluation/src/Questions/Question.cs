/*
 * Defines two types used when evaluating answers: Score, a pair of marks earned and marks
 * available that can be added, scaled, ordered and shown as a fraction or percentage, and
 * QPAnsError, a closed set of four answer errors that each supply a short title and a user-facing
 * message. Both types implement equality, hashing and ordering explicitly through the F#
 * LanguagePrimitives comparers, working field by field or case by case. Score orders by marks
 * first and uses marksAvailable only to break ties. QPAnsError orders first by case tag and then
 * by the data the case carries.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;

namespace Questions {
  [System.Serializable]
  [Microsoft.FSharp.Core.StructAttribute()]
  [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  public struct Score : System.IEquatable<Score>, System.Collections.IStructuralEquatable, System.IComparable<Score>, System.IComparable, System.Collections.IStructuralComparable {
    /// <summary>
    /// Nothing here keeps marks within marksAvailable or either value nonnegative; PercentageStr is
    /// the only member that checks marksAvailable.
    /// </summary>
    internal Double marks; internal Double marksAvailable;
    /// <summary>
    /// The ordering is by raw marks, not by ratio, so 3/10 sorts before 4/5 even though its
    /// percentage is lower. Comparing 4/5 with 4/10 ties on marks, so the second field decides and
    /// the result is 1.
    /// </summary>
    public int CompareTo(Score obj) {
      IComparer comparer = LanguagePrimitives.GenericComparer;
      double m = marks;
      double n = obj.marks;
      int cc;
      if (m < n) {
        cc = -1;
      }
      else if (m > n) {
        cc = 1;
      }
      else if (m == n) {
        cc = 0;
      }
      else {
        // Reached only when none of <, > or == holds, which means at least one value is NaN; the
        // F# generic comparer then decides.
        cc = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comparer, m, n);
      }
      if (cc != 0) {
        return cc;
      }
      comparer = LanguagePrimitives.GenericComparer;
      m = marksAvailable;
      n = obj.marksAvailable;
      if (m < n) {
        return -1;
      }
      if (m > n) {
        return 1;
      }
      if (m == n) {
        return 0;
      }
      return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comparer, m, n);
    }
    public int CompareTo(object obj) {
      return CompareTo((Score)obj);
    }
    /// <summary>
    /// Uses the same field order as CompareTo(Score), but the NaN case goes to the caller's
    /// comparer. The cast throws if obj is not a Score, including when it is null.
    /// </summary>
    public int CompareTo(object obj, System.Collections.IComparer comp) {
      Score other = (Score)obj;
      double m = marks;
      double n = other.marks;
      int cc;
      if (m < n) {
        cc = -1;
      }
      else if (m > n) {
        cc = 1;
      }
      else if (m == n) {
        cc = 0;
      }
      else {
        cc = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, m, n);
      }
      if (cc != 0) {
        return cc;
      }
      m = marksAvailable;
      n = other.marksAvailable;
      if (m < n) {
        return -1;
      }
      if (m > n) {
        return 1;
      }
      if (m == n) {
        return 0;
      }
      return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, m, n);
    }
    public int GetHashCode(System.Collections.IEqualityComparer comp) {
      int res = 0;
      // Hashes marksAvailable first and then folds in marks. Because res starts at 0, the first
      // step reduces to -1640531527 plus the hash of marksAvailable. The second step adds the hash
      // of marks and the shifted first result.
      res = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, marksAvailable) + ((res << 6) + (res >> 2)));
      res = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, marks) + ((res << 6) + (res >> 2)));
      return res;
    }
    public override int GetHashCode() {
      return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }
    public bool Equals(object obj, System.Collections.IEqualityComparer comp) {
      if (!(obj is Score)) {
        return false;
      }
      Score other = (Score)obj;
      // Plain == is used here, so two Scores holding NaN are unequal under this overload, while
      // Equals(Score) treats them as equal.
      return marks == other.marks && marksAvailable == other.marksAvailable;
    }
    public Score(double marks, double marksAvailable) {
      this.marks = marks; this.marksAvailable = marksAvailable;
    }
    public double Marks { get {
      return marks;
    } }
    public double MarksAvailable { get {
      return marksAvailable;
    } }
    public static Score operator +(Score a, Score b) {
      // Adds component-wise, so 3/5 + 2/5 gives 5/10. This makes the sum of several question
      // scores a total over all their available marks.
      return new Score(a.marks + b.marks, a.marksAvailable + b.marksAvailable);
    }
    public static Score operator *(double a, Score s) {
      // Scales both fields, which keeps the ratio. For example, 0.5 * 4/10 gives 2/5.
      return new Score(a * s.marks, a * s.marksAvailable);
    }
    public override string ToString() {
      // Rounds to two decimals only for display. For example, marks 1.3333 and available 2 print
      // as 1.33/2.
      double item = Math.Round(marks, 2);
      double item_1 = Math.Round(marksAvailable, 2);
      return String.Format("{0}/{1}", item, item_1);
    }
    public string PercentageStr { get {
      // Divides only when marksAvailable is positive. A zero, negative or NaN denominator formats
      // 0.0 instead, so 0/0 shows the same as 0/5, while 3/4 passes 0.75.
      if (marksAvailable > 0) {
        var p = marks / marksAvailable;
        return FSUtils.StringFunctions.formatPercentage(p);
      }
      return FSUtils.StringFunctions.formatPercentage(0.0);
    } }
    public bool Equals(Score obj) {
      double a = marks;
      double b = obj.marks;
      // Two NaN values count as equal here, which keeps a NaN-holding Score equal to itself.
      bool marksEqual = a == b || (double.IsNaN(a) && double.IsNaN(b));
      if (!marksEqual) {
        return false;
      }
      a = marksAvailable;
      b = obj.marksAvailable;
      return a == b || (double.IsNaN(a) && double.IsNaN(b));
    }
    public override bool Equals(object obj) {
      if (!(obj is Score)) {
        return false;
      }
      return Equals((Score)obj);
    }
  }
}

namespace Questions {
  /// <summary>
  /// Union of four answer errors distinguished by _tag. Empty is 0 and CouldNotParse is 1, and
  /// neither carries data. NamedVarCondError is 2 and carries a Questions.NamedVarCondError.
  /// IntervalsOverlap is 3 and carries a RangeDisplayType. Callers build values through the static
  /// properties and New* methods, because the constructors are internal.
  /// </summary>
  [System.Serializable]
  [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
  [Microsoft.FSharp.Core.RequireQualifiedAccessAttribute()]
  [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
  public class QPAnsError : System.IEquatable<QPAnsError>, System.Collections.IStructuralEquatable, System.IComparable<QPAnsError>, System.IComparable, System.Collections.IStructuralComparable {
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly int _tag;
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly QPAnsError _unique_Empty = new QPAnsError(0);
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal QPAnsError(int _tag) {
      this._tag = _tag;
    }
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static QPAnsError Empty { [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)] get {
      return _unique_Empty;
    } }
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly QPAnsError _unique_CouldNotParse = new QPAnsError(1);
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static QPAnsError CouldNotParse { [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)] get {
      return _unique_CouldNotParse;
    } }
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
    public static QPAnsError NewNamedVarCondError(Questions.NamedVarCondError item) {
      return new QPAnsError.NamedVarCondError(item);
    }
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 3)]
    public static QPAnsError NewIntervalsOverlap(Intervals.RangeDisplayType _displayType) {
      return new QPAnsError.IntervalsOverlap(_displayType);
    }
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    public int Tag { [System.Diagnostics.DebuggerNonUserCodeAttribute()] get {
      return this._tag;
    } }
    public override string ToString() {
      // Uses F# "%A"-style printing (FSUtils.ToStr.anyToString), so the output shows the case name and its data.
      return FSUtils.ToStr.anyToString(this);
    }
    [System.Serializable]
    [System.Runtime.CompilerServices.SpecialName]
    public class NamedVarCondError : QPAnsError {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly Questions.NamedVarCondError item;
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal NamedVarCondError(Questions.NamedVarCondError item) : base(2) {
        this.item = item;
      }
    }
    [System.Serializable]
    [System.Runtime.CompilerServices.SpecialName]
    public class IntervalsOverlap : QPAnsError {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly Intervals.RangeDisplayType _displayType;
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      internal IntervalsOverlap(Intervals.RangeDisplayType _displayType) : base(3) {
        this._displayType = _displayType;
      }
    }
    public int CompareTo(QPAnsError obj) {
      // A non-null error always sorts after null.
      if (obj == null) {
        return 1;
      }
      if (_tag != obj._tag) {
        // Different cases order by tag difference, so Empty compared with IntervalsOverlap gives 0
        // - 3 = -3. The sign is what matters, not the size.
        return _tag - obj._tag;
      }
      switch (Tag) {
        case 2: {
          var item1 = ((QPAnsError.NamedVarCondError)this).item;
          var item2 = ((QPAnsError.NamedVarCondError)obj).item;
          // Same case with data: the result is delegated to the payload's structural comparison.
          // Empty and CouldNotParse fall to the default and compare equal to their own case.
          return item1.CompareTo(item2, LanguagePrimitives.GenericComparer);
        }
        case 3: {
          var disp1 = ((QPAnsError.IntervalsOverlap)this)._displayType;
          var disp2 = ((QPAnsError.IntervalsOverlap)obj)._displayType;
          return disp1.CompareTo(disp2, LanguagePrimitives.GenericComparer);
        }
        default:
          return 0;
      }
    }
    public int CompareTo(object obj) {
      return CompareTo((QPAnsError)obj);
    }
    public int CompareTo(object obj, System.Collections.IComparer comp) {
      // A null obj passes the cast and returns 1, but an object of another type makes the cast
      // throw.
      QPAnsError other = (QPAnsError)obj;
      if (other == null) {
        return 1;
      }
      if (_tag != other._tag) {
        return _tag - other._tag;
      }
      switch (Tag) {
        case 2: {
          var item1 = ((QPAnsError.NamedVarCondError)this).item;
          var item2 = ((QPAnsError.NamedVarCondError)other).item;
          return item1.CompareTo(item2, comp);
        }
        case 3: {
          var disp1 = ((QPAnsError.IntervalsOverlap)this)._displayType;
          var disp2 = ((QPAnsError.IntervalsOverlap)other)._displayType;
          return disp1.CompareTo(disp2, comp);
        }
        default:
          return 0;
      }
    }
    public int GetHashCode(System.Collections.IEqualityComparer comp) {
      int res;
      switch (Tag) {
        case 2: {
          var item = ((QPAnsError.NamedVarCondError)this).item;
          res = 2;
          // The tag seeds the hash so that cases with equal payload hashes still differ. For tag
          // 2, (2 << 6) + (2 >> 2) = 128, so the result is -1640531527 + item hash + 128.
          res = -1640531527 + (item.GetHashCode(comp) + ((res << 6) + (res >> 2)));
          return res;
        }
        case 3: {
          var displayType = ((QPAnsError.IntervalsOverlap)this)._displayType;
          res = 3;
          res = -1640531527 + (displayType.GetHashCode(comp) + ((res << 6) + (res >> 2)));
          return res;
        }
        default:
          // Data-free cases hash to their tag alone, 0 or 1.
          return _tag;
      }
    }
    public sealed override int GetHashCode() {
      return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }
    public bool Equals(object obj, System.Collections.IEqualityComparer comp) {
      QPAnsError other = obj as QPAnsError;
      // The tags must match before the payloads are compared, so Empty never equals CouldNotParse,
      // and an object of another type is never equal.
      if (other == null || _tag != other._tag) {
        return false;
      }
      switch (Tag) {
        case 2: {
          var item1 = ((QPAnsError.NamedVarCondError)this).item;
          var item2 = ((QPAnsError.NamedVarCondError)other).item;
          return item1.Equals(item2, comp);
        }
        case 3: {
          var disp1 = ((QPAnsError.IntervalsOverlap)this)._displayType;
          var disp2 = ((QPAnsError.IntervalsOverlap)other)._displayType;
          return disp1.Equals(disp2, comp);
        }
        default:
          return true;
      }
    }
    public string Title { get {
      var this_ = this;
      var tag1 = this_.Tag;
      string res;
      switch (tag1) {
        case 0:
          res = "Empty";
          break;
        case 1:
          res = "Invalid";
          break;
        case 2:
          // The title for tag 2 comes from the wrapped error rather than from a fixed string.
          res = ((QPAnsError.NamedVarCondError)this_).item.Title;
          break;
        default: {
          // The default branch serves IntervalsOverlap and casts to that subclass.
          var displayType = ((QPAnsError.IntervalsOverlap)this_)._displayType;
          var matchValue = displayType;
          // Inequality displays get wording about overlap, and every other display type gets
          // wording about disjoint intervals.
          if (matchValue.IsInequality) {
            res = "Inequalities overlap";
          }
          else {
            res = "Intervals are not disjoint";
          }
          break;
        }
      }
      return res;
    } }
    public string Message { get {
      var this_ = this;
      var tag1 = this_.Tag;
      string res;
      switch (tag1) {
        case 0:
          res = "Your answer is empty. Please correct and try again.";
          break;
        case 1:
          res = "Your answer has invalid syntax. Please correct and try again.";
          break;
        case 2:
          // As with Title, the message for tag 2 is taken from the wrapped error.
          res = ((QPAnsError.NamedVarCondError)this_).item.Message;
          break;
        default: {
          // Picks the message wording the same way Title does, by IsInequality, so the title and
          // the message always describe the same kind of range.
          var displayType = ((QPAnsError.IntervalsOverlap)this_)._displayType;
          var matchValue = displayType;
          if (matchValue.IsInequality) {
            res = "Please make sure the inequalities do not overlap, and try again.";
          }
          else {
            res = "Please make sure the intervals are disjoint, and try again.";
          }
          break;
        }
      }
      return res;
    } }
    public bool Equals(QPAnsError obj) {
      if (obj == null || _tag != obj._tag) {
        return false;
      }
      switch (Tag) {
        case 2: {
          var item1 = ((QPAnsError.NamedVarCondError)this).item;
          var item2 = ((QPAnsError.NamedVarCondError)obj).item;
          // Compares payloads with their own Equals, without a comparer. The comparer-taking
          // overload above passes comp through instead.
          return item1.Equals(item2);
        }
        case 3: {
          var disp1 = ((QPAnsError.IntervalsOverlap)this)._displayType;
          var disp2 = ((QPAnsError.IntervalsOverlap)obj)._displayType;
          return disp1.Equals(disp2);
        }
        default:
          return true;
      }
    }
    public sealed override bool Equals(object obj) {
      QPAnsError other = obj as QPAnsError;
      // Any object that is not a QPAnsError, including null, is unequal.
      if (other != null) {
        return Equals(other);
      }
      return false;
    }
  }
}
