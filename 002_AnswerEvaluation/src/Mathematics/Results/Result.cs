/*
 * Result is a tagged union of four numeric forms: a double, an exact Rational, a
 * System.Numerics.Complex, and a complex number with Rational real and imaginary parts. Each
 * nested subclass passes a fixed tag from 0 to 3 to the base constructor, and every member
 * switches on Tag and casts to the matching subclass. Arithmetic stays exact when both operands
 * are rational, catches overflow and falls back to double, and otherwise moves to float and then
 * to complex. The checked helpers turn NaN or infinite values into ValueNone, which is why most
 * operations return FSharpValueOption. Apply and ApplyBivariate dispatch named functions, usually
 * trying the real-valued formula first and retrying in the complex plane when that result is not
 * finite.
 */
namespace Mathematics.Results {
  using AnswerEvaluation;
  using Microsoft.FSharp.Collections;
  using Microsoft.FSharp.Core;
  using System;
  using System.Collections.Generic;
  using System.Numerics;

  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
  [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
  [global::Microsoft.FSharp.Core.CustomComparison]
  [global::Microsoft.FSharp.Core.CustomEquality]
  [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
  [global::Microsoft.FSharp.Core.RequireQualifiedAccess]
  [global::System.Serializable]
  public abstract partial class Result : global::System.IComparable {
    /// <summary>
    /// Sets the tag once; the constructors of FloatResult, RationalCase, ComplexResult and
    /// ComplexRationalResult pass 0, 1, 2 and 3.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal Result(int _tag) {
      this._tag = _tag;
    }

    /// <summary>
    /// Tag value that selects the subclass: 0 float, 1 rational, 2 complex, 3 complex with rational
    /// parts. Every cast in the switch statements below trusts this value to match the runtime
    /// subclass.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal readonly int _tag;

    /// <summary>
    /// Wraps the double as given, with no check, so NaN or infinity can be stored here; checkedFL
    /// is the validating route.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
    public static Result NewFL(double item) {
      return new Result.FloatResult(item);
    }

    /// <summary>
    /// Builds a tag-1 value from an existing Rational without simplifying it.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
    public static Result NewRA(Rational item) {
      return new Result.RationalCase(item);
    }

    /// <summary>
    /// Wraps a Complex without checking its parts; checkedComplex is the validating route.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
    public static Result NewCX(Complex item) {
      return new Result.ComplexResult(item);
    }

    /// <summary>
    /// Keeps both parts exact; a zero imaginary part still yields tag 3, not a rational.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 3)]
    public static Result NewCXRA(Rational _re, Rational _im) {
      return new Result.ComplexRationalResult(_re, _im);
    }

    /// <summary>
    /// Exposes the stored tag so callers can test the case without type checks.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    [System.Diagnostics.DebuggerNonUserCode]
    public int Tag {
      [System.Diagnostics.DebuggerNonUserCode]
      get {
        return this._tag;
      }
    }
    
    /// <summary>
    /// Only the float and rational cases can report true. Complex values, even those with a zero
    /// imaginary part such as 3+0i, fall to the default and return false. A rational is judged by
    /// its numerator's sign alone.
    /// </summary>
    public bool IsPositive {
      get {
        var matchValue = this;
        switch (Tag) {
          case 0:
            return (((Result.FloatResult)matchValue)).item > 0;
          case 1:
            return ((((Result.RationalCase)matchValue)).item).Numerator > 0;
          default:
            return false;
        }
      }
    }
    
    /// <summary>
    /// Complex values are judged by their real part first, and by the imaginary part only when the
    /// real part is exactly zero. For example, 0-2i gives true, -1+5i gives true and 1-2i gives
    /// false.
    /// </summary>
    public bool StartsWithMinus {
      get {
        var matchValue = this;
        switch (Tag) {
          case 0:
            return (((Result.FloatResult)matchValue)).item < 0;
          case 1:
            return ((((Result.RationalCase)matchValue)).item).Numerator < 0;
          case 2: {
              var c = ((Result.ComplexResult)matchValue).item;
              if (c.Real < 0) {
                return true;
              } else {
                if (c.Real == 0) {
                  return c.Imaginary < 0;
                } else {
                  return false;
                }
              }
            }
          default: {
              var r = ((Result.ComplexRationalResult)matchValue);
              var re = r._re;
              var im = r._im;
              if (re.Numerator < 0) {
                return true;
              } else {
                if (re.Numerator == 0) {
                  return im.Numerator < 0;
                } else {
                  return false;
                }
              }
            }
        }
      }
    }
    
    /// <summary>
    /// The rational form must be exactly -1/1, so an unsimplified -2/2 gives false. A complex value
    /// counts only when its imaginary part is zero.
    /// </summary>
    public bool IsMinusOne {
      get {
        var matchValue = this;
        switch (Tag) {
          case 0:
            return (((Result.FloatResult)matchValue)).item == -1;
          case 1: {
              var r = ((Result.RationalCase)matchValue).item;
              if (r.Numerator == -1) {
                return r.Denominator == 1;
              } else {
                return false;
              }
            }
          case 2: {
              var c = ((Result.ComplexResult)matchValue).item;
              if (c.Real == -1) {
                return c.Imaginary == 0;
              } else {
                return false;
              }
            }
          default: {
              var r = ((Result.ComplexRationalResult)matchValue);
              var re = r._re;
              var im = r._im;
              if (re.Numerator == -1 ? re.Denominator == 1 : false) {
                return im.Numerator == 0;
              } else {
                return false;
              }
            }
        }
      }
    }
    
    /// <summary>
    /// Unlike StartsWithMinus, a complex value counts as negative only when its imaginary part is
    /// exactly zero and its real part is below zero. For example, -3+0i gives true and -3+1i gives
    /// false.
    /// </summary>
    public bool IsNegative {
      get {
        var matchValue = this;
        switch (Tag) {
          case 0:
            return (((Result.FloatResult)matchValue)).item < 0;
          case 1:
            return ((((Result.RationalCase)matchValue)).item).Numerator < 0;
          case 2: {
              var c = ((Result.ComplexResult)matchValue).item;
              if (c.Real < 0) {
                return c.Imaginary == 0;
              } else {
                return false;
              }
            }
          default: {
              var r = ((Result.ComplexRationalResult)matchValue);
              var re = r._re;
              var im = r._im;
              if (re.Numerator < 0) {
                return im.Numerator == 0;
              } else {
                return false;
              }
            }
        }
      }
    }
    
    /// <summary>
    /// Rational parts are divided in double precision, so large numerators or denominators can lose
    /// exactness here.
    /// </summary>
    public Complex AsComplex {
      get {
        var matchValue = this;
        switch (Tag) {
          case 0:
            return new Complex((((Result.FloatResult)matchValue)).item, 0);
          case 1: {
              var r = ((Result.RationalCase)matchValue).item;
              return new Complex(((double)r.Numerator) / r.Denominator, 0);
            }
          case 2:
            return ((Result.ComplexResult)matchValue).item;
          default: {
              var r = ((Result.ComplexRationalResult)matchValue);
              var re = r._re;
              var im = r._im;
              return new Complex(((double)re.Numerator) / re.Denominator, ((double)im.Numerator) / im.Denominator);
            }
        }
      }
    }
    
    /// <summary>
    /// Gives ValueNone only for complex forms with a nonzero imaginary part. A complex number with
    /// zero imaginary part yields its real part.
    /// </summary>
    public FSharpValueOption<double> TryToFloat {
      get {
        var matchValue = this;
        switch (Tag) {
          case 0:
            return FSharpValueOption<double>.NewValueSome((((Result.FloatResult)matchValue)).item);
          case 1: {
              var r = ((Result.RationalCase)matchValue).item;
              return FSharpValueOption<double>.NewValueSome(((double)r.Numerator) / r.Denominator);
            }
          case 2: {
              var c = ((Result.ComplexResult)matchValue).item;
              if (c.Imaginary == 0) {
                return FSharpValueOption<double>.NewValueSome(c.Real);
              } else {
                return FSharpValueOption<double>.ValueNone;
              }
            }
          default: {
              var r = ((Result.ComplexRationalResult)matchValue);
              var re = r._re;
              var im = r._im;
              if (im.Numerator == 0) {
                return FSharpValueOption<double>.NewValueSome(((double)re.Numerator) / re.Denominator);
              } else {
                return FSharpValueOption<double>.ValueNone;
              }
            }
        }
      }
    }
    
    /// <summary>
    /// Same conversion as TryToFloat, but it throws a plain System.Exception when the imaginary
    /// part is nonzero. Callers such as the rational fallbacks in the operators only reach it with
    /// real operands.
    /// </summary>
    public double ToFloat {
      get {
        var matchValue = this;
        switch (Tag) {
          case 0:
            return (((Result.FloatResult)matchValue)).item;
          case 1: {
              var r = ((Result.RationalCase)matchValue).item;
              return ((double)r.Numerator) / r.Denominator;
            }
          case 2: {
              var c = ((Result.ComplexResult)matchValue).item;
              if (c.Imaginary == 0) {
                return c.Real;
              } else {
                throw new System.Exception("cannot convert complex to float");
              }
            }
          default: {
              var r = ((Result.ComplexRationalResult)matchValue);
              var re = r._re;
              var im = r._im;
              if (im.Numerator == 0) {
                return ((double)re.Numerator) / re.Denominator;
              } else {
                throw new System.Exception("cannot convert complex to float");
              }
            }
        }
      }
    }
    
    /// <summary>
    /// The sign of the imaginary part is printed as is, after a literal '+'. So 1-2i gives "1+-2I",
    /// and the rational form gives something like re + "+" + im + "I".
    /// </summary>
    public override string ToString() {
      var matchValue = this;
      switch (Tag) {
        case 0:
          return ((((Result.FloatResult)matchValue)).item).ToString();
        case 1:
          return ((((Result.RationalCase)matchValue)).item).ToString();
        case 2: {
            var c = ((Result.ComplexResult)matchValue).item;
            return ((c.Real).ToString() + "+") + (c.Imaginary).ToString() + "I";
          }
        default: {
            var r = ((Result.ComplexRationalResult)matchValue);
            var re = r._re;
            var im = r._im;
            return ((re.ToString() + "+") + (im.ToString()) + "I");
          }
      }
    }
    
    /// <summary>
    /// Returns a shared function from ResultOperations that takes a (numerator, denominator) pair
    /// and yields an optional Result. The operator + and TryPlus/TryTimes feed it raw sums and
    /// products.
    /// </summary>
    public static FSharpFunc<global::System.Tuple<int, int>, FSharpValueOption<Result>> CheckedAndSimplifiedRA {
      get {
        return ResultOperations.PairToRationalResult.Instance;
      }
    }
    
    /// <summary>
    /// Rejects NaN and both infinities, so every Some it returns holds a finite double.
    /// </summary>
    public static FSharpValueOption<Result> checkedFL(double f) {
      if (((double.IsNaN(f) ? true : double.IsNegativeInfinity(f)) ? true : double.IsPositiveInfinity(f))) {
        return FSharpValueOption<Result>.ValueNone;
      } else {
        return FSharpValueOption<Result>.NewValueSome(NewFL(f));
      }
    }
    
    /// <summary>
    /// A value is rejected if either part is NaN or infinite.
    /// </summary>
    public static FSharpValueOption<Result> checkedComplex(Complex c) {
      var re = c.Real;
      var im = c.Imaginary;
      if ((((((((double.IsNaN(re) ? true : double.IsNegativeInfinity(re)) ? true : double.IsPositiveInfinity(re)) ? true : double.IsNaN(im)) ? true : double.IsNegativeInfinity(im)) ? true : double.IsPositiveInfinity(im))))) {
        return FSharpValueOption<Result>.ValueNone;
      } else {
        return FSharpValueOption<Result>.NewValueSome(NewCX(c));
      }
    }
    
    /// <summary>
    /// Throws ArgumentException for any argument that is not a Result, null included, instead of
    /// returning false. Values with different tags are never equal, so RA(1/2) and FL(0.5) compare
    /// unequal; approx is the cross-form test.
    /// </summary>
    public override bool Equals(object yobj) {
      var matchValue = yobj as Result;
      if (matchValue == null) {
        throw new global::System.ArgumentException("cannot compare values of different types", "yobj");
      } else {
        var other = matchValue;
        var matchValue_1 = this;
        switch (Tag) {
          case 0:
            if (other.Tag == 0) {
              var fl = ((Result.FloatResult)matchValue_1);
              var _fl = ((Result.FloatResult)other);
              // Plain double equality, so a stored NaN is not equal to itself.
              return (fl.item) == (_fl.item);
            } else {
              return false;
            }
          case 1:
            if (other.Tag == 1) {
              var ra = ((Result.RationalCase)matchValue_1);
              var _ra = ((Result.RationalCase)other);
              // Rational equality is delegated to Rational's structural Equals, so whether 1/2
              // equals 2/4 depends on that type.
              return (ra.item).Equals(_ra.item, LanguagePrimitives.GenericEqualityComparer);
            } else {
              return false;
            }
          case 2:
            if (other.Tag == 2) {
              var cx = ((Result.ComplexResult)matchValue_1);
              var _cx = ((Result.ComplexResult)other);
              return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(cx.item, _cx.item);
            } else {
              return false;
            }
          default:
            if (other.Tag == 3) {
              var cxra = ((Result.ComplexRationalResult)matchValue_1);
              var _cxra = ((Result.ComplexRationalResult)other);
              if ((cxra._re).Equals(_cxra._re, LanguagePrimitives.GenericEqualityComparer)) {
                return (cxra._im).Equals(_cxra._im, LanguagePrimitives.GenericEqualityComparer);
              } else {
                return false;
              }
            } else {
              return false;
            }
        }
      }
    }
    
    /// <summary>
    /// Hashes only the payload of each case, matching the fields Equals compares. The tag-3 case
    /// hashes a Tuple of both parts.
    /// </summary>
    public override int GetHashCode() {
      var matchValue = this;
      switch (Tag) {
        case 0:
          return (((Result.FloatResult)matchValue)).item.GetHashCode();
        case 1: {
            var ra = ((Result.RationalCase)matchValue);
            return (ra.item).GetHashCode();
          }
        case 2: {
            var cx = ((Result.ComplexResult)matchValue);
            return (cx.item).GetHashCode();
          }
        default: {
            var cxra = ((Result.ComplexRationalResult)matchValue);
            return (new global::System.Tuple<Rational, Rational>(cxra._re, cxra._im)).GetHashCode();
          }
      }
    }
    
    /// <summary>
    /// Within one tag it orders by payload. When the tags differ it returns -1 whichever side has
    /// the lower tag. A non-Result argument throws ArgumentException, as in Equals.
    /// </summary>
    global::System.Int32 global::System.IComparable.CompareTo(global::System.Object yobj) {
      var matchValue = yobj as Result;
      if (matchValue == null) {
        throw new global::System.ArgumentException("cannot compare values of different types", "yobj");
      } else {
        var other = matchValue;
        var matchValue_1 = this;
        switch (Tag) {
          case 0:
            if (other.Tag == 0) {
              var fl = ((Result.FloatResult)matchValue_1);
              var _fl = ((Result.FloatResult)other);
              return (fl.item).CompareTo(_fl.item);
            } else {
              return -1;
            }
          case 1:
            if (other.Tag == 1) {
              var ra = ((Result.RationalCase)matchValue_1);
              var _ra = ((Result.RationalCase)other);
              var _this = ra.item;
              var that = _ra.item;
              // Rationals are ordered by numerator, then by denominator, not by numeric value. For
              // example, 1/2 against 1/3 has equal numerators and 2 < 3, so it returns -1.
              if ((_this.Numerator) == (that.Numerator)) {
                return (_this.Denominator).CompareTo(that.Denominator);
              } else {
                return (_this.Numerator).CompareTo(that.Numerator);
              }
            } else {
              return -1;
            }
          case 2:
            if (other.Tag == 2) {
              var cx = ((Result.ComplexResult)matchValue_1);
              var _cx = ((Result.ComplexResult)other);
              var _this = cx.item;
              var that = _cx.item;
              // Complex values are ordered by real part, then by imaginary part on a tie.
              if (_this.Real == that.Real) {
                return (_this.Imaginary).CompareTo(that.Imaginary);
              } else {
                return (_this.Real).CompareTo(that.Real);
              }
            } else {
              return -1;
            }
          default:
            if (other.Tag == 3) {
              var cxra = ((Result.ComplexRationalResult)matchValue_1);
              var _cxra = ((Result.ComplexRationalResult)other);
              // The real parts are compared with Equals first, and the imaginary parts decide only
              // on a tie. Each part uses the same numerator-then-denominator order as tag 1.
              if ((cxra._re).Equals(_cxra._re, LanguagePrimitives.GenericEqualityComparer)) {
                var _this = cxra._im;
                var that = _cxra._im;
                if ((_this.Numerator) == (that.Numerator)) {
                  return (_this.Denominator).CompareTo(that.Denominator);
                } else {
                  return (_this.Numerator).CompareTo(that.Numerator);
                }
              } else {
                var _this = cxra._re;
                var that = _cxra._re;
                if ((_this.Numerator) == (that.Numerator)) {
                  return (_this.Denominator).CompareTo(that.Denominator);
                } else {
                  return (_this.Numerator).CompareTo(that.Numerator);
                }
              }
            } else {
              return -1;
            }
        }
      }
    }
    
    /// <summary>
    /// Reciprocal as an optional value. The None cases are a zero float, a rational whose Inverse
    /// is ValueNone, and any non-finite complex or float result.
    /// </summary>
    public FSharpValueOption<Result> inverse {
      get {
        var matchValue = this;
        switch (Tag) {
          case 0: {
              var f = ((Result.FloatResult)matchValue).item;
              // Float zero is handled before dividing, so 1/0 never produces infinity here.
              if (f == 0) {
                return FSharpValueOption<Result>.ValueNone;
              } else {
                // 1/f can still overflow for tiny f: 1e-320 gives 1e320, which is infinite as a
                // double, so checkedFL returns ValueNone.
                return checkedFL(1 / f);
              }
            }
          case 1:
            // Rational.Inverse is itself optional; a ValueNone from it passes through unchanged,
            // and otherwise RationalToResult wraps the value.
            return ValueOption.Map<Rational, Result>(ResultOperations.RationalToResult.Instance, ((Result.RationalCase)matchValue).item.Inverse);
          case 2:
            return checkedComplex(Complex.Reciprocal(((Result.ComplexResult)matchValue).item));
          default: {
              var r = ((Result.ComplexRationalResult)matchValue);
              var re = r._re;
              var im = r._im;
              // Uses 1/(a+bi) = (a-bi)/(a^2+b^2): the squared magnitude is inverted exactly and
              // handed with both parts to ComplexDivider. For example, 1+1i gives denominator 2
              // and inverse 1/2.
              var denominator = ((im * im) + (re * re));
              return ValueOption.Map<Rational, Result>(new ResultOperations.ComplexDivider(re, im), denominator.Inverse);
            }
        }
      }
    }
    
    /// <summary>
    /// Loose equality across forms. Two rationals must match exactly. Two values with float views
    /// go to Numeric.approxEqMorePrecise. Anything else is compared as Complex with an absolute,
    /// then a relative, tolerance.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new global::System.Int32[]{ 1, 1 })]
    public static bool approx(Result x, Result y) {
      if (x.Tag == 1 ? y.Tag == 1 : false) {
        var other = (((Result.RationalCase)y)).item;
        var _this = (((Result.RationalCase)x)).item;
        return (_this).Equals(other, LanguagePrimitives.GenericEqualityComparer);
      }
      // AsMaybeFloat returns a nullable view; both operands need one for the real-valued
      // comparison.
      var matchValue = ResultAPs.AsMaybeFloat(x);
      if (matchValue != null) {
        var matchValue_1 = ResultAPs.AsMaybeFloat(y);
        if (matchValue_1 != null) {
          return Numeric.approxEqMorePrecise(matchValue.Value, matchValue_1.Value);
        }
      }
      var z1 = x.AsComplex;
      var z2 = y.AsComplex;
      var diff = (z1 - z2);
      // An absolute tolerance of 5e-6 on the complex difference catches values close to zero.
      if (diff.Magnitude < 0.000005) {
        return true;
      } else {
        // The relative test uses y's magnitude only, so approx(x, y) and approx(y, x) can differ.
        // For example, with z1 = 1000000 and z2 = 1000000.5, the difference of 0.5 fails the
        // absolute test, but |z1/z2 - 1| is about 5e-7, which passes.
        if (z2.Magnitude >= 1) {
          diff = ((z1 / z2) - (Complex.One));
          return diff.Magnitude < 0.000001;
        } else {
          return false;
        }
      }
    }
    
    /// <summary>
    /// Tests a relation by the sign from ResultOperations.CompareResults. When that comparison
    /// yields ValueNone, every ordering relation gives false. Relation.Equals uses approx instead.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new global::System.Int32[]{ 1, 1, 1 })]
    public static bool probablySatisfies(Relation rel, Result x, Result y) {
      switch (rel) {
        case Relation.Less: {
            // Less holds when CompareResults gives a positive value, so the sign convention of
            // CompareResults decides the direction of every case below.
            var matchValue = ResultOperations.CompareResults(x, y, null);
            if (matchValue.IsNone) {
              return false;
            } else {
              return matchValue.Value > 0;
            }
          }
        case Relation.LEq: {
            // LEq accepts zero as well as a positive value.
            var matchValue = ResultOperations.CompareResults(x, y, null);
            if (matchValue.IsNone) {
              return false;
            } else {
              return matchValue.Value >= 0;
            }
          }
        case Relation.Equals:
          return approx(x, y);
        case Relation.GEq: {
            // GEq holds when CompareResults gives zero or a negative value, mirroring LEq.
            var matchValue = ResultOperations.CompareResults(x, y, null);
            if (matchValue.IsNone) {
              return false;
            } else {
              return matchValue.Value <= 0;
            }
          }
        case Relation.Greater: {
            // Greater holds when CompareResults gives a negative value, mirroring Less.
            var matchValue = ResultOperations.CompareResults(x, y, null);
            if (matchValue.IsNone) {
              return false;
            } else {
              return matchValue.Value < 0;
            }
          }
        // Reached only for Relation values outside the five cases handled above.
        default:
          throw new global::Microsoft.FSharp.Core.MatchFailureException(@"D:\a\1\s\Mathematics\Primitives\Result.fs", 366, 14);
      }
    }
    
    /// <summary>
    /// Negates each case in its own form, so a rational stays rational and a tag-3 value negates
    /// both parts.
    /// </summary>
    public static Result operator -(Result x) {
      var matchValue = x;
      switch (x.Tag) {
        case 0:
          return NewFL(-(((Result.FloatResult)matchValue)).item);
        case 1: {
            var r = ((Result.RationalCase)matchValue).item;
            // The numerator is negated with unchecked int arithmetic, and the denominator is kept
            // as is.
            return NewRA(new Rational(-r.Numerator, r.Denominator));
          }
        case 2:
          return NewCX(-((Result.ComplexResult)matchValue).item);
        default: {
            var r = ((Result.ComplexRationalResult)matchValue);
            var re = r._re;
            var im = r._im;
            return NewCXRA(new Rational(-re.Numerator, re.Denominator), new Rational(-im.Numerator, im.Denominator));
          }
      }
    }
    
    /// <summary>
    /// Two rationals are added exactly when possible. If both operands have float views, the sum is
    /// a float. A rational paired with a tag-3 value keeps exact parts. Everything else becomes a
    /// Complex sum.
    /// </summary>
    public static Result operator +(Result x, Result y) {
      if (x.Tag == 1 ? y.Tag == 1 : false) {
        var _ra = (((Result.RationalCase)y)).item;
        var ra = (((Result.RationalCase)x)).item;
        Result res;
        try {
          // a/b + c/d is formed as (ad + bc, bd) inside a checked context, so overflow raises and
          // is caught below. For example, 1/2 + 1/3 gives the pair (5, 6).
          var matchValue = CheckedAndSimplifiedRA.Invoke(checked(new global::System.Tuple<int, int>(ra.Numerator * _ra.Denominator + ra.Denominator * _ra.Numerator, ra.Denominator * _ra.Denominator)));
          if (matchValue.IsNone) {
            // When the pair is refused, the sum is recomputed in doubles rather than failing.
            res = NewFL(x.ToFloat + y.ToFloat);
          } else {
            res = matchValue.Value;
          }
        } catch (global::System.Exception) {
          res = NewFL(x.ToFloat + y.ToFloat);
        }
        return res;
      }
      // Float views are tried before the exact complex-rational cases, so those cases apply only
      // when a float view is missing.
      var matchValue_1 = ResultAPs.AsMaybeFloat(x);
      if (matchValue_1 != null) {
        var matchValue_2 = ResultAPs.AsMaybeFloat(y);
        if (matchValue_2 != null) {
          return NewFL(matchValue_1.Value + matchValue_2.Value);
        }
      }
      // Adding a rational to a tag-3 value changes only the real part, in either order; two tag-3
      // values add part by part.
      switch (x.Tag) {
        case 1:
          if (y.Tag == 3) {
            var cxra = ((Result.ComplexRationalResult)y);
            var re = ((Result.RationalCase)x).item;
            return NewCXRA(cxra._re + re, cxra._im);
          }
          break;
        case 3: {
            var cxra_1 = ((Result.ComplexRationalResult)x);
            switch (y.Tag) {
              case 1: {
                  var re_2 = ((Result.RationalCase)y).item;
                  return NewCXRA(cxra_1._re + re_2, cxra_1._im);
                }
              case 3: {
                  var that = ((Result.ComplexRationalResult)y);
                  return NewCXRA(cxra_1._re + that._re, cxra_1._im + that._im);
                }
            }
            break;
          }
      }
      // Any other mix, including float with complex, goes through Complex; a tag-3 value loses
      // exactness at this point.
      return NewCX(x.AsComplex + y.AsComplex);
    }
    
    /// <summary>
    /// Optional version of +. Unlike +, a refused rational pair yields ValueNone instead of a
    /// float. Overflow falls back to a checked double sum. Mixed exact complex cases are not kept;
    /// they go straight to checkedComplex.
    /// </summary>
    public static FSharpValueOption<Result> TryPlus(Result x, Result y) {
      if (x.Tag == 1 ? y.Tag == 1 : false) {
        var _ra = (((Result.RationalCase)y)).item;
        var ra = (((Result.RationalCase)x)).item;
        FSharpValueOption<Result> res;
        try {
          // Same (ad + bc, bd) pair as in operator +, in a checked context.
          res = CheckedAndSimplifiedRA.Invoke(checked(new global::System.Tuple<int, int>(ra.Numerator * _ra.Denominator + ra.Denominator * _ra.Numerator, ra.Denominator * _ra.Denominator)));
        } catch (global::System.Exception) {
          res = checkedFL(x.ToFloat + y.ToFloat);
        }
        return res;
      }
      var matchValue = ResultAPs.AsMaybeFloat(x);
      if (matchValue != null) {
        var matchValue_1 = ResultAPs.AsMaybeFloat(y);
        if (matchValue_1 != null) {
          return checkedFL(matchValue.Value + matchValue_1.Value);
        }
      }
      return checkedComplex(x.AsComplex + y.AsComplex);
    }
    
    /// <summary>
    /// Optional product. Two rationals give the checked pair (ac, bd), and overflow falls back to a
    /// checked double product. The remaining cases use float views or Complex, with non-finite
    /// results becoming ValueNone.
    /// </summary>
    public static FSharpValueOption<Result> TryTimes(Result x, Result y) {
      if (x.Tag == 1 ? y.Tag == 1 : false) {
        var _ra = (((Result.RationalCase)y)).item;
        var ra = (((Result.RationalCase)x)).item;
        FSharpValueOption<Result> res;
        try {
          res = CheckedAndSimplifiedRA.Invoke(checked(new global::System.Tuple<int, int>(ra.Numerator * _ra.Numerator, ra.Denominator * _ra.Denominator)));
        } catch (global::System.Exception) {
          res = checkedFL(x.ToFloat * y.ToFloat);
        }
        return res;
      }
      var matchValue = ResultAPs.AsMaybeFloat(x);
      if (matchValue != null) {
        var matchValue_1 = ResultAPs.AsMaybeFloat(y);
        if (matchValue_1 != null) {
          return checkedFL(matchValue.Value * matchValue_1.Value);
        }
      }
      return checkedComplex(x.AsComplex * y.AsComplex);
    }
    
    /// <summary>
    /// Product with the same fallback order as +: exact rational, then float, then exact mixed
    /// complex-rational, then Complex.
    /// </summary>
    public static Result operator *(Result x, Result y) {
      if (x.Tag == 1 ? y.Tag == 1 : false) {
        var _ra = (((Result.RationalCase)y)).item;
        var ra = (((Result.RationalCase)x)).item;
        Result res;
        try {
          // Both products are checked, so an overflowing numerator or denominator lands in the
          // catch and yields a float product. For example, 2/3 * 3/4 reaches SimpRA(6, 12).
          var newNum = checked(ra.Numerator * _ra.Numerator);
          var newDen = checked(ra.Denominator * _ra.Denominator);
          res = NewRA(Rational.SimpRA(newNum, newDen));
        } catch (global::System.Exception) {
          res = NewFL(x.ToFloat * y.ToFloat);
        }
        return res;
      }
      var matchValue = ResultAPs.AsMaybeFloat(x);
      if (matchValue != null) {
        var matchValue_1 = ResultAPs.AsMaybeFloat(y);
        if (matchValue_1 != null) {
          return NewFL(matchValue.Value * matchValue_1.Value);
        }
      }
      // A rational times a tag-3 value scales both parts, in either order.
      switch (x.Tag) {
        case 1:
          if (y.Tag == 3) {
            var cxra = ((Result.ComplexRationalResult)y);
            var re = ((Result.RationalCase)x).item;
            return NewCXRA(cxra._re * re, cxra._im * re);
          }
          break;
        case 3: {
            var _this = ((Result.ComplexRationalResult)x);
            switch (y.Tag) {
              case 1: {
                  var re_2 = ((Result.RationalCase)y).item;
                  return NewCXRA(_this._re * re_2, _this._im * re_2);
                }
              case 3: {
                  var cxra_2 = ((Result.ComplexRationalResult)y);
                  var re_3 = cxra_2._re;
                  var re_4 = _this._re;
                  var im_1 = cxra_2._im;
                  var im_2 = _this._im;
                  // (a+bi)(c+di) = (ac - bd) + (bc + ad)i with a, b from x and c, d from y. For
                  // example, (1+2i)(3+4i) = -5+10i.
                  return NewCXRA(((re_4 * re_3) - (im_2 * im_1)), ((im_2 * re_3) + (im_1 * re_4)));
                }
            }
            break;
          }
      }
      // Remaining mixes multiply as Complex without a finiteness check.
      return NewCX(x.AsComplex * y.AsComplex);
    }
    
    /// <summary>
    /// Division multiplies x by y's inverse, so it is ValueNone exactly when inverse is, for
    /// example when y is float zero. The product itself is not checked for finiteness.
    /// </summary>
    public static FSharpValueOption<Result> operator /(Result x, Result y) {
      var matchValue = y.inverse;
      if (matchValue.IsNone) {
        return FSharpValueOption<Result>.ValueNone;
      } else {
        var iy = matchValue.Value;
        return FSharpValueOption<Result>.NewValueSome(x * iy);
      }
    }
    
    /// <summary>
    /// Integer power helper for Pow. Pow turns a negative exponent into a positive one before
    /// calling, by swapping numerator and denominator.
    /// </summary>
    private static int PowInt(int value, int exponent) {
      // Powers of two up to 2^30 use a shift; 1 << 31 would wrap to int.MinValue, so exponent 31
      // and above take the general path.
      if (value == 2 && exponent >= 0 && exponent < 31) {
        return 1 << exponent;
      } else if (exponent >= 0) {
        return Operators.OperatorIntrinsics.PowInt32(value, exponent);
      } else {
        return 1 / Operators.OperatorIntrinsics.PowInt32(value, exponent);
      }
    }
    
    /// <summary>
    /// Power with exact results where possible. A rational base with an integer rational exponent
    /// is computed exactly. A fractional exponent is computed exactly when Numeric.tryIntegerRoot
    /// gives both roots. Complex operands use Complex.Pow. Negative real bases with rational
    /// exponents are reduced to positive bases. All other cases use Math.Pow, checked for
    /// finiteness.
    /// </summary>
    public static FSharpValueOption<Result> Pow(Result x, Result y) {
      // The loop runs again only after x is replaced by -x below, so the positive base can go back
      // through the exact and real paths.
      while (true) {
        if (x.Tag == 1 ? y.Tag == 1 : false) {
          var rx = (((Result.RationalCase)x)).item;
          var ry = (((Result.RationalCase)y)).item;
          // Integer exponent: raise numerator and denominator separately. For example, (2/3)^-2
          // swaps the two to give PowInt(3, 2) = 9 and PowInt(2, 2) = 4, then SimpRA(9, 4).
          if (ry.Denominator == 1) {
            FSharpValueOption<Result> result_of_expression;
            try {
              Result res;
              if (ry.Numerator >= 0) {
                var num = PowInt(rx.Numerator, ry.Numerator);
                var den = PowInt(rx.Denominator, ry.Numerator);
                res = NewRA(Rational.SimpRA(num, den));
              } else {
                var num = PowInt(rx.Denominator, -ry.Numerator);
                var den = PowInt(rx.Numerator, -ry.Numerator);
                res = NewRA(Rational.SimpRA(num, den));
              }
              result_of_expression = FSharpValueOption<Result>.NewValueSome(res);
            } catch (global::System.Exception) {
              result_of_expression = checkedFL(Math.Pow(x.ToFloat, y.ToFloat));
            }
            return result_of_expression;
          }
          // The exponent's denominator is the root index. The denominator's root is computed only
          // when the numerator's root exists, and both must exist for the exact path.
          var rootNum = Numeric.tryIntegerRoot(rx.Numerator, ry.Denominator);
          var rootDen = rootNum.IsSome ? Numeric.tryIntegerRoot(rx.Denominator, ry.Denominator) : FSharpValueOption<int>.ValueNone;
          if (rootNum.IsSome && rootDen.IsSome) {
            FSharpValueOption<Result> result_of_expression;
            try {
              Result res;
              if (ry.Numerator >= 0) {
                var num = PowInt(rootNum.Value, ry.Numerator);
                var den = PowInt(rootDen.Value, ry.Numerator);
                // The roots are raised to the exponent's numerator, with swapping for a negative
                // numerator as above. The result is built with new Rational rather than SimpRA.
                res = NewRA(new Rational(num, den));
              } else {
                var num = PowInt(rootDen.Value, -ry.Numerator);
                var den = PowInt(rootNum.Value, -ry.Numerator);
                res = NewRA(new Rational(num, den));
              }
              result_of_expression = FSharpValueOption<Result>.NewValueSome(res);
            } catch (global::System.Exception) {
              result_of_expression = checkedFL(Math.Pow(x.ToFloat, y.ToFloat));
            }
            return result_of_expression;
          }
        }
        // A complex base or exponent, exact (tag 3) or not (tag 2), takes the complex power.
        if (x.Tag >= 2 || y.Tag >= 2) {
          return checkedComplex(Complex.Pow(x.AsComplex, y.AsComplex));
        }
        // Math.Pow is used directly unless the exponent is rational and the base is negative. A
        // negative base with a float exponent can therefore give NaN, which checkedFL turns into
        // ValueNone.
        if (y.Tag != 1 || !(x.ToFloat < 0)) {
          return checkedFL(Math.Pow(x.ToFloat, y.ToFloat));
        }
        var exponent = (((Result.RationalCase)y)).item;
        // A negative base with an even-denominator exponent has no real value, as with (-4)^(1/2),
        // so the result is ValueNone.
        if (exponent.Denominator % 2 == 0) {
          return FSharpValueOption<Result>.ValueNone;
        }
        // An odd numerator over an odd denominator makes the power odd, so the result is minus the
        // power of -x. For example, FL(-8) with RA(1/3) becomes the negation of Pow(FL(8),
        // RA(1/3)), about -2.
        if (exponent.Numerator % 2 != 0) {
          return ValueOption.Map<Result, Result>(ResultOperations.ResultNegation.Instance, Pow(-x, y));
        }
        // An even numerator over an odd denominator gives the same value as the positive base. For
        // example, FL(-8) with RA(2/3) loops with FL(8) and yields about 4.
        x = -x;
      }
    }
    
    /// <summary>
    /// Applies a named one-argument function. Most cases evaluate the real formula for float and
    /// rational inputs and retry with Complex when the real result is NaN or infinite. Several
    /// cases need a real value through TryToFloat. The result is ValueNone whenever the final value
    /// is not finite.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new global::System.Int32[]{ 1, 1 })]
    public static FSharpValueOption<Result> Apply(Univariate u, Result x) {
      switch (u) {
        case Univariate.Log:
          switch (x.Tag) {
            case 0:
            case 1: {
                // For example, Log(-1) gives NaN from Math.Log, so the retry with
                // Complex.Log(-1+0i) returns the complex result with imaginary part pi.
                var matchValue = checkedFL(Math.Log(x.ToFloat));
                if (matchValue.IsNone) {
                  return checkedComplex(Complex.Log(new Complex(x.ToFloat, 0)));
                } else {
                  return matchValue;
                }
              }
            default:
              return checkedComplex(Complex.Log(x.AsComplex));
          }
        case Univariate.Exp:
          switch (x.Tag) {
            case 0:
            case 1: {
                var matchValue = checkedFL(Math.Exp(x.ToFloat));
                if (matchValue.IsNone) {
                  return checkedComplex(Complex.Exp(new Complex(x.ToFloat, 0)));
                } else {
                  return matchValue;
                }
              }
            default:
              return checkedComplex(Complex.Exp(x.AsComplex));
          }
        case Univariate.Sqrt:
          // Real square root only: a complex input with a nonzero imaginary part gives ValueNone
          // before CheckedSqrtFunction runs. ComplexSqrt is the case that handles negative and
          // complex inputs.
          return ValueOption.Bind<double, Result>(ResultOperations.CheckedSqrtFunction.Instance, x.TryToFloat);
        case Univariate.Neg:
          return FSharpValueOption<Result>.NewValueSome(-x);
        // Float and rational inputs keep their form. Complex inputs give their magnitude as a
        // float.
        case Univariate.Abs:
          switch (x.Tag) {
            case 0: {
                var f = ((Result.FloatResult)x).item;
                return FSharpValueOption<Result>.NewValueSome(NewFL(Math.Abs(f)));
              }
            case 1: {
                var r = ((Result.RationalCase)x).item;
                // Math.Abs(int.MinValue) throws OverflowException, so that numerator is made
                // positive in double arithmetic and the result becomes a float.
                if (r.Numerator == int.MinValue) {
                  return FSharpValueOption<Result>.NewValueSome(NewFL(Math.Abs((double)r.Numerator) / r.Denominator));
                } else {
                  return FSharpValueOption<Result>.NewValueSome(NewRA(new Rational(Math.Abs(r.Numerator), r.Denominator)));
                }
              }
            default:
              return checkedFL(x.AsComplex.Magnitude);
          }
        // Small non-negative integers give an exact rational factorial. Other real inputs use
        // factorialExt as a float. Complex inputs give ValueNone.
        case Univariate.Fact: {
            var matchValue = ResultAPs.AsMaybeInt(x);
            // The cap is 12 because 12! = 479001600 fits in an int while 13! = 6227020800 does
            // not. Adding 0.5 before truncation rounds factorialExt's double to the nearest
            // integer.
            if (matchValue != null && matchValue.Value >= 0 && matchValue.Value <= 12) {
              var value = ((int)(Numeric.SpecialFunctions.factorialExt(matchValue.Value) + 0.5));
              return FSharpValueOption<Result>.NewValueSome(NewRA(new Rational(value, 1)));
            }
            switch (x.Tag) {
              case 0:
              case 1:
                // Negative integers and integers above 12 also reach this path, along with
                // non-integers, and a non-finite value becomes ValueNone.
                return checkedFL(Numeric.SpecialFunctions.factorialExt(x.ToFloat));
              default:
                return FSharpValueOption<Result>.ValueNone;
            }
          }
        case Univariate.Floor:
          // Floor, Ceiling, Sign and Indicator need a real value: complex inputs with a nonzero
          // imaginary part give ValueNone, and the mapped function always yields Some otherwise.
          return ValueOption.Map<double, Result>(ResultOperations.FloorFunction.Instance, x.TryToFloat);
        case Univariate.Sin:
          switch (x.Tag) {
            case 0:
            case 1: {
                var matchValue = checkedFL(Math.Sin(x.ToFloat));
                if (matchValue.IsNone) {
                  return checkedComplex(Complex.Sin(new Complex(x.ToFloat, 0)));
                } else {
                  return matchValue;
                }
              }
            default:
              return checkedComplex(Complex.Sin(x.AsComplex));
          }
        case Univariate.Cos:
          switch (x.Tag) {
            case 0:
            case 1: {
                var matchValue = checkedFL(Math.Cos(x.ToFloat));
                if (matchValue.IsNone) {
                  return checkedComplex(Complex.Cos(new Complex(x.ToFloat, 0)));
                } else {
                  return matchValue;
                }
              }
            default:
              return checkedComplex(Complex.Cos(x.AsComplex));
          }
        case Univariate.Tan:
          switch (x.Tag) {
            case 0:
            case 1: {
                var matchValue = checkedFL(Math.Tan(x.ToFloat));
                if (matchValue.IsNone) {
                  return checkedComplex(Complex.Tan(new Complex(x.ToFloat, 0)));
                } else {
                  return matchValue;
                }
              }
            default:
              return checkedComplex(Complex.Tan(x.AsComplex));
          }
        case Univariate.Asin:
          // Asin, Acos and Atan bind checked functions over the real view, so both a complex input
          // and an invalid real result can give ValueNone.
          return ValueOption.Bind<double, Result>(ResultOperations.CheckedAsinFunction.Instance, x.TryToFloat);
        case Univariate.Acos:
          return ValueOption.Bind<double, Result>(ResultOperations.CheckedAcosFunction.Instance, x.TryToFloat);
        case Univariate.Atan:
          return ValueOption.Bind<double, Result>(ResultOperations.CheckedAtanFunction.Instance, x.TryToFloat);
        // Cosecant as 1/sin. When the real reciprocal is infinite, as at x = 0, it retries with
        // the complex reciprocal of the complex sine.
        case Univariate.Csc:
          switch (x.Tag) {
            case 0:
            case 1: {
                var fx = x.ToFloat;
                var matchValue = checkedFL(1 / Math.Sin(fx));
                if (matchValue.IsNone) {
                  var cmplx = new Complex(x.ToFloat, 0);
                  return checkedComplex(Complex.Reciprocal(Complex.Sin(cmplx)));
                } else {
                  return matchValue;
                }
              }
            default:
              return checkedComplex(Complex.Reciprocal(Complex.Sin(x.AsComplex)));
          }
        case Univariate.Sec:
          switch (x.Tag) {
            case 0:
            case 1: {
                var fx = x.ToFloat;
                var matchValue = checkedFL(1 / Math.Cos(fx));
                if (matchValue.IsNone) {
                  var cmplx = new Complex(x.ToFloat, 0);
                  return checkedComplex(Complex.Reciprocal(Complex.Cos(cmplx)));
                } else {
                  return matchValue;
                }
              }
            default:
              return checkedComplex(Complex.Reciprocal(Complex.Cos(x.AsComplex)));
          }
        // Cotangent is computed as cos/sin in both the real and the complex path, with the complex
        // path used when the real quotient is not finite.
        case Univariate.Cot:
          switch (x.Tag) {
            case 0:
            case 1: {
                var fx = x.ToFloat;
                var matchValue = checkedFL(Math.Cos(fx) / (Math.Sin(fx)));
                if (matchValue.IsNone) {
                  var cmplx = new Complex(x.ToFloat, 0);
                  var cosval = Complex.Cos(cmplx);
                  var sinval = Complex.Sin(cmplx);
                  return checkedComplex(cosval / (sinval));
                } else {
                  return matchValue;
                }
              }
            default: {
                var z = x.AsComplex;
                return checkedComplex(Complex.Cos(z) / (Complex.Sin(z)));
              }
          }
        case Univariate.Sinh:
          switch (x.Tag) {
            case 0:
            case 1: {
                var matchValue = checkedFL(Math.Sinh(x.ToFloat));
                if (matchValue.IsNone) {
                  return checkedComplex(Complex.Sinh(new Complex(x.ToFloat, 0)));
                } else {
                  return matchValue;
                }
              }
            default:
              return checkedComplex(Complex.Sinh(x.AsComplex));
          }
        case Univariate.Cosh:
          switch (x.Tag) {
            case 0:
            case 1: {
                var matchValue = checkedFL(Math.Cosh(x.ToFloat));
                if (matchValue.IsNone) {
                  return checkedComplex(Complex.Cosh(new Complex(x.ToFloat, 0)));
                } else {
                  return matchValue;
                }
              }
            default:
              return checkedComplex(Complex.Cosh(x.AsComplex));
          }
        case Univariate.Tanh:
          switch (x.Tag) {
            case 0:
            case 1: {
                var matchValue = checkedFL(Math.Tanh(x.ToFloat));
                if (matchValue.IsNone) {
                  return checkedComplex(Complex.Tanh(new Complex(x.ToFloat, 0)));
                } else {
                  return matchValue;
                }
              }
            default:
              return checkedComplex(Complex.Tanh(x.AsComplex));
          }
        case Univariate.Indicator:
          return ValueOption.Map<double, Result>(ResultOperations.NonNegativeIndicator.Instance, x.TryToFloat);
        case Univariate.Erf:
          return ValueOption.Bind<double, Result>(ResultOperations.CheckedErfFunction.Instance, x.TryToFloat);
        case Univariate.Identity:
          return FSharpValueOption<Result>.NewValueSome(x);
        case Univariate.Sign:
          return ValueOption.Map<double, Result>(ResultOperations.SignFunction.Instance, x.TryToFloat);
        // Real inputs are already their own real part. The complex forms give a float or an exact
        // rational part to match their representation.
        case Univariate.RealPart:
          switch (x.Tag) {
            case 0:
            case 1:
              return FSharpValueOption<Result>.NewValueSome(x);
            case 2: {
                var c = ((Result.ComplexResult)x).item;
                return FSharpValueOption<Result>.NewValueSome(NewFL(c.Real));
              }
            default: {
                var r = ((Result.ComplexRationalResult)x);
                return FSharpValueOption<Result>.NewValueSome(NewRA(r._re));
              }
          }
        case Univariate.ImaginaryPart:
          switch (x.Tag) {
            case 0:
            case 1:
              // A real input has an exact zero imaginary part, returned as the rational 0/1.
              return FSharpValueOption<Result>.NewValueSome(NewRA(new Rational(0, 1)));
            case 2: {
                var c = ((Result.ComplexResult)x).item;
                return FSharpValueOption<Result>.NewValueSome(NewFL(c.Imaginary));
              }
            default: {
                var r = ((Result.ComplexRationalResult)x);
                return FSharpValueOption<Result>.NewValueSome(NewRA(r._im));
              }
          }
        // Unlike Sqrt, a negative real input is retried in the complex plane. For example, -4
        // gives NaN from Math.Sqrt and then 0+2i from Complex.Sqrt.
        case Univariate.ComplexSqrt:
          switch (x.Tag) {
            case 0:
            case 1: {
                var matchValue = checkedFL(Math.Sqrt(x.ToFloat));
                if (matchValue.IsNone) {
                  return checkedComplex(Complex.Sqrt(new Complex(x.ToFloat, 0)));
                } else {
                  return matchValue;
                }
              }
            default:
              return checkedComplex(Complex.Sqrt(x.AsComplex));
          }
        case Univariate.Acosh:
          switch (x.Tag) {
            case 0:
            case 1: {
                var d = x.ToFloat;
                // Real formula log(d + sqrt(d^2 - 1)). For d below 1 the square root is NaN, as at
                // d = 0.5 where d^2 - 1 = -0.75, so ComplexAcosh handles it.
                var matchValue = checkedFL(Math.Log(d + Math.Sqrt(Math.Pow(d, 2) - 1)));
                if (matchValue.IsNone) {
                  return checkedComplex(ResultOperations.ComplexAcosh(new Complex(x.ToFloat, 0)));
                } else {
                  return matchValue;
                }
              }
            default:
              return checkedComplex(ResultOperations.ComplexAcosh(x.AsComplex));
          }
        case Univariate.Asinh:
          switch (x.Tag) {
            case 0:
            case 1: {
                var d = x.ToFloat;
                // Real formula log(d + sqrt(d^2 + 1)). The square root's argument is positive for
                // any finite d, so the complex retry runs only when the real formula overflows or
                // gives NaN.
                var matchValue = checkedFL(Math.Log(d + Math.Sqrt(Math.Pow(d, 2) + 1)));
                if (matchValue.IsNone) {
                  return checkedComplex(ResultOperations.ComplexAsinh(new Complex(x.ToFloat, 0)));
                } else {
                  return matchValue;
                }
              }
            default:
              return checkedComplex(ResultOperations.ComplexAsinh(x.AsComplex));
          }
        case Univariate.Atanh:
          switch (x.Tag) {
            case 0:
            case 1: {
                var d = x.ToFloat;
                // Real formula 0.5 log((1+d)/(1-d)). At d = 1 the quotient is infinite, and at d =
                // 2 it is -3 so the log is NaN. Both go to ComplexAtanh.
                var matchValue = checkedFL(0.5 * Math.Log(((1 + d) / ((1 - d)))));
                if (matchValue.IsNone) {
                  return checkedComplex(ResultOperations.ComplexAtanh(new Complex(x.ToFloat, 0)));
                } else {
                  return matchValue;
                }
              }
            default:
              return checkedComplex(ResultOperations.ComplexAtanh(x.AsComplex));
          }
        case Univariate.Ceiling:
          return ValueOption.Map<double, Result>(ResultOperations.CeilingFunction.Instance, x.TryToFloat);
        // Reached only for Univariate values outside the cases handled above.
        default:
          throw new global::Microsoft.FSharp.Core.MatchFailureException(@"D:\a\1\s\Mathematics\Primitives\Result.fs", 473, 14);
      }
    }
    
    /// <summary>
    /// Applies a named two-argument function. Divide and Power reuse the operators above. The rest
    /// need float or integer views from ResultAPs and otherwise return ValueNone, except LogBase,
    /// which falls back to Complex.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationArgumentCounts(new global::System.Int32[]{ 1, 2 })]
    public static FSharpValueOption<Result> ApplyBivariate(Bivariate bv, Result x, Result y) {
      switch (bv) {
        case Bivariate.Divide:
          return x / y;
        case Bivariate.Power:
          return Pow(x, y);
        case Bivariate.LogBase: {
            var matchValue = ResultAPs.AsMaybeFloat(x);
            if (matchValue != null) {
              var matchValue_1 = ResultAPs.AsMaybeFloat(y);
              if (matchValue_1 != null) {
                // The base is the second operand: Math.Log(x, y) is the logarithm of x to base y.
                return checkedFL(Math.Log(matchValue.Value, matchValue_1.Value));
              }
            }
            // The complex fallback uses log x / log y, matching the real argument order.
            return checkedComplex(Complex.Log(x.AsComplex) / Complex.Log(y.AsComplex));
          }
        case Bivariate.Choose: {
            var matchValue = ResultAPs.AsMaybeInt(x);
            if (matchValue != null) {
              var matchValue_1 = ResultAPs.AsMaybeInt(y);
              if (matchValue_1 != null) {
                var n = matchValue.Value;
                var k = matchValue_1.Value;
                // Integer arguments with k outside 0..n give an exact zero, so negative k or k > n
                // never reach binomialExt on this path.
                if ((k < 0) ? true : (k > n)) {
                  return FSharpValueOption<Result>.NewValueSome(NewRA(new Rational(0, 1)));
                }
                // The limit is 33 because C(33, 16) = 1166803110 fits in an int while C(34, 17) =
                // 2333606220 does not. Rounding by +0.5 turns binomialExt's double into the exact
                // integer.
                if (n <= 33) {
                  var value = ((int)(Numeric.SpecialFunctions.binomialExt(n, k) + 0.5));
                  return FSharpValueOption<Result>.NewValueSome(NewRA(new Rational(value, 1)));
                }
              }
            }
            // Integers with n above 33, and non-integer reals, are computed as a checked float
            // binomial.
            var matchValue_2 = ResultAPs.AsMaybeFloat(x);
            if (matchValue_2 != null) {
              var matchValue_3 = ResultAPs.AsMaybeFloat(y);
              if (matchValue_3 != null) {
                return checkedFL(Numeric.SpecialFunctions.binomialExt(matchValue_2.Value, matchValue_3.Value));
              }
            }
            return FSharpValueOption<Result>.ValueNone;
          }
        // Min, Max and Atan2 always produce floats, even for two rationals, and give ValueNone
        // when either operand lacks a float view.
        case Bivariate.Min: {
            var matchValue = ResultAPs.AsMaybeFloat(x);
            if (matchValue != null) {
              var matchValue_1 = ResultAPs.AsMaybeFloat(y);
              if (matchValue_1 != null) {
                return FSharpValueOption<Result>.NewValueSome(NewFL(Math.Min(matchValue.Value, matchValue_1.Value)));
              }
            }
            return FSharpValueOption<Result>.ValueNone;
          }
        case Bivariate.Atan2: {
            var matchValue = ResultAPs.AsMaybeFloat(x);
            if (matchValue != null) {
              var matchValue_1 = ResultAPs.AsMaybeFloat(y);
              if (matchValue_1 != null) {
                return FSharpValueOption<Result>.NewValueSome(NewFL(Numeric.correctedAtan2(matchValue.Value, matchValue_1.Value)));
              }
            }
            return FSharpValueOption<Result>.ValueNone;
          }
        case Bivariate.Max: {
            var matchValue = ResultAPs.AsMaybeFloat(x);
            if (matchValue != null) {
              var matchValue_1 = ResultAPs.AsMaybeFloat(y);
              if (matchValue_1 != null) {
                return FSharpValueOption<Result>.NewValueSome(NewFL(Math.Max(matchValue.Value, matchValue_1.Value)));
              }
            }
            return FSharpValueOption<Result>.ValueNone;
          }
        // GCD needs integer views of both operands and returns an exact integer rational.
        case Bivariate.GCD: {
            var matchValue = ResultAPs.AsMaybeInt(x);
            if (matchValue != null) {
              var matchValue_1 = ResultAPs.AsMaybeInt(y);
              if (matchValue_1 != null) {
                var gcd = Numeric.gcd(matchValue.Value, matchValue_1.Value);
                return FSharpValueOption<Result>.NewValueSome(NewRA(new Rational(gcd, 1)));
              }
            }
            return FSharpValueOption<Result>.ValueNone;
          }
        default:
          // Reached only for Bivariate values outside the cases handled above.
          throw new global::Microsoft.FSharp.Core.MatchFailureException(@"D:\a\1\s\Mathematics\Primitives\Result.fs", 539, 14);
      }
    }
    
    /// <summary>
    /// Folds TryPlusOperation over the options, starting from exact zero. An empty sequence
    /// therefore gives Some(0/1).
    /// </summary>
    public static FSharpValueOption<Result> SumVOpts(IEnumerable<FSharpValueOption<Result>> l) {
      return SeqModule.Fold<FSharpValueOption<Result>, FSharpValueOption<Result>>(ResultOperations.TryPlusOperation.Instance, FSharpValueOption<Result>.NewValueSome(NewRA(new Rational(0, 1))), l);
    }
    
    /// <summary>
    /// Tag-0 case holding a double; it is created through NewFL or checkedFL.
    /// </summary>
    [global::System.Serializable]
    [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [global::System.Runtime.CompilerServices.SpecialName]
    public class FloatResult : Result {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal FloatResult(double item) : base(0) {
        this.item = item;
      }

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly double item;

      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0, 0)]
      public double Item {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get {
          return this.item;
        }
      }
    }

    /// <summary>
    /// Tag-1 case holding an exact Rational, stored without simplification.
    /// </summary>
    [global::System.Serializable]
    [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [global::System.Runtime.CompilerServices.SpecialName]
    public class RationalCase : Result {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal RationalCase(Rational item) : base(1) {
        this.item = item;
      }

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly Rational item;

      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1, 0)]
      public Rational Item {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get {
          return this.item;
        }
      }
    }

    /// <summary>
    /// Tag-2 case holding a System.Numerics.Complex with double parts.
    /// </summary>
    [global::System.Serializable]
    [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [global::System.Runtime.CompilerServices.SpecialName]
    public class ComplexResult : Result {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal ComplexResult(Complex item) : base(2) {
        this.item = item;
      }

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly Complex item;

      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2, 0)]
      public Complex Item {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get {
          return this.item;
        }
      }
    }

    /// <summary>
    /// Tag-3 case holding exact real and imaginary parts; re and im expose them, and the arithmetic
    /// operators read the fields directly.
    /// </summary>
    [global::System.Serializable]
    [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [global::System.Runtime.CompilerServices.SpecialName]
    public class ComplexRationalResult : Result {
      [global::System.Diagnostics.DebuggerNonUserCode]
      internal ComplexRationalResult(Rational _re, Rational _im) : base(3) {
        this._re = _re;
        this._im = _im;
      }

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly Rational _re;

      [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
      internal readonly Rational _im;

      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 0)]
      public Rational re {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get {
          return this._re;
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCode]
      [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3, 1)]
      public Rational im {
        [global::System.Diagnostics.DebuggerNonUserCode]
        get {
          return this._im;
        }
      }
    }
  }
}
