/*
 * Builds the retained drawing objects for a graph's background: grid lines, axis lines with
 * arrowheads and ticks, axis labels and tick numbers, all stored on the GraphVM so later frames
 * can redraw them without rebuilding. UpdateGraphPaintables maps world coordinates to canvas
 * points through the supplied toSKCoordX and toSKCoordY functions. It replaces each stored
 * collection only after disposing the previous one. DrawRetainedPaintable replays one stored item
 * onto a canvas. AppendSegmentToPath grows a curve path while keeping it inside a rectangle. The
 * remaining helpers find where a sampled z grid crosses zero along cell edges and join those
 * crossings into contour chains.
 */
using System;
using System.Collections.Generic;
using CSharpMath.SkiaSharp;
using EduTypes;
using FSUtils;
using GraphTypes;
using V2D = GraphTypes.Vector2D;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Model;
using SkiaSharp;
using ViewModel.FastGraphs;
using ViewModel.Graph;

namespace GraphRendering
{
    using ValueOption = Microsoft.FSharp.Core.ValueOption;
    internal static partial class GraphDrawing
    {
        /// <summary>
        /// Rebuilds t.gridPath, t.axesPath, t.xLabel, t.yLabel and t.numbers from the axis settings
        /// in t.mBB. Each of these is written only when its own condition holds. When nothing
        /// applies, for example when no grid spacing is set, the old value stays in place. rect is
        /// the plot area in canvas pixels and skW is the canvas width. t.scale multiplies every
        /// fixed pixel offset and size below.
        /// </summary>
        internal static void UpdateGraphPaintables(GraphVM t, float skW, float skH, SKRect rect,
          FSharpFunc<double, float> toSKCoordX, FSharpFunc<double, float> toSKCoordY, Unit unitVar0)
        {
            // The grid is built only if at least one axis has a grid spacing. An axis with no
            // spacing adds no lines to the shared path.
            if (t.mBB.XAxisSettings.GSpacing.IsSome || t.mBB.YAxisSettings.GSpacing.IsSome)
            {
                // The tracker owns the native path and paint, so disposing the collection later
                // frees both.
                ConcurrentCD disposeTracker =
                  new ConcurrentCD(FSharpOption<string>.Some(@"D:\a\1\s\ViewModels\GraphVM.fs"),
                                   FSharpOption<int>.Some(1198));
                SKPath gridPath = new SKPath();
                disposeTracker.Add(gridPath);

                FSharpValueOption<double> spacing = t.mBB.XAxisSettings.GSpacing;
                if (spacing.IsSome)
                {
                    double spacingx = spacing.Item;
                    // Grid line indices run from ceil(min/spacing) to floor(max/spacing), so every
                    // line lies inside the visible range. For example, min -3.5, max 7 and spacing
                    // 2 give j from -1 to 3, which is lines at -2, 0, 2, 4 and 6.
                    int xMinIdx = (int)Math.Ceiling(t.mBB.XAxisSettings.min / spacingx);
                    int xMaxIdx = (int)Math.Floor(t.mBB.XAxisSettings.max / spacingx);
                    for (int j = xMinIdx; j <= xMaxIdx; j++)
                    {
                        // The line at x = 0 is skipped while the y axis is shown, because the axis
                        // is drawn there instead.
                        if (j == 0 && t.mBB.Bounds.YAxisSettings.AxisType == AxisType.Shown)
                        {
                            continue;
                        }
                        double x = j * spacingx;
                        // Each vertical grid line runs from the bottom to the top of the world y
                        // range and is converted point by point to canvas space.
                        V2D worldPt = new V2D(x, t.mBB.YAxisSettings.min);
                        gridPath.MoveTo(new SKPoint(toSKCoordX.Invoke(worldPt.X), toSKCoordY.Invoke(worldPt.Y)));
                        worldPt = new V2D(x, t.mBB.YAxisSettings.max);
                        gridPath.LineTo(new SKPoint(toSKCoordX.Invoke(worldPt.X), toSKCoordY.Invoke(worldPt.Y)));
                    }
                }

                // The horizontal lines reuse the same index rule on the y range and span the full
                // world x range.
                spacing = t.mBB.YAxisSettings.GSpacing;
                if (spacing.IsSome)
                {
                    double spacingy = spacing.Item;
                    int yMinIdx = (int)Math.Ceiling(t.mBB.YAxisSettings.min / spacingy);
                    int yMaxIdx = (int)Math.Floor(t.mBB.YAxisSettings.max / spacingy);
                    for (int k = yMinIdx; k <= yMaxIdx; k++)
                    {
                        if (k == 0 && t.mBB.Bounds.XAxisSettings.AxisType == AxisType.Shown)
                        {
                            continue;
                        }
                        double y = k * spacingy;
                        V2D worldPt = new V2D(t.mBB.XAxisSettings.min, y);
                        gridPath.MoveTo(new SKPoint(toSKCoordX.Invoke(worldPt.X), toSKCoordY.Invoke(worldPt.Y)));
                        worldPt = new V2D(t.mBB.XAxisSettings.max, y);
                        gridPath.LineTo(new SKPoint(toSKCoordX.Invoke(worldPt.X), toSKCoordY.Invoke(worldPt.Y)));
                    }
                }

                var gridCol = t.mBB.Bounds.GridCol;
                // The three-argument SKColor is fully opaque. Grid lines are 2 wide, solid, with
                // no transform.
                NativeGProperties gridProps =
                  new NativeGProperties(new SKColor(gridCol.R, gridCol.G, gridCol.B),
                                        2f, LineStyle.Normal,
                                        FSharpValueOption<FastTransform>.ValueNone);
                SKPaint gridPaint = CreateStrokePaint(t, gridProps, SKPaintStyle.Stroke);
                disposeTracker.Add(gridPaint);
                RetainedPaintableCollection gridCollection = new RetainedPaintableCollection(
                    new RetainedPaintable[]
                    {
                        new RetainedPaintable(RetainedObject.NewRPath(gridPath, gridPaint),
                                              FSharpValueOption<SKMatrix>.ValueNone)
                    },
                    FSharpValueOption<ConcurrentCD>.NewValueSome(disposeTracker));
                // The old collection is disposed before the reference is overwritten, so its
                // native objects are not left without an owner.
                GraphVM.disposeRPCollection(t.gridPath);
                t.gridPath = gridCollection;
            }

            // The triple holds (spacing, first index, last index) for the x ticks and numbers. A
            // Fixed setting uses its own spacing, Adaptive picks one from the visible range, and
            // any other case leaves it ValueNone, which turns off both x ticks and x numbers.
            FSharpValueOption<ValueTuple<double, int, int>> xNumbers;
            AxisSpacingCombinedValue xNums = t.mBB.XAxisSettings.aNums;
            if (xNums is AxisSpacingCombinedValue.Fixed fixedX)
            {
                xNumbers = FSharpValueOption<ValueTuple<double, int, int>>.NewValueSome(GetXTickRange(t, fixedX.Item));
            }
            else if (xNums.IsAdaptive)
            {
                // For Adaptive spacing, getAxisNumberD chooses a spacing from the current min and
                // max, so the ticks follow zoom and pan.
                double x = GraphUtils.getAxisNumberD(t.mBB.XAxisSettings.min, t.mBB.XAxisSettings.max, false);
                xNumbers = FSharpValueOption<ValueTuple<double, int, int>>.NewValueSome(GetXTickRange(t, x));
            }
            else
            {
                xNumbers = FSharpValueOption<ValueTuple<double, int, int>>.ValueNone;
            }

            // This is the same selection for the y axis. Its result is read later through Item1 to
            // Item3, just like the x triple.
            FSharpValueOption<Tuple<double, int, int>> yNumbers;
            AxisSpacingCombinedValue yNums = t.mBB.YAxisSettings.aNums;
            if (yNums is AxisSpacingCombinedValue.Fixed fixedY)
            {
                yNumbers = FSharpValueOption<Tuple<double, int, int>>.NewValueSome(GetYTickRange(t, fixedY.Item));
            }
            else if (yNums.IsAdaptive)
            {
                double y = GraphUtils.getAxisNumberD(t.mBB.YAxisSettings.min, t.mBB.YAxisSettings.max, false);
                yNumbers = FSharpValueOption<Tuple<double, int, int>>.NewValueSome(GetYTickRange(t, y));
            }
            else
            {
                yNumbers = FSharpValueOption<Tuple<double, int, int>>.ValueNone;
            }

            // The world origin in canvas space. It positions Shown axes and is the fallback anchor
            // for labels when an axis line is absent.
            V2D origin = new V2D(0.0, 0.0);
            SKPoint zeroPoint = new SKPoint(toSKCoordX.Invoke(origin.X), toSKCoordY.Invoke(origin.Y));

            FSharpValueOption<ValueTuple<SKPoint, SKPoint>> xAxisLine;
            switch (t.mBB.XAxisSettings.aType)
            {
                case AxisType.Shown:
                    // A Shown x axis is drawn only when y = 0 is inside the visible y range.
                    // Otherwise it would sit off the plot and no line is made.
                    if (t.mBB.YAxisSettings.min <= 0.0 && t.mBB.YAxisSettings.max >= 0.0)
                    {
                        xAxisLine =
                          FSharpValueOption<ValueTuple<SKPoint, SKPoint>>.NewValueSome(new ValueTuple<SKPoint, SKPoint>(new SKPoint(rect.Left, zeroPoint.Y),
                                                                                                                        new SKPoint(rect.Right, zeroPoint.Y)));
                    }
                    else
                    {
                        xAxisLine = FSharpValueOption<ValueTuple<SKPoint, SKPoint>>.ValueNone;
                    }
                    break;
                case AxisType.Hidden:
                    xAxisLine = FSharpValueOption<ValueTuple<SKPoint, SKPoint>>.ValueNone;
                    break;
                // An External x axis always runs along the bottom edge of rect, whatever the data
                // range.
                case AxisType.External:
                    xAxisLine =
                      FSharpValueOption<ValueTuple<SKPoint, SKPoint>>.NewValueSome(new ValueTuple<SKPoint, SKPoint>(new SKPoint(rect.Left, rect.Bottom),
                                                                                                                    new SKPoint(rect.Right, rect.Bottom)));
                    break;
                default:
                    // An AxisType value outside the three handled cases throws here.
                    throw new MatchFailureException(@"D:\a\1\s\ViewModels\GraphVM.fs",
                                                    1257, 22);
            }

            FSharpValueOption<ValueTuple<SKPoint, SKPoint>> yAxisLine;
            switch (t.mBB.YAxisSettings.aType)
            {
                case AxisType.Shown:
                    // A Shown y axis needs x = 0 inside the visible x range. It runs from the
                    // bottom of rect to the top, so p1 is the top end.
                    if (t.mBB.XAxisSettings.min <= 0.0 && t.mBB.XAxisSettings.max >= 0.0)
                    {
                        yAxisLine =
                          FSharpValueOption<ValueTuple<SKPoint, SKPoint>>.NewValueSome(new ValueTuple<SKPoint, SKPoint>(new SKPoint(zeroPoint.X, rect.Bottom),
                                                                                                                        new SKPoint(zeroPoint.X, rect.Top)));
                    }
                    else
                    {
                        yAxisLine = FSharpValueOption<ValueTuple<SKPoint, SKPoint>>.ValueNone;
                    }
                    break;
                case AxisType.Hidden:
                    yAxisLine = FSharpValueOption<ValueTuple<SKPoint, SKPoint>>.ValueNone;
                    break;
                case AxisType.External:
                    yAxisLine =
                      FSharpValueOption<ValueTuple<SKPoint, SKPoint>>.NewValueSome(new ValueTuple<SKPoint, SKPoint>(new SKPoint(rect.Left, rect.Bottom),
                                                                                                                    new SKPoint(rect.Left, rect.Top)));
                    break;
                default:
                    throw new MatchFailureException(@"D:\a\1\s\ViewModels\GraphVM.fs",
                                                    1266, 22);
            }

            // One path holds both axes, their arrowheads and their ticks, and is stroked with a
            // single 2-wide paint in t.axisCol.
            if (xAxisLine.IsSome || yAxisLine.IsSome)
            {
                ConcurrentCD axesTracker =
                  new ConcurrentCD(FSharpOption<string>.Some(@"D:\a\1\s\ViewModels\GraphVM.fs"),
                                   FSharpOption<int>.Some(1276));
                SKPath axesPath = new SKPath();
                axesTracker.Add(axesPath);
                NativeGProperties nativeGProp = new NativeGProperties(t.axisCol, 2f, LineStyle.Normal,
                                                                      FSharpValueOption<FastTransform>.ValueNone);
                SKPaint axesPaint = CreateStrokePaint(t, nativeGProp, SKPaintStyle.Stroke);
                axesTracker.Add(axesPaint);

                if (xAxisLine.IsSome)
                {
                    SKPoint p0 = xAxisLine.Item.Item1;
                    SKPoint p1 = xAxisLine.Item.Item2;
                    axesPath.MoveTo(p0);
                    axesPath.LineTo(p1);
                    // The arrowhead is two strokes meeting at the right end p1, starting from
                    // offsets (-15, 10) and (-15, -10) scaled by t.scale, so it points in the +x
                    // direction.
                    axesPath.MoveTo(p1 + SkiaExtensions.Scale(new SKPoint(-15f, 10f), t.scale));
                    axesPath.LineTo(p1);
                    axesPath.LineTo(p1 + SkiaExtensions.Scale(new SKPoint(-15f, -10f), t.scale));
                    if (xNumbers.IsSome)
                    {
                        ValueTuple<double, int, int> range = xNumbers.Item;
                        double spacingx = range.Item1;
                        // Each tick is a vertical stroke 8·scale long, centred on the axis line at
                        // the tick's canvas x. The tick at 0 is left out while the y axis is
                        // shown, where the axes cross.
                        for (int j = range.Item2; j <= range.Item3; j++)
                        {
                            if (j == 0 && t.mBB.Bounds.YAxisSettings.AxisType == AxisType.Shown)
                            {
                                continue;
                            }
                            float screenCoordPt = toSKCoordX.Invoke(j * spacingx);
                            axesPath.MoveTo(new SKPoint(screenCoordPt, p0.Y - 4f * t.scale));
                            axesPath.LineTo(new SKPoint(screenCoordPt, p0.Y + 4f * t.scale));
                        }
                    }
                }

                if (yAxisLine.IsSome)
                {
                    SKPoint p0 = yAxisLine.Item.Item1;
                    SKPoint p1 = yAxisLine.Item.Item2;
                    axesPath.MoveTo(p0);
                    axesPath.LineTo(p1);
                    // Canvas y grows downward, so offsets (-10, 15) and (10, 15) below the top end
                    // p1 form an arrowhead pointing up.
                    axesPath.MoveTo(p1 + SkiaExtensions.Scale(new SKPoint(-10f, 15f), t.scale));
                    axesPath.LineTo(p1);
                    axesPath.LineTo(p1 + SkiaExtensions.Scale(new SKPoint(10f, 15f), t.scale));
                    if (yNumbers.IsSome)
                    {
                        Tuple<double, int, int> range = yNumbers.Item;
                        double spacingy = range.Item1;
                        // The y ticks are horizontal strokes 8·scale long, centred on the y axis
                        // line. The zero tick is skipped while the x axis is shown.
                        for (int j = range.Item2; j <= range.Item3; j++)
                        {
                            if (j == 0 && t.mBB.Bounds.XAxisSettings.AxisType == AxisType.Shown)
                            {
                                continue;
                            }
                            float screenCoordPt = toSKCoordY.Invoke(j * spacingy);
                            axesPath.MoveTo(new SKPoint(p0.X - 4f * t.scale, screenCoordPt));
                            axesPath.LineTo(new SKPoint(p0.X + 4f * t.scale, screenCoordPt));
                        }
                    }
                }

                RetainedPaintableCollection axesCollection = new RetainedPaintableCollection(
                    new RetainedPaintable[]
                    {
                        new RetainedPaintable(RetainedObject.NewRPath(axesPath, axesPaint),
                                              FSharpValueOption<SKMatrix>.ValueNone)
                    },
                    FSharpValueOption<ConcurrentCD>.NewValueSome(axesTracker));
                GraphVM.disposeRPCollection(t.axesPath);
                t.axesPath = axesCollection;
            }

            FSharpOption<Units> xUnit = t.mBB.Bounds.XAxisSettings.Unit;
            // An absent unit is a null FSharpOption and gives an empty suffix. Otherwise the
            // unit's TeX is appended to every number on that axis.
            string u = xUnit == null ? "" : xUnit.Value.TeX;
            FSharpOption<Units> yUnit = t.mBB.Bounds.YAxisSettings.Unit;
            string uy = yUnit == null ? "" : yUnit.Value.TeX;

            float xAxisY = xAxisLine.IsSome ? xAxisLine.Item.Item1.Y : zeroPoint.Y;
            // The anchor for the x label and x numbers is the axis line's canvas y, clamped into
            // [-10·scale, skH - 30·scale] so the text stays near the visible area. For example,
            // with scale 1, skH 400 and an axis at y 420, the anchor becomes 370.
            float adjustedX =
              Math.Max(Math.Min(xAxisY, skH - 30f * t.scale), -10f * t.scale);
            // Without a y axis line, the y label and numbers fall back to the origin's canvas x,
            // which can lie outside rect.
            float yAxisX = yAxisLine.IsSome ? yAxisLine.Item.Item1.X : zeroPoint.X;

            if (!string.IsNullOrEmpty(t.mBB.Bounds.XLabelTex))
            {
                // The x label hangs right-aligned below the right end of the axis, moved 7·scale
                // left and 15·scale down.
                SKPoint gridPt = new SKPoint(rect.Right, adjustedX);
                t.xLabel =
                    FSharpOption<RetainedPaintable>.Some(CreateRetainedPaintable(t, skW, gridPt + SkiaExtensions.Scale(new SKPoint(-7f, 15f), t.scale), CreateMathPainter(t, t.mBB.Bounds.XLabelTex, t.axisCol, 25f), XTextAlign.Right, YTextAlign.Top, false));
            }

            if (!string.IsNullOrEmpty(t.mBB.Bounds.YLabelTex))
            {
                MathPainter measurePainter = CreateMathPainter(t, t.mBB.Bounds.YLabelTex, t.axisCol, 25f);
                float width = measurePainter.Measure(float.PositiveInfinity).Width;
                // A painter is measured first to decide placement, and a second one is made for
                // the stored paintable. Labels wider than 60 unscaled units get right/bottom
                // alignment and a true final flag. For example, width 90 at scale 1.5 gives
                // exactly 60, which still counts as narrow.
                bool wideLabel = width / t.scale > 60f;
                Tuple<XTextAlign, YTextAlign> alignment;
                if (wideLabel)
                {
                    alignment = new Tuple<XTextAlign, YTextAlign>(XTextAlign.Right, YTextAlign.Bottom);
                }
                else
                {
                    alignment = new Tuple<XTextAlign, YTextAlign>(XTextAlign.YAxisNumber, YTextAlign.Top);
                }
                // The y label is anchored at the top of the y axis, 15·scale to the left and
                // 7·scale down.
                SKPoint gridPt = new SKPoint(yAxisX, rect.Top);
                t.yLabel =
                    FSharpOption<RetainedPaintable>.Some(CreateRetainedPaintable(t, skW, gridPt + SkiaExtensions.Scale(new SKPoint(-15f, 7f), t.scale), CreateMathPainter(t, t.mBB.Bounds.YLabelTex, t.axisCol, 25f), alignment.Item1, alignment.Item2, wideLabel));
            }

            // Numbers are rebuilt only if either axis has a tick range. The new collection has no
            // tracker.
            if (xNumbers.IsSome || yNumbers.IsSome)
            {
                List<RetainedPaintable> numbersList = new List<RetainedPaintable>();
                if (xNumbers.IsSome)
                {
                    ValueTuple<double, int, int> range = xNumbers.Item;
                    double spacingx = range.Item1;
                    for (int j = range.Item2; j <= range.Item3; j++)
                    {
                        // Zero is labelled only on an External axis. On other axes the 0 number is
                        // skipped, whether or not the crossing axis is visible.
                        if (j == 0 && t.mBB.XAxisSettings.aType != AxisType.External)
                        {
                            continue;
                        }
                        double value = j * spacingx;
                        float screenX = toSKCoordX.Invoke(value);
                        // Each value is wrapped in TeX braces with the unit appended and drawn at
                        // size 20. It is centred under its tick, 7·scale below the clamped axis
                        // anchor.
                        numbersList.Add(CreateRetainedPaintable(t, skW, new SKPoint(screenX, adjustedX + 7f * t.scale), CreateMathPainter(t, "{" + FormatAxisValue(value) + u + "}", t.axisCol, 20f), XTextAlign.Center, YTextAlign.Top, false));
                    }
                }
                if (yNumbers.IsSome)
                {
                    Tuple<double, int, int> range = yNumbers.Item;
                    double spacingy = range.Item1;
                    for (int j = range.Item2; j <= range.Item3; j++)
                    {
                        if (j == 0 && t.mBB.YAxisSettings.aType != AxisType.External)
                        {
                            continue;
                        }
                        double value = j * spacingy;
                        float screenY = toSKCoordY.Invoke(value);
                        string s = "{" + FormatAxisValue(value) + uy + "}";
                        // Y numbers sit 7·scale left of the y axis, vertically centred on their
                        // tick, using the YAxisNumber horizontal alignment.
                        numbersList.Add(CreateRetainedPaintable(t, skW, new SKPoint(yAxisX - 7f * t.scale, screenY), CreateMathPainter(t, s, t.axisCol, 20f), XTextAlign.YAxisNumber, YTextAlign.Center, false));
                    }
                }
                GraphVM.disposeRPCollection(t.numbers);
                t.numbers =
                    new RetainedPaintableCollection(numbersList.ToArray(), FSharpValueOption<ConcurrentCD>.ValueNone);
            }
        }

