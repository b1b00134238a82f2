/*
 * Shows assignment results. ResultsV makes a ResultsVM from the view type and the server, then
 * binds its status signal to an error label and its StaticResultsVM signal to the results and
 * download slots. StaticResultsV turns a StaticResultsVM into a markbook: a fixed column of
 * student names beside a horizontally scrolling grid of question headers, score rows and averages,
 * plus a CSV saver when files can be saved. QuestionAttemptView and RandomQuestionAttemptsV show a
 * student's attempts at one item read-only, picking the inner view by the kind of attempts.
 */
using System;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Xamarin.Forms;
using FSUtils;
using Questions;
using Questions.Attempts;
using ViewModel;
using Views.BasicViewsAndStyling;
using RF = QuestionViews.ResultsFactory;

namespace Views.AssignmentResults
{
    /// <summary>
    /// The markbook of a test: a row a student with the score of each question (tap one to see
    /// the attempts), the overall score, the marks of each question above and the averages below.
    /// </summary>
    [Serializable]
    public class StaticResultsV : IDisposable
    {
        /// <summary>
        /// Dispose disposes cd; the constructor adds nothing to it.
        /// </summary>
        internal SimpleCD cd = new SimpleCD();
        /// <summary>The markbook itself.</summary>
        internal View markbook;
        /// <summary>The CSV download, when files can be saved.</summary>
        internal FSharpOption<CSVSaverV> csvSaverOpt;

        public StaticResultsV(Results.StaticResultsVM srvm, FSharpOption<ViewModel.FileLoaderSaver.FileLoaderSaver> fileSaverOpt)
        {
            // nItems questions give nItems + 1 columns in mainG; the last one, c = nItems, lies
            // beyond the questions.
            int nItems = srvm.Test.Items.Length;
            // Names get a grid of their own, outside the horizontal scroll view, so they stay
            // visible while the scores scroll; its row spacing equals mainG's so the rows can line
            // up.
            var namesG = new Grid { RowSpacing = 4.0 * DevicePlatform.scaleFactor };
            XamarinHelpers.AddColumnViews(namesG, 0, SeqModule.ToList(new RF.UserResultsSequence(srvm, null, 0, null)));
            var mainG = new Grid { RowSpacing = 4.0 * DevicePlatform.scaleFactor, ColumnSpacing = 12.0 * DevicePlatform.scaleFactor };
            // Row 0 of mainG holds the test items and row 1 the item views, so students start at
            // row 2.
            XamarinHelpers.AddRowViews(mainG, 0, SeqModule.ToList(new RF.TestItemViewSequence(srvm, null, 0, null)));
            XamarinHelpers.AddRowViews(mainG, 1, SeqModule.ToList(new RF.ItemViewSequence(srvm, null, 0, null)));
            // One score list per column, all starting empty. F# lists are immutable, so sharing
            // the one Empty instance is harmless; ResultsRowBuilder gets the array to fill as it
            // builds the student rows.
            var scores = Enumerable.Repeat(FSharpList<Score>.Empty, nItems + 1).ToArray();
            SeqModule.IterateIndexed(new RF.ResultsRowBuilder(nItems, mainG, scores), srvm.UserAttemptsAndVMs);
            // Students fill rows 2 to count + 1, so the averages go one row below: with 3
            // students, rows 2, 3 and 4, and averages in row 5.
            int averageRow = srvm.UserAttemptsAndVMs.Length + 2;
            // Each column's footer is built from the scores collected for that column; c runs to
            // nItems inclusive.
            for (int c = 0; c <= nItems; c++) mainG.Children.Add(RF.BuildPercentageHeader(scores[c]), c, averageRow);
            var row = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 12.0 * DevicePlatform.scaleFactor };
            XamarinHelpers.AddChildren(row, new View[] { namesG, new ScrollView { Orientation = ScrollOrientation.Horizontal, Content = mainG } });
            // The outer scroll view scrolls vertically, moving names and scores together.
            this.markbook = new ScrollView { Content = row };
            // Map gives None when there is no file saver, so no CSV download is offered.
            this.csvSaverOpt = OptionModule.Map(new RF.CsvSaverFactory(srvm), fileSaverOpt);
        }

