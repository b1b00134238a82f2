/*
 * Hand-written ordering and equality helpers for several F# union cases used in graph answers
 * (drag constraints, drag functions, matrix transformations, histogram dividers, bar graphs), plus
 * small FSharpFunc closure classes that apply a stored substitution set to formulas, terms,
 * labels, transformations, graphs and tuples holding them. Each Compare method without a comparer
 * passes LanguagePrimitives.GenericComparer to its WithComparer form. That form compares fields in
 * a fixed order and returns the first nonzero result, so earlier fields outrank later ones.
 * Several methods cast both arguments to one case without checking it, so callers must pass
 * matching cases. A stateless formatter at the end renders exponents as superscript text.
 */
using System;
using System.Collections;
using System.Globalization;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Formulas;
using GraphTypes;
using EduTypes;
using Substitution = Mathematics.SymbolicAlgebra.Substitution;

namespace AnswerEvaluation {
  internal static class GraphComparers {
    /// <summary>
    /// Orders by UTF-16 code unit and returns -1, 0 or 1, e.g. 'a' against 'b' gives -1.
    /// </summary>
    private static int CompareChars(char x, char y) {
      if (x < y) {
        return -1;
      }
      return x > y ? 1 : 0;
    }

    internal static int CompareConstraints(DragOptions.Constraint thisCast, DragOptions.Constraint objCast, Unit unitVar) {
      return CompareConstraintsWithComparer(LanguagePrimitives.GenericComparer, thisCast, objCast, unitVar);
    }

    internal static int CompareFunctions(DragOptions self, DragOptions obj, Unit unitVar) {
      return CompareFunctionsWithComparer(LanguagePrimitives.GenericComparer, self, obj, unitVar);
    }

    /// <summary>
    /// Lexicographic order over parameter, initial, final, xSnap and ySnap; each later field only
    /// decides the result when all earlier ones are equal.
    /// </summary>
    internal static int CompareConstraintsWithComparer(IComparer comp, DragOptions.Constraint thisCast, DragOptions.Constraint thatCast, Unit unitVar) {
      int result = CompareChars(thisCast._parameter, thatCast._parameter);
      if (result != 0) {
        return result;
      }
      result = thisCast._initial.CompareTo(thatCast._initial, comp);
      if (result != 0) {
        return result;
      }
      result = thisCast._final.CompareTo(thatCast._final, comp);
      if (result != 0) {
        return result;
      }
      // The snap values are optional doubles, so F# generic comparison through comp is used
      // instead of a direct double comparison.
      result = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<double>>(comp, thisCast._xSnap, thatCast._xSnap);
      if (result != 0) {
        return result;
      }
      return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<double>>(comp, thisCast._ySnap, thatCast._ySnap);
    }

    /// <summary>
    /// Both arguments are cast to the Function case, so an argument of any other case throws
    /// InvalidCastException. Fields are compared in the order xVar, yVar, item3, xSnap.
    /// </summary>
    internal static int CompareFunctionsWithComparer(IComparer comp, DragOptions self, DragOptions objTemp, Unit unitVar) {
      var first = (DragOptions.Function)self;
      var second = (DragOptions.Function)objTemp;
      int result = CompareChars(first._xVar, second._xVar);
      if (result != 0) {
        return result;
      }
      result = CompareChars(first._yVar, second._yVar);
      if (result != 0) {
        return result;
      }
      result = first.item3.CompareTo(second.item3, comp);
      if (result != 0) {
        return result;
      }
      return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<double>>(comp, first._xSnap, second._xSnap);
    }

    internal static int CompareMatrices(Transformation self, Transformation obj, Unit unitVar) {
      return CompareMatricesWithComparer(LanguagePrimitives.GenericComparer, self, obj, unitVar);
    }

