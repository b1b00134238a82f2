/*
 * Builds editable matrix input. EditableMatrixView picks its cell kind from CellType. Float gives
 * numeric entries. Formula gives formula inputs that all share one keypad, shown under the matrix.
 * Initial values are turned into text by converters and then into cells by a factory. Every cell
 * is reached through IMatrixCell, so reading its value and disposing it work the same way for both
 * kinds.
 */
using System;
using Xamarin.Forms;
using Views.BasicViewsAndStyling;
using EduTypes;
using Views.FormulaInput;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;

namespace Views.QPViews
{
    static partial class MatrixView
    {
        internal partial class MatrixEntryCell
        {
            /// <summary>A number entry holding v; focusing it deselects the formula inputs.</summary>
            internal MatrixEntryCell(string v)
            {
                this.entry = new Entries.MediumLarge { Text = v, WidthRequest = 80.0 * DevicePlatform.scaleFactor, Keyboard = Keyboard.Numeric };
                // The event is built from add and remove adapters over this entry's focus event.
                // FocusSelectionReset then runs on every focus change of this cell.
                CommonExtensions.AddToObservable<FocusEventArgs>(
                    RuntimeHelpers.CreateEvent<EventHandler<FocusEventArgs>, FocusEventArgs>(
                        new FocusAddAdapter(this.entry), new FocusRemoveAdapter(this.entry), FocusHandlerFactory.Instance),
                    FocusSelectionReset.Instance);
            }
        }

        internal partial class MatrixFormulaCell
        {
            /// <summary>A formula input holding v, typed into with the matrix's keypad.</summary>
            internal MatrixFormulaCell(string v, ManagedFormulaInputKeypad keypad)
            {
                // The input is 70 units wide, with a second scaled size of 90. An equals sign
                // cannot be typed into it.
                this.FormulaInput = FormulaInputV.CreateDisallowingEquals(70.0 * DevicePlatform.scaleFactor, v, keypad, FSharpOption<double>.Some(90.0 * DevicePlatform.scaleFactor), null);
            }

            /// <summary>
            /// A formula cell's value is read back as LaTeX, not as plain text.
            /// </summary>
            string IMatrixCell.GetValue() => this.FormulaInput.GetLaTeX();
            View IMatrixCell.View => this.FormulaInput;
            /// <summary>
            /// Disposing the cell disposes its formula input.
            /// </summary>
            void IDisposable.Dispose() => ((IDisposable)this.FormulaInput).Dispose();
        }

        internal partial class EditableMatrixView
        {
            /// <summary>
            /// A rows × columns matrix of number entries (Float) or formula inputs (Formula) between
            /// brackets, filled from the initial matrix when there is one, with the units after it.
            /// </summary>
            internal EditableMatrixView(CellType ct, int rows, int columns, FSharpOption<Units> units, TeX.ParsingContext settings)
            {
                this.settings = settings;
                this.CellDisposables = new FSUtils.SimpleCD();
                string[,] init;
                ManagedFormulaInputKeypad keypad = null;
                // _init is an F# option, where null stands for None, so no conversion is done.
                if (ct is CellType.Float fl)
                    init = fl._init != null ? Array2DModule.Map(FloatTexConverter.Instance, fl._init.Value) : null;
                else
                {
                    var fa = (CellType.Formula)ct;
                    init = fa._init != null ? Array2DModule.Map(FormulaTexConverter.Instance, fa._init.Value) : null;
                    // One keypad is created for all formula cells. Adding it to CellDisposables
                    // ties its lifetime to the cells.
                    keypad = ManagedFormulaInputKeypad.Create(settings);
                    this.CellDisposables.Add(keypad);
                }
                // A missing initial matrix, or one of the wrong shape, is replaced with blanks.
                // For example, a 2×3 initial value for a 3×3 request gives nine empty cells.
                if (init == null || init.GetLength(0) != rows || init.GetLength(1) != columns)
                    init = Array2DModule.Create(rows, columns, "");
                // keypad is non-null exactly when the type is Formula, so it decides which factory
                // is used.
                FSharpFunc<string, IMatrixCell> cellFactory = keypad == null
                    ? EntryCellFactory.Instance
                    : new FormulaCellFactory { @this = this, FormulaKeypad = keypad };
                this.cells = Array2DModule.Map(cellFactory, init);
                var row = new StackLayout { Orientation = StackOrientation.Horizontal };
                row.Children.Add(createEditableView(this.cells, ct));
                if (units != null) row.Children.Add(new UnitsV(units.Value) { VerticalOptions = LayoutOptions.Center });
                var stack = new StackLayout();
                // The matrix scrolls sideways, so a wide matrix does not overflow the screen.
                stack.Children.Add(new ScrollView { Orientation = ScrollOrientation.Horizontal, Content = row });
                // The keypad, when there is one, is placed below the scrolling matrix.
                if (keypad != null) stack.Children.Add(keypad.contentHost);
                this.Content = stack;
            }
        }
    }
}
