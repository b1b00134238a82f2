/*
 * Exposes the app's navigation state as static members that forward to NavigationState.Navigation,
 * and refreshes the current page on request. refreshCurrentPage reads refreshType: a FullReload
 * rewrites the history twice, first with a blank record and then with the stored one, keeping the
 * past and future lists. Any other case sets currentNavPage to Blank and then back to the old
 * page. RefreshType is a two-case union, a shared Default and a FullReload carrying a page record,
 * with structural equality and hashing. Two function objects are also defined: one takes the
 * current record from a history tuple, the other turns a SearchResult into its string.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;

using Model.Navigation;
using System.Collections;
using Gjallarhorn;
using EduTypes;

namespace ViewModel
{
    /// <summary>Navigation model</summary>
    public static partial class Navigation
    {
        /// <summary>
        /// These members forward to NavigationState.Navigation; the history tuple is (current page, past
        /// pages, future pages).
        /// </summary>
        internal static IMutatable<Tuple<NavPageRecord, FSharpList<NavPageRecord>, FSharpList<NavPageRecord>>> currentHistoryFuture => NavigationState.Navigation.HistoryMutable;
        internal static FSharpList<NavPageRecord> PastPages => NavigationState.Navigation.BackStack;
        internal static FSharpList<NavPageRecord> FuturePages => NavigationState.Navigation.ForwardStack;
        internal static Tuple<NavPageRecord, FSharpList<NavPageRecord>, FSharpList<NavPageRecord>> CurrentHistory => NavigationState.Navigation.InitialHistory;
        /// <summary>
        /// Shared lock object from the navigation state; callers that lock on Gate lock on
        /// NavigationState.Navigation.SyncRoot.
        /// </summary>
        internal static object Gate => NavigationState.Navigation.SyncRoot;
        internal static IMutatable<bool> BackEnabledState => NavigationState.Navigation.IsBusy;
        internal static IMutatable<bool> ForwardEnabledState => NavigationState.Navigation.CanGoBack;
        public static IMutatable<bool> refreshEnabled => NavigationState.Navigation.CanGoForward;
        internal static IMutatable<RefreshType> refreshType => NavigationState.Navigation.RefreshMode;
        internal static RefreshType RefreshKind => NavigationState.Navigation.DefaultRefresh;
        public static ISignal<bool> backEnabled => NavigationState.Navigation.CanGoBackSignal;
        public static ISignal<bool> forwardEnabled => NavigationState.Navigation.CanGoForwardSignal;
        public static ISignal<NavPageRecord> currentNavPageRecord => NavigationState.Navigation.CurrentPageSignal;
        /// <summary>
        /// Maps a (current, past, future) history tuple to its current record.
        /// </summary>
        internal static FSharpFunc<Tuple<NavPageRecord, FSharpList<NavPageRecord>, FSharpList<NavPageRecord>>, NavPageRecord> ExtractCurrentRecord => NavigationState.Navigation.HistoryToPage;
        internal static IMutatable<Tuple<NavPageRecord, FSharpList<NavPageRecord>, FSharpList<NavPageRecord>>> HistoryState => NavigationState.Navigation.CurrentHistory;
        public static IMutatable<NavPage> currentNavPage => NavigationState.Navigation.PageMutable;
        internal static NavPage CurrentPageValue => NavigationState.Navigation.BlankPage;

        public static void refreshCurrentPage()
        {
            // The refresh mode is read once; its case picks the refresh path.
            var aux = refreshType.Value;
            // Only FullReload takes this branch; Default falls through to the page reset below.
            if (aux is RefreshType.FullReload _npr)
            {
                NavPageRecord npr = _npr._npr;
                var hist = currentHistoryFuture.Value;
                var stuff2 = hist.Item2;
                var stuff3 = hist.Item3;
                // Writing a blank record first makes the next write a change even when npr equals
                // the record already shown.
                setcurrentHistory(NavPageRecord.Blank, stuff2, stuff3);
                // The stored record goes back with the same past and future lists, so back and
                // forward navigation are left as they were.
                setcurrentHistory(npr, stuff2, stuff3);
            }
            else
            {
                // The page is saved first, because the next line overwrites it.
                var page = currentNavPage.Value;
                // The Blank value in between makes the restore on the next line a change of value.
                currentNavPage.Value = NavPage.Blank;
                currentNavPage.Value = page;
            }
        }

        /// <summary>Type of refresh for the page's viewmodel</summary>
        [Serializable]
        [RequireQualifiedAccessAttribute]
        public abstract class RefreshType : IEquatable<RefreshType>, IStructuralEquatable
        {
            /// <summary>Unique default instance</summary>
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            internal static readonly RefreshType _unique_Default = new _Default();

            /// <summary>
            /// Internal, so cases can only be added from inside this assembly.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal RefreshType() { }

            /// <summary>Default is singular choice</summary>
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public static RefreshType Default { [CompilationMappingAttribute(SourceConstructFlags.UnionCase, 0)] get { return _unique_Default; } }
            /// <summary>FullReload takes NavPageRecord of the currently loaded page</summary>
            [CompilationMappingAttribute(SourceConstructFlags.UnionCase, 1)]
            public static RefreshType NewFullReload(NavPageRecord _npr) { return new FullReload(_npr); }

            /// <summary>Print formatting</summary>
            public override string ToString()
            { return FSUtils.ToStr.anyToString(this); }

            /// <summary>
            /// FullReload seeds num with 1 and adds the record's hash, so a record hash of 10 gives
            /// -1640531527 + (10 + 64 + 0) = -1640531453.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            { var obj = this; if ((obj) != null)
                { if ((obj) is RefreshType.FullReload fr)
                    { var num = 1;
                        num = -1640531527 + (fr._npr.GetHashCode(comp) + (num << 6) + (num >> 2));
                        return num; }
                    // Default carries no data, so every Default hashes to 0.
                    return 0; }
                return 0; }
            /// <summary>Hashing the value with the generic equality comparer</summary>
            public sealed override int GetHashCode() { return GetHashCode(LanguagePrimitives.GenericEqualityComparer); }
            /// <summary>
            /// Different runtime types are never equal; two FullReload values compare their records
            /// with comp, and two Default values are equal.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            { if ((this) != null)
                { if (obj is RefreshType dd)
                    { return this.GetType() != dd.GetType()
                            ? false
                            : (this) is FullReload ? ((FullReload)(object)this)._npr.Equals(((FullReload)(object)dd)._npr, comp) : true; }
                    return false; }
                // Reached only when this is null; it is then equal only to null.
                return ((obj) == null); }
            ///<summary>Equals method needed for the Equals operator support</summary>
            public bool Equals(RefreshType obj)
            { return this != null
                ? obj != null
                        ? this.GetType() != obj.GetType()
                                ? false
                                : (this) is FullReload ? ((FullReload)(object)this)._npr.Equals(((FullReload)(object)obj)._npr) : true
                        : false
                : obj == null; }
            /// <summary>Checks for potential equality, and equality, a recursive type should override these methods</summary>
            public sealed override bool Equals(object obj)
            { if (obj is RefreshType dd)
                { return Equals(dd); }
                // Any object that is not a RefreshType, including null, is unequal.
                return false; }

            /// <summary>
            /// Case with no data; its one instance is _unique_Default, returned by Default.
            /// </summary>
            [Serializable]
            [System.Runtime.CompilerServices.SpecialName]
            internal class _Default : RefreshType {
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
                internal _Default() : base() { } }

            /// <summary>FullReload takes NavPageRecord of the currently loaded page</summary>
            [Serializable]
            [System.Runtime.CompilerServices.SpecialName]
            public class FullReload : RefreshType
            {
                /// <summary>
                /// Page record to restore on a full reload, set once by the constructor.
                /// </summary>
                [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
                internal readonly NavPageRecord _npr;
                [System.Diagnostics.DebuggerNonUserCodeAttribute()]
                internal FullReload(NavPageRecord _npr) : base() { this._npr = _npr; }
            }
        }

        /// <summary>Returns the current page record of a navigation history</summary>
        [Serializable]
        internal sealed class PageRecordSelector : FSharpFunc<Tuple<NavPageRecord, FSharpList<NavPageRecord>, FSharpList<NavPageRecord>>, NavPageRecord>
        {
            /// <summary>
            /// The function is stateless, so one shared instance serves every caller.
            /// </summary>
            internal static readonly PageRecordSelector Instance = new PageRecordSelector();
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal PageRecordSelector() { }
            /// <summary>
            /// Item1 of the history tuple is the current page record.
            /// </summary>
            public override NavPageRecord Invoke(Tuple<NavPageRecord, FSharpList<NavPageRecord>, FSharpList<NavPageRecord>> aSM)
            => aSM.Item1;
        }

        /// <summary>Returns SearchResult as string</summary>
        [Serializable]
        internal sealed class SearchResultToString : FSharpFunc<SearchResult, string>
        {
            /// <summary>
            /// Stateless, so one shared instance serves every caller.
            /// </summary>
            internal static readonly SearchResultToString Instance = new SearchResultToString();
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal SearchResultToString() { }
            /// <summary>
            /// Relies on SearchResult's own ToString for the text.
            /// </summary>
            public override string Invoke(SearchResult sr)
            => sr.ToString();
        }
    }
}
