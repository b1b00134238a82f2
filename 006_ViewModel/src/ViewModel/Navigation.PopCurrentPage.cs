using Microsoft.FSharp.Collections;
using Model.Navigation;

namespace ViewModel
{
    public static partial class Navigation
    {
        /// <summary>
        /// Leaves the current page for good (its content is gone): back to the previous page, or
        /// home when there is none, without keeping it for going forward.
        /// </summary>
        public static void popCurrentPage()
        {
            lock (Gate)
            {
                var hist = currentHistoryFuture.Value;
                if (hist.Item2.IsEmpty)
                    setcurrentHistory(NavPageRecord.Home, FSharpList<NavPageRecord>.Empty, hist.Item3);
                else
                    setcurrentHistory(hist.Item2.Head, hist.Item2.Tail, hist.Item3);
            }
        }
    }
}
