using EduTypes;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Table
{
    public partial class Table
    {
        /// <summary>
        /// A table of the given cells. Without a width the table is 1 wide, without a style it has
        /// a top header, and without column widths the width is shared equally between the columns.
        /// </summary>
        public Table(TableTerm[,] contents, FSharpOption<double> width, FSharpOption<TableStyle> style,
            FSharpOption<FSharpList<double>> columnWidths, FSharpOption<FormulaTerm> caption, FSharpOption<TableMargin> margin)
        {
            this.contents = contents;
            this.nRows = contents.GetLength(0);
            this.nCols = contents.GetLength(1);
            this.totalWidth = width == null ? 1.0 : width.Value;
            this.tableStyle = style == null ? TableStyle.Default(true, false, null) : style.Value;
            if (columnWidths == null)
            {
                var ws = FSharpList<double>.Empty;
                for (int i = 0; i < nCols; i++)
                    ws = FSharpList<double>.Cons(totalWidth / nCols, ws);
                this.columnWidths = ws;
            }
            else
            {
                this.columnWidths = columnWidths.Value;
            }
            this.caption = caption;
            this.margin = margin;
        }
    }
}
