/*
 * Describes how math text is placed vertically, as one of three cases: Resize, which carries a
 * minimum; Center, a single shared instance; and Line, which carries a depth given as a proportion
 * of the view height. The constructors are internal, so instances are made only through NewResize,
 * Center and NewLine. Equality and hashing check the case first and then its one field, while
 * ordering is left to QuestionViews.LayoutComparer.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;

namespace Views.MathView {
  [Serializable]
  [RequireQualifiedAccess]
  [CompilationMapping(SourceConstructFlags.SumType)]
  public abstract class MathTextLayoutY : IEquatable<MathTextLayoutY>, IStructuralEquatable, IComparable<MathTextLayoutY>, IComparable, IStructuralComparable {

    /// <summary>
    /// Center carries no data, so this one instance is reused for every request.
    /// </summary>
    internal static readonly MathTextLayoutY _unique_Center = new MathTextLayoutY._Center();

    internal MathTextLayoutY() {
    }

    public static MathTextLayoutY NewResize(double _minimum) {
      return new MathTextLayoutY.Resize(_minimum);
    }
    
    public static MathTextLayoutY Center { get {
      return MathTextLayoutY._unique_Center;
    } }
    
    public static MathTextLayoutY NewLine(double _depthAsProportionOfViewHeight) {
      return new MathTextLayoutY.Line(_depthAsProportionOfViewHeight);
    }
    
    /// <summary>
    /// Prints the case name and its field in structured form.
    /// </summary>
    public override string ToString() {
      return FSUtils.ToStr.anyToString(this);
    }
    
    public int CompareTo(MathTextLayoutY obj) {
      if (this != null) {
        return QuestionViews.LayoutComparer.Compare(this, obj, null);
      }
      else if (obj != null) {
        return -1;
      }
      else {
        return 0;
      }
    }
    
    /// <summary>
    /// obj is cast directly, so an argument that is not a MathTextLayoutY throws
    /// InvalidCastException, while null passes through as a null MathTextLayoutY.
    /// </summary>
    public int CompareTo(object obj) {
      return CompareTo((MathTextLayoutY)obj);
    }
    
    public int CompareTo(object obj, IComparer comp) {
      MathTextLayoutY other = (MathTextLayoutY)obj;
      if (this != null) {
        return QuestionViews.LayoutComparer.CompareWithComparer(comp, this, obj, other, null);
      }
      else if (other != null) {
        return -1;
      }
      else {
        return 0;
      }
    }
    
    public int GetHashCode(IEqualityComparer comp) {
      if (this != null) {
        int hash = 0;
        // Resize starts from a hash of 0, so its result is the constant plus the field hash. Line
        // starts from 2, which adds (2 << 6) + (2 >> 2) = 128 before the constant is applied.
        if (this is MathTextLayoutY.Resize resize) {
          hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, resize._minimum) + ((hash << 6) + (hash >> 2)));
          return hash;
        }
        if (this is MathTextLayoutY.Line line) {
          hash = 2;
          hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, line._depthAsProportionOfViewHeight) + ((hash << 6) + (hash >> 2)));
          return hash;
        }
        // Center has no field and hashes to 1.
        return this is MathTextLayoutY._Center ? 1 : 0;
      }
      else {
        return 0;
      }
    }

    public sealed override int GetHashCode() {
      return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }
    
    public bool Equals(object obj, IEqualityComparer comp) {
      if (this != null) {
        MathTextLayoutY other = obj as MathTextLayoutY;
        if (other != null) {
          int thisTag = this is MathTextLayoutY.Line ? 2 : this is MathTextLayoutY._Center ? 1 : 0;
          int otherTag = other is MathTextLayoutY.Line ? 2 : other is MathTextLayoutY._Center ? 1 : 0;
          if (thisTag == otherTag) {
            if (this is MathTextLayoutY.Resize resize) {
              MathTextLayoutY.Resize otherResize = (MathTextLayoutY.Resize)other;
              // This overload uses plain ==, so two NaN minimums are unequal here, unlike in
              // Equals(MathTextLayoutY).
              return resize._minimum == otherResize._minimum;
            }
            // With matching tags, a case that is neither Resize nor Line is Center, which has no
            // field, so the two are equal.
            if (!(this is MathTextLayoutY.Line line)) {
              return true;
            }
            MathTextLayoutY.Line otherLine = (MathTextLayoutY.Line)other;
            return line._depthAsProportionOfViewHeight == otherLine._depthAsProportionOfViewHeight;
          }
          else {
            return false;
          }
        }
        else {
          return false;
        }
      }
      else {
        return obj == null;
      }
    }
    
    public bool Equals(MathTextLayoutY obj) {
      if (this != null) {
        if (obj != null) {
          int thisTag = this is MathTextLayoutY.Line ? 2 : this is MathTextLayoutY._Center ? 1 : 0;
          int otherTag = obj is MathTextLayoutY.Line ? 2 : obj is MathTextLayoutY._Center ? 1 : 0;
          if (thisTag == otherTag) {
            if (this is MathTextLayoutY.Resize resize) {
              double minimum = resize._minimum;
              double otherMinimum = ((MathTextLayoutY.Resize)obj)._minimum;
              // The self-inequality test treats two NaN values as equal, so NewResize(NaN) equals
              // another NewResize(NaN), while minimums of 1.0 and 2.0 differ.
              return minimum == otherMinimum || (minimum != minimum && otherMinimum != otherMinimum);
            }
            if (!(this is MathTextLayoutY.Line line)) {
              return true;
            }
            double depth = line._depthAsProportionOfViewHeight;
            double otherDepth = ((MathTextLayoutY.Line)obj)._depthAsProportionOfViewHeight;
            return depth == otherDepth || (depth != depth && otherDepth != otherDepth);
          }
          else {
            return false;
          }
        }
        else {
          return false;
        }
      }
      else {
        return obj == null;
      }
    }
    
    /// <summary>
    /// Any argument that is not a MathTextLayoutY, including null, gives false before the typed
    /// overload is reached.
    /// </summary>
    public sealed override bool Equals(object obj) {
      MathTextLayoutY other = obj as MathTextLayoutY;
      if (other != null) {
        return Equals(other);
      }
      else {
        return false;
      }
    }
    
    [Serializable]
    public class Resize : MathTextLayoutY {
      
      internal readonly double _minimum;
      
      internal Resize(double _minimum) {
        this._minimum = _minimum;
      }
    }

    [Serializable]
    internal class _Center : MathTextLayoutY {
      
      internal _Center() {
      }
    }

    [Serializable]
    public class Line : MathTextLayoutY {
      
      internal readonly double _depthAsProportionOfViewHeight;
      
      internal Line(double _depthAsProportionOfViewHeight) {
        this._depthAsProportionOfViewHeight = _depthAsProportionOfViewHeight;
      }
    }
  }
}
