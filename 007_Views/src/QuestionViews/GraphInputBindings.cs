/*
 * Turns touch and pan input on a graph canvas into the view model's touch calls, draws the view
 * model's graph on each paint request, and turns the view model's invalidation into a repaint on
 * the main thread. Each handler is an F# function object that holds the view and view model it
 * needs. The Add and Remove binding classes subscribe or unsubscribe one delegate on one event,
 * and the delegate factories wrap a curried sender-then-args function as a .NET event handler.
 * Every touch goes through Process, which ignores it while the canvas has no area and flips y. On
 * desktop, TouchDragStartHandler and PanStatusHandler share one mutable cell: a press fills it,
 * pan updates are offsets from it, and a release, cancel or pan end empties it.
 */
using System;
using Microsoft.FSharp.Core;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Views.Graph;
using ViewModel.Graph;

namespace QuestionViews
{
    /// <summary>
    /// Event wiring of the graph view: touch and pan input go to the graph's view model, paint
    /// requests draw it, and its invalidation requests repaint the canvas.
    /// </summary>
    internal static class GraphInputBindings
    {
        /// <summary>
        /// Maps the six SkiaSharp touch actions one-to-one onto the view model's Touch cases, so
        /// the view model never sees SkiaSharp types.
        /// </summary>
        static Touch ToTouch(SKTouchAction a)
        {
            switch (a)
            {
                case SKTouchAction.Entered: return Touch.Entered;
                case SKTouchAction.Pressed: return Touch.Pressed;
                case SKTouchAction.Moved: return Touch.Moved;
                case SKTouchAction.Released: return Touch.Released;
                case SKTouchAction.Cancelled: return Touch.Cancelled;
                case SKTouchAction.Exited: return Touch.Exited;
                // Any action value outside the six cases above raises MatchFailureException,
                // carrying a source position, in whichever handler called ToTouch.
                default: throw new MatchFailureException("GraphInputBindings.cs", 27, 16);
            }
        }

        /// <summary>
        /// Pixels of the painted surface per layout unit; touch locations come in surface pixels,
        /// pan totals in layout units.
        /// </summary>
        static double PixelsPerUnit(GraphView gv) =>
            gv.Width > 0 && gv.CanvasSize.Width > 0 ? gv.CanvasSize.Width / gv.Width : 1.0;

        /// <summary>
        /// Every path from input to the view model passes through here, so the size check and the y
        /// flip apply equally to mobile touches, desktop presses and pan moves.
        /// </summary>
        static void Process(GraphView gv, GraphVM vm, double x, double y, Touch t)
        {
            // Example: on a 400 by 300 pixel surface, a touch at y = 50 reaches the view model as
            // y = 250, and the width and height go along unchanged.
            SKSize size = gv.CanvasSize;
            // A zero or negative width or height means there is no surface to hit, so the touch is
            // dropped before it reaches the view model.
            if (size.Width <= 0 || size.Height <= 0) return;
            // The view model measures y upwards from the bottom edge, as the plot's y axis runs.
            vm.ProcessTouch(x, size.Height - y, size.Width, size.Height, t);
        }

        /// <summary>
        /// Wraps the view model's SetAppear as an F# function of an int step; like every Invoke
        /// here, it returns null, which is how F# unit is represented.
        /// </summary>
        [Serializable]
        internal sealed class AppearSetter : FSharpFunc<int, Unit>
        {
            public GraphVM viewModel;

            internal AppearSetter(GraphVM viewModel) { this.viewModel = viewModel; }

            public override Unit Invoke(int step)
            {
                viewModel.SetAppear(step);
                return null;
            }
        }

        /// <summary>
        /// Subscribes a delegate to the view's Touch event. The matching removal only takes effect
        /// when TouchRemoveBinding is given the same delegate instance, because .NET removes
        /// handlers by delegate equality.
        /// </summary>
        [Serializable]
        internal sealed class TouchAddBinding : FSharpFunc<EventHandler<SKTouchEventArgs>, Unit>
        {
            public GraphView gv;
            internal TouchAddBinding(GraphView gv) { this.gv = gv; }
            public override Unit Invoke(EventHandler<SKTouchEventArgs> d) { gv.Touch += d; return null; }
        }

