/*
 * Holds the small F# function objects that the random-question views pass to signals, mappings and
 * buttons. Each one captures a view (@this) or a few values. On Invoke it updates a control,
 * builds a child view, or calls back into a view or view model. Most views created here go into a
 * SimpleCD owned by the capturing view or popup, so they are released with it.
 * ProgressViewSequence is a state-machine sequence that yields the progress view first and then
 * the question views.
 */
namespace QuestionViews {

  // Generated from: 'D:/a/1/s/XFViews/ContentViews/RandomQuestionV.fs'
  using System;
  using System.Collections.Generic;
  using System.Collections.Immutable;
  using System.Diagnostics;
  using System.Runtime.InteropServices;
  using Microsoft.FSharp.Core;
  using Microsoft.FSharp.Collections;
  using Microsoft.FSharp.Core.CompilerServices;
  using Gjallarhorn;
  using FSUtils;
  using Questions;
  using Questions.Attempts;
  using Xamarin.Forms;
  using ViewModel.RandomQuestion;
  using Views.BasicViewsAndStyling;
  using Views.TexViews;
  using static Views.XamarinHelpers;
  internal static partial class RandomQuestionClosures {
        [Serializable]
        internal sealed partial class ConditionLabelUpdater : FSharpFunc<RQLEvaluation,Unit> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Views.RandomQuestion.RQLConditionL @this;
            public CompletionCondition Completion;
            public override Unit Invoke(RQLEvaluation rqlE) {
                // One evaluation drives both the label text and its colour, so the two stay
                // consistent for a single update.
                var a = rqlE.CCIsSatisfied;
                // The text is the condition's instruction, a space, then the progress text. For
                // example, "Answer 3 correctly" and "1/3" give "Answer 3 correctly 1/3".
                this.@this.conditionL.Text = (Completion.Instruction + " ") + rqlE.ProgressText;
                Labels.MediumLarge b = this.@this.conditionL;
                // The first colour marks a satisfied condition and the second an unsatisfied one.
                // The colour is set on every evaluation, so a condition that stops being satisfied
                // switches back.
                b.TextColor = a ? Color.FromRgb(130, 212, 20) : Color.FromRgb(150, 45, 62);
                // Returning null is how F# unit is returned from C#.
                return null;
            }
        }

