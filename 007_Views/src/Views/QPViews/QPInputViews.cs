/*
 * Partial input-view classes that release their resources through explicit IDisposable
 * implementations. InputSetV creates each row with its getNewRowV factory and registers the row
 * for disposal. It places the row either on its own or beside a remove label, depending on
 * revealNumber, and records it in inputViews, the list type its getAns function turns into an
 * answer or an error.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Xamarin.Forms;

namespace Views.QPViews
{
    internal partial class BorderedTexView : ContentView, IDisposable
    {
        internal Views.TexView.TexView TexPreview;

        void IDisposable.Dispose()
        {
            ((IDisposable)TexPreview).Dispose();
        }
    }

    internal partial class SelectionListView : Grid, IDisposable
    {
        internal FSUtils.SimpleCD Disposables;

        void IDisposable.Dispose()
        {
            Disposables.Dispose();
        }
    }

    internal partial class CoordFormulaEditor : StackLayout, IDisposable
    {
        internal TeX.ParsingContext settings;
        internal FSUtils.SimpleCD Disposables;
        internal FSharpList<Views.FormulaInput.FormulaInputV> fivs;

        void IDisposable.Dispose()
        {
            Disposables.Dispose();
        }

        internal FSharpList<string> getTeXes()
        {
            // Maps each formula input to its TeXString in list order, so an empty fivs gives an
            // empty list.
            return ListModule.Map(FuncConvert.FromFunc<Views.FormulaInput.FormulaInputV, string>(v => v.TeXString), fivs);
        }
    }

    internal partial class InputSetV<TRow, TTex> : IDisposable where TRow : View, IDisposable
    {
        internal bool revealNumber;
        internal FSharpFunc<FSharpOption<TTex>, TRow> getNewRowV;
        internal FSharpFunc<List<TRow>, FSharpResult<Questions.QPAns, Questions.QPAnsError>> getAns;
        internal FSUtils.SimpleCD Disposables;
        internal StackLayout activeInputS;
        internal List<TRow> inputViews;
        internal StackLayout view;

        void IDisposable.Dispose()
        {
            Disposables.Dispose();
        }

        internal void addRow(FSharpOption<TTex> tex)
        {
            // The optional TeX is passed unchanged to the factory, so None and Some both produce a
            // row.
            TRow row = getNewRowV.Invoke(tex);
            // Disposing the set also disposes every row added here.
            Disposables.Add(row);
            // With revealNumber set, rows get no remove label and so cannot be removed by tapping.
            if (revealNumber)
            {
                activeInputS.Children.Add(row);
            }
            else
            {
                var removeLabel = new Views.BasicViewsAndStyling.AddRemoveLabel();
                removeLabel.Text = "\uF146";
                var rowStack = new StackLayout();
                XamarinHelpers.AddChildren(rowStack, FSharpList<View>.Cons(row, FSharpList<View>.Cons(removeLabel, FSharpList<View>.Empty)));
                rowStack.Orientation = StackOrientation.Horizontal;
                // The action is given the set, the row and its wrapping stack, so it can reach all
                // three on tap.
                FSharpFunc<Unit, Unit> removeAction = new QuestionViews.QuestionViewBuilders.RemoveInputAction<TRow, TTex>(this, row, rowStack);
                XamarinHelpers.AddTapGesture(removeLabel, removeAction);
                activeInputS.Children.Add(rowStack);
            }
            // inputViews holds the bare rows, never the wrapping stacks, in the order they were
            // added.
            inputViews.Add(row);
        }
    }
}
