using System;
using System.Collections.Immutable;
using System.Linq;
using Xamarin.Forms;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using FSUtils;
using GraphTypes;
using QuestionViews;
using Views.BasicViewsAndStyling;
using Views.FormulaInput;
using ViewModel.GraphPanel;
using MVH = ViewModel.MutableVarHolder.MutableVarHolder;

namespace Views.Graph
{
  public partial class GraphView
  {
    /// <summary>A canvas for the graph, drawn by its view model from the shared variables.</summary>
    internal GraphView(ViewModel.FastGraphs.MachineGraph graphDef, MVH mutables)
    {
      this.graphDef = graphDef;
      this.disposables = new SimpleCD();
      this.viewModel = new ViewModel.Graph.GraphVM(graphDef, mutables);
      this.disposables.Add(this.viewModel);
      this.HorizontalOptions = LayoutOptions.Start;
      ScaleTo(1.0);
    }

    /// <summary>Requests the graph's own size times scale (and the device factor).</summary>
    public void ScaleTo(double scale)
    {
      this.WidthRequest = this.graphDef.TotalWidth * scale * DevicePlatform.scaleFactor;
      this.HeightRequest = this.graphDef.TotalHeight * scale * DevicePlatform.scaleFactor;
    }

    void IDisposable.Dispose() => this.disposables.Dispose();
  }
}

namespace Views.GraphPanel
{
  public partial class GraphPanelV
  {
    /// <summary>
    /// A panel of figures (graphs, tables, images) with their captions, the numbered steps whose
    /// tap moves the panel to that step, and the controls that set the panel's variables. Figures
    /// shrink to fit the width. When the viewer is not authorized (and the message is not
    /// hidden) the subscribe message comes first.
    /// </summary>
    public GraphPanelV(GPanel panel, bool authorized, bool smallPreview, bool hideSubscribeMessage, bool interactable,
      FSharpOption<ImmutableArray<ValueTuple<char, double>>> overrideInit, FSharpOption<bool> forceStartPaused)
    {
      this.Disposables = new SimpleCD();
      this.PanelModel = new GraphPanelVM(panel, authorized, smallPreview, hideSubscribeMessage, interactable, overrideInit, forceStartPaused,
        XamarinHelpers.DisposableTimer.XamarinFormsTimer);
      this.platformViewScale = smallPreview ? 0.6 : 1.0;
      this.margin = 5.0;
      this.borderW = 1.0;
      this.scaleFactor = 1.0;
      this.ContentLayout = new StackLayout { Spacing = 5.0 * DevicePlatform.scaleFactor };
      FSharpList<MachineFigure> mfs = this.PanelModel.MachineFigures;
      FSharpList<double> widths = ListModule.Map(new GraphPanelHelpers.FigureWidthSelector(this), mfs);
      bool vertical = panel.VerticallyOriented;
      this.totalTargetWidths = widths.IsEmpty ? 0.0 : (vertical ? widths.Max() : widths.Sum());
      FSharpList<FigureV> figureVs = ListModule.Map(new GraphPanelHelpers.FigureViewFactory(this), mfs);
      FSharpList<ContentView> framed = ListModule.Map(GraphPanelHelpers.FigureFrameFactory.Instance, figureVs);
      FSharpList<FSharpOption<Views.TexView.UpdatingTexView>> captions = ListModule.Map(new GraphPanelHelpers.CaptionOptionSelector(this), mfs);
      int n = figureVs.Length;
      int i0 = 0;
      foreach (var f in framed) GraphPanelHelpers.ApplyFigureMargin(this, 1.0, n, i0++, f);
      View figuresView;
      if (vertical)
      {
        var s = new StackLayout { Spacing = 0.0 };
        XamarinHelpers.AddChildren(s, SeqModule.ToList(new GraphPanelHelpers.FramedCaptionSequence(captions, framed, null, null, 0, null)));
        figuresView = s;
      }
      else
      {
        var g = new Grid { ColumnSpacing = 0.0, RowSpacing = 0.0, HorizontalOptions = LayoutOptions.Center };
        XamarinHelpers.SetColumnDefinitions(g, ListModule.Initialize(n, GraphPanelHelpers.AutoGridLengthSelector.Instance));
        XamarinHelpers.AddRowViews(g, 0, framed);
        if (!ListModule.ForAll(GraphPanelHelpers.IsNoneCaptionPredicate.Instance, captions))
          XamarinHelpers.AddRowViews(g, 1, ListModule.Map(GraphPanelHelpers.CaptionViewConverter.Instance, captions));
        figuresView = g;
      }
      this.Disposables.Add(CommonExtensions.SubscribeToObservable<EventArgs>(
        RuntimeHelpers.CreateEvent<EventHandler, EventArgs>(
          new GraphPanelHelpers.SizeChangedSubscriber(this.ContentLayout), new GraphPanelHelpers.SizeChangedUnsubscriber(this.ContentLayout),
          GraphPanelHelpers.EventHandlerFactory.Instance),
        new GraphPanelHelpers.ScaleChangedHandler(this, figureVs, framed)));
      if (!authorized && !hideSubscribeMessage)
        this.ContentLayout.Children.Add(new Views.SubscribeMessage.SubscribeMessage());
      this.ContentLayout.Children.Add(figuresView);
      // The steps: a circled number and the step's text, each greyed until its step is reached.
      FSharpList<Views.TexView.UpdatingTexView> texVs = ListModule.MapIndexed(new GraphPanelHelpers.NumberedTexViewFactory(this), this.PanelModel.FTs);
      if (!texVs.IsEmpty)
      {
        FSharpList<Xamarin.Forms.Label> numbers = ListModule.MapIndexed(new GraphPanelHelpers.StepNumberLabelFactory(this), texVs);
        var stepsG = new Grid { ColumnSpacing = 0.0, RowSpacing = 0.0 };
        XamarinHelpers.SetColumnDefinitions(stepsG, new[] { GridLength.Auto, GridLength.Star });
        XamarinHelpers.AddColumnViews(stepsG, 0, ListModule.Map(GraphPanelHelpers.LabelToViewConverter.Instance, numbers));
        XamarinHelpers.AddColumnViews(stepsG, 1, ListModule.Map(GraphPanelHelpers.TexViewToViewConverter.Instance, texVs));
        this.ContentLayout.Children.Add(stepsG);
        this.Disposables.Add(XamarinHelpers.bindUi(new GraphPanelHelpers.LabelOpacityUpdater(numbers), this.PanelModel.CurrentStep));
        this.Disposables.Add(XamarinHelpers.bindUi(new GraphPanelHelpers.TexViewOpacityUpdater(texVs), this.PanelModel.CurrentStep));
      }
      FSharpList<Views.GraphControlsV.IGCView> gcVs = SeqModule.ToList(new GraphPanelHelpers.GraphControlViewSequence(this, null, 0, null));
      foreach (var gcv in gcVs) this.ContentLayout.Children.Add(GraphPanelHelpers.GraphControlViewConverter.Instance.Invoke(gcv));
      // The controls of a panel the viewer is not authorized for stay disabled at every step.
      this.Disposables.Add(XamarinHelpers.bindUi(new GraphPanelHelpers.FigureAppearanceUpdater(figureVs, authorized ? gcVs : FSharpList<Views.GraphControlsV.IGCView>.Empty), this.PanelModel.CurrentAppear));
    }
  }
}

