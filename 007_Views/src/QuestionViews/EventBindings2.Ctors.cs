// Constructors of the closure classes of EventBindings2.cs: each stores the values its caller passes, in field order.
namespace QuestionViews {
  static partial class EventBindings2 {
    partial class SearchResultsWithoutPreviewFactory {
      internal SearchResultsWithoutPreviewFactory(Views.ContentSearch.ContentSearchV @this, ViewModel.Search.SearchResultsVM SearchResults) {
        this.@this = @this;
        this.SearchResults = SearchResults;
      }
    }
    partial class SearchResultsWithPreviewFactory {
      internal SearchResultsWithPreviewFactory(Views.ContentSearch.ContentSearchV @this, ServerComm.ServerComm Server, ViewModel.Search.SearchResultsVM SearchResults) {
        this.@this = @this;
        this.Server = Server;
        this.SearchResults = SearchResults;
      }
    }
  }
}
