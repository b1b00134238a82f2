/*
 * Supplies the F# function values and lazy view sequences behind the test screens of a
 * Xamarin.Forms app. Click, visibility and disposal handlers forward to a captured page, button or
 * TestVM, and helpers build the summary table rows and their labels. Two GeneratedSequenceBase
 * state machines produce the child views of the summary page and of the test layout, and each
 * fresh enumeration starts again from state 0. Starting an exam runs in order: ExamStartPrompt
 * picks an alert from the exam times, BindAsyncBool passes the answer to ConfirmStartHandler, and
 * that handler starts the assignment and then selects the clicked item. TestItemUpdater shares the
 * currentTiv field on the test control, disposing the previous item view before storing the next,
 * while ClickWithDelay makes a prev/next press act at once and then wait 300 ms.
 */
using System;
using Microsoft.FSharp.Core;
using Views;
using ViewModel;
using static Views.XamarinHelpers;

namespace QuestionViews
{
    internal static partial class TestPageHelpers
    {
        /// <summary>
        /// Creates a centered MediumLarge label in the platform symbol font. SummaryRowBuilder uses
        /// it for the status, marks and percentage cells, so all three strings from the view model
        /// share one alignment and font.
        /// </summary>
        internal static Views.BasicViewsAndStyling.Labels.MediumLarge CreateSymbolLabel(string text)
        {
            Views.BasicViewsAndStyling.Labels.MediumLarge label = new Views.BasicViewsAndStyling.Labels.MediumLarge();
            label.Text = text;
            label.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center;
            label.FontFamily = DevicePlatform.SymbolFont;
            return label;
        }

        /// <summary>
        /// F# function value that maps a tag to its name through TagModule.Name. It captures
        /// nothing, so the single shared Instance can be passed wherever such a function is needed.
        /// </summary>
        [Serializable]
        internal sealed class TagNameFunc : Microsoft.FSharp.Core.FSharpFunc<EduTypes.Tag, string>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal TagNameFunc()
            {
            }

            public override string Invoke(EduTypes.Tag tag)
            {
                return EduTypes.TagModule.Name(tag);
            }

            internal static readonly TagNameFunc Instance = new TagNameFunc();
        }

