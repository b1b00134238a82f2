/*
 * Models a closed set of six content references, each a nested subclass that carries one value: a
 * Guid for T and F, and an int for D, G, Q and RQL. Every constructor is internal, so callers
 * build instances only through the static New* factories, and each subclass passes a fixed tag
 * from 0 to 5 to the base. Ordering compares tags first and, when they match, hands off to
 * AnswerEvaluation.ContentAndIconComparers. Hashing and comparer-based equality also go there,
 * while the typed Equals compares the payload fields itself. The F# attributes mark the type as a
 * union so F# code can pattern-match on it.
 */
namespace EduTypes {
[System.Serializable]
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
[Microsoft.FSharp.Core.RequireQualifiedAccessAttribute]
[System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
public abstract partial class ContentByCode : System.IEquatable<ContentByCode>, System.Collections.IStructuralEquatable, System.IComparable<ContentByCode>, System.IComparable, System.Collections.IStructuralComparable {
  /// <summary>
  /// Case index fixed at construction: 0 T, 1 D, 2 G, 3 Q, 4 RQL, 5 F. Ordering and ToString both
  /// branch on it, so these numbers must stay in step with the subclass constructors.
  /// </summary>
  [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
  internal readonly int _tag;
  /// <summary>
  /// Internal, so code outside the assembly can't derive new cases; only the nested subclasses call
  /// it.
  /// </summary>
  [System.Diagnostics.DebuggerNonUserCodeAttribute]
  internal ContentByCode(int _tag) {
    this._tag = _tag;
  }
  /// <summary>
  /// The UnionCase index in each factory's attribute matches the tag the built subclass passes to
  /// base; for example, NewT builds a tag-0 object.
  /// </summary>
  [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
  public static ContentByCode NewT(System.Guid _testGuid) {
    return new EduTypes.ContentByCode.T(_testGuid);
  }
  [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
  public static ContentByCode NewD(int _docCode) {
    return new EduTypes.ContentByCode.D(_docCode);
  }
  [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
  public static ContentByCode NewG(int _code) {
    return new EduTypes.ContentByCode.G(_code);
  }
  [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 3)]
  public static ContentByCode NewQ(int _code) {
    return new EduTypes.ContentByCode.Q(_code);
  }
  [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 4)]
  public static ContentByCode NewRQL(int _code) {
    return new EduTypes.ContentByCode.RQL(_code);
  }
  [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 5)]
  public static ContentByCode NewF(System.Guid _folderGuid) {
    return new EduTypes.ContentByCode.F(_folderGuid);
  }
  /// <summary>
  /// Exposes the case index so callers can branch on the case without type tests.
  /// </summary>
  [System.Diagnostics.DebuggerNonUserCodeAttribute]
  [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
  public int Tag {
    [System.Diagnostics.DebuggerNonUserCodeAttribute]
    get {
      return _tag;
    }
  }
  [System.Serializable]
  [System.Runtime.CompilerServices.SpecialName]
  [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
  public class T : EduTypes.ContentByCode {
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly System.Guid _testGuid;
    /// <summary>
    /// Passes tag 0, the lowest, so T values sort before every other case under CompareTo.
    /// </summary>
    [System.Diagnostics.DebuggerNonUserCodeAttribute]
    internal T(System.Guid _testGuid) : base(0) {
        this._testGuid = _testGuid;
    }
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
    [System.Diagnostics.DebuggerNonUserCodeAttribute]
    public System.Guid testGuid {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      get {
        return _testGuid;
      }
    }
  }
  [System.Serializable]
  [System.Runtime.CompilerServices.SpecialName]
  [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
  public class D : EduTypes.ContentByCode {
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly int _docCode;
    /// <summary>
    /// Passes tag 1; changing it would move D values relative to the other cases in any sorted
    /// collection.
    /// </summary>
    [System.Diagnostics.DebuggerNonUserCodeAttribute]
    internal D(int _docCode) : base(1) {
        this._docCode = _docCode;
    }
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
    [System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int docCode {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      get {
        return _docCode;
      }
    }
  }
  [System.Serializable]
  [System.Runtime.CompilerServices.SpecialName]
  [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
  public class G : EduTypes.ContentByCode {
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly int _code;
    /// <summary>
    /// Passes tag 2, which ToString uses to cast back to G.
    /// </summary>
    [System.Diagnostics.DebuggerNonUserCodeAttribute]
    internal G(int _code) : base(2) {
        this._code = _code;
    }
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
    [System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int code {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      get {
        return _code;
      }
    }
  }
  [System.Serializable]
  [System.Runtime.CompilerServices.SpecialName]
  [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
  public class Q : EduTypes.ContentByCode {
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly int _code;
    [System.Diagnostics.DebuggerNonUserCodeAttribute]
    internal Q(int _code) : base(3) {
        this._code = _code;
    }
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 0)]
    [System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int code {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      get {
        return _code;
      }
    }
  }
  [System.Serializable]
  [System.Runtime.CompilerServices.SpecialName]
  [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
  public class RQL : EduTypes.ContentByCode {
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly int _code;
    [System.Diagnostics.DebuggerNonUserCodeAttribute]
    internal RQL(int _code) : base(4) {
        this._code = _code;
    }
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 4, 0)]
    [System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int code {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      get {
        return _code;
      }
    }
  }
  [System.Serializable]
  [System.Runtime.CompilerServices.SpecialName]
  [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
  public class F : EduTypes.ContentByCode {
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly System.Guid _folderGuid;
    /// <summary>
    /// Passes tag 5, the highest, so F values sort after every other case under CompareTo.
    /// </summary>
    [System.Diagnostics.DebuggerNonUserCodeAttribute]
    internal F(System.Guid _folderGuid) : base(5) {
        this._folderGuid = _folderGuid;
    }
    [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 5, 0)]
    [System.Diagnostics.DebuggerNonUserCodeAttribute]
    public System.Guid folderGuid {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      get {
        return _folderGuid;
      }
    }
  }
  /// <summary>
  /// Orders by tag first. For example, NewD(7) against NewQ(3) gives 1 - 3 = -2, so D sorts first
  /// whatever the codes. Only values of the same case reach the external comparer. A null argument
  /// yields 1, which puts null before any value. The subtraction can't overflow because tags lie in
  /// 0..5.
  /// </summary>
  public int CompareTo(EduTypes.ContentByCode obj) {
    if (obj != null) {
      int thisTag = _tag;
      int objTag = obj._tag;
      if (thisTag == objTag) {
        return AnswerEvaluation.ContentAndIconComparers.CompareContentByCode(this, obj, null);
      } else {
        return thisTag - objTag;
      }
    } else {
      return 1;
    }
  }
  
  /// <summary>
  /// Uses a direct cast, so a non-null object of another type throws InvalidCastException. Null
  /// casts to a null reference and yields 1 through the typed overload.
  /// </summary>
  public int CompareTo(object obj) {
    return this.CompareTo((EduTypes.ContentByCode) obj);
  }
  
  /// <summary>
  /// Follows the same tag-first rule as the typed CompareTo, but passes the supplied comparer on,
  /// so comparison of same-case values follows the caller's choice of comparer.
  /// </summary>
  public int CompareTo(object obj, System.Collections.IComparer comp) {
    EduTypes.ContentByCode _ = (EduTypes.ContentByCode) obj;
    if (_ != null) {
      int thisTag = _tag;
      int objTag = _._tag;
      if (thisTag == objTag) {
        return AnswerEvaluation.ContentAndIconComparers.CompareContentByCodeWithComparer(comp, this, _, null);
      } else {
        return thisTag - objTag;
      }
    } else {
      return 1;
    }
  }
  
  /// <summary>
  /// Delegates to the external hash routine with the caller's comparer, so the hash depends on that
  /// routine rather than on fields read here.
  /// </summary>
  public int GetHashCode(System.Collections.IEqualityComparer comp) {
    return AnswerEvaluation.ContentAndIconComparers.HashContentByCode(comp, this, null);
  }
  
  /// <summary>
  /// Sealed so no case can replace it; uses F#'s generic equality comparer as the default.
  /// </summary>
  public sealed override int GetHashCode() {
    return this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
  }
  
  /// <summary>
  /// Uses 'as', so a null or an object of another type gives false rather than throwing, unlike
  /// CompareTo(object).
  /// </summary>
  public bool Equals(object obj, System.Collections.IEqualityComparer comp) {
    EduTypes.ContentByCode _ = obj as EduTypes.ContentByCode;
    if (_ != null) {
      return AnswerEvaluation.ContentAndIconComparers.EqualsContentByCode(this, _, comp, null);
    } else {
      return false;
    }
  }
  
  /// <summary>
  /// Formats numbers with the invariant culture so the text doesn't vary with the thread's culture;
  /// for example, D with docCode 42 always gives "42".
  /// </summary>
  public override string ToString() {
    switch (this.Tag) {
      case 1:
        return ((EduTypes.ContentByCode.D) this)._docCode.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
      case 2:
        return ((EduTypes.ContentByCode.G) this)._code.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
      case 3:
        return ((EduTypes.ContentByCode.Q) this)._code.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
      case 4:
        return ((EduTypes.ContentByCode.RQL) this)._code.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
      case 5:
        return ((EduTypes.ContentByCode.F) this)._folderGuid.ToString();
      // Tag 0, the T case, lands here because it has no explicit case label. Both Guid cases print
      // the standard hyphenated Guid form.
      default:
        return ((EduTypes.ContentByCode.T) this)._testGuid.ToString();
    }
  }
  
  /// <summary>
  /// Values are equal when they are the same case with equal payloads. A different case returns
  /// false, and so does a null obj, because every 'is' test fails on null. Unlike the other
  /// equality paths, this one doesn't go through ContentAndIconComparers.
  /// </summary>
  public bool Equals(EduTypes.ContentByCode obj) {
    EduTypes.ContentByCode this_ = this;
    // Each branch tests this instance's case, then requires obj to be the same nested type before
    // casting, so the casts below can't fail.
    if (this_ is EduTypes.ContentByCode.T) {
      if (obj is EduTypes.ContentByCode.T) {
          EduTypes.ContentByCode.T x     = (EduTypes.ContentByCode.T) this_;
          EduTypes.ContentByCode.T      y = (EduTypes.ContentByCode.T) obj;
          return x._testGuid == y._testGuid;
      } else {
          return false;
      }
    } else if (this_ is EduTypes.ContentByCode.D) {
      if (obj is EduTypes.ContentByCode.D) {
        EduTypes.ContentByCode.D x = (EduTypes.ContentByCode.D) this_;
        EduTypes.ContentByCode.D y = (EduTypes.ContentByCode.D) obj;
        return y._docCode == x._docCode;
      } else {
          return false;
      }
    } else if (this_ is EduTypes.ContentByCode.G) {
      if (obj is EduTypes.ContentByCode.G) {
        EduTypes.ContentByCode.G x = (EduTypes.ContentByCode.G) this_;
        EduTypes.ContentByCode.G y = (EduTypes.ContentByCode.G) obj;
        return y._code == x._code;
      } else {
          return false;
      }
    } else if (this_ is EduTypes.ContentByCode.Q) {
      if (obj is EduTypes.ContentByCode.Q) {
        EduTypes.ContentByCode.Q x = (EduTypes.ContentByCode.Q) this_;
        EduTypes.ContentByCode.Q y = (EduTypes.ContentByCode.Q) obj;
        return y._code == x._code;
      } else {
          return false;
      }
    } else if (this_ is EduTypes.ContentByCode.RQL) {
      if (obj is EduTypes.ContentByCode.RQL) {
        EduTypes.ContentByCode.RQL x = (EduTypes.ContentByCode.RQL) this_;
        EduTypes.ContentByCode.RQL y = (EduTypes.ContentByCode.RQL) obj;
        return y._code == x._code;
      } else {
          return false;
      }
    } else if (this_ is EduTypes.ContentByCode.F) {
      if (obj is EduTypes.ContentByCode.F) {
          EduTypes.ContentByCode.F x     = (EduTypes.ContentByCode.F) this_;
          EduTypes.ContentByCode.F      y = (EduTypes.ContentByCode.F) obj;
          return x._folderGuid == y._folderGuid;
      } else {
          return false;
      }
    } else {
        // Reached only when this instance is none of the six nested types. It then reports
        // equality only for an obj of one of those types that has the same tag.
        return (obj is T || obj is D || obj is G || obj is Q || obj is RQL || obj is F) && this.Tag == obj.Tag;
    }
  }
  
  /// <summary>
  /// Sealed so every case shares this dispatch.
  /// </summary>
  public sealed override bool Equals(object obj) {
    EduTypes.ContentByCode _ = obj as EduTypes.ContentByCode;
    // ReferenceEquals checks for null without invoking any == overload; the typed Equals then does
    // the comparison.
    if (!object.ReferenceEquals(_, null)) {
      return this.Equals(_);
    } else {
      return false;
    }
  }
}
}
