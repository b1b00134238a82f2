/*
 * Lets C# code await F# asyncs, and builds the parts of the question set editor: an ordered list
 * of the set's questions with move and remove controls, a question bank popup that appends search
 * results to that list, and a popup that assigns the set to a class. The list view shares a
 * mutable array of search results with the editor. The array is bound through bindUi, so the rows
 * are rebuilt whenever it changes. Every user change goes through edit, which writes the new array
 * and then runs onEdit. The bank appends its results through that same edit and then calls the
 * view model's ReportChange. Each view collects its bindings, subscriptions and child view models
 * in a SimpleCD that its Dispose releases.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using Gjallarhorn;
using FSUtils;
using EduTypes;
using ViewModel.Search;
using ViewModel.TestCreator;
using Views.BasicViewsAndStyling;
using AC = QuestionViews.AssignmentClosures;

namespace Views.TestCreator
{
    /// <summary>
    /// Lets the question set editor await an F# async: it is started when awaited, and the code
    /// after the await goes on where the async ended, as after a let! (so awaiting switchToUiCtx
    /// goes on on the UI thread).
    /// </summary>
    internal static class FSharpAsyncAwaiting
    {
        /// <summary>
        /// C# finds this extension when it compiles an await on an FSharpAsync&lt;T&gt;. Each await
        /// gets a fresh awaiter, so the async is started once per await and never shared.
        /// </summary>
        internal static FSharpAsyncAwaiter<T> GetAwaiter<T>(this FSharpAsync<T> a) => new FSharpAsyncAwaiter<T>(a);
    }

    /// <summary>
    /// result and error are written by the async's continuations just before the compiler's
    /// continuation runs, and GetResult then reads them. An awaiter is therefore good for one await
    /// only.
    /// </summary>
    internal sealed class FSharpAsyncAwaiter<T> : INotifyCompletion
    {
        readonly FSharpAsync<T> a;
        T result;
        System.Runtime.ExceptionServices.ExceptionDispatchInfo error;

        internal FSharpAsyncAwaiter(FSharpAsync<T> a) { this.a = a; }

        /// <summary>
        /// Always false, so the compiler always calls OnCompleted, and the async is started there.
        /// If this were true, GetResult would run before anything had started and would return
        /// default(T).
        /// </summary>
        public bool IsCompleted => false;

        /// <summary>
        /// StartWithContinuations calls exactly one of the three callbacks, so continuation runs
        /// once, on whatever thread the async ended on, and no synchronization context is captured.
        /// The null is None for the optional cancellation token.
        /// </summary>
        public void OnCompleted(Action continuation) =>
            FSharpAsync.StartWithContinuations(a,
                FuncConvert.FromAction<T>(r => { result = r; continuation(); }),
                FuncConvert.FromAction<Exception>(e => { error = System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e); continuation(); }),
                FuncConvert.FromAction<OperationCanceledException>(e => { error = System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e); continuation(); }),
                null);

        public T GetResult()
        {
            // Rethrows a failure or a cancellation with its original stack trace. A success leaves
            // error null, so the stored result is returned.
            error?.Throw();
            return result;
        }
    }

    partial class TestCreator : IDisposable
    {
        /// <summary>
        /// Assigned after this(tcvm) has run, so code in that chained constructor sees this field
        /// and displayAlert as null.
        /// </summary>
        readonly ServerComm.ServerComm sc;
        readonly XamarinHelpers.DisplayAlert displayAlert;

        /// <summary>The question set editor for tcvm; sc deletes sets, displayAlert asks and reports.</summary>
        public TestCreator(TestCreatorVM tcvm, ServerComm.ServerComm sc, XamarinHelpers.DisplayAlert displayAlert) : this(tcvm)
        {
            this.sc = sc;
            this.displayAlert = displayAlert;
        }

        /// <summary>A click handler that runs f.</summary>
        static EventHandler fEvent(Action<Unit> f) => (sender, e) => f(null);

        void IDisposable.Dispose()
        {
            // contentDisp is an F# option. Its disposable is released only when one was set.
            if (contentDisp.IsSome) contentDisp.Item.Dispose();
        }
    }

    /// <summary>
    /// The questions of the set, in order: each with buttons that move it up or down and one that
    /// takes it out. The list follows the set as it changes.
    /// </summary>
    [Serializable]
    internal class TestQuestionsListV : IDisposable
    {
        /// <summary>
        /// Holds one row per question, or the single empty-list hint. The spacing is scaled by the
        /// device factor.
        /// </summary>
        internal StackLayout ContentStack = new StackLayout { Spacing = 2.0 * DevicePlatform.scaleFactor };
        /// <summary>
        /// Shared with the editor. This view both reads it, to draw rows, and writes it, through
        /// edit.
        /// </summary>
        internal IMutatable<ImmutableArray<SearchResult>> questionResults;
        /// <summary>
        /// Holds the UI binding, so disposing stops further rebuilds.
        /// </summary>
        internal SimpleCD disposables = new SimpleCD();
        /// <summary>Runs whenever the user changes the list here (the editor marks its edits unsaved).</summary>
        internal FSharpFunc<Unit, Unit> onEdit = FuncConvert.FromAction(() => { });

        internal TestQuestionsListV(IMutatable<ImmutableArray<SearchResult>> questionResults, string queryString)
        {
            this.questionResults = questionResults;
            // Binds rebuild to questionResults, so any change, made here or elsewhere, redraws the
            // whole list.
            this.disposables.Add(XamarinHelpers.bindUi(FuncConvert.FromAction<ImmutableArray<SearchResult>>(rebuild), questionResults));
        }

        /// <summary>
        /// Throws away all rows and recreates them from results. Row i shows "i+1. Title" in the
        /// result's accent colour, followed by up, down and remove controls. An empty array gets
        /// only an italic hint.
        /// </summary>
        void rebuild(ImmutableArray<SearchResult> results)
        {
            ContentStack.Children.Clear();
            if (results.IsEmpty)
            {
                ContentStack.Children.Add(new Labels.Italic { Text = "No questions yet: add some from the question bank." });
                return;
            }
            for (int i = 0; i < results.Length; i++)
            {
                // The loop variable of a for loop is one variable shared by every lambda created
                // in the loop. Without this copy, every button would act on results.Length.
                int index = i;
                SearchResult sr = results[i];
                var title = new Labels.StandardSized { Text = $"{i + 1}. {sr.Title}", HorizontalOptions = LayoutOptions.FillAndExpand,
                    TextColor = XamarinHelpers.ExtendXFColor.SearchResultAccentColor(sr) };
                // For three questions, the first row's up button and the third row's down button
                // are disabled.
                var upB = new StyledButton.Borderless { Text = "▲", IsEnabled = i > 0 };
                XamarinHelpers.AddButtonClick(upB, FuncConvert.FromAction(() => move(index, index - 1)));
                var downB = new StyledButton.Borderless { Text = "▼", IsEnabled = i < results.Length - 1 };
                XamarinHelpers.AddButtonClick(downB, FuncConvert.FromAction(() => move(index, index + 1)));
                var removeL = new AddRemoveLabel { Text = "\uF146" };
                // Removal reads questionResults.Value at tap time rather than the captured
                // results. The index still matches because each change rebuilds the rows with
                // fresh indices.
                XamarinHelpers.AddTapGesture(removeL, FuncConvert.FromAction(() => edit(questionResults.Value.RemoveAt(index))));
                var row = new StackLayout { Orientation = StackOrientation.Horizontal };
                XamarinHelpers.AddChildren(row, new View[] { title, upB, downB, removeL });
                ContentStack.Children.Add(row);
            }
        }

        void move(int from, int to)
        {
            var l = questionResults.Value;
            // Only the target is checked, because from is always a row index of the current list.
            // Example: [A,B,C] with move(2,1) removes C to get [A,B], then inserts it at 1 to get
            // [A,C,B].
            if (to < 0 || to >= l.Length) return;
            var item = l[from];
            edit(l.RemoveAt(from).Insert(to, item));
        }

        /// <summary>
        /// The value is written first, which triggers the rebuild, and onEdit runs after it. The
        /// editor is therefore told of an edit only once the list already holds it.
        /// </summary>
        internal void edit(ImmutableArray<SearchResult> newList)
        {
            questionResults.Value = newList;
            onEdit.Invoke(null);
        }

        void IDisposable.Dispose() => disposables.Dispose();
    }

    /// <summary>
    /// The question bank: a search over questions and random question lists whose results can be
    /// staged and, on Done, added to the end of the set.
    /// </summary>
    [Serializable]
    internal class QuestionBankV : ContentView, IDisposable
    {
        /// <summary>
        /// Owns the search view model, the filter and the results view, all of which are disposed
        /// with this popup.
        /// </summary>
        internal SimpleCD disposables = new SimpleCD();

        internal QuestionBankV(TestCreatorVM vm, TestQuestionsListV listV)
        {
            // searchVM is created here for this popup only, with the server connection from the
            // editor's view model.
            var searchVM = new SearchVM(FSharpOption<SearchFor>.Some(new SearchFor(true, true, false, false, false, false)), vm.serverComm);
            disposables.Add(searchVM);
            var searchE = new Entries.Standard { Placeholder = "Search questions", Text = searchVM.SearchString, HorizontalOptions = LayoutOptions.FillAndExpand };
            // Both the Completed event and the Search button push the entry's text into
            // SearchString. Typing alone never starts a search.
            searchE.Completed += (sender, e) => searchVM.SearchString = XamarinHelpers.GetEntryText(searchE);
            var searchB = new SizedButton.White { Text = "Search" };
            XamarinHelpers.AddButtonClick(searchB, FuncConvert.FromAction(() => searchVM.SearchString = XamarinHelpers.GetEntryText(searchE)));
            var filter = new Views.ContentSearch.CourseAndSyllabusFilterG(searchVM);
            disposables.Add(filter);
            // Appends the given results after the set's existing questions through listV.edit,
            // which also runs onEdit, and then reports the change to the view model.
            FSharpFunc<FSharpList<SearchResult>, Unit> add = FuncConvert.FromAction<FSharpList<SearchResult>>(srs =>
            {
                listV.edit(listV.questionResults.Value.AddRange(srs));
                vm.ReportChange();
            });
            // Selecting a result does nothing here. add is passed as the handler for results
            // chosen in this view.
            var results = new Views.SearchResults.SearchResultsView(searchVM.SearchResultsVM(ViewModel.SearchResultItem.DisplayedFrom.TestCreator),
                FuncConvert.FromAction<FSharpOption<SearchResult>>(_ => { }), false, false, FSharpOption<FSharpFunc<FSharpList<SearchResult>, Unit>>.Some(add));
            disposables.Add(results);
            var closeB = new SizedButton.Red { Text = "Done" };
            // Commit runs before the popup closes, so results staged in the view are handed on
            // while it still exists.
            XamarinHelpers.AddButtonClick(closeB, FuncConvert.FromAction(() => { results.Commit(); XamarinHelpers.PopUp.close(); }));
            var row = new StackLayout { Orientation = StackOrientation.Horizontal };
            XamarinHelpers.AddChildren(row, new View[] { searchE, searchB });
            // Padding is scaled by the device factor, as the list's spacing is.
            var stack = new StackLayout { Padding = new Thickness(15.0 * DevicePlatform.scaleFactor), BackgroundColor = Color.White };
            XamarinHelpers.AddChildren(stack, new View[] { new Labels.Header1 { Text = "Question Bank" }, row, filter, new ScrollView { Content = results, VerticalOptions = LayoutOptions.FillAndExpand }, closeB });
            this.Content = stack;
        }

        void IDisposable.Dispose() => disposables.Dispose();
    }

    /// <summary>
    /// Assigns the question set to a class: a picker of the user's classes (of all the
    /// institution's classes, for an admin who switches it on), the assignment settings, and Assign.
    /// </summary>
    [Serializable]
    internal class AssignQuestionSetToSelectableClassV : ContentView, IDisposable
    {
        /// <summary>
        /// Holds the bindings and the picker subscription, so Dispose detaches them all.
        /// </summary>
        internal SimpleCD disposables = new SimpleCD();

        internal AssignQuestionSetToSelectableClassV(TestCreatorVM vm, XamarinHelpers.DisplayAlert displayAlert)
        {
            var showAllLS = new LabelledSwitch("Show all classes in the institution", false);
            // The "show all" switch's visibility follows the IsAdmin signal.
            disposables.Add(XamarinHelpers.bindUi(new AC.LabelSwitchVisibility(showAllLS), ServerComm.ServerCommData.IsAdmin));
            // Pairs the institution's classes with the user's own into one signal, because map2
            // combines only two signals and the switch is the third input.
            var allAndMine = SignalModule.map2(
                FuncConvert.FromFunc<FSharpSet<Model.UsersAndInstitutions.Class>, FSharpSet<Model.UsersAndInstitutions.Class>, Tuple<FSharpSet<Model.UsersAndInstitutions.Class>, FSharpSet<Model.UsersAndInstitutions.Class>>>(Tuple.Create),
                ServerComm.ServerCommData.InstClassesSimple, ServerComm.ServerCommData.MyClassesInInst);
            // Recomputed whenever either class set or the switch changes. SelectedClassesFilter
            // picks the classes shown from those three values.
            ISignal<Model.UsersAndInstitutions.Class[]> classes = SignalModule.map2(
                FuncConvert.FromFunc<Tuple<FSharpSet<Model.UsersAndInstitutions.Class>, FSharpSet<Model.UsersAndInstitutions.Class>>, bool, Model.UsersAndInstitutions.Class[]>(
                    (am, showAll) => AC.SelectedClassesFilter.Instance.Invoke(am.Item1, am.Item2, showAll)),
                allAndMine, showAllLS.IsOnSignal);
            var picker = new Pickers.Standard { Title = "Class" };
            // The picker's items follow classes.
            disposables.Add(XamarinHelpers.bindUi(new AC.PickerItemsUpdate(picker), classes));
            // Starts hidden. The selection handler is given this view along with the picker,
            // classes and selected class.
            var dueSettingsV = new Views.Assignments.AssignmentSettingsV(null) { IsVisible = false };
            // Starts as None, because null is None for an F# option, until the picker selection
            // handler sets it.
            IMutatable<FSharpOption<Model.UsersAndInstitutions.Class>> selectedClassOpt = Mutable.create<FSharpOption<Model.UsersAndInstitutions.Class>>(null);
            // Attaches SelectedClassChanged to the picker through the add and remove handlers.
            // Keeping the subscription in disposables removes the handler on Dispose.
            disposables.Add(CommonExtensions.SubscribeToObservable(
                Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<EventHandler, EventArgs>(
                    new AC.PickerSubscribeHandler(picker), new AC.PickerUnsubscribeHandler(picker), AC.EventHandlerFactory2.Instance),
                new AC.SelectedClassChanged(dueSettingsV, selectedClassOpt, picker, classes)));
            var assignB = new SizedButton.Red { Text = "Assign" };
            // The Assign button's enabled state follows the selected class.
            disposables.Add(XamarinHelpers.bindUi(new AC.AssignButtonEnable(assignB), selectedClassOpt));
            // Assign runs asynchronously with the view model, the alert, the due settings and the
            // selected class.
            XamarinHelpers.AddButtonAsyncClick(assignB, new AC.AssignButtonHandler(vm, displayAlert, dueSettingsV, selectedClassOpt));
            var cancelB = PaddedPopupPage.PopupCancelB();
            XamarinHelpers.AddButtonClick(cancelB, AC.ClosePopupAction.Instance);
            // A standard popup with the body views in order and Cancel placed before Assign.
            this.Content = PaddedPopupPage.StandardPopup("Assign to class",
                ListModule.OfArray(new View[] { showAllLS, picker, dueSettingsV }),
                ListModule.OfArray(new Button[] { cancelB, assignB }));
        }

        void IDisposable.Dispose() => disposables.Dispose();
    }
}
