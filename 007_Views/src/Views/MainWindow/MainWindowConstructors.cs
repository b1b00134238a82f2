/*
 * Builds the main window shell in two layouts. On desktop, a fixed-width menu column sits beside
 * the page host. On phones and tablets, the page sits above a tab bar. Menus and tabs are rebuilt
 * by bindUi updaters whenever the signal of master items changes. Tab colouring and the back
 * button read the current page and the back-enabled state from ViewModel.Navigation. Each
 * container keeps its subscriptions in a SimpleCD, so disposing the container ends them.
 * RefreshingView and NonRefreshingView are the two hosts for page content; only the first supports
 * pull-to-refresh.
 */
using System;
using FSUtils;
using Gjallarhorn;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Views.BasicViewsAndStyling;
using Xamarin.Forms;
using static Views.XamarinHelpers;

namespace Views.MainWindow
{
  public partial class RefreshingView
  {
    /// <summary>The page in a scroll view that a pull refreshes.</summary>
    public RefreshingView()
    {
      this.scrollView = new ScrollView();
      // A pull runs refreshCurrentPage for whatever page is shown, not for a fixed page.
      this.refreshView = new RefreshView
      {
        Content = this.scrollView,
        Command = new Command(() => ViewModel.Navigation.refreshCurrentPage())
      };
    }
  }

  public partial class NonRefreshingView
  {
    /// <summary>The page as it is; refreshing is left to the menu's refresh button.</summary>
    public NonRefreshingView()
    {
      this.contentView = new ContentView();
    }
  }

  internal partial class MainWindowV
  {
    /// <summary>The window's page host, starting blank.</summary>
    internal MainWindowV(IMainView mainV)
    {
      this.mainV = mainV;
      this.viewCD = new SimpleCD();
      // The host starts as Blank until a page is chosen.
      this.viewType = Mutable.create(ViewType.Blank);
    }
  }

  public static partial class Desktop
  {
    public partial class MasterDetailMainWindow
    {
      /// <summary>The menu of the main items (with back, forward and refresh) beside the page.</summary>
      public MasterDetailMainWindow(ISignal<FSharpList<ViewModel.MainWindow.MasterItem>> items, IMainView mainV)
      {
        this.subscriptions = new SimpleCD();
        // Passing true asks the menu for the back, forward and refresh buttons. The menu is added
        // to subscriptions so its item binding ends with the window.
        var menu = new MenuV(items, true);
        this.subscriptions.Add(menu);
        var menuView = menu.View;
        // The same width is given to the menu view and to its grid column below, so the two agree.
        menuView.WidthRequest = Sizes.MasterDetailPane.width;
        menuView.BackgroundColor = Palette.Red;
        var grid = new Grid { ColumnSpacing = 0.0 };
        SetColumnDefinitions(grid, new[] { new GridLength(Sizes.MasterDetailPane.width), GridLength.Star });
        // The ScrollView is also red, so the colour fills the pane below a short menu.
        grid.Children.Add(new ScrollView { Content = menuView, BackgroundColor = Palette.Red }, 0, 0);
        grid.Children.Add(mainV.View, 1, 0);
        this.Content = grid;
      }
    }

    internal partial class MenuV
    {
      /// <summary>The menu items, rebuilt when the list changes; with the navigation buttons above them if asked.</summary>
      internal MenuV(ISignal<FSharpList<ViewModel.MainWindow.MasterItem>> items, bool showNavButtons)
      {
        this.showNavButtons = showNavButtons;
        this.subscriptions = new SimpleCD();
        this.menuVSl = new StackLayout { Spacing = 0.0 };
        // A SerialDisposable disposes what it held whenever it is given something new. It is
        // shared with the updater and is itself disposed with the menu.
        var serialDisp = new SerialDisposable();
        this.subscriptions.Add(serialDisp);
        this.subscriptions.Add(bindUi(new MenuItemsUpdater { @this = this, serialDisp = serialDisp }, items));
      }
    }

    internal partial class IconDescription
    {
      /// <summary>
      /// The static constructor runs once, before first use, so every item shares these two
      /// colours.
      /// </summary>
      static IconDescription()
      {
        veryLightMSBrown = Color.FromRgb(228, 172, 181);
        mSBrownSlightlyLighter = Color.FromRgb(170, 65, 82);
      }

