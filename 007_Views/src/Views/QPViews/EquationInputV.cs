/*
 * Two formula inputs form the left and right sides of an equation. GetAns parses them together
 * into one equation answer, and FromPrevAns fills both sides from an earlier answer.
 */
using System;

using Microsoft.FSharp.Core;

using Xamarin.Forms;

using TeX;
using Views.FormulaInput;
using ViewModel.Question;

namespace Views.QPViews {
using FSUtils;
using Questions;
using Formulas;

[System.Serializable]
internal partial class EquationInputV : global::Xamarin.Forms.StackLayout, System.IDisposable {
  internal ParsingContext settings;
  internal SimpleCD Disposables;
  internal FormulaInputV RightInput;
  internal FormulaInputV LeftInput;
  internal FSharpResult<QPAns,QPAnsError> GetAns() {
    // Errors from the view model pass through unchanged; a success is wrapped as an Equation
    // answer.
    var er = EquationInputVM.getEqAns(this.LeftInput.GetLaTeX(), this.RightInput.GetLaTeX(), this.settings);
    return er.IsError ? (FSharpResult<QPAns, QPAnsError>.NewError(er.ErrorValue)) : (FSharpResult<QPAns, QPAnsError>.NewOk(QPAns.NewEquation(er.ResultValue)));
  }
  /// <summary>
  /// Only an earlier Equation answer is shown again, with each side rendered to LaTeX; no answer,
  /// or any other kind of answer, starts both sides empty.
  /// </summary>
  internal static EquationInputV FromPrevAns(FSharpOption<QPAns> prevAns,bool showSeparator,ParsingContext settings) {
    var tuple = prevAns != null ? (prevAns.Value is QPAns.Equation eqLaTeX ? (new Tuple<string,string>(TeX.Display.formulaDefault.Invoke(eqLaTeX.Item.LHS),TeX.Display.formulaDefault.Invoke(eqLaTeX.Item.RHS))) : (new Tuple<string,string>("",""))) : (new Tuple<string,string>("",""));
    var rLaTeX = tuple.Item2;
    var lLaTeX = tuple.Item1;
    return new EquationInputV(lLaTeX,rLaTeX,showSeparator,settings);
  }
  void System.IDisposable.Dispose() { this.Disposables.Dispose(); }
}
}
