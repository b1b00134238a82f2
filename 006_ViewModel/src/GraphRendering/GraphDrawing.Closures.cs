/*
 * Small function objects that let the graph rendering code pass captured state wherever an F#
 * function value is expected. Each one keeps its inputs in public fields and does its work in
 * Invoke. Together they cover a deferred sequence of paintables, setting a canvas matrix, matching
 * contours by an endpoint, adding rectangle and arrowhead strokes to a path, per-step selectors
 * over (graph, properties, appearance) triples, and a lazy sequence that pairs each variable with
 * graph indices. Unit-returning Invoke methods return null, which is how F# represents Unit.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

using FSUtils;
using ViewModel;
using ViewModel.Graph;
using ViewModel.FastGraphs;



using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Quotations;
using GraphRendering;
using SkiaSharp;
using GraphTypes;
using V2D = GraphTypes.Vector2D;

namespace GraphRendering {
    using Boolean = System.Boolean;
    using String = System.String;
    static partial class GraphDrawing {

        /// <summary>
        /// Holds every input that paintablesFromFG needs, so the paintable sequence is only
        /// produced when Invoke is called with Unit, not when this object is built.
        /// </summary>
        internal sealed class RetainedPaintableSequence2 : FSharpFunc<Unit, IEnumerable<RetainedPaintable>> {
            public GraphVM Graph;
            public float SkWidth;
            public SKRect rect;
            public float OriginX;
            public float OriginY;
            public FSharpFunc<double, float> toSKCoordX;
            public FSharpFunc<double, float> toSKCoordY;
            public FSharpFunc<V2D, SKPoint> toSKPoint;
            public FSharpFunc<NativeGProperties, FSharpFunc<SKPaintStyle, SKPaint>> getPaintWithNgps;
            public NativeGProperties properties;
            public ConcurrentCD concurrentCd;
            public FastGraph fg;

            internal RetainedPaintableSequence2(GraphVM graph, float skWidth, SKRect rect, float originX, float originY, FSharpFunc<double, float> toSKCoordX, FSharpFunc<double, float> toSKCoordY, FSharpFunc<V2D, SKPoint> toSKPoint, FSharpFunc<NativeGProperties, FSharpFunc<SKPaintStyle, SKPaint>> getPaintWithNgps, NativeGProperties properties, ConcurrentCD concurrentCd, FastGraph fg) {
                this.Graph = graph;
                this.SkWidth = skWidth;
                this.rect = rect;
                this.OriginX = originX;
                this.OriginY = originY;
                this.toSKCoordX = toSKCoordX;
                this.toSKCoordY = toSKCoordY;
                this.toSKPoint = toSKPoint;
                this.getPaintWithNgps = getPaintWithNgps;
                this.properties = properties;
                this.concurrentCd = concurrentCd;
                this.fg = fg;
            }

            /// <summary>
            /// Hands the stored values to paintablesFromFG; fg is passed ahead of properties and concurrentCd,
            /// which is a different order from the constructor.
            /// </summary>
            public override IEnumerable<RetainedPaintable> Invoke(Unit unitVar) {
                return paintablesFromFG(Graph, SkWidth, rect, OriginX, OriginY, toSKCoordX, toSKCoordY, toSKPoint, getPaintWithNgps, fg, properties, concurrentCd);
            }
        }

        internal sealed class CanvasMatrixSetter : FSharpFunc<SKMatrix, Unit> {
            public SKCanvas canvas;

            internal CanvasMatrixSetter(SKCanvas canvas) {
                this.canvas = canvas;
            }

            /// <summary>
            /// Sets the matrix on the canvas captured at construction, replacing whatever matrix
            /// the canvas had before.
            /// </summary>
            public override Unit Invoke(SKMatrix matrix) {
                canvas.SetMatrix(matrix);
                return null;
            }
        }

        internal sealed class ContourStartsAt : FSharpFunc<Contour, bool> {
            public ValueTuple<int, int, bool> Head;

            internal ContourStartsAt(ValueTuple<int, int, bool> head) {
                this.Head = head;
            }

            /// <summary>
            /// ValueTuple.Equals compares all three components in order, so a contour matches only
            /// when both ints and the flag equal Head.
            /// </summary>
            public override bool Invoke(Contour c) {
                return c.head.Equals(Head);
            }
        }

        internal sealed class ContourEndsAt : FSharpFunc<Contour, bool> {
            public ValueTuple<int, int, bool> Tail;

            internal ContourEndsAt(ValueTuple<int, int, bool> tail) {
                this.Tail = tail;
            }

            /// <summary>
            /// Mirrors ContourStartsAt but tests the contour's tail, so one contour can be searched
            /// for from either end.
            /// </summary>
            public override bool Invoke(Contour c) {
                return c.tail.Equals(Tail);
            }
        }

        internal sealed class RectangleOutlineDrawer : FSharpFunc<Tuple<SKPoint, SKPoint>, Unit> {
            public SKPath path;

            internal RectangleOutlineDrawer(SKPath path) {
                this.path = path;
            }

            /// <summary>
            /// The two points are opposite corners in any order, and the other two corners are
            /// built from swapped coordinates. For a=(0,0), b=(10,5) the path visits (0,0), (10,0),
            /// (10,5), (0,5) and back to (0,0).
            /// </summary>
            public override Unit Invoke(Tuple<SKPoint, SKPoint> corners) {
                SKPoint a = corners.Item1;
                SKPoint b = corners.Item2;
                path.MoveTo(a);
                path.LineTo(new SKPoint(b.X, a.Y));
                path.LineTo(b);
                path.LineTo(new SKPoint(a.X, b.Y));
                // Ending with LineTo back to a draws the fourth edge explicitly rather than
                // closing the contour.
                path.LineTo(a);
                return null;
            }
        }

        internal sealed class ArrowheadDrawer : FSharpFunc<SKPoint, Unit> {
            public GraphVM Graph;
            public SKPath path;
            public SKPoint tip;

            internal ArrowheadDrawer(GraphVM graph, SKPath path, SKPoint tip) {
                this.Graph = graph;
                this.path = path;
                this.tip = tip;
            }

            /// <summary>
            /// Adds two separate segments that both start at the captured tip, with no MoveTo
            /// chaining between them, forming the two barbs of an arrowhead.
            /// </summary>
            public override Unit Invoke(SKPoint direction) {
                // The two barb directions are the given direction rotated by +0.4 and -0.4, which
                // makes the head symmetric about the direction.
                foreach (SKPoint side in new[] { SkiaExtensions.Rotate(direction, 0.4f), SkiaExtensions.Rotate(direction, -0.4f) }) {
                    // Barb offsets are scaled by 17 times Graph.scale, so the arrowhead size
                    // follows the graph's current scale.
                    AddLineSegment(path, tip, tip + SkiaExtensions.Scale(side, 17f * Graph.scale));
                }
                return null;
            }
        }

        internal sealed class DraggablePointSelectorAtStep : FSharpFunc<Tuple<FastGraph, NativeGProperties, GAppear>, FSharpValueOption<(MutableFloat, MutableFloat, MachineDragOptions)>> {
            public GraphVM @this;
            public int gStep;

            /// <summary>
            /// Only graphs whose appearance is shown at gStep are asked for a draggable point;
            /// hidden graphs give ValueNone, so they can never be dragged at that step.
            /// </summary>
            public override FSharpValueOption<(MutableFloat, MutableFloat, MachineDragOptions)> Invoke(Tuple<FastGraph, NativeGProperties, GAppear> entry) {
                FastGraph graph = entry.Item1;
                GAppear appear = entry.Item3;
                if (appear.IsShownAt(gStep)) {
                    return this.@this.getDraggablePoint.Invoke(graph);
                }
                return FSharpValueOption<(MutableFloat, MutableFloat, MachineDragOptions)>.ValueNone;
            }
        }

        internal sealed class ToggleShapeSelectorAtStep : FSharpFunc<Tuple<FastGraph, NativeGProperties, GAppear>, FSharpValueOption<(char, FastShape, bool)>> {
            public GraphVM @this;
            public int gStep;

            /// <summary>
            /// Same gating as the draggable-point selector: getToggleShape is consulted only for
            /// graphs shown at gStep.
            /// </summary>
            public override FSharpValueOption<(char, FastShape, bool)> Invoke(Tuple<FastGraph, NativeGProperties, GAppear> entry) {
                FastGraph graph = entry.Item1;
                GAppear appear = entry.Item3;
                if (appear.IsShownAt(gStep)) {
                    return this.@this.getToggleShape.Invoke(graph);
                }
                return FSharpValueOption<(char, FastShape, bool)>.ValueNone;
            }
        }

        internal sealed class ToggleStatementSelectorAtStep : FSharpFunc<Tuple<FastGraph, NativeGProperties, GAppear>, FSharpValueOption<(char, UpdatingCondition)>> {
            public GraphVM @this;
            public int gStep;

            /// <summary>
            /// Same gating again, here for getToggleStatement. Entries not shown at gStep yield
            /// ValueNone.
            /// </summary>
            public override FSharpValueOption<(char, UpdatingCondition)> Invoke(Tuple<FastGraph, NativeGProperties, GAppear> entry) {
                FastGraph graph = entry.Item1;
                GAppear appear = entry.Item3;
                if (appear.IsShownAt(gStep)) {
                    return this.@this.getToggleStatement.Invoke(graph);
                }
                return FSharpValueOption<(char, UpdatingCondition)>.ValueNone;
            }
        }

        internal sealed class ParamsUnionSelector : FSharpFunc<Tuple<FastGraph, NativeGProperties, GAppear>, FSharpSet<char>> {
            internal ParamsUnionSelector() {
            }

            /// <summary>
            /// Result is the graph's own parameters, plus the transform's variables when the
            /// properties carry a FastTransform.
            /// </summary>
            public override FSharpSet<char> Invoke(Tuple<FastGraph, NativeGProperties, GAppear> entry) {
                FastGraph graph = entry.Item1;
                NativeGProperties properties = entry.Item2;
                FSharpValueOption<FastTransform> transform = properties.FastTransform;
                // With no transform, the graph's set is returned as-is, with no union performed.
                if (transform.IsNone) {
                    return graph.Params;
                }
                // FSharpSet + is set union, so a variable present in both sets appears once.
                return graph.Params + transform.Item.Variables;
            }

            /// <summary>
            /// Holds no state, so a single shared instance serves every call.
            /// </summary>
            internal static readonly ParamsUnionSelector Instance = new ParamsUnionSelector();
        }

        internal sealed partial class VarsInGraphsEnumerator : Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<Tuple<char, int[]>> {
            public GraphVM @this;
            public ImmutableArray<FSharpSet<char>> varsInGraphs;
            public FSharpSet<char> allVars;
            public IEnumerator<char> @enum;
            /// <summary>
            /// 0 = not started, 1 = enumerator just obtained, 2 = an item was yielded and the next
            /// MoveNext is pending, 3 = finished.
            /// </summary>
            public int State;
            public Tuple<char, int[]> current;

            /// <summary>
            /// Returns 1 after placing the next (variable, graph indices) pair in current, and 0
            /// when the sequence has ended.
            /// </summary>
            public override int GenerateNext(ref IEnumerable<Tuple<char, int[]>> next) {
                if (State == 3) {
                    current = null;
                    return 0;
                }
                // From state 0 the enumerator over allVars is created first. From state 2 the code
                // goes straight to MoveNext to resume after the last yield.
                if (State != 1) {
                    if (State != 2) {
                        @enum = ((IEnumerable<char>)allVars).GetEnumerator();
                        State = 1;
                    }
                    if (@enum.MoveNext()) {
                        char variable = @enum.Current;
                        State = 2;
                        // Each variable is paired with the indices that FilterGraphIndices
                        // computes from varsInGraphs for it.
                        current = new Tuple<char, int[]>(variable, FilterGraphIndices(this.@this, varsInGraphs, variable));
                        return 1;
                    }
                }
                // When the variables run out, the inner enumerator is disposed and cleared, so
                // later calls hit the state-3 early return.
                State = 3;
                LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<char>>(@enum);
                @enum = null;
                current = null;
                return 0;
            }

            /// <summary>
            /// Loops until state 3 is reached, disposing the inner enumerator if iteration had
            /// started. A caught exception is kept and rethrown only after the state has settled.
            /// </summary>
            public override void Close() {
                Exception error = null;
                while (State != 3) {
                    try {
                        if (State != 0) {
                            State = 3;
                            LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<char>>(@enum);
                        }
                        State = 3;
                        current = null;
                    } catch (Exception e) {
                        error = e;
                    }
                }
                if (error != null) {
                    throw error;
                }
            }

            /// <summary>
            /// True only mid-iteration, when an inner enumerator may still be open and need
            /// disposing.
            /// </summary>
            public override bool CheckClose {
                get { return State != 0 && State != 3; }
            }

            public override Tuple<char, int[]> LastGenerated {
                get { return current; }
            }

            /// <summary>
            /// Each fresh enumerator starts at state 0 with no enumerator or current item, so every
            /// enumeration walks allVars again from the start.
            /// </summary>
            public override IEnumerator<Tuple<char, int[]>> GetFreshEnumerator() {
                return new VarsInGraphsEnumerator(this.@this, varsInGraphs, allVars, null, 0, null);
            }
        }

        internal sealed class VarInGraphPredicate : FSharpFunc<int, bool> {
            public ImmutableArray<FSharpSet<char>> varsInGraphs;
            public char Variable;

            internal VarInGraphPredicate(ImmutableArray<FSharpSet<char>> varsInGraphs, char variable) {
                this.varsInGraphs = varsInGraphs;
                this.Variable = variable;
            }

            /// <summary>
            /// i indexes varsInGraphs directly, so it must lie within the array's bounds or
            /// ImmutableArray throws.
            /// </summary>
            public override bool Invoke(int i) {
                return varsInGraphs[i].Contains(Variable);
            }
        }
    }
}