        [Serializable]
        internal sealed partial class StatusIconMapper : FSharpFunc<QuestionStatus,Tuple<GridLength,View>> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Views.RandomQuestion.RQLProgressV @this;
            public GridLength iconGridL;
            /// <summary>
            /// Maps one question status to a grid cell. Every cell gets the same captured width,
            /// iconGridL, and its content is the progress view of a new RQLProgressBox.
            /// </summary>
            public override Tuple<GridLength,View> Invoke(QuestionStatus e) {
                var c = iconGridL;
                Views.RandomQuestion.RQLProgressBox a = new Views.RandomQuestion.RQLProgressBox(e);
                SimpleCD b = this.@this.Disposables;
                // The box is registered with the owning view's Disposables, so it is released when
                // that view is disposed, not when the cell is replaced.
                b.Add(a);
                return new Tuple<GridLength, View>(c, a.ProgressView);
            }
        }

        [Serializable]
        internal sealed partial class ProgressRowUpdater : FSharpFunc<RQLEvaluation,Unit> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Views.RandomQuestion.RQLProgressV @this;
            public GridLength iconGridL;
            public SingleRowGrid Grid;
            /// <summary>
            /// Each evaluation rebuilds the whole row with one cell per entry in Statuses, in
            /// order, replacing the previous ViewsWithGLs.
            /// </summary>
            public override Unit Invoke(RQLEvaluation ev) {
                var a = ev.Statuses;
                var b = Grid;
                // A new mapper is built on each update, and every status creates a new box that
                // stays in Disposables. For example, three statuses over four updates add twelve
                // boxes.
                b.ViewsWithGLs = ImmArray.map<QuestionStatus, Tuple<GridLength, View>>(new RandomQuestionClosures.StatusIconMapper(this.@this, iconGridL), a);
                return null;
            }
        }

        [Serializable]
        internal sealed partial class ToggleHandler : FSharpFunc<Unit,Unit> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Views.RandomQuestion.SingleRQLQV @this;
            /// <summary>
            /// Adapts the view's toggle method into a unit-to-unit function so it can be attached
            /// wherever an F# function is expected.
            /// </summary>
            public override Unit Invoke(Unit a) {
                this.@this.toggle();
                return null;
            }
        }

        [Serializable]
        internal sealed partial class ProgressBoxUpdater : FSharpFunc<QorSampledRQLEvaluation,Unit> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Views.RandomQuestion.SingleRQLQV @this;
            public ContentView progBoxCV;
            /// <summary>
            /// Replaces progBoxCV's content with a new box built from the evaluation's
            /// QuestionStatus. Earlier boxes remain in Disposables until the view itself is
            /// disposed.
            /// </summary>
            public override Unit Invoke(QorSampledRQLEvaluation ev) {
                Views.RandomQuestion.RQLProgressBox a;
                var b = ev.QuestionStatus;
                Views.RandomQuestion.RQLProgressBox c = new Views.RandomQuestion.RQLProgressBox(b);
                SimpleCD d = this.@this.Disposables;
                d.Add(c);
                a = c;
                progBoxCV.Content = a.ProgressView;
                return null;
            }
        }

        [Serializable]
        internal sealed partial class ToggleInvoker : FSharpFunc<Unit,Unit> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Views.RandomQuestion.SingleRQLQV @this;
            public override Unit Invoke(Unit a) {
                // Behaves the same as ToggleHandler: both call toggle on the captured SingleRQLQV.
                this.@this.toggle();
                return null;
            }
        }

        /// <summary>
        /// Keeps a toggle button's icon and the visibility of the content it controls in step.
        /// </summary>
        [Serializable]
        internal sealed class ToggleIconUpdater : FSharpFunc<bool,Unit> {
            public StyledButton.Borderless toggleB;
            public View content;
            [DebuggerNonUserCode]
            internal ToggleIconUpdater(StyledButton.Borderless toggleB, View content) {
                this.toggleB = toggleB;
                this.content = content;
            }
            public override Unit Invoke(bool b) {
                StyledButton.Borderless a = toggleB;
                // True selects the first glyph and false the second, so the button text is always
                // a single icon character.
                a.Text = b ? "\uE849" : "\uE837";
                // Visibility follows the flag directly, so true shows the content and false hides
                // it.
                content.IsVisible = b;
                return null;
            }
        }

        /// <summary>
        /// Turns one hint string into a view for the hint popup.
        /// </summary>
        [Serializable]
        internal sealed class TipViewFactory : FSharpFunc<string,View> {
            public SimpleCD disp;
            [DebuggerNonUserCode]
            internal TipViewFactory(SimpleCD disp) {
                this.disp = disp;
            }
            public override View Invoke(string h) {
                TipView b = new TipView(h);
                // The TipView is added to the supplied SimpleCD. In HintPopupPresenter that is the
                // popup's container, so each tip lives as long as the popup.
                disp.Add(b);
                TexIconedBoxView a = b;
                // Only the coloured icon of the box view is returned, not the TipView itself.
                return a.ColouredIcon;
            }
        }

        /// <summary>
        /// Opens a popup that explains the current evaluation with a table and improvement hints.
        /// </summary>
        [Serializable]
        internal sealed class HintPopupPresenter : FSharpFunc<Unit,Unit> {
            public ISignal<RQLEvaluation> Evaluations;
            [DebuggerNonUserCode]
            internal HintPopupPresenter(ISignal<RQLEvaluation> rqlE) {
                this.Evaluations = rqlE;
            }
            public override Unit Invoke(Unit unitVar0) {
                // Each invocation creates a new SimpleCD to collect the views built for this
                // popup. It is handed to PopUp.show at the end, which ties their lifetime to the
                // popup.
                var a = new SimpleCD(FSharpOption<string>.Some(@"D:\a\1\s\XFViews\ContentViews\RandomQuestionV.fs"), FSharpOption<int>.Some(97));
                // The signal's current value is read once, so the popup is a snapshot and does not
                // follow later evaluations.
                var b = Evaluations.Value;
                View c;
                Views.TableV.TableV d;
                // The table is built with an empty variable holder: no variables, empty
                // substitutions and a true statement, plus false as the final flag.
                Views.TableV.TableV e = new Views.TableV.TableV(b.TableExplanation, new ViewModel.MutableVarHolder.MutableVarHolder(ImmutableArray.Create<ValueTuple<char, double>>(), Mathematics.SymbolicAlgebra.Substitution.Substitutions.Empty, Formulas.Statement.True), false);
                a.Add(e);
                d = e;
                c = d.Layout;
                // One tip view is made per entry in HintsToImprove, in order. An empty list gives
                // a popup holding only the table.
                FSharpList<View> f = ListModule.Map<string, View>(new RandomQuestionClosures.TipViewFactory(a), b.HintsToImprove);
                PaddedPopupPage g;
                PaddedPopupPage h = new PaddedPopupPage(null);
                // The table layout comes first in the popup, followed by the tips.
                h.Content = PaddedPopupPage.FullSizePopupWithContents(FSharpList<View>.Cons(c, f), true);
                g = h;
                PopUp.show(FSharpOption<IDisposable>.Some(a), g);
                return null;
            }
        }

        /// <summary>
        /// Projects an evaluation to its Score. It holds no state, so one shared Instance serves
        /// every caller.
        /// </summary>
        [Serializable]
        internal sealed class ScoreSelector : FSharpFunc<RQLEvaluation,Score> {
            internal static readonly ScoreSelector Instance = new ScoreSelector();
            [DebuggerNonUserCode]
            internal ScoreSelector() {
            }
            public override Score Invoke(RQLEvaluation ev) {
                var a = ev.Score;
                return a;
            }
        }

        [Serializable]
        internal sealed partial class TodoContentUpdater : FSharpFunc<RQLTodoStatus,Unit> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Views.RandomQuestion.RQLTodoV @this;
            public override Unit Invoke(RQLTodoStatus rt) {
                this.@this.contentView.Content = this.@this.getView(rt);
                return null;
            }
        }

        [Serializable]
        internal sealed partial class SingleQuestionViewFactory : FSharpFunc<SampledRQLVM,View> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Views.RandomQuestion.RandomQuestionListV @this;
            public DisplayAlert displayAlert;
            /// <summary>
            /// Builds a SingleRQLQV for each sampled question view model, using the captured alert
            /// setting. The view is registered in the list view's disposables before it is
            /// returned.
            /// </summary>
            public override View Invoke(SampledRQLVM qvm) {
                Views.RandomQuestion.SingleRQLQV a;
                Views.RandomQuestion.SingleRQLQV b = new Views.RandomQuestion.SingleRQLQV(qvm, displayAlert);
                SimpleCD c = this.@this.disposables;
                c.Add(b);
                a = b;
                return a;
            }
        }

        [Serializable]
        internal sealed partial class SingleQuestionAdder : FSharpFunc<SampledRQLVM,Unit> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Views.RandomQuestion.RandomQuestionListV @this;
            public DisplayAlert displayAlert;
            /// <summary>
            /// Does the same construction as SingleQuestionViewFactory, but appends the view to the
            /// end of stackLayout instead of returning it. Question views therefore appear in the
            /// order they arrive.
            /// </summary>
            public override Unit Invoke(SampledRQLVM srqlvm) {
                Views.RandomQuestion.SingleRQLQV a;
                Views.RandomQuestion.SingleRQLQV b = new Views.RandomQuestion.SingleRQLQV(srqlvm, displayAlert);
                SimpleCD c = this.@this.disposables;
                c.Add(b);
                a = b;
                this.@this.stackLayout.Children.Add(a);
                return null;
            }
        }

        [Serializable]
        internal sealed class AddQuestionCommand : FSharpFunc<Unit,Unit> {
            public RandomQuestionVM Model;
            [DebuggerNonUserCode]
            internal AddQuestionCommand(RandomQuestionVM vm) {
                this.Model = vm;
            }
            /// <summary>
            /// Forwards a unit call, such as a button press, to the view model's
            /// AddQuestionManually.
            /// </summary>
            public override Unit Invoke(Unit unitVar) {
                Model.AddQuestionManually();
                return null;
            }
        }

        [Serializable]
        internal sealed class AllSamplesUsedNotifier : FSharpFunc<Unit,Unit> {
            public MsgLabel msgL;
            [DebuggerNonUserCode]
            internal AllSamplesUsedNotifier(MsgLabel msgL) {
                this.msgL = msgL;
            }
            public override Unit Invoke(Unit unitVar0) {
                // The message is passed as the Error case of the result, with null as the second
                // argument.
                msgL.Show(FSharpResult<string, string>.NewError("All possible samples used"), null);
                return null;
            }
        }

        [Serializable]
        internal sealed partial class AttemptViewFactory : OptimizedClosures.FSharpFunc<int,QorSampledRQLAttempts,View> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public Views.RandomQuestion.RandomQuestionAttemptsV @this;
            public FSharpOption<int> qNumInQuestionSet;
            /// <summary>
            /// Takes an index and a set of attempts. The index becomes the item number inside a
            /// Some, alongside the captured question-set number.
            /// </summary>
            public override View Invoke(int i, QorSampledRQLAttempts sampledRQLAtts) {
                // The attempts are wrapped in a view-attempts question view model, so the
                // resulting SingleRQLQV shows past attempts. DisplayAlert.None is passed as its
                // alert setting.
                var a = new SampledRQLVM(new ViewModel.Question.QuestionVM(ViewModel.Question.QuestionVMDU.NewViewAttempts(new ViewModel.Question.QuestionViewAttemptsVM(sampledRQLAtts)), qNumInQuestionSet, FSharpOption<int>.Some(i)));
                Views.RandomQuestion.SingleRQLQV b = new Views.RandomQuestion.SingleRQLQV(a, DisplayAlert.None);
                SimpleCD c = this.@this.Disposables;
                c.Add(b);
                return b;
            }
        }

        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
        [CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class ProgressViewSequence : GeneratedSequenceBase<View> {
            public Views.RandomQuestion.RQLProgressV ProgressView;
            public ImmutableArray<View> questionViews;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int StateIndex;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public View current;

            public ProgressViewSequence(Views.RandomQuestion.RQLProgressV pv,ImmutableArray<View> questionViews,int pc,View current) {
                this.ProgressView = pv;
                this.questionViews = questionViews;
                this.StateIndex = pc;
                this.current = current;
            }

            /// <summary>
            /// A return of 1 yields current, 2 splices in the sequence placed in next, and 0 stops.
            /// Starting from 0, the calls yield ProgressView, then questionViews, then move to 3
            /// and stop. So three question views give four items, the progress view first.
            /// </summary>
            public override int GenerateNext(ref IEnumerable<View> next) {
                switch (StateIndex) {
                    case 1:
                        StateIndex = 2;
                        next = questionViews;
                        return 2;
                    case 2:
                        StateIndex = 3;
                        break;
                    case 3:
                        break;
                    default:
                        StateIndex = 1;
                        current = ProgressView;
                        return 1;
                }
                // Reached from states 2 and 3. Clearing current keeps a stale view from being
                // reported as LastGenerated.
                current = null;
                return 0;
            }

            /// <summary>
            /// Closing jumps straight to the finished state, so any further GenerateNext call
            /// returns 0.
            /// </summary>
            public override void Close() {
                StateIndex = 3;
            }

            /// <summary>
            /// Returns false because abandoning the sequence needs no cleanup.
            /// </summary>
            public override bool CheckClose {
                get {
                    return false;
                }
            }

            public override View LastGenerated {
                [DebuggerNonUserCode]
                get {
                    return current;
                }
            }

            /// <summary>
            /// Each new enumeration starts from state 0 with the same captured views, so the
            /// sequence can be enumerated more than once.
            /// </summary>
            [DebuggerNonUserCode]
            public override IEnumerator<View> GetFreshEnumerator() {
                return new ProgressViewSequence(ProgressView, questionViews, 0, null);
            }
        }
  }
}
