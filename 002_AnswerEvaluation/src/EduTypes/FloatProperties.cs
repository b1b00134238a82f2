/*
 * A closed set of three cases describing how a float answer is written. Scientific and
 * NonScientific each hold a number with minimum and maximum significant figures, and Zero holds
 * only a count of decimal places. Ordering and equality first rank the cases (Scientific 0,
 * NonScientific 1, Zero 2) and compare contents only within the same case, handing non-Zero
 * contents to FloatComparisonHelpers. Number and ToTex dispatch on the case, and ToTex formats
 * from minSf alone.
 */
namespace EduTypes {
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Globalization;
  using System.Runtime.InteropServices;
  using FSUtils;
  using Microsoft.FSharp.Core;
  using AnswerEvaluation;

  [Serializable]
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  [RequireQualifiedAccess]
  [CompilationMapping(SourceConstructFlags.SumType)]
  public abstract partial class FloatProperties : IEquatable<FloatProperties>, IStructuralEquatable, IComparable<FloatProperties>, IComparable, IStructuralComparable {
    /// <summary>
    /// Internal, so only the nested cases below can derive, keeping the set of cases fixed at
    /// three.
    /// </summary>
    [DebuggerNonUserCode]
    internal FloatProperties() {}

    /// <summary>
    /// Case constructors are internal, so these factories are the public way to build a value.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
    public static FloatProperties NewScientific(double _number, int _minSf, int _maxSf) {
      return new FloatProperties.Scientific(_number, _minSf, _maxSf);
    }

