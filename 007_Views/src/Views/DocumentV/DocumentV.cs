/*
 * Turns a document element tree into Xamarin.Forms views by recursing through
 * RenderDisplayElement. Each case builds a component view and registers the disposable ones in the
 * section's disposables, so disposing the section tears down child views and subscriptions
 * together. Test items marked complete-to-continue are reported to the section view model before
 * rendering. Every returned view is bound to the section's visibility signal. On the document
 * side, a submitted answer refreshes question statuses and then starts a server sync.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Document;
using Gjallarhorn;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using QuestionViews;
using ViewModel.Document;
using Views.Graph;
using Xamarin.Forms;
using static Views.XamarinHelpers;

namespace Views.DocumentV
{
    [Serializable]
    public partial class SectionV : IDisposable
    {
        /// <summary>
        /// Supplies the visibility signal used for every rendered element and receives notice of
        /// test items that must be completed to continue.
        /// </summary>
        internal ViewModel.Document.SectionVM sectionViewModel;
        internal DisplayAlert displayAlert;
        /// <summary>
        /// Passed unchanged into each question and RQL view built below, so any submission inside
        /// the section runs the same callback.
        /// </summary>
        internal FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> actionOnSubmission;
        /// <summary>
        /// Collects every disposable view and binding created during rendering; Dispose releases
        /// them together.
        /// </summary>
        internal FSUtils.SimpleCD disposables;
        internal View view;
        public View View { get { return view; } }
        void IDisposable.Dispose()
        {
            disposables.Dispose();
        }


        /// <summary>
        /// Renders one element and returns a non-null view. listLevel is passed on only to Seq
        /// children and List rows, while nested wrappers such as Method, Proof, Example,
        /// SizedColumns and Reveal render their content at level 0.
        /// </summary>
        internal View RenderDisplayElement(int listLevel, DocumentElement de)
        {
            // Fetched once per call, so nested elements rendered by recursion each get their own
            // binding to the same section visibility.
            ISignal<bool> isVisible = sectionViewModel.GetIsVisible.Invoke(null);
            // Runs before rendering and apart from it. A by-code item still triggers the
            // notification even if its later lookup fails.
            if (de is DocumentElement.Question)
            {
                var x = (DocumentElement.Question)de;
                if (x.completeToContinue)
                {
                    sectionViewModel.EncounteredTestItemRequiringCompletion();
                }
            }
            else if (de is DocumentElement.RQL)
            {
                var x = (DocumentElement.RQL)de;
                if (x.completeToContinue)
                {
                    sectionViewModel.EncounteredTestItemRequiringCompletion();
                }
            }
            else if (de is DocumentElement.QuestionByCodeInternal)
            {
                var x = (DocumentElement.QuestionByCodeInternal)de;
                if (x.completeToContinue)
                {
                    sectionViewModel.EncounteredTestItemRequiringCompletion();
                }
            }
            else if (de is DocumentElement.RQLByCodeInternal)
            {
                var x = (DocumentElement.RQLByCodeInternal)de;
                if (x.completeToContinue)
                {
                    sectionViewModel.EncounteredTestItemRequiringCompletion();
                }
            }
            // Left null by failed code lookups or a link card without a view; the fallback below
            // replaces null.
            View elementView;
            if (de is DocumentElement.VerticalSpacing)
            {
                var x = (DocumentElement.VerticalSpacing)de;
                double v = x.Item;
                var sp = new BoxView();
                sp.HeightRequest = v;
                elementView = sp;
            }
            else if (de is DocumentElement.TeX)
            {
                var x = (DocumentElement.TeX)de;
                string t = x.tex;
                var texView = new Views.TexView.TexView(t, true, null, null);
                // Sizes in this file are multiplied by DevicePlatform.scaleFactor. Here that gives a 10-unit
                // horizontal and 5-unit vertical margin.
                texView.skv.Margin = new Thickness(10.0 * DevicePlatform.scaleFactor, 5.0 * DevicePlatform.scaleFactor);
                disposables.Add(texView);
                elementView = texView.skv;
            }
            else if (de is DocumentElement.FT)
            {
                var x = (DocumentElement.FT)de;
                var ft = x.Item;
                var ht = ft.GetHyperTexDefault();
                var texView = new Views.TexView.TexView(ViewModel.Typesetting.Paragraph.FromHyperTex(ht, null, null), true, null, null);
                texView.skv.Margin = new Thickness(10.0 * DevicePlatform.scaleFactor, 5.0 * DevicePlatform.scaleFactor);
                disposables.Add(texView);
                elementView = texView.skv;
            }
            else if (de is DocumentElement.Quote)
            {
                var x = (DocumentElement.Quote)de;
                var reference = x.reference;
                var q = x.quote;
                // With quote "x" and reference Some "y" this yields \textit{''x''} - y; with no
                // reference only the italic part remains.
                var w = reference != null ? $"\\textit{{''{q}''}} - {reference.Value}" : $"\\textit{{''{q}''}}";
                var qv = new Views.TexViews.TexInColouredBoxFrame(w, System.Drawing.Color.Gray, System.Drawing.Color.White, FSharpOption<bool>.Some(true));
                disposables.Add(qv);
                elementView = qv;
            }
            else if (de is DocumentElement.Insight)
            {
                var x = (DocumentElement.Insight)de;
                var i = x.tex;
                // The whole box view is registered for disposal, but only its ColouredIcon view is
                // placed in the layout.
                var insightV = new Views.TexViews.TexIconedBoxView(i, "Insight", Color.FromRgb(132, 65, 80), "\uE847", null);
                disposables.Add(insightV);
                elementView = insightV.ColouredIcon;
            }
            else if (de is DocumentElement.ѪDefinition)
            {
                var x = (DocumentElement.ѪDefinition)de;
                var title = x.title;
                var t = x.tex;
                // A missing title falls back to the fixed label, so the box always has a heading.
                var w = title != null ? title.Value : "Definition";
                var insightV = new Views.TexViews.TexIconedBoxView(t, w, Color.FromRgb(76, 86, 160), "\uE86C", null);
                disposables.Add(insightV);
                elementView = insightV.ColouredIcon;
            }
            else if (de is DocumentElement.ѪResult)
            {
                var x = (DocumentElement.ѪResult)de;
                var title = x.title;
                var t = x.tex;
                var w = title != null ? title.Value : "Result";
                var resultV = new Views.TexViews.TexIconedBoxView(t, w, Color.FromRgb(150, 45, 62), "\uE86B", null);
                disposables.Add(resultV);
                elementView = resultV.ColouredIcon;
            }
            else if (de is DocumentElement.ѪMethod)
            {
                var x = (DocumentElement.ѪMethod)de;
                var title = x.title;
                var innerElement = x.de;
                string t = title != null ? title.Value : "Method";
                // The inner element is rendered recursively first, and its view is then wrapped in
                // the coloured box.
                var hv = RenderDisplayElement(0, innerElement);
                var methodV = new Views.TexViews.ColouredIconedBoxView(hv, t, Color.Teal, "\uE871");
                disposables.Add(methodV);
                elementView = methodV;
            }
            else if (de is DocumentElement.Warning)
            {
                var x = (DocumentElement.Warning)de;
                var t = x.tex;
                var warningV = new Views.TexViews.TexIconedBoxView(t, "Warning", Color.FromRgb(187, 0, 0), "\uE848", null);
                disposables.Add(warningV);
                elementView = warningV.ColouredIcon;
            }
            else if (de is DocumentElement.Tip)
            {
                var x = (DocumentElement.Tip)de;
                var t = x.tex;
                var tipView = new Views.TexViews.TipView(t);
                disposables.Add(tipView);
                elementView = tipView.ColouredIcon;
            }
            else if (de is DocumentElement.ColoredTexBox)
            {
                var x = (DocumentElement.ColoredTexBox)de;
                var content = x.tex;
                var texColor = x.texColour;
                var backgroundColor = x.backgroundColor;
                var qe = new Views.TexViews.TexInColouredBoxFrame(content, texColor, backgroundColor, null);
                disposables.Add(qe);
                elementView = qe;
            }
            else if (de is DocumentElement.ѪProofDE)
            {
                var x = (DocumentElement.ѪProofDE)de;
                var initShown = x.initShown;
                var innerElement = x.Item1;
                // The inner view is built recursively, and initShown is passed through to
                // ProofDEV.
                elementView = new ProofDEV(RenderDisplayElement(0, innerElement), initShown);
            }
            else if (de is DocumentElement.Table)
            {
                var x = (DocumentElement.Table)de;
                var table = x.Item;
                // The table gets its own fresh variable holder, with no variables, no
                // substitutions and Statement.True.
                var tableV = new Views.TableV.TableV(table, new ViewModel.MutableVarHolder.MutableVarHolder(ImmutableArray.Create<ValueTuple<char, double>>(), Mathematics.SymbolicAlgebra.Substitution.Substitutions.Empty, Formulas.Statement.True), true);
                disposables.Add(tableV);
                var tableLayout = tableV.Layout;
                tableLayout.HorizontalOptions = LayoutOptions.Center;
                elementView = tableLayout;
            }
            else if (de is DocumentElement.Graph)
            {
                var x = (DocumentElement.Graph)de;
                var graph = x.Item;
                // The graph model and its view each receive a separate new holder built the same
                // way.
                var machineGraph = new ViewModel.FastGraphs.MachineGraph(graph, new ViewModel.MutableVarHolder.MutableVarHolder(ImmutableArray.Create<ValueTuple<char, double>>(), Mathematics.SymbolicAlgebra.Substitution.Substitutions.Empty, Formulas.Statement.True));
                var graphView = GraphView.Create(machineGraph, new ViewModel.MutableVarHolder.MutableVarHolder(ImmutableArray.Create<ValueTuple<char, double>>(), Mathematics.SymbolicAlgebra.Substitution.Substitutions.Empty, Formulas.Statement.True), true, true);
                graphView.HorizontalOptions = LayoutOptions.Center;
                // The requested size is the graph's own total size scaled to device units. For
                // example, a width of 300 becomes 300 * scaleFactor.
                graphView.WidthRequest = machineGraph.TotalWidth * DevicePlatform.scaleFactor;
                graphView.HeightRequest = machineGraph.TotalHeight * DevicePlatform.scaleFactor;
                graphView.Margin = new Thickness(10.0 * DevicePlatform.scaleFactor, 0.0);
                disposables.Add(graphView);
                var sizeChanged = RuntimeHelpers.CreateEvent<EventHandler, EventArgs>(
                    FSharpFunc<EventHandler, Microsoft.FSharp.Core.Unit>.FromConverter(handler => { graphView.SizeChanged += handler; return null; }),
                    FSharpFunc<EventHandler, Microsoft.FSharp.Core.Unit>.FromConverter(handler => { graphView.SizeChanged -= handler; return null; }),
                    FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Microsoft.FSharp.Core.Unit>>, EventHandler>.FromConverter(callback => (sender, args) => callback.Invoke(sender).Invoke(args)));
                // Every size change of the graph view is fed to HeightUpdater with both the model
                // and the view; the subscription is disposed with the section.
                disposables.Add(CommonExtensions.SubscribeToObservable(sizeChanged, new DocumentSectionBuilders.HeightUpdater(machineGraph, graphView)));
                graphView.SetAppear.Invoke(0);
                // The graph view is wrapped in a ContentView, so the visibility binding below
                // applies to the container.
                var graphContainer = new ContentView();
                graphContainer.Content = graphView;
                elementView = graphContainer;
            }
            else if (de is DocumentElement.Question)
            {
                var x = (DocumentElement.Question)de;
                var particular = x.Item1;
                var questionDV = new QDV(Questions.QorSampledRQL.FromQuestion(particular), actionOnSubmission, displayAlert);
                disposables.Add(questionDV);
                elementView = questionDV.View;
            }
            else if (de is DocumentElement.QuestionByCodeInternal)
            {
                var x = (DocumentElement.QuestionByCodeInternal)de;
                var qCode = x.code;
                // Looks the question up by code in the local content database; a missing code is
                // logged and ends up as an empty view.
                var lookup = LocalDbTypesQueries.ContentLookup.QuestionByCode(qCode);
                if (lookup.IsNone)
                {
                    Log.Error($"Q not found: {qCode}");
                    elementView = null;
                }
                else
                {
                    var particular = lookup.Value;
                    var questionDV = new QDV(Questions.QorSampledRQL.FromQuestion(particular), actionOnSubmission, displayAlert);
                    disposables.Add(questionDV);
                    elementView = questionDV.View;
                }
            }
            else if (de is DocumentElement.RQL)
            {
                var x = (DocumentElement.RQL)de;
                var particular = x.Item1;
                var rqlDV = new RQLDV(particular, actionOnSubmission, displayAlert);
                disposables.Add(rqlDV);
                elementView = rqlDV.View;
            }
            else if (de is DocumentElement.RQLByCodeInternal)
            {
                var x = (DocumentElement.RQLByCodeInternal)de;
                var rqlCode = x.code;
                // Works the same way as the question lookup above: an unknown code logs an error
                // and renders as an empty ContentView.
                var lookup = LocalDbTypesQueries.ContentLookup.RQLByCode(rqlCode);
                if (lookup.IsNone)
                {
                    Log.Error($"RQL not found: {rqlCode}");
                    elementView = null;
                }
                else
                {
                    var particular = lookup.Value;
                    var rqlDV = new RQLDV(particular, actionOnSubmission, displayAlert);
                    disposables.Add(rqlDV);
                    elementView = rqlDV.View;
                }
            }
            else if (de is DocumentElement.GPanel)
            {
                var x = (DocumentElement.GPanel)de;
                var p = x.Item;
                // An empty title gives no icon, but the title itself is still passed as Some to
                // TitledAndFramed.
                var icon = string.Equals(p.Title, "") ? null : FSharpOption<string>.Some("\uF201");
                var graphPanelView = new Views.GraphPanel.GraphPanelV(p, true, false, false, true, null, null);
                graphPanelView.ContentLayout.Padding = new Thickness(8.0 * DevicePlatform.scaleFactor);
                disposables.Add(graphPanelView);
                var titledAndFramed = new TitledAndFramed(icon, FSharpOption<string>.Some(p.Title), graphPanelView.ContentLayout, System.Drawing.Color.FromArgb(76, 86, 160));
                disposables.Add(titledAndFramed);
                elementView = titledAndFramed;
            }
            else if (de is DocumentElement.Image)
            {
                var x = (DocumentElement.Image)de;
                var maxWidth = x.maxWidth;
                var image = x.Item1;
                // A missing maxWidth becomes 1000.0, and Some 640 stays 640; multiplying by 1.0
                // leaves the value unchanged.
                var v = Microsoft.FSharp.Core.Operators.DefaultArg(maxWidth, 1000.0) * 1.0;
                var imgV = new Views.BasicViewsAndStyling.ImageV(image, v);
                imgV.Margin = new Thickness(10.0 * DevicePlatform.scaleFactor, 0.0);
                disposables.Add(imgV);
                elementView = imgV;
            }
            else if (de is DocumentElement.ѪExample)
            {
                var x = (DocumentElement.ѪExample)de;
                var plural = x.plural;
                var innerElement = x.Item1;
                elementView = new ExampleV(RenderDisplayElement(0, innerElement), plural);
            }
            else if (de is DocumentElement.Seq)
            {
                var x = (DocumentElement.Seq)de;
                var l = x.Item;
                var stackLayout = new StackLayout();
                // Children keep the current listLevel, so a list inside a Seq inside a list keeps
                // its nesting depth; they are stacked in source order.
                SetChildren(stackLayout, ListModule.Map(FSharpFunc<DocumentElement, View>.FromConverter(element => RenderDisplayElement(listLevel, element)), l));
                elementView = stackLayout;
            }
            else if (de is DocumentElement.SizedColumns)
            {
                var x = (DocumentElement.SizedColumns)de;
                var columns = x.Item;
                // Column widths come from each pair's ColumnWidth, and every column's element is
                // rendered at level 0.
                var columnWidths = ListModule.Map<Tuple<ColumnWidth, DocumentElement>, GridLength>(DocumentSectionBuilders.ColumnWidthConverter.Default, columns);
                var columnViews = SeqModule.ToList(columns.Select(column => RenderDisplayElement(0, column.Item2)));
                var grid = new Grid();
                SetColumnDefinitions(grid, columnWidths);
                // The grid has a single Auto row, and AddRowViews places all column views in row
                // 0, one per column.
                SetRowDefinitions(grid, FSharpList<GridLength>.Cons(GridLength.Auto, FSharpList<GridLength>.Empty));
                AddRowViews(grid, 0, columnViews);
                elementView = grid;
            }
            else if (de is DocumentElement.List)
            {
                var x = (DocumentElement.List)de;
                var listType = x.Item1;
                var items = x.Item2;
                var grid = new Grid();
                // Two columns: a fixed 50 × scaleFactor column and a star column that takes the
                // rest. There is one Auto row per item, so three items give three rows.
                SetColumnDefinitions(grid, FSharpList<GridLength>.Cons(new GridLength(50.0 * DevicePlatform.scaleFactor), FSharpList<GridLength>.Cons(GridLength.Star, FSharpList<GridLength>.Empty)));
                SetRowDefinitions(grid, ArrayModule.Create(items.Length, GridLength.Auto));
                // This ref cell is shared across all AddElementRow calls, while index counts the
                // items from 0 and is passed with each call.
                var rowCounter = new FSharpRef<int>(0);
                var index = 0;
                foreach (var item in items)
                {
                    DocumentSectionBuilders.AddElementRow(this, listLevel, listType, grid, rowCounter, index, item);
                    index = index + 1;
                }
                elementView = grid;
            }
            else if (de is DocumentElement.TheoryExample)
            {
                var x = (DocumentElement.TheoryExample)de;
                var pairs = x.Item;
                // Both layouts are created lazily from the same pairs. WideOrNarrow receives both
                // along with 800.0, and its ContentHost becomes the element view.
                var wide = LazyExtensions.Create<View>(new DocumentSectionBuilders.BuildTwoColumnGrid(this, pairs));
                var narrow = LazyExtensions.Create<View>(new DocumentSectionBuilders.BuildPairStack(this, pairs));
                var theoryV = new WideOrNarrow(wide, narrow, 800.0);
                disposables.Add(theoryV);
                elementView = theoryV.ContentHost;
            }
            else if (de is DocumentElement.Reveal)
            {
                var x = (DocumentElement.Reveal)de;
                var particular = x.Item;
                // The inner element is rendered at level 0 and then wrapped in a RevealingView.
                var innerView = RenderDisplayElement(0, particular);
                elementView = new RevealingView(innerView);
            }
            else if (de is DocumentElement.ContentLink)
            {
                var x = (DocumentElement.ContentLink)de;
                var link = x.Item;
                var linkCard = new Views.BasicViewsAndStyling.LinkCard(link, FSharpOption<Thickness>.Some(new Thickness(10.0 * DevicePlatform.scaleFactor, 5.0 * DevicePlatform.scaleFactor)));
                disposables.Add(linkCard);
                var linkView = linkCard.view;
                // When the link card produces no view, elementView becomes null and is later
                // replaced by an empty ContentView.
                if (linkView.IsNone)
                {
                    elementView = null;
                }
                else
                {
                    elementView = linkView.Value;
                }
            }
            else
            {
                // Element kinds not matched above render as an empty ContentView.
                elementView = new ContentView();
            }

            // Guarantees a non-null result. The visibility binding is added to disposables, so it
            // ends when the section is disposed.
            var result = elementView ?? new ContentView();
            disposables.Add(bindUi(FSharpFunc<bool, Microsoft.FSharp.Core.Unit>.FromConverter(visible => { result.IsVisible = visible; return null; }), isVisible));
            return result;
        }

    }
}
namespace Views.DocumentV
{
    [Serializable]
    public partial class DocumentV : StackLayout, IDisposable
    {
        /// <summary>
        /// Used only to start a sync after a submission.
        /// </summary>
        internal ServerComm.ServerComm serverComm;
        internal FSUtils.SimpleCD disposables;
        internal DocumentVM viewModel;
        void IDisposable.Dispose()
        {
            disposables.Dispose();
        }

        /// <summary>
        /// Question statuses in the view model are recomputed first, and only then is the server
        /// sync started.
        /// </summary>
        internal void actionOnSubmission()
        {
            viewModel.UpdateDocQuestionStatuses();
            serverComm.StartSync.Invoke(null);
        }
    }
}
