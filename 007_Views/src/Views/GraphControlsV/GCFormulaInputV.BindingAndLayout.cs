/*
 * Creates the formula input for GCFormulaInputV and keeps its set and cancel buttons in step with
 * the typed TeX. Every texChanged event of fc is copied into a local mutable. Any change to that
 * mutable or to implementedTex re-runs one check that compares the two texts. The layout lists an
 * optional label, the formula input and both buttons.
 */
using System;
using System.Collections.Generic;
using Views.FormulaInput;
using Gjallarhorn;
using Xamarin.Forms;
using Views.BasicViewsAndStyling;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;

namespace Views.GraphControlsV {

  #region GCFormulaInputV
  public partial class GCFormulaInputV : ContentView {

    private void bindModel() {
      //Create the Formula Input
      fc = FormulaInputV.Create(40.0 * DevicePlatform.scaleFactor, "", keypad, null, FSharpOption<bool>.Some(true));
      // initFCUpdate subscribes to fc's events, so it must run after fc is created.
      initFCUpdate();
    }

    private void initFCUpdate() {
      IMutatable<String> currentEntryTex = new Gjallarhorn.Internal.Mutable<String>("");
      this.implementedTex = new Gjallarhorn.Internal.Mutable<String>("");

      CommonExtensions.AddToObservable<String>(fc.texChanged, FuncConvert.FromAction<String>(arg00 => currentEntryTex.Value = arg00));

      // Cancel is enabled whenever the edited text differs from the implemented one; Set also
      // needs fc's current LaTeX to parse. For example, equal strings disable both buttons
      // whatever the parse result.
      Action<Tuple<string, string>> updateCB = tupledArg => {
        var imped = tupledArg.Item1;
        var edit = tupledArg.Item2;
        var b = TeX.Parse.parseFormula(TeX.ParsingContext.Default, fc.GetLaTeX()).IsOk;
        cancelB.IsEnabled = !string.Equals(edit, imped);
        setB.IsEnabled = !string.Equals(edit, imped) && b;
      };

      ObservableModule.Add(FuncConvert.FromAction<String>(_ =>
        updateCB(new Tuple<string, string>(implementedTex.Value, currentEntryTex.Value))), currentEntryTex);
      ObservableModule.Add(FuncConvert.FromAction<String>(_ =>
        updateCB(new Tuple<string, string>(implementedTex.Value, currentEntryTex.Value))), implementedTex);

      // Both buttons start disabled, because both texts start empty and no callback has run yet.
      this.cancelB.IsEnabled = false;
      this.setB.IsEnabled = false;
    }
  }
  #endregion

  #region GCFormulaInputV
  public partial class GCFormulaInputV : ContentView {

    // Non-Reactive Elements (Buttons)
    public SizedButton.Red setB;
    public SizedButton.Lime cancelB;

    public FormulaInputV fc;

    private IEnumerable<View> refInit(FSharpOption<MathViewSized> mvo) {
      if (mvo is FSharpOption<MathViewSized> mvs) {
        yield return mvs.Value;
      }

      yield return fc;
      yield return setB;
      yield return cancelB;
    }
  }
  #endregion
}
