/*
 * Defines the shared look of the app's controls. Each class is a thin subclass of a Xamarin.Forms
 * control whose constructor sets colours from Palette and sizes multiplied by
 * DevicePlatform.scaleFactor, so callers only pick a class and set the text. Base constructors run
 * first, so a subclass adjusts what its parent set. ScrollingStripedGrid is the one stateful
 * widget: SetHeader resets its grid, and SetRow then places data rows with every second one
 * shaded. MathViewSized typesets TeX with CSharpMath, requests its measured size and rescales its
 * canvas on each paint so that layout units map to device pixels.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core.CompilerServices;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace Views.BasicViewsAndStyling
{
  /// <summary>The app's colours, shared by the styled controls.</summary>
  internal static class Palette
  {
    /// <summary>
    /// Red is the accent colour, used by headers, red and white buttons, switches and the remove
    /// symbol; Blue colours links and home headers.
    /// </summary>
    internal static readonly Color Red = Color.FromRgb(150, 45, 62);
    internal static readonly Color Blue = Color.FromRgb(76, 86, 160);
    internal static readonly Color Lime = Color.FromRgb(141, 198, 63);
    internal static readonly Color Dark = Color.FromRgb(64, 64, 64);
    /// <summary>
    /// Line colours HorizontalLine; Stripe shades alternate rows of ScrollingStripedGrid.
    /// </summary>
    internal static readonly Color Line = Color.FromRgb(200, 200, 200);
    internal static readonly Color Stripe = Color.FromRgb(242, 242, 242);
  }

  /// <summary>Labels of the standard sizes; every size follows the device scale factor.</summary>
  [CompilationMapping(SourceConstructFlags.Module)]
  public static class Labels
  {
    [Serializable]
    public class Standard : Label
    {
      /// <summary>
      /// Sizes are computed once, at construction: with a scale factor of 1.5 this label is 21
      /// units.
      /// </summary>
      public Standard()
      {
        this.FontSize = 14.0 * DevicePlatform.scaleFactor;
        this.TextColor = Color.Black;
      }
    }

    [Serializable]
    public class StandardSized : Label
    {
      /// <summary>
      /// Several labels below derive from StandardSized, so its 16-unit size and centred vertical
      /// alignment carry over unless a subclass sets them again.
      /// </summary>
      public StandardSized()
      {
        this.FontSize = 16.0 * DevicePlatform.scaleFactor;
        this.TextColor = Color.Black;
        this.VerticalTextAlignment = TextAlignment.Center;
      }
    }

    [Serializable]
    public class StandardSizedBold : StandardSized
    {
      public StandardSizedBold()
      {
        // Sets both the bold attribute and the platform's bold family; size and alignment come
        // from StandardSized.
        this.FontAttributes = FontAttributes.Bold;
        this.FontFamily = DevicePlatform.FontOSBold;
      }
    }

    [Serializable]
    public class StandardSizedItalic : StandardSized
    {
      public StandardSizedItalic()
      {
        this.FontAttributes = FontAttributes.Italic;
        this.FontFamily = DevicePlatform.FontOSItalic;
      }
    }

    [Serializable]
    public class Italic : Standard
    {
      public Italic()
      {
        this.FontAttributes = FontAttributes.Italic;
        this.FontFamily = DevicePlatform.FontOSItalic;
      }
    }

    [Serializable]
    public class MediumLarge : Label
    {
      public MediumLarge()
      {
        this.FontSize = 20.0 * DevicePlatform.scaleFactor;
        this.TextColor = Color.Black;
        this.VerticalTextAlignment = TextAlignment.Center;
      }
    }

    [Serializable]
    public class Centered : MediumLarge
    {
      public Centered()
      {
        this.HorizontalTextAlignment = TextAlignment.Center;
        this.HorizontalOptions = LayoutOptions.Center;
        this.VerticalOptions = LayoutOptions.Center;
      }
    }

    [Serializable]
    public class Header0 : Label
    {
      public Header0()
      {
        this.FontSize = 30.0 * DevicePlatform.scaleFactor;
        this.TextColor = Palette.Red;
        this.FontAttributes = FontAttributes.Bold;
        this.FontFamily = DevicePlatform.FontOSBold;
        // The four-value Thickness is left, top, right, bottom, so headers are padded only
        // underneath: 10 scaled units here, 8 for Header1.
        this.Padding = new Thickness(0.0, 0.0, 0.0, 10.0 * DevicePlatform.scaleFactor);
      }
    }

    [Serializable]
    public class Header1 : Label
    {
      public Header1()
      {
        this.FontSize = 24.0 * DevicePlatform.scaleFactor;
        this.TextColor = Palette.Red;
        this.FontAttributes = FontAttributes.Bold;
        this.FontFamily = DevicePlatform.FontOSBold;
        this.Padding = new Thickness(0.0, 0.0, 0.0, 8.0 * DevicePlatform.scaleFactor);
      }
    }

    [Serializable]
    public class Header2 : Label
    {
      public Header2()
      {
        this.FontSize = 20.0 * DevicePlatform.scaleFactor;
        this.TextColor = Palette.Red;
        this.FontAttributes = FontAttributes.Bold;
        this.FontFamily = DevicePlatform.FontOSBold;
        // The two-value Thickness is horizontal, then vertical: no side padding, and 5 scaled
        // units above and below.
        this.Padding = new Thickness(0.0, 5.0 * DevicePlatform.scaleFactor);
      }
    }

    [Serializable]
    public class HomeHeader1 : Label
    {
      public HomeHeader1()
      {
        this.FontSize = 22.0 * DevicePlatform.scaleFactor;
        this.TextColor = Palette.Blue;
        this.FontAttributes = FontAttributes.Bold;
        this.FontFamily = DevicePlatform.FontOSBold;
        // 10 scaled units above and 5 below, with no side padding.
        this.Padding = new Thickness(0.0, 10.0 * DevicePlatform.scaleFactor, 0.0, 5.0 * DevicePlatform.scaleFactor);
      }
    }

    [Serializable]
    public class BoldHeader : StandardSizedBold
    {
      public BoldHeader()
      {
        // Base constructors run first, so this 18 replaces StandardSized's 16: with a scale factor
        // of 2 the size is 36 rather than 32. Bold comes from StandardSizedBold.
        this.FontSize = 18.0 * DevicePlatform.scaleFactor;
      }
    }

    [Serializable]
    public class StandardListHeader : StandardSizedBold
    {
      public StandardListHeader()
      {
        // Red replaces the black inherited from StandardSized.
        this.TextColor = Palette.Red;
        this.Padding = new Thickness(0.0, 10.0 * DevicePlatform.scaleFactor, 0.0, 5.0 * DevicePlatform.scaleFactor);
      }
    }

    /// <summary>
    /// Underlined text that runs <c>f</c> when tapped. None for the colour gives the link blue.
    /// </summary>
    [Serializable]
    public class LinkLabel : StandardSized
    {
      public LinkLabel(string text, FSharpFunc<Unit, Unit> f, [OptionalArgument] FSharpOption<Color> color)
      {
        this.Text = text;
        // F# represents None as null, so a null color selects Palette.Blue.
        this.TextColor = color != null ? color.Value : Palette.Blue;
        this.TextDecorations = TextDecorations.Underline;
        // The tap gesture is on the label itself, so the whole text is the target.
        XamarinHelpers.AddTapGesture(this, f);
      }
    }
  }

  /// <summary>Text entries of the standard sizes.</summary>
  [CompilationMapping(SourceConstructFlags.Module)]
  public static class Entries
  {
    [Serializable]
    public class Standard : Entry
    {
      public Standard()
      {
        this.FontSize = 16.0 * DevicePlatform.scaleFactor;
        this.TextColor = Color.Black;
      }
    }

    [Serializable]
    public class Medium : Entry
    {
      public Medium()
      {
        this.FontSize = 18.0 * DevicePlatform.scaleFactor;
        this.TextColor = Color.Black;
      }
    }

    [Serializable]
    public class MediumLarge : Entry
    {
      public MediumLarge()
      {
        this.FontSize = 20.0 * DevicePlatform.scaleFactor;
        this.TextColor = Color.Black;
        // Of the entries, only this one centres its text.
        this.HorizontalTextAlignment = TextAlignment.Center;
      }
    }
  }

  [CompilationMapping(SourceConstructFlags.Module)]
  public static class Pickers
  {
    [Serializable]
    public class Standard : Picker
    {
      public Standard()
      {
        this.FontSize = 16.0 * DevicePlatform.scaleFactor;
        this.TextColor = Color.Black;
      }
    }
  }

  /// <summary>Buttons of the fixed button-set height.</summary>
  [CompilationMapping(SourceConstructFlags.Module)]
  public static class SizedButton
  {
    [Serializable]
    public class Sized : Button
    {
      public Sized(Color background, Color text, bool rounded)
      {
        // All sized buttons share one height, Sizes.ButtonSet.Height, whatever their text.
        this.HeightRequest = Sizes.ButtonSet.Height;
        this.FontSize = 16.0 * DevicePlatform.scaleFactor;
        this.BackgroundColor = background;
        this.TextColor = text;
        // A white button gets a red border so its edge shows; any other background gets a border
        // of its own colour.
        this.BorderColor = background == Color.White ? Palette.Red : background;
        this.BorderWidth = DevicePlatform.scaleFactor;
        // Rounded gives a radius of half the height, a pill shape; otherwise 3 scaled units. The
        // int cast truncates: 3 × 1.5 = 4.5 becomes 4.
        this.CornerRadius = rounded ? (int)(Sizes.ButtonSet.Height / 2.0) : (int)(3.0 * DevicePlatform.scaleFactor);
      }
    }

    [Serializable]
    public class Red : Sized { public Red() : base(Palette.Red, Color.White, false) { } }

    /// <summary>
    /// White fill with red text, and by the border rule above, a red border.
    /// </summary>
    [Serializable]
    public class White : Sized { public White() : base(Color.White, Palette.Red, false) { } }

    [Serializable]
    public class Lime : Sized { public Lime() : base(Palette.Lime, Color.White, false) { } }

    [Serializable]
    public class RoundedRed : Sized { public RoundedRed() : base(Palette.Red, Color.White, true) { } }

    [Serializable]
    public class RoundedWhite : Sized { public RoundedWhite() : base(Color.White, Palette.Red, true) { } }

    [Serializable]
    public class RoundedDark : Sized { public RoundedDark() : base(Palette.Dark, Color.White, true) { } }
  }

  /// <summary>Buttons whose size follows their text.</summary>
  [CompilationMapping(SourceConstructFlags.Module)]
  public static class StyledButton
  {
    [Serializable]
    public class White : Button
    {
      public White()
      {
        // Same colours as SizedButton.White, but with no height or font size set, so the button
        // sizes to its text.
        this.BackgroundColor = Color.White;
        this.TextColor = Palette.Red;
        this.BorderColor = Palette.Red;
        this.BorderWidth = DevicePlatform.scaleFactor;
        this.CornerRadius = (int)(3.0 * DevicePlatform.scaleFactor);
      }
    }

    /// <summary>A button drawn as its text only; icons use the symbol font.</summary>
    [Serializable]
    public class Borderless : Button
    {
      public Borderless()
      {
        // A transparent fill and zero border leave only the text visible; the size of 20 holds
        // unless a subclass sets another.
        this.BackgroundColor = Color.Transparent;
        this.BorderWidth = 0.0;
        this.TextColor = Palette.Red;
        this.FontFamily = DevicePlatform.SymbolFont;
        this.FontSize = 20.0 * DevicePlatform.scaleFactor;
        this.Padding = new Thickness(0.0);
      }
    }

    [Serializable]
    public class BorderlessIcon : Borderless
    {
      public BorderlessIcon(string icon, Color color)
      {
        // Runs after Borderless's constructor, so icon and color replace its text and its red.
        this.Text = icon;
        this.TextColor = color;
      }
    }
  }

  /// <summary>Round buttons showing one symbol.</summary>
  [CompilationMapping(SourceConstructFlags.Module)]
  public static class RoundButton
  {
    [Serializable]
    public class Round : Button
    {
      public Round(string symbol, Color background, double size)
      {
        this.Text = symbol;
        this.FontFamily = DevicePlatform.SymbolFont;
        // The font is half the size, and the equal width, height and half-size radius make a
        // circle: a size of 40 gives a 20-unit symbol in a 40 by 40 circle with radius 20.
        this.FontSize = size * 0.5;
        this.WidthRequest = size;
        this.HeightRequest = size;
        this.CornerRadius = (int)(size / 2.0);
        this.BackgroundColor = background;
        this.TextColor = Color.White;
        this.Padding = new Thickness(0.0);
        this.HorizontalOptions = LayoutOptions.Center;
        this.VerticalOptions = LayoutOptions.Center;
      }
    }

    /// <summary>
    /// Add is 40 scaled units across and Remove 30.
    /// </summary>
    [Serializable]
    public class Add : Round { public Add() : base("\uE83B", Palette.Red, 40.0 * DevicePlatform.scaleFactor) { } }

    [Serializable]
    public class Remove : Round { public Remove() : base("\uE835", Palette.Red, 30.0 * DevicePlatform.scaleFactor) { } }

    [Serializable]
    public class SymbolSmallerBlue : Round { public SymbolSmallerBlue() : base("", Palette.Blue, 30.0 * DevicePlatform.scaleFactor) { } }
  }

  /// <summary>Framed cards.</summary>
  [CompilationMapping(SourceConstructFlags.Module)]
  public static class Card
  {
    [Serializable]
    public class Standard : Frame
    {
      public Standard()
      {
        this.BackgroundColor = Color.White;
        this.BorderColor = Color.Transparent;
        this.CornerRadius = (float)(5.0 * DevicePlatform.scaleFactor);
        this.Padding = new Thickness(10.0 * DevicePlatform.scaleFactor);
        this.Margin = new Thickness(5.0 * DevicePlatform.scaleFactor);
        this.HasShadow = false;
      }
    }

    [Serializable]
    public class Thin : Standard
    {
      public Thin()
      {
        // Runs after Standard, so only padding and margin change: 5 and 2 scaled units instead of
        // 10 and 5.
        this.Padding = new Thickness(5.0 * DevicePlatform.scaleFactor);
        this.Margin = new Thickness(2.0 * DevicePlatform.scaleFactor);
      }
    }
  }

  [CompilationMapping(SourceConstructFlags.Module)]
  public static class StripedGrid
  {
    /// <summary>
    /// A table in a scroll view: a bold header row, then rows with every second one shaded.
    /// Row i of the data is row i + 1 of the grid.
    /// </summary>
    [Serializable]
    public class ScrollingStripedGrid : ScrollView
    {
      internal Grid grid;

      public ScrollingStripedGrid()
      {
        // Zero spacing, so the stripes of adjacent cells and rows touch.
        this.grid = new Grid { RowSpacing = 0.0, ColumnSpacing = 0.0 };
        this.Content = this.grid;
      }

      /// <summary>Clears the grid and shows only the text, across the whole width.</summary>
      public void DisplayAltText(string text)
      {
        // Children, rows and columns are all cleared, so nothing of an earlier layout remains; the
        // text then sits at column 0, row 0.
        this.grid.Children.Clear();
        this.grid.RowDefinitions.Clear();
        this.grid.ColumnDefinitions.Clear();
        var l = new Labels.StandardSized { Text = text };
        this.grid.Children.Add(l, 0, 0);
      }

      /// <summary>Clears the grid and starts it again with the header row.</summary>
      public void SetHeader(FSharpList<string> header)
      {
        // This resets the whole grid and removes any rows placed earlier, so it must come before
        // SetRow.
        this.grid.Children.Clear();
        this.grid.RowDefinitions.Clear();
        this.grid.ColumnDefinitions.Clear();
        int c = 0;
        foreach (string h in header)
        {
          // One Auto-width column per header entry, with the header labels in row 0.
          this.grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
          var l = new Labels.StandardSizedBold { Text = h, Padding = new Thickness(5.0 * DevicePlatform.scaleFactor) };
          this.grid.Children.Add(l, c, 0);
          c++;
        }
      }

      /// <summary>Puts the views of data row i in row i + 1, shading every second row.</summary>
      public void SetRow(int i, FSharpList<View> views)
      {
        // r skips the header row. Nothing here removes what an earlier call put in row r, so
        // setting the same row twice stacks the views.
        int r = i + 1;
        // The stripe spans the wider of the header's column count and this row's views; with no
        // header and no views it still spans one column.
        int cols = Math.Max(this.grid.ColumnDefinitions.Count, ListModule.Length(views));
        // Even data indices are shaded: data row 0 (grid row 1), data row 2 (grid row 3) and so
        // on.
        if (i % 2 == 0)
        {
          var stripe = new BoxView { Color = Palette.Stripe };
          // The stripe is added before the row's views, so they are placed above it.
          this.grid.Children.Add(stripe, 0, Math.Max(cols, 1), r, r + 1);
          Grid.SetColumnSpan(stripe, Math.Max(cols, 1));
        }
        int c = 0;
        // A null view leaves its cell empty but still advances the column: views a, null, b go to
        // columns 0 and 2.
        foreach (View v in views)
        {
          if (v != null)
          {
            v.Margin = new Thickness(5.0 * DevicePlatform.scaleFactor, 2.0 * DevicePlatform.scaleFactor);
            this.grid.Children.Add(v, c, r);
          }
          c++;
        }
      }
    }
  }

  [Serializable]
  public class StyledSwitch : Switch
  {
    public StyledSwitch()
    {
      // A white thumb on the red "on" track.
      this.OnColor = Palette.Red;
      this.ThumbColor = Color.White;
    }
  }

  /// <summary>A check box; click toggles it when enabled.</summary>
  [Serializable]
  public class CheckBoxV : SelectableBoxV
  {
    /// <summary>
    /// The RGB components match Palette.Red; System.Drawing colours are used because
    /// SelectableBoxV's constructor takes them.
    /// </summary>
    public CheckBoxV(bool large, bool selected, bool isEnabled)
      : base(SelectionBoxType.CheckBox, System.Drawing.Color.FromArgb(150, 45, 62), System.Drawing.Color.Gray, large, selected, isEnabled)
    {
    }
  }

  [Serializable]
  public class RadioButtonV : SelectableBoxV
  {
    public RadioButtonV(bool large, bool selected, bool isEnabled)
      : base(SelectionBoxType.RadioButton, System.Drawing.Color.FromArgb(150, 45, 62), System.Drawing.Color.Gray, large, selected, isEnabled)
    {
    }
  }

  /// <summary>The red minus sign that removes a row.</summary>
  [Serializable]
  public class AddRemoveLabel : Label
  {
    public AddRemoveLabel()
    {
      // The same symbol as RoundButton.Remove, here as a label rather than a button.
      this.Text = "\uE835";
      this.FontFamily = DevicePlatform.SymbolFont;
      this.FontSize = 22.0 * DevicePlatform.scaleFactor;
      this.TextColor = Palette.Red;
      this.VerticalOptions = LayoutOptions.Center;
    }
  }

  [Serializable]
  public class HorizontalLine : BoxView
  {
    public HorizontalLine()
    {
      // The height comes from Sizes.Border.HorizontalLine, and the line fills the available width.
      this.HeightRequest = Sizes.Border.HorizontalLine;
      this.Color = Palette.Line;
      this.HorizontalOptions = LayoutOptions.FillAndExpand;
    }
  }

  /// <summary>A view with an annotation (a small grey note) under it.</summary>
  [Serializable]
  public class AnnotatedView : StackLayout
  {
    public AnnotatedView(View main, string annotation)
    {
      // Zero spacing keeps the note directly under the main view; its 12 scaled units replace
      // StandardSizedItalic's 16.
      this.Spacing = 0.0;
      this.Children.Add(main);
      this.Children.Add(new Labels.StandardSizedItalic { Text = annotation, TextColor = Color.Gray, FontSize = 12.0 * DevicePlatform.scaleFactor });
    }
  }

  /// <summary>The home icon at the left of a title bar.</summary>
  [Serializable]
  public class TitleHomeButton : StyledButton.Borderless
  {
    public TitleHomeButton(FSharpFunc<Unit, Unit> goHome)
    {
      this.Text = "\uE800";
      // 26 replaces Borderless's 20; the red colour and symbol font are kept.
      this.FontSize = 26.0 * DevicePlatform.scaleFactor;
      this.VerticalOptions = LayoutOptions.Center;
      XamarinHelpers.AddButtonClick(this, goHome);
    }
  }
}

namespace Views
{
  /// <summary>Typeset TeX whose size requests follow the measured formula.</summary>
  [Serializable]
  public class MathViewSized : SKCanvasView
  {
    internal CSharpMath.SkiaSharp.MathPainter painter;

    public MathViewSized(string tex)
    {
      // The font size is fixed before the TeX is set, and measuring with an unbounded width gives
      // the formula's full extent.
      this.painter = new CSharpMath.SkiaSharp.MathPainter((float)(20.0 * DevicePlatform.scaleFactor));
      this.painter.LaTeX = tex;
      System.Drawing.RectangleF m = this.painter.Measure(float.PositiveInfinity);
      // The 4 extra units leave a 2-unit margin on each side, matching the 2-unit offset used when
      // drawing.
      this.WidthRequest = m.Width + 4.0;
      this.HeightRequest = m.Height + 4.0;
      this.VerticalOptions = LayoutOptions.Center;
    }

    protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
    {
      base.OnPaintSurface(e);
      SKCanvas canvas = e.Surface.Canvas;
      // The canvas is cleared first, so nothing of an earlier frame remains.
      canvas.Clear();
      System.Drawing.RectangleF m = this.painter.Measure(float.PositiveInfinity);
      // Info.Width is in pixels and Width in layout units, so s maps one to the other: 300 pixels
      // over 100 units gives 3. Math.Max keeps the divisor at least 1 before layout, when Width is
      // not yet positive.
      float s = (float)(e.Info.Width / Math.Max(1.0, this.Width));
      canvas.Scale(s);
      // The y argument is shifted by the measured box's Y so that its top edge falls 2 units below
      // the top: with m.Y = -10 the argument is 12.
      this.painter.Draw(canvas, 2f, 2f - m.Y);
    }
  }
}
