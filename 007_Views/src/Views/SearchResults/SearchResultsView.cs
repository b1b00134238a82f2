using System;
using Xamarin.Forms;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Card = Views.BasicViewsAndStyling.Card;
using Views.BasicViewsAndStyling;
using FSUtils;

namespace Views.SearchResults
{
    [Serializable]
    internal partial class SearchResultItemView : IDisposable
    {
        internal ViewModel.SearchResultItem.SearchResultItemVM ItemViewModel;

        internal FSharpFunc<Unit, Unit> select;

        internal bool isShowingPreview;

        internal Card.Standard card;

        internal SimpleCD Disposables;
        internal FSharpOption<SizedButton.Red> editAssignBOpt;

        void IDisposable.Dispose()
        {
            Disposables.Dispose();
        }

        internal void tapped()
        {
            // Without an edit button, a tap opens the content, unless a preview is showing for an
            // unselected item; with one, a tap opens the selected item (its first tap shows the
            // edit button). Then, as in every other case, the tap selects.
            if ((editAssignBOpt is null || ItemViewModel.Selected.Value) && (isShowingPreview ? ItemViewModel.Selected.Value : true))
                ItemViewModel.NavigateToContent();
            else
                select.Invoke(null);
        }

    }

    [Serializable]
    public partial class SearchResultsView : StackLayout, IDisposable
    {
        internal ViewModel.Search.SearchResultsVM ResultsViewModel;

        internal FSharpOption<FSharpFunc<FSharpList<EduTypes.SearchResult>, Microsoft.FSharp.Core.Unit>> add;

        internal SimpleCD Disposables;
        /// <summary>
        /// Kept separately so the current results subscription can be replaced without disposing
        /// the rest of the view.
        /// </summary>
        internal SerialDisposable searchResultsDisp;

        public void Commit()
        {
            // When add is None, committing does nothing; otherwise the staged results are passed
            // to add through the converter.
            Microsoft.FSharp.Core.OptionModule.Iterate(new QuestionViews.SearchResultItemBindings.StagedResultsListConverter(this), add);
        }

        void IDisposable.Dispose()
        {
            Disposables.Dispose();
        }
    }
}
