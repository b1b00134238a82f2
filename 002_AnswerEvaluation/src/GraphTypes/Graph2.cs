/*
 * Describes a two-dimensional graph as an immutable tree laid out as an F# discriminated union.
 * The abstract Graph2 holds an integer tag, and each of its 29 nested subclasses is one case with
 * readonly fields; outside this assembly a case can be built only through the static New
 * factories, because the case constructors are internal. Cases such as ForFromTo, For, Seq,
 * Conditional and Transform hold further Graph2 values, so graphs nest to any depth. GetHashCode
 * and Replace both switch on Tag and then cast to the matching subclass, so each subclass must
 * keep passing its own fixed tag to the base constructor. Replace walks the tree and returns a
 * rebuilt copy with symbolic substitutions applied to formulas, points, labels and shapes, while
 * GetHashCode folds the tag and the fields of a case into one integer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace GraphTypes
{
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [RequireQualifiedAccess]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract partial class Graph2 : IEquatable<Graph2>, IStructuralEquatable
    {
        /// <summary>
        /// Builds the tag-0 case from a formula and two optional limits, where FSharpOption None
        /// means no limit was given. Replace later maps each limit only when it is Some. This
        /// factory and the other ones marked EditorBrowsable Never can still be called, but editors
        /// hide them from completion lists.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static GraphTypes.Graph2 NewѪPlot(Formulas.Formula _f, FSharpOption<Formulas.Formula> _l, FSharpOption<Formulas.Formula> _r)
        {
            return new GraphTypes.Graph2.ѪPlot(_f, _l, _r);
        }
        /// <summary>
        /// Builds the tag-1 case from two formulas, two optional limits and an optional colour.
        /// Replace substitutes into both formulas and any present limits but passes the colour
        /// through unchanged, so a substitution never alters it.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static GraphTypes.Graph2 NewѪBetween(Formulas.Formula _f, Formulas.Formula _g, FSharpOption<Formulas.Formula> _l, FSharpOption<Formulas.Formula> _r, FSharpOption<System.Drawing.Color> _gBelowFCol)
        {
            return new GraphTypes.Graph2.ѪBetween(_f, _g, _l, _r, _gBelowFCol);
        }
        /// <summary>
        /// Builds the tag-2 case from a point, a single-character parameter name, two formulas and
        /// a fill flag. During Replace the character and the flag stay as they are; only the point
        /// and the two formulas are rewritten.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        public static GraphTypes.Graph2 NewѪParametric(GraphTypes.Point item1, char _parameter, Formulas.Formula _initial, Formulas.Formula _final, bool _fill)
        {
            return new GraphTypes.Graph2.ѪParametric(item1, _parameter, _initial, _final, _fill);
        }
        /// <summary>
        /// Builds the tag-3 case from a point, a numeric size and an optional Label. Replace keeps
        /// the size, rewrites the point through MapPointCopy and rewrites the label only when one
        /// is present.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
        public static GraphTypes.Graph2 NewѪPoint(GraphTypes.Point item1, double _size, FSharpOption<Label> _label)
        {
            return new GraphTypes.Graph2.ѪPoint(item1, _size, _label);
        }
        /// <summary>
        /// Builds the tag-4 case from two points, their LineEnd values, an optional LineDecoration
        /// and an optional FormulaTerm label. Replace rewrites both points and a present label, but
        /// keeps the LineEnd values and the decoration exactly as given.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
        public static GraphTypes.Graph2 NewѪLineGeneral(GraphTypes.Point _p1, GraphTypes.Point _p2, LineEnd _p1End, LineEnd _p2End, FSharpOption<LineDecoration> item5, FSharpOption<EduTypes.FormulaTerm> _label)
        {
            return new GraphTypes.Graph2.ѪLineGeneral(_p1, _p2, _p1End, _p2End, item5, _label);
        }
        /// <summary>
        /// Builds the tag-5 case. Inside Graph2 the simple name Shape resolves to the nested case
        /// class Graph2.Shape, so the parameter must be written GraphTypes.Shape to mean the outer
        /// shape type, as this signature does.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 5)]
        public static GraphTypes.Graph2 NewShape(GraphTypes.Shape item1, bool _fill)
        {
            return new GraphTypes.Graph2.Shape(item1, _fill);
        }
        /// <summary>
        /// Builds the tag-6 case from a centre point, three formulas and a fill flag. Replace
        /// rewrites the point and all three formulas and keeps the flag.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 6)]
        public static GraphTypes.Graph2 NewArcOrSector(GraphTypes.Point _o, Formulas.Formula _θ0, Formulas.Formula _θ1, Formulas.Formula _r, bool _fill)
        {
            return new GraphTypes.Graph2.ArcOrSector(_o, _θ0, _θ1, _r, _fill);
        }
        /// <summary>
        /// Builds the tag-7 case from a Vector2D position, a FormulaTerm and a size. Unlike most
        /// positioned cases, the Vector2D is not touched by Replace; only the FormulaTerm is
        /// substituted.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [CompilationMapping(SourceConstructFlags.UnionCase, 7)]
        public static GraphTypes.Graph2 NewѪLabelAbs(GraphTypes.Vector2D item1, EduTypes.FormulaTerm item2, double _size)
        {
            return new GraphTypes.Graph2.ѪLabelAbs(item1, item2, _size);
        }
        /// <summary>
        /// Builds the tag-8 case from a Point, a Label and a size. Replace calls Point.Replace on
        /// the position directly rather than going through MapPointCopy as the other point-bearing
        /// cases do.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [CompilationMapping(SourceConstructFlags.UnionCase, 8)]
        public static GraphTypes.Graph2 NewѪLabelRel(GraphTypes.Point item1, Label item2, double _size)
        {
            return new GraphTypes.Graph2.ѪLabelRel(item1, item2, _size);
        }
        /// <summary>
        /// Builds the tag-9 case around a single Formulas.Equation, which Replace rewrites through
        /// Substitution.Equation.replace.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 9)]
        public static GraphTypes.Graph2 NewContour(Formulas.Equation item)
        {
            return new GraphTypes.Graph2.Contour(item);
        }
        /// <summary>
        /// Builds the tag-10 case from a variable character, four formulas, a bool and an optional
        /// colour. Replace rewrites only the four formulas; the character, the bool and the colour
        /// are copied over unchanged.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [CompilationMapping(SourceConstructFlags.UnionCase, 10)]
        public static GraphTypes.Graph2 NewѪBars(char _varname, Formulas.Formula _height, Formulas.Formula _nBars, Formulas.Formula _left, Formulas.Formula _width, bool _fat, FSharpOption<System.Drawing.Color> _fill)
        {
            return new GraphTypes.Graph2.ѪBars(_varname, _height, _nBars, _left, _width, _fat, _fill);
        }
        /// <summary>
        /// Builds the tag-11 case from univariate data, an optional fill colour and a
        /// probability-scale flag. Replace sends the data through StatisticalFormula.replaceDataF
        /// and leaves the other two fields as they are.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 11)]
        public static GraphTypes.Graph2 NewDiscreteHistogram(Formulas.UnivariateDataF _data, FSharpOption<System.Drawing.Color> _fill, bool _probabilityScale)
        {
            return new GraphTypes.Graph2.DiscreteHistogram(_data, _fill, _probabilityScale);
        }
        /// <summary>
        /// Builds the tag-12 case; it differs from the tag-11 case by a HistogramDividers value,
        /// which Replace rewrites with its own Replace method alongside the data.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 12)]
        public static GraphTypes.Graph2 NewContinuousHistogram(Formulas.UnivariateDataF _data, HistogramDividers _dividers, FSharpOption<System.Drawing.Color> _fill, bool _probabilityScale)
        {
            return new GraphTypes.Graph2.ContinuousHistogram(_data, _dividers, _fill, _probabilityScale);
        }
        /// <summary>
        /// Builds the tag-13 case from two ImmutableArray&lt;double&gt; values. This case holds
        /// plain numbers and no formulas, so Replace returns the very same instance.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 13)]
        public static GraphTypes.Graph2 NewContinuousDataBars(ImmutableArray<double> _numbersOfObbservations, ImmutableArray<double> _dividers)
        {
            return new GraphTypes.Graph2.ContinuousDataBars(_numbersOfObbservations, _dividers);
        }
        /// <summary>
        /// Builds the tag-14 case from an array of (double, double) tuples and a width. Replace
        /// returns this instance unchanged, so the array is the one passed in here.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 14)]
        public static GraphTypes.Graph2 NewFixedBars(Tuple<double, double>[] _valuesAndHeights, double _width)
        {
            return new GraphTypes.Graph2.FixedBars(_valuesAndHeights, _width);
        }
        /// <summary>
        /// Builds the tag-15 case from an immutable array of (double, double) tuples, a lines flag
        /// and a size. Replace returns the same instance for this case too.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [CompilationMapping(SourceConstructFlags.UnionCase, 15)]
        public static GraphTypes.Graph2 NewѪDataXY(ImmutableArray<Tuple<double, double>> _xy, bool _lines, double _size)
        {
            return new GraphTypes.Graph2.ѪDataXY(_xy, _lines, _size);
        }
        /// <summary>
        /// Builds the tag-16 case around one DraggablePoint, which Replace rewrites with
        /// DraggablePoint.Replace.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 16)]
        public static GraphTypes.Graph2 NewDraggablePointGeneral(DraggablePoint item)
        {
            return new GraphTypes.Graph2.DraggablePointGeneral(item);
        }
        /// <summary>
        /// Builds the tag-17 case from a DraggablePoint, a toggle variable character and an initial
        /// flag. Only the DraggablePoint is substituted by Replace.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 17)]
        public static GraphTypes.Graph2 NewOpenClosedDraggable(DraggablePoint item1, char _toggleVar, bool _initClosed)
        {
            return new GraphTypes.Graph2.OpenClosedDraggable(item1, _toggleVar, _initClosed);
        }
        /// <summary>
        /// Builds the tag-18 case from a variable character, an initial flag and a
        /// Formulas.Statement region. Replace rewrites the region through
        /// Substitution.Statement.replace.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 18)]
        public static GraphTypes.Graph2 NewClickToToggle(char _var, bool _init, Formulas.Statement _region)
        {
            return new GraphTypes.Graph2.ClickToToggle(_var, _init, _region);
        }
        /// <summary>
        /// Builds the tag-19 case; like the tag-18 case it carries a variable and an initial flag,
        /// but its region is a GraphTypes.Shape, rewritten by Shape.Replace.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 19)]
        public static GraphTypes.Graph2 NewClickToToggleShape(char _var, bool _init, GraphTypes.Shape item3)
        {
            return new GraphTypes.Graph2.ClickToToggleShape(_var, _init, item3);
        }
        /// <summary>
        /// Builds the tag-20 case from three points, a radius formula and an optional FormulaTerm
        /// label. Replace maps all three points, the radius, and the label when present; that label
        /// goes through FTSubstitutorAlt, not the FTReplacer used for the tag-4 case.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [CompilationMapping(SourceConstructFlags.UnionCase, 20)]
        public static GraphTypes.Graph2 NewѪAngle(GraphTypes.Point p, GraphTypes.Point o, GraphTypes.Point q, Formulas.Formula _radius, FSharpOption<EduTypes.FormulaTerm> _label)
        {
            return new GraphTypes.Graph2.ѪAngle(p, o, q, _radius, _label);
        }
        /// <summary>
        /// Builds the tag-21 case from two points and a length formula, all three of which Replace
        /// rewrites.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 21)]
        public static GraphTypes.Graph2 NewRightAngle(GraphTypes.Point o, GraphTypes.Point p, Formulas.Formula _length)
        {
            return new GraphTypes.Graph2.RightAngle(o, p, _length);
        }
        /// <summary>
        /// Builds the tag-22 case: a loop variable character, three formulas and a nested Graph2
        /// body. Replace applies the full substitutions to the three formulas but a filtered set to
        /// the body, as described at that case.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 22)]
        public static GraphTypes.Graph2 NewForFromTo(char _var, Formulas.Formula _from, Formulas.Formula _step, Formulas.Formula _goesTo, GraphTypes.Graph2 item5)
        {
            return new GraphTypes.Graph2.ForFromTo(_var, _from, _step, _goesTo, item5);
        }
        /// <summary>
        /// Builds the tag-23 case: a loop variable, a count formula and a nested body. As with the
        /// tag-22 case, the body is rewritten with substitutions filtered by a predicate built from
        /// the loop variable.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 23)]
        public static GraphTypes.Graph2 NewFor(char _var, Formulas.Formula _n, GraphTypes.Graph2 item3)
        {
            return new GraphTypes.Graph2.For(_var, _n, item3);
        }
        /// <summary>
        /// Builds the tag-24 case from an F# list of child graphs. The list may be empty; Replace
        /// then maps nothing and returns a new Seq over an empty list.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 24)]
        public static GraphTypes.Graph2 NewSeq(FSharpList<GraphTypes.Graph2> item)
        {
            return new GraphTypes.Graph2.Seq(item);
        }
        /// <summary>
        /// Builds the tag-25 case from a list of (Statement, Graph2) pairs plus an else graph.
        /// Replace rewrites both members of every pair and also the else graph, each with the same
        /// substitutions.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 25)]
        public static GraphTypes.Graph2 NewConditional(Microsoft.FSharp.Collections.FSharpList<Tuple<Formulas.Statement, GraphTypes.Graph2>> item1, GraphTypes.Graph2 _elseG)
        {
            return new GraphTypes.Graph2.Conditional(item1, _elseG);
        }
        /// <summary>
        /// Builds the tag-26 case from a list of (Formula, Color) slices, an origin point and a
        /// radius formula. Replace substitutes into each slice formula, the origin and the radius.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 26)]
        public static GraphTypes.Graph2 NewPieChart(Microsoft.FSharp.Collections.FSharpList<Tuple<Formulas.Formula, System.Drawing.Color>> item1, GraphTypes.Point _origin, Formulas.Formula _radius)
        {
            return new GraphTypes.Graph2.PieChart(item1, _origin, _radius);
        }
        /// <summary>
        /// Builds the tag-27 case from a Transformation and the graph it applies to. Replace
        /// rewrites both parts with the same substitutions.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 27)]
        public static GraphTypes.Graph2 NewTransform(GraphTypes.Transformation item1, GraphTypes.Graph2 item2)
        {
            return new GraphTypes.Graph2.Transform(item1, item2);
        }
        /// <summary>
        /// Builds the tag-28 case from an F# list of points. Replace maps every point through the
        /// mapPoint function it creates at its start.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 28)]
        public static GraphTypes.Graph2 NewSegments(Microsoft.FSharp.Collections.FSharpList<GraphTypes.Point> item)
        {
            return new GraphTypes.Graph2.Segments(item);
        }

        /// <summary>
        /// Case number set once by each subclass constructor, from 0 for ѪPlot up to 28 for
        /// Segments. It matches the UnionCase index in the factory attributes, and the switch
        /// statements in GetHashCode and Replace rely on each number belonging to exactly one
        /// subclass.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        /// <summary>
        /// Internal, so only types in this assembly can derive from Graph2, and each derived case
        /// supplies its tag here.
        /// </summary>
        [DebuggerNonUserCode]
        internal Graph2(int _tag)
        {
            this._tag = _tag;
        }

        /// <summary>
        /// Public read-only view of the case number, hidden from the debugger display. The switches
        /// in this class read Tag rather than _tag.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode, System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public int Tag
        {
            [DebuggerNonUserCode]
            get
            {
                return this._tag;
            }
        }

        public override string ToString()
        {
            // FSUtils.ToStr.anyToString prints the whole tree structurally, nested cases included, together with
            // internal and private representation. The string grows with the size of the graph.
            return FSUtils.ToStr.anyToString(this);
        }

        /// <summary>
        /// Starts from the tag and folds in one field at a time with value = C + (fieldHash +
        /// (value &lt;&lt; 6) + (value &gt;&gt; 2)), where C is the constant written in every step.
        /// With a tag of 9 the shift part is (9 &lt;&lt; 6) + (9 &gt;&gt; 2) = 576 + 2 = 578, so
        /// the Contour result is C + hash(item) + 578. The comparer is handed to the fields that
        /// accept one, so hashes follow whatever equality comp defines.
        /// </summary>
        public int GetHashCode(System.Collections.IEqualityComparer comp)
        {
            if (this != null)
            {
                // The zero is overwritten at the start of every case by that case's tag, so two
                // cases whose fields hash alike still start from different seeds.
                int num = 0;
                switch (this.Tag)
                {
                    // Fields are folded in reverse order of declaration, last field first, so
                    // _gBelowFCol enters before _f. Reordering these steps changes every hash
                    // produced for the case, though the set of fields hashed stays the same.
                    case 1:
                        {
                            GraphTypes.Graph2.ѪBetween between = (GraphTypes.Graph2.ѪBetween)this;
                            num = 1;
                            // The sums run in int arithmetic and wrap around on overflow in the
                            // default unchecked context. The right shift on an int keeps the sign,
                            // so a negative running value stays negative after num >> 2.
                            num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<System.Drawing.Color>>(comp, between._gBelowFCol) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<Formulas.Formula>>(comp, between._r) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<Formulas.Formula>>(comp, between._l) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (between._g.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (between._f.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    // The bool and char fields use their own GetHashCode and ignore comp, while
                    // the point and the two formulas receive comp through GetHashCode(comp).
                    case 2:
                        {
                            GraphTypes.Graph2.ѪParametric parametric = (GraphTypes.Graph2.ѪParametric)this;
                            num = 2;
                            num = -1640531527 + (parametric._fill.GetHashCode() + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (parametric._final.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (parametric._initial.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (parametric._parameter.GetHashCode() + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (parametric.item1.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    // The double size goes through GenericHashWithComparerIntrinsic together with
                    // comp, as does the optional label, rather than through double.GetHashCode.
                    case 3:
                        {
                            GraphTypes.Graph2.ѪPoint pointMark = (GraphTypes.Graph2.ѪPoint)this;
                            num = 3;
                            num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<Label>>(comp, pointMark._label) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, pointMark._size) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (pointMark.item1.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    // The two LineEnd values are cast to int and added directly, so their numeric
                    // values, and not a hash of them, enter the running value.
                    case 4:
                        {
                            GraphTypes.Graph2.ѪLineGeneral line = (GraphTypes.Graph2.ѪLineGeneral)this;
                            num = 4;
                            num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<EduTypes.FormulaTerm>>(comp, line._label) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<LineDecoration>>(comp, line.item5) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (((int)line._p2End) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (((int)line._p1End) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (line._p2.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (line._p1.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    // Only two fields are folded here, the bool fill and the shape, starting from
                    // seed 5.
                    case 5:
                        {
                            GraphTypes.Graph2.Shape shape = (GraphTypes.Graph2.Shape)this;
                            num = 5;
                            num = -1640531527 + (shape._fill.GetHashCode() + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (shape.item1.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    // The centre is hashed last, after the radius and both angle formulas,
                    // following the reverse-declaration rule.
                    case 6:
                        {
                            GraphTypes.Graph2.ArcOrSector arcOrSector = (GraphTypes.Graph2.ArcOrSector)this;
                            num = 6;
                            num = -1640531527 + (arcOrSector._fill.GetHashCode() + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (arcOrSector._r.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (arcOrSector._θ1.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (arcOrSector._θ0.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (arcOrSector._o.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    // The tag-7 and tag-8 cases fold the same field pattern of size, item2 and
                    // item1, and differ only in their seed and field types.
                    case 7:
                        {
                            GraphTypes.Graph2.ѪLabelAbs absLabel = (GraphTypes.Graph2.ѪLabelAbs)this;
                            num = 7;
                            num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, absLabel._size) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (absLabel.item2.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (absLabel.item1.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    case 8:
                        {
                            GraphTypes.Graph2.ѪLabelRel relLabel = (GraphTypes.Graph2.ѪLabelRel)this;
                            num = 8;
                            num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, relLabel._size) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (relLabel.item2.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (relLabel.item1.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    // Holds a single field, so the result is C + hash(item) + 578, as traced in
                    // the note on the method.
                    case 9:
                        {
                            GraphTypes.Graph2.Contour contour = (GraphTypes.Graph2.Contour)this;
                            num = 9;
                            num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Formulas.Equation>(comp, contour.item) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    // Seven fields, the most of any case; the char variable name is folded last.
                    case 10:
                        {
                            GraphTypes.Graph2.ѪBars bars = (GraphTypes.Graph2.ѪBars)this;
                            num = 10;
                            num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<System.Drawing.Color>>(comp, bars._fill) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (bars._fat.GetHashCode() + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (bars._width.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (bars._left.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (bars._nBars.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (bars._height.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (bars._varname.GetHashCode() + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    // The probability flag enters first, then the optional colour through the
                    // generic helper, then the data through its own GetHashCode(comp).
                    case 11:
                        {
                            GraphTypes.Graph2.DiscreteHistogram discreteHistogram = (GraphTypes.Graph2.DiscreteHistogram)this;
                            num = 11;
                            num = -1640531527 + (discreteHistogram._probabilityScale.GetHashCode() + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<System.Drawing.Color>>(comp, discreteHistogram._fill) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (discreteHistogram._data.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    // Adds the dividers between the colour and the data; otherwise it follows the
                    // tag-11 pattern.
                    case 12:
                        {
                            GraphTypes.Graph2.ContinuousHistogram continuousHistogram = (GraphTypes.Graph2.ContinuousHistogram)this;
                            num = 12;
                            num = -1640531527 + (continuousHistogram._probabilityScale.GetHashCode() + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<System.Drawing.Color>>(comp, continuousHistogram._fill) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (continuousHistogram._dividers.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (continuousHistogram._data.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    // Both immutable arrays go through the generic F# hashing helper with comp,
                    // starting with the dividers.
                    case 13:
                        {
                            GraphTypes.Graph2.ContinuousDataBars dataBars = (GraphTypes.Graph2.ContinuousDataBars)this;
                            num = 13;
                            num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ImmutableArray<double>>(comp, dataBars._dividers) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ImmutableArray<double>>(comp, dataBars._numbersOfObbservations) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    // The width goes in first, then the tuple array, both through the generic
                    // helper.
                    case 14:
                        {
                            GraphTypes.Graph2.FixedBars fixedBars = (GraphTypes.Graph2.FixedBars)this;
                            num = 14;
                            num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, fixedBars._width) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Tuple<double, double>[]>(comp, fixedBars._valuesAndHeights) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    // The xy array is folded last, after the size and the lines flag.
                    case 15:
                        {
                            GraphTypes.Graph2.ѪDataXY dataXY = (GraphTypes.Graph2.ѪDataXY)this;
                            num = 15;
                            num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, dataXY._size) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (dataXY._lines.GetHashCode() + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ImmutableArray<Tuple<double, double>>>(comp, dataXY._xy) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    // The one DraggablePoint field is hashed through the generic helper rather
                    // than a direct GetHashCode(comp) call.
                    case 16:
                        {
                            GraphTypes.Graph2.DraggablePointGeneral draggablePointGeneral = (GraphTypes.Graph2.DraggablePointGeneral)this;
                            num = 16;
                            num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<DraggablePoint>(comp, draggablePointGeneral.item) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    // The flag and toggle character use their own hashes; the DraggablePoint goes
                    // through the generic helper, last.
                    case 17:
                        {
                            GraphTypes.Graph2.OpenClosedDraggable openClosedDraggable = (GraphTypes.Graph2.OpenClosedDraggable)this;
                            num = 17;
                            num = -1640531527 + (openClosedDraggable._initClosed.GetHashCode() + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (openClosedDraggable._toggleVar.GetHashCode() + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<DraggablePoint>(comp, openClosedDraggable.item1) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    // The region Statement is hashed first with comp, then the flag and the
                    // variable character without it.
                    case 18:
                        {
                            GraphTypes.Graph2.ClickToToggle clickToToggle = (GraphTypes.Graph2.ClickToToggle)this;
                            num = 18;
                            num = -1640531527 + (clickToToggle._region.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (clickToToggle._init.GetHashCode() + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (clickToToggle._var.GetHashCode() + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    // Same order as the tag-18 case, with the Shape taking the place of the
                    // Statement.
                    case 19:
                        {
                            GraphTypes.Graph2.ClickToToggleShape clickToToggleShape = (GraphTypes.Graph2.ClickToToggleShape)this;
                            num = 19;
                            num = -1640531527 + (clickToToggleShape.item3.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (clickToToggleShape._init.GetHashCode() + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (clickToToggleShape._var.GetHashCode() + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    // The optional label enters first, then radius, then the three points in the
                    // order q, o, p.
                    case 20:
                        {
                            GraphTypes.Graph2.ѪAngle angle = (GraphTypes.Graph2.ѪAngle)this;
                            num = 20;
                            num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<EduTypes.FormulaTerm>>(comp, angle._label) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (angle._radius.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (angle.q.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (angle.o.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (angle.p.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    // The length is folded before the two points, p and then o.
                    case 21:
                        {
                            GraphTypes.Graph2.RightAngle rightAngle = (GraphTypes.Graph2.RightAngle)this;
                            num = 21;
                            num = -1640531527 + (rightAngle._length.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (rightAngle.p.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (rightAngle.o.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    // The nested body is hashed recursively through its own GetHashCode(comp), so
                    // the work grows with the size of the nested tree.
                    case 22:
                        {
                            GraphTypes.Graph2.ForFromTo forFromTo = (GraphTypes.Graph2.ForFromTo)this;
                            num = 22;
                            num = -1640531527 + (forFromTo.item5.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (forFromTo._goesTo.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (forFromTo._step.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (forFromTo._from.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (forFromTo._var.GetHashCode() + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    // The body is hashed first, then the count formula, then the loop variable
                    // character.
                    case 23:
                        {
                            GraphTypes.Graph2.For forLoop = (GraphTypes.Graph2.For)this;
                            num = 23;
                            num = -1640531527 + (forLoop.item3.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (forLoop._n.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (forLoop._var.GetHashCode() + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    // The whole list is hashed in one GetHashCode(comp) call, so the hash of each
                    // child graph is reached through that call.
                    case 24:
                        {
                            GraphTypes.Graph2.Seq seq = (GraphTypes.Graph2.Seq)this;
                            num = 24;
                            num = -1640531527 + (seq.item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    // Folds the else graph, then the list of condition and graph pairs, both
                    // recursively with comp.
                    case 25:
                        {
                            GraphTypes.Graph2.Conditional conditional = (GraphTypes.Graph2.Conditional)this;
                            num = 25;
                            num = -1640531527 + (conditional._elseG.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (conditional.item1.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    // Radius, then origin, then the list of slices.
                    case 26:
                        {
                            GraphTypes.Graph2.PieChart pieChart = (GraphTypes.Graph2.PieChart)this;
                            num = 26;
                            num = -1640531527 + (pieChart._radius.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (pieChart._origin.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (pieChart.item1.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    // The inner graph is hashed before the transformation.
                    case 27:
                        {
                            GraphTypes.Graph2.Transform transform = (GraphTypes.Graph2.Transform)this;
                            num = 27;
                            num = -1640531527 + (transform.item2.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (transform.item1.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    // The point list is hashed in one GetHashCode(comp) call.
                    case 28:
                        {
                            GraphTypes.Graph2.Segments segments = (GraphTypes.Graph2.Segments)this;
                            num = 28;
                            num = -1640531527 + (segments.item.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    // Each subclass passes a fixed tag, and 0 is the only one left for this
                    // branch, so the cast to ѪPlot matches the case that reaches it.
                    case 0:
                    default:
                        {
                            GraphTypes.Graph2.ѪPlot plot = (GraphTypes.Graph2.ѪPlot)this;
                            num = 0;
                            num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<Formulas.Formula>>(comp, plot._r) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<Formulas.Formula>>(comp, plot._l) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (plot._f.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                }
            }
            return 0;
        }
        /// <summary>
        /// Uses the F# GenericEqualityComparer so the default hash follows the same structural
        /// rules as the comparer-aware overload. The method is sealed, so no case subclass can
        /// override it.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return this.GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
        }
        /// <summary>
        /// Returns a new tree with the substitutions applied to every formula-bearing part of the
        /// case, recursing into nested graphs; fields that are not formulas or points, such as
        /// flags, sizes, colours and characters, are copied across as they are. The receiver is
        /// never modified, since every field is readonly. The recursion depth equals the nesting
        /// depth of the graph.
        /// </summary>
        public GraphTypes.Graph2 Replace(Mathematics.SymbolicAlgebra.Substitution.Substitutions subs)
        {
            // Wraps the substitutions in an F# function so it can be handed to OptionModule.Map
            // for optional formulas and to MapPointCopy for points.
            Microsoft.FSharp.Core.FSharpFunc<Formulas.Formula, Formulas.Formula> replaceFormula = new AnswerEvaluation.GraphComparers.FormulaReplacer(subs);
            // Built for every call, but read only by the Segments case, which maps its point list
            // through it.
            Microsoft.FSharp.Core.FSharpFunc<GraphTypes.Point, GraphTypes.Point> mapPoint = new AnswerEvaluation.GraphComparers.PointMapperCopy(replaceFormula);
            switch (this.Tag)
            {
                // Both main formulas are rewritten directly with Formula.replace, while the
                // optional limits go through replaceFormula by OptionModule.Map, which leaves None
                // as None.
                case 1:
                    {
                        GraphTypes.Graph2.ѪBetween between = (GraphTypes.Graph2.ѪBetween)this;
                        Microsoft.FSharp.Core.FSharpOption<Formulas.Formula> _l = Microsoft.FSharp.Core.OptionModule.Map<Formulas.Formula, Formulas.Formula>(replaceFormula, between._l);
                        Microsoft.FSharp.Core.FSharpOption<Formulas.Formula> _r = Microsoft.FSharp.Core.OptionModule.Map<Formulas.Formula, Formulas.Formula>(replaceFormula, between._r);
                        return GraphTypes.Graph2.NewѪBetween(Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, between._f), Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, between._g), _l, _r, between._gBelowFCol);
                    }
                // The parameter character is passed on unchanged and the point is rewritten with
                // the same substitutions as the two formulas.
                case 2:
                    {
                        GraphTypes.Graph2.ѪParametric parametric = (GraphTypes.Graph2.ѪParametric)this;
                        return GraphTypes.Graph2.NewѪParametric(AnswerEvaluation.GraphComparers.MapPointCopy(replaceFormula, parametric.item1), parametric._parameter, Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, parametric._initial), Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, parametric._final), parametric._fill);
                    }
                // The label is rewritten through a LabelSubstitutor only when present; the size is
                // kept.
                case 3:
                    {
                        GraphTypes.Graph2.ѪPoint pointMark = (GraphTypes.Graph2.ѪPoint)this;
                        Microsoft.FSharp.Core.FSharpOption<Label> _name = Microsoft.FSharp.Core.OptionModule.Map<Label, Label>(new AnswerEvaluation.GraphComparers.LabelSubstitutor(subs), pointMark._label);
                        return GraphTypes.Graph2.NewѪPoint(AnswerEvaluation.GraphComparers.MapPointCopy(replaceFormula, pointMark.item1), pointMark._size, _name);
                    }
                // The value named _decoration is the mapped label, and it fills the label slot of
                // the new line; the LineDecoration in item5 is passed on unchanged.
                case 4:
                    {
                        GraphTypes.Graph2.ѪLineGeneral _line = (GraphTypes.Graph2.ѪLineGeneral)this;
                        Microsoft.FSharp.Core.FSharpOption<EduTypes.FormulaTerm> _decoration = Microsoft.FSharp.Core.OptionModule.Map<EduTypes.FormulaTerm, EduTypes.FormulaTerm>(new AnswerEvaluation.GraphComparers.FTReplacer(subs), _line._label);
                        return GraphTypes.Graph2.NewѪLineGeneral(AnswerEvaluation.GraphComparers.MapPointCopy(replaceFormula, _line._p1), AnswerEvaluation.GraphComparers.MapPointCopy(replaceFormula, _line._p2), _line._p1End, _line._p2End, _line.item5, _decoration);
                    }
                // The shape rewrites itself through its own Replace; the fill flag is copied.
                case 5:
                    {
                        GraphTypes.Graph2.Shape shape = (GraphTypes.Graph2.Shape)this;
                        GraphTypes.Shape item = shape.item1;
                        return GraphTypes.Graph2.NewShape(item.Replace(subs), shape._fill);
                    }
                // The centre goes through MapPointCopy and the three formulas through
                // Formula.replace.
                case 6:
                    {
                        GraphTypes.Graph2.ArcOrSector arcOrSector = (GraphTypes.Graph2.ArcOrSector)this;
                        return GraphTypes.Graph2.NewArcOrSector(AnswerEvaluation.GraphComparers.MapPointCopy(replaceFormula, arcOrSector._o), Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, arcOrSector._θ0), Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, arcOrSector._θ1), Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, arcOrSector._r), arcOrSector._fill);
                    }
                // Only the text is rewritten; the Vector2D position and the size are copied as
                // they are.
                case 7:
                    {
                        GraphTypes.Graph2.ѪLabelAbs _absLabel = (GraphTypes.Graph2.ѪLabelAbs)this;
                        EduTypes.FormulaTerm _text = _absLabel.item2;
                        return GraphTypes.Graph2.NewѪLabelAbs(_absLabel.item1, _text.Replace(subs), _absLabel._size);
                    }
                // Both the position and the text rewrite themselves through their own Replace
                // methods.
                case 8:
                    {
                        GraphTypes.Graph2.ѪLabelRel relLabel = (GraphTypes.Graph2.ѪLabelRel)this;
                        GraphTypes.Point position = relLabel.item1;
                        Label text = relLabel.item2;
                        return GraphTypes.Graph2.NewѪLabelRel(position.Replace(subs), text.Replace(subs), relLabel._size);
                    }
                case 9:
                    {
                        GraphTypes.Graph2.Contour contour = (GraphTypes.Graph2.Contour)this;
                        return GraphTypes.Graph2.NewContour(Mathematics.SymbolicAlgebra.Substitution.Equation.replace(subs, contour.item));
                    }
                // The variable name, the bool and the optional colour are copied; the four
                // formulas are rewritten.
                case 10:
                    {
                        GraphTypes.Graph2.ѪBars _bars = (GraphTypes.Graph2.ѪBars)this;
                        return GraphTypes.Graph2.NewѪBars(_bars._varname, Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, _bars._height), Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, _bars._nBars), Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, _bars._left), Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, _bars._width), _bars._fat, _bars._fill);
                    }
                // The data goes through StatisticalFormula.replaceDataF, while fill and scale flag
                // are kept.
                case 11:
                    {
                        GraphTypes.Graph2.DiscreteHistogram discreteHistogram = (GraphTypes.Graph2.DiscreteHistogram)this;
                        return GraphTypes.Graph2.NewDiscreteHistogram(Mathematics.SymbolicAlgebra.Substitution.StatisticalFormula.replaceDataF(subs, discreteHistogram._data), discreteHistogram._fill, discreteHistogram._probabilityScale);
                    }
                // Both the data and the dividers are rewritten before the case is rebuilt.
                case 12:
                    {
                        GraphTypes.Graph2.ContinuousHistogram continuousHistogram = (GraphTypes.Graph2.ContinuousHistogram)this;
                        return GraphTypes.Graph2.NewContinuousHistogram(Mathematics.SymbolicAlgebra.Substitution.StatisticalFormula.replaceDataF(subs, continuousHistogram._data), continuousHistogram._dividers.Replace(subs), continuousHistogram._fill, continuousHistogram._probabilityScale);
                    }
                // These three cases hold only numeric arrays and numbers, so the method returns
                // the receiver itself instead of building a copy.
                case 13:
                case 14:
                case 15:
                    return this;
                // The DraggablePoint rewrites itself with the same substitutions.
                case 16:
                    {
                        GraphTypes.Graph2.DraggablePointGeneral draggablePointGeneral = (GraphTypes.Graph2.DraggablePointGeneral)this;
                        DraggablePoint _dp = draggablePointGeneral.item;
                        return GraphTypes.Graph2.NewDraggablePointGeneral(_dp.Replace(subs));
                    }
                // Only the DraggablePoint is rewritten; the toggle variable and initial state are
                // copied.
                case 17:
                    {
                        GraphTypes.Graph2.OpenClosedDraggable openClosedDraggable = (GraphTypes.Graph2.OpenClosedDraggable)this;
                        DraggablePoint _dp = openClosedDraggable.item1;
                        return GraphTypes.Graph2.NewOpenClosedDraggable(_dp.Replace(subs), openClosedDraggable._toggleVar, openClosedDraggable._initClosed);
                    }
                // The region Statement is rewritten through Substitution.Statement.replace.
                case 18:
                    {
                        GraphTypes.Graph2.ClickToToggle clickToToggle = (GraphTypes.Graph2.ClickToToggle)this;
                        return GraphTypes.Graph2.NewClickToToggle(clickToToggle._var, clickToToggle._init, Mathematics.SymbolicAlgebra.Substitution.Statement.replace(subs, clickToToggle._region));
                    }
                // The shape region is rewritten through Shape.Replace; variable and initial flag
                // are copied.
                case 19:
                    {
                        GraphTypes.Graph2.ClickToToggleShape clickToToggleShape = (GraphTypes.Graph2.ClickToToggleShape)this;
                        GraphTypes.Shape item = clickToToggleShape.item3;
                        return GraphTypes.Graph2.NewClickToToggleShape(clickToToggleShape._var, clickToToggleShape._init, item.Replace(subs));
                    }
                // All three points go through MapPointCopy, the radius through Formula.replace,
                // and a present label through FTSubstitutorAlt.
                case 20:
                    {
                        GraphTypes.Graph2.ѪAngle angle = (GraphTypes.Graph2.ѪAngle)this;
                        Microsoft.FSharp.Core.FSharpOption<EduTypes.FormulaTerm> _label = Microsoft.FSharp.Core.OptionModule.Map<EduTypes.FormulaTerm, EduTypes.FormulaTerm>(new AnswerEvaluation.GraphComparers.FTSubstitutorAlt(subs), angle._label);
                        return GraphTypes.Graph2.NewѪAngle(AnswerEvaluation.GraphComparers.MapPointCopy(replaceFormula, angle.p), AnswerEvaluation.GraphComparers.MapPointCopy(replaceFormula, angle.o), AnswerEvaluation.GraphComparers.MapPointCopy(replaceFormula, angle.q), Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, angle._radius), _label);
                    }
                // Both points and the length are rewritten with the same substitutions.
                case 21:
                    {
                        GraphTypes.Graph2.RightAngle rightAngle = (GraphTypes.Graph2.RightAngle)this;
                        return GraphTypes.Graph2.NewRightAngle(AnswerEvaluation.GraphComparers.MapPointCopy(replaceFormula, rightAngle.o), AnswerEvaluation.GraphComparers.MapPointCopy(replaceFormula, rightAngle.p), Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, rightAngle._length));
                    }
                // The loop bounds use the outer substitutions, while the body gets a narrower set,
                // so the body and the bounds can see different substitution entries for the loop
                // variable.
                case 22:
                    {
                        GraphTypes.Graph2.ForFromTo forFromTo = (GraphTypes.Graph2.ForFromTo)this;
                        char _var = forFromTo._var;
                        // Keeps the formula entries accepted by a VariableFilterAlt built from the
                        // loop variable and passes the data entries along wrapped in Some, since
                        // that constructor parameter is optional.
                        Mathematics.SymbolicAlgebra.Substitution.Substitutions innerSubs = new Mathematics.SymbolicAlgebra.Substitution.Substitutions(FSUtils.ImmArray.filter<Tuple<char, Formulas.Formula>>(new AnswerEvaluation.GraphComparers.VariableFilterAlt(_var), subs.formulaEntries), Microsoft.FSharp.Core.FSharpOption<IReadOnlyCollection<Tuple<char, Formulas.UnivariateDataF>>>.Some(subs.dataEntries));
                        return GraphTypes.Graph2.NewForFromTo(_var, Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, forFromTo._from), Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, forFromTo._step), Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, forFromTo._goesTo), forFromTo.item5.Replace(innerSubs));
                    }
                case 23:
                    {
                        GraphTypes.Graph2.For forLoop = (GraphTypes.Graph2.For)this;
                        // Same scheme as the tag-22 case, but the body's entries are filtered with
                        // a VariableFilter built from the loop variable, and only the count
                        // formula sees the full set.
                        char _var = forLoop._var;
                        Formulas.Formula _n = forLoop._n;
                        GraphTypes.Graph2 body = forLoop.item3;
                        Mathematics.SymbolicAlgebra.Substitution.Substitutions innerSubs = new Mathematics.SymbolicAlgebra.Substitution.Substitutions(FSUtils.ImmArray.filter<Tuple<char, Formulas.Formula>>(new AnswerEvaluation.GraphComparers.VariableFilter(_var), subs.formulaEntries), Microsoft.FSharp.Core.FSharpOption<IReadOnlyCollection<Tuple<char, Formulas.UnivariateDataF>>>.Some(subs.dataEntries));
                        return GraphTypes.Graph2.NewFor(_var, Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, _n), body.Replace(innerSubs));
                    }
                // Maps each child through a GraphSubstitutor built from the same substitutions,
                // keeping the order of the list.
                case 24:
                    {
                        GraphTypes.Graph2.Seq seq = (GraphTypes.Graph2.Seq)this;
                        FSharpList<GraphTypes.Graph2> items = Microsoft.FSharp.Collections.ListModule.Map<GraphTypes.Graph2, GraphTypes.Graph2>(new AnswerEvaluation.GraphComparers.GraphSubstitutor(subs), seq.item);
                        return GraphTypes.Graph2.NewSeq(items);
                    }
                // Each condition and graph pair is mapped through a StatementGraphSubstitutor; the
                // else graph is rewritten with a recursive Replace call.
                case 25:
                    {
                        GraphTypes.Graph2.Conditional conditional = (GraphTypes.Graph2.Conditional)this;
                        return GraphTypes.Graph2.NewConditional(Microsoft.FSharp.Collections.ListModule.Map<Tuple<Formulas.Statement, GraphTypes.Graph2>, Tuple<Formulas.Statement, GraphTypes.Graph2>>(new AnswerEvaluation.GraphComparers.StatementGraphSubstitutor(subs), conditional.item1), conditional._elseG.Replace(subs));
                    }
                // Each slice formula is rewritten by a FormulaColorSubstitutor, and the origin and
                // radius are rewritten separately before the chart is rebuilt.
                case 26:
                    {
                        GraphTypes.Graph2.PieChart pieChart = (GraphTypes.Graph2.PieChart)this;
                        Microsoft.FSharp.Collections.FSharpList<Tuple<Formulas.Formula, System.Drawing.Color>> items = Microsoft.FSharp.Collections.ListModule.Map<Tuple<Formulas.Formula, System.Drawing.Color>, Tuple<Formulas.Formula, System.Drawing.Color>>(new AnswerEvaluation.GraphComparers.FormulaColorSubstitutor(subs), pieChart.item1);
                        GraphTypes.Point origin = AnswerEvaluation.GraphComparers.MapPointCopy(replaceFormula, pieChart._origin);
                        Formulas.Formula radius = Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, pieChart._radius);
                        return GraphTypes.Graph2.NewPieChart(items, origin, radius);
                    }
                // The transformation and the inner graph are both rewritten with the unchanged
                // substitutions.
                case 27:
                    {
                        GraphTypes.Graph2.Transform transform = (GraphTypes.Graph2.Transform)this;
                        GraphTypes.Transformation transformation = transform.item1;
                        GraphTypes.Graph2 inner = transform.item2;
                        return GraphTypes.Graph2.NewTransform(transformation.Replace(subs), inner.Replace(subs));
                    }
                // The only case that uses mapPoint, applying it to every point in list order.
                case 28:
                    {
                        GraphTypes.Graph2.Segments segments = (GraphTypes.Graph2.Segments)this;
                        Microsoft.FSharp.Collections.FSharpList<GraphTypes.Point> items = Microsoft.FSharp.Collections.ListModule.Map<GraphTypes.Point, GraphTypes.Point>(mapPoint, segments.item);
                        return GraphTypes.Graph2.NewSegments(items);
                    }
                // Tag 0: the formula is rewritten directly and the two optional limits are mapped
                // only when present.
                case 0:
                default:
                    {
                        GraphTypes.Graph2.ѪPlot plot = (GraphTypes.Graph2.ѪPlot)this;
                        Formulas.Formula lft = Mathematics.SymbolicAlgebra.Substitution.Formula.replace(subs, plot._f);
                        Microsoft.FSharp.Core.FSharpOption<Formulas.Formula> _l = Microsoft.FSharp.Core.OptionModule.Map<Formulas.Formula, Formulas.Formula>(replaceFormula, plot._l);
                        Microsoft.FSharp.Core.FSharpOption<Formulas.Formula> _r = Microsoft.FSharp.Core.OptionModule.Map<Formulas.Formula, Formulas.Formula>(replaceFormula, plot._r);
                        return GraphTypes.Graph2.NewѪPlot(lft, _l, _r);
                    }
            }
        }
        /// <summary>
        /// Any object that is not a Graph2, null included, gives false; otherwise the strongly
        /// typed Equals overload decides.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            Graph2 other = obj as Graph2;
            if (other != null)
            {
                return this.Equals(other);
            }
            return false;
        }

        /// <summary>
        /// Tag-0 case holding a formula and two optional limits. Its public properties Formula,
        /// LeftLimit and RightLimit read the internal fields, and the mapping attributes number
        /// them 0 to 2.
        /// </summary>
        [Serializable, System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class ѪPlot : Graph2
        {
            /// <summary>
            /// Internal, so outside code creates this case through NewѪPlot, which passes the
            /// arguments straight through.
            /// </summary>
            [DebuggerNonUserCode]
            internal ѪPlot(global::Formulas.Formula _f, FSharpOption<global::Formulas.Formula> _l, FSharpOption<global::Formulas.Formula> _r) : base(0)
            {
                this._f = _f;
                this._l = _l;
                this._r = _r;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 0), DebuggerNonUserCode]
            public global::Formulas.Formula Formula
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._f;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 1), DebuggerNonUserCode]
            public FSharpOption<global::Formulas.Formula> LeftLimit
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._l;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 2), DebuggerNonUserCode]
            public FSharpOption<global::Formulas.Formula> RightLimit
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._r;
                }
            }

            /// <summary>
            /// The formula itself; always given, unlike the two limits.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly global::Formulas.Formula _f;

            /// <summary>
            /// None when no left limit is given; Replace then keeps None.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<global::Formulas.Formula> _l;

            /// <summary>
            /// None when no right limit is given; it is the first field folded into this case's
            /// hash.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<global::Formulas.Formula> _r;
        }

        /// <summary>
        /// Tag-1 case with two formulas, two optional limits and an optional colour, exposed in
        /// that order by the properties FirstFormula, SecondFormula, LeftLimit, RightLimit and
        /// gBelowFCol.
        /// </summary>
        [Serializable, System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class ѪBetween : Graph2
        {
            /// <summary>
            /// Stores the five arguments unchanged and sets tag 1.
            /// </summary>
            [DebuggerNonUserCode]
            internal ѪBetween(global::Formulas.Formula _f, global::Formulas.Formula _g, FSharpOption<global::Formulas.Formula> _l, FSharpOption<global::Formulas.Formula> _r, FSharpOption<System.Drawing.Color> _gBelowFCol) : base(1)
            {
                this._f = _f;
                this._g = _g;
                this._l = _l;
                this._r = _r;
                this._gBelowFCol = _gBelowFCol;
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 0), DebuggerNonUserCode]
            public global::Formulas.Formula FirstFormula
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._f;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 1), DebuggerNonUserCode]
            public global::Formulas.Formula SecondFormula
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._g;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 2), DebuggerNonUserCode]
            public FSharpOption<global::Formulas.Formula> LeftLimit
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._l;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 3), DebuggerNonUserCode]
            public FSharpOption<global::Formulas.Formula> RightLimit
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._r;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 4), DebuggerNonUserCode]
            public FSharpOption<System.Drawing.Color> gBelowFCol
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._gBelowFCol;
                }
            }

            /// <summary>
            /// First formula; rewritten by Replace with Formula.replace.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly global::Formulas.Formula _f;

            /// <summary>
            /// Second formula; rewritten the same way as _f.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly global::Formulas.Formula _g;

            /// <summary>
            /// Optional left limit; None stays None under Replace.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<global::Formulas.Formula> _l;

            /// <summary>
            /// Optional right limit, treated the same as _l.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<global::Formulas.Formula> _r;

            /// <summary>
            /// Optional colour; Replace copies it without change and hashing folds it first.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<System.Drawing.Color> _gBelowFCol;
        }

        /// <summary>
        /// Tag-2 case holding a point, a parameter character, initial and final formulas and a fill
        /// flag.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class ѪParametric : Graph2
        {
            /// <summary>
            /// Stores the five arguments unchanged under tag 2.
            /// </summary>
            [DebuggerNonUserCode]
            internal ѪParametric(GraphTypes.Point item1, char _parameter, global::Formulas.Formula _initial, global::Formulas.Formula _final, bool _fill) : base(2)
            {
                this.item1 = item1;
                this._parameter = _parameter;
                this._initial = _initial;
                this._final = _final;
                this._fill = _fill;
            }

            [CompilationMapping(SourceConstructFlags.Field, 2, 0), DebuggerNonUserCode]
            public GraphTypes.Point Item1
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item1;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 2, 1), DebuggerNonUserCode]
            public char parameter
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._parameter;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 2, 2), DebuggerNonUserCode]
            public global::Formulas.Formula initial
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._initial;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 2, 3), DebuggerNonUserCode]
            public global::Formulas.Formula final
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._final;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 2, 4), DebuggerNonUserCode]
            public bool fill
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._fill;
                }
            }

            /// <summary>
            /// The point; Replace rewrites it with MapPointCopy.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly GraphTypes.Point item1;

            /// <summary>
            /// Parameter character; copied by Replace and hashed with char.GetHashCode.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly char _parameter;

            /// <summary>
            /// Initial formula; rewritten by Replace.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Formulas.Formula _initial;

            /// <summary>
            /// Final formula; rewritten by Replace.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Formulas.Formula _final;

            /// <summary>
            /// Fill flag; copied by Replace and folded first into the hash.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly bool _fill;
        }

        /// <summary>
        /// Tag-3 case holding a point, a size and an optional label.
        /// </summary>
        [Serializable, System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class ѪPoint : Graph2
        {
            /// <summary>
            /// Stores the three arguments unchanged under tag 3.
            /// </summary>
            [DebuggerNonUserCode]
            internal ѪPoint(GraphTypes.Point item1, double _size, FSharpOption<Label> _label) : base(3)
            {
                this.item1 = item1;
                this._size = _size;
                this._label = _label;
            }

            [CompilationMapping(SourceConstructFlags.Field, 3, 0), DebuggerNonUserCode]
            public GraphTypes.Point Item1
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item1;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 3, 1), DebuggerNonUserCode]
            public double size
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._size;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 3, 2), DebuggerNonUserCode]
            public FSharpOption<Label> label
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._label;
                }
            }

            /// <summary>
            /// The point; rewritten with MapPointCopy.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly GraphTypes.Point item1;

            /// <summary>
            /// Size; copied by Replace and hashed through the generic helper with the comparer.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly double _size;

            /// <summary>
            /// Optional label; rewritten by a LabelSubstitutor only when present.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<Label> _label;

        }

        /// <summary>
        /// Tag-4 case with two points, two LineEnd values, an optional LineDecoration and an
        /// optional FormulaTerm label, exposed as p1, p2, p1End, p2End, Item5 and label.
        /// </summary>
        [Serializable, System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class ѪLineGeneral : Graph2
        {
            /// <summary>
            /// Stores the six arguments unchanged under tag 4.
            /// </summary>
            [DebuggerNonUserCode]
            internal ѪLineGeneral(GraphTypes.Point _p1, GraphTypes.Point _p2, LineEnd _p1End, LineEnd _p2End, FSharpOption<LineDecoration> item5, FSharpOption<EduTypes.FormulaTerm> _label) : base(4)
            {
                this._p1 = _p1;
                this._p2 = _p2;
                this._p1End = _p1End;
                this._p2End = _p2End;
                this.item5 = item5;
                this._label = _label;
            }

            [CompilationMapping(SourceConstructFlags.Field, 4, 0), DebuggerNonUserCode]
            public GraphTypes.Point p1
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._p1;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 4, 1), DebuggerNonUserCode]
            public GraphTypes.Point p2
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._p2;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 4, 2), DebuggerNonUserCode]
            public LineEnd p1End
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._p1End;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 4, 3), DebuggerNonUserCode]
            public LineEnd p2End
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._p2End;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 4, 4), DebuggerNonUserCode]
            public FSharpOption<LineDecoration> Item5
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item5;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 4, 5), DebuggerNonUserCode]
            public FSharpOption<EduTypes.FormulaTerm> label
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._label;
                }
            }

            /// <summary>
            /// First point; rewritten with MapPointCopy.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly GraphTypes.Point _p1;

            /// <summary>
            /// Second point; rewritten with MapPointCopy.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly GraphTypes.Point _p2;

            /// <summary>
            /// LineEnd for the first point; copied by Replace and hashed as its int value.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly LineEnd _p1End;

            /// <summary>
            /// LineEnd for the second point; treated the same as _p1End.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly LineEnd _p2End;

            /// <summary>
            /// Optional LineDecoration; copied by Replace unchanged.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<LineDecoration> item5;

            /// <summary>
            /// Optional FormulaTerm label; rewritten by an FTReplacer only when present.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<EduTypes.FormulaTerm> _label;
        }

        /// <summary>
        /// Tag-5 case. Its name hides the outer GraphTypes.Shape type inside Graph2, which is why
        /// the field and constructor spell that type out in full.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Shape : Graph2
        {
            /// <summary>
            /// Stores the shape and fill flag unchanged under tag 5.
            /// </summary>
            [DebuggerNonUserCode]
            internal Shape(GraphTypes.Shape item1, bool _fill) : base(5)
            {
                this.item1 = item1;
                this._fill = _fill;
            }

            [CompilationMapping(SourceConstructFlags.Field, 5, 0), DebuggerNonUserCode]
            public GraphTypes.Shape Item1
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item1;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 5, 1), DebuggerNonUserCode]
            public bool fill
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._fill;
                }
            }

            /// <summary>
            /// The outer shape value; rewritten by its own Replace.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly GraphTypes.Shape item1;

            /// <summary>
            /// Fill flag; copied by Replace.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly bool _fill;
        }

        /// <summary>
        /// Tag-6 case with a centre point, two angle formulas, a radius formula and a fill flag,
        /// exposed as Center, θ0, θ1, Radius and fill.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class ArcOrSector : Graph2
        {
            /// <summary>
            /// Stores the five arguments unchanged under tag 6.
            /// </summary>
            [DebuggerNonUserCode]
            internal ArcOrSector(GraphTypes.Point _o, global::Formulas.Formula _θ0, global::Formulas.Formula _θ1, global::Formulas.Formula _r, bool _fill) : base(6)
            {
                this._o = _o;
                this._θ0 = _θ0;
                this._θ1 = _θ1;
                this._r = _r;
                this._fill = _fill;
            }

            [CompilationMapping(SourceConstructFlags.Field, 6, 0), DebuggerNonUserCode]
            public GraphTypes.Point Center
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._o;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 6, 1), DebuggerNonUserCode]
            public global::Formulas.Formula θ0
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._θ0;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 6, 2), DebuggerNonUserCode]
            public global::Formulas.Formula θ1
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._θ1;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 6, 3), DebuggerNonUserCode]
            public global::Formulas.Formula Radius
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._r;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 6, 4), DebuggerNonUserCode]
            public bool fill
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._fill;
                }
            }

            /// <summary>
            /// Centre point; rewritten with MapPointCopy.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly GraphTypes.Point _o;

            /// <summary>
            /// First angle formula; rewritten by Formula.replace.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly global::Formulas.Formula _θ0;

            /// <summary>
            /// Second angle formula; rewritten by Formula.replace.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly global::Formulas.Formula _θ1;

            /// <summary>
            /// Radius formula; rewritten by Formula.replace.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly global::Formulas.Formula _r;

            /// <summary>
            /// Fill flag; copied by Replace.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly bool _fill;
        }

        /// <summary>
        /// Tag-7 case with a Vector2D position, a FormulaTerm text and a size.
        /// </summary>
        [Serializable, System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class ѪLabelAbs : Graph2
        {
            /// <summary>
            /// Stores the three arguments unchanged under tag 7.
            /// </summary>
            [DebuggerNonUserCode]
            internal ѪLabelAbs(GraphTypes.Vector2D item1, EduTypes.FormulaTerm item2, double _size) : base(7)
            {
                this.item1 = item1;
                this.item2 = item2;
                this._size = _size;
            }

            [CompilationMapping(SourceConstructFlags.Field, 7, 0), DebuggerNonUserCode]
            public GraphTypes.Vector2D Item1
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item1;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 7, 1), DebuggerNonUserCode]
            public EduTypes.FormulaTerm Item2
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item2;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 7, 2), DebuggerNonUserCode]
            public double size
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._size;
                }
            }

            /// <summary>
            /// Vector2D position; Replace leaves it as it is.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly GraphTypes.Vector2D item1;

            /// <summary>
            /// Text; rewritten by FormulaTerm.Replace.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly EduTypes.FormulaTerm item2;

            /// <summary>
            /// Size; copied by Replace.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly double _size;
        }

        /// <summary>
        /// Tag-8 case with a Point position, a Label text and a size.
        /// </summary>
        [Serializable, System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class ѪLabelRel : Graph2
        {
            /// <summary>
            /// Stores the three arguments unchanged under tag 8.
            /// </summary>
            [DebuggerNonUserCode]
            internal ѪLabelRel(GraphTypes.Point item1, Label item2, double _size) : base(8)
            {
                this.item1 = item1;
                this.item2 = item2;
                this._size = _size;
            }

            [CompilationMapping(SourceConstructFlags.Field, 8, 0), DebuggerNonUserCode]
            public GraphTypes.Point Item1
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item1;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 8, 1), DebuggerNonUserCode]
            public Label Item2
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item2;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 8, 2), DebuggerNonUserCode]
            public double size
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._size;
                }
            }

            /// <summary>
            /// Point position; rewritten by Point.Replace rather than MapPointCopy.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly GraphTypes.Point item1;

            /// <summary>
            /// Label text; rewritten by Label.Replace.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Label item2;

            /// <summary>
            /// Size; copied by Replace.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly double _size;
        }

        /// <summary>
        /// Tag-9 case holding one Formulas.Equation, the simplest formula-bearing case.
        /// </summary>
        [Serializable, System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Contour : Graph2
        {
            /// <summary>
            /// Stores the equation unchanged under tag 9.
            /// </summary>
            [DebuggerNonUserCode]
            internal Contour(global::Formulas.Equation item) : base(9)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 9, 0), DebuggerNonUserCode]
            public global::Formulas.Equation Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item;
                }
            }

            /// <summary>
            /// The equation; rewritten by Substitution.Equation.replace.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly global::Formulas.Equation item;
        }

        /// <summary>
        /// Tag-10 case with a variable character, four formulas, a bool and an optional colour.
        /// </summary>
        [Serializable, System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class ѪBars : Graph2
        {
            /// <summary>
            /// Stores the seven arguments unchanged under tag 10.
            /// </summary>
            [DebuggerNonUserCode]
            internal ѪBars(char _varname, global::Formulas.Formula _height, global::Formulas.Formula _nBars, global::Formulas.Formula _left, global::Formulas.Formula _width, bool _fat, FSharpOption<System.Drawing.Color> _fill) : base(10)
            {
                this._varname = _varname;
                this._height = _height;
                this._nBars = _nBars;
                this._left = _left;
                this._width = _width;
                this._fat = _fat;
                this._fill = _fill;
            }

            [CompilationMapping(SourceConstructFlags.Field, 10, 0), DebuggerNonUserCode]
            public char varname
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._varname;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 10, 1), DebuggerNonUserCode]
            public global::Formulas.Formula height
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._height;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 10, 2), DebuggerNonUserCode]
            public global::Formulas.Formula nBars
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._nBars;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 10, 3), DebuggerNonUserCode]
            public global::Formulas.Formula left
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._left;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 10, 4), DebuggerNonUserCode]
            public global::Formulas.Formula width
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._width;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 10, 5), DebuggerNonUserCode]
            public bool fat
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._fat;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 10, 6), DebuggerNonUserCode]
            public FSharpOption<System.Drawing.Color> fill
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._fill;
                }
            }

            /// <summary>
            /// Variable character; copied by Replace.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly char _varname;

            /// <summary>
            /// Height formula; rewritten by Replace.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly global::Formulas.Formula _height;

            /// <summary>
            /// Count formula; rewritten by Replace.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly global::Formulas.Formula _nBars;

            /// <summary>
            /// Left formula; rewritten by Replace.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly global::Formulas.Formula _left;

            /// <summary>
            /// Width formula; rewritten by Replace.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly global::Formulas.Formula _width;

            /// <summary>
            /// Boolean flag; copied by Replace.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly bool _fat;

            /// <summary>
            /// Optional colour; copied by Replace and folded first into the hash.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<System.Drawing.Color> _fill;
        }

        /// <summary>
        /// Tag-11 case with univariate data, an optional colour and a probability-scale flag.
        /// </summary>
        [Serializable, System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class DiscreteHistogram : Graph2
        {
            /// <summary>
            /// Stores the three arguments unchanged under tag 11.
            /// </summary>
            [DebuggerNonUserCode]
            internal DiscreteHistogram(global::Formulas.UnivariateDataF _data, FSharpOption<System.Drawing.Color> _fill, bool _probabilityScale) : base(11)
            {
                this._data = _data;
                this._fill = _fill;
                this._probabilityScale = _probabilityScale;
            }

            [CompilationMapping(SourceConstructFlags.Field, 11, 0), DebuggerNonUserCode]
            public global::Formulas.UnivariateDataF data
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._data;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 11, 1), DebuggerNonUserCode]
            public FSharpOption<System.Drawing.Color> fill
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._fill;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 11, 2), DebuggerNonUserCode]
            public bool probabilityScale
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._probabilityScale;
                }
            }

            /// <summary>
            /// Data; rewritten by StatisticalFormula.replaceDataF.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly global::Formulas.UnivariateDataF _data;

            /// <summary>
            /// Optional colour; copied by Replace.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<System.Drawing.Color> _fill;

            /// <summary>
            /// Scale flag; copied by Replace.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly bool _probabilityScale;
        }

        /// <summary>
        /// Tag-12 case; the tag-11 fields plus a HistogramDividers value.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class ContinuousHistogram : Graph2
        {
            /// <summary>
            /// Stores the four arguments unchanged under tag 12.
            /// </summary>
            [DebuggerNonUserCode]
            internal ContinuousHistogram(global::Formulas.UnivariateDataF _data, GraphTypes.HistogramDividers _dividers, FSharpOption<System.Drawing.Color> _fill, bool _probabilityScale) : base(12)
            {
                this._data = _data;
                this._dividers = _dividers;
                this._fill = _fill;
                this._probabilityScale = _probabilityScale;
            }

            [CompilationMapping(SourceConstructFlags.Field, 12, 0), DebuggerNonUserCode]
            public global::Formulas.UnivariateDataF data
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._data;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 12, 1), DebuggerNonUserCode]
            public GraphTypes.HistogramDividers dividers
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._dividers;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 12, 2), DebuggerNonUserCode]
            public FSharpOption<System.Drawing.Color> fill
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._fill;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 12, 3), DebuggerNonUserCode]
            public bool probabilityScale
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._probabilityScale;
                }
            }

            /// <summary>
            /// Data; rewritten by StatisticalFormula.replaceDataF.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly global::Formulas.UnivariateDataF _data;

            /// <summary>
            /// Dividers; rewritten by their own Replace.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly GraphTypes.HistogramDividers _dividers;

            /// <summary>
            /// Optional colour; copied by Replace.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<System.Drawing.Color> _fill;

            /// <summary>
            /// Scale flag; copied by Replace.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly bool _probabilityScale;
        }

        /// <summary>
        /// Tag-13 case with two numeric immutable arrays. Replace returns this instance unchanged.
        /// </summary>
        [Serializable, System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class ContinuousDataBars : Graph2
        {
            /// <summary>
            /// Stores both arrays under tag 13 with no check on their lengths.
            /// </summary>
            [DebuggerNonUserCode]
            internal ContinuousDataBars(ImmutableArray<double> _numbersOfObbservations, ImmutableArray<double> _dividers) : base(13)
            {
                this._numbersOfObbservations = _numbersOfObbservations;
                this._dividers = _dividers;
            }

            [CompilationMapping(SourceConstructFlags.Field, 13, 0), DebuggerNonUserCode]
            public ImmutableArray<double> numbersOfObbservations
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._numbersOfObbservations;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 13, 1), DebuggerNonUserCode]
            public ImmutableArray<double> dividers
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._dividers;
                }
            }

            /// <summary>
            /// First numeric array, exposed as numbersOfObbservations.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly ImmutableArray<double> _numbersOfObbservations;

            /// <summary>
            /// Second numeric array, exposed as dividers; hashed before the first.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly ImmutableArray<double> _dividers;
        }

        /// <summary>
        /// Tag-14 case with an array of (double, double) tuples and a width. Replace returns this
        /// instance unchanged.
        /// </summary>
        [Serializable, System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class FixedBars : Graph2
        {
            /// <summary>
            /// Stores the array reference and width under tag 14.
            /// </summary>
            [DebuggerNonUserCode]
            internal FixedBars(Tuple<double, double>[] _valuesAndHeights, double _width) : base(14)
            {
                this._valuesAndHeights = _valuesAndHeights;
                this._width = _width;
            }

            [CompilationMapping(SourceConstructFlags.Field, 14, 0), DebuggerNonUserCode]
            public Tuple<double, double>[] valuesAndHeights
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._valuesAndHeights;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 14, 1), DebuggerNonUserCode]
            public double width
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._width;
                }
            }

            /// <summary>
            /// Array of tuples; the property returns this same array reference.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Tuple<double, double>[] _valuesAndHeights;

            /// <summary>
            /// Width; hashed first through the generic helper.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly double _width;
        }

        /// <summary>
        /// Tag-15 case with an immutable array of (double, double) points, a lines flag and a size.
        /// Replace returns this instance unchanged.
        /// </summary>
        [Serializable, System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class ѪDataXY : Graph2
        {
            /// <summary>
            /// Stores the three arguments unchanged under tag 15.
            /// </summary>
            [DebuggerNonUserCode]
            internal ѪDataXY(ImmutableArray<Tuple<double, double>> _xy, bool _lines, double _size) : base(15)
            {
                this._xy = _xy;
                this._lines = _lines;
                this._size = _size;
            }

            [CompilationMapping(SourceConstructFlags.Field, 15, 0), DebuggerNonUserCode]
            public ImmutableArray<Tuple<double, double>> xy
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._xy;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 15, 1), DebuggerNonUserCode]
            public bool lines
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._lines;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 15, 2), DebuggerNonUserCode]
            public double size
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._size;
                }
            }

            /// <summary>
            /// Point tuples; hashed last.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly ImmutableArray<Tuple<double, double>> _xy;

            /// <summary>
            /// Lines flag; hashed with bool.GetHashCode.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly bool _lines;

            /// <summary>
            /// Size; hashed first.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly double _size;
        }

        /// <summary>
        /// Tag-16 case wrapping one DraggablePoint.
        /// </summary>
        [Serializable, System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class DraggablePointGeneral : Graph2
        {
            /// <summary>
            /// Stores the DraggablePoint under tag 16.
            /// </summary>
            [DebuggerNonUserCode]
            internal DraggablePointGeneral(DraggablePoint item) : base(16)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 16, 0), DebuggerNonUserCode]
            public DraggablePoint Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item;
                }
            }

            /// <summary>
            /// The DraggablePoint; rewritten by its own Replace.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly DraggablePoint item;
        }

        /// <summary>
        /// Tag-17 case with a DraggablePoint, a toggle character and an initial flag.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class OpenClosedDraggable : Graph2
        {
            /// <summary>
            /// Stores the three arguments unchanged under tag 17.
            /// </summary>
            [DebuggerNonUserCode]
            internal OpenClosedDraggable(DraggablePoint item1, char _toggleVar, bool _initClosed) : base(17)
            {
                this.item1 = item1;
                this._toggleVar = _toggleVar;
                this._initClosed = _initClosed;
            }

            [CompilationMapping(SourceConstructFlags.Field, 17, 0), DebuggerNonUserCode]
            public DraggablePoint Item1
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item1;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 17, 1), DebuggerNonUserCode]
            public char toggleVar
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._toggleVar;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 17, 2), DebuggerNonUserCode]
            public bool initClosed
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._initClosed;
                }
            }

            /// <summary>
            /// The DraggablePoint; rewritten by its own Replace.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly DraggablePoint item1;

            /// <summary>
            /// Toggle character; copied by Replace.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly char _toggleVar;

            /// <summary>
            /// Initial flag; copied by Replace and hashed first.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly bool _initClosed;
        }

        /// <summary>
        /// Tag-18 case with a variable character, an initial flag and a Statement region.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class ClickToToggle : Graph2
        {
            /// <summary>
            /// Stores the three arguments unchanged under tag 18.
            /// </summary>
            [DebuggerNonUserCode]
            internal ClickToToggle(char _var, bool _init, Formulas.Statement _region) : base(18)
            {
                this._var = _var;
                this._init = _init;
                this._region = _region;
            }

            [CompilationMapping(SourceConstructFlags.Field, 18, 0), DebuggerNonUserCode]
            public char var
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._var;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 18, 1), DebuggerNonUserCode]
            public bool init
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._init;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 18, 2), DebuggerNonUserCode]
            public Formulas.Statement region
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._region;
                }
            }

            /// <summary>
            /// Variable character; copied by Replace.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly char _var;

            /// <summary>
            /// Initial flag; copied by Replace.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly bool _init;

            /// <summary>
            /// Region statement; rewritten by Substitution.Statement.replace.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Formulas.Statement _region;
        }

        /// <summary>
        /// Tag-19 case; like the tag-18 case, but its region is a GraphTypes.Shape.
        /// </summary>
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class ClickToToggleShape : Graph2
        {
            /// <summary>
            /// Stores the three arguments unchanged under tag 19.
            /// </summary>
            [DebuggerNonUserCode]
            internal ClickToToggleShape(char _var, bool _init, GraphTypes.Shape item3) : base(19)
            {
                this._var = _var;
                this._init = _init;
                this.item3 = item3;
            }

            [CompilationMapping(SourceConstructFlags.Field, 19, 0), DebuggerNonUserCode]
            public char var
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._var;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 19, 1), DebuggerNonUserCode]
            public bool init
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._init;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 19, 2), DebuggerNonUserCode]
            public GraphTypes.Shape Item3
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item3;
                }
            }

            /// <summary>
            /// Variable character; copied by Replace.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly char _var;

            /// <summary>
            /// Initial flag; copied by Replace.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly bool _init;

            /// <summary>
            /// Shape region; rewritten by Shape.Replace.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly GraphTypes.Shape item3;
        }

        /// <summary>
        /// Tag-20 case with three points, a radius formula and an optional label, exposed as
        /// FirstPoint, Vertex, SecondPoint, radius and label.
        /// </summary>
        [Serializable, System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class ѪAngle : Graph2
        {
            /// <summary>
            /// Stores the five arguments unchanged under tag 20.
            /// </summary>
            [DebuggerNonUserCode]
            internal ѪAngle(GraphTypes.Point p, GraphTypes.Point o, GraphTypes.Point q, global::Formulas.Formula _radius, FSharpOption<EduTypes.FormulaTerm> _label) : base(20)
            {
                this.p = p;
                this.o = o;
                this.q = q;
                this._radius = _radius;
                this._label = _label;
            }

            [CompilationMapping(SourceConstructFlags.Field, 20, 0), DebuggerNonUserCode]
            public GraphTypes.Point FirstPoint
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.p;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 20, 1), DebuggerNonUserCode]
            public GraphTypes.Point Vertex
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.o;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 20, 2), DebuggerNonUserCode]
            public GraphTypes.Point SecondPoint
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.q;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 20, 3), DebuggerNonUserCode]
            public global::Formulas.Formula radius
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._radius;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 20, 4), DebuggerNonUserCode]
            public FSharpOption<EduTypes.FormulaTerm> label
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._label;
                }
            }

            /// <summary>
            /// Point exposed as FirstPoint; rewritten with MapPointCopy.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly GraphTypes.Point p;

            /// <summary>
            /// Point exposed as Vertex; rewritten with MapPointCopy.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly GraphTypes.Point o;

            /// <summary>
            /// Point exposed as SecondPoint; rewritten with MapPointCopy.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly GraphTypes.Point q;

            /// <summary>
            /// Radius formula; rewritten by Formula.replace.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly global::Formulas.Formula _radius;

            /// <summary>
            /// Optional label; rewritten through FTSubstitutorAlt only when present.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpOption<EduTypes.FormulaTerm> _label;
        }

        /// <summary>
        /// Tag-21 case with two points and a length formula, exposed as Origin, Target and length.
        /// </summary>
        [Serializable, System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class RightAngle : Graph2
        {
            /// <summary>
            /// Stores the three arguments unchanged under tag 21.
            /// </summary>
            [DebuggerNonUserCode]
            internal RightAngle(GraphTypes.Point o, GraphTypes.Point p, Formulas.Formula _length) : base(21)
            {
                this.o = o;
                this.p = p;
                this._length = _length;
            }

            [CompilationMapping(SourceConstructFlags.Field, 21, 0), DebuggerNonUserCode]
            public GraphTypes.Point Origin
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.o;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 21, 1), DebuggerNonUserCode]
            public GraphTypes.Point Target
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.p;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 21, 2), DebuggerNonUserCode]
            public global::Formulas.Formula length
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._length;
                }
            }

            /// <summary>
            /// Point exposed as Origin; rewritten with MapPointCopy.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly GraphTypes.Point o;

            /// <summary>
            /// Point exposed as Target; rewritten with MapPointCopy.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly GraphTypes.Point p;

            /// <summary>
            /// Length formula; rewritten by Formula.replace.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Formulas.Formula _length;
        }

        /// <summary>
        /// Tag-22 case: a loop variable, three formulas and a nested body graph.
        /// </summary>
        [Serializable, System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class ForFromTo : Graph2
        {
            /// <summary>
            /// Stores the five arguments unchanged under tag 22.
            /// </summary>
            [DebuggerNonUserCode]
            internal ForFromTo(char _var, global::Formulas.Formula _from, global::Formulas.Formula _step, global::Formulas.Formula _goesTo, Graph2 item5) : base(22)
            {
                this._var = _var;
                this._from = _from;
                this._step = _step;
                this._goesTo = _goesTo;
                this.item5 = item5;
            }

            [CompilationMapping(SourceConstructFlags.Field, 22, 0), DebuggerNonUserCode]
            public char var
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._var;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 22, 1), DebuggerNonUserCode]
            public global::Formulas.Formula from
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._from;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 22, 2), DebuggerNonUserCode]
            public global::Formulas.Formula step
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._step;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 22, 3), DebuggerNonUserCode]
            public global::Formulas.Formula goesTo
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._goesTo;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 22, 4), DebuggerNonUserCode]
            public Graph2 Item5
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item5;
                }
            }

            /// <summary>
            /// Loop variable; copied by Replace and used to build the filter for the body's
            /// substitutions.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly char _var;

            /// <summary>
            /// From formula; rewritten with the full substitutions.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly global::Formulas.Formula _from;

            /// <summary>
            /// Step formula; rewritten with the full substitutions.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly global::Formulas.Formula _step;

            /// <summary>
            /// GoesTo formula; rewritten with the full substitutions.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly global::Formulas.Formula _goesTo;

            /// <summary>
            /// Body graph; rewritten with the filtered substitutions and hashed recursively.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly GraphTypes.Graph2 item5;
        }

        /// <summary>
        /// Tag-23 case: a loop variable, a count formula and a nested body graph.
        /// </summary>
        [Serializable, System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class For : Graph2
        {
            /// <summary>
            /// Stores the three arguments unchanged under tag 23.
            /// </summary>
            [DebuggerNonUserCode]
            internal For(char _var, global::Formulas.Formula _n, GraphTypes.Graph2 item3) : base(23)
            {
                this._var = _var;
                this._n = _n;
                this.item3 = item3;
            }

            [CompilationMapping(SourceConstructFlags.Field, 23, 0), DebuggerNonUserCode]
            public char var
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._var;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 23, 1), DebuggerNonUserCode]
            public global::Formulas.Formula n
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._n;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 23, 2), DebuggerNonUserCode]
            public GraphTypes.Graph2 Item3
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item3;
                }
            }

            /// <summary>
            /// Loop variable; copied by Replace and used to build a VariableFilter.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly char _var;

            /// <summary>
            /// Count formula; rewritten with the full substitutions.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Formulas.Formula _n;

            /// <summary>
            /// Body graph; rewritten with the filtered substitutions.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly GraphTypes.Graph2 item3;
        }

        /// <summary>
        /// Tag-24 case grouping an F# list of child graphs.
        /// </summary>
        [Serializable, System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Seq : Graph2
        {
            /// <summary>
            /// Stores the list under tag 24.
            /// </summary>
            [DebuggerNonUserCode]
            internal Seq(FSharpList<GraphTypes.Graph2> item) : base(24)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 24, 0), DebuggerNonUserCode]
            public FSharpList<GraphTypes.Graph2> Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item;
                }
            }

            /// <summary>
            /// Child graphs; Replace maps them in order and hashing covers the whole list.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpList<GraphTypes.Graph2> item;
        }

        /// <summary>
        /// Tag-25 case with a list of condition and graph pairs and an else graph.
        /// </summary>
        [Serializable, System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Conditional : Graph2
        {
            /// <summary>
            /// Stores the pair list and else graph under tag 25.
            /// </summary>
            [DebuggerNonUserCode]
            internal Conditional(Microsoft.FSharp.Collections.FSharpList<Tuple<Formulas.Statement, GraphTypes.Graph2>> item1, GraphTypes.Graph2 _elseG) : base(25)
            {
                this.item1 = item1;
                this._elseG = _elseG;
            }

            [CompilationMapping(SourceConstructFlags.Field, 25, 0), DebuggerNonUserCode]
            public Microsoft.FSharp.Collections.FSharpList<Tuple<Formulas.Statement, GraphTypes.Graph2>> Item1
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item1;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 25, 1), DebuggerNonUserCode]
            public GraphTypes.Graph2 elseG
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._elseG;
                }
            }

            /// <summary>
            /// Condition and graph pairs; each pair is rewritten by a StatementGraphSubstitutor.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpList<Tuple<Formulas.Statement, Graph2>> item1;

            /// <summary>
            /// Else graph; rewritten by a recursive Replace call.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly GraphTypes.Graph2 _elseG;
        }

        /// <summary>
        /// Tag-26 case with a list of formula and colour slices, an origin and a radius.
        /// </summary>
        [Serializable, System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class PieChart : Graph2
        {
            /// <summary>
            /// Stores the three arguments unchanged under tag 26.
            /// </summary>
            [DebuggerNonUserCode]
            internal PieChart(Microsoft.FSharp.Collections.FSharpList<Tuple<Formulas.Formula, System.Drawing.Color>> item1, GraphTypes.Point _origin, global::Formulas.Formula _radius) : base(26)
            {
                this.item1 = item1;
                this._origin = _origin;
                this._radius = _radius;
            }

            [CompilationMapping(SourceConstructFlags.Field, 26, 0), DebuggerNonUserCode]
            public Microsoft.FSharp.Collections.FSharpList<Tuple<Formulas.Formula, System.Drawing.Color>> Item1
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item1;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 26, 1), DebuggerNonUserCode]
            public GraphTypes.Point origin
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._origin;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 26, 2), DebuggerNonUserCode]
            public global::Formulas.Formula radius
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._radius;
                }
            }

            /// <summary>
            /// Slices; each formula is rewritten and its colour comes from the
            /// FormulaColorSubstitutor.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpList<Tuple<Formulas.Formula, System.Drawing.Color>> item1;

            /// <summary>
            /// Origin point; rewritten with MapPointCopy.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly GraphTypes.Point _origin;

            /// <summary>
            /// Radius formula; rewritten by Formula.replace.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly global::Formulas.Formula _radius;
        }

        /// <summary>
        /// Tag-27 case pairing a Transformation with the graph it acts on.
        /// </summary>
        [Serializable, System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Transform : Graph2
        {
            /// <summary>
            /// Stores the transformation and inner graph under tag 27.
            /// </summary>
            [DebuggerNonUserCode]
            internal Transform(GraphTypes.Transformation item1, GraphTypes.Graph2 item2) : base(27)
            {
                this.item1 = item1;
                this.item2 = item2;
            }

            [CompilationMapping(SourceConstructFlags.Field, 27, 0), DebuggerNonUserCode]
            public GraphTypes.Transformation Item1
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item1;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 27, 1), DebuggerNonUserCode]
            public GraphTypes.Graph2 Item2
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item2;
                }
            }

            /// <summary>
            /// Transformation; rewritten by its own Replace.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly GraphTypes.Transformation item1;

            /// <summary>
            /// Inner graph; rewritten recursively and hashed before the transformation.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly GraphTypes.Graph2 item2;
        }

        /// <summary>
        /// Tag-28 case holding an F# list of points.
        /// </summary>
        [Serializable, System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Segments : Graph2
        {
            /// <summary>
            /// Stores the point list under tag 28.
            /// </summary>
            [DebuggerNonUserCode]
            internal Segments(FSharpList<GraphTypes.Point> item) : base(28)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 28, 0), DebuggerNonUserCode]
            public FSharpList<GraphTypes.Point> Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item;
                }
            }

            /// <summary>
            /// Points; Replace maps each one through mapPoint, keeping the list order.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly FSharpList<GraphTypes.Point> item;
        }
    }
}
