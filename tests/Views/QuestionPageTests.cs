using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xunit;
using Views.FormulaInput;
using static Tests.Views.Window;
using R = Model.Navigation.NavPageRecord;

namespace Tests.Views
{
    /// <summary>A question page used as a student uses it: keys typed on its keypad, then Submit.</summary>
    [Collection("Views")]
    public class QuestionPageTests
    {
        readonly School school;

        public QuestionPageTests(School school) { this.school = school; }

        static T Find<T>(Window w, Func<T, bool> which = null) where T : Element =>
            FormsHost.Host.Invoke(() => Tree(w.Page).OfType<T>().Single(e => which == null || which(e)));

        static void Click(Button b) => FormsHost.Host.Invoke(() => ((IButtonController)b).SendClicked());

        static void Touch(FormulaInputV formula) =>
            FormsHost.Host.Invoke(() => ((ISKCanvasViewController)formula.canvasView).OnTouch(new SKTouchEventArgs(1, SKTouchAction.Pressed, new SKPoint(1, 1), true)));

        static void Keys(Window w, params string[] labels)
        {
            foreach (var label in labels) Click(Find<CalcButton>(w, k => k.Text == label));
        }

        /// <summary>The verdict under the part (the word after the symbol) and the message above Submit.</summary>
        static (string Verdict, string Message) Shown(Window w) => FormsHost.Host.Invoke(() =>
        {
            var verdict = Tree(w.Page).OfType<global::Views.BasicViewsAndStyling.Labels.StandardSizedBold>().Single();
            var msg = Tree(w.Page).OfType<global::Views.XamarinHelpers.MsgLabel>().Single();
            return (verdict.IsVisible ? verdict.Text.Substring(verdict.Text.IndexOf(' ') + 1) : null, msg.IsVisible ? msg.Text : null);
        });

        /// <summary>
        /// Question 1 of the shipped content asks for the derivative of x²: its formula box, once
        /// tapped, shows the keypad; what the keys type is what Submit has evaluated and shown.
        /// </summary>
        [Fact]
        public void AnAnswerTypedOnTheKeypadIsEvaluatedOnSubmit()
        {
            var window = school.Window;
            window.GoTo(R.NewQ(1));
            var formula = Find<FormulaInputV>(window);
            Assert.Empty(FormsHost.Host.Invoke(() => Tree(window.Page).OfType<CalcButton>().ToList()));
            Touch(formula);
            var submit = Find<Button>(window, b => b.Text == "Submit");

            // An unfinished formula is not an answer: it is refused with a message, unevaluated.
            Keys(window, "2", "+");
            Click(submit);
            var refused = Shown(window);
            Assert.Null(refused.Verdict);
            Assert.False(string.IsNullOrEmpty(refused.Message));

            Keys(window, "AC", "2");
            Click(submit);
            Assert.Equal("Wrong answer.", Shown(window).Verdict);

            Keys(window, "x");
            Assert.Equal("2x", FormsHost.Host.Invoke(() => formula.TeXString));
            Click(submit);
            Assert.Equal(("Right answer after correction.", (string)null), Shown(window));

            // An answer typed and not submitted is kept when its page is left.
            window.GoTo(R.NewQ(3));
            Touch(Find<FormulaInputV>(window));
            Keys(window, "5");
            window.GoTo(R.NewQ(1));
            Assert.Equal(Questions.QPAns.NewInt(5), UnsubmittedAnswers.dct[new UnsubmittedAnswers.QOrSampledRQlPart(3, default, 0)]);
            window.Settle(0);
            Assert.Empty(window.NewErrors);
        }
    }
}
