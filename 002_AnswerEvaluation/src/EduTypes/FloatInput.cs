/*
 * Marks a number f against a precision request fp and stored properties p (a number with minimum
 * and maximum significant figures, or a Zero case with a decimal-place count), returning a
 * MarkFloatResult. markFloat dispatches on the kind of fp: decimal places go to MarkDecimalPlaces,
 * significant figures and standard form turn sf into a decimal-place count from the stored
 * number's leading digit, and absolute or relative tolerances compare the numbers directly. In
 * every rounding branch the value is checked first, so a wrong value is Incorrect whatever its
 * precision.
 */
namespace EduTypes {
using System;
using Microsoft.FSharp.Core;

[CompilationMapping(SourceConstructFlags.Module)]
public static class FloatInput {
  [CompilationMapping(SourceConstructFlags.SumType)]
  [Serializable]
  public enum MarkFloatResult { Correct = 0,
                                TooPrecise = 1,
                                Incorrect = 3,
                                WrongForm = 4 }
  /// <summary>
  /// Casts fp to the DP case without checking, so it must be reached only through markFloat's IsDP
  /// branch.
  /// </summary>
  internal static MarkFloatResult MarkDecimalPlaces(
      FloatProperties p, FloatPrecision fp, double f, Unit unitVar) {
    var dp = ((FloatPrecision.DP)fp).item;
    var _matchValue = p;
    double s;
    int minSf;
    int maxSf;
    if (_matchValue.IsScientific) {
      s = ((FloatProperties.Scientific)_matchValue)._number;
      minSf = ((FloatProperties.Scientific)_matchValue)._minSf;
      maxSf = ((FloatProperties.Scientific)_matchValue)._maxSf;
    } else if (_matchValue.IsNonScientific) {
      s = ((FloatProperties.NonScientific)_matchValue)._number;
      minSf = ((FloatProperties.NonScientific)_matchValue)._minSf;
      maxSf = ((FloatProperties.NonScientific)_matchValue)._maxSf;
    } else {
      // For Zero properties, f must round to zero at dp places; then a non-negative dp must equal
      // dp0 exactly, while a negative dp is Correct only when dp0 is 0.
      var dp0 = ((FloatProperties.Zero)_matchValue)._dp;
      return 0.0 != Math.Abs(FloatUtils.roundToDp(dp, f))
                 ? MarkFloatResult.Incorrect
                 : dp < 0 ? dp0 == 0 ? MarkFloatResult.Correct
                                     : MarkFloatResult.TooPrecise
                   : dp0 == dp ? MarkFloatResult.Correct
                               : MarkFloatResult.TooPrecise;
    }
    // c and c0 turn the sf bounds into decimal places through the leading-digit position. Example
    // s = 1234.5, minSf 2, maxSf 5: floor(log10 1234.5) is 3, so c is -2 and c0 is 1; dp from -2
    // to 1 is Correct, while dp 2 gives TooPrecise.
    var c = minSf - 1 -
            (int)Math.Floor(Math.Log10(Math.Abs(s)));
    var c0 = maxSf - 1 -
             (int)Math.Floor(Math.Log10(Math.Abs(s)));
    // The value check runs before the precision check. Both numbers are rounded to dp places and
    // must not differ by a unit in that place (tested against half a unit, since the difference
    // of the rounded doubles, e.g. 3.15 - 3.14, falls just short of a whole unit).
    return Math.Abs(FloatUtils.roundToDp(dp, f) - FloatUtils.roundToDp(dp, s)) >= 0.5 * Math.Pow(10.0, -((double)dp))
               ? MarkFloatResult.Incorrect
               : c <= dp && dp <= c0 ? MarkFloatResult.Correct
                                     : MarkFloatResult.TooPrecise;
  }

