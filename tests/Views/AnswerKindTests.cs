using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Numerics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xunit;
using EduTypes;
using Formulas;
using GraphTypes;
using Questions;
using global::Views.BasicViewsAndStyling;
using global::Views.FormulaInput;
using static Tests.Views.Window;
using Interval = Intervals.Interval;
using Bound = Intervals.IntervalBound;
using Subs = Mathematics.SymbolicAlgebra.Substitution.Substitutions;

namespace Tests.Views
{
    /// <summary>
    /// A question part of each kind answered as a student answers it: through the input its view
    /// builds (keypad, entries, boxes, pickers, add-row, reorder buttons), then Submit.
    /// </summary>
    [Collection("Views")]
    public class AnswerKindTests
    {
        readonly Window window;

        public AnswerKindTests(School school) { window = school.Window; }

        static Formula F(string tex) => TeX.Parse.parseFormula(TeX.ParsingContext.Default, tex).ResultValue;
        static FSharpList<T> L<T>(params T[] xs) => ListModule.OfArray(xs);
        static Tuple<FormulaProperty, Formula> Is(string tex) => Tuple.Create(FormulaProperty.NewRelation(Mathematics.Results.Relation.Equals, F(tex)), F(tex));
        static FSharpOption<Question2> Part(Question2 qp) => qp == null ? null : FSharpOption<Question2>.Some(qp);

        /// <summary>A line y = x + b, with b typed in the panel's entry.</summary>
        static GPanel Line()
        {
            var axis = new AxisSettings(F("-4"), F("4"), null, null, null, null, null, null);
            var graph = new Graph(ImmutableArray.Create(Tuple.Create(Graph2.NewѪPlot(F("x+b"), null, null), new GStyle(null, null, null), GAppear.Always)),
                new BoundingBox(axis, axis, null, null, null), null, null, null);
            return new GPanel(7601, "A line", GSteps.None, L(Figure.NewG(graph)),
                ImmutableArray.Create(GraphControl.NewѪEntry(new EntryData('b', 0, null, false, GAppear.Always, null))), null, null, null);
        }

