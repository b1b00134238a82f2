/*
 * Builds the Xamarin.Forms views for a results markbook grid and runs the asynchronous CSV save
 * behind it. Lazy view sequences yield the column headers ("Q1" to "Qn", then "Overall") and the
 * name column (a leading null, "Marks", each user's full name, then "Average"). RecordCellScore
 * fills one grid cell per user and question, and adds each started score to a per-column array of
 * lists; BuildPercentageHeader turns a list of that type into a percentage label. The save path is
 * a chain of async steps: SaveFilesThunk delays SaveFilesAsync, which runs SaveFileStep under a
 * try-with whose handler posts "Error saving files", and ShowSaveResult reports "File saved" or
 * "Save cancelled" on a MsgLabel. ShowResultsSelection puts the markbook and download views into
 * their containers, or clears both when nothing is selected.
 */
using System;
using Xamarin.Forms;
using System.Diagnostics;
using Xamarin.Forms.Internals;

namespace QuestionViews {
    internal static partial class ResultsFactory {
        /// <summary>
        /// Adds every score in the list onto a zero Score with the Score + operator and shows the
        /// total's PercentageStr in a bold, start-aligned header. An empty list shows "  -"
        /// instead. For two scores a and b the label shows the PercentageStr of (0 + a) + b.
        /// </summary>
        internal static Xamarin.Forms.View BuildPercentageHeader(Microsoft.FSharp.Collections.FSharpList<Questions.Score> sList) {
            string text;
            // TailOrNull is null only on the empty list, so this branch is the no-scores case.
            if (sList.TailOrNull == null)
            {
              var noScoreText = "  -";
              text = noScoreText;
            }
            else
            {
              var total = new Questions.Score(0.0, 0.0);
              var fsList = sList;
              var tail = fsList.TailOrNull;
              // Walks the list node by node. Each non-empty node adds its head, and the loop stops
              // at the empty list, whose TailOrNull is null, so every element is added exactly
              // once.
              while (tail != null)
              {
                var head = fsList.HeadOrDefault;
                total = total + head;
                fsList = tail;
                tail = fsList.TailOrNull;
              }
              text = total.PercentageStr;
            }
            var header = new Views.BasicViewsAndStyling.Labels.BoldHeader();
            header.Text = text;
            header.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start;
            return header;
        }
        /// <summary>
        /// Shows the fixed text "Error saving files" as an error on the message label. It then
        /// binds to ReturnUnitAsyncThunk, so the returned async ends with unit after the message
        /// has been shown.
        /// </summary>
        internal static Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> ReportSaveError(Views.XamarinHelpers.MsgLabel msgLbl, System.Exception error) {
            return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync(new BindUnitAsync(msgLbl.ShowAsync(Microsoft.FSharp.Core.FSharpResult<System.String, System.String>.NewError("Error saving files"), null), ReturnUnitAsyncThunk.ReturnUnitAsyncThunkInstance));
        }

        /// <summary>
        /// Maps a zero-based item index to a bold header: index 0 gives "Q1" and index 4 gives
        /// "Q5". Used with SeqModule.MapIndexed over the test items.
        /// </summary>
        [System.Serializable()]
        internal sealed class QuestionHeaderFunc : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<System.Int32, Questions.TestItem, Xamarin.Forms.View> {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal QuestionHeaderFunc() {
            }
            public override Xamarin.Forms.View Invoke(int i, Questions.TestItem item) {
                var text = new Views.BasicViewsAndStyling.Labels.BoldHeader();
                // Formats the number with the invariant culture, so the header text does not
                // depend on the device culture.
                text.Text = "Q" + (i + 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
                text.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start;
                return text;
            }
            /// <summary>
            /// The function holds no state, so this one shared instance serves every call.
            /// </summary>
            internal static readonly QuestionHeaderFunc QuestionHeaderInstance = new QuestionHeaderFunc();
        }

        [System.Serializable()]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        [System.Runtime.CompilerServices.SpecialName]
        internal sealed class TestItemViewSequence : Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<Xamarin.Forms.View> {
            /// <summary>
            /// The view model is read only when enumeration starts, not when the sequence is
            /// created.
            /// </summary>
            public ViewModel.Results.StaticResultsVM ResultsViewModel;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public System.Collections.Generic.IEnumerator<Xamarin.Forms.View> @enum;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public System.Int32 ProgressState;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Xamarin.Forms.View current;
            public TestItemViewSequence(ViewModel.Results.StaticResultsVM srvm, System.Collections.Generic.IEnumerator<Xamarin.Forms.View> @enum, int pc, Xamarin.Forms.View current) {
                this.ResultsViewModel = srvm;
                this.@enum = @enum;
                this.ProgressState = pc;
                this.current = current;
            }

