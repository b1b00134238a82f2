/*
 * Builds the question screens: the coloured title bar with a live score, the typeset worked
 * solution, the list of past answers with their marks, one part of a question, and the whole
 * question. QuestionV puts the question text and any graph panel first, then one QPartView for
 * each part, and all parts share one parsing context. Each QPartView binds its labels and
 * containers to signals from its view model. When a signal changes, the matching piece is rebuilt
 * or shown: past answers, the answer input, the verdict, the hint and the solution. Everything it
 * creates goes into a disposables collection, so disposing the view also disposes the bindings and
 * child views.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Xamarin.Forms;
using Gjallarhorn;
using FSUtils;
using Questions;
using ViewModel.Question;
using ViewModel.Typesetting;
using Views.BasicViewsAndStyling;
using Views.QPViews;
using QP = Questions.Question2;

namespace Views.Question
{
    partial class TitleBar
    {
        /// <summary>
        /// A coloured bar with the title, the score so far and, for a list of questions (showToggle),
        /// an arrow that runs onToggle and follows isExpanded. In a test the score shows the marks.
        /// </summary>
        internal TitleBar(bool showToggle, string titleTex, ISignal<Score> score, FSharpOption<FSharpFunc<Unit, Unit>> onToggle, bool inTest, FSharpOption<ISignal<bool>> isExpanded)
        {
            this.Disposables = new SimpleCD();
            this.BackgroundColor = Palette.Red;
            this.BorderColor = Color.Transparent;
            this.CornerRadius = 0f;
            this.HasShadow = false;
            this.Padding = new Thickness(8.0 * DevicePlatform.scaleFactor, 4.0 * DevicePlatform.scaleFactor);
            var title = new Views.TexView.TexView(Paragraph.FromTex(titleTex, null, FSharpOption<System.Drawing.Color>.Some(System.Drawing.Color.White)), false, null, null);
            this.Disposables.Add(title);
            title.skv.HorizontalOptions = LayoutOptions.FillAndExpand;
            title.skv.VerticalOptions = LayoutOptions.Center;
            var scoreL = new Labels.StandardSized { TextColor = Color.White, HorizontalOptions = LayoutOptions.End };
            // The score label is empty until some marks are available. In a test it shows marks
            // out of marks available, up to two decimals, so 2.5 of 4 gives "2.5/4". Outside a
            // test it shows PercentageStr.
            this.Disposables.Add(XamarinHelpers.bindUi(FuncConvert.FromAction<Score>(s =>
                scoreL.Text = s.MarksAvailable > 0.0 ? (inTest ? $"{s.Marks:0.##}/{s.MarksAvailable:0.##}" : s.PercentageStr) : ""), score));
            var row = new StackLayout { Orientation = StackOrientation.Horizontal };
            XamarinHelpers.AddChildren(row, new View[] { title.skv, scoreL });
            // An F# None option is null here, so the arrow and the tap gesture appear only when
            // showToggle is set and onToggle is Some. A tap anywhere on the bar runs onToggle.
            if (showToggle && onToggle != null)
            {
                var arrow = new Label { FontFamily = DevicePlatform.SymbolFont, FontSize = 22.0 * DevicePlatform.scaleFactor, TextColor = Color.White, VerticalOptions = LayoutOptions.Center, Text = "\uE85F" };
                row.Children.Add(arrow);
                XamarinHelpers.AddTapGesture(this, onToggle.Value);
                // The arrow turns to 90 degrees while isExpanded is true and back to 0 when it is
                // false. Without isExpanded it never turns.
                if (isExpanded != null)
                    this.Disposables.Add(XamarinHelpers.bindUi(FuncConvert.FromAction<bool>(e => arrow.Rotation = e ? 90.0 : 0.0), isExpanded.Value));
            }
            this.Content = row;
        }
    }

    partial class SolView
    {
        /// <summary>The worked solution: each step typeset (or drawn, for a figure) in the solution colour.</summary>
        internal SolView(FSharpList<SS> ssList)
        {
            this.Disposables = new SimpleCD();
            this.SolutionColor = System.Drawing.Color.FromArgb(0, 110, 110);
            var stack = new StackLayout { Spacing = 2.0 * DevicePlatform.scaleFactor };
            // ssViews turns each solution step into a list of views. The lists are joined in step
            // order, so one step can add several rows to the stack.
            XamarinHelpers.AddChildren(stack, ListModule.Concat(ListModule.Map(FuncConvert.FromFunc<SS, FSharpList<View>>(ssViews), ssList)));
            this.Content = stack;
        }
    }

    partial class FixedAnswerViewWithEval
    {
        /// <summary>One submitted answer in its evaluation's colour (crossed out when superseded), its score on the right.</summary>
        internal FixedAnswerViewWithEval(FixedAnsEvalVM vm, string label, bool separatorFlag)
        {
            this.Disposables = new SimpleCD();
            // The answer column takes the remaining width (Star). The score column is only as wide
            // as its label (Auto).
            XamarinHelpers.SetColumnDefinitions(this, new[] { GridLength.Star, GridLength.Auto });
            this.Children.Add(QuestionViews.QuestionViewBuilders.CreateFixedAnswerWithSeparator(vm, vm.Ans, label, separatorFlag), 0, 0);
            this.Children.Add(new Labels.Standard { Text = vm.ScoreLabelText, TextColor = XamarinHelpers.ExtendXFColor.ToXamarinColor(vm.Color), VerticalOptions = LayoutOptions.Center }, 1, 0);
        }
    }

    partial class FixedAnswersViewWithEvaluations
    {
        /// <summary>The answers submitted so far for a part, each with the evaluation it had then.</summary>
        internal FixedAnswersViewWithEvaluations(QPart qpart, ImmutableArray<Tuple<QPAns, QPAttemptEval>> ansAndEvals)
        {
            this.Disposables = new SimpleCD();
            this.Spacing = 2.0 * DevicePlatform.scaleFactor;
            // Each entry is shown with the evaluation it had at that moment, not the latest one.
            for (int i = 0; i < ansAndEvals.Length; i++)
            {
                var a = ansAndEvals[i];
                // Give-up entries get no row.
                if (a.Item1.Equals(QPAns.GiveUp)) continue;
                var before = ansAndEvals.Take(i + 1).ToImmutableArray();
                // The evaluation folds the attempt evaluations from the first entry up to and
                // including this one. For [answer, GiveUp, answer], entry 2 uses evaluations 0 to
                // 2, and entry 1 is skipped.
                FSharpValueOption<QPEval> ev = QPEval.EvaluateQPEvals(before.Select(x => x.Item2).ToImmutableArray());
                // An entry whose running evaluation is None gets no row.
                if (!ev.IsSome) continue;
                // The view model gets the entries before this one (Take(i), which excludes i) as
                // its history, plus this entry's own answer.
                var vm = new FixedAnsEvalVM(qpart.Marks, qpart.QP, ansAndEvals.Take(i).ToImmutableArray(), ev.Value, a.Item1);
                this.Children.Add(new FixedAnswerViewWithEval(vm, "⇔", true));
            }
        }
    }

    partial class QPartView
    {
        /// <summary>
        /// A question part: its text, the answers submitted so far, the input while the part can be
        /// answered with Submit and the hint/solution button, the verdict on the last answer and,
        /// once shown, the worked solution.
        /// </summary>
        internal QPartView(ViewModel.Question.QPVM viewModel, TeX.ParsingContext context)
        {
            this.viewModel = viewModel;
            this.context = context;
            this.disposables = new SimpleCD();
            QPart qpart = viewModel.QPart;
            this.question = qpart.QP;
            this.Spacing = 4.0 * DevicePlatform.scaleFactor;
            // A part with empty or null TeX gets no text view.
            if (!string.IsNullOrEmpty(qpart.TeX))
            {
                var tv = new Views.TexView.TexView(qpart.TeX, false, null, null);
                this.disposables.Add(tv);
                this.Children.Add(tv.skv);
            }
            var fixedC = new ContentView();
            this.Children.Add(fixedC);
            // The past-answers view is rebuilt whenever PrevAnsWithEvals changes.
            this.disposables.Add(XamarinHelpers.bindUi(FuncConvert.FromAction<ImmutableArray<Tuple<QPAns, QPAttemptEval>>>(l =>
            {
                // The previous view is disposed first. fixedAnsDisp holds only the current one,
                // and Iterate does nothing while it is None.
                this.fixedAnsDisp.Iterate(d => d.Dispose());
                var fv = new FixedAnswersViewWithEvaluations(qpart, l);
                this.fixedAnsDisp = FSharpOption<IDisposable>.Some(fv);
                fixedC.Content = fv;
            }), viewModel.PrevAnsWithEvals));
            // The input container sits after the past answers and before the verdict.
            // refreshUiQpOpt runs with every Editable value to refresh what it holds.
            this.Children.Add(this.uiqpContainer);
            this.disposables.Add(XamarinHelpers.bindUi(FuncConvert.FromAction<bool>(refreshUiQpOpt), viewModel.Editable));
            var evalL = new Labels.StandardSizedBold();
            var evalDetailL = new Labels.Standard();
            this.disposables.Add(XamarinHelpers.bindUi(FuncConvert.FromAction<FSharpValueOption<QPEval>>(ev =>
            {
                // Both verdict labels are hidden while there is no current evaluation.
                evalL.IsVisible = evalDetailL.IsVisible = ev.IsSome;
                if (!ev.IsSome) return;
                // QPEvalInfo gives a colour and a symbol as its first pair, and a heading and
                // detail text as its second. The symbol and heading share the bold label, which
                // uses the symbol font so the symbol draws.
                var info = EvalVM.QPEvalInfo(ev.Value);
                evalL.Text = info.Item1.Item2 + " " + info.Item2.Item1;
                evalL.FontFamily = DevicePlatform.SymbolFont;
                evalL.TextColor = XamarinHelpers.ExtendXFColor.ToXamarinColor(info.Item1.Item1);
                evalDetailL.Text = info.Item2.Item2;
            }), viewModel.CurrQpEvalStatus));
            this.Children.Add(evalL);
            this.Children.Add(evalDetailL);
            // The Submit and hint/solution controls exist only for an answerable part. A part
            // without them shows its solution right away, if it has steps.
            if (viewModel.QPInteractionVM != null)
            {
                QPInteractionVM ivm = viewModel.QPInteractionVM.Value;
                var msg = new XamarinHelpers.MsgLabel { IsVisible = false };
                var submitB = new SizedButton.Red { Text = "Submit" };
                XamarinHelpers.AddButtonClick(submitB, FuncConvert.FromAction(() =>
                {
                    // Submit does nothing while no answer input is present (uiqpOpt is None).
                    if (this.uiqpOpt == null) return;
                    // A valid answer hides any earlier error and goes to ivm.Submit. An invalid
                    // one shows its error message instead, and nothing is submitted.
                    FSharpResult<QPAns, QPAnsError> a = this.uiqpOpt.Value.GetAns.Invoke(null);
                    if (a.IsOk)
                    {
                        msg.IsVisible = false;
                        ivm.Submit.Invoke(a.ResultValue);
                    }
                    else msg.Show(FSharpResult<string, string>.NewError(a.ErrorValue.Message), null);
                }));
                this.disposables.Add(XamarinHelpers.bindUi(FuncConvert.FromAction<bool>(b => submitB.IsVisible = b), ivm.SubmitEnabled));
                var hintSolB = new StyledButton.White();
                XamarinHelpers.AddButtonClick(hintSolB, FuncConvert.FromAction(ivm.HintSolButtonClicked));
                this.disposables.Add(XamarinHelpers.bindUi(FuncConvert.FromAction<HintSolButtonStatus>(s =>
                {
                    // The button is hidden for Nothing. It reads "Hint" for Hint and "Solution"
                    // for any other status.
                    hintSolB.IsVisible = s != HintSolButtonStatus.Nothing;
                    hintSolB.Text = s == HintSolButtonStatus.Hint ? "Hint" : "Solution";
                }), ivm.HintSolButtonStatus));
                var row = new StackLayout { Orientation = StackOrientation.Horizontal };
                XamarinHelpers.AddChildren(row, new View[] { submitB, hintSolB });
                this.Children.Add(msg);
                this.Children.Add(row);
                if (ivm.Hint != null)
                {
                    var hintC = new ContentView();
                    this.Children.Add(hintC);
                    this.disposables.Add(XamarinHelpers.bindUi(FuncConvert.FromAction<bool>(used =>
                    {
                        // The hint is typeset once, the first time HintUsed is true. After that it
                        // stays visible even if HintUsed turns false.
                        if (!used || hintC.Content != null) return;
                        var tv = new Views.TexView.TexView(Paragraph.FromTex(@"\textbf{Hint:} " + ivm.Hint.Value, null, null), false, null, null);
                        this.disposables.Add(tv);
                        hintC.Content = tv.skv;
                    }), ivm.HintUsed));
                }
                var solC = new ContentView();
                this.Children.Add(solC);
                this.disposables.Add(XamarinHelpers.bindUi(FuncConvert.FromAction<bool>(visible =>
                {
                    // Hiding the solution removes it. Showing it again builds a new SolView, and
                    // each one is added to disposables.
                    if (!visible) { solC.Content = null; return; }
                    if (solC.Content != null) return;
                    var sv = new SolView(qpart.SSList);
                    this.disposables.Add(sv);
                    solC.Content = sv;
                }), ivm.ExplanationVisible));
            }
            else if (!qpart.SSList.IsEmpty)
            {
                var sv = new SolView(qpart.SSList);
                this.disposables.Add(sv);
                this.Children.Add(sv);
            }
        }
    }

    public partial class QuestionV
    {
        /// <summary>The question's text and figure, then each of its parts.</summary>
        public QuestionV(ViewModel.Question.QuestionVM viewModel)
        {
            this.viewModel = viewModel;
            this.Spacing = 6.0 * DevicePlatform.scaleFactor;
            this.Padding = new Thickness(6.0 * DevicePlatform.scaleFactor, 0.0);
            var main = new Views.TexView.TexView(viewModel.QuestionTex, false, null, null);
            this.disposables.Add(main);
            this.Children.Add(main.skv);
            QuestionData qdata = viewModel.Q.QData;
            // The graph panel is added only when the question data has one. It goes between the
            // main text and the parts.
            if (qdata.GPanel != null)
            {
                var gpv = new Views.GraphPanel.GraphPanelV(qdata.GPanel.Value, viewModel.FullAccess, false, true, true, null, null);
                this.disposables.Add(gpv);
                this.Children.Add(gpv.ContentLayout);
            }
            // The parsing context is worked out once and given to every part.
            TeX.ParsingContext context = viewModel.CalcParsingContext;
            foreach (var qpvm in viewModel.QPVMs)
            {
                var pv = new QPartView(qpvm, context);
                this.disposables.Add(pv);
                this.Children.Add(pv);
            }
        }
    }
}