        static readonly Dictionary<string, Func<Question2>> Kinds = new Dictionary<string, Func<Question2>>
        {
            ["Complex"] = () => Question2.NewComplex(new Complex(3, 4), 0.01),
            ["Str"] = () => Question2.NewStr("cat"),
            ["Mat"] = () => Question2.NewѪMat(new double[,] { { 2, 2 }, { 3, 5 } }, 0, null),
            ["MatFormulas"] = () => Question2.NewѪMatFormulas(new[,] { { F("x"), F("2") }, { F("0"), F("x^2") } }, FormulaProperty.True, null),
            ["CoordsFl"] = () => Question2.NewCoordsFl(L(1.5, -2.0), FloatPrecision.NewDP(1)),
            ["CoordsFormulas"] = () => Question2.NewCoordsFormulas(L(F("2x"), F("3")), FormulaProperty.True),
            // The multiple-choice question of the shipped content.
            ["MCf"] = () => LocalDbTypesQueries.ContentLookup.QuestionByCode(4).Value.QData.QParts.Single().QP,
            ["MCs"] = () => Question2.NewѪMCs(L(Tuple.Create("$2$", true), Tuple.Create("$4$", false), Tuple.Create("$5$", true)), false),
            // Two of three in order, the second with a part of its own.
            ["Order"] = () => Question2.NewOrder(L(Tuple.Create("$1$", Part(null)), Tuple.Create("$x$", Part(Question2.NewѪInt(2, NamedVarCond.Default, Subs.Empty))),
                Tuple.Create("$3$", Part(null))), FSharpOption<int>.Some(2)),
            ["FormulaCondition"] = () => Question2.NewFormulaCondition(FormulaProperty.IsExpandedPolynomial, F("x^2+1"), null),
            ["Graph"] = () => Question2.NewGraph(Line(), Statement.NewRel(Mathematics.Results.Relation.Equals, F("b"), F("2")), L(Tuple.Create('b', 2.0))),
            ["FaSetCond"] = () => Question2.NewFaSetCond(L(Is("2x"), Is("3")), false),
            ["FlSet"] = () => Question2.NewFlSet(L(1.5, -2.5), false, FloatPrecision.NewDP(1), null),
            ["SetMatFl"] = () => Question2.NewSetMatFl(L(new double[,] { { 1, 2 } }, new double[,] { { 3, 4 } }), false, FloatPrecision.NewDP(0), null),
            ["SetMatFa"] = () => Question2.NewSetMatFa(L(Tuple.Create(new[,] { { F("x"), F("2") } }, FormulaProperty.True)), false, null),
            ["SetCoordsFl"] = () => Question2.NewSetCoordsFl(L(L(1.0, 2.0), L(3.0, 4.0)), false, FloatPrecision.NewDP(0)),
            ["SetCoordsFa"] = () => Question2.NewSetCoordsFa(L(Tuple.Create(L(F("x"), F("2")), FormulaProperty.True)), false),
            ["ComplexSet"] = () => Question2.NewComplexSet(L(new Complex(0, 1), new Complex(0, -1)), false, 0.01),
            ["Equation"] = () => Question2.NewEquation(new Equation(F("y"), F("2x+1"))),
            ["Intervals"] = () => Question2.NewIntervals(L(new Interval(Bound.NewClosed(F("1")), Bound.NewOpenBounded(F("3")))), false, Intervals.RangeInputType.Interval),
            ["Inequalities"] = () => Question2.NewIntervals(L(new Interval(Bound.Infinite, Bound.NewOpenBounded(F("1"))), new Interval(Bound.NewClosed(F("2")), Bound.Infinite)),
                true, Intervals.RangeInputType.NewInequality('x')),
            ["Ratio"] = () => Question2.NewRatio(F("1"), F("2")),
            // A vector: its bold i and j keys type unit vectors, not the imaginary unit or plain letters.
            ["Vector"] = () => Question2.NewѪFaEqualPlusCond(F(@"2\mathbf{i}+3\mathbf{j}"), FormulaProperty.True, null, NamedVarCond.Default, Subs.Empty),
        };

        static int code = 7700;

        static Question Open(int code, Question2 qp, string hint = null) => new Question(code, new QuestionData("Q" + code,
            ImmutableArray.Create(new QPart("Answer.", qp, hint == null ? null : FSharpOption<string>.Some(hint), null, null)), ImmutableArray<Tag>.Empty, default, null, null, ImmutableArray<Link>.Empty));

        static List<T> Shown<T>(Element root) where T : Element =>
            Tree(root).OfType<T>().Where(e => !(e is VisualElement v) || v.IsVisible).ToList();

        static void Tap(View v) => v.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(v);

        static void Click(Button b) => ((IButtonController)b).SendClicked();

        /// <summary>
        /// Opens the question's page in the app and runs the steps (split by ';') on the question's
        /// view, Submit last, and gives the verdict shown, or the message when the input was
        /// refused. "f1 2 x": touch formula box 1, press keys 2 and x; "e0 1.5": type in entry 0;
        /// "t2": tap check box or radio button 2; "p0 [": pick "[" in picker 0; "+": the add-row
        /// button; "o 1 0": tick items 1 and 0 of an ordering (untick the rest) and move them up,
        /// in that order, with the swap buttons.
        /// </summary>
        string Answer(Question q, string steps)
        {
            var view = Show(q);
            return FormsHost.Host.Invoke(() => Steps(view, steps));
        }

        /// <summary>The question's view on its page, as the app shows it.</summary>
        global::Views.Question.QuestionV Show(Question q)
        {
            window.Show(global::Model.Navigation.NavPage.NewQ(q, true));
            return window.Question(q.Code);
        }

