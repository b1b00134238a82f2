/*
 * Closure classes that the table view and its helpers pass around as F# functions. CellBuilder
 * turns each table term into an input entry, an image or a formula view, and registers every view
 * it creates in the table's Subscriptions. The background builders add colored boxes behind the
 * header row and the first column. The event classes convert curried F# callbacks into
 * EventHandler delegates and attach or detach them on a grid's SizeChanged. The scaling classes
 * shrink the table and its cells.
 */
using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Xamarin.Forms;

namespace QuestionViews{
internal static partial class FunctionHelpers {
  /// <summary>
  /// Walks the list node by node until TailOrNull is null, which marks the empty end, and compares
  /// with F# generic equality. For example, 'b' in ['a'; 'b'] matches at the second node and
  /// returns true. An empty list returns false.
  /// </summary>
  internal static bool Contains<a>(a e, FSharpList<a> xs1) {
    while (xs1.TailOrNull != null) {
      FSharpList<a> xs2 = xs1;
      FSharpList<a> tail = xs2.TailOrNull;
      a head = xs2.HeadOrDefault;
      if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<a>(e, head)) {
        return true;
      }
      xs1 = tail;
    }
    return false;
  }

  internal sealed class DoubleToGridLength : FSharpFunc<double, GridLength> {
    internal DoubleToGridLength() {
    }
    /// <summary>
    /// A star length gives proportional space, so 2.0 gets twice the width of 1.0.
    /// </summary>
    public override GridLength Invoke(double value) {
      return new GridLength(value, GridUnitType.Star);
    }
    internal static readonly DoubleToGridLength Instance = new DoubleToGridLength();
  }

  internal sealed class VariableSetter : FSharpFunc<ImmutableArray<ValueTuple<char, double>>, FSharpOption<bool>> {
    public ViewModel.MutableVarHolder.MutableVarHolder mutables;
    internal VariableSetter(ViewModel.MutableVarHolder.MutableVarHolder mutables) {
      this.mutables = mutables;
    }
    /// <summary>
    /// Passes the entered (name, value) pairs to the holder and returns its option result
    /// unchanged.
    /// </summary>
    public override FSharpOption<bool> Invoke(ImmutableArray<ValueTuple<char, double>> inp) {
      return mutables.TrySetVars(inp);
    }
  }

  internal sealed partial class CellBuilder : OptimizedClosures.FSharpFunc<int, int, Table.TableTerm, Views.TableV.Cell> {
    public Views.TableV.TableV @this;
    public ViewModel.MutableVarHolder.MutableVarHolder mutables;
    public override Views.TableV.Cell Invoke(int r, int c, Table.TableTerm tt) {
      // The style is looked up before the switch, but only the formula case uses it, for its text
      // color.
      Table.TableCellStyle cellStyle = @this.getStyle(r, c);
      switch (tt) {
      case Table.TableTerm.Input inp: {
          char name = inp.Item1;
          // The entry starts with the variable's current value from the shared holder.
          var entryData = new GraphTypes.EntryData(
            name,
            mutables.GetFloatValue(name),
            null,
            false,
            GraphTypes.GAppear.Always,
            null
          );
          var gcInst = new ViewModel.GraphControls.GCEntryVM(entryData, new VariableSetter(mutables));
          var entry = new Views.GraphControlsV.GCEntryV(gcInst, true);
          entry.view.Margin = new Thickness(1 * DevicePlatform.scaleFactor);
          entry.view.VerticalOptions = LayoutOptions.Center;
          // Each created view is added to Subscriptions on the table view.
          @this.Subscriptions.Add(entry);
          return Views.TableV.Cell.NewInput(entry);
        }
      case Table.TableTerm.Image imgTup: {
          double width = imgTup.width;
          GraphTypes.Image img = imgTup.Item1;
          var imgV = new Views.BasicViewsAndStyling.ImageV(img, width * 1.0);
          imgV.Margin = new Thickness(10 * DevicePlatform.scaleFactor);
          @this.Subscriptions.Add(imgV);
          return Views.TableV.Cell.NewImage(imgV);
        }
      default: {
          // Any term that is neither Input nor Image is cast to FromFT, and the cast throws if it
          // is some other case.
          Table.TableTerm.FromFT fr = (Table.TableTerm.FromFT)tt;
          EduTypes.FormulaTerm ft = fr.Item;
          // The formula view is given all current substitutions from the holder, so it can show
          // variable values.
          var tex = new Views.TexView.UpdatingTexView(ft, mutables.AllSubstitutions, 3.0, false, cellStyle.TextColor, false);
          @this.Subscriptions.Add(tex);
          return Views.TableV.Cell.NewTeX(tex);
        }
      }
    }
  }

