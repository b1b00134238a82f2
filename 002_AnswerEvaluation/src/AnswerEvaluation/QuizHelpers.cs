/*
 * Supplies the structural hashing, equality and ordering for the QPAns, NamedVarCondError and SS
 * unions, along with small helpers and reusable function objects for answer evaluation. Each hash
 * routine seeds an accumulator with the case's tag and folds every field into it with one shared
 * shift-and-add mix. The matching equality routines test the same fields, and some of them pass a
 * caller's comparer down into nested values. The simplification helpers run a formula simplifier
 * and a property simplifier and give a result only when both succeed; the factory closures then
 * rebuild Question2 values from those parts. The remaining FSharpFunc subclasses and hand-written
 * sequence state machines turn answers, formulas and numbers into strings, TeX, floats, complex
 * values and parsing contexts for F# list, array and option functions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Numerics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Equation = Formulas.Equation;
using Figure = GraphTypes.Figure;
using FloatProperties = EduTypes.FloatProperties;
using Formula = Formulas.Formula;
using FormulaProperty = Formulas.FormulaProperty;
using Interval = Intervals.Interval;
using NamedVarCond = Questions.NamedVarCond;
using NamedVarCondError = Questions.NamedVarCondError;
using ParsingContext = TeX.ParsingContext;
using QPAns = Questions.QPAns;
using Question2 = Questions.Question2;
using RangeDisplayType = Intervals.RangeDisplayType;
using Result = Mathematics.Results.Result;
using SS = Questions.SS;
using Substitutions = Mathematics.SymbolicAlgebra.Substitution.Substitutions;

namespace AnswerEvaluation {
internal static partial class QuizHelpers {
  /// <summary>
  /// Hashes a QPAns by its case. The accumulator starts at the tag number (0 to 21), and each field
  /// is folded in as a = -1640531527 + (fieldHash + (a &lt;&lt; 6) + (a &gt;&gt; 2)). Int overflow
  /// wraps silently because C# arithmetic is unchecked by default. Worked example for Int 5: a = 1,
  /// and (1 &lt;&lt; 6) + (1 &gt;&gt; 2) = 64 + 0 = 64, so a = -1640531527 + 69 = -1640531458.
  /// Nested values are hashed through comp, so the caller's comparer decides how lists, arrays,
  /// maps and records contribute.
  /// </summary>
  internal static int ComputeQPAnsHash(IEqualityComparer comp, QPAns _this_, Unit _unitVar_) {
    int a = 0;
    switch (_this_.Tag) {
      // A tag outside 0 to 21 is returned as the hash unchanged, with no mixing.
      default: return _this_._tag;

      case 0: //Fl
        var b = (QPAns.Fl) _this_;
        a = 0;
        // FloatProperties supplies its own comparer-aware hash, which is called directly with
        // comp.
        a = -1640531527 + (b.item.GetHashCode(comp) + ((a << 6) + (a >> 2)));
        return a;

      case 1: //Int
        var c = (QPAns.Int) _this_;
        a = 1;
        // The int payload serves as its own hash, so neighbouring values stay neighbours: Int 5
        // gives -1640531458 and Int 6 gives -1640531457, because the seed part (64) is the same
        // for both.
        a = -1640531527 + (c.item + ((a << 6) + (a >> 2)));
        return a;

      case 2: //Complex
        var d = (QPAns.Complex) _this_;
        a = 2;
        a = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, d.item) + ((a << 6) + (a >> 2)));
        return a;

      case 3: //Choice
        var e = (QPAns.Choice) _this_;
        a = 3;
        // Choice mixes item2 first and item1 second. Swapping these two lines changes every Choice
        // hash but not Choice equality, so stored hashes would stop matching recomputed ones.
        a = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, e.item2) + ((a << 6) + (a >> 2)));
        a = -1640531527 + (e.item1 + ((a << 6) + (a >> 2)));
        return a;

      case 4: //Choices
        var f = (QPAns.Choices) _this_;
        a = 4;
        a = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, f.item) + ((a << 6) + (a >> 2)));
        return a;

      case 5: //Order
        var g = (QPAns.Order) _this_;
        a = 5;
        a = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, g.item) + ((a << 6) + (a >> 2)));
        return a;

      case 6: //Str
        var h = (QPAns.Str) _this_;
        a = 6;
        // The string is hashed with string.GetHashCode, not with comp, and a null string counts as
        // 0. This agrees with the == test both equality methods use for Str. Because .NET Core
        // randomizes string hashes per process, these values differ between runs.
        a = -1640531527 + ((h.item == null ? 0 : h.item.GetHashCode()) + ((a << 6) + (a >> 2)));
        return a;

      case 7: //MatFl
        var i = (QPAns.MatFl) _this_;
        a = 7;
        a = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, i.item) + ((a << 6) + (a >> 2)));
        return a;

      case 8: //MatFormulas
        var j = (QPAns.MatFormulas) _this_;
        a = 8;
        a = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, j.item) + ((a << 6) + (a >> 2)));
        return a;

      case 9: //Coords
        var k = (QPAns.Coords) _this_;
        a = 9;
        // The coordinate list hashes through its comparer-aware GetHashCode, so every
        // FloatProperties element takes part.
        a = -1640531527 + (k.item.GetHashCode(comp) + ((a << 6) + (a >> 2)));
        return a;

      case 10: //Fa
        var l = (QPAns.Fa) _this_;
        a = 10;
        a = -1640531527 + (l.item.GetHashCode(comp) + ((a << 6) + (a >> 2)));
        return a;

      case 11: //Equation
        var m = (QPAns.Equation) _this_;
        a = 11;
        a = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, m.item) + ((a << 6) + (a >> 2)));
        return a;

      case 12: //FaList
        var n = (QPAns.FaList) _this_;
        a = 12;
        a = -1640531527 + (n.item.GetHashCode(comp) + ((a << 6) + (a >> 2)));
        return a;

      case 13: //FlList
        var o = (QPAns.FlList) _this_;
        a = 13;
        a = -1640531527 + (o.item.GetHashCode(comp) + ((a << 6) + (a >> 2)));
        return a;

      case 14: //ListMatFl
        var p = (QPAns.ListMatFl) _this_;
        a = 14;
        a = -1640531527 + (p.item.GetHashCode(comp) + ((a << 6) + (a >> 2)));
        return a;

      case 15: //ListMatFa
        var q = (QPAns.ListMatFa) _this_;
        a = 15;
        a = -1640531527 + (q.item.GetHashCode(comp) + ((a << 6) + (a >> 2)));
        return a;

      case 16: //ListCoordsFl
        var r = (QPAns.ListCoordsFl) _this_;
        a = 16;
        a = -1640531527 + (r.item.GetHashCode(comp) + ((a << 6) + (a >> 2)));
        return a;

      case 17: //ListCoordsFa
        var s = (QPAns.ListCoordsFa) _this_;
        a = 17;
        a = -1640531527 + (s.item.GetHashCode(comp) + ((a << 6) + (a >> 2)));
        return a;

      case 18: //ComplexList
        var t = (QPAns.ComplexList) _this_;
        a = 18;
        a = -1640531527 + (t.item.GetHashCode(comp) + ((a << 6) + (a >> 2)));
        return a;

      case 19: //Intervals
        var u = (QPAns.Intervals) _this_;
        a = 19;
        // Intervals mixes _displayType before item1, while both equality methods test item1 first.
        // The two orders are independent, because equality short-circuits and hashing always
        // visits both fields.
        a = -1640531527 + (u._displayType.GetHashCode(comp) + ((a << 6) + (a >> 2)));
        a = -1640531527 + (u.item1.GetHashCode(comp) + ((a << 6) + (a >> 2)));
        return a;

      case 20: //Map
        var v = (QPAns.Map) _this_;
        a = 20;
        a = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, v.item) + ((a << 6) + (a >> 2)));
        return a;

      case 21: //Ratio
        var w = (QPAns.Ratio) _this_;
        a = 21;
        // Ratio mixes item2 first and then item1. Two Ratio values that are equal in both formulas
        // therefore get equal hashes, and swapping the two formulas usually changes the hash.
        a = -1640531527 + (w.item2.GetHashCode(comp) + ((a << 6) + (a >> 2)));
        a = -1640531527 + (w.item1.GetHashCode(comp) + ((a << 6) + (a >> 2)));
        return a;
    }
  }

  /// <summary>
  /// Compares two QPAns case by case and passes comp into every nested comparison, so the caller's
  /// equality mode reaches lists, arrays and records. Only _this_.Tag picks the branch, and each
  /// branch casts that to the same case as _this_. Both arguments must therefore carry the same
  /// tag; a mismatched pair makes the cast throw InvalidCastException.
  /// </summary>
  internal static bool QPAnsEqualsWithComparer(QPAns _this_, QPAns that, IEqualityComparer comp, Unit _unitVar_) {
    switch(_this_.Tag) {
      // A tag outside 0 to 21 counts as equal without looking at any field, which matches the hash
      // returning the bare tag for such values.
      default: return true;

      case 0: //Fl
        var a = (QPAns.Fl) _this_;
        var b = (QPAns.Fl) that;
        FloatProperties c = a.item;
        FloatProperties d = b.item;
        return c.Equals(d, comp);

      case 1: //Int
        var e = (QPAns.Int) _this_;
        var f = (QPAns.Int) that;
        return e.item == f.item;

      case 2: //Complex
        var g = (QPAns.Complex) _this_;
        var h = (QPAns.Complex) that;
        return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, g.item, h.item);

      case 3: //Choice
        var i = (QPAns.Choice) _this_;
        var j = (QPAns.Choice) that;
         // The int index is compared first. The generic comparison of item2 runs only when the
         // indices match, so a cheap mismatch ends the test early.
         return i.item1 == j.item1
           ? LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, i.item2, j.item2)
           : false;

      case 4: //Choices
        var k = (QPAns.Choices) _this_;
        var l = (QPAns.Choices) that;
        return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, k.item, l.item);

      case 5: //Order
        var m = (QPAns.Order) _this_;
        var n = (QPAns.Order) that;
        return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, m.item, n.item);

      case 6: //Str
        var o = (QPAns.Str) _this_;
        var p = (QPAns.Str) that;
        // string == compares by value, ordinal and case-sensitive. Two null strings are equal, and
        // null never equals a non-null string.
        return o.item == p.item;

      case 7: //MatFl
        var q = (QPAns.MatFl) _this_;
        var r = (QPAns.MatFl) that;
        return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, q.item, r.item);

      case 8: //MatFormulas
        var s = (QPAns.MatFormulas) _this_;
        var t = (QPAns.MatFormulas) that;
        return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, s.item, t.item);

      case 9: //Coords
        var u = (QPAns.Coords) _this_;
        var v = (QPAns.Coords) that;
        FSharpList<FloatProperties> x = u.item;
        FSharpList<FloatProperties> y = v.item;
        // FSharpList.Equals with comp compares lengths and elements pairwise in order, so the same
        // coordinates in a different order are not equal.
        return x.Equals(y, comp);

      case 10: //Fa
        var z = (QPAns.Fa) _this_;
        var aa = (QPAns.Fa) that;
        Formula bb = z.item;
        Formula cb = aa.item;
        return bb.Equals(cb, comp);

      case 11: //Equation
        var db = (QPAns.Equation) _this_;
        var eb = (QPAns.Equation) that;
        return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, db.item, eb.item);

      case 12: //FaList
        var fb = (QPAns.FaList) _this_;
        var gb = (QPAns.FaList) that;
        FSharpList<Formula> hb = fb.item;
        FSharpList<Formula> ib = gb.item;
        return hb.Equals(ib, comp);

      case 13: //FlList
        var jb = (QPAns.FlList) _this_;
        var kb = (QPAns.FlList) that;
        FSharpList<FSharpChoice<FloatProperties, Formula>> lb = jb.item;
        FSharpList<FSharpChoice<FloatProperties, Formula>> mb = kb.item;
        return lb.Equals(mb, comp);

      case 14: //ListMatFl
        var nb = (QPAns.ListMatFl) _this_;
        var ob = (QPAns.ListMatFl) that;
        FSharpList<FloatProperties[,]> pb = nb.item;
        FSharpList<FloatProperties[,]> qb = ob.item;
        return pb.Equals(qb, comp);

      case 15: //ListMatFa
        var rb = (QPAns.ListMatFa) _this_;
        var sb = (QPAns.ListMatFa) that;
        FSharpList<Formula[,]> tb = rb.item;
        FSharpList<Formula[,]> ub = sb.item;
        return tb.Equals(ub, comp);

      case 16: //ListCoordsFl
        var vb = (QPAns.ListCoordsFl) _this_;
        var wb = (QPAns.ListCoordsFl) that;
        FSharpList<FSharpList<FloatProperties>> xb = vb.item;
        FSharpList<FSharpList<FloatProperties>> yb = wb.item;
        return xb.Equals(yb, comp);

      case 17: //ListCoordsFa
        var zb = (QPAns.ListCoordsFa) _this_;
        var ac = (QPAns.ListCoordsFa) that;
        FSharpList<FSharpList<Formula>> bc = zb.item;
        FSharpList<FSharpList<Formula>> cc = ac.item;
        return bc.Equals(cc, comp);

      case 18: //ComplexList
        var dc = (QPAns.ComplexList) _this_;
        var ec = (QPAns.ComplexList) that;
        FSharpList<Complex> fc = dc.item;
        FSharpList<Complex> gc = ec.item;
        return fc.Equals(gc, comp);

      case 19: //Intervals
        var hc = (QPAns.Intervals) _this_;
        var ic = (QPAns.Intervals) that;
        FSharpList<Interval> jc = hc.item1;
        FSharpList<Interval> kc = ic.item1;
        RangeDisplayType lc = hc._displayType;
        RangeDisplayType mc = ic._displayType;
        // Both the interval list and the display type must match. The display type is checked only
        // after the lists are found equal.
        return jc.Equals(kc, comp)
          ? lc.Equals(mc, comp)
          : false;

      case 20: //Map
        var nc = (QPAns.Map) _this_;
        var oc = (QPAns.Map) that;
        return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, nc.item, oc.item);

      case 21: //Ratio
        var pc = (QPAns.Ratio) _this_;
        var qc = (QPAns.Ratio) that;
        Formula rc = pc.item1;
        Formula sc = qc.item1;
        // Ratio needs both formulas to match position by position; item2 is compared only when
        // item1 is equal.
        return rc.Equals(sc, comp)
          ? pc.item2.Equals(qc.item2, comp)
          : false;
    }
  }

  /// <summary>
  /// Makes the same case-by-case comparison without a comparer argument and with the same same-tag
  /// precondition as the comparer version. The generic calls use F# equivalence-relation equality,
  /// under which a float NaN equals NaN, so a value holding NaN still equals itself. Nested
  /// FloatProperties, Formula and RangeDisplayType values use their own Equals.
  /// </summary>
  internal static bool QPAnsEquals(QPAns _this_, QPAns obj, Unit _unitVar_) {
    switch(_this_.Tag) {
      // Tags outside 0 to 21 are treated as equal, as in the comparer version.
      default: return true;

      case 0: //Fl
        var a = (QPAns.Fl) _this_;
        var b = (QPAns.Fl) obj;
        return a.item.Equals(b.item);

      case 1: //Int
        var c = (QPAns.Int) _this_;
        var d = (QPAns.Int) obj;
        return c.item == d.item;

      case 2: //Complex
        var e = (QPAns.Complex) _this_;
        var f = (QPAns.Complex) obj;
        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(e.item, f.item);

      case 3: //Choice
        var g = (QPAns.Choice) _this_;
        var h = (QPAns.Choice) obj;
         // The index is compared first, and the choice payload only when the indices agree.
         return g.item1 == h.item1
           ? LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(g.item2, h.item2)
           : false;

      case 4: //Choices
        var i = (QPAns.Choices) _this_;
        var j = (QPAns.Choices) obj;
        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(i.item, j.item);

      case 5: //Order
        var k = (QPAns.Order) _this_;
        var l = (QPAns.Order) obj;
        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(k.item, l.item);

      case 6: //Str
        var m = (QPAns.Str) _this_;
        var n = (QPAns.Str) obj;
        return m.item == n.item;

      case 7: //MatFl
        var o = (QPAns.MatFl) _this_;
        var p = (QPAns.MatFl) obj;
        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(o.item, p.item);

      case 8: //MatFormulas
        var q = (QPAns.MatFormulas) _this_;
        var r = (QPAns.MatFormulas) obj;
        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(q.item, r.item);

      case 9: //Coords
        var s = (QPAns.Coords) _this_;
        var t = (QPAns.Coords) obj;
        // The explicit type argument makes the whole FSharpList the compared value, so length and
        // element order both count.
        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<FloatProperties>>(s.item, t.item);

      case 10: //Fa
        var u = (QPAns.Fa) _this_;
        var v = (QPAns.Fa) obj;
        return u.item.Equals(v.item);

      case 11: //Equation
        var x = (QPAns.Equation) _this_;
        var y = (QPAns.Equation) obj;
        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(x.item, y.item);

      case 12: //FaList
        var z = (QPAns.FaList) _this_;
        var aa = (QPAns.FaList) obj;
        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<Formula>>(z.item, aa.item);

      case 13: //FlList
        var ab = (QPAns.FlList) _this_;
        var ac = (QPAns.FlList) obj;
        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<FSharpChoice<FloatProperties, Formula>>>(ab.item, ac.item);

      case 14: //ListMatFl
        var ad = (QPAns.ListMatFl) _this_;
        var ae = (QPAns.ListMatFl) obj;
        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<FloatProperties[,]>>(ad.item, ae.item);

      case 15: //ListMatFa
        var af = (QPAns.ListMatFa) _this_;
        var ag = (QPAns.ListMatFa) obj;
        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<Formula[,]>>(af.item, ag.item);

      case 16: //ListCoordsFl
        var ah = (QPAns.ListCoordsFl) _this_;
        var ai = (QPAns.ListCoordsFl) obj;
        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<FSharpList<FloatProperties>>>(ah.item, ai.item);

      case 17: //ListCoordsFa
        var aj = (QPAns.ListCoordsFa) _this_;
        var ak = (QPAns.ListCoordsFa) obj;
        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<FSharpList<Formula>>>(aj.item, ak.item);

      case 18: //ComplexList
        var al = (QPAns.ComplexList) _this_;
        var am = (QPAns.ComplexList) obj;
        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<Complex>>(al.item, am.item);

      case 19: //Intervals
        var an = (QPAns.Intervals) _this_;
        var ao = (QPAns.Intervals) obj;
        // The display type is compared only when the two interval lists are equal under ER
        // semantics.
        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<Interval>>(an.item1, ao.item1)
          ? an._displayType.Equals(ao._displayType)
          : false;

      case 20: //Map
        var ap = (QPAns.Map) _this_;
        var aq = (QPAns.Map) obj;
        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(ap.item, aq.item);

      case 21: //Ratio
        var ar = (QPAns.Ratio) _this_;
        var @as = (QPAns.Ratio) obj;
        // Ratio compares item1 first and item2 only when item1 matches; both use Formula.Equals.
        return ar.item1.Equals(@as.item1)
          ? ar.item2.Equals(@as.item2)
          : false;
    }
  }

  /// <summary>
  /// Orders two NamedVarCondError values of the same case field by field and returns the first
  /// nonzero result. Each char comparison yields -1, 0 or 1 by UTF-16 code unit. As in the equality
  /// routines, only _this_.Tag picks the branch, so obj must be the same case or the cast throws
  /// InvalidCastException. Example: _used0 'x' against 'y' returns -1 at once, and the later fields
  /// are never read.
  /// </summary>
  internal static int CompareNamedVarCondError(NamedVarCondError _this_, NamedVarCondError obj, Unit _unitVar_) {
    switch(_this_.Tag) {
      case 1: //EquationWithMoreThanOneFreeVariable
        var a = (NamedVarCondError.EquationWithMoreThanOneFreeVariable) _this_;
        var b = (NamedVarCondError.EquationWithMoreThanOneFreeVariable) obj;
        // The _usedRest lists are compared with F#'s generic comparer. That comparison is
        // lexicographic and puts a shorter prefix first, so ['a'] sorts before ['a'; 'b'].
        IComparer c = LanguagePrimitives.GenericComparer;
        char d = a._used0;
        char e = b._used0;
        int g = d < e ? -1 : (d > e ? 1 : 0);
        // Any nonzero result decides the order. Only a tie on _used0 moves on to _used1, and only
        // a tie there moves on to the list.
        if (g < 0) return g;
        if (g > 0) return g;
        char h = a._used1;
        char i = b._used1;
        int k = h < i ? -1 : (h > i ? 1 : 0);
        if (k < 0) return k;
        if (k > 0) return k;
        FSharpList<char> l = a._usedRest;
        FSharpList<char> m = b._usedRest;
        return l.CompareTo(m, c);

      case 2: //EquationWithDifferentFreeVariable
        var n = (NamedVarCondError.EquationWithDifferentFreeVariable) _this_;
        var o = (NamedVarCondError.EquationWithDifferentFreeVariable) obj;
        char q = n._used;
        char r = o._used;
        int t = q < r ? -1 : (q > r ? 1 : 0);
        if (t < 0) return t;
        if (t > 0) return t;
        char u = n._usedBefore;
        char v = o._usedBefore;
        // EquationWithDifferentFreeVariable is ordered by _used, and then by _usedBefore when
        // _used ties.
        return u < v ? -1 : (u > v ? 1 : 0);

      case 3: //EquationWithDisallowedVariable
        var x = (NamedVarCondError.EquationWithDisallowedVariable) _this_;
        var y = (NamedVarCondError.EquationWithDisallowedVariable) obj;
        char aa = x._v;
        char ab = y._v;
        // A single variable char decides the order. Example: 'a' against 'b' gives -1, and equal
        // chars give 0.
        return aa < ab ? -1 : (aa > ab ? 1 : 0);

      // The default branch handles tag 0. Its order is _used0 first and then the _usedRest list.
      default: //EquationNotAllowedFreeVars
        var ac = (NamedVarCondError.EquationNotAllowedFreeVars) _this_;
        var ad = (NamedVarCondError.EquationNotAllowedFreeVars) obj;
        IComparer ae = LanguagePrimitives.GenericComparer;
        char af = ac._used0;
        char ag = ad._used0;
        int ah = af < ag ? -1 : (af > ag ? 1 : 0);
        if (ah < 0) return ah;
        if (ah > 0) return ah;
        FSharpList<char> ai = ac._usedRest;
        FSharpList<char> aj = ad._usedRest;
        return ai.CompareTo(aj, ae);
    }
  }

  /// <summary>
  /// Uses the same field order as CompareNamedVarCondError, but the _usedRest lists are compared
  /// with the caller's comp instead of GenericComparer. The char fields are always compared
  /// directly, so comp never affects them.
  /// </summary>
  internal static int CompareNamedVarCondErrorWithComparer(IComparer comp, NamedVarCondError _this_, NamedVarCondError objTemp, Unit _unitVar_) {
    switch(_this_.Tag) {
      case 1: //EquationWithMoreThanOneFreeVariable
        var a = (NamedVarCondError.EquationWithMoreThanOneFreeVariable) _this_;
        var b = (NamedVarCondError.EquationWithMoreThanOneFreeVariable) objTemp;
        char c = a._used0;
        char d = b._used0;
        int f = c < d ? -1 : (c > d ? 1 : 0);
        if (f < 0) return f;
        if (f > 0) return f;
        char g = a._used1;
        char h = b._used1;
        int j = g < h ? -1 : (g > h ? 1 : 0);
        if (j < 0) return j;
        if (j > 0) return j;
        FSharpList<char> k = a._usedRest;
        FSharpList<char> l = b._usedRest;
        return k.CompareTo(l, comp);

      case 2: //EquationWithDifferentFreeVariable
        var m = (NamedVarCondError.EquationWithDifferentFreeVariable) _this_;
        var n = (NamedVarCondError.EquationWithDifferentFreeVariable) objTemp;
        char o = m._used;
        char p = n._used;
        int r = o < p ? -1 : (o > p ? 1 : 0);
        if (r < 0) return r;
        if (r > 0) return r;
        char s = m._usedBefore;
        char t = n._usedBefore;
        return s < t ? -1 : (s > t ? 1 : 0);

      case 3: //EquationWithDisallowedVariable
        var u = (NamedVarCondError.EquationWithDisallowedVariable) _this_;
        var v = (NamedVarCondError.EquationWithDisallowedVariable) objTemp;
        char x = u._v;
        char y = v._v;
        return x < y ? -1 : (x > y ? 1 : 0);

      default: //EquationNotAllowedFreeVars
        var z = (NamedVarCondError.EquationNotAllowedFreeVars) _this_;
        var aa = (NamedVarCondError.EquationNotAllowedFreeVars) objTemp;
        char ab = z._used0;
        char ac = aa._used0;
        int ad = ab < ac ? -1 : (ab > ac ? 1 : 0);
        if (ad < 0) return ad;
        if (ad > 0) return ad;
        FSharpList<char> ae = z._usedRest;
        FSharpList<char> af = aa._usedRest;
        return ae.CompareTo(af, comp);
    }
  }

  /// <summary>
  /// Hashes a NamedVarCondError by seeding with its tag and mixing its fields from last to first:
  /// _usedRest, then _used1, then _used0. A char c contributes (c &lt;&lt; 16 | c). For 'x' (code
  /// 120) that is 120 * 65536 + 120 = 7864440, so the code unit fills both halves of the int.
  /// </summary>
  internal static int ComputeNamedVarCondErrorHash(IEqualityComparer comp, NamedVarCondError _this_, Unit _unitVar_) {
    int a = 0;
    switch(_this_.Tag) {
      case 1: //EquationWithMoreThanOneFreeVariable
        var b = (NamedVarCondError.EquationWithMoreThanOneFreeVariable) _this_;
        a = 1;
        a = -1640531527 + (b._usedRest.GetHashCode(comp) + ((a << 6) + (a >> 2)));
        // _used1 is mixed before _used0. Keep this order in step with any stored hashes, because
        // changing it changes every value of this case.
        a = -1640531527 + ((b._used1 << 16 | b._used1) + ((a << 6) + (a >> 2)));
        a = -1640531527 + ((b._used0 << 16 | b._used0) + ((a << 6) + (a >> 2)));
        return a;

      case 2: //EquationWithDifferentFreeVariable
        var c = (NamedVarCondError.EquationWithDifferentFreeVariable) _this_;
        a = 2;
        // _usedBefore is mixed first and _used last, the reverse of the order the comparisons test
        // them.
        a = -1640531527 + ((c._usedBefore << 16 | c._usedBefore) + ((a << 6) + (a >> 2)));
        a = -1640531527 + ((c._used << 16 | c._used) + ((a << 6) + (a >> 2)));
        return a;

      case 3: //EquationWithDisallowedVariable
        var d = (NamedVarCondError.EquationWithDisallowedVariable) _this_;
        a = 3;
        a = -1640531527 + ((d._v << 16 | d._v) + ((a << 6) + (a >> 2)));
        return a;

      // Tag 0 falls through to this default branch and seeds the accumulator with 0, like the
      // tag-based seeds of the other cases.
      default: //EquationNotAllowedFreeVars
        var e = (NamedVarCondError.EquationNotAllowedFreeVars) _this_;
        a = 0;
        a = -1640531527 + (e._usedRest.GetHashCode(comp) + ((a << 6) + (a >> 2)));
        a = -1640531527 + ((e._used0 << 16 | e._used0) + ((a << 6) + (a >> 2)));
        return a;
    }
  }

  /// <summary>
  /// Tests equality field by field, with chars compared by == and the rest list compared with comp.
  /// The tests short-circuit from _used0 onward, so the list is compared only when every char field
  /// matches. The same-case precondition applies as in the comparison methods.
  /// </summary>
  internal static bool NamedVarCondErrorEqualsWithComparer(NamedVarCondError _this_, NamedVarCondError that, IEqualityComparer comp, Unit _unitVar_) {
    switch(_this_.Tag) {
      case 1: //EquationWithMoreThanOneFreeVariable
        var a = (NamedVarCondError.EquationWithMoreThanOneFreeVariable) _this_;
        var b = (NamedVarCondError.EquationWithMoreThanOneFreeVariable) that;
         return a._used0 == b._used0
           ? a._used1 == b._used1
             ? a._usedRest.Equals(b._usedRest, comp)
             : false
           : false;

      case 2: //EquationWithDifferentFreeVariable
        var c = (NamedVarCondError.EquationWithDifferentFreeVariable) _this_;
        var d = (NamedVarCondError.EquationWithDifferentFreeVariable) that;
        return c._used == d._used
          ? c._usedBefore == d._usedBefore
          : false;

      case 3: //EquationWithDisallowedVariable
        var e = (NamedVarCondError.EquationWithDisallowedVariable) _this_;
        var f = (NamedVarCondError.EquationWithDisallowedVariable) that;
        return e._v == f._v;

      default: //EquationNotAllowedFreeVars
        var g = (NamedVarCondError.EquationNotAllowedFreeVars) _this_;
        var h = (NamedVarCondError.EquationNotAllowedFreeVars) that;
        return g._used0 == h._used0
          ? g._usedRest.Equals(h._usedRest, comp)
          : false;
    }
  }

  /// <summary>
  /// Unlike the other equality methods in this class, this one compares the raw _tag fields first.
  /// Values of different cases therefore return false instead of reaching a cast.
  /// </summary>
  internal static bool NamedVarCondErrorEquals(NamedVarCondError _this_, NamedVarCondError obj, Unit _unitVar_) {
    int a = _this_._tag;
    int b = obj._tag;
    if (a != b) return false;
    switch(_this_.Tag) {
      case 1: //EquationWithMoreThanOneFreeVariable
        var c = (NamedVarCondError.EquationWithMoreThanOneFreeVariable) _this_;
        var d = (NamedVarCondError.EquationWithMoreThanOneFreeVariable) obj;
               return c._used0 == d._used0
                 ? c._used1 == d._used1
                   ? LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<char>>(c._usedRest, d._usedRest)
                   : false
                 : false;

      case 2: //EquationWithDifferentFreeVariable
        var e = (NamedVarCondError.EquationWithDifferentFreeVariable) _this_;
        var f = (NamedVarCondError.EquationWithDifferentFreeVariable) obj;
        return e._used == f._used
          ? e._usedBefore == f._usedBefore
          : false;

      case 3: //EquationWithDisallowedVariable
        var g = (NamedVarCondError.EquationWithDisallowedVariable) _this_;
        var h = (NamedVarCondError.EquationWithDisallowedVariable) obj;
        return g._v == h._v;

      default: //EquationNotAllowedFreeVars
        var i = (NamedVarCondError.EquationNotAllowedFreeVars) _this_;
        var j = (NamedVarCondError.EquationNotAllowedFreeVars) obj;
        return i._used0 == j._used0
          ? LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<char>>(i._usedRest, j._usedRest)
          : false;
    }
  }

  /// <summary>
  /// Reports whether e occurs in the list by walking it from the head. An F# list ends in an empty
  /// node whose TailOrNull is null, so the loop stops there without reading that node's
  /// HeadOrDefault. An empty list returns false at once. Elements are compared with F# generic
  /// structural equality. Example: 'y' in ['x'; 'y'] returns true at the second node.
  /// </summary>
  internal static bool ListContainsItem<T>(T e, FSharpList<T> xs1) {
    while (xs1.TailOrNull != null) {
      T head = xs1.HeadOrDefault;
      if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<T>(e, head)) return true;
      xs1 = xs1.TailOrNull;
    }
    return false;
  }

  /// <summary>
  /// Has the same walk and the same equality as ListContainsItem: it returns true on the first
  /// structurally equal element and false after the last node.
  /// </summary>
  internal static bool ListContainsValue<T>(T e, FSharpList<T> xs1) {
    while (xs1.TailOrNull != null) {
      T head = xs1.HeadOrDefault;
      if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<T>(e, head)) return true;
      xs1 = xs1.TailOrNull;
    }
    return false;
  }

  /// <summary>
  /// Builds a ParsingContext from the substitutions' variable set, adding the variable computed by
  /// CalcVariable when there is one. Example: variables {a, b} and CalcVariable returning Some 'x'
  /// give {a, b, x}. Add on an F# set returns a new set, so tupledArg_1.variables itself is left
  /// unchanged. The three false flags are passed as given.
  /// </summary>
  internal static ParsingContext CreateParsingContext(NamedVarCond tupledArg_0, Substitutions tupledArg_1) {
    FSharpSet<char> a;
    FSharpOption<char> b = tupledArg_0.CalcVariable(tupledArg_1);
    FSharpSet<char> d;
    // F# represents None of an FSharpOption as null, so this null test picks the case where no
    // variable was computed, and the existing set is used as is.
    if (b == null)
    {
      d = tupledArg_1.variables;
    }
    else
    {
      var c = b;
      d = tupledArg_1.variables.Add(c.Value);
    }
    a = d;
    return new ParsingContext(a, false, false, false);
  }

  /// <summary>
  /// Simplifies a formula together with its property and returns ValueSome only when both
  /// simplifiers return ValueSome. Both simplifiers always run, the property first, even when the
  /// first one already failed. The result tuple puts the property first, (property, formula), while
  /// the parameters take the formula first.
  /// </summary>
  internal static FSharpValueOption<Tuple<FormulaProperty, Formula>> TrySimplifyPair(FSharpFunc<Formula, FSharpValueOption<Formula>> s, FSharpFunc<FormulaProperty, FSharpValueOption<FormulaProperty>> sfp, Formula tupledArg_0, FormulaProperty tupledArg_1) {
    FSharpValueOption<FormulaProperty> c = sfp.Invoke(tupledArg_1);
    FSharpValueOption<Formula> d = s.Invoke(tupledArg_0);
    // Tag 1 is ValueSome. Any ValueNone from either simplifier makes the whole pair ValueNone.
    return c.Tag == 1 //ValueSome
      ? d.Tag == 1 //ValueSome
        ? FSharpValueOption<Tuple<FormulaProperty, Formula>>.NewValueSome(new Tuple<FormulaProperty, Formula>(c.Item, d.Item))
        : FSharpValueOption<Tuple<FormulaProperty, Formula>>.ValueNone
      : FSharpValueOption<Tuple<FormulaProperty, Formula>>.ValueNone;
  }

  /// <summary>
  /// Simplifies every formula in a list along with one shared property and returns ValueSome (list,
  /// property) only when both parts yield values. The list is mapped before the property simplifier
  /// runs, which is the reverse of the order in TrySimplifyPair, so a simplifier with side effects
  /// sees a different order here.
  /// </summary>
  internal static FSharpValueOption<Tuple<FSharpList<Formula>, FormulaProperty>> TrySimplifyFormulaListPair(FSharpFunc<Formula, FSharpValueOption<Formula>> s, FSharpFunc<FormulaProperty, FSharpValueOption<FormulaProperty>> sfp, Tuple<FSharpList<Formula>, FormulaProperty> tupledArg) {
    FSharpList<Formula> a = tupledArg.Item1;
    FormulaProperty b = tupledArg.Item2;
    // ListModule.Map calls s on each element in order, and FSUtils.ValueOption.ofList turns the
    // resulting list of options into one optional list.
    FSharpValueOption<FSharpList<Formula>> d = FSUtils.ValueOption.ofList<Formula>(ListModule.Map<Formula, FSharpValueOption<Formula>>(s, a));
    FSharpValueOption<FormulaProperty> c = sfp.Invoke(b);
    return c.Tag == 1 //ValueSome
      ? d.Tag == 1 //ValueSome
        ? FSharpValueOption<Tuple<FSharpList<Formula>, FormulaProperty>>.NewValueSome(new Tuple<FSharpList<Formula>, FormulaProperty>(d.Item, c.Item))
        : FSharpValueOption<Tuple<FSharpList<Formula>, FormulaProperty>>.ValueNone
      : FSharpValueOption<Tuple<FSharpList<Formula>, FormulaProperty>>.ValueNone;
  }

  /// <summary>
  /// This is the matrix counterpart of TrySimplifyFormulaListPair. Array2DModule.Map keeps the
  /// matrix shape, so a 2×3 input gives a 2×3 result before FSUtils.ValueOption.ofArray2D combines
  /// the cells.
  /// </summary>
  internal static FSharpValueOption<Tuple<Formula[,], FormulaProperty>> TrySimplifyFormulaMatrixPair(FSharpFunc<Formula, FSharpValueOption<Formula>> s, FSharpFunc<FormulaProperty, FSharpValueOption<FormulaProperty>> sfp, Tuple<Formula[,], FormulaProperty> tupledArg) {
    Formula[,] a = tupledArg.Item1;
    FormulaProperty b = tupledArg.Item2;
    FSharpValueOption<Formula[,]> d = FSUtils.ValueOption.ofArray2D<Formula>(Array2DModule.Map<Formula, FSharpValueOption<Formula>>(s, a));
    FSharpValueOption<FormulaProperty> c = sfp.Invoke(b);
    return c.Tag == 1 //ValueSome
      ? d.Tag == 1 //ValueSome
        ? FSharpValueOption<Tuple<Formula[,], FormulaProperty>>.NewValueSome(new Tuple<Formula[,], FormulaProperty>(d.Item, c.Item))
        : FSharpValueOption<Tuple<Formula[,], FormulaProperty>>.ValueNone
      : FSharpValueOption<Tuple<Formula[,], FormulaProperty>>.ValueNone;
  }

  /// <summary>
  /// Logs the question and the answer through their ToString forms at error level, then returns a
  /// fixed message. The same text is returned for every input, so callers can show it in place of
  /// rendered TeX.
  /// </summary>
  internal static string IncompatibleAnswerMessage(Question2 t, QPAns ans, Unit _unitVar0) {
    Log.Error("Incompatible ans to QP : qp: " + t.ToString() + " ans: " + ans.ToString());
    return "Error: answer not compatible with question";
  }

  /// <summary>
  /// Hashes an SS value by seeding with its tag and folding in its fields. Solve mixes item2 and
  /// then the _solveFor char, in (c &lt;&lt; 16 | c) form. Simplify mixes item2, cast to int,
  /// before item1. Figure, Seq and FromFT each mix a single payload, and Seq recurses into its SS
  /// list through comp.
  /// </summary>
  internal static int ComputeSSHash(IEqualityComparer comp, SS _this_, Unit _unitVar_) {
    int a = 0;
    switch(_this_.Tag) {
      case 1: //Solve
        var b = (SS.Solve) _this_;
        a = 1;
        a = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, b.item2) + ((a << 6) + (a >> 2)));
        a = -1640531527 + ((b._solveFor << 16 | b._solveFor) + ((a << 6) + (a >> 2)));
        return a;

      case 2: //Simplify
        var c = (SS.Simplify) _this_;
        a = 2;
        // The int cast makes item2's numeric value the field hash. For example, a value of 3
        // contributes 3 before the shift-and-add mix.
        a = -1640531527 + ((int) c.item2 + ((a << 6) + (a >> 2)));
        a = -1640531527 + (c.item1.GetHashCode(comp) + ((a << 6) + (a >> 2)));
        return a;

      case 3: //Figure
        var d = (SS.Figure) _this_;
        a = 3;
        a = -1640531527 + (d.item.GetHashCode(comp) + ((a << 6) + (a >> 2)));
        return a;

      case 4: //Seq
        var e = (SS.Seq) _this_;
        a = 4;
        a = -1640531527 + (e.item.GetHashCode(comp) + ((a << 6) + (a >> 2)));
        return a;

      // The default branch handles tag 0, FromFT, and seeds the accumulator with 0.
      default: //FromFT
        var f = (SS.FromFT) _this_;
        a = 0;
        a = -1640531527 + (f.item.GetHashCode(comp) + ((a << 6) + (a >> 2)));
        return a;
    }
  }

  /// <summary>
  /// Compares SS values case by case and passes comp into nested values. Seq compares lists of SS
  /// element by element, so nested sequences are checked recursively. Only _this_.Tag picks the
  /// branch, so both values are expected to share a case.
  /// </summary>
  internal static bool SSEqualsWithComparer(SS _this_, SS that, IEqualityComparer comp, Unit _unitVar_) {
    switch(_this_.Tag) {
      case 1: //Solve
        var na = (SS.Solve) _this_;
        var ob = (SS.Solve) that;
        // The solve-for char is compared first; item2 is compared through comp only on a match.
        return na._solveFor == ob._solveFor
          ? LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, na.item2, ob.item2)
          : false;

      case 2: //Simplify
        var pb = (SS.Simplify) _this_;
        var qb = (SS.Simplify) that;
        Formula rb = pb.item1;
        Formula sb = qb.item1;
        // Simplify requires equal formulas before comparing item2 with ==.
        return rb.Equals(sb, comp)
          ? pb.item2 == qb.item2
          : false;

      case 3: //Figure
        var tb = (SS.Figure) _this_;
        var ub = (SS.Figure) that;
        Figure vb = tb.item;
        Figure wb = ub.item;
        return vb.Equals(wb, comp);

      case 4: //Seq
        var xb = (SS.Seq) _this_;
        var yb = (SS.Seq) that;
        FSharpList<SS> zb = xb.item;
        FSharpList<SS> ac = yb.item;
        return zb.Equals(ac, comp);

      default: //FromFT
        var bc = (SS.FromFT) _this_;
        var cc = (SS.FromFT) that;
        EduTypes.FormulaTerm dc = bc.item;
        EduTypes.FormulaTerm ec = cc.item;
        return dc.Equals(ec, comp);
    }
  }

  /// <summary>
  /// Checks the tags first, so different cases return false, and then compares each field with its
  /// own Equals or ER equality.
  /// </summary>
  internal static bool SSEquals(SS _this_, SS obj, Unit _unitVar_) {
    int a = _this_._tag;
    int b = obj._tag;
    if (a != b) return false;
    switch(_this_.Tag) {
      case 1: //Solve
        var c = (SS.Solve) _this_;
        var d = (SS.Solve) obj;
        return c._solveFor == d._solveFor
          ? LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(c.item2, d.item2)
          : false;

      case 2: //Simplify
        var e = (SS.Simplify) _this_;
        var f = (SS.Simplify) obj;
         return e.item1.Equals(f.item1)
           ? e.item2 == f.item2
           : false;

      case 3: //Figure
        var g = (SS.Figure) _this_;
        var h = (SS.Figure) obj;
        return g.item.Equals(h.item);

      case 4: //Seq
        var i = (SS.Seq) _this_;
        var j = (SS.Seq) obj;
        // ER equality over the SS list compares element by element and recurses into nested Seq
        // values.
        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<SS>>(i.item, j.item);

      default: //FromFT
        var k = (SS.FromFT) _this_;
        var l = (SS.FromFT) obj;
        return k.item.Equals(l.item);
    }
  }

  [Serializable]
  internal sealed class BoolToStringMapper : FSharpFunc<bool, string> {
    internal BoolToStringMapper() {
    }
    /// <summary>
    /// bool.ToString gives "True" or "False", capitalized and culture-independent.
    /// </summary>
    public override string Invoke(bool value) {
      return value.ToString();
    }
    /// <summary>
    /// The closure has no fields, so one shared instance serves every caller without a new
    /// allocation.
    /// </summary>
    internal static readonly BoolToStringMapper Instance = new BoolToStringMapper();
  }

  [Serializable]
  internal sealed partial class IndexedAnswerToString : FSharpFunc<Tuple<int, FSharpOption<QPAns>>, string> {
    internal IndexedAnswerToString() {
    }
    internal static readonly IndexedAnswerToString Instance = new IndexedAnswerToString();
  }

  [Serializable]
  internal sealed partial class FloatPropertiesToString : FSharpFunc<FloatProperties, string> {
    internal FloatPropertiesToString() {
    }
    internal static readonly FloatPropertiesToString Instance = new FloatPropertiesToString();
  }

  [Serializable]
  internal sealed partial class FormulaToString : FSharpFunc<Formula, string> {
    internal FormulaToString() {
    }
    internal static readonly FormulaToString Instance = new FormulaToString();
  }

  [Serializable]
  internal sealed partial class FormulaChoiceToString : FSharpFunc<FSharpChoice<FloatProperties, Formula>, string> {
    internal FormulaChoiceToString() {
    }
    internal static readonly FormulaChoiceToString Instance = new FormulaChoiceToString();
  }

  [Serializable]
  internal sealed class ValueTupleToString : FSharpFunc<ValueTuple<char, double>, string> {
    internal ValueTupleToString() {
    }
    /// <summary>
    /// Boxes the pair to test for IFormattable. If the boxed value implements it, formatting uses
    /// the invariant culture; otherwise the default ToString result is returned.
    /// </summary>
    public override string Invoke(ValueTuple<char, double> value) {
      object boxed = value;
      if (boxed is IFormattable formattable)
        return formattable.ToString(null, CultureInfo.InvariantCulture);
      return value.ToString();
    }
    internal static readonly ValueTupleToString Instance = new ValueTupleToString();
  }

  [Serializable]
  internal sealed class ComplexToString : FSharpFunc<Complex, string> {
    internal ComplexToString() {
    }
    /// <summary>
    /// System.Numerics.Complex implements IFormattable, so this path formats with the invariant
    /// culture and the decimal separator is '.' whatever the thread culture is.
    /// </summary>
    public override string Invoke(Complex value) {
      object boxed = value;
      if (boxed is IFormattable formattable)
        return formattable.ToString(null, CultureInfo.InvariantCulture);
      return value.ToString();
    }
    internal static readonly ComplexToString Instance = new ComplexToString();
  }

  [Serializable]
  internal sealed class VariableNotInListFilter : FSharpFunc<char, bool> {
    /// <summary>
    /// These are the substitution context and the extra char list that Invoke tests against; both
    /// are fixed when the filter is built.
    /// </summary>
    public Substitutions context;
    public FSharpList<char> Variables;
    internal VariableNotInListFilter(Substitutions context, FSharpList<char> variables) {
      this.context = context;
      Variables = variables;
    }
    /// <summary>
    /// Returns true only for a variable that appears neither in context.variables nor in the
    /// Variables list. Example: context {x} and list ['y'] give true for 'z' and false for 'x' and
    /// 'y'. The set lookup runs first, so the linear list scan is skipped for context variables.
    /// </summary>
    public override bool Invoke(char c) {
      if (context.variables.Contains(c)) return false;
      return !QuizHelpers.ListContainsItem<char>(c, Variables);
    }
  }

  /// <summary>
  /// Lazily yields (Relation Equals f, f) for each formula f in Formulas. State 0 means not
  /// started, 1 means the enumerator was just created, 2 means an element is in current, and 3
  /// means finished. GeneratedSequenceBase calls GenerateNext repeatedly, reading LastGenerated
  /// after each 1 and stopping at 0.
  /// </summary>
  [Serializable]
  internal sealed class PairRelationSequence : GeneratedSequenceBase<Tuple<FormulaProperty, Formula>> {
    public FSharpList<Formula> Formulas;
    public IEnumerator<Formula> enumerator;
    public int State;
    public Tuple<FormulaProperty, Formula> current;

    public PairRelationSequence(FSharpList<Formula> formulas, IEnumerator<Formula> enumerator, int state, Tuple<FormulaProperty, Formula> current) {
      Formulas = formulas;
      this.enumerator = enumerator;
      State = state;
      this.current = current;
    }

    public override int GenerateNext(ref IEnumerable<Tuple<FormulaProperty, Formula>> next) {
      // Only state 2 (an element was already produced) moves straight on to MoveNext. State 0
      // opens the list first, and state 1 also tries MoveNext through the flag set below.
      bool tryMove = State == 2;
      if (State == 0) {
        // Each enumeration opens its own enumerator over the immutable list, so separate
        // enumerations do not share a position.
        enumerator = ((IEnumerable<Formula>)Formulas).GetEnumerator();
        State = 1;
        tryMove = true;
      }
      else if (State == 3) {
        current = null;
        return 0;
      }
      if (tryMove && enumerator.MoveNext()) {
        Formula formula = enumerator.Current;
        State = 2;
        // Each formula is paired with an Equals relation built from that same formula. Example:
        // formula f gives (Relation(Equals, f), f).
        current = new Tuple<FormulaProperty, Formula>(FormulaProperty.NewRelation(Mathematics.Results.Relation.Equals, formula), formula);
        return 1;
      }
      // This runs when the list is exhausted. It moves to state 3 and disposes the enumerator
      // before clearing the references, so the enumerator is released exactly once on normal
      // completion.
      State = 3;
      LanguagePrimitives.IntrinsicFunctions.Dispose(enumerator);
      enumerator = null;
      current = null;
      return 0;
    }

    /// <summary>
    /// Stops the enumeration early. If an enumerator was opened (state not 0), it is disposed.
    /// State is set to 3 before Dispose, so an exception from Dispose still ends the loop; that
    /// exception is kept and rethrown after cleanup.
    /// </summary>
    public override void Close() {
      Exception error = null;
      while (State != 3) {
        try {
          if (State != 0) {
            State = 3;
            LanguagePrimitives.IntrinsicFunctions.Dispose(enumerator);
          }
          State = 3;
          current = null;
        }
        catch (Exception e) {
          error = e;
        }
      }
      if (error != null) throw error;
    }

    /// <summary>
    /// Reports true only while an enumerator may be open (states 1 and 2), so the base class calls
    /// Close only when there is something to dispose.
    /// </summary>
    public override bool CheckClose => State != 0 && State != 3;

    public override Tuple<FormulaProperty, Formula> LastGenerated => current;

    /// <summary>
    /// Returns a new instance in state 0 that shares Formulas, so every GetEnumerator restarts from
    /// the head of the list.
    /// </summary>
    public override IEnumerator<Tuple<FormulaProperty, Formula>> GetFreshEnumerator() {
      return new PairRelationSequence(Formulas, null, 0, null);
    }
  }

  [Serializable]
  internal sealed class ResultToOptionalFloat : FSharpFunc<Result, FSharpValueOption<double>> {
    internal ResultToOptionalFloat() {
    }
    /// <summary>
    /// TryToFloat yields ValueNone for results that have no float form, and that ValueNone is
    /// passed through.
    /// </summary>
    public override FSharpValueOption<double> Invoke(Result res) {
      return res.TryToFloat;
    }
    internal static readonly ResultToOptionalFloat Instance = new ResultToOptionalFloat();
  }

  [Serializable]
  internal sealed class FormulaToOptionalFloat : FSharpFunc<Formula, FSharpValueOption<double>> {
    internal FormulaToOptionalFloat() {
    }
    public override FSharpValueOption<double> Invoke(Formula sol) {
      // Evaluates the formula without any variable inputs, then binds the result to TryToFloat.
      // The outcome is ValueNone when evaluation fails or when the result cannot be read as a
      // float; otherwise it is ValueSome of the double.
      return ValueOption.Bind<Result, double>(ResultToOptionalFloat.Instance, Mathematics.SymbolicAlgebra.Evaluation.Formula.evalWithoutInputs.Invoke(sol));
    }
    internal static readonly FormulaToOptionalFloat Instance = new FormulaToOptionalFloat();
  }

  [Serializable]
  internal sealed class ResultToComplex : FSharpFunc<Result, Complex> {
    internal ResultToComplex() {
    }
    public override Complex Invoke(Result r) {
      // AsComplex returns a Complex directly, with no option, so every result that is evaluated
      // becomes a complex number.
      return r.AsComplex;
    }
    internal static readonly ResultToComplex Instance = new ResultToComplex();
  }

  [Serializable]
  internal sealed class FormulaToOptionalComplex : FSharpFunc<Formula, FSharpValueOption<Complex>> {
    internal FormulaToOptionalComplex() {
    }
    public override FSharpValueOption<Complex> Invoke(Formula sol) {
      // Map rather than Bind is used here because AsComplex cannot fail as an option. The only
      // ValueNone comes from evaluation itself.
      return ValueOption.Map<Result, Complex>(ResultToComplex.Instance, Mathematics.SymbolicAlgebra.Evaluation.Formula.evalWithoutInputs.Invoke(sol));
    }
    internal static readonly FormulaToOptionalComplex Instance = new FormulaToOptionalComplex();
  }

  [Serializable]
  internal sealed class QPParsingContext : FSharpFunc<Question2, ParsingContext> {
    internal QPParsingContext() {
    }
    public override ParsingContext Invoke(Question2 qp) {
      // Always passes false to ParsingContextInternal; the flag is not chosen per question here.
      return qp.ParsingContextInternal(false);
    }
    internal static readonly QPParsingContext Instance = new QPParsingContext();
  }

  [Serializable]
  internal sealed class TupleSecondOption : FSharpFunc<Tuple<string, FSharpOption<Question2>>, FSharpOption<Question2>> {
    internal TupleSecondOption() {
    }
    public override FSharpOption<Question2> Invoke(Tuple<string, FSharpOption<Question2>> tupledArg) {
      // Projects the optional question out of a (text, question) pair and drops the text.
      return tupledArg.Item2;
    }
    internal static readonly TupleSecondOption Instance = new TupleSecondOption();
  }

  [Serializable]
  internal sealed class ParsingContextFromProperty : FSharpFunc<Tuple<FormulaProperty, Formula>, ParsingContext> {
    internal ParsingContextFromProperty() {
    }
    public override ParsingContext Invoke(Tuple<FormulaProperty, Formula> x) {
      // Builds the context from the property alone and ignores the formula in the pair.
      return ParsingContext.FromFormulaProperty(x.Item1);
    }
    internal static readonly ParsingContextFromProperty Instance = new ParsingContextFromProperty();
  }

  [Serializable]
  internal sealed class TupleSecondFormula : FSharpFunc<Tuple<FormulaProperty, Formula>, Formula> {
    internal TupleSecondFormula() {
    }
    public override Formula Invoke(Tuple<FormulaProperty, Formula> tupledArg) {
      return tupledArg.Item2;
    }
    internal static readonly TupleSecondFormula Instance = new TupleSecondFormula();
  }

  [Serializable]
  internal sealed class IntervalVariables : FSharpFunc<Interval, FSharpSet<char>> {
    internal IntervalVariables() {
    }
    public override FSharpSet<char> Invoke(Interval interval) {
      // Returns the set of variable chars that the interval reports.
      return interval.Variables;
    }
    internal static readonly IntervalVariables Instance = new IntervalVariables();
  }

  [Serializable]
  internal sealed class MatrixPropertyContext : FSharpFunc<Tuple<Formula[,], FormulaProperty>, ParsingContext> {
    internal MatrixPropertyContext() {
    }
    public override ParsingContext Invoke(Tuple<Formula[,], FormulaProperty> tupledArg) {
      // This context comes from the property part of a (matrix, property) pair and ignores the
      // matrix; MatrixFormulasContext below builds one from the matrix cells instead.
      return ParsingContext.FromFormulaProperty(tupledArg.Item2);
    }
    internal static readonly MatrixPropertyContext Instance = new MatrixPropertyContext();
  }

  [Serializable]
  internal sealed class MatrixFormulasContext : FSharpFunc<Tuple<Formula[,], FormulaProperty>, ParsingContext> {
    internal MatrixFormulasContext() {
    }
    public override ParsingContext Invoke(Tuple<Formula[,], FormulaProperty> tupledArg) {
      // FSUtils.Array2D.toSeq flattens the matrix cells into one sequence, so the context covers
      // every formula in the matrix.
      return ParsingContext.FromFormulas(FSUtils.Array2D.toSeq<Formula>(tupledArg.Item1));
    }
    internal static readonly MatrixFormulasContext Instance = new MatrixFormulasContext();
  }

  [Serializable]
  internal sealed class FormulaListPropertyContext : FSharpFunc<Tuple<FSharpList<Formula>, FormulaProperty>, ParsingContext> {
    internal FormulaListPropertyContext() {
    }
    public override ParsingContext Invoke(Tuple<FSharpList<Formula>, FormulaProperty> tupledArg) {
      // Uses the property side of a (list, property) pair; FormulaListContext uses the formula
      // list side of the same pair type.
      return ParsingContext.FromFormulaProperty(tupledArg.Item2);
    }
    internal static readonly FormulaListPropertyContext Instance = new FormulaListPropertyContext();
  }

  [Serializable]
  internal sealed class FormulaListContext : FSharpFunc<Tuple<FSharpList<Formula>, FormulaProperty>, ParsingContext> {
    internal FormulaListContext() {
    }
    public override ParsingContext Invoke(Tuple<FSharpList<Formula>, FormulaProperty> tupledArg) {
      // The context comes from all formulas in the list, and the property is ignored.
      return ParsingContext.FromFormulas(tupledArg.Item1);
    }
    internal static readonly FormulaListContext Instance = new FormulaListContext();
  }

  [Serializable]
  internal sealed class FloatFromDecimalPlaces : FSharpFunc<double, FloatProperties> {
    public int DecimalPlaces;
    internal FloatFromDecimalPlaces(int dp) {
      DecimalPlaces = dp;
    }
    public override FloatProperties Invoke(double f) {
      // Wraps the captured count as FloatPrecision.DP. Example: DecimalPlaces 2 and f 3.14159 call
      // FromPrecision(3.14159, DP 2); the resulting FloatProperties depends on FromPrecision.
      return EduTypes.FloatPropertiesModule.FromPrecision(f, EduTypes.FloatPrecision.NewDP(DecimalPlaces));
    }
  }

  [Serializable]
  internal sealed class FloatFromPrecision : FSharpFunc<double, FloatProperties> {
    public EduTypes.FloatPrecision prec;
    internal FloatFromPrecision(EduTypes.FloatPrecision prec) {
      this.prec = prec;
    }
    public override FloatProperties Invoke(double f) {
      // Applies the captured precision to each double it is given, so one instance can map a whole
      // list or matrix with the same setting.
      return EduTypes.FloatPropertiesModule.FromPrecision(f, prec);
    }
  }

  [Serializable]
  internal sealed class TupleSecondBool : FSharpFunc<Tuple<string, bool>, bool> {
    internal TupleSecondBool() {
    }
    public override bool Invoke(Tuple<string, bool> tupledArg) {
      // Extracts the boolean from a (label, flag) pair and drops the label.
      return tupledArg.Item2;
    }
    internal static readonly TupleSecondBool Instance = new TupleSecondBool();
  }

  /// <summary>
  /// Lazily yields the boolean of each (string, bool) pair in order. Example: [("a", true); ("b",
  /// false)] yields true, then false. The states work as in PairRelationSequence: 0 not started, 1
  /// opened, 2 yielded, 3 finished.
  /// </summary>
  [Serializable]
  internal sealed class BoolSequenceFromPairs : GeneratedSequenceBase<bool> {
    public FSharpList<Tuple<string, bool>> Pairs;
    public IEnumerator<Tuple<string, bool>> enumerator;
    public int State;
    public bool current;

    public BoolSequenceFromPairs(FSharpList<Tuple<string, bool>> pairs, IEnumerator<Tuple<string, bool>> enumerator, int state, bool current) {
      Pairs = pairs;
      this.enumerator = enumerator;
      State = state;
      this.current = current;
    }

    public override int GenerateNext(ref IEnumerable<bool> next) {
      bool tryMove = State == 2;
      if (State == 0) {
        enumerator = ((IEnumerable<Tuple<string, bool>>)Pairs).GetEnumerator();
        State = 1;
        tryMove = true;
      }
      else if (State == 3) {
        // After finishing, further calls return 0 and reset current to false.
        current = false;
        return 0;
      }
      if (tryMove && enumerator.MoveNext()) {
        Tuple<string, bool> pair = enumerator.Current;
        State = 2;
        current = pair.Item2;
        return 1;
      }
      // On exhaustion the state moves to 3 and the enumerator is disposed once, before its
      // reference is cleared.
      State = 3;
      LanguagePrimitives.IntrinsicFunctions.Dispose(enumerator);
      enumerator = null;
      current = false;
      return 0;
    }

    /// <summary>
    /// Early stop. The enumerator is disposed only if it was opened, and state 3 is set first, so
    /// the loop ends even if Dispose throws; the exception is rethrown afterwards.
    /// </summary>
    public override void Close() {
      Exception error = null;
      while (State != 3) {
        try {
          if (State != 0) {
            State = 3;
            LanguagePrimitives.IntrinsicFunctions.Dispose(enumerator);
          }
          State = 3;
          current = false;
        }
        catch (Exception e) {
          error = e;
        }
      }
      if (error != null) throw error;
    }

    public override bool CheckClose => State != 0 && State != 3;

    public override bool LastGenerated => current;

    /// <summary>
    /// Each fresh enumerator restarts at state 0 over the same Pairs list.
    /// </summary>
    public override IEnumerator<bool> GetFreshEnumerator() {
      return new BoolSequenceFromPairs(Pairs, null, 0, false);
    }
  }

  [Serializable]
  internal sealed class TupleOptionSecond : FSharpFunc<Tuple<string, FSharpOption<Question2>>, FSharpOption<Question2>> {
    internal TupleOptionSecond() {
    }
    public override FSharpOption<Question2> Invoke(Tuple<string, FSharpOption<Question2>> tupledArg) {
      // Returns the optional question from a (text, question) pair, the same projection as
      // TupleSecondOption.
      return tupledArg.Item2;
    }
    internal static readonly TupleOptionSecond Instance = new TupleOptionSecond();
  }

  [Serializable]
  internal sealed class QPRightAnswer : FSharpFunc<Question2, QPAns> {
    internal QPRightAnswer() {
    }
    public override QPAns Invoke(Question2 qp) {
      // Reads the question's ARightAnswer, giving the answer value that a QPAns slot is filled
      // with.
      return qp.ARightAnswer;
    }
    internal static readonly QPRightAnswer Instance = new QPRightAnswer();
  }

  [Serializable]
  internal sealed class IndexedAnswerMapper : OptimizedClosures.FSharpFunc<int, FSharpOption<Question2>, Tuple<int, FSharpOption<QPAns>>> {
    internal IndexedAnswerMapper() {
    }
    /// <summary>
    /// Keeps the index and maps the optional question to its right answer. Example: (2, Some q)
    /// gives (2, Some q.ARightAnswer), and (2, None) gives (2, None), because OptionModule.Map
    /// leaves None as it is.
    /// </summary>
    public override Tuple<int, FSharpOption<QPAns>> Invoke(int i, FSharpOption<Question2> qpo) {
      return new Tuple<int, FSharpOption<QPAns>>(i, OptionModule.Map<Question2, QPAns>(QPRightAnswer.Instance, qpo));
    }
    internal static readonly IndexedAnswerMapper Instance = new IndexedAnswerMapper();
  }

  [Serializable]
  internal sealed class TupleToValueTuple : FSharpFunc<Tuple<char, double>, ValueTuple<char, double>> {
    internal TupleToValueTuple() {
    }
    public override ValueTuple<char, double> Invoke(Tuple<char, double> tupledArg) {
      // Copies a reference Tuple into a ValueTuple with the same two items, so ValueTupleToString
      // can format it.
      return new ValueTuple<char, double>(tupledArg.Item1, tupledArg.Item2);
    }
    internal static readonly TupleToValueTuple Instance = new TupleToValueTuple();
  }

  [Serializable]
  internal sealed class TupleSecondFormulaProperty : FSharpFunc<Tuple<FormulaProperty, Formula>, Formula> {
    internal TupleSecondFormulaProperty() {
    }
    public override Formula Invoke(Tuple<FormulaProperty, Formula> tupledArg) {
      // Takes the formula out of a (property, formula) pair.
      return tupledArg.Item2;
    }
    internal static readonly TupleSecondFormulaProperty Instance = new TupleSecondFormulaProperty();
  }

  [Serializable]
  internal sealed class FloatToChoice : FSharpFunc<double, FSharpChoice<FloatProperties, Formula>> {
    public EduTypes.FloatPrecision prec;
    internal FloatToChoice(EduTypes.FloatPrecision prec) {
      this.prec = prec;
    }
    public override FSharpChoice<FloatProperties, Formula> Invoke(double f) {
      // Always produces the float side, Choice1Of2, of the float-or-formula choice, with the
      // captured precision applied.
      return FSharpChoice<FloatProperties, Formula>.NewChoice1Of2(EduTypes.FloatPropertiesModule.FromPrecision(f, prec));
    }
  }

  [Serializable]
  internal sealed class FloatMapper : FSharpFunc<double, FloatProperties> {
    public EduTypes.FloatPrecision Precision;
    internal FloatMapper(EduTypes.FloatPrecision fp) {
      Precision = fp;
    }
    public override FloatProperties Invoke(double f) {
      // Converts one double to FloatProperties using the captured precision.
      return EduTypes.FloatPropertiesModule.FromPrecision(f, Precision);
    }
  }

  [Serializable]
  internal sealed class FloatMatrixMapper : FSharpFunc<double[,], FloatProperties[,]> {
    public FSharpFunc<double, FloatProperties> mapping;
    internal FloatMatrixMapper(FSharpFunc<double, FloatProperties> mapping) {
      this.mapping = mapping;
    }
    public override FloatProperties[,] Invoke(double[,] array) {
      // Applies the captured mapping to every cell and keeps the matrix dimensions. A 0×0 input
      // gives a 0×0 result.
      return Array2DModule.Map<double, FloatProperties>(mapping, array);
    }
  }

  [Serializable]
  internal sealed class MatrixFromTuple : FSharpFunc<Tuple<Formula[,], FormulaProperty>, Formula[,]> {
    internal MatrixFromTuple() {
    }
    public override Formula[,] Invoke(Tuple<Formula[,], FormulaProperty> tupledArg) {
      // Returns the matrix half of a (matrix, property) pair.
      return tupledArg.Item1;
    }
    internal static readonly MatrixFromTuple Instance = new MatrixFromTuple();
  }

  [Serializable]
  internal sealed class FloatPrecisionMapper : FSharpFunc<double, FloatProperties> {
    public EduTypes.FloatPrecision Precision;
    internal FloatPrecisionMapper(EduTypes.FloatPrecision fp) {
      Precision = fp;
    }
    public override FloatProperties Invoke(double f) {
      // Has the same conversion as FloatMapper: the captured precision is applied to each double.
      return EduTypes.FloatPropertiesModule.FromPrecision(f, Precision);
    }
  }

  [Serializable]
  internal sealed class FloatListMapper : FSharpFunc<FSharpList<double>, FSharpList<FloatProperties>> {
    public FSharpFunc<double, FloatProperties> mapping;
    internal FloatListMapper(FSharpFunc<double, FloatProperties> mapping) {
      this.mapping = mapping;
    }
    public override FSharpList<FloatProperties> Invoke(FSharpList<double> list) {
      // Maps every element in order, so the output list has the same length as the input. An empty
      // list maps to an empty list.
      return ListModule.Map<double, FloatProperties>(mapping, list);
    }
  }

  [Serializable]
  internal sealed class FormulaListFromTuple : FSharpFunc<Tuple<FSharpList<Formula>, FormulaProperty>, FSharpList<Formula>> {
    internal FormulaListFromTuple() {
    }
    public override FSharpList<Formula> Invoke(Tuple<FSharpList<Formula>, FormulaProperty> tupledArg) {
      // Returns the formula list half of a (list, property) pair.
      return tupledArg.Item1;
    }
    internal static readonly FormulaListFromTuple Instance = new FormulaListFromTuple();
  }

  [Serializable]
  internal sealed class SimplifyFormulaMapper : FSharpFunc<Formula, FSharpValueOption<Formula>> {
    public Mathematics.SymbolicAlgebra.Simplification.SimplificationLevel SimplificationLevel;
    internal SimplifyFormulaMapper(Mathematics.SymbolicAlgebra.Simplification.SimplificationLevel sl) {
      SimplificationLevel = sl;
    }
    public override FSharpValueOption<Formula> Invoke(Formula f) {
      // Returns ValueNone when the simplifier cannot handle the formula at the captured level.
      // TrySimplifyPair and the list and matrix variants use that ValueNone to reject the whole
      // pair.
      return Mathematics.SymbolicAlgebra.Simplification.Simplify.simplify(SimplificationLevel, f);
    }
  }

  [Serializable]
  internal sealed class SimplifyFormulaPropertyMapper : FSharpFunc<FormulaProperty, FSharpValueOption<FormulaProperty>> {
    public Mathematics.SymbolicAlgebra.Simplification.SimplificationLevel SimplificationLevel;
    internal SimplifyFormulaPropertyMapper(Mathematics.SymbolicAlgebra.Simplification.SimplificationLevel sl) {
      SimplificationLevel = sl;
    }
    public override FSharpValueOption<FormulaProperty> Invoke(FormulaProperty fp) {
      // The global:: prefix selects the top-level Simplification namespace, which is separate from
      // Mathematics.SymbolicAlgebra.Simplification, where the level type lives.
      return global::Simplification.FormulaProperty.simplify(SimplificationLevel, fp);
    }
  }

  [Serializable]
  internal sealed class TrySimplifyFormulaListPairMapper : FSharpFunc<Tuple<FSharpList<Formula>, FormulaProperty>, FSharpValueOption<Tuple<FSharpList<Formula>, FormulaProperty>>> {
    public FSharpFunc<Formula, FSharpValueOption<Formula>> FormulaSimplifier;
    public FSharpFunc<FormulaProperty, FSharpValueOption<FormulaProperty>> FormulaPropertySimplifier;
    internal TrySimplifyFormulaListPairMapper(FSharpFunc<Formula, FSharpValueOption<Formula>> s, FSharpFunc<FormulaProperty, FSharpValueOption<FormulaProperty>> sfp) {
      FormulaSimplifier = s;
      FormulaPropertySimplifier = sfp;
    }
    public override FSharpValueOption<Tuple<FSharpList<Formula>, FormulaProperty>> Invoke(Tuple<FSharpList<Formula>, FormulaProperty> tupledArg) {
      // Forwards the captured simplifiers and the pair unchanged. The result is ValueSome only
      // when every formula and the property simplify.
      return QuizHelpers.TrySimplifyFormulaListPair(FormulaSimplifier, FormulaPropertySimplifier, tupledArg);
    }
  }

  [Serializable]
  internal sealed class TrySimplifyFormulaMatrixPairMapper : FSharpFunc<Tuple<Formula[,], FormulaProperty>, FSharpValueOption<Tuple<Formula[,], FormulaProperty>>> {
    public FSharpFunc<Formula, FSharpValueOption<Formula>> FormulaSimplifier;
    public FSharpFunc<FormulaProperty, FSharpValueOption<FormulaProperty>> FormulaPropertySimplifier;
    internal TrySimplifyFormulaMatrixPairMapper(FSharpFunc<Formula, FSharpValueOption<Formula>> s, FSharpFunc<FormulaProperty, FSharpValueOption<FormulaProperty>> sfp) {
      FormulaSimplifier = s;
      FormulaPropertySimplifier = sfp;
    }
    public override FSharpValueOption<Tuple<Formula[,], FormulaProperty>> Invoke(Tuple<Formula[,], FormulaProperty> tupledArg) {
      // Forwards the captured simplifiers to the matrix form, which has the same all-or-nothing
      // result.
      return QuizHelpers.TrySimplifyFormulaMatrixPair(FormulaSimplifier, FormulaPropertySimplifier, tupledArg);
    }
  }

  [Serializable]
  internal sealed class MatFormulasQPFactory : FSharpFunc<Tuple<Formula[,], FormulaProperty>, Question2> {
    public FSharpOption<EduTypes.Units> Units;
    internal MatFormulasQPFactory(FSharpOption<EduTypes.Units> uo) {
      Units = uo;
    }
    public override Question2 Invoke(Tuple<Formula[,], FormulaProperty> tupledArg) {
      Formula[,] a = tupledArg.Item1;
      FormulaProperty b = tupledArg.Item2;
      // Rebuilds a matrix question from the simplified matrix and property together with the
      // captured units, which stay unchanged.
      return Question2.NewѪMatFormulas(a, b, Units);
    }
  }

  [Serializable]
  internal sealed class CoordsFormulasQPFactory : FSharpFunc<Tuple<FSharpList<Formula>, FormulaProperty>, Question2> {
    internal CoordsFormulasQPFactory() {
    }
    public override Question2 Invoke(Tuple<FSharpList<Formula>, FormulaProperty> tupledArg) {
      FSharpList<Formula> a = tupledArg.Item1;
      FormulaProperty b = tupledArg.Item2;
      // Builds a coordinate question straight from the (formulas, property) pair, with no captured
      // state.
      return Question2.NewCoordsFormulas(a, b);
    }
    internal static readonly CoordsFormulasQPFactory Instance = new CoordsFormulasQPFactory();
  }

  [Serializable]
  internal sealed class MCfQPFactory : FSharpFunc<Formula, Question2> {
    public FSharpList<Tuple<string, bool>> Pairs;
    public int Index;
    public bool Flag;
    internal MCfQPFactory(FSharpList<Tuple<string, bool>> l, int i, bool b) {
      Pairs = l;
      Index = i;
      Flag = b;
    }
    public override Question2 Invoke(Formula a) {
      // The formula is always wrapped in Some, so a question built here always carries a formula,
      // alongside the captured pairs, index and flag.
      return Question2.NewѪMCf(Pairs, Index, FSharpOption<Formula>.Some(a), Flag);
    }
  }

  [Serializable]
  internal sealed class FaEqualPlusCondQPFactory : FSharpFunc<Tuple<FormulaProperty, Formula>, FSharpValueOption<Question2>> {
    public Mathematics.SymbolicAlgebra.Simplification.SimplificationLevel SimplificationLevel;
    public FSharpOption<EduTypes.Units> Units;
    public NamedVarCond NamedVarCond;
    public Substitutions context;
    internal FaEqualPlusCondQPFactory(Mathematics.SymbolicAlgebra.Simplification.SimplificationLevel sl, FSharpOption<EduTypes.Units> uo, NamedVarCond nvc, Substitutions context) {
      SimplificationLevel = sl;
      Units = uo;
      NamedVarCond = nvc;
      this.context = context;
    }
    /// <summary>
    /// Rebuilds the question from a simplified (property, formula) pair. Before doing so, it
    /// simplifies the captured substitutions at the same level.
    /// </summary>
    public override FSharpValueOption<Question2> Invoke(Tuple<FormulaProperty, Formula> tupledArg) {
      FormulaProperty a = tupledArg.Item1;
      Formula b = tupledArg.Item2;
      // The substitutions are simplified again on every Invoke, not once. When this fails, the
      // whole result is ValueNone and no question is built.
      FSharpValueOption<Substitutions> c = global::Simplification.Substitutions.simplify(SimplificationLevel, context);
      if (c.Tag == 0) {
        return FSharpValueOption<Question2>.ValueNone;
      }
      Substitutions d = c.Item;
      // The constructor takes the formula first and the property second, which is the reverse of
      // the pair's order.
      return FSharpValueOption<Question2>.NewValueSome(Question2.NewѪFaEqualPlusCond(b, a, Units, NamedVarCond, d));
    }
  }

  [Serializable]
  internal sealed class FormulaConditionQPFactory : FSharpFunc<Tuple<FormulaProperty, Formula>, Question2> {
    public FSharpOption<EduTypes.Units> Units;
    internal FormulaConditionQPFactory(FSharpOption<EduTypes.Units> uo) {
      Units = uo;
    }
    public override Question2 Invoke(Tuple<FormulaProperty, Formula> tupledArg) {
      FormulaProperty a = tupledArg.Item1;
      Formula b = tupledArg.Item2;
      // Here the property comes first, matching the pair's own order.
      return Question2.NewFormulaCondition(a, b, Units);
    }
  }

  [Serializable]
  internal sealed class FaSetCondQPFactory : FSharpFunc<FSharpList<Tuple<FormulaProperty, Formula>>, Question2> {
    public bool Flag;
    internal FaSetCondQPFactory(bool b) {
      Flag = b;
    }
    public override Question2 Invoke(FSharpList<Tuple<FormulaProperty, Formula>> a) {
      // Builds the set question from the list of pairs and the captured flag.
      return Question2.NewFaSetCond(a, Flag);
    }
  }

  [Serializable]
  internal sealed class TrySimplifyPairMapper : FSharpFunc<Tuple<FormulaProperty, Formula>, FSharpValueOption<Tuple<FormulaProperty, Formula>>> {
    public FSharpFunc<Formula, FSharpValueOption<Formula>> FormulaSimplifier;
    public FSharpFunc<FormulaProperty, FSharpValueOption<FormulaProperty>> FormulaPropertySimplifier;
    internal TrySimplifyPairMapper(FSharpFunc<Formula, FSharpValueOption<Formula>> s, FSharpFunc<FormulaProperty, FSharpValueOption<FormulaProperty>> sfp) {
      FormulaSimplifier = s;
      FormulaPropertySimplifier = sfp;
    }
    public override FSharpValueOption<Tuple<FormulaProperty, Formula>> Invoke(Tuple<FormulaProperty, Formula> tupledArg) {
      FormulaProperty a = tupledArg.Item1;
      Formula b = tupledArg.Item2;
      // The pair arrives as (property, formula), but TrySimplifyPair takes the formula first, so
      // the two items are swapped when passed on.
      return QuizHelpers.TrySimplifyPair(FormulaSimplifier, FormulaPropertySimplifier, b, a);
    }
  }

  [Serializable]
  internal sealed class EquationQPFactory : FSharpFunc<Equation, Question2> {
    internal EquationQPFactory() {
    }
    public override Question2 Invoke(Equation arg0) {
      // Wraps an equation as a question with no further settings.
      return Question2.NewEquation(arg0);
    }
    internal static readonly EquationQPFactory Instance = new EquationQPFactory();
  }

  [Serializable]
  internal sealed class OrderQPFactory : FSharpFunc<FSharpList<Tuple<string, FSharpOption<Question2>>>, Question2> {
    public FSharpOption<int> nValid;
    internal OrderQPFactory(FSharpOption<int> nValid) {
      this.nValid = nValid;
    }
    public override Question2 Invoke(FSharpList<Tuple<string, FSharpOption<Question2>>> a) {
      // The captured nValid goes into every Order question this builds.
      return Question2.NewOrder(a, nValid);
    }
  }

  [Serializable]
  internal sealed class PairStringQPFactory : FSharpFunc<Question2, Tuple<string, FSharpOption<Question2>>> {
    public string Text;
    internal PairStringQPFactory(string s) {
      Text = s;
    }
    public override Tuple<string, FSharpOption<Question2>> Invoke(Question2 a) {
      // Pairs the captured text with the question, always wrapped in Some.
      return new Tuple<string, FSharpOption<Question2>>(Text, FSharpOption<Question2>.Some(a));
    }
  }

  [Serializable]
  internal sealed class SimplifyPairQPMapper : FSharpFunc<Tuple<string, FSharpOption<Question2>>, FSharpValueOption<Tuple<string, FSharpOption<Question2>>>> {
    public Mathematics.SymbolicAlgebra.Simplification.SimplificationLevel SimplificationLevel;
    internal SimplifyPairQPMapper(Mathematics.SymbolicAlgebra.Simplification.SimplificationLevel sl) {
      SimplificationLevel = sl;
    }
    /// <summary>
    /// Simplifies the question inside a (text, optional question) pair and keeps the text. A pair
    /// with no question is not a failure: it comes back as ValueSome (text, None).
    /// </summary>
    public override FSharpValueOption<Tuple<string, FSharpOption<Question2>>> Invoke(Tuple<string, FSharpOption<Question2>> tupledArg) {
      string a = tupledArg.Item1;
      FSharpOption<Question2> b = tupledArg.Item2;
      if (b == null) {
        return FSharpValueOption<Tuple<string, FSharpOption<Question2>>>.NewValueSome(new Tuple<string, FSharpOption<Question2>>(a, null));
      }
      Question2 d = b.Value;
      // When Simplify returns ValueNone, Map passes that ValueNone on; on success
      // PairStringQPFactory puts the same text back next to the simplified question.
      return ValueOption.Map<Question2, Tuple<string, FSharpOption<Question2>>>(new PairStringQPFactory(a), d.Simplify(SimplificationLevel));
    }
  }

  [Serializable]
  internal sealed class IntervalsQPFactory : FSharpFunc<FSharpList<Interval>, Question2> {
    public bool revealNumber;
    public Intervals.RangeInputType displayType;
    internal IntervalsQPFactory(bool revealNumber, Intervals.RangeInputType displayType) {
      this.revealNumber = revealNumber;
      this.displayType = displayType;
    }
    public override Question2 Invoke(FSharpList<Interval> a) {
      // The captured revealNumber and displayType are passed into every Intervals question built
      // here.
      return Question2.NewIntervals(a, revealNumber, displayType);
    }
  }

  [Serializable]
  internal sealed class SimplifyIntervalMapper : FSharpFunc<Interval, FSharpValueOption<Interval>> {
    public Mathematics.SymbolicAlgebra.Simplification.SimplificationLevel SimplificationLevel;
    internal SimplifyIntervalMapper(Mathematics.SymbolicAlgebra.Simplification.SimplificationLevel sl) {
      SimplificationLevel = sl;
    }
    public override FSharpValueOption<Interval> Invoke(Interval i) {
      // Returns ValueNone when the interval cannot be simplified at the captured level.
      return i.Simplify(SimplificationLevel);
    }
  }

  [Serializable]
  internal sealed class SetCoordsFaQPFactory : FSharpFunc<FSharpList<Tuple<FSharpList<Formula>, FormulaProperty>>, Question2> {
    public bool Flag;
    internal SetCoordsFaQPFactory(bool b) {
      Flag = b;
    }
    public override Question2 Invoke(FSharpList<Tuple<FSharpList<Formula>, FormulaProperty>> a) {
      // Builds the set question from the list of (coordinate formulas, property) pairs and the
      // captured flag.
      return Question2.NewSetCoordsFa(a, Flag);
    }
  }

  [Serializable]
  internal sealed class SetMatFaQPFactory : FSharpFunc<FSharpList<Tuple<Formula[,], FormulaProperty>>, Question2> {
    public FSharpOption<EduTypes.Units> Units;
    public bool Flag;
    internal SetMatFaQPFactory(FSharpOption<EduTypes.Units> uo, bool b) {
      Units = uo;
      Flag = b;
    }
    public override Question2 Invoke(FSharpList<Tuple<Formula[,], FormulaProperty>> a) {
      // NewSetMatFa takes the flag before the units, while this constructor takes the units first.
      return Question2.NewSetMatFa(a, Flag, Units);
    }
  }

  [Serializable]
  internal sealed class ComplexToTex : FSharpFunc<Complex, string> {
    internal ComplexToTex() {
    }
    public override string Invoke(Complex c) {
      // Wraps the complex number as a Result and then as a Formula, so it is rendered by the same
      // TeX formula display as other results, using the default float display.
      return TeX.Display.formula(EduTypes.FloatDisplay.DefaultFloatDisplay).Invoke(Formula.NewResult(Result.NewCX(c)));
    }
    internal static readonly ComplexToTex Instance = new ComplexToTex();
  }

  [Serializable]
  internal sealed class FloatPropertiesToTex : FSharpFunc<FloatProperties, string> {
    internal FloatPropertiesToTex() {
    }
    public override string Invoke(FloatProperties fp) {
      // FloatProperties renders its own TeX.
      return fp.ToTex;
    }
    internal static readonly FloatPropertiesToTex Instance = new FloatPropertiesToTex();
  }

  [Serializable]
  internal sealed class FormulaToTexMapper : FSharpFunc<Formula, string> {
    public EduTypes.FloatDisplay FloatDisplay;
    internal FormulaToTexMapper(EduTypes.FloatDisplay fd) {
      FloatDisplay = fd;
    }
    public override string Invoke(Formula g) {
      // Renders with the captured float display and ProtectFrom.Everything.
      return TeX.Display.FormulaToTeX(FloatDisplay, TeX.ProtectFrom.Everything, g);
    }
  }

  [Serializable]
  internal sealed class FloatPropertiesToTexAlt : FSharpFunc<FloatProperties, string> {
    internal FloatPropertiesToTexAlt() {
    }
    public override string Invoke(FloatProperties fp) {
      // Has the same rendering as FloatPropertiesToTex: the value's own ToTex.
      return fp.ToTex;
    }
    internal static readonly FloatPropertiesToTexAlt Instance = new FloatPropertiesToTexAlt();
  }

  [Serializable]
  internal sealed class ChoiceToTex : FSharpFunc<FSharpChoice<FloatProperties, Formula>, string> {
    internal ChoiceToTex() {
    }
    public override string Invoke(FSharpChoice<FloatProperties, Formula> fpOrFa) {
      // Formulas, in Choice2Of2, go through the default formula display. Every other value is cast
      // to Choice1Of2 and renders its float with ToTex.
      if (fpOrFa is FSharpChoice<FloatProperties, Formula>.Choice2Of2 formulaChoice) {
        return TeX.Display.formulaDefault.Invoke(formulaChoice.Item);
      }
      var floatChoice = (FSharpChoice<FloatProperties, Formula>.Choice1Of2) fpOrFa;
      return floatChoice.Item.ToTex;
    }
    internal static readonly ChoiceToTex Instance = new ChoiceToTex();
  }

  [Serializable]
  internal sealed class FloatPropertiesToTexSecond : FSharpFunc<FloatProperties, string> {
    internal FloatPropertiesToTexSecond() {
    }
    public override string Invoke(FloatProperties fp) {
      // Renders each coordinate for FloatListToTex, using the value's own ToTex.
      return fp.ToTex;
    }
    internal static readonly FloatPropertiesToTexSecond Instance = new FloatPropertiesToTexSecond();
  }

  [Serializable]
  internal sealed class FloatListToTex : FSharpFunc<FSharpList<FloatProperties>, string> {
    internal FloatListToTex() {
    }
    public override string Invoke(FSharpList<FloatProperties> fps) {
      FSharpList<string> a = ListModule.Map<FloatProperties, string>(FloatPropertiesToTexSecond.Instance, fps);
      // Joins the rendered items with commas inside \left( and \right). Example: items rendered as
      // "1" and "2" give \left(1,2\right). An empty list gives \left(\right).
      return "\\left(" + StringModule.Concat(",", a) + "\\right)";
    }
    internal static readonly FloatListToTex Instance = new FloatListToTex();
  }

  [Serializable]
  internal sealed class FormulaListToTex : FSharpFunc<FSharpList<Formula>, string> {
    internal FormulaListToTex() {
    }
    public override string Invoke(FSharpList<Formula> fs) {
      FSharpList<string> a = ListModule.Map<Formula, string>(TeX.Display.formulaDefault, fs);
      // Renders each formula with the default display, then wraps them the same way as the float
      // list. For example, two formulas become \left(a,b\right).
      return "\\left(" + StringModule.Concat(",", a) + "\\right)";
    }
    internal static readonly FormulaListToTex Instance = new FormulaListToTex();
  }

  [Serializable]
  internal sealed class FormulaToTexWithDisplay : FSharpFunc<Formula, string> {
    public EduTypes.FloatDisplay FloatDisplay;
    internal FormulaToTexWithDisplay(EduTypes.FloatDisplay fd) {
      FloatDisplay = fd;
    }
    public override string Invoke(Formula g) {
      return TeX.Display.FormulaToTeX(FloatDisplay, TeX.ProtectFrom.Everything, g);
    }
  }

  [Serializable]
  internal sealed class FormulaMatrixToTex : FSharpFunc<Formula[,], string> {
    internal FormulaMatrixToTex() {
    }
    public override string Invoke(Formula[,] fmat) {
      EduTypes.FloatDisplay a = EduTypes.FloatDisplay.DefaultFloatDisplay;
      // Renders every cell with the default float display and ProtectFrom.Everything, then passes
      // the grid of strings to matrixToTeX. The shape of the matrix is kept.
      return TeX.Display.matrixToTeX(Array2DModule.Map<Formula, string>(new FormulaToTexWithDisplay(a), fmat));
    }
    internal static readonly FormulaMatrixToTex Instance = new FormulaMatrixToTex();
  }

  [Serializable]
  internal sealed class FloatPropertiesToTexThird : FSharpFunc<FloatProperties, string> {
    internal FloatPropertiesToTexThird() {
    }
    public override string Invoke(FloatProperties fp) {
      return fp.ToTex;
    }
    internal static readonly FloatPropertiesToTexThird Instance = new FloatPropertiesToTexThird();
  }

  [Serializable]
  internal sealed class FloatMatrixToTex : FSharpFunc<FloatProperties[,], string> {
    internal FloatMatrixToTex() {
    }
    public override string Invoke(FloatProperties[,] fpmat) {
      // Renders each FloatProperties cell with its own ToTex before the matrix layout is applied.
      return TeX.Display.matrixToTeX(Array2DModule.Map<FloatProperties, string>(FloatPropertiesToTexThird.Instance, fpmat));
    }
    internal static readonly FloatMatrixToTex Instance = new FloatMatrixToTex();
  }

  [Serializable]
  internal sealed class PairToString : OptimizedClosures.FSharpFunc<Tuple<string, bool>, bool, string> {
    internal PairToString() {
    }
    /// <summary>
    /// The second argument supplies the shown value, and the tuple's own bool is ignored. Example:
    /// ("A", true) with b = false gives "A: False".
    /// </summary>
    public override string Invoke(Tuple<string, bool> tupledArg, bool b) {
      return string.Concat(tupledArg.Item1, ": ", b.ToString());
    }
    internal static readonly PairToString Instance = new PairToString();
  }

  [Serializable]
  internal sealed class NumberedItemToString : OptimizedClosures.FSharpFunc<int, Tuple<int, FSharpOption<QPAns>>, string> {
    public Question2 Question;
    public QPAns Answer;
    public FSharpList<Tuple<string, FSharpOption<Question2>>> Definitions;
    internal NumberedItemToString(Question2 t, QPAns ans, FSharpList<Tuple<string, FSharpOption<Question2>>> def) {
      Question = t;
      Answer = ans;
      Definitions = def;
    }
    /// <summary>
    /// Formats one numbered item from its position i and an (index, optional answer) pair. The
    /// index a chooses the definition, and the output starts with i + 1. The result is the number,
    /// the definition text, \par and the rendered part.
    /// </summary>
    public override string Invoke(int i, Tuple<int, FSharpOption<QPAns>> tupledArg) {
      int a = tupledArg.Item1;
      FSharpOption<QPAns> b = tupledArg.Item2;
      // The F# list indexer walks a nodes from the head and throws when a is outside the list.
      Tuple<string, FSharpOption<Question2>> c = Definitions[a];
      string d = c.Item1;
      FSharpOption<Question2> e = c.Item2;
      string text;
      // With no question in the definition, a missing answer gives an empty string, while an
      // answer present makes the incompatibility message. With a question, a missing answer makes
      // the message, and otherwise the question renders the answer as TeX.
      if (e == null) {
        text = b == null ? "" : QuizHelpers.IncompatibleAnswerMessage(Question, Answer, null);
      }
      else {
        text = b == null ? QuizHelpers.IncompatibleAnswerMessage(Question, Answer, null) : e.Value.TeX(b.Value);
      }
      // Numbering starts at 1. Example: i = 0 with definition "Find x" gives "1. Find x\par"
      // followed by the rendered text.
      return string.Concat((i + 1).ToString(), ". ", d, "\\par", text);
    }
  }

  [Serializable]
  internal sealed class IntervalToTex : FSharpFunc<Interval, string> {
    public RangeDisplayType RangeDisplayType;
    internal IntervalToTex(RangeDisplayType rdt) {
      RangeDisplayType = rdt;
    }
    public override string Invoke(Interval i) {
      // Renders the interval in the captured range display style.
      return i.TeX(RangeDisplayType);
    }
  }

  [Serializable]
  internal sealed class IntervalToTexAlt : FSharpFunc<Interval, string> {
    public RangeDisplayType RangeDisplayType;
    internal IntervalToTexAlt(RangeDisplayType rdt) {
      RangeDisplayType = rdt;
    }
    public override string Invoke(Interval i) {
      // Has the same rendering as IntervalToTex: the captured display style is passed to
      // Interval.TeX.
      return i.TeX(RangeDisplayType);
    }
  }

  /// <summary>
  /// Lazily yields each double in Values, boxed, and then the captured Precision as one final
  /// element. Example: [1.5; 2.0] yields 1.5, 2.0, Precision, and an empty list yields only
  /// Precision. State 0 means not started, 1 and 2 mean iterating, 3 means the trailing element was
  /// produced, and 4 means finished.
  /// </summary>
  [Serializable]
  internal sealed class FloatPrecisionSequence : GeneratedSequenceBase<object> {
    public EduTypes.FloatPrecision Precision;
    public FSharpList<double> Values;
    public IEnumerator<object> enumerator;
    public int State;
    public object current;

    public FloatPrecisionSequence(EduTypes.FloatPrecision fp, FSharpList<double> cs, IEnumerator<object> enumerator, int state, object current) {
      Precision = fp;
      Values = cs;
      this.enumerator = enumerator;
      State = state;
      this.current = current;
    }

    public override int GenerateNext(ref IEnumerable<object> next) {
      bool tryMove = State == 2;
      if (State == 0) {
        // SeqModule.Cast boxes each double, so every element, including the final Precision, comes
        // out as object.
        enumerator = SeqModule.Cast<object>(Values).GetEnumerator();
        State = 1;
        tryMove = true;
      }
      else if (State == 3 || State == 4) {
        State = 4;
        current = null;
        return 0;
      }
      if (tryMove && enumerator.MoveNext()) {
        object value = enumerator.Current;
        State = 2;
        current = value;
        return 1;
      }
      // On exhaustion the enumerator is disposed while the state is briefly 4, then the state
      // moves to 3 so that the next call ends the sequence after Precision is yielded.
      State = 4;
      LanguagePrimitives.IntrinsicFunctions.Dispose(enumerator);
      enumerator = null;
      State = 3;
      current = Precision;
      return 1;
    }

    /// <summary>
    /// Disposes the enumerator only in states 1 and 2, because once the trailing element is reached
    /// it has already been disposed. The loop ends when the state reaches 4, and a Dispose
    /// exception is rethrown after cleanup.
    /// </summary>
    public override void Close() {
      Exception error = null;
      while (State != 4) {
        try {
          if (State == 1 || State == 2) {
            State = 4;
            LanguagePrimitives.IntrinsicFunctions.Dispose(enumerator);
          }
          State = 4;
          current = null;
        }
        catch (Exception e) {
          error = e;
        }
      }
      if (error != null) throw error;
    }

    /// <summary>
    /// Only states 1 and 2 hold an open enumerator, so only they need Close.
    /// </summary>
    public override bool CheckClose => State == 1 || State == 2;

    public override object LastGenerated => current;

    /// <summary>
    /// A fresh instance starts over at state 0 with the same values and precision.
    /// </summary>
    public override IEnumerator<object> GetFreshEnumerator() {
      return new FloatPrecisionSequence(Precision, Values, null, 0, null);
    }
  }

  [Serializable]
  internal sealed class FormulaPropertySequence : GeneratedSequenceBase<object> {
    public FSharpList<Formula> Formulas;
    public FormulaProperty Property;
    public IEnumerator<object> enumerator;
    public int State;
    public object current;

    public FormulaPropertySequence(FSharpList<Formula> l, FormulaProperty gr, IEnumerator<object> enumerator, int state, object current) {
      Formulas = l;
      Property = gr;
      this.enumerator = enumerator;
      State = state;
      this.current = current;
    }

    /// <summary>
    /// Yields each formula, boxed, and then the captured Property as the last element. The states
    /// match FloatPrecisionSequence, so an empty formula list yields only the property.
    /// </summary>
    public override int GenerateNext(ref IEnumerable<object> next) {
      bool tryMove = State == 2;
      if (State == 0) {
        enumerator = SeqModule.Cast<object>(Formulas).GetEnumerator();
        State = 1;
        tryMove = true;
      }
      else if (State == 3 || State == 4) {
        State = 4;
        current = null;
        return 0;
      }
      if (tryMove && enumerator.MoveNext()) {
        object value = enumerator.Current;
        State = 2;
        current = value;
        return 1;
      }
      // After the last formula, the enumerator is disposed and the state moves to 3, and the
      // property becomes the final element produced.
      State = 4;
      LanguagePrimitives.IntrinsicFunctions.Dispose(enumerator);
      enumerator = null;
      State = 3;
      current = Property;
      return 1;
    }

    /// <summary>
    /// Early stop disposes the enumerator only while iterating (states 1 and 2); state 4 is the
    /// terminal state.
    /// </summary>
    public override void Close() {
      Exception error = null;
      while (State != 4) {
        try {
          if (State == 1 || State == 2) {
            State = 4;
            LanguagePrimitives.IntrinsicFunctions.Dispose(enumerator);
          }
          State = 4;
          current = null;
        }
        catch (Exception e) {
          error = e;
        }
      }
      if (error != null) throw error;
    }

    public override bool CheckClose => State == 1 || State == 2;

    public override object LastGenerated => current;

    /// <summary>
    /// Restarts from state 0 with the same formulas and property.
    /// </summary>
    public override IEnumerator<object> GetFreshEnumerator() {
      return new FormulaPropertySequence(Formulas, Property, null, 0, null);
    }
  }

  [Serializable]
  internal sealed class IndexedFormulaSequence : GeneratedSequenceBase<object> {
    public FSharpList<Tuple<string, bool>> Pairs;
    public int Index;
    public FSharpOption<Formula> OptionalFormula;
    public bool Flag;
    public IEnumerator<object> enumerator;
    public int State;
    public object current;

    public IndexedFormulaSequence(FSharpList<Tuple<string, bool>> l, int i, FSharpOption<Formula> cf, bool b, IEnumerator<object> enumerator, int state, object current) {
      Pairs = l;
      Index = i;
      OptionalFormula = cf;
      Flag = b;
      this.enumerator = enumerator;
      State = state;
      this.current = current;
    }

    /// <summary>
    /// Yields the Pairs elements, boxed, and then three trailing items in fixed order: Index,
    /// OptionalFormula and Flag. States 0 to 2 cover the list, states 3 to 5 mark which trailing
    /// item was just produced, and 6 is finished. Example: one pair, index 1, Some f and true
    /// yields the pair, 1, Some f, true.
    /// </summary>
    public override int GenerateNext(ref IEnumerable<object> next) {
      bool tryMove = State == 2;
      switch (State) {
        case 0:
          enumerator = SeqModule.Cast<object>(Pairs).GetEnumerator();
          State = 1;
          tryMove = true;
          break;
        case 3:
          State = 4;
          // A None formula is null in F#, so this element can be null while the sequence still
          // continues to the flag.
          current = OptionalFormula;
          return 1;
        case 4:
          State = 5;
          current = Flag;
          return 1;
        case 5:
        // States 5 and 6 end the sequence; every later call returns 0.
        case 6:
          State = 6;
          current = null;
          return 0;
      }
      if (tryMove && enumerator.MoveNext()) {
        object value = enumerator.Current;
        State = 2;
        current = value;
        return 1;
      }
      // At the end of the list the enumerator is disposed and the state moves to 3, with Index as
      // the next element produced.
      State = 6;
      LanguagePrimitives.IntrinsicFunctions.Dispose(enumerator);
      enumerator = null;
      State = 3;
      current = Index;
      return 1;
    }

    /// <summary>
    /// Disposes only in states 1 and 2. Once a trailing item is being produced, the enumerator is
    /// already gone, so Close only marks the state as 6.
    /// </summary>
    public override void Close() {
      Exception error = null;
      while (State != 6) {
        try {
          if (State == 1 || State == 2) {
            State = 6;
            LanguagePrimitives.IntrinsicFunctions.Dispose(enumerator);
          }
          State = 6;
          current = null;
        }
        catch (Exception e) {
          error = e;
        }
      }
      if (error != null) throw error;
    }

    public override bool CheckClose => State == 1 || State == 2;

    public override object LastGenerated => current;

    /// <summary>
    /// Copies all four captured values into a fresh instance at state 0, so the sequence can be
    /// enumerated again from the start.
    /// </summary>
    public override IEnumerator<object> GetFreshEnumerator() {
      return new IndexedFormulaSequence(Pairs, Index, OptionalFormula, Flag, null, 0, null);
    }
  }

  [Serializable]
  internal sealed class ReplaceSubstitutions : FSharpFunc<SS, SS> {
    public Substitutions subs;
    internal ReplaceSubstitutions(Substitutions subs) {
      this.subs = subs;
    }
    public override SS Invoke(SS el) {
      // Applies the captured substitutions to one SS element through its own Replace.
      return el.Replace(subs);
    }
  }

  [Serializable]
  internal sealed class VariableEquationFormatter : FSharpFunc<Formula, string> {
    public char Variable;
    internal VariableEquationFormatter(char c) {
      Variable = c;
    }
    /// <summary>
    /// Produces inline TeX of the form $v=formula$. Example: variable 'y' and a formula rendered as
    /// "2" give $y=2$.
    /// </summary>
    public override string Invoke(Formula f) {
      return string.Concat("$", Variable.ToString(), "=", TeX.Display.formulaDefault.Invoke(f), "$");
    }
  }

  [Serializable]
  internal sealed class SolTexGetter : FSharpFunc<SS, string> {
    internal SolTexGetter() {
    }
    public override string Invoke(SS el) {
      // Reads the element's SolTex text.
      return el.SolTex;
    }
    internal static readonly SolTexGetter Instance = new SolTexGetter();
  }
}
}