        internal static string Steps(global::Views.Question.QuestionV view, string steps)
        {
            foreach (var step in steps.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                var w = step.Split(' ');
                int n = w[0].Length > 1 ? int.Parse(w[0].Substring(1)) : 0;
                switch (w[0][0])
                {
                    case 'f':
                        ((ISKCanvasViewController)Shown<FormulaInputV>(view)[n].canvasView).OnTouch(new SKTouchEventArgs(1, SKTouchAction.Pressed, new SKPoint(1, 1), true));
                        foreach (var key in w.Skip(1)) Click(Shown<CalcButton>(view).Single(k => k.Text == key));
                        break;
                    case 'e': Shown<Entry>(view)[n].Text = w[1]; break;
                    case 't': Tap(((ContentView)Shown<SelectableBoxV>(view)[n].Content).Content); break;
                    case 'p': var picker = Shown<Picker>(view)[n]; picker.SelectedIndex = picker.ItemsSource.IndexOf(w[1]); break;
                    case '+': Tap(Shown<AddRemoveLabel>(view).Last()); break;
                    case 'o':
                        var items = ((QuestionViews.QuestionViewBuilders.OrderAnswerGetter)Shown<global::Views.QPViews.QuestionPart>(view).First().GetAns).itemVs;
                        var chosen = w.Skip(1).Select(int.Parse).ToList();
                        foreach (var item in items.Where((it, i) => it.selected != chosen.Contains(i))) Tap(((ContentView)item.SelectionBox.Content).Content);
                        var want = chosen.Concat(Enumerable.Range(0, items.Length).Except(chosen)).ToList();
                        int at(int row) => want.IndexOf(Enumerable.Range(0, items.Length).Single(i => Grid.GetRow(items[i].Root) == 2 * row));
                        foreach (var _ in items)
                            for (int row = 0; row + 1 < items.Length; row++)
                                if (at(row) > at(row + 1)) Click(Shown<Button>(view).Single(b => b.Parent == items[0].Root.Parent && Grid.GetRow(b) == 2 * row + 1));
                        break;
                    default: throw new ArgumentException(step);
                }
            }
            Click(Shown<Button>(view).Single(b => b.Text == "Submit"));
            var verdict = Shown<Labels.StandardSizedBold>(view).SingleOrDefault()?.Text;
            var message = Shown<global::Views.XamarinHelpers.MsgLabel>(view).SingleOrDefault()?.Text;
            return message ?? verdict?.Substring(verdict.IndexOf(' ') + 1);
        }