            /// <summary>
            /// Returns 1 after placing the next view in current, and 0 once the sequence is
            /// exhausted. Trace for two test items: the calls yield "Q1", "Q2" and then "Overall"
            /// (after disposing the enumerator), and every later call returns 0.
            /// </summary>
            public override int GenerateNext(ref System.Collections.Generic.IEnumerable<Xamarin.Forms.View> next) {
                // After "Overall" (state 3), or once finished (state 4), nothing is left. The
                // state is pinned to 4 so that repeated calls keep returning 0.
                if (this.ProgressState == 3 || this.ProgressState == 4) {
                    this.ProgressState = 4;
                    this.current = null;
                    return 0;
                }
                if (this.ProgressState != 1) {
                    if (this.ProgressState != 2) {
                        // Runs only on the first call. Test.Items is read and mapped here, so the
                        // headers reflect the items as they are when enumeration begins.
                        var items = this.ResultsViewModel.Test.Items;
                        this.@enum = Microsoft.FSharp.Collections.SeqModule.MapIndexed(QuestionHeaderFunc.QuestionHeaderInstance, items).GetEnumerator();
                        this.ProgressState = 1;
                    }
                    // Reached both on the first call and from state 2, so each call moves the
                    // enumerator by exactly one header.
                    if (this.@enum.MoveNext()) {
                        this.current = this.@enum.Current;
                        this.ProgressState = 2;
                        return 1;
                    }
                }
                // The items are exhausted. The state becomes 4 before Dispose, so if Dispose
                // throws, a later Close finds nothing open and does not dispose again.
                this.ProgressState = 4;
                Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<System.Collections.Generic.IEnumerator<Xamarin.Forms.View>>(this.@enum);
                this.@enum = null;
                // State 3 records that "Overall" is about to be yielded, so the next call finishes
                // the sequence.
                this.ProgressState = 3;
                var text = new Views.BasicViewsAndStyling.Labels.BoldHeader();
                text.Text = "Overall";
                text.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start;
                this.current = text;
                return 1;
            }

            /// <summary>
            /// Used when enumeration stops early. It disposes an open enumerator (states 1 or 2),
            /// then clears current and forces state 4. The state is set to 4 before Dispose, so the
            /// loop ends even if Dispose throws; that exception is kept and rethrown after the
            /// state is settled.
            /// </summary>
            public override void Close() {
                System.Exception ex = null;
                while (this.ProgressState != 4) {
                    try {
                        if (this.ProgressState == 1 || this.ProgressState == 2) {
                            this.ProgressState = 4;
                            Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<System.Collections.Generic.IEnumerator<Xamarin.Forms.View>>(this.@enum);
                        }
                        this.ProgressState = 4;
                        this.current = null;
                    } catch (System.Exception closeError) {
                        ex = closeError;
                    }
                }
                if (ex != null) {
                    throw ex;
                }
            }

            /// <summary>
            /// Tells the sequence base that cleanup is needed only while the header enumerator is
            /// open.
            /// </summary>
            public override bool CheckClose {
                get {
                    return this.ProgressState == 1 || this.ProgressState == 2;
                }
            }

            [System.Diagnostics.DebuggerNonUserCode()]
            public override Xamarin.Forms.View LastGenerated {
                get {
                    return this.current;
                }
            }

            /// <summary>
            /// Each new enumeration starts at state 0 with no enumerator and shares only the view
            /// model, so the sequence can be enumerated again from the start.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            public override System.Collections.Generic.IEnumerator<Xamarin.Forms.View> GetFreshEnumerator() {
                return new TestItemViewSequence(this.ResultsViewModel, null, 0, null);
            }
        }

        /// <summary>
        /// Builds a medium-large label that shows an item's Marks, formatted with the invariant
        /// culture.
        /// </summary>
        [System.Serializable()]
        internal sealed class MarksLabelFunc : Microsoft.FSharp.Core.FSharpFunc<Questions.TestItem, Xamarin.Forms.View> {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal MarksLabelFunc() {
            }
            public override Xamarin.Forms.View Invoke(Questions.TestItem ti) {
                var text = new Views.BasicViewsAndStyling.Labels.MediumLarge();
                text.Text = ti.Marks.ToString(System.Globalization.CultureInfo.InvariantCulture);
                return text;
            }
            /// <summary>
            /// Holds no state, so this one shared instance serves every call.
            /// </summary>
            internal static readonly MarksLabelFunc MarksLabelInstance = new MarksLabelFunc();
        }

        [System.Serializable()]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        [System.Runtime.CompilerServices.SpecialName]
        internal sealed partial class ItemViewSequence : Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<Xamarin.Forms.View> {
            /// <summary>
            /// View model behind this sequence. GetFreshEnumerator passes it to every new
            /// enumeration.
            /// </summary>
            public ViewModel.Results.StaticResultsVM ResultsViewModel;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public System.Collections.Generic.IEnumerator<Xamarin.Forms.View> @enum;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public System.Int32 ProgressState;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Xamarin.Forms.View current;
            public ItemViewSequence(ViewModel.Results.StaticResultsVM srvm, System.Collections.Generic.IEnumerator<Xamarin.Forms.View> @enum, int pc, Xamarin.Forms.View current) {
                this.ResultsViewModel = srvm;
                this.@enum = @enum;
                this.ProgressState = pc;
                this.current = current;
            }