        void IDisposable.Dispose() => cd.Dispose();
    }

    /// <summary>A button that saves the markbook as a CSV file, and the outcome.</summary>
    [Serializable]
    public class CSVSaverV : StackLayout
    {
        public CSVSaverV(Results.StaticResultsVM srvm, ViewModel.FileLoaderSaver.FileLoaderSaver fs)
        {
            // msgLbl starts hidden; SaveFilesThunk gets it to report the outcome of the save.
            var msgLbl = new XamarinHelpers.MsgLabel { IsVisible = false };
            var saveB = new SizedButton.White { Text = "Download CSV" };
            XamarinHelpers.AddButtonAsyncClick(saveB, new RF.SaveFilesThunk(srvm, fs, msgLbl));
            this.Orientation = StackOrientation.Horizontal;
            XamarinHelpers.AddChildren(this, new View[] { saveB, msgLbl });
        }
    }

    /// <summary>The results of a test assignment or of a student's question set, fetched from the server.</summary>
    [Serializable]
    public class ResultsV : StackLayout, IDisposable
    {
        internal SimpleCD cd = new SimpleCD();

        public ResultsV(Results.ResultsViewType rvt, ServerComm.ServerComm sc, FSharpOption<ViewModel.FileLoaderSaver.FileLoaderSaver> fileSaverOpt)
        {
            // The VM is held only through the bindings put in cd.
            var vm = new Results.ResultsVM(rvt, sc);
            var msgLbl = new XamarinHelpers.MsgLabel { IsVisible = false };
            cd.Add(XamarinHelpers.bindUi(new RF.ShowErrorOnFailure(msgLbl), vm.GetAssignmentStatus));
            var resultsCV = new ContentView { VerticalOptions = LayoutOptions.FillAndExpand };
            var downloadCV = new ContentView();
            // ShowResultsSelection fills resultsCV and downloadCV from each StaticResultsVM value
            // and also receives fileSaverOpt.
            cd.Add(XamarinHelpers.bindUi(new RF.ShowResultsSelection(fileSaverOpt, resultsCV, downloadCV), vm.StaticResultsVM));
            this.Padding = new Thickness(10.0 * DevicePlatform.scaleFactor);
            // resultsCV comes last and is FillAndExpand, so it takes the remaining height.
            XamarinHelpers.AddChildren(this, new View[] { new Labels.Header1 { Text = rvt.Title }, msgLbl, downloadCV, resultsCV });
        }

        void IDisposable.Dispose() => cd.Dispose();
    }

    public partial class QuestionAttemptView
    {
        /// <summary>
        /// A student's attempts at one item, read-only: the question with each part's answers and
        /// verdicts, or each variant drawn of a random list; close closes the popup.
        /// </summary>
        public QuestionAttemptView(TestItemAttempts tias, FSharpFunc<Unit, Unit> close, FSharpOption<int> qNum)
        {
            // compositeDisposable gathers the inner view built below, so closing this view can
            // dispose it.
            this.compositeDisposable = new SimpleCD();
            this.BackgroundColor = Color.White;
            this.Padding = new Thickness(15.0 * DevicePlatform.scaleFactor);
            var closeB = new SizedButton.White { Text = "Close", HorizontalOptions = LayoutOptions.End };
            XamarinHelpers.AddButtonClick(closeB, close);
            View body;
            // For a plain question, a QuestionVM in view-attempts mode is built around the item,
            // and qNum is passed through.
            if (tias is TestItemAttempts.QuestionAttempts qa)
            {
                var qvm = new ViewModel.Question.QuestionVM(ViewModel.Question.QuestionVMDU.NewViewAttempts(new ViewModel.Question.QuestionViewAttemptsVM(qa.Item)), qNum, null);
                var qv = new Views.Question.QuestionV(qvm);
                this.compositeDisposable.Add(qv);
                var stack = new StackLayout();
                // The title bar, built with false, goes above the question view.
                XamarinHelpers.AddChildren(stack, new View[] { qv.TitleBarView(false), qv });
                body = stack;
            }
            else if (tias is TestItemAttempts.RandomListAttempts ra)
            {
                // A random list shows RandomQuestionAttemptsV instead, also disposed through
                // compositeDisposable.
                var rv = new Views.RandomQuestion.RandomQuestionAttemptsV(ra.Item, qNum);
                this.compositeDisposable.Add(rv);
                body = rv;
            }
            else body = error(0);
            // Close stays outside the scroll view, so it remains reachable however long the body
            // is.
            XamarinHelpers.AddChildren(this, new View[] { closeB, new ScrollView { Content = body, VerticalOptions = LayoutOptions.FillAndExpand } });
        }
    }
}

namespace Views.RandomQuestion
{
    public partial class RandomQuestionAttemptsV
    {
        /// <summary>Each variant of a random list that a student drew, with its attempts.</summary>
        internal RandomQuestionAttemptsV(Questions.Attempts.RQLAttempts attempts, FSharpOption<int> qNumInQuestionSet)
        {
            this.Disposables = new SimpleCD();
            var stack = new StackLayout();
            var make = new QuestionViews.RandomQuestionClosures.AttemptViewFactory(this, qNumInQuestionSet);
            // One view per drawn variant, in QAs order; the factory gets the index and the
            // attempt. An empty QAs leaves an empty stack.
            for (int i = 0; i < attempts.QAs.Length; i++) stack.Children.Add(make.Invoke(i, attempts.QAs[i]));
            this.Content = stack;
        }
    }
}
