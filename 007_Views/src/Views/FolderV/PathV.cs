/*
 * Lays out a folder path as a row of tappable links, one per folder, each navigating to that
 * folder.
 */
using System;
using Xamarin.Forms;
using EduTypes;
using ViewModel;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using QuestionViews;
using static EduTypes.FolderRecord;
using Views.BasicViewsAndStyling;
using static DevicePlatform;
using static Xamarin.Essentials.Permissions;

namespace Views.FolderV
{
  [Serializable]
  internal partial class PathV : FlexLayout
  {
    internal Views.BasicViewsAndStyling.Labels.LinkLabel folderInPathV(FolderRecord f, FSharpList<FolderRecord> path)
    {
      var f_1 = new FolderViewFactory.NavigateToFolderAction(f, path);
      var b = new Views.BasicViewsAndStyling.Labels.LinkLabel(f.Name, f_1, null);
      b.FontSize = (18.0 * DevicePlatform.scaleFactor);
      return b;
    }

    /// <summary>
    /// Recurses over the list: for [a; b; c] it gives links for a with [b; c], b with [c] and c
    /// with the empty list; an empty path gives no views.
    /// </summary>
    internal FSharpList<View> getViews(FSharpList<FolderRecord> path)
    {
      if (path.TailOrNull != null)
      {
        var rest = path.TailOrNull;
        var folder = path.HeadOrDefault;
        return FSharpList<View>.Cons(this.folderInPathV(folder, rest), this.getViews(rest));
      }
      return FSharpList<View>.Empty;
    }
  }
}
