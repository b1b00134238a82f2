using System;
using Microsoft.FSharp.Core;
using Xamarin.Forms;

namespace Views.FormulaInput
{
  /// <summary>A key of the formula keypad: its label in the key's font and size; a press runs onPress.</summary>
  [Serializable]
  internal class CalcButton : Button
  {
    internal ViewModel.FormulaInput.KD keyData;

    internal CalcButton(ViewModel.FormulaInput.KD d, FSharpFunc<Unit, Unit> onPress)
    {
      this.keyData = d;
      this.Text = d.DisplayString;
      this.FontSize = d.Size * DevicePlatform.scaleFactor;
      this.Padding = new Thickness(0.0);
      this.CornerRadius = (int)(3.0 * DevicePlatform.scaleFactor);
      this.BackgroundColor = BasicViewsAndStyling.Palette.Stripe;
      this.TextColor = Color.Black;
      XamarinHelpers.AddButtonClick(this, onPress);
    }
  }
}
