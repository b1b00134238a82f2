/*
 * Turns one FastGraph into Skia drawings by evaluating its calculations now and mapping each
 * result to screen points. updateFromFG switches on the graphic's case and sends every point
 * through one toSKP mapping. It builds paths and paints for the case, and most cases hand the
 * shape work to the helper methods further down. Every path and paint it makes is registered with
 * cd before it is returned. Conditionals recurse into updateFromFG, and the two loop cases run
 * through enumerators that get the raw coordinate functions and ngps. paintablesFromFG is the same
 * result gathered into an array.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using FSUtils;
using GraphTypes;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using SkiaSharp;
using ViewModel.FastGraphs;
using ViewModel.Graph;
using V2D = GraphTypes.Vector2D;

namespace GraphRendering
{
    using ValueOption = Microsoft.FSharp.Core.ValueOption;
    internal static partial class GraphDrawing
    {
        internal sealed partial class VarsInGraphsEnumerator
        {
            /// <summary>
            /// Every field is set from its argument, including State and current, so the enumerator
            /// begins from whatever position the caller describes.
            /// </summary>
            public VarsInGraphsEnumerator(GraphVM @this, ImmutableArray<FSharpSet<char>> varsInGraphs, FSharpSet<char> allVars, IEnumerator<char> @enum, int state, Tuple<char, int[]> current)
            {
                this.@this = @this;
                this.varsInGraphs = varsInGraphs;
                this.allVars = allVars;
                this.@enum = @enum;
                State = state;
                this.current = current;
            }
        }

        /// <summary>The drawings of one graphic, ready to paint.</summary>
        internal static RetainedPaintable[] paintablesFromFG(GraphVM t, float skW, SKRect rect, float Ax, float Ay, FSharpFunc<double, float> toSKCoordX, FSharpFunc<double, float> toSKCoordY, FSharpFunc<V2D, SKPoint> toSKPoint, FSharpFunc<NativeGProperties, FSharpFunc<SKPaintStyle, SKPaint>> getPaintWithNgps, FastGraph fg, NativeGProperties ngps, ConcurrentCD cd) =>
            updateFromFG(t, skW, rect, Ax, Ay, toSKCoordX, toSKCoordY, toSKPoint, getPaintWithNgps, fg, ngps, cd).ToArray();

        /// <summary>
        /// Works out the drawings of one graphic from the current values of its calculations. A
        /// graphic with a transform is drawn through it. Every path and paint made is handed to cd,
        /// which disposes them with the drawings.
        /// </summary>
        internal static IEnumerable<RetainedPaintable> updateFromFG(GraphVM t, float skW, SKRect rect, float Ax, float Ay, FSharpFunc<double, float> toSKCoordX, FSharpFunc<double, float> toSKCoordY, FSharpFunc<V2D, SKPoint> toSKPoint, FSharpFunc<NativeGProperties, FSharpFunc<SKPaintStyle, SKPaint>> getPaintWithNgps, FastGraph fg, NativeGProperties ngps, ConcurrentCD cd)
        {
            // A graphic with a FastTransform has its points mapped through a transform built on
            // the separate x and y mappings. Any other graphic uses toSKPoint as it is. Every case
            // below goes through toSKP, except For and ForFromTo, which get the raw functions.
            var toSKP = ngps.FastTransform.IsSome ? CreateCoordinateTransform(toSKCoordX, toSKCoordY, ngps.FastTransform.Item) : toSKPoint;
            // Applying ngps once means every paint for this graphic shares the same properties and
            // differs only in its style.
            var getPaint = getPaintWithNgps.Invoke(ngps);
            // Paints made inside this method go through here so that cd owns and disposes them.
            // The helpers that get getPaint directly register their own paints with cd.
            SKPaint Paint(SKPaintStyle style)
            {
                var p = getPaint.Invoke(style);
                cd.Add(p);
                return p;
            }
            SKPaint FillPaint(FSharpOption<SKColor> colour)
            {
                var p = Paint(SKPaintStyle.Fill);
                // With no colour given, the paint's own colour is kept at a third of its alpha.
                // For example, alpha 255 becomes 85 through integer division.
                p.Color = colour != null ? colour.Value : p.Color.WithAlpha((byte)(p.Color.Alpha / 3));
                return p;
            }
            // Paths are registered with cd in the same way as paints, and a single path may serve
            // as both the fill and the stroke paintable.
            SKPath NewPath()
            {
                var p = new SKPath();
                cd.Add(p);
                return p;
            }
            RetainedPaintable PathPaintable(SKPath path, SKPaint paint) =>
                new RetainedPaintable(RetainedObject.NewRPath(path, paint), FSharpValueOption<SKMatrix>.ValueNone);

            switch (fg)
            {
                case FastGraph.Parametric p:
                    // The smooth flag is passed negated, and the function-fill flag only counts
                    // when fill is set.
                    return CreateMachinePointPaintables(t, rect, cd, getPaint, toSKP, p.Anchor, p.FirstCalc, p.SecondCalc, p._cont, !p._isSmooth, p._fill, p._fill && p._fromFunction);

                case FastGraph.Between b:
                    {
                        // The region between the curve StartPoint and the curve StartPoint less
                        // EndPoint, over FirstCalc to SecondCalc.
                        double l = b.FirstCalc.Calculate(), r = b.SecondCalc.Calculate();
                        // The upper edge is sampled along the curve, and the lower edge sits at
                        // the same x with the depth taken off y. The lower edge reuses top.X
                        // rather than x.
                        var upper = new List<SKPoint>();
                        var lower = new List<SKPoint>();
                        // There are 101 evenly spaced samples, both ends included. For example, l
                        // = 0 and r = 2 gives x = 0, 0.02, … up to 2.
                        for (int i = 0; i <= 100; i++)
                        {
                            double x = l + (r - l) * i / 100.0;
                            V2D top = b.StartPoint.CalculateWith(x);
                            V2D depth = b.EndPoint.CalculateWith(x);
                            upper.Add(toSKP.Invoke(top));
                            lower.Add(toSKP.Invoke(new V2D(top.X, top.Y - depth.Y)));
                        }
                        var path = NewPath();
                        // Running forward along the top and back along the reversed bottom traces
                        // the boundary once, so the closed polygon does not cross itself.
                        path.AddPoly(upper.Concat(Enumerable.Reverse(lower)).ToArray(), true);
                        // The region is only filled, in the faded colour, with no outline.
                        return new[] { PathPaintable(path, FillPaint(null)) };
                    }

                case FastGraph.Bars bars:
                    {
                        // The count is rounded to the nearest whole number, with halves going to
                        // the even number (2.5 gives 2). A count of zero or less draws no bars but
                        // still returns the empty path's paintables.
                        int n = (int)Math.Round(bars.Counts.Calculate());
                        double left = bars._left.Calculate(), w = bars.Widths.Calculate();
                        var path = NewPath();
                        for (int i = 0; i < n; i++)
                        {
                            double h = bars.Heights.CalculateWith(i);
                            // Bar i covers x0 up to x0 + w. For example, left = 1 and w = 0.5 put
                            // bar 2 from 2 to 2.5.
                            double x0 = left + i * w;
                            if (bars.Fat)
                            {
                                DrawConstrainedRectangle(rect, toSKP, path, x0, x0 + w, h);
                            }
                            else
                            {
                                // A thin bar is one vertical stroke at the bar's centre, running
                                // from 0 up to its height.
                                AddLineSegment(path, toSKP.Invoke(new V2D(x0 + w / 2, 0.0)), toSKP.Invoke(new V2D(x0 + w / 2, h)));
                            }
                        }
                        // Only fat bars are filled, with the outline's own path.
                        return HistogramPaintables(path, bars.Fat ? bars._fill : null);
                    }

                case FastGraph.Bar bar:
                    {
                        var path = NewPath();
                        DrawConstrainedRectangle(rect, toSKP, path, bar._x0, bar._x1, bar._y);
                        var result = new List<RetainedPaintable>();
                        // The fill is added before the stroke, so the outline is painted over it.
                        // Both use the same path.
                        if (bar._fill) result.Add(PathPaintable(path, FillPaint(null)));
                        result.Add(PathPaintable(path, Paint(SKPaintStyle.Stroke)));
                        return result;
                    }

                case FastGraph.Point pt:
                    return DrawPointMarker(t, rect, cd, getPaint, toSKP, FastGraphHelpers.ToV2D(pt.item1), pt.item2, true);

                case FastGraph.DataXY data:
                    {
                        var result = new List<RetainedPaintable>();
                        // A connecting line needs at least two points and runs open, in the data's
                        // own order.
                        if (data._lines && data._xy.Length > 1)
                        {
                            var path = NewPath();
                            path.AddPoly(data._xy.Select(xy => toSKP.Invoke(new V2D(xy.Item1, xy.Item2))).ToArray(), false);
                            result.Add(PathPaintable(path, Paint(SKPaintStyle.Stroke)));
                        }
                        // Markers are added after the line, so they are drawn on top of it.
                        foreach (var xy in data._xy)
                        {
                            result.AddRange(DrawPointMarker(t, rect, cd, getPaint, toSKP, new V2D(xy.Item1, xy.Item2), data._size, true));
                        }
                        return result;
                    }

                case FastGraph.Line line:
                    {
                        SKPoint first = toSKP.Invoke(FastGraphHelpers.ToV2D(line.item1));
                        SKPoint second = toSKP.Invoke(FastGraphHelpers.ToV2D(line.item2));
                        // An end that goes on for ever is drawn out to the edge of the plot.
                        var visible = GraphVM.constrainedLine(rect, first, second, line.item3 == LineEnd.Infinite, line.item4 == LineEnd.Infinite);
                        // When no part of the line lies in the plot, nothing is drawn.
                        if (visible.IsNone) return new RetainedPaintable[0];
                        SKPoint start = visible.Item.Item1, end = visible.Item.Item2;
                        var path = NewPath();
                        AddLineSegment(path, start, end);
                        if (line.item5 != null)
                        {
                            // The decoration is placed at the midpoint of the unclipped ends, not
                            // the visible ones. It only runs when Normalize yields a direction.
                            ValueOption.Iterate(new DecorationDrawer(t, path, line.item5.Value, SkiaExtensions.Scale(first + second, 0.5f)), SkiaExtensions.Normalize(second - first));
                        }
                        var paint = Paint(SKPaintStyle.Stroke);
                        // Both the unclipped and clipped ends are passed along with the kind of
                        // each end.
                        return new RetainedPaintableSequence(t, skW, rect, ngps, line.item6, line.item4, line.item3, first, second, start, end, path, paint, null, null, 0, null);
                    }

                case FastGraph.Label label:
                    // The label's colour comes from ngps, not from a paint, so no paint is made
                    // for it.
                    return new[] { LabelPaintable(t, skW, toSKP, label.item1, label.item2, label._size, ngps.SkiaColor) };

                case FastGraph.Contour contour:
                    return ContourPaintables(t, toSKP, contour.item, Paint(SKPaintStyle.Stroke), NewPath());

                case FastGraph.DraggablePoint dp:
                    // A draggable point is always a filled marker of size 7.
                    return DrawPointMarker(t, rect, cd, getPaint, toSKP, new V2D(dp.item1.Value, dp.item2.Value), 7.0, true);

                case FastGraph.ClickToToggle _:
                    // A plain toggle area draws nothing, while the shape form draws its shape
                    // outline with no fill.
                    return new RetainedPaintable[0];

                case FastGraph.ClickToToggleShape ts:
                    return ShapePaintables(t, rect, cd, getPaint, toSKP, ts.item3.Calculate(), false, NewPath());

                case FastGraph.For f:
                    // The iteration limit is rounded, and ToList runs every pass now rather than
                    // when the result is consumed.
                    return new PaintableSweepEnumerator(t, skW, rect, Ax, Ay, toSKCoordX, toSKCoordY, toSKPoint, getPaintWithNgps, ngps, cd, f._var, f._localSetter, f.item3, (int)Math.Round(f.Limit.Calculate())).ToList();

                case FastGraph.ForFromTo ft:
                    return new PaintableRangeEnumerator(t, skW, rect, Ax, Ay, toSKCoordX, toSKCoordY, toSKPoint, getPaintWithNgps, ngps, cd, ft._var, ft._step, ft._localSetter, ft._goesTo, ft._from, ft.item5).ToList();

                case FastGraph.Conditional c:
                    // The condition is evaluated once, at this update, and the body is drawn with
                    // the same ngps and cd.
                    return c.Condition.evaluate()
                        ? updateFromFG(t, skW, rect, Ax, Ay, toSKCoordX, toSKCoordY, toSKPoint, getPaintWithNgps, c.Body, ngps, cd)
                        : new RetainedPaintable[0];

                case FastGraph.Shape s:
                    return ShapePaintables(t, rect, cd, getPaint, toSKP, s.item1.Calculate(), s._fill, NewPath());

                case FastGraph.ArcOrSector a:
                    {
                        V2D o = FastGraphHelpers.ToV2D(a.Center);
                        double θ0 = a._θ0.Calculate(), θ1 = a._θ1.Calculate(), r = a.Radius.Calculate();
                        var points = new List<SKPoint>();
                        if (a._fill) points.Add(toSKP.Invoke(o));
                        // There are 61 points from θ0 to θ1. For example, 0 to π gives steps of
                        // π/60, which is 3°.
                        for (int i = 0; i <= 60; i++)
                        {
                            double θ = θ0 + (θ1 - θ0) * i / 60.0;
                            points.Add(toSKP.Invoke(new V2D(o.X + r * Math.Cos(θ), o.Y + r * Math.Sin(θ))));
                        }
                        var path = NewPath();
                        // For a sector the centre comes first and the path is closed, so the shape
                        // runs centre, arc, centre. An arc is left open.
                        path.AddPoly(points.ToArray(), a._fill);
                        return new[] { PathPaintable(path, Paint(a._fill ? SKPaintStyle.StrokeAndFill : SKPaintStyle.Stroke)) };
                    }

                case FastGraph.DiscreteHistogram dh:
                    {
                        var data = DatasetOf(dh.item1);
                        var path = NewPath();
                        // Equal values form one bar, 0.8 wide and centred on the value, in
                        // ascending order. For example, data [1, 1, 2] gives bars 0.6–1.4 and
                        // 1.6–2.4 of heights 2 and 1, or 2/3 and 1/3 on the probability scale.
                        // Empty data makes no bars, so there is never a division by zero here.
                        foreach (var g in data.GroupBy(d => d).OrderBy(g => g.Key))
                        {
                            double height = dh._probScale ? (double)g.Count() / data.Length : g.Count();
                            DrawConstrainedRectangle(rect, toSKP, path, g.Key - 0.4, g.Key + 0.4, height);
                        }
                        return HistogramPaintables(path, dh._fill);
                    }

                case FastGraph.ContinuousHistogram ch:
                    {
                        var data = DatasetOf(ch.item1);
                        var path = NewPath();
                        // The segments span the current x-axis range.
                        foreach (var (lower, upper, count) in ch.item2.SegmentsWithCounts(t.mBB.XAxisSettings.min, t.mBB.XAxisSettings.max, data))
                        {
                            // The area of a bar is its count, or its share of the data on the
                            // probability scale.
                            double density = count / (upper - lower) / (ch._probScale && data.Length > 0 ? data.Length : 1);
                            // For example, a count of 6 in a segment 0.5 wide, with 20 values on
                            // the probability scale, gives a density of 6 / 0.5 / 20 = 0.6. The
                            // area is then 0.3, which is 6/20. Empty data divides by 1 instead.
                            DrawConstrainedRectangle(rect, toSKP, path, lower, upper, density);
                        }
                        return HistogramPaintables(path, ch._fill);
                    }

                default:
                    return new RetainedPaintable[0];
            }

            // The fill is only added when a colour is given. It comes before the stroke, and both
            // share one path.
            IEnumerable<RetainedPaintable> HistogramPaintables(SKPath path, FSharpOption<SKColor> fill)
            {
                var result = new List<RetainedPaintable>();
                if (fill != null) result.Add(PathPaintable(path, FillPaint(fill)));
                result.Add(PathPaintable(path, Paint(SKPaintStyle.Stroke)));
                return result;
            }
        }

        /// <summary>
        /// Any value other than a Dataset counts as no data.
        /// </summary>
        static ImmutableArray<double> DatasetOf(MutableData d) =>
            d.value is Formulas.UnivariateDataF.Dataset ds ? ds.Item : ImmutableArray<double>.Empty;

        /// <summary>
        /// A label at a fixed place, or beside a point in the direction its position gives, pushed
        /// clear of the point and moved by its offset.
        /// </summary>
        static RetainedPaintable LabelPaintable(GraphVM t, float skW, FSharpFunc<V2D, SKPoint> toSKP, FGLabelPosition position, UpdatingFT text, float size, SKColor colour)
        {
            var painter = CreateMathPainter(t, text.GetTex(), colour, size);
            if (position is FGLabelPosition.Fixed f)
            {
                // A fixed label is centred on its point.
                return CreateRetainedPaintable(t, skW, toSKP.Invoke(f.item), painter, XTextAlign.Center, YTextAlign.Center, false);
            }
            // Any position that is not Fixed is taken to be Relative.
            var rel = (FGLabelPosition.Relative)position;
            SKPoint anchor = toSKP.Invoke(FastGraphHelpers.ToV2D(rel.item1));
            var fixedRel = rel.item2.GetFGLabelFixedRelPosition();
            SKPoint direction;
            if (fixedRel is FGLabelFixedRelPosition.AtAngle at)
                direction = new SKPoint((float)Math.Cos(at._angle), -(float)Math.Sin(at._angle));
            else if (fixedRel.Equals(FGLabelFixedRelPosition.Start))
                direction = new SKPoint(-1f, 0f);
            else if (fixedRel.Equals(FGLabelFixedRelPosition.End))
                direction = new SKPoint(1f, 0f);
            else
                direction = new SKPoint(0.7071f, -0.7071f);
            var placement = MeasureLabelPlacement(t, direction, painter);
            // The offset is in tens of scaled units, x to the right and y upwards.
            SKPoint offset = new SKPoint((float)rel._offset.X * 10f * t.scale, -(float)rel._offset.Y * 10f * t.scale);
            return CreateRetainedPaintable(t, skW, anchor + placement.Item1 + offset, painter, placement.Item2, placement.Item3, false);
        }

        /// <summary>
        /// The curve where the calculation is zero, found on a grid over the plot and joined up
        /// into lines.
        /// </summary>
        static IEnumerable<RetainedPaintable> ContourPaintables(GraphVM t, FSharpFunc<V2D, SKPoint> toSKP, MachineCalc.MachineCalc f, SKPaint paint, SKPath path)
        {
            // The grid is 81 × 81 samples spanning both axis ranges. For example, x from −10 to 10
            // is sampled every 0.25.
            const int n = 80;
            var xas = t.mBB.XAxisSettings;
            var yas = t.mBB.YAxisSettings;
            double[] xs = Enumerable.Range(0, n + 1).Select(i => xas.min + (xas.max - xas.min) * i / n).ToArray();
            double[] ys = Enumerable.Range(0, n + 1).Select(j => yas.min + (yas.max - yas.min) * j / n).ToArray();
            float[][] rows = new SeriesArrayEnumerator(f, xs, ys).ToArray();
            // The value at z[i, j] is the j-th entry of the i-th row the enumerator yields.
            var z = new float[n + 1, n + 1];
            for (int i = 0; i <= n; i++)
                for (int j = 0; j <= n; j++)
                    z[i, j] = rows[i][j];
            float[] fxs = xs.Select(x => (float)x).ToArray();
            float[] fys = ys.Select(y => (float)y).ToArray();
            foreach (var contour in ExtractContours(fxs, fys, z))
            {
                var points = contour.GetReversedPath.Select(v => toSKP.Invoke(v)).ToArray();
                // Contours with fewer than two points are skipped. All the others share one path
                // and one paintable.
                if (points.Length > 1) path.AddPoly(points, false);
            }
            return new[] { new RetainedPaintable(RetainedObject.NewRPath(path, paint), FSharpValueOption<SKMatrix>.ValueNone) };
        }

        /// <summary>
        /// The outline of a shape, or the shape filled. A half-plane is the part of the plot on
        /// one side of its line.
        /// </summary>
        static IEnumerable<RetainedPaintable> ShapePaintables(GraphVM t, SKRect rect, ConcurrentCD cd, FSharpFunc<SKPaintStyle, SKPaint> getPaint, FSharpFunc<V2D, SKPoint> toSKP, CalculatedShape shape, bool fill, SKPath path)
        {
            if (shape is CalculatedShape.Point p)
            {
                // A point becomes a marker directly, and the path passed in is left unused.
                return DrawPointMarker(t, rect, cd, getPaint, toSKP, p._p, p._size, fill);
            }
            SKPoint[] outline;
            switch (shape)
            {
                case CalculatedShape.Ellipse e:
                    // There are 72 samples, every 5°. The ellipse has semi-axes a and b, is turned
                    // by θ, and is moved to its centre point.
                    outline = Enumerable.Range(0, 72).Select(i =>
                    {
                        double φ = 2 * Math.PI * i / 72;
                        double ex = e._a * Math.Cos(φ), ey = e._b * Math.Sin(φ);
                        return toSKP.Invoke(new V2D(e._point.X + ex * Math.Cos(e._θ) - ey * Math.Sin(e._θ), e._point.Y + ex * Math.Sin(e._θ) + ey * Math.Cos(e._θ)));
                    }).ToArray();
                    break;
                case CalculatedShape.Polygon poly:
                    outline = poly._points.Select(v => toSKP.Invoke(v)).ToArray();
                    break;
                default:
                    {
                        var h = (CalculatedShape.HalfPlane)shape;
                        SKPoint s1 = toSKP.Invoke(h._p1), s2 = toSKP.Invoke(h._p2);
                        // Treating both ends as infinite gives the chord where the line crosses
                        // the plot.
                        var edge = GraphVM.constrainedLine(rect, s1, s2, true, true);
                        var side = new SideOfLineTest(s1, s2);
                        // The plot corners that lie on the shaded side are kept, and the chord
                        // ends are added to them.
                        var corners = new[] { new SKPoint(rect.Left, rect.Top), new SKPoint(rect.Right, rect.Top), new SKPoint(rect.Right, rect.Bottom), new SKPoint(rect.Left, rect.Bottom) }
                            .Where(side.Invoke).ToList();
                        if (edge.IsSome) { corners.Add(edge.Item.Item1); corners.Add(edge.Item.Item2); }
                        // Fewer than three points cannot enclose an area, so nothing is drawn.
                        if (corners.Count < 3) return new RetainedPaintable[0];
                        var centre = new SKPoint(corners.Average(c => c.X), corners.Average(c => c.Y));
                        var angle = new AngleFromCentre(centre);
                        // The region is the plot cut by a half-plane, which is convex. Sorting its
                        // points by angle around their average therefore walks its boundary in
                        // order.
                        outline = corners.OrderBy(angle.Invoke).ToArray();
                        // A half-plane is always filled, whatever fill was passed in.
                        fill = true;
                        break;
                    }
            }
            path.AddPoly(outline, true);
            var paint = getPaint.Invoke(fill ? SKPaintStyle.StrokeAndFill : SKPaintStyle.Stroke);
            // This paint comes from getPaint, so it is registered with cd here by hand.
            cd.Add(paint);
            // A half-plane is shaded lightly, so what lies under it stays visible.
            if (shape is CalculatedShape.HalfPlane) paint.Color = paint.Color.WithAlpha((byte)(paint.Color.Alpha / 3));
            return new[] { new RetainedPaintable(RetainedObject.NewRPath(path, paint), FSharpValueOption<SKMatrix>.ValueNone) };
        }
    }
}
