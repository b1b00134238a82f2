/*
 * Tracks which one of several bullet points is chosen, as an optional index. It keeps the bordered
 * texts, radio buttons and any per-item formula inputs in step with that index. select restyles
 * the affected rows and updates the views, and Data reports the index together with the text
 * looked up for it.
 */
using System;
using System.Linq;

using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

using Gjallarhorn;

using Xamarin.Forms;

using Views.FormulaInput;
using Views.BasicViewsAndStyling;

namespace Views.QPViews {
using TeX;
using FSUtils;
using Questions;

/// A lists of "multiple-choice" bulletpoints. Exactly one can be selected at once.
[System.Serializable]
internal partial class MultipleChoiceListV : global::Xamarin.Forms.Grid, System.IDisposable {
  internal SimpleCD Disposables;
  internal global::Microsoft.FSharp.Collections.FSharpList<global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<global::Views.FormulaInput.ManagedFormulaInputKeypad,global::Views.FormulaInput.FormulaInputV,global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.FSharpOption<int>,global::Microsoft.FSharp.Core.Unit>,global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Core.Unit,string>>>> viewsAndSels;
  internal global::Microsoft.FSharp.Core.FSharpOption<int> selectedIndex;
  internal global::Microsoft.FSharp.Collections.FSharpList<global::Views.BasicViewsAndStyling.RadioButtonV> radioBs;
  internal global::Microsoft.FSharp.Collections.FSharpList<BorderedTexView> BorderedTexts;
  internal global::System.Tuple<FSharpOption<int>,FSharpOption<string>> Data {
    get {
      // Bind yields none when nothing is selected, so both parts of the tuple are empty then.
      var fmtd = OptionModule.Bind<int,string>(new global::QuestionViews.QuestionViewBuilders.ViewsAndSelsLookup(this), this.selectedIndex);
      return new global::System.Tuple<global::Microsoft.FSharp.Core.FSharpOption<int>,global::Microsoft.FSharp.Core.FSharpOption<string>>(this.selectedIndex, fmtd);
    }
}
  void System.IDisposable.Dispose() { this.Disposables.Dispose(); }
  internal void select(FSharpOption<int> newInd) {
  // Only the old and new indices are restyled. Moving from 1 to 3 visits [1; 3]: row 1 turns light
  // gray and unselected, and row 3 turns colored and selected. Choosing the same index visits it
  // twice and leaves it selected, while a new index of none only clears the old row.
  foreach (var ind in ListModule.Append<int>(OptionModule.ToList<int>(this.selectedIndex), OptionModule.ToList<int>(newInd))) {
    var isSelected = newInd != null && newInd.Value == ind;
    var stv = this.BorderedTexts[ind];
    stv.BackgroundColor = isSelected ? Xamarin.Forms.Color.FromRgb(150, 45, 62) : Xamarin.Forms.Color.LightGray;
    radioBs[ind].Selected = isSelected;
  }
  OptionModule.Iterate<int>(new global::QuestionViews.QuestionViewBuilders.SetSelectedByIndex(this), newInd);
  foreach (var group in this.viewsAndSels) {
    global::QuestionViews.QuestionViewBuilders.ApplyNewIndexToViews(newInd, group);
  }
  // Stored last, because the loop above must see the previous index in order to clear it.
  this.selectedIndex = newInd;
}
}
}
