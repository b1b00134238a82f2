/*
 * Builds framed and toggled containers for document content, along with the feedback form and a
 * mail launcher. TitledAndFramed draws the content in a coloured frame, beneath an optional title
 * row. ProofDEV and RevealingView each keep a boolean Mutable named revealed that their toggle
 * flips. A binding applies that flag to the children's visibility, so showing and hiding both go
 * through the same code. FeedbackV reads the editor's text only when Submit is pressed and passes
 * it, together with close, to an asynchronous submitter. openEmail builds a mailto URI and hands
 * it to the platform launcher.
 */
using System;
using FSUtils;
using Gjallarhorn;
using Microsoft.FSharp.Core;
using Views.BasicViewsAndStyling;
using Xamarin.Forms;
using static Views.XamarinHelpers;

namespace Views.DocumentV
{
  partial class TitledAndFramed
  {
    /// <summary>The content in a frame of the colour, under its title (with the icon before it, if any).</summary>
    internal TitledAndFramed(FSharpOption<string> icon, FSharpOption<string> title, View content, System.Drawing.Color color)
    {
      this.Disposables = new SimpleCD();
      // System.Drawing channels are bytes from 0 to 255 and go through the integer overload. For
      // example, an alpha of 255 becomes fully opaque.
      Color c = Color.FromRgba(color.R, color.G, color.B, color.A);
      var stack = new StackLayout();
      // An option of null (None) and an empty title both leave out the whole title row, including
      // the icon even when one is given.
      if (title != null && !string.IsNullOrEmpty(title.Value))
      {
        var titleRow = new StackLayout { Orientation = StackOrientation.Horizontal };
        if (icon != null)
          titleRow.Children.Add(new Label { Text = icon.Value, FontFamily = DevicePlatform.SymbolFont, FontSize = 20.0 * DevicePlatform.scaleFactor, TextColor = c, VerticalOptions = LayoutOptions.Center });
        titleRow.Children.Add(new Labels.StandardSizedBold { Text = title.Value, TextColor = c });
        stack.Children.Add(titleRow);
      }
      // The content is added last, so it always comes below the title row when that row exists.
      stack.Children.Add(content);
      this.Content = new Frame
      {
        BorderColor = c, HasShadow = false, BackgroundColor = Color.White,
        CornerRadius = (float)(5.0 * DevicePlatform.scaleFactor), Padding = new Thickness(10.0 * DevicePlatform.scaleFactor), Content = stack
      };
      // Only a vertical margin is set, which spaces stacked frames apart without indenting them.
      this.Margin = new Thickness(0.0, 5.0 * DevicePlatform.scaleFactor);
    }
  }

  partial class ProofDEV
  {
    /// <summary>A proof: a button that shows or hides it, starting as given.</summary>
    internal ProofDEV(View inner, bool initShown)
    {
      this.revealed = Mutable.create(initShown);
      var toggleB = new StyledButton.Borderless { FontFamily = DevicePlatform.FontOS, FontSize = 16.0 * DevicePlatform.scaleFactor, HorizontalOptions = LayoutOptions.Start };
      // The button only flips revealed. The visibility change comes from the binding below.
      AddButtonClick(toggleB, FuncConvert.FromAction(this.toggle));
      var stack = new StackLayout();
      AddChildren(stack, new View[] { toggleB, inner });
      // Both the proof's visibility and the button caption are set only inside this binding, so
      // they always agree with revealed.
      bindUiWithAdd(FuncConvert.FromAction<bool>(shown =>
      {
        inner.IsVisible = shown;
        toggleB.Text = shown ? "Hide proof" : "Show proof";
      }), this.revealed);
      this.Content = stack;
      this.HasShadow = false;
      this.BorderColor = Color.LightGray;
      this.Padding = new Thickness(5.0 * DevicePlatform.scaleFactor);
    }
  }

