// Constructors of the closure classes of FormulaInputState.cs: each stores the values its caller passes, in field order.
using System;
using System.Collections.Generic;
using System.Drawing;
using CSharpMath.Editor;
using CSharpMath.Rendering.FrontEnd;
using EduTypes;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using SkiaSharp.Views.Forms;
using ViewModel.FormulaInput;
using Views.BasicViewsAndStyling;
using Views.FormulaInput;
using Xamarin.Forms;
namespace QuestionViews
{
  static partial class FormulaInputState {
    partial class ShowFunctionInput {
      /// <summary>
      /// The keypad and the function-input grid are stored as references, so the closure acts on
      /// the live keypad and grid rather than on copies.
      /// </summary>
      internal ShowFunctionInput(FormulaInputKeypad Keypad, Grid fnInput) {
        this.Keypad = Keypad;
        this.fnInput = fnInput;
      }
    }
    partial class ShowNormalInput {
      internal ShowNormalInput(FormulaInputKeypad Keypad, Grid normalInput) {
        this.Keypad = Keypad;
        this.normalInput = normalInput;
      }
    }
    partial class InjectKeypadInjections {
      /// <summary>
      /// The keypad and the KD value are kept together, so invoking the closure later needs no
      /// further arguments.
      /// </summary>
      internal InjectKeypadInjections(FormulaInputKeypad Keypad, KD KeypadData) {
        this.Keypad = Keypad;
        this.KeypadData = KeypadData;
      }
    }
    partial class AddKeypadButton {
      /// <summary>
      /// Row and Column are int copies, so each button closure keeps its own grid position even
      /// when the caller reuses its loop variables.
      /// </summary>
      internal AddKeypadButton(FormulaInputKeypad Keypad, Grid Grid, int Row, int Column) {
        this.Keypad = Keypad;
        this.Grid = Grid;
        this.Row = Row;
        this.Column = Column;
      }
    }
    partial class AddKeyButtonIfPresent {
      internal AddKeyButtonIfPresent(FormulaInputKeypad Keypad, Grid Grid) {
        this.Keypad = Keypad;
        this.Grid = Grid;
      }
    }
    partial class InjectKeyboardInput {
      /// <summary>
      /// Unlike the other keypad closures here, this one takes a ManagedFormulaInputKeypad.
      /// </summary>
      internal InjectKeyboardInput(ManagedFormulaInputKeypad Keypad) {
        this.Keypad = Keypad;
      }
    }
    partial class CanvasInvalidator {
      /// <summary>
      /// CanvasInvalidator, RedrawIfFocused and PaintSurfaceForwarder each capture only the
      /// FormulaInputV that they act on.
      /// </summary>
      internal CanvasInvalidator(FormulaInputV View) {
        this.View = View;
      }
    }
    partial class RedrawIfFocused {
      internal RedrawIfFocused(FormulaInputV View) {
        this.View = View;
      }
    }
    partial class PaintSurfaceForwarder {
      internal PaintSurfaceForwarder(FormulaInputV View) {
        this.View = View;
      }
    }
  }
}