    /// <summary>
    /// Compares entries in row-major order 00, 01, 10, 11. For example, if entry00 is equal on both
    /// sides and entry01 differs, entry01's result is returned and the second row is never read. A
    /// non-Matrix argument throws on the cast.
    /// </summary>
    internal static int CompareMatricesWithComparer(IComparer comp, Transformation self, Transformation objTemp, Unit unitVar) {
      var first = (Transformation.Matrix)self;
      var second = (Transformation.Matrix)objTemp;
      int result = first.entry00.CompareTo(second.entry00, comp);
      if (result != 0) {
        return result;
      }
      result = first.entry01.CompareTo(second.entry01, comp);
      if (result != 0) {
        return result;
      }
      result = first.entry10.CompareTo(second.entry10, comp);
      if (result != 0) {
        return result;
      }
      return first.entry11.CompareTo(second.entry11, comp);
    }

    /// <summary>
    /// Builds a new point by running the same formula mapping on both coordinates; the input point
    /// is not changed.
    /// </summary>
    internal static GraphTypes.Point MapPoint(FSharpFunc<Formula, Formula> r, GraphTypes.Point p) {
      return new GraphTypes.Point(r.Invoke(p.x), r.Invoke(p.y));
    }

    internal static int CompareDividers(HistogramDividers self, HistogramDividers obj, Unit unitVar) {
      return CompareDividersWithComparer(LanguagePrimitives.GenericComparer, self, obj, unitVar);
    }

    /// <summary>
    /// The branch is chosen by the case of self alone, and objTemp is cast to that same case, so
    /// comparing two different cases throws instead of ordering them. Heterogeneous is the fallback
    /// when self is neither Uniform nor Infinite.
    /// </summary>
    internal static int CompareDividersWithComparer(IComparer comp, HistogramDividers self, HistogramDividers objTemp, Unit unitVar) {
      if (self is HistogramDividers.Uniform uniform) {
        var otherUniform = (HistogramDividers.Uniform)objTemp;
        int result = uniform._start.CompareTo(otherUniform._start, comp);
        if (result != 0) {
          return result;
        }
        result = uniform._interval.CompareTo(otherUniform._interval, comp);
        if (result != 0) {
          return result;
        }
        return uniform._n.CompareTo(otherUniform._n, comp);
      }
      if (self is HistogramDividers.Infinite infinite) {
        var otherInfinite = (HistogramDividers.Infinite)objTemp;
        return infinite._interval.CompareTo(otherInfinite._interval, comp);
      }
      var heterogeneous = (HistogramDividers.Heterogeneous)self;
      var otherHeterogeneous = (HistogramDividers.Heterogeneous)objTemp;
      return heterogeneous.item.CompareTo(otherHeterogeneous.item, comp);
    }

    /// <summary>
    /// Gives each divider case a number (Infinite 2, Uniform 1, anything else 0) so EqualDividers
    /// can reject mismatched cases before it casts.
    /// </summary>
    private static int DividerTag(HistogramDividers dividers) {
      if (dividers is HistogramDividers.Infinite) {
        return 2;
      }
      if (dividers is HistogramDividers.Uniform) {
        return 1;
      }
      return 0;
    }

    /// <summary>
    /// Unlike the comparison above, this checks the case numbers first, so two different cases
    /// return false rather than throwing. Within a case the fields are compared through comp.
    /// </summary>
    internal static bool EqualDividers(HistogramDividers self, HistogramDividers that, IEqualityComparer comp, Unit unitVar) {
      if (DividerTag(self) != DividerTag(that)) {
        return false;
      }
      if (self is HistogramDividers.Uniform uniform) {
        var otherUniform = (HistogramDividers.Uniform)that;
        return uniform._start.Equals(otherUniform._start, comp)
          && uniform._interval.Equals(otherUniform._interval, comp)
          && uniform._n.Equals(otherUniform._n, comp);
      }
      if (self is HistogramDividers.Infinite infinite) {
        var otherInfinite = (HistogramDividers.Infinite)that;
        return infinite._interval.Equals(otherInfinite._interval, comp);
      }
      var heterogeneous = (HistogramDividers.Heterogeneous)self;
      var otherHeterogeneous = (HistogramDividers.Heterogeneous)that;
      return heterogeneous.item.Equals(otherHeterogeneous.item, comp);
    }