        /// <summary>
        /// Undoes TouchAddBinding; a delegate that was never added is ignored by the event.
        /// </summary>
        [Serializable]
        internal sealed class TouchRemoveBinding : FSharpFunc<EventHandler<SKTouchEventArgs>, Unit>
        {
            public GraphView gv;
            internal TouchRemoveBinding(GraphView gv) { this.gv = gv; }
            public override Unit Invoke(EventHandler<SKTouchEventArgs> d) { gv.Touch -= d; return null; }
        }

        /// <summary>
        /// Adapts a curried F# callback of sender and then args into an EventHandler, and
        /// InvokeFast applies both arguments in one call. It keeps no state, so the single shared
        /// Instance serves every subscription.
        /// </summary>
        [Serializable]
        internal sealed class TouchDelegateFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<SKTouchEventArgs, Unit>>, EventHandler<SKTouchEventArgs>>
        {
            internal static readonly TouchDelegateFactory Instance = new TouchDelegateFactory();
            public override EventHandler<SKTouchEventArgs> Invoke(FSharpFunc<object, FSharpFunc<SKTouchEventArgs, Unit>> callback) =>
                (sender, e) => FSharpFunc<object, SKTouchEventArgs>.InvokeFast<Unit>(callback, sender, e);
        }

        /// <summary>Mobile: every raw touch goes to the view model; the canvas keeps the gesture.</summary>
        [Serializable]
        internal sealed class TouchProcessor : FSharpFunc<SKTouchEventArgs, Unit>
        {
            public GraphView gv;
            public GraphVM vm;

            /// <summary>
            /// Holds both the view and the view model, because Process needs the canvas size from
            /// one and sends the touch to the other.
            /// </summary>
            internal TouchProcessor(GraphView gv, GraphVM vm) { this.gv = gv; this.vm = vm; }

            public override Unit Invoke(SKTouchEventArgs e)
            {
                Process(gv, vm, e.Location.X, e.Location.Y, ToTouch(e.ActionType));
                // Marking the event handled keeps SkiaSharp sending the later moves and the
                // release of the same touch to this canvas; without it, delivery stops after the
                // press.
                e.Handled = true;
                return null;
            }
        }

        /// <summary>
        /// Subscribes a delegate to the view's Touch event in the same way TouchAddBinding does.
        /// </summary>
        [Serializable]
        internal sealed class TouchAddHandler : FSharpFunc<EventHandler<SKTouchEventArgs>, Unit>
        {
            public GraphView gv;
            internal TouchAddHandler(GraphView gv) { this.gv = gv; }
            public override Unit Invoke(EventHandler<SKTouchEventArgs> d) { gv.Touch += d; return null; }
        }

        /// <summary>
        /// Removes a delegate from the view's Touch event; as with any .NET event, only the same
        /// delegate instance that was added gets removed.
        /// </summary>
        [Serializable]
        internal sealed class TouchRemoveHandler : FSharpFunc<EventHandler<SKTouchEventArgs>, Unit>
        {
            public GraphView gv;
            internal TouchRemoveHandler(GraphView gv) { this.gv = gv; }
            public override Unit Invoke(EventHandler<SKTouchEventArgs> d) { gv.Touch -= d; return null; }
        }

        /// <summary>
        /// Wraps the callback in the same way as TouchDelegateFactory and has its own shared
        /// Instance.
        /// </summary>
        [Serializable]
        internal sealed class TouchDelegateFactoryAlt : FSharpFunc<FSharpFunc<object, FSharpFunc<SKTouchEventArgs, Unit>>, EventHandler<SKTouchEventArgs>>
        {
            internal static readonly TouchDelegateFactoryAlt Instance = new TouchDelegateFactoryAlt();
            public override EventHandler<SKTouchEventArgs> Invoke(FSharpFunc<object, FSharpFunc<SKTouchEventArgs, Unit>> callback) =>
                (sender, e) => FSharpFunc<object, SKTouchEventArgs>.InvokeFast<Unit>(callback, sender, e);
        }

        /// <summary>
        /// Desktop: a press starts a drag at its location (kept in zoomFocus for the pan handler);
        /// releases end it. Moves come from the pan gesture.
        /// </summary>
        [Serializable]
        internal sealed class TouchDragStartHandler : FSharpFunc<SKTouchEventArgs, Unit>
        {
            public GraphView gv;
            public GraphVM vm;
            /// <summary>
            /// Cell shared with PanStatusHandler: Some of the press location in surface pixels
            /// while a drag is in progress, and null, which is F# None, at all other times.
            /// </summary>
            public FSharpRef<FSharpOption<Tuple<double, double>>> zoomFocus;

