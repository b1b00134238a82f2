/*
 * Constructors of the answer input views for question parts, each assembling formula inputs,
 * keypads, labels and entries into one layout. Most constructors create a
 * ManagedFormulaInputKeypad and register it in a SimpleCD together with their formula inputs, so
 * disposing the view releases everything it made. A keypad passed in from outside is neither owned
 * nor placed. Formula inputs within one view share a single keypad, and its contentHost goes below
 * them. Key, tap and layout reactions are passed in as QVB builder objects, which these
 * constructors create and attach. QPInputHelpers holds two small steps that several views repeat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using Xamarin.Forms;
using Gjallarhorn;
using FSUtils;
using EduTypes;
using Questions;
using Formulas;
using TeX;
using ViewModel.Question;
using Views.BasicViewsAndStyling;
using Views.FormulaInput;
using QuestionViews;
using QVB = QuestionViews.QuestionViewBuilders;
using KeypadEntry = System.Tuple<Views.FormulaInput.ManagedFormulaInputKeypad, Views.FormulaInput.FormulaInputV, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpOption<int>, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, string>>;

namespace Views.QPViews
{
    /// <summary>Shared steps of the answer inputs below.</summary>
    internal static class QPInputHelpers
    {
        /// <summary>Focusing a text entry deselects every formula input (and so hides their keypads).</summary>
        internal static IDisposable ClearFormulaSelectionOnFocus(Entries.MediumLarge e) =>
            CommonExtensions.SubscribeToObservable<FocusEventArgs>(
                RuntimeHelpers.CreateEvent<EventHandler<FocusEventArgs>, FocusEventArgs>(
                    new QVB.AddEntryFocusedHandler(e), new QVB.RemoveEntryFocusedHandler(e), QVB.FocusHandlerFactory.Instance),
                QVB.ClearSelectionOnFocus.Instance);

        /// <summary>
        /// Lays the views out left to right in the order given; the ratio editor and order items
        /// use it for their single rows.
        /// </summary>
        internal static StackLayout Row(params View[] views)
        {
            var row = new StackLayout { Orientation = StackOrientation.Horizontal };
            XamarinHelpers.AddChildren(row, views);
            return row;
        }
    }

    /// <summary>A formula (or any view) with an optional centred label before it and optional units after it.</summary>
    [Serializable]
    internal class FormulaVWithExtras : StackLayout
    {
        internal FormulaVWithExtras(View formulaView, FSharpOption<Tuple<string, bool>> label, FSharpOption<Units> units)
        {
            this.Orientation = StackOrientation.Horizontal;
            // With no label the result is None; with a label, the CreateCenteredLabel result
            // decides whether a view is made, so a given label may still add nothing.
            FSharpOption<View> labelV = OptionModule.Bind(FormulaInputState.CreateCenteredLabel.Instance, label);
            if (labelV != null) this.Children.Add(labelV.Value);
            this.Children.Add(formulaView);
            // Units come after the formula, so the order is always label, formula, units.
            if (units != null) this.Children.Add(FormulaInputState.CreateUnitsView.Instance.Invoke(units.Value));
        }
    }

    internal partial class BorderedTexView
    {
        /// <summary>TeX on white inside a thin border; the border is the view's background colour.</summary>
        internal BorderedTexView(string tex)
        {
            this.TexPreview = new Views.TexView.TexView(tex, false, null, null);
            // The white drawing surface against the view's own background colour is what makes the
            // padding read as a border.
            this.TexPreview.skv.BackgroundColor = Color.White;
            this.TexPreview.skv.HorizontalOptions = LayoutOptions.FillAndExpand;
            // The padding is the border's width: 2 scaled units of background show around the TeX
            // on every side.
            this.Padding = new Thickness(2.0 * DevicePlatform.scaleFactor);
            this.HorizontalOptions = LayoutOptions.FillAndExpand;
            this.Content = this.TexPreview.skv;
        }
    }

    internal partial class TexInputQPV
    {
        /// <summary>
        /// A formula input that starts with dat, parsed by panelModel; "⇔" before it when
        /// showSeparator, the units after it, and below it the keypad (its own unless one is given).
        /// </summary>
        internal TexInputQPV(SimplifyingInputVM panelModel, string dat, FSharpOption<Units> units, bool showSeparator, FSharpOption<ManagedFormulaInputKeypad> keypad, ParsingContext settings)
        {
            this.PanelModel = panelModel;
            this.Disposables = new SimpleCD();
            ManagedFormulaInputKeypad fik;
            // A keypad given by the caller stays the caller's: it is not added to Disposables
            // here.
            if (keypad != null) fik = keypad.Value;
            else
            {
                fik = ManagedFormulaInputKeypad.Create(settings);
                // Only a keypad made here is owned, and it is disposed together with this view.
                this.Disposables.Add(fik);
            }
            this.Input = FormulaInputV.CreateDisallowingEquals(70.0 * DevicePlatform.scaleFactor, dat, fik, null, null);
            // FillAndExpand lets the input take the row's width that is left after the separator
            // and the units.
            this.Input.HorizontalOptions = LayoutOptions.FillAndExpand;
            this.Disposables.Add(this.Input);
            // The separator label is always passed; showSeparator is the flag that travels with
            // it.
            var row = new FormulaVWithExtras(this.Input, FSharpOption<Tuple<string, bool>>.Some(Tuple.Create("⇔", showSeparator)), units);
            this.Children.Add(row);
            // The keypad is placed in this layout only when it was made here; a shared keypad is
            // not added.
            if (keypad == null) this.Children.Add(fik.contentHost);
        }
    }

    internal partial class EquationOrOtherTexInputQPV
    {
        /// <summary>
        /// The main formula input; when an equation may be the answer, typing "=" opens a second
        /// input for the right-hand side (emptying it again closes it). Units follow the input
        /// outside equation mode.
        /// </summary>
        internal EquationOrOtherTexInputQPV(SimplifyingInputVM panelModel, string initTex, FSharpSet<char> varsInAnswer, NamedVarCond nvc,
            Mathematics.SymbolicAlgebra.Substitution.Substitutions context, FSharpOption<char> alreadyUsedFreeVar, bool allowEq,
            FSharpOption<Units> units, ParsingContext settings)
        {
            this.PanelModel = panelModel;
            this.varsInAnswer = varsInAnswer;
            this.settings = settings;
            this.NamedVariableCondition = nvc;
            this.context = context;
            this.alreadyUsedFreeVar = alreadyUsedFreeVar;
            this.Disposables = new SimpleCD();
            this.Keypad = ManagedFormulaInputKeypad.Create(settings);
            this.Disposables.Add(this.Keypad);
            // eqMode starts false, so the view opens as one formula input with no right-hand side.
            this.eqMode = Mutable.create(false);
            this.lOrMainFiv = FormulaInputV.Create(70.0 * DevicePlatform.scaleFactor, initTex, this.Keypad, null, null);
            this.lOrMainFiv.HorizontalOptions = LayoutOptions.FillAndExpand;
            this.Disposables.Add(this.lOrMainFiv);
            // Keys typed in the main input go through this processor: with allowEq it is an
            // equation handler holding this view, otherwise the equals-key predicate.
            this.lOrMainFiv.viewModel.KeypressProcessor = FSharpOption<FSharpFunc<CSharpMath.Editor.MathKeyboardInput, bool>>.Some(
                allowEq ? new QVB.EquationEnterHandler(this) : FormulaInputState.IsEqualsKeyPredicate.Instance);
            var createSecondary = new QVB.CreateEquationInput(this);
            // The right-hand input is built lazily, on first use, so a part never answered with an
            // equation never creates it.
            this.SecondaryInput = new Lazy<FormulaInputV>(() => createSecondary.Invoke(null));
            this.SupplementGrid = new Grid { ColumnSpacing = 2.0 * DevicePlatform.scaleFactor };
            var equalsL = new Lazy<Labels.Centered>(() => QVB.EqualsLabelFactory.Instance.Invoke(null));
            // bindUi runs the layout action whenever eqMode changes, and the binding's handle is
            // kept in Disposables with the rest.
            this.Disposables.Add(XamarinHelpers.bindUi(new QVB.EquationLayoutAction(this, units, equalsL), this.eqMode));
        }
    }

    internal partial class EquationInputV
    {
        /// <summary>
        /// Two formula inputs with "=" between them ("⇔" before them when showSeparator): "=" on the
        /// left moves to the right side, backspace on an empty right side moves back.
        /// </summary>
        internal EquationInputV(string lLaTeX, string rLaTeX, bool showSeparator, ParsingContext settings)
        {
            this.settings = settings;
            this.Disposables = new SimpleCD();
            var keypad = ManagedFormulaInputKeypad.Create(settings);
            this.Disposables.Add(keypad);
            // Both sides are built with the same sizes and one shared keypad, so the keypad serves
            // whichever side has focus.
            this.LeftInput = FormulaInputV.Create(70.0 * DevicePlatform.scaleFactor, lLaTeX, keypad, FSharpOption<double>.Some(140.0 * DevicePlatform.scaleFactor), null);
            this.RightInput = FormulaInputV.Create(70.0 * DevicePlatform.scaleFactor, rLaTeX, keypad, FSharpOption<double>.Some(140.0 * DevicePlatform.scaleFactor), null);
            this.Disposables.Add(this.LeftInput);
            this.Disposables.Add(this.RightInput);
            // Each side's key processor is given this view, so a key pressed on one side can act
            // on the other.
            this.LeftInput.viewModel.KeypressProcessor = FSharpOption<FSharpFunc<CSharpMath.Editor.MathKeyboardInput, bool>>.Some(new QVB.EquationKeyHandler(this));
            this.RightInput.viewModel.KeypressProcessor = FSharpOption<FSharpFunc<CSharpMath.Editor.MathKeyboardInput, bool>>.Some(new QVB.EquationBackspaceHandler(this));
            var equalsL = new Labels.Centered { FontSize = 32.0 * DevicePlatform.scaleFactor, Text = "=" };
            // The sequence yields (width, view) cells for one row; it is turned into a list
            // because it is walked twice, once for the column widths and once for the views.
            FSharpList<Tuple<GridLength, View>> cells = SeqModule.ToList(new QVB.EquationRowSequence(this, showSeparator, equalsL, 0, null));
            var grid = new Grid { ColumnSpacing = 2.0 * DevicePlatform.scaleFactor };
            XamarinHelpers.SetColumnDefinitions(grid, ListModule.Map(QVB.GetFirstGridLength.Instance, cells));
            int column = 0;
            // Cell k goes into column k of row 0, matching the k-th column definition set just
            // above.
            foreach (var cell in cells) grid.Children.Add(QVB.GetSecondView.Instance.Invoke(cell), column++, 0);
            XamarinHelpers.AddChildren(this, new View[] { grid, keypad.contentHost });
        }
    }

    internal partial class RatioFormulaEditor
    {
        /// <summary>Two formula inputs side by side with ":" between them.</summary>
        internal RatioFormulaEditor(FSharpOption<Formula> first, FSharpOption<Formula> second, ParsingContext settings)
        {
            this.Disposables = new SimpleCD();
            this.Keypad = ManagedFormulaInputKeypad.Create(settings);
            this.Disposables.Add(this.Keypad);
            this.FirstInput = getFiv(first);
            this.SecondInput = getFiv(second);
            // The colon uses the same 32-unit centred label style as the equals sign of the
            // equation input.
            var colon = new Labels.Centered { FontSize = 32.0 * DevicePlatform.scaleFactor, Text = ":" };
            // The ratio row sits above the keypad that both of its inputs share.
            XamarinHelpers.AddChildren(this, new View[] { QPInputHelpers.Row(this.FirstInput, colon, this.SecondInput), this.Keypad.contentHost });
        }
    }

    public partial class CoordsFlV
    {
        /// <summary>"( a , b , ... )": one number entry a coordinate, filled from a previous answer of the same length.</summary>
        internal CoordsFlV(FSharpOption<FSharpList<FloatProperties>> prevAns, int length)
        {
            this.Orientation = StackOrientation.Horizontal;
            // length entries are made by index; the factory receives prevAns and length so it can
            // decide what each entry starts with.
            this.entries = ListModule.Initialize(length, new QVB.MediumLargeEntryFactory(prevAns, length));
            var views = new List<View> { new Labels.MediumLarge { Text = "(" } };
            int i = 0;
            foreach (var e in this.entries)
            {
                // Commas go only between entries: length 3 gives ( e0 , e1 , e2 ).
                if (i++ > 0) views.Add(new Labels.MediumLarge { Text = "," });
                // Each entry gets a fixed width and the numeric keyboard, since every coordinate
                // takes a number.
                e.WidthRequest = 80.0 * DevicePlatform.scaleFactor;
                e.Keyboard = Keyboard.Numeric;
                QPInputHelpers.ClearFormulaSelectionOnFocus(e);
                views.Add(e);
            }
            views.Add(new Labels.MediumLarge { Text = ")" });
            XamarinHelpers.AddChildren(this, views);
        }
    }

    internal partial class CoordFormulaEditor
    {
        /// <summary>"( f1 , f2 , ... )": one formula input a coordinate, sharing one keypad.</summary>
        internal CoordFormulaEditor(int coordsLength, FSharpOption<FSharpList<Formula>> prevAns, ParsingContext settings)
        {
            this.settings = settings;
            this.Disposables = new SimpleCD();
            var keypad = ManagedFormulaInputKeypad.Create(settings);
            this.Disposables.Add(keypad);
            var create = new QVB.CreateFormulaInputFactory(this, keypad);
            // The previous answer is used only when its length matches: a two-coordinate answer
            // does not prefill a three-coordinate editor, which then starts empty.
            bool usePrev = prevAns != null && prevAns.Value.Length == coordsLength;
            // prevAns.Value[i] is read only when usePrev holds, so i always lies within the
            // previous list.
            this.fivs = ListModule.Initialize(coordsLength, FuncConvert.FromFunc<int, FormulaInputV>(i =>
                create.Invoke(usePrev ? TeX.Display.formulaDefault.Invoke(prevAns.Value[i]) : "")));
            var views = new List<View> { new Labels.MediumLarge { Text = "(" } };
            int n = 0;
            foreach (var fiv in this.fivs)
            {
                if (n++ > 0) views.Add(new Labels.MediumLarge { Text = "," });
                views.Add(fiv);
            }
            views.Add(new Labels.MediumLarge { Text = ")" });
            var row = new StackLayout { Orientation = StackOrientation.Horizontal };
            XamarinHelpers.AddChildren(row, views);
            // The coordinates scroll sideways as one row, above the single keypad they share.
            XamarinHelpers.AddChildren(this, new View[] { new ScrollView { Orientation = ScrollOrientation.Horizontal, Content = row }, keypad.contentHost });
        }
    }

    internal partial class InputSetV<TRow, TTex>
    {
        /// <summary>
        /// A list of inputs for a set of answers. With revealNumber there is one input an answer and no
        /// way to add or remove one; otherwise the previous answers (or one empty input) with a button
        /// that adds another and a remove button on each.
        /// </summary>
        internal InputSetV(bool revealNumber, int nAnswers, FSharpOption<FSharpList<TTex>> prevAns,
            FSharpFunc<FSharpOption<TTex>, TRow> getNewRowV, FSharpFunc<List<TRow>, FSharpResult<QPAns, QPAnsError>> getAns)
        {
            this.revealNumber = revealNumber;
            this.getNewRowV = getNewRowV;
            this.getAns = getAns;
            this.Disposables = new SimpleCD();
            this.inputViews = new List<TRow>();
            this.activeInputS = new StackLayout();
            // With revealNumber, previous answers past nAnswers are dropped; without it, every
            // previous answer becomes a row.
            if (prevAns != null)
                foreach (var p in prevAns.Value)
                    if (!revealNumber || this.inputViews.Count < nAnswers) addRow(FSharpOption<TTex>.Some(p));
            // Empty rows (None) pad up to nAnswers with revealNumber, or to one row otherwise;
            // e.g. nAnswers 3 and one previous answer give one filled and two empty rows.
            int minRows = revealNumber ? nAnswers : 1;
            while (this.inputViews.Count < minRows) addRow(null);
            // view holds the rows' stack and, when rows can be added, the add label after it.
            this.view = new StackLayout();
            this.view.Children.Add(this.activeInputS);
            if (!revealNumber)
            {
                var addL = new AddRemoveLabel { HorizontalOptions = LayoutOptions.Start };
                XamarinHelpers.AddTapGesture(addL, new QVB.AddRowAction<TRow, TTex>(this));
                this.view.Children.Add(addL);
            }
        }
    }

    internal partial class MultipleChoiceListV
    {
        /// <summary>
        /// The choices of vm in their shown order, each with a radio button; tapping either selects
        /// it. A choice that takes a formula shows its formula input (and keypad) while selected.
        /// </summary>
        internal MultipleChoiceListV(MCfVM vm, ParsingContext settings)
        {
            this.Disposables = new SimpleCD();
            // ScrambledL holds the choices in shown order, and every list built below is indexed
            // by that shown position.
            FSharpList<Tuple<string, bool>> items = vm.ScrambledL;
            int n = items.Length;
            // An entry is Some only for a choice that carries a keypad and formula input (Item1
            // and Item2); the others are None.
            this.viewsAndSels = ListModule.MapIndexed(new QVB.ManagedKeypadFormulaFactory(this, settings, vm.PrevMCfAns), items);
            this.radioBs = ListModule.Initialize(n, new QVB.CreateRadioButton(this));
            this.BorderedTexts = SeqModule.ToList(new QVB.BorderedTexSequence(this, items, null, 0, null));
            // Nothing is selected until select runs at the end of the constructor.
            this.selectedIndex = null;
            this.ColumnSpacing = 6.0 * DevicePlatform.scaleFactor;
            this.RowSpacing = 4.0 * DevicePlatform.scaleFactor;
            XamarinHelpers.SetColumnDefinitions(this, new[] { GridLength.Auto, GridLength.Star });
            for (int i = 0; i < n; i++)
            {
                QVB.BindRadioClickSelect(this, i, this.radioBs[i]);
                QVB.BindBorderedTapSelect(this, i, this.BorderedTexts[i]);
                // Each choice takes two grid rows: row 2i holds its radio button and text, row
                // 2i+1 its formula input and keypad when it has them; choice 1 uses rows 2 and 3.
                this.Children.Add(this.radioBs[i], 0, 2 * i);
                this.Children.Add(this.BorderedTexts[i], 1, 2 * i);
                FSharpOption<KeypadEntry> entry = this.viewsAndSels[i];
                if (entry != null)
                {
                    var stack = new StackLayout();
                    XamarinHelpers.AddChildren(stack, new View[] { entry.Value.Item2, entry.Value.Item1.contentHost });
                    this.Children.Add(stack, 1, 2 * i + 1);
                }
            }
            FSharpOption<Tuple<int, FSharpOption<Formula>>> prev = vm.PrevMCfAns;
            // A previous choice outside 0..n−1 is ignored, so select gets None and nothing starts
            // selected.
            select(prev != null && prev.Value.Item1 >= 0 && prev.Value.Item1 < n ? FSharpOption<int>.Some(prev.Value.Item1) : null);
        }
    }

    internal partial class MultiSelectList
    {
        /// <summary>The choices (in their shown order), each with a check box; tapping either toggles it.</summary>
        internal MultiSelectList(FSharpList<Tuple<string, bool>> items)
        {
            this.Disposables = new SimpleCD();
            // One Mutable per item, starting from the item's flag and kept in row order, so
            // Selections[i] belongs to row i.
            this.Selections = items.Select(it => Mutable.create(it.Item2)).ToArray();
            this.ColumnSpacing = 6.0 * DevicePlatform.scaleFactor;
            this.RowSpacing = 4.0 * DevicePlatform.scaleFactor;
            XamarinHelpers.SetColumnDefinitions(this, new[] { GridLength.Auto, GridLength.Star });
            var rowFactory = new QVB.BorderedTexRowFactory(this);
            int i = 0;
            foreach (var it in items)
            {
                // Row i holds its check box in column 0 (Auto width) and its text in column 1
                // (Star, the remaining width).
                this.Children.Add(QVB.CreateMultiSelectCheckBox(this, i), 0, i);
                this.Children.Add(rowFactory.Invoke(i, it.Item1), 1, i);
                i++;
            }
        }
    }

    internal partial class OrderItemV
    {
        /// <summary>
        /// One item of an ordering question: a check box that (un)selects it and its text, greyed
        /// when unselected; with subAnswerAllowed, the item's own question part below it.
        /// </summary>
        internal OrderItemV(string tex, FSharpOption<Questions.Question2> qp, FSharpOption<QPAns> prevSubAns, bool initSelected, bool subAnswerAllowed, ParsingContext context)
        {
            this.TexSource = tex;
            this.Disposables = new SimpleCD();
            this.TexView = new Views.TexView.TexView(tex, false, null, null);
            this.Disposables.Add(this.TexView);
            this.TexView.skv.HorizontalOptions = LayoutOptions.FillAndExpand;
            // The check box starts from initSelected.
            this.SelectionBox = new CheckBoxV(false, initSelected, true) { VerticalOptions = LayoutOptions.Center };
            this.Disposables.Add(this.SelectionBox);
            // A click on the box runs the toggle action, which is handed this item.
            CommonExtensions.AddToObservable<EventArgs>(this.SelectionBox.Clicked, new QVB.ToggleSelectedAction(this));
            // Without subAnswerAllowed, or with no qp, there is no sub-part view.
            this.QuestionPartOption = subAnswerAllowed ? OptionModule.Map(new QVB.CreateQPView(this, prevSubAns, initSelected, context), qp) : null;
            var stack = new StackLayout { Spacing = 2.0 * DevicePlatform.scaleFactor };
            stack.Children.Add(QPInputHelpers.Row(this.SelectionBox, this.TexView.skv));
            if (this.QuestionPartOption != null) stack.Children.Add(this.QuestionPartOption.Value);
            // Root is the view that callers place; the item itself is not laid out.
            this.Root = stack;
            // setSelect runs last, after TexView, SelectionBox and QuestionPartOption are set, so
            // it applies the initial state to all of them.
            setSelect(initSelected);
        }
    }
}

namespace Views.BasicViewsAndStyling
{
    /// <summary>The units of an answer, typeset.</summary>
    [Serializable]
    internal class UnitsV : MathViewSized
    {
        /// <summary>
        /// The base view typesets units.TeX, and the view keeps to the start of its row instead of
        /// stretching.
        /// </summary>
        internal UnitsV(EduTypes.Units units) : base(units.TeX)
        {
            this.HorizontalOptions = LayoutOptions.Start;
        }
    }
}
