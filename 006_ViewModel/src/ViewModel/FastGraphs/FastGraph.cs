/*
 * Represents one drawable graph element as one of nineteen cases. An abstract base holds an
 * integer tag, and there is one nested subclass per case, each storing its data in readonly fields
 * set once by its constructor. Callers build elements only through the static New* factories,
 * because every constructor is internal, and each subclass hands its own fixed tag to the base.
 * Params then switches on that tag and downcasts. It gathers the variable letters the element
 * reads, recursing into nested elements for loops, conditionals, shapes and histogram divisions,
 * and removes any letter the element binds itself.
 */
using System;
using System.Collections.Immutable;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using SkiaSharp;

namespace ViewModel.FastGraphs {
  [Serializable]
  [RequireQualifiedAccess]
  [CompilationMapping(SourceConstructFlags.SumType)]
  public abstract partial class FastGraph {
    /// <summary>
    /// Case number from 0 to 18, fixed per subclass by its constructor. Params relies on it
    /// matching the subclass, since it picks a branch by tag and then casts rather than testing the
    /// type first.
    /// </summary>
    internal readonly int _tag;

    /// <summary>
    /// Internal, so only the nested case classes in this assembly can derive. Each passes its own
    /// constant tag.
    /// </summary>
    [DebuggerNonUserCode]
    internal FastGraph(int _tag) {
      this._tag = _tag;
    }

    /// <summary>
    /// Read by Params to choose the case. The same numbers appear in the CompilationMapping
    /// attributes on the factories, and the two must stay in step.
    /// </summary>
    public int Tag {
      [DebuggerNonUserCode]
      get { return _tag; }
    }

    /// <summary>
    /// The factories are the public way to build elements. They return the base type, so callers
    /// tell cases apart by Tag or by testing the subclass. Parameters map one to one, in order,
    /// onto the fields of the case class.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
    public static FastGraph NewParametric(MachinePoint _p, MachineCalc.MachineCalc _a, MachineCalc.MachineCalc _b,
      bool _cont, bool _isSmooth, bool _fill, bool _fromFunction, char _excludedVar) => new Parametric(_p, _a, _b,
      _cont, _isSmooth, _fill, _fromFunction, _excludedVar);

