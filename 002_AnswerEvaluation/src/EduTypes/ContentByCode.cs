namespace EduTypes {
[System.Serializable]
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
[Microsoft.FSharp.Core.RequireQualifiedAccessAttribute]
[System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
public abstract partial class ContentByCode : System.IEquatable<ContentByCode>, System.Collections.IStructuralEquatable, System.IComparable<ContentByCode>, System.IComparable, System.Collections.IStructuralComparable {
  /// <summary>
  /// Case number from 0 to 5, set once by each case's constructor. It matches the UnionCase index
  /// on the factory methods, and Tag, ordering and ToString all rely on it.
  /// </summary>
  [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
  internal readonly int _tag;
  [System.Diagnostics.DebuggerNonUserCodeAttribute]
  internal ContentByCode(int _tag) {
    this._tag = _tag;
  }
  [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
  public static ContentByCode NewT(System.Guid _testGuid) {
    return new EduTypes.ContentByCode.TestContent(_testGuid);
  }
  [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
  public static ContentByCode NewD(int _docCode) {
    return new EduTypes.ContentByCode.DocumentContent(_docCode);
  }
  [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
  public static ContentByCode NewG(int _code) {
    return new EduTypes.ContentByCode.GroupContent(_code);
  }
  [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 3)]
  public static ContentByCode NewQ(int _code) {
    return new EduTypes.ContentByCode.QueryContent(_code);
  }
  [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 4)]
  public static ContentByCode NewRqlContent(int _code) {
    return new EduTypes.ContentByCode.RqlContent(_code);
  }
  [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 5)]
  public static ContentByCode NewF(System.Guid _folderGuid) {
    return new EduTypes.ContentByCode.FolderContent(_folderGuid);
  }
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
  [System.Diagnostics.DebuggerTypeProxyAttribute(typeof(ContentByCode.TestContentDebugView))]
  [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
  public class TestContent : EduTypes.ContentByCode {
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly System.Guid _testGuid;
    [System.Diagnostics.DebuggerNonUserCodeAttribute]
    internal TestContent(System.Guid _testGuid) : base(0) {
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
  [System.Diagnostics.DebuggerTypeProxyAttribute(typeof(ContentByCode.DocumentContentDebugView))]
  [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
  public class DocumentContent : EduTypes.ContentByCode {
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly int _docCode;
    [System.Diagnostics.DebuggerNonUserCodeAttribute]
    internal DocumentContent(int _docCode) : base(1) {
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
  [System.Diagnostics.DebuggerTypeProxyAttribute(typeof(ContentByCode.GroupContentDebugView))]
  [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
  public class GroupContent : EduTypes.ContentByCode {
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly int _code;
    [System.Diagnostics.DebuggerNonUserCodeAttribute]
    internal GroupContent(int _code) : base(2) {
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
  [System.Diagnostics.DebuggerTypeProxyAttribute(typeof(ContentByCode.QueryContentDebugView))]
  [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
  public class QueryContent : EduTypes.ContentByCode {
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly int _code;
    [System.Diagnostics.DebuggerNonUserCodeAttribute]
    internal QueryContent(int _code) : base(3) {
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
  [System.Diagnostics.DebuggerTypeProxyAttribute(typeof(ContentByCode.RqlContentDebugView))]
  [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
  public class RqlContent : EduTypes.ContentByCode {
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly int _code;
    [System.Diagnostics.DebuggerNonUserCodeAttribute]
    internal RqlContent(int _code) : base(4) {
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
  [System.Diagnostics.DebuggerTypeProxyAttribute(typeof(ContentByCode.FolderContentDebugView))]
  [System.Diagnostics.DebuggerDisplayAttribute("{__DebugDisplay(),nq}")]
  public class FolderContent : EduTypes.ContentByCode {
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly System.Guid _folderGuid;
    [System.Diagnostics.DebuggerNonUserCodeAttribute]
    internal FolderContent(System.Guid _folderGuid) : base(5) {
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
  /// Orders by case first. Every test sorts before every document, then come groups, queries and
  /// rule-based queries, and folders sort last. Only values of the same case reach the payload
  /// comparison. Any value sorts after null.
  /// </summary>
  public int CompareTo(EduTypes.ContentByCode obj) {
    if (obj != null) {
      int thisTag = _tag;
      int objTag = obj._tag;
      if (thisTag == objTag) {
        return AnswerEvaluation.ContentAndIconComparers.CompareContentByCode(this, obj, null);
      } else {
        // Tags lie in 0..5, so this subtraction cannot overflow. For example, a folder (5) against
        // a test (0) gives 5, so the folder sorts after.
        return thisTag - objTag;
      }
    } else {
      return 1;
    }
  }
  
  /// <summary>
  /// Null casts to null and so sorts first. An object that is not a ContentByCode makes the cast
  /// throw InvalidCastException.
  /// </summary>
  public int CompareTo(object obj) {
    return this.CompareTo((EduTypes.ContentByCode) obj);
  }
  
  /// <summary>
  /// Uses the same case-first ordering as the typed overload, but the payload comparison takes the
  /// given comparer.
  /// </summary>
  public int CompareTo(object obj, System.Collections.IComparer comp) {
    EduTypes.ContentByCode _ = (EduTypes.ContentByCode) obj;
    if (_ != null) {
      int thisTag = _tag;
      int objTag = _._tag;
      if (thisTag == objTag) {
        return AnswerEvaluation.ContentAndIconComparers.CompareContentByCodeWithComparer(comp, this, _, null);
      } else {
        // Tags lie in 0..5, so this subtraction cannot overflow either.
        return thisTag - objTag;
      }
    } else {
      return 1;
    }
  }
  
  public int GetHashCode(System.Collections.IEqualityComparer comp) {
    return AnswerEvaluation.ContentAndIconComparers.HashContentByCode(comp, this, null);
  }
  
  /// <summary>
  /// Sealed, so every case hashes through the one path here. It uses F#'s generic equality
  /// comparer, which keeps dictionary and set keys consistent with structural equality.
  /// </summary>
  public sealed override int GetHashCode() {
    return this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
  }
  
  /// <summary>
  /// Null and objects that are not a ContentByCode are never equal to this value.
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
  /// Prints only the payload, so a document and a group that share code 42 both print "42". The
  /// text alone does not tell the cases apart. Codes are printed in the invariant culture so the
  /// result does not vary with the current culture. For example, -5 always prints as "-5".
  /// </summary>
  public override string ToString() {
    switch (this.Tag) {
      case 1:
        return ((EduTypes.ContentByCode.DocumentContent) this)._docCode.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
      case 2:
        return ((EduTypes.ContentByCode.GroupContent) this)._code.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
      case 3:
        return ((EduTypes.ContentByCode.QueryContent) this)._code.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
      case 4:
        return ((EduTypes.ContentByCode.RqlContent) this)._code.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
      case 5:
        // Guid.ToString() with no format gives the 36-character hyphenated form.
        return ((EduTypes.ContentByCode.FolderContent) this)._folderGuid.ToString();
      // Tag 0, a test.
      default:
        return ((EduTypes.ContentByCode.TestContent) this)._testGuid.ToString();
    }
  }
  
  /// <summary>
  /// Equal only when both values are the same case and carry the same Guid or code. A document with
  /// code 7 and a group with code 7 are not equal. A null argument fails every type test and gives
  /// false.
  /// </summary>
  public bool Equals(EduTypes.ContentByCode obj) {
    EduTypes.ContentByCode this_ = this;
    if (this_ is EduTypes.ContentByCode.TestContent) {
      if (obj is EduTypes.ContentByCode.TestContent) {
          EduTypes.ContentByCode.TestContent x     = (EduTypes.ContentByCode.TestContent) this_;
          EduTypes.ContentByCode.TestContent      y = (EduTypes.ContentByCode.TestContent) obj;
          return x._testGuid == y._testGuid;
      } else {
          return false;
      }
    } else if (this_ is EduTypes.ContentByCode.DocumentContent) {
      if (obj is EduTypes.ContentByCode.DocumentContent) {
        EduTypes.ContentByCode.DocumentContent x = (EduTypes.ContentByCode.DocumentContent) this_;
        EduTypes.ContentByCode.DocumentContent y = (EduTypes.ContentByCode.DocumentContent) obj;
        return y._docCode == x._docCode;
      } else {
          return false;
      }
    } else if (this_ is EduTypes.ContentByCode.GroupContent) {
      if (obj is EduTypes.ContentByCode.GroupContent) {
        EduTypes.ContentByCode.GroupContent x = (EduTypes.ContentByCode.GroupContent) this_;
        EduTypes.ContentByCode.GroupContent y = (EduTypes.ContentByCode.GroupContent) obj;
        return y._code == x._code;
      } else {
          return false;
      }
    } else if (this_ is EduTypes.ContentByCode.QueryContent) {
      if (obj is EduTypes.ContentByCode.QueryContent) {
        EduTypes.ContentByCode.QueryContent x = (EduTypes.ContentByCode.QueryContent) this_;
        EduTypes.ContentByCode.QueryContent y = (EduTypes.ContentByCode.QueryContent) obj;
        return y._code == x._code;
      } else {
          return false;
      }
    } else if (this_ is EduTypes.ContentByCode.RqlContent) {
      if (obj is EduTypes.ContentByCode.RqlContent) {
        EduTypes.ContentByCode.RqlContent x = (EduTypes.ContentByCode.RqlContent) this_;
        EduTypes.ContentByCode.RqlContent y = (EduTypes.ContentByCode.RqlContent) obj;
        return y._code == x._code;
      } else {
          return false;
      }
    } else if (this_ is EduTypes.ContentByCode.FolderContent) {
      if (obj is EduTypes.ContentByCode.FolderContent) {
          EduTypes.ContentByCode.FolderContent x     = (EduTypes.ContentByCode.FolderContent) this_;
          EduTypes.ContentByCode.FolderContent      y = (EduTypes.ContentByCode.FolderContent) obj;
          return x._folderGuid == y._folderGuid;
      } else {
          return false;
      }
    } else {
        return (obj is TestContent || obj is DocumentContent || obj is GroupContent || obj is QueryContent || obj is RqlContent || obj is FolderContent) && this.Tag == obj.Tag;
    }
  }
  
  /// <summary>
  /// Sealed like GetHashCode, so all cases share one equality that stays consistent with the hash.
  /// Null and other types give false.
  /// </summary>
  public sealed override bool Equals(object obj) {
    EduTypes.ContentByCode _ = obj as EduTypes.ContentByCode;
    if (!object.ReferenceEquals(_, null)) {
      return this.Equals(_);
    } else {
      return false;
    }
  }
}
}