            internal TouchDragStartHandler(GraphView gv, GraphVM vm, FSharpRef<FSharpOption<Tuple<double, double>>> zoomFocus)
            {
                this.gv = gv; this.vm = vm; this.zoomFocus = zoomFocus;
            }

            public override Unit Invoke(SKTouchEventArgs e)
            {
                // Only Pressed, Released and Cancelled are acted on here; Moved, Entered and
                // Exited pass without effect, because moves come from the pan gesture.
                switch (e.ActionType)
                {
                    case SKTouchAction.Pressed:
                        // The press location is stored before it is processed, so any pan update
                        // that follows measures its offset from this exact point.
                        zoomFocus.contents = FSharpOption<Tuple<double, double>>.Some(Tuple.Create((double)e.Location.X, (double)e.Location.Y));
                        // The action is passed as Touch.Pressed directly, since this case is
                        // already known.
                        Process(gv, vm, e.Location.X, e.Location.Y, Touch.Pressed);
                        e.Handled = true;
                        break;
                    case SKTouchAction.Released:
                    case SKTouchAction.Cancelled:
                        // The cell is emptied before the release is processed, so a pan update
                        // that arrives afterwards finds null and does nothing.
                        zoomFocus.contents = null;
                        Process(gv, vm, e.Location.X, e.Location.Y, ToTouch(e.ActionType));
                        break;
                }
                return null;
            }
        }

        [Serializable]
        internal sealed class PanAddBinding : FSharpFunc<EventHandler<PanUpdatedEventArgs>, Unit>
        {
            public PanGestureRecognizer panner;
            internal PanAddBinding(PanGestureRecognizer panner) { this.panner = panner; }
            public override Unit Invoke(EventHandler<PanUpdatedEventArgs> d) { panner.PanUpdated += d; return null; }
        }

        [Serializable]
        internal sealed class PanRemoveBinding : FSharpFunc<EventHandler<PanUpdatedEventArgs>, Unit>
        {
            public PanGestureRecognizer panner;
            internal PanRemoveBinding(PanGestureRecognizer panner) { this.panner = panner; }
            public override Unit Invoke(EventHandler<PanUpdatedEventArgs> d) { panner.PanUpdated -= d; return null; }
        }

        [Serializable]
        internal sealed class PanDelegateFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<PanUpdatedEventArgs, Unit>>, EventHandler<PanUpdatedEventArgs>>
        {
            internal static readonly PanDelegateFactory Instance = new PanDelegateFactory();
            public override EventHandler<PanUpdatedEventArgs> Invoke(FSharpFunc<object, FSharpFunc<PanUpdatedEventArgs, Unit>> callback) =>
                (sender, e) => FSharpFunc<object, PanUpdatedEventArgs>.InvokeFast<Unit>(callback, sender, e);
        }

        /// <summary>
        /// Desktop drag: the pan's running total, scaled to surface pixels, moves the point from
        /// where the press started; the pan's end releases it.
        /// </summary>
        [Serializable]
        internal sealed class PanStatusHandler : FSharpFunc<PanUpdatedEventArgs, Unit>
        {
            public GraphView gv;
            public GraphVM vm;
            public FSharpRef<FSharpOption<Tuple<double, double>>> zoomFocus;

            internal PanStatusHandler(GraphView gv, GraphVM vm, FSharpRef<FSharpOption<Tuple<double, double>>> zoomFocus)
            {
                this.gv = gv; this.vm = vm; this.zoomFocus = zoomFocus;
            }

            /// <summary>
            /// Rebuilds the pointer position on each update from the stored press plus the pan's
            /// running total, instead of adding up per-update deltas, so a missed update does not
            /// cause drift.
            /// </summary>
            public override Unit Invoke(PanUpdatedEventArgs e)
            {
                FSharpOption<Tuple<double, double>> start = zoomFocus.contents;
                // With no press stored, for example after a release has already emptied the cell,
                // the whole pan update is ignored.
                if (start == null) return null;
                // Example: a press at (100, 80) on a surface that is twice as wide in pixels as in
                // layout units gives s = 2; with TotalX = 15 and TotalY = -10, the point becomes
                // (130, 60).
                double s = PixelsPerUnit(gv);
                double x = start.Value.Item1 + e.TotalX * s;
                double y = start.Value.Item2 + e.TotalY * s;
                switch (e.StatusType)
                {
                    // A Started update is treated as a move, so the first pan report already moves
                    // the point.
                    case GestureStatus.Started:
                    case GestureStatus.Running:
                        Process(gv, vm, x, y, Touch.Moved);
                        break;
                    case GestureStatus.Completed:
                    case GestureStatus.Canceled:
                        // Completion and cancellation both release at the last computed position;
                        // the emptied cell then makes any further updates of this gesture do
                        // nothing.
                        Process(gv, vm, x, y, Touch.Released);
                        zoomFocus.contents = null;
                        break;
                }
                return null;
            }
        }

