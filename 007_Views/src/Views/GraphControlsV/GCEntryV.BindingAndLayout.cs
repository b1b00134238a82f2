/*
 * Wires the numeric edit box e to its GCEntryVM and lists the views of the row. Typed text goes to
 * vm.Update. The model's CV value and IsValid flag come back as the box's text and its black or
 * red colour. On leaving the box, its text is reset to the model value.
 */
using System.Collections.Generic;
using ViewModel.GraphControls;
using Xamarin.Forms;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Views.FormulaInput;

namespace Views.GraphControlsV {
  #region Main
  public partial class GCEntryV : ContentView {

    #region Edit Boxes
    #region Number
    private void setVFromEntryToFocused(GCEntryVM vm) {
      e.TextChanged += (s, e) => vm.Update(e.NewTextValue);
      e.Focused += (_, __) => FormulaInputV.SetSelected.Invoke(FSharpValueOption<FormulaInputV>.ValueNone);
      e.Unfocused += (_, __) => {
        var s = vm.CV.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        if (s != e.Text) { e.Text = s; }
      };
      // Model values are written with the invariant culture, so the box shows a point as the
      // decimal separator on any device locale.
      ObservableModule.Add(FuncConvert.FromAction<double>(cv => e.Text = cv.ToString(System.Globalization.CultureInfo.InvariantCulture)), vm.CV);
      ObservableModule.Add(FuncConvert.FromAction<bool>(v => e.TextColor = v ? Color.Black : Color.Red), vm.IsValid);
    }
    #endregion Number
    #endregion Edit Boxes

    /// <summary>
    /// Yields the optional label, then the box, then a units view when ed.Units is set; this is the
    /// row's left-to-right order.
    /// </summary>
    private IEnumerable<View> formatInit(FSharpOption<MathViewSized> mvo) {
      if (mvo is FSharpOption<MathViewSized> mvs)
        yield return mvs.Value;

      yield return this.e;

      if (ed.Units is FSharpOption<EduTypes.Units> u)
        yield return new MathViewSized(u.Value.TeX);
    }
  }
  #endregion Main
}
