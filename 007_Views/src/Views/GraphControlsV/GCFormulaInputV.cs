/*
 * Lets the user enter a formula for one variable and applies it only if it parses and uses
 * permitted variables. getF reads LaTeX from fc, parses it, and on success stores the formula in
 * the mutable variable holder. On success it also records the accepted TeX. On failure it shows an
 * error in the message label instead. The IGCView members expose the root layout, the input's
 * appearance, and one switch that enables or disables setB, fc and cancelB together.
 */
using System;
using System.Linq;
using FSUtils;
using GraphTypes;
using Xamarin.Forms;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;
using Views;
using Views.BasicViewsAndStyling;
using Views.FormulaInput;
using static Views.XamarinHelpers;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using ViewModel;
using Gjallarhorn;
using Formulas;
using TeX;

namespace Views.GraphControlsV
{
  /// <summary>
  /// This allows for the input of a formula.
  /// </summary>
  public partial class GCFormulaInputV : IGCView, IDisposable
  {
    internal ViewModel.MutableVarHolder.MutableVarHolder mutableVarHolder;
    internal GCFormulaInput formulaInput;
    internal SimpleCD disposables;
    internal FSharpSet<char> varsAllowed;
    internal IMutatable<string> implementedTex;
    internal MsgLabel messageLabel;

    internal StackLayout rootLayout;

    /// <summary>
    /// Releases every subscription collected in disposables.
    /// </summary>
    void IDisposable.Dispose() { disposables.Dispose(); }

    GAppear IGCView.Appear => formulaInput.Appear;
    bool IGCView.IsEnabled { set { setB.IsEnabled = value; fc.IsEnabled = value; cancelB.IsEnabled = value; } }
    View IGCView.View => rootLayout;

    internal void getF()
    {
      string fTex = fc.GetLaTeX();
      // Parses with the default parsing context. The result is either a formula or a parse
      // failure.
      FSharpResult<Formulas.Formula, TeX.Parse.FParseFail> res = TeX.Parse.parseFormula(TeX.ParsingContext.Default, fTex);
      if (res.IsError)
      {
        // On a parse failure, a fixed message is shown, and neither the holder nor implementedTex
        // changes.
        messageLabel.Show(FSharpResult<string, string>.NewError("Formula not well formed"), null);
        return;
      }
      var f = res.ResultValue;
      // For example, with allowed {x, y} and a formula using x and z, the subset test fails. The
      // set difference {z} then produces "You should not use the variables: z".
      if (SetModule.IsSubset(f.Variables, varsAllowed))
      {
        mutableVarHolder.SetFormula(formulaInput.Variable, f);
        // implementedTex only changes after the formula is accepted, so it always reflects the
        // last TeX that was applied.
        implementedTex.Value = fTex;
        // Hides and clears any earlier error once a formula is accepted.
        messageLabel.IsVisible = false;
        messageLabel.Text = "";
      }
      else
      {
        var s = $"You should not use the variables: " + Microsoft.FSharp.Core.StringModule.Concat(", ", from c in f.Variables - varsAllowed select c.ToString());
        messageLabel.Show(FSharpResult<string, string>.NewError(s), null);
      }
    }
  }
}
