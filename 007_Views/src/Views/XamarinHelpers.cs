/*
 * Helpers that connect Gjallarhorn signals and F# functions and asyncs to Xamarin.Forms views,
 * grids, buttons, spans and alerts, with each UI update run on the main thread. Signal bindings
 * wrap the callback so that any value arriving off the main thread is posted through
 * Device.BeginInvokeOnMainThread. Async work, as in the button, message label and rendering-timer
 * helpers, returns to the UI through switchToUiCtx. The same colour triple (76, 86, 160) is the
 * default for tappable spans and the fallback search-result colour. A frame timer is chosen by
 * DisposableTimerFactory: the platform rendering event when DevicePlatform provides one, otherwise
 * a Device timer at about 60 ticks per second.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using XF = Xamarin.Forms;
using Gjallarhorn;
using FSUtils;
using EduTypes;


namespace Views
{
    public static partial class XamarinHelpers
    {
        /// <summary>
        /// Forwards the synchronization context held by Views.UiThread.XamarinHelpers, so callers
        /// here and elsewhere share the one UI context.
        /// </summary>
        public static SynchronizationContext uiCtx => global::Views.UiThread.XamarinHelpers.SyncContext;

        /// <summary>
        /// F# async that moves the rest of a workflow onto the UI context. Every async helper below
        /// binds it before touching a view.
        /// </summary>
        public static FSharpAsync<Unit> switchToUiCtx => global::Views.UiThread.XamarinHelpers.SwitchToUiContext;

        /// <summary>
        /// Subscribes f to the signal and also calls f once with the signal's current value. Both
        /// the subscription and that first call run f on the main thread, directly when already
        /// there, otherwise posted. The returned disposable ends only the subscription.
        /// </summary>
        public static IDisposable bindUi<T>(FSharpFunc<T, Unit> f, ISignal<T> signal)
        {
            // Returning null is the F# unit value. When posted, f runs later and its result is
            // discarded.
            FSharpFunc<T, Unit> fWrap = FuncConvert.FromFunc<T, Unit>(value =>
            {
                if (XF.Device.IsInvokeRequired)
                {
                    XF.Device.BeginInvokeOnMainThread(() => f.Invoke(value));
                    return null;
                }
                return f.Invoke(value);
            });
            // The subscription is made before the current value is read, so a change between the
            // two steps still reaches f, possibly as well as the initial call.
            IDisposable disp = SignalModule.Subscription.create(fWrap, signal);

            // Be sure current value is handled on the UI thread
            T v = signal.Value;
            if (XF.Device.IsInvokeRequired)
            {
                XF.Device.BeginInvokeOnMainThread(() => f.Invoke(v));
            }
            else
            {
                f.Invoke(v);
            }

            return disp;
        }

        /// <summary>
        /// Same behaviour as bindUi, but the callback is attached through
        /// CommonExtensions.AddToObservable and nothing is returned to dispose, so the binding
        /// cannot be removed here.
        /// </summary>
        public static void bindUiWithAdd<T>(FSharpFunc<T, Unit> f, ISignal<T> signal)
        {
            FSharpFunc<T, Unit> fWrap = FuncConvert.FromFunc<T, Unit>(value =>
            {
                if (XF.Device.IsInvokeRequired)
                {
                    XF.Device.BeginInvokeOnMainThread(() => f.Invoke(value));
                    return null;
                }
                return f.Invoke(value);
            });
            CommonExtensions.AddToObservable(signal, fWrap);

            // Be sure current value is handled on the UI thread
            T v = signal.Value;
            if (XF.Device.IsInvokeRequired)
            {
                XF.Device.BeginInvokeOnMainThread(() => f.Invoke(v));
                return;
            }
            f.Invoke(v);
        }

        /// <summary>
        /// Places views in row r, one per column. A null entry leaves its column empty but still
        /// takes up an index. For example, [a; null; b] puts a in column 0 and b in column 2.
        /// </summary>
        public static void AddRowViews(XF.Grid t, int r, IEnumerable<XF.View> l)
        {
            int i = 0;
            foreach (XF.View v in l)
            {
                if (v != null)
                {
                    t.Children.Add(v, i, r);
                }
                i++;
            }
        }

        /// <summary>
        /// Each inner sequence becomes one row, numbered from 0 in order, with nulls skipped as in
        /// AddRowViews.
        /// </summary>
        public static void AddRowsOfViews(XF.Grid t, IEnumerable<IEnumerable<XF.View>> l)
        {
            int r = 0;
            foreach (IEnumerable<XF.View> row in l)
            {
                AddRowViews(t, r, row);
                r++;
            }
        }

        /// <summary>
        /// Column version of AddRowViews: views go down column c from row 0, and null entries leave
        /// gaps.
        /// </summary>
        public static void AddColumnViews(XF.Grid t, int c, IEnumerable<XF.View> l)
        {
            int i = 0;
            foreach (XF.View v in l)
            {
                if (v != null)
                {
                    t.Children.Add(v, c, i);
                }
                i++;
            }
        }

        /// <summary>
        /// Adds a new recognizer on each call, so calling this twice on one view runs f twice per
        /// tap.
        /// </summary>
        public static void AddTapGesture(XF.View t, FSharpFunc<Unit, Unit> f)
        {
            XF.TapGestureRecognizer tgr = new XF.TapGestureRecognizer();
            tgr.Tapped += (sender, e) => f.Invoke(null);
            t.GestureRecognizers.Add(tgr);
        }

        /// <summary>
        /// Each call adds one more handler, so f runs once per registration on every click.
        /// </summary>
        public static void AddButtonClick(XF.Button t, FSharpFunc<Unit, Unit> f)
        {
            t.Clicked += (sender, e) => f.Invoke(null);
        }

        /// <summary>
        /// Disables the button, runs the async returned by f, then switches to the UI context and
        /// re-enables it. The button stays disabled for the whole run, which blocks repeated
        /// clicks. f is invoked at once on the calling thread to build the async, and any code it
        /// runs directly happens before the workflow starts.
        /// </summary>
        internal static void DisableButtonDuring(XF.Button t, FSharpFunc<Unit, FSharpAsync<Unit>> f)
        {
            t.IsEnabled = false;
            FSharpAsync<Unit> fAsync = f.Invoke(null);
            // Delay keeps the composed workflow cold until Start, so the chain runs fAsync, then
            // switchToUiCtx, then re-enables the button.
            FSharpAsync<Unit> fUnitAsync = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
                FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ =>
                    ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(fAsync,
                        FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(__ =>
                            ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(switchToUiCtx,
                                FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(___ =>
                                {
                                    // Runs after switchToUiCtx, because IsEnabled must be set on
                                    // the UI thread.
                                    t.IsEnabled = true;
                                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                                }))))));

            // Do this work on a background thread
            FSharpAsync.Start(fUnitAsync, null);
        }

        /// <summary>
        /// The button is passed along so DisableButtonDuring can toggle it for the length of each
        /// click's async work.
        /// </summary>
        public static void AddButtonAsyncClick(XF.Button t, FSharpFunc<Unit, FSharpAsync<Unit>> f)
        {
            t.Clicked += (sender, e) => DisableButtonDuring(t, f);
        }

        /// <summary>
        /// In the F# options, null means None. With no colour the text uses RGB (76, 86, 160). The
        /// span is underlined unless underline is given as Some false: None and Some true both
        /// underline.
        /// </summary>
        public static XF.Span CreateTappableSpan(
            string text,
            FSharpFunc<Unit, Unit> tapped,
            [OptionalArgument] FSharpOption<XF.Color> color,
            [OptionalArgument] FSharpOption<bool> underline)
        {
            XF.Span span = new XF.Span();
            span.Text = text;
            span.TextColor = color != null ? color.Value : XF.Color.FromRgb(76, 86, 160);
            bool noUnderline = underline != null && !underline.Value;
            if (!noUnderline)
            {
                span.TextDecorations = XF.TextDecorations.Underline;
            }
            XF.TapGestureRecognizer tgr = new XF.TapGestureRecognizer();
            tgr.Tapped += (sender, e) => tapped.Invoke(null);
            span.GestureRecognizers.Add(tgr);
            return span;
        }

        /// <summary>
        /// Copies the spans in order into a new FormattedString. The sequence is enumerated once.
        /// </summary>
        public static XF.FormattedString CreateFormattedString(IEnumerable<XF.Span> spans)
        {
            XF.FormattedString newFS = new XF.FormattedString();
            IList<XF.Span> target = newFS.Spans;
            foreach (XF.Span span in spans)
            {
                target.Add(span);
            }
            return newFS;
        }

        /// <summary>
        /// Packs three ways of showing an alert on page a. The simple alert starts DisplayAlert
        /// with an OK button and does not wait for it. The other two wrap the returned task as F#
        /// async, yielding true when the first button ("OK" or "Delete") is pressed and false on
        /// Cancel.
        /// </summary>
        public static DisplayAlert CreateDisplayAlert(XF.Page a)
        {
            Func<Tuple<string, string>, Unit> simple = m =>
            {
                a.DisplayAlert(m.Item1, m.Item2, "OK");
                return null;
            };
            Func<Tuple<string, string>, FSharpAsync<bool>> okCancel =
                m => FSharpAsync.AwaitTask(a.DisplayAlert(m.Item1, m.Item2, "OK", "Cancel"));
            Func<Tuple<string, string>, FSharpAsync<bool>> deleteCancel =
                m => FSharpAsync.AwaitTask(a.DisplayAlert(m.Item1, m.Item2, "Delete", "Cancel"));
            return new DisplayAlert(
                FuncConvert.FromFunc(simple),
                FuncConvert.FromFunc(okCancel),
                FuncConvert.FromFunc(deleteCancel));
        }

        /// <summary>
        /// Gives "" instead of null when the entry has no text, so callers can use string
        /// operations without a null check.
        /// </summary>
        public static string GetEntryText(XF.Entry a)
        {
            string info = a.Text;
            if (string.Equals(info, null))
            {
                return "";
            }
            return info;
        }

        /// <summary>
        /// Editor counterpart of GetEntryText, with the same rule of "" for null text.
        /// </summary>
        public static string GetEditorText(XF.Editor a)
        {
            string info = a.Text;
            if (string.Equals(info, null))
            {
                return "";
            }
            return info;
        }

        /// <summary>
        /// Label for one status message: the error text shows in red, the success text in green,
        /// and the label hides itself after a delay.
        /// </summary>
        public class MsgLabel : XF.Label
        {
            public void Show(FSharpResult<string, string> result, [OptionalArgument] FSharpOption<double> showSeconds)
            {
                // None means a 5-second display. Positive infinity keeps the message until it is
                // replaced.
                double s = showSeconds != null ? showSeconds.Value : 5.0;
                string msg;
                XF.Color clr;
                if (result.IsError)
                {
                    msg = result.ErrorValue;
                    clr = XF.Color.Red;
                }
                else
                {
                    msg = result.ResultValue;
                    clr = XF.Color.Green;
                }
                // An empty or null message hides the label at once, yet it still sets the text and
                // colour.
                this.IsVisible = !string.IsNullOrEmpty(msg);
                this.Text = msg;
                this.TextColor = clr;
                if (double.IsPositiveInfinity(s))
                {
                    return;
                }
                // Returning false makes the timer fire only once. The hide is posted to the main
                // thread, since the timer callback may run elsewhere.
                XF.Device.StartTimer(TimeSpan.FromSeconds(s), () =>
                {
                    XF.Device.BeginInvokeOnMainThread(() => this.IsVisible = false);
                    return false;
                });
            }

            /// <summary>
            /// Cold async: it does nothing until run. When run, it switches to the UI context and
            /// then calls Show, so it can be used from background workflows.
            /// </summary>
            public FSharpAsync<Unit> ShowAsync(FSharpResult<string, string> result, [OptionalArgument] FSharpOption<double> showSeconds)
            {
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
                    FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ =>
                        ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(switchToUiCtx,
                            FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(__ =>
                            {
                                this.Show(result, showSeconds);
                                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                            }))));
            }

            /// <summary>
            /// Shows each Some result through Show, while None hides and clears the label. Because
            /// bindUi also handles the current value, the label reflects the signal as soon as it
            /// is bound.
            /// </summary>
            public IDisposable BindToResultSignal(ISignal<FSharpOption<FSharpResult<string, string>>> s, [OptionalArgument] FSharpOption<double> showSeconds)
            {
                return bindUi(FuncConvert.FromFunc<FSharpOption<FSharpResult<string, string>>, Unit>(resultOpt =>
                {
                    if (resultOpt != null)
                    {
                        this.Show(resultOpt.Value, showSeconds);
                        return null;
                    }
                    this.IsVisible = false;
                    this.Text = "";
                    return null;
                }), s);
            }

            /// <summary>
            /// Builds a label that shows errormsg in red and never hides it, by passing positive
            /// infinity as the display time.
            /// </summary>
            public static MsgLabel FixedError(string errormsg)
            {
                MsgLabel label = new MsgLabel();
                label.Show(FSharpResult<string, string>.NewError(errormsg), FSharpOption<double>.Some(double.PositiveInfinity));
                return label;
            }
        }

        /// <summary>
        /// Repeating Device timer that calls f about every 16.7 ms (1000/60), roughly 60 times a
        /// second, until disposed.
        /// </summary>
        internal class XFDisposableTimer : IDisposable
        {
            internal bool exists;

            internal XFDisposableTimer(FSharpFunc<Unit, Unit> f)
            {
                exists = true;
                // The callback returns exists, so after Dispose the next tick skips f and returns
                // false, which stops the timer. One tick interval can pass before it stops.
                XF.Device.StartTimer(TimeSpan.FromMilliseconds(1000.0 / 60.0), () => { if (exists) f.Invoke(null); return exists; });
            }

            void IDisposable.Dispose()
            {
                exists = false;
            }
        }

        /// <summary>
        /// Frame timer that calls f on each platform rendering event instead of on a fixed
        /// interval.
        /// </summary>
        internal class XFRenderingEventTimer : IDisposable
        {
            internal DevicePlatform.DotNetEventWorkaround renderingEvent;
            /// <summary>
            /// The handler is kept so that the very same delegate instance can be passed to
            /// unsubscribe when disposing.
            /// </summary>
            internal EventHandler<object> Handler;

            internal XFRenderingEventTimer(FSharpFunc<Unit, Unit> f, DevicePlatform.DotNetEventWorkaround renderingEvent)
            {
                this.renderingEvent = renderingEvent;
                this.Handler = (sender, args) => f.Invoke(null);
                renderingEvent.subscribe.Invoke(this.Handler);
            }

            void IDisposable.Dispose()
            {
                // Unsubscribing is sent to the UI context and started without waiting. Dispose
                // returns at once, and f may still fire until the unsubscribe runs.
                FSharpAsync<Unit> work = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
                    FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ =>
                        ExtraTopLevelOperators.DefaultAsyncBuilder.Bind(switchToUiCtx,
                            FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(__ =>
                            {
                                renderingEvent.unsubscribe.Invoke(Handler);
                                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                            }))));
                FSharpAsync.Start(work, null);
            }
        }

        /// <summary>
        /// Holds the three alert functions built by CreateDisplayAlert, or the no-op set from None,
        /// so code can show alerts without a page reference.
        /// </summary>
        public class DisplayAlert
        {
            internal FSharpFunc<Tuple<string, string>, Unit> simple;
            internal FSharpFunc<Tuple<string, string>, FSharpAsync<bool>> okCancel;
            internal FSharpFunc<Tuple<string, string>, FSharpAsync<bool>> deleteCancel;

            public DisplayAlert(
                FSharpFunc<Tuple<string, string>, Unit> simple,
                FSharpFunc<Tuple<string, string>, FSharpAsync<bool>> okCancel,
                FSharpFunc<Tuple<string, string>, FSharpAsync<bool>> deleteCancel)
            {
                this.simple = simple;
                this.okCancel = okCancel;
                this.deleteCancel = deleteCancel;
            }

            /// <summary>
            /// Returns a function that binds a signal of optional messages to alerts titled title.
            /// It returns the disposable from bindUi. Some msg first runs the action, if given, and
            /// then shows the simple alert. None shows nothing.
            /// </summary>
            public FSharpFunc<ISignal<FSharpOption<string>>, IDisposable> BindToSignal(string title, [OptionalArgument] FSharpOption<FSharpFunc<Unit, Unit>> action)
            {
                return FuncConvert.FromFunc<ISignal<FSharpOption<string>>, IDisposable>(s =>
                    bindUi(FuncConvert.FromFunc<FSharpOption<string>, Unit>(opt =>
                    {
                        if (opt == null)
                        {
                            return null;
                        }
                        string msg = opt.Value;
                        // Run the action (if present)
                        if (action != null)
                        {
                            action.Value.Invoke(null);
                        }
                        // And then show the message
                        return simple.Invoke(new Tuple<string, string>(title, msg));
                    }), s));
            }

            /// <summary>
            /// Alert set that does nothing. Both question alerts complete with false, as if Cancel
            /// had been pressed. A new instance is built on each access.
            /// </summary>
            public static DisplayAlert None
            {
                get
                {
                    FSharpFunc<Tuple<string, string>, Unit> simple =
                        FuncConvert.FromFunc<Tuple<string, string>, Unit>(_ => null);
                    FSharpFunc<Tuple<string, string>, FSharpAsync<bool>> fNone =
                        FuncConvert.FromFunc<Tuple<string, string>, FSharpAsync<bool>>(_ =>
                            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
                                FuncConvert.FromFunc<Unit, FSharpAsync<bool>>(__ =>
                                    ExtraTopLevelOperators.DefaultAsyncBuilder.Return(false))));
                    return new DisplayAlert(simple, fNone, fNone);
                }
            }
        }

        [RequireQualifiedAccess]
        public static partial class PopUp
        {
            /// <summary>
            /// Returns a function that ties a disposable to popup p, disposing it when p raises
            /// Disappearing. Each call adds another handler to p.
            /// </summary>
            public static FSharpFunc<IDisposable, Unit> onClosed(Rg.Plugins.Popup.Pages.PopupPage p)
            {
                Func<IDisposable, Unit> cleanup = disp =>
                {
                    p.Disappearing += (sender, e) => disp.Dispose();
                    return null;
                };
                return FuncConvert.FromFunc(cleanup);
            }
        }

        [RequireQualifiedAccess]
        public static class DisposableTimer
        {
            /// <summary>
            /// Forwards the UI timer defined in Views.UiThread.XamarinHelpers.
            /// </summary>
            public static global::FSUtils.DisposableTimer XamarinFormsTimer => global::Views.UiThread.XamarinHelpers.UiTimer;

            /// <summary>
            /// F# function object from callback to timer. FactoryInstance is the shared instance,
            /// and the class has no state of its own.
            /// </summary>
            internal sealed class DisposableTimerFactory : FSharpFunc<FSharpFunc<Unit, Unit>, IDisposable>
            {
                internal static readonly DisposableTimerFactory FactoryInstance = new DisposableTimerFactory();

                internal DisposableTimerFactory()
                {
                }

                public override IDisposable Invoke(FSharpFunc<Unit, Unit> f)
                {
                    // A null option means the platform has no rendering event, so the fixed-rate
                    // Device timer is used instead.
                    if (DevicePlatform.renderingEvent == null)
                    {
                        return new XFDisposableTimer(f);
                    }
                    DevicePlatform.DotNetEventWorkaround renderingEvent = DevicePlatform.renderingEvent.Value;
                    return new XFRenderingEventTimer(f, renderingEvent);
                }
            }
        }

        [AutoOpen]
        public static class ExtendXFColor
        {
            /// <summary>
            /// Copies red, green and blue from System.Drawing.Color. Its alpha is dropped, so the
            /// result is always opaque.
            /// </summary>
            public static XF.Color ToXamarinColor(Color c)
            {
                return XF.Color.FromRgb(c.R, c.G, c.B);
            }

            /// <summary>
            /// Folders and documents are grey; questions and random lists red, graph panels and tests
            /// blue, as their frames in documents. For those, the accent is the plain colour from
            /// SearchResultPlainColor lightened with AddLuminosity. Keep the two switches in step. The default branch also
            /// covers any tag not listed.
            /// </summary>
            public static XF.Color SearchResultAccentColor(EduTypes.SearchResult sr)
            {
                switch (sr.Tag)
                {
                    case EduTypes.SearchResult.Tags.Folder:
                    case EduTypes.SearchResult.Tags.Document:
                        return XF.Color.FromRgb(242, 242, 242);
                    case EduTypes.SearchResult.Tags.Question:
                    case EduTypes.SearchResult.Tags.RandomQuestionList:
                        return XF.Color.FromRgb(150, 45, 62).AddLuminosity(0.55);
                    case EduTypes.SearchResult.Tags.GPanel:
                    case EduTypes.SearchResult.Tags.Test:
                    default:
                        return XF.Color.FromRgb(76, 86, 160).AddLuminosity(0.45);
                }
            }

            /// <summary>
            /// Folders and documents use Xamarin's Gray here, while the accent for them is the
            /// near-white (242, 242, 242) rather than a lightened Gray.
            /// </summary>
            public static XF.Color SearchResultPlainColor(EduTypes.SearchResult sr)
            {
                switch (sr.Tag)
                {
                    case EduTypes.SearchResult.Tags.Folder:
                    case EduTypes.SearchResult.Tags.Document:
                        return XF.Color.Gray;
                    case EduTypes.SearchResult.Tags.Question:
                    case EduTypes.SearchResult.Tags.RandomQuestionList:
                        return XF.Color.FromRgb(150, 45, 62);
                    case EduTypes.SearchResult.Tags.GPanel:
                    case EduTypes.SearchResult.Tags.Test:
                    default:
                        return XF.Color.FromRgb(76, 86, 160);
                }
            }
        }
    }
}
