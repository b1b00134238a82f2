/*
 * Supports a graph view model by turning its state into SkiaSharp drawing: equality and hashing
 * for retained drawable items, propagation of variable changes and substitution refreshes to the
 * graphs and axes, mapping of plot coordinates onto the drawable area, paints and LaTeX labels,
 * and adaptive sampling of parametric curves into an SKPath. Changes run SetVariableAndRefresh or
 * RefreshWithSubstitutions, which push an MCUpdate to the affected graphs, recompute axis settings
 * and clear axesValid. Drawing goes through CreateCoordinateTransform, TraceCurveSegments and
 * UpdateDrawingState, threading a DrawingState along each sampled point.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

using CSharpMath.Atom;
using CSharpMath.Rendering.FrontEnd;
using CSharpMath.SkiaSharp;

using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

using SkiaSharp;

namespace GraphRendering
{
    internal static partial class GraphDrawing
    {
        /// <summary>
        /// Seeds the hash with the case tag (0, 1 or 2), then folds in item2 and then item1 with
        /// the same shift-and-add mix. Any tag outside 0–2 returns the tag itself. Equal objects
        /// get equal hashes because RetainedObjectsEqual compares exactly these fields with the
        /// same comparer.
        /// </summary>
        internal static int ComputeRetainedHash(IEqualityComparer comp, ViewModel.Graph.RetainedObject @this, Microsoft.FSharp.Core.Unit unitVar)
        {
            var hashCode = 0;
            switch (@this.Tag)
            {
                case 0:
                    {
                        var _unboxed = (ViewModel.Graph.RetainedObject.REllipse)@this;
                        hashCode = 0;
                        hashCode = -1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, _unboxed.item2) + ((hashCode) << 6) + ((hashCode) >> 2);
                        hashCode = -1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, _unboxed.item1) + ((hashCode) << 6) + ((hashCode) >> 2);
                        return hashCode;
                    }
                case 1:
                    {
                        var _unboxed = (ViewModel.Graph.RetainedObject.RPath)@this;
                        hashCode = 1;
                        hashCode = -1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, _unboxed.item2) + ((hashCode) << 6) + ((hashCode) >> 2);
                        hashCode = -1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, _unboxed.item1) + ((hashCode) << 6) + ((hashCode) >> 2);
                        return hashCode;
                    }
                case 2:
                    {
                        var _unboxed = (ViewModel.Graph.RetainedObject.RMaths)@this;
                        hashCode = 2;
                        hashCode = -1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, _unboxed.item2) + ((hashCode) << 6) + ((hashCode) >> 2);
                        hashCode = -1640531527 + Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, _unboxed.item1) + ((hashCode) << 6) + ((hashCode) >> 2);
                        return hashCode;
                    }
                default:
                    {
                        return @this._tag;
                    }
            }
        }

        /// <summary>
        /// Objects with different tags are never equal. For a matching tag, item1 is compared
        /// first, and item2 only if item1 matches. Unknown tags compare equal on the tag alone.
        /// </summary>
        internal static bool RetainedObjectsEqual(ViewModel.Graph.RetainedObject @this, ViewModel.Graph.RetainedObject that, IEqualityComparer comp, Microsoft.FSharp.Core.Unit unitVar)
        {
            int num = @this._tag;
            int num2 = that._tag;
            if (num == num2)
            {
                switch (@this.Tag)
                {
                    case 0:
                        {
                            var _unboxed = (ViewModel.Graph.RetainedObject.REllipse)@this;
                            var _unboxed0 = (ViewModel.Graph.RetainedObject.REllipse)that;
                            if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<SKRect>(comp, _unboxed.item1, _unboxed0.item1))
                            {
                                return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<SKPaint>(comp, _unboxed.item2, _unboxed0.item2);
                            }
                            return false;
                        }
                    case 1:
                        {
                            var _unboxed = (ViewModel.Graph.RetainedObject.RPath)@this;
                            var _unboxed0 = (ViewModel.Graph.RetainedObject.RPath)that;
                            if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<SKPath>(comp, _unboxed.item1, _unboxed0.item1))
                            {
                                return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<SKPaint>(comp, _unboxed.item2, _unboxed0.item2);
                            }
                            return false;
                        }
                    case 2:
                        {
                            var _unboxed = (ViewModel.Graph.RetainedObject.RMaths)@this;
                            var _unboxed0 = (ViewModel.Graph.RetainedObject.RMaths)that;
                            if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<MathPainter>(comp, _unboxed.item1, _unboxed0.item1))
                            {
                                return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<SKPoint>(comp, _unboxed.item2, _unboxed0.item2);
                            }
                            return false;
                        }
                    default:
                        {
                            return true;
                        }
                }
            }
            return false;
        }

        /// <summary>
        /// The returned function takes a graph index. It carries the update and the view model so
        /// that ArrayModule.Iterate can apply the same MCUpdate to each graph.
        /// </summary>
        internal static FSharpFunc<int, Microsoft.FSharp.Core.Unit> CreateVariableUpdater(ViewModel.Graph.GraphVM @this, MachineCalc.MCUpdate mcu)
        {
            var t = @this;
            return new GraphInvalidationUpdater { mcu = mcu, @this = t };
        }

        /// <summary>
        /// Returns true when the change needs a redraw: either an updated graph satisfies
        /// GraphAppearingPredicate, or the variable is among the bounds variables and the axes were
        /// rebuilt.
        /// </summary>
        internal static bool SetVariableAndRefresh(ViewModel.Graph.GraphVM @this, char variable, double value)
        {
            var t = @this;
            var mcu = MachineCalc.MCUpdate.NewSetVar(new System.ValueTuple<char, double>(variable, value));
            var graphsToUpdate = t.getGraphs(variable);
            FSharpFunc<int, Microsoft.FSharp.Core.Unit> obj = CreateVariableUpdater(@this, mcu);
            // The graphs are updated before the predicate check further down, so that check sees
            // their post-update state.
            ArrayModule.Iterate(obj, graphsToUpdate);
            // Axis settings are recomputed only when the bounds depend on this variable. Clearing
            // axesValid makes the axes be rebuilt.
            var variablesRelevant = t.mBB.Bounds.Variables.Contains(variable);
            if (variablesRelevant)
            {
                var bb = t.mBB;
                bb.XAxisSettings = bb.getXAS();
                var bb0 = t.mBB;
                bb0.YAxisSettings = bb0.getYAS();
                t.axesValid = false;
            }
            var linesRelevant = ArrayModule.Exists(new GraphAppearingPredicate { @this = t }, graphsToUpdate);
            if (linesRelevant)
            {
                return true;
            }
            return variablesRelevant;
        }

        internal static void QueueInvalidateIfChanged(ViewModel.Graph.GraphVM @this, ImmutableArray<ValueTuple<char, double>> l)
        {
            var t = @this;
            // Each (variable, value) pair is mapped to a bool by CharValueFilter. A single true
            // queues one invalidation, and an empty array queues nothing.
            var lookups = FSUtils.ImmArray.map(new CharValueFilter { @this = @this }, l);
            if (SeqModule.Exists(IdentityBool.Instance, lookups))
            {
                t.invalidateBlocker.Queue();
                return;
            }
        }

        /// <summary>
        /// Unlike SetVariableAndRefresh, this refreshes everything unconditionally. It rebuilds
        /// both axis settings, applies the Refresh update to every graphic by index, and rebuilds
        /// graphMap from the updated graphics. Only then does it queue an invalidation.
        /// </summary>
        internal static void RefreshWithSubstitutions(ViewModel.Graph.GraphVM @this, Tuple<Mathematics.SymbolicAlgebra.Substitution.Substitutions, ImmutableArray<ValueTuple<char, double>>> refreshArgs)
        {
            var t = @this;
            Mathematics.SymbolicAlgebra.Substitution.Substitutions substitutions = refreshArgs.Item1;
            ImmutableArray<ValueTuple<char, double>> additionalEnvironment = refreshArgs.Item2;
            var mcu = MachineCalc.MCUpdate.NewRefresh(substitutions, additionalEnvironment);
            var bb = t.mBB;
            bb.XAxisSettings = bb.getXAS();
            var bb0 = t.mBB;
            bb0.YAxisSettings = bb0.getYAS();
            t.axesValid = false;
            var source = t.graphics;
            SeqModule.IterateIndexed(new GraphAppearanceUpdater { @this = t, McUpdate = mcu }, source);
            t.graphMap = t.getGraphMap();
            t.invalidateBlocker.Queue();
        }

        /// <summary>
        /// Maps x linearly so that the axis min lands at xStartRelativeToDrawable·xfW and the axis
        /// max lands at xfW. Example: with min −10, max 10, start 0.1, xfW 500 and x 0, the
        /// calculation is 10/20 = 0.5, then ×0.9 = 0.45, then +0.1 = 0.55, then ×500 = 275. If max
        /// equals min, the double division gives infinity or NaN rather than throwing.
        /// </summary>
        internal static double ScaleXToDrawable(ViewModel.Graph.GraphVM t, double xfW, double xStartRelativeToDrawable, double x)
        {
            double tupledArg = x;
            var bb = t.mBB;
            double item = tupledArg - bb.XAxisSettings.min;
            var bb0 = t.mBB;
            return ((((item / ((bb0.XAxisSettings.max - bb0.XAxisSettings.min))) * ((1d - xStartRelativeToDrawable))) + xStartRelativeToDrawable) * xfW);
        }

        /// <summary>
        /// Same linear map as ScaleXToDrawable, using the Y axis settings and height. The result
        /// increases as y increases.
        /// </summary>
        internal static double ScaleYToDrawable(ViewModel.Graph.GraphVM t, double xfH, double yStartRelativeToDrawable, double y)
        {
            double tupledArg = y;
            var bb = t.mBB;
            double item = tupledArg - bb.YAxisSettings.min;
            var bb0 = t.mBB;
            return ((((item / ((bb0.YAxisSettings.max - bb0.YAxisSettings.min))) * ((1d - yStartRelativeToDrawable))) + yStartRelativeToDrawable) * xfH);
        }

        internal static int CountAdjusts(ViewModel.Graph.GraphVM t, int i)
        {
            // Counts the adjust entries on both items of draggable point i.
            return t.draggablePoints[i].Item2.adjusts.Length + t.draggablePoints[i].Item1.adjusts.Length;
        }

        /// <summary>
        /// The first entry is the dragged variable at its new value. Each variable in point.adjusts
        /// then follows with its current value shifted by the same difference. Example: point 2
        /// dragged to 5 gives diff 3, so an adjusted 'b' at 1 becomes ('b', 4). A variable listed
        /// twice in adjusts appears twice.
        /// </summary>
        internal static ImmutableArray<ValueTuple<char, double>> BuildDraggedPoints(ViewModel.Graph.GraphVM t, char variable, double newValue, ViewModel.FastGraphs.MutableFloat point)
        {
            var t0 = t;
            double diff = newValue - point.Value;
            var initialValues = ImmutableArray.CreateBuilder<ValueTuple<char, double>>();
            initialValues.Add(new System.ValueTuple<char, double>(variable, newValue));
            var adjusts = point.adjusts;
            // Walks the F# list by its tail. The empty list has a null tail, so an empty adjusts
            // list adds nothing.
            var tail = adjusts.TailOrNull;
            while (tail != null)
            {
                char x = adjusts.HeadOrDefault;
                double item = t0.mutables.floatD[x].Value;
                initialValues.Add(new System.ValueTuple<char, double>(x, item + diff));
                adjusts = tail;
                tail = adjusts.TailOrNull;
            }
            return initialValues.ToImmutable();
        }

        /// <summary>
        /// The six transform coefficients are evaluated once, here. The returned mapper keeps those
        /// values, so later variable changes take effect only when a new mapper is created.
        /// </summary>
        internal static FSharpFunc<GraphTypes.Vector2D, SKPoint> CreateCoordinateTransform(FSharpFunc<double, float> toSKCoordX, FSharpFunc<double, float> toSKCoordY, ViewModel.FastGraphs.FastTransform ft)
        {
            var toSKCoordX0 = toSKCoordX;
            var toSKCoordY0 = toSKCoordY;
            double a00 = ft.Calc00.Calculate();
            double a01 = ft.Calc01.Calculate();
            double a02 = ft.Calc02.Calculate();
            double a10 = ft.Calc10.Calculate();
            double a11 = ft.Calc11.Calculate();
            double a12 = ft.Calc12.Calculate();
            return new AffineToSkMapper(toSKCoordX0, toSKCoordY0, a00, a01, a02, a10, a11, a12);
        }

        /// <summary>
        /// When appendSegments is false, the step from state.CurrentPoint to point is drawn into
        /// path, clipped to rect. The returned state always records point, with both its inside
        /// flag and its drawn-to flag set to whether point lies in rect.
        /// </summary>
        internal static ViewModel.Graph.DrawingState UpdateDrawingState(SKRect rect, SKPath path, bool appendSegments, ViewModel.Graph.DrawingState state, SKPoint point, bool skipOutside)
        {
            bool ptWithinBound = rect.Contains(point);
            if (appendSegments)
            {
                AppendSegmentToPath(rect, skipOutside, path, point, state, ptWithinBound, null);
            }
            else
            {
                // A previous inside point that was never drawn to starts a new subpath here, so
                // the next segment begins at it rather than joining an older contour.
                if (state.Inside && !state.CurrDrawnTo)
                {
                    path.MoveTo(state.CurrentPoint);
                }

                if (state.Inside && ptWithinBound)
                {
                    path.LineTo(point);
                }
                else if (state.Inside || ptWithinBound || !skipOutside)
                {
                    var lineNewPen = new PathLineAppender(path, state);
                    var lastPoint = state.CurrentPoint;
                    var intersection = ViewModel.Graph.GraphVM.constrainedLine(rect, lastPoint, point, false, false);
                    Microsoft.FSharp.Core.ValueOption.Iterate(lineNewPen, intersection);
                }
            }
            return new ViewModel.Graph.DrawingState(point, ptWithinBound, ptWithinBound);
        }

        /// <summary>
        /// Returns an antialiased fill paint. The SKPaint is disposable and is not kept here.
        /// </summary>
        internal static SKPaint CreateSolidPaint(SKColor c)
        {
            var skp = new SKPaint();
            skp.Color = c;
            skp.Style = SKPaintStyle.Fill;
            skp.IsAntialias = true;
            return skp;
        }

        /// <summary>
        /// Stroke width is lineWidth scaled by t.scale, and the dash lengths scale with that width.
        /// Example: a weight of 2 gives dashes of 8 on and 4 off.
        /// </summary>
        internal static SKPaint CreateStrokePaint(ViewModel.Graph.GraphVM t, ViewModel.FastGraphs.NativeGProperties style, SKPaintStyle skps)
        {
            SKColor col = style.SkiaColor;
            float weight = style.lineWidth * t.scale;
            SKPaint basicRes;
            var skp = new SKPaint();
            skp.Color = col;
            skp.StrokeWidth = weight;
            skp.Style = skps;
            skp.IsAntialias = true;
            basicRes = skp;
            switch (style.lineStyle)
            {
                case GraphTypes.LineStyle.Normal:
                    {
                        return basicRes;
                    }
                case GraphTypes.LineStyle.Dashed:
                    {
                        basicRes.StrokeCap = SKStrokeCap.Butt;
                        basicRes.PathEffect = SKPathEffect.CreateDash(new float[]
                        {
                            4f * weight,
                            2f * weight
                        }, 0f);
                        return basicRes;
                    }
                case GraphTypes.LineStyle.Dotted:
                    {
                        // A zero-length dash with round caps draws a dot about one stroke width
                        // across every 2·weight along the line.
                        basicRes.StrokeCap = SKStrokeCap.Round;
                        basicRes.PathEffect = SKPathEffect.CreateDash(new float[]
                        {
                            0f,
                            2f * weight
                        }, 0f);
                        return basicRes;
                    }
                default:
                    {
                        // Reached only for a lineStyle value outside the three cases above.
                        throw new Microsoft.FSharp.Core.MatchFailureException("D:\\a\\1\\s\\ViewModels\\GraphVM.fs", 526, 18);
                    }
            }
        }

        /// <summary>
        /// Text wrapped in '$' on both ends has the delimiters removed, and any other text is used
        /// as-is. Example: "$x^2$" has length 5, so num4 is 3 and Substring(1, 3) gives "x^2". "$$"
        /// gives an empty string. The font size is fontSize × scale × 0.8, so 20 at scale 2 becomes
        /// 32. A null text throws at text.Length.
        /// </summary>
        internal static MathPainter CreateMathPainter(ViewModel.Graph.GraphVM t, string text, SKColor color, float fontSize)
        {
            string ml;
            int num = text.Length;
            string latexContent;
            if (num >= 2 && text[0] == '$' && text[num - 1] == '$')
            {
                var num2 = num - 2;
                var num3 = text.Length;
                int num4;
                if (num2 < 0 + num3)
                {
                    num4 = num2;
                }
                else
                {
                    num4 = 0 + num3 - 1;
                }
                int num5 = num4;
                int num6 = num5 - 1 + 1;
                if (num6 <= 0)
                {
                    latexContent = string.Empty;
                }
                else
                {
                    latexContent = text.Substring(1, num6);
                }
            }
            else
            {
                latexContent = text;
            }
            ml = latexContent;
            var painter = new MathPainter();
            painter.LaTeX = ml;
            painter.FontSize = fontSize * t.scale * 0.8f;
            painter.TextColor = color;
            return painter;
        }

        internal static ViewModel.Graph.RetainedPaintable CreateRetainedPaintable(ViewModel.Graph.GraphVM t, float skW, SKPoint position, MathPainter painter, ViewModel.Graph.XTextAlign xAlign, ViewModel.Graph.YTextAlign yAlign, bool rotate)
        {
            // Measured with unlimited width, so the formula is laid out on one line for alignment.
            var startsWithAligned = painter.Measure(float.PositiveInfinity);
            float xComponent;
            switch (xAlign)
            {
                case ViewModel.Graph.XTextAlign.Left:
                    {
                        xComponent = position.X;
                        break;
                    }
                case ViewModel.Graph.XTextAlign.Center:
                    {
                        xComponent = position.X - 0.5f * startsWithAligned.Width;
                        break;
                    }
                case ViewModel.Graph.XTextAlign.Right:
                    {
                        xComponent = position.X - startsWithAligned.Width;
                        break;
                    }
                case ViewModel.Graph.XTextAlign.YAxisNumber:
                    {
                        // Right-aligns the label on position.X, then keeps it at least pad =
                        // 10·scale from both canvas edges. Example: skW 300, width 40, scale 1
                        // gives maxX 250, so rawX −10 is raised to 10. The lower bound is tested
                        // first, so it wins when the canvas is too narrow.
                        var pad = 10f * t.scale;
                        var rawX = position.X - startsWithAligned.Width;
                        var maxX = skW - startsWithAligned.Width - pad;
                        if (rawX < pad)
                        {
                            xComponent = pad;
                        }
                        else if (rawX > maxX)
                        {
                            xComponent = maxX;
                        }
                        else
                        {
                            xComponent = rawX;
                        }

                        break;
                    }
                default:
                    {
                        throw new Microsoft.FSharp.Core.MatchFailureException("D:\\a\\1\\s\\ViewModels\\GraphVM.fs", 550, 22);
                    }
            }
            // Shifts the label vertically by its measured bounds. Line leaves position.Y
            // unchanged, while Top, Bottom and Center subtract the measured top, the bottom or
            // their midpoint.
            float yComponent;
            switch (yAlign)
            {
                case ViewModel.Graph.YTextAlign.Bottom:
                    {
                        yComponent = -startsWithAligned.Bottom;
                        break;
                    }
                case ViewModel.Graph.YTextAlign.Line:
                    {
                        yComponent = 0f;
                        break;
                    }
                case ViewModel.Graph.YTextAlign.Center:
                    {
                        yComponent = -0.5f * (startsWithAligned.Top + startsWithAligned.Bottom);
                        break;
                    }
                case ViewModel.Graph.YTextAlign.Top:
                    {
                        yComponent = -startsWithAligned.Top;
                        break;
                    }
                default:
                    {
                        throw new Microsoft.FSharp.Core.MatchFailureException("D:\\a\\1\\s\\ViewModels\\GraphVM.fs", 563, 22);
                    }
            }
            FSharpValueOption<SKMatrix> possibleRotation;
            // The quarter-turn pivots on the original position, not on the aligned point. The
            // alignment offsets are therefore applied in the unrotated frame.
            if (rotate)
            {
                possibleRotation = FSharpValueOption<SKMatrix>.NewValueSome(SKMatrix.CreateRotation(-(float)3.141592653589793 / 2f, position.X, position.Y));
            }
            else
            {
                possibleRotation = FSharpValueOption<SKMatrix>.ValueNone;
            }
            return new ViewModel.Graph.RetainedPaintable(ViewModel.Graph.RetainedObject.NewRMaths(painter, new SKPoint(xComponent + 0f, yComponent + position.Y)), possibleRotation);
        }

        /// <summary>
        /// Samples the parameter at 100 equal steps after start, so start itself is not sampled and
        /// initialState is expected to hold that point. A sample is accepted when IsWithinTolerance
        /// passes or when constrainedLine finds no part of the step inside rect. Otherwise the step
        /// is refined in two finer passes. Every accepted point is drawn with skipOutside set.
        /// </summary>
        internal static ViewModel.Graph.DrawingState TraceCurveSegments(ViewModel.Graph.GraphVM t, SKRect rect, ViewModel.FastGraphs.MachinePoint machinePoint, SKPath path, ViewModel.Graph.DrawingState initialState, bool forceDraw, bool largeRadius, bool appendSegments, double start, double end, FSharpFunc<GraphTypes.Vector2D, SKPoint> toSkPoint)
        {
            var rect0 = rect;
            double increment = (end - start) / 100;
            // The tolerance is 16·scale or 6·scale, depending on largeRadius.
            float searchRadiusSquared = t.scale * (largeRadius ? 16f : 6f);
            // Held in a ref cell so that updates made in the nested loops carry into the next
            // sample.
            var drawingState = new FSharpRef<ViewModel.Graph.DrawingState>(initialState);
            var backupIncrement = increment / 8d;
            var secondBackupIncrement = increment / 64d;
            for (int i = 1; i < 101; i = i + 1)
            {
                double newInput = start + i * increment;
                SKPoint skp = toSkPoint.Invoke(machinePoint.CalculateWith(newInput));
                if (IsWithinTolerance(appendSegments, searchRadiusSquared, drawingState, skp)
                    || ViewModel.Graph.GraphVM.constrainedLine(rect0, drawingState.contents.CurrentPoint, skp, false, false).Tag == 0)
                {
                    drawingState.contents = UpdateDrawingState(rect0, path, appendSegments, drawingState.contents, skp, true);
                }
                else
                {
                    // First refinement: eight points at eighths of a step, from 7/8 before
                    // newInput up to newInput. j = 0 reuses the point already computed. Example: a
                    // step of 1 gives sub-steps of 0.125.
                    for (int j = -7; j < 1; j = j + 1)
                    {
                        double backupInput = newInput + j * backupIncrement;
                        SKPoint skp1;
                        if (j == 0)
                        {
                            skp1 = skp;
                        }
                        else
                        {
                            skp1 = toSkPoint.Invoke(machinePoint.CalculateWith(backupInput));
                        }
                        SKPoint backupPoint = skp1;
                        if (IsWithinTolerance(appendSegments, searchRadiusSquared, drawingState, backupPoint))
                        {
                            drawingState.contents = UpdateDrawingState(rect0, path, appendSegments, drawingState.contents, backupPoint, true);
                        }
                        else
                        {
                            // Second refinement: eight points at 1/64-step spacing ending at the
                            // rejected backup point. These cover the gap back toward the previous
                            // backup sample.
                            for (int k = -7; k < 1; k = k + 1)
                            {
                                SKPoint skp2;
                                if (k == 0)
                                {
                                    skp2 = backupPoint;
                                }
                                else
                                {
                                    skp2 = toSkPoint.Invoke(machinePoint.CalculateWith(backupInput + k * secondBackupIncrement));
                                }
                                SKPoint finePoint = skp2;
                                // forceDraw makes every finest point be drawn even when the jump
                                // is still too large.
                                if (forceDraw || IsWithinTolerance(appendSegments, searchRadiusSquared, drawingState, finePoint))
                                {
                                    drawingState.contents = UpdateDrawingState(rect0, path, appendSegments, drawingState.contents, finePoint, true);
                                }
                                else
                                {
                                    // Moves to the point without drawing and marks it not drawn
                                    // to. This leaves a gap in the curve where it jumps, and
                                    // UpdateDrawingState later restarts the path from here.
                                    drawingState.contents = new ViewModel.Graph.DrawingState(finePoint, rect0.Contains(finePoint), false);
                                }
                            }
                        }
                    }
                }
            }
            return drawingState.contents;
        }
    }
}
