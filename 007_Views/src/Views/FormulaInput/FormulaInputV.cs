/*
 * Tracks every formula input view and keypad on screen and routes selection and key input between
 * them. FormulaInputController keeps static sets of registered views and keypads. SetSelectedFIV
 * selects the matching view, clears the others, and shows only the keypad that view uses. A
 * ManagedFormulaInputKeypad sends its input through the controller to whichever registered view is
 * selected. A FormulaInputV registers itself in Init, recomputes its size after each content
 * change, and on Dispose releases its touch subscription and unregisters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;

using FormsUtils = Microsoft.FSharp.Core.FuncConvert;

using CSharpMath.Editor;

using SkiaSharp.Views.Forms;

#nullable disable

namespace Views.FormulaInput
{
    internal static class FormulaInputController {
        /// <summary>
        /// All FormulaInputVs in the UI.
        /// </summary>
        internal static HashSet<FormulaInputV> allFIVs = new HashSet<FormulaInputV>();
        /// <summary>
        /// Lazily instantiated FormulaInputKeypads.
        /// </summary>
        internal static HashSet<ManagedFormulaInputKeypad> lazyFIKs = new HashSet<ManagedFormulaInputKeypad>();
        internal static int initLevel;

        internal static void SetSelectedFIV(FSharpValueOption<FormulaInputV> newS) {
            // Passing ValueNone deselects every view and hides every keypad; otherwise each view
            // is compared with the given one and only the equal one ends up selected.
            foreach (var fiv in allFIVs)
                fiv.IsSelected = newS.Equals((object)FSharpValueOption<FormulaInputV>.NewValueSome(fiv), LanguagePrimitives.GenericEqualityComparer);
            foreach (var fik in lazyFIKs) {
                // A keypad is visible only when it is the keypad of the selected view, so
                // switching between views that use different keypads swaps which keypad is shown.
                fik.Visibility = newS.IsSome && newS.Value.LazyFIK == fik;
            }
        }

        /// <summary>
        /// Registers a FormulaInputV.
        /// </summary>
        internal static void AddFIV(FormulaInputV fiv) {
            // Adding a view that is already registered leaves the set unchanged, so repeated
            // registration keeps a single entry.
            var _ = allFIVs.Add(fiv);
        }

        internal static void UnsubscribeFIV(FormulaInputV fiv) {
            var _ = allFIVs.Remove(fiv);
        }

        /// <summary>
        /// Registers a FormulaInputKeypad.
        /// </summary>
        internal static void AddKeypad(ManagedFormulaInputKeypad lfik) {
            var _ = lazyFIKs.Add(lfik);
        }

        internal static void UnsubscribeKeypad(ManagedFormulaInputKeypad lfik) {
            var _ = lazyFIKs.Remove(lfik);
        }

        /// <summary>
        /// Injects input into a keypad.
        /// </summary>
        internal static void Inject(ManagedFormulaInputKeypad lfik, FSharpList<MathKeyboardInput> mkil) {
            var inject = new QuestionViews.FormulaInputState.InjectIfConnected(lfik, mkil);
            // Searches the registered views for the first one the selected predicate accepts and
            // passes it, with the keypad and the input list, to InjectIfConnected; if no view is
            // selected, the input is dropped.
            OptionModule.Iterate<FormulaInputV>(inject, SeqModule.TryFind<FormulaInputV>(QuestionViews.FormulaInputState.IsSelectedPredicate.Instance, allFIVs));
        }
    }

    public partial class ManagedFormulaInputKeypad : IDisposable
    {
        /// <summary>
        /// Holds this instance once Create has run; an instance made any other way keeps ValueNone
        /// here, and inject then logs an error instead of routing input.
        /// </summary>
        internal FSharpValueOption<ManagedFormulaInputKeypad> self;
        internal ContentView contentHost;
        internal View formulaView;
        /// <summary>
        /// Hiding a keypad clears the host's content rather than removing the host, so showing it
        /// again just puts formulaView back.
        /// </summary>
        public bool Visibility { set => contentHost.Content = value ? formulaView : null; }

        /// <summary>
        /// Create an instance of a keypad in the UI.
        /// </summary>
        public static ManagedFormulaInputKeypad Create(TeX.ParsingContext settings) {
            var self = new ManagedFormulaInputKeypad(settings);
            self.self = FSharpValueOption<ManagedFormulaInputKeypad>.NewValueSome(self);
            // Registration lets SetSelectedFIV show or hide this keypad as selection changes.
            FormulaInputController.AddKeypad(self);
            return self;
        }

        void IDisposable.Dispose() {
            // Once removed, the keypad no longer receives visibility updates from the controller.
            FormulaInputController.UnsubscribeKeypad(this);
        }

        internal void inject(FSharpList<MathKeyboardInput> mkil) {
            if (self.IsSome) FormulaInputController.Inject(self.Value, mkil);
            else Log.Error("ManagedFormulaInputKeypad not initialized");
        }
    }

    public partial class FormulaInputV : ContentView, IDisposable
    {
        /// <summary>
        /// When present, this sets the width request but never below the current height; when
        /// absent, the width is left untouched.
        /// </summary>
        internal FSharpOption<double> minWidth;

        internal ManagedFormulaInputKeypad fik;
        /// <summary>
        /// Holds the canvas touch subscription made in Init so that Dispose can detach it.
        /// </summary>
        internal FSUtils.SimpleCD disposables; 
        internal SKCanvasView canvasView;
        internal ViewModel.FormulaInput.FormulaInputVM viewModel;

        /// <summary>
        /// Must run once after construction, as Create does, so that the view is selectable,
        /// responds to touches, and starts at the right size.
        /// </summary>
        internal void Init() {
            FormulaInputController.AddFIV(this);
            var canvas = canvasView;
            // The canvas Touch event is wrapped as an F# event through add and remove lambdas, and
            // TouchCaretHandler is subscribed to it; the returned subscription goes into
            // disposables.
            disposables.Add(CommonExtensions.SubscribeToObservable<SKTouchEventArgs>(
                RuntimeHelpers.CreateEvent<EventHandler<SKTouchEventArgs>, SKTouchEventArgs>(
                    FormsUtils.ToFSharpFunc<EventHandler<SKTouchEventArgs>>(h => canvas.Touch += h),
                    FormsUtils.ToFSharpFunc<EventHandler<SKTouchEventArgs>>(h => canvas.Touch -= h),
                    FormsUtils.ToFSharpFunc<FSharpFunc<object, FSharpFunc<SKTouchEventArgs, Unit>>, EventHandler<SKTouchEventArgs>>(
                        f => (sender, e) => f.Invoke(sender).Invoke(e))),
                new QuestionViews.FormulaInputState.TouchCaretHandler(this)));
            SetDimensions();
        }

        public void SetDimensions() {
            HeightRequest = viewModel.GetHeight();
            // For example, a height of 40 with a minWidth of 30 gives a width of 40, while a
            // minWidth of 60 gives 60.
            OptionModule.Iterate(FormsUtils.ToFSharpFunc<double>(w => WidthRequest = Math.Max(HeightRequest, w)), minWidth);
        }

        /// <summary>
        /// Injects input into the keyboard.
        /// </summary>
        public void Inject(FSharpList<MathKeyboardInput> s) {
            // Unlike SendKey, this applies the input even when the view is not focused, then
            // resizes to fit the new content.
            viewModel.Inject(s);
            SetDimensions();
        }

        /// <summary>
        /// Sends key to active keyboard.
        /// If this keyboard was not selected, then do not take input.
        /// </summary>
        public void SendKey(MathKeyboardInput k) {
            // Keys sent to an unfocused view are ignored, and no resize happens.
            if (viewModel.IsFocused) {
                viewModel.SendKey(k);
                SetDimensions();
            }
        }

        /// <summary>
        /// Each accessor builds its own event wrapper over the view model's focus changes and adds
        /// or removes the given handler on it.
        /// </summary>
        public event FSharpHandler<bool> SelectionChanged
        {
            add => RuntimeHelpers.CreateEvent<FSharpHandler<bool>, bool>(
                new QuestionViews.FormulaInputState.SubscribeFocusChanges(viewModel),
                new QuestionViews.FormulaInputState.UnsubscribeFocusChanges(viewModel),
                QuestionViews.FormulaInputState.FocusChangedHandlerFactory.Instance).AddHandler(value);
            remove => RuntimeHelpers.CreateEvent<FSharpHandler<bool>, bool>(
                new QuestionViews.FormulaInputState.SubscribeFocusChangesHandler(viewModel),
                new QuestionViews.FormulaInputState.UnsubscribeFocusChangesHandler(viewModel),
                QuestionViews.FormulaInputState.FocusChangedCallbackFactory.Instance).RemoveHandler(value);
        }

        /// <summary>
        /// Sets the keyboard as selected or not. If not selected, will not obtain key input.
        /// </summary>
        public bool IsSelected
        {
            get => viewModel.IsFocused;
            set
            {
                // Returning early on no change avoids a needless redraw and background update.
                if (viewModel.IsFocused == value) return;
                viewModel.IsFocused = value;
                // Redraws the canvas so its rendering follows the new focus state.
                canvasView.InvalidateSurface();
                // Selected views get a distinct background colour; unselected ones are light gray.
                BackgroundColor = value ? Color.FromRgb(150, 45, 62) : Color.LightGray;
            }
        }

        public string GetLaTeX()
        {
            try {
                // If reading the LaTeX throws, the error is logged and the literal \error is
                // returned instead of an exception.
                return viewModel.Keyboard.LaTeX;
            }
            catch (Exception e) {
                Log.Exception(e, "Unable to get the formula latex");
                return @"\error";
            }
        }

        /// <summary>
        /// The backing lazy FormulaInputKeypad.
        /// </summary>
        public ManagedFormulaInputKeypad LazyFIK => fik;

        /// <summary>
        /// Creates a FormulaInputV that must be equal to a specified string prevAnsTeX.
        /// <param name="minHeight">Minimum height of rendering</param>
        /// <param name="prevAnsTeX">String for this keyboard to compare against</param>
        /// </summary>
        public static FormulaInputV Create(
            double minHeight, string prevAnsTeX, ManagedFormulaInputKeypad fik,
            FSharpOption<double> minWidth = null, FSharpOption<bool> texChangedEventRequired = null
        ) {
            // A null texChangedEventRequired counts as None and defaults to false, and Init runs
            // before the view is returned.
            var self = new FormulaInputV(minHeight, prevAnsTeX, Operators.DefaultArg(texChangedEventRequired, false), fik, minWidth);
            self.Init();
            return self;
        }

        /// <summary>
        /// Creates a FormulaInputV whose keypresses are processed by a check for the equals key.
        /// <param name="minHeight">Minimum height of rendering</param>
        /// <param name="prevAnsTeX">String to check against</param>
        /// </summary>
        public static FormulaInputV CreateDisallowingEquals(
            double minHeight, string prevAnsTeX, ManagedFormulaInputKeypad fik,
            FSharpOption<double> minWidth = null, FSharpOption<bool> texChangedEventRequired = null
        ) {
            var hasEq = QuestionViews.FormulaInputState.IsEqualsKeyPredicate.Instance;
            var fiv = Create(minHeight, prevAnsTeX, fik, minWidth, texChangedEventRequired);
            var v = fiv;
            // The equals-key predicate is installed as the view model's keypress processor after
            // Create, so it is not in place while Init runs.
            v.viewModel.KeypressProcessor = FSharpOption<FSharpFunc<MathKeyboardInput, bool>>.Some(hasEq);
            return fiv;
        }

        /// <summary>
        /// Exposes SetSelectedFIV as an F# function, and each read creates a new wrapper around it.
        /// </summary>
        public static FSharpFunc<FSharpValueOption<FormulaInputV>, Unit> SetSelected =>
            FormsUtils.ToFSharpFunc<FSharpValueOption<FormulaInputV>>(FormulaInputController.SetSelectedFIV);

        void IDisposable.Dispose() {
            // Releases the touch subscription first, then removes the view so the controller stops
            // selecting it or injecting into it.
            disposables.Dispose();
            FormulaInputController.UnsubscribeFIV(this);
        }
    }
}
