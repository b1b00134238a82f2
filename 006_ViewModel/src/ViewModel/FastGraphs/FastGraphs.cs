/*
 * Turns optional graph styling into concrete rendering values, and evaluates axis settings against
 * substitutions. GraphStyleOverride holds an optional color, weight, style and transform, and
 * Combine merges two of them. NativeGProperties.FromGPWT then turns the merged override into a
 * Skia color, a float line width, a line style and a converted transform. AxisSpacingCombinedValue
 * models axis numbering or grid spacing as adaptive, hidden or a fixed number, with ordering and
 * equality. AxisSettingsValue.EvaluateFrom builds an axis's evaluated bounds and spacing values,
 * and GSpacing turns the grid spacing into an optional step.
 */
using System;
using System.Collections;
using CSharpMath.Editor;
using CSharpMath;
using CSharpMath.Rendering;
using SkiaSharp;
using GraphRendering;

using Fs = Microsoft.FSharp.Core;
using S = SkiaSharp;

namespace ViewModel.FastGraphs {
  /// <summary>
  /// Each field left unset means "not specified", so Combine can take the value from the other
  /// override instead. Equality and hashing compare all four fields structurally.
  /// </summary>
  [Serializable]
  internal struct GraphStyleOverride : IEquatable<GraphStyleOverride>, IStructuralEquatable {
    /// <summary>
    /// The default struct has every option field unset: option fields are null (None) and the value
    /// option is ValueNone.
    /// </summary>
    internal static GraphStyleOverride empty = default;
    internal Fs.FSharpOption<System.Drawing.Color> col;
    internal Fs.FSharpOption<GraphTypes.LineWeight> lineWeight;
    internal Fs.FSharpOption<GraphTypes.LineStyle> lineStyle;
    internal Fs.FSharpValueOption<MatrixTransform> Transform;

    public GraphStyleOverride(Fs.FSharpOption<System.Drawing.Color> col, Fs.FSharpOption<GraphTypes.LineWeight> lineWeight,
      Fs.FSharpOption<GraphTypes.LineStyle> lineStyle, Fs.FSharpValueOption<MatrixTransform> tr) {
      this.col = col;
      this.lineWeight = lineWeight;
      this.lineStyle = lineStyle;
      this.Transform = tr;
    }

    internal static GraphStyleOverride Empty => empty;

    /// <summary>
    /// Copies the three style options from the style and leaves the transform unset.
    /// </summary>
    internal static GraphStyleOverride FromGStyle(GraphTypes.GStyle gs) => new GraphStyleOverride(gs.Color, gs.LineWeight, gs.LineStyle, Fs.FSharpValueOption<MatrixTransform>.ValueNone);

    /// <summary>
    /// OrElse(outer, inner) returns the inner value when it is set and the outer one otherwise. For
    /// example, inner color red and outer blue gives red, while an unset inner color gives blue.
    /// Transforms are kept if only one side has one; when both do, they are combined with
    /// MatrixTransform.Multiply(outer, inner).
    /// </summary>
    internal static GraphStyleOverride Combine(GraphStyleOverride inner, GraphStyleOverride outer) =>
      new GraphStyleOverride(Fs.OptionModule.OrElse(outer.col, inner.col),
               Fs.OptionModule.OrElse(outer.lineWeight, inner.lineWeight),
               Fs.OptionModule.OrElse(outer.lineStyle, inner.lineStyle),
               (inner.Transform.IsSome, outer.Transform.IsSome) switch {
                 (true, false) => Fs.FSharpValueOption<MatrixTransform>.NewValueSome(inner.Transform.Value),
                 (false, true) => Fs.FSharpValueOption<MatrixTransform>.NewValueSome(outer.Transform.Value),
                 (true, true) => Fs.FSharpValueOption<MatrixTransform>.NewValueSome(
                   Fs.FSharpFunc<MatrixTransform, MatrixTransform>.InvokeFast(MatrixTransform.Multiply, outer.Transform.Value, inner.Transform.Value)),
                 _ => Fs.FSharpValueOption<MatrixTransform>.ValueNone
               });