    /// <summary>
    /// Both graphs are cast to the ѪBars case. Variable name and the fat flag use ==, the
    /// formula-valued fields use comp-aware Equals, and the optional fill colour uses F# generic
    /// equality. &amp;&amp; stops at the first field that differs.
    /// </summary>
    internal static bool EqualBars(Graph2 self, Graph2 that, IEqualityComparer comp, Unit unitVar) {
      var a = (Graph2.ѪBars)self;
      var b = (Graph2.ѪBars)that;
      return a._varname == b._varname
        && a._height.Equals(b._height, comp)
        && a._nBars.Equals(b._nBars, comp)
        && a._left.Equals(b._left, comp)
        && a._width.Equals(b._width, comp)
        && a._fat == b._fat
        && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<System.Drawing.Color>>(comp, a._fill, b._fill);
    }

    /// <summary>
    /// Same mapping as MapPoint: the function is applied to x and y and a new point is returned.
    /// </summary>
    internal static GraphTypes.Point MapPointCopy(FSharpFunc<Formula, Formula> r, GraphTypes.Point p) {
      return new GraphTypes.Point(r.Invoke(p.x), r.Invoke(p.y));
    }

    /// <summary>
    /// Walks the F# list node by node; the empty terminal node has a null TailOrNull, so the loop
    /// ends there and an empty list returns false. Matching uses F# structural equality, e.g. 2 in
    /// [1; 2] checks 1, then 2, and returns true.
    /// </summary>
    internal static bool ContainsElement<T>(T element, FSharpList<T> list) {
      while (list.TailOrNull != null) {
        if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<T>(element, list.HeadOrDefault)) {
          return true;
        }
        list = list.TailOrNull;
      }
      return false;
    }

    /// <summary>
    /// Closure that applies the stored substitutions to a transformation through its Replace method
    /// on each call.
    /// </summary>
    internal sealed class TransformationSubstitutor : FSharpFunc<Transformation, Transformation> {
      public Substitution.Substitutions subs;
      internal TransformationSubstitutor(Substitution.Substitutions subs) {
        this.subs = subs;
      }
      public override Transformation Invoke(Transformation t) {
        return t.Replace(subs);
      }
    }

    /// <summary>
    /// Closure that runs Substitution.Formula.replace with the stored substitutions on each formula
    /// passed to it.
    /// </summary>
    internal sealed class FormulaSubstitutor : FSharpFunc<Formula, Formula> {
      public Substitution.Substitutions subs;
      internal FormulaSubstitutor(Substitution.Substitutions subs) {
        this.subs = subs;
      }
      public override Formula Invoke(Formula t) {
        return Substitution.Formula.replace(subs, t);
      }
    }

    /// <summary>
    /// Lifts a formula mapping to points by applying it to both coordinates through MapPoint.
    /// </summary>
    internal sealed class PointMapper : FSharpFunc<GraphTypes.Point, GraphTypes.Point> {
      public FSharpFunc<Formula, Formula> Mapper;
      internal PointMapper(FSharpFunc<Formula, Formula> mapper) {
        this.Mapper = mapper;
      }
      public override GraphTypes.Point Invoke(GraphTypes.Point p) {
        return MapPoint(Mapper, p);
      }
    }

    /// <summary>
    /// Closure that calls Replace with the stored substitutions on each formula term.
    /// </summary>
    internal sealed class FTSubstitutor : FSharpFunc<FormulaTerm, FormulaTerm> {
      public Substitution.Substitutions subs;
      internal FTSubstitutor(Substitution.Substitutions subs) {
        this.subs = subs;
      }
      public override FormulaTerm Invoke(FormulaTerm ft) {
        return ft.Replace(subs);
      }
    }

