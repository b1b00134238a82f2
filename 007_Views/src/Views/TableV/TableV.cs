/*
 * Keeps a table's cell grid, optional header styles and subscriptions together, chooses each
 * cell's style by its position, and scales all cells at once; disposing it disposes the
 * subscriptions.
 */
using System;
using FSUtils;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Table;
namespace Views.TableV
{
    [Serializable]
    public partial class TableV : IDisposable
    {
        internal Table.Table table;
        internal SimpleCD Subscriptions;
        internal Xamarin.Forms.Grid Layout;
        internal FSharpOption<TableCellStyle> topHeaderStyle;
        internal FSharpOption<TableCellStyle> leftHeaderStyle;
        internal Cell[,] cells;
        void IDisposable.Dispose()
        {
            Subscriptions.Dispose();
        }
        internal TableCellStyle getStyle(int row, int col)
        {
            var topHeaderStyle = this.topHeaderStyle;
            var leftHeaderStyle = this.leftHeaderStyle;
            // An F# None option is null, so a set top header style wins over the left one at row
            // 0, column 0.
            if (topHeaderStyle != null && row == 0)
            {
                return topHeaderStyle.Value;
            }
            if (leftHeaderStyle != null && col == 0)
            {
                return leftHeaderStyle.Value;
            }
            // Body cells use the table's main styling, which is looked up by row only.
            return table.Style.MainStyling.GetStyle(row);
        }
        internal void scaleTo(double scale)
        {
            // Passes each cell to one CellScaler built with scale.
            Array2DModule.Iterate(new QuestionViews.FunctionHelpers.CellScaler(scale), cells);
        }
    }
}
