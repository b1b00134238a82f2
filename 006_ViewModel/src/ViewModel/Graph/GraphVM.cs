using GraphRendering;
using GraphTypes;
using V2D = GraphTypes.Vector2D;
using Formula = Formulas.Formula;
using Formulas;
using Mathematics.SymbolicAlgebra.Substitution;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using SkiaSharp;
using System;
using System.Collections.Immutable;
using System.Linq;
using ViewModel.FastGraphs;
using static FSUtils.ImmArray;
namespace ViewModel.Graph
{
    [Serializable]
    public partial class GraphVM : IDisposable
    {
        internal MutableVarHolder.MutableVarHolder mutables;
        internal MachineGraph graphDef;
        internal IEvent<FSharpHandler<Unit>, Unit> invalidatePublished;
        internal Blocker invalidateBlocker;
        //for this session
        internal CalcBB bounds;
        internal ImmutableArray<Tuple<FastGraph, NativeGProperties, GAppear>> graphics;
        internal bool[] graphsValid;
        internal RetainedPaintableCollection[] graphPaths;
        internal (float, float) skWskHtracker;
        internal bool axesValid;
        internal FSharpSet<int> appearing;
        internal FSharpOption<RetainedPaintable> yLabel;
        internal FSharpOption<RetainedPaintable> xLabel;
        internal RetainedPaintableCollection numbers;
        internal RetainedPaintableCollection gridPath;
        internal RetainedPaintableCollection axesPath;
        internal SKColor axisCol;
        internal FSharpValueOption<int> beingDragged;
        internal ImmutableArray<(MutableFloat, MutableFloat, MachineDragOptions)> draggablePoints;
        internal ImmutableArray<(char, UpdatingCondition)> toggleStatements;
        internal ImmutableArray<(char, FastShape, bool)> toggleShapes;
        internal FSharpFunc<FastGraph, FSharpValueOption<(MutableFloat, MutableFloat, MachineDragOptions)>> getDraggablePoint;
        internal FSharpFunc<FastGraph, FSharpValueOption<(char, FastShape, bool)>> getToggleShape;
        internal FSharpFunc<FastGraph, FSharpValueOption<(char, UpdatingCondition)>> getToggleStatement;

        internal FSharpMap<char, int[]> graphMap;

        internal float scale;

