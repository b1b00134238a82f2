/*
 * Traces the zero level of a sampled grid with a marching-squares pass, and rebuilds one cached
 * drawing of a graph view model. ExtractContours visits every cell of z and sorts its four corners
 * by sign. For each cell the zero level crosses, it hands one segment, or two for a saddle cell,
 * to AddContourSegment, passing the growing list allContours along. Cell sides are keyed by (i, j,
 * flag) triples, and each endpoint carries a flag saying whether that side also belongs to a cell
 * visited earlier. ReplaceGraphPath builds a new RetainedPaintableCollection for entry i of
 * t.graphics through paintablesFromFG, then disposes and replaces entry i of graphPaths.
 */
using System;

namespace GraphRendering
{
    static partial class GraphDrawing {
        /// <summary>
        /// Given an xy rectangle defined by arrays of xs and ys, and a grid z(x,y), renders contours as
        /// a list of paths.
        /// </summary>
        internal static System.Collections.Generic.List<ViewModel.Graph.Contour> ExtractContours(float[] xs, float[] ys, float[,] z) {
            // The list starts empty and is returned as is when no cell crosses zero. This method
            // never adds to it directly: every segment goes through AddContourSegment, which
            // receives the list on each call.
            System.Collections.Generic.List<ViewModel.Graph.Contour> allContours = new System.Collections.Generic.List<ViewModel.Graph.Contour> { };
            // nx counts samples along the first index (i) and ny along the second (j). xs and ys
            // are not read here and are only passed through, so their lengths are not checked
            // against z.
            int nx = z.GetLength(0);
            int ny = z.GetLength(1);
            // Rows j run outermost and columns i innermost, each stopping one short of the last
            // sample because a cell spans samples i..i+1 and j..j+1. If nx or ny is below 2, no
            // cell exists and the result is empty. This order gives the i != 0 and j != 0 flags
            // below their meaning: cells (i-1, j) and (i, j-1) have already been processed, while
            // cells (i+1, j) and (i, j+1) have not.
            for (int j = 0; j <= ny - 2; j++)
            {
                for (int i = 0; i <= nx - 2; i++)
                {
                    // zmin and zmax are the extremes of the cell's four corner samples and are
                    // used only for the range test that follows.
                    var zmin = Math.Min(Math.Min(z[i, j], z[i, j + 1]), Math.Min(z[i + 1, j], z[i + 1, j + 1]));
                    var zmax = Math.Max(Math.Max(z[i, j], z[i, j + 1]), Math.Max(z[i + 1, j], z[i + 1, j + 1]));
                    // Zero must lie in [zmin, zmax], with both ends inclusive. Corners 0.5, 1, 2,
                    // 3 give zmin 0.5, so that cell is skipped; corners 0, 1, 2, 3 pass the test.
                    if (zmax >= 0.0 && zmin <= 0.0)
                    {
                        // Corner naming used by all cases: v1 = (i, j), v2 = (i+1, j), v3 = (i,
                        // j+1), v4 = (i+1, j+1).
                        var v1 = z[i, j];
                        var v2 = z[i + 1, j];
                        var v3 = z[i, j + 1];
                        var v4 = z[i + 1, j + 1];
                        {
                            // Each corner is reduced to one bit, with an exact zero counted on the
                            // non-positive side. The nested ifs test v4, v3, v2 and v1 in that
                            // order, selecting one of 16 sign patterns; 14 of them emit segments
                            // and are numbered 1 to 14. A cell whose corners are all non-positive
                            // passes the range test when some corner is exactly 0, but it emits
                            // nothing. A cell whose corners are all positive never reaches this
                            // point.
                            var v4a = v4 <= 0.0;
                            var v3b = v3 <= 0.0;
                            var v2c = v2 <= 0.0;
                            var v1d = v1 <= 0.0;
                            if (v4a != false)
                            {
                                if (v3b != false)
                                {
                                    if (v2c != false)
                                    {
                                        // Case 1: only v1 is positive, and the segment joins side
                                        // (i, j, true) to side (i, j, false). For the first cell
                                        // (0, 0) both endpoint flags are false.
                                        if (v1d != true)
                                        {
                                            /* 1 */
                                            Tuple<ValueTuple<int, int, bool>, bool> rA = new Tuple<ValueTuple<int, int, bool>, bool>(new ValueTuple<int, int, bool>(i, j, true), i != 0);
                                            Tuple<ValueTuple<int, int, bool>, bool> rB = new Tuple<ValueTuple<int, int, bool>, bool>(new ValueTuple<int, int, bool>(i, j, false), j != 0);
                                            GraphRendering.GraphDrawing.AddContourSegment(xs, ys, z, allContours, rA, rB);
                                        }
                                        // nothing to do, maintain order
                                    }
                                    else
                                    {
                                        if (v1d != false)
                                        {
                                            /* 2 */
                                            Tuple<ValueTuple<int, int, bool>, bool> rA = new Tuple<ValueTuple<int, int, bool>, bool>(new ValueTuple<int, int, bool>(i, j, false), j != 0);
                                            // Endpoints on (i+1, j, true) and (i, j+1, false)
                                            // always carry false, because those sides are shared
                                            // with cells (i+1, j) and (i, j+1), which the loops
                                            // have not reached yet.
                                            Tuple<ValueTuple<int, int, bool>, bool> rB = new Tuple<ValueTuple<int, int, bool>, bool>(new ValueTuple<int, int, bool>(i + 1, j, true), false);
                                            GraphRendering.GraphDrawing.AddContourSegment(xs, ys, z, allContours, rA, rB);
                                        }
                                        else
                                        {
                                            // v1 == false
                                            /* 3 */
                                            Tuple<ValueTuple<int, int, bool>, bool> rA = new Tuple<ValueTuple<int, int, bool>, bool>(new ValueTuple<int, int, bool>(i, j, true), i != 0);
                                            // Case 3: v1 and v2 are positive while v3 and v4 are
                                            // not, so the segment runs between the two true-flag
                                            // sides at columns i and i+1.
                                            Tuple<ValueTuple<int, int, bool>, bool> rB = new Tuple<ValueTuple<int, int, bool>, bool>(new ValueTuple<int, int, bool>(i + 1, j, true), false);
                                            GraphRendering.GraphDrawing.AddContourSegment(xs, ys, z, allContours, rA, rB);
                                        }
                                    }
                                }
                                else
                                {
                                    if (v2c != false)
                                    {
                                        if (v1d != false)
                                        {
                                            /* 4 */
                                            Tuple<ValueTuple<int, int, bool>, bool> rA = new Tuple<ValueTuple<int, int, bool>, bool>(new ValueTuple<int, int, bool>(i, j + 1, false), false);
                                            // Case 4: only v3 is positive, and the segment joins
                                            // (i, j+1, false) to (i, j, true).
                                            Tuple<ValueTuple<int, int, bool>, bool> rB = new Tuple<ValueTuple<int, int, bool>, bool>(new ValueTuple<int, int, bool>(i, j, true), i != 0);
                                            GraphRendering.GraphDrawing.AddContourSegment(xs, ys, z, allContours, rA, rB);
                                        }
                                        else
                                        {
                                            // v1 == false
                                            /* 5 */
                                            Tuple<ValueTuple<int, int, bool>, bool> rA = new Tuple<ValueTuple<int, int, bool>, bool>(new ValueTuple<int, int, bool>(i, j + 1, false), false);
                                            // Case 5: v1 and v3 are positive, so the segment
                                            // crosses between the two false-flag sides at rows j
                                            // and j+1.
                                            Tuple<ValueTuple<int, int, bool>, bool> rB = new Tuple<ValueTuple<int, int, bool>, bool>(new ValueTuple<int, int, bool>(i, j, false), j != 0);
                                            GraphRendering.GraphDrawing.AddContourSegment(xs, ys, z, allContours, rA, rB);
                                        }
                                    }
                                    else
                                    {
                                        // v2 == false
                                        if (v1d != false)
                                        {
                                            /* 6 */
                                            double d34 = GraphRendering.GraphDrawing.ComputeEdgeIntersection(xs, ys, z, new ValueTuple<int, int, bool>(i, j + 1, false)).X;
                                            // Case 6 is a saddle: v2 and v3 are positive while v1
                                            // and v4 are not, so all four sides are crossed. Only
                                            // the X component of the crossing on each false-flag
                                            // side is compared to decide which sides pair up.
                                            double d12 = GraphRendering.GraphDrawing.ComputeEdgeIntersection(xs, ys, z, new ValueTuple<int, int, bool>(i, j, false)).X;
                                            // t1, t2, s1 and rB are the cell's four side keys. c2
                                            // and c1 follow the same already-visited rule as in
                                            // the single-segment cases.
                                            ValueTuple<int, int, bool> t1 = new ValueTuple<int, int, bool>(i, j + 1, false);
                                            ValueTuple<int, int, bool> t2 = new ValueTuple<int, int, bool>(i, j, false);
                                            bool c2 = j != 0;
                                            ValueTuple<int, int, bool> s1 = new ValueTuple<int, int, bool>(i, j, true);
                                            bool c1 = i != 0;
                                            Tuple<ValueTuple<int, int, bool>, bool> rB = new Tuple<ValueTuple<int, int, bool>, bool>(new ValueTuple<int, int, bool>(i + 1, j, true), false);
                                            // If d34 >= d12, t1 is joined to (i+1, j, true) and t2
                                            // to s1; otherwise t2 is joined to (i+1, j, true) and
                                            // t1 to s1. For example, d12 = 0.3 and d34 = 0.7 take
                                            // the first branch, and equal values take it as well.
                                            if (d34 >= d12)
                                            {
                                                GraphRendering.GraphDrawing.AddContourSegment(xs, ys, z, allContours, new Tuple<ValueTuple<int, int, bool>, bool>(t1, false), rB);
                                                GraphRendering.GraphDrawing.AddContourSegment(xs, ys, z, allContours, new Tuple<ValueTuple<int, int, bool>, bool>(t2, c2), new Tuple<ValueTuple<int, int, bool>, bool>(s1, c1));
                                            }
                                            else
                                            {
                                                GraphRendering.GraphDrawing.AddContourSegment(xs, ys, z, allContours, new Tuple<ValueTuple<int, int, bool>, bool>(t2, c2), rB);
                                                GraphRendering.GraphDrawing.AddContourSegment(xs, ys, z, allContours, new Tuple<ValueTuple<int, int, bool>, bool>(t1, false), new Tuple<ValueTuple<int, int, bool>, bool>(s1, c1));
                                            }
                                        }
                                        else
                                        {
                                            // v1 == false
                                            /* 7 */
                                            Tuple<ValueTuple<int, int, bool>, bool> rA = new Tuple<ValueTuple<int, int, bool>, bool>(new ValueTuple<int, int, bool>(i, j + 1, false), false);
                                            Tuple<ValueTuple<int, int, bool>, bool> rB = new Tuple<ValueTuple<int, int, bool>, bool>(new ValueTuple<int, int, bool>(i + 1, j, true), false);
                                            GraphRendering.GraphDrawing.AddContourSegment(xs, ys, z, allContours, rA, rB);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // v4 == false
                                if (v3b != false)
                                {
                                    if (v2c != false)
                                    {
                                        if (v1d != false)
                                        {
                                            /* 8 */
                                            Tuple<ValueTuple<int, int, bool>, bool> rA = new Tuple<ValueTuple<int, int, bool>, bool>(new ValueTuple<int, int, bool>(i + 1, j, true), false);
                                            Tuple<ValueTuple<int, int, bool>, bool> rB = new Tuple<ValueTuple<int, int, bool>, bool>(new ValueTuple<int, int, bool>(i, j + 1, false), false);
                                            // Case 8 (only v4 positive) uses the same two sides as
                                            // case 7 (only v4 non-positive), but runs from (i+1,
                                            // j, true) to (i, j+1, false). Every pair of
                                            // complementary patterns keeps this reversal, so
                                            // segment direction follows which side is positive.
                                            // Swapping rA and rB in one case would break that
                                            // consistency with its complement.
                                            GraphRendering.GraphDrawing.AddContourSegment(xs, ys, z, allContours, rA, rB);
                                        }
                                        else
                                        {
                                            // v1 == false
                                            /* 9 */
                                            double d34 = GraphRendering.GraphDrawing.ComputeEdgeIntersection(xs, ys, z, new ValueTuple<int, int, bool>(i, j + 1, false)).X;
                                            // Case 9 is the inverse saddle: v1 and v4 are positive
                                            // while v2 and v3 are not. It uses the same d34/d12
                                            // test and the same side pairings as case 6.
                                            double d12 = GraphRendering.GraphDrawing.ComputeEdgeIntersection(xs, ys, z, new ValueTuple<int, int, bool>(i, j, false)).X;
                                            ValueTuple<int, int, bool> t1 = new ValueTuple<int, int, bool>(i, j + 1, false);
                                            ValueTuple<int, int, bool> t2 = new ValueTuple<int, int, bool>(i, j, false);
                                            bool c2 = j != 0;
                                            ValueTuple<int, int, bool> s1 = new ValueTuple<int, int, bool>(i, j, true);
                                            bool c1 = i != 0;
                                            Tuple<ValueTuple<int, int, bool>, bool> rB = new Tuple<ValueTuple<int, int, bool>, bool>(new ValueTuple<int, int, bool>(i + 1, j, true), false);
                                            // Each AddContourSegment call here passes the same two
                                            // sides as the matching branch of case 6, but with the
                                            // endpoints swapped, which keeps the reversal between
                                            // complementary patterns.
                                            if (d34 >= d12)
                                            {
                                                GraphRendering.GraphDrawing.AddContourSegment(xs, ys, z, allContours, rB, new Tuple<ValueTuple<int, int, bool>, bool>(t1, false));
                                                GraphRendering.GraphDrawing.AddContourSegment(xs, ys, z, allContours, new Tuple<ValueTuple<int, int, bool>, bool>(s1, c1), new Tuple<ValueTuple<int, int, bool>, bool>(t2, c2));
                                            }
                                            else
                                            {
                                                GraphRendering.GraphDrawing.AddContourSegment(xs, ys, z, allContours, rB, new Tuple<ValueTuple<int, int, bool>, bool>(t2, c2));
                                                GraphRendering.GraphDrawing.AddContourSegment(xs, ys, z, allContours, new Tuple<ValueTuple<int, int, bool>, bool>(s1, c1), new Tuple<ValueTuple<int, int, bool>, bool>(t1, false));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // v2 == false
                                        if (v1d != false)
                                        {
                                            /* 10 */
                                            Tuple<ValueTuple<int, int, bool>, bool> rA = new Tuple<ValueTuple<int, int, bool>, bool>(new ValueTuple<int, int, bool>(i, j, false), j != 0);
                                            Tuple<ValueTuple<int, int, bool>, bool> rB = new Tuple<ValueTuple<int, int, bool>, bool>(new ValueTuple<int, int, bool>(i, j + 1, false), false);
                                            // Case 10: v2 and v4 are positive, and the segment
                                            // runs opposite to case 5, from (i, j, false) to (i,
                                            // j+1, false).
                                            GraphRendering.GraphDrawing.AddContourSegment(xs, ys, z, allContours, rA, rB);
                                        }
                                        else
                                        {
                                            // v1 == false
                                            /* 11 */
                                            Tuple<ValueTuple<int, int, bool>, bool> rA = new Tuple<ValueTuple<int, int, bool>, bool>(new ValueTuple<int, int, bool>(i, j, true), i != 0);
                                            Tuple<ValueTuple<int, int, bool>, bool> rB = new Tuple<ValueTuple<int, int, bool>, bool>(new ValueTuple<int, int, bool>(i, j + 1, false), false);
                                            // Case 11: only v3 is non-positive, which reverses
                                            // case 4: the segment runs from (i, j, true) to (i,
                                            // j+1, false).
                                            GraphRendering.GraphDrawing.AddContourSegment(xs, ys, z, allContours, rA, rB);
                                        }
                                    }
                                }
                                else
                                {
                                    // v3 == false
                                    if (v2c != false)
                                    {
                                        if (v1d != false)
                                        {
                                            /* 12 */
                                            Tuple<ValueTuple<int, int, bool>, bool> rA = new Tuple<ValueTuple<int, int, bool>, bool>(new ValueTuple<int, int, bool>(i + 1, j, true), false);
                                            Tuple<ValueTuple<int, int, bool>, bool> rB = new Tuple<ValueTuple<int, int, bool>, bool>(new ValueTuple<int, int, bool>(i, j, true), i != 0);
                                            // Case 12: v3 and v4 are positive, which reverses case
                                            // 3: the segment runs from (i+1, j, true) to (i, j,
                                            // true).
                                            GraphRendering.GraphDrawing.AddContourSegment(xs, ys, z, allContours, rA, rB);
                                        }
                                        else
                                        {
                                            // v1 == false
                                            /* 13 */
                                            Tuple<ValueTuple<int, int, bool>, bool> rA = new Tuple<ValueTuple<int, int, bool>, bool>(new ValueTuple<int, int, bool>(i + 1, j, true), false);
                                            Tuple<ValueTuple<int, int, bool>, bool> rB = new Tuple<ValueTuple<int, int, bool>, bool>(new ValueTuple<int, int, bool>(i, j, false), j != 0);
                                            // Case 13: only v2 is non-positive, which reverses
                                            // case 2: the segment runs from (i+1, j, true) to (i,
                                            // j, false).
                                            GraphRendering.GraphDrawing.AddContourSegment(xs, ys, z, allContours, rA, rB);
                                        }
                                    }
                                    else
                                    {
                                        // v2 == false
                                        if (v1d != false)
                                        {
                                            /* 14 */
                                            Tuple<ValueTuple<int, int, bool>, bool> rA = new Tuple<ValueTuple<int, int, bool>, bool>(new ValueTuple<int, int, bool>(i, j, false), j != 0);
                                            Tuple<ValueTuple<int, int, bool>, bool> rB = new Tuple<ValueTuple<int, int, bool>, bool>(new ValueTuple<int, int, bool>(i, j, true), i != 0);
                                            // Case 14: only v1 is non-positive, which reverses
                                            // case 1: the segment runs from (i, j, false) to (i,
                                            // j, true).
                                            GraphRendering.GraphDrawing.AddContourSegment(xs, ys, z, allContours, rA, rB);
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
            }
            // Segments reach AddContourSegment in cell-visit order; this method does no sorting or
            // joining of its own before returning the list.
            return allContours;
        }

        /// <summary>
        /// Rebuilds slot i of the view model's cached paths from slot i of t.graphics. skW, rect,
        /// Ax, Ay and the four coordinate and paint functions are forwarded unchanged to
        /// paintablesFromFG. i must be a valid index into both t.graphics and t.graphPaths.
        /// </summary>
        internal static void ReplaceGraphPath(ViewModel.Graph.GraphVM t, float skW, SkiaSharp.SKRect rect, float Ax, float Ay, Microsoft.FSharp.Core.FSharpFunc<double, float> toSKCoordX, Microsoft.FSharp.Core.FSharpFunc<double, float> toSKCoordY, Microsoft.FSharp.Core.FSharpFunc<GraphTypes.Vector2D, SkiaSharp.SKPoint> toSKPoint, Microsoft.FSharp.Core.FSharpFunc<ViewModel.FastGraphs.NativeGProperties, Microsoft.FSharp.Core.FSharpFunc<SkiaSharp.SKPaintStyle, SkiaSharp.SKPaint>> getPaintWithNgps, int i) {
            var graphPaths = t.graphPaths;
            int j = i;
            // Item1 is the graph to draw and Item2 its properties; both are passed unchanged to
            // paintablesFromFG.
            var r = t.graphics[i];
            ViewModel.FastGraphs.FastGraph fg = r.Item1;
            ViewModel.FastGraphs.NativeGProperties gP = r.Item2;
            // The same cd is handed to paintablesFromFG and stored with the new collection, so the built paths
            // and the stored collection share one instance.
            var cd = new FSUtils.ConcurrentCD(Microsoft.FSharp.Core.FSharpOption<string>.Some("D:\\a\\1\\s\\ViewModels\\GraphVM.fs"), Microsoft.FSharp.Core.FSharpOption<int>.Some(1191));

            // The new collection is fully built before the old one is touched. If paintablesFromFG throws, the
            // existing entry stays in place and is not disposed.
            var res = new ViewModel.Graph.RetainedPaintableCollection(GraphRendering.GraphDrawing.paintablesFromFG(t, skW, rect, Ax, Ay, toSKCoordX, toSKCoordY, toSKPoint, getPaintWithNgps, fg, gP, cd), Microsoft.FSharp.Core.FSharpValueOption<FSUtils.ConcurrentCD>.NewValueSome(cd));
            // The previous collection is released explicitly through disposeRPCollection rather
            // than simply dropped from the array.
            ViewModel.Graph.GraphVM.disposeRPCollection(t.graphPaths[i]);
            // Right after disposal the slot is overwritten with res, whose retained cd is stored
            // as ValueSome, so later reads of index i see the rebuilt collection.
            graphPaths[j] = res;
        }
    }
}
