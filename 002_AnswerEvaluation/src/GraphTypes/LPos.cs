/*
 * Models a closed set of positions as a tagged union. Start, End, Left, Right, Above and Below are
 * shared instances with tags 0 to 5, and AtAngle (tag 6) carries a double angle. Every equality,
 * hashing and ordering member first compares the integer tag and only looks at the angle when both
 * values are AtAngle. The pattern matches F# union types and uses F# core helpers for printing,
 * hashing and comparison.
 */
namespace GraphTypes {
  [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
  [System.Serializable]
  [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
  [Microsoft.FSharp.Core.RequireQualifiedAccess]
  [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
  public class LPos : System.IEquatable<LPos>, System.Collections.IStructuralEquatable, System.IComparable<LPos>, System.IComparable, System.Collections.IStructuralComparable {
    /// <summary>
    /// Holds the case number, 0 to 5 for the plain cases and 6 for AtAngle. Tag exposes it, and the
    /// comparison and hashing methods branch on it, so the numbering must stay in step with the
    /// CompilationMapping indices on each case.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly int _tag;

    /// <summary>
    /// Each plain case has exactly one instance, created once here. The Start…Below properties
    /// return these instances, so repeated reads yield the same object.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly GraphTypes.LPos _unique_Start = new GraphTypes.LPos(0);

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly GraphTypes.LPos _unique_End = new GraphTypes.LPos(1);

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly GraphTypes.LPos _unique_Left = new GraphTypes.LPos(2);

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly GraphTypes.LPos _unique_Right = new GraphTypes.LPos(3);

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly GraphTypes.LPos _unique_Above = new GraphTypes.LPos(4);

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly GraphTypes.LPos _unique_Below = new GraphTypes.LPos(5);

    [System.Diagnostics.DebuggerNonUserCode]
    internal LPos(int _tag) {
      this._tag = _tag;
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public static GraphTypes.LPos Start {
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
      get {
        return _unique_Start;
      }
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public static GraphTypes.LPos End {
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
      get {
        return _unique_End;
      }
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public static GraphTypes.LPos Left {
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
      get {
        return _unique_Left;
      }
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public static GraphTypes.LPos Right {
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 3)]
      get {
        return _unique_Right;
      }
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public static GraphTypes.LPos Above {
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 4)]
      get {
        return _unique_Above;
      }
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public static GraphTypes.LPos Below {
      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 5)]
      get {
        return _unique_Below;
      }
    }

    [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 6)]
    public static GraphTypes.LPos NewAtAngle(double _θ) {
      return new GraphTypes.LPos.AtAngle(_θ);
    }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public int Tag {
      [System.Diagnostics.DebuggerNonUserCode]
      get {
        return _tag;
      }
    }

    public override string ToString() {
      // Uses F# "%A"-style printing (FSUtils.ToStr.anyToString), so the text shows the case name and, for AtAngle, its
      // angle.
      return FSUtils.ToStr.anyToString(this);
    }

    /// <summary>
    /// Orders null before any value. Different cases order by tag difference, not by ±1. For
    /// example, Start (0) against Below (5) returns -5, so callers should test only the sign. Two
    /// equal plain cases return 0, and two AtAngle values fall through to the angle comparison.
    /// </summary>
    public int CompareTo(GraphTypes.LPos obj) {
      if (this != null) {
        if (obj != null) {
          int thisTag = this._tag;
          int otherTag = obj._tag;
          if (thisTag == otherTag) {
            int tag = this.Tag;
            if (tag == 6) {
              System.Collections.IComparer genericComparer = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
              GraphTypes.LPos.AtAngle thisCase = (GraphTypes.LPos.AtAngle)(object)this;
              GraphTypes.LPos.AtAngle otherCase = (GraphTypes.LPos.AtAngle)(object)obj;
              double thisAngle = thisCase._θ;
              double otherAngle = otherCase._θ;
              if (thisAngle < otherAngle) {
                return -1;
              }
              if (thisAngle > otherAngle) {
                return 1;
              }
              // This step is reached only when neither `<` nor `>` held, meaning the angles are
              // equal or at least one is NaN. A NaN sorts below every number, and two NaNs compare
              // as 0. For example, NaN against 1.0 gives -1, and 1.0 against NaN gives 1.
              if (System.Double.IsNaN(thisAngle)) {
                return System.Double.IsNaN(otherAngle) ? 0 : -1;
              }
              if (System.Double.IsNaN(otherAngle)) {
                return 1;
              }
              // This line is reached only for two equal non-NaN angles. The F# generic comparer
              // then yields the final result.
              return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(genericComparer, thisAngle, otherAngle);
            }
            return 0;
          }
          int leftTag = thisTag;
          int rightTag = otherTag;
          return leftTag - rightTag;
        }
        return 1;
      }
      if (obj != null) {
        return -1;
      }
      return 0;
    }

    /// <summary>
    /// The explicit cast passes null through unchanged but throws InvalidCastException for any
    /// non-LPos object. The ordering is then the same as the typed overload.
    /// </summary>
    public int CompareTo(object obj) {
      return this.CompareTo((GraphTypes.LPos)obj);
    }

    /// <summary>
    /// Casts obj to LPos, which throws for a non-LPos, and applies the same tag-then-angle
    /// ordering, including the NaN rules, as CompareTo(LPos).
    /// </summary>
    public int CompareTo(object obj, System.Collections.IComparer comp) {
      GraphTypes.LPos lpos = (GraphTypes.LPos)obj;
      if (this != null) {
        if ((GraphTypes.LPos)obj != null) {
          int thisTag = this._tag;
          int otherTag = lpos._tag;
          if (thisTag == otherTag) {
            int tag = this.Tag;
            if (tag == 6) {
              System.Collections.IComparer genericComparer = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
              GraphTypes.LPos.AtAngle thisCase = (GraphTypes.LPos.AtAngle)(object)this;
              GraphTypes.LPos.AtAngle otherCase = (GraphTypes.LPos.AtAngle)(object)lpos;
              double thisAngle = thisCase._θ;
              double otherAngle = otherCase._θ;
              if (thisAngle < otherAngle) {
                return -1;
              }
              if (thisAngle > otherAngle) {
                return 1;
              }
              if (System.Double.IsNaN(thisAngle)) {
                return System.Double.IsNaN(otherAngle) ? 0 : -1;
              }
              if (System.Double.IsNaN(otherAngle)) {
                return 1;
              }
              return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(genericComparer, thisAngle, otherAngle);
            }
            return 0;
          }
          int leftTag = thisTag;
          int rightTag = otherTag;
          return leftTag - rightTag;
        }
        return 1;
      }
      if ((GraphTypes.LPos)obj != null) {
        return -1;
      }
      return 0;
    }

    /// <summary>
    /// Plain cases hash to their tag, 0 to 5. AtAngle mixes tag 6 with the angle's hash: 6 &lt;&lt;
    /// 6 = 384 and 6 &gt;&gt; 2 = 1, so the result is -1640531527 + hash(angle) + 385. The wrapping
    /// int addition is unchecked by default.
    /// </summary>
    public int GetHashCode(System.Collections.IEqualityComparer comp) {
      if (this != null) {
        int hash = 0;
        int tag = this.Tag;
        if (tag == 6) {
          GraphTypes.LPos.AtAngle thisCase = (GraphTypes.LPos.AtAngle)(object)this;
          hash = 6;
          System.Collections.IEqualityComparer comparer = comp;
          double angle = thisCase._θ;
          int angleHash = -1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comparer, angle);
          int shiftedLeft = hash << 6;
          int shiftedRight = hash >> 2;
          return angleHash + (shiftedLeft + shiftedRight);
        }
        return this._tag;
      }
      return 0;
    }

    /// <summary>
    /// Delegates to the comparer overload using F#'s GenericEqualityComparer, so hashing agrees
    /// with Equals for plain cases and ordinary angles.
    /// </summary>
    public sealed override int GetHashCode() {
      return this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// Returns false when obj is null or not an LPos. AtAngle angles are compared with `==`, so an
    /// AtAngle holding NaN is not equal even to itself, although CompareTo returns 0 for that pair.
    /// </summary>
    public bool Equals(object obj, System.Collections.IEqualityComparer comp) {
      if (this != null) {
        GraphTypes.LPos lpos = obj as GraphTypes.LPos;
        if (lpos != null) {
          int thisTag = this._tag;
          int otherTag = lpos._tag;
          if (thisTag == otherTag) {
            int tag = this.Tag;
            if (tag == 6) {
              GraphTypes.LPos.AtAngle thisCase = (GraphTypes.LPos.AtAngle)(object)this;
              GraphTypes.LPos.AtAngle otherCase = (GraphTypes.LPos.AtAngle)(object)lpos;
              double thisAngle = thisCase._θ;
              double otherAngle = otherCase._θ;
              return thisAngle == otherAngle;
            }
            return true;
          }
          return false;
        }
        return false;
      }
      return (GraphTypes.LPos)obj == null;
    }

    /// <summary>
    /// Typed equality follows the same rules. The tags must match, plain cases with equal tags are
    /// always equal, and AtAngle additionally requires `==` on the angles, which makes 0.0 and -0.0
    /// equal.
    /// </summary>
    public bool Equals(GraphTypes.LPos obj) {
      if (this != null) {
        if (obj != null) {
          int thisTag = this._tag;
          int otherTag = obj._tag;
          if (thisTag == otherTag) {
            int tag = this.Tag;
            if (tag == 6) {
              GraphTypes.LPos.AtAngle thisCase = (GraphTypes.LPos.AtAngle)(object)this;
              GraphTypes.LPos.AtAngle otherCase = (GraphTypes.LPos.AtAngle)(object)obj;
              double thisAngle = thisCase._θ;
              double otherAngle = otherCase._θ;
              return thisAngle == otherAngle;
            }
            return true;
          }
          return false;
        }
        return false;
      }
      return obj == null;
    }

    [System.Diagnostics.DebuggerNonUserCode]
    public sealed override bool Equals(object obj) {
      GraphTypes.LPos lpos = obj as GraphTypes.LPos;
      if (lpos != null) {
        return this.Equals(lpos);
      }
      return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    [System.Serializable]
    [System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class AtAngle : GraphTypes.LPos {
      [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly double _θ;

      [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Field, 6, 0)]
      [System.Diagnostics.DebuggerNonUserCode]
      public double θ {
        [System.Diagnostics.DebuggerNonUserCode]
        get {
          return this._θ;
        }
      }

      [System.Diagnostics.DebuggerNonUserCode]
      internal AtAngle(double _θ)
        : base(6) {
        this._θ = _θ;
      }
    }
  }
}
