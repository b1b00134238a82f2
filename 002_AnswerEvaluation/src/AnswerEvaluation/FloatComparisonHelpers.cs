/*
 * Supplies ordering, equality and hashing for the FloatPrecision union (cases SF, DP,
 * StandardForm, Absolute, Relative) and the FloatProperties union (Scientific, NonScientific,
 * Zero), and holds a table of exponent marker strings. The precision helpers and most property
 * helpers branch on the case of @this and cast the second argument to that same case, so both
 * values must share a case or the cast throws. Only FloatPropertiesEquals checks the cases before
 * casting. Property comparisons order by number first, then minimum significant figures, then
 * maximum.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Numerics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Reflection;
namespace AnswerEvaluation {
  using EduTypes;
  static class FloatComparisonHelpers {
  /// <summary>
  /// Five spellings of an exponent marker: two backslash-times forms (with and without a space
  /// before 10^), upper-case E, lower-case e, and *10^. The attribute hides the field from debugger
  /// variable windows.
  /// </summary>
  [DebuggerBrowsableAttribute(DebuggerBrowsableState.Never)] internal static readonly ImmutableArray<String> ExponentMarkers = ImmutableArray.ToImmutableArray(new [] {@"\times10^", @"\times 10^", @"E", @"e", @"*10^"});
    /// <summary>
    /// Orders two FloatPrecision values of the same case by their single payload, using F#'s
    /// generic comparer.
    /// </summary>
    internal static Int32 CompareFloatPrecision(FloatPrecision @this, FloatPrecision obj, Unit unitVar) {
      // The SF case has tag 0, so Tag <= 0 selects it.
      if (@this.Tag <= 0) {
        var sf1 = ((FloatPrecision.SF)@this);
        var sf2 = ((FloatPrecision.SF)obj);
        return LanguagePrimitives.GenericComparer.Compare(sf1.item, sf2.item);
      }
      if (@this.Tag == 1) {
        var dp1 = ((FloatPrecision.DP)@this);
        var dp2 = ((FloatPrecision.DP)obj);
        return LanguagePrimitives.GenericComparer.Compare(dp1.item, dp2.item);
      }
      if (@this.Tag == 2) {
        var standardForm1 = ((FloatPrecision.StandardForm)@this);
        var standardForm2 = ((FloatPrecision.StandardForm)obj);
        return LanguagePrimitives.GenericComparer.Compare(standardForm1._sf, standardForm2._sf);
      }
      if (@this.Tag == 3) {
        var absolute1 = ((FloatPrecision.Absolute)@this);
        var absolute2 = ((FloatPrecision.Absolute)obj);
        var comp = LanguagePrimitives.GenericComparer;
        var x = absolute1._error;
        var y = absolute2._error;
        // The last call is reached only when neither <, > nor == holds, which means at least one
        // error value is NaN; the comparer then decides the order.
        return x < y ? -1 : x > y ? 1 : x == y ? 0 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, x, y);
      }
      // Any tag above 3 reaches this branch and is cast to Relative.
      var relative1 = ((FloatPrecision.Relative)@this);
      var relative2 = ((FloatPrecision.Relative)obj);
      var comp2 = LanguagePrimitives.GenericComparer;
      var x2 = relative1._relError;
      var y2 = relative2._relError;
      return x2 < y2 ? -1 : x2 > y2 ? 1 : x2 == y2 ? 0 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp2, x2, y2);
    }
    /// <summary>
    /// Same case-by-case ordering as CompareFloatPrecision, but the caller's comparer is used, and
    /// only for NaN fallbacks in Absolute and Relative.
    /// </summary>
    internal static Int32 CompareFloatPrecisionWithComparer(IComparer comp, FloatPrecision @this, FloatPrecision objTemp, Unit unitVar) {
      if (@this.Tag <= 0) {
        var sf1 = ((FloatPrecision.SF)@this);
        var sf2 = ((FloatPrecision.SF)objTemp);
        var x = sf1.item;
        var y = sf2.item;
        // Unlike the Absolute and Relative branches, there is no fallback: any pair that is
        // neither less nor greater gives 0.
        return x < y ? -1 : x > y ? 1 : 0;
      }
      if (@this.Tag == 1) {
        var dp1 = ((FloatPrecision.DP)@this);
        var dp2 = ((FloatPrecision.DP)objTemp);
        var x = dp1.item;
        var y = dp2.item;
        return x < y ? -1 : x > y ? 1 : 0;
      }
      if (@this.Tag == 2) {
        var standardForm1 = ((FloatPrecision.StandardForm)@this);
        var standardForm2 = ((FloatPrecision.StandardForm)objTemp);
        var x = standardForm1._sf;
        var y = standardForm2._sf;
        return x < y ? -1 : x > y ? 1 : 0;
      }
      if (@this.Tag == 3) {
        var absolute1 = ((FloatPrecision.Absolute)@this);
        var absolute2 = ((FloatPrecision.Absolute)objTemp);
        var x = absolute1._error;
        var y = absolute2._error;
        return x < y ? -1 : x > y ? 1 : x == y ? 0 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, x, y);
      }
      var relative1 = ((FloatPrecision.Relative)@this);
      var relative2 = ((FloatPrecision.Relative)objTemp);
      var x2 = relative1._relError;
      var y2 = relative2._relError;
      return x2 < y2 ? -1 : x2 > y2 ? 1 : x2 == y2 ? 0 : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, x2, y2);
    }
    /// <summary>
    /// Compares the payloads of two values of the same case.
    /// </summary>
    internal static Boolean FloatPrecisionEquals(FloatPrecision @this, FloatPrecision obj, Unit unitVar) {
      if (@this.Tag <= 0) {
        var sf1 = ((FloatPrecision.SF)@this);
        var sf2 = ((FloatPrecision.SF)obj);
        return (sf1.item == sf2.item);
      }
      if (@this.Tag == 1) {
        var dp1 = ((FloatPrecision.DP)@this);
        var dp2 = ((FloatPrecision.DP)obj);
        return (dp1.item == dp2.item);
      }
      if (@this.Tag == 2) {
        var standardForm1 = ((FloatPrecision.StandardForm)@this);
        var standardForm2 = ((FloatPrecision.StandardForm)obj);
        return (standardForm1._sf == standardForm2._sf);
      }
      if (@this.Tag == 3) {
        var absolute1 = ((FloatPrecision.Absolute)@this);
        var absolute2 = ((FloatPrecision.Absolute)obj);
        // Two NaN errors count as equal here, although == alone would call them unequal.
        return (absolute1._error == absolute2._error || (Double.IsNaN(absolute1._error) && Double.IsNaN(absolute2._error)));
      }
      var relative1 = ((FloatPrecision.Relative)@this);
      var relative2 = ((FloatPrecision.Relative)obj);
      return (relative1._relError == relative2._relError || (Double.IsNaN(relative1._relError) && Double.IsNaN(relative2._relError)));
    }
    /// <summary>
    /// Orders two Scientific values lexicographically; for example, number 1200 with sf 2..3
    /// against 1200 with sf 2..4 ties on number and minSf, then 3 &lt; 4 gives a negative result.
    /// </summary>
    internal static Int32 CompareScientificProperties(FloatProperties @this, FloatProperties obj, Unit unitVar) {
      Int32 c;
      var sci1 = ((FloatProperties.Scientific)@this);
      var sci2 = ((FloatProperties.Scientific)obj);
      if ((c = LanguagePrimitives.GenericComparer.Compare(sci1._number, sci2._number)) < 0) return c; else if (c > 0) return c; else if ((c = LanguagePrimitives.GenericComparer.Compare(sci1._minSf, sci2._minSf)) < 0) return c; else if (c > 0) return c; else {
        return LanguagePrimitives.GenericComparer.Compare(sci1._maxSf, sci2._maxSf);
      }
    }
    /// <summary>
    /// Same lexicographic order as the Scientific version, applied to NonScientific values.
    /// </summary>
    internal static Int32 CompareNonScientificProperties(FloatProperties @this, FloatProperties obj, Unit unitVar) {
      Int32 c;
      var nsci1 = ((FloatProperties.NonScientific)@this);
      var nsci2 = ((FloatProperties.NonScientific)obj);
      if ((c = LanguagePrimitives.GenericComparer.Compare(nsci1._number, nsci2._number)) < 0) return c; else if (c > 0) return c; else if ((c = LanguagePrimitives.GenericComparer.Compare(nsci1._minSf, nsci2._minSf)) < 0) return c; else if (c > 0) return c; else {
        return LanguagePrimitives.GenericComparer.Compare(nsci1._maxSf, nsci2._maxSf);
      }
    }
    /// <summary>
    /// The passed comparer applies only to _number; the significant-figure bounds still use the
    /// default generic comparer.
    /// </summary>
    internal static Int32 CompareScientificPropertiesWithComparer(IComparer comp, FloatProperties @this, FloatProperties objTemp, Unit unitVar) {
      Int32 c;
      var sci1 = ((FloatProperties.Scientific)@this);
      var sci2 = ((FloatProperties.Scientific)objTemp);
      if ((c = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, sci1._number, sci2._number)) < 0) return c; else if (c > 0) return c; else if ((c = LanguagePrimitives.GenericComparer.Compare(sci1._minSf, sci2._minSf)) < 0) return c; else if (c > 0) return c; else {
        return LanguagePrimitives.GenericComparer.Compare(sci1._maxSf, sci2._maxSf);
      }
    }
    internal static Int32 CompareNonScientificPropertiesWithComparer(IComparer comp, FloatProperties @this, FloatProperties objTemp, Unit unitVar) {
      Int32 c;
      var nsci1 = ((FloatProperties.NonScientific)@this);
      var nsci2 = ((FloatProperties.NonScientific)objTemp);
      if ((c = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, nsci1._number, nsci2._number)) < 0) return c; else if (c > 0) return c; else if ((c = LanguagePrimitives.GenericComparer.Compare(nsci1._minSf, nsci2._minSf)) < 0) return c; else if (c > 0) return c; else {
        return LanguagePrimitives.GenericComparer.Compare(nsci1._maxSf, nsci2._maxSf);
      }
    }
    /// <summary>
    /// Builds a hash by seeding with a per-case value (1 NonScientific, 2 Zero, 0 Scientific) and
    /// folding in the fields in the order maxSf, minSf, number.
    /// </summary>
    internal static Int32 GetFloatPropertiesHashCode(IEqualityComparer comp, FloatProperties @this, Unit unitVar) {
      var hashCode = 0;
      if (@this is FloatProperties.NonScientific nsci) {
        hashCode = 1;
        // Each step adds the field to the previous hash shifted left 6 plus shifted right 2, then
        // adds the fixed constant, so both field order and seed change the result.
        hashCode = -1640531527 + (nsci._maxSf + ((hashCode << 6) + (hashCode >> 2)));
        hashCode = -1640531527 + (nsci._minSf + ((hashCode << 6) + (hashCode >> 2)));
        hashCode = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, nsci._number) + ((hashCode << 6) + (hashCode >> 2)));
        return hashCode;
      }
      if (@this is FloatProperties.Zero z) {
        hashCode = 2;
        // Example: Zero with _dp = 3 gives (2 << 6) + (2 >> 2) = 128, plus 3 is 131, plus
        // -1640531527 is -1640531396.
        hashCode = -1640531527 + (z._dp + ((hashCode << 6) + (hashCode >> 2)));
        return hashCode;
      }
      // The Scientific seed is 0, which keeps its hash apart from a NonScientific value with the
      // same fields.
      var sci = ((FloatProperties.Scientific)@this);
      hashCode = 0;
      hashCode = -1640531527 + (sci._maxSf + ((hashCode << 6) + (hashCode >> 2)));
      hashCode = -1640531527 + (sci._minSf + ((hashCode << 6) + (hashCode >> 2)));
      hashCode = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, sci._number) + ((hashCode << 6) + (hashCode >> 2)));
      return hashCode;
    }
    /// <summary>
    /// Case-checked equality: a value is equal only to one of the same case with equal fields.
    /// </summary>
    internal static Boolean FloatPropertiesEquals(FloatProperties @this, FloatProperties that, Unit unitVar) {
      // Maps each case to a tag (Zero 2, NonScientific 1, Scientific 0) so that a mismatch returns
      // false before any cast.
      var tag1 = (@this is FloatProperties.Zero ? 2 : (@this is FloatProperties.NonScientific ? 1 : 0));
      var tag2 = (that is FloatProperties.Zero ? 2 : (that is FloatProperties.NonScientific ? 1 : 0));
      if (tag1 == tag2) {
        if (@this is FloatProperties.NonScientific nsci) {
          var nsciOther = ((FloatProperties.NonScientific)that);
          // Uses plain ==, so two NaN numbers are unequal here, unlike in
          // FloatPropertiesSameCaseEquals.
          return nsci._number == nsciOther._number ? (nsci._minSf == nsciOther._minSf ? nsci._maxSf == nsciOther._maxSf : false) : false;
        }
        if (@this is FloatProperties.Zero z) {
          var zOther = ((FloatProperties.Zero)that);
          return (z._dp == zOther._dp);
        }
        var sci = ((FloatProperties.Scientific)@this);
        var sciOther = ((FloatProperties.Scientific)that);
        return sci._number == sciOther._number ? (sci._minSf == sciOther._minSf ? sci._maxSf == sciOther._maxSf : false) : false;
      }
      // Different cases are never equal.
      return false;
    }
    /// <summary>
    /// Equality for two values already known to share a case; a mixed pair makes the cast throw.
    /// </summary>
    internal static Boolean FloatPropertiesSameCaseEquals(FloatProperties @this, FloatProperties obj, Unit unitVar) {
      if (@this is FloatProperties.NonScientific nsci) {
        var nsci2 = ((FloatProperties.NonScientific)obj);
        // NaN numbers on both sides count as equal, so the result depends only on the bounds.
        return ((nsci._number == nsci2._number || (Double.IsNaN(nsci._number) && Double.IsNaN(nsci2._number))) ? (nsci._minSf == nsci2._minSf ? nsci._maxSf == nsci2._maxSf : false) : false);
      }
      if (@this is FloatProperties.Zero z) {
        var z2 = ((FloatProperties.Zero)obj);
        return (z._dp == z2._dp);
      }
      var sci = ((FloatProperties.Scientific)@this);
      var sci2 = ((FloatProperties.Scientific)obj);
      return ((sci._number == sci2._number || (Double.IsNaN(sci._number) && Double.IsNaN(sci2._number))) ? (sci._minSf == sci2._minSf ? sci._maxSf == sci2._maxSf : false) : false);
    }
  }
}