        /// <summary>
        /// Subscribes a delegate to the view's PaintSurface event; PaintRemoveBinding must be given
        /// the same instance to undo it.
        /// </summary>
        [Serializable]
        internal sealed class PaintAddBinding : FSharpFunc<EventHandler<SKPaintSurfaceEventArgs>, Unit>
        {
            public GraphView gv;
            internal PaintAddBinding(GraphView gv) { this.gv = gv; }
            public override Unit Invoke(EventHandler<SKPaintSurfaceEventArgs> d) { gv.PaintSurface += d; return null; }
        }

        [Serializable]
        internal sealed class PaintRemoveBinding : FSharpFunc<EventHandler<SKPaintSurfaceEventArgs>, Unit>
        {
            public GraphView gv;
            internal PaintRemoveBinding(GraphView gv) { this.gv = gv; }
            public override Unit Invoke(EventHandler<SKPaintSurfaceEventArgs> d) { gv.PaintSurface -= d; return null; }
        }

        /// <summary>
        /// Wraps a curried paint callback as an EventHandler and, holding no state, uses one shared
        /// Instance.
        /// </summary>
        [Serializable]
        internal sealed class PaintDelegateFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<SKPaintSurfaceEventArgs, Unit>>, EventHandler<SKPaintSurfaceEventArgs>>
        {
            internal static readonly PaintDelegateFactory Instance = new PaintDelegateFactory();
            public override EventHandler<SKPaintSurfaceEventArgs> Invoke(FSharpFunc<object, FSharpFunc<SKPaintSurfaceEventArgs, Unit>> callback) =>
                (sender, e) => FSharpFunc<object, SKPaintSurfaceEventArgs>.InvokeFast<Unit>(callback, sender, e);
        }

        /// <summary>
        /// Clears the surface and has the view model draw the graph at the surface's pixel size;
        /// drawing stops once the view's disposables are being released.
        /// </summary>
        [Serializable]
        internal sealed class PaintHandler : FSharpFunc<SKPaintSurfaceEventArgs, Unit>
        {
            public bool authorized;
            public GraphView gv;
            public GraphVM vm;
            /// <summary>
            /// Disposal tracker; once it reports disposed, paint requests return without touching
            /// the canvas, and it is also handed to the view model's Paint call.
            /// </summary>
            public FSUtils.SimpleCD cd;

            internal PaintHandler(bool authorized, GraphView gv, GraphVM vm, FSUtils.SimpleCD cd)
            {
                this.authorized = authorized; this.gv = gv; this.vm = vm; this.cd = cd;
            }

            public override Unit Invoke(SKPaintSurfaceEventArgs e)
            {
                if (cd.IsDisposed) return null;
                SKCanvas canvas = e.Surface.Canvas;
                // Clears to transparent before drawing, so the frame contains only what the view
                // model paints.
                canvas.Clear(SKColors.Transparent);
                // The width and height come from the surface info in pixels, not from the view's
                // layout size, which matches the pixel units Process uses for touches.
                vm.Paint(canvas, e.Info.Width, e.Info.Height, cd);
                return null;
            }
        }

        [Serializable]
        internal sealed class InvalidateHandler : FSharpFunc<Unit, Unit>
        {
            public GraphView gv;
            internal InvalidateHandler(GraphView gv) { this.gv = gv; }

            /// <summary>
            /// The view model can call this any number of times; each call queues a separate
            /// surface invalidation on the main thread.
            /// </summary>
            public override Unit Invoke(Unit unitVar)
            {
                // View-model changes can come from any thread; the canvas repaints on the UI thread.
                Device.BeginInvokeOnMainThread(() => gv.InvalidateSurface());
                return null;
            }
        }
    }
}
