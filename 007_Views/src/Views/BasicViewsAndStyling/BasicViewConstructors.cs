using System;
using FSUtils;
using Gjallarhorn;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Model.Navigation;
using Xamarin.Forms;
using static Views.XamarinHelpers;

namespace Views.BasicViewsAndStyling
{
  public partial class PaddedPopupPage
  {
    /// <summary>
    /// A popup over a dimmed page. Its padding is the given one, else 20 units on each side with the
    /// UWP title bar's height added at the top.
    /// </summary>
    public PaddedPopupPage(FSharpOption<Thickness> padding)
    {
      this.BackgroundColor = Color.FromRgba(0, 0, 0, 0.5);
      this.Padding = padding != null
        ? padding.Value
        : new Thickness(20.0 * DevicePlatform.scaleFactor, 20.0 * DevicePlatform.scaleFactor + PaddedPopupPage.UWPTitlebarHeight, 20.0 * DevicePlatform.scaleFactor, 20.0 * DevicePlatform.scaleFactor);
    }
  }

  public partial class PaddedPopupPage
  {
    /// <summary>A popup with the default padding.</summary>
    public PaddedPopupPage() : this(null)
    {
    }
  }

  public partial class LabelledSwitch
  {
    /// <summary>A label beside a switch; IsOnSignal follows the switch.</summary>
    public LabelledSwitch(string label, bool isOn)
    {
      this.Orientation = StackOrientation.Horizontal;
      this.ToggleSwitch = new StyledSwitch { IsToggled = isOn, VerticalOptions = LayoutOptions.Center };
      IMutatable<bool> on = Mutable.create(isOn);
      this.ToggleSwitch.Toggled += (sender, e) => on.Value = e.Value;
      this.IsOnSignal = on.AsSignal;
      AddChildren(this, new View[] { new Labels.StandardSized { Text = label }, this.ToggleSwitch });
    }
  }

  public partial class AssignmentsCard
  {
    /// <summary>A card of one assignment: its title and when it is due; a tap opens it.</summary>
    public AssignmentsCard(Questions.TestAssignment ta, ServerComm.ServerComm comm)
    {
      this.cd = new SimpleCD();
      var title = new Labels.StandardSizedBold { Text = ta.TestRecord.Title };
      var due = new Labels.StandardSized();
      FSharpOption<Instant> dueOpt = ta.AssignmentSettings.DueOpt;
      due.Text = dueOpt != null ? "Due: " + this.getDueText(dueOpt.Value) : "No due date";
      var stack = new StackLayout();
      AddChildren(stack, new View[] { title, due });
      this.Content = stack;
      AddTapGesture(this, FuncConvert.FromAction(() =>
        ViewModel.Navigation.goToNewPage(NavPageRecord.NewAssignedTest(ta.Id))));
    }
  }

  public partial class ImageV
  {
    /// <summary>
    /// An image at most maxWidth units wide: SVG drawn on a canvas (from a file of the content or
    /// given inline), JPEG loaded from its address.
    /// </summary>
    public ImageV(GraphTypes.Image image, double maxWidth)
    {
      this.maxWidth = maxWidth;
      this.disposables = new SimpleCD();
      View v;
      if (image is GraphTypes.Image.JPEG jpeg)
      {
        v = new Xamarin.Forms.Image { Source = ImageSource.FromUri(new Uri(jpeg.url)), Aspect = Aspect.AspectFit };
      }
      else
      {
        string svg = image is GraphTypes.Image.SVGContent content ? content.content : Svg.Loader.readSvg(((GraphTypes.Image.SVGFile)image).fileName);
        var holder = new SkiaCanvasHolder(svg, null);
        this.disposables.Add(holder);
        v = holder.CanvasView;
      }
      v.HorizontalOptions = LayoutOptions.Center;
      this.Content = v;
      this.ScaleTo(1.0);
    }
  }

  public partial class SearchResultCard
  {
    /// <summary>A card with the result's icon and title; a tap opens the result.</summary>
    public SearchResultCard(EduTypes.SearchResult sr)
    {
      this.Disposables = new SimpleCD();
      var icon = new Views.IconV.IconV(ViewModel.IconVM.iconFromSearchResult(sr), 30.0 * DevicePlatform.scaleFactor);
      this.Disposables.Add(icon);
      var title = new Labels.StandardSized { Text = sr.Title };
      var row = new StackLayout { Orientation = StackOrientation.Horizontal };
      AddChildren(row, new View[] { icon.view, title });
      this.Content = row;
      AddTapGesture(this, FuncConvert.FromAction(() =>
        ViewModel.Navigation.goToNewPage(NavPageRecord.FromSearchResult(FSharpList<Guid>.Empty).Invoke(sr))));
    }
  }

