/*
 * Builds the on-screen tree of a document, with its sections, example blocks and embedded
 * questions. DocumentV creates the document view model, wraps its top section in a SectionV and
 * stacks the title, the section tree and an end-instruction label. Each nested SectionV shows a
 * title row with a toggle and builds its content only when that content is first needed, through a
 * Lazy. Its expansion and reachability are bound to signals, so the row updates itself. QDV and
 * RQLDV place questions and random question lists inside the document and pass the submission
 * action down to them. Every view keeps its subscriptions in a SimpleCD that is disposed with it.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Xamarin.Forms;
using Gjallarhorn;
using FSUtils;
using ViewModel.Document;
using Views.BasicViewsAndStyling;
using DSB = QuestionViews.DocumentSectionBuilders;

namespace Views.DocumentV
{
    /// <summary>"Example" (or "Examples") in the example colour.</summary>
    [Serializable]
    internal class ExampleLabel : Labels.StandardSizedBold
    {
        internal ExampleLabel(bool plural)
        {
            this.Text = plural ? "Examples" : "Example";
            this.TextColor = Color.Teal;
            // Only the horizontal margin is scaled here; the vertical margin is zero.
            this.Margin = new Thickness(5.0 * DevicePlatform.scaleFactor, 0.0);
        }
    }

    /// <summary>The vertical line that marks examples beside their theory.</summary>
    [Serializable]
    internal class ExampleLine : BoxView
    {
        internal ExampleLine()
        {
            this.Color = Color.Teal;
            // The line is 2 units wide, multiplied by the device scale factor; at a factor of 1.5
            // it is 3 units wide.
            this.WidthRequest = 2.0 * DevicePlatform.scaleFactor;
            this.HorizontalOptions = LayoutOptions.Center;
            this.VerticalOptions = LayoutOptions.Fill;
        }
    }

    /// <summary>An example: its label above, the line down its left side.</summary>
    [Serializable]
    internal class ExampleV : Grid
    {
        internal ExampleV(View inner, bool plural)
        {
            // The grid has two columns: the line sits in an Auto column, and the label and content
            // sit in a Star column that takes the remaining width.
            this.ColumnSpacing = 6.0 * DevicePlatform.scaleFactor;
            this.Margin = new Thickness(10.0 * DevicePlatform.scaleFactor, 5.0 * DevicePlatform.scaleFactor);
            XamarinHelpers.SetColumnDefinitions(this, new[] { GridLength.Auto, GridLength.Star });
            XamarinHelpers.SetRowDefinitions(this, new[] { GridLength.Auto, GridLength.Auto });
            // The line covers column 0 across rows 0 to 1, so it runs beside both the label and
            // the content.
            this.Children.Add(new ExampleLine(), 0, 1, 0, 2);
            this.Children.Add(new ExampleLabel(plural), 1, 0);
            this.Children.Add(inner, 1, 1);
        }
    }

    public partial class SectionV
    {
        /// <summary>
        /// A section: its numbered title with a button that expands or collapses it (the content is
        /// built the first time it is expanded), hidden while the section is not yet reached. The
        /// top section (level 0) shows its content directly.
        /// </summary>
        public SectionV(SectionVM sectionViewModel, XamarinHelpers.DisplayAlert displayAlert, FSharpFunc<Unit, Unit> actionOnSubmission)
        {
            this.sectionViewModel = sectionViewModel;
            this.displayAlert = displayAlert;
            this.actionOnSubmission = actionOnSubmission;
            this.disposables = new SimpleCD();
            // Nothing is built yet. Level 0 forces the value at once. Every other level only hands
            // innerV to the expand/collapse updater, so a collapsed section's stack is not built
            // until the updater reads it.
            var innerV = new Lazy<StackLayout>(() => new DSB.BuildSectionStack(this).Invoke(null));
            // The top section gets no title, no toggle and no visibility binding. Its content is
            // the whole view.
            if (sectionViewModel.SectionLevel == 0)
            {
                this.view = innerV.Value;
                return;
            }
            // Prefix is an F# option, and null stands for None, which gives no prefix. For
            // example, a prefix of "2.1" and a title of "Limits" produce "2.1 Limits".
            string prefix = sectionViewModel.Prefix != null ? sectionViewModel.Prefix.Value + " " : "";
            var titleL = new Label
            {
                Text = prefix + sectionViewModel.Section.Title, FontAttributes = FontAttributes.Bold, TextColor = Palette.Red,
                FontSize = DocumentVM.SectionLevelFontSize(sectionViewModel.SectionLevel) * DevicePlatform.scaleFactor, VerticalOptions = LayoutOptions.Center
            };
            var toggleB = new StyledButton.Borderless { FontFamily = DevicePlatform.SymbolFont, FontSize = 22.0 * DevicePlatform.scaleFactor };
            var grid = new Grid();
            XamarinHelpers.SetColumnDefinitions(grid, new[] { GridLength.Star, GridLength.Auto });
            XamarinHelpers.SetRowDefinitions(grid, new[] { GridLength.Auto, GridLength.Auto });
            grid.Children.Add(titleL, 0, 0);
            grid.Children.Add(toggleB, 1, 0);
            // The starting state comes from the view model. The button and a tap on the title
            // share one ToggleRevealed, so both flip the same flag.
            IMutatable<bool> expanded = Mutable.create(sectionViewModel.InitExpanded);
            var toggle = new DSB.ToggleRevealed(expanded);
            XamarinHelpers.AddButtonClick(toggleB, toggle);
            XamarinHelpers.AddTapGesture(titleL, toggle);
            // The updater receives the lazy content, a new mutable cell that starts false, the
            // button and the grid. The binding ends when the section's disposables are disposed.
            this.disposables.Add(XamarinHelpers.bindUi(new DSB.ExpandCollapseUpdater(innerV, new FSharpRef<bool>(false), toggleB, grid), expanded));
            // Invoking GetIsVisible with unit yields the signal. The grid's visibility follows it
            // for as long as the binding lives.
            this.disposables.Add(XamarinHelpers.bindUi(new DSB.VisibilitySetter(grid), sectionViewModel.GetIsVisible.Invoke(null)));
            this.view = grid;
        }
    }

    public partial class DocumentV
    {
        /// <summary>The document: its title, its sections, and what remains to do to continue.</summary>
        public DocumentV(Document.Document document, ServerComm.ServerComm sc, XamarinHelpers.DisplayAlert displayAlert)
        {
            this.serverComm = sc;
            this.disposables = new SimpleCD();
            this.viewModel = new DocumentVM(document, sc);
            // SubmitInvoker wraps this document view and becomes the submission action that the
            // section tree passes to every question inside it.
            var sectionV = new SectionV(this.viewModel.SectionVM, displayAlert, new DSB.SubmitInvoker(this));
            // The section is added to this view's disposables, so disposing the document also ends
            // the section's bindings.
            this.disposables.Add(sectionV);
            var titleV = new Labels.Header0 { Text = document.Title };
            var endInstrL = new Labels.MediumLarge { TextColor = Palette.Red };
            // The label's text is set from the EndInstruction signal each time that signal
            // changes.
            this.disposables.Add(XamarinHelpers.bindUi(new DSB.EndInstructionSetter(endInstrL), this.viewModel.EndInstruction));
            this.Padding = new Thickness(10.0 * DevicePlatform.scaleFactor);
            // The order of the page's children (title, sections, end instruction) is decided by
            // SectionBlockSequence.
            XamarinHelpers.AddChildren(this, SeqModule.ToList(new DSB.SectionBlockSequence(titleV, endInstrL, sectionV.View, 0, null)));
        }
    }

    partial class QDV
    {
        /// <summary>A question inside a document, answered there; each submission runs actionOnSubmission.</summary>
        internal QDV(Questions.QorSampledRQL question, FSharpFunc<Unit, Unit> actionOnSubmission, XamarinHelpers.DisplayAlert displayAlert)
        {
            this.question = question;
            // The interaction view model is the one that receives actionOnSubmission, so each
            // answer submitted here reaches the document.
            var ivm = new ViewModel.Question.QuestionInteractionVM(question, true, null, actionOnSubmission);
            var qv = new Views.Question.QuestionV(new ViewModel.Question.QuestionVM(ViewModel.Question.QuestionVMDU.NewInteraction(ivm), null, null));
            this.disposables.Add(qv);
            this.qStack.Children.Add(qv);
        }
    }

    partial class RQLDV
    {
        /// <summary>A random question list inside a document.</summary>
        internal RQLDV(Questions.RandomQuestionList rql, FSharpFunc<Unit, Unit> actionOnSubmission, XamarinHelpers.DisplayAlert displayAlert)
        {
            var rqvm = new ViewModel.RandomQuestion.RandomQuestionVM(rql, null, true, null, actionOnSubmission);
            var rv = new Views.RandomQuestion.RandomQuestionListV(rqvm, displayAlert, false);
            this.disposables.Add(rv);
            // The title bar is added before the list's body, so it appears above it.
            this.qStack.Children.Add(rv.titleBarV);
            this.qStack.Children.Add(rv.View);
        }
    }
}
