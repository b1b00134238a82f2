/*
 * Turns a declarative graph description into immutable arrays of render-ready FastGraph entries,
 * each paired with a style override. getFastGraphs matches on each graph case and builds
 * machine-evaluable points, calculations and labels. It uses graphBounds for the default x
 * variable and plot limits, and obscureChar as a hidden sweep parameter for angle arcs. Composite
 * cases (loops, conditionals, sequences, transforms) call getFastGraphs recursively and wrap the
 * inner entries. The substitution source igs is threaded into every updating label and condition.
 * AppearingAt separately reports which of the nMgs stored entries are shown at a given step.
 */
using System;
using System.Collections.Immutable;
using System.Drawing;
using EduTypes;
using FSUtils;
using Formulas;
using GraphRendering;
using GraphTypes;
using FT = EduTypes.FormulaTerm;
using G = GraphTypes.Graph2;
using P = GraphTypes.Point;
using V2D = GraphTypes.Vector2D;
using Mathematics.Results;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using SkiaSharp;
using Evaluation = Mathematics.SymbolicAlgebra.Evaluation;
using MCalc = MachineCalc.MachineCalc;

namespace ViewModel.FastGraphs
{
    using GraphEntry = System.Tuple<FastGraph, GraphStyleOverride>;

    public partial class MachineGraph
    {
        /// <summary>
        /// Plot region and axis variable names; Between, Plot and Contour read XVar, YVar, XMin and
        /// XMax from it.
        /// </summary>
        internal BoundingBox graphBounds;
        /// <summary>
        /// Static, so one value is shared by every MachineGraph instance rather than held per
        /// graph.
        /// </summary>
        internal static double externalXTextHeightConstant;
        internal static double externalYTextWidthConstant;
        internal double graphDrawableWidth;
        internal double graphDrawableHeight;
        internal double externalXTextHeight;
        internal double externalYTextWidth;
        internal double totalWidth;
        internal double totalHeight;
        /// <summary>
        /// Character used as the free sweep parameter of the angle arc built in getFastGraphs, so
        /// it does not clash with user variables.
        /// </summary>
        internal char obscureChar;
        /// <summary>
        /// Built entries: each holds the fast graph, its native properties and its appearance data.
        /// </summary>
        internal ImmutableArray<Tuple<FastGraph, NativeGProperties, GAppear>> graphics;
        /// <summary>
        /// Upper bound for AppearingAt: indices 0 to nMgs-1 are the ones tested.
        /// </summary>
        internal int nMgs;
        internal ImmutableArray<GAppear> appearing;
        internal CalcBB boundsCalculator;
        internal FSharpOption<FT> optionalTemplate;
        /// <summary>
        /// Static counter shared across all instances.
        /// </summary>
        internal static int creationCount;

        public double TotalHeight
        {
            get { return totalHeight; }
        }

        public double TotalWidth
        {
            get { return totalWidth; }
        }

        /// <summary>
        /// Builds the inclusive range 0..nMgs-1 (nMgs = 3 gives [0; 1; 2]; nMgs = 0 gives an empty
        /// list). It keeps only the indices that IsShownAtIndex accepts for step n, in ascending
        /// order.
        /// </summary>
        public FSharpList<int> AppearingAt(int n)
        {
            var indices = SeqModule.ToList(Operators.OperatorIntrinsics.RangeInt32(0, 1, nMgs - 1));
            return ListModule.Filter(new FastGraphHelpers.IsShownAtIndex(this, n), indices);
        }

