using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Gjallarhorn;
using Microsoft.FSharp.Core;
using EduTypes;
using ViewModel.SearchResultItem;

namespace ViewModel.Search
{
    public partial class SearchResultsVM
    {
        /// <summary>
        /// A list of results with its message line, shown from the given context; results staged
        /// for adding elsewhere (the test creator) are kept apart.
        /// </summary>
        public SearchResultsVM(ISignal<ImmutableArray<SearchResult>> searchResults, ISignal<FSharpOption<string>> searchResultText, DisplayedFrom displayedFrom)
        {
            SearchResults = searchResults;
            this.searchResultText = searchResultText;
            this.displayedFrom = displayedFrom;
            stagedSearchResults = new List<SearchResult>();
        }

        public ISignal<FSharpOption<string>> SearchResultText => searchResultText;
        public DisplayedFrom DisplayedFrom => displayedFrom;
        public List<SearchResult> StagedSearchResults => stagedSearchResults;
    }
}

namespace ViewModel.SearchResultItem
{
    public partial class DisplayedFrom
    {
        public static class Tags
        {
            public const int TestCreator = 0;
            public const int Folder = 1;
            public const int Search = 2;
            public const int RelatedContent = 3;
        }
    }

    public partial class SearchResultItemVM
    {
        /// <summary>
        /// One result card: not selected and not staged at first; its go-to button shows while
        /// it is selected.
        /// </summary>
        public SearchResultItemVM(SearchResult searchResultData, DisplayedFrom displayedFrom)
        {
            this.searchResultData = searchResultData;
            this.displayedFrom = displayedFrom;
            selected = Mutable.create(false);
            isStaged = Mutable.create(false);
            gotoIsVisibleSignal = selected;
        }
    }
}
