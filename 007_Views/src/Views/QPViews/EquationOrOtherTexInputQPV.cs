/*
 * Collects an answer that can be typed either as an equation or as an ordinary formula. GetAns
 * hands the view model the current mode, the inputs' LaTeX and the question's variable rules. View
 * shows the keypad host above the supplementary grid.
 */
using System;

using Microsoft.FSharp.Collections;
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

/// A free-text input that supports both equation input and typical formula input.
[System.Serializable]
internal partial class EquationOrOtherTexInputQPV : System.IDisposable, ITeXInput {
  internal SimplifyingInputVM PanelModel;
  internal FSharpSet<char> varsInAnswer;
  internal ParsingContext settings;
  internal NamedVarCond NamedVariableCondition;
  internal global::Mathematics.SymbolicAlgebra.Substitution.Substitutions context;
  internal FSharpOption<char> alreadyUsedFreeVar;
  internal Grid SupplementGrid;
  internal SimpleCD Disposables;
  internal IMutatable<bool> eqMode;
  internal ManagedFormulaInputKeypad Keypad;
  internal FormulaInputV lOrMainFiv;
  internal Lazy<FormulaInputV> SecondaryInput;
  FSharpResult<QPAns,QPAnsError> ITeXInput.GetAns() {
    // The secondary input is read only if it has already been created; otherwise an empty string
    // is passed, so asking for the answer never builds that input.
    return EquationOrOtherTexInputVM.getAns(this.eqMode.Value,this.varsInAnswer,this.alreadyUsedFreeVar,this.NamedVariableCondition,this.context,this.PanelModel,this.lOrMainFiv.GetLaTeX(),this.SecondaryInput.IsValueCreated ? (this.SecondaryInput.Value.GetLaTeX()) : (""),this.settings);
  }
  View ITeXInput.View{ get {
    // Each access builds a new StackLayout around the same two children.
    return new Xamarin.Forms.StackLayout {
      Children = { this.Keypad.contentHost, this.SupplementGrid }
    };
}
}
  void System.IDisposable.Dispose() { this.Disposables.Dispose(); }
}
}
