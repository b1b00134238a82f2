/*
 * TexView paints a paragraph view model on a Skia canvas and subscribes to touches once the
 * paragraph has footnotes. UpdatingTexView rescales that view and sets its margin to match. Both
 * keep their disposables in cd and release them on disposal.
 */
using System;
using Xamarin.Forms;
using SkiaSharp.Views.Forms;
using SkiaSharp;
using System.Collections.Immutable;
using System.Runtime;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Linq;
using Microsoft.FSharp.Control;
using FSUtils;
using ViewModel;
using ViewModel.Typesetting;

namespace Views.TexView {
  [Serializable]
  public partial class TexView : IDisposable {
    internal SimpleCD cd;
    internal SKCanvasView skv;
    internal ParagraphRendererVM vm;
    internal Boolean touchSubscribed;
    /// <summary>
    /// An equal paragraph returns early with no repaint. Otherwise the model is updated first, so
    /// the footnote check runs against the updated view model, and the surface is then invalidated
    /// to redraw.
    /// </summary>
    public Paragraph Para { set { var self = this; if (value.Equals(vm.Paragraph)) return; else { vm.Paragraph = value; self.addTouchHandlerIfNeeded(); skv.InvalidateSurface(); } } }
    void IDisposable.Dispose() { cd.Dispose(); }
    internal void addTouchHandlerIfNeeded() {
      // touchSubscribed makes this a one-time subscription, so a later paragraph without footnotes
      // keeps the existing handler.
      if (vm.HasFootnotes && !touchSubscribed) {
        touchSubscribed = true;
        skv.EnableTouchEvents = true;
        var disposables = cd;
        var canvas = skv;
        // The subscription goes into cd, so disposing the view disposes it through the detacher on
        // the same canvas.
        disposables.Add(CommonExtensions.SubscribeToObservable<SKTouchEventArgs>(
          Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<EventHandler<SKTouchEventArgs>, SKTouchEventArgs>(
            new QuestionViews.PageEventBindings.TouchAttacher(canvas),
            new QuestionViews.PageEventBindings.TouchDetacher(canvas),
            QuestionViews.PageEventBindings.TouchHandlerFactory.Instance),
          new QuestionViews.PageEventBindings.FootnotePopupTouchHandler(this)));
      }
    }
  }
  [Serializable]
  public partial class UpdatingTexView : IDisposable {
    internal Double uniformMargin;
    internal SimpleCD cd;
    internal TexView tv;
    /// <summary>
    /// The margin grows with both DevicePlatform.scaleFactor and the scale, e.g. a uniform margin of 4 at
    /// scale 1.5 becomes 6 times DevicePlatform.scaleFactor.
    /// </summary>
    public void ScaleTo(Double scale) { var view = this.tv; view.vm.ScaleTo((float)scale); view = this.tv; view.skv.Margin = new Xamarin.Forms.Thickness(this.uniformMargin * DevicePlatform.scaleFactor * scale); }
    void IDisposable.Dispose() { cd.Dispose(); }
  }
}
