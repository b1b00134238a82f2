using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Model.Navigation;
using EduTypes;

namespace ViewModel
{
    /// <summary>
    /// The page history: the current page, the pages behind it (most recent first) that the back
    /// button walks, and the pages ahead of it that the forward button walks.
    /// </summary>
    public static partial class Navigation
    {
        /// <summary>The page shown before the start decides where to go.</summary>
        internal static NavPageRecord initPage => NavPageRecord.Blank;

        /// <summary>Sets the whole history at once, and whether back and forward can be used.</summary>
        internal static void setcurrentHistory(NavPageRecord current, FSharpList<NavPageRecord> past, FSharpList<NavPageRecord> future)
        {
            lock (Gate)
            {
                currentHistoryFuture.Value = new Tuple<NavPageRecord, FSharpList<NavPageRecord>, FSharpList<NavPageRecord>>(current, past, future);
                BackEnabledState.Value = !past.IsEmpty;
                ForwardEnabledState.Value = !future.IsEmpty;
            }
        }

        /// <summary>
        /// Shows a new page: the current one goes onto the back history and the forward history is
        /// dropped. Going to the page already shown reloads it. A blank page is not kept in the
        /// history.
        /// </summary>
        public static void goToNewPage(NavPageRecord npr)
        {
            lock (Gate)
            {
                var hist = currentHistoryFuture.Value;
                if (hist.Item1.Equals(npr))
                {
                    refreshType.Value = RefreshType.NewFullReload(npr);
                    refreshCurrentPage();
                    refreshType.Value = RefreshType.Default;
                    return;
                }
                var past = hist.Item1.Equals(NavPageRecord.Blank) ? hist.Item2 : FSharpList<NavPageRecord>.Cons(hist.Item1, hist.Item2);
                setcurrentHistory(npr, past, FSharpList<NavPageRecord>.Empty);
            }
        }

        /// <summary>Starts a fresh history at the page, with nothing behind or ahead of it.</summary>
        public static void goToInitialPage(NavPageRecord npr)
        {
            setcurrentHistory(npr, FSharpList<NavPageRecord>.Empty, FSharpList<NavPageRecord>.Empty);
        }

        /// <summary>
        /// Goes back one page, keeping the current one for going forward. False when there is
        /// nothing to go back to (the platform then handles the button).
        /// </summary>
        public static bool backButtonPressed()
        {
            lock (Gate)
            {
                var hist = currentHistoryFuture.Value;
                if (hist.Item2.IsEmpty) return false;
                setcurrentHistory(hist.Item2.Head, hist.Item2.Tail, FSharpList<NavPageRecord>.Cons(hist.Item1, hist.Item3));
                return true;
            }
        }

        /// <summary>Goes forward one page, if a back step left one ahead.</summary>
        public static void goForward()
        {
            lock (Gate)
            {
                var hist = currentHistoryFuture.Value;
                if (hist.Item3.IsEmpty) return;
                setcurrentHistory(hist.Item3.Head, FSharpList<NavPageRecord>.Cons(hist.Item1, hist.Item2), hist.Item3.Tail);
            }
        }

        /// <summary>How many items the home page's Recently Viewed list keeps.</summary>
        const int recentItemsKept = 10;

        /// <summary>
        /// Reports to the analytics that an item was opened, and puts it first in the recently
        /// viewed items that the home page lists (each item once).
        /// </summary>
        public static void itemViewed(SearchResult sr)
        {
            Log.EventWithParameters("Item_Viewed", new Dictionary<string, string> { { "item", SearchResultToString.Instance.Invoke(sr) } });
            var others = ListModule.Filter(FuncConvert.FromFunc<SearchResult, bool>(r => !r.Equals(sr)), LocalDb.Dictionary.loadRecentItems());
            LocalDb.Dictionary.saveRecentItems(FSharpList<SearchResult>.Cons(sr, ListModule.Truncate(recentItemsKept - 1, others)));
        }
    }
}
