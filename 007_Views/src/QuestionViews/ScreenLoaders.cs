/*
 * F# function objects that a screen hands to its view models and widgets. Loaders swap a
 * ContentView between a "Loading..." label and a results view as optional data arrives. A
 * navigator opens a member activity report page. Several small pieces attach and detach
 * DatePicker.DateSelected handlers built from curried F# callbacks. Each class keeps the objects
 * it acts on in fields, which must be set before Invoke runs, and each returns null, which is how
 * F# represents unit.
 */
using System;
using Microsoft.FSharp.Core;
using Xamarin.Forms;
using Questions;
using FSUtils;
using Model.Navigation;
using static ViewModel.Results;
using ViewModel.Members;
using Views.AssignmentResults;
using static Views.BasicViewsAndStyling.Labels;
using Views.Members;

namespace QuestionViews {
    internal static partial class ScreenLoaders {
        internal sealed partial class TestAssignmentLoader : FSharpFunc<FSharpOption<Tuple<TestAssignment, Test>>, Unit> {
            public AssignmentActiveV view;
            public ServerComm.ServerComm serverComm;
            public FSharpOption<ViewModel.FileLoaderSaver.FileLoaderSaver> fileSaverOpt;
            public ContentView contentView;

            /// <summary>
            /// F# encodes None as null, so a null argument means the assignment and test have not
            /// arrived yet, and the placeholder label is shown until a later call passes a value.
            /// </summary>
            public override Unit Invoke(FSharpOption<Tuple<TestAssignment, Test>> tatOpt) {
                if(tatOpt == null) {
                    contentView.Content = new StandardSized() { Text = "Loading..." };
                } else {
                    var t = tatOpt.Value.Item1;
                    var q = tatOpt.Value.Item2;
                    var trvm = ResultsViewType.NewTestAssignment(t,q);
                    var resultsV = new ResultsV(trvm, serverComm, fileSaverOpt);
                    // The results view is registered in the owning view's Subscriptions before it
                    // replaces the placeholder content.
                    view.Subscriptions.Add(resultsV);
                    contentView.Content = resultsV;
                }
                return null;
            }
        }

        internal sealed class TestQuestionSetLoader : FSharpFunc<FSharpOption<Test>, Unit> {
            public MemberQuestionSetActiveVM questionSetViewModel;
            public ServerComm.ServerComm serverComm;
            public FSharpOption<ViewModel.FileLoaderSaver.FileLoaderSaver> fileSaverOpt;
            public ContentView contentView;

            internal TestQuestionSetLoader(MemberQuestionSetActiveVM questionSetViewModel, ServerComm.ServerComm serverComm, FSharpOption<ViewModel.FileLoaderSaver.FileLoaderSaver> fileSaverOpt, ContentView contentView) {
                this.questionSetViewModel = questionSetViewModel;
                this.serverComm = serverComm;
                this.fileSaverOpt = fileSaverOpt;
                this.contentView = contentView;
            }

            /// <summary>
            /// This is the same None-as-null check as in the assignment loader. For a value, the
            /// results view is keyed by the question set view model's UserId together with the
            /// test, and unlike TestAssignmentLoader it is not added to any Subscriptions list.
            /// </summary>
            public override Unit Invoke(FSharpOption<Test> tOpt) {
                if(tOpt == null) {
                    contentView.Content = new StandardSized() {Text = "Loading..."};
                } else {
                    var t = tOpt.Value;
                    contentView.Content = new ResultsV(ResultsViewType.NewQuestionSet(questionSetViewModel.UserId,t), serverComm, fileSaverOpt);
                }
                return null;
            }
        }

        internal sealed partial class ActivityReportNavigator : FSharpFunc<Unit, Unit> {
            public TimedActivityReportRow row;
            public int userId;

            public override Unit Invoke(Unit unitVar) {
                // The page record is built from the userId field and the report held by the row,
                // so both fields must be set before this runs.
                ViewModel.Navigation.goToNewPage(NavPageRecord.NewMemberActivityReport(userId, row.timedActivityReport));
                return null;
            }
        }

