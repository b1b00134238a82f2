/*
 * Builds the answer input of one question part by switching on the part's kind. Each branch
 * creates the fitting input view, prefilled from the previous answer when that answer has the
 * matching kind. It also sets getAns, the function that later reads the typed answer into a QPAns
 * or a QPAnsError. Every disposable created goes into disposables through add. Scalar kinds share
 * the equation-or-formula input through scalar. Set kinds share InputSetV, each with its own row
 * factory and reader. Ordering parts are laid out by orderView.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Numerics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Xamarin.Forms;
using FSUtils;
using EduTypes;
using Questions;
using Formulas;
using TeX;
using ViewModel.Question;
using Views.BasicViewsAndStyling;
using Views.FormulaInput;
using QVB = QuestionViews.QuestionViewBuilders;
using QP = Questions.Question2;

namespace Views.QPViews
{
    public partial class QuestionPart
    {
        /// <summary>
        /// The input of one question part, of the kind its answer takes, and the function that reads
        /// the typed answer. It starts from prevSubAns, else from the last answer submitted.
        /// topLevel None or Some true is a part of the question itself (not an item of an ordering
        /// part); only such a part may be answered with an equation.
        /// </summary>
        public QuestionPart(ImmutableArray<Tuple<QPAns, QPAttemptEval>> prevAnsWithEvals, FSharpOption<QPAns> prevSubAns, QP qp, ParsingContext context, FSharpOption<bool> topLevel)
        {
            this.disposables = new SimpleCD();
            // prevSubAns wins; otherwise the last entry of prevAnsWithEvals; otherwise None.
            // IsDefaultOrEmpty also covers a default array, whose Length cannot be read.
            FSharpOption<QPAns> prevAns = prevSubAns != null ? prevSubAns
                : (!prevAnsWithEvals.IsDefaultOrEmpty ? FSharpOption<QPAns>.Some(prevAnsWithEvals[prevAnsWithEvals.Length - 1].Item1) : null);
            // A default array is swapped for Empty, so the view model never receives one.
            var uivm = new UIQPVM(topLevel, prevAnsWithEvals.IsDefault ? ImmutableArray<Tuple<QPAns, QPAttemptEval>>.Empty : prevAnsWithEvals);
            bool showSeparator = uivm.ShowSeparatorForScalarQP();
            // add registers a disposable and returns it, so a view can be created, owned and used
            // in one expression.
            T add<T>(T d) where T : IDisposable { this.disposables.Add(d); return d; }
            // prevOf gives None when there is no previous answer, and otherwise what pick returns,
            // which is None for an answer of another kind.
            FSharpOption<T> prevOf<T>(Func<QPAns, FSharpOption<T>> pick) => prevAns == null ? null : pick(prevAns.Value);
            View view;
            // Every case sets both view and getAns before it breaks; a kind not listed throws
            // MatchFailureException.
            switch (qp)
            {
                // The three scalar kinds differ only in the parsing model, the variables allowed
                // in the answer (none, or the expected formula's own), the condition and context
                // items, and the units (none for ѪInt).
                case QP.ѪInt q:
                    view = scalar(add(new EquationOrOtherTexInputQPV(SimplifyingInputVM.Int, SimplifyingInputVM.InitTex(prevAns), SetModule.Empty<char>(),
                        q.Item2, q.context, uivm.PreviousEqFreeVar(q.context.Variables), uivm.AllowEqAnswer(q.Item2), null, context)), showSeparator, out getAns);
                    break;
                case QP.ѪFlPrec q:
                    view = scalar(add(new EquationOrOtherTexInputQPV(SimplifyingInputVM.Float(context), SimplifyingInputVM.InitTex(prevAns), SetModule.Empty<char>(),
                        q.Item4, q.context, uivm.PreviousEqFreeVar(q.context.Variables), uivm.AllowEqAnswer(q.Item4), q.Item3, context)), showSeparator, out getAns);
                    break;
                case QP.ѪFaEqualPlusCond q:
                    view = scalar(add(new EquationOrOtherTexInputQPV(SimplifyingInputVM.Formula(context), SimplifyingInputVM.InitTex(prevAns), q.Item1.Variables,
                        q.Item4, q.context, uivm.PreviousEqFreeVar(q.context.Variables), uivm.AllowEqAnswer(q.Item4), q.Item3, context)), showSeparator, out getAns);
                    break;
                case QP.Complex q:
                {
                    // A previous complex answer is shown as TeX with the default float display;
                    // any other previous answer starts the input empty.
                    string tex = prevAns != null && prevAns.Value is QPAns.Complex pc ? TeX.Display.formula(FloatDisplay.DefaultFloatDisplay).Invoke(Formula.NewResult(Mathematics.Results.Result.NewCX(pc.Item))) : "";
                    var input = add(new TexInputQPV(SimplifyingInputVM.Complex, tex, null, showSeparator, null, context));
                    getAns = new QVB.TexInputAnswer(input);
                    view = input;
                    break;
                }
                case QP.Str q:
                {
                    var entry = new Entries.MediumLarge { Text = prevAns != null && prevAns.Value is QPAns.Str ps ? ps.Item : "", HorizontalOptions = LayoutOptions.FillAndExpand };
                    // The entry's focus subscription is kept in disposables too.
                    add(QPInputHelpers.ClearFormulaSelectionOnFocus(entry));
                    getAns = new QVB.MediumLargeAnswer(entry);
                    view = entry;
                    break;
                }
                case QP.ѪMat q:
                {
                    // The matrix input's size comes from the expected matrix: GetLength(0) rows
                    // and GetLength(1) columns.
                    var m = add(new MatrixView.EditableMatrixView(MatrixView.CellType.NewFloat(prevOf(a => a is QPAns.MatFl f ? FSharpOption<FloatProperties[,]>.Some(f.Item) : null)),
                        q.Item1.GetLength(0), q.Item1.GetLength(1), q.Item3, context));
                    getAns = new QVB.MatrixFloatAnswerGetter(m);
                    view = m;
                    break;
                }
                case QP.ѪMatFormulas q:
                {
                    var m = add(new MatrixView.EditableMatrixView(MatrixView.CellType.NewFormula(prevOf(a => a is QPAns.MatFormulas f ? FSharpOption<Formula[,]>.Some(f.Item) : null)),
                        q.Item1.GetLength(0), q.Item1.GetLength(1), q.Item3, context));
                    getAns = new QVB.MatrixFormulaAnswerGetter(m);
                    view = m;
                    break;
                }
                case QP.CoordsFl q:
                {
                    // The coordinate count comes from the expected coordinates, so a list of three
                    // gives three entries.
                    var c = add(new CoordsFlV(prevOf(a => a is QPAns.Coords f ? FSharpOption<FSharpList<FloatProperties>>.Some(f.Item) : null), q.Item1.Length));
                    getAns = new QVB.CoordsFloatAnswerGetter(c);
                    view = c;
                    break;
                }
                case QP.CoordsFormulas q:
                {
                    var c = add(new CoordFormulaEditor(q.Item1.Length, prevOf(a => a is QPAns.FaList f ? FSharpOption<FSharpList<Formula>>.Some(f.Item) : null), context));
                    getAns = new QVB.CoordFormulaAnswerGetter(c);
                    view = c;
                    break;
                }
                case QP.ѪMCf q:
                {
                    var vm = new MCfVM(context, q.Item1, q.randomize, prevOf(a => a is QPAns.Choice c ? FSharpOption<Tuple<int, FSharpOption<Formula>>>.Some(Tuple.Create(c.Item1, c.Item2)) : null));
                    var l = add(new MultipleChoiceListV(vm, context));
                    getAns = new QVB.MultipleChoiceAnswerGetter(vm, l);
                    view = l;
                    break;
                }
                case QP.ѪMCs q:
                {
                    int n = q.Item1.Length;
                    // p maps shown position to original index: a random permutation with
                    // randomize, otherwise the identity 0..n−1.
                    int[] p = q.randomize ? FSUtils.Misc.randomPermutation(n) : Enumerable.Range(0, n).ToArray();
                    // Previous selections are in original order and are used only when their count
                    // matches n; otherwise all start false.
                    bool[] prevSel = prevAns != null && prevAns.Value is QPAns.Choices pc && pc.Item.Length == n ? pc.Item : new bool[n];
                    // shown[k] is choice p[k] with its previous flag, so a choice keeps its
                    // selection wherever it appears; the getter receives p to map positions back.
                    var shown = ListModule.OfSeq(p.Select(i => Tuple.Create(q.Item1[i].Item1, prevSel[i])));
                    var l = add(new MultiSelectList(shown));
                    getAns = QVB.MakeChoiceAnswerGetter<QPAnsError>(n, p, l);
                    view = l;
                    break;
                }
                case QP.Order q:
                    view = orderView(q, prevAns, context, out getAns);
                    break;
                case QP.FormulaCondition q:
                {
                    var keypad = add(ManagedFormulaInputKeypad.Create(context));
                    string tex = prevAns != null && prevAns.Value is QPAns.Fa pf ? TeX.Display.formulaDefault.Invoke(pf.Item) : "";
                    var fiv = add(FormulaInputV.CreateDisallowingEquals(70.0 * DevicePlatform.scaleFactor, tex, keypad, null, null));
                    fiv.HorizontalOptions = LayoutOptions.FillAndExpand;
                    getAns = new QVB.FormulaConditionAnswer(context, fiv);
                    // The formula input sits above its keypad, with the part's units after the
                    // input.
                    view = column(new FormulaVWithExtras(fiv, null, q.Item3), keypad.contentHost);
                    break;
                }
                case QP.Graph q:
                {
                    // Only the graph panel's ContentLayout is shown, while the panel itself is
                    // what add registers.
                    var gpv = add(new Views.GraphPanel.GraphPanelV(q.Item1, true, false, true, true, null, null));
                    getAns = QVB.MakeGraphAnswerGetter<QPAnsError>(gpv);
                    view = gpv.ContentLayout;
                    break;
                }
                case QP.FaSetCond q:
                {
                    var keypad = add(ManagedFormulaInputKeypad.Create(context));
                    // The formula rows all share the one keypad made here, which is placed below
                    // the whole set.
                    var set = add(new InputSetV<FormulaInputV, Formula>(q.revealNumber, q.Item1.Length,
                        prevOf(a => a is QPAns.FaList f ? FSharpOption<FSharpList<Formula>>.Some(f.Item) : null),
                        new QVB.FormulaInputFactory(keypad), new QVB.FormulaSetAnswer(context)));
                    getAns = new QVB.InputSetFormulaAnswer(set);
                    view = column(set.view, keypad.contentHost);
                    break;
                }
                case QP.FlSet q:
                {
                    // The number of answers is exactAnswers.Length, and each row is a TexInputQPV
                    // from the factory.
                    var set = add(new InputSetV<TexInputQPV, FSharpChoice<FloatProperties, Formula>>(q.revealNumber, q.exactAnswers.Length,
                        prevOf(a => a is QPAns.FlList f ? FSharpOption<FSharpList<FSharpChoice<FloatProperties, Formula>>>.Some(f.Item) : null),
                        new QVB.TexInputFactory(context, q.Item4), new QVB.TexInputSetAnswer(context)));
                    getAns = new QVB.InputSetTexAnswer(set);
                    view = set.view;
                    break;
                }
                case QP.SetMatFl q:
                {
                    // The row matrices take the first expected matrix's size; an empty list falls
                    // back to 1 by 1.
                    double[,] first = q.Item1.IsEmpty ? new double[1, 1] : q.Item1.Head;
                    var set = add(new InputSetV<MatrixView.EditableMatrixView, FloatProperties[,]>(q.revealNumber, q.Item1.Length,
                        prevOf(a => a is QPAns.ListMatFl f ? FSharpOption<FSharpList<FloatProperties[,]>>.Some(f.Item) : null),
                        new QVB.MatrixViewFactory(context, q.Item4, first.GetLength(0), first.GetLength(1)), QVB.MatrixSetAnswer.Instance));
                    getAns = new QVB.InputSetMatrixAnswer(set);
                    view = set.view;
                    break;
                }
                case QP.SetMatFa q:
                {
                    // Same as the float case, but the first matrix is the first tuple's Item1.
                    Formula[,] first = q.Item1.IsEmpty ? new Formula[1, 1] : q.Item1.Head.Item1;
                    var set = add(new InputSetV<MatrixView.EditableMatrixView, Formula[,]>(q.revealNumber, q.Item1.Length,
                        prevOf(a => a is QPAns.ListMatFa f ? FSharpOption<FSharpList<Formula[,]>>.Some(f.Item) : null),
                        new QVB.MatrixFaFactory(context, q.Item3, first.GetLength(0), first.GetLength(1)), QVB.MatrixFormulaSetAnswer.Instance));
                    getAns = new QVB.InputSetMatrixFormulaAnswer(set);
                    view = set.view;
                    break;
                }
                case QP.SetCoordsFl q:
                {
                    // The coordinate length comes from the first expected tuple; an empty list
                    // falls back to 2.
                    int len = q.Item1.IsEmpty ? 2 : q.Item1.Head.Length;
                    var set = add(new InputSetV<CoordsFlV, FSharpList<FloatProperties>>(q.revealNumber, q.Item1.Length,
                        prevOf(a => a is QPAns.ListCoordsFl f ? FSharpOption<FSharpList<FSharpList<FloatProperties>>>.Some(f.Item) : null),
                        new QVB.CoordsFlFactory(len), QVB.CoordsSetAnswer.Instance));
                    getAns = new QVB.InputSetCoordsAnswer(set);
                    view = set.view;
                    break;
                }
                case QP.SetCoordsFa q:
                {
                    int len = q.Item1.IsEmpty ? 2 : q.Item1.Head.Item1.Length;
                    var set = add(new InputSetV<CoordFormulaEditor, FSharpList<Formula>>(q.revealNumber, q.Item1.Length,
                        prevOf(a => a is QPAns.ListCoordsFa f ? FSharpOption<FSharpList<FSharpList<Formula>>>.Some(f.Item) : null),
                        new QVB.CoordFormulaEditorFactory(context, len), QVB.CoordFormulaSetAnswer.Instance));
                    getAns = new QVB.InputSetCoordFormulaAnswer(set);
                    view = set.view;
                    break;
                }
                case QP.ComplexSet q:
                {
                    // The complex row factory is given the whole part qp along with the context.
                    var set = add(new InputSetV<TexInputQPV, Complex>(q.revealNumber, q.exactAnswers.Length,
                        prevOf(a => a is QPAns.ComplexList f ? FSharpOption<FSharpList<Complex>>.Some(f.Item) : null),
                        new QVB.ComplexTexInputFactory(qp, context), QVB.ComplexListAnswer.Instance));
                    getAns = new QVB.InputSetComplexAnswer(set);
                    view = set.view;
                    break;
                }
                case QP.Equation q:
                {
                    // Unlike the scalar kinds, this input is always two-sided; FromPrevAns fills
                    // both sides from prevAns.
                    var e = add(EquationInputV.FromPrevAns(prevAns, showSeparator, context));
                    getAns = new QVB.EquationInputAnswer(e);
                    view = e;
                    break;
                }
                case QP.Intervals q:
                {
                    // The interval view gets prevAns whole and checks its kind itself;
                    // q.Item1.Length is the row count it uses with revealNumber.
                    var v = add(new Views.InequalityAndIntervals.EditableIneqIntervalView(q.rangeInputType, q.revealNumber, q.Item1.Length, prevAns, context));
                    getAns = new QVB.IneqAnswer(v);
                    view = v;
                    break;
                }
                case QP.Ratio q:
                {
                    // Both prevOf calls match the same Ratio answer: the first side gets Item1,
                    // the second Item2.
                    var r = add(new RatioFormulaEditor(prevOf(a => a is QPAns.Ratio pr ? FSharpOption<Formula>.Some(pr.Item1) : null),
                        prevOf(a => a is QPAns.Ratio pr ? FSharpOption<Formula>.Some(pr.Item2) : null), context));
                    getAns = new QVB.RatioAnswer(r);
                    view = r;
                    break;
                }
                default:
                    throw new MatchFailureException("QuestionPart", 0, 0);
            }
            // Content is set once, after the switch has chosen the view.
            this.Content = view;
        }

        /// <summary>A scalar input: the equation-or-formula input, with "⇔" before it after an equation was accepted.</summary>
        static View scalar(EquationOrOtherTexInputQPV input, bool showSeparator, out FSharpFunc<Unit, FSharpResult<QPAns, QPAnsError>> getAns)
        {
            // View and the answer getter are both reached through ITeXInput.
            ITeXInput t = input;
            getAns = new QVB.TexInputAnswerFromView(t);
            // FillAndExpand lets the input take the row's width that is left after the separator.
            return new FormulaVWithExtras(t.View, FSharpOption<Tuple<string, bool>>.Some(Tuple.Create("⇔", showSeparator)), null) { HorizontalOptions = LayoutOptions.FillAndExpand };
        }

        static View column(params View[] views)
        {
            var s = new StackLayout();
            XamarinHelpers.AddChildren(s, views);
            return s;
        }

        /// <summary>
        /// The items of an ordering part in the order of its view model, one a row, with a button
        /// between each pair that swaps them.
        /// </summary>
        View orderView(QP.Order q, FSharpOption<QPAns> prevAns, ParsingContext context, out FSharpFunc<Unit, FSharpResult<QPAns, QPAnsError>> getAns)
        {
            // The view model holds order, selection and previous sub-answers; itemVs is indexed by
            // choice, not by shown position.
            var vm = new OrderVM(prevAns, ArrayModule.OfList(q.choices));
            int n = vm.N;
            var makeItem = new QVB.OrderItemFactoryCurried(context, this.disposables, q.numberValid);
            FSharpOption<QPAns>[] prevSub = vm.PrevSubAns;
            bool[] initSel = vm.InitSelected;
            // makeItem is curried: choice, then previous sub-answer, then initial selection, all
            // for choice i.
            OrderItemV[] itemVs = Enumerable.Range(0, n).Select(i => makeItem.Invoke(vm.L[i]).Invoke(prevSub[i]).Invoke(initSel[i])).ToArray();
            var grid = new Grid { RowSpacing = 2.0 * DevicePlatform.scaleFactor };
            XamarinHelpers.SetColumnDefinitions(grid, new[] { GridLength.Auto, GridLength.Star });
            for (int pos = 0; pos < n; pos++)
            {
                // Position pos uses grid row 2·pos for its number and item and row 2·pos+1 for its
                // swap button; three items use rows 0 to 4, with buttons in rows 1 and 3.
                grid.Children.Add(new Labels.StandardSized { Text = (pos + 1).ToString() + "." }, 0, 2 * pos);
                // vm.Order[pos] is the choice shown at pos, so position 0 shows
                // itemVs[vm.Order[0]].
                grid.Children.Add(itemVs[vm.Order[pos]].Root, 1, 2 * pos);
                // The last position has no swap button, so n items get n−1 buttons.
                if (pos < n - 1)
                {
                    var swapB = QVB.CreateSymbolButton(pos);
                    swapB.HorizontalOptions = LayoutOptions.Start;
                    // The click action is given the view model, the items, the grid and the
                    // position of its pair.
                    XamarinHelpers.AddButtonClick(swapB, new QVB.NextOrderStep(vm, itemVs, grid, pos));
                    grid.Children.Add(swapB, 1, 2 * pos + 1);
                }
            }
            // The getter keeps the same vm and itemVs objects that the swap buttons are handed.
            getAns = new QVB.OrderAnswerGetter(vm, itemVs);
            return grid;
        }
    }
}
