/*
 * Models an image as one of three cases, each holding a single string: a file name, SVG content or
 * a URL. The constructors are internal, so callers build instances through NewSVGFile,
 * NewSVGContent and NewJPEG. Equality, hashing, ordering and ToString all pair a case tag from
 * CaseTag with the stored string from CaseValue. Two images therefore match only when both their
 * case and their string match.
 */
using Microsoft.FSharp.Core;
using System;

namespace GraphTypes
{
  [global::System.Serializable]
  [global::Microsoft.FSharp.Core.RequireQualifiedAccessAttribute]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  public abstract class Image : IEquatable<Image>, global::System.Collections.IStructuralEquatable, IComparable<Image>, global::System.IComparable, global::System.Collections.IStructuralComparable
  {
    /// <summary>
    /// Case with tag 0 in CaseTag, so SVGFile images sort before the other two cases.
    /// </summary>
    [global::System.Serializable]
    public class SVGFile : global::GraphTypes.Image
    {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly string _fileName;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal SVGFile(string _fileName)
      {
        this._fileName = _fileName;
      }

      [global::System.Diagnostics.DebuggerNonUserCode]
      public string fileName
      {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get
        {
          return _fileName;
        }
      }
    }

    /// <summary>
    /// Case with tag 1. The string is kept as given, including null, and ToString prints it in
    /// quotes without escaping any quotes inside it.
    /// </summary>
    [global::System.Serializable]
    public class SVGContent : global::GraphTypes.Image
    {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly string _content;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal SVGContent(string _content)
      {
        this._content = _content;
      }

      [global::System.Diagnostics.DebuggerNonUserCode]
      public string content
      {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get
        {
          return _content;
        }
      }
    }

    /// <summary>
    /// Case with tag 2, the highest, so JPEG images sort after both SVG cases.
    /// </summary>
    [global::System.Serializable]
    public class JPEG : global::GraphTypes.Image
    {
      [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly string _url;

      [global::System.Diagnostics.DebuggerNonUserCode]
      internal JPEG(string _url)
      {
        this._url = _url;
      }

      [global::System.Diagnostics.DebuggerNonUserCode]
      public string url
      {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get
        {
          return _url;
        }
      }
    }

    /// <summary>
    /// Internal, so code outside this assembly cannot derive further cases. The nested case
    /// constructors are internal as well, which leaves the New factories as the public way to
    /// create images.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal Image()
    {
    }

    /// <summary>
    /// The argument is not checked. A null is stored, later hashed as 0 and printed as null.
    /// </summary>
    public static global::GraphTypes.Image NewSVGFile(string _fileName)
    {
      return new global::GraphTypes.Image.SVGFile(_fileName);
    }

    public static global::GraphTypes.Image NewSVGContent(string _content)
    {
      return new global::GraphTypes.Image.SVGContent(_content);
    }

    public static global::GraphTypes.Image NewJPEG(string _url)
    {
      return new global::GraphTypes.Image.JPEG(_url);
    }

    /// <summary>
    /// Tag used by comparison, equality and hashing: SVGFile is 0, SVGContent is 1 and JPEG is 2.
    /// Anything that is neither JPEG nor SVGContent falls through to 0.
    /// </summary>
    private int CaseTag()
    {
      if (this is global::GraphTypes.Image.JPEG)
      {
        return 2;
      }
      if (this is global::GraphTypes.Image.SVGContent)
      {
        return 1;
      }
      return 0;
    }

    /// <summary>
    /// Checks JPEG and SVGContent first and treats everything else as SVGFile, in the same order as
    /// CaseTag, so each tag is paired with the right string.
    /// </summary>
    private string CaseValue()
    {
      if (this is global::GraphTypes.Image.JPEG)
      {
        return ((global::GraphTypes.Image.JPEG)this)._url;
      }
      if (this is global::GraphTypes.Image.SVGContent)
      {
        return ((global::GraphTypes.Image.SVGContent)this)._content;
      }
      return ((global::GraphTypes.Image.SVGFile)this)._fileName;
    }

    public override string ToString()
    {
      string caseName;
      if (this is global::GraphTypes.Image.JPEG)
      {
        caseName = "JPEG";
      }
      else if (this is global::GraphTypes.Image.SVGContent)
      {
        caseName = "SVGContent";
      }
      else
      {
        caseName = "SVGFile";
      }
      string value = CaseValue();
      // Example: NewJPEG("a.jpg") prints as JPEG "a.jpg", and NewSVGFile(null) prints as SVGFile
      // null.
      return caseName + " " + (value == null ? "null" : "\"" + value + "\"");
    }

    /// <summary>
    /// Orders first by case tag and then by string. A null argument ranks below this image, so the
    /// result is 1. Example: an SVGFile compared with a JPEG gives 0 - 2 = -2.
    /// </summary>
    public int CompareTo(global::GraphTypes.Image obj)
    {
      if (obj != null)
      {
        int num = CaseTag();
        int num2 = obj.CaseTag();
        if (num == num2)
        {
          // Ordinal comparison works on UTF-16 code units, so "B" sorts before "a", and a null
          // string sorts before any non-null one.
          return string.CompareOrdinal(CaseValue(), obj.CaseValue());
        }
        return num - num2;
      }
      return 1;
    }

    /// <summary>
    /// Casts without a type check, so a non-Image argument throws InvalidCastException. A null
    /// passes through the cast and yields 1.
    /// </summary>
    public int CompareTo(object obj)
    {
      return CompareTo((global::GraphTypes.Image)obj);
    }

    /// <summary>
    /// Gives the same ordering as CompareTo(Image), including 1 for a null argument.
    /// </summary>
    public int CompareTo(object obj, global::System.Collections.IComparer comp)
    {
      global::GraphTypes.Image image = (global::GraphTypes.Image)obj;
      if (image != null)
      {
        int num = CaseTag();
        int num2 = image.CaseTag();
        if (num == num2)
        {
          return string.CompareOrdinal(CaseValue(), image.CaseValue());
        }
        return num - num2;
      }
      return 1;
    }

    /// <summary>
    /// Mixes the case tag into the string's hash. Example: for a JPEG (tag 2) the shift term is (2
    /// &lt;&lt; 6) + (2 &gt;&gt; 2) = 128, so the result is -1640531527 + hash + 128. A null string
    /// hashes as 0.
    /// </summary>
    public int GetHashCode(global::System.Collections.IEqualityComparer comp)
    {
      int num = CaseTag();
      string value = CaseValue();
      int hash = value != null ? value.GetHashCode() : 0;
      num = -1640531527 + (hash + ((num << 6) + (num >> 2)));
      return num;
    }

    public sealed override int GetHashCode()
    {
      return GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// Uses as rather than a cast, so a null or non-Image argument returns false instead of
    /// throwing. The string match is ordinal and case-sensitive, and two null strings count as
    /// equal.
    /// </summary>
    public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
    {
      global::GraphTypes.Image image = obj as global::GraphTypes.Image;
      if (image != null)
      {
        if (CaseTag() == image.CaseTag())
        {
          return string.Equals(CaseValue(), image.CaseValue());
        }
        return false;
      }
      return false;
    }

    public bool Equals(global::GraphTypes.Image obj)
    {
      if (obj != null)
      {
        if (CaseTag() == obj.CaseTag())
        {
          return string.Equals(CaseValue(), obj.CaseValue());
        }
        return false;
      }
      return false;
    }

    public sealed override bool Equals(object obj)
    {
      global::GraphTypes.Image image = obj as global::GraphTypes.Image;
      if (image != null)
      {
        return Equals(image);
      }
      return false;
    }
  }
}