      /// <summary>A menu item: its icon above its description, with a line that marks it selected.</summary>
      internal IconDescription(ViewModel.MainWindow.MasterItem mi)
      {
        this.iconL = new Label
        {
          Text = mi.Icon, FontFamily = DevicePlatform.SymbolFont, FontSize = 26.0 * DevicePlatform.scaleFactor, TextColor = Color.White,
          HorizontalTextAlignment = TextAlignment.Center, Padding = new Thickness(0.0, 8.0 * DevicePlatform.scaleFactor, 0.0, 0.0)
        };
        this.descL = new Label
        {
          Text = mi.Description, FontSize = 11.0 * DevicePlatform.scaleFactor, HorizontalTextAlignment = TextAlignment.Center,
          Padding = new Thickness(0.0, 0.0, 0.0, 8.0 * DevicePlatform.scaleFactor)
        };
        this.line = new BoxView { HeightRequest = Sizes.Border.HorizontalLine };
        this.Spacing = 0.0;
        AddChildren(this, new View[] { this.iconL, this.descL, this.line });
        // Every item starts unselected.
        this.IsSelected = false;
      }
    }
  }

  public static partial class PhoneTablet
  {
    internal partial class IconDescription
    {
      /// <summary>A tab: icon above description, coloured while its page is shown; a tap opens it.</summary>
      internal IconDescription(ViewModel.MainWindow.MasterItem mi)
      {
        this.subscriptions = new SimpleCD();
        var iconL = new Label { Text = mi.Icon, FontFamily = DevicePlatform.SymbolFont, FontSize = 22.0 * DevicePlatform.scaleFactor, HorizontalTextAlignment = TextAlignment.Center };
        var descL = new Label { Text = mi.Description, FontSize = 10.0 * DevicePlatform.scaleFactor, HorizontalTextAlignment = TextAlignment.Center };
        this.Spacing = 0.0;
        this.VerticalOptions = LayoutOptions.Center;
        AddChildren(this, new View[] { iconL, descL });
        // Colouring follows currentNavPage, and NavItemColorizer compares it with this item. The
        // binding is held in subscriptions.
        this.subscriptions.Add(bindUi(new NavItemColorizer(mi, iconL, descL), ViewModel.Navigation.currentNavPage));
        // A tap anywhere on the tab, icon or text, navigates to this item.
        AddTapGesture(this, new NavigateToItemHandler(mi));
      }
    }

    internal sealed partial class TabViewFactory
    {
      internal TabViewFactory(TabBar @this)
      {
        // The factory keeps the bar it builds tabs for.
        this.@this = @this;
      }
    }

    internal partial class TabBar
    {
      /// <summary>The back button and one tab for each main item, rebuilt when they change.</summary>
      internal TabBar(ISignal<FSharpList<ViewModel.MainWindow.MasterItem>> items)
      {
        this.subscriptions = new SimpleCD();
        this.grid = new Grid { ColumnSpacing = 0.0, BackgroundColor = Color.White, HeightRequest = 56.0 * DevicePlatform.scaleFactor };
        var backB = new StyledButton.BorderlessIcon("\xe82f", Palette.Red);
        AddButtonClick(backB, PhoneBackPressedHandler.Instance);
        // map2 pairs the item list with backEnabled, so the tabs are rebuilt when either of them
        // changes.
        ISignal<Tuple<FSharpList<ViewModel.MainWindow.MasterItem>, bool>> itemsAndBack = SignalModule.map2(PairBuilder.Instance, items, ViewModel.Navigation.backEnabled);
        // The updater receives both the bar and the back button, so each rebuild can place the
        // button again.
        this.subscriptions.Add(bindUi(new TabsUpdater { @this = this, backB = backB }, itemsAndBack));
      }
    }

    public partial class TabbedPage
    {
      /// <summary>The page above the tab bar.</summary>
      public TabbedPage(ISignal<FSharpList<ViewModel.MainWindow.MasterItem>> items, IMainView mainV)
      {
        this.subscriptions = new SimpleCD();
        var tabBar = new TabBar(items);
        this.subscriptions.Add(tabBar);
        var grid = new Grid { RowSpacing = 0.0 };
        // The page takes all the height left over; the tab bar row takes only what it needs.
        SetRowDefinitions(grid, new[] { GridLength.Star, GridLength.Auto });
        grid.Children.Add(mainV.View, 0, 0);
        // The line and the tab bar both sit in row 1. The bar is added after the line, so it is
        // drawn above it.
        grid.Children.Add(new HorizontalLine(), 0, 1);
        grid.Children.Add(tabBar.grid, 0, 1);
        this.page = new ContentPage { Content = grid };
      }
    }
  }
}
