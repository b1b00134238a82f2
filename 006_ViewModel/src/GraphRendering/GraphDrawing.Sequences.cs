/*
 * Builds lazy sequences and small function objects for drawing graph lines and points with
 * SkiaSharp. DecorationDrawer adds tick marks or arrowhead barbs to a shared SKPath at a midpoint,
 * given a direction along the line. The four GeneratedSequenceBase subclasses are resumable state
 * machines. Each GenerateNext call reads pc, sets current and pc, and returns 1 for a new item or
 * 0 when done, and one of them also returns 2 to hand an inner array to the base class. Close
 * disposes any inner enumerator left open, and GetFreshEnumerator restarts a copy from state 0.
 * The remaining classes test points against a rectangle or a line, measure angles around a centre,
 * or add separate segments to a path.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Runtime.CompilerServices;

using SkiaSharp;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using CSharpMath.SkiaSharp;

namespace GraphRendering
{
    internal static partial class GraphDrawing
    {
        internal sealed partial class DecorationDrawer : Microsoft.FSharp.Core.FSharpFunc<SkiaSharp.SKPoint, Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// Captures what Invoke needs: the graph, whose scale sets the spacing of doubled marks
            /// and which is passed on to the mark helpers; the path that receives the marks; which
            /// decoration to draw; and the point on the line where the marks are centred.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal DecorationDrawer(ViewModel.Graph.GraphVM graph, SkiaSharp.SKPath path, GraphTypes.LineDecoration decoration, SkiaSharp.SKPoint midPoint)
            {
                this.Graph = graph;
                this.path = path;
                this.Decoration = decoration;
                this.midPoint = midPoint;
            }

            /// <summary>
            /// Called with u as a direction along the line; the tick direction is u turned a
            /// quarter turn (pi/2 radians). Returns null as the F# unit value.
            /// </summary>
            public override Microsoft.FSharp.Core.Unit Invoke(SkiaSharp.SKPoint u)
            {
                // The angle is pi/2 in radians as a float. The tick helper is given this turned
                // vector, while the arrowhead helper is given u itself, so each kind of mark is
                // built from a different direction.
                SkiaSharp.SKPoint perpendicular = SkiaExtensions.Rotate(u, (float)3.141592653589793 / 2f);
                switch (Decoration)
                {
                    // One tick is added exactly at midPoint, with no offset along the line.
                    case GraphTypes.LineDecoration.SingleDash:
                        GraphDrawing.AddTickMark(Graph, path, perpendicular, midPoint);
                        return null;
                    case GraphTypes.LineDecoration.DoubleDash:
                        foreach (float offset in new float[]{ 4f, -4f })
                        {
                            // The two ticks sit 4 units either side of the midpoint along u,
                            // scaled by Graph.scale; at scale 2 and unit-length u they sit 8
                            // pixels either side.
                            GraphDrawing.AddTickMark(Graph, path, perpendicular, midPoint + SkiaExtensions.Scale(u, offset * Graph.scale));
                        }
                        return null;
                    // A single set of barbs is placed at midPoint with no offset.
                    case GraphTypes.LineDecoration.SingleArrow:
                        GraphDrawing.AddArrowheadBarbs(Graph, path, u, midPoint);
                        return null;
                    case GraphTypes.LineDecoration.DoubleArrow:
                        foreach (float offset in new float[]{ 6f, -6f })
                        {
                            // Arrowheads are spaced wider than ticks, 6 units either side, so the
                            // two barbs do not overlap; at scale 1 and unit-length u they are 12
                            // pixels apart.
                            GraphDrawing.AddArrowheadBarbs(Graph, path, u, midPoint + SkiaExtensions.Scale(u, offset * Graph.scale));
                        }
                        return null;
                    // Any decoration value outside the four handled cases throws instead of
                    // drawing nothing.
                    default:
                        throw new Microsoft.FSharp.Core.MatchFailureException("D:\\a\\1\\s\\ViewModels\\GraphVM.fs", 930, 34);
                }
            }
        }

        [System.Serializable()]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        [System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class RetainedPaintableSequence : Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<ViewModel.Graph.RetainedPaintable>
        {
            /// <summary>
            /// Passed to every helper called here: both line-end builders, the math painter, the
            /// label placement and the label paintable.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public readonly ViewModel.Graph.GraphVM GraphVm;
            
            /// <summary>
            /// Used only for the label paintable; the path and end marks never receive it.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public readonly float skW;
            
            /// <summary>
            /// Passed to both line-end builders and not used for the label.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public readonly SkiaSharp.SKRect rect;
            
            /// <summary>
            /// Given to both line-end builders; its SkiaColor also colours the label formula.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public readonly ViewModel.FastGraphs.NativeGProperties Properties;
            
            /// <summary>
            /// F# option: null is None and means no label. When present, its GetTex result is the
            /// label's formula.
            /// </summary>
            public readonly FSharpOption<ViewModel.FastGraphs.UpdatingFT> ufto;
            
            public readonly GraphTypes.LineEnd p2End;
            
            public readonly GraphTypes.LineEnd p1End;
            
            /// <summary>
            /// One of the two points the end marks are built at; each of FirstPoint and SecondPoint
            /// is also passed as the far end when the other end is built.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public readonly SkiaSharp.SKPoint FirstPoint;
            
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public readonly SkiaSharp.SKPoint SecondPoint;
            
            /// <summary>
            /// StartPoint and EndPoint are used only for the label: their midpoint anchors it and
            /// their difference gives the side it is pushed to.
            /// </summary>
            public readonly SkiaSharp.SKPoint StartPoint;
            
            public readonly SkiaSharp.SKPoint EndPoint;
            
            /// <summary>
            /// The same path and paint are yielded first as an RPath and are also passed to both
            /// line-end builders.
            /// </summary>
            public readonly SkiaSharp.SKPath path;
            
            public readonly SkiaSharp.SKPaint paint;
            
            /// <summary>
            /// Enumerator over the first end's paintables; non-null only in states 2 and 3, while
            /// it is being drained.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public System.Collections.Generic.IEnumerator<ViewModel.Graph.RetainedPaintable> @enum;
            /// <summary>
            /// Enumerator over the second end's paintables, open only in states 4 and 5.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public System.Collections.Generic.IEnumerator<ViewModel.Graph.RetainedPaintable> enum0;
            /// <summary>
            /// Resume state, from 0 to 7, as listed in the class comment.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public int pc;
            /// <summary>
            /// Item most recently produced. It is read through LastGenerated after GenerateNext
            /// returns 1 and is set to null once the sequence ends.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ViewModel.Graph.RetainedPaintable current;

            /// <summary>
            /// Takes every captured value plus the mutable state, so GetFreshEnumerator can build a
            /// copy reset to pc 0 with no enumerators and no current item.
            /// </summary>
            public RetainedPaintableSequence(ViewModel.Graph.GraphVM graphVm, float skW, SkiaSharp.SKRect rect, ViewModel.FastGraphs.NativeGProperties properties, FSharpOption<ViewModel.FastGraphs.UpdatingFT> ufto, GraphTypes.LineEnd p2End, GraphTypes.LineEnd p1End, SkiaSharp.SKPoint firstPoint, SkiaSharp.SKPoint secondPoint, SkiaSharp.SKPoint startPoint, SkiaSharp.SKPoint endPoint, SkiaSharp.SKPath path, SkiaSharp.SKPaint paint, System.Collections.Generic.IEnumerator<ViewModel.Graph.RetainedPaintable> @enum, System.Collections.Generic.IEnumerator<ViewModel.Graph.RetainedPaintable> enum0, int pc, ViewModel.Graph.RetainedPaintable current)
            {
                this.GraphVm = graphVm;
                this.skW = skW;
                this.rect = rect;
                this.Properties = properties;
                this.ufto = ufto;
                this.p2End = p2End;
                this.p1End = p1End;
                this.FirstPoint = firstPoint;
                this.SecondPoint = secondPoint;
                this.StartPoint = startPoint;
                this.EndPoint = endPoint;
                this.path = path;
                this.paint = paint;
                this.@enum = @enum;
                this.enum0 = enum0;
                this.pc = pc;
                this.current = current;
            }
            
            /// <summary>
            /// Returns 1 when current holds a new item and 0 when the sequence is done. Each case
            /// resumes from the state saved in pc by the previous call.
            /// </summary>
            public override int GenerateNext(ref System.Collections.Generic.IEnumerable<ViewModel.Graph.RetainedPaintable> next)
            {
                // A normal return never leaves pc at 2 or 4. If GenerateNext is entered in either
                // state, it treats the open enumerator as finished and moves on to the next stage.
                switch (this.pc)
                {
                    case 1:
                        // The first end is built at FirstPoint with SecondPoint as the other end
                        // and p2End as its style; the second end below swaps both points and uses
                        // p1End, so each end's style comes from the opposite-named field.
                        this.@enum = ((System.Collections.Generic.IEnumerable<ViewModel.Graph.RetainedPaintable>)GraphDrawing.CreateLineEndPaintables(this.GraphVm, this.rect, this.Properties, this.path, this.paint, this.FirstPoint, this.SecondPoint, this.p2End)).GetEnumerator();
                        // pc is set before the enumerator is advanced so that Close can dispose it
                        // if MoveNext throws.
                        this.pc = 2;
                        return this.NextFromFirstEnd();
                    case 2:
                        return this.StartSecondEnd();
                    case 3:
                        return this.NextFromFirstEnd();
                    case 4:
                        return this.FinishSecondEnd();
                    case 5:
                        return this.NextFromSecondEnd();
                    case 6:
                        return this.Stop();
                    // Once finished, every further call keeps returning 0 with no current item.
                    case 7:
                        this.current = null;
                        return 0;
                    default:
                        // State 0 has called no helper yet. The end builders run only when the
                        // next call arrives in state 1, so a caller that stops after the path
                        // never builds end marks.
                        this.pc = 1;
                        ViewModel.Graph.RetainedObject pathObject = ViewModel.Graph.RetainedObject.NewRPath(this.path, this.paint);
                        // The path is yielded first so that end marks and the label are painted
                        // over the line.
                        this.current = new ViewModel.Graph.RetainedPaintable(pathObject, FSharpValueOption<SkiaSharp.SKMatrix>.ValueNone);
                        return 1;
                }
            }

            /// <summary>
            /// Advances the first end's enumerator. Each item is yielded with pc 3, so the next
            /// call returns here; when the enumerator runs out, control moves on to the second end
            /// within the same call.
            /// </summary>
            private int NextFromFirstEnd()
            {
                if (this.@enum.MoveNext())
                {
                    ViewModel.Graph.RetainedPaintable item = this.@enum.Current;
                    this.pc = 3;
                    this.current = item;
                    return 1;
                }
                return this.StartSecondEnd();
            }

            /// <summary>
            /// Disposes the first end's enumerator and opens the second, built at SecondPoint
            /// facing FirstPoint with p1End. If the second end has no items, the same call goes on
            /// to the label.
            /// </summary>
            private int StartSecondEnd()
            {
                // pc is moved to 7 before disposing, so if Dispose throws, Close will not dispose
                // the same enumerator a second time.
                this.pc = 7;
                LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<ViewModel.Graph.RetainedPaintable>>(this.@enum);
                this.@enum = null;
                this.enum0 = ((System.Collections.Generic.IEnumerable<ViewModel.Graph.RetainedPaintable>)GraphDrawing.CreateLineEndPaintables(this.GraphVm, this.rect, this.Properties, this.path, this.paint, this.SecondPoint, this.FirstPoint, this.p1End)).GetEnumerator();
                // pc 4 marks enum0 as open before its first MoveNext, so Close can dispose it if
                // that call throws.
                this.pc = 4;
                return this.NextFromSecondEnd();
            }

            /// <summary>
            /// Follows the same pattern as NextFromFirstEnd: items are yielded with pc 5, and an
            /// exhausted enumerator leads to the label step.
            /// </summary>
            private int NextFromSecondEnd()
            {
                if (this.enum0.MoveNext())
                {
                    ViewModel.Graph.RetainedPaintable item = this.enum0.Current;
                    this.pc = 5;
                    this.current = item;
                    return 1;
                }
                return this.FinishSecondEnd();
            }

            /// <summary>
            /// Closes the second end and yields the label if there is one. A missing formula or a
            /// zero-length StartPoint to EndPoint line ends the sequence with 0 instead.
            /// </summary>
            private int FinishSecondEnd()
            {
                this.pc = 7;
                LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<ViewModel.Graph.RetainedPaintable>>(this.enum0);
                this.enum0 = null;
                // A null option is the F# None, meaning no formula is attached to this line, so no
                // label is produced.
                if (this.ufto == null)
                {
                    return this.Stop();
                }
                // Reached only with a non-null option, so Value holds the formula source.
                ViewModel.FastGraphs.UpdatingFT updating = this.ufto.Value;
                // The label is anchored at the midpoint of StartPoint and EndPoint, which need not
                // be the same pair as FirstPoint and SecondPoint.
                SkiaSharp.SKPoint pos = SkiaExtensions.Scale(this.EndPoint + this.StartPoint, 0.5f);
                SkiaSharp.SKPoint along = this.StartPoint - this.EndPoint;
                // (-y, x) is the line direction turned a quarter turn, the side the label is
                // pushed to. For along = (3, 4) this gives (-4, 3), normalised to (-0.8, 0.6).
                FSharpValueOption<SkiaSharp.SKPoint> normal = SkiaExtensions.Normalize(new SkiaSharp.SKPoint(-along.Y, along.X));
                // A zero-length line has no normal, so it gets no label rather than a label in an
                // undefined direction.
                if (normal.IsNone)
                {
                    return this.Stop();
                }
                SkiaSharp.SKPoint direction = normal.Item;
                // The formula is rendered at a font size of 25.
                CSharpMath.SkiaSharp.MathPainter mathPainter = GraphDrawing.CreateMathPainter(this.GraphVm, updating.GetTex(), this.Properties.SkiaColor, 25f);
                // The placement helper works from the normal and the painter to give an offset
                // from pos and the horizontal and vertical text alignment. The label is drawn at
                // pos plus that offset.
                Tuple<SkiaSharp.SKPoint, ViewModel.Graph.XTextAlign, ViewModel.Graph.YTextAlign> placement = GraphDrawing.MeasureLabelPlacement(this.GraphVm, direction, mathPainter);
                ViewModel.Graph.YTextAlign yAlign = placement.Item3;
                ViewModel.Graph.XTextAlign xAlign = placement.Item2;
                SkiaSharp.SKPoint offset = placement.Item1;
                // pc 6 records that the label has been produced; the next call goes to Stop, so at
                // most one label is yielded.
                this.pc = 6;
                this.current = GraphDrawing.CreateRetainedPaintable(this.GraphVm, this.skW, pos + offset, mathPainter, xAlign, yAlign, false);
                return 1;
            }

            /// <summary>
            /// Ends the sequence. pc 7 makes every later call return 0 and tells Close there is
            /// nothing left to dispose.
            /// </summary>
            private int Stop()
            {
                this.pc = 7;
                this.current = null;
                return 0;
            }
            
            /// <summary>
            /// Disposes whichever inner enumerator is open when enumeration stops early. The loop
            /// ends because pc is set to 7 before each Dispose; an exception is kept and rethrown
            /// only after the state has been reset.
            /// </summary>
            public override void Close()
            {
                // Holds an exception from a Dispose, so the state is still reset before the
                // exception is rethrown.
                System.Exception err = null;
                while (this.pc != 7)
                {
                    try
                    {
                        switch (this.pc)
                        {
                            case 2:
                            case 3:
                                this.pc = 7;
                                LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<ViewModel.Graph.RetainedPaintable>>(this.@enum);
                                break;
                            case 4:
                            case 5:
                                this.pc = 7;
                                LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<ViewModel.Graph.RetainedPaintable>>(this.enum0);
                                break;
                        }
                        // States 0, 1 and 6 hold no enumerator, so they only pass through this
                        // reset.
                        this.pc = 7;
                        this.current = null;
                    }
                    catch (System.Exception ex)
                    {
                        // Non-Exception throw values are unwrapped so the rethrown error is the
                        // original one.
                        err = (System.Exception)(ex is RuntimeWrappedException ? ((RuntimeWrappedException)ex).WrappedException : ex);
                    }
                }
                if (err != null)
                {
                    throw err;
                }
            }
            
            /// <summary>
            /// True only while an inner enumerator is open (states 2 to 5), the only states in
            /// which Close has something to dispose.
            /// </summary>
            public override bool CheckClose
            {
                get
                {
                    switch (this.pc)
                    {
                        case 2:
                        case 3:
                        case 4:
                        case 5:
                            return true;
                        default:
                            return false;
                    }
                }
            }
            
            /// <summary>
            /// Value of current, meaningful only right after GenerateNext has returned 1.
            /// </summary>
            public override ViewModel.Graph.RetainedPaintable LastGenerated
            {
                [System.Diagnostics.DebuggerNonUserCodeAttribute()]
                get { return this.current; }
            }

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public override System.Collections.Generic.IEnumerator<ViewModel.Graph.RetainedPaintable> GetFreshEnumerator()
            {
                // Each enumeration starts from a fresh copy in state 0 with no open enumerators,
                // so the sequence can be enumerated more than once.
                return new GraphDrawing.RetainedPaintableSequence(this.GraphVm, this.skW, this.rect, this.Properties, this.ufto, this.p2End, this.p1End, this.FirstPoint, this.SecondPoint, this.StartPoint, this.EndPoint, this.path, this.paint, null, null, 0, null);
            }
        }

        /// <summary>
        /// A point predicate over a captured rectangle. SKRect is a struct, so later changes to the
        /// caller's rectangle do not reach it.
        /// </summary>
        [System.Serializable()]
        internal sealed class RectContainsPoint : Microsoft.FSharp.Core.FSharpFunc<SkiaSharp.SKPoint, bool>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public readonly SkiaSharp.SKRect rect;

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal RectContainsPoint(SkiaSharp.SKRect rect)
            {
                this.rect = rect;
            }
            
            /// <summary>
            /// Whether the point lies within rect, as SKRect.Contains defines it.
            /// </summary>
            public override bool Invoke(SkiaSharp.SKPoint arg00)
            {
                return this.rect.Contains(arg00);
            }
        }

        /// <summary>
        /// Lazily turns each (x, y) pair of Points into an SKPoint through toSKP, in array order.
        /// pc is 0 before the first call, 1 once the enumerator is created, 2 after a point is
        /// yielded and 3 when finished. toSKP runs only as points are requested.
        /// </summary>
        [System.Serializable()]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        [System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class ProjectedPointSequence : Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<SkiaSharp.SKPoint>
        {
            
            /// <summary>
            /// Projection from graph coordinates to canvas points, called once for each point on
            /// every enumeration.
            /// </summary>
            public readonly Microsoft.FSharp.Core.FSharpFunc<GraphTypes.Vector2D, SkiaSharp.SKPoint> toSKP;
            
            /// <summary>
            /// Source pairs; an ImmutableArray's elements cannot change between enumerations.
            /// </summary>
            public readonly System.Collections.Immutable.ImmutableArray<System.Tuple<double, double>> Points;
            
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public System.Collections.Generic.IEnumerator<System.Tuple<double, double>> @enum;
            
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public int pc;
            
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public SkiaSharp.SKPoint current;

            public ProjectedPointSequence(Microsoft.FSharp.Core.FSharpFunc<GraphTypes.Vector2D, SkiaSharp.SKPoint> toSKP, System.Collections.Immutable.ImmutableArray<System.Tuple<double, double>> points, System.Collections.Generic.IEnumerator<System.Tuple<double, double>> @enum, int pc, SkiaSharp.SKPoint current)
            {
                this.toSKP = toSKP;
                this.Points = points;
                this.@enum = @enum;
                this.pc = pc;
                this.current = current;
            }
            
            public override int GenerateNext(ref System.Collections.Generic.IEnumerable<SkiaSharp.SKPoint> next)
            {
                switch (this.pc)
                {
                    // A normal return never leaves pc at 1; if a call arrives in that state, the
                    // points are treated as exhausted.
                    case 1:
                        return this.Finish();
                    case 2:
                        return this.MoveNextPoint();
                    case 3:
                        this.current = default(SkiaSharp.SKPoint);
                        return 0;
                    default:
                        // The immutable array is boxed to IEnumerable to get a disposable
                        // enumerator; pc becomes 1 right after so that Close disposes it.
                        this.@enum = ((System.Collections.Generic.IEnumerable<System.Tuple<double, double>>)this.Points).GetEnumerator();
                        this.pc = 1;
                        return this.MoveNextPoint();
                }
            }

            /// <summary>
            /// For the pair (2.5, -1.0), the projection receives Vector2D(2.5, -1.0). pc 2 lets the
            /// next call resume here.
            /// </summary>
            private int MoveNextPoint()
            {
                if (this.@enum.MoveNext())
                {
                    // Item1 is x and Item2 is y.
                    System.Tuple<double, double> point = this.@enum.Current;
                    double y = point.Item2;
                    double x = point.Item1;
                    this.pc = 2;
                    this.current = this.toSKP.Invoke(new GraphTypes.Vector2D(x, y));
                    return 1;
                }
                return this.Finish();
            }

            /// <summary>
            /// Disposes the source enumerator and enters state 3, which GenerateNext and Close both
            /// treat as finished.
            /// </summary>
            private int Finish()
            {
                this.pc = 3;
                LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<System.Tuple<double, double>>>(this.@enum);
                this.@enum = null;
                this.current = default(SkiaSharp.SKPoint);
                return 0;
            }
            
            /// <summary>
            /// Uses the same cleanup loop as the other sequences, with 3 as the finished state.
            /// States 1 and 2 are the ones holding the enumerator.
            /// </summary>
            public override void Close()
            {
                System.Exception err = null;
                while (this.pc != 3)
                {
                    try
                    {
                        // In state 0 no enumerator has been created yet, so there is nothing to
                        // dispose.
                        if (this.pc != 0)
                        {
                            this.pc = 3;
                            LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<System.Tuple<double, double>>>(this.@enum);
                        }
                        this.pc = 3;
                        this.current = default(SkiaSharp.SKPoint);
                    }
                    catch (System.Exception ex)
                    {
                        err = (System.Exception)(ex is RuntimeWrappedException ? ((RuntimeWrappedException)ex).WrappedException : ex);
                    }
                }
                if (err != null)
                {
                    throw err;
                }
            }
            
            /// <summary>
            /// True in states 1 and 2, while the point enumerator is open.
            /// </summary>
            public override bool CheckClose
            {
                get
                {
                    switch (this.pc)
                    {
                        case 0:
                        case 3:
                            return false;
                        default:
                            return true;
                    }
                }
            }
            
            public override SkiaSharp.SKPoint LastGenerated
            {
                [System.Diagnostics.DebuggerNonUserCodeAttribute()]
                get { return this.current; }
            }

            /// <summary>
            /// A new copy starting at state 0, so every enumeration runs toSKP on every point
            /// again.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public override System.Collections.Generic.IEnumerator<SkiaSharp.SKPoint> GetFreshEnumerator()
            {
                return new GraphDrawing.ProjectedPointSequence(this.toSKP, this.Points, null, 0, default(SkiaSharp.SKPoint));
            }
        }

        /// <summary>
        /// Each call mutates the captured path and returns null as the F# unit value. The path is
        /// shared with whoever built this object, so segments accumulate across calls.
        /// </summary>
        [System.Serializable()]
        internal sealed class PathSegmentAdder : Microsoft.FSharp.Core.FSharpFunc<System.Tuple<SkiaSharp.SKPoint, SkiaSharp.SKPoint>, Microsoft.FSharp.Core.Unit>
        {
            public readonly SkiaSharp.SKPath path;

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal PathSegmentAdder(SkiaSharp.SKPath path)
            {
                this.path = path;
            }
            
            /// <summary>
            /// Adds each pair as a separate subpath (MoveTo, then LineTo), so consecutive segments
            /// are never joined to each other.
            /// </summary>
            public override Microsoft.FSharp.Core.Unit Invoke(System.Tuple<SkiaSharp.SKPoint, SkiaSharp.SKPoint> tupledArg)
            {
                SkiaSharp.SKPoint item = tupledArg.Item1;
                SkiaSharp.SKPoint item2 = tupledArg.Item2;
                this.path.MoveTo(item);
                this.path.LineTo(item2);
                return null;
            }
        }

        /// <summary>
        /// Yields one RNothing paintable, then each paintable in Rlines in list order, then every
        /// element of Rpoints, so point items always come after line items. pc is 0 not started, 1
        /// placeholder yielded, 2 and 3 line enumerator open, 4 Rpoints handed to the base class, 5
        /// finished.
        /// </summary>
        [System.Serializable()]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        [System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class RetainedLinePointSequence : Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<ViewModel.Graph.RetainedPaintable>
        {
            
            /// <summary>
            /// Handed over as a whole through next once the lines are done; an empty array adds no
            /// items.
            /// </summary>
            public readonly ViewModel.Graph.RetainedPaintable[] Rpoints;
            
            /// <summary>
            /// Immutable F# list. Its enumerator is created in state 1 and disposed before Rpoints
            /// is handed over.
            /// </summary>
            public readonly Microsoft.FSharp.Collections.FSharpList<ViewModel.Graph.RetainedPaintable> Rlines;
            
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public System.Collections.Generic.IEnumerator<ViewModel.Graph.RetainedPaintable> @enum;
            
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public int pc;
            
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public ViewModel.Graph.RetainedPaintable current;

            public RetainedLinePointSequence(ViewModel.Graph.RetainedPaintable[] Rpoints, Microsoft.FSharp.Collections.FSharpList<ViewModel.Graph.RetainedPaintable> Rlines, System.Collections.Generic.IEnumerator<ViewModel.Graph.RetainedPaintable> @enum, int pc, ViewModel.Graph.RetainedPaintable current)
            {
                this.Rpoints = Rpoints;
                this.Rlines = Rlines;
                this.@enum = @enum;
                this.pc = pc;
                this.current = current;
            }
            
            public override int GenerateNext(ref System.Collections.Generic.IEnumerable<ViewModel.Graph.RetainedPaintable> next)
            {
                switch (this.pc)
                {
                    // The line enumerator is created only after the placeholder has been consumed.
                    // pc 2 marks it open before its first MoveNext.
                    case 1:
                        this.@enum = ((System.Collections.Generic.IEnumerable<ViewModel.Graph.RetainedPaintable>)this.Rlines).GetEnumerator();
                        this.pc = 2;
                        return this.NextLine(ref next);
                    case 2:
                        return this.YieldPoints(ref next);
                    case 3:
                        return this.NextLine(ref next);
                    // State 4 is reached again after the base class has drained Rpoints; moving to
                    // 5 ends the sequence.
                    case 4:
                        this.pc = 5;
                        this.current = null;
                        return 0;
                    case 5:
                        this.current = null;
                        return 0;
                    default:
                        this.pc = 1;
                        ViewModel.Graph.RetainedObject nothing = ViewModel.Graph.RetainedObject.RNothing;
                        // The first item is always an empty RNothing drawable, so the sequence is
                        // never empty even when both inputs are.
                        this.current = new ViewModel.Graph.RetainedPaintable(nothing, FSharpValueOption<SkiaSharp.SKMatrix>.ValueNone);
                        return 1;
                }
            }

            /// <summary>
            /// Each line is yielded with pc 3. When the list is exhausted, the same call moves on
            /// to the points.
            /// </summary>
            private int NextLine(ref System.Collections.Generic.IEnumerable<ViewModel.Graph.RetainedPaintable> next)
            {
                if (this.@enum.MoveNext())
                {
                    ViewModel.Graph.RetainedPaintable line = this.@enum.Current;
                    this.pc = 3;
                    this.current = line;
                    return 1;
                }
                return this.YieldPoints(ref next);
            }

            private int YieldPoints(ref System.Collections.Generic.IEnumerable<ViewModel.Graph.RetainedPaintable> next)
            {
                // pc goes to 5 before Dispose so a throwing Dispose is not repeated by Close.
                this.pc = 5;
                LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<ViewModel.Graph.RetainedPaintable>>(this.@enum);
                this.@enum = null;
                this.pc = 4;
                // Returning 2 with next set hands Rpoints to the sequence runtime to enumerate in
                // place; the next call arrives in state 4 and ends the sequence.
                next = this.Rpoints;
                return 2;
            }
            
            /// <summary>
            /// Only states 2 and 3 need disposal; every other state is just reset to 5.
            /// </summary>
            public override void Close()
            {
                System.Exception err = null;
                while (this.pc != 5)
                {
                    try
                    {
                        switch (this.pc)
                        {
                            case 2:
                            case 3:
                                this.pc = 5;
                                LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<ViewModel.Graph.RetainedPaintable>>(this.@enum);
                                break;
                        }
                        this.pc = 5;
                        this.current = null;
                    }
                    catch (System.Exception ex)
                    {
                        err = (System.Exception)(ex is RuntimeWrappedException ? ((RuntimeWrappedException)ex).WrappedException : ex);
                    }
                }
                if (err != null)
                {
                    throw err;
                }
            }
            
            /// <summary>
            /// Only states 2 and 3 hold an open line enumerator; Rpoints is not enumerated by this
            /// object, so it is never disposed here.
            /// </summary>
            public override bool CheckClose
            {
                get
                {
                    switch (this.pc)
                    {
                        case 2:
                        case 3:
                            return true;
                        default:
                            return false;
                    }
                }
            }

            /// <summary>
            /// Current item after a return of 1; set to null once the sequence ends.
            /// </summary>
            public override ViewModel.Graph.RetainedPaintable LastGenerated
            {
                [System.Diagnostics.DebuggerNonUserCodeAttribute()]
                get { return this.current; }
            }

            /// <summary>
            /// A fresh copy in state 0 that shares the same array and list.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public override System.Collections.Generic.IEnumerator<ViewModel.Graph.RetainedPaintable> GetFreshEnumerator()
            {
                return new GraphDrawing.RetainedLinePointSequence(this.Rpoints, this.Rlines, null, 0, null);
            }
        }

        /// <summary>
        /// Yields ps[1] through ps[ps.Length - 1], skipping the first element. The index list is
        /// built on the first call. pc is 0 not started, 1 index enumerator created, 2 after a
        /// point, 3 finished.
        /// </summary>
        [System.Serializable()]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        [System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class V2DPointSequence : Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<GraphTypes.Vector2D>
        {
            
            /// <summary>
            /// The array reference is stored, not copied, so each element is read at the moment it
            /// is yielded.
            /// </summary>
            public readonly GraphTypes.Vector2D[] ps;
            
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public System.Collections.Generic.IEnumerator<int> @enum;
            
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public int pc;
            
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public GraphTypes.Vector2D current;

            public V2DPointSequence(GraphTypes.Vector2D[] ps, System.Collections.Generic.IEnumerator<int> @enum, int pc, GraphTypes.Vector2D current)
            {
                this.ps = ps;
                this.@enum = @enum;
                this.pc = pc;
                this.current = current;
            }
            
            public override int GenerateNext(ref System.Collections.Generic.IEnumerable<GraphTypes.Vector2D> next)
            {
                switch (this.pc)
                {
                    // As in the other sequences, a normal return never leaves pc at 1, and this
                    // case ends the sequence.
                    case 1:
                        return this.Finish();
                    case 2:
                        return this.MoveNextIndex();
                    case 3:
                        this.current = default(GraphTypes.Vector2D);
                        return 0;
                    default:
                        // The index range 1..Length-1 is copied into a list before iterating. For
                        // ps.Length = 4 it yields ps[1], ps[2], ps[3]; for an empty array the
                        // range 1..-1 is empty, so the index is never out of bounds.
                        this.@enum = ((System.Collections.Generic.IEnumerable<int>)Microsoft.FSharp.Collections.SeqModule.ToList<int>(Microsoft.FSharp.Core.Operators.CreateSequence<int>(Microsoft.FSharp.Core.Operators.OperatorIntrinsics.RangeInt32(1, 1, this.ps.Length - 1)))).GetEnumerator();
                        this.pc = 1;
                        return this.MoveNextIndex();
                }
            }

            /// <summary>
            /// Indices come from 1 to Length - 1, and an array's length cannot change, so the read
            /// of ps stays in bounds.
            /// </summary>
            private int MoveNextIndex()
            {
                if (this.@enum.MoveNext())
                {
                    int index = this.@enum.Current;
                    this.pc = 2;
                    this.current = this.ps[index];
                    return 1;
                }
                return this.Finish();
            }

            /// <summary>
            /// Disposes the index enumerator and enters the finished state 3.
            /// </summary>
            private int Finish()
            {
                this.pc = 3;
                LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<int>>(this.@enum);
                this.@enum = null;
                this.current = default(GraphTypes.Vector2D);
                return 0;
            }
            
            /// <summary>
            /// States 1 and 2 dispose the index enumerator; state 0 only resets.
            /// </summary>
            public override void Close()
            {
                System.Exception err = null;
                while (this.pc != 3)
                {
                    try
                    {
                        // In state 0 no index enumerator exists, so only the state is reset.
                        if (this.pc != 0)
                        {
                            this.pc = 3;
                            LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<int>>(this.@enum);
                        }
                        this.pc = 3;
                        this.current = default(GraphTypes.Vector2D);
                    }
                    catch (System.Exception ex)
                    {
                        err = (System.Exception)(ex is RuntimeWrappedException ? ((RuntimeWrappedException)ex).WrappedException : ex);
                    }
                }
                if (err != null)
                {
                    throw err;
                }
            }
            
            /// <summary>
            /// True in states 1 and 2, while the index enumerator is open.
            /// </summary>
            public override bool CheckClose
            {
                get
                {
                    switch (this.pc)
                    {
                        case 0:
                        case 3:
                            return false;
                        default:
                            return true;
                    }
                }
            }
            
            public override GraphTypes.Vector2D LastGenerated
            {
                [System.Diagnostics.DebuggerNonUserCodeAttribute()]
                get { return this.current; }
            }

            /// <summary>
            /// Restarts at state 0; the index list is rebuilt on that copy's first call.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public override System.Collections.Generic.IEnumerator<GraphTypes.Vector2D> GetFreshEnumerator()
            {
                return new GraphDrawing.V2DPointSequence(this.ps, null, 0, default(GraphTypes.Vector2D));
            }
        }

        /// <summary>
        /// Predicate telling which side of the line through LineStart and LineEnd a point is on. It
        /// judges this by the sign of a cross product taken with LineEnd as the origin.
        /// </summary>
        [System.Serializable()]
        internal sealed class SideOfLineTest : Microsoft.FSharp.Core.FSharpFunc<SkiaSharp.SKPoint, bool>
        {
            
            /// <summary>
            /// Both points are held as struct copies, so the line is fixed once the predicate is
            /// built.
            /// </summary>
            public readonly SkiaSharp.SKPoint LineStart;
            
            public readonly SkiaSharp.SKPoint LineEnd;

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal SideOfLineTest(SkiaSharp.SKPoint lineStart, SkiaSharp.SKPoint lineEnd)
            {
                this.LineStart = lineStart;
                this.LineEnd = lineEnd;
            }
            
            /// <summary>
            /// True when corner is on one side of the line through LineStart and LineEnd, or
            /// exactly on it; points on the line count as inside. For LineEnd (0,0), LineStart
            /// (1,0) and corner (0,1), the cross product of (0,1) and (1,0) is computed with the
            /// operand order shown and its sign decides.
            /// </summary>
            public override bool Invoke(SkiaSharp.SKPoint corner)
            {
                return (SkiaExtensions.Cross((corner - this.LineEnd), (this.LineStart - this.LineEnd)) >= 0f);
            }
        }

        /// <summary>
        /// Function object giving a point's angle around the captured centre. centre is a struct
        /// copy and stays fixed once built.
        /// </summary>
        [System.Serializable()]
        internal sealed class AngleFromCentre : Microsoft.FSharp.Core.FSharpFunc<SkiaSharp.SKPoint, double>
        {
            public readonly SkiaSharp.SKPoint centre;

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal AngleFromCentre(SkiaSharp.SKPoint centre)
            {
                this.centre = centre;
            }
            
            /// <summary>
            /// Angle of p around centre in radians, from -pi to pi, with 0 pointing along +x.
            /// </summary>
            public override double Invoke(SkiaSharp.SKPoint p)
            {
                // A point at the centre itself gives offset (0, 0), for which Math.Atan2 returns
                // zero rather than failing.
                SkiaSharp.SKPoint offset = p - this.centre;
                // Y is negated because canvas y grows downward, so angles increase anticlockwise
                // on screen. A point directly above the centre, with offset (0, -10), gives
                // atan2(10, 0) = pi/2.
                return System.Math.Atan2(-(double)offset.Y, (double)offset.X);
            }
        }
    }
}
