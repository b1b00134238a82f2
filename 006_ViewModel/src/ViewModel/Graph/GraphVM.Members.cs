using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using FSUtils;
using GraphRendering;
using GraphTypes;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using SkiaSharp;
using ViewModel.FastGraphs;
using V2D = GraphTypes.Vector2D;

namespace ViewModel.Graph
{
    public partial class GraphVM
    {
        /// <summary>Subscriptions to the variable holder, ended when the graph is disposed.</summary>
        internal IDisposable[] subscriptions;

        /// <summary>
        /// The view model of one graph: it follows the graph's variables and keeps the drawings of
        /// its axes and of each of its graphics up to date.
        /// </summary>
        public GraphVM(MachineGraph graphDef, MutableVarHolder.MutableVarHolder mutables)
        {
            this.mutables = mutables;
            this.graphDef = graphDef;
            bounds = graphDef.boundsCalculator;
            graphics = graphDef.graphics;
            var invalidateSurface = new FSharpEvent<Unit>();
            invalidatePublished = invalidateSurface.Publish;
            invalidateBlocker = new Blocker(new GraphDrawing.InvalidateSurfaceHandler(invalidateSurface));
            int n = graphics.Length;
            graphsValid = new bool[n];
            graphPaths = Enumerable.Range(0, n).Select(_ => RetainedPaintableCollection.Empty).ToArray();
            numbers = RetainedPaintableCollection.Empty;
            gridPath = RetainedPaintableCollection.Empty;
            axesPath = RetainedPaintableCollection.Empty;
            skWskHtracker = (0f, 0f);
            axesValid = false;
            xLabel = null;
            yLabel = null;
            var ac = bounds.Bounds.AxisCol;
            axisCol = new SKColor(ac.R, ac.G, ac.B, ac.A);
            beingDragged = FSharpValueOption<int>.ValueNone;
            scale = 1f;
            getDraggablePoint = new GraphDrawing.DraggablePointSelectorWithVM { @this = this, getDraggablePoint = GraphDrawing.DraggablePointSelector.Instance };
            getToggleShape = new GraphDrawing.ToggleShapeSelectorWithVM { @this = this, getToggleShape = GraphDrawing.ToggleShapeSelector.Instance };
            getToggleStatement = new GraphDrawing.ToggleStatementSelectorWithVM { @this = this, getToggleStatement = GraphDrawing.ToggleStatementSelector.Instance };
            graphMap = getGraphMap();
            setStep(0);
            // The calculations start from the holder's current values.
            GraphDrawing.RefreshWithSubstitutions(this, Tuple.Create(mutables.getNonFloatSubs(), mutables.CharFloatArray));
            subscriptions = new[]
            {
                ObservableModule.Subscribe(new GraphDrawing.ApplyValuesAction { @this = this }, mutables.variablesChanged.Publish),
                ObservableModule.Subscribe(new GraphDrawing.ApplySubstitutionAction { @this = this }, mutables.nonFloatChange.Publish),
            };
        }

        /// <summary>The bounds with their evaluated axis settings.</summary>
        internal CalcBB mBB => bounds;

        /// <summary>
        /// Applies the selector to a graphic; a conditional graphic offers its content only while
        /// its condition holds.
        /// </summary>
        internal FSharpValueOption<T> selectFromFastGraph<T>(FSharpFunc<FastGraph, FSharpValueOption<T>> select, FastGraph fg)
        {
            if (fg is FastGraph.Conditional c)
            {
                return c.Condition.evaluate() ? selectFromFastGraph(select, c.Body) : FSharpValueOption<T>.ValueNone;
            }
            return select.Invoke(fg);
        }

        void setStep(int gStep)
        {
            appearing = SetModule.OfSeq(graphDef.AppearingAt(gStep));
            getDraggablesAndToggles(gStep);
        }

        /// <summary>
        /// Shows the graphics that appear at the given step of the panel.
        /// </summary>
        public void SetAppear(int gStep)
        {
            setStep(gStep);
            beingDragged = FSharpValueOption<int>.ValueNone;
            invalidateBlocker.Queue();
        }

