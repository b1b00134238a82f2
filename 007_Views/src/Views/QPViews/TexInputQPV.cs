/*
 * Shows a single formula input as one layout and turns its LaTeX into an answer through the panel
 * model's parser.
 */
using System;

using Microsoft.FSharp.Core;

using Gjallarhorn;

using Xamarin.Forms;

using Views.FormulaInput;
using Views.BasicViewsAndStyling;

using ViewModel.Question;

namespace Views.QPViews {
using TeX;
using FSUtils;
using Questions;

/// View for a free-text input with a TeX input keyboard present.
[System.Serializable]
internal partial class TexInputQPV : global::Xamarin.Forms.StackLayout, System.IDisposable, ITeXInput {
  internal SimplifyingInputVM PanelModel;
  internal SimpleCD Disposables;
  internal FormulaInputV Input;
  FSharpResult<QPAns,QPAnsError> ITeXInput.GetAns() {
    return getAns();
  }
  /// <summary>
  /// The layout itself is the view, so it is placed directly.
  /// </summary>
  Xamarin.Forms.View ITeXInput.View{ get {
    return this;
  }
}
  void System.IDisposable.Dispose() { this.Disposables.Dispose(); }
  /// <summary>
  /// Both the interface method and direct callers come through here, so parsing happens in one
  /// place.
  /// </summary>
  internal FSharpResult<QPAns,QPAnsError> getAns() {
    return this.PanelModel.Parse(this.Input.GetLaTeX());
  }
}
}