  public partial class LinkCard
  {
    /// <summary>
    /// The card of a link: a search result's card, or for content given by its code a link
    /// label that opens that content.
    /// </summary>
    public LinkCard(EduTypes.Link link, FSharpOption<Thickness> margin)
    {
      this.Disposables = new SimpleCD();
      View v;
      if (link is EduTypes.Link.SearchResult sr)
      {
        var card = new SearchResultCard(sr.Item);
        this.Disposables.Add(card);
        v = card;
      }
      else
      {
        EduTypes.ContentByCode cbc = ((EduTypes.Link.ContentByCode)link).Item;
        Tuple<string, NavPageRecord> target;
        switch (cbc)
        {
          case EduTypes.ContentByCode.T t: target = Tuple.Create("Question set", NavPageRecord.NewTest(t.testGuid)); break;
          case EduTypes.ContentByCode.D d: target = Tuple.Create("Document " + d.docCode, NavPageRecord.NewDocument(d.docCode)); break;
          case EduTypes.ContentByCode.G g: target = Tuple.Create("Graph " + g.code, NavPageRecord.NewGraphPanel(g.code)); break;
          case EduTypes.ContentByCode.Q q: target = Tuple.Create("Question " + q.code, NavPageRecord.NewQ(q.code)); break;
          case EduTypes.ContentByCode.RQL r: target = Tuple.Create("Question list " + r.code, NavPageRecord.NewRQL(r.code)); break;
          default:
            var f = (EduTypes.ContentByCode.F)cbc;
            target = Tuple.Create("Folder", NavPageRecord.NewFolder(f.folderGuid, FSharpList<Guid>.Empty));
            break;
        }
        var card = new Card.Standard
        {
          Content = new Labels.LinkLabel(target.Item1, FuncConvert.FromAction(() => ViewModel.Navigation.goToNewPage(target.Item2)), null)
        };
        v = card;
      }
      if (margin != null) v.Margin = margin.Value;
      this.view = FSharpValueOption<View>.NewValueSome(v);
    }
  }
}

namespace Views
{
  public partial class WideOrNarrowHelper
  {
    /// <summary>
    /// Follows the base view's width: isWide holds whether it is at least threshold units wide,
    /// starting from the device's default until the view is laid out.
    /// </summary>
    public WideOrNarrowHelper(View baseView, double threshold)
    {
      this.isWide = Mutable.create(WideOrNarrowHelper.defaultIsWideValue);
      var watcher = new QuestionViews.WideOrNarrowModule.WidthWatcher(this, baseView, threshold);
      EventHandler h = (sender, e) => watcher.Invoke(e);
      baseView.SizeChanged += h;
      this.disp = System.Reactive.Disposables.Disposable.Create(() => baseView.SizeChanged -= h);
    }
  }

  public partial class WideOrNarrow
  {
    /// <summary>ContentHost shows the wide view while it is wide enough, else the narrow one.</summary>
    public WideOrNarrow(Lazy<View> wide, Lazy<View> narrow, double threshold)
    {
      this.ContentHost = new ContentView();
      this.Disposables = new SimpleCD();
      var helper = new WideOrNarrowHelper(this.ContentHost, threshold);
      this.Disposables.Add(helper);
      this.Disposables.Add(bindUi(new QuestionViews.WideOrNarrowModule.WideNarrowContentSwitcher(this, wide, narrow), helper.isWide));
    }
  }
}

namespace Views.IconV
{
  public partial class IconV
  {
    /// <summary>A round red badge of the given size showing the icon in white.</summary>
    public IconV(EduTypes.Icon icon, double size)
    {
      this.size = size;
      this.cd = new SimpleCD();
      View content;
      switch (icon)
      {
        case EduTypes.Icon.MathTeX tex:
          content = new MathViewSized(tex.Item) { HorizontalOptions = LayoutOptions.Center };
          break;
        case EduTypes.Icon.TextSymbol sym:
          content = new Label
          {
            Text = sym.Item, FontFamily = DevicePlatform.SymbolFont, FontSize = size * 0.5, TextColor = Color.White,
            HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center
          };
          break;
        default:
          var svg = (EduTypes.Icon.SVG)icon;
          var holder = new BasicViewsAndStyling.SkiaCanvasHolder(svg.svg, FSharpOption<System.Drawing.Color>.Some(System.Drawing.Color.White));
          this.cd.Add(holder);
          content = holder.CanvasView;
          content.Margin = new Thickness(svg.margin * size);
          break;
      }
      this.view = this.constructFrame(content);
    }
  }
}