        /// <summary>
        /// Pairs with DateSelectedUnsubscriber: both are bound to one picker, one adding a handler
        /// to its DateSelected event and the other removing it.
        /// </summary>
        internal sealed class DateSelectedSubscriber : FSharpFunc<EventHandler<DateChangedEventArgs>, Unit> {
            public DatePicker startDP;

            internal DateSelectedSubscriber(DatePicker startDP) {
                this.startDP = startDP;
            }

            public override Unit Invoke(EventHandler<DateChangedEventArgs> eventDelegate) {
                startDP.DateSelected += eventDelegate;
                return null;
            }
        }

        internal sealed class DateSelectedUnsubscriber : FSharpFunc<EventHandler<DateChangedEventArgs>, Unit> {
            public DatePicker startDP;

            internal DateSelectedUnsubscriber(DatePicker startDP) {
                this.startDP = startDP;
            }

            public override Unit Invoke(EventHandler<DateChangedEventArgs> eventDelegate) {
                // Removal only takes effect for the same delegate instance that was added. A new
                // delegate from DateChangedHandlerFactory wrapping the same callback targets a
                // different adapter object, so it compares unequal and the original handler stays
                // attached.
                startDP.DateSelected -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Bridges a curried F# callback of shape sender -&gt; args -&gt; unit to the two-argument
        /// .NET EventHandler shape.
        /// </summary>
        internal sealed class DateChangedHandlerAdapter {
            public FSharpFunc<object, FSharpFunc<DateChangedEventArgs, Unit>> callback;

            public DateChangedHandlerAdapter(FSharpFunc<object, FSharpFunc<DateChangedEventArgs, Unit>> callback) {
                this.callback = callback;
            }

            internal void Invoke(object sender, DateChangedEventArgs e) {
                // InvokeFast applies both arguments in one call instead of first building the
                // partially applied function for sender and then calling it with e.
                FSharpFunc<object, DateChangedEventArgs>.InvokeFast<Unit>(callback, sender, e);
            }
        }

        internal sealed class DateChangedHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<DateChangedEventArgs, Unit>>, EventHandler<DateChangedEventArgs>> {
            internal DateChangedHandlerFactory() {
            }

            /// <summary>
            /// Each call allocates a new adapter, so every returned delegate is distinct even when
            /// the callback is the same.
            /// </summary>
            public override EventHandler<DateChangedEventArgs> Invoke(FSharpFunc<object, FSharpFunc<DateChangedEventArgs, Unit>> callback) {
                return new EventHandler<DateChangedEventArgs>(new DateChangedHandlerAdapter(callback).Invoke);
            }

            /// <summary>
            /// The factory holds no state, so one shared instance serves every caller.
            /// </summary>
            internal static readonly DateChangedHandlerFactory Instance = new DateChangedHandlerFactory();
        }

        internal sealed class StartDateUpdater : FSharpFunc<DateChangedEventArgs, Unit> {
            public MemberActivityReportVM activityReportViewModel;

            internal StartDateUpdater(MemberActivityReportVM activityReportViewModel) {
                this.activityReportViewModel = activityReportViewModel;
            }

            public override Unit Invoke(DateChangedEventArgs d) {
                // The chosen date is moved forward one day before conversion to UTC, so picking
                // day D sets Start from day D+1 at the picker's time of day. That value is treated
                // as local time unless its DateTime kind is already UTC.
                activityReportViewModel.Start = Instant.FromUTCDateTime(d.NewDate.AddDays(1).ToUniversalTime());
                return null;
            }
        }

        internal sealed class TitleUsageUpdater : FSharpFunc<FSharpOption<string>, Unit> {
            public Header1 titleL;

            internal TitleUsageUpdater(Header1 titleL) {
                this.titleL = titleL;
            }

            public override Unit Invoke(FSharpOption<string> name) {
                // DefaultArg falls back when the option is None, so the label reads "Recent usage:
                // Loading..." until a name arrives, then e.g. "Recent usage: X" for Some "X".
                titleL.Text = "Recent usage: " + Operators.DefaultArg(name, "Loading...");
                return null;
            }
        }
    }
}
