/*
 * Holds small function objects that the formula input views and keypads pass around as F# function
 * values, each wrapping one action. The actions include swapping the keypad's visible grid,
 * placing a key button in a grid cell, forwarding keyboard input, reading device scaling and
 * building labels or unit views. One group turns curried F# callbacks into .NET event handlers and
 * pairs subscribe and unsubscribe objects for the keyboard's redraw event, the canvas's paint and
 * touch events and the view model's focus event. The touch and redraw closures link a
 * FormulaInputV's canvas to its view model: a press moves the caret and selects the view, and a
 * redraw request invalidates the canvas on the main thread. The static constructor creates the
 * controller's shared sets of views and managed keypads.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using CSharpMath.Editor;
using CSharpMath.Rendering.FrontEnd;
using EduTypes;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using SkiaSharp.Views.Forms;
using ViewModel.FormulaInput;
using Views.BasicViewsAndStyling;
using Views.FormulaInput;
using Xamarin.Forms;

namespace QuestionViews
{
    internal static partial class FormulaInputState
    {
        /// <summary>
        /// Reading or writing this field runs the static constructor if it has not run yet, because
        /// any access to a static field of FormulaInputState runs that constructor first.
        /// </summary>
        internal static int Marker;

        /// <summary>
        /// Runs once, before the first use of FormulaInputState's own static members; nested
        /// classes do not trigger it. initLevel moves to 1 once the view set exists and to 2 once
        /// the keypad set exists, so a value of 2 means both sets have been assigned.
        /// </summary>
        static FormulaInputState()
        {
            FormulaInputController.allFIVs = new HashSet<FormulaInputV>();
            FormulaInputController.initLevel = 1;
            FormulaInputController.lazyFIKs = new HashSet<ManagedFormulaInputKeypad>();
            FormulaInputController.initLevel = 2;
        }

        internal sealed partial class ShowFunctionInput : FSharpFunc<Unit, Unit>
        {
            public FormulaInputKeypad Keypad;
            public Grid fnInput;

            /// <summary>
            /// Returns null because F# represents its unit value as null in .NET; every
            /// Unit-returning Invoke in this class does the same.
            /// </summary>
            public override Unit Invoke(Unit unitVar0)
            {
                // Replaces whatever grid the keypad's content view shows with the function-key
                // grid; ShowNormalInput assigns the normal grid to the same slot, so calling one
                // or the other switches between the two layouts.
                Keypad.contentView.Content = fnInput;
                return null;
            }
        }

        internal sealed partial class ShowNormalInput : FSharpFunc<Unit, Unit>
        {
            public FormulaInputKeypad Keypad;
            public Grid normalInput;

            public override Unit Invoke(Unit unitVar0)
            {
                // Puts the normal key grid back into the same content slot that ShowFunctionInput
                // fills.
                Keypad.contentView.Content = normalInput;
                return null;
            }
        }

        internal sealed partial class InjectKeypadInjections : FSharpFunc<Unit, Unit>
        {
            public FormulaInputKeypad Keypad;
            public KD KeypadData;

            public override Unit Invoke(Unit unitVar0)
            {
                // Hands this key's Injections to the keypad's inject function and returns that
                // function's result as it is, unlike the other closures, which return null
                // themselves.
                return Keypad.inject.Invoke(KeypadData.Injections);
            }
        }

        internal sealed partial class AddKeypadButton : FSharpFunc<KD, Unit>
        {
            public FormulaInputKeypad Keypad;
            public Grid Grid;
            public int Row;
            public int Column;

            public override Unit Invoke(KD d)
            {
                // Xamarin.Forms' Grid.Children.Add takes the column before the row, so Column and
                // Row are passed in that order. For example, Row 2 and Column 3 place the button
                // in the fourth column of the third row.
                Grid.Children.Add(Keypad.getButton(d), Column, Row);
                return null;
            }
        }

        internal sealed partial class AddKeyButtonIfPresent : OptimizedClosures.FSharpFunc<int, int, FSharpOption<KD>, Unit>
        {
            public FormulaInputKeypad Keypad;
            public Grid Grid;

            public override Unit Invoke(int r, int c, FSharpOption<KD> dOpt)
            {
                // OptionModule.Iterate calls the AddKeypadButton closure only when dOpt holds a
                // value. A None for a cell leaves that cell empty, so a layout can have gaps; for
                // example, (1, 0, Some d) adds d's button at row 1, column 0.
                OptionModule.Iterate<KD>(new AddKeypadButton(Keypad, Grid, r, c), dOpt);
                return null;
            }
        }

        /// <summary>
        /// Sends keypad input to a view only when that view belongs to this keypad. Input typed on
        /// any other keypad is logged and dropped rather than injected.
        /// </summary>
        internal sealed class InjectIfConnected : FSharpFunc<FormulaInputV, Unit>
        {
            public ManagedFormulaInputKeypad lfik;
            public FSharpList<MathKeyboardInput> mkil;

            internal InjectIfConnected(ManagedFormulaInputKeypad lfik, FSharpList<MathKeyboardInput> mkil)
            {
                this.lfik = lfik;
                this.mkil = mkil;
            }

            public override Unit Invoke(FormulaInputV sfiv)
            {
                // The static object.Equals first checks for the same reference and for nulls, then
                // calls the type's Equals, so a view with no LazyFIK gets false here instead of an
                // exception.
                if (Equals(sfiv.LazyFIK, lfik))
                {
                    sfiv.Inject(mkil);
                    return null;
                }
                // The view is left unchanged when the keypads differ; only the log records that
                // the input was discarded.
                Log.Error("keypad typed is not connected to selected FIV");
                return null;
            }
        }

        /// <summary>
        /// Holds no state, so the single shared Instance serves every caller and is never rebuilt.
        /// </summary>
        internal sealed class IsSelectedPredicate : FSharpFunc<FormulaInputV, bool>
        {
            internal IsSelectedPredicate()
            {
            }

            public override bool Invoke(FormulaInputV fiv)
            {
                return fiv.IsSelected;
            }

            internal static readonly IsSelectedPredicate Instance = new IsSelectedPredicate();
        }

        internal sealed partial class InjectKeyboardInput : FSharpFunc<FSharpList<MathKeyboardInput>, Unit>
        {
            public ManagedFormulaInputKeypad Keypad;

            public override Unit Invoke(FSharpList<MathKeyboardInput> mkil)
            {
                // Calls the keypad's inject function directly and discards its result, returning
                // the unit value instead.
                Keypad.inject(mkil);
                return null;
            }
        }

        internal sealed class DpiScalingGetter : FSharpFunc<Unit, double>
        {
            internal DpiScalingGetter()
            {
            }

            public override double Invoke(Unit unitVar)
            {
                // Reads .Value on each call instead of at construction, so each caller gets the
                // value as it is when the function is applied.
                return DevicePlatform.dpiScaling.Value;
            }

            internal static readonly DpiScalingGetter Instance = new DpiScalingGetter();
        }

        internal sealed class FontScalingGetter : FSharpFunc<Unit, double>
        {
            internal FontScalingGetter()
            {
            }

            public override double Invoke(Unit unitVar)
            {
                // Like DpiScalingGetter, it reads the font scaling value at call time rather than
                // capturing it once.
                return DevicePlatform.fontScaling.Value;
            }

            internal static readonly FontScalingGetter Instance = new FontScalingGetter();
        }

        internal sealed class SubscribeRedraw : FSharpFunc<EventHandler, Unit>
        {
            /// <summary>
            /// The keyboard whose RedrawRequested event this object attaches handlers to;
            /// UnsubscribeRedraw must be given the same keyboard.
            /// </summary>
            public MathKeyboard eventTarget;

            internal SubscribeRedraw(MathKeyboard eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(EventHandler eventDelegate)
            {
                // Removal later works only if the caller passes UnsubscribeRedraw the same
                // EventHandler instance it passed here, because .NET removes a handler by delegate
                // equality.
                eventTarget.RedrawRequested += eventDelegate;
                return null;
            }
        }

        internal sealed class UnsubscribeRedraw : FSharpFunc<EventHandler, Unit>
        {
            public MathKeyboard eventTarget;

            internal UnsubscribeRedraw(MathKeyboard eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(EventHandler eventDelegate)
            {
                eventTarget.RedrawRequested -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Holds a curried F# callback and exposes it as a method with the (sender, args) shape
        /// that EventHandler needs.
        /// </summary>
        internal sealed class EventCallbackAdapter
        {
            public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

            public EventCallbackAdapter(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object sender, EventArgs args)
            {
                // InvokeFast applies the curried callback to both arguments in one call instead of
                // calling Invoke on the sender and then again on the function it returns.
                FSharpFunc<object, EventArgs>.InvokeFast<Unit>(callback, sender, args);
            }
        }

        internal sealed class ToEventHandlerConverter : FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler>
        {
            internal ToEventHandlerConverter()
            {
            }

            public override EventHandler Invoke(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback)
            {
                // Each call wraps the callback in a new adapter, so converting the same callback
                // twice gives two delegates that are not equal. A caller must keep the handler
                // returned here to unsubscribe it later.
                return new EventHandler(new EventCallbackAdapter(callback).Invoke);
            }

            internal static readonly ToEventHandlerConverter Instance = new ToEventHandlerConverter();
        }

        internal sealed partial class CanvasInvalidator
        {
            public FormulaInputV View;

            internal void Invoke()
            {
                // Asks SkiaSharp to repaint the canvas, which later raises its PaintSurface event;
                // PaintSurfaceForwarder then passes that canvas to the view model.
                View.canvasView.InvalidateSurface();
            }
        }

        internal sealed partial class RedrawIfFocused : FSharpFunc<EventArgs, Unit>
        {
            public FormulaInputV View;

            public override Unit Invoke(EventArgs args)
            {
                bool redraw;
                // On Android and iOS the canvas is redrawn only while the view model reports
                // focus. Every other platform redraws on each request, whatever the focus.
                switch (DevicePlatform.deviceOS)
                {
                    case PlatformType.OS.Android:
                    case PlatformType.OS.iOS:
                        redraw = View.viewModel.IsFocused;
                        break;
                    default:
                        redraw = true;
                        break;
                }
                if (redraw)
                {
                    // BeginInvokeOnMainThread queues the invalidation on the UI thread and returns
                    // at once, so this handler does not wait for the repaint.
                    Device.BeginInvokeOnMainThread(new Action(new CanvasInvalidator(View).Invoke));
                    return null;
                }
                return null;
            }
        }

        internal sealed class SubscribePaintSurface : FSharpFunc<EventHandler<SKPaintSurfaceEventArgs>, Unit>
        {
            public SKCanvasView eventTarget;

            internal SubscribePaintSurface(SKCanvasView eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(EventHandler<SKPaintSurfaceEventArgs> eventDelegate)
            {
                eventTarget.PaintSurface += eventDelegate;
                return null;
            }
        }

        internal sealed class UnsubscribePaintSurface : FSharpFunc<EventHandler<SKPaintSurfaceEventArgs>, Unit>
        {
            public SKCanvasView eventTarget;

            internal UnsubscribePaintSurface(SKCanvasView eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(EventHandler<SKPaintSurfaceEventArgs> eventDelegate)
            {
                eventTarget.PaintSurface -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Does for SkiaSharp paint events what EventCallbackAdapter does for plain events: it
        /// exposes the curried callback as an EventHandler&lt;SKPaintSurfaceEventArgs&gt; target.
        /// </summary>
        internal sealed class PaintSurfaceEventAdapter
        {
            public FSharpFunc<object, FSharpFunc<SKPaintSurfaceEventArgs, Unit>> callback;

            public PaintSurfaceEventAdapter(FSharpFunc<object, FSharpFunc<SKPaintSurfaceEventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object sender, SKPaintSurfaceEventArgs args)
            {
                FSharpFunc<object, SKPaintSurfaceEventArgs>.InvokeFast<Unit>(callback, sender, args);
            }
        }

        internal sealed class PaintSurfaceHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<SKPaintSurfaceEventArgs, Unit>>, EventHandler<SKPaintSurfaceEventArgs>>
        {
            internal PaintSurfaceHandlerFactory()
            {
            }

            public override EventHandler<SKPaintSurfaceEventArgs> Invoke(FSharpFunc<object, FSharpFunc<SKPaintSurfaceEventArgs, Unit>> callback)
            {
                // A new adapter per call means every returned handler is a distinct delegate, so
                // the same instance must be kept and passed to UnsubscribePaintSurface.
                return new EventHandler<SKPaintSurfaceEventArgs>(new PaintSurfaceEventAdapter(callback).Invoke);
            }

            internal static readonly PaintSurfaceHandlerFactory Instance = new PaintSurfaceHandlerFactory();
        }

        internal sealed partial class PaintSurfaceForwarder : FSharpFunc<SKPaintSurfaceEventArgs, Unit>
        {
            public FormulaInputV View;

            public override Unit Invoke(SKPaintSurfaceEventArgs e)
            {
                // Only the surface's canvas reaches the view model; the view model does the
                // drawing, and this closure just connects the canvas event to it.
                View.viewModel.PaintSurface(e.Surface.Canvas);
                return null;
            }
        }

        internal sealed class SubscribeTouch : FSharpFunc<EventHandler<SKTouchEventArgs>, Unit>
        {
            public SKCanvasView eventTarget;

            internal SubscribeTouch(SKCanvasView eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(EventHandler<SKTouchEventArgs> eventDelegate)
            {
                eventTarget.Touch += eventDelegate;
                return null;
            }
        }

        internal sealed class UnsubscribeTouch : FSharpFunc<EventHandler<SKTouchEventArgs>, Unit>
        {
            public SKCanvasView eventTarget;

            internal UnsubscribeTouch(SKCanvasView eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(EventHandler<SKTouchEventArgs> eventDelegate)
            {
                eventTarget.Touch -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Lets a curried F# touch callback be attached to the canvas's Touch event through
        /// TouchHandlerFactory.
        /// </summary>
        internal sealed class TouchEventAdapter
        {
            public FSharpFunc<object, FSharpFunc<SKTouchEventArgs, Unit>> callback;

            public TouchEventAdapter(FSharpFunc<object, FSharpFunc<SKTouchEventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object sender, SKTouchEventArgs args)
            {
                FSharpFunc<object, SKTouchEventArgs>.InvokeFast<Unit>(callback, sender, args);
            }
        }

        internal sealed class TouchHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<SKTouchEventArgs, Unit>>, EventHandler<SKTouchEventArgs>>
        {
            internal TouchHandlerFactory()
            {
            }

            public override EventHandler<SKTouchEventArgs> Invoke(FSharpFunc<object, FSharpFunc<SKTouchEventArgs, Unit>> callback)
            {
                // As with the other factories, each returned delegate is new and has to be the one
                // later removed by UnsubscribeTouch.
                return new EventHandler<SKTouchEventArgs>(new TouchEventAdapter(callback).Invoke);
            }

            internal static readonly TouchHandlerFactory Instance = new TouchHandlerFactory();
        }

        /// <summary>
        /// Reacts only to the Pressed action; moves, releases and other touch actions do nothing.
        /// </summary>
        internal sealed class TouchCaretHandler : FSharpFunc<SKTouchEventArgs, Unit>
        {
            public FormulaInputV View;

            internal TouchCaretHandler(FormulaInputV view)
            {
                View = view;
            }

            public override Unit Invoke(SKTouchEventArgs args)
            {
                if (args.ActionType == SKTouchAction.Pressed)
                {
                    MathKeyboard keyboard = View.viewModel.Keyboard;
                    // SkiaSharp reports the touch as an SKPoint, and the editor keyboard takes a
                    // System.Drawing.PointF, so the coordinates are copied across. The caret moves
                    // on every press, even when the view is already selected.
                    keyboard.MoveCaretToPoint(new PointF(args.Location.X, args.Location.Y));
                    // SetSelectedFIV is called only for a view that is not yet selected, so
                    // tapping inside the selected input only moves the caret.
                    if (View.IsSelected)
                    {
                        return null;
                    }
                    FormulaInputController.SetSelectedFIV(FSharpValueOption<FormulaInputV>.NewValueSome(View));
                    return null;
                }
                return null;
            }
        }

        /// <summary>
        /// Sets the view's requested width from the view model's GetWidth, given the width w passed
        /// in.
        /// </summary>
        internal sealed class WidthUpdater : FSharpFunc<double, Unit>
        {
            public FormulaInputV View;

            internal WidthUpdater(FormulaInputV view)
            {
                View = view;
            }

            public override Unit Invoke(double w)
            {
                View.WidthRequest = View.viewModel.GetWidth(w);
                return null;
            }
        }

        /// <summary>
        /// Attaches F# handlers of the view model's FocusedChanged event; UnsubscribeFocusChanges
        /// removes the same handler from the same view model.
        /// </summary>
        internal sealed class SubscribeFocusChanges : FSharpFunc<FSharpHandler<bool>, Unit>
        {
            public FormulaInputVM eventTarget;

            internal SubscribeFocusChanges(FormulaInputVM eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(FSharpHandler<bool> eventDelegate)
            {
                eventTarget.FocusedChanged += eventDelegate;
                return null;
            }
        }

        internal sealed class UnsubscribeFocusChanges : FSharpFunc<FSharpHandler<bool>, Unit>
        {
            public FormulaInputVM eventTarget;

            internal UnsubscribeFocusChanges(FormulaInputVM eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(FSharpHandler<bool> eventDelegate)
            {
                eventTarget.FocusedChanged -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Exposes a curried (sender, focused) callback as the (object, bool) method that
        /// FSharpHandler&lt;bool&gt; requires.
        /// </summary>
        internal sealed class FocusChangedAdapter
        {
            public FSharpFunc<object, FSharpFunc<bool, Unit>> callback;

            public FocusChangedAdapter(FSharpFunc<object, FSharpFunc<bool, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object sender, bool focused)
            {
                FSharpFunc<object, bool>.InvokeFast<Unit>(callback, sender, focused);
            }
        }

        internal sealed class FocusChangedHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<bool, Unit>>, FSharpHandler<bool>>
        {
            internal FocusChangedHandlerFactory()
            {
            }

            public override FSharpHandler<bool> Invoke(FSharpFunc<object, FSharpFunc<bool, Unit>> callback)
            {
                // A new adapter per call, so the handler returned here is the one that must be
                // kept for removal.
                return new FSharpHandler<bool>(new FocusChangedAdapter(callback).Invoke);
            }

            internal static readonly FocusChangedHandlerFactory Instance = new FocusChangedHandlerFactory();
        }

        /// <summary>
        /// Does the same attach to FocusedChanged as SubscribeFocusChanges; which of the two a
        /// caller uses does not change the result.
        /// </summary>
        internal sealed class SubscribeFocusChangesHandler : FSharpFunc<FSharpHandler<bool>, Unit>
        {
            public FormulaInputVM eventTarget;

            internal SubscribeFocusChangesHandler(FormulaInputVM eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(FSharpHandler<bool> eventDelegate)
            {
                eventTarget.FocusedChanged += eventDelegate;
                return null;
            }
        }

        internal sealed class UnsubscribeFocusChangesHandler : FSharpFunc<FSharpHandler<bool>, Unit>
        {
            public FormulaInputVM eventTarget;

            internal UnsubscribeFocusChangesHandler(FormulaInputVM eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(FSharpHandler<bool> eventDelegate)
            {
                eventTarget.FocusedChanged -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Same shape as FocusChangedAdapter; used by FocusChangedCallbackFactory when it builds
        /// handlers.
        /// </summary>
        internal sealed class FocusChangedCallbackAdapter
        {
            public FSharpFunc<object, FSharpFunc<bool, Unit>> callback;

            public FocusChangedCallbackAdapter(FSharpFunc<object, FSharpFunc<bool, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object sender, bool focused)
            {
                FSharpFunc<object, bool>.InvokeFast<Unit>(callback, sender, focused);
            }
        }

        internal sealed class FocusChangedCallbackFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<bool, Unit>>, FSharpHandler<bool>>
        {
            internal FocusChangedCallbackFactory()
            {
            }

            public override FSharpHandler<bool> Invoke(FSharpFunc<object, FSharpFunc<bool, Unit>> callback)
            {
                return new FSharpHandler<bool>(new FocusChangedCallbackAdapter(callback).Invoke);
            }

            internal static readonly FocusChangedCallbackFactory Instance = new FocusChangedCallbackFactory();
        }

        /// <summary>
        /// Here Equals is the MathKeyboardInput member of that name, not object.Equals, so the
        /// predicate is true only for the equals key and false for every other input.
        /// </summary>
        internal sealed class IsEqualsKeyPredicate : FSharpFunc<MathKeyboardInput, bool>
        {
            internal IsEqualsKeyPredicate()
            {
            }

            public override bool Invoke(MathKeyboardInput mki)
            {
                return mki == MathKeyboardInput.Equals;
            }

            internal static readonly IsEqualsKeyPredicate Instance = new IsEqualsKeyPredicate();
        }

        /// <summary>
        /// Passes the option to SetSelectedFIV unchanged, whether it holds a view or is ValueNone;
        /// the shared Instance lets it be handed around as a value.
        /// </summary>
        internal sealed class SetSelectedFivAction : FSharpFunc<FSharpValueOption<FormulaInputV>, Unit>
        {
            internal SetSelectedFivAction()
            {
            }

            public override Unit Invoke(FSharpValueOption<FormulaInputV> fivOpt)
            {
                FormulaInputController.SetSelectedFIV(fivOpt);
                return null;
            }

            internal static readonly SetSelectedFivAction Instance = new SetSelectedFivAction();
        }

        internal sealed class CreateCenteredLabel : FSharpFunc<Tuple<string, bool>, FSharpOption<View>>
        {
            internal CreateCenteredLabel()
            {
            }

            /// <summary>
            /// The tuple is (text, show). For ("x", true) it returns Some of a centered label
            /// showing "x" at font size 32; for ("x", false) it returns null, which is how F#
            /// represents None.
            /// </summary>
            public override FSharpOption<View> Invoke(Tuple<string, bool> tupledArg)
            {
                string text = tupledArg.Item1;
                bool show = tupledArg.Item2;
                if (show)
                {
                    Labels.Centered label = new Labels.Centered();
                    label.FontSize = 32d;
                    label.Text = text;
                    return FSharpOption<View>.Some(label);
                }
                return null;
            }

            internal static readonly CreateCenteredLabel Instance = new CreateCenteredLabel();
        }

        internal sealed class CreateUnitsView : FSharpFunc<Units, UnitsV>
        {
            internal CreateUnitsView()
            {
            }

            /// <summary>
            /// Builds a new UnitsV on each call; nothing is cached, so two calls with the same
            /// Units give two separate views.
            /// </summary>
            public override UnitsV Invoke(Units units)
            {
                return new UnitsV(units);
            }

            internal static readonly CreateUnitsView Instance = new CreateUnitsView();
        }
    }
}