namespace Views.TableV
{
  public partial class TableV
  {
    /// <summary>
    /// The table as a grid of typeset terms, images and number inputs (which set the variables),
    /// over its row and header backgrounds; with scaleToFit it shrinks to the width it gets.
    /// </summary>
    public TableV(Table.Table table, MVH mutables, bool scaleToFit)
    {
      this.table = table;
      this.Subscriptions = new SimpleCD();
      Table.TableStyle style = table.Style;
      this.topHeaderStyle = headerStyle(style.TopHeader);
      this.leftHeaderStyle = headerStyle(style.LeftHeader);
      this.Layout = new Xamarin.Forms.Grid
      {
        ColumnSpacing = 0.0, RowSpacing = 0.0, HorizontalOptions = LayoutOptions.Start,
        WidthRequest = table.Width * DevicePlatform.scaleFactor
      };
      XamarinHelpers.SetColumnDefinitions(this.Layout, ListModule.Map(FunctionHelpers.DoubleToGridLength.Instance, table.ColumnWidths));
      XamarinHelpers.SetRowDefinitions(this.Layout, Enumerable.Repeat(GridLength.Auto, table.NRows));
      int firstBodyRow = this.topHeaderStyle != null ? 1 : 0;
      for (int r = firstBodyRow; r < table.NRows; r++)
        this.Layout.Children.Add(new BoxView { Color = XamarinHelpers.ExtendXFColor.ToXamarinColor(style.MainStyling.GetStyle(r).BackgroundColor) }, 0, table.NCols, r, r + 1);
      OptionModule.Iterate(new FunctionHelpers.HeaderRowBackground(this), this.topHeaderStyle);
      OptionModule.Iterate(new FunctionHelpers.BodyRowBackground(this, firstBodyRow), this.leftHeaderStyle);
      foreach (int r in style.ShowLinesAfterRows)
        if (r >= 0 && r < table.NRows)
          this.Layout.Children.Add(new BoxView { Color = Color.Gray, HeightRequest = 1.0, VerticalOptions = LayoutOptions.End }, 0, table.NCols, r, r + 1);
      this.cells = Array2DModule.MapIndexed(new FunctionHelpers.CellBuilder(this, mutables), table.Contents);
      Array2DModule.IterateIndexed(FuncConvert.FromFunc<int, int, Cell, Unit>((r, c, cell) =>
      {
        this.Layout.Children.Add(FunctionHelpers.CellToView.Instance.Invoke(cell), c, r);
        return null;
      }), this.cells);
      if (scaleToFit)
        this.Subscriptions.Add(CommonExtensions.SubscribeToObservable<EventArgs>(
          RuntimeHelpers.CreateEvent<EventHandler, EventArgs>(
            new FunctionHelpers.SizeChangedSubscriber(this.Layout), new FunctionHelpers.SizeChangedUnsubscriber(this.Layout),
            FunctionHelpers.ToEventHandler.Instance),
          new FunctionHelpers.ScaleToFitHandler(this)));
    }

