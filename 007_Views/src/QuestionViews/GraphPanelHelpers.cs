/*
 * Builds, lays out and updates the views of a graph panel: figures (tables, images or graphs) with
 * optional captions, numbered step texts, and graph controls. Each helper is an F# function value
 * over a GraphPanelV instance, so it can be passed to F# list and sequence functions; most of
 * those that create views add them to the panel's Disposables collection. The two sequence classes
 * produce views lazily, driven by a pc state field, and build fresh views on each enumeration. The
 * updater functions take the current step or appearance index and dim, show or enable the stored
 * views to match; ScaleChangedHandler re-runs ApplyFigureMargin whenever the panel's scale factor
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;

namespace QuestionViews
{
    internal static partial class GraphPanelHelpers
    {
        /// <summary>
        ///  Shows the step number label fully up to the current step and dimmed after it
        /// </summary>
        internal static void SetLabelOpacity(int cs, int i, Xamarin.Forms.Label nl)
        {
            // Example: with cs = 2, indices 0, 1 and 2 get opacity 1 and indices 3 and up get 0.3;
            // a cs of -1 dims every label.
            double a;
            if (i <= cs) a = 1;
            else a = 0.3;

            nl.Opacity = a;
        }
        /// <summary>
        ///  Shows the step text fully up to the current step and dimmed after it
        /// </summary>
        internal static void SetTexViewOpacity(int cs, int i, Views.TexView.UpdatingTexView tv)
        {
            double a;
            if (i <= cs) a = 1;
            else a = 0.3;

            // Opacity goes on the inner skv view, which is the view TexViewToViewConverter hands
            // to the layout, so this dims what is actually shown.
            tv.tv.skv.Opacity = a;
        }

        internal static void ApplyFigureMargin(Views.GraphPanel.GraphPanelV @this, double s, int nFigures, int i, Xamarin.Forms.ContentView innerView)
        {
            // Margin and padding both scale by s and by DevicePlatform.scaleFactor; for example a
            // panel margin of 4 with s = 1.5 and scaleFactor 2 gives 12.
            double margin = @this.margin * s * DevicePlatform.scaleFactor;

            var it = innerView;

            // The padding is the border width, so the frame's background shows as a border around
            // the figure.
            it.Padding = new Xamarin.Forms.Thickness(@this.borderW * s * DevicePlatform.scaleFactor);

            var it1 = innerView;

            Xamarin.Forms.Thickness margins;
            // In a vertical stack, Thickness(0, margin) gives no left or right margin and the full
            // margin above and below each figure.
            if (@this.PanelModel.GraphPanel.VerticallyOriented)
                margins = new Xamarin.Forms.Thickness(0.0, margin);
            else
            {
                double e;
                // In a row, the first figure (i = 0) gets no left margin and the last gets no
                // right margin. With 3 figures and margin 10: i = 0 gives (0,10,10,10), i = 1
                // gives (10,10,10,10), i = 2 gives (10,10,0,10).
                if (i == 0) e = 0; else e = margin;

                double w = margin;
                double n;
                // With a single figure, i is both 0 and nFigures - 1, so both sides are 0.
                if (i == nFigures - 1) n = 0; else n = margin;
                margins = new Xamarin.Forms.Thickness(e, w, n, margin);
            }

            it1.Margin = margins;
        }

        [Serializable]
        internal sealed partial class FigureWidthSelector : FSharpFunc<ViewModel.GraphPanel.MachineFigure, double>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Views.GraphPanel.GraphPanelV @this;

            /// <summary>
            /// Forwards to the panel's getWidthWithChrome, so it can be used as an F# function
            /// value over a list of figures.
            /// </summary>
            public override double Invoke(ViewModel.GraphPanel.MachineFigure mf)
            {
                return this.@this.getWidthWithChrome(mf);
            }
        }

        [Serializable]
        internal sealed partial class FigureViewFactory : FSharpFunc<ViewModel.GraphPanel.MachineFigure, Views.GraphPanel.FigureV>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Views.GraphPanel.GraphPanelV @this;

            public override Views.GraphPanel.FigureV Invoke(ViewModel.GraphPanel.MachineFigure mf)
            {
                Views.GraphPanel.FigureV figure;
                // Picks the view type from the figure's union case. The view is added to
                // Disposables before it is wrapped, so the panel holds it whichever case applies.
                if (mf is ViewModel.GraphPanel.MachineFigure.TableFigure tableCase)
                {
                    Views.TableV.TableV tableV = new Views.TableV.TableV(tableCase.Item, this.@this.PanelModel.Mutables, false);
                    this.@this.Disposables.Add(tableV);
                    figure = Views.GraphPanel.FigureV.NewT(tableV);
                }
                else if (mf is ViewModel.GraphPanel.MachineFigure.ImageFigure imageCase)
                {
                    double targetWidth = imageCase.targetWidth;
                    Views.BasicViewsAndStyling.ImageV imageV = new Views.BasicViewsAndStyling.ImageV(imageCase.Item1, targetWidth);
                    this.@this.Disposables.Add(imageV);
                    figure = Views.GraphPanel.FigureV.NewI(imageV);
                }
                else
                {
                    // Any figure that is neither a table nor an image is cast to GraphFigure; a
                    // different case would make this cast throw InvalidCastException.
                    ViewModel.GraphPanel.MachineFigure.GraphFigure graphCase = (ViewModel.GraphPanel.MachineFigure.GraphFigure)mf;
                    Views.Graph.GraphView graphView = Views.Graph.GraphView.Create(graphCase.Item, this.@this.PanelModel.Mutables, this.@this.PanelModel.Authorized, this.@this.PanelModel.Interactable);
                    this.@this.Disposables.Add(graphView);
                    figure = Views.GraphPanel.FigureV.NewG(graphView);
                }

                // Every new figure starts at the platform view scale. ScaleChangedHandler later
                // rescales it to the layout scale factor times this value.
                figure.ScaleTo(this.@this.platformViewScale);
                return figure;
            }
        }

        [Serializable]
        internal sealed partial class CaptionViewFactory : FSharpFunc<EduTypes.FormulaTerm, Views.TexView.UpdatingTexView>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Views.GraphPanel.GraphPanelV @this;

            public override Views.TexView.UpdatingTexView Invoke(EduTypes.FormulaTerm ft)
            {
                // Caption text is drawn in black and bound to the AllSubstitutions signal, so it
                // follows changes in the substituted values.
                Views.TexView.UpdatingTexView texView = new Views.TexView.UpdatingTexView(ft, this.@this.PanelModel.Mutables.AllSubstitutions, 0.0, true, System.Drawing.Color.Black, true);
                this.@this.Disposables.Add(texView);
                return texView;
            }
        }

        [Serializable]
        internal sealed partial class CaptionOptionSelector : FSharpFunc<ViewModel.GraphPanel.MachineFigure, FSharpOption<Views.TexView.UpdatingTexView>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Views.GraphPanel.GraphPanelV @this;

            public override FSharpOption<Views.TexView.UpdatingTexView> Invoke(ViewModel.GraphPanel.MachineFigure mf)
            {
                // A figure without a caption maps to None, so no caption view is created and
                // nothing is added to Disposables.
                return OptionModule.Map<EduTypes.FormulaTerm, Views.TexView.UpdatingTexView>(new CaptionViewFactory(this.@this), mf.Caption);
            }
        }

        [Serializable]
        internal sealed partial class StepClickHandler : FSharpFunc<Unit, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Views.GraphPanel.GraphPanelV @this;
            public int i;

            public override Unit Invoke(Unit unitVar0)
            {
                // Sends the captured step index to the panel model when the step text is tapped.
                this.@this.PanelModel.ClickOnStep(i);
                // F# unit is represented by null, so this is the normal return value.
                return null;
            }
        }

        [Serializable]
        internal sealed partial class NumberedTexViewFactory : OptimizedClosures.FSharpFunc<int, EduTypes.FormulaTerm, Views.TexView.UpdatingTexView>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Views.GraphPanel.GraphPanelV @this;

            /// <summary>
            /// i is the zero-based position of the step in the list, and it becomes the index
            /// passed to ClickOnStep when the text is tapped.
            /// </summary>
            public override Views.TexView.UpdatingTexView Invoke(int i, EduTypes.FormulaTerm ft)
            {
                Gjallarhorn.ISignal<Mathematics.SymbolicAlgebra.Substitution.Substitutions> substitutions = this.@this.PanelModel.Mutables.AllSubstitutions;
                System.Drawing.Color color;
                // Step text is gray when the panel model is not Authorized, and black otherwise.
                if (this.@this.PanelModel.Authorized) color = System.Drawing.Color.Black;
                else color = System.Drawing.Color.Gray;

                Views.TexView.UpdatingTexView texView = new Views.TexView.UpdatingTexView(ft, substitutions, 10.0, true, color, false);
                this.@this.Disposables.Add(texView);
                // A new StepClickHandler captures i, so each step text reports its own index.
                Views.XamarinHelpers.AddTapGesture(texView.tv.skv, new StepClickHandler(this.@this, i));
                return texView;
            }
        }

        [Serializable]
        internal sealed partial class StepClickCallback : FSharpFunc<Unit, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Views.GraphPanel.GraphPanelV @this;
            public int i;

            public override Unit Invoke(Unit unitVar0)
            {
                // Same as StepClickHandler; this one is attached to the circled step number label,
                // not to the step text.
                this.@this.PanelModel.ClickOnStep(i);
                return null;
            }
        }

        [Serializable]
        internal sealed partial class StepNumberLabelFactory : OptimizedClosures.FSharpFunc<int, Views.TexView.UpdatingTexView, Xamarin.Forms.Label>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Views.GraphPanel.GraphPanelV @this;

            /// <summary>
            /// The text view argument is ignored; it only lets this function be paired one-for-one
            /// with the step text views.
            /// </summary>
            public override Xamarin.Forms.Label Invoke(int i, Views.TexView.UpdatingTexView _arg1)
            {
                // i is zero-based, so i + 1 makes the first step show as number 1. Font size is 30
                // on iOS and 21 elsewhere, and both it and the margins are multiplied by
                // DevicePlatform.scaleFactor.
                Xamarin.Forms.Label label = new Xamarin.Forms.Label
                {
                    Text = Mathematics.Numeric.toCircled(i + 1)
                    ,
                    TextColor = Xamarin.Forms.Color.FromRgb(150, 45, 62)
                    ,
                    FontSize =
                    (DevicePlatform.deviceOS == PlatformType.OS.iOS ? 30.0 : 21.0) *
                    DevicePlatform.scaleFactor
                    ,
                    Margin = new Xamarin.Forms.Thickness(7.0 * DevicePlatform.scaleFactor, 7.0 * DevicePlatform.scaleFactor, 3.0 * DevicePlatform.scaleFactor,
                                                         3.0 * DevicePlatform.scaleFactor)
                };
                // Tapping the number triggers the same ClickOnStep(i) as tapping its step text.
                Views.XamarinHelpers.AddTapGesture(label, new StepClickCallback(this.@this, i));
                return label;
            }
        }

        /// <summary>
        /// Takes the current step index and walks the number labels in order, giving each its
        /// position so SetLabelOpacity can dim the labels after that step.
        /// </summary>
        [Serializable]
        internal sealed class LabelOpacityUpdater : FSharpFunc<int, Unit>
        {
            public FSharpList<Xamarin.Forms.Label> numbers;

            [DebuggerNonUserCode]
            internal LabelOpacityUpdater(FSharpList<Xamarin.Forms.Label> numbers)
            {
                this.numbers = numbers;
            }

            public override Unit Invoke(int cs)
            {
                int index = 0;
                FSharpList<Xamarin.Forms.Label> a = this.numbers;
                for (; ; )
                {
                    // An empty F# list has a null TailOrNull, so the loop stops after the last
                    // element and does nothing for an empty list.
                    FSharpList<Xamarin.Forms.Label> tail = a.TailOrNull;
                    if (tail == null) break;
                    Xamarin.Forms.Label nl = a.HeadOrDefault;
                    SetLabelOpacity(cs, index, nl);
                    index = index + 1;
                    a = tail;
                }
                return null;
            }
        }

        /// <summary>
        /// Upcasts a label to View so the labels can be put in a list of views. A single shared
        /// Instance is used, since the function holds no state.
        /// </summary>
        [Serializable]
        internal sealed class LabelToViewConverter : FSharpFunc<Xamarin.Forms.Label, Xamarin.Forms.View>
        {
            [DebuggerNonUserCode]
            internal LabelToViewConverter()
            {
            }

            public override Xamarin.Forms.View Invoke(Xamarin.Forms.Label n)
            {
                return n;
            }

            internal static readonly LabelToViewConverter Instance = new LabelToViewConverter();
        }

        /// <summary>
        /// Converts a step text view to its inner skv view, the element that is placed in the
        /// layout.
        /// </summary>
        [Serializable]
        internal sealed class TexViewToViewConverter : FSharpFunc<Views.TexView.UpdatingTexView, Xamarin.Forms.View>
        {
            [DebuggerNonUserCode]
            internal TexViewToViewConverter()
            {
            }

            public override Xamarin.Forms.View Invoke(Views.TexView.UpdatingTexView tv)
            {
                return tv.tv.skv;
            }

            internal static readonly TexViewToViewConverter Instance = new TexViewToViewConverter();
        }

        /// <summary>Yields a view for each graph control of the panel.</summary>
        [Serializable]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        [System.Runtime.CompilerServices.SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed partial class GraphControlViewSequence : GeneratedSequenceBase<Views.GraphControlsV.IGCView>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Views.GraphPanel.GraphPanelV @this;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerator<GraphTypes.GraphControl> @enum;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int pc;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Views.GraphControlsV.IGCView current;

            /// <summary>
            /// A hand-written iterator state machine. pc 0 means not started, 2 means a view has
            /// just been yielded, and 3 means finished. A return of 1 means current holds a new
            /// item, and 0 means the sequence has ended.
            /// </summary>
            public override int GenerateNext(ref IEnumerable<Views.GraphControlsV.IGCView> next)
            {
                if (pc == 3)
                {
                    current = null;
                    return 0;
                }
                if (pc != 1)
                {
                    if (pc != 2)
                    {
                        // On the first call the enumerator is opened over the panel model's
                        // Controls. pc is set to 1 before MoveNext, so a failing or empty MoveNext
                        // falls through to the finishing code.
                        @enum = ((IEnumerable<GraphTypes.GraphControl>)this.@this.PanelModel.GraphPanel.Controls).GetEnumerator();
                        pc = 1;
                    }
                    if (@enum.MoveNext())
                    {
                        GraphTypes.GraphControl control = @enum.Current;
                        pc = 2;
                        // Each yielded control gets a new view built from the panel's Mutables,
                        // Authorized and ForceStartPaused values, and is added to Disposables.
                        // Enumerating the sequence twice therefore builds and registers a second
                        // set of views.
                        Views.GraphControlsV.IGCView view = Views.GraphControlsV.GraphControlV.@get(control, this.@this.PanelModel.Mutables, this.@this.PanelModel.Authorized, this.@this.PanelModel.ForceStartPaused);
                        this.@this.Disposables.Add(view);
                        current = view;
                        return 1;
                    }
                }
                pc = 3;
                // On completion the control enumerator is disposed and cleared, so a later call
                // sees pc == 3 and returns 0 at once.
                LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<GraphTypes.GraphControl>>(@enum);
                @enum = null;
                current = null;
                return 0;
            }

            public override void Close()
            {
                Exception error = null;
                // Keeps trying until the state is finished. If disposing the enumerator throws, pc
                // is already 3, so the loop ends and the caught exception is rethrown after
                // cleanup.
                while (pc != 3)
                {
                    try
                    {
                        if (pc != 0)
                        {
                            pc = 3;
                            LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<GraphTypes.GraphControl>>(@enum);
                        }
                        pc = 3;
                        current = null;
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                }
                if (error != null)
                {
                    throw error;
                }
            }

            /// <summary>
            /// Reports that Close has work to do only while enumeration is under way: started (pc
            /// not 0) and not yet finished (pc not 3).
            /// </summary>
            public override bool CheckClose
            {
                get { return pc != 0 && pc != 3; }
            }

            public override Views.GraphControlsV.IGCView LastGenerated
            {
                [DebuggerNonUserCode]
                get { return current; }
            }

            [DebuggerNonUserCode]
            public override IEnumerator<Views.GraphControlsV.IGCView> GetFreshEnumerator()
            {
                // Each new enumeration starts from pc 0 with no enumerator, independent of any
                // enumeration already running.
                return new GraphControlViewSequence(this.@this, null, 0, null);
            }
        }

        /// <summary>
        /// Takes the current appearance index and applies it to every figure through SetAppear,
        /// then enables each graph control only if its Appear is shown at that index.
        /// </summary>
        [Serializable]
        internal sealed class FigureAppearanceUpdater : FSharpFunc<int, Unit>
        {
            public FSharpList<Views.GraphPanel.FigureV> figureVs;
            public FSharpList<Views.GraphControlsV.IGCView> gcVs;

            [DebuggerNonUserCode]
            internal FigureAppearanceUpdater(FSharpList<Views.GraphPanel.FigureV> figureVs, FSharpList<Views.GraphControlsV.IGCView> gcVs)
            {
                this.figureVs = figureVs;
                this.gcVs = gcVs;
            }

            public override Unit Invoke(int ca)
            {
                FSharpList<Views.GraphPanel.FigureV> a = this.figureVs;
                for (; ; )
                {
                    FSharpList<Views.GraphPanel.FigureV> tail = a.TailOrNull;
                    if (tail == null) break;
                    Views.GraphPanel.FigureV fv = a.HeadOrDefault;
                    fv.SetAppear(ca);
                    a = tail;
                }
                FSharpList<Views.GraphControlsV.IGCView> c = this.gcVs;
                for (; ; )
                {
                    FSharpList<Views.GraphControlsV.IGCView> tail = c.TailOrNull;
                    if (tail == null) break;
                    Views.GraphControlsV.IGCView gc = c.HeadOrDefault;
                    // Controls not shown at the index are disabled rather than removed, so they
                    // stay in the layout.
                    gc.IsEnabled = gc.Appear.IsShownAt(ca);
                    c = tail;
                }
                return null;
            }
        }

        /// <summary>
        /// Same walk as LabelOpacityUpdater but for the step text views, so the numbers and texts
        /// at the same index dim together when both are driven by the same current step.
        /// </summary>
        [Serializable]
        internal sealed class TexViewOpacityUpdater : FSharpFunc<int, Unit>
        {
            public FSharpList<Views.TexView.UpdatingTexView> texVs;

            [DebuggerNonUserCode]
            internal TexViewOpacityUpdater(FSharpList<Views.TexView.UpdatingTexView> texVs)
            {
                this.texVs = texVs;
            }

            public override Unit Invoke(int cs)
            {
                int index = 0;
                FSharpList<Views.TexView.UpdatingTexView> a = this.texVs;
                for (; ; )
                {
                    FSharpList<Views.TexView.UpdatingTexView> tail = a.TailOrNull;
                    if (tail == null) break;
                    Views.TexView.UpdatingTexView tv = a.HeadOrDefault;
                    SetTexViewOpacity(cs, index, tv);
                    index = index + 1;
                    a = tail;
                }
                return null;
            }
        }

        /// <summary>
        /// Exposes a graph control's View for layout, shared as a single stateless Instance.
        /// </summary>
        [Serializable]
        internal sealed class GraphControlViewConverter : FSharpFunc<Views.GraphControlsV.IGCView, Xamarin.Forms.View>
        {
            [DebuggerNonUserCode]
            internal GraphControlViewConverter()
            {
            }

            public override Xamarin.Forms.View Invoke(Views.GraphControlsV.IGCView gcv)
            {
                return gcv.View;
            }

            internal static readonly GraphControlViewConverter Instance = new GraphControlViewConverter();
        }

        [Serializable]
        internal sealed class FigureFrameFactory : FSharpFunc<Views.GraphPanel.FigureV, Xamarin.Forms.ContentView>
        {
            [DebuggerNonUserCode]
            internal FigureFrameFactory()
            {
            }

            public override Xamarin.Forms.ContentView Invoke(Views.GraphPanel.FigureV fv)
            {
                // The gray background fills the padding that ApplyFigureMargin sets, which draws a
                // border of width borderW around the figure.
                var innerView = new Xamarin.Forms.ContentView();
                innerView.BackgroundColor = Xamarin.Forms.Color.FromRgb(194, 194, 194);
                innerView.Content = fv.View;
                // The frame is centered vertically, so figures of different heights line up on
                // their middles within a row.
                innerView.VerticalOptions = Xamarin.Forms.LayoutOptions.Center;
                return innerView;
            }

            internal static readonly FigureFrameFactory Instance = new FigureFrameFactory();
        }

        /// <summary>
        /// Adds the given delegate to the stack layout's SizeChanged event. Together with
        /// SizeChangedUnsubscriber this gives the add and remove pair for that one event target.
        /// </summary>
        [Serializable]
        internal sealed class SizeChangedSubscriber : FSharpFunc<EventHandler, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Xamarin.Forms.StackLayout eventTarget;

            [DebuggerNonUserCode]
            internal SizeChangedSubscriber(Xamarin.Forms.StackLayout eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(EventHandler eventDelegate)
            {
                this.eventTarget.SizeChanged += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Removes a delegate from SizeChanged. Removal only takes effect for the same delegate
        /// instance that was added earlier.
        /// </summary>
        [Serializable]
        internal sealed class SizeChangedUnsubscriber : FSharpFunc<EventHandler, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Xamarin.Forms.StackLayout eventTarget;

            [DebuggerNonUserCode]
            internal SizeChangedUnsubscriber(Xamarin.Forms.StackLayout eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(EventHandler eventDelegate)
            {
                this.eventTarget.SizeChanged -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Adapts a curried F# callback (sender, then event args) to the two-argument EventHandler
        /// signature.
        /// </summary>
        [Serializable]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        [System.Runtime.CompilerServices.SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class EventCallbackInvoker
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

            public EventCallbackInvoker(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object delegateArg0, EventArgs delegateArg1)
            {
                // InvokeFast applies both arguments in one call, rather than first building a
                // partial function for the sender.
                FSharpFunc<object, EventArgs>.InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);
            }
        }

        [Serializable]
        internal sealed class EventHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler>
        {
            [DebuggerNonUserCode]
            internal EventHandlerFactory()
            {
            }

            public override EventHandler Invoke(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback)
            {
                // Each call wraps the callback in a new EventCallbackInvoker. Two calls for the
                // same callback therefore give unequal delegates, so the one returned here must be
                // kept in order to unsubscribe it.
                return new EventHandler(new EventCallbackInvoker(callback).Invoke);
            }

            internal static readonly EventHandlerFactory Instance = new EventHandlerFactory();
        }

        /// <summary>Rescales the figures and their frames when the scale factor changes.</summary>
        [Serializable]
        internal sealed partial class ScaleChangedHandler : FSharpFunc<EventArgs, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Views.GraphPanel.GraphPanelV @this;
            public FSharpList<Views.GraphPanel.FigureV> figureVs;
            public FSharpList<Xamarin.Forms.ContentView> framedFigures;

            /// <summary>
            /// The event args are ignored; the new scale is read from the panel each time the event
            /// fires.
            /// </summary>
            public override Unit Invoke(EventArgs _arg2)
            {
                double sf = this.@this.getScaleFactor();
                // Nothing is rescaled unless the scale factor really changed, so repeated size
                // events at the same scale cost only the getScaleFactor call.
                if (this.@this.scaleFactor != sf)
                {
                    this.@this.scaleFactor = sf;
                    FSharpList<Views.GraphPanel.FigureV> a = this.figureVs;
                    for (; ; )
                    {
                        FSharpList<Views.GraphPanel.FigureV> tail = a.TailOrNull;
                        if (tail == null) break;
                        Views.GraphPanel.FigureV fv = a.HeadOrDefault;
                        // Example: when sf goes from 1 to 1.5 with platformViewScale 2, each
                        // figure is scaled to 3.
                        fv.ScaleTo(sf * this.@this.platformViewScale);
                        a = tail;
                    }
                    // Margins are reapplied by list position. framedFigures is read in the same
                    // order as Figures, so the first and last frames get the edge rule from
                    // ApplyFigureMargin.
                    int nFigures = this.@this.PanelModel.GraphPanel.Figures.Length;
                    int index = 0;
                    FSharpList<Xamarin.Forms.ContentView> c = this.framedFigures;
                    for (; ; )
                    {
                        FSharpList<Xamarin.Forms.ContentView> tail = c.TailOrNull;
                        if (tail == null) break;
                        Xamarin.Forms.ContentView framed = c.HeadOrDefault;
                        ApplyFigureMargin(this.@this, sf, nFigures, index, framed);
                        index = index + 1;
                        c = tail;
                    }
                }
                return null;
            }
        }

        /// <summary>Yields each framed figure followed by its caption, if it has one.</summary>
        [Serializable]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        [System.Runtime.CompilerServices.SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class FramedCaptionSequence : GeneratedSequenceBase<Xamarin.Forms.View>
        {
            /// <summary>
            /// captions and framedFigures are parallel lists; captionOpt holds the caption of the
            /// frame most recently yielded, until it has been yielded or skipped.
            /// </summary>
            public FSharpList<FSharpOption<Views.TexView.UpdatingTexView>> captions;
            public FSharpList<Xamarin.Forms.ContentView> framedFigures;
            public FSharpOption<Views.TexView.UpdatingTexView> captionOpt;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerator<Tuple<Xamarin.Forms.ContentView, FSharpOption<Views.TexView.UpdatingTexView>>> @enum;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int pc;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Xamarin.Forms.View current;

            public FramedCaptionSequence(FSharpList<FSharpOption<Views.TexView.UpdatingTexView>> captions, FSharpList<Xamarin.Forms.ContentView> framedFigures, FSharpOption<Views.TexView.UpdatingTexView> captionOpt, IEnumerator<Tuple<Xamarin.Forms.ContentView, FSharpOption<Views.TexView.UpdatingTexView>>> @enum, int pc, Xamarin.Forms.View current)
            {
                this.captions = captions;
                this.framedFigures = framedFigures;
                this.captionOpt = captionOpt;
                this.@enum = @enum;
                this.pc = pc;
                this.current = current;
            }

            /// <summary>
            /// pc 0 means not started, 2 means a frame has just been yielded, 3 means its caption
            /// has been yielded, and 4 means finished. Example: frames A and B with captions Some c
            /// and None yield A, c, B.
            /// </summary>
            public override int GenerateNext(ref IEnumerable<Xamarin.Forms.View> next)
            {
                if (pc == 4)
                {
                    current = null;
                    return 0;
                }
                if (pc != 1)
                {
                    // Right after a frame, its caption is yielded if it has one; pc 3 marks that
                    // the caption step is done.
                    if (pc == 2 && captionOpt != null)
                    {
                        Views.TexView.UpdatingTexView caption = captionOpt.Value;
                        pc = 3;
                        current = caption.tv.skv;
                        return 1;
                    }
                    // After a frame with no caption, or after a caption, the stored caption is
                    // cleared and the next pair is fetched.
                    if (pc == 2 || pc == 3)
                    {
                        captionOpt = null;
                    }
                    else
                    {
                        // List.zip pairs each frame with its caption by position, and throws
                        // ArgumentException if the two lists differ in length.
                        @enum = ((IEnumerable<Tuple<Xamarin.Forms.ContentView, FSharpOption<Views.TexView.UpdatingTexView>>>)ListModule.Zip<Xamarin.Forms.ContentView, FSharpOption<Views.TexView.UpdatingTexView>>(framedFigures, captions)).GetEnumerator();
                        pc = 1;
                    }
                    if (@enum.MoveNext())
                    {
                        Tuple<Xamarin.Forms.ContentView, FSharpOption<Views.TexView.UpdatingTexView>> pair = @enum.Current;
                        Xamarin.Forms.ContentView framed = pair.Item1;
                        captionOpt = pair.Item2;
                        pc = 2;
                        current = framed;
                        return 1;
                    }
                }
                // When the pairs run out, the enumerator is disposed and the state is set to
                // finished.
                pc = 4;
                LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<Tuple<Xamarin.Forms.ContentView, FSharpOption<Views.TexView.UpdatingTexView>>>>(@enum);
                @enum = null;
                current = null;
                return 0;
            }

            public override void Close()
            {
                Exception error = null;
                // Mirrors the Close of GraphControlViewSequence: it retries until pc is 4 and
                // rethrows the last exception that disposing raised.
                while (pc != 4)
                {
                    try
                    {
                        if (pc != 0)
                        {
                            pc = 4;
                            LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<Tuple<Xamarin.Forms.ContentView, FSharpOption<Views.TexView.UpdatingTexView>>>>(@enum);
                        }
                        pc = 4;
                        current = null;
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                }
                if (error != null)
                {
                    throw error;
                }
            }

            public override bool CheckClose
            {
                // True only between the first GenerateNext call and the end of the sequence.
                get { return pc != 0 && pc != 4; }
            }

            public override Xamarin.Forms.View LastGenerated
            {
                [DebuggerNonUserCode]
                get { return current; }
            }

            [DebuggerNonUserCode]
            public override IEnumerator<Xamarin.Forms.View> GetFreshEnumerator()
            {
                // A fresh enumeration reuses both lists but resets the caption, the enumerator and
                // the state.
                return new FramedCaptionSequence(captions, framedFigures, null, null, 0, null);
            }
        }

        [Serializable]
        internal sealed class IsNoneCaptionPredicate : FSharpFunc<FSharpOption<Views.TexView.UpdatingTexView>, bool>
        {
            [DebuggerNonUserCode]
            internal IsNoneCaptionPredicate()
            {
            }

            public override bool Invoke(FSharpOption<Views.TexView.UpdatingTexView> option)
            {
                // None is represented as null, so a null option means the figure has no caption.
                return !(option != null);
            }

            internal static readonly IsNoneCaptionPredicate Instance = new IsNoneCaptionPredicate();
        }

        [Serializable]
        internal sealed class CaptionViewConverter : FSharpFunc<FSharpOption<Views.TexView.UpdatingTexView>, Xamarin.Forms.View>
        {
            [DebuggerNonUserCode]
            internal CaptionViewConverter()
            {
            }

            public override Xamarin.Forms.View Invoke(FSharpOption<Views.TexView.UpdatingTexView> cOpt)
            {
                // A missing caption maps to a null view rather than to an empty view.
                if (cOpt == null)
                    return null;

                Views.TexView.UpdatingTexView b = cOpt.Value;
                Views.TexView.TexView v = b.tv;
                return v.skv;
            }

            internal static readonly CaptionViewConverter Instance = new CaptionViewConverter();
        }

        [Serializable]
        internal sealed class AutoGridLengthSelector : FSharpFunc<int, Xamarin.Forms.GridLength>
        {
            [DebuggerNonUserCode]
            internal AutoGridLengthSelector()
            {
            }

            public override Xamarin.Forms.GridLength Invoke(int _arg3)
            {
                // Every index gets an Auto grid length, so each row or column takes the size of
                // its content.
                return Xamarin.Forms.GridLength.Auto;
            }

            internal static readonly AutoGridLengthSelector Instance = new AutoGridLengthSelector();
        }
    }
}
