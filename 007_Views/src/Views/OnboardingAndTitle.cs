/*
 * Shows the onboarding popup, builds its pages, and builds the title block with the logo and an
 * optional version line. Show creates an OnboardingV with a close callback, places it in a popup
 * page with zero padding, and passes the view to PopUp.show as the popup's disposable. viewPage
 * builds one page and registers that page's SVG holder in disposables, so disposing the onboarding
 * view releases the holders of every page built. WelviLinTheLearningPlatformV lays out the logo
 * followed by the views from VersionHeaderSequence, and disposes its own SVG holder.
 */
using System;

using Xamarin.Forms;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

using FSUtils;

namespace Views {
  namespace Onboarding {
    [Serializable]
    public partial class OnboardingV : RelativeLayout, IDisposable {
      internal SimpleCD disposables;

      public static void Show() {
        try {
          // The ClosePopUp callback is handed to the view so the view can close its own popup.
          OnboardingV o = new OnboardingV(QuestionViews.OnboardingHelpers.ClosePopUp.Instance);
          BasicViewsAndStyling.PaddedPopupPage p = new BasicViewsAndStyling.PaddedPopupPage(new FSharpOption<Thickness>(new Thickness(0)));
          p.Content = o;

          // Dispose is implemented explicitly, so the view is passed through its IDisposable
          // interface as the popup's disposable.
          IDisposable id = o;
          XamarinHelpers.PopUp.show(new FSharpOption<IDisposable>(id), p);
        } catch (Exception e) {
          // Any failure is only logged, so the caller gets no exception and no popup appears.
          Log.Exception(e, "Unable to show the onboarding");
        }
      }// show

      void IDisposable.Dispose() { disposables.Dispose(); }

      /// <summary>
      /// The header tuple gives the title, in bold at size 44, and the text at size 36; both sizes
      /// are scaled, and the two are joined in one formatted label.
      /// </summary>
      internal View viewPage(Tuple<string, string> header, string svg, string subheader) {
        (string title, string text) = header;
        BasicViewsAndStyling.Labels.Header1 headerL = new BasicViewsAndStyling.Labels.Header1() {
          TextColor = Xamarin.Forms.Color.FromRgb(150, 45, 62)
          , VerticalOptions = LayoutOptions.Start
          , FormattedText = XamarinHelpers.CreateFormattedString(new Span[] {
              new Span () { Text = title, FontFamily = DevicePlatform.FontOSBold, FontSize = 44 * DevicePlatform.scaleFactor }
              , new Span () { Text = text, FontSize = 36 * DevicePlatform.scaleFactor }
            })
        };

        BasicViewsAndStyling.SkiaCanvasHolder svgV = new BasicViewsAndStyling.SkiaCanvasHolder(svg, null);
        // Each call adds one more holder, and all of them are disposed together with this view.
        disposables.Add(svgV);
        View image = svgV.CanvasView;
        // Sizes are multiplied by the scale factor. For example, with a factor of 2 the image asks
        // for a width of 1000 and gets an 80 margin on every side.
        image.WidthRequest = 500 * DevicePlatform.scaleFactor;
        image.Margin = new Thickness(40 * DevicePlatform.scaleFactor);
        image.VerticalOptions = LayoutOptions.Start;
        image.HorizontalOptions = LayoutOptions.Center;

        BasicViewsAndStyling.Labels.Standard subheaderL = new BasicViewsAndStyling.Labels.Standard() {
          TextColor = Xamarin.Forms.Color.Gray,
          VerticalOptions = LayoutOptions.Start
          , HorizontalOptions = LayoutOptions.Center,
          Text = subheader,
          FontSize = 32 * DevicePlatform.scaleFactor
        };

        StackLayout s = new StackLayout();
        XamarinHelpers.AddChildren(s,
          FSharpList<View>.Cons(headerL,
            FSharpList<View>.Cons(image,
              FSharpList<View>.Cons(subheaderL, FSharpList<View>.Empty))));
        s.BackgroundColor = Xamarin.Forms.Color.White;
        // Padding is left 20, top 80, right 20 and bottom 20, each scaled, which keeps the header
        // clear of the top edge.
        s.Padding = new Thickness(20 * DevicePlatform.scaleFactor, 80 * DevicePlatform.scaleFactor, 20 * DevicePlatform.scaleFactor, 20 * DevicePlatform.scaleFactor);
        s.VerticalOptions = LayoutOptions.FillAndExpand;

        return s;
      }

    }// class
  }// ns
  namespace TitleAndVersion {
    [Serializable]
    public class WelviLinTheLearningPlatformV : StackLayout, IDisposable {
      internal BasicViewsAndStyling.SkiaCanvasHolder svgV;

      /// <summary>
      /// The logo, the title and its subheader, then (when showVersion) the version line, whose
      /// icon opens the updates.
      /// </summary>
      public WelviLinTheLearningPlatformV(bool showVersion) {
        // The holder is kept in a field so that Dispose can release it.
        svgV = new BasicViewsAndStyling.SkiaCanvasHolder(Svg.WelviLinLogo.WithText, null);
        View logo = svgV.CanvasView;
        logo.WidthRequest = 200 * DevicePlatform.scaleFactor;
        logo.HorizontalOptions = LayoutOptions.Center;
        var title = new BasicViewsAndStyling.Labels.Header1() { Text = "WelviLin", HorizontalOptions = LayoutOptions.Center };
        var subheader = new BasicViewsAndStyling.Labels.StandardSized() {
          Text = "The Learning Platform", TextColor = Xamarin.Forms.Color.Gray, HorizontalOptions = LayoutOptions.Center
        };
        // The logo is added first; the views from the sequence are appended after it in the order
        // the sequence yields them.
        Children.Add(logo);
        // SeqModule.ToList turns the sequence into an F# list, which is the form AddChildren
        // takes. showVersion, title and subheader are all passed on to the sequence.
        XamarinHelpers.AddChildren(this, SeqModule.ToList(new QuestionViews.UpdatesScreens.VersionHeaderSequence(this, showVersion, title, subheader, 0, null)));
      }

      void IDisposable.Dispose() { ((IDisposable)svgV).Dispose(); }

      /// <summary>
      /// Builds the version label: grey "Version" text followed by a tappable symbol glyph that
      /// opens the updates popup. The label uses the symbol font so the glyph renders.
      /// </summary>
      internal BasicViewsAndStyling.Labels.StandardSized versionL() =>
        new BasicViewsAndStyling.Labels.StandardSized() {
            FormattedText = XamarinHelpers.CreateFormattedString(new Span[] {
            new Span() {
              // The trailing space keeps the version number apart from the tappable glyph.
              Text = "Version " + AppVersions.currentVersion.ToString() + " ",
              TextColor = Xamarin.Forms.Color.Gray
            }
            , XamarinHelpers.CreateTappableSpan("\uE806", QuestionViews.UpdatesScreens.UpdatesPopupOpener.Instance, null,
                new FSharpOption<bool>(false)
            )
          })
          , HorizontalOptions = LayoutOptions.Center
          , FontFamily = DevicePlatform.SymbolFont
        };

    }// class
  }
}