        /// <summary>
        /// Draws nothing once the tracker reports disposal, so a collection replaced by
        /// UpdateGraphPaintables is never drawn from freed native objects. Ellipses, paths and
        /// maths cases are handled here. Any other RetainedObject case draws nothing.
        /// </summary>
        internal static void DrawRetainedPaintable(SimpleCD disposeTracker, SKCanvas canvas, RetainedPaintable rp)
        {
            if (disposeTracker.IsDisposed)
            {
                return;
            }

            // An optional matrix is handed to CanvasMatrixSetter before drawing. When there is no
            // matrix, the canvas keeps its current transform.
            ValueOption.Iterate<SKMatrix>(new CanvasMatrixSetter(canvas), rp.matrix);
            RetainedObject source = rp.RetainedSource;
            if (source is RetainedObject.REllipse e)
            {
                canvas.DrawOval(e.item1, e.item2);
            }
            else if (source is RetainedObject.RPath path)
            {
                canvas.DrawPath(path.item1, path.item2);
            }
            else if (source is RetainedObject.RMaths maths)
            {
                // A maths item is drawn at its stored canvas point with the painter's own Draw
                // method.
                SKPoint point = maths.item2;
                maths.item1.Draw(canvas, point.X, point.Y);
            }

            // ResetMatrix puts the canvas back to identity rather than to the matrix it had before
            // the call. So the reset happens only when this item set a matrix.
            if (rp.matrix.IsSome)
            {
                canvas.ResetMatrix();
            }
        }