  public static MarkFloatResult markFloat(double f, FloatPrecision fp, FloatProperties p) {
    if (fp.IsDP) {
      return MarkDecimalPlaces(p, fp, f, null);
    } else if (fp.IsSF) {
      var sf = ((FloatPrecision.SF)fp).item;
      var _matchValue0 = p;
      if (_matchValue0.IsScientific) {
        var l = ((FloatProperties.Scientific)_matchValue0)._number;
        var minSf = ((FloatProperties.Scientific)_matchValue0)._minSf;
        var maxSf = ((FloatProperties.Scientific)_matchValue0)._maxSf;
        // Converts sf to decimal places with the same leading-digit formula: l = 0.0456 and sf = 2
        // give floor(log10) = -2 and d = 3. A value gap of half a unit or more in that place is
        // Incorrect; otherwise sf outside minSf..maxSf is TooPrecise.
        var d = sf - 1 - (int)Math.Floor(Math.Log10(Math.Abs(l)));
        return Math.Abs(FloatUtils.roundToDp(d, f) - FloatUtils.roundToDp(d, l)) >= 0.5 * Math.Pow(10.0, -((double)d))
                   ? MarkFloatResult.Incorrect
                   : minSf <= sf && sf <= maxSf ? MarkFloatResult.Correct
                                                : MarkFloatResult.TooPrecise;
      } else if (_matchValue0.IsNonScientific) {
        var f0 = ((FloatProperties.NonScientific)_matchValue0)._number;
        var minSf = ((FloatProperties.NonScientific)_matchValue0)._minSf;
        var maxSf = ((FloatProperties.NonScientific)_matchValue0)._maxSf;
        var l = f0;
        var d = sf - 1 - (int)Math.Floor(Math.Log10(Math.Abs(l)));
        return Math.Abs(FloatUtils.roundToDp(d, f) - FloatUtils.roundToDp(d, l)) >= 0.5 * Math.Pow(10.0, -((double)d))
                   ? MarkFloatResult.Incorrect
                   : minSf <= sf && sf <= maxSf ? MarkFloatResult.Correct
                                                : MarkFloatResult.TooPrecise;
      } else {
        // Zero properties carry no sf bounds, so an SF request against them is always Incorrect.
        return MarkFloatResult.Incorrect;
      }
    } else if (fp.IsStandardForm) {
      var sf = ((FloatPrecision.StandardForm)fp)._sf;
      var _matchValue0 = p;
      // A scientific stored number is marked exactly as in the SF branch.
      if (_matchValue0.IsScientific) {
        var f0 = ((FloatProperties.Scientific)_matchValue0)._number;
        var minSf = ((FloatProperties.Scientific)_matchValue0)._minSf;
        var maxSf = ((FloatProperties.Scientific)_matchValue0)._maxSf;
        var l = f0;
        var d = sf - 1 - (int)Math.Floor(Math.Log10(Math.Abs(l)));
        return Math.Abs(FloatUtils.roundToDp(d, f) - FloatUtils.roundToDp(d, l)) >= 0.5 * Math.Pow(10.0, -((double)d))
                   ? MarkFloatResult.Incorrect
                   : minSf <= sf && sf <= maxSf ? MarkFloatResult.Correct
                                                : MarkFloatResult.TooPrecise;
      } else if (_matchValue0.IsNonScientific) {
        // A non-scientific stored number that matches in value gets WrongForm, never Correct, and
        // its sf bounds are not read.
        var l = ((FloatProperties.NonScientific)_matchValue0)._number;
        var d = sf - 1 - (int)Math.Floor(Math.Log10(Math.Abs(l)));
        return Math.Abs(FloatUtils.roundToDp(d, f) - FloatUtils.roundToDp(d, l)) >= 0.5 * Math.Pow(10.0, -((double)d))
                   ? MarkFloatResult.Incorrect
                   : MarkFloatResult.WrongForm;
      } else {
        return MarkFloatResult.Incorrect;
      }
    } else if (fp.IsAbsolute) {
      var a = ((FloatPrecision.Absolute)fp)._error;
      // The tolerance is inclusive: stored 10, f 10.5 and a 0.5 give a difference of 0.5, which is
      // Correct.
      return Math.Abs(p.Number - f) <= a ? MarkFloatResult.Correct : MarkFloatResult.Incorrect;
    } else {
      var r = ((FloatPrecision.Relative)fp)._relError;
      // The zero test on f avoids dividing by zero. Otherwise the ratio is stored over f, so the
      // tolerance is relative to f: stored 100, f 98 and r 0.05 give 0.0204, which is Correct.
      return (0.0 == f ? p.Number == 0.0 : Math.Abs(p.Number / f - 1.0) <= r) ? MarkFloatResult.Correct
                                                                              : MarkFloatResult.Incorrect;
    }
  }
}
}