        /// <summary>
        /// Recursive translator from one Graph2 case to its FastGraph entries. One source graph may
        /// expand to zero, one or several entries. Nested graphs receive igs, or a wrapped copy of
        /// it, so their labels and conditions resolve the same variables.
        /// </summary>
        internal ImmutableArray<GraphEntry> getFastGraphs(G g, MutableVarHolder.IGetSubs igs)
        {
            switch (g)
            {
                // Up to two shaded Between entries are built over the x variable. Each missing
                // LeftLimit or RightLimit falls back to graphBounds.XMin or XMax through
                // DefaultArg.
                case G.ѪBetween between:
                {
                    var upper = between.FirstFormula;
                    var lower = between.SecondFormula;
                    var builder = ImmutableArray.CreateBuilder<GraphEntry>();
                    builder.Add(Tuple.Create(
                        FastGraph.NewBetween(
                            new MachinePoint(new P(Formula.NewVar(graphBounds.XVar), upper), FSharpOption<char>.Some(graphBounds.XVar)),
                            new MachinePoint(new P(Formula.NewVar(graphBounds.XVar), upper - lower), FSharpOption<char>.Some(graphBounds.XVar)),
                            new MCalc(Operators.DefaultArg(between.LeftLimit, graphBounds.XMin), FSharpOption<char>.None, FSharpOption<char>.None),
                            new MCalc(Operators.DefaultArg(between.RightLimit, graphBounds.XMax), FSharpOption<char>.None, FSharpOption<char>.None)),
                        GraphStyleOverride.Empty));
                    // A second region, with points built from upper + lower and upper, is added
                    // only when a below colour is given. Its colour is applied through a style
                    // override; line style and weight stay unset.
                    if (between.gBelowFCol != null)
                    {
                        var belowColour = between.gBelowFCol.Value;
                        builder.Add(Tuple.Create(
                            FastGraph.NewBetween(
                                new MachinePoint(new P(Formula.NewVar(graphBounds.XVar), upper + lower), FSharpOption<char>.Some(graphBounds.XVar)),
                                new MachinePoint(new P(Formula.NewVar(graphBounds.XVar), upper), FSharpOption<char>.Some(graphBounds.XVar)),
                                new MCalc(Operators.DefaultArg(between.LeftLimit, graphBounds.XMin), FSharpOption<char>.None, FSharpOption<char>.None),
                                new MCalc(Operators.DefaultArg(between.RightLimit, graphBounds.XMax), FSharpOption<char>.None, FSharpOption<char>.None)),
                            GraphStyleOverride.FromGStyle(new GStyle(FSharpOption<Color>.Some(belowColour), FSharpOption<LineStyle>.None, FSharpOption<LineWeight>.None))));
                    }
                    return builder.ToImmutable();
                }
                // The curve is flagged continuous or smooth only when both coordinate formulas are
                // definitely so. One uncertain coordinate clears the flag.
                case G.ѪParametric parametric:
                {
                    var parameter = parametric.parameter;
                    var point = parametric.Item1;
                    var mp = new MachinePoint(point, FSharpOption<char>.Some(parameter));
                    var mx = new MCalc(parametric.initial, FSharpOption<char>.None, FSharpOption<char>.None);
                    var my = new MCalc(parametric.final, FSharpOption<char>.None, FSharpOption<char>.None);
                    var continuous = point.X.IsDefContinuous && point.Y.IsDefContinuous;
                    var smooth = point.X.IsDefSmooth && point.Y.IsDefSmooth;
                    var fg = FastGraph.NewParametric(mp, mx, my, continuous, smooth, parametric.fill, false, parameter);
                    var gp = GraphStyleOverride.Empty;
                    return ImmutableArray.Create(Tuple.Create(fg, gp));
                }
                // The bar height formula is evaluated in the bar variable. The optional
                // System.Drawing fill colour is mapped to SkiaSharp, and None stays None.
                case G.ѪBars bars:
                {
                    var barFill = OptionModule.Map<Color, SKColor>(FastGraphHelpers.ColorToSkColor.Instance, bars.fill);
                    var fg = FastGraph.NewBars(
                        new MCalc(bars.height, FSharpOption<char>.Some(bars.varname), FSharpOption<char>.None),
                        new MCalc(bars.nBars, FSharpOption<char>.None, FSharpOption<char>.None),
                        new MCalc(bars.left, FSharpOption<char>.None, FSharpOption<char>.None),
                        new MCalc(bars.width, FSharpOption<char>.None, FSharpOption<char>.None),
                        bars.fat,
                        barFill);
                    var gp = GraphStyleOverride.Empty;
                    return ImmutableArray.Create(Tuple.Create(fg, gp));
                }
                // Emits the point itself, plus an optional label anchored to the same point.
                case G.ѪPoint pointGraph:
                {
                    var size = pointGraph.size;
                    var p = pointGraph.Item1;
                    var b = ImmutableArray.CreateBuilder<GraphEntry>();
                    var fgp = FastGraph.NewPoint(new MachinePoint(p, FSharpOption<char>.None), size);
                    var gpp = GraphStyleOverride.Empty;
                    b.Add(Tuple.Create(fgp, gpp));
                    if (pointGraph.label != null)
                    {
                        var l = pointGraph.label.Value;
                        // The label is pushed out by the marker size plus 2.0. For a size-5 point,
                        // that adds 7 to the label's own offset in the chosen direction.
                        var placement = FGLabelFixedRelPosition.FromLPosWithAddOffset(l.LPos, size + 2.0);
                        var lp = placement.Item1;
                        var addVec = placement.Item2;
                        var labelPos = FGLabelPosition.NewRelative(new MachinePoint(p, FSharpOption<char>.None), FGLabelRelPosition.NewFixed(lp), l.Offset + addVec);
                        var fgt = FastGraph.NewLabel(labelPos, new UpdatingFT(l.FT, igs), 25.0f);
                        var gpt = GraphStyleOverride.Empty;
                        b.Add(Tuple.Create(fgt, gpt));
                    }
                    return b.ToImmutable();
                }
                // Initial drag coordinates are evaluated to floats once, here. Each MutableFloat
                // carries its drag variable and its drag-with setting.
                case G.DraggablePointGeneral draggable:
                {
                    var dp = draggable.Item;
                    var b = ImmutableArray.CreateBuilder<GraphEntry>();
                    var initMFloatX = new MutableFloat(Evaluation.Formula.toFl(dp.Init.X), dp.DragOptions.xVar, dp.XDragWith);
                    var initMFloatY = new MutableFloat(Evaluation.Formula.toFl(dp.Init.Y), dp.DragOptions.yVar, dp.YDragWith);
                    var fgDragP = FastGraph.NewDraggablePoint(initMFloatX, initMFloatY, MachineDragOptions.FromDragOptions.Invoke(dp.DragOptions));
                    var gpDragP = GraphStyleOverride.Empty;
                    b.Add(Tuple.Create(fgDragP, gpDragP));
                    // The label is anchored at the point's XY formulas rather than at the initial
                    // values. It has zero extra offset and is placed away from the point.
                    if (dp.Label != null)
                    {
                        var l = dp.Label.Value;
                        var xy = dp.XYFormulas;
                        var labelPos = FGLabelPosition.NewRelative(
                            new MachinePoint(new P(xy.Item1, xy.Item2), FSharpOption<char>.None),
                            FGLabelRelPosition.NewFixed(FGLabelFixedRelPosition.AwayFromPoint),
                            new V2D(0.0, 0.0));
                        var fg = FastGraph.NewLabel(labelPos, new UpdatingFT(l, igs), 25.0f);
                        b.Add(Tuple.Create(fg, GraphStyleOverride.Empty));
                    }
                    return b.ToImmutable();
                }
                // The boolean start state is stored numerically: true becomes 1.0 and false
                // becomes 0.0.
                case G.ClickToToggle toggle:
                {
                    var fg = FastGraph.NewClickToToggle(toggle.@var, toggle.init ? 1.0 : 0.0, new UpdatingCondition(toggle.region, igs));
                    var gp = GraphStyleOverride.Empty;
                    return ImmutableArray.Create(Tuple.Create(fg, gp));
                }
                // Two entries: a clickable outline that flips the variable, and a filled copy of
                // the same shape.
                case G.ClickToToggleShape toggleShape:
                {
                    var toggleVar = toggleShape.@var;
                    var shape = toggleShape.Item3;
                    var toggleEntry = Tuple.Create(
                        FastGraph.NewClickToToggleShape(toggleVar, toggleShape.init ? 1.0 : 0.0, FastShape.FromShape(shape), false),
                        GraphStyleOverride.Empty);
                    // A threshold of 1/2 separates the two stored states 0.0 and 1.0. The filled
                    // copy therefore appears only while the toggle is on.
                    var whenOn = Statement.NewRel(Relation.Greater, Formula.NewVar(toggleVar), NumericLiteralZ.FromOne() / 2);
                    var filledEntry = Tuple.Create(
                        FastGraph.NewConditional(new UpdatingCondition(whenOn, igs), FastGraph.NewShape(FastShape.FromShape(shape), true)),
                        GraphStyleOverride.Empty);
                    return ImmutableArray.Create(toggleEntry, filledEntry);
                }
                // Four entries built around a size-10 point at the drag position: the draggable
                // point, a click-to-toggle region, a filled copy shown while closed, and an
                // outline that is always present.
                case G.OpenClosedDraggable openClosed:
                {
                    var toggleVar = openClosed.toggleVar;
                    var dp = openClosed.Item1;
                    var xy = dp.XYFormulas;
                    var shape = Shape.NewPoint(new P(xy.Item1, xy.Item2), 10.0);
                    var initMFloatX = new MutableFloat(Evaluation.Formula.toFl(dp.Init.X), dp.DragOptions.xVar, dp.XDragWith);
                    var initMFloatY = new MutableFloat(Evaluation.Formula.toFl(dp.Init.Y), dp.DragOptions.yVar, dp.YDragWith);
                    // The draggable point gets a transparent colour override, so its own marker is
                    // not visible; the shape entries below provide the visible marker.
                    var dragEntry = Tuple.Create(
                        FastGraph.NewDraggablePoint(initMFloatX, initMFloatY, MachineDragOptions.FromDragOptions.Invoke(dp.DragOptions)),
                        GraphStyleOverride.FromGStyle(new GStyle(FSharpOption<Color>.Some(Color.Transparent), FSharpOption<LineStyle>.None, FSharpOption<LineWeight>.None)));
                    var toggleEntry = Tuple.Create(
                        FastGraph.NewClickToToggleShape(toggleVar, openClosed.initClosed ? 1.0 : 0.0, FastShape.FromShape(shape), true),
                        GraphStyleOverride.Empty);
                    // Same 1/2 threshold as above: the filled copy appears only when the toggle
                    // variable holds 1.0 (closed).
                    var whenClosed = Statement.NewRel(Relation.Greater, Formula.NewVar(toggleVar), NumericLiteralZ.FromOne() / 2);
                    var filledEntry = Tuple.Create(
                        FastGraph.NewConditional(new UpdatingCondition(whenClosed, igs), FastGraph.NewShape(FastShape.FromShape(shape), true)),
                        GraphStyleOverride.Empty);
                    var outlineEntry = Tuple.Create(FastGraph.NewShape(FastShape.FromShape(shape), false), GraphStyleOverride.Empty);
                    return ImmutableArray.Create(dragEntry, toggleEntry, filledEntry, outlineEntry);
                }
                // The optional label is mapped to an updating formula bound to igs. A missing
                // label stays None.
                case G.ѪLineGeneral line:
                {
                    var ftg = OptionModule.Map<FT, UpdatingFT>(new FastGraphHelpers.ToUpdatingFT(igs), line.label);
                    var fg = FastGraph.NewLine(
                        new MachinePoint(line.p1, FSharpOption<char>.None),
                        new MachinePoint(line.p2, FSharpOption<char>.None),
                        line.p1End,
                        line.p2End,
                        line.Item5,
                        ftg);
                    var gp = GraphStyleOverride.Empty;
                    return ImmutableArray.Create(Tuple.Create(fg, gp));
                }
                case G.Shape shapeGraph:
                {
                    var shapeFT = FastShape.FromShape(shapeGraph.Item1);
                    var fg = FastGraph.NewShape(shapeFT, shapeGraph.fill);
                    var gp = GraphStyleOverride.Empty;
                    return ImmutableArray.Create(Tuple.Create(fg, gp));
                }
                // Unlike point labels, only 1.0 is added to the offset here, and the font size
                // comes from the graph instead of the fixed 25.
                case G.ѪLabelRel labelRel:
                {
                    var fp = labelRel.Item2;
                    var placement = FGLabelFixedRelPosition.FromLPosWithAddOffset(fp.LPos, 1.0);
                    var labelPos = FGLabelPosition.NewRelative(new MachinePoint(labelRel.Item1, FSharpOption<char>.None), FGLabelRelPosition.NewFixed(placement.Item1), fp.Offset + placement.Item2);
                    var fg = FastGraph.NewLabel(labelPos, new UpdatingFT(fp.FT, igs), (float)labelRel.size);
                    var gp = GraphStyleOverride.Empty;
                    return ImmutableArray.Create(Tuple.Create(fg, gp));
                }
                case G.ѪLabelAbs labelAbs:
                {
                    var fg = FastGraph.NewLabel(FGLabelPosition.NewFixed(labelAbs.Item1), new UpdatingFT(labelAbs.Item2, igs), (float)labelAbs.size);
                    var gp = GraphStyleOverride.Empty;
                    return ImmutableArray.Create(Tuple.Create(fg, gp));
                }
                // The equation LHS = RHS is rewritten as the zero set of RHS - LHS, evaluated over
                // both the x and y variables.
                case G.Contour contour:
                {
                    var e = contour.Item;
                    var eq = e.RHS - e.LHS;
                    var fg = FastGraph.NewContour(new MCalc(eq, FSharpOption<char>.Some(graphBounds.XVar), FSharpOption<char>.Some(graphBounds.YVar)));
                    var gp = GraphStyleOverride.Empty;
                    return ImmutableArray.Create(Tuple.Create(fg, gp));
                }
                // One bar entry per observation count, with its index passed to
                // BarGraphFromHeights alongside the dividers.
                case G.ContinuousDataBars dataBars:
                {
                    var numbersOfObbservations = dataBars.numbersOfObbservations;
                    return ImmArray.init(numbersOfObbservations.Length, new FastGraphHelpers.BarGraphFromHeights(numbersOfObbservations, dataBars.dividers));
                }
                // Each (value, height) pair becomes one bar, and all bars share the same width.
                case G.FixedBars fixedBars:
                {
                    var width = fixedBars.width;
                    var bars = Array.ConvertAll(fixedBars.valuesAndHeights, vh => FastGraphHelpers.NewBarGraph(width, vh.Item1, vh.Item2));
                    return bars.ToImmutableArray();
                }
                case G.ѪDataXY dataXY:
                {
                    var fg = FastGraph.NewDataXY(dataXY.xy, dataXY.lines, dataXY.size);
                    var gp = GraphStyleOverride.Empty;
                    return ImmutableArray.Create(Tuple.Create(fg, gp));
                }
                // Draws an arc from ray OP toward ray OQ around vertex O, with radius r.
                case G.ѪAngle angle:
                {
                    var r = angle.radius;
                    var o = angle.Vertex;
                    var vo = Formula.NewVar(obscureChar);
                    // OQ is rotated by minus the angle of OP, using cos = unit.X and negSin =
                    // -unit.Y. The rotated vector's angle in (-π, π] is then the signed turn from
                    // OP to OQ. For OP = (0,1) and OQ = (-1,0): cos = 0, negSin = -1, rotated =
                    // (0,1), angle = π/2.
                    var op = angle.FirstPoint - o;
                    var oq = angle.SecondPoint - o;
                    var unit = op.UnitV;
                    var cos = unit.X;
                    var negSin = Formula.NewF1(Univariate.Neg, unit.Y);
                    var rotated = new P(cos * oq.X - negSin * oq.Y, negSin * oq.X + cos * oq.Y);
                    var angleToGoUpTo = rotated.AngleInMinusπToπ;
                    // The arc point is at polar radius r and angle angle(OP) + obscureChar.
                    // Sweeping obscureChar from 0 to angleToGoUpTo traces the arc. A negative
                    // sweep runs clockwise.
                    var arc = P.Polar(r, op.AngleInMinusπToπ + vo);
                    var b = ImmutableArray.CreateBuilder<GraphEntry>();
                    b.Add(Tuple.Create(
                        FastGraph.NewParametric(
                            new MachinePoint(arc + o, FSharpOption<char>.Some(obscureChar)),
                            new MCalc(NumericLiteralZ.FromZero(), FSharpOption<char>.None, FSharpOption<char>.None),
                            new MCalc(angleToGoUpTo, FSharpOption<char>.None, FSharpOption<char>.None),
                            true, true, false, false, obscureChar),
                        GraphStyleOverride.Empty));
                    if (angle.label != null)
                    {
                        var l = angle.label.Value;
                        // The label sits on the arc at the halfway angle. The same angle also sets
                        // its direction, so the label is pushed outward along the bisector.
                        var midAngle = op.AngleInMinusπToπ + angleToGoUpTo / 2;
                        var labelPoint = o + P.Polar(r, midAngle);
                        var lPos = FGLabelPosition.NewRelative(
                            new MachinePoint(labelPoint, FSharpOption<char>.None),
                            FGLabelRelPosition.NewDirection(new MCalc(midAngle, FSharpOption<char>.None, FSharpOption<char>.None)),
                            new V2D(0.0, 0.0));
                        b.Add(Tuple.Create(FastGraph.NewLabel(lPos, new UpdatingFT(l, igs), 25.0f), GraphStyleOverride.Empty));
                    }
                    return b.ToImmutable();
                }
                // Draws the two short sides of a square-corner marker.
                case G.RightAngle rightAngle:
                {
                    var o = rightAngle.Origin;
                    var length = rightAngle.length;
                    // The unit vector runs from Origin toward Target. (-uy, ux) is that vector
                    // turned +90°. With Origin (0,0), Target (5,0) and length 1: cv1 = (1,0), cv2
                    // = (1,1), cv3 = (0,1).
                    var pm = rightAngle.Target - o;
                    var unit = pm.UnitV;
                    var ml = length * unit;
                    var cv1 = o + ml;
                    var pv1 = new P(Formula.NewF1(Univariate.Neg, unit.Y), unit.X);
                    var pv2 = length * pv1;
                    var cv2 = cv1 + pv2;
                    var pv3 = new P(Formula.NewF1(Univariate.Neg, unit.Y), unit.X);
                    var pv4 = length * pv3;
                    var cv3 = o + pv4;
                    return ImmutableArray.Create(
                        Tuple.Create(FastGraph.NewLine(new MachinePoint(cv1, FSharpOption<char>.None), new MachinePoint(cv2, FSharpOption<char>.None), LineEnd.Normal, LineEnd.Normal, FSharpOption<LineDecoration>.None, FSharpOption<UpdatingFT>.None), GraphStyleOverride.Empty),
                        Tuple.Create(FastGraph.NewLine(new MachinePoint(cv2, FSharpOption<char>.None), new MachinePoint(cv3, FSharpOption<char>.None), LineEnd.Normal, LineEnd.Normal, FSharpOption<LineDecoration>.None, FSharpOption<UpdatingFT>.None), GraphStyleOverride.Empty));
                }
                // Inner graphs are built once, against a substitution holder that adds the loop
                // variable starting at 0.0. The same holder is handed to ForLoopGraph, so each
                // wrapped entry shares it with the inner labels and conditions.
                case G.For forGraph:
                {
                    var xx = new SubsWithLocal(igs, forGraph.@var, 0.0);
                    var inner = getFastGraphs(forGraph.Item3, xx);
                    return ImmArray.map(new FastGraphHelpers.ForLoopGraph(forGraph.@var, forGraph.n, xx), inner);
                }
                // Same pattern as For, with start, end and step supplied to the wrapper instead of
                // a count.
                case G.ForFromTo forFromTo:
                {
                    var xx = new SubsWithLocal(igs, forFromTo.@var, 0.0);
                    var inner = getFastGraphs(forFromTo.Item5, xx);
                    return ImmArray.map(new FastGraphHelpers.ForFromToGraphStep(forFromTo.@var, forFromTo.step, forFromTo.goesTo, forFromTo.from, xx), inner);
                }
                // Builds an if / else-if / else chain. remainingPs accumulates the negations of
                // every earlier condition. Branches A, B give conditions A, ¬A∧B and else ¬A∧¬B,
                // so at most one branch's entries are shown at a time.
                case G.Conditional conditional:
                {
                    var remainingPs = Statement.True;
                    var b = ImmutableArray.CreateBuilder<GraphEntry>();
                    foreach (var branch in conditional.Item1)
                    {
                        var stat = branch.Item1;
                        var gs = getFastGraphs(branch.Item2, igs);
                        foreach (var entry in gs)
                        {
                            var condition = Statement.NewAnd(ListModule.OfArray(new[] { remainingPs, stat }));
                            // Each inner entry is wrapped in a condition while keeping its own
                            // style override.
                            b.Add(Tuple.Create(FastGraph.NewConditional(new UpdatingCondition(condition, igs), entry.Item1), entry.Item2));
                        }
                        remainingPs = Statement.NewAnd(ListModule.OfArray(new[] { remainingPs, Statement.NewNot(stat) }));
                    }
                    // The else graph is shown only when none of the branch conditions hold.
                    var elseGs = getFastGraphs(conditional.elseG, igs);
                    foreach (var entry in elseGs)
                    {
                        b.Add(Tuple.Create(FastGraph.NewConditional(new UpdatingCondition(remainingPs, igs), entry.Item1), entry.Item2));
                    }
                    return b.ToImmutable();
                }
                case G.ArcOrSector arcOrSector:
                {
                    var fg = FastGraph.NewArcOrSector(
                        new MachinePoint(arcOrSector.Center, FSharpOption<char>.None),
                        new MCalc(arcOrSector.θ0, FSharpOption<char>.None, FSharpOption<char>.None),
                        new MCalc(arcOrSector.θ1, FSharpOption<char>.None, FSharpOption<char>.None),
                        new MCalc(arcOrSector.Radius, FSharpOption<char>.None, FSharpOption<char>.None),
                        arcOrSector.fill);
                    var gp = GraphStyleOverride.Empty;
                    return ImmutableArray.Create(Tuple.Create(fg, gp));
                }
                // The total is the sum of every slice value, starting from rational zero. A single
                // reference cell initialised to zero is shared by the ArcSectorGraph mapper across
                // all slices.
                case G.PieChart pieChart:
                {
                    var items = pieChart.Item1;
                    var total = Formula.NewResult(Result.NewRA(new Rational(0, 1)));
                    foreach (var item in items)
                    {
                        total = total + item.Item1;
                    }
                    var tb = new FSharpRef<Formula>(NumericLiteralZ.FromZero());
                    return ImmArray.map(new FastGraphHelpers.ArcSectorGraph(pieChart.radius, pieChart.origin, total, tb), items);
                }
                // Each sub-graph is translated with the same igs, and the resulting arrays are
                // concatenated in list order.
                case G.Seq seqGraph:
                {
                    var parts = ListModule.Map(new FastGraphHelpers.GetFastGraphsFromG { @this = this, GetSubs = igs }, seqGraph.Item);
                    return ImmArray.concat(parts);
                }
                case G.Transform transform:
                {
                    // Inner entries are built first, then each one is wrapped with the transform.
                    var inner = getFastGraphs(transform.Item2, igs);
                    return ImmArray.map(new FastGraphHelpers.TransformFastGraph(transform.Item1), inner);
                }
                // Consecutive points are paired, and each pair becomes one line segment.
                case G.Segments segments:
                {
                    var source = ImmutableArray.CreateRange(segments.Item);
                    var pairs = ImmArray.pairwise(source);
                    return ImmArray.map(FastGraphHelpers.LineFromPoints.Instance, pairs);
                }
                case G.DiscreteHistogram discrete:
                {
                    // Raw data is wrapped in MutableData. The optional fill colour is converted to
                    // SkiaSharp, and None stays None.
                    var fg = FastGraph.NewDiscreteHistogram(
                        new MutableData(discrete.data),
                        OptionModule.Map<Color, SKColor>(FastGraphHelpers.ColorToSkColorAlt.Instance, discrete.fill),
                        discrete.probabilityScale);
                    var gp = GraphStyleOverride.Empty;
                    return ImmutableArray.Create(Tuple.Create(fg, gp));
                }
                case G.ContinuousHistogram continuous:
                {
                    var fg = FastGraph.NewContinuousHistogram(
                        new MutableData(continuous.data),
                        FastHistDivs.FromHDs(continuous.dividers),
                        OptionModule.Map<Color, SKColor>(FastGraphHelpers.ColorToSkColorSecond.Instance, continuous.fill),
                        continuous.probabilityScale);
                    var gp = GraphStyleOverride.Empty;
                    return ImmutableArray.Create(Tuple.Create(fg, gp));
                }
                // Every case not matched above is treated as a plot. Any other graph type makes
                // this cast throw InvalidCastException.
                default:
                {
                    var plot = (G.ѪPlot)g;
                    var f = plot.Formula;
                    // The function is drawn as the parametric curve (x, f(x)) in the bounds' x
                    // variable. Missing limits default to the bounds' XMin and XMax.
                    var p = new MachinePoint(new P(Formula.NewVar(graphBounds.XVar), f), FSharpOption<char>.Some(graphBounds.XVar));
                    var l = new MCalc(Operators.DefaultArg(plot.LeftLimit, graphBounds.XMin), FSharpOption<char>.None, FSharpOption<char>.None);
                    var r = new MCalc(Operators.DefaultArg(plot.RightLimit, graphBounds.XMax), FSharpOption<char>.None, FSharpOption<char>.None);
                    var fg = FastGraph.NewParametric(p, l, r, f.IsDefContinuous, f.IsDefSmooth, false, true, graphBounds.XVar);
                    var gp = GraphStyleOverride.Empty;
                    return ImmutableArray.Create(Tuple.Create(fg, gp));
                }
            }
        }
    }
}