  partial class RevealingView
  {
    /// <summary>The view covered until it is tapped; a second tap covers it again.</summary>
    internal RevealingView(View inner)
    {
      this.revealed = Mutable.create(false);
      var cover = new Frame
      {
        BackgroundColor = Palette.Stripe, HasShadow = false,
        Content = new Labels.StandardSizedItalic { Text = "Tap to reveal", HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center }
      };
      // The content and the cover share cell 0,0. The cover is added second, so it is drawn on
      // top.
      this.Children.Add(inner, 0, 0);
      this.Children.Add(cover, 0, 0);
      // The tap is attached to the whole view rather than to the cover, so a tap still registers
      // after the cover is hidden and covers the content again.
      AddTapGesture(this, FuncConvert.FromAction(this.toggle));
      bindUiWithAdd(FuncConvert.FromAction<bool>(shown =>
      {
        cover.IsVisible = !shown;
        // The content is made transparent instead of hidden, so it keeps its size under the cover
        // and the layout does not jump when it is revealed.
        inner.Opacity = shown ? 1.0 : 0.0;
      }), this.revealed);
    }
  }
}

namespace Views.Feedback
{
  internal partial class MinSizeEditor
  {
    internal MinSizeEditor(FSharpOption<double> minWidth, FSharpOption<double> minHeight)
    {
      // These are F# options, where null stands for no limit. They are only stored here.
      this.minWidth = minWidth;
      this.minHeight = minHeight;
    }
  }

  public partial class FeedbackV
  {
    /// <summary>The feedback form: the text, sent to the server on Submit; close runs when it is sent.</summary>
    public FeedbackV(Model.ApiMessage.FeedbackType feedbackType, ServerComm.ServerComm sc, DisplayAlert displayAlert, FSharpFunc<Unit, Unit> close)
    {
      this.feedbackKind = feedbackType;
      // The minimums are 400 by 200, scaled; at a scale factor of 1.5 that is 600 by 300.
      // TextChanges lets the editor grow as text is typed.
      this.editorV = new MinSizeEditor(FSharpOption<double>.Some(400.0 * DevicePlatform.scaleFactor), FSharpOption<double>.Some(200.0 * DevicePlatform.scaleFactor))
      {
        Placeholder = "Your feedback", AutoSize = EditorAutoSizeOption.TextChanges
      };
      var submitB = new SizedButton.Red { Text = "Submit" };
      // The editor text is read each time Submit is clicked, not when the form is built. close is
      // passed on so the submitter can run it after sending.
      AddButtonAsyncClick(submitB, FuncConvert.FromFunc<Unit, Microsoft.FSharp.Control.FSharpAsync<Unit>>(_ =>
        QuestionViews.FeedbackSubmitter.SubmitFeedback(sc, displayAlert, close, this, GetEditorText(this.editorV))));
      var cancelB = new SizedButton.White { Text = "Cancel" };
      // Cancel runs close directly, so nothing is sent.
      AddButtonClick(cancelB, close);
      var buttons = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.End };
      AddChildren(buttons, new View[] { cancelB, submitB });
      this.BackgroundColor = Color.White;
      this.Padding = new Thickness(20.0 * DevicePlatform.scaleFactor);
      this.RowSpacing = 10.0 * DevicePlatform.scaleFactor;
      // Three rows, each holding one view: the header, the editor and the button row.
      AddRowsOfViews(this, new[] {
        new View[] { new Labels.Header1 { Text = "Feedback" } },
        new View[] { this.editorV },
        new View[] { buttons } });
    }
  }
}

namespace Views.SharingContent
{
  /// <summary>Hands content to the device's apps.</summary>
  internal static partial class ShareContent
  {
    /// <summary>Opens the mail app with a message to the address, its subject and body filled in.</summary>
    internal static void openEmail(string to, string subject, string body)
    {
      // The subject and body are percent-escaped, so spaces become %20 and any & or ? they contain
      // cannot break the query. The address is appended as it is.
      string uri = "mailto:" + to + "?subject=" + Uri.EscapeDataString(subject) + "&body=" + Uri.EscapeDataString(body);
      // The launch is started without being awaited, so this method returns before the mail app
      // opens.
      Microsoft.FSharp.Control.FSharpAsync.Start(Microsoft.FSharp.Control.FSharpAsync.AwaitTask(Xamarin.Essentials.Launcher.OpenAsync(new Uri(uri))), null);
    }
  }
}