    /// <summary>
    /// Starting from zero, each field's hash is mixed into h with a fixed constant and shifts, in
    /// the order Transform, lineStyle, lineWeight, col. Equal values under the same comparer
    /// therefore hash alike.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) {
      int h = 0;
      h = -1640531527 + (Transform.GetHashCode(comp) + ((h << 6) + (h >> 2)));
      h = -1640531527 + (Fs.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, lineStyle) + ((h << 6) + (h >> 2)));
      h = -1640531527 + (Fs.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, lineWeight) + ((h << 6) + (h >> 2)));
      h = -1640531527 + (Fs.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, col) + ((h << 6) + (h >> 2)));
      return h;
    }
    /// <summary>
    /// Uses the F# generic equality comparer, so it matches Equals(object, comparer) with that
    /// comparer.
    /// </summary>
    public override int GetHashCode() => GetHashCode(Fs.LanguagePrimitives.GenericEqualityComparer);
    /// <summary>
    /// Returns false for anything that is not a GraphStyleOverride, including null.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp) =>
      obj is GraphStyleOverride o
      && Fs.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, col, o.col)
      && Fs.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, lineWeight, o.lineWeight)
      && Fs.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, lineStyle, o.lineStyle)
      && Transform.Equals((object)o.Transform, comp);
    /// <summary>
    /// Uses F# ER equality for every field, under which NaN compares equal to itself.
    /// </summary>
    public bool Equals(GraphStyleOverride obj) =>
      Fs.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(col, obj.col)
      && Fs.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(lineWeight, obj.lineWeight)
      && Fs.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(lineStyle, obj.lineStyle)
      && Fs.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(Transform, obj.Transform);
    public override bool Equals(object obj) => obj is GraphStyleOverride o && Equals(o);
  }
  /// Represent objects for rendering that are *definitive* and can be sent to interface directly.
  /// Inputs should be floats as those are native types for GPU devices.
  /// Outputs will be definitive.
  [System.Serializable]
  public struct NativeGProperties : IEquatable<NativeGProperties>, IStructuralEquatable {
    internal SKColor SkiaColor;
    internal float lineWidth;
    internal GraphTypes.LineStyle lineStyle;
    internal Fs.FSharpValueOption<FastTransform> FastTransform;

    public NativeGProperties(SKColor skc, float lineWidth, GraphTypes.LineStyle lineStyle, Fs.FSharpValueOption<FastTransform> ts) {
      this.SkiaColor = skc;
      this.lineWidth = lineWidth;
      this.lineStyle = lineStyle;
      this.FastTransform = ts;
    }

    /// <summary>
    /// An unset color becomes opaque black. An unset style counts as Normal and an unset weight as
    /// Normal. The width is the weight's base size times the style factor, so Thick and Dashed
    /// gives 4 × 1.6 = 6.4, and Thin and Normal gives 1.5.
    /// </summary>
    internal static NativeGProperties FromGPWT(GraphStyleOverride gpwt) {
      var skc =
        gpwt.col is Fs.FSharpOption<System.Drawing.Color> c && c.Value is var col ? new SKColor(col.R, col.G, col.B, col.A) : SKColors.Black;
      var ls = Fs.Operators.DefaultArg(gpwt.lineStyle, GraphTypes.LineStyle.Normal);
      // Only dashed lines are widened; every other style keeps the base width.
      var f1 = ls switch {
        GraphTypes.LineStyle.Dashed => 1.6f,
        _ => 1f
      };
      // A weight outside the three listed cases throws MatchFailureException.
      var f2 = Fs.Operators.DefaultArg(gpwt.lineWeight, GraphTypes.LineWeight.Normal) switch
      {
        GraphTypes.LineWeight.Normal => 2.5f,
        GraphTypes.LineWeight.Thick => 4f,
        GraphTypes.LineWeight.Thin => 1.5f,
        _ => throw new Fs.MatchFailureException("D:\\a\\1\\s\\ViewModels\\FastGraphs.fs", 136, 18)
      } * f1;
      // Converts a set transform with FastTransformConverter; ValueNone stays ValueNone.
      var ts = Fs.ValueOption.Map<MatrixTransform, FastTransform>(FastGraphHelpers.FastTransformConverter.Instance, gpwt.Transform);
      return new NativeGProperties(skc, f2, ls, ts);
    }

    /// <summary>
    /// Uses the same mixing as GraphStyleOverride; lineStyle contributes its integer value
    /// directly.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp) {
      int h = 0;
      h = -1640531527 + (FastTransform.GetHashCode(comp) + ((h << 6) + (h >> 2)));
      h = -1640531527 + ((int)lineStyle + ((h << 6) + (h >> 2)));
      h = -1640531527 + (Fs.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, lineWidth) + ((h << 6) + (h >> 2)));
      h = -1640531527 + (Fs.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, SkiaColor) + ((h << 6) + (h >> 2)));
      return h;
    }
    public override int GetHashCode() => GetHashCode(Fs.LanguagePrimitives.GenericEqualityComparer);
    /// <summary>
    /// lineWidth is compared with ==, so NaN widths are unequal here, although
    /// Equals(NativeGProperties) treats them as equal through float.Equals.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp) =>
      obj is NativeGProperties o
      && Fs.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, SkiaColor, o.SkiaColor)
      && lineWidth == o.lineWidth
      && lineStyle == o.lineStyle
      && FastTransform.Equals((object)o.FastTransform, comp);
    public bool Equals(NativeGProperties obj) =>
      Fs.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(SkiaColor, obj.SkiaColor)
      && lineWidth.Equals(obj.lineWidth)
      && lineStyle == obj.lineStyle
      && Fs.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(FastTransform, obj.FastTransform);
    public override bool Equals(object obj) => obj is NativeGProperties o && Equals(o);
  }

  [Serializable]
  public abstract partial class AxisSpacingCombinedValue : IEquatable<AxisSpacingCombinedValue>, IStructuralEquatable, IComparable<AxisSpacingCombinedValue>, IComparable, IStructuralComparable {
    /// <summary>
    /// Subclasses mark the cases: adaptive, hidden, and Fixed, which carries a number.
    /// </summary>
    [Serializable]
    internal class _Adaptive : AxisSpacingCombinedValue { }
    [Serializable]
    internal class _Hidden : AxisSpacingCombinedValue { }
    [Serializable]
    public partial class Fixed : AxisSpacingCombinedValue {
      internal readonly double item;
      internal Fixed(double item) => this.item = item;
    }
    /// <summary>
    /// Single shared instances, so Adaptive and Hidden return the same object on every call.
    /// </summary>
    internal static readonly AxisSpacingCombinedValue _unique_Adaptive = new _Adaptive();
    internal static readonly AxisSpacingCombinedValue _unique_Hidden = new _Hidden();
    internal AxisSpacingCombinedValue() { }
    public static AxisSpacingCombinedValue Adaptive => _unique_Adaptive;
    public static AxisSpacingCombinedValue Hidden => _unique_Hidden;
    public static AxisSpacingCombinedValue NewFixed(double item) => new Fixed(item);

    /// <summary>
    /// The case rank used for ordering and hashing: adaptive 0, hidden 1, fixed 2.
    /// </summary>
    int CaseTag => this is Fixed ? 2 : this is _Hidden ? 1 : 0;

    /// <summary>
    /// Ordinary numbers are compared with &lt; and &gt;; when neither those nor == hold (a NaN is
    /// involved), the comparison is handed to the given comparer.
    /// </summary>
    static int CompareItems(IComparer comp, double h, double i) =>
      h < i ? -1 : h > i ? 1 : h == i ? 0 : Fs.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, h, i);

    public override string ToString() => FSUtils.ToStr.anyToString(this);

    /// <summary>
    /// Different cases order by rank, so Hidden compared with Fixed(3) gives 1 − 2 = −1. Two Fixed
    /// values compare by their numbers, so Fixed(2) against Fixed(5) gives −1. A null argument
    /// sorts first, giving 1.
    /// </summary>
    public int CompareTo(AxisSpacingCombinedValue obj) => this == null
             ? obj == null ? 0 : -1
             : obj == null ? 1 :
        CaseTag != obj.CaseTag ? CaseTag - obj.CaseTag :
        this is Fixed i0 ? CompareItems(Fs.LanguagePrimitives.GenericComparer, i0.item, ((Fixed)obj).item) :
        0;

    /// <summary>
    /// Throws InvalidCastException for objects of other types; a null argument is passed on and
    /// gives 1.
    /// </summary>
    public int CompareTo(object obj) => CompareTo((AxisSpacingCombinedValue)obj);
    public int CompareTo(object obj, System.Collections.IComparer comp) {
      var o = (AxisSpacingCombinedValue)obj;
      return this == null
              ? o == null ? 0 : -1
              : o == null ? 1 :
        CaseTag != o.CaseTag ? CaseTag - o.CaseTag :
        this is Fixed i0 ? CompareItems(comp, i0.item, ((Fixed)o).item) :
        0;
    }

    /// <summary>
    /// A Fixed value mixes its number's hash with the constant and (2 &lt;&lt; 6) + (2 &gt;&gt; 2)
    /// = 128. Adaptive hashes to 0 and Hidden to 1.
    /// </summary>
    public int GetHashCode(System.Collections.IEqualityComparer comp) => this == null ? 0 :
      this is Fixed i0 ? -1640531527 + (Fs.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, i0.item) + ((2 << 6) + (2 >> 2))) :
      CaseTag;
    public sealed override int GetHashCode() => GetHashCode(Fs.LanguagePrimitives.GenericEqualityComparer);
    /// <summary>
    /// Fixed numbers are compared with ==, so two Fixed NaN values are unequal here but equal under
    /// Equals(AxisSpacingCombinedValue), which uses double.Equals.
    /// </summary>
    public bool Equals(object obj, System.Collections.IEqualityComparer comp) => this != null ? obj is AxisSpacingCombinedValue o
        && CaseTag == o.CaseTag && (this is Fixed f0 ? f0.item == ((Fixed)o).item : true) : obj == null;

    /// <summary>
    /// Hidden wins first. A fixed numbering is evaluated under the substitutions, and any other
    /// setting becomes Adaptive.
    /// </summary>
    public static AxisSpacingCombinedValue EvaluateFrom(GraphTypes.AxisNums axisNums, Mathematics.SymbolicAlgebra.Substitution.Substitutions subs) =>
      axisNums.IsHidden ? Hidden :
      axisNums is GraphTypes.AxisNums.Fixed f0 ? NewFixed(FastGraphHelpers.EvaluateSubstituted(subs, f0.Item)) :
      Adaptive;
    /// <summary>
    /// Follows the same rule for grid separation, but evaluates the fixed value with
    /// EvaluateSubstitutedSecond.
    /// </summary>
    public static AxisSpacingCombinedValue EvaluateFrom(GraphTypes.GridSep gSep, Mathematics.SymbolicAlgebra.Substitution.Substitutions subs) =>
      gSep.IsHidden ? Hidden :
      gSep is GraphTypes.GridSep.Fixed f0 ? NewFixed(FastGraphHelpers.EvaluateSubstitutedSecond(subs, f0.Item)) :
      Adaptive;

    public bool Equals(AxisSpacingCombinedValue obj) =>
      this != null ? obj != null && CaseTag == obj.CaseTag && (this is Fixed f0 ? f0.item.Equals(((Fixed)obj).item) : true)
      : obj == null;
    public sealed override bool Equals(object obj) => obj is AxisSpacingCombinedValue o && Equals(o);
  }
  /// Represent the relatively static but mutable property of axis that will only be updated occasionally.
  [Serializable]
  public partial class AxisSettingsValue {
    internal char var;
    internal Fs.FSharpOption<EduTypes.Units> Units;
    internal double min;
    internal double max;
    internal string labelTex;
    /// <summary>
    /// Holds the grid spacing case; GSpacing turns it into the step used for grid lines.
    /// </summary>
    internal AxisSpacingCombinedValue GridSpacing;
    internal GraphTypes.AxisType aType;
    /// <summary>
    /// Holds the axis numbering case, evaluated the same way as GridSpacing.
    /// </summary>
    internal AxisSpacingCombinedValue aNums;
    /// <summary>
    /// Adaptive spacing yields a step of 1, hidden yields no step, and Fixed(0.5) yields 0.5.
    /// </summary>
    public Fs.FSharpValueOption<double> GSpacing => GridSpacing switch {
      AxisSpacingCombinedValue._Adaptive _ => Fs.FSharpValueOption<double>.NewValueSome(1d),
      AxisSpacingCombinedValue._Hidden _ => Fs.FSharpValueOption<double>.ValueNone,
      _ => Fs.FSharpValueOption<double>.NewValueSome(((AxisSpacingCombinedValue.Fixed)GridSpacing).item)
    };
    /// <summary>
    /// Evaluates min and max under the substitutions and passes var and lTex through unchanged. It
    /// evaluates numbering and grid spacing with the matching AxisSpacingCombinedValue.EvaluateFrom
    /// overloads and copies the axis type and unit. The constructor receives these in the order
    /// min, max, var, type, numbering, label, grid spacing, unit.
    /// </summary>
    public static AxisSettingsValue EvaluateFrom(GraphTypes.AxisSettings a, Mathematics.SymbolicAlgebra.Substitution.Substitutions subs, char var, string lTex) =>
      new AxisSettingsValue(FastGraphHelpers.EvaluateSubstitutedThird(subs, a.Min), FastGraphHelpers.EvaluateSubstitutedThird(subs, a.Max),
        var, a.AxisType, AxisSpacingCombinedValue.EvaluateFrom(a.AxisNums, subs), lTex, AxisSpacingCombinedValue.EvaluateFrom(a.GridSep, subs), a.Unit);
  }


}
