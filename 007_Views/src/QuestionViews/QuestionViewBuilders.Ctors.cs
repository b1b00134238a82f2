// Constructors of the closure classes of QuestionViewBuilders.cs: each stores the values its caller passes, in field order.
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
  static partial class QuestionViewBuilders {
    partial class ManagedKeypadFormulaFactory {
      /// <summary>
      /// globalContext and prevAns are captured once, so rebinding the caller's variables later has
      /// no effect on this factory; a prevAns of None is stored as null.
      /// </summary>
      internal ManagedKeypadFormulaFactory(MultipleChoiceListV @this, TeX.ParsingContext globalContext, FSharpOption<Tuple<int, FSharpOption<Formula>>> prevAns) {
        this.@this = @this;
        this.globalContext = globalContext;
        this.prevAns = prevAns;
      }
    }
    partial class CreateRadioButton {
      internal CreateRadioButton(MultipleChoiceListV @this) {
        this.@this = @this;
      }
    }
    partial class BorderedTexSequence {
      /// <summary>
      /// Items is stored next to Enumerator, and State and current are taken from the caller, so
      /// the starting position of the sequence is whatever the caller passes.
      /// </summary>
      internal BorderedTexSequence(MultipleChoiceListV @this, FSharpList<Tuple<string, bool>> Items, IEnumerator<Tuple<string, bool>> Enumerator, int State, BorderedTexView current) {
        this.@this = @this;
        this.Items = Items;
        this.Enumerator = Enumerator;
        this.State = State;
        this.current = current;
      }
    }
    partial class SelectIndexAction {
      /// <summary>
      /// The index comes before the list here, but after it in ToggleIndexAction, so a positional
      /// call has to follow each constructor's own order.
      /// </summary>
      internal SelectIndexAction(int Index, MultipleChoiceListV @this) {
        this.Index = Index;
        this.@this = @this;
      }
    }
    partial class SelectIndexOnEvent {
      /// <summary>
      /// The index is an int copy, so each event closure keeps the position it was built for, even
      /// inside a loop.
      /// </summary>
      internal SelectIndexOnEvent(int Index, MultipleChoiceListV @this) {
        this.Index = Index;
        this.@this = @this;
      }
    }
    partial class SetSelectedByIndex {
      internal SetSelectedByIndex(MultipleChoiceListV @this) {
        this.@this = @this;
      }
    }
    partial class ToggleIndexAction {
      /// <summary>
      /// The list comes first and the index second, the reverse of SelectIndexAction and
      /// ToggleOnEvent.
      /// </summary>
      internal ToggleIndexAction(MultiSelectList @this, int Index) {
        this.@this = @this;
        this.Index = Index;
      }
    }
    partial class BorderedTexRowFactory {
      internal BorderedTexRowFactory(MultiSelectList @this) {
        this.@this = @this;
      }
    }
    partial class ToggleOnEvent {
      /// <summary>
      /// Index first, then the list, as in SelectIndexOnEvent.
      /// </summary>
      internal ToggleOnEvent(int Index, MultiSelectList @this) {
        this.Index = Index;
        this.@this = @this;
      }
    }
    partial class SelectionItemViewFactory {
      internal SelectionItemViewFactory(SelectionListView @this) {
        this.@this = @this;
      }
    }
    partial class SelectableBoxFactory {
      /// <summary>
      /// BoxType is fixed at construction, so every box this factory makes uses the same box type.
      /// </summary>
      internal SelectableBoxFactory(SelectionListView @this, SelectionBoxType BoxType) {
        this.@this = @this;
        this.BoxType = BoxType;
      }
    }
    partial class CreateFormulaInputFactory {
      /// <summary>
      /// The keypad is captured together with the editor, so every formula input this factory
      /// creates is tied to that one keypad.
      /// </summary>
      internal CreateFormulaInputFactory(CoordFormulaEditor @this, ManagedFormulaInputKeypad Keypad) {
        this.@this = @this;
        this.Keypad = Keypad;
      }
    }
    partial class AddRowAction<TView, TValue> {
      /// <summary>
      /// The type arguments must match those of the InputSetV passed in, because the field has the
      /// same generic type.
      /// </summary>
      internal AddRowAction(InputSetV<TView, TValue> @this) {
        this.@this = @this;
      }
    }
    partial class RemoveInputAction<TView, TValue> {
      /// <summary>
      /// Captures the specific input and the layout that holds it, so the closure removes that one
      /// row even after other rows have been added.
      /// </summary>
      internal RemoveInputAction(InputSetV<TView, TValue> @this, TView Input, StackLayout Layout) {
        this.@this = @this;
        this.Input = Input;
        this.Layout = Layout;
      }
    }
    partial class EquationKeyHandler {
      internal EquationKeyHandler(EquationInputV @this) {
        this.@this = @this;
      }
    }
    partial class EquationBackspaceHandler {
      internal EquationBackspaceHandler(EquationInputV @this) {
        this.@this = @this;
      }
    }
    partial class EquationRowSequence {
      /// <summary>
      /// showSeparator is a copy and equalsL is a reference to a label, so every step of this
      /// sequence uses the same label instance.
      /// </summary>
      internal EquationRowSequence(EquationInputV @this, bool showSeparator, Labels.Centered equalsL, int State, Tuple<GridLength, View> current) {
        this.@this = @this;
        this.showSeparator = showSeparator;
        this.equalsL = equalsL;
        this.State = State;
        this.current = current;
      }
    }
    partial class EquationOrOtherKeyHandler {
      /// <summary>
      /// RightInput is fixed at construction, so key handling goes to this input even if the view
      /// later has others.
      /// </summary>
      internal EquationOrOtherKeyHandler(EquationOrOtherTexInputQPV @this, FormulaInputV RightInput) {
        this.@this = @this;
        this.RightInput = RightInput;
      }
    }
    partial class FocusLostClearEquationMode {
      internal FocusLostClearEquationMode(EquationOrOtherTexInputQPV @this, FormulaInputV Input) {
        this.@this = @this;
        this.Input = Input;
      }
    }
    partial class CreateEquationInput {
      internal CreateEquationInput(EquationOrOtherTexInputQPV @this) {
        this.@this = @this;
      }
    }
    partial class EquationEnterHandler {
      internal EquationEnterHandler(EquationOrOtherTexInputQPV @this) {
        this.@this = @this;
      }
    }
    partial class EquationLayoutAction {
      /// <summary>
      /// Because equalsL is a Lazy, the label is built only when it is first read, and every later
      /// read gets that same instance.
      /// </summary>
      internal EquationLayoutAction(EquationOrOtherTexInputQPV @this, FSharpOption<EduTypes.Units> units, Lazy<Labels.Centered> equalsL) {
        this.@this = @this;
        this.units = units;
        this.equalsL = equalsL;
      }
    }
    partial class CreateQPView {
      /// <summary>
      /// prevSubAns and initSelected are copied in, so the view created later starts from the
      /// values given here.
      /// </summary>
      internal CreateQPView(OrderItemV @this, FSharpOption<QPAns> prevSubAns, bool initSelected, TeX.ParsingContext context) {
        this.@this = @this;
        this.prevSubAns = prevSubAns;
        this.initSelected = initSelected;
        this.context = context;
      }
    }
    partial class ToggleSelectedAction {
      internal ToggleSelectedAction(OrderItemV @this) {
        this.@this = @this;
      }
    }
  }
}