            /// <summary>
            /// Same cleanup rule as the header sequence: dispose the enumerator if it is open in
            /// state 1 or 2, force state 4, clear current, and rethrow any Dispose exception
            /// afterwards.
            /// </summary>
            public override void Close() {
                System.Exception ex = null;
                while (this.ProgressState != 4) {
                    try {
                        if (this.ProgressState == 1 || this.ProgressState == 2) {
                            this.ProgressState = 4;
                            Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<System.Collections.Generic.IEnumerator<Xamarin.Forms.View>>(this.@enum);
                        }
                        this.ProgressState = 4;
                        this.current = null;
                    } catch (System.Exception closeError) {
                        ex = closeError;
                    }
                }
                if (ex != null) {
                    throw ex;
                }
            }

            /// <summary>
            /// Cleanup is needed only while the inner enumerator is open.
            /// </summary>
            public override bool CheckClose {
                get {
                    return this.ProgressState == 1 || this.ProgressState == 2;
                }
            }

            [System.Diagnostics.DebuggerNonUserCode()]
            public override Xamarin.Forms.View LastGenerated {
                get {
                    return this.current;
                }
            }

            /// <summary>
            /// Starts a new enumeration from state 0 with no enumerator and no current view.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            public override System.Collections.Generic.IEnumerator<Xamarin.Forms.View> GetFreshEnumerator() {
                return new ItemViewSequence(this.ResultsViewModel, null, 0, null);
            }
        }

        [System.Serializable()]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        [System.Runtime.CompilerServices.SpecialName]
        internal sealed class UserResultsSequence : Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<Xamarin.Forms.View> {
            /// <summary>
            /// Its UserAttemptsAndVMs are read only after the "Marks" header has been yielded.
            /// </summary>
            public ViewModel.Results.StaticResultsVM ResultsViewModel;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public System.Collections.Generic.IEnumerator<System.Tuple<Model.UsersAndInstitutions.User, System.Collections.Immutable.ImmutableArray<System.Tuple<Questions.Attempts.TestItemAttempts, ViewModel.Results.StaticResultsItemVM>>>> @enum;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public System.Int32 ProgressState;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Xamarin.Forms.View current;
            public UserResultsSequence(ViewModel.Results.StaticResultsVM srvm, System.Collections.Generic.IEnumerator<System.Tuple<Model.UsersAndInstitutions.User, System.Collections.Immutable.ImmutableArray<System.Tuple<Questions.Attempts.TestItemAttempts, ViewModel.Results.StaticResultsItemVM>>>> @enum, int pc, Xamarin.Forms.View current) {
                this.ResultsViewModel = srvm;
                this.@enum = @enum;
                this.ProgressState = pc;
                this.current = current;
            }

            /// <summary>
            /// Returns 1 with the next view in current, or 0 when done. Trace for two users: the
            /// calls yield null, "Marks", the first name, the second name, "Average", and then 0 on
            /// every later call.
            /// </summary>
            public override int GenerateNext(ref System.Collections.Generic.IEnumerable<Xamarin.Forms.View> next) {
                bool readNext;
                switch (this.ProgressState) {
                    case 1: {
                        this.ProgressState = 2;
                        var text = new Views.BasicViewsAndStyling.Labels.BoldHeader();
                        text.Text = "Marks";
                        text.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.End;
                        this.current = text;
                        return 1;
                    }
                    case 2: {
                        // The users are read at this step, after "Marks" has been consumed, so the
                        // name column reflects the users as they are at that moment.
                        var userAttempts = this.ResultsViewModel.UserAttemptsAndVMs;
                        // The cast takes the interface enumerator. That is the type the @enum
                        // field holds and the object that Close later disposes.
                        this.@enum = ((System.Collections.Generic.IEnumerable<System.Tuple<Model.UsersAndInstitutions.User, System.Collections.Immutable.ImmutableArray<System.Tuple<Questions.Attempts.TestItemAttempts, ViewModel.Results.StaticResultsItemVM>>>>)userAttempts).GetEnumerator();
                        this.ProgressState = 3;
                        readNext = true;
                        break;
                    }
                    // State 3 lasts only between opening the enumerator and the first MoveNext.
                    // Entering here skips MoveNext and goes straight to disposal and "Average".
                    case 3:
                        readNext = false;
                        break;
                    // A name was just yielded, so the next user is read.
                    case 4:
                        readNext = true;
                        break;
                    // "Average" has been yielded. The sequence ends, and case 6 keeps returning 0
                    // from then on.
                    case 5:
                        this.ProgressState = 6;
                        this.current = null;
                        return 0;
                    case 6:
                        this.current = null;
                        return 0;
                    default:
                        // The first element is null: AddColumnViews skips it but counts its row,
                        // so the column's row 0, beside the question headers, stays empty.
                        this.ProgressState = 1;
                        this.current = null;
                        return 1;
                }
                // The && short-circuits, so MoveNext runs only when readNext is true.
                if (readNext && this.@enum.MoveNext()) {
                    var userEntry = this.@enum.Current;
                    this.ProgressState = 4;
                    var nameText = new Views.BasicViewsAndStyling.Labels.MediumLarge();
                    // Names are end-aligned, matching the "Marks" and "Average" headers of this
                    // column.
                    nameText.Text = userEntry.Item1.FullName;
                    nameText.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.End;
                    this.current = nameText;
                    return 1;
                }
                // The users are exhausted. As in the header sequence, the state becomes 6 before
                // Dispose so that Close never disposes twice. State 5 then records that "Average"
                // is the final view.
                this.ProgressState = 6;
                Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<System.Collections.Generic.IEnumerator<System.Tuple<Model.UsersAndInstitutions.User, System.Collections.Immutable.ImmutableArray<System.Tuple<Questions.Attempts.TestItemAttempts, ViewModel.Results.StaticResultsItemVM>>>>>(this.@enum);
                this.@enum = null;
                this.ProgressState = 5;
                var averageText = new Views.BasicViewsAndStyling.Labels.BoldHeader();
                averageText.Text = "Average";
                averageText.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.End;
                this.current = averageText;
                return 1;
            }

