/*
 * Builds a question-set editor page with a title row, a scrolling list of the set's questions and
 * a row of action buttons, or, in test mode, a runnable preview of the set under a Return button.
 * The constructor stores the view model before calling Initialize, because Initialize wires every
 * button, closure and subscription and they all read that view model. A mutable mode value drives
 * the screen. Each mode change disposes the previous content's resources, builds new content on a
 * background task and then places it into contentView on the UI context. Save, Save As, Delete,
 * Assign and Question Bank act on the view model or open pop-ups, and the view model's observable
 * values set whether those buttons are enabled.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Gjallarhorn;
using FSUtils;
using Views.BasicViewsAndStyling;
using Views.Assignments;
using EduTypes;
using ViewModel;
using ViewModel.Test;
using ViewModel.TestCreator;
using Views.Test;
using static Views.XamarinHelpers;

namespace Views.TestCreator
{
    partial class TestCreator : Xamarin.Forms.ContentPage
    {
        /// <summary>
        /// Held for the page's lifetime; every handler and subscription built in Initialize reads
        /// it.
        /// </summary>
        readonly TestCreatorVM TestCreatorViewModel;
        /// <summary>
        /// Stays in the page layout permanently; only its Content is swapped when the mode changes.
        /// </summary>
        readonly Xamarin.Forms.ContentView contentView = new Xamarin.Forms.ContentView();
        /// <summary>
        /// Holds the disposables of the currently shown mode's content. It starts as ValueNone, so
        /// the first mode switch has nothing to dispose.
        /// </summary>
        FSharpValueOption<ConcurrentCD> contentDisp = new FSharpValueOption<ConcurrentCD>();
        /// <summary>
        /// Assigned once in Initialize and shared by Save and Save As to report their results.
        /// </summary>
        MsgLabel saveMsg;

        public Xamarin.Forms.ContentView ContentHost { get { return contentView; } }

        public TestCreator(TestCreatorVM tcvm)
        {
            this.Title = "Question Sets";
            this.TestCreatorViewModel = tcvm;
            Initialize();
        }

        void Initialize()
        {
            //Things to do with the title
            var titleL = new Xamarin.Forms.Label() { Text = TestCreatorViewModel.InitTest.Title, VerticalOptions = LayoutOptions.Center, VerticalTextAlignment = TextAlignment.Center, FontSize= 26 * DevicePlatform.scaleFactor };
            var titleC = new Xamarin.Forms.ContentView() { Content = titleL, VerticalOptions = LayoutOptions.Center, WidthRequest=200 * DevicePlatform.scaleFactor };
            // Hides the title while a test is being tried and puts back the same label instance on
            // return to selection mode.
            void setTitle(bool isW)
            {
                if (isW)
                    titleC.Content = titleL;
                else
                    titleC.Content = null;
            }
            // Built once and reused every time the selection layout is rebuilt.
            var titleRowS = new StackLayout() { Spacing=0, Orientation=StackOrientation.Horizontal, Children = {
                new TitleHomeButton(TestCreatorViewModel.goHome), titleC}};

            //Make sure view is covered
            var buttonBoxHRec = new HorizontalLine();
            //Button Box
            //Shared Buttons
            saveMsg = new MsgLabel();
            var assignB = new SizedButton.Red() { Text = "Assign to class", FontSize = 14 * DevicePlatform.scaleFactor };
            // Each click builds a fresh assignment view and passes it both as the option argument
            // and as the pop-up's content.
            void assignToClass(Unit _)
            {
                var c = new AssignQuestionSetToSelectableClassV(TestCreatorViewModel, displayAlert);
                PopUp.show(FSharpOption<IDisposable>.Some(c), new PaddedPopupPage(null) { Content = c });
            }
            assignB.Clicked += fEvent(assignToClass);
            //For Saving
            var saveB = new StyledButton.White() { Text = "Save", FontSize = 14 * DevicePlatform.scaleFactor };
            saveB.Clicked += fEvent(saveTest);
            // Task.Run moves the save off the UI thread, and the task is not awaited, so the click
            // handler returns at once.
            void saveTest(Unit _arg1) => Task.Run(save);
            async Task save()
            {
                var result = await TestCreatorViewModel.Save();
                await saveMsg.ShowAsync(result, null);
            }
            // Save is enabled only while the view model reports unsaved edits.
            TestCreatorViewModel.HasUnsavedEdits.Subscribe(e => saveB.IsEnabled = e);

            // Starts in SelectQs; assigning Value is the only way the page switches between
            // editing and trying a test.
            IMutatable<TestCreatorMode> mode = Mutable.create(TestCreatorMode.SelectQs);

            //RunTest can only operate if there are actually qs
            var runTestB = new StyledButton.White() { Text = "Run Test", FontSize = 14 * DevicePlatform.scaleFactor };
            runTestB.Clicked += enterTestMode;
            void enterTestMode(object sender, EventArgs args)
            {
                // Checks the questions again at click time, so an empty list never enters TryTest
                // even if the button's enabled state lags behind.
                var arg = TestCreatorViewModel.QuestionResults.Value;
                if(arg.Length > 0)
                    mode.Value = TestCreatorMode.TryTest;
            }
            TestCreatorViewModel.QuestionResults.Subscribe(qrs => runTestB.IsEnabled = qrs.Length > 0);//Run only with questions
            
            var questionBankB = new StyledButton.White() { Text = "Question Bank", FontSize = 14 * DevicePlatform.scaleFactor };

            //The list of questions
            var testQuestionsListV = new TestQuestionsListV(TestCreatorViewModel.QuestionResults, TestCreatorViewModel.QueryString);
            // Edits made inside the list are reported to the view model, which is how
            // HasUnsavedEdits can turn Save on.
            testQuestionsListV.onEdit = FuncConvert.FromAction(TestCreatorViewModel.ReportChange);
            void showQBank(Unit _)
            {
                // The bank view receives the same list view instance that the page shows.
                var c = new QuestionBankV(TestCreatorViewModel, testQuestionsListV);
                PopUp.show(FSharpOption<IDisposable>.Some(c), new PaddedPopupPage(null) { Content = c });
            }
            questionBankB.Clicked += fEvent(showQBank);

            //Delete and SaveAs 
            //Delete can only operate on saved user-defined tests
            var deleteB = new SizedButton.Red() { Text = "Delete", FontSize = 14 * DevicePlatform.scaleFactor };
            deleteB.Clicked += fEvent(deleteTest);
            void deleteTest(Unit _u)
            {
                // Read when the click happens, before any await.
                var tr = TestCreatorViewModel.InitTest.ToTestRecord;//NA if init is a def question set
                async Task deleteT()
                {
                    // Deletion is refused while edits are unsaved, and the user is told to save
                    // first.
                    if (TestCreatorViewModel.HasUnsavedEdits.Value)
                    {
                        displayAlert.simple.Invoke(Tuple.Create("Unsaved Edits", "Save any edits before deleting"));
                        return;
                    }
                    var _arg6 = await displayAlert.deleteCancel.Invoke(Tuple.Create("Confirm", "This will delete the user-defined question set. Are you sure?"));
                    if (_arg6)
                    {
                        //Go to threadpool so that UI doesn't hang
                        await FSharpAsync.SwitchToThreadPool();
                        //returns any error msg
                        var _arg8 = await sc.DeleteTest(tr);
                        // Returns to the UI context before showing an alert or popping the page.
                        await switchToUiCtx;
                        // On success the page is removed from navigation; on error the result's
                        // message is shown.
                        if (_arg8.IsError)
                            displayAlert.simple.Invoke(Tuple.Create("Delete error", _arg8.ErrorValue));
                        else
                            global::ViewModel.Navigation.popCurrentPage();
                    }
                }
                // The task is discarded, so the click handler does not wait for the confirmation
                // or the deletion.
                _ = deleteT();
            }
            //Only enabled for saved tests
            deleteB.IsEnabled = TestCreatorViewModel.QueryString != TestCreatorVM.defQueryString;
            var saveAsB = new StyledButton.White() { Text = "Save As", FontSize = 14 * DevicePlatform.scaleFactor };
            saveAsB.Clicked += fEvent(saveAs);
            void saveAs(Unit _)
            {
                // Suggests the current title with " copy" appended; for example, "Algebra" becomes
                // "Algebra copy".
                var tName = new Xamarin.Forms.Entry(){Text = TestCreatorViewModel.InitTest.Title +" copy", HorizontalOptions = LayoutOptions.FillAndExpand};
                void enter(Unit _arg8)
                {
                    // The text is read on the UI thread before the background task starts.
                    var title = tName.Text;
                    Task.Run(async () =>
                    {
                        var _arg3 = await TestCreatorViewModel.SaveAs(title);
                        // Back on the UI context before touching alerts, labels or the pop-up.
                        await switchToUiCtx;
                        if (_arg3.IsError)
                            displayAlert.simple.Invoke(Tuple.Create("Save error", _arg3.ErrorValue));
                        else
                        {
                            await saveMsg.ShowAsync(_arg3, null);
                            // Only on success is the shown title changed to the new name and the
                            // dialog closed; on error the dialog stays open for another try.
                            titleL.Text = title; PopUp.close();
                        }
                    });
                }
                var saveConfirmB = new SizedButton.Red() { Text = "Save" };
                saveConfirmB.Clicked += fEvent(enter);
                var cancelB = new StyledButton.White() { Text = "Cancel" };
                cancelB.Clicked += fEvent(a => PopUp.close());

                // A null option, which is None in F#, is passed because this dialog has no
                // disposable of its own.
                PopUp.show(null, new PaddedPopupPage(null) { Content =
                    new Xamarin.Forms.ContentView()
                    {
                        BackgroundColor = Color.White,
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center,
                        Padding = new Thickness(20),
                        Content = new Xamarin.Forms.StackLayout()
                        {
                            Children = {
                                new Labels.Header1() { Text = "Save as"},
                                new Labels.Standard() { Text = "This will save the question set as a copy with a new name."},
                                new StackLayout(){Orientation = StackOrientation.Horizontal, Children = {
                                    new Labels.Standard() {Text = "Title: "},
                                    tName
                            }},
                                new StackLayout(){Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.EndAndExpand,  Children = {
                                    cancelB,
                                    saveConfirmB}}
                        }}
                    }});
            }

            var bottomRow = new StackLayout() { Padding = new Thickness(5 * DevicePlatform.scaleFactor), Orientation = StackOrientation.Horizontal,
                Children = { new Labels.Standard() {Text="Warning: Doesn't save in real-time", Padding = new Thickness(0,0,0, 5 * DevicePlatform.scaleFactor) }, questionBankB, saveB, saveAsB, deleteB, assignB, runTestB }, HorizontalOptions = LayoutOptions.FillAndExpand };
            // The title is shown only in SelectQs mode.
            mode.Subscribe((TestCreatorMode m) => setTitle(m == TestCreatorMode.SelectQs));
            //Toggle changes the view through toggling the state
            Action<TestCreatorMode> showMode = (TestCreatorMode m) =>
            {
                //Dispose any views/disps
                if (contentDisp.IsSome)
                    contentDisp.Item.Dispose();
                // A fresh container for this mode's disposables. It is stored before the
                // background task starts, so a later switch can dispose it even if the task is
                // still running.
                var disp = new ConcurrentCD(null, null);
                contentDisp = FSharpValueOption<ConcurrentCD>.NewValueSome(disp);
                // Content is built off the UI thread, because TryTest must await the view model's
                // CurrentTest.
                Task.Run(async () =>
                {
                    FSharpOption<View> content = null;
                    switch (m)
                    {
                        case TestCreatorMode.SelectQs:
                            // Reuses the same title row, message label, list and bottom row
                            // instances on every rebuild instead of creating new ones.
                            content = FSharpOption<View>.Some(new StackLayout()
                            {
                                Children = { titleRowS, saveMsg,
                                new HorizontalLine(), new ScrollView(){Content = testQuestionsListV.ContentStack}, new HorizontalLine(), bottomRow},
                                Margin = new Thickness(5 * DevicePlatform.scaleFactor)});
                            break;
                        case TestCreatorMode.TryTest:
                            var _arg10 = await TestCreatorViewModel.CurrentTest();
                            // When no test can be built, the mode is set back to SelectQs, so the
                            // title shows again and Run Test can be pressed again.
                            if (_arg10.IsNone)
                            {
                                Log.Error("Error attempting to try the test");
                                await switchToUiCtx;
                                displayAlert.simple.Invoke(Tuple.Create("Attempt Error", "Unable to try the test"));
                                mode.Value = TestCreatorMode.SelectQs;
                            }
                            else
                            {
                                // Both the test view model and its view go into disp, so they are
                                // disposed on the next mode change.
                                var testVM = new TestVM(_arg10.Item, true, FSharpOption<int>.Some(0), sc, null, null);
                                disp.Add(testVM);
                                var testV = new TestControlV(testVM, Views.XamarinHelpers.DisplayAlert.None);
                                disp.Add(testV);
                                var back = new Xamarin.Forms.Button() { Text = "Return" };
                                // Return sets the mode back, which runs showMode again and
                                // disposes this test's resources.
                                back.Clicked += fEvent(m0 => mode.Value = TestCreatorMode.SelectQs);
                                back.FontSize = 18 * DevicePlatform.scaleFactor;
                                var testContent = new StackLayout() { Children = { back, testV }, Spacing = 0 };
                                content = FSharpOption<View>.Some(testContent);
                            }
                            break;
                    }
                    // Content is assigned on the UI context. When the test could not be built,
                    // content stays null and the host is left alone, because the mode reset has
                    // already started another rebuild.
                    await switchToUiCtx;
                    if (content != null)
                        ContentHost.Content = content.Value;
                });
            };
            // Every later mode change runs showMode.
            mode.Subscribe(showMode);
            // Subscribers hear only of changes: the starting mode's view is built here.
            showMode(mode.Value);
            // The page's own Content is set only here; afterwards only contentView's child
            // changes.
            Content = new StackLayout() { Children = { buttonBoxHRec, contentView }, Spacing = 0 };
        }
    }
}