        public void ProcessTouch(double xfX, double xfY, double xfW, double xfH, Touch tch)
        {
            //the math thing (where the axis y vals and where the actual picture is not equal)
            var axisRectHeights = graphDef.externalYTextWidth / graphDef.totalWidth;//as a percentage of the total height
            var axisRectWidths = graphDef.externalXTextHeight / graphDef.totalHeight;//as a percentage of the total width

            // Maps pixels to plot units. With a 0.1 margin and a touch at 55% of the width, (0.55
            // - 0.1) / 0.9 = 0.5, which is the midpoint of min and max.
            var x = (xfX / xfW - axisRectHeights) / (1 - axisRectHeights) * (bounds.XAxisSettings.max - bounds.XAxisSettings.min) + bounds.XAxisSettings.min;
            var y = (xfY / xfH - axisRectWidths) / (1 - axisRectWidths) * (bounds.YAxisSettings.max - bounds.YAxisSettings.min) + bounds.YAxisSettings.min;
            switch (tch)
            {
                case Touch.Entered:
                    //do nothing
                    break;
                case Touch.Pressed:
                    if (x >= bounds.XAxisSettings.min && y >= bounds.YAxisSettings.min)
                    {
                        // The axis settings are lazy, so they are refreshed before point positions
                        // are measured against them.
                        if (draggablePoints.Length > 0)//then don't auto calc it
                        {
                            bounds.XAxisSettings = bounds.getXAS();//update the values
                            bounds.YAxisSettings = bounds.getYAS();//as they're lazy
                        }
                        //if we are not being dragged, then check if we are close to one of the points
                        var transPoints = map(FuncConvert.FromFunc(((MutableFloat, MutableFloat, MachineDragOptions) tpl) =>
                        {
                            var (x2, y2, _) = tpl;
                            // This is the inverse of the mapping above. It gives the result as a
                            // squared pixel distance from the touch, so no square root is needed.
                            var xa = (float)(axisRectHeights + (x2.Value - bounds.XAxisSettings.min) / (bounds.XAxisSettings.max - bounds.XAxisSettings.min) * (1.0 - axisRectHeights)) * xfW;
                            var ya = (float)(axisRectWidths + (y2.Value - bounds.YAxisSettings.min) / (bounds.YAxisSettings.max - bounds.YAxisSettings.min) * (1.0 - axisRectWidths)) * xfH;

                            return (xa - xfX) * (xa - xfX) + (ya - xfY) * (ya - xfY);
                        }), draggablePoints);
                        // The start value is a squared 20-pixel radius. Only points closer than
                        // that can be grabbed. Because the test is strict, a tie keeps the earlier
                        // index.
                        FSharpRef<double> x2y2Best = new FSharpRef<double>(20*20);
                        FSharpRef<int> indexOf = new FSharpRef<int>(0);
                        SeqModule.IterateIndexed(FuncConvert.FromAction<int, double>((index, distConc) =>
                        {
                            if (distConc < x2y2Best.contents)
                            {
                                x2y2Best.contents = distConc;
                                indexOf.contents = index;
                                // This is set on every improvement, so after the loop it holds the
                                // index of the closest point in draggablePoints.
                                beingDragged = FSharpValueOption<int>.NewValueSome(index);
                            }
                        }), transPoints);//now the best is found
                        // Statements toggle only when the press grabbed no point.
                        if (!beingDragged.IsSome)//when not being dragged (or one just clicked):
                        {
                            foreach (var (c, uc) in toggleStatements)//easiest to find which is in range, then get its index and toggle it.
                            {
                                // The touch position is bound to the plot's x and y variables and
                                // combined with the condition's own substitutions.
                                var subs = new Substitutions(ImmutableArray.Create(new Tuple<char, Formula>(bounds.Bounds.XVar, Formula.Fl(x)), new Tuple<char, Formula>(bounds.Bounds.YVar, Formula.Fl(y))), null);
                                if (uc.evaluateWith(Substitutions.Combine(uc.igs.Subs, subs)))
                                {
                                    var tVal = mutables.floatD[c].Value;
                                    // Values below .5 become 1 and all others become 0, so any
                                    // stored value flips to a clean 0 or 1.
                                    mutables.TrySetVars(ImmutableArray.Create(new ValueTuple<char, double>(c, tVal < .5 ? 1.0 : 0)));//easy to mess up, but really if problems occur it's just one value and the user can reset.
                                }
                            }
                        }
                        foreach (var (c, fs, b) in toggleShapes)
                        {
                            // Shapes flagged false are ignored while a point is grabbed. Shapes
                            // flagged true still toggle together with the drag.
                            if (beingDragged.IsSome && !b)
                            {
                                continue;
                            }

                            CalculatedShape cd = fs.Calculate();

                            bool possiblyIn;
                            if (cd is CalculatedShape.Point cdp)
                            {
                                var dx = GraphDrawing.ScaleXToDrawable(this, xfW, axisRectHeights, cdp._p.X) - xfX;
                                var dy = GraphDrawing.ScaleYToDrawable(this, xfH, axisRectWidths, cdp._p.Y) - xfY;
                                // A point has no area, so it is hit within the same 20-pixel
                                // radius as dragging, measured in drawable pixels.
                                possiblyIn = dx * dx + dy * dy < 400;
                            }
                            else
                            {
                                // Other shapes are hit-tested in plot units instead.
                                possiblyIn = cd.Contains(new V2D(x, y));
                            }

                            if (possiblyIn)
                            {

                                var tVal = mutables.floatD[c].Value;
                                mutables.TrySetVars(ImmutableArray.Create(new ValueTuple<char, double>(c, tVal < .5 ? 1.0 : 0)));//easy to mess up, but really if problems occur it's just one value and the user can reset.
                            }
                        }
                    }
                    break;
                case Touch.Moved:
                    // Moves outside the plot are ignored, so a dragged point stays at its last
                    // in-range position.
                    if (x >= bounds.XAxisSettings.min && x <= bounds.XAxisSettings.max)
                    {
                        if (y >= bounds.YAxisSettings.min && y <= bounds.YAxisSettings.max)
                        {
                            var maybeB = beingDragged;
                            ValueOption.Iterate(new GraphDrawing.DragPointUpdater(this, x, y), maybeB);

                            break;
                        }
                    }
                    break;
                case Touch.Released:
                case Touch.Cancelled:
                case Touch.Exited:
                    // Any of these ends the drag. The next press must grab again.
                    beingDragged = FSharpValueOption<int>.ValueNone;//not being dragged anymore
                    break;
                case Touch.WheelChanged:
                    break;
                default:
                    // Touch values outside the cases above throw.
                    throw new MatchFailureException("D:\\a\\1\\s\\ViewModels\\GraphVM.fs", 334, 14);
            }
        }

        /// <summary>
        /// True if any graphic has a draggable point, a toggle shape or a toggle statement.
        /// </summary>
        public bool HasDraggablePointsOrClickToToggles => graphDef.graphics.Any(new GraphDrawing.HasInteractiveElement(this).Invoke);