        /// <summary>
        /// Adds the step from the last sampled point to nextPoint, keeping the path inside rect.
        /// The state flag Inside tells whether the previous point was inside and CurrentPoint holds that point.
        /// Outside points are pinned to the nearest spot on rect, so the path keeps running along
        /// the border and fill shapes stay closed.
        /// </summary>
        internal static void AppendSegmentToPath(SKRect rect, bool shortLines, SKPath path, SKPoint nextPoint,
          DrawingState drawState, bool nextInside, Unit unitVar)
        {
            // A path that is not yet open (CurrDrawnTo false) needs a MoveTo to the previous inside point
            // before any LineTo. Otherwise the first segment would start from the path origin.
            if (drawState.Inside && !drawState.CurrDrawnTo)
            {
                path.MoveTo(drawState.CurrentPoint);
            }

            FSharpValueOption<Tuple<SKPoint, SKPoint>> _;
            // drawState is only read here. The caller must update CurrentPoint, Inside and
            // CurrDrawnTo after each call.
            if (drawState.Inside)
            {
                if (nextInside)
                {
                    path.LineTo(nextPoint);
                    return;
                }

                // Leaving the rectangle: the code draws to the second point constrainedLine
                // returns for the segment, if any. It then pins the path to the spot on rect
                // nearest nextPoint.
                SKPoint from = drawState.CurrentPoint;
                _ =
                  GraphVM.constrainedLine(rect, from,
                                          nextPoint, false,
                                          false);
                if (_.IsSome)
                {
                    path.LineTo(_.Item.Item2);
                }
                path.LineTo(GraphVM.nearest(rect, nextPoint));
                return;
            }

            // Entering the rectangle: only the two points from constrainedLine are added, and
            // nextPoint itself is not. If constrainedLine returns nothing, the path is unchanged.
            if (nextInside)
            {
                SKPoint drawStatesLast = drawState.CurrentPoint;
                _ =
                  GraphVM.constrainedLine(rect, drawStatesLast,
                                          nextPoint, false, false);
                if (_.IsSome)
                {
                    path.LineTo(_.Item.Item1);
                    path.LineTo(_.Item.Item2);
                }
                return;
            }

            // Both points are outside. Unless shortLines is set, a segment that crosses through
            // rect is kept as its clipped part before the path is pinned to the border near
            // nextPoint. With shortLines, that crossing test is skipped.
            if (!shortLines)
            {
                SKPoint from = drawState.CurrentPoint;
                _ =
                  GraphVM.constrainedLine(rect, from,
                                          nextPoint, false,
                                          false);
                if (_.IsSome)
                {
                    path.LineTo(_.Item.Item1);
                    path.LineTo(_.Item.Item2);
                }
            }
            path.LineTo(GraphVM.nearest(rect, nextPoint));
        }

