/*
 * Holds three values built once on first use: the synchronization context current at that moment,
 * an async step that switches to the context in Views.XamarinHelpers.uiCtx, and a disposable timer
 * made from that module's factory.
 */
namespace Views.UiThread
{
  internal static class XamarinHelpers
  {
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::System.Threading.SynchronizationContext SyncContext;
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> SwitchToUiContext;
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly global::FSUtils.DisposableTimer UiTimer;
    static XamarinHelpers()
    {
      // Current is read on whichever thread first touches this class. The first access must come
      // from the UI thread for SyncContext to hold the UI context; on a thread with no context it
      // stays null.
      global::System.Threading.SynchronizationContext currentContext = global::System.Threading.SynchronizationContext.Current;
      SyncContext = currentContext;
      global::Microsoft.FSharp.Control.FSharpAsync<global::Microsoft.FSharp.Core.Unit> switchToUi = global::Microsoft.FSharp.Control.FSharpAsync.SwitchToContext(global::Views.XamarinHelpers.uiCtx);
      SwitchToUiContext = switchToUi;
      global::FSUtils.DisposableTimer timer;
      timer = (new global::FSUtils.DisposableTimer(global::Views.XamarinHelpers.DisposableTimer.DisposableTimerFactory.FactoryInstance));
      UiTimer = timer;
    }
  }
}
