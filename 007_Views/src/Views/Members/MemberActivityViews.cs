/*
 * Builds two screens of a member's activity. MemberActivityV binds its title to the member's name
 * and a date picker to the report view model's start. It rebuilds a striped grid each time the
 * reports signal changes. None shows a loading text, an empty array shows a no-activity text, and
 * otherwise each report gets a row with a View button for that report. MemberTimedActivityReportV
 * shows one report's date, progress and score above a view of either the assignment or the
 * question set. Both screens keep their view models, bindings and child views in a SimpleCD.
 */
using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using Xamarin.Forms;
using FSUtils;
using ViewModel.Members;
using Views.BasicViewsAndStyling;
using SL = QuestionViews.ScreenLoaders;

namespace Views.Members
{
    public partial class MemberActivityV
    {
        /// <summary>
        /// A member's recent work since a chosen date: a row an activity with its date, kind, title,
        /// progress and score, and a button that opens its report.
        /// </summary>
        public MemberActivityV(int userId, ServerComm.ServerComm sc)
        {
            this.disposables = new SimpleCD();
            var vm = new MemberActivityReportVM(userId, sc);
            // The view model is disposed together with this screen.
            this.disposables.Add(vm);
            var titleL = new Labels.Header1();
            this.disposables.Add(XamarinHelpers.bindUi(new SL.TitleUsageUpdater(titleL), vm.UserName));
            // The start is converted to local time, and the picker shows the day before its local
            // date. For example, a start that falls on the 10th locally shows the 9th.
            var startDP = new DatePicker { Date = vm.Start.DT.ToLocalTime().Date.AddDays(-1) };
            // Each date change is passed to StartDateUpdater, which gives the picked date to the
            // view model. The subscription is disposed with the screen.
            this.disposables.Add(CommonExtensions.SubscribeToObservable(
                RuntimeHelpers.CreateEvent<EventHandler<DateChangedEventArgs>, DateChangedEventArgs>(
                    new SL.DateSelectedSubscriber(startDP), new SL.DateSelectedUnsubscriber(startDP), SL.DateChangedHandlerFactory.Instance),
                new SL.StartDateUpdater(vm)));
            var sinceRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            XamarinHelpers.AddChildren(sinceRow, new View[] { new Labels.StandardSized { Text = "Since" }, startDP });
            this.usersActivitySsg = new StripedGrid.ScrollingStripedGrid();
            this.disposables.Add(XamarinHelpers.bindUi(FuncConvert.FromAction<FSharpOption<ImmutableArray<Model.Activity.TimedActivityReport>>>(reports =>
            {
                // None, which is null here, means the reports have not arrived yet.
                if (reports == null) { this.usersActivitySsg.DisplayAltText("Loading..."); return; }
                if (reports.Value.IsEmpty) { this.usersActivitySsg.DisplayAltText("No activity in this period"); return; }
                // The column titles are set before any rows are filled in.
                setActivityTitle();
                for (int i = 0; i < reports.Value.Length; i++)
                {
                    var row = new TimedActivityReportRow { timedActivityReport = reports.Value[i], viewActivityB = new SizedButton.RoundedDark { Text = "View" } };
                    // Each button's navigator keeps its own row and the member's id.
                    XamarinHelpers.AddButtonClick(row.viewActivityB, new SL.ActivityReportNavigator(row, userId));
                    var icon = row.IconV;
                    this.disposables.Add(icon);
                    // Rows are set by index, six columns each: date, icon, title, progress, score
                    // and the View button.
                    this.usersActivitySsg.SetRow(i, ListModule.OfArray(new View[] { row.DateV, icon.view, row.TitleV, row.ProgressV, row.ScoreV, row.viewActivityB }));
                }
            }), vm.TimedActivityReports));
            this.Padding = new Thickness(10.0 * DevicePlatform.scaleFactor);
            XamarinHelpers.AddChildren(this, new View[] { titleL, sinceRow, this.usersActivitySsg });
        }
    }

    public partial class MemberTimedActivityReportV
    {
        /// <summary>One activity of a member: what it was, when, the progress and score reached, and its results.</summary>
        public MemberTimedActivityReportV(int userId, Model.Activity.TimedActivityReport tar, ServerComm.ServerComm sc,
            FSharpOption<ViewModel.FileLoaderSaver.FileLoaderSaver> fileSaverOpt)
        {
            this.Subscriptions = new SimpleCD();
            var grid = new Grid { ColumnSpacing = 15.0 * DevicePlatform.scaleFactor, RowSpacing = 5.0 * DevicePlatform.scaleFactor };
            XamarinHelpers.SetColumnDefinitions(grid, new[] { GridLength.Auto, GridLength.Star });
            XamarinHelpers.AddRowsOfViews(grid, new[] {
                new View[] { new Labels.StandardSizedBold { Text = "Date" }, new Labels.StandardSized { Text = tar.Time.LocalTimeString(null) } },
                new View[] { new Labels.StandardSizedBold { Text = "Progress" }, new Labels.StandardSized { Text = tar.ActivityProgress.PercentageStr } },
                new View[] { new Labels.StandardSizedBold { Text = "Score" }, new Labels.StandardSized { Text = tar.Score.PercentageStr } } });
            var stack = new StackLayout { Padding = new Thickness(10.0 * DevicePlatform.scaleFactor) };
            var report = tar.ActivityReport;
            // IsAssignmentActive decides which view is used. Both are StackLayouts, and the cast
            // below expects each of them to be IDisposable.
            StackLayout activityV = report.IsAssignmentActive
                ? new AssignmentActiveV(report.taId, sc, fileSaverOpt)
                : new QuestionSetActiveV(userId, report.testGuid, sc, fileSaverOpt);
            this.Subscriptions.Add((IDisposable)activityV);
            XamarinHelpers.AddChildren(stack, new View[] { new Labels.Header1 { Text = tar.Name }, grid, activityV });
            this.Content = stack;
        }
    }
}
