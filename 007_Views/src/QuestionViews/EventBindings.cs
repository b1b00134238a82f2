/*
 * Adapts Xamarin.Forms and SkiaSharp events to F# function values. For each event there is a
 * subscriber and an unsubscriber FSharpFunc, each of which adds or removes a delegate on its
 * stored target. A factory wraps a curried F# callback (sender, then args) into a .NET handler
 * through an adapter that forwards both arguments. Drawing closures scale an SKPicture from a
 * reference size to the canvas surface, and a size-change closure keeps the canvas at that
 * reference aspect ratio. Several IEnumerable<View> classes lazily yield popup layouts: a header
 * and footer framed by rules, or contents with an optional Close button.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Gjallarhorn;

using Views;
using Views.BasicViewsAndStyling;

using Xamarin.Forms;
using SkiaSharp.Views.Forms;
using SkiaSharp;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace QuestionViews {

  using SysColor = System.Drawing.Color;

  internal static partial class EventBindings {

    /// <summary>
    /// Derives the height from the canvas's current width and the reference ratio. For example, a
    /// 200x100 reference gives a ratio of 2, so a 300-wide canvas requests a height of 150. If
    /// referenceHeight is 0 and referenceWidth is positive, the float ratio becomes infinity and
    /// the requested height becomes 0.
    /// </summary>
    internal static void SetHeightFromAspectRatio(SkiaCanvasHolder holder, float referenceWidth, float referenceHeight) {
      var canvasView = holder.CanvasView;
      var aspectRatio = referenceWidth / referenceHeight;
      canvasView.HeightRequest = holder.CanvasView.Width / aspectRatio;
    }

    /// <summary>
    /// Runs once, before the first use of any static member of EventBindings, and sets the two
    /// PaddedPopupPage statics that popups built here rely on.
    /// </summary>
    static EventBindings() {
      PaddedPopupPage.UWPTitlebarHeight = 0.0;
      PaddedPopupPage.ShowAlwaysClose = 1;
    }

    internal sealed partial class TintPaintFactory : FSharpFunc<SysColor, SKPaint> {
      /// <summary>
      /// Supplies the CancelDisposable collection that each created paint is registered with.
      /// </summary>
      public SkiaCanvasHolder holder;

      /// <summary>
      /// In SrcIn mode the tint colour is kept only where the drawn content has alpha, so a
      /// picture's shape is recoloured in a single colour. The SKColor is built from R, G and B
      /// only, so any alpha in the System.Drawing colour is dropped. The paint is handed to
      /// holder.CancelDisposable rather than disposed here because the caller still draws with it.
      /// </summary>
      public override SKPaint Invoke(SysColor color) {
        var paint = new SKPaint();
        paint.ColorFilter = SKColorFilter.CreateBlendMode(new SKColor(color.R, color.G, color.B), SKBlendMode.SrcIn);
        holder.CancelDisposable.Add(paint);
        return paint;
      }
    }

    internal sealed class PaintSurfaceSubscriber : FSharpFunc<EventHandler<SKPaintSurfaceEventArgs>, Unit> {
      public SKCanvasView eventTarget;

      internal PaintSurfaceSubscriber(SKCanvasView eventTarget) {
        this.eventTarget = eventTarget;
      }

      /// <summary>
      /// Returning null is how F# Unit is represented, so these closures complete without a value.
      /// </summary>
      public override Unit Invoke(EventHandler<SKPaintSurfaceEventArgs> handler) {
        eventTarget.PaintSurface += handler;
        return null;
      }
    }

    internal sealed class PaintSurfaceUnsubscriber : FSharpFunc<EventHandler<SKPaintSurfaceEventArgs>, Unit> {
      public SKCanvasView eventTarget;

      internal PaintSurfaceUnsubscriber(SKCanvasView eventTarget) {
        this.eventTarget = eventTarget;
      }

      /// <summary>
      /// Removal works only with the same delegate instance that was subscribed, because each
      /// factory call wraps a new adapter and so produces a delegate that will not compare equal.
      /// </summary>
      public override Unit Invoke(EventHandler<SKPaintSurfaceEventArgs> handler) {
        eventTarget.PaintSurface -= handler;
        return null;
      }
    }

    internal sealed class PaintSurfaceHandlerAdapter {
      /// <summary>
      /// Curried as sender -&gt; args -&gt; unit, matching how F# code passes a two-argument event
      /// callback.
      /// </summary>
      public FSharpFunc<object, FSharpFunc<SKPaintSurfaceEventArgs, Unit>> callback;

      public PaintSurfaceHandlerAdapter(FSharpFunc<object, FSharpFunc<SKPaintSurfaceEventArgs, Unit>> callback) {
        this.callback = callback;
      }

      internal void Invoke(object sender, SKPaintSurfaceEventArgs args) {
        // InvokeFast applies both curried arguments in one call, instead of building the
        // intermediate partially applied closure.
        FSharpFunc<object, SKPaintSurfaceEventArgs>.InvokeFast<Unit>(callback, sender, args);
      }
    }

    internal sealed class PaintSurfaceHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<SKPaintSurfaceEventArgs, Unit>>, EventHandler<SKPaintSurfaceEventArgs>> {
      internal static readonly PaintSurfaceHandlerFactory Instance = new PaintSurfaceHandlerFactory();

      internal PaintSurfaceHandlerFactory() {
      }

      public override EventHandler<SKPaintSurfaceEventArgs> Invoke(FSharpFunc<object, FSharpFunc<SKPaintSurfaceEventArgs, Unit>> callback) {
        // A new adapter is created on every call, so callers must keep the returned handler if
        // they later need to unsubscribe it.
        return new EventHandler<SKPaintSurfaceEventArgs>(new PaintSurfaceHandlerAdapter(callback).Invoke);
      }
    }

    internal sealed class PictureDrawer : FSharpFunc<SKPaintSurfaceEventArgs, Unit> {
      public SKPicture skPicture;
      public float referenceWidth;
      public float referenceHeight;
      /// <summary>
      /// An F# None is null here, which the drawing code turns into a null paint for default
      /// drawing.
      /// </summary>
      public FSharpOption<SKPaint> skPaintOpt;

      internal PictureDrawer(SKPicture skPicture, float referenceWidth, float referenceHeight, FSharpOption<SKPaint> skPaintOpt) {
        this.skPicture = skPicture;
        this.referenceWidth = referenceWidth;
        this.referenceHeight = referenceHeight;
        this.skPaintOpt = skPaintOpt;
      }

      /// <summary>
      /// The canvas is cleared first so that nothing from the previous frame shows through
      /// transparent parts of the picture. The scale maps reference units to device pixels
      /// independently on each axis. For example, a 600x300 pixel surface with a 200x100 reference
      /// gives scale 3,3, while a 600x200 surface gives 3,2 and stretches the picture.
      /// </summary>
      public override Unit Invoke(SKPaintSurfaceEventArgs args) {
        var canvas = args.Surface.Canvas;
        canvas.Clear();
        // DeviceClipBounds is measured in surface pixels, so the picture fills the surface
        // whatever the view's device-independent size is.
        int width = canvas.DeviceClipBounds.Width;
        int height = canvas.DeviceClipBounds.Height;
        float scaleX = width / referenceWidth;
        float scaleY = height / referenceHeight;
        var matrix = SKMatrix.CreateScale(scaleX, scaleY);
        // The optional tint paint, such as one from TintPaintFactory, is used when present.
        var paint = skPaintOpt != null ? skPaintOpt.Value : null;
        canvas.DrawPicture(skPicture, ref matrix, paint);
        return null;
      }
    }

    internal sealed class SizeChangedSubscriber : FSharpFunc<EventHandler, Unit> {
      public SKCanvasView eventTarget;

      internal SizeChangedSubscriber(SKCanvasView eventTarget) {
        this.eventTarget = eventTarget;
      }

      public override Unit Invoke(EventHandler handler) {
        eventTarget.SizeChanged += handler;
        return null;
      }
    }

    internal sealed class SizeChangedUnsubscriber : FSharpFunc<EventHandler, Unit> {
      public SKCanvasView eventTarget;

      internal SizeChangedUnsubscriber(SKCanvasView eventTarget) {
        this.eventTarget = eventTarget;
      }

      public override Unit Invoke(EventHandler handler) {
        eventTarget.SizeChanged -= handler;
        return null;
      }
    }

    internal sealed class SizeChangedHandlerAdapter {
      public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

      public SizeChangedHandlerAdapter(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) {
        this.callback = callback;
      }

      internal void Invoke(object sender, EventArgs args) {
        FSharpFunc<object, EventArgs>.InvokeFast<Unit>(callback, sender, args);
      }
    }

    internal sealed class SizeChangedHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler> {
      internal static readonly SizeChangedHandlerFactory Instance = new SizeChangedHandlerFactory();

      internal SizeChangedHandlerFactory() {
      }

      public override EventHandler Invoke(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) {
        return new EventHandler(new SizeChangedHandlerAdapter(callback).Invoke);
      }
    }

    internal sealed partial class SizeChangedRedrawer : FSharpFunc<EventArgs, Unit> {
      public SkiaCanvasHolder holder;
      public float referenceWidth;
      public float referenceHeight;

      /// <summary>
      /// The event arguments are ignored; every size change recomputes HeightRequest from the new
      /// width so the canvas keeps the reference proportions.
      /// </summary>
      public override Unit Invoke(EventArgs args) {
        SetHeightFromAspectRatio(holder, referenceWidth, referenceHeight);
        return null;
      }
    }

    internal sealed class TappedSubscriber : FSharpFunc<EventHandler, Unit> {
      public TapGestureRecognizer eventTarget;

      internal TappedSubscriber(TapGestureRecognizer eventTarget) {
        this.eventTarget = eventTarget;
      }

      public override Unit Invoke(EventHandler handler) {
        eventTarget.Tapped += handler;
        return null;
      }
    }

    internal sealed class TappedUnsubscriber : FSharpFunc<EventHandler, Unit> {
      public TapGestureRecognizer eventTarget;

      internal TappedUnsubscriber(TapGestureRecognizer eventTarget) {
        this.eventTarget = eventTarget;
      }

      public override Unit Invoke(EventHandler handler) {
        eventTarget.Tapped -= handler;
        return null;
      }
    }

    internal sealed class TappedHandlerAdapter {
      public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

      public TappedHandlerAdapter(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) {
        this.callback = callback;
      }

      /// <summary>
      /// Follows the same forwarding pattern as the other adapters, for
      /// TapGestureRecognizer.Tapped.
      /// </summary>
      internal void Invoke(object sender, EventArgs args) {
        FSharpFunc<object, EventArgs>.InvokeFast<Unit>(callback, sender, args);
      }
    }

    internal sealed class TappedHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler> {
      internal static readonly TappedHandlerFactory Instance = new TappedHandlerFactory();

      internal TappedHandlerFactory() {
      }

      /// <summary>
      /// Each call yields a new delegate, so the same instance must be passed to TappedUnsubscriber
      /// for removal to work.
      /// </summary>
      public override EventHandler Invoke(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) {
        return new EventHandler(new TappedHandlerAdapter(callback).Invoke);
      }
    }

    internal sealed class ToggledSubscriber : FSharpFunc<EventHandler<ToggledEventArgs>, Unit> {
      public StyledSwitch eventTarget;

      internal ToggledSubscriber(StyledSwitch eventTarget) {
        this.eventTarget = eventTarget;
      }

      public override Unit Invoke(EventHandler<ToggledEventArgs> handler) {
        eventTarget.Toggled += handler;
        return null;
      }
    }

    internal sealed class ToggledUnsubscriber : FSharpFunc<EventHandler<ToggledEventArgs>, Unit> {
      public StyledSwitch eventTarget;

      internal ToggledUnsubscriber(StyledSwitch eventTarget) {
        this.eventTarget = eventTarget;
      }

      public override Unit Invoke(EventHandler<ToggledEventArgs> handler) {
        eventTarget.Toggled -= handler;
        return null;
      }
    }

    internal sealed class ToggledHandlerAdapter {
      public FSharpFunc<object, FSharpFunc<ToggledEventArgs, Unit>> callback;

      public ToggledHandlerAdapter(FSharpFunc<object, FSharpFunc<ToggledEventArgs, Unit>> callback) {
        this.callback = callback;
      }

      /// <summary>
      /// ToggledEventArgs carries the switch's new state, which the callback receives along with
      /// the sender.
      /// </summary>
      internal void Invoke(object sender, ToggledEventArgs args) {
        FSharpFunc<object, ToggledEventArgs>.InvokeFast<Unit>(callback, sender, args);
      }
    }

    internal sealed class ToggledHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<ToggledEventArgs, Unit>>, EventHandler<ToggledEventArgs>> {
      internal static readonly ToggledHandlerFactory Instance = new ToggledHandlerFactory();

      internal ToggledHandlerFactory() {
      }

      public override EventHandler<ToggledEventArgs> Invoke(FSharpFunc<object, FSharpFunc<ToggledEventArgs, Unit>> callback) {
        return new EventHandler<ToggledEventArgs>(new ToggledHandlerAdapter(callback).Invoke);
      }
    }

    internal sealed class ToggledValueSetter : FSharpFunc<ToggledEventArgs, Unit> {
      public IMutatable<bool> target;

      internal ToggledValueSetter(IMutatable<bool> target) {
        this.target = target;
      }

      /// <summary>
      /// Copies the switch's new on or off state into target on every toggle, keeping the mutable
      /// in step with the switch.
      /// </summary>
      public override Unit Invoke(ToggledEventArgs args) {
        target.Value = args.Value;
        return null;
      }
    }

    internal sealed class FooterButtonSequence : IEnumerable<View> {
      public FSharpList<Button> footerButtons;

      public FooterButtonSequence(FSharpList<Button> footerButtons) {
        this.footerButtons = footerButtons;
      }

      /// <summary>
      /// Walks the F# list lazily and upcasts each Button to View, so a layout can take the buttons
      /// directly as children.
      /// </summary>
      public IEnumerator<View> GetEnumerator() {
        foreach (var button in footerButtons) {
          yield return button;
        }
      }

      IEnumerator IEnumerable.GetEnumerator() {
        return GetEnumerator();
      }
    }

    internal sealed class HeaderFooterSequence : IEnumerable<View> {
      public FSharpList<View> contents;
      public Labels.Header1 header;
      public StackLayout footer;

      public HeaderFooterSequence(FSharpList<View> contents, Labels.Header1 header, StackLayout footer) {
        this.contents = contents;
        this.header = header;
        this.footer = footer;
      }

      /// <summary>
      /// The order is header, rule, contents, rule, footer. Each enumeration creates new
      /// HorizontalLine instances, while the header, the footer and the content views are the same
      /// instances every time. A Thickness of (0, 10) gives the rules 10 units of vertical margin
      /// and no horizontal margin.
      /// </summary>
      public IEnumerator<View> GetEnumerator() {
        yield return header;
        var topLine = new HorizontalLine();
        topLine.Margin = new Thickness(0.0, 10.0);
        yield return topLine;
        foreach (var view in contents) {
          yield return view;
        }
        var bottomLine = new HorizontalLine();
        bottomLine.Margin = new Thickness(0.0, 10.0);
        yield return bottomLine;
        yield return footer;
      }

      IEnumerator IEnumerable.GetEnumerator() {
        return GetEnumerator();
      }
    }

    internal sealed class ClosePopUpAction : FSharpFunc<Unit, Unit> {
      internal static readonly ClosePopUpAction Instance = new ClosePopUpAction();

      internal ClosePopUpAction() {
      }

      /// <summary>
      /// Closes the current popup through XamarinHelpers; the shared Instance is wired to the Close
      /// button below.
      /// </summary>
      public override Unit Invoke(Unit unit) {
        XamarinHelpers.PopUp.close();
        return null;
      }
    }

    internal sealed class ContentsSequence : IEnumerable<View> {
      public FSharpList<View> contents;
      public bool showCloseButton;

      public ContentsSequence(FSharpList<View> contents, bool showCloseButton) {
        this.contents = contents;
        this.showCloseButton = showCloseButton;
      }

      /// <summary>
      /// Content views come first, and the Close button is appended last and aligned to the end of
      /// the row. A new button is created and wired to ClosePopUpAction.Instance on each
      /// enumeration, so enumerating twice gives two distinct buttons.
      /// </summary>
      public IEnumerator<View> GetEnumerator() {
        foreach (var view in contents) {
          yield return view;
        }
        if (showCloseButton) {
          var closeButton = new SizedButton.RoundedRed();
          closeButton.Text = "Close";
          XamarinHelpers.AddButtonClick(closeButton, ClosePopUpAction.Instance);
          closeButton.HorizontalOptions = LayoutOptions.End;
          yield return closeButton;
        }
      }

      IEnumerator IEnumerable.GetEnumerator() {
        return GetEnumerator();
      }
    }

    internal sealed class ClosePopUpAction2 : FSharpFunc<Unit, Unit> {
      internal static readonly ClosePopUpAction2 Instance = new ClosePopUpAction2();

      internal ClosePopUpAction2() {
      }

      /// <summary>
      /// Closes the current popup through the same XamarinHelpers call, again through a single
      /// shared Instance.
      /// </summary>
      public override Unit Invoke(Unit unit) {
        XamarinHelpers.PopUp.close();
        return null;
      }
    }
  }
}
