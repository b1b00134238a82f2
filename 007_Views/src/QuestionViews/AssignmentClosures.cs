/*
 * Holds the function objects behind several assignment screens: the form that assigns a question
 * set to a class, the assignment editor popup, the instructor's assignment and question-set grids,
 * and the student's current and past assignments. Most classes keep the views, services or results
 * they need in fields and do their work in Invoke or GenerateNext. Longer actions are chains of
 * small async steps: a Bind* object runs one computation and passes its result to the next
 * function object. In the assign, delete and save chains, Views.XamarinHelpers.switchToUiCtx is
 * awaited before the step that shows the final alert. The grid handlers show a loading text for
 * None, an empty-state text for an empty array, and otherwise a header plus one row per item.
 */
namespace QuestionViews {
    internal static partial class AssignmentClosures {
        /// <summary>
        /// Walks the F# list one cell at a time and compares with F# structural equality
        /// (GenericEqualityIntrinsic), returning at the first match. The empty list gives false.
        /// For 2 in [1; 2; 3], the first cell compares 1 and fails, the second compares 2 and
        /// returns true, and the third cell is never read.
        /// </summary>
        internal static bool Contains<T>(T value, Microsoft.FSharp.Collections.FSharpList<T> list) {
            // A cell whose TailOrNull is null is the empty-list terminator. The loop stops before
            // reading that cell's HeadOrDefault, which holds no element.
            while (list.TailOrNull != null) {
                if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<T>(value, list.HeadOrDefault)) {
                    return true;
                }
                // Moving to the tail reassigns only the local parameter, so the caller's list is
                // left as it was.
                list = list.TailOrNull;
            }
            return false;
        }
        internal sealed partial class SettingsViewSequence : Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<Xamarin.Forms.View> {
            /// <summary>
            /// The settings view whose typePicker, views and helperL are yielded. These members are
            /// read when each step runs, not when the sequence is created, so the output reflects
            /// their values at enumeration time.
            /// </summary>
            public Views.Assignments.AssignmentSettingsV @this;
            public Views.BasicViewsAndStyling.Labels.StandardSizedBold typeL;
            public System.Collections.Generic.IEnumerator<Xamarin.Forms.View> @enum;
            /// <summary>
            /// Position in the state machine: 0, or any value not listed, yields typeL; 1 yields
            /// typePicker; 2 to 4 walk the views; 5 ends after helperL; 6 is finished.
            /// </summary>
            public int State;
            /// <summary>
            /// The most recently yielded view, exposed through LastGenerated. It is cleared to null
            /// when the sequence ends or is closed.
            /// </summary>
            public Xamarin.Forms.View current;
            /// <summary>
            /// Produces one view per call and follows the GeneratedSequenceBase protocol: it
            /// returns 1 with the view in current, or 0 when done. If views holds A and B, the
            /// calls yield typeL, typePicker, A, B, helperL and then return 0. If views is empty,
            /// helperL comes straight after typePicker.
            /// </summary>
            public override int GenerateNext(ref System.Collections.Generic.IEnumerable<Xamarin.Forms.View> next) {
                switch (State) {
                case 1:
                    State = 2;
                    current = this.@this.typePicker;
                    return 1;
                case 2:
                case 3:
                case 4: {
                    // State 2 is the first entry into the views loop. States 3 and 4 resume it
                    // with the enumerator already open.
                    bool starting = State == 2;
                    if (starting) {
                        @enum = ((System.Collections.Generic.IEnumerable<Xamarin.Forms.View>)this.@this.views).GetEnumerator();
                        State = 3;
                    }
                    // MoveNext is tried only on first entry or after the previous call yielded an
                    // element (state 4). In any other case the loop is treated as finished and
                    // falls through to disposal.
                    if ((starting || State == 4) && @enum.MoveNext()) {
                        State = 4;
                        current = @enum.Current;
                        return 1;
                    }
                    // State becomes 6 before Dispose runs. If Dispose throws, Close then sees a
                    // finished machine and does not dispose the same enumerator again.
                    State = 6;
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<System.Collections.Generic.IEnumerator<Xamarin.Forms.View>>(@enum);
                    @enum = null;
                    // Leaving the loop yields helperL in the same call. State 5 makes the next
                    // call end the sequence.
                    State = 5;
                    current = this.@this.helperL;
                    return 1;
                }
                // Reached once helperL has been yielded. Moving to 6 makes every later call also
                // return 0.
                case 5:
                    State = 6;
                    current = null;
                    return 0;
                case 6:
                    current = null;
                    return 0;
                // The initial state 0 set by GetFreshEnumerator lands here and starts the sequence
                // with typeL.
                default:
                    State = 1;
                    current = typeL;
                    return 1;
                }
            }
            /// <summary>
            /// Runs when enumeration stops early. It disposes the views enumerator only if it is
            /// open (states 3 and 4) and drives State to 6. State is already 6 when Dispose runs,
            /// so the loop body runs once. An exception from Dispose is kept and rethrown after the
            /// loop.
            /// </summary>
            public override void Close() {
                System.Exception error = null;
                while (State != 6) {
                    try {
                        if (State == 3 || State == 4) {
                            State = 6;
                            Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<System.Collections.Generic.IEnumerator<Xamarin.Forms.View>>(@enum);
                        }
                        State = 6;
                        current = null;
                    } catch (System.Exception e) {
                        error = e;
                    }
                }
                if (error != null) {
                    throw error;
                }
            }
            /// <summary>
            /// True only while the views enumerator is open. This tells the base class that Close
            /// has something to release.
            /// </summary>
            public override bool CheckClose {
                get { return State == 3 || State == 4; }
            }
            public override Xamarin.Forms.View LastGenerated {
                get { return current; }
            }
            /// <summary>
            /// Each GetEnumerator call gets its own machine at state 0 with no open enumerator.
            /// Separate enumerations of the same sequence therefore do not share a position.
            /// </summary>
            public override System.Collections.Generic.IEnumerator<Xamarin.Forms.View> GetFreshEnumerator() {
                return new SettingsViewSequence(this.@this, typeL, null, 0, null);
            }
        }
        /// <summary>
        /// Adds a handler to one picker's SelectedIndexChanged. PickerUnsubscribe removes a
        /// delegate from the same event, so together they form the add and remove halves of one
        /// subscription.
        /// </summary>
        internal sealed class PickerSubscribe : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler, Microsoft.FSharp.Core.Unit> {
            public Views.BasicViewsAndStyling.Pickers.Standard eventTarget;
            internal PickerSubscribe(Views.BasicViewsAndStyling.Pickers.Standard eventTarget) {
                this.eventTarget = eventTarget;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler eventDelegate) {
                eventTarget.SelectedIndexChanged += eventDelegate;
                return null;
            }
        }
        /// <summary>
        /// Counterpart of PickerSubscribe. Removal takes effect only for a delegate equal to one
        /// that was added, so the same EventHandler instance has to be passed in both places.
        /// </summary>
        internal sealed class PickerUnsubscribe : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler, Microsoft.FSharp.Core.Unit> {
            public Views.BasicViewsAndStyling.Pickers.Standard eventTarget;
            internal PickerUnsubscribe(Views.BasicViewsAndStyling.Pickers.Standard eventTarget) {
                this.eventTarget = eventTarget;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler eventDelegate) {
                eventTarget.SelectedIndexChanged -= eventDelegate;
                return null;
            }
        }
        /// <summary>
        /// Adapts a curried F# function, which takes sender and then args, to the two-argument
        /// method shape that System.EventHandler needs.
        /// </summary>
        internal sealed class EventHandlerCallback {
            public Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback;
            public EventHandlerCallback(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback) {
                this.callback = callback;
            }
            internal void Invoke(object sender, System.EventArgs args) {
                // InvokeFast passes both arguments together. It calls a two-argument Invoke
                // directly when the function supports one, and otherwise applies sender and then
                // args.
                Microsoft.FSharp.Core.FSharpFunc<object, System.EventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(callback, sender, args);
            }
        }
        /// <summary>
        /// Turns an F# handler function into a System.EventHandler. Each call allocates a new
        /// EventHandlerCallback as the delegate target, so two calls with the same function give
        /// delegates that are not equal, and one cannot remove the other from an event.
        /// </summary>
        internal sealed class EventHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>>, System.EventHandler> {
            internal EventHandlerFactory() {
            }
            public override System.EventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback) {
                return new System.EventHandler(new EventHandlerCallback(callback).Invoke);
            }
            /// <summary>
            /// The factory holds no state, so a single shared instance serves every caller.
            /// </summary>
            internal static readonly EventHandlerFactory Instance = new EventHandlerFactory();
        }
        internal sealed partial class AssignmentRefreshOnEvent : Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit> {
            public Views.Assignments.AssignmentSettingsV @this;
            /// <summary>
            /// Event body that ignores the event arguments and recomputes visibility and helper
            /// text on the settings view through setVisibilityAndHelper.
            /// </summary>
            public override Microsoft.FSharp.Core.Unit Invoke(System.EventArgs args) {
                this.@this.setVisibilityAndHelper();
                return null;
            }
        }
        internal sealed partial class VisibilityRefreshOnBool : Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit> {
            public Views.Assignments.AssignmentSettingsV @this;
            /// <summary>
            /// Same refresh as AssignmentRefreshOnEvent, but driven by a bool-valued source. The
            /// bool is not read; each value that arrives triggers a full recompute.
            /// </summary>
            public override Microsoft.FSharp.Core.Unit Invoke(bool value) {
                this.@this.setVisibilityAndHelper();
                return null;
            }
        }
        /// <summary>
        /// Builds and shows a popup with an exam's start, end and length, followed by the
        /// assignment's helper text, top to bottom in that order.
        /// </summary>
        internal sealed class ExamInfoPopup : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> {
            public Questions.TestAssignment Assignment;
            public Questions.ExamSettings Exam;
            internal ExamInfoPopup(Questions.TestAssignment assignment, Questions.ExamSettings exam) {
                this.Assignment = assignment;
                this.Exam = exam;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unit) {
                Views.BasicViewsAndStyling.Labels.Header0 header = new Views.BasicViewsAndStyling.Labels.Header0();
                header.Text = "Exam";
                Views.BasicViewsAndStyling.Labels.StandardSized startL = new Views.BasicViewsAndStyling.Labels.StandardSized();
                // Start and end both go through LocalTimeString with the same null argument, so
                // the two lines use one time format.
                FSUtils.Instant time = Exam.StartTime;
                startL.Text = "Exam start: " + time.LocalTimeString(null);
                Views.BasicViewsAndStyling.Labels.StandardSized endL = new Views.BasicViewsAndStyling.Labels.StandardSized();
                time = Exam.EndTime;
                endL.Text = "Exam end: " + time.LocalTimeString(null);
                Views.BasicViewsAndStyling.Labels.StandardSized lengthL = new Views.BasicViewsAndStyling.Labels.StandardSized();
                System.TimeSpan length = Exam.ExamLength;
                // %h and %m take the hours and minutes components of the TimeSpan. One hour thirty
                // minutes renders as "1h 30m", and forty-five minutes as "0h 45m".
                lengthL.Text = "Exam length: " + string.Format("{0:%h}h {0:%m}m", length);
                Views.BasicViewsAndStyling.Labels.StandardSizedItalic helperL = new Views.BasicViewsAndStyling.Labels.StandardSizedItalic();
                helperL.Text = Assignment.AssignmentSettings.HelperText;
                // The order of the Cons chain sets the on-screen order: header, start, end,
                // length, helper text.
                Microsoft.FSharp.Collections.FSharpList<Xamarin.Forms.View> contents = Microsoft.FSharp.Collections.FSharpList<Xamarin.Forms.View>.Cons(header, Microsoft.FSharp.Collections.FSharpList<Xamarin.Forms.View>.Cons(startL, Microsoft.FSharp.Collections.FSharpList<Xamarin.Forms.View>.Cons(endL, Microsoft.FSharp.Collections.FSharpList<Xamarin.Forms.View>.Cons(lengthL, Microsoft.FSharp.Collections.FSharpList<Xamarin.Forms.View>.Cons(helperL, Microsoft.FSharp.Collections.FSharpList<Xamarin.Forms.View>.Empty)))));
                Views.BasicViewsAndStyling.PaddedPopupPage page = new Views.BasicViewsAndStyling.PaddedPopupPage(null);
                // The page's Content is replaced with the full-size layout built from the list
                // before the page is handed to PopUp.show.
                page.Content = Views.BasicViewsAndStyling.PaddedPopupPage.FullSizePopupWithContents(contents, true);
                Views.XamarinHelpers.PopUp.show(null, page);
                return null;
            }
        }
        /// <summary>
        /// Async body that ends immediately with unit; null is unit's runtime value. The assign
        /// button handler returns it when no class is selected, so such a click does nothing
        /// further.
        /// </summary>
        internal sealed class AsyncUnitDone : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
            internal AsyncUnitDone() {
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
                return ctxt.OnSuccess(null);
            }
            internal static readonly AsyncUnitDone Instance = new AsyncUnitDone();
        }
        /// <summary>
        /// Final step of the assign chain. It shows a simple alert with the captured title and
        /// message, then closes the current popup, for both outcomes.
        /// </summary>
        internal sealed class AlertAndClosePopup : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
            public Views.XamarinHelpers.DisplayAlert displayAlert;
            public string title;
            public string msg;
            internal AlertAndClosePopup(Views.XamarinHelpers.DisplayAlert displayAlert, string title, string msg) {
                this.displayAlert = displayAlert;
                this.title = title;
                this.msg = msg;
            }
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unit) {
                displayAlert.simple.Invoke(new System.Tuple<string, string>(title, msg));
                // Runs after the alert call returns, so the popup also closes when assignment
                // failed.
                Views.XamarinHelpers.PopUp.close();
                // Zero is an async that completes at once with unit, which ends the chain.
                return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }
        /// <summary>
        /// Runs Views.XamarinHelpers.switchToUiCtx first and only then the binder. The
        /// alert-and-close step therefore executes after that switch.
        /// </summary>
        internal sealed class SwitchToUiBind : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
            public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;
            internal SwitchToUiBind(Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder) {
                this.binder = binder;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, Views.XamarinHelpers.switchToUiCtx, binder);
            }
        }
        /// <summary>
        /// Maps the assignment outcome to an alert. An Error gives "Could not assign questions"
        /// with the error text; an Ok gives a fixed confirmation. Both are shown behind the context
        /// switch.
        /// </summary>
        internal sealed class AssignResultToAlert : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
            public Views.XamarinHelpers.DisplayAlert displayAlert;
            internal AssignResultToAlert(Views.XamarinHelpers.DisplayAlert displayAlert) {
                this.displayAlert = displayAlert;
            }
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string> result) {
                System.Tuple<string, string> message;
                // In FSharpResult, tag 1 is the Error case and tag 0 is the Ok case.
                if (result.Tag == 1) {
                    message = new System.Tuple<string, string>("Could not assign questions", result.ErrorValue);
                } else {
                    message = new System.Tuple<string, string>("Assigned", "Question set assigned.");
                }
                // Only the title and message are captured. The alert itself runs later, inside the
                // async built below.
                Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> showAlert = new AlertAndClosePopup(displayAlert, message.Item1, message.Item2);
                // This handler runs wherever the assign computation finished, so the alert is
                // deferred behind switchToUiCtx instead of being shown here.
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new SwitchToUiBind(showAlert));
            }
        }
        /// <summary>
        /// Async body that runs the assign computation and passes its Result to
        /// AssignResultToAlert, which decides the alert text.
        /// </summary>
        internal sealed class BindAssignResult : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
            public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>> computation;
            public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;
            internal BindAssignResult(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>> computation, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder) {
                this.computation = computation;
                this.binder = binder;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>>(ctxt, computation, binder);
            }
        }
        /// <summary>
        /// Shown when the form's settings fail validation, under the title "Check assignment
        /// settings". Unlike AlertAndClosePopup, it does not close the popup.
        /// </summary>
        internal sealed class CheckSettingsAlert : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
            public Views.XamarinHelpers.DisplayAlert displayAlert;
            public string Message;
            internal CheckSettingsAlert(Views.XamarinHelpers.DisplayAlert displayAlert, string message) {
                this.displayAlert = displayAlert;
                this.Message = message;
            }
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unit) {
                displayAlert.simple.Invoke(new System.Tuple<string, string>("Check assignment settings", Message));
                return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }
        /// <summary>
        /// Same shape as SwitchToUiBind: it awaits switchToUiCtx and then runs the settings-error
        /// alert.
        /// </summary>
        internal sealed class SwitchToUiAlertBind : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
            public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;
            internal SwitchToUiAlertBind(Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder) {
                this.binder = binder;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, Views.XamarinHelpers.switchToUiCtx, binder);
            }
        }
        /// <summary>
        /// Body of the assign action once it starts. With valid settings it assigns the question
        /// set to the selected class and reports the result. With invalid settings it only reports
        /// the validation message, and nothing is sent.
        /// </summary>
        internal sealed class AssignQuestionSetAsync : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
            public ViewModel.TestCreator.TestCreatorVM TestCreator;
            public Views.XamarinHelpers.DisplayAlert displayAlert;
            /// <summary>
            /// Validation result taken when the button was pressed. Ok carries the settings to
            /// send; Error carries the message to show.
            /// </summary>
            public Microsoft.FSharp.Core.FSharpResult<Questions.AssignmentSettings, string> settings;
            public Model.UsersAndInstitutions.Class SelectedClass;
            internal AssignQuestionSetAsync(ViewModel.TestCreator.TestCreatorVM testCreator, Views.XamarinHelpers.DisplayAlert displayAlert, Microsoft.FSharp.Core.FSharpResult<Questions.AssignmentSettings, string> settings, Model.UsersAndInstitutions.Class selectedClass) {
                this.TestCreator = testCreator;
                this.displayAlert = displayAlert;
                this.settings = settings;
                this.SelectedClass = selectedClass;
            }
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unit) {
                if (settings.Tag == 0) {
                    // Only the selected class's Id goes to AssignQuestionSet, together with the
                    // validated settings.
                    Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>> assign = TestCreator.AssignQuestionSet(settings.ResultValue, SelectedClass.Id);
                    Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> onResult = new AssignResultToAlert(displayAlert);
                    return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new BindAssignResult(assign, onResult));
                }
                // Error path: the validation text fills a "Check assignment settings" alert, which
                // is shown after switchToUiCtx.
                Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> showError = new CheckSettingsAlert(displayAlert, settings.ErrorValue);
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new SwitchToUiAlertBind(showError));
            }
        }
        /// <summary>
        /// Click handler for the assign button. It reads the form's settings and the selected class
        /// when the click happens, then returns a delayed async that performs the assignment.
        /// </summary>
        internal sealed class AssignButtonHandler : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
            public ViewModel.TestCreator.TestCreatorVM TestCreator;
            public Views.XamarinHelpers.DisplayAlert displayAlert;
            public Views.Assignments.AssignmentSettingsV dueSettingsV;
            public Gjallarhorn.IMutatable<Microsoft.FSharp.Core.FSharpOption<Model.UsersAndInstitutions.Class>> selectedClassOpt;
            internal AssignButtonHandler(ViewModel.TestCreator.TestCreatorVM testCreator, Views.XamarinHelpers.DisplayAlert displayAlert, Views.Assignments.AssignmentSettingsV dueSettingsV, Gjallarhorn.IMutatable<Microsoft.FSharp.Core.FSharpOption<Model.UsersAndInstitutions.Class>> selectedClassOpt) {
                this.TestCreator = testCreator;
                this.displayAlert = displayAlert;
                this.dueSettingsV = dueSettingsV;
                this.selectedClassOpt = selectedClassOpt;
            }
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unit) {
                // TryGetSettings runs before the class check, so the form is validated on every
                // click, including clicks that are then ignored for lack of a class.
                Microsoft.FSharp.Core.FSharpResult<Questions.AssignmentSettings, string> settings = dueSettingsV.TryGetSettings();
                Microsoft.FSharp.Core.FSharpOption<Model.UsersAndInstitutions.Class> classOpt = selectedClassOpt.Value;
                // FSharpOption represents None as null. With no class selected, the handler logs
                // and returns an async that finishes at once. AssignButtonEnable keys the button's
                // IsEnabled to this same kind of option.
                if (classOpt == null) {
                    Log.Error("Button should be disabled");
                    return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(AsyncUnitDone.Instance);
                }
                Model.UsersAndInstitutions.Class selectedClass = classOpt.Value;
                // Delay defers building the assign computation until the returned async is
                // started. The settings and class it will use are already fixed at this point.
                return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(new AssignQuestionSetAsync(TestCreator, displayAlert, settings, selectedClass));
            }
        }
        /// <summary>
        /// Stateless action that closes the current popup. Every caller reuses the shared Instance.
        /// </summary>
        internal sealed class ClosePopupAction : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> {
            internal ClosePopupAction() {
            }
            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unit) {
                Views.XamarinHelpers.PopUp.close();
                return null;
            }
            internal static readonly ClosePopupAction Instance = new ClosePopupAction();
        }
        /// <summary>
        /// Chooses which classes the picker lists: every class when showAll is true, otherwise only
        /// myClasses.
        /// </summary>
        internal sealed class SelectedClassesFilter : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Microsoft.FSharp.Collections.FSharpSet<Model.UsersAndInstitutions.Class>, Microsoft.FSharp.Collections.FSharpSet<Model.UsersAndInstitutions.Class>, bool, Model.UsersAndInstitutions.Class[]> {
            internal SelectedClassesFilter() {
            }
            public override Model.UsersAndInstitutions.Class[] Invoke(Microsoft.FSharp.Collections.FSharpSet<Model.UsersAndInstitutions.Class> classes, Microsoft.FSharp.Collections.FSharpSet<Model.UsersAndInstitutions.Class> myClasses, bool showAll) {
                Microsoft.FSharp.Collections.FSharpSet<Model.UsersAndInstitutions.Class> shown;
                if (showAll) {
                    shown = classes;
                } else {
                    shown = myClasses;
                }
                // Set.toArray returns elements in the set's ascending order. Equal sets therefore
                // produce the same array order, and so the same picker indices.
                return Microsoft.FSharp.Collections.SetModule.ToArray<Model.UsersAndInstitutions.Class>(shown);
            }
            internal static readonly SelectedClassesFilter Instance = new SelectedClassesFilter();
        }
        /// <summary>
        /// Shows or hides a labelled switch. Hiding it also turns the toggle off, so a hidden
        /// switch never stays on.
        /// </summary>
        internal sealed class LabelSwitchVisibility : Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit> {
            public Views.BasicViewsAndStyling.LabelledSwitch Switch;
            internal LabelSwitchVisibility(Views.BasicViewsAndStyling.LabelledSwitch labelledSwitch) {
                this.Switch = labelledSwitch;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(bool visible) {
                Switch.IsVisible = visible;
                // Showing leaves the toggle where it was; only hiding forces it off.
                if (visible) {
                    return null;
                }
                Switch.ToggleSwitch.IsToggled = false;
                return null;
            }
        }
        /// <summary>
        /// Enables the assign button exactly when a class is selected (Some) and disables it for
        /// None, which is null.
        /// </summary>
        internal sealed class AssignButtonEnable : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpOption<Model.UsersAndInstitutions.Class>, Microsoft.FSharp.Core.Unit> {
            public Views.BasicViewsAndStyling.SizedButton.Red assignB;
            internal AssignButtonEnable(Views.BasicViewsAndStyling.SizedButton.Red assignB) {
                this.assignB = assignB;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.FSharpOption<Model.UsersAndInstitutions.Class> cOpt) {
                assignB.IsEnabled = cOpt != null;
                return null;
            }
        }
        /// <summary>
        /// Loads class names into the picker in array order, so picker index i names cs[i].
        /// SelectedClassChanged depends on this when it indexes the classes array with the picker's
        /// index.
        /// </summary>
        internal sealed class PickerItemsUpdate : Microsoft.FSharp.Core.FSharpFunc<Model.UsersAndInstitutions.Class[], Microsoft.FSharp.Core.Unit> {
            public Views.BasicViewsAndStyling.Pickers.Standard Picker;
            internal PickerItemsUpdate(Views.BasicViewsAndStyling.Pickers.Standard picker) {
                this.Picker = picker;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(Model.UsersAndInstitutions.Class[] cs) {
                // A null array throws ArgumentNullException naming "array". An empty array gives a
                // picker with no items.
                if (cs == null) {
                    throw new System.ArgumentNullException("array");
                }
                string[] names = new string[cs.Length];
                for (int i = 0; i < names.Length; i++) {
                    names[i] = cs[i].Name;
                }
                // ItemsSource receives a new names array on each update, not an edit of the
                // previous list.
                Picker.ItemsSource = names;
                // The selection is cleared because an index kept from the previous list could
                // point at a different class in the new one.
                Picker.SelectedIndex = -1;
                return null;
            }
        }
        /// <summary>
        /// Same add and remove pair as PickerSubscribe and PickerUnsubscribe, with its own picker
        /// field. Removal needs the same delegate instance that was added.
        /// </summary>
        internal sealed class PickerSubscribeHandler : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler, Microsoft.FSharp.Core.Unit> {
            public Views.BasicViewsAndStyling.Pickers.Standard Picker;
            internal PickerSubscribeHandler(Views.BasicViewsAndStyling.Pickers.Standard picker) {
                this.Picker = picker;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler eventDelegate) {
                Picker.SelectedIndexChanged += eventDelegate;
                return null;
            }
        }
        /// <summary>
        /// Removes a delegate from the picker's SelectedIndexChanged. It has an effect only for a
        /// delegate equal to one added through PickerSubscribeHandler or elsewhere.
        /// </summary>
        internal sealed class PickerUnsubscribeHandler : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler, Microsoft.FSharp.Core.Unit> {
            public Views.BasicViewsAndStyling.Pickers.Standard Picker;
            internal PickerUnsubscribeHandler(Views.BasicViewsAndStyling.Pickers.Standard picker) {
                this.Picker = picker;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler eventDelegate) {
                Picker.SelectedIndexChanged -= eventDelegate;
                return null;
            }
        }
        /// <summary>
        /// Same adapter as EventHandlerCallback: it exposes a curried sender-then-args F# function
        /// as a method that matches System.EventHandler.
        /// </summary>
        internal sealed class EventHandlerWrapper {
            public Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback;
            public EventHandlerWrapper(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback) {
                this.callback = callback;
            }
            internal void Invoke(object sender, System.EventArgs args) {
                Microsoft.FSharp.Core.FSharpFunc<object, System.EventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(callback, sender, args);
            }
        }
        /// <summary>
        /// Same conversion as EventHandlerFactory. Each call wraps the function in a new
        /// EventHandlerWrapper, so repeated calls yield delegates that do not compare equal.
        /// </summary>
        internal sealed class EventHandlerFactory2 : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>>, System.EventHandler> {
            internal EventHandlerFactory2() {
            }
            public override System.EventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<object, Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit>> callback) {
                return new System.EventHandler(new EventHandlerWrapper(callback).Invoke);
            }
            internal static readonly EventHandlerFactory2 Instance = new EventHandlerFactory2();
        }
        /// <summary>
        /// Handles a picker selection change. It stores the chosen class as Some, or None when
        /// nothing is selected, and shows the assignment settings view only while a class is
        /// chosen.
        /// </summary>
        internal sealed class SelectedClassChanged : Microsoft.FSharp.Core.FSharpFunc<System.EventArgs, Microsoft.FSharp.Core.Unit> {
            public Views.Assignments.AssignmentSettingsV dueSettingsV;
            public Gjallarhorn.IMutatable<Microsoft.FSharp.Core.FSharpOption<Model.UsersAndInstitutions.Class>> selectedClassOpt;
            public Views.BasicViewsAndStyling.Pickers.Standard Picker;
            public Gjallarhorn.ISignal<Model.UsersAndInstitutions.Class[]> classes;
            internal SelectedClassChanged(Views.Assignments.AssignmentSettingsV dueSettingsV, Gjallarhorn.IMutatable<Microsoft.FSharp.Core.FSharpOption<Model.UsersAndInstitutions.Class>> selectedClassOpt, Views.BasicViewsAndStyling.Pickers.Standard picker, Gjallarhorn.ISignal<Model.UsersAndInstitutions.Class[]> classes) {
                this.dueSettingsV = dueSettingsV;
                this.selectedClassOpt = selectedClassOpt;
                this.Picker = picker;
                this.classes = classes;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(System.EventArgs args) {
                // SelectedIndex is -1 when no item is selected, for example right after
                // PickerItemsUpdate resets it.
                int index = Picker.SelectedIndex;
                Microsoft.FSharp.Core.FSharpOption<Model.UsersAndInstitutions.Class> selected;
                if (index >= 0) {
                    // The index goes straight into classes.Value, so the picker's items must have
                    // been built from that same array in the same order. Index 2 picks the third
                    // class.
                    selected = Microsoft.FSharp.Core.FSharpOption<Model.UsersAndInstitutions.Class>.Some(classes.Value[index]);
                } else {
                    selected = null;
                }
                // The selection is stored first and visibility is set after. Both use the same
                // non-negative index test, so the form is visible exactly when a class is stored.
                selectedClassOpt.Value = selected;
                dueSettingsV.IsVisible = Picker.SelectedIndex >= 0;
                return null;
            }
        }
        internal sealed partial class DeleteTaAction : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> {
            public Views.Assignments.AssignmentEditor @this;
            /// <summary>
            /// Forwards a tap to the editor's deleteTa and ignores the unit argument.
            /// </summary>
            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unit) {
                this.@this.deleteTa();
                return null;
            }
        }
        internal sealed partial class SaveAction : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> {
            public Views.Assignments.AssignmentEditor @this;
            /// <summary>
            /// Forwards a tap to the editor's save and ignores the unit argument.
            /// </summary>
            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unit) {
                this.@this.save();
                return null;
            }
        }
        /// <summary>
        /// Same as ClosePopupAction: a separate stateless shared instance that closes the current
        /// popup.
        /// </summary>
        internal sealed class ClosePopupAction2 : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> {
            internal ClosePopupAction2() {
            }
            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unit) {
                Views.XamarinHelpers.PopUp.close();
                return null;
            }
            internal static readonly ClosePopupAction2 Instance = new ClosePopupAction2();
        }
        internal sealed partial class DeleteResultHandler : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
            public Views.Assignments.AssignmentEditor @this;
            public Microsoft.FSharp.Core.FSharpResult<string, string> deleteResult;
            /// <summary>
            /// Last step of the delete chain, run after switchToUiCtx. An Error shows its text
            /// under "Error" and leaves the popup open. An Ok shows "Assignment deleted.", closes
            /// the popup and refreshes the assignments list through the editor's callback.
            /// </summary>
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unit) {
                if (deleteResult.Tag == 1) {
                    this.@this.displayAlert.simple.Invoke(new System.Tuple<string, string>("Error", deleteResult.ErrorValue));
                    return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                this.@this.displayAlert.simple.Invoke(new System.Tuple<string, string>("Success", "Assignment deleted."));
                // The popup is closed after the success alert call and before the list refresh
                // runs.
                Views.XamarinHelpers.PopUp.close();
                this.@this.updateAssignmentsList.Invoke(null);
                return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }
        /// <summary>
        /// Awaits switchToUiCtx and then runs DeleteResultHandler, so the delete outcome is handled
        /// only after that switch.
        /// </summary>
        internal sealed class SwitchToUiBind2 : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
            public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;
            internal SwitchToUiBind2(Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder) {
                this.binder = binder;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, Views.XamarinHelpers.switchToUiCtx, binder);
            }
        }
        internal sealed partial class DeleteResultAsync : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpResult<string, string>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
            public Views.Assignments.AssignmentEditor @this;
            /// <summary>
            /// Receives the delete outcome and wraps a DeleteResultHandler that holds that result
            /// behind the context switch.
            /// </summary>
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.FSharpResult<string, string> result) {
                Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> handler = new DeleteResultHandler(this.@this, result);
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new SwitchToUiBind2(handler));
            }
        }
        /// <summary>
        /// Async body that runs ViewModel.Delete's computation and passes its Result to
        /// DeleteResultAsync.
        /// </summary>
        internal sealed class BindDeleteResult : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
            public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>> computation;
            public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpResult<string, string>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;
            internal BindDeleteResult(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>> computation, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpResult<string, string>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder) {
                this.computation = computation;
                this.binder = binder;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.FSharpResult<string, string>>(ctxt, computation, binder);
            }
        }
        internal sealed partial class ConfirmDeleteAsync : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
            public Views.Assignments.AssignmentEditor @this;
            public bool confirmed;
            /// <summary>
            /// Runs after the thread-pool switch. When the dialog answered true, it starts
            /// ViewModel.Delete and chains the handling of its result. When the answer was false,
            /// it ends at once with no delete and no alert.
            /// </summary>
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unit) {
                if (confirmed) {
                    Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>> delete = this.@this.ViewModel.Delete();
                    Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpResult<string, string>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> onResult = new DeleteResultAsync(this.@this);
                    return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new BindDeleteResult(delete, onResult));
                }
                return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }
        /// <summary>
        /// Async body that runs the thread-pool switch and then continues with ConfirmDeleteAsync.
        /// </summary>
        internal sealed class BindConfirm : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
            public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
            public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;
            internal BindConfirm(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder) {
                this.computation = computation;
                this.binder = binder;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, computation, binder);
            }
        }
        internal sealed partial class ConfirmThenSwitch : Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
            public Views.Assignments.AssignmentEditor @this;
            /// <summary>
            /// Takes the dialog's answer and moves the rest of the delete chain onto the thread
            /// pool with Async.SwitchToThreadPool before deciding whether to delete. The later
            /// switchToUiCtx step comes before the result alert.
            /// </summary>
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(bool confirmed) {
                Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> toThreadPool = Microsoft.FSharp.Control.FSharpAsync.SwitchToThreadPool();
                Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> next = new ConfirmDeleteAsync(this.@this, confirmed);
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new BindConfirm(toThreadPool, next));
            }
        }
        /// <summary>
        /// Async body that runs the confirmation dialog's Async&lt;bool&gt; and passes the answer
        /// to ConfirmThenSwitch.
        /// </summary>
        internal sealed class BindConfirmBool : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
            public Microsoft.FSharp.Control.FSharpAsync<bool> computation;
            public Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;
            internal BindConfirmBool(Microsoft.FSharp.Control.FSharpAsync<bool> computation, Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder) {
                this.computation = computation;
                this.binder = binder;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, bool>(ctxt, computation, binder);
            }
        }
        internal sealed partial class ConfirmDeletePrompt : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
            public Views.Assignments.AssignmentEditor @this;
            /// <summary>
            /// Start of the delete chain. A delete/cancel dialog asks for confirmation, and then
            /// ConfirmThenSwitch, ConfirmDeleteAsync, ViewModel.Delete, DeleteResultAsync and
            /// DeleteResultHandler run in that order.
            /// </summary>
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unit) {
                Microsoft.FSharp.Control.FSharpAsync<bool> confirm = this.@this.displayAlert.deleteCancel.Invoke(new System.Tuple<string, string>("Confirm", "This will delete the assignment from the class. Are you sure?"));
                Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> next = new ConfirmThenSwitch(this.@this);
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new BindConfirmBool(confirm, next));
            }
        }
        /// <summary>
        /// Completes at once with unit. It is the tail used after the save chain shows a message.
        /// </summary>
        internal sealed class ReturnUnitAsync : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
            internal ReturnUnitAsync() {
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
                return ctxt.OnSuccess(null);
            }
            internal static readonly ReturnUnitAsync Instance = new ReturnUnitAsync();
        }
        /// <summary>
        /// Returns a fresh immediate-unit async for any unit argument. This gives Bind a binder
        /// whose only job is to end the chain.
        /// </summary>
        internal sealed class ReturnUnitAsyncFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
            internal ReturnUnitAsyncFactory() {
            }
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unit) {
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(ReturnUnitAsync.Instance);
            }
            internal static readonly ReturnUnitAsyncFactory Instance = new ReturnUnitAsyncFactory();
        }
        /// <summary>
        /// Async body that runs a message display and then ReturnUnitAsyncFactory. The save-failure
        /// path therefore ends with unit once the message computation finishes.
        /// </summary>
        internal sealed class BindUnit : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
            public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
            public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;
            internal BindUnit(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder) {
                this.computation = computation;
                this.binder = binder;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, computation, binder);
            }
        }
        internal sealed partial class SavedNotice : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
            public Views.Assignments.AssignmentEditor @this;
            public string Message;
            /// <summary>
            /// Success step of the save chain, run after switchToUiCtx. It closes the editor popup,
            /// shows the save message under "Saved" and refreshes the assignments list, in that
            /// order.
            /// </summary>
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unit) {
                Views.XamarinHelpers.PopUp.close();
                this.@this.displayAlert.simple.Invoke(new System.Tuple<string, string>("Saved", Message));
                this.@this.updateAssignmentsList.Invoke(null);
                return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }
        /// <summary>
        /// Awaits switchToUiCtx and then runs SavedNotice, so the popup is closed and the list
        /// refreshed only after that switch.
        /// </summary>
        internal sealed class SwitchToUiBind3 : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
            public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;
            internal SwitchToUiBind3(Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder) {
                this.binder = binder;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, Views.XamarinHelpers.switchToUiCtx, binder);
            }
        }
        internal sealed partial class SaveResultHandler : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpResult<string, string>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
            public Views.Assignments.AssignmentEditor @this;
            /// <summary>
            /// Routes the Save result. An Error is passed whole to msgL.ShowAsync, and the popup is
            /// not closed on that path. An Ok carries the message text on to SavedNotice.
            /// </summary>
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.FSharpResult<string, string> result) {
                Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> next;
                if (result.Tag == 1) {
                    Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> show = this.@this.msgL.ShowAsync(result, null);
                    next = ReturnUnitAsyncFactory.Instance;
                    return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new BindUnit(show, next));
                }
                next = new SavedNotice(this.@this, result.ResultValue);
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new SwitchToUiBind3(next));
            }
        }
        /// <summary>
        /// Async body that runs ViewModel.Save's computation and passes its Result to
        /// SaveResultHandler.
        /// </summary>
        internal sealed class BindSaveResult : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
            public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>> computation;
            public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpResult<string, string>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;
            internal BindSaveResult(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>> computation, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpResult<string, string>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder) {
                this.computation = computation;
                this.binder = binder;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.FSharpResult<string, string>>(ctxt, computation, binder);
            }
        }
        /// <summary>
        /// Another immediate-unit async body. It is used as the tail after a settings validation
        /// error is shown.
        /// </summary>
        internal sealed class ReturnUnitAsync2 : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
            internal ReturnUnitAsync2() {
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
                return ctxt.OnSuccess(null);
            }
            internal static readonly ReturnUnitAsync2 Instance = new ReturnUnitAsync2();
        }
        /// <summary>
        /// Returns a new ReturnUnitAsync2-based async for any unit argument, ending the
        /// validation-error path of the save chain.
        /// </summary>
        internal sealed class ReturnUnitFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
            internal ReturnUnitFactory() {
            }
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unit) {
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(ReturnUnitAsync2.Instance);
            }
            internal static readonly ReturnUnitFactory Instance = new ReturnUnitFactory();
        }
        /// <summary>
        /// Async body that runs the validation message display and then ReturnUnitFactory.
        /// </summary>
        internal sealed class BindShowError : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
            public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
            public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;
            internal BindShowError(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder) {
                this.computation = computation;
                this.binder = binder;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, computation, binder);
            }
        }
        internal sealed partial class SaveOrShowError : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
            public Views.Assignments.AssignmentEditor @this;
            public Microsoft.FSharp.Core.FSharpResult<Questions.AssignmentSettings, string> settings;
            /// <summary>
            /// Start of the save chain, given the editor's settings result. Ok goes to
            /// ViewModel.Save and then SaveResultHandler. Error is turned into a string Error
            /// result so msgL can show the validation text, and the chain then ends.
            /// </summary>
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unit) {
                if (settings.Tag == 0) {
                    Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>> save = this.@this.ViewModel.Save(settings.ResultValue);
                    Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpResult<string, string>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> onResult = new SaveResultHandler(this.@this);
                    return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new BindSaveResult(save, onResult));
                }
                // NewError rewraps the validation message as FSharpResult<string, string>, the
                // type ShowAsync takes, because settings holds AssignmentSettings in its Ok case.
                Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> show = this.@this.msgL.ShowAsync(Microsoft.FSharp.Core.FSharpResult<string, string>.NewError(settings.ErrorValue), null);
                Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> next = ReturnUnitFactory.Instance;
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new BindShowError(show, next));
            }
        }
        /// <summary>
        /// Navigates to a new assigned-test page for this row's assignment Id.
        /// </summary>
        internal sealed class OpenAssignedTestAction : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> {
            public Views.Assignments.AssignmentRow Row;
            internal OpenAssignedTestAction(Views.Assignments.AssignmentRow row) {
                this.Row = row;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unit) {
                ViewModel.Navigation.goToNewPage(Model.Navigation.NavPageRecord.NewAssignedTest(Row.TestAssignment.Id));
                return null;
            }
        }
        /// <summary>
        /// Opens an AssignmentEditor popup for the row's assignment and hands it the list refresh
        /// callback. SavedNotice and DeleteResultHandler later call the editor's
        /// updateAssignmentsList after a successful save or delete.
        /// </summary>
        internal sealed class EditAssignmentAction : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> {
            public Views.Assignments.AssignmentRow Row;
            public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> updateAssignmentsList;
            public Views.XamarinHelpers.DisplayAlert displayAlert;
            public ServerComm.ServerComm Comm;
            internal EditAssignmentAction(Views.Assignments.AssignmentRow row, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> updateAssignmentsList, Views.XamarinHelpers.DisplayAlert displayAlert, ServerComm.ServerComm comm) {
                this.Row = row;
                this.updateAssignmentsList = updateAssignmentsList;
                this.displayAlert = displayAlert;
                this.Comm = comm;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unit) {
                Views.XamarinHelpers.PopUp.show(null, new Views.Assignments.AssignmentEditor(updateAssignmentsList, Row.TestAssignment, Comm, displayAlert));
                return null;
            }
        }
        /// <summary>
        /// Navigates to a new results page for this row's assignment Id.
        /// </summary>
        internal sealed class OpenResultsAction : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> {
            public Views.Assignments.AssignmentRow Row;
            internal OpenResultsAction(Views.Assignments.AssignmentRow row) {
                this.Row = row;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unit) {
                ViewModel.Navigation.goToNewPage(Model.Navigation.NavPageRecord.NewResults(Row.TestAssignment.Id));
                return null;
            }
        }
        /// <summary>
        /// Navigates to the test page for the question set identified by the row's TestRecord Guid.
        /// </summary>
        internal sealed class OpenTestAction : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> {
            public Views.Assignments.CustomQuestionSetRow CustomRow;
            internal OpenTestAction(Views.Assignments.CustomQuestionSetRow customRow) {
                this.CustomRow = customRow;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unit) {
                ViewModel.Navigation.goToNewPage(Model.Navigation.NavPageRecord.NewTest(CustomRow.TestRecord.Guid));
                return null;
            }
        }
        /// <summary>
        /// Opens the test creator with Some Guid for this row's existing question set.
        /// OpenNewTestCreatorAction passes None instead.
        /// </summary>
        internal sealed class OpenTestCreatorAction : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> {
            public Views.Assignments.CustomQuestionSetRow Row;
            internal OpenTestCreatorAction(Views.Assignments.CustomQuestionSetRow row) {
                this.Row = row;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unit) {
                ViewModel.Navigation.goToNewPage(Model.Navigation.NavPageRecord.NewTestCreator(Microsoft.FSharp.Core.FSharpOption<System.Guid>.Some(Row.TestRecord.Guid)));
                return null;
            }
        }
        internal sealed class OpenSearchAction : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> {
            internal OpenSearchAction() {
            }
            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unit) {
                // SearchFor is built with only its fifth flag set. What the flags mean is defined
                // by EduTypes.SearchFor's constructor.
                ViewModel.Navigation.goToNewPage(Model.Navigation.NavPageRecord.NewSearch(Microsoft.FSharp.Core.FSharpOption<EduTypes.SearchFor>.Some(new EduTypes.SearchFor(false, false, false, false, true, false))));
                return null;
            }
            internal static readonly OpenSearchAction Instance = new OpenSearchAction();
        }
        internal sealed class OpenNewTestCreatorAction : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> {
            internal OpenNewTestCreatorAction() {
            }
            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unit) {
                // null is None here, so the test creator opens without an existing question set.
                ViewModel.Navigation.goToNewPage(Model.Navigation.NavPageRecord.NewTestCreator(null));
                return null;
            }
            internal static readonly OpenNewTestCreatorAction Instance = new OpenNewTestCreatorAction();
        }
        internal sealed partial class RefreshAssignmentsAction : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> {
            public Views.Assignments.InstAssignmentsV @this;
            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unit) {
                // Reloads the instructor assignments view by calling update. It is passed to each
                // row's edit button, so changes made there refresh this list.
                this.@this.update();
                return null;
            }
        }
        internal sealed partial class AssignmentsLoadedHandler : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpOption<System.Collections.Immutable.ImmutableArray<Questions.TestAssignment>>, Microsoft.FSharp.Core.Unit> {
            public Views.Assignments.InstAssignmentsV @this;
            public ServerComm.ServerComm Comm;
            public Views.XamarinHelpers.DisplayAlert displayAlert;
            public Views.BasicViewsAndStyling.StripedGrid.ScrollingStripedGrid assignmentsListSsg;
            /// <summary>
            /// Renders the instructor's own assignments. None means still loading and shows
            /// "Loading..."; Some with zero items shows "No assignments."; otherwise a header and
            /// one row per assignment are written.
            /// </summary>
            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.FSharpOption<System.Collections.Immutable.ImmutableArray<Questions.TestAssignment>> abmOpt) {
                if (abmOpt != null) {
                    System.Collections.Immutable.ImmutableArray<Questions.TestAssignment> assignments = abmOpt.Value;
                    if (assignments.Length == 0) {
                        assignmentsListSsg.DisplayAltText("No assignments.");
                        return null;
                    }
                    // The five header titles line up with the five views in each row below: name,
                    // edit button under a blank title, class, marks, and a details view under
                    // "Due".
                    assignmentsListSsg.SetHeader(Microsoft.FSharp.Collections.FSharpList<string>.Cons("Name", Microsoft.FSharp.Collections.FSharpList<string>.Cons("", Microsoft.FSharp.Collections.FSharpList<string>.Cons("Class", Microsoft.FSharp.Collections.FSharpList<string>.Cons("Marks", Microsoft.FSharp.Collections.FSharpList<string>.Cons("Due", Microsoft.FSharp.Collections.FSharpList<string>.Empty))))));
                    // indexed pairs each assignment with its position, so rows are written at 0,
                    // 1, 2 and onward in array order.
                    foreach (System.ValueTuple<int, Questions.TestAssignment> item in FSUtils.ImmArray.indexed<Questions.TestAssignment>(assignments)) {
                        Views.Assignments.AssignmentRow row = new Views.Assignments.AssignmentRow(item.Item2);
                        // Every row's edit button here gets true as its last argument. The
                        // other-assignments grid passes the result of an admin-role check instead.
                        assignmentsListSsg.SetRow(item.Item1, Microsoft.FSharp.Collections.FSharpList<Xamarin.Forms.View>.Cons(row.NameV, Microsoft.FSharp.Collections.FSharpList<Xamarin.Forms.View>.Cons(row.EditB(new RefreshAssignmentsAction(this.@this), displayAlert, Comm, true), Microsoft.FSharp.Collections.FSharpList<Xamarin.Forms.View>.Cons(row.ClassV, Microsoft.FSharp.Collections.FSharpList<Xamarin.Forms.View>.Cons(row.MarksB, Microsoft.FSharp.Collections.FSharpList<Xamarin.Forms.View>.Cons(new Views.Assignments.InstAssignmentDetailsV(row.TestAssignment, Comm), Microsoft.FSharp.Collections.FSharpList<Xamarin.Forms.View>.Empty))))));
                    }
                    return null;
                }
                assignmentsListSsg.DisplayAltText("Loading...");
                return null;
            }
        }
        internal sealed partial class RefreshAction : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> {
            public Views.Assignments.InstAssignmentsV @this;
            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unit) {
                // Reloads the instructor assignments view. It is handed to the edit buttons in the
                // other-assignments grid.
                this.@this.update();
                return null;
            }
        }
        internal sealed partial class OtherAssignmentsLoadedHandler : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpOption<System.Collections.Immutable.ImmutableArray<Questions.TestAssignment>>, Microsoft.FSharp.Core.Unit> {
            public Views.Assignments.InstAssignmentsV @this;
            public Model.UsersAndInstitutions.InstitutionalStatus instStatus;
            public ServerComm.ServerComm Comm;
            public Views.XamarinHelpers.DisplayAlert displayAlert;
            public Views.BasicViewsAndStyling.StripedGrid.ScrollingStripedGrid otherAssignmentsSsg;
            /// <summary>
            /// Renders the other-assignments grid the same way AssignmentsLoadedHandler renders its
            /// grid: loading text, empty text, or a header plus rows. The only difference is that
            /// the edit button's flag comes from whether instStatus.Role is an admin role.
            /// </summary>
            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.FSharpOption<System.Collections.Immutable.ImmutableArray<Questions.TestAssignment>> oiaOpt) {
                if (oiaOpt != null) {
                    System.Collections.Immutable.ImmutableArray<Questions.TestAssignment> assignments = oiaOpt.Value;
                    if (assignments.Length == 0) {
                        otherAssignmentsSsg.DisplayAltText("No assignments.");
                        return null;
                    }
                    otherAssignmentsSsg.SetHeader(Microsoft.FSharp.Collections.FSharpList<string>.Cons("Name", Microsoft.FSharp.Collections.FSharpList<string>.Cons("", Microsoft.FSharp.Collections.FSharpList<string>.Cons("Class", Microsoft.FSharp.Collections.FSharpList<string>.Cons("Marks", Microsoft.FSharp.Collections.FSharpList<string>.Cons("Due", Microsoft.FSharp.Collections.FSharpList<string>.Empty))))));
                    foreach (System.ValueTuple<int, Questions.TestAssignment> item in FSUtils.ImmArray.indexed<Questions.TestAssignment>(assignments)) {
                        Views.Assignments.AssignmentRow row = new Views.Assignments.AssignmentRow(item.Item2);
                        // RoleModule.isAdmin is evaluated again for each row, and every row gets
                        // the same answer for the same instStatus.
                        otherAssignmentsSsg.SetRow(item.Item1, Microsoft.FSharp.Collections.FSharpList<Xamarin.Forms.View>.Cons(row.NameV, Microsoft.FSharp.Collections.FSharpList<Xamarin.Forms.View>.Cons(row.EditB(new RefreshAction(this.@this), displayAlert, Comm, Model.UsersAndInstitutions.RoleModule.isAdmin(instStatus.Role)), Microsoft.FSharp.Collections.FSharpList<Xamarin.Forms.View>.Cons(row.ClassV, Microsoft.FSharp.Collections.FSharpList<Xamarin.Forms.View>.Cons(row.MarksB, Microsoft.FSharp.Collections.FSharpList<Xamarin.Forms.View>.Cons(new Views.Assignments.InstAssignmentDetailsV(row.TestAssignment, Comm), Microsoft.FSharp.Collections.FSharpList<Xamarin.Forms.View>.Empty))))));
                    }
                    return null;
                }
                otherAssignmentsSsg.DisplayAltText("Loading...");
                return null;
            }
        }
        internal sealed class TestRecordsLoadedHandler : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpOption<System.Collections.Immutable.ImmutableArray<EduTypes.TestRecord>>, Microsoft.FSharp.Core.Unit> {
            public Views.BasicViewsAndStyling.StripedGrid.ScrollingStripedGrid instTestRecordsSsg;
            public Xamarin.Forms.Span premadeS;
            internal TestRecordsLoadedHandler(Views.BasicViewsAndStyling.StripedGrid.ScrollingStripedGrid instTestRecordsSsg, Xamarin.Forms.Span premadeS) {
                this.instTestRecordsSsg = instTestRecordsSsg;
                this.premadeS = premadeS;
            }
            /// <summary>
            /// Renders the question-set grid. Loading shows "Loading...". An empty list rewrites
            /// premadeS to begin with "No question sets." and gives the grid an empty alt text, so
            /// the message sits in the span. Otherwise the span gets the plain lead-in and the rows
            /// are written.
            /// </summary>
            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.FSharpOption<System.Collections.Immutable.ImmutableArray<EduTypes.TestRecord>> itrOpt) {
                if (itrOpt != null) {
                    System.Collections.Immutable.ImmutableArray<EduTypes.TestRecord> records = itrOpt.Value;
                    if (records.Length == 0) {
                        premadeS.Text = "No question sets. Access and assign pre-made question sets from ";
                        instTestRecordsSsg.DisplayAltText("");
                        return null;
                    }
                    premadeS.Text = "Access and assign pre-made question sets from ";
                    // Three columns: name, the edit/assign view, and the created-by-me view,
                    // matching the three views in each row.
                    instTestRecordsSsg.SetHeader(Microsoft.FSharp.Collections.FSharpList<string>.Cons("Name", Microsoft.FSharp.Collections.FSharpList<string>.Cons("Edit/Assign", Microsoft.FSharp.Collections.FSharpList<string>.Cons("Created by Me?", Microsoft.FSharp.Collections.FSharpList<string>.Empty))));
                    foreach (System.ValueTuple<int, EduTypes.TestRecord> item in FSUtils.ImmArray.indexed<EduTypes.TestRecord>(records)) {
                        Views.Assignments.CustomQuestionSetRow row = new Views.Assignments.CustomQuestionSetRow(item.Item2);
                        instTestRecordsSsg.SetRow(item.Item1, Microsoft.FSharp.Collections.FSharpList<Xamarin.Forms.View>.Cons(row.NameV, Microsoft.FSharp.Collections.FSharpList<Xamarin.Forms.View>.Cons(row.EditAssignV, Microsoft.FSharp.Collections.FSharpList<Xamarin.Forms.View>.Cons(row.CreatedByMeV, Microsoft.FSharp.Collections.FSharpList<Xamarin.Forms.View>.Empty))));
                    }
                    return null;
                }
                instTestRecordsSsg.DisplayAltText("Loading...");
                return null;
            }
        }
        /// <summary>
        /// Immediate-unit async body used to end the data-load chain.
        /// </summary>
        internal sealed class ReturnUnitAsync3 : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
            internal ReturnUnitAsync3() {
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
                return ctxt.OnSuccess(null);
            }
            internal static readonly ReturnUnitAsync3 Instance = new ReturnUnitAsync3();
        }
        /// <summary>
        /// Returns an async built on ReturnUnitAsync3 for any unit argument. It is the closing
        /// binder after the GetData message is shown.
        /// </summary>
        internal sealed class ReturnUnitFactory2 : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
            internal ReturnUnitFactory2() {
            }
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unit) {
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(ReturnUnitAsync3.Instance);
            }
            internal static readonly ReturnUnitFactory2 Instance = new ReturnUnitFactory2();
        }
        /// <summary>
        /// Async body that runs the GetData message display and then ReturnUnitFactory2.
        /// </summary>
        internal sealed class BindMessage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
            public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
            public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;
            internal BindMessage(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder) {
                this.computation = computation;
                this.binder = binder;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, computation, binder);
            }
        }
        internal sealed partial class MessageResultHandler : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpResult<string, string>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
            public Views.Assignments.InstAssignmentsV @this;
            /// <summary>
            /// Shows the GetData result on msgLabel, whether Ok or Error, and then ends the chain
            /// with unit.
            /// </summary>
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.FSharpResult<string, string> result) {
                Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> show = this.@this.msgLabel.ShowAsync(result, null);
                Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> next = ReturnUnitFactory2.Instance;
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new BindMessage(show, next));
            }
        }
        /// <summary>
        /// Async body that runs ViewModel.GetData and passes its Result to MessageResultHandler.
        /// </summary>
        internal sealed class BindGetData : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
            public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>> computation;
            public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpResult<string, string>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;
            internal BindGetData(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>> computation, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpResult<string, string>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder) {
                this.computation = computation;
                this.binder = binder;
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.FSharpResult<string, string>>(ctxt, computation, binder);
            }
        }
        internal sealed partial class GetDataAction : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
            public Views.Assignments.InstAssignmentsV @this;
            /// <summary>
            /// Start of the data-load chain: ViewModel.GetData, then MessageResultHandler, then a
            /// unit return.
            /// </summary>
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unit) {
                Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.FSharpResult<string, string>> getData = this.@this.ViewModel.GetData();
                Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpResult<string, string>, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> onResult = new MessageResultHandler(this.@this);
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new BindGetData(getData, onResult));
            }
        }
        internal sealed partial class AssignmentCardFactory : Microsoft.FSharp.Core.FSharpFunc<Questions.TestAssignment, Xamarin.Forms.View> {
            public Views.Assignments.MyAssignmentsV @this;
            public ServerComm.ServerComm Comm;
            /// <summary>
            /// Builds a card for one current assignment and registers it in the view's Disposables,
            /// so the view holds every card it created for later disposal.
            /// </summary>
            public override Xamarin.Forms.View Invoke(Questions.TestAssignment ta) {
                Views.BasicViewsAndStyling.AssignmentsCard card = new Views.BasicViewsAndStyling.AssignmentsCard(ta, Comm);
                this.@this.Disposables.Add(card);
                return card;
            }
        }
        internal sealed partial class AssignmentCardFactory2 : Microsoft.FSharp.Core.FSharpFunc<Questions.TestAssignment, Xamarin.Forms.View> {
            public Views.Assignments.MyAssignmentsV @this;
            public ServerComm.ServerComm Comm;
            /// <summary>
            /// Same as AssignmentCardFactory, used for the past assignments. Each card is again
            /// added to the view's Disposables.
            /// </summary>
            public override Xamarin.Forms.View Invoke(Questions.TestAssignment ta) {
                Views.BasicViewsAndStyling.AssignmentsCard card = new Views.BasicViewsAndStyling.AssignmentsCard(ta, Comm);
                this.@this.Disposables.Add(card);
                return card;
            }
        }
        /// <summary>
        /// Lazily lists the children of the assignments stack. When active is non-empty it yields a
        /// "My Current Assignments" header and then each current card; when past is non-empty it
        /// yields a "My Past Assignments" header and then every past card.
        /// </summary>
        internal sealed class CurrentAndPastSequence : Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<Xamarin.Forms.View> {
            /// <summary>
            /// active and past are only tested for emptiness. The cards themselves come from
            /// currentAssignmentV and pastAssignmentV.
            /// </summary>
            public System.Collections.Immutable.ImmutableArray<Questions.TestAssignment> active;
            public System.Collections.Immutable.ImmutableArray<Questions.TestAssignment> past;
            public System.Collections.Immutable.ImmutableArray<Xamarin.Forms.View> currentAssignmentV;
            public System.Collections.Immutable.ImmutableArray<Xamarin.Forms.View> pastAssignmentV;
            /// <summary>
            /// The open enumerator over currentAssignmentV while states 2 and 3 are active. It is
            /// null otherwise.
            /// </summary>
            public System.Collections.Generic.IEnumerator<Xamarin.Forms.View> @enum;
            /// <summary>
            /// 0 starts; 1 opens the current-cards enumerator; 2 and 3 walk the current cards; 4
            /// means the past header has been yielded; 5 means the past cards have been handed
            /// over; 6 is finished.
            /// </summary>
            public int State;
            public Xamarin.Forms.View current;
            public CurrentAndPastSequence(System.Collections.Immutable.ImmutableArray<Questions.TestAssignment> active, System.Collections.Immutable.ImmutableArray<Questions.TestAssignment> past, System.Collections.Immutable.ImmutableArray<Xamarin.Forms.View> currentAssignmentV, System.Collections.Immutable.ImmutableArray<Xamarin.Forms.View> pastAssignmentV, System.Collections.Generic.IEnumerator<Xamarin.Forms.View> @enum, int state, Xamarin.Forms.View current) {
                this.active = active;
                this.past = past;
                this.currentAssignmentV = currentAssignmentV;
                this.pastAssignmentV = pastAssignmentV;
                this.@enum = @enum;
                this.State = state;
                this.current = current;
            }
            /// <summary>
            /// Example with current cards C1, C2 and past card P: header, C1, C2, then the
            /// enumerator is disposed and the past header is yielded (state 4). Next, returning 2
            /// with next set to pastAssignmentV splices in P, and the following call returns 0.
            /// With no current assignments, the first call goes straight to the past check.
            /// </summary>
            public override int GenerateNext(ref System.Collections.Generic.IEnumerable<Xamarin.Forms.View> next) {
                Views.BasicViewsAndStyling.Labels.HomeHeader1 header;
                // Return code 2 tells the base class to continue with the sequence placed in next.
                // The past cards are therefore yielded without a second enumerator here.
                if (State == 4) {
                    State = 5;
                    next = pastAssignmentV;
                    return 2;
                }
                // Reached after the spliced past cards run out; this ends the sequence.
                if (State == 5 || State == 6) {
                    State = 6;
                    current = null;
                    return 0;
                }
                // As in SettingsViewSequence, state 1 opens the enumerator and state 3 resumes it
                // after a yielded card.
                if (State >= 1 && State <= 3) {
                    bool starting = State == 1;
                    if (starting) {
                        @enum = ((System.Collections.Generic.IEnumerable<Xamarin.Forms.View>)currentAssignmentV).GetEnumerator();
                        State = 2;
                    }
                    if ((starting || State == 3) && @enum.MoveNext()) {
                        State = 3;
                        current = @enum.Current;
                        return 1;
                    }
                    // After the last current card, control falls through to the past check in the
                    // same call instead of returning.
                    State = 6;
                    Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<System.Collections.Generic.IEnumerator<Xamarin.Forms.View>>(@enum);
                    @enum = null;
                } else if (!active.IsEmpty) {
                    State = 1;
                    header = new Views.BasicViewsAndStyling.Labels.HomeHeader1();
                    header.Text = "My Current Assignments";
                    current = header;
                    return 1;
                }
                // An empty past list ends the sequence without the past header.
                if (past.IsEmpty) {
                    State = 6;
                    current = null;
                    return 0;
                }
                State = 4;
                header = new Views.BasicViewsAndStyling.Labels.HomeHeader1();
                header.Text = "My Past Assignments";
                current = header;
                return 1;
            }
            /// <summary>
            /// Runs when enumeration stops early. It disposes the current-cards enumerator only in
            /// states 2 and 3, and rethrows a Dispose failure after State has reached 6.
            /// </summary>
            public override void Close() {
                System.Exception error = null;
                while (State != 6) {
                    try {
                        if (State == 2 || State == 3) {
                            State = 6;
                            Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<System.Collections.Generic.IEnumerator<Xamarin.Forms.View>>(@enum);
                        }
                        State = 6;
                        current = null;
                    } catch (System.Exception e) {
                        error = e;
                    }
                }
                if (error != null) {
                    throw error;
                }
            }
            /// <summary>
            /// True only while the current-cards enumerator is open, which is the only resource
            /// Close has to release.
            /// </summary>
            public override bool CheckClose {
                get { return State == 2 || State == 3; }
            }
            public override Xamarin.Forms.View LastGenerated {
                get { return current; }
            }
            /// <summary>
            /// Every enumeration starts a new machine at state 0 over the same four arrays.
            /// </summary>
            public override System.Collections.Generic.IEnumerator<Xamarin.Forms.View> GetFreshEnumerator() {
                return new CurrentAndPastSequence(active, past, currentAssignmentV, pastAssignmentV, null, 0, null);
            }
        }
        internal sealed partial class AssignmentsLayoutBuilder : Microsoft.FSharp.Core.FSharpFunc<System.Tuple<System.Collections.Immutable.ImmutableArray<Questions.TestAssignment>, System.Collections.Immutable.ImmutableArray<Questions.TestAssignment>>, Microsoft.FSharp.Core.Unit> {
            public Views.Assignments.MyAssignmentsV @this;
            public ServerComm.ServerComm Comm;
            /// <summary>
            /// Rebuilds the student assignments area from an (active, past) pair. If both are
            /// empty, ContentHost.Content is set to null, which clears it. Otherwise cards are
            /// built for both arrays and laid out in a stack by CurrentAndPastSequence.
            /// </summary>
            public override Microsoft.FSharp.Core.Unit Invoke(System.Tuple<System.Collections.Immutable.ImmutableArray<Questions.TestAssignment>, System.Collections.Immutable.ImmutableArray<Questions.TestAssignment>> tupledArg) {
                System.Collections.Immutable.ImmutableArray<Questions.TestAssignment> active = tupledArg.Item1;
                System.Collections.Immutable.ImmutableArray<Questions.TestAssignment> past = tupledArg.Item2;
                Xamarin.Forms.ContentView host = this.@this.ContentHost;
                Xamarin.Forms.StackLayout layout;
                if (active.IsEmpty && past.IsEmpty) {
                    layout = null;
                } else {
                    // Cards for all assignments in both arrays are built here, before the stack is
                    // assembled, and each one is registered in Disposables.
                    System.Collections.Immutable.ImmutableArray<Xamarin.Forms.View> currentViews = FSUtils.ImmArray.map<Questions.TestAssignment, Xamarin.Forms.View>(new AssignmentCardFactory(this.@this, Comm), active);
                    System.Collections.Immutable.ImmutableArray<Xamarin.Forms.View> pastViews = FSUtils.ImmArray.map<Questions.TestAssignment, Xamarin.Forms.View>(new AssignmentCardFactory2(this.@this, Comm), past);
                    Xamarin.Forms.StackLayout stack = new Xamarin.Forms.StackLayout();
                    // Spacing of 15 is multiplied by DevicePlatform.scaleFactor; a factor of 2
                    // gives 30.
                    stack.Spacing = 15d * DevicePlatform.scaleFactor;
                    // ToList runs the sequence to the end, so every header and card exists before
                    // SetChildren receives the list.
                    Views.XamarinHelpers.SetChildren(stack, Microsoft.FSharp.Collections.SeqModule.ToList<Xamarin.Forms.View>(new CurrentAndPastSequence(active, past, currentViews, pastViews, null, 0, null)));
                    layout = stack;
                }
                // Content is replaced on every call, so cards from an earlier build are detached
                // from the host.
                host.Content = layout;
                return null;
            }
        }
        internal sealed class StartAssignmentFetch : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpOption<Model.UsersAndInstitutions.InstitutionalStatus>, Microsoft.FSharp.Core.Unit> {
            public ServerComm.ServerComm Comm;
            internal StartAssignmentFetch(ServerComm.ServerComm comm) {
                this.Comm = comm;
            }
            /// <summary>
            /// Starts fetching assignments once an institutional status is present (Some). None
            /// does nothing.
            /// </summary>
            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.FSharpOption<Model.UsersAndInstitutions.InstitutionalStatus> ciso) {
                if (ciso != null) {
                    // Ignore discards the Result, so an Error from GetAssignments is not reported
                    // here. Async.Start runs the fetch without waiting for it and with no
                    // cancellation token supplied.
                    Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> fetch = Microsoft.FSharp.Control.FSharpAsync.Ignore<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>>(Comm.GetAssignments());
                    Microsoft.FSharp.Control.FSharpAsync.Start(fetch, null);
                    return null;
                }
                return null;
            }
        }
    }
}
