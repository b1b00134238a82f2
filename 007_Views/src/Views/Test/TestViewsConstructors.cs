/*
 * Builds the test screens and the random question list screens. TestItemV wraps one test item,
 * either a single question or a random list, and supplies its title bar. SummaryPage lists every
 * item with its results and has a start button. TestControlV holds the prev/next bar and swaps in
 * the current item whenever the test view model's CurrentItem changes. The random list views show
 * a condition label, one coloured box for each drawn question, and one collapsible view for each
 * drawn variant. New variants and errors arrive through observables from the view model. Much of
 * the work runs in the TestPageHelpers and RandomQuestionClosures objects that these views bind to
 * signals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Xamarin.Forms;
using Gjallarhorn;
using FSUtils;
using Questions;
using ViewModel.Question;
using ViewModel.RandomQuestion;
using Views.BasicViewsAndStyling;
using Views.Question;
using Views.RandomQuestion;
using TPH = QuestionViews.TestPageHelpers;
using RQC = QuestionViews.RandomQuestionClosures;

namespace Views.Test
{
    /// <summary>The tags of a test, one label a tag.</summary>
    [Serializable]
    internal class TagV : StackLayout
    {
        internal TagV(IEnumerable<EduTypes.Tag> tags)
        {
            this.Orientation = StackOrientation.Horizontal;
            this.HorizontalOptions = LayoutOptions.Center;
            // Each tag gets one rounded, striped frame with its display name from TagNameFunc. An
            // empty tag sequence gives an empty row.
            foreach (var t in tags)
                this.Children.Add(new Frame
                {
                    Padding = new Thickness(6.0 * DevicePlatform.scaleFactor, 2.0 * DevicePlatform.scaleFactor),
                    BackgroundColor = Palette.Stripe, HasShadow = false, CornerRadius = 8f,
                    Content = new Labels.Standard { Text = TPH.TagNameFunc.Instance.Invoke(t) }
                });
        }
    }

    partial class TestItemV
    {
        /// <summary>
        /// One item of a test (or a question or random list on its own page): a question to answer,
        /// or a random list of questions. TestBodyView is its title bar, shown above it.
        /// </summary>
        internal TestItemV(TestItem item, XamarinHelpers.DisplayAlert displayAlert, FSharpFunc<Unit, Unit> onSubmission, bool authorized,
            FSharpOption<AssignmentSettingsVM> asvmo, FSharpOption<int> index)
        {
            this.Disposables = new SimpleCD();
            // A Some index marks the item as part of a test, so its title bar shows marks instead
            // of a percentage.
            bool inTest = index != null;
            // Any item that is not a QuestionItem is cast to RandomListItem. The cast throws
            // InvalidCastException for any other case.
            if (item is TestItem.QuestionItem qi)
            {
                var ivm = new QuestionInteractionVM(QorSampledRQL.FromQuestion(qi.Item), authorized, asvmo, onSubmission);
                // The question view model is built in interaction mode and given the item's index.
                var qvm = new QuestionVM(QuestionVMDU.NewInteraction(ivm), index, null);
                var qv = new QuestionV(qvm);
                this.Disposables.Add(qv);
                // TestBodyView is the title bar that TestControlV shows above the item. Content is
                // the item itself.
                this.TestBodyView = qv.TitleBarView(inTest);
                this.Content = qv;
            }
            else
            {
                var rql = ((TestItem.RandomListItem)item).Item;
                var rqvm = new RandomQuestionVM(rql, index, authorized, asvmo, onSubmission);
                var rv = new RandomQuestionListV(rqvm, displayAlert, inTest);
                this.Disposables.Add(rv);
                this.TestBodyView = rv.titleBarV;
                this.Content = rv.View;
            }
        }
    }

    partial class SummaryPage
    {
        /// <summary>
        /// The test's summary: its tags, a button that opens the first unfinished item, and a table
        /// of every item with its status, marks and percentage (within the assignment's dates), each
        /// opening its item when tapped.
        /// </summary>
        internal SummaryPage(ViewModel.Test.TestVM vm, FSharpOption<AssignmentSettingsVM> asvmo, XamarinHelpers.DisplayAlert displayAlert)
        {
            this.TestViewModel = vm;
            this.AssignmentSettingsOption = asvmo;
            this.displayAlert = displayAlert;
            this.Spacing = 10.0 * DevicePlatform.scaleFactor;
            this.Padding = new Thickness(10.0 * DevicePlatform.scaleFactor);
            // The assignment's date range is read once here. Summary rows are built against these
            // fixed instants, with the second instant passed before the first.
            Tuple<Instant, Instant> range = AssignmentSettingsVM.UpdatedDateRangeFromVMOpt(asvmo);
            var tableInfo = new Grid { ColumnSpacing = 15.0 * DevicePlatform.scaleFactor };
            // There are four auto-width columns: the item, Status, Marks and %. Row 0 is the
            // header, and its first cell is blank.
            XamarinHelpers.SetColumnDefinitions(tableInfo, ListModule.Initialize(4, TPH.AutoGridLengthFunc.Instance));
            XamarinHelpers.AddRowViews(tableInfo, 0, new View[] {
                new Labels.StandardSizedBold { Text = "" }, new Labels.StandardSizedBold { Text = "Status" },
                new Labels.StandardSizedBold { Text = "Marks" }, new Labels.StandardSizedBold { Text = "%" } });
            var rowBuilder = new TPH.SummaryRowBuilder(this, tableInfo, range.Item2, range.Item1);
            // The row builder is called once for each item, in test order, with that item's index.
            for (int i = 0; i < vm.Test.Items.Length; i++) rowBuilder.Invoke(i, vm.Test.Items[i]);
            FSharpOption<int> first = vm.FirstUnfinished.Value;
            var bigStartButton = new SizedButton.Red
            {
                Text = first == null ? "Review" : (first.Value == 0 ? "Start" : "Continue"),
                HorizontalOptions = LayoutOptions.Center
            };
            XamarinHelpers.AddButtonClick(bigStartButton, FuncConvert.FromAction(() =>
            {
                // FirstUnfinished is read again on each click, so the button opens the current
                // first unfinished item. When every item is finished it opens item 0.
                FSharpOption<int> f = vm.FirstUnfinished.Value;
                navClick(f == null ? 0 : f.Value, null);
            }));
            var info = new List<View> { new Labels.Header1 { Text = vm.Test.Title, HorizontalOptions = LayoutOptions.Center } };
            // SummaryViewsSequence sets the order of the title, start button, tags and table on
            // the page.
            XamarinHelpers.AddChildren(this, SeqModule.ToList(new TPH.SummaryViewsSequence(ListModule.OfSeq(info), bigStartButton, new TagV(vm.Test.Tags), tableInfo, null, 0, null)));
        }
    }

    public partial class TestControlV
    {
        /// <summary>
        /// A test being taken: the assignment's due date (on items), a bar with the item's title and
        /// the previous/next buttons (hidden on the summary), and the current item (or the summary)
        /// below it.
        /// </summary>
        public TestControlV(ViewModel.Test.TestVM vm, XamarinHelpers.DisplayAlert displayAlert)
        {
            this.Disposables = new SimpleCD();
            // No item view exists until the first CurrentItem value arrives.
            this.currentTiv = null;
            this.Spacing = 0.0;
            // Each arrow button holds its own handler in click. The async click function is given
            // the button so it can run that handler.
            var prevB = new PrevNextButton { Text = "‹", click = new TPH.PrevClickHandler(vm) };
            XamarinHelpers.AddButtonAsyncClick(prevB, new TPH.PrevNextAsyncClickFunc(prevB));
            var nextB = new PrevNextButton { Text = "›", click = new TPH.NextClickHandler(vm) };
            XamarinHelpers.AddButtonAsyncClick(nextB, new TPH.PrevNextAsyncClickFunc(nextB));
            var summaryB = new StyledButton.White { Text = "Summary" };
            XamarinHelpers.AddButtonClick(summaryB, new TPH.GoToSummaryHandler(vm));
            var titleCV = new ContentView { HorizontalOptions = LayoutOptions.FillAndExpand };
            var itemV = new ContentView();
            var qBarG = new Grid { ColumnSpacing = 4.0 * DevicePlatform.scaleFactor };
            // Previous and next hug their text, the title takes the remaining width, and Summary
            // sits at the far right.
            XamarinHelpers.SetColumnDefinitions(qBarG, new[] { GridLength.Auto, GridLength.Star, GridLength.Auto, GridLength.Auto });
            XamarinHelpers.AddRowViews(qBarG, 0, new View[] { prevB, titleCV, nextB, summaryB });
            var assignmentInfoBar = new ContentView { IsVisible = false, BackgroundColor = Palette.Blue, Padding = new Thickness(10.0 * DevicePlatform.scaleFactor, 4.0 * DevicePlatform.scaleFactor) };
            // An assignment with a due date shows it over its items (and past due, once it is).
            bool hasDue = vm.ASVMo != null && vm.ASVMo.Value.DVMOpt != null;
            // The due-date bar gets content only when there is an assignment with a due date.
            // PastDueLabelUpdater rewrites its label on every DueText change.
            if (hasDue)
            {
                var dueL = new Labels.StandardSized { TextColor = Color.White, HorizontalTextAlignment = TextAlignment.Center };
                assignmentInfoBar.Content = dueL;
                this.Disposables.Add(XamarinHelpers.bindUi(new TPH.PastDueLabelUpdater(vm.ASVMo.Value, vm.Test.ToTestRecord, dueL), vm.ASVMo.Value.DVMOpt.Value.DueText));
            }
            this.Disposables.Add(XamarinHelpers.bindUi(new TPH.PrevButtonVisibilitySetter(prevB), vm.PrevVis));
            this.Disposables.Add(XamarinHelpers.bindUi(new TPH.NextButtonVisibilitySetter(nextB), vm.NextVis));
            // The bar with the arrows and title is switched by OnSummaryPage, as the summary has
            // no arrows or title.
            this.Disposables.Add(XamarinHelpers.bindUi(new TPH.QuestionBarVisibilitySetter(qBarG), vm.OnSummaryPage));
            // TestLayoutSequence decides which of the assignment bar, item bar and item container
            // are added, and in what order.
            XamarinHelpers.AddChildren(this, SeqModule.ToList(new TPH.TestLayoutSequence(vm, assignmentInfoBar, qBarG, itemV, 0, null)));
            // This binding comes last, after titleCV and itemV are in the layout. Without a due
            // date it gets null, so the assignment bar is never shown.
            this.Disposables.Add(XamarinHelpers.bindUi(new TPH.TestItemUpdater(this, vm, displayAlert, hasDue ? assignmentInfoBar : null, titleCV, itemV), vm.CurrentItem));
        }
    }
}

namespace Views.RandomQuestion
{
    partial class RQLProgressBox
    {
        /// <summary>A small square in the colour of a question's status.</summary>
        internal RQLProgressBox(QuestionStatus status)
        {
            this.Disposables = new SimpleCD();
            Color c;
            // Each status maps to a fixed colour. Any status not listed here is light grey.
            switch (status)
            {
                case QuestionStatus.Correct: c = Color.FromRgb(110, 182, 0); break;
                case QuestionStatus.Corrected: c = Color.Orange; break;
                case QuestionStatus.GaveUp: c = Color.Red; break;
                case QuestionStatus.Finished: c = Palette.Blue; break;
                case QuestionStatus.StartedNotOK: c = Palette.Red; break;
                case QuestionStatus.StartedOK: c = Color.FromRgb(230, 200, 60); break;
                default: c = Color.LightGray; break;
            }
            // The square is 16 units on each side, scaled for the device.
            this.ProgressView = new BoxView { Color = c, WidthRequest = 16.0 * DevicePlatform.scaleFactor, HeightRequest = 16.0 * DevicePlatform.scaleFactor, VerticalOptions = LayoutOptions.Center };
        }
    }

    partial class RQLConditionL
    {
        /// <summary>The completion condition and the progress towards it, green once met.</summary>
        internal RQLConditionL(ISignal<RQLEvaluation> evaluation, CompletionCondition completion)
        {
            this.Disposables = new SimpleCD();
            this.conditionL = new Labels.MediumLarge();
            // ConditionLabelUpdater rewrites conditionL from each new evaluation against the fixed
            // completion condition.
            this.Disposables.Add(XamarinHelpers.bindUi(new RQC.ConditionLabelUpdater(this, completion), evaluation));
        }
    }

    partial class RQLProgressV
    {
        /// <summary>The condition, a box a question drawn so far in its status colour, and a button that explains the score.</summary>
        internal RQLProgressV(RandomQuestionVM vm)
        {
            this.Disposables = new SimpleCD();
            var condition = new RQLConditionL(vm.RqlEval, vm.RQL.CompletionCondition);
            this.Disposables.Add(condition);
            var grid = new XamarinHelpers.SingleRowGrid { ColumnSpacing = 3.0 * DevicePlatform.scaleFactor, HorizontalOptions = LayoutOptions.Start };
            // ProgressRowUpdater rebuilds the row of boxes in the grid on each RqlEval change,
            // with one 18-unit column per box.
            this.Disposables.Add(XamarinHelpers.bindUi(new RQC.ProgressRowUpdater(this, new GridLength(18.0 * DevicePlatform.scaleFactor), grid), vm.RqlEval));
            var explainB = new StyledButton.Borderless { Text = "?", FontSize = 20.0 * DevicePlatform.scaleFactor, TextColor = Palette.Blue };
            // The "?" button opens a popup built from RqlEval at the time of the click.
            XamarinHelpers.AddButtonClick(explainB, new RQC.HintPopupPresenter(vm.RqlEval));
            var row = new StackLayout { Orientation = StackOrientation.Horizontal };
            XamarinHelpers.AddChildren(row, new View[] { grid, explainB });
            XamarinHelpers.AddChildren(this, new View[] { condition.conditionL, row });
        }
    }

    partial class SingleRQLQV
    {
        /// <summary>One drawn variant: its status box, title bar and a button that shows or hides the question.</summary>
        internal SingleRQLQV(SampledRQLVM vm, XamarinHelpers.DisplayAlert displayAlert)
        {
            this.RandomQuestionVM = vm;
            this.Disposables = new SimpleCD();
            var qv = new Views.Question.QuestionV(vm.QVM);
            this.Disposables.Add(qv);
            // Each variant's bar has no toggle and is never in test mode, so it shows a
            // percentage.
            var title = new TitleBar(false, vm.QVM.TitleBarTex, vm.Score, null, false, null) { HorizontalOptions = LayoutOptions.FillAndExpand };
            this.Disposables.Add(title);
            var progBoxCV = new ContentView { VerticalOptions = LayoutOptions.Center };
            // The status box is replaced in progBoxCV whenever the question's evaluation changes.
            this.Disposables.Add(XamarinHelpers.bindUi(new RQC.ProgressBoxUpdater(this, progBoxCV), vm.QVM.QEval));
            var toggleB = new StyledButton.Borderless { FontFamily = DevicePlatform.SymbolFont, FontSize = 22.0 * DevicePlatform.scaleFactor };
            XamarinHelpers.AddButtonClick(toggleB, new RQC.ToggleInvoker(this));
            // ToggleIconUpdater gets both the button and the question view, so each IsExpanded
            // change updates the icon and the question together.
            this.Disposables.Add(XamarinHelpers.bindUi(new RQC.ToggleIconUpdater(toggleB, qv), vm.IsExpanded));
            var header = new StackLayout { Orientation = StackOrientation.Horizontal };
            XamarinHelpers.AddChildren(header, new View[] { progBoxCV, title, toggleB });
            XamarinHelpers.AddChildren(this, new View[] { header, qv });
        }
    }

    public partial class RandomQuestionListV
    {
        /// <summary>
        /// A random question list: the progress towards its condition, the variants drawn so far
        /// (a new one appears when the view model draws it), what to do next and any error.
        /// </summary>
        internal RandomQuestionListV(RandomQuestionVM vm, XamarinHelpers.DisplayAlert displayAlert, bool inTest)
        {
            // The list view owns its view model and disposes it with the rest.
            this.disposables.Add(vm);
            // A list with no title is called "Random Question". The title is wrapped in \text{} so
            // it is typeset as text.
            string title = vm.RQL.Title != null ? vm.RQL.Title.Value : "Random Question";
            var titleBar = new TitleBar(false, @"\text{" + title + "}", Signal.Map(RQC.ScoreSelector.Instance, vm.RqlEval), null, inTest, null);
            this.disposables.Add(titleBar);
            this.titleBarV = titleBar;
            this.progressView = new RQLProgressV(vm);
            this.disposables.Add(this.progressView);
            var makeView = new RQC.SingleQuestionViewFactory(this, displayAlert);
            // Variants drawn before this view existed are added first. Later ones come through
            // QvmAdded and are appended by SingleQuestionAdder.
            foreach (var q in vm.QuestionVMs) this.stackLayout.Children.Add(makeView.Invoke(q));
            CommonExtensions.AddToObservable(vm.QvmAdded, new RQC.SingleQuestionAdder(this, displayAlert));
            // When the list runs out of new samples, AllSamplesUsedNotifier shows the error in
            // errorV.
            CommonExtensions.AddToObservable(vm.OutOfSamplesError, new RQC.AllSamplesUsedNotifier(this.errorV));
            this.todoV.getNewQ = new RQC.AddQuestionCommand(vm);
            this.disposables.Add(XamarinHelpers.bindUi(new RQC.TodoContentUpdater(this.todoV), vm.TodoStatus));
        }
    }
}