    [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
    public static FastGraph NewBetween(MachinePoint _f, MachinePoint _g, MachineCalc.MachineCalc _a,
      MachineCalc.MachineCalc _b) => new Between(_f, _g, _a, _b);

    [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
    public static FastGraph NewBars(MachineCalc.MachineCalc _h, MachineCalc.MachineCalc _n,
      MachineCalc.MachineCalc _left, MachineCalc.MachineCalc _w, bool _fat, FSharpOption<SKColor> _fill) =>
      new Bars(_h, _n, _left, _w, _fat, _fill);

    [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
    public static FastGraph NewBar(double _x0, double _x1, double _y, bool _fill) => new Bar(_x0, _x1, _y, _fill);

    [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
    public static FastGraph NewPoint(MachinePoint item1, double item2) => new Point(item1, item2);

    [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
    public static FastGraph NewDataXY(ImmutableArray<Tuple<double, double>> _xy, bool _lines, double _size) =>
      new DataXY(_xy, _lines, _size);

    [CompilationMapping(SourceConstructFlags.UnionCase, 6)]
    public static FastGraph NewLine(MachinePoint item1, MachinePoint item2, GraphTypes.LineEnd item3,
      GraphTypes.LineEnd item4, FSharpOption<GraphTypes.LineDecoration> item5, FSharpOption<UpdatingFT> item6) =>
      new Line(item1, item2, item3, item4, item5, item6);

    [CompilationMapping(SourceConstructFlags.UnionCase, 7)]
    public static FastGraph NewLabel(FGLabelPosition item1, UpdatingFT item2, float _size) =>
      new Label(item1, item2, _size);

    [CompilationMapping(SourceConstructFlags.UnionCase, 8)]
    public static FastGraph NewContour(MachineCalc.MachineCalc item) => new Contour(item);

    [CompilationMapping(SourceConstructFlags.UnionCase, 9)]
    public static FastGraph
      NewDraggablePoint(MutableFloat item1, MutableFloat item2, MachineDragOptions item3) =>
      new DraggablePoint(item1, item2, item3);

    [CompilationMapping(SourceConstructFlags.UnionCase, 10)]
    public static FastGraph NewClickToToggle(char item1, double _init, UpdatingCondition item3) =>
      new ClickToToggle(item1, _init, item3);

    [CompilationMapping(SourceConstructFlags.UnionCase, 11)]
    public static FastGraph NewClickToToggleShape(char item1, double _init, FastShape item3,
      bool _allowToggleInAdditionToMove) => new ClickToToggleShape(item1, _init, item3, _allowToggleInAdditionToMove);

    /// <summary>
    /// _var is the letter the loop binds, which Params removes from the result. item3 is the single
    /// nested element repeated by the loop.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 12)]
    public static FastGraph NewFor(char _var, MachineCalc.MachineCalc _n, FastGraph item3,
      FSharpFunc<double, Unit> _localSetter) => new For(_var, _n, item3, _localSetter);

    /// <summary>
    /// Like For, but driven by a start, step and end calculation instead of a single limit. item5
    /// is the nested element.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 13)]
    public static FastGraph NewForFromTo(char _var, MachineCalc.MachineCalc _from, MachineCalc.MachineCalc _step,
      MachineCalc.MachineCalc _goesTo, FastGraph item5, FSharpFunc<double, Unit> _localSetter) =>
      new ForFromTo(_var, _from, _step, _goesTo, item5, _localSetter);

    /// <summary>
    /// Wraps one nested element behind a condition; Params reports both the condition's letters and
    /// the body's.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.UnionCase, 14)]
    public static FastGraph NewConditional(UpdatingCondition _s, FastGraph _n) => new Conditional(_s, _n);

    [CompilationMapping(SourceConstructFlags.UnionCase, 15)]
    public static FastGraph NewShape(FastShape item1, bool _fill) => new Shape(item1, _fill);

    [CompilationMapping(SourceConstructFlags.UnionCase, 16)]
    public static FastGraph NewArcOrSector(MachinePoint _o, MachineCalc.MachineCalc _θ0, MachineCalc.MachineCalc _θ1,
      MachineCalc.MachineCalc _r, bool _fill) => new ArcOrSector(_o, _θ0, _θ1, _r, _fill);

    [CompilationMapping(SourceConstructFlags.UnionCase, 17)]
    public static FastGraph NewDiscreteHistogram(MutableData item1, FSharpOption<SKColor> _fill, bool _probScale) =>
      new DiscreteHistogram(item1, _fill, _probScale);

    [CompilationMapping(SourceConstructFlags.UnionCase, 18)]
    public static FastGraph NewContinuousHistogram(MutableData item1, FastHistDivs item2, FSharpOption<SKColor> _fill,
      bool _probScale) => new ContinuousHistogram(item1, item2, _fill, _probScale);

    /// <summary>
    /// Prints the whole element tree, with field names, through FSUtils.ToStr.anyToString.
    /// Meant for debugging output, not for parsing.
    /// </summary>
    public override string ToString() {
      return FSUtils.ToStr.anyToString(this);
    }

    /// <summary>
    /// Set of variable letters the element depends on. It is built by unioning the Variables sets
    /// of its points and calculations, where FSharpSet + is union and - is difference. Nested
    /// elements contribute through a recursive Params call, so a tree of loops and conditionals is
    /// walked depth first. Tags with only fixed numbers or data (3 Bar, 5 DataXY, 17
    /// DiscreteHistogram) fall to default and report an empty set.
    /// </summary>
    public FSharpSet<char> Params {
      get {
        // Each case casts this to the subclass matching the tag; the cast throws if a tag and
        // subclass ever disagree.
        switch (Tag) {
          case 0: {
            var _ = (Parametric) this;
            var p = _.Anchor;
            var excludedVar = _._excludedVar;
            var b = _.SecondCalc;
            var a = _.FirstCalc;
            // The excluded letter is removed after the union, so it disappears even if the anchor
            // also uses it. For example, anchor letters {t, a} and calculation letters {t} with
            // excluded 't' give {a}.
            return p.Variables + a.Variables + b.Variables - SetModule.Singleton(excludedVar);
          }
          case 1: {
            var _ = (Between) this;
            var b = _.SecondCalc;
            var a = _.FirstCalc;
            var g = _.EndPoint;
            var f = _.StartPoint;
            // Both points and both calculations contribute, with nothing removed.
            return f.Variables + g.Variables + a.Variables + b.Variables;
          }
          case 2: {
            var _ = (Bars) this;
            var w = _.Widths;
            var n = _.Counts;
            var left = _._left;
            var h = _.Heights;
            // UnionMany over the four calculations. The Fat flag and the optional fill colour
            // carry no variables.
            return SetModule.UnionMany(new[] { w.Variables, n.Variables, left.Variables, h.Variables });
          }
          case 4: {
            var _ = (Point) this;
            return _.item1.Variables;
          }
          case 6: {
            var _ = (Line) this;
            var indicator = _.item6;
            var p2 = _.item2;
            var p1 = _.item1;
            var left = p1.Variables + p2.Variables;
            FSharpSet<char> right;
            // An absent optional formula is a null FSharpOption, so it adds nothing; otherwise its
            // formula's letters are included. The line ends and decoration (item3 to item5) are
            // not consulted.
            if (indicator == null) right = SetModule.Empty<char>();
            else { var value = indicator.Value; right = value.FormulaData.Variables; }
            return left + right;
          }
          case 7: {
            var _ = (Label) this;
            var param = _.item2;
            var pos = _.item1;
            // Combines the letters of the label's formula with whatever the position reports
            // through its own Params.
            return param.FormulaData.Variables + pos.Params;
          }
          case 8: {
            var _ = (Contour) this;
            var s = _.item;
            return s.Variables;
          }
          case 9: {
            var _ = (DraggablePoint) this;
            var mode = _.item3;
            // The Constraint and Function modes add their own x and y letters to the set, next to
            // the letters of their calculations.
            if (mode is MachineDragOptions.Constraint) {
              var _1 = (MachineDragOptions.Constraint) mode;
              var yVar = _1._yVar;
              var xVar = _1._xVar;
              var param = _1._parametric;
              var initial = _1._initial;
              var final = _1._final;
              // Builds a set from xVar and yVar; if both are the same letter the set holds just
              // one.
              var s = new FSharpSet<char>(FSharpList<char>.Cons(xVar, FSharpList<char>.Cons(yVar, FSharpList<char>.Empty)));
              return s + param.Variables + initial.Variables + final.Variables;
            }
            else if (mode is MachineDragOptions.Function) {
              var _1 = (MachineDragOptions.Function) mode;
              var yVar = _1._yVar;
              var xVar = _1._xVar;
              var param = _1.item3;
              var s = new FSharpSet<char>(FSharpList<char>.Cons(xVar, FSharpList<char>.Cons(yVar, FSharpList<char>.Empty)));
              return s + param.Variables;
            }
            else {
              // Any mode that is neither Constraint nor Function is cast to Normal, whose x and y
              // letters are both optional.
              var _1 = (MachineDragOptions.Normal) mode;
              var yVarOptional = _1._yVar;
              var xVarOptional = _1._xVar;
              // Choose with the identity function keeps only the present options. x = Some 'x' and
              // y = None gives {x}; both None gives an empty set, so such a point reports no
              // dependencies.
              var list = ListModule.Choose<FSharpOption<char>, char>(
                FSharpFunc<FSharpOption<char>, FSharpOption<char>>.FromConverter(x => x),
                FSharpList<FSharpOption<char>>.Cons(xVarOptional,
                  FSharpList<FSharpOption<char>>.Cons(yVarOptional, FSharpList<FSharpOption<char>>.Empty)));
              return new FSharpSet<char>(list);
            }
          }
          case 10: {
            var _ = (ClickToToggle) this;
            var cond = _.item3;
            // Only the condition's letters count; the toggled letter item1 and the initial value
            // are left out.
            return cond.s.Variables;
          }
          case 11: {
            var _ = (ClickToToggleShape) this;
            // Delegates to the shape's own Params, again leaving out the toggled letter.
            return _.item3.Params;
          }
          case 12: {
            var _ = (For) this;
            var @var = _._var;
            var n = _.Limit;
            var children = _.item3;
            // The loop letter is removed after the limit and body are combined. With a limit using
            // k and a body using i and a, bound letter i gives {k, a}. A limit that itself
            // mentioned i would lose it as well.
            var set = n.Variables + children.Params;
            return set - SetModule.Singleton(@var);
          }
          case 13: {
            var _ = (ForFromTo) this;
            var @var = _._var;
            var afrom = _._from;
            var step = _._step;
            var goesTo = _._goesTo;
            var children = _.item5;
            // All three bounds and the body are combined first, then the loop letter is removed,
            // just as in the For case.
            var set = afrom.Variables + step.Variables + goesTo.Variables + children.Params;
            return set - SetModule.Singleton(@var);
          }
          case 14: {
            var _ = (Conditional) this;
            var s = _.Condition;
            var children = _.Body;
            // Condition letters plus the body's, with nothing removed, so a condition never binds
            // a letter.
            return s.s.Variables + children.Params;
          }
          case 15: {
            var _ = (Shape) this;
            return _.item1.Params;
          }
          case 16: {
            var _ = (ArcOrSector) this;
            var θ1 = _._θ1;
            var θ0 = _._θ0;
            var r = _.Radius;
            var o = _.Center;
            // Centre, both angles and the radius all contribute; the fill flag does not.
            return o.Variables + θ0.Variables + θ1.Variables + r.Variables;
          }
          case 18: {
            var _ = (ContinuousHistogram) this;
            // Reports what the division spec needs; the sampled data in item1 adds nothing here.
            return _.item2.Params;
          }
          default:
            return SetModule.Empty<char>();
        }
      }
    }

    /// <summary>
    /// Case 0. Holds an anchor point, two calculations and four drawing flags, plus _excludedVar,
    /// the letter Params subtracts.
    /// </summary>
    [Serializable]
    public class Parametric : FastGraph {
      internal readonly MachinePoint Anchor;
      internal readonly MachineCalc.MachineCalc FirstCalc;
      internal readonly MachineCalc.MachineCalc SecondCalc;
      internal readonly bool _cont;
      internal readonly bool _isSmooth;
      internal readonly bool _fill;
      internal readonly bool _fromFunction;
      internal readonly char _excludedVar;

      /// <summary>
      /// Each case constructor passes its fixed tag to the base before storing fields. Changing a
      /// number here without matching the Params switch would send the element down the wrong
      /// branch, and that branch's cast would throw.
      /// </summary>
      [DebuggerNonUserCode]
      internal Parametric(MachinePoint _p, MachineCalc.MachineCalc _a, MachineCalc.MachineCalc _b, bool _cont,
          bool _isSmooth, bool _fill, bool _fromFunction, char _excludedVar) : base(0) {
        this.Anchor = _p;
        this.FirstCalc = _a;
        this.SecondCalc = _b;
        this._cont = _cont;
        this._isSmooth = _isSmooth;
        this._fill = _fill;
        this._fromFunction = _fromFunction;
        this._excludedVar = _excludedVar;
      }
    }

    /// <summary>
    /// Case 1. Two points and two calculations, all of which feed Params.
    /// </summary>
    [Serializable]
    public class Between : FastGraph {
      internal readonly MachinePoint StartPoint;
      internal readonly MachinePoint EndPoint;
      internal readonly MachineCalc.MachineCalc FirstCalc;
      internal readonly MachineCalc.MachineCalc SecondCalc;

      [DebuggerNonUserCode]
      internal Between(MachinePoint _f, MachinePoint _g, MachineCalc.MachineCalc _a, MachineCalc.MachineCalc _b) :
        base(1) {
        this.StartPoint = _f;
        this.EndPoint = _g;
        this.FirstCalc = _a;
        this.SecondCalc = _b;
      }
    }

    /// <summary>
    /// Case 2. Four calculations plus the Fat flag and an optional fill colour, where an absent
    /// colour is a null option.
    /// </summary>
    [Serializable]
    public class Bars : FastGraph {
      internal readonly MachineCalc.MachineCalc Heights;
      internal readonly MachineCalc.MachineCalc Counts;
      internal readonly MachineCalc.MachineCalc _left;
      internal readonly MachineCalc.MachineCalc Widths;
      internal readonly bool Fat;
      internal readonly FSharpOption<SKColor> _fill;

      [DebuggerNonUserCode]
      internal Bars(MachineCalc.MachineCalc _h, MachineCalc.MachineCalc _n, MachineCalc.MachineCalc _left,
          MachineCalc.MachineCalc _w, bool _fat, FSharpOption<SKColor> _fill) : base(2) {
        this.Heights = _h;
        this.Counts = _n;
        this._left = _left;
        this.Widths = _w;
        this.Fat = _fat;
        this._fill = _fill;
      }
    }

    /// <summary>
    /// Case 3. Only fixed numbers and a flag, so Params reports an empty set.
    /// </summary>
    [Serializable]
    public class Bar : FastGraph {
      internal readonly double _x0;
      internal readonly double _x1;
      internal readonly double _y;
      internal readonly bool _fill;

      [DebuggerNonUserCode]
      internal Bar(double _x0, double _x1, double _y, bool _fill) : base(3) {
        this._x0 = _x0;
        this._x1 = _x1;
        this._y = _y;
        this._fill = _fill;
      }
    }

    /// <summary>
    /// Case 4. A point plus a plain number item2; only the point contributes variables.
    /// </summary>
    [Serializable]
    public class Point : FastGraph {
      internal readonly MachinePoint item1;
      internal readonly double item2;

      [DebuggerNonUserCode]
      internal Point(MachinePoint item1, double item2) : base(4) {
        this.item1 = item1;
        this.item2 = item2;
      }
    }

    /// <summary>
    /// Case 5. A fixed immutable array of number pairs with line and size settings; it reads no
    /// variables.
    /// </summary>
    [Serializable]
    public class DataXY : FastGraph {
      internal readonly ImmutableArray<Tuple<double, double>> _xy;
      internal readonly bool _lines;
      internal readonly double _size;

      [DebuggerNonUserCode]
      internal DataXY(ImmutableArray<Tuple<double, double>> _xy, bool _lines, double _size) : base(5) {
        this._xy = _xy;
        this._lines = _lines;
        this._size = _size;
      }
    }

    /// <summary>
    /// Case 6. Two end points, two line ends, an optional decoration and an optional formula. Only
    /// the points and the formula feed Params.
    /// </summary>
    [Serializable]
    public class Line : FastGraph {
      internal readonly MachinePoint item1;
      internal readonly MachinePoint item2;
      internal readonly GraphTypes.LineEnd item3;
      internal readonly GraphTypes.LineEnd item4;
      internal readonly FSharpOption<GraphTypes.LineDecoration> item5;
      internal readonly FSharpOption<UpdatingFT> item6;

      [DebuggerNonUserCode]
      internal Line(MachinePoint item1, MachinePoint item2, GraphTypes.LineEnd item3, GraphTypes.LineEnd item4,
          FSharpOption<GraphTypes.LineDecoration> item5, FSharpOption<UpdatingFT> item6) : base(6) {
        this.item1 = item1;
        this.item2 = item2;
        this.item3 = item3;
        this.item4 = item4;
        this.item5 = item5;
        this.item6 = item6;
      }
    }

    /// <summary>
    /// Case 7. A position, a formula and a float size; the size plays no part in Params.
    /// </summary>
    [Serializable]
    public class Label : FastGraph {
      internal readonly FGLabelPosition item1;
      internal readonly UpdatingFT item2;
      internal readonly float _size;

      [DebuggerNonUserCode]
      internal Label(FGLabelPosition item1, UpdatingFT item2, float _size) : base(7) {
        this.item1 = item1;
        this.item2 = item2;
        this._size = _size;
      }
    }

    /// <summary>
    /// Case 8. A single calculation whose letters are the element's whole parameter set.
    /// </summary>
    [Serializable]
    public class Contour : FastGraph {
      internal readonly MachineCalc.MachineCalc item;

      [DebuggerNonUserCode]
      internal Contour(MachineCalc.MachineCalc item) : base(8) {
        this.item = item;
      }
    }

    /// <summary>
    /// Case 9. Two MutableFloat values and a drag mode. Params looks only at the mode, never at the
    /// two values.
    /// </summary>
    [Serializable]
    public class DraggablePoint : FastGraph {
      internal readonly MutableFloat item1;
      internal readonly MutableFloat item2;
      internal readonly MachineDragOptions item3;

      [DebuggerNonUserCode]
      internal DraggablePoint(MutableFloat item1, MutableFloat item2, MachineDragOptions item3) : base(9) {
        this.item1 = item1;
        this.item2 = item2;
        this.item3 = item3;
      }
    }

    /// <summary>
    /// Case 10. A toggled letter, its starting value and a condition; only the condition feeds
    /// Params.
    /// </summary>
    [Serializable]
    public class ClickToToggle : FastGraph {
      internal readonly char item1;
      internal readonly double _init;
      internal readonly UpdatingCondition item3;

      [DebuggerNonUserCode]
      internal ClickToToggle(char item1, double _init, UpdatingCondition item3) : base(10) {
        this.item1 = item1;
        this._init = _init;
        this.item3 = item3;
      }
    }

    /// <summary>
    /// Case 11. Like ClickToToggle but attached to a shape, with a flag allowing toggling in
    /// addition to moving.
    /// </summary>
    [Serializable]
    public class ClickToToggleShape : FastGraph {
      internal readonly char item1;
      internal readonly double _init;
      internal readonly FastShape item3;
      internal readonly bool _allowToggleInAdditionToMove;

      [DebuggerNonUserCode]
      internal ClickToToggleShape(char item1, double _init, FastShape item3, bool _allowToggleInAdditionToMove) :
        base(11) {
        this.item1 = item1;
        this._init = _init;
        this.item3 = item3;
        this._allowToggleInAdditionToMove = _allowToggleInAdditionToMove;
      }
    }

    /// <summary>
    /// Case 12. The nested element can itself be a loop, so nesting depth is open-ended and Params
    /// recursion grows with it.
    /// </summary>
    [Serializable]
    public class For : FastGraph {
      internal readonly char _var;
      internal readonly MachineCalc.MachineCalc Limit;
      internal readonly FastGraph item3;
      internal readonly FSharpFunc<double, Unit> _localSetter;

      [DebuggerNonUserCode]
      internal For(char _var, MachineCalc.MachineCalc _n, FastGraph item3, FSharpFunc<double, Unit> _localSetter) :
        base(12) {
        this._var = _var;
        this.Limit = _n;
        this.item3 = item3;
        this._localSetter = _localSetter;
      }
    }

    /// <summary>
    /// Case 13. Same shape as For, with separate start, step and end calculations.
    /// </summary>
    [Serializable]
    public class ForFromTo : FastGraph {
      internal readonly char _var;
      internal readonly MachineCalc.MachineCalc _from;
      internal readonly MachineCalc.MachineCalc _step;
      internal readonly MachineCalc.MachineCalc _goesTo;
      internal readonly FastGraph item5;
      internal readonly FSharpFunc<double, Unit> _localSetter;

      [DebuggerNonUserCode]
      internal ForFromTo(char _var, MachineCalc.MachineCalc _from, MachineCalc.MachineCalc _step,
          MachineCalc.MachineCalc _goesTo, FastGraph item5, FSharpFunc<double, Unit> _localSetter) : base(13) {
        this._var = _var;
        this._from = _from;
        this._step = _step;
        this._goesTo = _goesTo;
        this.item5 = item5;
        this._localSetter = _localSetter;
      }
    }

    /// <summary>
    /// Case 14. Body is the single nested element; Condition supplies letters through its s member.
    /// </summary>
    [Serializable]
    public class Conditional : FastGraph {
      internal readonly UpdatingCondition Condition;
      internal readonly FastGraph Body;

      [DebuggerNonUserCode]
      internal Conditional(UpdatingCondition _s, FastGraph _n) : base(14) {
        this.Condition = _s;
        this.Body = _n;
      }
    }

    /// <summary>
    /// Case 15. Wraps a shape and a fill flag; Params defers entirely to the shape.
    /// </summary>
    [Serializable]
    public class Shape : FastGraph {
      internal readonly FastShape item1;
      internal readonly bool _fill;

      [DebuggerNonUserCode]
      internal Shape(FastShape item1, bool _fill) : base(15) {
        this.item1 = item1;
        this._fill = _fill;
      }
    }

    /// <summary>
    /// Case 16. Centre point, two angle calculations, a radius calculation and a fill flag.
    /// </summary>
    [Serializable]
    public class ArcOrSector : FastGraph {
      internal readonly MachinePoint Center;
      internal readonly MachineCalc.MachineCalc _θ0;
      internal readonly MachineCalc.MachineCalc _θ1;
      internal readonly MachineCalc.MachineCalc Radius;
      internal readonly bool _fill;

      [DebuggerNonUserCode]
      internal ArcOrSector(MachinePoint _o, MachineCalc.MachineCalc _θ0, MachineCalc.MachineCalc _θ1,
          MachineCalc.MachineCalc _r, bool _fill) : base(16) {
        this.Center = _o;
        this._θ0 = _θ0;
        this._θ1 = _θ1;
        this.Radius = _r;
        this._fill = _fill;
      }
    }

    /// <summary>
    /// Case 17. Holds data, an optional colour and a scale flag; none of these add variables, so
    /// Params takes the default branch.
    /// </summary>
    [Serializable]
    public class DiscreteHistogram : FastGraph {
      internal readonly MutableData item1;
      internal readonly FSharpOption<SKColor> _fill;
      internal readonly bool _probScale;

      [DebuggerNonUserCode]
      internal DiscreteHistogram(MutableData item1, FSharpOption<SKColor> _fill, bool _probScale) : base(17) {
        this.item1 = item1;
        this._fill = _fill;
        this._probScale = _probScale;
      }
    }

    /// <summary>
    /// Case 18. Like DiscreteHistogram but with a division spec item2, which is the only part
    /// Params consults.
    /// </summary>
    [Serializable]
    public class ContinuousHistogram : FastGraph {
      internal readonly MutableData item1;
      internal readonly FastHistDivs item2;
      internal readonly FSharpOption<SKColor> _fill;
      internal readonly bool _probScale;

      [DebuggerNonUserCode]
      internal ContinuousHistogram(MutableData item1, FastHistDivs item2, FSharpOption<SKColor> _fill,
          bool _probScale) : base(18) {
        this.item1 = item1;
        this.item2 = item2;
        this._fill = _fill;
        this._probScale = _probScale;
      }
    }
  }
}
