/*
 * Lays out a content page as a title bar with one button for each action, a dividing line, and the
 * content below in a scroll view.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Xamarin.Forms;
using Views.BasicViewsAndStyling;
using Views.ContentV;

namespace Views.MainWindow
{
  /// <summary>
  /// A content page: a bar with its title and its actions (share, feedback), and the content
  /// below it, scrolling.
  /// </summary>
  [Serializable]
  public class PageWithActionPanel : Grid
  {
    public PageWithActionPanel(View content, string title, FSharpList<ContentAction> actions, ServerComm.ServerComm sc, XamarinHelpers.DisplayAlert displayAlert)
    {
      var bar = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = new Thickness(10.0 * DevicePlatform.scaleFactor, 5.0 * DevicePlatform.scaleFactor) };
      bar.Children.Add(new Labels.MediumLarge { Text = title, HorizontalOptions = LayoutOptions.FillAndExpand, LineBreakMode = LineBreakMode.TailTruncation });
      // Each action gets its own button. Any action that is not Share is labelled "Feedback".
      foreach (ContentAction action in actions)
      {
        var b = new StyledButton.White { Text = action is ContentAction.Share ? "Share" : "Feedback" };
        // Each loop pass has its own action variable, so every button runs the action it was
        // created for.
        XamarinHelpers.AddButtonClick(b, FuncConvert.FromAction(() => action.Click(sc, displayAlert)));
        bar.Children.Add(b);
      }
      this.RowSpacing = 0.0;
      // The rows are the bar, then the line, then the scrolling content, which takes the rest of
      // the height.
      XamarinHelpers.SetRowDefinitions(this, new[] { GridLength.Auto, GridLength.Auto, GridLength.Star });
      this.Children.Add(bar, 0, 0);
      this.Children.Add(new HorizontalLine(), 0, 1);
      this.Children.Add(new ScrollView { Content = content }, 0, 2);
    }
  }
}
