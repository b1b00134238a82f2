/*
 * Builds a slider row for a GCSliderVM, with one Grid column for each part: slider, optional
 * play/pause button, optional TeX label, numeric entry and optional units. Slider moves and entry
 * text go to the model. The model's CurrentValue comes back to both, but not during a drag or
 * while typing. While IsSetToPlay is true, a timer feeds the slider value to the model on each
 * tick.
 */
using System;
using System.Collections.Generic;
using ViewModel.GraphControls;
using Xamarin.Forms;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using static Views.BasicViewsAndStyling.Entries;
using Views.FormulaInput;
using static Views.XamarinHelpers;

namespace Views.GraphControlsV {
  public partial class GCSliderV : ContentView {
    private readonly GCSliderVM vm;

    public GCSliderV(GCSliderVM vm) {
      this.vm = vm;
      bindToModel();
    }
  }

  #region GCSliderV
  public partial class GCSliderV : ContentView {

    // Non-Reactive Element
    private FSharpOption<MediumLarge> entry;
    /// <summary>
    /// Returns null when entry is None, since F# represents None as null.
    /// </summary>
    private MediumLarge takeEntry() {
      if (entry == null) return null;

      return entry.Value;
    }
    private FSharpOption<Button> playPauseB;

    // Reactive Display Element
    public Slider s;

    #region Playing
    /// <summary>
    /// The running play timer, or null while paused; play disposes it before it starts another.
    /// </summary>
    FSharpOption<IDisposable> currentTimer = null;
    #endregion

    #region Edit Boxes
    /// <summary>
    /// Entry text reaches the model only while the box is being edited and the slider is not
    /// playing, so text written by showValue does not loop back.
    /// </summary>
    private void setVFromEntry(TextChangedEventArgs ev) {
      var o = vm.IsSetToPlay;
      if (o.Value) return;
      if (!vm.IsEntryEditing.Value) return;
      vm.UpdateFromEntry(ev.NewTextValue);
    }
    private void setVFromEntryToFocused() {
      var entry = takeEntry();
      if (entry == null) return;
      entry.Focused += (_, __) => FormulaInputV.SetSelected.Invoke(FSharpValueOption<FormulaInputV>.ValueNone);
      // Shows the value rounded to SliderData.Dp places; for example, 3.14159 with Dp 2 shows
      // 3.14.
      Action<double> showValue = v => entry.Text = Math.Round(v, vm.SliderData.Dp).ToString(System.Globalization.CultureInfo.InvariantCulture);
      ObservableModule.Add(FuncConvert.FromAction(showValue), vm.CurrentValue);
      // The box starts with the slider's starting value too.
      showValue(vm.CurrentValue.Value);
      entry.Focused += (_, __) => {
        vm.IsEntryEditing.Value = true;
      };
      entry.Unfocused += (_, e) => {
        // On leaving, the unrounded model value replaces the typed text. Editing is turned off
        // only afterwards, so this reset text is not fed back to the model.
        var s = vm.CurrentValue.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        if (s != entry.Text) { entry.Text = s; }
        vm.IsEntryEditing.Value = false;
      };
      entry.TextChanged += (_, ev) => setVFromEntry(ev);
    }
    #endregion
  }
  #endregion

  #region Main
  public partial class GCSliderV : ContentView {

    private FSharpOption<View> mv;

