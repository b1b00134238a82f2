/*
 * Builds editable matrix answers from cells that are either plain text entries or formula inputs.
 * CellType separates Float and Formula matrices, each carrying an optional 2D array, and supplies
 * their comparison, hashing, equality and layout row height. EditableMatrixView lays cells out in
 * a Grid between two bracket canvases, records disposable parts in CellDisposables and reads every
 * cell back as a string through getCellValues. The remaining sealed classes are function objects
 * handed to F# array and list helpers or to event wiring: cell factories, TeX converters, focus
 * handler adapters, a cell reader and a grid placer.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Views.BasicViewsAndStyling;
using EduTypes;
using Views.FormulaInput;
using Formulas;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Views
{
    namespace QPViews
    {
        static partial class MatrixView
        {
            /// <summary>
            /// Common shape of a matrix cell: GetValue supplies the string that getCellValues
            /// collects, and View is the element that CellGridPlacer puts into the grid.
            /// </summary>
            internal interface IMatrixCell
            {
                string GetValue();
                View View { get; }
            }
            [Serializable]
            internal partial class MatrixFormulaCell : IMatrixCell, IDisposable
            {
                /// <summary>
                /// Formula input control that this cell wraps.
                /// </summary>
                internal FormulaInputV FormulaInput;
            }
            [Serializable]
            internal partial class MatrixEntryCell : IMatrixCell 
            {
                /// <summary>
                /// Text entry behind this cell; its text, read through XamarinHelpers.GetEntryText,
                /// is the cell's value, and the entry itself is the view placed in the grid.
                /// </summary>
                internal Views.BasicViewsAndStyling.Entries.MediumLarge entry;
                string IMatrixCell.GetValue() => XamarinHelpers.GetEntryText(entry);
                View IMatrixCell.View => entry;
            }
            /// <summary>
            /// This class represents the possible types of matrix that can occur in existing question papers
            /// </summary>
            [Serializable]
            internal abstract class CellType : IEquatable<CellType>, System.Collections.IStructuralEquatable, IComparable<CellType>, IComparable, System.Collections.IStructuralComparable
            {
                /// <summary>
                /// Printing goes through structured formatting, so the output shows the
                /// case and its option payload.
                /// </summary>
                public override string ToString() => FSUtils.ToStr.anyToString(this);

                /// <summary>
                /// Case number, 1 for Float and 0 for Formula; comparisons order every Formula
                /// before every Float, and equality checks reject mismatched cases before any cast.
                /// </summary>
                private int Tag => this is Float ? 1 : 0;

                /// <summary>
                /// Uses the F# generic comparer, so the option payloads are compared structurally
                /// rather than by reference.
                /// </summary>
                public int CompareTo(CellType obj) => CompareTo(obj, LanguagePrimitives.GenericComparer);

                /// <summary>
                /// A null argument casts to null and then compares as 1, so null sorts below any
                /// CellType.
                /// </summary>
                public int CompareTo(object obj) => CompareTo((CellType)obj);

                /// <summary>
                /// Works in three steps: a null other gives 1; different cases give the tag
                /// difference, so Formula against Float is 0 - 1 = -1; matching cases compare their
                /// option payloads with the given comparer.
                /// </summary>
                public int CompareTo(object obj, System.Collections.IComparer comp)
                {
                    var other = (CellType)obj;
                    if (other == null)
                        return 1;
                    int tag = Tag;
                    int otherTag = other.Tag;
                    if (tag != otherTag)
                        return tag - otherTag;
                    // Tags are equal at this point, so both operands are the same subclass and the
                    // casts succeed.
                    if (this is Formula)
                        return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, ((Formula)this)._init, ((Formula)other)._init);
                    return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, ((Float)this)._init, ((Float)other)._init);
                }

                /// <summary>
                /// Hashes the payload with the given comparer and mixes in the case tag, so a
                /// Formula and a Float with equal-hashing payloads still differ.
                /// </summary>
                public int GetHashCode(System.Collections.IEqualityComparer comp)
                {
                    int tag = Tag;
                    int hash = this is Formula
                        ? LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, ((Formula)this)._init)
                        : LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, ((Float)this)._init);
                    // For Float, tag 1 adds (1 << 6) + (1 >> 2) = 64 to the payload hash; for
                    // Formula, tag 0 adds nothing beyond the constant.
                    return -1640531527 + (hash + ((tag << 6) + (tag >> 2)));
                }

                /// <summary>
                /// Sealed so that every instance hashes through the F# generic equality comparer,
                /// consistent with the structural Equals below.
                /// </summary>
                public override sealed int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

                /// <summary>
                /// Returns false for null, for a non-CellType object and for a different case;
                /// otherwise compares the payloads with the given comparer.
                /// </summary>
                public bool Equals(object obj, System.Collections.IEqualityComparer comp)
                {
                    var other = obj as CellType;
                    if (other == null || Tag != other.Tag)
                        return false;
                    if (this is Formula)
                        return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, ((Formula)this)._init, ((Formula)other)._init);
                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, ((Float)this)._init, ((Float)other)._init);
                }

                /// <summary>
                /// Float rows are 50 * scaleFactor high and Formula rows are 70 * scaleFactor high. This height also
                /// drives the bracket width in createEditableView.
                /// </summary>
                internal double RowHeight {get=> this is Float ? DevicePlatform.scaleFactor*50 : 70.0*DevicePlatform.scaleFactor;}
                /// <summary>
                /// Formula matrix case; its payload is an optional 2D array of formulas.
                /// </summary>
                [Serializable]
                internal class Formula : CellType
                {
                    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
                    internal readonly FSharpOption<Formulas.Formula[,]> _init;
                    internal Formula(FSharpOption<Formulas.Formula[,]> _init) { this._init = _init; }
                }

                /// <summary>
                /// Float matrix case; its payload is an optional 2D array of FloatProperties.
                /// </summary>
                [Serializable]
                internal class Float : CellType
                {
                    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
                    internal readonly FSharpOption<FloatProperties[,]> _init;
                    internal Float(FSharpOption<FloatProperties[,]> _init) { this._init = _init; }
                }

                /// <summary>
                /// Creates the Formula case as a CellType.
                /// </summary>
                internal static CellType NewFormula(FSharpOption<Formulas.Formula[,]> _init) { return new Formula(_init); }

                /// <summary>
                /// Creates the Float case as a CellType.
                /// </summary>
                internal static CellType NewFloat(FSharpOption<FloatProperties[,]> _init) { return new Float(_init); }

                /// <summary>
                /// Structural equality: the same case and equal payloads, compared with F# ER
                /// equality.
                /// </summary>
                public bool Equals(CellType obj)
                {
                    if (obj == null || Tag != obj.Tag)
                        return false;
                    if (this is Formula)
                    {
                        Formula l = this as Formula;
                        var r = obj as Formula;
                        return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(l._init, r._init);
                    }
                    Float l_ = this as Float;
                    var r_ = obj as Float;
                    return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(l_._init, r_._init);
                }

                /// <summary>
                /// Any object that is not a CellType, null included, gives false; otherwise defers
                /// to Equals(CellType).
                /// </summary>
                public override sealed bool Equals(object obj)
                {
                    var other = obj as CellType;
                    if (other != null)
                    {
                        return Equals(other);
                    }
                    return false;
                }
            }

            [Serializable]
            internal partial class EditableMatrixView : ContentView, IDisposable
            {
                internal TeX.ParsingContext settings;

                /// <summary>
                /// Collects the bracket canvas holders from createEditableView and the formula
                /// cells from FormulaCellFactory, so one Dispose call on the view releases them
                /// together.
                /// </summary>
                internal FSUtils.SimpleCD CellDisposables;

                /// <summary>
                /// Matrix of cells read by getCellValues; the first dimension is the row and the
                /// second the column.
                /// </summary>
                internal IMatrixCell[,] cells;
                /// <summary>
                /// Disposal is delegated wholly to CellDisposables.
                /// </summary>
                void IDisposable.Dispose()
                {
                    CellDisposables.Dispose();
                }
                /// <summary>
                /// Maps every cell through CellValueReader, giving a string array with the same
                /// dimensions as cells.
                /// </summary>
                internal string[,] getCellValues() => Array2DModule.Map(CellValueReader.Instance, cells);

                /// <summary>
                /// Uses the cells argument, not the field. The grid gets one row per matrix row and
                /// cols + 2 columns, with a bracket column on each side; a 2x3 matrix gives 5
                /// columns, with brackets in columns 0 and 4 and cells in columns 1 to 3.
                /// </summary>
                internal Grid createEditableView(IMatrixCell[,] cells, CellType ct)
                {
                    int rows = cells.GetLength(0);
                    int cols = cells.GetLength(1);
                    // The bracket width grows with the matrix height. For 3 rows of Float cells it
                    // is 3 * (50 * scaleFactor) * 0.19 = 28.5 * scaleFactor. For 3 rows of Formula cells it is 3 * (70
                    // * scaleFactor) * 0.19 = 39.9 * scaleFactor.
                    var bracketWidth = new GridLength(rows * ct.RowHeight * 0.19);
                    var grid = new Grid();
                    // One Auto-height row for each matrix row, so row heights follow the cell
                    // content.
                    XamarinHelpers.SetRowDefinitions(grid, ArrayModule.Create(rows, GridLength.Auto));
                    // The column list is the bracket width, then cols Auto columns, then the
                    // bracket width again.
                    XamarinHelpers.SetColumnDefinitions(grid, Operators.op_Append(FSharpList<GridLength>.Cons(bracketWidth, FSUtils.List.create(cols, GridLength.Auto)), FSharpList<GridLength>.Cons(bracketWidth, FSharpList<GridLength>.Empty)));
                    // Each cell (i, j) goes to row i, column j + 1, which leaves column 0 free for
                    // the left bracket.
                    Array2DModule.IterateIndexed<IMatrixCell>(new CellGridPlacer(grid), cells);
                    var leftBracket = new SkiaCanvasHolder(Svg.Bracket.OpenBracket, null);
                    // Bracket holders are registered for disposal together with the view.
                    CellDisposables.Add(leftBracket);
                    View leftView = leftBracket.CanvasView;
                    var rightBracket = new SkiaCanvasHolder(Svg.Bracket.CloseBracket, null);
                    CellDisposables.Add(rightBracket);
                    View rightView = rightBracket.CanvasView;
                    // Both brackets start in row 0 and span every row, so they stretch over the
                    // full matrix height.
                    grid.Children.Add(leftView, 0, 0);
                    Grid.SetRowSpan(leftView, rows);
                    // Column cols + 1 is the last column, just after the final cell column.
                    grid.Children.Add(rightView, cols + 1, 0);
                    Grid.SetRowSpan(rightView, rows);
                    return grid;
                }
            }

            /// <summary>
            /// Turns an initial string into a new entry cell; it keeps no state, so the single
            /// Instance is shared.
            /// </summary>
            [Serializable]
            internal sealed class EntryCellFactory : FSharpFunc<string, IMatrixCell>
            {
                [System.Diagnostics.DebuggerNonUserCodeAttribute]
                internal EntryCellFactory()
                {
                }
                public override IMatrixCell Invoke(string v)
                {
                    return new MatrixView.MatrixEntryCell(v);
                }
                internal static readonly EntryCellFactory Instance = new EntryCellFactory();
            }
            /// <summary>
            /// Subscribes the handler it receives to the Focused event of eventTarget.
            /// </summary>
            [Serializable()]
            internal sealed class FocusAddAdapter : FSharpFunc<System.EventHandler<FocusEventArgs>, Microsoft.FSharp.Core.Unit>
            {
                [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
                public Views.BasicViewsAndStyling.Entries.MediumLarge eventTarget;
                [System.Diagnostics.DebuggerNonUserCodeAttribute()]
                internal FocusAddAdapter(Views.BasicViewsAndStyling.Entries.MediumLarge eventTarget)
                {
                    this.eventTarget = eventTarget;
                }

                public override Unit Invoke(System.EventHandler<FocusEventArgs> eventDelegate)
                {
                    eventTarget.Focused += eventDelegate;
                    // Null is how F# unit is represented here.
                    return null; 
                }
            }
            /// <summary>
            /// Unsubscribes a handler from eventTarget's Focused event; removal only takes effect
            /// for the same delegate instance that was added.
            /// </summary>
            [Serializable()]
            internal sealed class FocusRemoveAdapter : FSharpFunc<System.EventHandler<FocusEventArgs>, Microsoft.FSharp.Core.Unit>
            {
                [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
                public Views.BasicViewsAndStyling.Entries.MediumLarge eventTarget;
                [System.Diagnostics.DebuggerNonUserCodeAttribute()]
                internal FocusRemoveAdapter(Views.BasicViewsAndStyling.Entries.MediumLarge eventTarget)
                {
                    this.eventTarget = eventTarget;
                }

                public override Unit Invoke(System.EventHandler<FocusEventArgs> eventDelegate)
                {
                    eventTarget.Focused -= eventDelegate;
                    return null;
                }
            }
            /// <summary>
            /// Adapts a curried F# callback, taking the sender and then the event args, to the
            /// two-argument EventHandler shape.
            /// </summary>
            [Serializable()]
            internal sealed class FocusCallbackInvoker
            {
                [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
                public FSharpFunc<object, FSharpFunc<FocusEventArgs, Microsoft.FSharp.Core.Unit>> callback;
                public FocusCallbackInvoker(FSharpFunc<object, FSharpFunc<FocusEventArgs, Microsoft.FSharp.Core.Unit>> callback)
                {
                    this.callback = callback;
                }

                internal void Invoke(object delegateArg0, FocusEventArgs delegateArg1)
                {
                    // Applies both arguments in one call instead of invoking the curried function
                    // twice.
                    FSharpFunc<object, FocusEventArgs>.InvokeFast(this.callback, delegateArg0, delegateArg1); 
                }
            }

            /// <summary>
            /// Wraps a callback in a new invoker and delegate; each call returns a distinct
            /// delegate, so the returned value must be kept if it is to be removed later.
            /// </summary>
            [Serializable()]
            internal sealed class FocusHandlerFactory : FSharpFunc<FSharpFunc<object,FSharpFunc<FocusEventArgs,Microsoft.FSharp.Core.Unit>>, EventHandler<FocusEventArgs>>
            {
                [System.Diagnostics.DebuggerNonUserCodeAttribute()]
                internal FocusHandlerFactory()
                {
                }

                public override EventHandler<FocusEventArgs> Invoke(FSharpFunc<object, FSharpFunc<FocusEventArgs, Unit>> callback)
                {
                    return new EventHandler<FocusEventArgs>(new MatrixView.FocusCallbackInvoker(callback).Invoke);
                }

                internal static readonly FocusHandlerFactory Instance = new MatrixView.FocusHandlerFactory();
            }
            /// <summary>
            /// Focus handler that ignores its event args and passes ValueNone to
            /// FormulaInputV.SetSelected, so no formula input is marked as selected.
            /// </summary>
            [Serializable()]
            internal sealed class FocusSelectionReset : FSharpFunc<FocusEventArgs, Microsoft.FSharp.Core.Unit>
            {
                [System.Diagnostics.DebuggerNonUserCodeAttribute()]
                internal FocusSelectionReset()
                {
                }

                public override Unit Invoke(FocusEventArgs _arg14)
                {
                    return FormulaInputV.SetSelected.Invoke(FSharpValueOption<FormulaInputV>.ValueNone);
                }

                internal static readonly FocusSelectionReset Instance = new MatrixView.FocusSelectionReset();
            }

            /// <summary>
            /// Converts one FloatProperties value to its TeX string through ToTex; stateless, so a
            /// single Instance is shared.
            /// </summary>
            [Serializable()]
            internal sealed class FloatTexConverter : FSharpFunc<FloatProperties, String>
            {
                [System.Diagnostics.DebuggerNonUserCodeAttribute()]
                internal FloatTexConverter()
                {
                }

                public override string Invoke(EduTypes.FloatProperties fp)
                {
                    return fp.ToTex;
                }

                internal static readonly FloatTexConverter Instance = new FloatTexConverter();
            }
            [Serializable()]
            internal sealed class FormulaCellFactory : FSharpFunc<string, IMatrixCell>
            {
                [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
                public MatrixView.EditableMatrixView @this;
                public ManagedFormulaInputKeypad FormulaKeypad;
                public override MatrixView.IMatrixCell Invoke(string v)
                {
                    MatrixView.MatrixFormulaCell MatrixFormulaCell = new MatrixView.MatrixFormulaCell(v, FormulaKeypad);
                    FSUtils.SimpleCD cd = this.@this.CellDisposables;
                    cd.Add(MatrixFormulaCell);
                    return MatrixFormulaCell;
                }
            }

            /// <summary>
            /// Renders a formula as TeX with the default display settings; stateless, with a shared
            /// Instance.
            /// </summary>
            [Serializable]
            internal sealed class FormulaTexConverter : FSharpFunc<Formulas.Formula, string>
            {
                [System.Diagnostics.DebuggerNonUserCodeAttribute()]
                internal FormulaTexConverter()
                {
                }

                public override string Invoke(Formulas.Formula f)
                {
                    return TeX.Display.formulaDefault.Invoke(f);
                }

                internal static readonly FormulaTexConverter Instance = new FormulaTexConverter();
            }
            /// <summary>
            /// Reads a cell's string value; getCellValues maps it over the cell array.
            /// </summary>
            [Serializable()]
            internal sealed class CellValueReader : FSharpFunc<IMatrixCell, string>
            {
                [System.Diagnostics.DebuggerNonUserCodeAttribute()]
                internal CellValueReader()
                {
                }

                public override string Invoke(MatrixView.IMatrixCell e)
                {
                    return e.GetValue();
                }

                internal static readonly CellValueReader Instance = new MatrixView.CellValueReader();
            }

            /// <summary>
            /// Places each cell's view in TargetGrid, shifted one column right to make room for the
            /// left bracket.
            /// </summary>
            [Serializable()]
            internal sealed class CellGridPlacer : OptimizedClosures.FSharpFunc<int, int, IMatrixCell, Unit>
            {
                public Grid TargetGrid;
                [System.Diagnostics.DebuggerNonUserCodeAttribute()]
                internal CellGridPlacer(Grid g)
                {
                    this.TargetGrid = g;
                }

                public override Unit Invoke(int i, int j, IMatrixCell e)
                {
                    // Grid.Children.Add takes the column before the row, so column j + 1 and row i
                    // put cell (0, 0) in column 1 of row 0.
                    TargetGrid.Children.Add(e.View, j + 1, i);
                    return null;
                }
            }
        }
    }
}