        [Serializable]
        internal sealed partial class NavClickClosure : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// Function value that calls navClick on the captured summary page with the captured
            /// item number when it is invoked with unit. Returning null is how F# unit is
            /// represented, and every unit-returning Invoke below follows the same rule.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Views.Test.SummaryPage @this;
            public int itemNo;

            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unit)
            {
                @this.navClick(itemNo, unit);
                return null;
            }
        }

        /// <summary>
        /// Function value that ignores the index it receives and always returns GridLength.Auto, so
        /// any row or column sized through it fits its content. It keeps no state, hence the shared
        /// Instance.
        /// </summary>
        [Serializable]
        internal sealed class AutoGridLengthFunc : Microsoft.FSharp.Core.FSharpFunc<int, Xamarin.Forms.GridLength>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal AutoGridLengthFunc()
            {
            }

            public override Xamarin.Forms.GridLength Invoke(int index)
            {
                return Xamarin.Forms.GridLength.Auto;
            }

            internal static readonly AutoGridLengthFunc Instance = new AutoGridLengthFunc();
        }

        [Serializable]
        internal sealed partial class NavClickIndexClosure : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// Forwards the same way as NavClickClosure but captures a row index. SummaryRowBuilder
            /// creates one per row, so tapping the link for item i calls navClick(i).
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Views.Test.SummaryPage @this;
            public int index;

            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unit)
            {
                @this.navClick(index, unit);
                return null;
            }
        }

        [Serializable]
        internal sealed partial class SummaryRowBuilder : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, Questions.TestItem, Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// Two-argument function value in the optimized F# form, so a caller can pass the index
            /// and the item in one call; it adds one row to tableInfo for each test item. The from
            /// and until instants are passed unchanged to StatusMarksPercentage, which computes the
            /// row's text.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Views.Test.SummaryPage @this;
            public Xamarin.Forms.Grid tableInfo;
            public FSUtils.Instant until;
            public FSUtils.Instant @from;

            public override Microsoft.FSharp.Core.Unit Invoke(int i, Questions.TestItem ti)
            {
                // The link shows a one-based label while navClick gets the zero-based index: for i
                // = 0 the text is "Q1" and a tap calls navClick(0).
                Views.BasicViewsAndStyling.Labels.LinkLabel link = new Views.BasicViewsAndStyling.Labels.LinkLabel("Q" + (i + 1).ToString(), new NavClickIndexClosure(@this, i), null);
                link.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center;
                // Item1, Item2 and Item3 of the tuple fill the status, marks and percentage
                // columns in that order.
                System.Tuple<string, string, string> summary = ViewModel.Test.SummaryPageVM.StatusMarksPercentage(ti, @from, until);
                Views.BasicViewsAndStyling.Labels.MediumLarge statusLabel = CreateSymbolLabel(summary.Item1);
                Views.BasicViewsAndStyling.Labels.MediumLarge marksLabel = CreateSymbolLabel(summary.Item2);
                Views.BasicViewsAndStyling.Labels.MediumLarge percentageLabel = CreateSymbolLabel(summary.Item3);
                // Rows are offset by one, so item 0 lands in grid row 1. The four views fill the
                // row's cells in list order: link, status, marks, percentage.
                Views.XamarinHelpers.AddRowViews(tableInfo, i + 1,
                    Microsoft.FSharp.Collections.FSharpList<Xamarin.Forms.View>.Cons(link,
                    Microsoft.FSharp.Collections.FSharpList<Xamarin.Forms.View>.Cons(statusLabel,
                    Microsoft.FSharp.Collections.FSharpList<Xamarin.Forms.View>.Cons(marksLabel,
                    Microsoft.FSharp.Collections.FSharpList<Xamarin.Forms.View>.Cons(percentageLabel,
                    Microsoft.FSharp.Collections.FSharpList<Xamarin.Forms.View>.Empty)))));
                return null;
            }
        }

        /// <summary>
        /// Lazy sequence of the summary page's views, written as a state machine on F#'s
        /// GeneratedSequenceBase. It yields every view in assignmentInfoViews, then tagV, then
        /// bigStartButton, then a new Frame around tableInfo, and then ends. pc holds the state: 0
        /// not started, 1 or 2 while the inner enumerator is open, 3 and 4 for the fixed views, 5
        /// and 6 finished. A GenerateNext result of 1 means current holds the next view, and 0
        /// means the sequence has ended.
        /// </summary>
        [Serializable]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        [System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class SummaryViewsSequence : Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<Xamarin.Forms.View>
        {
            public Microsoft.FSharp.Collections.FSharpList<Xamarin.Forms.View> assignmentInfoViews;
            public Xamarin.Forms.Button bigStartButton;
            public Views.Test.TagV tagV;
            public Xamarin.Forms.Grid tableInfo;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public System.Collections.Generic.IEnumerator<Xamarin.Forms.View> @enum;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public int pc;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Xamarin.Forms.View current;

            /// <summary>
            /// Stores every argument as given. GetFreshEnumerator passes a null enumerator, pc 0
            /// and no current view, so a new enumeration starts from the beginning.
            /// </summary>
            public SummaryViewsSequence(Microsoft.FSharp.Collections.FSharpList<Xamarin.Forms.View> assignmentInfoViews, Xamarin.Forms.Button bigStartButton, Views.Test.TagV tagV, Xamarin.Forms.Grid tableInfo, System.Collections.Generic.IEnumerator<Xamarin.Forms.View> @enum, int pc, Xamarin.Forms.View current)
            {
                this.assignmentInfoViews = assignmentInfoViews;
                this.bigStartButton = bigStartButton;
                this.tagV = tagV;
                this.tableInfo = tableInfo;
                this.@enum = @enum;
                this.pc = pc;
                this.current = current;
            }

            public override int GenerateNext(ref System.Collections.Generic.IEnumerable<Xamarin.Forms.View> next)
            {
                bool advance;
                // On the first call pc is 0, so the default branch opens the enumerator. After
                // that, pc 2 means the last view came from the list and the list should be
                // advanced again.
                switch (pc)
                {
                    case 1:
                        advance = false;
                        break;
                    case 2:
                        advance = true;
                        break;
                    case 3:
                        // The next state, 4, yields the frame, so bigStartButton always comes
                        // directly after tagV.
                        pc = 4;
                        current = bigStartButton;
                        return 1;
                    case 4:
                        pc = 5;
                        // The frame is built on the call that yields it, so each enumeration of
                        // the sequence makes its own Frame around the same tableInfo grid.
                        Xamarin.Forms.Frame frame = new Xamarin.Forms.Frame();
                        frame.Content = tableInfo;
                        frame.OutlineColor = Xamarin.Forms.Color.FromRgb(150, 45, 62);
                        // The padding scales with the device: with scaleFactor 2, each side gets
                        // 16 units.
                        frame.Padding = new Xamarin.Forms.Thickness(8d * DevicePlatform.scaleFactor);
                        frame.HorizontalOptions = Xamarin.Forms.LayoutOptions.CenterAndExpand;
                        current = frame;
                        return 1;
                    // State 5 is reached only after the frame has been yielded. It moves to 6 and
                    // reports the end, and state 6 keeps reporting the end on any later call.
                    case 5:
                        pc = 6;
                        current = null;
                        return 0;
                    case 6:
                        current = null;
                        return 0;
                    default:
                        @enum = ((System.Collections.Generic.IEnumerable<Xamarin.Forms.View>)assignmentInfoViews).GetEnumerator();
                        pc = 1;
                        advance = true;
                        break;
                }
                // With an empty assignmentInfoViews the first MoveNext fails and the sequence goes
                // straight on to tagV.
                if (advance && @enum.MoveNext())
                {
                    pc = 2;
                    current = @enum.Current;
                    return 1;
                }
                // pc is set to 6 before Dispose, so if disposing throws, the sequence counts as
                // finished and Close will not dispose the enumerator a second time. pc becomes 3
                // only after disposal succeeds.
                pc = 6;
                Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<System.Collections.Generic.IEnumerator<Xamarin.Forms.View>>(@enum);
                @enum = null;
                pc = 3;
                current = tagV;
                return 1;
            }

            /// <summary>
            /// Runs when enumeration stops early. Only states 1 and 2 own an open enumerator, so
            /// only they dispose it. An exception from disposal is kept, unwrapped from
            /// RuntimeWrappedException if needed, and rethrown after pc has been forced to 6.
            /// Because pc is 6 after the first pass, the loop runs at most once.
            /// </summary>
            public override void Close()
            {
                System.Exception error = null;
                while (pc != 6)
                {
                    try
                    {
                        if (pc == 1 || pc == 2)
                        {
                            pc = 6;
                            Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.Dispose<System.Collections.Generic.IEnumerator<Xamarin.Forms.View>>(@enum);
                        }
                        pc = 6;
                        current = null;
                    }
                    catch (System.Exception e)
                    {
                        error = (System.Exception)(e is System.Runtime.CompilerServices.RuntimeWrappedException wrapped ? wrapped.WrappedException : e);
                    }
                }
                if (error != null)
                {
                    throw error;
                }
            }

            /// <summary>
            /// True only while the inner enumerator is open, which tells the base class that Close
            /// has work to do.
            /// </summary>
            public override bool CheckClose
            {
                get
                {
                    return pc == 1 || pc == 2;
                }
            }

            /// <summary>
            /// The view from the last GenerateNext call that returned 1.
            /// </summary>
            public override Xamarin.Forms.View LastGenerated
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return current;
                }
            }

            /// <summary>
            /// Each enumeration gets a new instance in state 0 that shares the captured views, so
            /// enumerating twice yields the list again from its start.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public override System.Collections.Generic.IEnumerator<Xamarin.Forms.View> GetFreshEnumerator()
            {
                return new SummaryViewsSequence(assignmentInfoViews, bigStartButton, tagV, tableInfo, null, 0, null);
            }
        }

        /// <summary>
        /// Async body that completes at once with false. ExamStartPrompt wraps it with MakeAsync as
        /// the answer for an exam that has not started, so ConfirmStartHandler receives false and
        /// does nothing.
        /// </summary>
        [Serializable]
        internal sealed class AsyncFalseFunc : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<bool>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal AsyncFalseFunc()
            {
            }

            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<bool> ctxt)
            {
                return ctxt.OnSuccess(false);
            }

            internal static readonly AsyncFalseFunc Instance = new AsyncFalseFunc();
        }

        [Serializable]
        internal sealed partial class ConfirmStartHandler : Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
        {
            /// <summary>
            /// Continuation of the exam start dialog: given the user's answer, it starts the
            /// assignment and opens the clicked item.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Views.Test.SummaryPage @this;
            public int clickNavItem;

            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(bool confirmed)
            {
                // On true, the assignment is started before SetItem moves to clickNavItem; on
                // false, nothing changes. Both branches return an async that completes without
                // doing any work.
                if (confirmed)
                {
                    @this.AssignmentSettingsOption.Value.StartAssignment();
                    @this.TestViewModel.SetItem(Microsoft.FSharp.Core.FSharpOption<int>.Some(clickNavItem));
                    return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                else
                {
                    return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
            }
        }

        /// <summary>
        /// Async body that runs computation and passes its bool result to binder in the same async
        /// context. ExamStartPrompt uses it to feed the dialog answer into ConfirmStartHandler.
        /// </summary>
        [Serializable]
        internal sealed class BindAsyncBool : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<bool> computation;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;

            [System.Diagnostics.DebuggerNonUserCode]
            internal BindAsyncBool(Microsoft.FSharp.Control.FSharpAsync<bool> computation, Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt)
            {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, bool>(ctxt, computation, binder);
            }
        }

        [Serializable]
        internal sealed partial class ExamStartPrompt : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
        {
            /// <summary>
            /// Builds the async that runs when an exam item is clicked. It chooses a prompt from
            /// es's start and end times, then binds the answer to ConfirmStartHandler for
            /// clickNavItem.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Views.Test.SummaryPage @this;
            public int clickNavItem;
            public Questions.ExamSettings es;

            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unit)
            {
                Microsoft.FSharp.Control.FSharpAsync<bool> confirmation;
                // Before the start time the user sees only an information alert, and the answer is
                // a ready-made false, so nothing starts.
                if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericGreaterThanIntrinsic<FSUtils.Instant>(es.StartTime, FSUtils.Instant.Now))
                {
                    Microsoft.FSharp.Core.FSharpFunc<System.Tuple<string, string>, Microsoft.FSharp.Core.Unit> simpleAlert = @this.displayAlert.simple;
                    FSUtils.Instant startTime = es.StartTime;
                    simpleAlert.Invoke(new System.Tuple<string, string>("Exam hasn't started", "You will be able to view the exam after the start date: " + startTime.LocalTimeString(null)));
                    confirmation = Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<bool>(AsyncFalseFunc.Instance);
                }
                else if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericLessOrEqualIntrinsic<FSUtils.Instant>(es.EndTime, FSUtils.Instant.Now))
                {
                    // Once EndTime is now or earlier, the user is asked with OK/Cancel. Confirming
                    // still starts the assignment and opens the item, because ConfirmStartHandler
                    // does not check the times.
                    confirmation = @this.displayAlert.okCancel.Invoke(new System.Tuple<string, string>("Exam past due", "The exam has ended, but you can still view the questions."));
                }
                else
                {
                    // While the exam is open, the time offered is the smaller of the time until
                    // EndTime and ExamLength. With a 2-hour ExamLength and 45 minutes left,
                    // timeLeft is 45 minutes; with 3 hours left, it is the full 2 hours. Now is
                    // read again to compute the result, so the value reflects that second reading.
                    FSUtils.Instant endTime = es.EndTime;
                    FSUtils.Instant now = FSUtils.Instant.Now;
                    System.TimeSpan timeLeft;
                    if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericLessOrEqualIntrinsic<System.TimeSpan>(endTime - now, es.ExamLength))
                    {
                        endTime = es.EndTime;
                        now = FSUtils.Instant.Now;
                        timeLeft = endTime - now;
                    }
                    else
                    {
                        timeLeft = es.ExamLength;
                    }
                    // The inner format writes the TimeSpan's hours and minutes components, so 1
                    // hour 30 minutes becomes "1h 30m".
                    confirmation = @this.displayAlert.okCancel.Invoke(new System.Tuple<string, string>("Start Exam", System.String.Format("Once you begin you will have {0} to complete.", System.String.Format("{0:%h}h {0:%m}m", timeLeft))));
                }
                Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> onConfirm = new ConfirmStartHandler(@this, clickNavItem);
                // Nothing runs until the returned async is started. Then the chosen dialog result
                // is awaited and passed to ConfirmStartHandler.
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new BindAsyncBool(confirmation, onConfirm));
            }
        }

        /// <summary>
        /// Function value that opens a new Test page for the captured record's Guid through the
        /// view-model navigation.
        /// </summary>
        [Serializable]
        internal sealed class OpenTestPageAction : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
        {
            public EduTypes.TestRecord tr;

            [System.Diagnostics.DebuggerNonUserCode]
            internal OpenTestPageAction(EduTypes.TestRecord tr)
            {
                this.tr = tr;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unit)
            {
                ViewModel.Navigation.goToNewPage(Model.Navigation.NavPageRecord.NewTest(tr.Guid));
                return null;
            }
        }

        /// <summary>
        /// Sets the captured label's text from an optional message. With no message it shows a
        /// past-due notice, and when asvm.CanEditQuestions is true it adds a tappable "View
        /// editable questions." span that opens the test page. With a message it shows that message
        /// as plain text.
        /// </summary>
        [Serializable]
        internal sealed class PastDueLabelUpdater : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpOption<string>, Microsoft.FSharp.Core.Unit>
        {
            public ViewModel.Question.AssignmentSettingsVM asvm;
            public EduTypes.TestRecord tr;
            public Xamarin.Forms.Label l;

            [System.Diagnostics.DebuggerNonUserCode]
            internal PastDueLabelUpdater(ViewModel.Question.AssignmentSettingsVM asvm, EduTypes.TestRecord tr, Xamarin.Forms.Label l)
            {
                this.asvm = asvm;
                this.tr = tr;
                this.l = l;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.FSharpOption<string> message)
            {
                // An F# option holding None is represented as null, so this is the no-message
                // case.
                if (message == null)
                {
                    Microsoft.FSharp.Collections.FSharpList<Xamarin.Forms.Span> spans;
                    if (asvm.CanEditQuestions)
                    {
                        Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> openTest = new OpenTestPageAction(tr);
                        Xamarin.Forms.Span pastDue = new Xamarin.Forms.Span();
                        pastDue.Text = "Assignment past due. ";
                        Xamarin.Forms.Span editLink = Views.XamarinHelpers.CreateTappableSpan("View editable questions.", openTest, null, null);
                        editLink.ForegroundColor = Xamarin.Forms.Color.LightYellow;
                        spans = Microsoft.FSharp.Collections.FSharpList<Xamarin.Forms.Span>.Cons(pastDue, Microsoft.FSharp.Collections.FSharpList<Xamarin.Forms.Span>.Cons(editLink, Microsoft.FSharp.Collections.FSharpList<Xamarin.Forms.Span>.Empty));
                    }
                    else
                    {
                        Xamarin.Forms.Span pastDue = new Xamarin.Forms.Span();
                        pastDue.Text = "Assignment past due. ";
                        spans = Microsoft.FSharp.Collections.FSharpList<Xamarin.Forms.Span>.Cons(pastDue, Microsoft.FSharp.Collections.FSharpList<Xamarin.Forms.Span>.Empty);
                    }
                    // This branch sets FormattedText from the spans, while the other branch sets
                    // Text instead.
                    l.FormattedText = Views.XamarinHelpers.CreateFormattedString(spans);
                    return null;
                }
                else
                {
                    l.Text = message.Value;
                    return null;
                }
            }
        }

        [Serializable]
        internal sealed partial class PrevNextAsyncClickFunc : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
        {
            /// <summary>
            /// Function value that returns the captured button's asyncClick computation.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Views.Test.PrevNextButton @this;

            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unit)
            {
                return @this.asyncClick();
            }
        }

        /// <summary>
        /// Async body that completes at once with unit.
        /// </summary>
        [Serializable]
        internal sealed class AsyncUnitZeroFunc : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal AsyncUnitZeroFunc()
            {
            }

            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt)
            {
                return ctxt.OnSuccess(null);
            }

            internal static readonly AsyncUnitZeroFunc Instance = new AsyncUnitZeroFunc();
        }

        /// <summary>
        /// Continuation that ignores its unit input and returns an async that completes
        /// immediately. ClickWithDelay uses it as the step after the sleep.
        /// </summary>
        [Serializable]
        internal sealed class UnitAsyncFunc : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal UnitAsyncFunc()
            {
            }

            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unit)
            {
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(AsyncUnitZeroFunc.Instance);
            }

            internal static readonly UnitAsyncFunc Instance = new UnitAsyncFunc();
        }

        /// <summary>
        /// Async body that runs computation, then the async returned by binder, in the same
        /// context. ClickWithDelay uses it to chain the 300 ms sleep with an empty step.
        /// </summary>
        [Serializable]
        internal sealed class BindUnitAsync : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Control.AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder;

            [System.Diagnostics.DebuggerNonUserCode]
            internal BindUnitAsync(Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> computation, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override Microsoft.FSharp.Control.AsyncReturn Invoke(Microsoft.FSharp.Control.AsyncActivation<Microsoft.FSharp.Core.Unit> ctxt)
            {
                return Microsoft.FSharp.Control.AsyncPrimitives.Bind<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>(ctxt, computation, binder);
            }
        }

        [Serializable]
        internal sealed partial class ClickWithDelay : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>>
        {
            /// <summary>
            /// Function value for a prev/next button press that acts first and waits afterwards.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Views.Test.PrevNextButton @this;

            public override Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.Unit unit)
            {
                // The click runs synchronously when Invoke is called, before the returned async is
                // started; only the wait belongs to the async.
                @this.click.Invoke(null);
                // The returned async finishes 300 ms after it starts and does nothing else.
                Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit> delay = Microsoft.FSharp.Control.FSharpAsync.Sleep(300);
                Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Control.FSharpAsync<Microsoft.FSharp.Core.Unit>> continuation = UnitAsyncFunc.Instance;
                return Microsoft.FSharp.Control.AsyncPrimitives.MakeAsync<Microsoft.FSharp.Core.Unit>(new BindUnitAsync(delay, continuation));
            }
        }

        /// <summary>
        /// Forwards to TestVM.PrevClicked when invoked.
        /// </summary>
        [Serializable]
        internal sealed class PrevClickHandler : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
        {
            public ViewModel.Test.TestVM vm;

            [System.Diagnostics.DebuggerNonUserCode]
            internal PrevClickHandler(ViewModel.Test.TestVM vm)
            {
                this.vm = vm;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unit)
            {
                vm.PrevClicked();
                return null;
            }
        }

        /// <summary>
        /// Forwards to TestVM.NextClicked when invoked.
        /// </summary>
        [Serializable]
        internal sealed class NextClickHandler : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
        {
            public ViewModel.Test.TestVM vm;

            [System.Diagnostics.DebuggerNonUserCode]
            internal NextClickHandler(ViewModel.Test.TestVM vm)
            {
                this.vm = vm;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unit)
            {
                vm.NextClicked();
                return null;
            }
        }

        /// <summary>
        /// Forwards to TestVM.GoToSummary when invoked.
        /// </summary>
        [Serializable]
        internal sealed class GoToSummaryHandler : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
        {
            public ViewModel.Test.TestVM vm;

            [System.Diagnostics.DebuggerNonUserCode]
            internal GoToSummaryHandler(ViewModel.Test.TestVM vm)
            {
                this.vm = vm;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unit)
            {
                vm.GoToSummary();
                return null;
            }
        }

        /// <summary>
        /// Lazy sequence of the test page layout on GeneratedSequenceBase. When vm.Authorized is
        /// false it first yields a SubscribeMessage. In both cases it then hands over the list
        /// assignmentInfoBar, qBarG, itemV as the rest of the sequence. pc is 0 before the start, 1
        /// after the subscribe message, 2 after the hand-over and 3 when finished.
        /// </summary>
        [Serializable]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        [System.Runtime.CompilerServices.SpecialName]
        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class TestLayoutSequence : Microsoft.FSharp.Core.CompilerServices.GeneratedSequenceBase<Xamarin.Forms.View>
        {
            public ViewModel.Test.TestVM vm;
            public Xamarin.Forms.View assignmentInfoBar;
            public Xamarin.Forms.Grid qBarG;
            public Xamarin.Forms.ContentView itemV;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public int pc;
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Xamarin.Forms.View current;

            public TestLayoutSequence(ViewModel.Test.TestVM vm, Xamarin.Forms.View assignmentInfoBar, Xamarin.Forms.Grid qBarG, Xamarin.Forms.ContentView itemV, int pc, Xamarin.Forms.View current)
            {
                this.vm = vm;
                this.assignmentInfoBar = assignmentInfoBar;
                this.qBarG = qBarG;
                this.itemV = itemV;
                this.pc = pc;
                this.current = current;
            }

            public override int GenerateNext(ref System.Collections.Generic.IEnumerable<Xamarin.Forms.View> next)
            {
                switch (pc)
                {
                    case 1:
                        break;
                    case 2:
                        pc = 3;
                        current = null;
                        return 0;
                    case 3:
                        current = null;
                        return 0;
                    default:
                        // Authorization is read when enumeration starts, not when the sequence is
                        // created, so a fresh enumeration can give a different result.
                        if (!vm.Authorized)
                        {
                            pc = 1;
                            current = new Views.SubscribeMessage.SubscribeMessage();
                            return 1;
                        }
                        break;
                }
                // Returning 2 tells the base class to continue with the sequence placed in next.
                // When control comes back in state 2, the sequence ends.
                pc = 2;
                next = Microsoft.FSharp.Collections.FSharpList<Xamarin.Forms.View>.Cons(assignmentInfoBar, Microsoft.FSharp.Collections.FSharpList<Xamarin.Forms.View>.Cons(qBarG, Microsoft.FSharp.Collections.FSharpList<Xamarin.Forms.View>.Cons(itemV, Microsoft.FSharp.Collections.FSharpList<Xamarin.Forms.View>.Empty)));
                return 2;
            }

            /// <summary>
            /// Nothing is held open, so closing only marks the sequence finished, and CheckClose
            /// always reports false.
            /// </summary>
            public override void Close()
            {
                pc = 3;
            }

            public override bool CheckClose
            {
                get
                {
                    return false;
                }
            }

            public override Xamarin.Forms.View LastGenerated
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return current;
                }
            }

            /// <summary>
            /// Creates a new instance in state 0, so each enumeration checks vm.Authorized again.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public override System.Collections.Generic.IEnumerator<Xamarin.Forms.View> GetFreshEnumerator()
            {
                return new TestLayoutSequence(vm, assignmentInfoBar, qBarG, itemV, 0, null);
            }
        }

        /// <summary>
        /// Shows or hides the previous button as the bool says.
        /// </summary>
        [Serializable]
        internal sealed class PrevButtonVisibilitySetter : Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit>
        {
            public Views.Test.PrevNextButton prevB;

            [System.Diagnostics.DebuggerNonUserCode]
            internal PrevButtonVisibilitySetter(Views.Test.PrevNextButton prevB)
            {
                this.prevB = prevB;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(bool visible)
            {
                prevB.IsVisible = visible;
                return null;
            }
        }

        /// <summary>
        /// Shows or hides the next button as the bool says.
        /// </summary>
        [Serializable]
        internal sealed class NextButtonVisibilitySetter : Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit>
        {
            public Views.Test.PrevNextButton nextB;

            [System.Diagnostics.DebuggerNonUserCode]
            internal NextButtonVisibilitySetter(Views.Test.PrevNextButton nextB)
            {
                this.nextB = nextB;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(bool visible)
            {
                nextB.IsVisible = visible;
                return null;
            }
        }

        /// <summary>
        /// Sets the question bar's visibility to the opposite of the bool: true hides qBarG and
        /// false shows it.
        /// </summary>
        [Serializable]
        internal sealed class QuestionBarVisibilitySetter : Microsoft.FSharp.Core.FSharpFunc<bool, Microsoft.FSharp.Core.Unit>
        {
            public Xamarin.Forms.Grid qBarG;

            [System.Diagnostics.DebuggerNonUserCode]
            internal QuestionBarVisibilitySetter(Xamarin.Forms.Grid qBarG)
            {
                this.qBarG = qBarG;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(bool b)
            {
                qBarG.IsVisible = !b;
                return null;
            }
        }

        /// <summary>
        /// Forwards to TestVM.NotifySubmission. TestItemUpdater gives one to every TestItemV it
        /// creates.
        /// </summary>
        [Serializable]
        internal sealed class NotifySubmissionHandler : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>
        {
            public ViewModel.Test.TestVM vm;

            [System.Diagnostics.DebuggerNonUserCode]
            internal NotifySubmissionHandler(ViewModel.Test.TestVM vm)
            {
                this.vm = vm;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unit)
            {
                vm.NotifySubmission();
                return null;
            }
        }

        /// <summary>
        /// Disposes the given object. It is used with Option.iter, so only a present value is
        /// disposed, and it keeps no state, hence the shared Instance.
        /// </summary>
        [Serializable]
        internal sealed class DisposeAction : Microsoft.FSharp.Core.FSharpFunc<System.IDisposable, Microsoft.FSharp.Core.Unit>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal DisposeAction()
            {
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.IDisposable tiv)
            {
                tiv.Dispose();
                return null;
            }

            internal static readonly DisposeAction Instance = new DisposeAction();
        }

        [Serializable]
        internal sealed partial class TestItemUpdater : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpOption<Questions.TestItem>, Microsoft.FSharp.Core.Unit>
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public Views.Test.TestControlV @this;
            public ViewModel.Test.TestVM vm;
            public Views.XamarinHelpers.DisplayAlert displayAlert;
            public Xamarin.Forms.View assignmentInfoBar;
            public Xamarin.Forms.ContentView titleCV;
            public Xamarin.Forms.ContentView itemV;

            public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.FSharpOption<Questions.TestItem> tio)
            {
                Xamarin.Forms.ContentView target = itemV;
                Xamarin.Forms.View content;
                if (tio == null)
                {
                    titleCV.Content = null;
                    // assignmentInfoBar may be null, so its visibility changes only when it
                    // exists: it is hidden on the summary and shown for an item.
                    if (!Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<Xamarin.Forms.View>(assignmentInfoBar, null))
                    {
                        assignmentInfoBar.IsVisible = false;
                    }
                    content = new Views.Test.SummaryPage(vm, vm.ASVMo, displayAlert);
                }
                else
                {
                    Questions.TestItem item = tio.Value;
                    if (!Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<Xamarin.Forms.View>(assignmentInfoBar, null))
                    {
                        assignmentInfoBar.IsVisible = true;
                    }
                    // vm.CurrentIndex.Value is read here, so this branch expects the view model to
                    // have a current index whenever an item is present.
                    Views.Test.TestItemV itemView = new Views.Test.TestItemV(item, displayAlert, new NotifySubmissionHandler(vm), vm.Authorized, vm.ASVMo, vm.CurrentIndex.Value);
                    // The old item view is disposed before currentTiv is overwritten. Swapping
                    // these steps would lose the old reference and leave that view undisposed.
                    Microsoft.FSharp.Core.OptionModule.Iterate<System.IDisposable>(DisposeAction.Instance, @this.currentTiv);
                    // The title area shows the new view's TestBodyView, while the item area shows
                    // the view itself.
                    titleCV.Content = itemView.TestBodyView;
                    @this.currentTiv = Microsoft.FSharp.Core.FSharpOption<System.IDisposable>.Some(itemView);
                    content = itemView;
                }
                // Both branches end here, placing the chosen view into itemV after the title and
                // the bar have been updated.
                target.Content = content;
                return null;
            }
        }

        /// <summary>
        /// Behaves like DisposeAction: it disposes its argument and has its own shared Instance.
        /// </summary>
        [Serializable]
        internal sealed class DisposeItemAction : Microsoft.FSharp.Core.FSharpFunc<System.IDisposable, Microsoft.FSharp.Core.Unit>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal DisposeItemAction()
            {
            }

            public override Microsoft.FSharp.Core.Unit Invoke(System.IDisposable tiv)
            {
                tiv.Dispose();
                return null;
            }

            internal static readonly DisposeItemAction Instance = new DisposeItemAction();
        }
    }
}