        /// <summary>
        /// A right answer is marked right; a wrong one wrong, and when the question is opened again
        /// its input holds that answer (a graph panel starts from its own values), which Submit
        /// takes and marks wrong again.
        /// </summary>
        [Theory]
        [InlineData("Complex", "f0 3 + 4 i", "f0 3 + 5 i")]
        [InlineData("Str", "e0 cat", "e0 dog")]
        [InlineData("Mat", "e0 2; e1 2; e2 3; e3 5", "e0 2; e1 2; e2 3; e3 4")]
        [InlineData("MatFormulas", "f0 x; f1 2; f2 0; f3 x 𝑥²", "f0 x; f1 2; f2 0; f3 x")]
        [InlineData("CoordsFl", "e0 1.5; e1 -2.0", "e0 1.5; e1 2.0")]
        [InlineData("CoordsFormulas", "f0 2 x; f1 3", "f0 2 x; f1 4")]
        [InlineData("MCf", "t1", "t0")]
        [InlineData("MCs", "t0; t2", "t0")]
        [InlineData("Order", "o 0 1; f0 2", "o 1 0; f0 2")]
        [InlineData("FormulaCondition", "f0 x 𝑥² + 1", "f0 ( x + 1 ) 𝑥²")]
        [InlineData("Graph", "e0 2", "e0 3")]
        [InlineData("FaSetCond", "f0 3; +; f1 2 x", "f0 2 x; +; f1 4")]
        [InlineData("FlSet", "f0 − 2 · 5; +; f1 1 · 5", "f0 1 · 5; +; f1 2 · 5")]
        [InlineData("SetMatFl", "e0 3; e1 4; +; e2 1; e3 2", "e0 1; e1 2; +; e2 3; e3 5")]
        [InlineData("SetMatFa", "f0 x; f1 2", "f0 x; f1 3")]
        [InlineData("SetCoordsFl", "e0 3; e1 4; +; e2 1; e3 2", "e0 1; e1 2; +; e2 3; e3 5")]
        [InlineData("SetCoordsFa", "f0 x; f1 2", "f0 x; f1 3")]
        [InlineData("ComplexSet", "f0 − i; +; f1 i", "f0 i; +; f1 2 i")]
        [InlineData("Equation", "f0 y; f1 2 x + 1", "f0 y; f1 2 x")]
        [InlineData("Intervals", "p0 [; f0 1; f1 3; p1 )", "p0 [; f0 1; f1 3; p1 ]")]
        [InlineData("Inequalities", "p1 <; f1 1; f2 2; p2 ≤", "p1 ≤; f1 1; f2 2; p2 ≤")]
        [InlineData("Ratio", "f0 1; f1 2", "f0 1; f1 3")]
        [InlineData("Vector", "f0 2 i + 3 j", "f0 3 i + 2 j")]
        public void EachKindIsAnsweredThroughItsOwnInput(string kind, string right, string wrong)
        {
            Assert.Equal("Right answer.", Answer(Open(++code, Kinds[kind]()), right));
            Assert.Equal("Wrong answer.", Answer(Open(++code, Kinds[kind]()), wrong));
            Assert.Equal("Wrong answer.", Answer(Open(code, Kinds[kind]()), ""));
        }

        /// <summary>
        /// An input that can't be read (empty, or not an integer where one is asked for) is refused
        /// with a message and not evaluated; a wrong answer leaves the part open, a right one closes it.
        /// </summary>
        [Fact]
        public void AnInputThatCannotBeReadIsRefusedAndAPartAnsweredRightIsClosed()
        {
            var q = Open(++code, Question2.NewѪInt(42, NamedVarCond.Default, Subs.Empty));
            Assert.Equal("Your answer is empty. Please correct and try again.", Answer(q, ""));
            Assert.Equal("Your answer has invalid syntax. Please correct and try again.", Answer(q, "f0 4 · 5"));
            Assert.Equal("Wrong answer.", Answer(q, "f0 AC 4 1"));
            Assert.Equal("Right answer after correction.", Answer(q, "f0 AC 4 2"));
            var closed = Show(q);
            Assert.DoesNotContain(FormsHost.Host.Invoke(() => Shown<Button>(closed)), b => b.Text == "Submit");
        }

        /// <summary>The hint button shows the hint, then gives the solution, which ends the part.</summary>
        [Fact]
        public void TheHintButtonShowsTheHintThenGivesTheSolution()
        {
            var view = Show(Open(++code, Question2.NewѪInt(42, NamedVarCond.Default, Subs.Empty), "Six sevens."));
            FormsHost.Host.Invoke(() =>
            {
                var texs = Shown<SKCanvasView>(view).Count;
                Click(Shown<Button>(view).Single(b => b.Text == "Hint"));
                Assert.Equal(texs + 1, Shown<SKCanvasView>(view).Count);
                Click(Shown<Button>(view).Single(b => b.Text == "Solution"));
                Assert.DoesNotContain(Shown<Button>(view), b => b.Text == "Submit" || b.Text == "Solution" || b.Text == "Hint");
                Assert.Single(Shown<global::Views.Question.SolView>(view));
                Assert.EndsWith("Gave up", Shown<Labels.StandardSizedBold>(view).Single().Text);
            });
        }
    }
}