        public IEvent<FSharpHandler<Unit>, Unit> InvalidateSurface => invalidatePublished;

        #region IDisposable Support

        void IDisposable.Dispose()
        {
            var arr = graphPaths;
            if (arr == null) { throw new ArgumentNullException("array"); }

            for (var i = 0; i < arr.Length; i++)
            {
                disposeRPCollection(arr[i]);
            }
            // The shared axis, grid and number drawings are released after the per-graph ones.
            foreach (var t in new[] { axesPath, gridPath, numbers })
            {
                disposeRPCollection(t);
            }
            foreach (var s in subscriptions) s.Dispose();
        }

        internal static void disposeRPCollection(RetainedPaintableCollection rp)
        {
            rp.Dispose();
        }
        #endregion
        //utility functions to help with calculation.



        internal static bool approxInRect(SKRect rect, SKPoint p)
        {
            var left = rect.Left;
            var right = rect.Right;
            var top = rect.Top;
            var bottom = rect.Bottom;
            var width = rect.Width;
            var height = rect.Height;
            // The slack is 0.01% of each side. With a width of 500 that is 0.05 pixels, so
            // projected points that land just outside through float rounding still count as
            // inside.
            float widthp = width * .0001f;
            float heightp = height * .0001f;
            return left - widthp <= p.X && p.X <= right + widthp && top - heightp <= p.Y && p.Y <= bottom + heightp;
        }
        /// <summary>
        /// Returns where the ray from p through q meets the border, and its t. A t above 1 lies
        /// beyond q.
        /// </summary>
        internal static Tuple<SKPoint, float> project(SKRect rect, SKPoint p, SKPoint q)
        {
            //find t, where p + t*(pq) hits the rectangle at the first place possible. 

            var left = rect.Left;
            var right = rect.Right;
            var top = rect.Top;
            var bottom = rect.Bottom;

            var bl = new SKPoint(left, bottom);
            var tl = new SKPoint(left, top);
            var tr = new SKPoint(right, top);
            var br = new SKPoint(right, bottom);

            float t;
            //right side gets special consideration

            if (q.X > p.X && q.Y <= p.Y)
            {
                // Screen y grows downward, so this branch is for rays heading right and up. The
                // side of the top-right corner the ray passes decides between the right edge and
                // the top edge.
                if (SkiaExtensions.Cross(p - tr, q - tr) <= 0)
                {
                    t = (right - p.X) / (q.X - p.X);
                }
                else
                {
                    t = (top - p.Y) / (q.Y - p.Y);

                }
            }
            else if (q.X <= p.X && q.Y < p.Y)
            {
                // For rays heading up and not right, the top-left corner decides between the top
                // edge and the left edge.
                if (SkiaExtensions.Cross(p - tl, q - tl) <= 0)
                {
                    t = (top - p.Y) / (q.Y - p.Y);
                }
                else
                {
                    t = (left - p.X) / (q.X - p.X);
                }
            }
            else
            {
                // All remaining directions, downward or flat to the left, go through the
                // bottom-edge computation.
                t = GraphDrawing.ComputeClipParameter(p, q, left, right, bottom, bl, br, null);
            }

            // With p.X 0, q.X 10 and right 5, t is 0.5 and the result lies halfway from p to q.
            return new Tuple<SKPoint, float>(p + SkiaExtensions.Scale(q - p, t), t);
        }
        internal static  SKPoint nearest(SKRect rect, SKPoint p)
        {
            //find the nearest point in the rectangle.
            var left = rect.Left;
            var right = rect.Right;
            var top = rect.Top;
            var bottom = rect.Bottom;
            // Clamps each axis on its own, so a point beyond a corner maps to that corner.
            return new SKPoint(Math.Min(Math.Max(p.X, left), right), Math.Min(Math.Max(p.Y, top), bottom));
        }


        internal static FSharpValueOption<SKPoint> firstOnHalfLine(SKRect rect, SKPoint p, SKPoint q)
        {
            //p is the location of the mouse currently, q is the location of the first mouse press
            if (approxInRect(rect, p))
            {
                return FSharpValueOption<SKPoint>.NewValueSome(p);
            }

            // Projects from the press toward the current point.
            var tup = project(rect, q, p);
            // A crossing that lies beyond the current point is rejected.
            if (tup.Item2 <= 1.0001f && approxInRect(rect, tup.Item1))//t is between 0 and 1, this isn't the whole half line, but that's ok.
            {
                return FSharpValueOption<SKPoint>.NewValueSome(tup.Item1);
            }
            else
            {
                return FSharpValueOption<SKPoint>.ValueNone;
            }
        }
        internal static FSharpValueOption<SKPoint> firstOnLine(SKRect rect, SKPoint p, SKPoint q)
        {
            //p is the location of the mouse currently, q is the location of the first mouse press
            var tup = project(rect, q, p);
            // Unlike the half-line case, a crossing at any t is accepted.
            if (approxInRect(rect, tup.Item1))
            {
                return FSharpValueOption<SKPoint>.NewValueSome(tup.Item1);
            }
            else
            {
                return FSharpValueOption<SKPoint>.ValueNone;
            }
        }

