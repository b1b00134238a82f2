/*
 * Holds the app-wide navigation state as static fields: a history triple of current page record,
 * past records and future records, plus Gjallarhorn mutables for busy, back and forward flags,
 * refresh mode and current page. Static fields initialize once, in the order written, on first use
 * of the class. The signals are built from members of ViewModel.Navigation.
 */
using System;
using Gjallarhorn;
using Microsoft.FSharp.Core;
using Model.Navigation;
using Microsoft.FSharp.Collections;

namespace ViewModel.NavigationState
{
    internal static class Navigation
    {
        /// <summary>
        /// An empty immutable F# list; adding a page builds a new list and leaves this one
        /// untouched.
        /// </summary>
        internal static readonly FSharpList<NavPageRecord> BackStack = FSharpList<NavPageRecord>.Empty;
        internal static readonly FSharpList<NavPageRecord> ForwardStack = FSharpList<NavPageRecord>.Empty;
        /// <summary>
        /// The triple's order is current record, past records, future records; later fields of this
        /// type use the same layout.
        /// </summary>
        internal static readonly Tuple<NavPageRecord, FSharpList<NavPageRecord>, FSharpList<NavPageRecord>> InitialHistory = new Tuple<NavPageRecord, FSharpList<NavPageRecord>, FSharpList<NavPageRecord>>(ViewModel.Navigation.initPage, ViewModel.Navigation.PastPages, ViewModel.Navigation.FuturePages);
        /// <summary>
        /// readonly fixes only the reference; the Mutable's held value can still be replaced
        /// through its Value.
        /// </summary>
        internal static readonly IMutatable<Tuple<NavPageRecord, FSharpList<NavPageRecord>, FSharpList<NavPageRecord>>> HistoryMutable = new Gjallarhorn.Internal.Mutable<Tuple<NavPageRecord, FSharpList<NavPageRecord>, FSharpList<NavPageRecord>>>(ViewModel.Navigation.CurrentHistory);
        /// <summary>
        /// A plain object whose only role is its identity, so a lock statement can use it.
        /// </summary>
        internal static readonly object SyncRoot = new object();
        /// <summary>
        /// IsBusy, CanGoBack and CanGoForward all start false.
        /// </summary>
        internal static readonly IMutatable<bool> IsBusy = new Gjallarhorn.Internal.Mutable<bool>(false);
        internal static readonly IMutatable<bool> CanGoBack = new Gjallarhorn.Internal.Mutable<bool>(false);
        internal static readonly IMutatable<bool> CanGoForward = new Gjallarhorn.Internal.Mutable<bool>(false);
        internal static readonly ViewModel.Navigation.RefreshType DefaultRefresh = ViewModel.Navigation.RefreshType.Default;
        internal static readonly IMutatable<ViewModel.Navigation.RefreshType> RefreshMode = new Gjallarhorn.Internal.Mutable<ViewModel.Navigation.RefreshType>(ViewModel.Navigation.RefreshKind);
        internal static readonly ISignal<bool> CanGoBackSignal = ViewModel.Navigation.BackEnabledState.AsSignal;
        internal static readonly ISignal<bool> CanGoForwardSignal = ViewModel.Navigation.ForwardEnabledState.AsSignal;
        internal static readonly FSharpFunc<Tuple<NavPageRecord, FSharpList<NavPageRecord>, FSharpList<NavPageRecord>>, NavPageRecord> HistoryToPage = ViewModel.Navigation.PageRecordSelector.Instance;
        internal static readonly IMutatable<Tuple<NavPageRecord, FSharpList<NavPageRecord>, FSharpList<NavPageRecord>>> CurrentHistory = ViewModel.Navigation.currentHistoryFuture;
        /// <summary>
        /// SignalModule.map gives a derived signal that reruns ExtractCurrentRecord whenever
        /// HistoryState changes, so subscribers see only the current record.
        /// </summary>
        internal static readonly ISignal<NavPageRecord> CurrentPageSignal = Gjallarhorn.SignalModule.map<Tuple<NavPageRecord, FSharpList<NavPageRecord>, FSharpList<NavPageRecord>>, NavPageRecord>(ViewModel.Navigation.ExtractCurrentRecord, ViewModel.Navigation.HistoryState);
        internal static readonly Model.Navigation.NavPage BlankPage = Model.Navigation.NavPage.Blank;
        internal static readonly IMutatable<Model.Navigation.NavPage> PageMutable = new Gjallarhorn.Internal.Mutable<Model.Navigation.NavPage>(ViewModel.Navigation.CurrentPageValue);
    }
}
