/*
 * Builds keypad panels as grids of calculator buttons, where each button is tied to this keypad
 * through getButton.
 */
using Xamarin.Forms;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

using CSharpMath.Editor;

#nullable disable

namespace Views.FormulaInput
{
    /// <summary>
    /// Instance of a keypad in the UI.
    /// </summary>
    internal class FormulaInputKeypad
    {
        internal FSharpFunc<FSharpList<MathKeyboardInput>, Unit> inject;
        internal ContentView contentView;

        internal CalcButton getButton(ViewModel.FormulaInput.KD d) => new CalcButton(d, new QuestionViews.FormulaInputState.InjectKeypadInjections(this, d));

        internal Grid getPanel(FSharpOption<ViewModel.FormulaInput.KD>[,] dArr)
        {
            var grid = new Grid() { ColumnSpacing = 1, RowSpacing = 1 };
            // Columns follow the array's first dimension, each 50 units wide scaled by the
            // platform factor; rows follow the second dimension and share the height equally, so a
            // 4 by 3 array gives four fixed columns and three equal rows.
            XamarinHelpers.SetColumnDefinitions(grid, ArrayModule.Create(dArr.GetLength(0), new GridLength(DevicePlatform.scaleFactor * 50)));
            XamarinHelpers.SetRowDefinitions(grid, ArrayModule.Create(dArr.GetLength(1), GridLength.Star));

            // Each cell is visited with its indices and handed to AddKeyButtonIfPresent along with
            // this keypad and the target grid.
            Array2DModule.IterateIndexed<FSharpOption<ViewModel.FormulaInput.KD>>(
                new QuestionViews.FormulaInputState.AddKeyButtonIfPresent(this, grid), dArr);
            return grid;
        }
    }
}