    [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
    public static FloatProperties NewNonScientific(double _number, int _minSf, int _maxSf) {
      return new FloatProperties.NonScientific(_number, _minSf, _maxSf);
    }

    [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
    public static FloatProperties NewZero(int _dp) {
      return new FloatProperties.Zero(_dp);
    }

    /// <summary>
    /// Different cases order by rank alone: a Scientific against a Zero returns 0 - 2 = -2 whatever
    /// the numbers. A non-null value sorts after null, and two nulls compare equal.
    /// </summary>
    public int CompareTo(FloatProperties obj) {
      if (this != null) {
        if (obj != null) {
          var intValue = (this is FloatProperties.Zero) ? 2 : ((this is FloatProperties.NonScientific) ? 1 : 0);
          var intValue2 = (obj is FloatProperties.Zero) ? 2 : ((obj is FloatProperties.NonScientific) ? 1 : 0);
          if (intValue == intValue2) {
            FloatProperties floatProperties = this;
            if (!(floatProperties is FloatProperties.Scientific)) {
              if (floatProperties is FloatProperties.NonScientific) { return FloatComparisonHelpers.CompareNonScientificProperties(this, obj, null); }
              if (floatProperties is FloatProperties.Zero) {
                // The ranks matched, so obj is also a Zero and this cast holds.
                var zero = (FloatProperties.Zero)this;
                var zero2 = (FloatProperties.Zero)obj;
                int dp = zero._dp;
                int dp2 = zero2._dp;
                // Zero(1) sorts before Zero(3).
                if (dp < dp2) { return -1; }
                return dp > dp2 ? 1 : 0;
              }
            }
            // Reached only by the Scientific case, after the other two cases have returned.
            return FloatComparisonHelpers.CompareScientificProperties(this, obj, null);
          }
          return intValue - intValue2;
        }
        return 1;
      }
      if (obj != null) { return -1; }
      return 0;
    }

    /// <summary>
    /// A non-FloatProperties argument throws InvalidCastException; null casts to null and compares
    /// as 1.
    /// </summary>
    public int CompareTo(object obj) { return CompareTo((FloatProperties)obj); }

    /// <summary>
    /// Same ranking as CompareTo, but comp is passed on for the Scientific and NonScientific
    /// contents; the Zero branch does not use it.
    /// </summary>
    public int CompareTo(object obj, IComparer comp) {
      var other = (FloatProperties)obj;
      if (this != null) {
        if ((FloatProperties)obj != null) {
          var intValue = (this is FloatProperties.Zero) ? 2 : ((this is FloatProperties.NonScientific) ? 1 : 0);
          var intValue2 = (other is FloatProperties.Zero) ? 2 : ((other is FloatProperties.NonScientific) ? 1 : 0);
          if (intValue == intValue2) {
            FloatProperties floatProperties = this;
            if (!(floatProperties is FloatProperties.Scientific)) {
              if (floatProperties is FloatProperties.NonScientific) { return FloatComparisonHelpers.CompareNonScientificPropertiesWithComparer(comp, this, other, null); }
              if (floatProperties is FloatProperties.Zero) {
                var zero = (FloatProperties.Zero)this;
                var zero2 = (FloatProperties.Zero)other;
                int dp = zero._dp;
                int dp2 = zero2._dp;
                if (dp < dp2) { return -1; }
                return dp > dp2 ? 1 : 0;
              }
            }
            return FloatComparisonHelpers.CompareScientificPropertiesWithComparer(comp, this, other, null);
          }
          return intValue - intValue2;
        }
        return 1;
      }
      if ((FloatProperties)obj != null) { return -1; }
      return 0;
    }

    public int GetHashCode(IEqualityComparer comp) {
      if (this != null) { return FloatComparisonHelpers.GetFloatPropertiesHashCode(comp, this, null); }
      return 0;
    }

    /// <summary>
    /// Routes through F#'s generic equality comparer so the plain hash matches structural hashing.
    /// </summary>
    public sealed override int GetHashCode() { return GetHashCode(LanguagePrimitives.GenericEqualityComparer); }

    /// <summary>
    /// Unlike Equals(FloatProperties), this overload does not compare case ranks before calling the
    /// helper, and comp is not passed to it.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp) {
      if (this != null) {
        var floatProperties = obj as FloatProperties;
        if (floatProperties != null) { return FloatComparisonHelpers.FloatPropertiesEquals(this, floatProperties, null); }
        return false;
      }
      return !(obj != null);
    }

    public double Number {
      get {
        FloatProperties floatProperties = this;
        if (floatProperties is FloatProperties.NonScientific) { return ((FloatProperties.NonScientific)this)._number; }
        // Only the Zero case has no stored number, so it reports 0.0; the fall-through branch is
        // Scientific.
        if (floatProperties is FloatProperties.Zero) { return 0.0; }
        return ((FloatProperties.Scientific)this)._number;
      }
    }

    /// <summary>
    /// LaTeX text for the value. Zero defers to displayZero; the other cases pick a decimal-place
    /// count from minSf, and maxSf plays no part.
    /// </summary>
    public string ToTex {
      get {
        FloatProperties floatProperties = this;
        if (!(floatProperties is FloatProperties.NonScientific)) {
          if (floatProperties is FloatProperties.Zero) {
            FloatProperties.Zero zero = (FloatProperties.Zero)this;
            return FloatDisplayModule.displayZero(zero._dp);
          }
          FloatProperties.Scientific scientific = (FloatProperties.Scientific)this;
          var n = scientific._number;
          var n2 = scientific._minSf;
          // Worked case: with minSf 3 and a rounded value of -12300, the sign is "-", num is
          // 12300, the exponent is floor(log10 12300) = 4, and the mantissa 1.23 is shown to 2
          // decimal places, followed by \times 10^{4}.
          var a = FloatUtils.roundToSf(n2, n);
          var num = Math.Abs(a);
          string text;
          if (a < 0.0) {
            text = "-";
          } else {
            text = "";
          }
          // The sign is split off so that Log10 only ever sees the magnitude.
          string str = text;
          var num2 = (int)Math.Floor(Math.Log10(num));
          var num3 = num * Math.Pow(10.0, -(double)num2);
          var str2 = FloatDisplayModule.displayDecimalPlaces(n2 - 1, num3);
          return string.Concat(new string[] { str, str2, "\\times 10^{", num2.ToString(CultureInfo.InvariantCulture), "}" });
        }
        // Decimal places = minSf - 1 - exponent. For 0.0456 with minSf 3, the exponent is -2,
        // giving 4 places. For 123.4 with minSf 2, the exponent is 2, giving -1.
        FloatProperties.NonScientific nonScientific = (FloatProperties.NonScientific)this;
        var number = nonScientific._number;
        var n3 = nonScientific._minSf;
        return FloatDisplayModule.displayDecimalPlaces(n3 - 1 - (int)Math.Floor(Math.Log10(Math.Abs(number))), number);
      }
    }

    /// <summary>
    /// Zero prints as "Zero(dp)" in the invariant culture. The other cases pass the case name and
    /// their three fields to ToStr.typeProps.
    /// </summary>
    public override string ToString() {
      FloatProperties floatProperties = this;
      if (!(floatProperties is FloatProperties.NonScientific)) {
        if (floatProperties is FloatProperties.Zero) {
          FloatProperties.Zero zero = (FloatProperties.Zero)this;
          int dp = zero._dp;
          return "Zero" + "(" + dp.ToString(CultureInfo.InvariantCulture) + ")";
        }
        FloatProperties.Scientific scientific = (FloatProperties.Scientific)this;
        double num = scientific._number;
        int minSf = scientific._minSf;
        int maxSf = scientific._maxSf;
        return ToStr.typeProps("Scientific", new object[] { num, minSf, maxSf });
      }
      FloatProperties.NonScientific nonScientific = (FloatProperties.NonScientific)this;
      var number = nonScientific._number;
      var minSf2 = nonScientific._minSf;
      var maxSf2 = nonScientific._maxSf;
      return ToStr.typeProps("NonScientific", new object[] { number, minSf2, maxSf2 });
    }

    /// <summary>
    /// Values of different cases are never equal; same-case pairs are decided by
    /// FloatPropertiesSameCaseEquals.
    /// </summary>
    public bool Equals(FloatProperties obj) {
      if (this != null) {
        if (obj != null) {
          var intValue = (this is FloatProperties.Zero) ? 2 : ((this is FloatProperties.NonScientific) ? 1 : 0);
          var intValue2 = (obj is FloatProperties.Zero) ? 2 : ((obj is FloatProperties.NonScientific) ? 1 : 0);
          if (intValue == intValue2) { return FloatComparisonHelpers.FloatPropertiesSameCaseEquals(this, obj, null); }
          return false;
        }
        return false;
      }
      return !(obj != null);
    }

    /// <summary>
    /// Null or a non-FloatProperties argument gives false.
    /// </summary>
    public sealed override bool Equals(object obj) {
      var floatProperties = obj as FloatProperties;
      if (floatProperties != null) { return Equals(floatProperties); }
      return false;
    }

    [Serializable]
    public class Scientific : FloatProperties {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly double _number;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int _minSf;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int _maxSf;

      [DebuggerNonUserCode]
      internal Scientific(double _number, int _minSf, int _maxSf) {
        this._number = _number;
        this._minSf = _minSf;
        this._maxSf = _maxSf;
      }

      [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
      [DebuggerNonUserCode]
      public double number { [DebuggerNonUserCode] get { return _number; } }

      [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
      [DebuggerNonUserCode]
      public int minSf { [DebuggerNonUserCode] get { return _minSf; } }

      [CompilationMapping(SourceConstructFlags.Field, 0, 2)]
      [DebuggerNonUserCode]
      public int maxSf { [DebuggerNonUserCode] get { return _maxSf; } }
    }

    [Serializable]
    public class NonScientific : FloatProperties {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly double _number;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int _minSf;

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int _maxSf;

      [DebuggerNonUserCode]
      internal NonScientific(double _number, int _minSf, int _maxSf) {
        this._number = _number;
        this._minSf = _minSf;
        this._maxSf = _maxSf;
      }

      [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
      [DebuggerNonUserCode]
      public double number { [DebuggerNonUserCode] get { return _number; } }

      [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
      [DebuggerNonUserCode]
      public int minSf { [DebuggerNonUserCode] get { return _minSf; } }

      [CompilationMapping(SourceConstructFlags.Field, 1, 2)]
      [DebuggerNonUserCode]
      public int maxSf { [DebuggerNonUserCode] get { return _maxSf; } }
    }

    [Serializable]
    public class Zero : FloatProperties {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int _dp;

      [DebuggerNonUserCode]
      internal Zero(int _dp) {
        this._dp = _dp;
      }

      [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
      [DebuggerNonUserCode]
      public int dp { [DebuggerNonUserCode] get { return _dp; } }
    }
  }
}
