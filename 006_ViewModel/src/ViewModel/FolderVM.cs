/*
 * Loads one folder's contents from local storage into observable search-result state. FolderState
 * holds the folder path, the current folder id and two mutable signals shared with the view.
 * getSearchResults starts a background async that sets the status text to "Loading...", fetches
 * the local folder contents, writes them (or an empty array, with a logged error, when the folder
 * is missing), and then clears the text. SearchResultsVM wraps those same mutables, so the view
 * sees each update as it happens.
 */
using System;
using System.Collections.Immutable;
using EduTypes;
using Gjallarhorn;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace ViewModel
{
    public static partial class FolderVM
    {
        [Serializable]
        public partial class FolderState
        {
            internal FSharpList<Guid> path;
            internal Guid currentFGuid;
            /// <summary>
            /// Written by each load; every SearchResultsVM built from this state reads the same
            /// mutable.
            /// </summary>
            internal IMutatable<ImmutableArray<SearchResult>> searchResults;
            /// <summary>
            /// Some text is shown as a status line while loading; None means no status text.
            /// </summary>
            internal IMutatable<FSharpOption<string>> searchResultText;

            /// <summary>
            /// A new view model is made on each read, but it shares the mutables, so results from
            /// later loads still appear; DisplayedFrom records the current folder and its path.
            /// </summary>
            public Search.SearchResultsVM SearchResultsVM => new Search.SearchResultsVM(searchResults, searchResultText.AsSignal, SearchResultItem.DisplayedFrom.NewFolder(currentFGuid, path));

            public void getSearchResults()
            {
                // Delay puts off the LoadFolderContents body until the async is started, so
                // nothing runs on this thread.
                FSharpAsync<Unit> load = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new LoadFolderContents(this));
                // Start runs the load in the background with the default cancellation token and
                // returns without waiting for it.
                FSharpAsync.Start(load, null);
            }
        }

        [Serializable]
        internal sealed partial class SearchResultsHandler : FSharpFunc<FSharpValueOption<ImmutableArray<SearchResult>>, FSharpAsync<Unit>>
        {
            public FolderState @this;
            internal SearchResultsHandler(FolderState this_) { this.@this = this_; }

            public override FSharpAsync<Unit> Invoke(FSharpValueOption<ImmutableArray<SearchResult>> goalDomainMaybe)
            {
                // ValueNone means no local folder was found for currentFGuid.
                if (goalDomainMaybe.IsNone)
                {
                    Log.Error("Folder not found: " + @this.currentFGuid.ToString());
                    // Setting an empty array removes results left from a previous folder instead
                    // of keeping them.
                    @this.searchResults.Value = ImmutableArray<SearchResult>.Empty;
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                @this.searchResults.Value = goalDomainMaybe.Item;
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        [Serializable]
        internal sealed class ContentsBinding : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<FSharpValueOption<ImmutableArray<SearchResult>>> computation;
            public FSharpFunc<FSharpValueOption<ImmutableArray<SearchResult>>, FSharpAsync<Unit>> binder;
            internal ContentsBinding(FSharpAsync<FSharpValueOption<ImmutableArray<SearchResult>>> computation, FSharpFunc<FSharpValueOption<ImmutableArray<SearchResult>>, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind(ctxt, computation, binder);
        }

        [Serializable]
        internal sealed partial class ClearSearchTextStep : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public FolderState @this;
            internal ClearSearchTextStep(FolderState this_) { this.@this = this_; }

            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                // Assigning null sets the text to None, removing the "Loading..." status.
                @this.searchResultText.Value = null;
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Continuation that ignores its unit input and returns an async built beforehand.
        /// </summary>
        [Serializable]
        internal sealed class ReturnComputation : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public FSharpAsync<Unit> computation2;
            internal ReturnComputation(FSharpAsync<Unit> computation2) => this.computation2 = computation2;

            public override FSharpAsync<Unit> Invoke(Unit unit) => computation2;
        }

        [Serializable]
        internal sealed class SequenceComputation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation1;
            public FSharpFunc<Unit, FSharpAsync<Unit>> part2;
            internal SequenceComputation(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<Unit>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            /// <summary>
            /// computation1 finishes fully before part2 is called with its unit result.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) => AsyncPrimitives.Bind(ctxt, computation1, part2);
        }

        [Serializable]
        internal sealed partial class LoadFolderContents : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public FolderState @this;
            internal LoadFolderContents(FolderState this_) { this.@this = this_; }

            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                // Set before the fetch starts so the status is visible for the whole load.
                @this.searchResultText.Value = FSharpOption<string>.Some("Loading...");
                FSharpAsync<FSharpValueOption<ImmutableArray<SearchResult>>> contents = ContentByCode.tryGetLocalFolderContents(@this.currentFGuid);
                FSharpAsync<Unit> showContents = AsyncPrimitives.MakeAsync(new ContentsBinding(contents, new SearchResultsHandler(@this)));
                FSharpAsync<Unit> clearText = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new ClearSearchTextStep(@this));
                // The status text is cleared only after SearchResultsHandler has written the
                // results.
                return AsyncPrimitives.MakeAsync(new SequenceComputation(showContents, new ReturnComputation(clearText)));
            }
        }
    }
}