        /// <summary>
        /// True when the Manhattan distance from the current point to skp is below tolerance, or
        /// whenever fill is true. For example, points (10, 10) and (12, 13) give 2 + 3 = 5, which
        /// is within a tolerance of 6.
        /// </summary>
        internal static bool IsWithinTolerance(bool fill, float tolerance, FSharpRef<DrawingState> a, SKPoint skp)
        {
            return Math.Abs(skp.X - (a.contents.CurrentPoint.X)) +
                 Math.Abs(skp.Y - (a.contents.CurrentPoint.Y)) <
                 tolerance || fill;
        }

        /// <summary>
        /// Returns where a value varying linearly from z0 at x0 to z1 at x1 reaches zero. For
        /// example, x0 0, x1 2, z0 -1 and z1 3 give 0 + 2/4 = 0.5. With float operands, equal z0
        /// and z1 give an infinite or NaN result rather than an exception.
        /// </summary>
        internal static double InterpolateLinear(float tupledArg0, float tupledArg1, float tupledArg2, float tupledArg3)
        {
            float x0 = tupledArg0;
            float x1 = tupledArg1;
            float z0 = tupledArg2;
            float z1 = tupledArg3;
            return x0 - z0 * (x1 - x0) / (z1 - z0);
        }

        /// <summary>
        /// An edge is (i, t2, b). When b is true, the edge is vertical at xs[i] between ys[t2] and
        /// ys[t2+1], and its zero crossing is taken along y. When b is false, the edge is
        /// horizontal at ys[t2] between xs[i] and xs[i+1]. The indices must leave room for i+1 or
        /// t2+1 in the arrays.
        /// </summary>
        internal static V2D ComputeEdgeIntersection(float[] xs, float[] ys, float[,] z,
          ValueTuple<int, int, bool> _arg4)
        {
            int t2 = _arg4.Item2;
            bool b = _arg4.Item3;
            int i = _arg4.Item1;
            return
              b
                ? new V2D(xs[i], InterpolateLinear(ys[t2], ys[t2 + 1], z[i, t2],
                                                           z[i, t2 + 1]))
                : new V2D(InterpolateLinear(xs[i], xs[i + 1], z[i, t2], z[i + 1, t2]),
                          ys[t2]);
        }