  internal sealed class CellToView : FSharpFunc<Views.TableV.Cell, View> {
    internal CellToView() {
    }
    public override View Invoke(Views.TableV.Cell c) {
      return c.View;
    }
    internal static readonly CellToView Instance = new CellToView();
  }

  internal sealed partial class HeaderRowBackground : FSharpFunc<Table.TableCellStyle, Unit> {
    public Views.TableV.TableV @this;
    public override Unit Invoke(Table.TableCellStyle ths) {
      var children = @this.Layout.Children;
      var colBg = new BoxView();
      colBg.Color = Views.XamarinHelpers.ExtendXFColor.ToXamarinColor(ths.BackgroundColor);
      // The Grid overload takes left, right, top and bottom, so the box spans every column of row
      // 0.
      children.Add(colBg, 0, @this.table.NCols, 0, 1);
      // Unit is represented as null when returned from C#.
      return null;
    }
  }

  internal sealed partial class BodyRowBackground : FSharpFunc<Table.TableCellStyle, Unit> {
    public Views.TableV.TableV @this;
    public int firstNonHeaderRow;
    public override Unit Invoke(Table.TableCellStyle lhs) {
      var children = @this.Layout.Children;
      var colBg = new BoxView();
      colBg.Color = Views.XamarinHelpers.ExtendXFColor.ToXamarinColor(lhs.BackgroundColor);
      // Covers column 0 from firstNonHeaderRow down to the last row. For example, a first body row
      // of 1 and NRows of 4 spans rows 1 to 3.
      children.Add(colBg, 0, 1, firstNonHeaderRow, @this.table.NRows);
      return null;
    }
  }

  internal sealed class RowBeforeTest : FSharpFunc<int, bool> {
    public int cellVRow;
    internal RowBeforeTest(int cellVRow) {
      this.cellVRow = cellVRow;
    }
    public override bool Invoke(int row) {
      // Strict comparison, so with cellVRow 3 rows 0 to 2 give true and row 3 gives false.
      return row < cellVRow;
    }
  }

  internal sealed class SizeChangedSubscriber : FSharpFunc<EventHandler, Unit> {
    public Grid eventTarget;
    internal SizeChangedSubscriber(Grid eventTarget) {
      this.eventTarget = eventTarget;
    }
    public override Unit Invoke(EventHandler eventDelegate) {
      eventTarget.SizeChanged += eventDelegate;
      return null;
    }
  }

  internal sealed class SizeChangedUnsubscriber : FSharpFunc<EventHandler, Unit> {
    public Grid eventTarget;
    internal SizeChangedUnsubscriber(Grid eventTarget) {
      this.eventTarget = eventTarget;
    }
    public override Unit Invoke(EventHandler eventDelegate) {
      // Removal only takes effect with the same delegate instance that was subscribed.
      eventTarget.SizeChanged -= eventDelegate;
      return null;
    }
  }

  internal sealed class EventHandlerAdapter {
    public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;
    public EventHandlerAdapter(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) {
      this.callback = callback;
    }
    internal void Invoke(object delegateArg0, EventArgs delegateArg1) {
      // InvokeFast applies the curried callback to both arguments in a single call.
      FSharpFunc<object, EventArgs>.InvokeFast<Unit>(callback, delegateArg0, delegateArg1);
    }
  }

  internal sealed class ToEventHandler : FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler> {
    internal ToEventHandler() {
    }
    public override EventHandler Invoke(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) {
      // Each call builds a new adapter and delegate, so a caller that wants to unsubscribe later
      // must keep this returned delegate.
      return new EventHandler(new EventHandlerAdapter(callback).Invoke);
    }
    internal static readonly ToEventHandler Instance = new ToEventHandler();
  }

  internal sealed partial class ScaleToFitHandler : FSharpFunc<EventArgs, Unit> {
    public Views.TableV.TableV @this;
    public override Unit Invoke(EventArgs _arg1) {
      // Shrinks the table to fit the layout but never enlarges it, because the ratio is capped at
      // 1.0. For example, a layout 300 wide with a table 400 wide and scaleFactor of 1 gives a scale of
      // 0.75.
      @this.scaleTo(Math.Min(@this.Layout.Width / (@this.table.Width * DevicePlatform.scaleFactor), 1.0));
      return null;
    }
  }

  internal sealed class CellScaler : FSharpFunc<Views.TableV.Cell, Unit> {
    public double scale;
    internal CellScaler(double scale) {
      this.scale = scale;
    }
    public override Unit Invoke(Views.TableV.Cell c) {
      // Every cell passed in gets the same scale captured when this closure was built.
      c.ScaleTo(scale);
      return null;
    }
  }
}
}