    /// <summary>
    /// Applies the stored substitutions to a formula through Substitution.Formula.replace, the same
    /// way FormulaSubstitutor does.
    /// </summary>
    internal sealed class FormulaReplacer : FSharpFunc<Formula, Formula> {
      public Substitution.Substitutions subs;
      internal FormulaReplacer(Substitution.Substitutions subs) {
        this.subs = subs;
      }
      public override Formula Invoke(Formula t) {
        return Substitution.Formula.replace(subs, t);
      }
    }

    /// <summary>
    /// Point-lifting closure that delegates to MapPointCopy.
    /// </summary>
    internal sealed class PointMapperCopy : FSharpFunc<GraphTypes.Point, GraphTypes.Point> {
      public FSharpFunc<Formula, Formula> Mapper;
      internal PointMapperCopy(FSharpFunc<Formula, Formula> mapper) {
        this.Mapper = mapper;
      }
      public override GraphTypes.Point Invoke(GraphTypes.Point p) {
        return MapPointCopy(Mapper, p);
      }
    }

    /// <summary>
    /// Closure that applies the stored substitutions to a label through its Replace method.
    /// </summary>
    internal sealed class LabelSubstitutor : FSharpFunc<Label, Label> {
      public Substitution.Substitutions subs;
      internal LabelSubstitutor(Substitution.Substitutions subs) {
        this.subs = subs;
      }
      public override Label Invoke(Label label) {
        return label.Replace(subs);
      }
    }

    /// <summary>
    /// Calls Replace on each formula term with the stored substitutions.
    /// </summary>
    internal sealed class FTReplacer : FSharpFunc<FormulaTerm, FormulaTerm> {
      public Substitution.Substitutions subs;
      internal FTReplacer(Substitution.Substitutions subs) {
        this.subs = subs;
      }
      public override FormulaTerm Invoke(FormulaTerm ft) {
        return ft.Replace(subs);
      }
    }

    /// <summary>
    /// Calls Replace on each formula term with the stored substitutions.
    /// </summary>
    internal sealed class FTSubstitutorAlt : FSharpFunc<FormulaTerm, FormulaTerm> {
      public Substitution.Substitutions subs;
      internal FTSubstitutorAlt(Substitution.Substitutions subs) {
        this.subs = subs;
      }
      public override FormulaTerm Invoke(FormulaTerm ft) {
        return ft.Replace(subs);
      }
    }

    /// <summary>
    /// Predicate over (variable, formula) pairs that is true only when the pair's variable differs
    /// from the stored one, so filtering with it drops every binding for that variable. With
    /// Variable 'x', ('y', f) gives true and ('x', f) gives false.
    /// </summary>
    internal sealed class VariableFilter : FSharpFunc<Tuple<char, Formula>, bool> {
      public char Variable;
      internal VariableFilter(char variable) {
        this.Variable = variable;
      }
      public override bool Invoke(Tuple<char, Formula> tupledArg) {
        return tupledArg.Item1 != Variable;
      }
    }

    /// <summary>
    /// Same test as VariableFilter: true for pairs whose variable is not the stored one.
    /// </summary>
    internal sealed class VariableFilterAlt : FSharpFunc<Tuple<char, Formula>, bool> {
      public char Variable;
      internal VariableFilterAlt(char variable) {
        this.Variable = variable;
      }
      public override bool Invoke(Tuple<char, Formula> tupledArg) {
        return tupledArg.Item1 != Variable;
      }
    }

    /// <summary>
    /// Applies the substitutions to both halves of a statement–graph pair and returns a new tuple.
    /// </summary>
    internal sealed class StatementGraphSubstitutor : FSharpFunc<Tuple<Statement, Graph2>, Tuple<Statement, Graph2>> {
      public Substitution.Substitutions subs;
      internal StatementGraphSubstitutor(Substitution.Substitutions subs) {
        this.subs = subs;
      }
      public override Tuple<Statement, Graph2> Invoke(Tuple<Statement, Graph2> tupledArg) {
        Statement statement = tupledArg.Item1;
        Graph2 graph = tupledArg.Item2;
        return new Tuple<Statement, Graph2>(Substitution.Statement.replace(subs, statement), graph.Replace(subs));
      }
    }