        /// <summary>
        /// gives the start of a non-degenerate line in a rectangle. The question is the order of the points.
        /// Options are p later with false, p with true, q later with false, q with true.
        /// 
        /// this is meant to be used in the curve-shape. b is if it's parallel.
        /// </summary>
        internal static FSharpValueOption<SKPoint> start(SKRect rect, SKPoint p, SKPoint q, bool b) => b ? firstOnLine(rect, p, q) : firstOnHalfLine(rect, p, q);
        internal static FSharpValueOption<Tuple<SKPoint, SKPoint>> constrainedLine(SKRect rect, SKPoint p1, SKPoint p2, bool b1, bool b2)
        {

            // Each end is clipped from the far end toward itself. Its flag chooses whole-line or
            // half-line clipping.
            var res1 = start(rect, p1, p2, b1);
            var res2 = start(rect, p2, p1, b2);
            if (res1.IsSome && res2.IsSome)
            {
                // The double swap leaves the p1 end first and the p2 end second.
                var (sk1, sk2) = (res2.Value, res1.Value);
                return FSharpValueOption<Tuple<SKPoint, SKPoint>>.NewValueSome(new Tuple<SKPoint, SKPoint>(sk2, sk1));
            }
            else
            {
                // The line is None if either end has no point inside.
                return FSharpValueOption<Tuple<SKPoint, SKPoint>>.ValueNone;//there is no option
            }
        }


        /// <summary>
        /// Intersects the box with the rectangle. If the result is empty it is None. Touching edges
        /// give a zero-size box.
        /// </summary>
        internal static FSharpValueOption<Tuple<SKPoint, SKPoint>> constrainedRectangle(SKRect rect, SKPoint p1, SKPoint p2)//needs p1 <= p2
        {
            var nwTemp = new SKPoint(Math.Max(rect.Left, p1.X), Math.Max(rect.Top, p1.Y));
            var seTemp = new SKPoint(Math.Min(rect.Right, p2.X), Math.Min(rect.Bottom, p2.Y));
            if (nwTemp.X <= seTemp.X && nwTemp.Y <= seTemp.Y)
                return FSharpValueOption<Tuple<SKPoint, SKPoint>>.NewValueSome(new Tuple<SKPoint, SKPoint>(nwTemp, seTemp));
            else return FSharpValueOption<Tuple<SKPoint, SKPoint>>.ValueNone;
        }

        /// <summary>
        /// goes through all the graphs, collecting the draggable points, toggle shapes and toggle statements.
        /// </summary>
        /// <param name="gStep">the current graph step</param>
        internal void getDraggablesAndToggles(int gStep)
        {
            // Each array keeps only the graphics that yield a value, in graph order.
            draggablePoints = chooseV(new GraphDrawing.DraggablePointSelectorAtStep { @this = this, gStep = gStep }, graphDef.graphics);
            toggleShapes = chooseV(new GraphDrawing.ToggleShapeSelectorAtStep { @this = this, gStep = gStep }, graphDef.graphics);
            toggleStatements = chooseV(new GraphDrawing.ToggleStatementSelectorAtStep { @this = this, gStep = gStep }, graphDef.graphics);
        }

        /// <summary>
        /// goes through graphics, getting key (graphlink combo letter) to indexed value (graphic references)
        /// </summary>
        internal FSharpMap<char, int[]> getGraphMap()
        {
            // Takes the set of variables each graphic uses.
            var linkSomehow = map(GraphDrawing.ParamsUnionSelector.Instance, graphics);

            var unioned = SetModule.UnionMany<char>(linkSomehow);

            // Each letter maps to the ascending indices of the graphics that carry it. The sets
            // {a}, {a,b} and {} give a→[0,1] and b→[1].
            return MapModule.OfSeq(new GraphDrawing.VarsInGraphsEnumerator(this, linkSomehow, unioned, null, 0, null));
        }

        /// <summary>
        /// An unknown letter gives an empty array instead of throwing.
        /// </summary>
        internal int[] getGraphs(char c) => (graphMap.ContainsKey(c)) ? graphMap[c] : new int[0];
    }
}
