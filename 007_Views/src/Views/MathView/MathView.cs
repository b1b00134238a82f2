/*
 * Defines the horizontal layout choice for math text as three cases: Left and Center as shared
 * singletons, and Resize carrying a minimum. Equality, hashing and ordering go first by case tag
 * and then by that minimum. MathView is a Skia canvas view that holds layout, color, scale and
 * painter state, and each repaint hands the surface size to drawInSurface.
 */
using System;
using System.Collections;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using CSharpMath;
using CSharpMath.SkiaSharp;
using System.Drawing;
using Microsoft.FSharp.Core;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;

namespace Views.MathView {
  [Serializable]
  [RequireQualifiedAccess]
  public abstract class MathTextLayoutX : IEquatable<MathTextLayoutX>, IStructuralEquatable, IComparable<MathTextLayoutX>, IComparable, IStructuralComparable {
    internal MathTextLayoutX() {}
    /// <summary>
    /// The tag orders the cases as Resize 0, Center 1 and Left 2, and comparisons, equality and
    /// hashes rest on it.
    /// </summary>
    internal int Tag { get { return this is _Left ? 2 : this is _Center ? 1 : 0; } }
    public override string ToString() { return FSUtils.ToStr.anyToString(this); }
    public int CompareTo(MathTextLayoutX obj) { return CompareTo(obj, LanguagePrimitives.GenericComparer); }
    public int CompareTo(object obj) { return CompareTo((MathTextLayoutX)obj); }
    public int CompareTo(object obj, IComparer comp) {
      var other = (MathTextLayoutX)obj;
      // A null argument sorts this value after it.
      if (other == null) return 1;
      // Different cases order by tag difference. For example, Left against Resize gives 2 - 0 = 2,
      // so Left sorts after every Resize.
      if (this.Tag != other.Tag) return this.Tag - other.Tag;
      if (this is Resize self) {
        double mine = self._minimum, theirs = ((Resize)other)._minimum;
        if (mine < theirs) return -1;
        if (mine > theirs) return 1;
        if (mine == theirs) return 0;
        // Reached only when a minimum is NaN, since the three comparisons above are then all
        // false; the supplied comparer decides.
        return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, mine, theirs);
      }
      return 0;
    }
    public int GetHashCode(IEqualityComparer comp) {
      // Resize hashes its minimum plus a fixed offset, while Left and Center hash to their tag, so
      // all Center values share one hash.
      if (this is Resize self) return -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, self._minimum);
      return this.Tag;
    }
    public sealed override int GetHashCode() { return GetHashCode(LanguagePrimitives.GenericEqualityComparer); }
    public bool Equals(object obj, IEqualityComparer comp) {
      var other = obj as MathTextLayoutX;
      if (other == null || this.Tag != other.Tag) return false;
      // Compares minima with ==, so two NaN minima are not equal under this overload.
      if (this is Resize self) return self._minimum == ((Resize)other)._minimum;
      return true;
    }
    public bool Equals(MathTextLayoutX obj) {
      if (obj == null || this.Tag != obj.Tag) return false;
      if (this is Resize self) {
        double mine = self._minimum, theirs = ((Resize)obj)._minimum;
        // Two NaN minima count as equal under this typed overload.
        return mine == theirs || (double.IsNaN(mine) && double.IsNaN(theirs));
      }
      return true;
    }
    /// <summary>
    /// Null or an object that is not a MathTextLayoutX is never equal.
    /// </summary>
    public sealed override bool Equals(object obj) { var _obj_389 = obj as MathTextLayoutX; return _obj_389 != null? Equals(_obj_389) : false; }
    public static MathTextLayoutX NewResize(double _minimum) { return new MathTextLayoutX.Resize(_minimum); }
    /// <summary>
    /// Center and Left return the same instance on every read, while NewResize creates a new object
    /// per call.
    /// </summary>
    internal static readonly MathTextLayoutX _unique_Center = new _Center();
    public static MathTextLayoutX Center { get { return _unique_Center; } }
    internal static readonly MathTextLayoutX _unique_Left = new _Left();
    public static MathTextLayoutX Left { get { return _unique_Left; } }
    [Serializable] [System.Runtime.CompilerServices.SpecialName] public class Resize : MathTextLayoutX { internal readonly double _minimum; internal Resize(double _minimum) { this._minimum = _minimum; } }
    [Serializable] [System.Runtime.CompilerServices.SpecialName] internal class _Center : MathTextLayoutX { internal _Center() {} }
    [Serializable] [System.Runtime.CompilerServices.SpecialName] internal class _Left : MathTextLayoutX { internal _Left() {} }
  }
  [Serializable]
  public partial class MathView : SKCanvasView {
    internal MathTextLayoutY verticalLayout;
    internal FSharpOption<bool> isCrossedOut;
    internal MathTextLayoutX horizontalLayout;
    internal SKColor bgColor;
    internal Double scale;
    internal MathPainter mathPainter;
    internal RectangleF measure;
    internal Double margin;
    /// <summary>
    /// Width and height come from e.Info, the surface size in pixels, not from the view's layout
    /// size.
    /// </summary>
    protected override void OnPaintSurface(SKPaintSurfaceEventArgs e) { var self = this; base.OnPaintSurface(e); var surface = e.Surface; float width = e.Info.Width; float height = e.Info.Height; self.drawInSurface(surface,width,height); }
  }
}
