/*
 * Builds the Xamarin.Forms views for a document section out of document elements, using small
 * function objects and resumable sequences that a section view calls back into. Most builders call
 * RenderDisplayElement on the owning section for each element and then place the results in grids
 * or stack layouts: numbered or bulleted list rows, two-column example grids, stacked pairs,
 * section content followed by subsections, and title, body and end-instruction blocks. Updaters
 * that take a bool rewrite button glyphs, captions, content and visibility when a revealed or
 * expanded flag changes. Subsection views are added to the parent's disposables as they are built.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Xamarin.Forms;
namespace QuestionViews
{
    internal static partial class DocumentSectionBuilders
    {
        /// <summary>
        /// Converts a document column width to a grid length: a Relative width becomes a star share
        /// and any other case is cast to Absolute and used as a plain size. For example, Relative 2
        /// gives 2* (twice the space of a 1* column) and Absolute 120 gives a fixed 120; a value of
        /// neither case throws InvalidCastException at the cast.
        /// </summary>
        internal static Xamarin.Forms.GridLength ToGridLength(Document.ColumnWidth width)
        {
            Document.ColumnWidth.Relative relative;
            if (width is Document.ColumnWidth.Relative)
            {
                relative = (Document.ColumnWidth.Relative)width;
                return new Xamarin.Forms.GridLength(relative.Item, Xamarin.Forms.GridUnitType.Star);
            }
            Document.ColumnWidth.Absolute absolute = (Document.ColumnWidth.Absolute)width;
            return new Xamarin.Forms.GridLength(absolute.Item);
        }
        /// <summary>
        /// Adds one list row to grid g at row i and advances the shared counter. The row's views
        /// come from ListItemSequence: a marker label (or null) followed by the element rendered
        /// one list level deeper. The counter is an FSharpRef so every row of the same list sees
        /// and advances the same number.
        /// </summary>
        internal static void AddElementRow(Views.DocumentV.SectionV @this, int listLevel, Document.ListType lt, Xamarin.Forms.Grid g, Microsoft.FSharp.Core.FSharpRef<int> number, int i, Document.DocumentElement de)
        {
            Views.DocumentV.SectionV section = @this;
            // An element whose tag is 25 gets no marker and does not use up a number; this flag
            // drives both choices.
            bool isList = de.Tag == 25;
            FSharpList<View> rowViews = Microsoft.FSharp.Collections.SeqModule.ToList<View>(new ListItemSequence(listLevel, lt, number, de, section, isList, 0, null));
            Views.XamarinHelpers.AddRowViews(g, i, rowViews);
            if (isList)
            {
                return;
            }
            // Only rows that showed a marker advance the counter. With elements plain, tag 25,
            // plain and a counter starting at n, the first row shows n, the second shows nothing
            // and leaves n+1, and the third shows n+1.
            number.contents = number.contents + 1;
        }
        /// <summary>
        /// Renders both elements of every pair at list level 0 and keeps the pairing, so the result
        /// has one view tuple per input pair, in the same order. The unit argument is ignored.
        /// </summary>
        internal static FSharpList<Tuple<View, View>> MapElementPairs(Views.DocumentV.SectionV @this, FSharpList<Tuple<Document.DocumentElement, Document.DocumentElement>> ll, Microsoft.FSharp.Core.Unit unitVar0)
        {
            Views.DocumentV.SectionV section = @this;
            return Microsoft.FSharp.Collections.ListModule.Map<Tuple<Document.DocumentElement, Document.DocumentElement>, Tuple<View, View>>(new ElementPairMapper(section), ll);
        }
        [Serializable]
        internal sealed partial class ProofToggleAction : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// The proof view whose toggle method this function calls on each invocation, so the
            /// function can be handed to a button or gesture as its action.
            /// </summary>
            public Views.DocumentV.ProofDEV @this;
            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unitVar)
            {
                @this.toggle();
                return null;
            }
        }
        [Serializable]
        internal sealed partial class ProofToggleCallback : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
        {
            public Views.DocumentV.ProofDEV @this;
            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unitVar)
            {
                @this.toggle();
                return null;
            }
        }
        /// <summary>
        /// Applies the revealed state of a proof: when revealed the inner view is shown under the
        /// caption "Proof" with a small top margin; when hidden the content is removed entirely and
        /// the caption asks the user to click. Every call sets all four properties, so calling it
        /// again with the same value changes nothing visible.
        /// </summary>
        [Serializable]
        internal sealed class ProofRevealUpdater : Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit>
        {
            public View innerView;
            public ContentView contentView;
            public Views.BasicViewsAndStyling.StyledButton.Borderless toggleButton;
            public Views.BasicViewsAndStyling.Labels.Italic captionLabel;
            internal ProofRevealUpdater(View innerView, ContentView contentView, Views.BasicViewsAndStyling.StyledButton.Borderless toggleButton, Views.BasicViewsAndStyling.Labels.Italic captionLabel)
            {
                this.innerView = innerView;
                this.contentView = contentView;
                this.toggleButton = toggleButton;
                this.captionLabel = captionLabel;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(bool revealed)
            {
                // The button shows one glyph string when revealed and the other when hidden.
                toggleButton.Text = revealed ? "\uE842" : "\uE843";
                contentView.Content = revealed ? innerView : null;
                captionLabel.Text = revealed ? "Proof" : "Proof (click to show)";
                // The 5-unit top gap is scaled by the platform factor and applied only while
                // content is present, so a hidden proof leaves no empty gap; with a scale factor
                // of 2 the gap is 10.
                contentView.Margin = revealed
                    ? new Xamarin.Forms.Thickness(0d, 5d * DevicePlatform.scaleFactor, 0d, 0d)
                    : new Xamarin.Forms.Thickness(0d);
                return null;
            }
        }
        /// <summary>
        /// Like ProofRevealUpdater, but when hidden the content view shows a collapsed label in
        /// place of the inner view instead of being emptied, and the caption is left unchanged.
        /// </summary>
        [Serializable]
        internal sealed class ProofCollapseUpdater : Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit>
        {
            public View innerView;
            public ContentView contentView;
            public Views.BasicViewsAndStyling.StyledButton.Borderless toggleButton;
            public Views.BasicViewsAndStyling.Labels.StandardSized collapsedLabel;
            internal ProofCollapseUpdater(View innerView, ContentView contentView, Views.BasicViewsAndStyling.StyledButton.Borderless toggleButton, Views.BasicViewsAndStyling.Labels.StandardSized collapsedLabel)
            {
                this.innerView = innerView;
                this.contentView = contentView;
                this.toggleButton = toggleButton;
                this.collapsedLabel = collapsedLabel;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(bool revealed)
            {
                toggleButton.Text = revealed ? "\uE842" : "\uE843";
                contentView.Content = revealed ? innerView : collapsedLabel;
                return null;
            }
        }
        [Serializable]
        internal sealed partial class RevealToggleAction : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// The revealing view toggled by this function; it has the same shape as the proof
            /// toggles but targets a RevealingView.
            /// </summary>
            public Views.DocumentV.RevealingView @this;
            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unitVar)
            {
                @this.toggle();
                return null;
            }
        }
        [Serializable]
        internal sealed partial class RevealToggleCallback : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
        {
            public Views.DocumentV.RevealingView @this;
            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unitVar)
            {
                @this.toggle();
                return null;
            }
        }
        [Serializable]
        internal sealed partial class SubsectionViewFactory : Microsoft.FSharp.Core.FSharpFunc<ViewModel.Document.SectionVM, View>
        {
            /// <summary>
            /// The parent section; its alert callback, submission action and disposables are passed
            /// on to every subsection built here.
            /// </summary>
            public Views.DocumentV.SectionV @this;
            public override View Invoke(ViewModel.Document.SectionVM ssvm)
            {
                // Each subsection is a full SectionV built from its own view model with the
                // parent's callbacks, so nested sections behave like the top-level one.
                Views.DocumentV.SectionV subsection = new Views.DocumentV.SectionV(ssvm, @this.displayAlert, @this.actionOnSubmission);
                FSUtils.SimpleCD disposables = @this.disposables;
                // The subsection is registered with the parent's disposables, so disposing the
                // parent also reaches every subsection created here.
                disposables.Add(subsection);
                return subsection.View;
            }
        }
        [Serializable]
        internal sealed partial class SectionContentSequence : Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<View>
        {
            /// <summary>
            /// Yields the section's own content first and then one view per subsection, in
            /// view-model order. The pc field records the resume point: 0 before start, 1 after the
            /// content, 2 after the subsections, 3 finished.
            /// </summary>
            public Views.DocumentV.SectionV @this;
            public int pc;
            public View current;
            public override int GenerateNext(ref IEnumerable<View> next)
            {
                switch (pc)
                {
                    case 1:
                        pc = 2;
                        // Returning 2 hands the list in next to FSharp.Core to be yielded element
                        // by element before the sequence resumes at state 2; the subsection views
                        // are only built when enumeration reaches this point.
                        next = Microsoft.FSharp.Collections.ListModule.Map<ViewModel.Document.SectionVM, View>(new SubsectionViewFactory(@this), @this.sectionViewModel.SubsectionVMs);
                        return 2;
                    case 2:
                        pc = 3;
                        current = null;
                        return 0;
                    case 3:
                        current = null;
                        return 0;
                    default:
                        pc = 1;
                        // The section's top-level content is rendered at list level 0 and is
                        // always the first view produced.
                        current = @this.RenderDisplayElement(0, @this.sectionViewModel.Section.Content);
                        return 1;
                }
            }
            /// <summary>
            /// There is no enumerator or other resource to release here, so closing only jumps to
            /// the finished state; CheckClose returning false says the same.
            /// </summary>
            public override void Close()
            {
                pc = 3;
            }
            public override bool CheckClose
            {
                get { return false; }
            }
            public override View LastGenerated
            {
                get { return current; }
            }
            /// <summary>
            /// A fresh enumerator starts again at state 0 with no current view, so enumerating
            /// twice renders the content and builds the subsections again.
            /// </summary>
            public override IEnumerator<View> GetFreshEnumerator()
            {
                return new SectionContentSequence(@this, 0, null);
            }
        }
        [Serializable]
        internal sealed partial class BuildSectionStack : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Xamarin.Forms.StackLayout>
        {
            public Views.DocumentV.SectionV @this;
            public override Xamarin.Forms.StackLayout Invoke(Microsoft.FSharp.Core.Unit unitVar)
            {
                // The sequence is forced into a list before the stack is filled, so all content
                // and subsection views exist before any of them becomes a child.
                FSharpList<View> views = Microsoft.FSharp.Collections.SeqModule.ToList<View>(new SectionContentSequence(@this, 0, null));
                Xamarin.Forms.StackLayout stack = new Xamarin.Forms.StackLayout();
                Views.XamarinHelpers.SetChildren(stack, views);
                return stack;
            }
        }
        [Serializable]
        internal sealed class ToggleRevealed : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// The shared mutable flag; flipping it is the only state change this function makes.
            /// </summary>
            public Gjallarhorn.IMutatable<bool> revealed;
            internal ToggleRevealed(Gjallarhorn.IMutatable<bool> revealed)
            {
                this.revealed = revealed;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unitVar0)
            {
                // The new value is computed from the current one, so two calls restore the
                // original state.
                revealed.Value = !revealed.Value;
                return null;
            }
        }
        /// <summary>
        /// Shows or hides a collapsible body inside a grid. The body is built lazily and only added
        /// to the grid on the first expansion; after that, collapsing and expanding only change its
        /// visibility instead of rebuilding it.
        /// </summary>
        [Serializable]
        internal sealed class ExpandCollapseUpdater : Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit>
        {
            public System.Lazy<StackLayout> innerV;
            /// <summary>
            /// Set once the body has been added to the grid and never cleared, so the body is added
            /// to the grid at most once through this updater.
            /// </summary>
            public FSharpRef<bool> everExpanded;
            public Views.BasicViewsAndStyling.StyledButton.Borderless toggleButton;
            public Xamarin.Forms.Grid grid;
            internal ExpandCollapseUpdater(System.Lazy<StackLayout> innerV, FSharpRef<bool> everExpanded, Views.BasicViewsAndStyling.StyledButton.Borderless toggleButton, Xamarin.Forms.Grid grid)
            {
                this.innerV = innerV;
                this.everExpanded = everExpanded;
                this.toggleButton = toggleButton;
                this.grid = grid;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(bool expanded)
            {
                // The toggle button shows one glyph string when expanded and another when
                // collapsed.
                toggleButton.Text = expanded ? "\uE849" : "\uE837";
                if (expanded && !everExpanded.contents)
                {
                    everExpanded.contents = true;
                    // Forcing innerV.Value builds the body here. The add spans columns 0 to 2
                    // (exclusive) in row 1, so the body sits under the header across two columns.
                    grid.Children.Add(innerV.Value, 0, 2, 1, 2);
                }
                // Before the first expansion the lazy value is never forced, so a section that is
                // never expanded never builds its body.
                if (everExpanded.contents)
                {
                    innerV.Value.IsVisible = expanded;
                }
                return null;
            }
        }
        [Serializable]
        internal sealed class VisibilitySetter : Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// The grid whose visibility follows the bool passed to Invoke.
            /// </summary>
            public Xamarin.Forms.Grid grid;
            internal VisibilitySetter(Xamarin.Forms.Grid grid)
            {
                this.grid = grid;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(bool isVisible)
            {
                grid.IsVisible = isVisible;
                return null;
            }
        }
        /// <summary>
        /// Adds the given handler to the graph view's SizeChanged event; it pairs with
        /// SizeChangedUnsubscriber, which removes a handler again.
        /// </summary>
        [Serializable]
        internal sealed class SizeChangedSubscriber : Microsoft.FSharp.Core.FSharpFunc<EventHandler, Microsoft.FSharp.Core.Unit>
        {
            public Views.Graph.GraphView graphView;
            internal SizeChangedSubscriber(Views.Graph.GraphView graphView)
            {
                this.graphView = graphView;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(EventHandler eventDelegate)
            {
                graphView.SizeChanged += eventDelegate;
                return null;
            }
        }
        /// <summary>
        /// Removes a handler from SizeChanged; under .NET event rules it only detaches a handler
        /// equal to one added earlier, so the delegate passed in must be the same one given to
        /// SizeChangedSubscriber.
        /// </summary>
        [Serializable]
        internal sealed class SizeChangedUnsubscriber : Microsoft.FSharp.Core.FSharpFunc<EventHandler, Microsoft.FSharp.Core.Unit>
        {
            public Views.Graph.GraphView graphView;
            internal SizeChangedUnsubscriber(Views.Graph.GraphView graphView)
            {
                this.graphView = graphView;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(EventHandler eventDelegate)
            {
                graphView.SizeChanged -= eventDelegate;
                return null;
            }
        }
        [Serializable]
        internal sealed class EventHandlerAdapter
        {
            /// <summary>
            /// A curried F# function taking the sender and then the event arguments.
            /// </summary>
            public Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback;
            public EventHandlerAdapter(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                this.callback = callback;
            }
            internal void Invoke(object sender, System.EventArgs args)
            {
                // InvokeFast supplies both arguments in one call instead of applying the curried
                // function one argument at a time.
                Microsoft.FSharp.Core.FSharpFunc<object, System.EventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(callback, sender, args);
            }
        }
        [Serializable]
        internal sealed class EventHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>>, EventHandler>
        {
            internal EventHandlerFactory()
            {
            }
            /// <summary>
            /// Wraps an F# handler as a standard EventHandler. Each call makes a new adapter and
            /// delegate, so code that unsubscribes must keep the returned delegate rather than
            /// calling this again.
            /// </summary>
            public override EventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback)
            {
                return new EventHandler(new EventHandlerAdapter(callback).Invoke);
            }
            internal static readonly EventHandlerFactory Default = new EventHandlerFactory();
        }
        /// <summary>
        /// Keeps a graph view's height in proportion to the machine graph's total width and height
        /// as the view's width changes.
        /// </summary>
        [Serializable]
        internal sealed class HeightUpdater : Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>
        {
            public ViewModel.FastGraphs.MachineGraph machineGraph;
            public Views.Graph.GraphView graphView;
            internal HeightUpdater(ViewModel.FastGraphs.MachineGraph machineGraph, Views.Graph.GraphView graphView)
            {
                this.machineGraph = machineGraph;
                this.graphView = graphView;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(EventArgs args)
            {
                // Height is the actual width scaled by the graph's height-to-width ratio; for a
                // width of 300 and a graph 600 wide and 400 high the requested height is 300 / 600
                // * 400 = 200.
                graphView.HeightRequest = graphView.Width / machineGraph.TotalWidth * machineGraph.TotalHeight;
                return null;
            }
        }
        [Serializable]
        internal sealed partial class ElementViewMapper : Microsoft.FSharp.Core.FSharpFunc<Document.DocumentElement, View>
        {
            /// <summary>
            /// Section used to render each element; listLevel is passed through unchanged to
            /// RenderDisplayElement.
            /// </summary>
            public Views.DocumentV.SectionV @this;
            public int listLevel;
            public override View Invoke(Document.DocumentElement de)
            {
                return @this.RenderDisplayElement(listLevel, de);
            }
        }
        [Serializable]
        internal sealed class ColumnWidthConverter : Microsoft.FSharp.Core.FSharpFunc<Tuple<Document.ColumnWidth, Document.DocumentElement>, Xamarin.Forms.GridLength>
        {
            internal ColumnWidthConverter()
            {
            }
            /// <summary>
            /// Only the width half of the tuple is used; the element is ignored and the width goes
            /// through ToGridLength.
            /// </summary>
            public override Xamarin.Forms.GridLength Invoke(Tuple<Document.ColumnWidth, Document.DocumentElement> x)
            {
                return ToGridLength(x.Item1);
            }
            internal static readonly ColumnWidthConverter Default = new ColumnWidthConverter();
        }
        [Serializable]
        internal sealed partial class ColumnRowSequence : Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<View>
        {
            /// <summary>
            /// Renders the element of each (width, element) row at list level 0 and aligns it to
            /// the top; the widths are not read here. States: 0 before start, 1 enumerator opened,
            /// 2 after a yield, 3 finished.
            /// </summary>
            public Views.DocumentV.SectionV @this;
            public FSharpList<Tuple<Document.ColumnWidth, Document.DocumentElement>> rows;
            public IEnumerator<Tuple<Document.ColumnWidth, Document.DocumentElement>> @enum;
            public int pc;
            public View current;
            public override int GenerateNext(ref IEnumerable<View> next)
            {
                bool advance;
                switch (pc)
                {
                    case 1:
                        advance = false;
                        break;
                    case 2:
                        advance = true;
                        break;
                    case 3:
                        current = null;
                        return 0;
                    default:
                        // The first call opens the enumerator over the rows; every row is then
                        // rendered on demand as the consumer asks for the next view.
                        @enum = ((IEnumerable<Tuple<Document.ColumnWidth, Document.DocumentElement>>)rows).GetEnumerator();
                        pc = 1;
                        advance = true;
                        break;
                }
                if (advance && @enum.MoveNext())
                {
                    Tuple<Document.ColumnWidth, Document.DocumentElement> row = @enum.Current;
                    Document.DocumentElement element = row.Item2;
                    View view = @this.RenderDisplayElement(0, element);
                    // Start alignment keeps a shorter column pinned to the top instead of being
                    // stretched or centred beside a taller one.
                    view.VerticalOptions = LayoutOptions.Start;
                    pc = 2;
                    current = view;
                    return 1;
                }
                // Reaching the end, or resuming in state 1, releases the enumerator and marks the
                // sequence finished so later calls yield nothing.
                pc = 3;
                Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<Tuple<Document.ColumnWidth, Document.DocumentElement>>>(@enum);
                @enum = null;
                current = null;
                return 0;
            }
            /// <summary>
            /// Closing releases the enumerator if it is still open. Any exception from disposal is
            /// kept, the loop goes on until the state is 3, and the last error is rethrown
            /// afterwards.
            /// </summary>
            public override void Close()
            {
                Exception error = null;
                while (pc != 3)
                {
                    try
                    {
                        if (pc == 1 || pc == 2)
                        {
                            pc = 3;
                            Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<Tuple<Document.ColumnWidth, Document.DocumentElement>>>(@enum);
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
            public override bool CheckClose
            {
                // Close only has work to do while the enumerator is open, which is states 1 and 2.
                get { return pc == 1 || pc == 2; }
            }
            public override View LastGenerated
            {
                get { return current; }
            }
            public override IEnumerator<View> GetFreshEnumerator()
            {
                // A fresh enumerator restarts from state 0 over the same rows, so all elements are
                // rendered again.
                return new ColumnRowSequence(@this, rows, null, 0, null);
            }
        }

        [Serializable]
        internal sealed partial class RowGroupSequence : Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<IEnumerable<View>>
        {
            /// <summary>
            /// Yields the rows of a two-column example grid as three-cell lists: first a header
            /// row, then one row per element pair with the left view, an empty middle cell and the
            /// right view. States: 0 start, 1 header yielded, 2 enumerator opened, 3 after a pair
            /// row, 4 finished.
            /// </summary>
            public Views.DocumentV.SectionV @this;
            public FSharpList<Tuple<Document.DocumentElement, Document.DocumentElement>> elementPairs;
            public IEnumerator<Tuple<View, View>> @enum;
            public int pc;
            public IEnumerable<View> current;
            public override int GenerateNext(ref IEnumerable<IEnumerable<View>> next)
            {
                bool advance;
                switch (pc)
                {
                    case 1:
                        // The pairs are rendered only after the header row has been taken, through
                        // MapElementPairs, and then enumerated one tuple at a time.
                        @enum = ((IEnumerable<Tuple<View, View>>)MapElementPairs(@this, elementPairs, null)).GetEnumerator();
                        pc = 2;
                        advance = true;
                        break;
                    case 2:
                        advance = false;
                        break;
                    case 3:
                        advance = true;
                        break;
                    case 4:
                        current = null;
                        return 0;
                    default:
                        pc = 1;
                        // The header row puts nulls in the first two positions and an example
                        // label in the third, which matches the third column of the grid built by
                        // BuildTwoColumnGrid.
                        current = FSharpList<View>.Cons(null, FSharpList<View>.Cons(null, FSharpList<View>.Cons(new Views.DocumentV.ExampleLabel(false), FSharpList<View>.Empty)));
                        return 1;
                }
                if (advance && @enum.MoveNext())
                {
                    Tuple<View, View> pair = @enum.Current;
                    View left = pair.Item1;
                    View right = pair.Item2;
                    // Both sides get the same scaled margin: 5 horizontally and 10 vertically, so
                    // with a scale factor of 2 that is 10 and 20.
                    left.Margin = new Xamarin.Forms.Thickness(5d * DevicePlatform.scaleFactor, 10d * DevicePlatform.scaleFactor);
                    right.Margin = new Xamarin.Forms.Thickness(5d * DevicePlatform.scaleFactor, 10d * DevicePlatform.scaleFactor);
                    pc = 3;
                    // The middle cell stays null because column 1 is taken by the divider line
                    // that BuildTwoColumnGrid adds across every row.
                    current = FSharpList<View>.Cons(left, FSharpList<View>.Cons(null, FSharpList<View>.Cons(right, FSharpList<View>.Empty)));
                    return 1;
                }
                // Resuming in state 2 or running out of pairs disposes the enumerator and ends the
                // sequence.
                pc = 4;
                Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<Tuple<View, View>>>(@enum);
                @enum = null;
                current = null;
                return 0;
            }
            /// <summary>
            /// Same cleanup as ColumnRowSequence: the enumerator is disposed if open, the loop runs
            /// until the state is 4, and a captured disposal error is rethrown at the end.
            /// </summary>
            public override void Close()
            {
                Exception error = null;
                while (pc != 4)
                {
                    try
                    {
                        if (pc == 2 || pc == 3)
                        {
                            pc = 4;
                            Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<IEnumerator<Tuple<View, View>>>(@enum);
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
                get { return pc == 2 || pc == 3; }
            }
            public override IEnumerable<View> LastGenerated
            {
                get { return current; }
            }
            public override IEnumerator<IEnumerable<View>> GetFreshEnumerator()
            {
                return new RowGroupSequence(@this, elementPairs, null, 0, null);
            }
        }
        [Serializable]
        internal sealed partial class BuildTwoColumnGrid : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, View>
        {
            public Views.DocumentV.SectionV @this;
            public FSharpList<Tuple<Document.DocumentElement, Document.DocumentElement>> elementPairs;

            /// <summary>
            /// Builds a three-column grid with a star, an auto-width and a star column, with one
            /// auto-height row for the header plus one per pair. With 3 pairs that is 4 rows, the
            /// rows come from RowGroupSequence, and the divider is added last in column 1 spanning
            /// rows 0 to 4 (exclusive), so it runs the full height of the grid.
            /// </summary>
            public override View Invoke(Microsoft.FSharp.Core.Unit unitVar)
            {
                Xamarin.Forms.Grid grid = new Xamarin.Forms.Grid();
                Views.XamarinHelpers.SetColumnDefinitions(grid, FSharpList<GridLength>.Cons(GridLength.Star, FSharpList<GridLength>.Cons(GridLength.Auto, FSharpList<GridLength>.Cons(GridLength.Star, FSharpList<GridLength>.Empty))));
                Views.XamarinHelpers.SetRowDefinitions(grid, Microsoft.FSharp.Collections.ArrayModule.Create<Xamarin.Forms.GridLength>(elementPairs.Length + 1, Xamarin.Forms.GridLength.Auto));
                // Zero row spacing lets the divider line and the per-view margins alone control
                // vertical gaps between rows.
                grid.RowSpacing = 0d;
                Views.XamarinHelpers.AddRowsOfViews(grid, new RowGroupSequence(@this, elementPairs, null, 0, null));
                grid.Children.Add(new Views.DocumentV.ExampleLine(), 1, 2, 0, elementPairs.Length + 1);
                return grid;
            }
        }
        [Serializable]
        internal sealed class SecondItemSelector : Microsoft.FSharp.Core.FSharpFunc<Tuple<View, View>, View>
        {
            internal SecondItemSelector()
            {
            }
            /// <summary>
            /// Picks the second view of a pair, used to collect the right-hand views for
            /// BuildPairStack.
            /// </summary>
            public override View Invoke(Tuple<View, View> tupledArg)
            {
                return tupledArg.Item2;
            }
            internal static readonly SecondItemSelector Default = new SecondItemSelector();
        }
        [Serializable]
        internal sealed partial class BuildPairStack : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, View>
        {
            public Views.DocumentV.SectionV @this;
            public FSharpList<Tuple<Document.DocumentElement, Document.DocumentElement>> elementPairs;
            /// <summary>
            /// Lays out pairs vertically instead of in columns: all first views come directly in
            /// the stack, followed by one ExampleV that holds all second views in their own stack.
            /// </summary>
            public override View Invoke(Microsoft.FSharp.Core.Unit unitVar)
            {
                Xamarin.Forms.StackLayout stack = new Xamarin.Forms.StackLayout();
                // The pairs are rendered once and the same list is read twice, so every first and
                // second view is created a single time and placed in exactly one parent.
                FSharpList<Tuple<View, View>> pairs = MapElementPairs(@this, elementPairs, null);
                foreach (Tuple<View, View> pair in pairs)
                {
                    stack.Children.Add(pair.Item1);
                }
                Xamarin.Forms.StackLayout secondViews = new Xamarin.Forms.StackLayout();
                Views.XamarinHelpers.SetChildren(secondViews, Microsoft.FSharp.Collections.ListModule.Map<Tuple<View, View>, View>(SecondItemSelector.Default, pairs));
                stack.Children.Add(new Views.DocumentV.ExampleV(secondViews, false));
                return stack;
            }
        }
        [Serializable]
        internal sealed class ViewVisibilitySetter : Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit>
        {
            public View view;
            internal ViewVisibilitySetter(View view)
            {
                this.view = view;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(bool isVisible)
            {
                view.IsVisible = isVisible;
                return null;
            }
        }
        [Serializable]
        internal sealed partial class ListItemSequence : Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<View>
        {
            /// <summary>
            /// Yields at most two views for one list row: a marker label (or null) and then the
            /// element's rendered view. States: 0 start, 1 marker yielded, 2 item yielded, 3
            /// finished.
            /// </summary>
            public int listLevel;
            public Document.ListType listType;
            /// <summary>
            /// Shared counter read to choose the marker text; it is read but not changed here, as
            /// AddElementRow advances it.
            /// </summary>
            public FSharpRef<int> number;
            public Document.DocumentElement element;
            public Views.DocumentV.SectionV @this;
            public bool isList;
            public int pc;
            public View current;
            public override int GenerateNext(ref IEnumerable<View> next)
            {
                switch (pc)
                {
                    case 1:
                        {
                            // The item is rendered one level deeper than the list itself, so
                            // nested lists can pick markers for the next level.
                            View itemView = @this.RenderDisplayElement(listLevel + 1, element);
                            Xamarin.Forms.Thickness margin = itemView.Margin;
                            // Only the top margin changes: 4 scaled units are added to whatever
                            // margin the rendered view already had, leaving the other three sides
                            // as they were.
                            itemView.Margin = new Xamarin.Forms.Thickness(margin.Left, margin.Top + 4d * DevicePlatform.scaleFactor, margin.Right, margin.Bottom);
                            pc = 2;
                            current = itemView;
                            return 1;
                        }
                    case 2:
                        pc = 3;
                        current = null;
                        return 0;
                    case 3:
                        current = null;
                        return 0;
                    default:
                        {
                            pc = 1;
                            Xamarin.Forms.Label marker;
                            // A row whose element is itself a list gets a null marker, so no
                            // marker label is shown for it.
                            if (isList)
                            {
                                marker = null;
                            }
                            else
                            {
                                // The marker text depends on list type, nesting level and current
                                // number; it is produced by DocumentVM.ListIcon.
                                string icon = ViewModel.Document.DocumentVM.ListIcon(listType, listLevel, number.contents);
                                marker = new Xamarin.Forms.Label();
                                marker.Text = icon;
                                marker.FontSize = 28d * DevicePlatform.scaleFactor;
                                marker.TextColor = Xamarin.Forms.Color.Black;
                                // The 25-unit left padding indents the marker from the row's edge;
                                // all sizes are multiplied by the platform scale factor.
                                marker.Padding = new Xamarin.Forms.Thickness(25d * DevicePlatform.scaleFactor, 2d * DevicePlatform.scaleFactor, 0d, 0d);
                                marker.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start;
                                marker.VerticalTextAlignment = Xamarin.Forms.TextAlignment.Start;
                            }
                            current = marker;
                            return 1;
                        }
                }
            }
            /// <summary>
            /// Nothing to release, so closing just moves to the finished state.
            /// </summary>
            public override void Close()
            {
                pc = 3;
            }
            public override bool CheckClose
            {
                get { return false; }
            }
            public override View LastGenerated
            {
                get { return current; }
            }
            public override IEnumerator<View> GetFreshEnumerator()
            {
                // A fresh enumerator shares the same counter reference, so re-enumerating reads
                // whatever number the counter holds at that moment.
                return new ListItemSequence(listLevel, listType, number, element, @this, isList, 0, null);
            }
        }
        [Serializable]
        internal sealed partial class ElementPairMapper : Microsoft.FSharp.Core.FSharpFunc<Tuple<Document.DocumentElement, Document.DocumentElement>, Tuple<Xamarin.Forms.View, Xamarin.Forms.View>>
        {
            public Views.DocumentV.SectionV @this;
            /// <summary>
            /// Renders both elements at list level 0, left first then right, and returns them as a
            /// tuple in the same order.
            /// </summary>
            public override Tuple<Xamarin.Forms.View, Xamarin.Forms.View> Invoke(Tuple<Document.DocumentElement, Document.DocumentElement> tupledArg)
            {
                Document.DocumentElement first = tupledArg.Item1;
                Document.DocumentElement second = tupledArg.Item2;
                return new Tuple<Xamarin.Forms.View, Xamarin.Forms.View>(@this.RenderDisplayElement(0, first), @this.RenderDisplayElement(0, second));
            }
        }
        [Serializable]
        internal sealed partial class SubmitInvoker : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// The document view whose submission action runs, with no arguments, whenever this
            /// function is invoked.
            /// </summary>
            public Views.DocumentV.DocumentV @this;
            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unitVar)
            {
                @this.actionOnSubmission();
                return null;
            }
        }
        /// <summary>
        /// Yields a section block in a fixed order: the title label, then the section view, then
        /// the end-instruction label, and then stops. States: 0 start, 1 after title, 2 after
        /// section, 3 after end instruction, 4 finished.
        /// </summary>
        [Serializable]
        internal sealed class SectionBlockSequence : Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<View>
        {
            public Xamarin.Forms.Label titleV;
            public Views.BasicViewsAndStyling.Labels.MediumLarge endInstrL;
            public View sectionV;
            public int pc;
            public View current;
            /// <summary>
            /// All three views are supplied up front, so enumerating only hands out existing views
            /// and creates none.
            /// </summary>
            public SectionBlockSequence(Xamarin.Forms.Label titleV, Views.BasicViewsAndStyling.Labels.MediumLarge endInstrL, View sectionV, int pc, View current)
            {
                this.titleV = titleV;
                this.endInstrL = endInstrL;
                this.sectionV = sectionV;
                this.pc = pc;
                this.current = current;
            }
            public override int GenerateNext(ref IEnumerable<View> next)
            {
                switch (pc)
                {
                    case 1:
                        pc = 2;
                        current = sectionV;
                        return 1;
                    case 2:
                        pc = 3;
                        current = endInstrL;
                        return 1;
                    case 3:
                        pc = 4;
                        current = null;
                        return 0;
                    case 4:
                        current = null;
                        return 0;
                    default:
                        pc = 1;
                        current = titleV;
                        return 1;
                }
            }
            /// <summary>
            /// No resources are held, so closing only moves to the finished state.
            /// </summary>
            public override void Close()
            {
                pc = 4;
            }
            public override bool CheckClose
            {
                get { return false; }
            }
            public override View LastGenerated
            {
                get { return current; }
            }
            public override IEnumerator<View> GetFreshEnumerator()
            {
                // A fresh enumerator yields the same three view instances again from the start.
                return new SectionBlockSequence(titleV, endInstrL, sectionV, 0, null);
            }
        }
        /// <summary>
        /// Copies each new end-instruction string into the label; when it holds the same label that
        /// SectionBlockSequence yields, the displayed block updates in place.
        /// </summary>
        [Serializable]
        internal sealed class EndInstructionSetter : Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.Unit>
        {
            public Views.BasicViewsAndStyling.Labels.MediumLarge endInstrL;
            internal EndInstructionSetter(Views.BasicViewsAndStyling.Labels.MediumLarge endInstrL)
            {
                this.endInstrL = endInstrL;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(string endInstr)
            {
                endInstrL.Text = endInstr;
                return null;
            }
        }
    }
}