            /// <summary>
            /// Same cleanup pattern, but here states 3 and 4 mean the user enumerator is open and 6
            /// means finished. A Dispose exception is rethrown only after the state is 6.
            /// </summary>
            public override void Close() {
                System.Exception ex = null;
                while (this.ProgressState != 6) {
                    try {
                        if (this.ProgressState == 3 || this.ProgressState == 4) {
                            this.ProgressState = 6;
                            Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<System.Collections.Generic.IEnumerator<System.Tuple<Model.UsersAndInstitutions.User, System.Collections.Immutable.ImmutableArray<System.Tuple<Questions.Attempts.TestItemAttempts, ViewModel.Results.StaticResultsItemVM>>>>>(this.@enum);
                        }
                        this.ProgressState = 6;
                        this.current = null;
                    } catch (System.Exception closeError) {
                        ex = closeError;
                    }
                }
                if (ex != null) {
                    throw ex;
                }
            }

            /// <summary>
            /// Cleanup is needed only while the user enumerator is open.
            /// </summary>
            public override bool CheckClose {
                get {
                    return this.ProgressState == 3 || this.ProgressState == 4;
                }
            }

            [System.Diagnostics.DebuggerNonUserCode()]
            public override Xamarin.Forms.View LastGenerated {
                get {
                    return this.current;
                }
            }