    private void bindToModel() {
      this.s = new Slider(vm.SliderData.Min, vm.SliderData.Max, vm.CurrentValue.Value);
      this.s.HorizontalOptions = LayoutOptions.FillAndExpand;

      ObservableModule.Add(FuncConvert.FromAction<double>(cv => {
        // During a drag, model updates do not move the thumb away from the user's finger.
        if (vm.IsDragging.Value) return;
        s.Value = cv;
      }), vm.CurrentValue);

      s.ValueChanged += (sender, e) => vm.ProcessChange.Invoke(s.Value);
      s.DragStarted += (sender, e) => vm.IsDragging.Value = true;
      s.DragCompleted += (sender, e) => {
        vm.IsDragging.Value = false;
        vm.ProcessChange.Invoke(s.Value);
        s.Value = vm.CurrentValue.Value; // Pin to value bounded by implemented bounds!
      };

      // Any old timer is disposed first. When playing, a new timer calls ProcessOnRefresh with the
      // slider's current value on each tick.
      Action<bool> play = updating => {
        OptionModule.Iterate<IDisposable>(FuncConvert.FromAction<IDisposable>(dt => dt.Dispose()), currentTimer);
        currentTimer = updating
          ? FSharpOption<IDisposable>.Some(DisposableTimer.XamarinFormsTimer.StartTimer.Invoke(FuncConvert.FromAction(() => vm.ProcessOnRefresh(s.Value))))
          : null;
      };
      ObservableModule.Add(FuncConvert.FromAction(play), vm.IsSetToPlay);
      // An animated slider starts set to play, so the timer follows the starting value too.
      play(vm.IsSetToPlay.Value);

      this.mv = vm.ShowVarTex != null ? FSharpOption<View>.Some(new MathViewSized(vm.ShowVarTex.Value)) : null;
      // The entry must exist before setVFromEntryToFocused runs, because that method does nothing
      // when entry is None.
      this.entry = FSharpOption<MediumLarge>.Some(new MediumLarge { WidthRequest = 90.0 * DevicePlatform.scaleFactor, Keyboard = Keyboard.Numeric });

      // Only an animated slider has something to play.
      if (vm.SliderData.Animate != null) playPauseButton(vm);
      setVFromEntryToFocused();

      // Each view from refInit gets the next column, in yield order. The slider is the only
      // star-sized column, so it takes the leftover width.
      var numToFormat = new Grid();
      var col = 0;
      var r = refInit(mv).GetEnumerator();
      while (r.MoveNext()) {
        numToFormat.ColumnDefinitions.Add(new ColumnDefinition { Width = r.Current.Item1 });
        Grid.SetColumn(r.Current.Item2, col);
        numToFormat.Children.Add(r.Current.Item2);
        col = col + 1;
      }

      Content = numToFormat;
    }

    private void playPauseButton(GCSliderVM objectArg) {
      var view = new Button {
        Text = "\uf00f",
        HeightRequest = 36,
        WidthRequest = 36,
        Margin = 4,
        BackgroundColor = Color.Transparent,
        BorderWidth = 1.0,
        CornerRadius = 18, //must be half of width and height for a circle
        FontSize = 13,
        FontFamily = "FA-S",
        Padding = 0
      };

      this.playPauseB = FSharpOption<Button>.Some(view);

      view.Clicked += (sender, e) => objectArg.ToggleIsSetToPlay();
      // Sets the icon to follow IsSetToPlay, and is called once now for the starting state.
      Action<bool> glyph = r => {
        if (r) view.Text = "\uf00e";
        else view.Text = "\uf00f";
      };
      ObservableModule.Add(FuncConvert.FromAction(glyph), objectArg.IsSetToPlay);
      glyph(objectArg.IsSetToPlay.Value);
    }

    /// <summary>
    /// Yield order is the left-to-right order in the grid; missing optional parts are skipped, so
    /// the columns stay contiguous.
    /// </summary>
    private IEnumerable<Tuple<GridLength, View>> refInit(FSharpOption<View> mv) {
      yield return new Tuple<GridLength, View>(new GridLength(2.0, GridUnitType.Star), this.s);

      if (playPauseB is FSharpOption<Button> gv) {
        yield return new Tuple<GridLength, View>(GridLength.Auto, gv.Value);
      }

      if (mv is FSharpOption<View> mvo) {
        yield return new Tuple<GridLength, View>(GridLength.Auto, mvo.Value);
      }

      if (entry is FSharpOption<MediumLarge> mle) {
        yield return new Tuple<GridLength, View>(GridLength.Auto, mle.Value);
      }

      if (vm.SliderData.Units is FSharpOption<EduTypes.Units> u) {
        yield return new Tuple<GridLength, View>(GridLength.Auto, new MathViewSized(u.Value.TeX) { HorizontalOptions = LayoutOptions.Start });
      }
    }
  }
  #endregion
}
