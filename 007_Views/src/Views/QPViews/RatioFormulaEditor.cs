using System;

using Microsoft.FSharp.Core;

using Gjallarhorn;

using Xamarin.Forms;

using TeX;
using Views.FormulaInput;
using Views.BasicViewsAndStyling;
using ViewModel.Question;

namespace Views.QPViews {
using FSUtils;
using Questions;
using Formulas;

[System.Serializable]
internal partial class RatioFormulaEditor : global::Xamarin.Forms.StackLayout, System.IDisposable {
  internal SimpleCD Disposables;
  internal ManagedFormulaInputKeypad Keypad;
  internal FormulaInputV FirstInput;
  internal FormulaInputV SecondInput;
  void System.IDisposable.Dispose() { this.Disposables.Dispose(); }

  /// <summary>
  /// The input starts empty when there is no previous answer; otherwise the previous answer is
  /// shown as LaTeX. Each input is added to Disposables so it is disposed with the editor. Both
  /// sizes scale with DevicePlatform.scaleFactor.
  /// </summary>
  internal FormulaInputV getFiv(FSharpOption<global::Formulas.Formula> prevAns) {
    var latexPrevAns = prevAns != null ? (TeX.Display.formulaDefault.Invoke(prevAns.Value)) : ("");
    var fiv = FormulaInputV.CreateDisallowingEquals(65.0 * DevicePlatform.scaleFactor,latexPrevAns, this.Keypad, null, null);
    fiv.WidthRequest = 120.0 * DevicePlatform.scaleFactor;
    var fiv_res = fiv;
    this.Disposables.Add(fiv_res);
    return fiv_res;
  }
}
}
