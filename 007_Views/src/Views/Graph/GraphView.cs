/*
 * Builds a Skia canvas view that draws a machine graph and wires its input and painting to a graph
 * view model. Create constructs the view, then subscribes handlers to touch, pan, paint and
 * view-model invalidation events. The touch and pan wiring depends on the device platform. Each
 * subscription goes into the shared disposables holder so the subscriptions can be released
 * together.
 */
using System;
using System.Linq;
using CSharpMath;
using Xamarin.Forms;
using SkiaSharp.Views.Forms;
using SkiaSharp;
using FSUtils;
using ViewModel;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using Gjallarhorn;
using Microsoft.FSharp.Core.CompilerServices;
using Microsoft.FSharp.Reflection;
using QuestionViews;

namespace Views.Graph
{
  /// <summary>
  /// Display the info for a graph.
  /// </summary>
  public partial class GraphView : SkiaSharp.Views.Forms.SKCanvasView, IDisposable
  {
    /// <summary>
    /// Graph definition passed to the constructor by Create.
    /// </summary>
    internal ViewModel.FastGraphs.MachineGraph graphDef;
    /// <summary>
    /// Collects the subscription handles made in Create.
    /// </summary>
    internal SimpleCD disposables;

    /// <summary>
    /// Read by Create and SetAppear after construction.
    /// </summary>
    internal ViewModel.Graph.GraphVM viewModel = null;

    /// <summary>
    /// A new setter is built on each read and captures viewModel as it is at that moment, so read
    /// it only after the view is constructed.
    /// </summary>
    public Microsoft.FSharp.Core.FSharpFunc<int, Unit> SetAppear => new GraphInputBindings.AppearSetter(viewModel);

    public static GraphView Create(
      ViewModel.FastGraphs.MachineGraph graphDef,
      ViewModel.MutableVarHolder.MutableVarHolder mutables,
      bool authorized,
      bool interactable)
    {
      var gv = new GraphView(graphDef, mutables);
      var vm = gv.viewModel; var cd = gv.disposables;

      // Touch input is enabled only when all three hold: the view model has draggable points or
      // click-to-toggle items, and the caller passes both authorized and interactable.
      bool enableTouchEvents = vm.HasDraggablePointsOrClickToToggles & authorized & interactable;
      gv.EnableTouchEvents = enableTouchEvents;
      if (enableTouchEvents)
      {
        switch (DevicePlatform.deviceOS)
        {
          case PlatformType.OS.Android:
          case PlatformType.OS.iOS:
          case PlatformType.OS.Unknown: // treat as Android
            // On mobile, raw canvas touch events go to a single touch processor.
            cd.Add(CommonExtensions.SubscribeToObservable<SKTouchEventArgs>(
              RuntimeHelpers.CreateEvent<EventHandler<SKTouchEventArgs>, SKTouchEventArgs>(
                new GraphInputBindings.TouchAddBinding(gv),
                new GraphInputBindings.TouchRemoveBinding(gv),
                GraphInputBindings.TouchDelegateFactory.Instance),
              new GraphInputBindings.TouchProcessor(gv, vm)));
            break;
          case PlatformType.OS.macOS:
          case PlatformType.OS.packedWindows:
            // A mutable cell shared by the touch-drag handler and the pan handler so both see the
            // same zoom focus; a null FSharpOption means None, so it starts with no focus.
            FSharpRef<FSharpOption<System.Tuple<double, double>>> ZoomFocus = new FSharpRef<FSharpOption<System.Tuple<double, double>>>(null);
            cd.Add(CommonExtensions.SubscribeToObservable<SKTouchEventArgs>(
              RuntimeHelpers.CreateEvent<EventHandler<SKTouchEventArgs>, SKTouchEventArgs>(
                new GraphInputBindings.TouchAddHandler(gv),
                new GraphInputBindings.TouchRemoveHandler(gv),
                GraphInputBindings.TouchDelegateFactoryAlt.Instance),
              new GraphInputBindings.TouchDragStartHandler(gv, vm, ZoomFocus)));
            // On desktop, a pan gesture recognizer supplements touch; its events are subscribed on
            // the recognizer itself, not on the view.
            var panner = new PanGestureRecognizer();
            cd.Add(CommonExtensions.SubscribeToObservable<PanUpdatedEventArgs>(
              RuntimeHelpers.CreateEvent<EventHandler<PanUpdatedEventArgs>, PanUpdatedEventArgs>(
                new GraphInputBindings.PanAddBinding(panner),
                new GraphInputBindings.PanRemoveBinding(panner),
                GraphInputBindings.PanDelegateFactory.Instance),
              new GraphInputBindings.PanStatusHandler(gv, vm, ZoomFocus)));
            // Without attaching the recognizer to the view, the pan subscription above would never
            // receive events.
            gv.GestureRecognizers.Add(panner);
            break;
          default: throw new MatchFailureException("D:\\a\\1\\s\\XFViews\\ContentViews\\GraphV.fs", 49, 18);
        }
      }
      // The paint subscription is made regardless of touch settings. It receives authorized and
      // the disposables holder.
      cd.Add(CommonExtensions.SubscribeToObservable<SKPaintSurfaceEventArgs>(
        RuntimeHelpers.CreateEvent<EventHandler<SKPaintSurfaceEventArgs>, SKPaintSurfaceEventArgs>(
          new GraphInputBindings.PaintAddBinding(gv),
          new GraphInputBindings.PaintRemoveBinding(gv),
          GraphInputBindings.PaintDelegateFactory.Instance),
        new GraphInputBindings.PaintHandler(authorized, gv, vm, cd)));
      cd.Add(CommonExtensions.SubscribeToObservable<Unit>(vm.InvalidateSurface, new GraphInputBindings.InvalidateHandler(gv))); // allow recalculation from user input
      return gv;
    }
  }

}
