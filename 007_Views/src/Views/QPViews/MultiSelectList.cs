/*
 * Keeps one mutable flag per bullet point, any number of which may be on. Callers can read all
 * flags as a bool array, set them from one, or flip a single flag.
 */
using System;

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

/// A lists of "multi-selection" bulletpoints. Any number of these can be selected.
[System.Serializable]
internal partial class MultiSelectList : global::Xamarin.Forms.Grid, System.IDisposable {
  internal SimpleCD Disposables;
  internal global::Gjallarhorn.IMutatable<bool>[] Selections;
  /// <summary>
  /// Returns a new snapshot array, one entry per selection; changing it later does not change the
  /// selections.
  /// </summary>
  internal bool[] SelectedIndices {
    get {
      var array = this.Selections;
      if (array == null) { throw new global::System.ArgumentNullException("array"); }
      var array_1 = new bool[array.Length];
      for (var i = 0; i < array_1.Length; i++) {
        array_1[i] = array[i].Value;
      }
      return array_1;
    }
    set {
      ArrayModule.IterateIndexed<bool>(new global::QuestionViews.QuestionViewBuilders.SetMultiSelectValue(this), value);
    }
  }
  void System.IDisposable.Dispose() { this.Disposables.Dispose(); }
  /// <summary>
  /// An index outside Selections throws IndexOutOfRangeException.
  /// </summary>
  internal void toggle(int i) {
    var b = this.Selections[i];
    b.Value = !b.Value;
  }
}
}
