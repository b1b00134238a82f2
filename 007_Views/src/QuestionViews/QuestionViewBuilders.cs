/*
 * Supplies the function objects and helpers that build and wire the answer views of question parts
 * in Xamarin.Forms: multiple-choice and multi-select lists, order questions, equation inputs that
 * can grow a second side, and sets of formula, number, complex, coordinate and matrix inputs. Each
 * class keeps the state it needs in fields and is called through the F# function interface, so it
 * can be passed to list maps, event subscriptions and bindUi. Views created here are registered in
 * their owner's Disposables. Shared mutable values (Selections, eqMode, vm.Order) carry taps and
 * key presses back into the views. Answer getters read the live views only when invoked and return
 * a Result of QPAns or QPAnsError. The set answers walk the current inputViews through small lazy
 * sequences and hand the collected list to a view-model function.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Numerics;
using Xamarin.Forms;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using SkiaSharp;
using CSharpMath.Editor;
using EduTypes;
using Formulas;
using Questions;
using ViewModel.Question;
using Views.BasicViewsAndStyling;
using Views.FormulaInput;
using Views.QPViews;
using QP = Questions.Question2;
using UIqp = Views.QPViews.QuestionPart;
using KeypadEntry = System.Tuple<Views.FormulaInput.ManagedFormulaInputKeypad, Views.FormulaInput.FormulaInputV, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpOption<int>, Microsoft.FSharp.Core.Unit>, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, string>>;

namespace QuestionViews
{
    internal static partial class QuestionViewBuilders
    {
        /// <summary>
        /// Makes a tap on the bordered choice x select choice i of the list. The action keeps i and
        /// the list, so each row's tap selects its own index; tapping the third row, for example,
        /// calls select(Some 2).
        /// </summary>
        internal static void BindBorderedTapSelect(MultipleChoiceListV @this, int i, BorderedTexView x)
        {
            MultipleChoiceListV t = @this;
            Views.XamarinHelpers.AddTapGesture(x, new SelectIndexAction(i, t));
        }

        /// <summary>
        /// Same wiring as BindBorderedTapSelect for a radio button: each Clicked event of x,
        /// whatever its arguments, selects index i. No disposable for this subscription is recorded
        /// in the list's Disposables here.
        /// </summary>
        internal static void BindRadioClickSelect(MultipleChoiceListV @this, int i, RadioButtonV x)
        {
            MultipleChoiceListV t = @this;
            CommonExtensions.AddToObservable<EventArgs>(x.Clicked, new SelectIndexOnEvent(i, t));
        }

        /// <summary>
        /// Passes a newly selected index to one choice's keypad entry. When lOpt is None, because
        /// the choice has no formula input, OptionModule.Iterate does nothing. Otherwise the
        /// entry's visibility setter shows or hides its input by the rule in SelectIndexWhenEqual.
        /// </summary>
        internal static void ApplyNewIndexToViews(FSharpOption<int> newInd, FSharpOption<KeypadEntry> lOpt)
        {
            OptionModule.Iterate<KeypadEntry>(new ApplyNewIndexToKeypad(newInd), lOpt);
        }

        /// <summary>
        /// Builds the check box for multi-select item i and wires it both ways. A click toggles
        /// item i in the list, and the value in Selections[i] drives the box's Selected state
        /// through bindUi. The box and the binding's disposable both go into t.Disposables, so they
        /// are released together with the list.
        /// </summary>
        internal static View CreateMultiSelectCheckBox(MultiSelectList @this, int i)
        {
            MultiSelectList t = @this;
            CheckBoxV cbv = new CheckBoxV(true, false, true)
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            t.Disposables.Add(cbv);
            // The click only asks the list to toggle item i. The box's shown state then comes from
            // the binding on the next line rather than from this handler.
            CommonExtensions.AddToObservable<EventArgs>(cbv.Clicked, new ToggleOnEvent(i, t));
            // Because the box follows Selections[i], a change made elsewhere, such as by
            // SetMultiSelectValue, is also shown on it.
            t.Disposables.Add(Views.XamarinHelpers.bindUi<bool>(new CheckBoxSelectedSetter(cbv), t.Selections[i]));
            return cbv;
        }

        /// <summary>
        /// Builds the (column width, view) cells that follow the main input in the supplement grid
        /// row. In equation mode these are a fixed 40 * scaleFactor column holding the "=" label
        /// and an Auto column holding the secondary input; reading .Value on the two lazies creates
        /// them on first use. Otherwise the only cell is a units view when units are given, and the
        /// list is empty when they are not.
        /// </summary>
        internal static FSharpList<Tuple<GridLength, View>> BuildEquationRowCells(FSharpOption<EduTypes.Units> units, EquationOrOtherTexInputQPV @this, Lazy<Labels.Centered> equalsL, bool eq)
        {
            EquationOrOtherTexInputQPV t = @this;
            if (eq)
            {
                // Example at scaleFactor 1.5: [(60, "="), (Auto, secondary input)], which
                // AddCellToGrid places at columns 1 and 2.
                return FSharpList<Tuple<GridLength, View>>.Cons(new Tuple<GridLength, View>(new GridLength(40.0 * DevicePlatform.scaleFactor), equalsL.Value), FSharpList<Tuple<GridLength, View>>.Cons(new Tuple<GridLength, View>(GridLength.Auto, t.SecondaryInput.Value), FSharpList<Tuple<GridLength, View>>.Empty));
            }
            // F# None is null at run time, so units being null means the question has no units;
            // the row then holds only the main input.
            return (!(units is null)) ? FSharpList<Tuple<GridLength, View>>.Cons(new Tuple<GridLength, View>(GridLength.Auto, new UnitsV(units.Value)), FSharpList<Tuple<GridLength, View>>.Empty) : FSharpList<Tuple<GridLength, View>>.Empty;
        }

        /// <summary>
        /// Places a cell's view at column i + 1 of row 0, because column 0 is kept for the main
        /// input lOrMainFiv. For a list from BuildEquationRowCells, cell 0 goes to column 1 and
        /// cell 1 to column 2. Column widths are applied separately by SetColumnDefinitions in
        /// EquationLayoutAction.
        /// </summary>
        internal static void AddCellToGrid(EquationOrOtherTexInputQPV @this, int i, GridLength width, View view)
        {
            EquationOrOtherTexInputQPV t = @this;
            View x = view;
            t.SupplementGrid.Children.Add(x, i + 1, 0);
        }

        /// <summary>
        /// Wraps a ChoiceAnswerGetter as an F# function so the caller can read the multi-select
        /// answer on demand. nItems is the number of original items and p the display permutation.
        /// TError is left open because this getter only ever returns Ok.
        /// </summary>
        internal static FSharpFunc<Unit, FSharpResult<QPAns, TError>> MakeChoiceAnswerGetter<TError>(int nItems, int[] p, MultiSelectList msl)
        {
            return new ChoiceAnswerGetter<TError>(nItems, p, msl);
        }

        /// <summary>
        /// Builds a white sized button that shows one fixed glyph from the platform symbol font,
        /// with a font size of 30 * scaleFactor and a height request of 60 * scaleFactor; at
        /// scaleFactor 2 that is 60 and 120.
        /// </summary>
        internal static SizedButton.White CreateSymbolButton(int index)
        {
            return new SizedButton.White()
            {
                Text = "\uE84A",
                FontSize = 30.0 * DevicePlatform.scaleFactor,
                FontFamily = DevicePlatform.SymbolFont,
                HeightRequest = DevicePlatform.scaleFactor * 60.0
            };
        }

        /// <summary>
        /// Applies a batch of (from, to) position moves to an order question. oldOrder is a copy of
        /// vm.Order taken before any move. Each move therefore writes the item that stood at its
        /// target before the batch began; without the copy, a later move would read a slot that an
        /// earlier move had just overwritten. SwapAdjacentOrder traces an example.
        /// </summary>
        internal static void ApplyOrderChanges(OrderVM vm, OrderItemV[] itemVs, Grid g, FSharpList<Tuple<int, int>> changes)
        {
            int[] oldOrder = ArrayModule.Copy(vm.Order);
            FSharpList<Tuple<int, int>> unprocessed = changes;
            // An F# list ends in an empty node whose tail is null. The loop therefore visits each
            // (from, to) pair once, in list order, and stops on the empty node. An empty list
            // applies no moves.
            while (!(unprocessed.TailOrNull is null))
            {
                Tuple<int, int> change = unprocessed.HeadOrDefault;
                SwapOrderItems(vm, itemVs, g, oldOrder, change.Item1, change.Item2);
                unprocessed = unprocessed.TailOrNull;
            }
        }

        /// <summary>
        /// Swaps the items at positions i and i - 1 as two moves, (i, i-1) and (i-1, i). Example
        /// with vm.Order = [a, b, c] and i = 2: the first move puts c's view at row 2 and sets
        /// Order[2] = old[1] = b, giving [a, b, b]. The second puts b's view, read from Order[1],
        /// at row 4 and sets Order[1] = old[2] = c, giving [a, c, b]. Needs 1 &lt;= i &lt;
        /// vm.Order.Length.
        /// </summary>
        internal static void SwapAdjacentOrder(OrderVM vm, OrderItemV[] itemVs, Grid g, int i)
        {
            ApplyOrderChanges(vm, itemVs, g, FSharpList<Tuple<int, int>>.Cons(new Tuple<int, int>(i, i - 1), FSharpList<Tuple<int, int>>.Cons(new Tuple<int, int>(i - 1, i), FSharpList<Tuple<int, int>>.Empty)));
        }

        /// <summary>
        /// Pairs an item's selected flag with a function that reads its sub-answer when called.
        /// OrderVM.GetAns receives these pairs, and the sub-answer itself is not read here.
        /// </summary>
        internal static Tuple<bool, FSharpFunc<Unit, FSharpOption<FSharpResult<QPAns, QPAnsError>>>> CreateOrderItemAnswer(OrderItemV itemV)
        {
            return new Tuple<bool, FSharpFunc<Unit, FSharpOption<FSharpResult<QPAns, QPAnsError>>>>(itemV.selected, new OrderItemAnswer(itemV));
        }

        /// <summary>
        /// Wraps a GraphAnswerGetter, so the graph panel's values are read when the function is
        /// invoked rather than when the view is built.
        /// </summary>
        internal static FSharpFunc<Unit, FSharpResult<QPAns, TError>> MakeGraphAnswerGetter<TError>(Views.GraphPanel.GraphPanelV gpv)
        {
            return new GraphAnswerGetter<TError>(gpv);
        }

        /// <summary>
        /// Returns whether original item i is selected. sel is indexed by display position, and p
        /// maps each display position to an original item index. The method finds the position j
        /// with p[j] = i and returns sel[j]. Example: p = [2, 0, 1], sel = [true, false, false] and
        /// i = 2 give j = 0 and so true. p must contain i, otherwise FindIndex throws.
        /// </summary>
        internal static bool IsIndexSelected(int[] p, bool[] sel, int i)
        {
            return sel[ArrayModule.FindIndex<int>(new IndexEquals(i), p)];
        }

        /// <summary>
        /// Carries out one move. It takes the item now at fromIndex in vm.Order, places its view at
        /// column 1, row 2 * toIndex, and then writes into Order[fromIndex] the item that was at
        /// toIndex before the batch. Items are placed only on even rows by this code, so position 3
        /// is row 6.
        /// </summary>
        internal static void SwapOrderItems(OrderVM vm, OrderItemV[] itemVs, Grid g, int[] oldOrder, int fromIndex, int toIndex)
        {
            g.Children.Add(itemVs[vm.Order[fromIndex]].Root, 1, 2 * toIndex);
            // Reading oldOrder here instead of vm.Order is what makes a two-move swap come out
            // right, as traced at SwapAdjacentOrder.
            vm.Order[fromIndex] = oldOrder[toIndex];
        }

        /// <summary>
        /// Renders a fixed answer as TeX in a MathView. It uses font size 20, a transparent
        /// background, left alignment and vertical Resize(0.0), with the text from vm.QP.TeX(ans).
        /// The foreground colour and crossed-out state come from the view model. The view fills the
        /// available width.
        /// </summary>
        internal static View CreateFixedAnswerMath(FixedAnsEvalVM vm, QPAns ans, Unit unitVar0)
        {
            float fontSize;
            SKColor background;
            Views.MathView.MathTextLayoutX textAlignmentx;
            Views.MathView.MathTextLayoutY textAlignmenty;
            string text;
            FSharpOption<SKColor> fgColor;
            System.Drawing.Color color;
            FSharpOption<bool> isCrossedOut;
            Views.MathView.MathView mathView;
            fontSize = 20.0F;
            background = SKColors.Transparent;
            textAlignmentx = Views.MathView.MathTextLayoutX.Left;
            textAlignmenty = Views.MathView.MathTextLayoutY.NewResize(0.0);
            text = vm.QP.TeX(ans);
            color = vm.Color;
            // The System.Drawing colour is rebuilt from R, G and B only. This SKColor constructor
            // sets alpha to fully opaque, so any transparency in vm.Color is not carried over.
            fgColor = FSharpOption<SKColor>.Some(new SKColor(color.R, color.G, color.B));
            isCrossedOut = FSharpOption<bool>.Some(vm.IsCrossedOut);
            mathView = new Views.MathView.MathView(fontSize, background, textAlignmentx, textAlignmenty, text, fgColor, isCrossedOut);
            mathView.HorizontalOptions = LayoutOptions.FillAndExpand;
            return mathView;
        }

        /// <summary>
        /// Wraps the fixed-answer math view in FormulaVWithExtras, together with dat and a
        /// separator flag. vm.ShouldShowSeparator turns separatorFlag into the flag actually shown.
        /// The math view is built exactly as in CreateFixedAnswerMath.
        /// </summary>
        internal static View CreateFixedAnswerWithSeparator(FixedAnsEvalVM vm, QPAns ans, string dat, bool separatorFlag)
        {
            bool showSeparator;
            View mathView;
            showSeparator = vm.ShouldShowSeparator(separatorFlag);
            mathView = CreateFixedAnswerMath(vm, ans, null);
            return new FormulaVWithExtras(mathView, FSharpOption<Tuple<string, bool>>.Some(new Tuple<string, bool>(dat, showSeparator)), null);
        }

        /// <summary>
        /// Function that keeps its formula input visible only while the list's selected index
        /// equals Index. object.Equals compares the two F# options by value, so Some(2) matches
        /// Index 2, while None or Some(1) hides the input.
        /// </summary>
        [global::System.Serializable]
        internal sealed class SelectIndexWhenEqual : FSharpFunc<FSharpOption<int>, Unit>
        {
            public int Index;
            public FormulaInputV Input;

            internal SelectIndexWhenEqual(int index, FormulaInputV input)
            {
                this.Index = index;
                this.Input = input;
            }

            public override Unit Invoke(FSharpOption<int> newInd)
            {
                Input.IsVisible = object.Equals(newInd, FSharpOption<int>.Some(Index));
                return null;
            }
        }

        /// <summary>
        /// Function that reads the current LaTeX from Input each time it is called. The text
        /// therefore reflects edits made after the keypad entry was built, not the prefilled value.
        /// </summary>
        [global::System.Serializable]
        internal sealed class FormulaLaTeXGetter : FSharpFunc<Unit, string>
        {
            public FormulaInputV Input;

            internal FormulaLaTeXGetter(FormulaInputV input)
            {
                this.Input = input;
            }

            public override string Invoke(Unit unitVar)
            {
                return Input.GetLaTeX();
            }
        }

        [global::System.Serializable]
        internal sealed partial class ManagedKeypadFormulaFactory : OptimizedClosures.FSharpFunc<int, Tuple<string, bool>, FSharpOption<KeypadEntry>>
        {
            /// <summary>
            /// The multiple-choice list that owns the keypads and inputs; they are added to its
            /// Disposables.
            /// </summary>
            public MultipleChoiceListV @this;
            public TeX.ParsingContext globalContext;
            /// <summary>
            /// The previously given answer: the choice index and, optionally, a formula. It
            /// prefills only the input belonging to that same choice.
            /// </summary>
            public FSharpOption<Tuple<int, FSharpOption<Formula>>> prevAns;

            /// <summary>
            /// Builds the optional formula input for choice i of a multiple-choice list, and
            /// returns None for a choice whose flag is false. For a flagged choice it makes a
            /// keypad and an input that disallows "=", 70 * scaleFactor high, and registers both in
            /// Disposables. The result is the four-part KeypadEntry: keypad, input, visibility
            /// setter and LaTeX getter.
            /// </summary>
            public override FSharpOption<KeypadEntry> Invoke(int i, Tuple<string, bool> tupledArg)
            {
                string dat = tupledArg.Item1;
                bool sel = tupledArg.Item2;
                if (sel)
                {
                    string tex;
                    // The input is prefilled only when a previous answer exists, carries a formula
                    // and was given for this same choice. Example: with prevAns = Some(1, Some f),
                    // choice 1 starts with f's display TeX, while a flagged choice 2 starts empty.
                    if (!(prevAns is null) && !(prevAns.Value.Item2 is null) && prevAns.Value.Item1 == i)
                    {
                        tex = TeX.Display.formulaDefault.Invoke(prevAns.Value.Item2.Value);
                    }
                    else
                    {
                        tex = "";
                    }
                    ManagedFormulaInputKeypad fik = ManagedFormulaInputKeypad.Create(globalContext);
                    @this.Disposables.Add(fik);
                    FormulaInputV fiv = FormulaInputV.CreateDisallowingEquals(70.0 * DevicePlatform.scaleFactor, tex, fik, null, null);
                    @this.Disposables.Add(fiv);
                    // ApplyNewIndexToViews passes each selected index to this setter, so only the
                    // input of the selected choice stays visible.
                    FSharpFunc<FSharpOption<int>, Unit> visSetter = new SelectIndexWhenEqual(i, fiv);
                    return FSharpOption<KeypadEntry>.Some(new KeypadEntry(fik, fiv, visSetter, new FormulaLaTeXGetter(fiv)));
                }
                return null;
            }
        }

        [global::System.Serializable]
        internal sealed partial class CreateRadioButton : FSharpFunc<int, RadioButtonV>
        {
            public MultipleChoiceListV @this;

            /// <summary>
            /// Creates one radio button for a multiple-choice row, centred both ways in its cell,
            /// and registers it in the list's Disposables so that it is released with the list.
            /// </summary>
            public override RadioButtonV Invoke(int index)
            {
                var cbv = new RadioButtonV(false, false, true)
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                this.@this.Disposables.Add(cbv);
                return cbv;
            }
        }

        [global::System.Serializable]
        internal sealed partial class BorderedTexSequence : GeneratedSequenceBase<BorderedTexView>
        {
            public MultipleChoiceListV @this;
            /// <summary>
            /// The (text, flag) items to render. Only the text part is read by this sequence.
            /// </summary>
            public FSharpList<Tuple<string, bool>> Items;
            public IEnumerator<Tuple<string, bool>> Enumerator;
            /// <summary>
            /// State 0 is fresh, 1 means the item enumerator was just opened, 2 means an item was
            /// just produced, and 3 means finished. GenerateNext and Close only ever move it toward
            /// 3.
            /// </summary>
            public int State;
            public BorderedTexView current;

            /// <summary>
            /// Produces the next view, returning 1 with current set while an item remains and 0
            /// when done. The first call opens an enumerator over Items, and each later call
            /// advances it. When the items run out, it disposes the enumerator and moves to state
            /// 3, after which every call returns 0.
            /// </summary>
            public override int GenerateNext(ref IEnumerable<BorderedTexView> next)
            {
                if (State == 3)
                {
                    current = null;
                    return 0;
                }
                if (State != 1)
                {
                    if (State != 2)
                    {
                        Enumerator = ((IEnumerable<Tuple<string, bool>>)Items).GetEnumerator();
                        State = 1;
                    }
                    if (Enumerator.MoveNext())
                    {
                        Tuple<string, bool> dat = Enumerator.Current;
                        string text = dat.Item1;
                        State = 2;
                        var generatedResult = new BorderedTexView(text)
                        { BackgroundColor = Xamarin.Forms.Color.LightGray };
                        // Each view is registered as it is produced, so a view enters Disposables
                        // only if enumeration reaches it.
                        @this.Disposables.Add(generatedResult);
                        this.current = generatedResult;
                        return 1;
                    }
                }
                State = 3;
                LanguagePrimitives.IntrinsicFunctions.Dispose(Enumerator);
                Enumerator = null;
                current = null;
                return 0;
            }

            /// <summary>
            /// Ends an enumeration early: if an enumerator is open it is disposed, and the state
            /// becomes 3. State is set to 3 before Dispose, so the loop finishes after one pass
            /// even if Dispose throws. The caught exception is rethrown once the state is final.
            /// </summary>
            public override void Close()
            {
                Exception reportingException = null;
                while (State != 3)
                {
                    try
                    {
                        if (State == 1 || State == 2)
                        {
                            State = 3;
                            LanguagePrimitives.IntrinsicFunctions.Dispose(Enumerator);
                        }
                        State = 3;
                        current = null;
                    }
                    catch (Exception exception)
                    {
                        reportingException = exception;
                    }
                }

                if (!(reportingException is null))
                {
                    throw reportingException;
                }
            }

            /// <summary>
            /// Tells the base class that Close has work to do only while an item enumerator may
            /// still be open.
            /// </summary>
            public override bool CheckClose => State == 1 || State == 2;

            public override BorderedTexView LastGenerated => current;

            /// <summary>
            /// Returns a new instance in state 0 over the same list and items. Each enumeration
            /// therefore starts from the first item and creates new views, each registered again in
            /// Disposables.
            /// </summary>
            public override IEnumerator<BorderedTexView> GetFreshEnumerator()
            {
                return new BorderedTexSequence(@this, Items, null, 0, null);
            }
        }

        [global::System.Serializable]
        internal sealed partial class SelectIndexAction : FSharpFunc<Unit, Unit>
        {
            public int Index;
            public MultipleChoiceListV @this;

            /// <summary>
            /// Tap handler for one choice: asks the list to select Some(Index), whatever the tap's
            /// details.
            /// </summary>
            public override Unit Invoke(Unit unitVar0)
            {
                @this.select(FSharpOption<int>.Some(Index));
                return null;
            }
        }

        [global::System.Serializable]
        internal sealed partial class SelectIndexOnEvent : FSharpFunc<EventArgs, Unit>
        {
            public int Index;
            public MultipleChoiceListV @this;

            /// <summary>
            /// Same as SelectIndexAction, but shaped as an event handler; the EventArgs are not
            /// read.
            /// </summary>
            public override Unit Invoke(EventArgs args)
            {
                @this.select(FSharpOption<int>.Some(Index));
                return null;
            }
        }

        /// <summary>
        /// Extracts the current LaTeX from a keypad entry by calling the entry's fourth element.
        /// The keypad, input and visibility setter are unpacked but only the getter is called.
        /// </summary>
        [global::System.Serializable]
        internal sealed class TupleTexSelector : FSharpFunc<KeypadEntry, string>
        {
            internal TupleTexSelector()
            {
            }

            public override string Invoke(KeypadEntry tupledArg)
            {
                ManagedFormulaInputKeypad keypad = tupledArg.Item1;
                FormulaInputV fiv = tupledArg.Item2;
                FSharpFunc<FSharpOption<int>, Unit> visSetter = tupledArg.Item3;
                FSharpFunc<Unit, string> gLatex = tupledArg.Item4;
                return gLatex.Invoke(null);
            }

            /// <summary>
            /// A single shared instance is enough because the function keeps no state.
            /// </summary>
            internal static readonly TupleTexSelector Instance = new TupleTexSelector();
        }

        /// <summary>
        /// Looks up choice i's LaTeX. It returns Some of the input's current text when that choice
        /// has a keypad entry and None when it does not. Owner.viewsAndSels must have an element at
        /// index i.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ViewsAndSelsLookup : FSharpFunc<int, FSharpOption<string>>
        {
            public MultipleChoiceListV Owner;

            internal ViewsAndSelsLookup(MultipleChoiceListV owner)
            {
                this.Owner = owner;
            }

            public override FSharpOption<string> Invoke(int i)
            {
                return OptionModule.Map<KeypadEntry, string>(TupleTexSelector.Instance, Owner.viewsAndSels[i]);
            }
        }

        [global::System.Serializable]
        internal sealed partial class SetSelectedByIndex : FSharpFunc<int, Unit>
        {
            public MultipleChoiceListV @this;

            /// <summary>
            /// Makes choice ind's formula input the selected formula input when that choice has
            /// one. When it has none, the selection is cleared with ValueNone, so no formula input
            /// of another choice stays selected after a plain choice is picked.
            /// </summary>
            public override Unit Invoke(int ind)
            {
                FSharpOption<KeypadEntry> clicked = @this.viewsAndSels[ind];
                if (!(clicked is null))
                {
                    FormulaInputV fiv = clicked.Value.Item2;
                    return FormulaInputV.SetSelected.Invoke(FSharpValueOption<FormulaInputV>.NewValueSome(fiv));
                }

                return FormulaInputV.SetSelected.Invoke(FSharpValueOption<FormulaInputV>.ValueNone);
            }
        }

        /// <summary>
        /// Function form of the visibility update for one keypad entry, holding the new index.
        /// ApplyNewIndexToViews applies it through OptionModule.Iterate.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ApplyNewIndexToKeypad : FSharpFunc<KeypadEntry, Unit>
        {
            public FSharpOption<int> newInd;

            internal ApplyNewIndexToKeypad(FSharpOption<int> newInd)
            {
                this.newInd = newInd;
            }

            public override Unit Invoke(KeypadEntry tupledArg)
            {
                ManagedFormulaInputKeypad keypad = tupledArg.Item1;
                FormulaInputV fiv = tupledArg.Item2;
                FSharpFunc<FSharpOption<int>, Unit> visSetter = tupledArg.Item3;
                FSharpFunc<Unit, string> gLatex = tupledArg.Item4;
                // Only the visibility setter is called; SelectIndexWhenEqual decides which index
                // shows the input.
                return visSetter.Invoke(newInd);
            }
        }

        /// <summary>
        /// Column-width function that gives Auto to every column, whatever its index.
        /// </summary>
        [global::System.Serializable]
        internal sealed class DefaultGridLengthAuto : FSharpFunc<int, GridLength>
        {
            internal DefaultGridLengthAuto()
            {
            }

            public override GridLength Invoke(int index)
            {
                return GridLength.Auto;
            }

            internal static readonly DefaultGridLengthAuto Instance = new DefaultGridLengthAuto();
        }

        [global::System.Serializable]
        internal sealed partial class ToggleIndexAction : FSharpFunc<Unit, Unit>
        {
            public MultiSelectList @this;
            public int Index;

            /// <summary>
            /// Tap handler for item Index of a multi-select list. Each tap toggles that item, so
            /// two taps leave it as it was.
            /// </summary>
            public override Unit Invoke(Unit unitVar0)
            {
                @this.toggle(Index);
                return null;
            }
        }

        /// <summary>
        /// Colours a bordered TeX view from its selection flag: selected items get RGB (150, 45,
        /// 62) and unselected ones LightGray. It is used through bindUi, so the colour follows
        /// Selections[i] on every change.
        /// </summary>
        [global::System.Serializable]
        internal sealed class BorderedTexColorSetter : FSharpFunc<bool, Unit>
        {
            public BorderedTexView Target;

            internal BorderedTexColorSetter(BorderedTexView target)
            {
                this.Target = target;
            }

            public override Unit Invoke(bool b)
            {
                BorderedTexView borderedTexView = Target;
                Xamarin.Forms.Color background;
                if (b)
                {
                    background = Xamarin.Forms.Color.FromRgb(150, 45, 62);
                }
                else
                {
                    background = Xamarin.Forms.Color.LightGray;
                }

                borderedTexView.BackgroundColor = background;
                return null;
            }
        }

        [global::System.Serializable]
        internal sealed partial class BorderedTexRowFactory : OptimizedClosures.FSharpFunc<int, string, View>
        {
            public MultiSelectList @this;

            /// <summary>
            /// Builds the tappable view for multi-select item i with text x. A tap toggles item i,
            /// and the binding from Selections[i] to BorderedTexColorSetter repaints the background
            /// after each change. Both the view and the binding's disposable go into the list's
            /// Disposables.
            /// </summary>
            public override View Invoke(int i, string x)
            {
                BorderedTexView view = new BorderedTexView(x);
                Views.XamarinHelpers.AddTapGesture(view, new ToggleIndexAction(this.@this, i));
                this.@this.Disposables.Add(view);
                this.@this.Disposables.Add(Views.XamarinHelpers.bindUi<bool>(new BorderedTexColorSetter(view), this.@this.Selections[i]));
                return view;
            }
        }

        [global::System.Serializable]
        internal sealed partial class ToggleOnEvent : FSharpFunc<EventArgs, Unit>
        {
            public int Index;
            public MultiSelectList @this;

            /// <summary>
            /// Click handler for a multi-select check box; it toggles item Index and does not read
            /// the event arguments.
            /// </summary>
            public override Unit Invoke(EventArgs args)
            {
                @this.toggle(Index);
                return null;
            }
        }

        /// <summary>
        /// Setter handed to bindUi, so that the value in Selections[i] becomes the check box's
        /// Selected property.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CheckBoxSelectedSetter : FSharpFunc<bool, Unit>
        {
            public CheckBoxV CheckBox;

            internal CheckBoxSelectedSetter(CheckBoxV checkBox)
            {
                this.CheckBox = checkBox;
            }

            public override Unit Invoke(bool arg00)
            {
                CheckBox.Selected = arg00;
                return null;
            }
        }

        /// <summary>
        /// Sets item i of a multi-select list to sel directly instead of toggling it. It writes
        /// Selections[i].Value, the same value that the check boxes and coloured rows in this file
        /// bind to with bindUi.
        /// </summary>
        [global::System.Serializable]
        internal sealed class SetMultiSelectValue : OptimizedClosures.FSharpFunc<int, bool, Unit>
        {
            public MultiSelectList Owner;

            internal SetMultiSelectValue(MultiSelectList owner)
            {
                this.Owner = owner;
            }

            public override Unit Invoke(int i, bool sel)
            {
                Owner.Selections[i].Value = sel;
                return null;
            }
        }

        [global::System.Serializable]
        internal sealed partial class SelectionItemViewFactory : FSharpFunc<Tuple<string, bool>, View>
        {
            public SelectionListView @this;

            /// <summary>
            /// Builds a bordered TeX view for one selection item and registers it in the owner's
            /// Disposables. Its background is Gray when the item's flag is set and LightGray when
            /// it is not. The colour is fixed when the view is made; no tap handler or binding is
            /// attached here.
            /// </summary>
            public override View Invoke(Tuple<string, bool> tupledArg)
            {
                string dat = tupledArg.Item1;
                bool sel = tupledArg.Item2;
                Xamarin.Forms.Color background;
                if (sel)
                {
                    background = Views.XamarinHelpers.ExtendXFColor.ToXamarinColor(System.Drawing.Color.Gray);
                }
                else
                {
                    background = Xamarin.Forms.Color.LightGray;
                }

                Xamarin.Forms.Color color = background;
                BorderedTexView view = new BorderedTexView(dat) { BackgroundColor = color };
                this.@this.Disposables.Add(view);
                return view;
            }
        }

        [global::System.Serializable]
        internal sealed partial class SelectableBoxFactory : FSharpFunc<Tuple<string, bool>, View>
        {
            public SelectionListView @this;
            public SelectionBoxType BoxType;

            /// <summary>
            /// Builds a selectable box of the given BoxType, centred in its cell and registered in
            /// Disposables. Its two colours are RGB (150, 45, 62) and LightGray, and it starts
            /// selected exactly when sel is true.
            /// </summary>
            public override View Invoke(Tuple<string, bool> tupledArg)
            {
                string dat = tupledArg.Item1;
                bool sel = tupledArg.Item2;
                SelectableBoxV selb = new SelectableBoxV(BoxType, System.Drawing.Color.FromArgb(150, 45, 62), System.Drawing.Color.LightGray, false, sel, false)
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                this.@this.Disposables.Add(selb);
                return selb;
            }
        }

        [global::System.Serializable]
        internal sealed partial class CreateFormulaInputFactory : FSharpFunc<string, FormulaInputV>
        {
            public CoordFormulaEditor @this;
            public ManagedFormulaInputKeypad Keypad;

            /// <summary>
            /// Creates one coordinate formula input prefilled with prevAns and sharing the editor's
            /// keypad. It is 65 * scaleFactor high and has a width request of 120 * scaleFactor; at
            /// scaleFactor 2 the box asks for a width of 240. Each input is registered in the
            /// editor's Disposables.
            /// </summary>
            public override FormulaInputV Invoke(string prevAns)
            {
                FormulaInputV fiv = FormulaInputV.CreateDisallowingEquals(65.0 * DevicePlatform.scaleFactor, prevAns, this.Keypad, null, null);
                fiv.WidthRequest = 120.0 * DevicePlatform.scaleFactor;
                this.@this.Disposables.Add(fiv);
                return fiv;
            }
        }

        /// <summary>
        /// Reads a formula input's current LaTeX. It is shared as a single instance because it
        /// keeps no state.
        /// </summary>
        [global::System.Serializable]
        internal sealed class FormulaInputLaTeXGetter : FSharpFunc<FormulaInputV, string>
        {
            internal FormulaInputLaTeXGetter()
            {
            }

            public override string Invoke(FormulaInputV fiv)
            {
                return fiv.GetLaTeX();
            }

            internal static readonly FormulaInputLaTeXGetter Instance = new FormulaInputLaTeXGetter();
        }

        /// <summary>
        /// Returns element Index of an F# list. The lookup walks the list, so it takes time in
        /// proportion to Index, and an index past the end throws.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ListItemAt<TItem> : FSharpFunc<FSharpList<TItem>, TItem>
        {
            public int Index;

            internal ListItemAt(int index)
            {
                this.Index = index;
            }

            public override TItem Invoke(FSharpList<TItem> list)
            {
                return ListModule.Item(Index, list);
            }
        }

        [global::System.Serializable]
        internal sealed partial class AddRowAction<TView, TValue> : FSharpFunc<Unit, Unit> where TView : View, IDisposable
        {
            public InputSetV<TView, TValue> @this;

            /// <summary>
            /// Adds one more input row to the set; what the row contains is decided by the set's
            /// own addRow.
            /// </summary>
            public override Unit Invoke(Unit unitVar0)
            {
                @this.addRow(null);
                return null;
            }
        }

        [global::System.Serializable]
        internal sealed partial class RemoveInputAction<TView, TValue> : FSharpFunc<Unit, Unit> where TView : View, IDisposable
        {
            public InputSetV<TView, TValue> @this;
            public TView Input;
            public StackLayout Layout;

            /// <summary>
            /// Removes one row: its layout from the visible stack and its input from inputViews.
            /// Answer getters read inputViews when called, so a removed row no longer counts toward
            /// the answer. The bool results are not used, so removing a row that is already gone
            /// has no effect.
            /// </summary>
            public override Unit Invoke(Unit unitVar0)
            {
                bool flag = @this.activeInputS.Children.Remove(Layout);
                flag = @this.inputViews.Remove(Input);
                return null;
            }
        }

        [global::System.Serializable]
        internal sealed partial class EquationKeyHandler : FSharpFunc<MathKeyboardInput, bool>
        {
            public EquationInputV @this;

            /// <summary>
            /// Key hook for the left side of an EquationInputV. Pressing "=" moves the selection to
            /// the right-hand input and returns true, while every other key returns false.
            /// </summary>
            public override bool Invoke(MathKeyboardInput mki)
            {
                switch (mki)
                {
                    case MathKeyboardInput.Equals:
                        {
                            FormulaInputV.SetSelected.Invoke(FSharpValueOption<FormulaInputV>.NewValueSome(this.@this.RightInput));
                            return true;
                        }

                    default:
                        return false;
                }
            }
        }

        [global::System.Serializable]
        internal sealed partial class EquationBackspaceHandler : FSharpFunc<MathKeyboardInput, bool>
        {
            public EquationInputV @this;

            /// <summary>
            /// Key hook for the right side of an EquationInputV. A further "=" returns true without
            /// any action. Backspace on an empty right input moves the selection back to the left
            /// input and returns true; when text remains, it returns false so the backspace edits
            /// that text.
            /// </summary>
            public override bool Invoke(MathKeyboardInput mki)
            {
                switch (mki)
                {
                    case MathKeyboardInput.Equals:
                        {
                            return true;
                        }

                    case MathKeyboardInput.Backspace:
                        {
                            // string.IsNullOrEmpty treats a null and an empty LaTeX string the
                            // same way.
                            if (string.IsNullOrEmpty(@this.RightInput.GetLaTeX()))
                            {
                                FormulaInputV.SetSelected.Invoke(FSharpValueOption<FormulaInputV>.NewValueSome(this.@this.LeftInput));
                                return true;
                            }

                            return false;
                        }

                    default:
                        return false;
                }
            }
        }

        [global::System.Serializable]
        internal sealed partial class EquationRowSequence : GeneratedSequenceBase<Tuple<GridLength, View>>
        {
            public EquationInputV @this;
            /// <summary>
            /// When true, the row starts with the ⇔ label before the equation cells.
            /// </summary>
            public bool showSeparator;
            public Labels.Centered equalsL;
            /// <summary>
            /// State 0 is fresh, 1 means the separator cell was just produced, 2 means the three
            /// equation cells were handed over, and 3 means finished.
            /// </summary>
            public int State;
            public Tuple<GridLength, View> current;

            /// <summary>
            /// Produces the cells of an equation row. With showSeparator, the first call yields the
            /// ⇔ label in a 40 * scaleFactor column and returns 1. The next call hands over the
            /// list of left input, "=" and right input through next and returns 2, so the caller
            /// goes through that list in place. The call after that returns 0. Without the
            /// separator, the first call goes straight to the three-cell list.
            /// </summary>
            public override int GenerateNext(ref IEnumerable<Tuple<GridLength, View>> next)
            {
                if (State == 3)
                {
                    current = null;
                    return 0;
                }

                if (State == 2)
                {
                    State = 3;
                    current = null;
                    return 0;
                }

                // After the separator has been produced State is 1, so this branch is skipped and
                // the equation cells follow.
                if (State != 1 && this.showSeparator)
                {
                    State = 1;
                    GridLength width = new GridLength(40.0 * DevicePlatform.scaleFactor);
                    Labels.Centered separator = new Labels.Centered
                    {
                        FontSize = 32.0 * DevicePlatform.scaleFactor,
                        Text = "⇔"
                    };
                    this.current = new Tuple<GridLength, View>(width, separator);
                    return 1;
                }

                State = 2;
                // Example at scaleFactor 1: (Auto, left), (40, "="), (Auto, right). With the
                // separator in front, the row's widths are 40, Auto, 40, Auto.
                next = FSharpList<Tuple<GridLength, View>>.Cons(new Tuple<GridLength, View>(GridLength.Auto, this.@this.LeftInput), FSharpList<Tuple<GridLength, View>>.Cons(new Tuple<GridLength, View>(new GridLength(40.0 * DevicePlatform.scaleFactor), equalsL), FSharpList<Tuple<GridLength, View>>.Cons(new Tuple<GridLength, View>(GridLength.Auto, this.@this.RightInput), FSharpList<Tuple<GridLength, View>>.Empty)));
                return 2;
            }

            public override void Close()
            {
                State = 3;
            }

            /// <summary>
            /// No enumerator is held, so Close never has anything to release.
            /// </summary>
            public override bool CheckClose => false;

            public override Tuple<GridLength, View> LastGenerated => current;

            /// <summary>
            /// Each new enumeration restarts at state 0 with the same captured views, so the same
            /// left and right inputs are returned again.
            /// </summary>
            public override IEnumerator<Tuple<GridLength, View>> GetFreshEnumerator()
            {
                return new EquationRowSequence(@this, showSeparator, equalsL, 0, null);
            }
        }

        /// <summary>
        /// Projection to a cell's column width, used to split (width, view) cells into their
        /// widths.
        /// </summary>
        [global::System.Serializable]
        internal sealed class GetFirstGridLength : FSharpFunc<Tuple<GridLength, View>, GridLength>
        {
            internal GetFirstGridLength()
            {
            }

            public override GridLength Invoke(Tuple<GridLength, View> tupledArg)
            {
                return tupledArg.Item1;
            }

            internal static readonly GetFirstGridLength Instance = new GetFirstGridLength();
        }

        /// <summary>
        /// Projection to a cell's view, the counterpart of GetFirstGridLength.
        /// </summary>
        [global::System.Serializable]
        internal sealed class GetSecondView : FSharpFunc<Tuple<GridLength, View>, View>
        {
            internal GetSecondView()
            {
            }

            public override View Invoke(Tuple<GridLength, View> tupledArg)
            {
                return tupledArg.Item2;
            }

            internal static readonly GetSecondView Instance = new GetSecondView();
        }

        [global::System.Serializable]
        internal sealed partial class EquationOrOtherKeyHandler : FSharpFunc<MathKeyboardInput, bool>
        {
            public EquationOrOtherTexInputQPV @this;
            public FormulaInputV RightInput;

            /// <summary>
            /// Key hook installed on the secondary input of an equation-or-other input. "=" returns
            /// true without any action. Backspace on an empty secondary input moves the selection
            /// back to the main input lOrMainFiv and returns true. With text present it returns
            /// false, so the backspace edits the text.
            /// </summary>
            public override bool Invoke(MathKeyboardInput key)
            {
                switch (key)
                {
                    case MathKeyboardInput.Equals:
                        {
                            return true;
                        }

                    case MathKeyboardInput.Backspace:
                        {
                            if (string.IsNullOrEmpty(RightInput.GetLaTeX()))
                            {
                                FormulaInputV.SetSelected.Invoke(FSharpValueOption<FormulaInputV>.NewValueSome(this.@this.lOrMainFiv));
                                return true;
                            }

                            return false;
                        }

                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Add half of an F# event over Input.SelectionChanged. RuntimeHelpers.CreateEvent pairs it
        /// with UnsubscribeSelectionChanged to make an observable event.
        /// </summary>
        [global::System.Serializable]
        internal sealed class SubscribeSelectionChanged : FSharpFunc<FSharpHandler<bool>, Unit>
        {
            public FormulaInputV Input;

            internal SubscribeSelectionChanged(FormulaInputV input)
            {
                this.Input = input;
            }

            public override Unit Invoke(FSharpHandler<bool> eventDelegate)
            {
                Input.SelectionChanged += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Remove half that matches SubscribeSelectionChanged; it detaches the same delegate that
        /// the add half attached.
        /// </summary>
        [global::System.Serializable]
        internal sealed class UnsubscribeSelectionChanged : FSharpFunc<FSharpHandler<bool>, Unit>
        {
            public FormulaInputV Input;

            internal UnsubscribeSelectionChanged(FormulaInputV input)
            {
                this.Input = input;
            }

            public override Unit Invoke(FSharpHandler<bool> eventDelegate)
            {
                Input.SelectionChanged -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Adapts a curried F# callback, taking sender and then a bool, to the two-argument shape
        /// of FSharpHandler&lt;bool&gt;. InvokeFast applies both arguments in one call.
        /// </summary>
        [global::System.Serializable]
        internal sealed class HandlerBridge
        {
            public FSharpFunc<object, FSharpFunc<bool, Unit>> callback;

            public HandlerBridge(FSharpFunc<object, FSharpFunc<bool, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object delegateArg0, bool delegateArg1)
            {
                FSharpFunc<object, bool>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
            }
        }

        /// <summary>
        /// Converter that CreateEvent uses to turn each subscriber callback into an
        /// FSharpHandler&lt;bool&gt;, wrapping it in a new HandlerBridge.
        /// </summary>
        [global::System.Serializable]
        internal sealed class HandlerBridgeFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<bool, Unit>>, FSharpHandler<bool>>
        {
            internal HandlerBridgeFactory()
            {
            }

            public override FSharpHandler<bool> Invoke(FSharpFunc<object, FSharpFunc<bool, Unit>> callback)
            {
                return new FSharpHandler<bool>(new HandlerBridge(callback).Invoke);
            }

            internal static readonly HandlerBridgeFactory Instance = new HandlerBridgeFactory();
        }

        [global::System.Serializable]
        internal sealed partial class FocusLostClearEquationMode : FSharpFunc<bool, Unit>
        {
            public EquationOrOtherTexInputQPV @this;
            public FormulaInputV Input;

            /// <summary>
            /// Runs on each SelectionChanged of the secondary input. When the input has just lost
            /// selection (focused is false) and holds no LaTeX, it sets eqMode to false and so
            /// leaves equation mode. Losing selection with text present, or gaining selection,
            /// changes nothing.
            /// </summary>
            public override Unit Invoke(bool focused)
            {
                EquationOrOtherTexInputQPV t = @this;
                FormulaInputV input = Input;
                if (focused)
                {
                    return null;
                }

                if (!string.IsNullOrEmpty(input.GetLaTeX()))
                {
                    return null;
                }

                t.eqMode.Value = false;
                return null;
            }
        }

        [global::System.Serializable]
        internal sealed partial class CreateEquationInput : FSharpFunc<Unit, FormulaInputV>
        {
            public EquationOrOtherTexInputQPV @this;

            /// <summary>
            /// Creates the secondary input used in equation mode and wires it up. It registers the
            /// input for disposal, installs EquationOrOtherKeyHandler as its keypress processor,
            /// and subscribes FocusLostClearEquationMode to its SelectionChanged events. Unlike the
            /// other inputs in this file, it is made with FormulaInputV.Create rather than
            /// CreateDisallowingEquals.
            /// </summary>
            public override FormulaInputV Invoke(Unit unitVar)
            {
                // Taller minimum than the plain inputs (140 vs 70 device units); both scale by scaleFactor.
                FormulaInputV t = FormulaInputV.Create(DevicePlatform.scaleFactor * 70.0, "", this.@this.Keypad, FSharpOption<double>.Some(DevicePlatform.scaleFactor * 140.0), null);
                this.@this.Disposables.Add(t);
                FSharpFunc<MathKeyboardInput, bool> f = new EquationOrOtherKeyHandler(this.@this, t);
                t.viewModel.KeypressProcessor = FSharpOption<FSharpFunc<MathKeyboardInput, bool>>.Some(f);
                // The event is built from the add and remove functions plus the delegate converter
                // and then observed. Each SelectionChanged thus calls FocusLostClearEquationMode
                // with the new bool.
                CommonExtensions.AddToObservable<bool>(
                    RuntimeHelpers.CreateEvent<FSharpHandler<bool>, bool>(new SubscribeSelectionChanged(t), new UnsubscribeSelectionChanged(t), HandlerBridgeFactory.Instance),
                    new FocusLostClearEquationMode(this.@this, t));
                return t;
            }
        }

        [global::System.Serializable]
        internal sealed partial class EquationEnterHandler : FSharpFunc<MathKeyboardInput, bool>
        {
            public EquationOrOtherTexInputQPV @this;

            /// <summary>
            /// Key hook for the main input. "=" switches to equation mode by setting eqMode to
            /// true, then selects the secondary input, which creates it on first use through the
            /// lazy, and returns true. Every other key returns false.
            /// </summary>
            public override bool Invoke(MathKeyboardInput key)
            {
                EquationOrOtherTexInputQPV t = @this;
                switch (key)
                {
                    case MathKeyboardInput.Equals:
                        t.eqMode.Value = true;
                        FormulaInputV.SetSelected.Invoke(FSharpValueOption<FormulaInputV>.NewValueSome(this.@this.SecondaryInput.Value));
                        return true;

                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Builds the "=" label with a fixed font size of 32, not multiplied by scaleFactor, unlike
        /// the ⇔ label in EquationRowSequence.
        /// </summary>
        [global::System.Serializable]
        internal sealed class EqualsLabelFactory : FSharpFunc<Unit, Labels.Centered>
        {
            internal EqualsLabelFactory()
            {
            }

            public override Labels.Centered Invoke(Unit unitVar)
            {
                Labels.Centered label;
                label = new Labels.Centered
                {
                    FontSize = 32.0,
                    Text = "="
                };
                return label;
            }

            internal static readonly EqualsLabelFactory Instance = new EqualsLabelFactory();
        }

        /// <summary>
        /// Projection to a cell's column width, used by EquationLayoutAction to build the column
        /// definitions.
        /// </summary>
        [global::System.Serializable]
        internal sealed class GetGridLength : FSharpFunc<Tuple<GridLength, View>, GridLength>
        {
            internal GetGridLength()
            {
            }

            public override GridLength Invoke(Tuple<GridLength, View> tupledArg)
            {
                return tupledArg.Item1;
            }

            internal static readonly GetGridLength Instance = new GetGridLength();
        }

        [global::System.Serializable]
        internal sealed partial class EquationLayoutAction : FSharpFunc<bool, Unit>
        {
            public EquationOrOtherTexInputQPV @this;
            public FSharpOption<EduTypes.Units> units;
            /// <summary>
            /// Its value is first read by BuildEquationRowCells when equation mode is laid out.
            /// </summary>
            public Lazy<Labels.Centered> equalsL;

            /// <summary>
            /// Lays out the supplement grid again for the given mode. eq true gives main input, "="
            /// and secondary input; eq false gives the main input followed by units, if any. The
            /// method makes sure the main input is at column 0, builds the new cells, removes every
            /// other child, places the cells at columns 1 onward and resets the column widths to
            /// match.
            /// </summary>
            public override Unit Invoke(bool eq)
            {
                EquationOrOtherTexInputQPV t = @this;
                // Placing the main input at (0, 0) first keeps it at column 0 on every layout,
                // including the first, before the other children are cleared.
                t.SupplementGrid.Children.Add(t.lOrMainFiv, 0, 0);
                // The cells are built before clearing; in equation mode this reads the lazy
                // secondary input and "=" label and so creates them the first time.
                FSharpList<Tuple<GridLength, View>> cells = QuestionViewBuilders.BuildEquationRowCells(units, t, equalsL, eq);
                // The children are copied to an array first, so the removals below do not change
                // the sequence being walked.
                View[] existing = ArrayModule.OfSeq<View>(t.SupplementGrid.Children);
                int index = 0;
                while (index < existing.Length)
                {
                    View v = existing[index];
                    View matchValue = t.lOrMainFiv;
                    // Every child other than the main input is removed, such as an earlier "="
                    // label, secondary input or units view.
                    if (!LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<View>(v, matchValue))
                    {
                        t.SupplementGrid.Children.Remove(v);
                    }

                    index = index + 1;
                }

                index = 0;
                FSharpList<Tuple<GridLength, View>> unprocessed = cells;
                // Cells go to columns 1, 2 and so on in list order through AddCellToGrid.
                while (!(unprocessed.TailOrNull is null))
                {
                    Tuple<GridLength, View> tupledArg = unprocessed.HeadOrDefault;
                    GridLength x = tupledArg.Item1;
                    View v = tupledArg.Item2;
                    QuestionViewBuilders.AddCellToGrid(t, index, x, v);
                    index = index + 1;
                    unprocessed = unprocessed.TailOrNull;
                }

                Grid grid = t.SupplementGrid;
                GridLength firstColumn;
                // In equation mode the main input column sizes to its content, so "=" and the
                // secondary input sit right after it. Otherwise the main input takes the remaining
                // width through a star column.
                if (eq)
                {
                    firstColumn = GridLength.Auto;
                }
                else
                {
                    firstColumn = GridLength.Star;
                }

                // Column widths: the first column, then one per cell. Example: equation mode gives
                // [Auto, 40scaleFactor, Auto]; otherwise, with units, [Star, Auto].
                Views.XamarinHelpers.SetColumnDefinitions(grid, FSharpList<GridLength>.Cons(firstColumn, ListModule.Map<Tuple<GridLength, View>, GridLength>(GetGridLength.Instance, cells)));
                return null;
            }
        }

        /// <summary>
        /// Add half of an F# event over an entry's Focused event; it is paired with
        /// RemoveEntryFocusedHandler.
        /// </summary>
        [global::System.Serializable]
        internal sealed class AddEntryFocusedHandler : FSharpFunc<EventHandler<FocusEventArgs>, Unit>
        {
            public Entries.MediumLarge Entry;

            internal AddEntryFocusedHandler(Entries.MediumLarge entry)
            {
                this.Entry = entry;
            }

            public override Unit Invoke(EventHandler<FocusEventArgs> eventDelegate)
            {
                Entry.Focused += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Remove half matching AddEntryFocusedHandler; it detaches the delegate that was attached.
        /// </summary>
        [global::System.Serializable]
        internal sealed class RemoveEntryFocusedHandler : FSharpFunc<EventHandler<FocusEventArgs>, Unit>
        {
            public Entries.MediumLarge Entry;

            internal RemoveEntryFocusedHandler(Entries.MediumLarge entry)
            {
                this.Entry = entry;
            }

            public override Unit Invoke(EventHandler<FocusEventArgs> eventDelegate)
            {
                Entry.Focused -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Adapts a curried F# callback, taking sender and then FocusEventArgs, to the
        /// EventHandler&lt;FocusEventArgs&gt; shape used by Focused.
        /// </summary>
        [global::System.Serializable]
        internal sealed class FocusBridge
        {
            public FSharpFunc<object, FSharpFunc<FocusEventArgs, Unit>> callback;

            public FocusBridge(FSharpFunc<object, FSharpFunc<FocusEventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object delegateArg0, FocusEventArgs delegateArg1)
            {
                FSharpFunc<object, FocusEventArgs>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
            }
        }

        /// <summary>
        /// Wraps each subscriber callback in a new FocusBridge to produce the delegate attached to
        /// Focused.
        /// </summary>
        [global::System.Serializable]
        internal sealed class FocusHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<FocusEventArgs, Unit>>, EventHandler<FocusEventArgs>>
        {
            internal FocusHandlerFactory()
            {
            }

            public override EventHandler<FocusEventArgs> Invoke(FSharpFunc<object, FSharpFunc<FocusEventArgs, Unit>> callback)
            {
                return new EventHandler<FocusEventArgs>(new FocusBridge(callback).Invoke);
            }

            internal static readonly FocusHandlerFactory Instance = new FocusHandlerFactory();
        }

        /// <summary>
        /// When a text entry gains focus, clears the formula-input selection with ValueNone, so no
        /// formula input stays selected while the entry is being typed in.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ClearSelectionOnFocus : FSharpFunc<FocusEventArgs, Unit>
        {
            internal ClearSelectionOnFocus()
            {
            }

            public override Unit Invoke(FocusEventArgs args)
            {
                return FormulaInputV.SetSelected.Invoke(FSharpValueOption<FormulaInputV>.ValueNone);
            }

            internal static readonly ClearSelectionOnFocus Instance = new ClearSelectionOnFocus();
        }

        [global::System.Serializable]
        internal sealed partial class MediumLargeEntryFactory : FSharpFunc<int, Entries.MediumLarge>
        {
            /// <summary>
            /// Previous answer values, if any, kept for the entries this factory builds.
            /// </summary>
            public FSharpOption<FSharpList<FloatProperties>> prevAns;
            public int length;

            internal MediumLargeEntryFactory(FSharpOption<FSharpList<FloatProperties>> prevAns, int length)
            {
                this.prevAns = prevAns;
                this.length = length;
            }
        }

        /// <summary>
        /// Reads an entry's text through XamarinHelpers.GetEntryText, shared as one stateless
        /// instance.
        /// </summary>
        [global::System.Serializable]
        internal sealed class EntryTextGetter : FSharpFunc<Entries.MediumLarge, string>
        {
            internal EntryTextGetter()
            {
            }

            public override string Invoke(Entries.MediumLarge e)
            {
                return Views.XamarinHelpers.GetEntryText(e);
            }

            internal static readonly EntryTextGetter Instance = new EntryTextGetter();
        }

        [global::System.Serializable]
        internal sealed partial class CreateQPView : FSharpFunc<QP, UIqp>
        {
            public OrderItemV @this;
            public FSharpOption<QPAns> prevSubAns;
            public bool initSelected;
            public TeX.ParsingContext context;

            /// <summary>
            /// Builds the nested question part shown under an order item. It has no previous
            /// attempts, the previous sub-answer if any, the given question and parsing context,
            /// and Some(false) as its last argument. It starts visible only when the item starts
            /// selected, and it is registered in the item's Disposables.
            /// </summary>
            public override UIqp Invoke(QP qp)
            {
                UIqp t = new UIqp(ImmutableArray.Create<Tuple<QPAns, QPAttemptEval>>(), prevSubAns, qp, context, FSharpOption<bool>.Some(false));
                t.IsVisible = initSelected;
                this.@this.Disposables.Add(t);
                return t;
            }
        }

        [global::System.Serializable]
        internal sealed partial class ToggleSelectedAction : FSharpFunc<EventArgs, Unit>
        {
            public OrderItemV @this;

            /// <summary>
            /// Click handler that flips the item's selection by passing the opposite of selected to
            /// setSelect.
            /// </summary>
            public override Unit Invoke(EventArgs args)
            {
                @this.setSelect(!@this.selected);
                return null;
            }
        }

        /// <summary>
        /// Reads a question part's answer by invoking its GetAns function with unit.
        /// </summary>
        [global::System.Serializable]
        internal sealed class GetQPAnswer : FSharpFunc<UIqp, FSharpResult<QPAns, QPAnsError>>
        {
            internal GetQPAnswer()
            {
            }

            public override FSharpResult<QPAns, QPAnsError> Invoke(UIqp uiqp)
            {
                return uiqp.GetAns.Invoke(null);
            }

            internal static readonly GetQPAnswer Instance = new GetQPAnswer();
        }

        /// <summary>
        /// Shows or hides a question part according to the captured Visible flag.
        /// </summary>
        [global::System.Serializable]
        internal sealed class SetVisibility : FSharpFunc<UIqp, Unit>
        {
            public bool Visible;

            internal SetVisibility(bool visible)
            {
                this.Visible = visible;
            }

            public override Unit Invoke(UIqp uiqp)
            {
                uiqp.IsVisible = Visible;
                return null;
            }
        }

        /// <summary>
        /// Add half of an F# event over an entry's Focused event, paired with
        /// RemoveEntryFocusedHandler2.
        /// </summary>
        [global::System.Serializable]
        internal sealed class AddEntryFocusedHandler2 : FSharpFunc<EventHandler<FocusEventArgs>, Unit>
        {
            public Entries.MediumLarge Entry;

            internal AddEntryFocusedHandler2(Entries.MediumLarge entry)
            {
                this.Entry = entry;
            }

            public override Unit Invoke(EventHandler<FocusEventArgs> eventDelegate)
            {
                Entry.Focused += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Remove half matching AddEntryFocusedHandler2.
        /// </summary>
        [global::System.Serializable]
        internal sealed class RemoveEntryFocusedHandler2 : FSharpFunc<EventHandler<FocusEventArgs>, Unit>
        {
            public Entries.MediumLarge Entry;

            internal RemoveEntryFocusedHandler2(Entries.MediumLarge entry)
            {
                this.Entry = entry;
            }

            public override Unit Invoke(EventHandler<FocusEventArgs> eventDelegate)
            {
                Entry.Focused -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Adapts a curried sender-then-FocusEventArgs callback to
        /// EventHandler&lt;FocusEventArgs&gt;, like FocusBridge.
        /// </summary>
        [global::System.Serializable]
        internal sealed class FocusEventBridge
        {
            public FSharpFunc<object, FSharpFunc<FocusEventArgs, Unit>> callback;

            public FocusEventBridge(FSharpFunc<object, FSharpFunc<FocusEventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object delegateArg0, FocusEventArgs delegateArg1)
            {
                FSharpFunc<object, FocusEventArgs>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
            }
        }

        /// <summary>
        /// Wraps each subscriber callback in a new FocusEventBridge to produce the Focused
        /// delegate.
        /// </summary>
        [global::System.Serializable]
        internal sealed class FocusHandlerFactory2 : FSharpFunc<FSharpFunc<object, FSharpFunc<FocusEventArgs, Unit>>, EventHandler<FocusEventArgs>>
        {
            internal FocusHandlerFactory2()
            {
            }

            public override EventHandler<FocusEventArgs> Invoke(FSharpFunc<object, FSharpFunc<FocusEventArgs, Unit>> callback)
            {
                return new EventHandler<FocusEventArgs>(new FocusEventBridge(callback).Invoke);
            }

            internal static readonly FocusHandlerFactory2 Instance = new FocusHandlerFactory2();
        }

        /// <summary>
        /// Clears the formula-input selection when the entry gains focus, like
        /// ClearSelectionOnFocus.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ClearFormulaSelection : FSharpFunc<FocusEventArgs, Unit>
        {
            internal ClearFormulaSelection()
            {
            }

            public override Unit Invoke(FocusEventArgs args)
            {
                return FormulaInputV.SetSelected.Invoke(FSharpValueOption<FormulaInputV>.ValueNone);
            }

            internal static readonly ClearFormulaSelection Instance = new ClearFormulaSelection();
        }

        /// <summary>
        /// Returns the entry's text as it stands, wrapped as QPAns.Str. This getter only returns
        /// Ok, even for empty text.
        /// </summary>
        [global::System.Serializable]
        internal sealed class MediumLargeAnswer : FSharpFunc<Unit, FSharpResult<QPAns, QPAnsError>>
        {
            public Entries.MediumLarge Entry;

            internal MediumLargeAnswer(Entries.MediumLarge entry)
            {
                this.Entry = entry;
            }

            public override FSharpResult<QPAns, QPAnsError> Invoke(Unit unitVar0)
            {
                return FSharpResult<QPAns, QPAnsError>.NewOk(QPAns.NewStr(Views.XamarinHelpers.GetEntryText(Entry)));
            }
        }

        /// <summary>
        /// Wraps a parsed number matrix as QPAns.MatFl; it is used as the mapping function for
        /// ResultModule.Map.
        /// </summary>
        [global::System.Serializable]
        internal sealed class FloatMatrixAnswerFactory : FSharpFunc<FloatProperties[,], QPAns>
        {
            internal FloatMatrixAnswerFactory()
            {
            }

            public override QPAns Invoke(FloatProperties[,] arg0)
            {
                return QPAns.NewMatFl(arg0);
            }

            internal static readonly FloatMatrixAnswerFactory Instance = new FloatMatrixAnswerFactory();
        }

        /// <summary>
        /// Parses the matrix cells as numbers with MatrixVM.getParsed. An Ok matrix becomes
        /// QPAns.MatFl, and an Error passes through ResultModule.Map unchanged.
        /// </summary>
        [global::System.Serializable]
        internal sealed class MatrixFloatAnswerGetter : FSharpFunc<Unit, FSharpResult<QPAns, QPAnsError>>
        {
            public MatrixView.EditableMatrixView MatrixCells;

            internal MatrixFloatAnswerGetter(MatrixView.EditableMatrixView matrixCells)
            {
                this.MatrixCells = matrixCells;
            }

            public override FSharpResult<QPAns, QPAnsError> Invoke(Unit unitVar0)
            {
                return ResultModule.Map<FloatProperties[,], QPAns, QPAnsError>(FloatMatrixAnswerFactory.Instance, MatrixVM.getParsed(MatrixCells.getCellValues()));
            }
        }

        /// <summary>
        /// Wraps a parsed formula matrix as QPAns.MatFormulas.
        /// </summary>
        [global::System.Serializable]
        internal sealed class FormulaMatrixAnswerFactory : FSharpFunc<Formula[,], QPAns>
        {
            internal FormulaMatrixAnswerFactory()
            {
            }

            public override QPAns Invoke(Formula[,] arg0)
            {
                return QPAns.NewMatFormulas(arg0);
            }

            internal static readonly FormulaMatrixAnswerFactory Instance = new FormulaMatrixAnswerFactory();
        }

        /// <summary>
        /// Like MatrixFloatAnswerGetter, but parses the cells as formulas using the matrix view's
        /// own settings, giving QPAns.MatFormulas.
        /// </summary>
        [global::System.Serializable]
        internal sealed class MatrixFormulaAnswerGetter : FSharpFunc<Unit, FSharpResult<QPAns, QPAnsError>>
        {
            public MatrixView.EditableMatrixView MatrixCells;

            internal MatrixFormulaAnswerGetter(MatrixView.EditableMatrixView matrixCells)
            {
                this.MatrixCells = matrixCells;
            }

            public override FSharpResult<QPAns, QPAnsError> Invoke(Unit unitVar0)
            {
                return ResultModule.Map<Formula[,], QPAns, QPAnsError>(FormulaMatrixAnswerFactory.Instance, MatrixVM.getParsedMatFormulas(MatrixCells.getCellValues(), MatrixCells.settings));
            }
        }

        /// <summary>
        /// Wraps a coordinate list as QPAns.Coords.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CoordsAnswerFactory : FSharpFunc<FSharpList<FloatProperties>, QPAns>
        {
            internal CoordsAnswerFactory()
            {
            }

            public override QPAns Invoke(FSharpList<FloatProperties> arg0)
            {
                return QPAns.NewCoords(arg0);
            }

            internal static readonly CoordsAnswerFactory Instance = new CoordsAnswerFactory();
        }

        /// <summary>
        /// Reads the coordinate view's answer and turns an Ok list into QPAns.Coords; errors pass
        /// through unchanged.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CoordsFloatAnswerGetter : FSharpFunc<Unit, FSharpResult<QPAns, QPAnsError>>
        {
            public CoordsFlV Coords;

            internal CoordsFloatAnswerGetter(CoordsFlV coords)
            {
                this.Coords = coords;
            }

            public override FSharpResult<QPAns, QPAnsError> Invoke(Unit unitVar0)
            {
                return ResultModule.Map<FSharpList<FloatProperties>, QPAns, QPAnsError>(CoordsAnswerFactory.Instance, Coords.GetAns());
            }
        }

        /// <summary>
        /// Wraps a formula list as QPAns.FaList.
        /// </summary>
        [global::System.Serializable]
        internal sealed class FormulaListAnswerFactory : FSharpFunc<FSharpList<Formula>, QPAns>
        {
            internal FormulaListAnswerFactory()
            {
            }

            public override QPAns Invoke(FSharpList<Formula> arg0)
            {
                return QPAns.NewFaList(arg0);
            }

            internal static readonly FormulaListAnswerFactory Instance = new FormulaListAnswerFactory();
        }

        /// <summary>
        /// Parses the editor's TeX strings with its settings into a formula list. Ok becomes
        /// QPAns.FaList, and errors pass through.
        /// </summary>
        [global::System.Serializable]
        internal sealed class CoordFormulaAnswerGetter : FSharpFunc<Unit, FSharpResult<QPAns, QPAnsError>>
        {
            public CoordFormulaEditor Editor;

            internal CoordFormulaAnswerGetter(CoordFormulaEditor editor)
            {
                this.Editor = editor;
            }

            public override FSharpResult<QPAns, QPAnsError> Invoke(Unit unitVar0)
            {
                return ResultModule.Map<FSharpList<Formula>, QPAns, QPAnsError>(FormulaListAnswerFactory.Instance, CoordFormulaEditorVM.getAns(Editor.getTeXes(), Editor.settings));
            }
        }

        /// <summary>
        /// Reads the list's current data, made of the selected index and the formula TeX if any,
        /// and lets the view model build the answer from them at call time.
        /// </summary>
        [global::System.Serializable]
        internal sealed class MultipleChoiceAnswerGetter : FSharpFunc<Unit, FSharpResult<QPAns, QPAnsError>>
        {
            public MCfVM ViewModel;
            public MultipleChoiceListV List;

            internal MultipleChoiceAnswerGetter(MCfVM viewModel, MultipleChoiceListV list)
            {
                this.ViewModel = viewModel;
                this.List = list;
            }

            public override FSharpResult<QPAns, QPAnsError> Invoke(Unit unitVar0)
            {
                Tuple<FSharpOption<int>, FSharpOption<string>> dat = List.Data;
                FSharpOption<int> selected = dat.Item1;
                FSharpOption<string> formulaTex = dat.Item2;
                return ViewModel.GetAns(selected, formulaTex);
            }
        }

        /// <summary>
        /// Text of the choice shown at display position i; position i shows original item
        /// Permutation[i]. Example: Permutation = [2, 0, 1] shows the third item's text first.
        /// Items[...] walks the F# list, so each lookup takes time in proportion to the index.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ChoiceTextLookup : FSharpFunc<int, string>
        {
            public FSharpList<Tuple<string, bool>> Items;
            public int[] Permutation;

            internal ChoiceTextLookup(FSharpList<Tuple<string, bool>> items, int[] permutation)
            {
                this.Items = items;
                this.Permutation = permutation;
            }

            public override string Invoke(int i)
            {
                return Items[Permutation[i]].Item1;
            }
        }

        /// <summary>
        /// Second stage of the curried order-item factory. With the item's TeX and optional
        /// sub-question already fixed, it builds an OrderItemV from the previous sub-answer and
        /// initial selection and registers it in the shared Disposables.
        /// </summary>
        [global::System.Serializable]
        internal sealed class OrderItemFactory : OptimizedClosures.FSharpFunc<FSharpOption<QPAns>, bool, OrderItemV>
        {
            public TeX.ParsingContext globalContext;
            public FSUtils.SimpleCD Disposables;
            public FSharpOption<int> nValid;
            public string Tex;
            public FSharpOption<QP> QP;

            internal OrderItemFactory(TeX.ParsingContext globalContext, FSUtils.SimpleCD disposables, FSharpOption<int> nValid, string tex, FSharpOption<QP> qp)
            {
                this.globalContext = globalContext;
                this.Disposables = disposables;
                this.nValid = nValid;
                this.Tex = tex;
                this.QP = qp;
            }

            public override OrderItemV Invoke(FSharpOption<QPAns> psa, bool initSel)
            {
                OrderItemV t;
                // The fifth argument is true exactly when nValid has a value.
                t = new OrderItemV(Tex, QP, psa, initSel, !(nValid is null), globalContext);
                this.Disposables.Add(t);
                return t;
            }
        }

        /// <summary>
        /// First stage of the order-item factory: takes (tex, optional question) and returns a
        /// function of previous sub-answer and initial selection. The same context, Disposables and
        /// nValid go into every item it builds.
        /// </summary>
        [global::System.Serializable]
        internal sealed class OrderItemFactoryCurried : FSharpFunc<Tuple<string, FSharpOption<QP>>, FSharpFunc<FSharpOption<QPAns>, FSharpFunc<bool, OrderItemV>>>
        {
            public TeX.ParsingContext globalContext;
            public FSUtils.SimpleCD Disposables;
            public FSharpOption<int> nValid;

            internal OrderItemFactoryCurried(TeX.ParsingContext globalContext, FSUtils.SimpleCD disposables, FSharpOption<int> nValid)
            {
                this.globalContext = globalContext;
                this.Disposables = disposables;
                this.nValid = nValid;
            }

            public override FSharpFunc<FSharpOption<QPAns>, FSharpFunc<bool, OrderItemV>> Invoke(Tuple<string, FSharpOption<QP>> tupledArg)
            {
                string tex = tupledArg.Item1;
                FSharpOption<QP> qpo = tupledArg.Item2;
                return new OrderItemFactory(globalContext, Disposables, nValid, tex, qpo);
            }
        }

        /// <summary>
        /// Action bound to position Index that swaps the items at positions Index and Index + 1,
        /// because SwapAdjacentOrder swaps i with i - 1 and is given Index + 1. Example: Index 0
        /// swaps the first two items. Index + 1 must be a valid position.
        /// </summary>
        [global::System.Serializable]
        internal sealed class NextOrderStep : FSharpFunc<Unit, Unit>
        {
            public OrderVM ViewModel;
            public OrderItemV[] itemVs;
            public Grid Grid;
            public int Index;

            internal NextOrderStep(OrderVM viewModel, OrderItemV[] itemVs, Grid grid, int index)
            {
                this.ViewModel = viewModel;
                this.itemVs = itemVs;
                this.Grid = grid;
                this.Index = index;
            }

            public override Unit Invoke(Unit unitVar0)
            {
                QuestionViewBuilders.SwapAdjacentOrder(ViewModel, itemVs, Grid, Index + 1);
                return null;
            }
        }

        /// <summary>
        /// Collects, in itemVs order, each item's selected flag and a function that reads its
        /// sub-answer, then lets OrderVM.GetAns build the answer from them.
        /// </summary>
        [global::System.Serializable]
        internal sealed class OrderAnswerGetter : FSharpFunc<Unit, FSharpResult<QPAns, QPAnsError>>
        {
            public OrderVM ViewModel;
            public OrderItemV[] itemVs;

            internal OrderAnswerGetter(OrderVM viewModel, OrderItemV[] itemVs)
            {
                this.ViewModel = viewModel;
                this.itemVs = itemVs;
            }

            public override FSharpResult<QPAns, QPAnsError> Invoke(Unit unitVar0)
            {
                OrderVM vm = ViewModel;
                // Same null check and parameter name as an F# array map over itemVs.
                if (itemVs == null)
                {
                    throw new ArgumentNullException("array");
                }

                // One entry per item, so answers[k] always describes itemVs[k].
                Tuple<bool, FSharpFunc<Unit, FSharpOption<FSharpResult<QPAns, QPAnsError>>>>[] answers = new Tuple<bool, FSharpFunc<Unit, FSharpOption<FSharpResult<QPAns, QPAnsError>>>>[itemVs.Length];
                int index = 0;
                while (index < answers.Length)
                {
                    answers[index] = QuestionViewBuilders.CreateOrderItemAnswer(itemVs[index]);
                    index = index + 1;
                }

                return vm.GetAns(answers);
            }
        }

        /// <summary>
        /// Predicate that keeps a past attempt whose evaluation IsOk.
        /// </summary>
        [global::System.Serializable]
        internal sealed class IsOkAnswer : FSharpFunc<Tuple<QPAns, QPAttemptEval>, bool>
        {
            internal IsOkAnswer()
            {
            }

            public override bool Invoke(Tuple<QPAns, QPAttemptEval> tupledArg)
            {
                return tupledArg.Item2.IsOk;
            }

            internal static readonly IsOkAnswer Instance = new IsOkAnswer();
        }

        /// <summary>
        /// Defers to the equation input's own GetAns, called each time an answer is requested.
        /// </summary>
        [global::System.Serializable]
        internal sealed class EquationInputAnswer : FSharpFunc<Unit, FSharpResult<QPAns, QPAnsError>>
        {
            public EquationInputV sfiv;

            internal EquationInputAnswer(EquationInputV sfiv)
            {
                this.sfiv = sfiv;
            }

            public override FSharpResult<QPAns, QPAnsError> Invoke(Unit unitVar)
            {
                return sfiv.GetAns();
            }
        }

        /// <summary>
        /// Answer getters of this shape defer to an ITeXInput's GetAns at call time, so the text is
        /// read as it is at that moment.
        /// </summary>
        [global::System.Serializable]
        internal sealed class TexInputAnswer : FSharpFunc<Unit, FSharpResult<QPAns, QPAnsError>>
        {
            public ITeXInput input;

            internal TexInputAnswer(ITeXInput input)
            {
                this.input = input;
            }

            public override FSharpResult<QPAns, QPAnsError> Invoke(Unit unitVar)
            {
                return input.GetAns();
            }
        }

        [global::System.Serializable]
        internal sealed class TexInputAnswerFromView : FSharpFunc<Unit, FSharpResult<QPAns, QPAnsError>>
        {
            public ITeXInput sfiv;

            internal TexInputAnswerFromView(ITeXInput sfiv)
            {
                this.sfiv = sfiv;
            }

            public override FSharpResult<QPAns, QPAnsError> Invoke(Unit unitVar)
            {
                return sfiv.GetAns();
            }
        }

        [global::System.Serializable]
        internal sealed class TexInputAnswerFromItem : FSharpFunc<Unit, FSharpResult<QPAns, QPAnsError>>
        {
            public ITeXInput Input;

            internal TexInputAnswerFromItem(ITeXInput input)
            {
                this.Input = input;
            }

            public override FSharpResult<QPAns, QPAnsError> Invoke(Unit unitVar)
            {
                return Input.GetAns();
            }
        }

        [global::System.Serializable]
        internal sealed class TexInputAnswerFromItemAlt : FSharpFunc<Unit, FSharpResult<QPAns, QPAnsError>>
        {
            public ITeXInput Input;

            internal TexInputAnswerFromItemAlt(ITeXInput input)
            {
                this.Input = input;
            }

            public override FSharpResult<QPAns, QPAnsError> Invoke(Unit unitVar)
            {
                return Input.GetAns();
            }
        }

        /// <summary>
        /// Parses the input's LaTeX as a condition with FormulaConditionVM.getAns in the given
        /// parsing context, at the time of the call.
        /// </summary>
        [global::System.Serializable]
        internal sealed class FormulaConditionAnswer : FSharpFunc<Unit, FSharpResult<QPAns, QPAnsError>>
        {
            public TeX.ParsingContext globalContext;
            public FormulaInputV Input;

            internal FormulaConditionAnswer(TeX.ParsingContext globalContext, FormulaInputV input)
            {
                this.globalContext = globalContext;
                this.Input = input;
            }

            public override FSharpResult<QPAns, QPAnsError> Invoke(Unit unitVar0)
            {
                return FormulaConditionVM.getAns(Input.GetLaTeX(), globalContext);
            }
        }

        /// <summary>
        /// Creates a row input for a formula set. It is prefilled with the display TeX of the
        /// previous formula, or left empty when there is none, is 70 * scaleFactor high, disallows
        /// "=", and fills the row width.
        /// </summary>
        [global::System.Serializable]
        internal sealed class FormulaInputFactory : FSharpFunc<FSharpOption<Formula>, FormulaInputV>
        {
            public ManagedFormulaInputKeypad Keypad;

            internal FormulaInputFactory(ManagedFormulaInputKeypad keypad)
            {
                this.Keypad = keypad;
            }

            public override FormulaInputV Invoke(FSharpOption<Formula> fOpt)
            {
                // OptionModule.Map turns Some formula into Some text, and DefaultValue replaces
                // None with "".
                string gLatex = OptionModule.DefaultValue<string>("", OptionModule.Map<Formula, string>(TeX.Display.formulaDefault, fOpt));
                FormulaInputV fiv = FormulaInputV.CreateDisallowingEquals(DevicePlatform.scaleFactor * 70.0, gLatex, this.Keypad, null, null);
                fiv.HorizontalOptions = LayoutOptions.FillAndExpand;
                return fiv;
            }
        }

        [global::System.Serializable]
        internal sealed class FormulaLaTeXSequence : GeneratedSequenceBase<string>
        {
            public System.Collections.Generic.List<FormulaInputV> views;
            public IEnumerator<FormulaInputV> Enumerator;
            /// <summary>
            /// Same state scheme as BorderedTexSequence: 0 fresh, 1 enumerator opened, 2 item
            /// produced, 3 finished.
            /// </summary>
            public int State;
            public string current;

            public FormulaLaTeXSequence(System.Collections.Generic.List<FormulaInputV> views, IEnumerator<FormulaInputV> enumerator, int state, string current)
            {
                this.views = views;
                this.Enumerator = enumerator;
                this.State = state;
                this.current = current;
            }

            /// <summary>
            /// Yields each view's LaTeX in list order. The text is read when each item is produced,
            /// not when the sequence is created.
            /// </summary>
            public override int GenerateNext(ref IEnumerable<string> next)
            {
                if (State == 3)
                {
                    current = null;
                    return 0;
                }
                if (State != 1)
                {
                    if (State != 2)
                    {
                        Enumerator = ((IEnumerable<FormulaInputV>)views).GetEnumerator();
                        State = 1;
                    }
                    if (Enumerator.MoveNext())
                    {
                        var fiv = Enumerator.Current;
                        State = 2;
                        this.current = fiv.GetLaTeX();
                        return 1;
                    }
                }
                State = 3;
                LanguagePrimitives.IntrinsicFunctions.Dispose(Enumerator);
                Enumerator = null;
                current = null;
                return 0;
            }

            /// <summary>
            /// Disposes an open enumerator and finishes, rethrowing any exception from Dispose once
            /// the state is 3, as in BorderedTexSequence.
            /// </summary>
            public override void Close()
            {
                Exception reportingException = null;
                while (State != 3)
                {
                    try
                    {
                        if (State == 1 || State == 2)
                        {
                            State = 3;
                            LanguagePrimitives.IntrinsicFunctions.Dispose(Enumerator);
                        }
                        State = 3;
                        current = null;
                    }
                    catch (Exception exception)
                    {
                        reportingException = exception;
                    }
                }

                if (!(reportingException is null))
                {
                    throw reportingException;
                }
            }

            public override bool CheckClose => State == 1 || State == 2;

            public override string LastGenerated => current;

            public override IEnumerator<string> GetFreshEnumerator()
            {
                return new FormulaLaTeXSequence(views, null, 0, null);
            }
        }

        /// <summary>
        /// Collects every formula input's LaTeX into an F# list, going through the views once, and
        /// lets FormulaSetVM.getAns parse the whole set in the given context.
        /// </summary>
        [global::System.Serializable]
        internal sealed class FormulaSetAnswer : FSharpFunc<System.Collections.Generic.List<FormulaInputV>, FSharpResult<QPAns, QPAnsError>>
        {
            public TeX.ParsingContext globalContext;

            internal FormulaSetAnswer(TeX.ParsingContext globalContext)
            {
                this.globalContext = globalContext;
            }

            public override FSharpResult<QPAns, QPAnsError> Invoke(System.Collections.Generic.List<FormulaInputV> views)
            {
                return FormulaSetVM.getAns(SeqModule.ToList<string>(new FormulaLaTeXSequence(views, null, 0, null)), globalContext);
            }
        }

        /// <summary>
        /// Reads the set's answer from the inputs present at call time, so rows added or removed
        /// after construction are counted as they are now.
        /// </summary>
        [global::System.Serializable]
        internal sealed class InputSetFormulaAnswer : FSharpFunc<Unit, FSharpResult<QPAns, QPAnsError>>
        {
            public InputSetV<FormulaInputV, Formula> Set;

            internal InputSetFormulaAnswer(InputSetV<FormulaInputV, Formula> set)
            {
                this.Set = set;
            }

            public override FSharpResult<QPAns, QPAnsError> Invoke(Unit unitVar)
            {
                return Set.getAns.Invoke(Set.inputViews);
            }
        }

        /// <summary>
        /// Creates a row input for a numeric set. It starts empty with no previous value, with a
        /// formula's display TeX for a formula value, and with a float's ToTex for a float value.
        /// It uses the float simplifying model with the question's units and fills the row width.
        /// </summary>
        [global::System.Serializable]
        internal sealed class TexInputFactory : FSharpFunc<FSharpOption<FSharpChoice<FloatProperties, Formula>>, TexInputQPV>
        {
            public TeX.ParsingContext globalContext;
            public FSharpOption<EduTypes.Units> Units;

            internal TexInputFactory(TeX.ParsingContext globalContext, FSharpOption<EduTypes.Units> units)
            {
                this.globalContext = globalContext;
                this.Units = units;
            }

            public override TexInputQPV Invoke(FSharpOption<FSharpChoice<FloatProperties, Formula>> fpFChoice)
            {
                string dat;
                if (fpFChoice is null)
                {
                    dat = "";
                }
                else if (fpFChoice.Value is FSharpChoice<FloatProperties, Formula>.Choice2Of2 formulaChoice)
                {
                    dat = TeX.Display.formulaDefault.Invoke(formulaChoice.Item);
                }
                else
                {
                    dat = ((FSharpChoice<FloatProperties, Formula>.Choice1Of2)fpFChoice.Value).Item.ToTex;
                }
                TexInputQPV input = new TexInputQPV(SimplifyingInputVM.Float(globalContext), dat, Units, false, null, globalContext);
                input.HorizontalOptions = LayoutOptions.FillAndExpand;
                return input;
            }
        }

        [global::System.Serializable]
        internal sealed class FlListAnswerFactory : FSharpFunc<FSharpList<FSharpChoice<FloatProperties, Formula>>, QPAns>
        {
            internal FlListAnswerFactory()
            {
            }

            public override QPAns Invoke(FSharpList<FSharpChoice<FloatProperties, Formula>> arg0)
            {
                return QPAns.NewFlList(arg0);
            }

            internal static readonly FlListAnswerFactory Instance = new FlListAnswerFactory();
        }

        [global::System.Serializable]
        internal sealed class TexParseSequence : GeneratedSequenceBase<FSharpResult<FSharpChoice<FloatProperties, Formula>, QPAnsError>>
        {
            public TeX.ParsingContext globalContext;
            public System.Collections.Generic.List<TexInputQPV> views;
            public IEnumerator<TexInputQPV> Enumerator;
            public int State;
            public FSharpResult<FSharpChoice<FloatProperties, Formula>, QPAnsError> current;

            public TexParseSequence(TeX.ParsingContext globalContext, System.Collections.Generic.List<TexInputQPV> views, IEnumerator<TexInputQPV> enumerator, int state, FSharpResult<FSharpChoice<FloatProperties, Formula>, QPAnsError> current)
            {
                this.globalContext = globalContext;
                this.views = views;
                this.Enumerator = enumerator;
                this.State = state;
                this.current = current;
            }

            /// <summary>
            /// Parses each input's current LaTeX to a float or a formula in the parsing context,
            /// yielding one Result per input in list order.
            /// </summary>
            public override int GenerateNext(ref IEnumerable<FSharpResult<FSharpChoice<FloatProperties, Formula>, QPAnsError>> next)
            {
                if (State == 3)
                {
                    current = default;
                    return 0;
                }
                if (State != 1)
                {
                    if (State != 2)
                    {
                        Enumerator = ((IEnumerable<TexInputQPV>)views).GetEnumerator();
                        State = 1;
                    }
                    if (Enumerator.MoveNext())
                    {
                        var fiv = Enumerator.Current;
                        State = 2;
                        this.current = SimplifyingInputVM.ParseToFloatOrFormula(fiv.Input.GetLaTeX(), globalContext);
                        return 1;
                    }
                }
                State = 3;
                LanguagePrimitives.IntrinsicFunctions.Dispose(Enumerator);
                Enumerator = null;
                current = default;
                return 0;
            }

            public override void Close()
            {
                Exception reportingException = null;
                while (State != 3)
                {
                    try
                    {
                        if (State == 1 || State == 2)
                        {
                            State = 3;
                            LanguagePrimitives.IntrinsicFunctions.Dispose(Enumerator);
                        }
                        State = 3;
                        current = default;
                    }
                    catch (Exception exception)
                    {
                        reportingException = exception;
                    }
                }

                if (!(reportingException is null))
                {
                    throw reportingException;
                }
            }

            public override bool CheckClose => State == 1 || State == 2;

            public override FSharpResult<FSharpChoice<FloatProperties, Formula>, QPAnsError> LastGenerated => current;

            public override IEnumerator<FSharpResult<FSharpChoice<FloatProperties, Formula>, QPAnsError>> GetFreshEnumerator()
            {
                return new TexParseSequence(globalContext, views, null, 0, default);
            }
        }

        [global::System.Serializable]
        internal sealed class TexInputSetAnswer : FSharpFunc<System.Collections.Generic.List<TexInputQPV>, FSharpResult<QPAns, QPAnsError>>
        {
            public TeX.ParsingContext globalContext;

            internal TexInputSetAnswer(TeX.ParsingContext globalContext)
            {
                this.globalContext = globalContext;
            }

            /// <summary>
            /// Parses every input, then SetVM.getAns combines the per-input results and builds
            /// QPAns.FlList through FlListAnswerFactory.
            /// </summary>
            public override FSharpResult<QPAns, QPAnsError> Invoke(System.Collections.Generic.List<TexInputQPV> views)
            {
                IEnumerable<FSharpResult<FSharpChoice<FloatProperties, Formula>, QPAnsError>> parsed = new TexParseSequence(globalContext, views, null, 0, default);
                return SetVM.getAns<FSharpChoice<FloatProperties, Formula>>(FlListAnswerFactory.Instance, SeqModule.ToList(parsed));
            }
        }

        [global::System.Serializable]
        internal sealed class InputSetTexAnswer : FSharpFunc<Unit, FSharpResult<QPAns, QPAnsError>>
        {
            public InputSetV<TexInputQPV, FSharpChoice<FloatProperties, Formula>> Set;

            internal InputSetTexAnswer(InputSetV<TexInputQPV, FSharpChoice<FloatProperties, Formula>> set)
            {
                this.Set = set;
            }

            public override FSharpResult<QPAns, QPAnsError> Invoke(Unit unitVar)
            {
                return Set.getAns.Invoke(Set.inputViews);
            }
        }

        [global::System.Serializable]
        internal sealed class ComplexTexInputFactory : FSharpFunc<FSharpOption<Complex>, TexInputQPV>
        {
            public QP QP;
            public TeX.ParsingContext globalContext;

            internal ComplexTexInputFactory(QP qp, TeX.ParsingContext globalContext)
            {
                this.QP = qp;
                this.globalContext = globalContext;
            }

            /// <summary>
            /// Creates a row input for a set of complex numbers, using the float simplifying model
            /// with no units and filling the row width.
            /// </summary>
            public override TexInputQPV Invoke(FSharpOption<Complex> cxOpt)
            {
                // A missing value starts empty; otherwise the number as the question displays it
                // in its answers, without the $ signs, so that the input reads it back.
                string dat = cxOpt is null ? "" : TeX.Display.formula(FloatDisplay.DefaultFloatDisplay).Invoke(Formula.NewResult(Mathematics.Results.Result.NewCX(cxOpt.Value)));
                TexInputQPV input = new TexInputQPV(SimplifyingInputVM.Float(globalContext), dat, null, false, null, globalContext);
                input.HorizontalOptions = LayoutOptions.FillAndExpand;
                return input;
            }
        }

        [global::System.Serializable]
        internal sealed class ComplexParseSequence : GeneratedSequenceBase<FSharpValueOption<Complex>>
        {
            public System.Collections.Generic.List<TexInputQPV> views;
            public IEnumerator<TexInputQPV> Enumerator;
            public int State;
            public FSharpValueOption<Complex> current;

            public ComplexParseSequence(System.Collections.Generic.List<TexInputQPV> views, IEnumerator<TexInputQPV> enumerator, int state, FSharpValueOption<Complex> current)
            {
                this.views = views;
                this.Enumerator = enumerator;
                this.State = state;
                this.current = current;
            }

            /// <summary>
            /// Parses each input's current LaTeX as a complex number with FSUtils.Parse.toComplex,
            /// yielding one ValueOption per input.
            /// </summary>
            public override int GenerateNext(ref IEnumerable<FSharpValueOption<Complex>> next)
            {
                if (State == 3)
                {
                    current = default;
                    return 0;
                }
                if (State != 1)
                {
                    if (State != 2)
                    {
                        Enumerator = ((IEnumerable<TexInputQPV>)views).GetEnumerator();
                        State = 1;
                    }
                    if (Enumerator.MoveNext())
                    {
                        var fiv = Enumerator.Current;
                        State = 2;
                        this.current = FSUtils.Parse.toComplex(fiv.Input.GetLaTeX());
                        return 1;
                    }
                }
                State = 3;
                LanguagePrimitives.IntrinsicFunctions.Dispose(Enumerator);
                Enumerator = null;
                current = default;
                return 0;
            }

            public override void Close()
            {
                Exception reportingException = null;
                while (State != 3)
                {
                    try
                    {
                        if (State == 1 || State == 2)
                        {
                            State = 3;
                            LanguagePrimitives.IntrinsicFunctions.Dispose(Enumerator);
                        }
                        State = 3;
                        current = default;
                    }
                    catch (Exception exception)
                    {
                        reportingException = exception;
                    }
                }

                if (!(reportingException is null))
                {
                    throw reportingException;
                }
            }

            public override bool CheckClose => State == 1 || State == 2;

            public override FSharpValueOption<Complex> LastGenerated => current;

            public override IEnumerator<FSharpValueOption<Complex>> GetFreshEnumerator()
            {
                return new ComplexParseSequence(views, null, 0, default);
            }
        }

        [global::System.Serializable]
        internal sealed class ComplexListAnswer : FSharpFunc<System.Collections.Generic.List<TexInputQPV>, FSharpResult<QPAns, QPAnsError>>
        {
            internal ComplexListAnswer()
            {
            }

            /// <summary>
            /// Parses all inputs, then asks ofList to turn them into one list. Tag 0 is ValueNone
            /// in F#'s ValueOption, so when ofList gives no list the answer is the error
            /// CouldNotParse. Otherwise it is QPAns.ComplexList of the parsed numbers in input
            /// order.
            /// </summary>
            public override FSharpResult<QPAns, QPAnsError> Invoke(System.Collections.Generic.List<TexInputQPV> views)
            {
                FSharpList<FSharpValueOption<Complex>> parsed = SeqModule.ToList<FSharpValueOption<Complex>>(new ComplexParseSequence(views, null, 0, default));
                FSharpValueOption<FSharpList<Complex>> unpackOption = FSUtils.ValueOption.ofList<Complex>(parsed);
                if (unpackOption.Tag == 0)
                {
                    FSharpResult<QPAns, QPAnsError> myAnsError = FSharpResult<QPAns, QPAnsError>.NewError(QPAnsError.CouldNotParse);
                    return myAnsError;
                }
                else
                {
                    FSharpList<Complex> cxs = unpackOption.Item;
                    FSharpResult<QPAns, QPAnsError> myAns = FSharpResult<QPAns, QPAnsError>.NewOk(QPAns.NewComplexList(cxs));
                    return myAns;
                }
            }

            internal static readonly ComplexListAnswer Instance = new ComplexListAnswer();
        }

        [global::System.Serializable]
        internal sealed class InputSetComplexAnswer : FSharpFunc<Unit, FSharpResult<QPAns, QPAnsError>>
        {
            public InputSetV<TexInputQPV, Complex> Set;

            internal InputSetComplexAnswer(InputSetV<TexInputQPV, Complex> set)
            {
                this.Set = set;
            }

            public override FSharpResult<QPAns, QPAnsError> Invoke(Unit unitVar)
            {
                return Set.getAns.Invoke(Set.inputViews);
            }
        }

        [global::System.Serializable]
        internal sealed class CoordsFlFactory : FSharpFunc<FSharpOption<FSharpList<FloatProperties>>, CoordsFlV>
        {
            public int coordsLength;

            internal CoordsFlFactory(int coordsLength)
            {
                this.coordsLength = coordsLength;
            }

            /// <summary>
            /// Creates a coordinate row of coordsLength entries, prefilled from the previous values
            /// when given. The option is rebuilt as a new Some holding the same list, or stays
            /// None.
            /// </summary>
            public override CoordsFlV Invoke(FSharpOption<FSharpList<FloatProperties>> fplOpt)
            {
                FSharpOption<FSharpList<FloatProperties>> fplOpt2 = fplOpt is null ? null : FSharpOption<FSharpList<FloatProperties>>.Some(fplOpt.Value);
                return new CoordsFlV(fplOpt2, coordsLength);
            }
        }

        [global::System.Serializable]
        internal sealed class ListCoordsFlFactory : FSharpFunc<FSharpList<FSharpList<FloatProperties>>, QPAns>
        {
            internal ListCoordsFlFactory()
            {
            }

            public override QPAns Invoke(FSharpList<FSharpList<FloatProperties>> arg0)
            {
                return QPAns.NewListCoordsFl(arg0);
            }

            internal static readonly ListCoordsFlFactory Instance = new ListCoordsFlFactory();
        }

        [global::System.Serializable]
        internal sealed class CoordsAnswerSequence : GeneratedSequenceBase<FSharpResult<FSharpList<FloatProperties>, QPAnsError>>
        {
            public System.Collections.Generic.List<CoordsFlV> views;
            public IEnumerator<CoordsFlV> Enumerator;
            public int State;
            public FSharpResult<FSharpList<FloatProperties>, QPAnsError> current;

            public CoordsAnswerSequence(System.Collections.Generic.List<CoordsFlV> views, IEnumerator<CoordsFlV> enumerator, int state, FSharpResult<FSharpList<FloatProperties>, QPAnsError> current)
            {
                this.views = views;
                this.Enumerator = enumerator;
                this.State = state;
                this.current = current;
            }

            /// <summary>
            /// Reads each coordinate row's own answer in list order.
            /// </summary>
            public override int GenerateNext(ref IEnumerable<FSharpResult<FSharpList<FloatProperties>, QPAnsError>> next)
            {
                if (State == 3)
                {
                    current = default;
                    return 0;
                }
                if (State != 1)
                {
                    if (State != 2)
                    {
                        Enumerator = ((IEnumerable<CoordsFlV>)views).GetEnumerator();
                        State = 1;
                    }
                    if (Enumerator.MoveNext())
                    {
                        var fiv = Enumerator.Current;
                        State = 2;
                        this.current = fiv.GetAns();
                        return 1;
                    }
                }
                State = 3;
                LanguagePrimitives.IntrinsicFunctions.Dispose(Enumerator);
                Enumerator = null;
                current = default;
                return 0;
            }

            public override void Close()
            {
                Exception reportingException = null;
                while (State != 3)
                {
                    try
                    {
                        if (State == 1 || State == 2)
                        {
                            State = 3;
                            LanguagePrimitives.IntrinsicFunctions.Dispose(Enumerator);
                        }
                        State = 3;
                        current = default;
                    }
                    catch (Exception exception)
                    {
                        reportingException = exception;
                    }
                }

                if (!(reportingException is null))
                {
                    throw reportingException;
                }
            }

            public override bool CheckClose => State == 1 || State == 2;

            public override FSharpResult<FSharpList<FloatProperties>, QPAnsError> LastGenerated => current;

            public override IEnumerator<FSharpResult<FSharpList<FloatProperties>, QPAnsError>> GetFreshEnumerator()
            {
                return new CoordsAnswerSequence(views, null, 0, default);
            }
        }

        [global::System.Serializable]
        internal sealed class CoordsSetAnswer : FSharpFunc<System.Collections.Generic.List<CoordsFlV>, FSharpResult<QPAns, QPAnsError>>
        {
            internal CoordsSetAnswer()
            {
            }

            /// <summary>
            /// Combines the rows' results with SetVM.getAns into QPAns.ListCoordsFl.
            /// </summary>
            public override FSharpResult<QPAns, QPAnsError> Invoke(System.Collections.Generic.List<CoordsFlV> views)
            {
                IEnumerable<FSharpResult<FSharpList<FloatProperties>, QPAnsError>> parsed = new CoordsAnswerSequence(views, null, 0, default);
                return SetVM.getAns<FSharpList<FloatProperties>>(ListCoordsFlFactory.Instance, SeqModule.ToList(parsed));
            }

            internal static readonly CoordsSetAnswer Instance = new CoordsSetAnswer();
        }

        [global::System.Serializable]
        internal sealed class InputSetCoordsAnswer : FSharpFunc<Unit, FSharpResult<QPAns, QPAnsError>>
        {
            public InputSetV<CoordsFlV, FSharpList<FloatProperties>> Set;

            internal InputSetCoordsAnswer(InputSetV<CoordsFlV, FSharpList<FloatProperties>> set)
            {
                this.Set = set;
            }

            public override FSharpResult<QPAns, QPAnsError> Invoke(Unit unitVar)
            {
                return Set.getAns.Invoke(Set.inputViews);
            }
        }

        [global::System.Serializable]
        internal sealed class MatrixViewFactory : FSharpFunc<FSharpOption<FloatProperties[,]>, MatrixView.EditableMatrixView>
        {
            public TeX.ParsingContext globalContext;
            public FSharpOption<EduTypes.Units> Units;
            public int Rows;
            public int Columns;

            internal MatrixViewFactory(TeX.ParsingContext globalContext, FSharpOption<EduTypes.Units> units, int rows, int columns)
            {
                this.globalContext = globalContext;
                this.Units = units;
                this.Rows = rows;
                this.Columns = columns;
            }

            /// <summary>
            /// Creates one editable matrix of the question's fixed Rows by Columns with numeric
            /// cells. It is prefilled from the previous matrix when one is given and uses the
            /// question's units and context.
            /// </summary>
            public override MatrixView.EditableMatrixView Invoke(FSharpOption<FloatProperties[,]> fpMatOpt)
            {
                return new MatrixView.EditableMatrixView(MatrixView.CellType.NewFloat(fpMatOpt), Rows, Columns, Units, globalContext);
            }
        }

        [global::System.Serializable]
        internal sealed class ListMatFlFactory : FSharpFunc<FSharpList<FloatProperties[,]>, QPAns>
        {
            internal ListMatFlFactory()
            {
            }

            public override QPAns Invoke(FSharpList<FloatProperties[,]> arg0)
            {
                return QPAns.NewListMatFl(arg0);
            }

            internal static readonly ListMatFlFactory Instance = new ListMatFlFactory();
        }

        [global::System.Serializable]
        internal sealed class MatrixAnswerSequence : GeneratedSequenceBase<FSharpResult<FloatProperties[,], QPAnsError>>
        {
            public System.Collections.Generic.List<MatrixView.EditableMatrixView> views;
            public IEnumerator<MatrixView.EditableMatrixView> Enumerator;
            public int State;
            public FSharpResult<FloatProperties[,], QPAnsError> current;

            public MatrixAnswerSequence(System.Collections.Generic.List<MatrixView.EditableMatrixView> views, IEnumerator<MatrixView.EditableMatrixView> enumerator, int state, FSharpResult<FloatProperties[,], QPAnsError> current)
            {
                this.views = views;
                this.Enumerator = enumerator;
                this.State = state;
                this.current = current;
            }

            /// <summary>
            /// Parses each matrix's cells as numbers with MatrixVM.getParsed, in list order.
            /// </summary>
            public override int GenerateNext(ref IEnumerable<FSharpResult<FloatProperties[,], QPAnsError>> next)
            {
                if (State == 3)
                {
                    current = default;
                    return 0;
                }
                if (State != 1)
                {
                    if (State != 2)
                    {
                        Enumerator = ((IEnumerable<MatrixView.EditableMatrixView>)views).GetEnumerator();
                        State = 1;
                    }
                    if (Enumerator.MoveNext())
                    {
                        var fiv = Enumerator.Current;
                        State = 2;
                        this.current = MatrixVM.getParsed(fiv.getCellValues());
                        return 1;
                    }
                }
                State = 3;
                LanguagePrimitives.IntrinsicFunctions.Dispose(Enumerator);
                Enumerator = null;
                current = default;
                return 0;
            }

            public override void Close()
            {
                Exception reportingException = null;
                while (State != 3)
                {
                    try
                    {
                        if (State == 1 || State == 2)
                        {
                            State = 3;
                            LanguagePrimitives.IntrinsicFunctions.Dispose(Enumerator);
                        }
                        State = 3;
                        current = default;
                    }
                    catch (Exception exception)
                    {
                        reportingException = exception;
                    }
                }

                if (!(reportingException is null))
                {
                    throw reportingException;
                }
            }

            public override bool CheckClose => State == 1 || State == 2;

            public override FSharpResult<FloatProperties[,], QPAnsError> LastGenerated => current;

            public override IEnumerator<FSharpResult<FloatProperties[,], QPAnsError>> GetFreshEnumerator()
            {
                return new MatrixAnswerSequence(views, null, 0, default);
            }
        }

        [global::System.Serializable]
        internal sealed class MatrixSetAnswer : FSharpFunc<System.Collections.Generic.List<MatrixView.EditableMatrixView>, FSharpResult<QPAns, QPAnsError>>
        {
            internal MatrixSetAnswer()
            {
            }

            /// <summary>
            /// Combines the matrices' results with SetVM.getAns into QPAns.ListMatFl.
            /// </summary>
            public override FSharpResult<QPAns, QPAnsError> Invoke(System.Collections.Generic.List<MatrixView.EditableMatrixView> views)
            {
                IEnumerable<FSharpResult<FloatProperties[,], QPAnsError>> parsed = new MatrixAnswerSequence(views, null, 0, default);
                return SetVM.getAns<FloatProperties[,]>(ListMatFlFactory.Instance, SeqModule.ToList(parsed));
            }

            internal static readonly MatrixSetAnswer Instance = new MatrixSetAnswer();
        }

        [global::System.Serializable]
        internal sealed class InputSetMatrixAnswer : FSharpFunc<Unit, FSharpResult<QPAns, QPAnsError>>
        {
            public InputSetV<MatrixView.EditableMatrixView, FloatProperties[,]> Set;

            internal InputSetMatrixAnswer(InputSetV<MatrixView.EditableMatrixView, FloatProperties[,]> set)
            {
                this.Set = set;
            }

            public override FSharpResult<QPAns, QPAnsError> Invoke(Unit unitVar)
            {
                return Set.getAns.Invoke(Set.inputViews);
            }
        }

        [global::System.Serializable]
        internal sealed class MatrixFaFactory : FSharpFunc<FSharpOption<Formula[,]>, MatrixView.EditableMatrixView>
        {
            public TeX.ParsingContext globalContext;
            public FSharpOption<EduTypes.Units> Units;
            public int Rows;
            public int Columns;

            internal MatrixFaFactory(TeX.ParsingContext globalContext, FSharpOption<EduTypes.Units> units, int rows, int columns)
            {
                this.globalContext = globalContext;
                this.Units = units;
                this.Rows = rows;
                this.Columns = columns;
            }

            /// <summary>
            /// Creates one editable matrix of fixed size with formula cells, prefilled from the
            /// previous formula matrix when given.
            /// </summary>
            public override MatrixView.EditableMatrixView Invoke(FSharpOption<Formula[,]> faMatOpt)
            {
                return new MatrixView.EditableMatrixView(MatrixView.CellType.NewFormula(faMatOpt), Rows, Columns, Units, globalContext);
            }
        }

        [global::System.Serializable]
        internal sealed class ListMatFaFactory : FSharpFunc<FSharpList<Formula[,]>, QPAns>
        {
            internal ListMatFaFactory()
            {
            }

            public override QPAns Invoke(FSharpList<Formula[,]> arg0)
            {
                return QPAns.NewListMatFa(arg0);
            }

            internal static readonly ListMatFaFactory Instance = new ListMatFaFactory();
        }

        [global::System.Serializable]
        internal sealed class MatrixFormulaSequence : GeneratedSequenceBase<FSharpResult<Formula[,], QPAnsError>>
        {
            public System.Collections.Generic.List<MatrixView.EditableMatrixView> views;
            public IEnumerator<MatrixView.EditableMatrixView> Enumerator;
            public int State;
            public FSharpResult<Formula[,], QPAnsError> current;

            public MatrixFormulaSequence(System.Collections.Generic.List<MatrixView.EditableMatrixView> views, IEnumerator<MatrixView.EditableMatrixView> enumerator, int state, FSharpResult<Formula[,], QPAnsError> current)
            {
                this.views = views;
                this.Enumerator = enumerator;
                this.State = state;
                this.current = current;
            }

            public override int GenerateNext(ref IEnumerable<FSharpResult<Formula[,], QPAnsError>> next)
            {
                if (State == 3)
                {
                    current = default;
                    return 0;
                }
                if (State != 1)
                {
                    if (State != 2)
                    {
                        Enumerator = ((IEnumerable<MatrixView.EditableMatrixView>)views).GetEnumerator();
                        State = 1;
                    }
                    if (Enumerator.MoveNext())
                    {
                        var fiv = Enumerator.Current;
                        State = 2;
                        // Parses each matrix's cells as formulas, using that matrix's own
                        // settings.
                        this.current = MatrixVM.getParsedMatFormulas(fiv.getCellValues(), fiv.settings);
                        return 1;
                    }
                }
                State = 3;
                LanguagePrimitives.IntrinsicFunctions.Dispose(Enumerator);
                Enumerator = null;
                current = default;
                return 0;
            }

            public override void Close()
            {
                Exception reportingException = null;
                while (State != 3)
                {
                    try
                    {
                        if (State == 1 || State == 2)
                        {
                            State = 3;
                            LanguagePrimitives.IntrinsicFunctions.Dispose(Enumerator);
                        }
                        State = 3;
                        current = default;
                    }
                    catch (Exception exception)
                    {
                        reportingException = exception;
                    }
                }

                if (!(reportingException is null))
                {
                    throw reportingException;
                }
            }

            public override bool CheckClose => State == 1 || State == 2;

            public override FSharpResult<Formula[,], QPAnsError> LastGenerated => current;

            public override IEnumerator<FSharpResult<Formula[,], QPAnsError>> GetFreshEnumerator()
            {
                return new MatrixFormulaSequence(views, null, 0, default);
            }
        }

        [global::System.Serializable]
        internal sealed class MatrixFormulaSetAnswer : FSharpFunc<System.Collections.Generic.List<MatrixView.EditableMatrixView>, FSharpResult<QPAns, QPAnsError>>
        {
            internal MatrixFormulaSetAnswer()
            {
            }

            public override FSharpResult<QPAns, QPAnsError> Invoke(System.Collections.Generic.List<MatrixView.EditableMatrixView> views)
            {
                IEnumerable<FSharpResult<Formula[,], QPAnsError>> parsed = new MatrixFormulaSequence(views, null, 0, default);
                // Combines the formula matrices' results into QPAns.ListMatFa.
                return SetVM.getAns<Formula[,]>(ListMatFaFactory.Instance, SeqModule.ToList(parsed));
            }

            internal static readonly MatrixFormulaSetAnswer Instance = new MatrixFormulaSetAnswer();
        }

        [global::System.Serializable]
        internal sealed class InputSetMatrixFormulaAnswer : FSharpFunc<Unit, FSharpResult<QPAns, QPAnsError>>
        {
            public InputSetV<MatrixView.EditableMatrixView, Formula[,]> Set;

            internal InputSetMatrixFormulaAnswer(InputSetV<MatrixView.EditableMatrixView, Formula[,]> set)
            {
                this.Set = set;
            }

            public override FSharpResult<QPAns, QPAnsError> Invoke(Unit unitVar)
            {
                return Set.getAns.Invoke(Set.inputViews);
            }
        }

        [global::System.Serializable]
        internal sealed class CoordFormulaEditorFactory : FSharpFunc<FSharpOption<FSharpList<Formula>>, CoordFormulaEditor>
        {
            public TeX.ParsingContext globalContext;
            public int coordsLength;

            internal CoordFormulaEditorFactory(TeX.ParsingContext globalContext, int coordsLength)
            {
                this.globalContext = globalContext;
                this.coordsLength = coordsLength;
            }

            /// <summary>
            /// Creates one coordinate formula editor with coordsLength entries and the previous
            /// formulas, if any.
            /// </summary>
            public override CoordFormulaEditor Invoke(FSharpOption<FSharpList<Formula>> newRowCoords)
            {
                return new CoordFormulaEditor(coordsLength, newRowCoords, globalContext);
            }
        }

        [global::System.Serializable]
        internal sealed class ListCoordsFaFactory : FSharpFunc<FSharpList<FSharpList<Formula>>, QPAns>
        {
            internal ListCoordsFaFactory()
            {
            }

            public override QPAns Invoke(FSharpList<FSharpList<Formula>> arg0)
            {
                return QPAns.NewListCoordsFa(arg0);
            }

            internal static readonly ListCoordsFaFactory Instance = new ListCoordsFaFactory();
        }

        [global::System.Serializable]
        internal sealed class CoordFormulaSequence : GeneratedSequenceBase<FSharpResult<FSharpList<Formula>, QPAnsError>>
        {
            public System.Collections.Generic.List<CoordFormulaEditor> views;
            public IEnumerator<CoordFormulaEditor> Enumerator;
            public int State;
            public FSharpResult<FSharpList<Formula>, QPAnsError> current;

            public CoordFormulaSequence(System.Collections.Generic.List<CoordFormulaEditor> views, IEnumerator<CoordFormulaEditor> enumerator, int state, FSharpResult<FSharpList<Formula>, QPAnsError> current)
            {
                this.views = views;
                this.Enumerator = enumerator;
                this.State = state;
                this.current = current;
            }

            public override int GenerateNext(ref IEnumerable<FSharpResult<FSharpList<Formula>, QPAnsError>> next)
            {
                if (State == 3)
                {
                    current = default;
                    return 0;
                }
                if (State != 1)
                {
                    if (State != 2)
                    {
                        Enumerator = ((IEnumerable<CoordFormulaEditor>)views).GetEnumerator();
                        State = 1;
                    }
                    if (Enumerator.MoveNext())
                    {
                        var fiv = Enumerator.Current;
                        State = 2;
                        // Parses each editor's TeX strings with its own settings into a formula
                        // list.
                        this.current = CoordFormulaEditorVM.getAns(fiv.getTeXes(), fiv.settings);
                        return 1;
                    }
                }
                State = 3;
                LanguagePrimitives.IntrinsicFunctions.Dispose(Enumerator);
                Enumerator = null;
                current = default;
                return 0;
            }

            public override void Close()
            {
                Exception reportingException = null;
                while (State != 3)
                {
                    try
                    {
                        if (State == 1 || State == 2)
                        {
                            State = 3;
                            LanguagePrimitives.IntrinsicFunctions.Dispose(Enumerator);
                        }
                        State = 3;
                        current = default;
                    }
                    catch (Exception exception)
                    {
                        reportingException = exception;
                    }
                }

                if (!(reportingException is null))
                {
                    throw reportingException;
                }
            }

            public override bool CheckClose => State == 1 || State == 2;

            public override FSharpResult<FSharpList<Formula>, QPAnsError> LastGenerated => current;

            public override IEnumerator<FSharpResult<FSharpList<Formula>, QPAnsError>> GetFreshEnumerator()
            {
                return new CoordFormulaSequence(views, null, 0, default);
            }
        }

        [global::System.Serializable]
        internal sealed class CoordFormulaSetAnswer : FSharpFunc<System.Collections.Generic.List<CoordFormulaEditor>, FSharpResult<QPAns, QPAnsError>>
        {
            internal CoordFormulaSetAnswer()
            {
            }

            public override FSharpResult<QPAns, QPAnsError> Invoke(System.Collections.Generic.List<CoordFormulaEditor> views)
            {
                IEnumerable<FSharpResult<FSharpList<Formula>, QPAnsError>> parsed = new CoordFormulaSequence(views, null, 0, default);
                // Combines the editors' results into QPAns.ListCoordsFa.
                return SetVM.getAns<FSharpList<Formula>>(ListCoordsFaFactory.Instance, SeqModule.ToList(parsed));
            }

            internal static readonly CoordFormulaSetAnswer Instance = new CoordFormulaSetAnswer();
        }

        [global::System.Serializable]
        internal sealed class InputSetCoordFormulaAnswer : FSharpFunc<Unit, FSharpResult<QPAns, QPAnsError>>
        {
            public InputSetV<CoordFormulaEditor, FSharpList<Formula>> Set;

            internal InputSetCoordFormulaAnswer(InputSetV<CoordFormulaEditor, FSharpList<Formula>> set)
            {
                this.Set = set;
            }

            public override FSharpResult<QPAns, QPAnsError> Invoke(Unit unitVar)
            {
                return Set.getAns.Invoke(Set.inputViews);
            }
        }

        [global::System.Serializable]
        internal sealed class IneqAnswer : FSharpFunc<Unit, FSharpResult<QPAns, QPAnsError>>
        {
            public Views.InequalityAndIntervals.EditableIneqIntervalView view;

            internal IneqAnswer(Views.InequalityAndIntervals.EditableIneqIntervalView view)
            {
                this.view = view;
            }

            /// <summary>
            /// Defers to the inequality view's GetAns at call time.
            /// </summary>
            public override FSharpResult<QPAns, QPAnsError> Invoke(Unit unitVar)
            {
                return view.GetAns();
            }
        }

        [global::System.Serializable]
        internal sealed class RatioAnswer : FSharpFunc<Unit, FSharpResult<QPAns, QPAnsError>>
        {
            public RatioFormulaEditor Editor;

            internal RatioAnswer(RatioFormulaEditor editor)
            {
                this.Editor = editor;
            }

            /// <summary>
            /// Reads both LaTeX strings at call time and parses them together as a ratio with
            /// RatioFormulaEditorVM.getAns.
            /// </summary>
            public override FSharpResult<QPAns, QPAnsError> Invoke(Unit unitVar)
            {
                return RatioFormulaEditorVM.getAns(Editor.FirstInput.GetLaTeX(), Editor.SecondInput.GetLaTeX());
            }
        }

        [global::System.Serializable]
        internal sealed class ChoiceAnswerGetter<TError> : FSharpFunc<Unit, FSharpResult<QPAns, TError>>
        {
            public int nItems;
            public int[] Permutation;
            public MultiSelectList List;

            internal ChoiceAnswerGetter(int nItems, int[] permutation, MultiSelectList list)
            {
                this.nItems = nItems;
                this.Permutation = permutation;
                this.List = list;
            }

            /// <summary>
            /// Builds the multi-select answer in original item order, where bs[i] says whether
            /// original item i is selected, found through the permutation by IsIndexSelected.
            /// Example: nItems 3, Permutation [2, 0, 1] and SelectedIndices [true, false, true]
            /// give i = 0 at position 1 (false), i = 1 at position 2 (true) and i = 2 at position 0
            /// (true), so [false, true, true].
            /// </summary>
            public override FSharpResult<QPAns, TError> Invoke(Unit unitVar0)
            {
                MultiSelectList t = List;
                bool[] cks = t.SelectedIndices;
                // Same check and message as an F# array init with a negative count.
                if (nItems < 0)
                {
                    object[] evs = { LanguagePrimitives.ErrorStrings.InputMustBeNonNegativeString, "count", this.nItems };
                    string msg = string.Format("{0}\n{1} = {2}", evs);
                    throw new System.ArgumentException(msg, "count");
                }

                bool[] bs = new bool[nItems];
                int index = 0;
                while (index < bs.Length)
                {
                    bs[index] = QuestionViewBuilders.IsIndexSelected(Permutation, cks, index);
                    index = index + 1;
                }

                return FSharpResult<QPAns, TError>.NewOk(QPAns.NewChoices(bs));
            }
        }

        [global::System.Serializable]
        internal sealed class OrderItemAnswer : FSharpFunc<Unit, FSharpOption<FSharpResult<QPAns, QPAnsError>>>
        {
            public OrderItemV itemV;

            internal OrderItemAnswer(OrderItemV itemV)
            {
                this.itemV = itemV;
            }

            /// <summary>
            /// Reads the order item's sub-answer only when called.
            /// </summary>
            public override FSharpOption<FSharpResult<QPAns, QPAnsError>> Invoke(Unit unitVar)
            {
                return itemV.GetAns();
            }
        }

        [global::System.Serializable]
        internal sealed class GraphAnswerGetter<TError> : FSharpFunc<Unit, FSharpResult<QPAns, TError>>
        {
            public Views.GraphPanel.GraphPanelV Panel;

            internal GraphAnswerGetter(Views.GraphPanel.GraphPanelV panel)
            {
                this.Panel = panel;
            }

            /// <summary>
            /// Returns the panel's current CharFloatArray as QPAns.Map. It never returns an error,
            /// so the error type can be any type.
            /// </summary>
            public override FSharpResult<QPAns, TError> Invoke(Unit unitVar0)
            {
                return FSharpResult<QPAns, TError>.NewOk(QPAns.NewMap(Panel.PanelModel.Mutables.CharFloatArray));
            }
        }

        /// <summary>
        /// Predicate matching a value equal to Index. IsIndexSelected uses it to find where an
        /// original index sits in the permutation.
        /// </summary>
        [global::System.Serializable]
        internal sealed class IndexEquals : FSharpFunc<int, bool>
        {
            public int Index;

            internal IndexEquals(int index)
            {
                this.Index = index;
            }

            public override bool Invoke(int y)
            {
                return Index == y;
            }
        }

        [global::System.Serializable]
        internal sealed class ToggleSelectionMapper : OptimizedClosures.FSharpFunc<int, Tuple<string, bool>, Tuple<string, bool>>
        {
            public bool[] Selections;

            internal ToggleSelectionMapper(bool[] selections)
            {
                this.Selections = selections;
            }

            /// <summary>
            /// Keeps item i's text and replaces its flag with Selections[i], dropping the previous
            /// flag. Example: ("x", false) with Selections[i] = true becomes ("x", true).
            /// Selections must have an element for every item index.
            /// </summary>
            public override Tuple<string, bool> Invoke(int i, Tuple<string, bool> tupledArg)
            {
                string dat = tupledArg.Item1;
                bool previous = tupledArg.Item2;
                return new Tuple<string, bool>(dat, Selections[i]);
            }
        }
    }
}
