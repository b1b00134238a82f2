/*
 * Builds the first-run introduction carousel and the release-history popup. OnboardingV places a
 * card carousel of fixed pages, with a Skip button and a next arrow, in a relative layout whose
 * positions are computed from the parent's size. The next arrow and Skip both end in the same skip
 * action. UpdateV draws one release as a title row followed by its notes. UpdatesV lists every
 * release for the current platform, or a placeholder when there are none.
 */
using System;
using Xamarin.Forms;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using FSUtils;
using Views.BasicViewsAndStyling;
using OH = QuestionViews.OnboardingHelpers;
using Page = System.Tuple<System.Tuple<string, string>, string, string>;

namespace Views.Onboarding
{
  public partial class OnboardingV
  {
    /// <summary>The introduction's slides, one a kind of content, each with its icon.</summary>
    internal static FSharpList<Page> pages => ListModule.OfArray(new[] {
      new Page(Tuple.Create("Questions", " to practise"), Svg.ContentIcon.question, "Enter answers with the formula keypad; hints and worked solutions are there when you need them"),
      new Page(Tuple.Create("Random questions", " without end"), Svg.ContentIcon.RqlIcon, "A new variant every time, until you have met the goal"),
      new Page(Tuple.Create("Interactive graphs", " to explore"), Svg.ContentIcon.GpIcon, "Move the sliders and points and watch the mathematics change"),
      new Page(Tuple.Create("Lessons and question sets", ""), Svg.ContentIcon.doc, "Work through lessons, take question sets and see your results") });

    /// <summary>
    /// The introduction: slides that swipe (or advance with the arrow), with Skip at the top;
    /// skip runs when skipped or after the last slide.
    /// </summary>
    public OnboardingV(FSharpFunc<Unit, Unit> skip)
    {
      this.disposables = new SimpleCD();
      // pages builds a new list on every read, so it is read once here and the same list is given
      // to the carousel and to the advance handler.
      FSharpList<Page> ps = pages;
      var carouselV = new Views.TypedCardsView.TypedCardsView<Page>(ps, new OH.PageViewFactory(this));
      var skipB = new StyledButton.Borderless { Text = "Skip", TextColor = Color.Gray };
      XamarinHelpers.AddButtonClick(skipB, skip);
      var nextB = new StyledButton.BorderlessIcon("\uE85F", Palette.Red) { FontFamily = DevicePlatform.SymbolFont, FontSize = 40.0 * DevicePlatform.scaleFactor };
      // CarouselAdvance receives skip and the page list, so it can tell when the last page is
      // reached and finish.
      XamarinHelpers.AddButtonClick(nextB, new OH.CarouselAdvance(skip, ps, carouselV));
      this.BackgroundColor = Color.White;
      // The carousel starts at the origin, and its width and height are functions of the parent's
      // size.
      this.Children.Add(carouselV, Constraint.Constant(0.0), Constraint.Constant(0.0),
        Constraint.RelativeToParent(OH.RelativeWidth.Invoke), Constraint.RelativeToParent(OH.RelativeHeight.Invoke));
      // Skip has a fixed, scaled top offset. Its horizontal position is computed from the parent
      // and from the button itself.
      this.Children.Add(skipB, Constraint.RelativeToParent(new OH.SkipButtonOffset(skipB).Invoke), Constraint.Constant(20.0 * DevicePlatform.scaleFactor));
      // The next arrow's position is computed in both directions from the parent's size and the
      // button's own size.
      this.Children.Add(nextB, Constraint.RelativeToParent(new OH.NextButtonWidthOffset(nextB).Invoke), Constraint.RelativeToParent(new OH.NextButtonHeightOffset(nextB).Invoke));
    }
  }
}

namespace Views.TitleAndVersion
{
  /// <summary>One release: its version and date, then its notes as bullets.</summary>
  [Serializable]
  public class UpdateV : StackLayout
  {
    public UpdateV(Version version, DateTime date, FSharpList<string> notes)
    {
      var title = new Grid();
      XamarinHelpers.SetColumnDefinitions(title, new[] { GridLength.Star, GridLength.Auto });
      title.Children.Add(new Labels.StandardSizedBold { Text = "Version " + version.ToString() }, 0, 0);
      // The invariant culture keeps the format the same on every device: the day without a leading
      // zero, the abbreviated month name, and a four-digit year.
      title.Children.Add(new Labels.Standard { Text = date.ToString("d MMM yyyy", System.Globalization.CultureInfo.InvariantCulture), TextColor = Color.Gray }, 1, 0);
      // The title row comes first, then one item for each note, in order.
      XamarinHelpers.AddChildren(this, SeqModule.ToList(new QuestionViews.UpdatesScreens.UpdateItemsSequence(notes, title, null, 0, null)));
    }
  }

  /// <summary>The popup of what each release of the app brought on this device's platform.</summary>
  [Serializable]
  public class UpdatesV : PaddedPopupPage
  {
    public UpdatesV()
    {
      // Only the updates for the device's own operating system are listed.
      var updates = AppVersions.allUpdatesByOS(DevicePlatform.deviceOS);
      // An empty history shows a single explanatory label in place of the list.
      var views = updates.IsEmpty ? ListModule.OfArray(new View[] { new Labels.StandardSized { Text = "No updates listed." } })
        : SeqModule.ToList(new QuestionViews.UpdatesScreens.UpdateHistorySequence(updates, null, 0, null));
      this.Content = PaddedPopupPage.FullSizePopupWithContents(views, true);
    }
  }
}
