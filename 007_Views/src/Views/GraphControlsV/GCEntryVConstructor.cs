using System.Collections.Generic;
using Microsoft.FSharp.Core;
using ViewModel.GraphControls;
using Xamarin.Forms;

namespace Views.GraphControlsV
{
  public partial class GCEntryV
  {
    /// <summary>
    /// A number box for a variable of the graph, in a row after the variable's name (left out when
    /// inTable) and before its units. Typing updates the view model; the box follows its value.
    /// </summary>
    public GCEntryV(GCEntryVM vm, bool inTable)
    {
      this.ed = vm.EntryData;
      this.e = new BasicViewsAndStyling.Entries.MediumLarge { WidthRequest = 90.0 * DevicePlatform.scaleFactor, Keyboard = Keyboard.Numeric };
      this.e.Text = vm.CV.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
      this.setVFromEntryToFocused(vm);
      FSharpOption<MathViewSized> label = !inTable && vm.ShowVarTex != null ? FSharpOption<MathViewSized>.Some(new MathViewSized(vm.ShowVarTex.Value)) : null;
      var row = new StackLayout { Orientation = StackOrientation.Horizontal };
      foreach (View v in this.formatInit(label)) row.Children.Add(v);
      this.view = row;
      this.Content = row;
    }
  }
}
