/*
 * Gives the search preview views explicit IDisposable implementations in which Dispose releases
 * only the view's cd field; FolderPreview holds a ConcurrentCD where the others hold a SimpleCD.
 */
using System;

using Xamarin.Forms;

namespace Views.SearchPreview {
  public partial class BulletView : StackLayout, IDisposable {
    internal FSUtils.SimpleCD cd;

    /// <summary>
    /// Explicit implementation, so Dispose is reachable only through an IDisposable reference, and
    /// cd must already be assigned when it runs.
    /// </summary>
    void IDisposable.Dispose() {
      cd.Dispose();
    }
  }

  public partial class QuestionPreview : StackLayout, IDisposable {
    internal FSUtils.SimpleCD cd;

    void IDisposable.Dispose() {
      cd.Dispose();
    }
  }

  internal partial class DocumentContentsV : StackLayout, IDisposable {
    internal FSUtils.SimpleCD cd;

    void IDisposable.Dispose() {
      cd.Dispose();
    }
  }

  /// Preview for a specific document blk guid.
  internal partial class DocumentPreview : StackLayout, IDisposable {
    internal FSUtils.SimpleCD cd;

    void IDisposable.Dispose() {
      cd.Dispose();
    }
  }

  public partial class FolderPreview : StackLayout, IDisposable {
    /// <summary>
    /// Unlike its sibling views, this one holds a ConcurrentCD rather than a SimpleCD.
    /// </summary>
    internal FSUtils.ConcurrentCD cd;

    void IDisposable.Dispose() {
      cd.Dispose();
    }
  }

  public partial class SearchResultView : IDisposable {
    internal ScrollView sv;
    internal FSUtils.SimpleCD cd;

    /// <summary>
    /// Only cd is disposed here; sv is left untouched.
    /// </summary>
    void IDisposable.Dispose() {
      cd.Dispose();
    }
  }

  public partial class SearchResultPreview : IDisposable {
    internal StackLayout sl;
    internal FSUtils.SimpleCD cd;

    /// <summary>
    /// Only cd is disposed here; sl is left untouched.
    /// </summary>
    void IDisposable.Dispose() {
      cd.Dispose();
    }
  }
}
