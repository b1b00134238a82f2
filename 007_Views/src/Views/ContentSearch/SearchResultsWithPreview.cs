using System;

namespace Views.ContentSearch {
  /// The search bar and associated pop-up preview.
  public partial class SearchResultsWithPreview : XamarinHelpers.SingleRowGrid, IDisposable {
    internal FSUtils.SimpleCD cd;

    /// <summary>
    /// Expects cd to be set before disposal; a null cd throws here.
    /// </summary>
    void IDisposable.Dispose() {
      cd.Dispose();
    }
  }
}
