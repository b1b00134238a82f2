using System;
using Xamarin.Forms;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.FSharp.Control;
using SkiaSharp.Views.Forms;
using QuestionViews;
using Views.BasicViewsAndStyling;

namespace Views.FormulaInput
{
    public partial class ManagedFormulaInputKeypad
    {
        /// <summary>
        /// The keypad for answers read with settings: the normal key grid, with a pair of buttons that
        /// swap it for the function grid and back. Until a formula input of this keypad is selected
        /// the host stays empty (FormulaInputController sets Visibility).
        /// </summary>
        internal ManagedFormulaInputKeypad(TeX.ParsingContext settings)
        {
            this.contentHost = new ContentView();
            var vm = new ViewModel.FormulaInput.FormulaInputKeypadVM(settings);
            var keypad = new FormulaInputKeypad { contentView = new ContentView() };
            keypad.inject = new FormulaInputState.InjectKeyboardInput(this);
            Grid normalInput = keypad.getPanel(vm.NormalInputData);
            Grid fnInput = keypad.getPanel(vm.FnInputData);
            keypad.contentView.Content = normalInput;
            var fnB = new SizedButton.White { Text = "f(x)" };
            XamarinHelpers.AddButtonClick(fnB, new FormulaInputState.ShowFunctionInput(keypad, fnInput));
            var normalB = new SizedButton.White { Text = "123" };
            XamarinHelpers.AddButtonClick(normalB, new FormulaInputState.ShowNormalInput(keypad, normalInput));
            var switchRow = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.End };
            XamarinHelpers.AddChildren(switchRow, new View[] { normalB, fnB });
            var stack = new StackLayout { Spacing = 2.0 * DevicePlatform.scaleFactor, Padding = new Thickness(0.0, 4.0 * DevicePlatform.scaleFactor) };
            XamarinHelpers.AddChildren(stack, new View[] { switchRow, keypad.contentView });
            this.formulaView = stack;
        }
    }

    public partial class FormulaInputV
    {
        internal FSharpEvent<string> texChangedEvent = new FSharpEvent<string>();
        internal string lastTeX = "";

        /// <summary>Fires with the new LaTeX whenever keys change the formula.</summary>
        internal IObservable<string> texChanged => texChangedEvent.Publish;

        /// <summary>The current LaTeX of the formula.</summary>
        public string TeXString => GetLaTeX();

        /// <summary>
        /// A formula box of at least minHeight (and minWidth when given) that starts with prevAnsTeX
        /// and takes its keys from fik's keypad while selected. Painting and redraws follow the view
        /// model's keyboard; Init (called by Create) wires touches and sizes the box.
        /// </summary>
        internal FormulaInputV(double minHeight, string prevAnsTeX, bool texChangedEventRequired, ManagedFormulaInputKeypad fik, FSharpOption<double> minWidth)
        {
            this.minWidth = minWidth;
            this.fik = fik;
            this.disposables = new FSUtils.SimpleCD();
            this.viewModel = new ViewModel.FormulaInput.FormulaInputVM(minHeight, FormulaInputState.DpiScalingGetter.Instance);
            this.disposables.Add(this.viewModel);
            if (!string.IsNullOrEmpty(prevAnsTeX)) this.viewModel.SetTex(prevAnsTeX);
            this.lastTeX = GetLaTeX();
            this.canvasView = new SKCanvasView { EnableTouchEvents = true };
            var canvas = this.canvasView;
            this.disposables.Add(CommonExtensions.SubscribeToObservable<SKPaintSurfaceEventArgs>(
                RuntimeHelpers.CreateEvent<EventHandler<SKPaintSurfaceEventArgs>, SKPaintSurfaceEventArgs>(
                    new FormulaInputState.SubscribePaintSurface(canvas), new FormulaInputState.UnsubscribePaintSurface(canvas),
                    FormulaInputState.PaintSurfaceHandlerFactory.Instance),
                new FormulaInputState.PaintSurfaceForwarder(this)));
            var keyboard = this.viewModel.Keyboard;
            this.disposables.Add(CommonExtensions.SubscribeToObservable<EventArgs>(
                RuntimeHelpers.CreateEvent<EventHandler, EventArgs>(
                    new FormulaInputState.SubscribeRedraw(keyboard), new FormulaInputState.UnsubscribeRedraw(keyboard),
                    FormulaInputState.ToEventHandlerConverter.Instance),
                new FormulaInputState.RedrawIfFocused(this)));
            if (texChangedEventRequired)
                this.disposables.Add(CommonExtensions.SubscribeToObservable<EventArgs>(
                    RuntimeHelpers.CreateEvent<EventHandler, EventArgs>(
                        new FormulaInputState.SubscribeRedraw(keyboard), new FormulaInputState.UnsubscribeRedraw(keyboard),
                        FormulaInputState.ToEventHandlerConverter.Instance),
                    FuncConvert.FromAction<EventArgs>(_ => raiseTexChangedIfNew())));
            this.Padding = new Thickness(1.0);
            this.BackgroundColor = Color.LightGray;
            this.Content = canvas;
        }

        internal void raiseTexChangedIfNew()
        {
            string tex = GetLaTeX();
            if (tex == lastTeX) return;
            lastTeX = tex;
            texChangedEvent.Trigger(tex);
        }
    }
}