    /// <summary>
    /// Substitutes into the formula and passes the colour through unchanged.
    /// </summary>
    internal sealed class FormulaColorSubstitutor : FSharpFunc<Tuple<Formula, System.Drawing.Color>, Tuple<Formula, System.Drawing.Color>> {
      public Substitution.Substitutions subs;
      internal FormulaColorSubstitutor(Substitution.Substitutions subs) {
        this.subs = subs;
      }
      public override Tuple<Formula, System.Drawing.Color> Invoke(Tuple<Formula, System.Drawing.Color> tupledArg) {
        Formula formula = tupledArg.Item1;
        System.Drawing.Color color = tupledArg.Item2;
        return new Tuple<Formula, System.Drawing.Color>(Substitution.Formula.replace(subs, formula), color);
      }
    }

    /// <summary>
    /// Closure that calls Replace with the stored substitutions on each graph.
    /// </summary>
    internal sealed class GraphSubstitutor : FSharpFunc<Graph2, Graph2> {
      public Substitution.Substitutions subs;
      internal GraphSubstitutor(Substitution.Substitutions subs) {
        this.subs = subs;
      }
      public override Graph2 Invoke(Graph2 g) {
        return g.Replace(subs);
      }
    }

    /// <summary>
    /// Only the graph is substituted; style and appearance are copied into the new tuple as they
    /// are.
    /// </summary>
    internal sealed class GraphStyleSubstitutor : FSharpFunc<Tuple<Graph2, GStyle, GAppear>, Tuple<Graph2, GStyle, GAppear>> {
      public Substitution.Substitutions subs;
      internal GraphStyleSubstitutor(Substitution.Substitutions subs) {
        this.subs = subs;
      }
      public override Tuple<Graph2, GStyle, GAppear> Invoke(Tuple<Graph2, GStyle, GAppear> tupledArg) {
        Graph2 graph = tupledArg.Item1;
        GStyle style = tupledArg.Item2;
        GAppear appear = tupledArg.Item3;
        return new Tuple<Graph2, GStyle, GAppear>(graph.Replace(subs), style, appear);
      }
    }

    /// <summary>
    /// Calls Replace on each formula term with the stored substitutions.
    /// </summary>
    internal sealed class FTSubstitutorC : FSharpFunc<FormulaTerm, FormulaTerm> {
      public Substitution.Substitutions subs;
      internal FTSubstitutorC(Substitution.Substitutions subs) {
        this.subs = subs;
      }
      public override FormulaTerm Invoke(FormulaTerm ft) {
        return ft.Replace(subs);
      }
    }
  }

  internal static class ExponentFormatting {
    /// <summary>
    /// Stateless, so the shared Instance can be reused for every call.
    /// </summary>
    internal sealed class SuperscriptFormatter : FSharpFunc<Tuple<string, int>, string> {
      internal static readonly SuperscriptFormatter Instance = new SuperscriptFormatter();
      internal SuperscriptFormatter() {
      }
      public override string Invoke(Tuple<string, int> tupledArg) {
        string text = tupledArg.Item1;
        int exponent = tupledArg.Item2;
        // An exponent of 1 returns the text bare. Any other value, including 0 and negatives, is
        // appended in braces using invariant culture, so ("x", 3) gives "x^{3}" and ("x", -2)
        // gives "x^{-2}" whatever the current culture is.
        if (exponent != 1) {
          return string.Concat(text, "^{", exponent.ToString(null, CultureInfo.InvariantCulture), "}");
        }
        return text;
      }
    }
  }
}