        /// <summary>
        /// Adds one cell segment from startEdge to endEdge to the contours list, joining it to
        /// existing chains where it can. The flag paired with each edge decides whether that end is
        /// searched for at all.
        /// </summary>
        internal static void AddContourSegment(float[] xs, float[] ys, float[,] z,
          List<Contour> contours,
          Tuple<ValueTuple<int, int, bool>, bool> tupledArg0,
          Tuple<ValueTuple<int, int, bool>, bool> tupledArg1)
        {
            bool searchStart = tupledArg0.Item2;
            ValueTuple<int, int, bool> startEdge = tupledArg0.Item1;
            bool searchEnd = tupledArg1.Item2;
            ValueTuple<int, int, bool> endEdge = tupledArg1.Item1;
            // When no search is made, b and d stay null, which counts as no match.
            FSharpOption<Contour> b =
              searchStart
                ? SeqModule.TryFind<Contour>(new ContourStartsAt(startEdge), contours)
                : null;
            FSharpOption<Contour> d =
              searchEnd
                ? SeqModule.TryFind<Contour>(new ContourEndsAt(endEdge), contours)
                : null;
            Contour cont;
            V2D v;
            // With no match at either end, the segment starts a new contour holding both edge
            // crossings.
            if (b == null)
            {
                if (d == null)
                {
                    contours.Add(new Contour(startEdge, endEdge,
                                             ComputeEdgeIntersection(xs, ys, z, startEdge),
                                             ComputeEdgeIntersection(xs, ys, z, endEdge)));
                    return;
                }

                // Only the ContourEndsAt search for endEdge matched. That contour is extended
                // backward with startEdge and its crossing point.
                cont = d.Value;
                v = ComputeEdgeIntersection(xs, ys, z, startEdge);
                cont.AddBackward(startEdge, v);
                return;
            }

            if (d == null)
            {
                // Only the ContourStartsAt search for startEdge matched. That contour is extended
                // forward with endEdge.
                cont = b.Value;
                v = ComputeEdgeIntersection(xs, ys, z, endEdge);
                cont.AddForward(endEdge, v);
                return;
            }

            // Both ends matched. The start-side contour is extended forward with endEdge first.
            cont = d.Value;
            Contour fwCon = b.Value;
            v = ComputeEdgeIntersection(xs, ys, z, endEdge);
            fwCon.AddForward(endEdge, v);
            // If the two matches are different contours, the end-side one is joined onto the
            // start-side contour's head and removed from the list. If both matched the same
            // contour, no merge happens, so it is not joined to itself.
            if (!LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<Contour>(fwCon, cont))
            {
                fwCon.AddContourToHead(cont);
                contours.Remove(cont);
            }
        }
    }
}
