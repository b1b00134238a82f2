/*
 * Static helpers that build popup contents. StandardPopup nests a white, padded stack of header,
 * contents and footer buttons in a fixed-width scroll view. FullSizePopupWithContents does the
 * same for any contents, with an optional cancel button and no fixed width, and PopupCancelB makes
 * that button. Padding and widths are multiplied by DevicePlatform.scaleFactor, so with a factor
 * of 2 the padding is 40 and the standard width is 1000. UWPTitlebarHeight is only stored here,
 * through SetUWPTitlebarHeight.
 */
using System;
using System.Linq;
using Microsoft.FSharp.Collections;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Views.BasicViewsAndStyling
{
  [Serializable]
  public partial class PaddedPopupPage : PopupPage
  {
    internal static double UWPTitlebarHeight;
    /// <summary>Set (to 1) with the shared popup settings when they are first used.</summary>
    internal static int ShowAlwaysClose;

    public static void SetUWPTitlebarHeight(double h)
    {
      PaddedPopupPage.UWPTitlebarHeight = h;
    }

    /// <summary>
    /// The same width of 500 times DevicePlatform.scaleFactor is set on both the stack and the scroll view,
    /// so the white card keeps that width inside the scroll. Children are added as the header first,
    /// then the contents, then the footer.
    /// </summary>
    public static View StandardPopup(string header,
                                     FSharpList<View> contents,
                                     FSharpList<Button> footerButtons)
    {
      var popup = new StackLayout();
      popup.Padding = new Thickness(20.0 * DevicePlatform.scaleFactor);
      popup.BackgroundColor = Color.White;
      popup.HorizontalOptions = LayoutOptions.Center;
      popup.VerticalOptions = LayoutOptions.Center;
      popup.WidthRequest = 500.0 * DevicePlatform.scaleFactor;

      var headerL = new Labels.Header1();
      headerL.Text = header;

      var footerL = new StackLayout();
      footerL.Orientation = StackOrientation.Horizontal;
      footerL.HorizontalOptions = LayoutOptions.FillAndExpand;
      footerL.VerticalOptions = LayoutOptions.End;
      // The footer buttons are cast to View so that AddChildren can take them as one list; the row
      // fills the card's width and sits at its bottom.
      XamarinHelpers.AddChildren(footerL, SeqModule.ToList<View>(footerButtons.Cast<View>()));

      XamarinHelpers.AddChildren(popup, SeqModule.ToList<View>(
        new View[] { headerL }.Concat(contents).Concat(new View[] { footerL })));

      var scroll = new ScrollView();
      scroll.HorizontalOptions = LayoutOptions.Center;
      scroll.VerticalOptions = LayoutOptions.Center;
      scroll.WidthRequest = 500.0 * DevicePlatform.scaleFactor;
      scroll.BackgroundColor = Color.White;
      scroll.Content = popup;
      return scroll;
    }

    public static ScrollView FullSizePopupWithContents(FSharpList<View> contents, bool showCloseButton)
    {
      var popup = new StackLayout();
      // Contents are added before the optional cancel button, so that button always comes last and
      // lines up on the right through its End option.
      XamarinHelpers.AddChildren(popup, SeqModule.ToList<View>(contents));
      if (showCloseButton)
        popup.Children.Add(PopupCancelB());
      popup.Padding = new Thickness(20.0 * DevicePlatform.scaleFactor);

      // Unlike StandardPopup, this sets no WidthRequest, so the scroll view's width follows its
      // contents.
      var scroll = new ScrollView();
      scroll.HorizontalOptions = LayoutOptions.Center;
      scroll.VerticalOptions = LayoutOptions.Center;
      scroll.BackgroundColor = Color.White;
      scroll.Content = popup;
      return scroll;
    }

    public static SizedButton.White PopupCancelB()
    {
      var cancelButton = new SizedButton.White();
      cancelButton.Text = "Cancel";
      // Each call makes a new button and binds its click to the shared ClosePopUpAction2 instance.
      XamarinHelpers.AddButtonClick(cancelButton, QuestionViews.EventBindings.ClosePopUpAction2.Instance);
      cancelButton.HorizontalOptions = LayoutOptions.End;
      return cancelButton;
    }
  }
}