        /// <summary>
        /// Draws the graph on a canvas of skW by skH pixels. The axis numbers and labels take a
        /// strip on the left and at the bottom, as wide as the graph's external text sizes; the
        /// rest is the plot. Drawings are rebuilt only where the size, a variable or the step
        /// changed since the last paint.
        /// </summary>
        public void Paint(SKCanvas canvas, float skW, float skH, SimpleCD disposeTracker)
        {
            var bg = bounds.Bounds.BackgroundCol;
            canvas.Clear(new SKColor(bg.R, bg.G, bg.B, bg.A));
            if (skW <= 0f || skH <= 0f) return;
            scale = skW / (float)graphDef.totalWidth;
            float left = (float)(graphDef.externalYTextWidth / graphDef.totalWidth) * skW;
            float bottom = skH - (float)(graphDef.externalXTextHeight / graphDef.totalHeight) * skH;
            var rect = new SKRect(left, 0f, skW, bottom);
            var xas = bounds.XAxisSettings;
            var yas = bounds.YAxisSettings;
            float scaleX = (float)((rect.Right - rect.Left) / (xas.max - xas.min));
            float scaleY = (float)(-(rect.Bottom - rect.Top) / (yas.max - yas.min));
            FSharpFunc<double, float> toSKCoordX = new GraphDrawing.LinearXMap(scaleX, rect.Left - scaleX * (float)xas.min);
            FSharpFunc<double, float> toSKCoordY = new GraphDrawing.LinearYMap(scaleY, rect.Bottom - scaleY * (float)yas.min);
            FSharpFunc<V2D, SKPoint> toSKPoint = new GraphDrawing.ToSkPointMapper(toSKCoordX, toSKCoordY);
            FSharpFunc<NativeGProperties, FSharpFunc<SKPaintStyle, SKPaint>> getPaintWithNgps = new GraphDrawing.PaintFactory(this);
            if (skWskHtracker != (skW, skH) || !axesValid)
            {
                GraphDrawing.UpdateGraphPaintables(this, skW, skH, rect, toSKCoordX, toSKCoordY, null);
                axesValid = true;
                skWskHtracker = (skW, skH);
                for (int i = 0; i < graphsValid.Length; i++) graphsValid[i] = false;
            }
            float ax = toSKCoordX.Invoke(0.0), ay = toSKCoordY.Invoke(0.0);
            foreach (int i in appearing)
            {
                if (!graphsValid[i])
                {
                    GraphDrawing.ReplaceGraphPath(this, skW, rect, ax, ay, toSKCoordX, toSKCoordY, toSKPoint, getPaintWithNgps, i);
                    graphsValid[i] = true;
                }
            }
            var draw = new GraphDrawing.PaintableDrawer(disposeTracker, canvas);
            SeqModule.Iterate(draw, new GraphDrawing.PaintableSequence(this, null, null, 0, null));
            canvas.Save();
            canvas.ClipRect(rect);
            foreach (int i in appearing)
            {
                ArrayModule.Iterate(draw, graphPaths[i].retainedPaintables);
            }
            canvas.Restore();
            ArrayModule.Iterate(draw, numbers.retainedPaintables);
        }
    }

    internal partial class RetainedPaintable
    {
        internal RetainedPaintable(RetainedObject retainedSource, FSharpValueOption<SKMatrix> matrix)
        {
            RetainedSource = retainedSource;
            this.matrix = matrix;
        }
    }

    internal partial class RetainedPaintableCollection
    {
        internal RetainedPaintableCollection(RetainedPaintable[] retainedPaintables, FSharpValueOption<ConcurrentCD> concurrentCd)
        {
            this.retainedPaintables = retainedPaintables;
            this.concurrentCd = concurrentCd;
        }

        /// <summary>Nothing to draw and nothing to dispose.</summary>
        internal static RetainedPaintableCollection Empty =>
            new RetainedPaintableCollection(new RetainedPaintable[0], FSharpValueOption<ConcurrentCD>.ValueNone);
    }

    /// <summary>
    /// A contour line being joined up from its segments. Its ends are the grid edges it crosses
    /// last at each side: forward holds the points from the head inwards, backward those from the
    /// tail inwards.
    /// </summary>
    internal partial class Contour
    {
        internal Contour(ValueTuple<int, int, bool> head, ValueTuple<int, int, bool> tail, V2D headPoint, V2D tailPoint)
        {
            this.head = head;
            this.tail = tail;
            forward = FSharpList<V2D>.Cons(headPoint, FSharpList<V2D>.Empty);
            backward = FSharpList<V2D>.Cons(tailPoint, FSharpList<V2D>.Empty);
        }

        /// <summary>Extends the line at its head to the crossing on edge.</summary>
        internal void AddForward(ValueTuple<int, int, bool> edge, V2D p)
        {
            forward = FSharpList<V2D>.Cons(p, forward);
            head = edge;
        }

        /// <summary>Extends the line at its tail to the crossing on edge.</summary>
        internal void AddBackward(ValueTuple<int, int, bool> edge, V2D p)
        {
            backward = FSharpList<V2D>.Cons(p, backward);
            tail = edge;
        }

        /// <summary>The points of the line from its head to its tail.</summary>
        internal FSharpList<V2D> GetReversedPath => ListModule.Append(forward, ListModule.Reverse(backward));
    }

    internal partial class Blocker
    {
        internal Blocker(FSharpFunc<Unit, Unit> action)
        {
            this.action = action;
        }

        /// <summary>
        /// Runs the action, unless it is running already: then it is run once more when the
        /// current run ends, however often it was asked for meanwhile.
        /// </summary>
        internal void Queue()
        {
            if (isBlocked)
            {
                actionQueued = true;
                return;
            }
            isBlocked = true;
            try
            {
                do
                {
                    actionQueued = false;
                    action.Invoke(null);
                } while (actionQueued);
            }
            finally
            {
                isBlocked = false;
            }
        }
    }
}