            /// <summary>
            /// Each enumeration restarts at state 0 and yields the leading null again.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            public override System.Collections.Generic.IEnumerator<Xamarin.Forms.View> GetFreshEnumerator() {
                return new UserResultsSequence(this.ResultsViewModel, null, 0, null);
            }
        }

        /// <summary>
        /// Closes the current popup through PopUp.close. It is passed to QuestionAttemptView as the
        /// close action, and it returns null, which is how F# represents unit.
        /// </summary>
        [System.Serializable()]
        internal sealed class ClosePopupAction : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ClosePopupAction() {
            }
            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit a) {
                Views.XamarinHelpers.PopUp.close();
                return null;
            }
            internal static readonly ClosePopupAction ClosePopupInstance = new ClosePopupAction();
        }

        /// <summary>
        /// Tap handler for a score cell. It opens a popup showing one user's attempts at one
        /// question.
        /// </summary>
        [System.Serializable()]
        internal sealed class ShowAttemptPopupAction : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> {
            /// <summary>
            /// Column of the tapped cell. The same index is passed on to QuestionAttemptView as
            /// Some(colN).
            /// </summary>
            public System.Int32 colN;
            public Questions.Attempts.TestItemAttempts tias;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ShowAttemptPopupAction(int colN, Questions.Attempts.TestItemAttempts tias) {
                this.colN = colN;
                this.tias = tias;
            }

            /// <summary>
            /// Each tap builds a new QuestionAttemptView and popup page. The view goes to
            /// PopUp.show as the IDisposable together with the page that holds it.
            /// </summary>
            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unit) {
                var qaView = new Views.AssignmentResults.QuestionAttemptView(tias, ClosePopupAction.ClosePopupInstance, Microsoft.FSharp.Core.FSharpOption<System.Int32>.Some(colN));
                // The padded page is created with a null argument and gets the attempt view as its
                // content.
                Views.BasicViewsAndStyling.PaddedPopupPage popupPage = new Views.BasicViewsAndStyling.PaddedPopupPage(null);
                popupPage.Content = qaView;
                var page = popupPage;
                System.IDisposable disposable = qaView;
                Views.XamarinHelpers.PopUp.show(Microsoft.FSharp.Core.FSharpOption<System.IDisposable>.Some(disposable), page);
                return null;
            }
        }

        /// <summary>
        /// Fills grid cell (colN, rowN) for one user's attempt at one question and records the
        /// score for the column summary. The same colN selects both the grid column and the slot in
        /// scoresOnStartedQuestions, so the array needs at least colN + 1 entries.
        /// </summary>
        [System.Serializable()]
        internal sealed class RecordCellScore : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<System.Int32, System.Tuple<Questions.Attempts.TestItemAttempts, ViewModel.Results.StaticResultsItemVM>, Microsoft.FSharp.Core.Unit> {
            public Xamarin.Forms.Grid mainG;
            /// <summary>
            /// One score list per column, shared by all rows. Started scores are consed on the
            /// front, so each list is in reverse row order, which a sum does not depend on.
            /// </summary>
            public Microsoft.FSharp.Collections.FSharpList<Questions.Score>[] scoresOnStartedQuestions;
            /// <summary>
            /// Grid row of the user whose attempts this instance places.
            /// </summary>
            public System.Int32 rowN;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal RecordCellScore(Xamarin.Forms.Grid mainG, Microsoft.FSharp.Collections.FSharpList<Questions.Score>[] scoresOnStartedQuestions, int rowN) {
                this.mainG = mainG;
                this.scoresOnStartedQuestions = scoresOnStartedQuestions;
                this.rowN = rowN;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(int colN, System.Tuple<Questions.Attempts.TestItemAttempts, ViewModel.Results.StaticResultsItemVM> tupledArg) {
                var tias = tupledArg.Item1;
                var itemVm = tupledArg.Item2;
                // Not-started attempts are not added, so they do not count toward the column
                // total. If 3 of 5 users started question 2, slot 2 gets 3 scores.
                if (itemVm.Status != Questions.QuestionStatus.NotStarted) {
                    scoresOnStartedQuestions[colN] = Microsoft.FSharp.Collections.FSharpList<Questions.Score>.Cons(itemVm.Score, scoresOnStartedQuestions[colN]);
                }
                Views.BasicViewsAndStyling.Labels.MediumLarge cell;
                // A not-started cell shows "  -", with no coloured background and no tap handler.
                if (itemVm.Status == Questions.QuestionStatus.NotStarted) {
                    var text_5 = new Views.BasicViewsAndStyling.Labels.MediumLarge();
                    text_5.Text = "  -";
                    cell = text_5;
                }
                else {
                    Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> showAttempt = new ShowAttemptPopupAction(colN, tias);
                    // The percentage is a black tappable span that opens the attempt popup. The
                    // following span adds the evaluation text after a space, and both go into one
                    // formatted label.
                    var gt = Views.XamarinHelpers.CreateTappableSpan(itemVm.Score.PercentageStr, showAttempt, Microsoft.FSharp.Core.FSharpOption<Xamarin.Forms.Color>.Some(Xamarin.Forms.Color.Black), null);
                    var span = new Xamarin.Forms.Span();
                    span.Text = " " + itemVm.EvalText;
                    Xamarin.Forms.FormattedString fString = Views.XamarinHelpers.CreateFormattedString(Microsoft.FSharp.Collections.FSharpList<Xamarin.Forms.Span>.Cons(gt, Microsoft.FSharp.Collections.FSharpList<Xamarin.Forms.Span>.Cons(span, Microsoft.FSharp.Collections.FSharpList<Xamarin.Forms.Span>.Empty)));
                    Xamarin.Forms.Color cellColor = Views.XamarinHelpers.ExtendXFColor.ToXamarinColor(itemVm.Color);
                    // The coloured BoxView goes into the same cell before the label. A Grid draws
                    // later children over earlier ones, so the box acts as the cell's background.
                    var bv = new Xamarin.Forms.BoxView();
                    bv.Color = cellColor;
                    mainG.Children.Add(bv, colN, rowN);
                    var text_7 = new Views.BasicViewsAndStyling.Labels.MediumLarge();
                    text_7.FormattedText = fString;
                    text_7.FontFamily = DevicePlatform.SymbolFont;
                    cell = text_7;
                }
                // Both branches place their label at the same (colN, rowN) position.
                mainG.Children.Add(cell, colN, rowN);
                return null;
            }
        }

        [System.Serializable()]
        internal sealed partial class ResultsRowBuilder : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<System.Int32, System.Tuple<Model.UsersAndInstitutions.User, System.Collections.Immutable.ImmutableArray<System.Tuple<Questions.Attempts.TestItemAttempts, ViewModel.Results.StaticResultsItemVM>>>, Microsoft.FSharp.Core.Unit> {
            /// <summary>
            /// Count of test items in the test.
            /// </summary>
            public System.Int32 nTestItems;
            /// <summary>
            /// Grid that the row cells are added to.
            /// </summary>
            public Xamarin.Forms.Grid mainG;
            /// <summary>
            /// The same per-column score array that RecordCellScore fills, shared by all rows.
            /// </summary>
            public Microsoft.FSharp.Collections.FSharpList<Questions.Score>[] scoresOnStartedQuestions;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ResultsRowBuilder(int nTestItems, Xamarin.Forms.Grid mainG, Microsoft.FSharp.Collections.FSharpList<Questions.Score>[] scoresOnStartedQuestions) {
                this.nTestItems = nTestItems;
                this.mainG = mainG;
                this.scoresOnStartedQuestions = scoresOnStartedQuestions;
            }
        }

        /// <summary>
        /// Async body that completes at once with unit by calling OnSuccess with null.
        /// ReturnUnitAsyncFunc uses it to end the success path.
        /// </summary>
        [System.Serializable()]
        internal sealed class SuccessContinuation : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal SuccessContinuation() {
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
                return ctxt.OnSuccess(null);
            }
            internal static readonly SuccessContinuation SuccessContinuationInstance = new SuccessContinuation();
        }

        /// <summary>
        /// Binder that ignores its input and returns an async that has already completed. Binding
        /// to it drops the previous step's result and finishes.
        /// </summary>
        [System.Serializable()]
        internal sealed class ReturnUnitAsyncFunc : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnUnitAsyncFunc() {
            }
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unit) {
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync(SuccessContinuation.SuccessContinuationInstance);
            }
            internal static readonly ReturnUnitAsyncFunc ReturnUnitAsyncInstance = new ReturnUnitAsyncFunc();
        }

        /// <summary>
        /// Runs the computation in the given activation, then passes its unit result to the binder.
        /// </summary>
        [System.Serializable()]
        internal sealed class BindAsyncStep : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal BindAsyncStep(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder) {
                this.computation = computation;
                this.binder = binder;
            }

            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind(ctxt, this.computation, this.binder);
            }
        }

        /// <summary>
        /// Maps the saver's boolean to a message: true gives Ok "File saved" and false gives Error
        /// "Save cancelled". It shows the message, then completes through ReturnUnitAsyncFunc.
        /// </summary>
        [System.Serializable()]
        internal sealed class ShowSaveResult : Microsoft.FSharp.Core.FSharpFunc<System.Boolean, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
            public Views.XamarinHelpers.MsgLabel msgLbl;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ShowSaveResult(Views.XamarinHelpers.MsgLabel msgLbl) {
                this.msgLbl = msgLbl;
            }

            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(bool saved) {
                Microsoft.FSharp.Core.FSharpResult<System.String, System.String> message;
                if (saved) {
                    message = Microsoft.FSharp.Core.FSharpResult<System.String, System.String>.NewOk("File saved");
                }
                else {
                    message = Microsoft.FSharp.Core.FSharpResult<System.String, System.String>.NewError("Save cancelled");
                }
                var x = msgLbl.ShowAsync(message, null);
                Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder = ReturnUnitAsyncFunc.ReturnUnitAsyncInstance;
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync(new BindAsyncStep(x, binder));
            }
        }

        /// <summary>
        /// Runs the save computation and passes its boolean result to ShowSaveResult.
        /// </summary>
        [System.Serializable()]
        internal sealed class BindSaveResult : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<System.Boolean> computation;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<System.Boolean, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal BindSaveResult(Microsoft.FSharp.Control.FSharpAsync<bool> computation, Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder) {
                this.computation = computation;
                this.binder = binder;
            }

            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind(ctxt, this.computation, this.binder);
            }
        }

        /// <summary>
        /// Body of the delayed save. When run, it builds the CSV save data from the view model,
        /// gets the save computation from the file saver, and binds its result to ShowSaveResult on
        /// the same label.
        /// </summary>
        [System.Serializable()]
        internal sealed class SaveFileStep : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
            public ViewModel.Results.StaticResultsVM ResultsViewModel;
            public ViewModel.FileLoaderSaver.FileLoaderSaver FileSaver;
            public Views.XamarinHelpers.MsgLabel msgLbl;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal SaveFileStep(ViewModel.Results.StaticResultsVM srvm, ViewModel.FileLoaderSaver.FileLoaderSaver fs, Views.XamarinHelpers.MsgLabel msgLbl) {
                this.ResultsViewModel = srvm;
                this.FileSaver = fs;
                this.msgLbl = msgLbl;
            }

            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar) {
                // These calls happen only when the delayed async runs, inside the try-with. An
                // exception here therefore reaches SaveErrorHandler instead of escaping to the
                // caller.
                var fsd = ResultsViewModel.CsvFileSaveData();
                var saveTask = FileSaver.SaveFileAsync(fsd);
                Microsoft.FSharp.Core.FSharpFunc<System.Boolean, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> showResult = new ShowSaveResult(msgLbl);
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync(new BindSaveResult(saveTask, showResult));
            }
        }

        /// <summary>
        /// Returns Some for every exception, so no exception is filtered out. Each one becomes the
        /// "Error saving files" message, and the async then ends with unit.
        /// </summary>
        [System.Serializable()]
        internal sealed class SaveErrorHandler : Microsoft.FSharp.Core.FSharpFunc<System.Exception, Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>> {
            public Views.XamarinHelpers.MsgLabel msgLbl;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal SaveErrorHandler(Views.XamarinHelpers.MsgLabel msgLbl) {
                this.msgLbl = msgLbl;
            }

            public override Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> Invoke(System.Exception error) {
                return Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>.Some(ResultsFactory.ReportSaveError(msgLbl, error));
            }
        }

        /// <summary>
        /// Runs the save computation under AsyncPrimitives.TryWith, with a SaveErrorHandler bound
        /// to the same message label.
        /// </summary>
        [System.Serializable()]
        internal sealed class TryWithMessage : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
            public Views.XamarinHelpers.MsgLabel msgLbl;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal TryWithMessage(Views.XamarinHelpers.MsgLabel msgLbl, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation) {
                this.msgLbl = msgLbl;
                this.computation = computation;
            }

            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
                return Microsoft.FSharp.Control.AsyncPrimitives.TryWith(ctxt, this.computation, new SaveErrorHandler(msgLbl));
            }
        }

        /// <summary>
        /// Wraps the delayed save step in the try-with, so errors and outcomes of one save go to
        /// the same message label.
        /// </summary>
        [System.Serializable()]
        internal sealed class SaveFilesAsync : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
            public ViewModel.Results.StaticResultsVM ResultsViewModel;
            public ViewModel.FileLoaderSaver.FileLoaderSaver FileSaver;
            public Views.XamarinHelpers.MsgLabel msgLbl;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal SaveFilesAsync(ViewModel.Results.StaticResultsVM srvm, ViewModel.FileLoaderSaver.FileLoaderSaver fs, Views.XamarinHelpers.MsgLabel msgLbl) {
                this.ResultsViewModel = srvm;
                this.FileSaver = fs;
                this.msgLbl = msgLbl;
            }

            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unitVar) {
                // Delay keeps SaveFileStep from running until the async starts inside TryWith.
                // Calling it directly would raise its exceptions before the handler is in place.
                var saveComputation = Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(new SaveFileStep(ResultsViewModel, FileSaver, msgLbl));
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync(new TryWithMessage(msgLbl, saveComputation));
            }
        }

        /// <summary>
        /// Delays building the whole save pipeline until the async starts. Each run rebuilds the
        /// pipeline and reads fresh CSV data from the view model.
        /// </summary>
        [System.Serializable()]
        internal sealed class SaveFilesThunk : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
            public ViewModel.Results.StaticResultsVM ResultsViewModel;
            public ViewModel.FileLoaderSaver.FileLoaderSaver FileSaver;
            public Views.XamarinHelpers.MsgLabel msgLbl;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal SaveFilesThunk(ViewModel.Results.StaticResultsVM srvm, ViewModel.FileLoaderSaver.FileLoaderSaver fs, Views.XamarinHelpers.MsgLabel msgLbl) {
                this.ResultsViewModel = srvm;
                this.FileSaver = fs;
                this.msgLbl = msgLbl;
            }

            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unit) {
                return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Microsoft.FSharp.Core.Unit>(new SaveFilesAsync(ResultsViewModel, FileSaver, msgLbl));
            }
        }

        /// <summary>
        /// Async body that completes at once with unit. It ends the error-message path through
        /// ReturnUnitAsyncThunk.
        /// </summary>
        [System.Serializable()]
        internal sealed class CompletedAsyncContinuation : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal CompletedAsyncContinuation() {
            }
            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
                return ctxt.OnSuccess(null);
            }
            internal static readonly CompletedAsyncContinuation CompletedAsyncInstance = new CompletedAsyncContinuation();
        }

        /// <summary>
        /// Binder that ignores its input and returns the completed async from
        /// CompletedAsyncContinuation.
        /// </summary>
        [System.Serializable()]
        internal sealed class ReturnUnitAsyncThunk : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ReturnUnitAsyncThunk() {
            }
            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unit) {
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync(CompletedAsyncContinuation.CompletedAsyncInstance);
            }
            internal static readonly ReturnUnitAsyncThunk ReturnUnitAsyncThunkInstance = new ReturnUnitAsyncThunk();
        }

        /// <summary>
        /// Runs the error-message computation, then the binder. ReportSaveError builds it with
        /// ReturnUnitAsyncThunk, so the result is unit.
        /// </summary>
        [System.Serializable()]
        internal sealed class BindUnitAsync : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn> {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal BindUnitAsync(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder) {
                this.computation = computation;
                this.binder = binder;
            }

            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt) {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind(ctxt, this.computation, this.binder);
            }
        }

        /// <summary>
        /// Creates a CSVSaverV from the captured view model and the file saver it is given.
        /// </summary>
        [System.Serializable()]
        internal sealed class CsvSaverFactory : Microsoft.FSharp.Core.FSharpFunc<ViewModel.FileLoaderSaver.FileLoaderSaver, Views.AssignmentResults.CSVSaverV> {
            public ViewModel.Results.StaticResultsVM ResultsViewModel;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal CsvSaverFactory(ViewModel.Results.StaticResultsVM srvm) {
                this.ResultsViewModel = srvm;
            }

            public override Views.AssignmentResults.CSVSaverV Invoke(ViewModel.FileLoaderSaver.FileLoaderSaver fs) {
                return new Views.AssignmentResults.CSVSaverV(ResultsViewModel, fs);
            }
        }

        /// <summary>
        /// Returns the logical negation of its input. Holds no state, so the shared instance serves
        /// every call.
        /// </summary>
        [System.Serializable()]
        internal sealed class NegateBool : Microsoft.FSharp.Core.FSharpFunc<System.Boolean, System.Boolean> {
            [System.Diagnostics.DebuggerNonUserCode()]
            internal NegateBool() {
            }
            public override bool Invoke(bool value) {
                return !value;
            }
            internal static readonly NegateBool NegateBoolInstance = new NegateBool();
        }

        /// <summary>
        /// Reacts to the selected results. A selection fills the results and download containers,
        /// and no selection empties both.
        /// </summary>
        [System.Serializable()]
        internal sealed class ShowResultsSelection : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpOption<ViewModel.Results.StaticResultsVM>, Microsoft.FSharp.Core.Unit> {
            /// <summary>
            /// Optional file saver, passed on unchanged to each new StaticResultsV.
            /// </summary>
            public Microsoft.FSharp.Core.FSharpOption<ViewModel.FileLoaderSaver.FileLoaderSaver> fileSaverOpt;
            public Xamarin.Forms.ContentView ResultsContainer;
            public Xamarin.Forms.ContentView DownloadContainer;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ShowResultsSelection(Microsoft.FSharp.Core.FSharpOption<ViewModel.FileLoaderSaver.FileLoaderSaver> fileSaverOpt, Xamarin.Forms.ContentView srvCv, Xamarin.Forms.ContentView dlCv) {
                this.fileSaverOpt = fileSaverOpt;
                this.ResultsContainer = srvCv;
                this.DownloadContainer = dlCv;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.FSharpOption<ViewModel.Results.StaticResultsVM> srvmOpt) {
                // F# represents None as null, so a non-null option means a result set is selected.
                if (srvmOpt != null) {
                    var some = srvmOpt;
                    var srvm = some.Value;
                    // A new StaticResultsV is built on every selection. Its markbook replaces
                    // whatever the results container held before.
                    var staticResV = new Views.AssignmentResults.StaticResultsV(srvm, fileSaverOpt);
                    ResultsContainer.Content = staticResV.markbook;
                    Xamarin.Forms.ContentView downloadView = DownloadContainer;
                    var saverOpt = staticResV.csvSaverOpt;
                    // When the view has no CSV saver, the download container is set to null, which
                    // removes any earlier saver view.
                    Views.AssignmentResults.CSVSaverV saver = (saverOpt == null) ? null : saverOpt.Value;
                    downloadView.Content = saver;
                    return null;
                }
                // No selection: both containers are emptied.
                ResultsContainer.Content = null;
                DownloadContainer.Content = null;
                return null;
            }
        }

        /// <summary>
        /// Shows only failures. An Ok result is ignored, and an Error shows its text on the message
        /// label.
        /// </summary>
        [System.Serializable()]
        internal sealed class ShowErrorOnFailure : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, System.String>, Microsoft.FSharp.Core.Unit> {
            public Views.XamarinHelpers.MsgLabel msgLbl;
            [System.Diagnostics.DebuggerNonUserCode()]
            internal ShowErrorOnFailure(Views.XamarinHelpers.MsgLabel msgLbl) {
                this.msgLbl = msgLbl;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, System.String> s) {
                if (s.Tag == Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, System.String>.Tags.Error) {
                    var msg = s.ErrorValue;
                    var x = msgLbl.ShowAsync(Microsoft.FSharp.Core.FSharpResult<System.String, System.String>.NewError(msg), null);
                    // FSharpAsync.Start does not wait, so Invoke returns immediately while the
                    // message is shown in the background.
                    Microsoft.FSharp.Control.FSharpAsync.Start(x, null);
                    return null;
                }
                return null;
            }
        }
    }
}
