/*
 * View model for one entry in a search result list. It keeps the SearchResult together with the
 * DisplayedFrom context it is shown in, and exposes Gjallarhorn mutables for selection and staging
 * plus a signal for whether the go-to control is visible. Navigation and the text style are both
 * worked out from the result kind and that context.
 */
using System;
using Gjallarhorn;
using EduTypes;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Model.Navigation;
using ViewModel.Typesetting;


namespace ViewModel.SearchResultItem
{
    [Serializable]
    public partial class SearchResultItemVM
    {
        internal SearchResult searchResultData;
        internal DisplayedFrom displayedFrom;

        public void NavigateToContent()
        {
            var displayedFrom = this.displayedFrom;
            // The test creator's list goes nowhere. A folder context passes its current folder guid
            // prepended to the path. Any other context passes an empty path.
            switch (displayedFrom.Tag)
            {
                case DisplayedFrom.Tags.TestCreator:
                    break;
                case DisplayedFrom.Tags.Folder:
                    var _pathContext = ((DisplayedFrom.Folder)displayedFrom)._pathContext;
                    var _currentFGuid = ((DisplayedFrom.Folder)displayedFrom)._currentFGuid;
                    // FromSearchResult takes the path list and returns a function. That function
                    // is applied to the result to build the page record passed to goToNewPage.
                    Navigation.goToNewPage(NavPageRecord.FromSearchResult(FSharpList<Guid>.Cons(_currentFGuid, _pathContext)).Invoke(searchResultData));
                    break;
				default:
					Navigation.goToNewPage(NavPageRecord.FromSearchResult(FSharpList<Guid>.Empty).Invoke(searchResultData));
					break;
			}
        }

        /// <summary>
        /// Flips isStaged first and then passes the new value to the callback. For example, a false
        /// state becomes true and the callback receives true.
        /// </summary>
        public void SetStaged(FSharpFunc<bool, Unit> setIsStaged)
        {
            isStaged.Value = !isStaged.Value;
            setIsStaged.Invoke(isStaged.Value);
        }

        /// <summary>
        /// Both properties return the internal instances themselves, so a write through either one
        /// changes the field's value.
        /// </summary>
        public IMutatable<bool> Selected => selected;
        public IMutatable<bool> IsStaged => isStaged;

        public ISignal<bool> GotoIsVisible => gotoIsVisibleSignal;
        internal IMutatable<bool> selected;
        internal IMutatable<bool> isStaged;
        internal ISignal<bool> gotoIsVisibleSignal;

        public string Title => searchResultData.Title;

        /// <summary>
        /// Examples: a Question shown in the test creator is Bold, the same Question inside a
        /// folder is Normal, and a non-question is Normal wherever it appears.
        /// </summary>
        public Typesetting.Style Style
        {
            get
            {
                // Only questions can be bold, and only outside a folder context.
                // Every other result is Normal.
                switch (searchResultData.Tag)
                {
                    case SearchResult.Tags.Question:
                        break;
                    default:
                        return Typesetting.Style.Normal;
                }
                switch (displayedFrom.Tag)
                {
                    case DisplayedFrom.Tags.Folder:
                        return Typesetting.Style.Normal;
                    default:
                        return Typesetting.Style.Bold;
                }
            }
        }
        public SearchResult SearchResult => searchResultData;

    }
}