    /// <summary>A header's own style, a plain grey one when it is on without one, None when it is off.</summary>
    static FSharpOption<Table.TableCellStyle> headerStyle(Table.HeaderSetting h)
    {
      if (!h.IsOn) return null;
      return h.Style ?? FSharpOption<Table.TableCellStyle>.Some(new Table.TableCellStyle(System.Drawing.Color.LightGray, System.Drawing.Color.Black));
    }
  }
}

namespace Views.GraphControlsV
{
  /// <summary>The view of each kind of graph control.</summary>
  public static class GraphControlV
  {
    /// <summary>
    /// A slider, a number entry, a sampler of data or a formula input, each setting its variable
    /// in mutables. Controls are disabled when the viewer is not authorized.
    /// </summary>
    public static IGCView @get(GraphControl control, MVH mutables, bool authorized, bool forceStartPaused)
    {
      IGCView view;
      switch (control)
      {
        case GraphControl.ѪSlider s:
          view = new GCSliderV(new ViewModel.GraphControls.GCSliderVM(s.Item, mutables));
          break;
        case GraphControl.ѪEntry e:
          view = new GCEntryV(new ViewModel.GraphControls.GCEntryVM(e.Item, new FunctionHelpers.VariableSetter(mutables)), false);
          break;
        case GraphControl.ѪSampledData d:
          view = new GCSampleV(d.Item, mutables);
          break;
        default:
          view = new GCFormulaInputV(((GraphControl.ѪFormula)control).Item, mutables);
          break;
      }
      if (!authorized) view.IsEnabled = false;
      return view;
    }
  }

  public partial class GCSampleV
  {
    /// <summary>"Sample" with the number of values to draw from the control's distribution.</summary>
    internal GCSampleV(GCSampledData data, MVH mutables)
    {
      this.sampleDataSource = data;
      this.variableHolder = mutables;
      this.entryInput = new Entries.MediumLarge { Text = data.InitN.ToString(), Keyboard = Keyboard.Numeric, WidthRequest = 80.0 * DevicePlatform.scaleFactor };
      this.redButton = new SizedButton.Red { Text = "Sample" };
      XamarinHelpers.AddButtonClick(this.redButton, FuncConvert.FromAction(sampleData));
      this.container = new StackLayout { Orientation = StackOrientation.Horizontal };
      XamarinHelpers.AddChildren(this.container, new View[] { new Labels.StandardSized { Text = "n =" }, this.entryInput, this.redButton });
    }
  }

  public partial class GCFormulaInputV
  {
    internal ManagedFormulaInputKeypad keypad;

    /// <summary>
    /// A formula input for the control's variable, starting with its initial formula: Set applies
    /// the typed formula (when it parses and uses only the allowed variables), Cancel puts back the
    /// applied one.
    /// </summary>
    internal GCFormulaInputV(GCFormulaInput formulaInput, MVH mutables)
    {
      this.formulaInput = formulaInput;
      this.mutableVarHolder = mutables;
      this.disposables = new SimpleCD();
      this.varsAllowed = SetModule.OfList(formulaInput.VarsAllowed);
      this.messageLabel = new XamarinHelpers.MsgLabel { IsVisible = false };
      this.keypad = ManagedFormulaInputKeypad.Create(new TeX.ParsingContext(this.varsAllowed, false, false, false));
      this.disposables.Add(this.keypad);
      this.setB = new SizedButton.Red { Text = "Set" };
      this.cancelB = new SizedButton.Lime { Text = "Cancel" };
      bindModel();
      this.disposables.Add(this.fc);
      string initTex = TeX.Display.formulaDefault.Invoke(formulaInput.InitF);
      this.implementedTex.Value = initTex;
      resetTex(initTex);
      XamarinHelpers.AddButtonClick(this.setB, FuncConvert.FromAction(getF));
      XamarinHelpers.AddButtonClick(this.cancelB, FuncConvert.FromAction(() => resetTex(this.implementedTex.Value)));
      FSharpOption<MathViewSized> label = formulaInput.ShowVar != null ? FSharpOption<MathViewSized>.Some(new MathViewSized(formulaInput.ShowVar.Value)) : null;
      var row = new StackLayout { Orientation = StackOrientation.Horizontal };
      XamarinHelpers.AddChildren(row, refInit(label));
      this.rootLayout = new StackLayout();
      XamarinHelpers.AddChildren(this.rootLayout, new View[] { row, this.keypad.contentHost, this.messageLabel });
    }

    void resetTex(string tex)
    {
      this.fc.viewModel.SetTex(tex);
      this.fc.SetDimensions();
      this.fc.canvasView.InvalidateSurface();
      this.fc.raiseTexChangedIfNew();
    }
  }
}
