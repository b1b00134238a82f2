/*
 * Builds the desktop main-window chrome: a side menu with one entry per master item, an optional
 * navigation panel with back, forward and refresh glyph labels, and highlighting that follows the
 * current page. The small sealed classes are F# function objects. They are passed to
 * XamarinHelpers.bindUi, which runs them when a view-model value changes, or to AddTapGesture,
 * which runs them on a tap. The subscriptions that bindUi returns are collected in SimpleCD
 * instances, so that Dispose on the page or menu detaches them.
 */
using System;
using FSUtils;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Xamarin.Forms;
using ViewModel;

namespace Views.MainWindow {
  public static partial class Desktop {
    [Serializable]
    public partial class MasterDetailMainWindow : ContentPage, IDisposable {
      /// <summary>
      /// Holds the page's bindings; the explicit Dispose below releases them.
      /// </summary>
      internal SimpleCD subscriptions;
      /// <summary>
      /// The hardware back press goes to the navigation view model, and its boolean result tells
      /// Xamarin.Forms whether the press was handled.
      /// </summary>
      protected override bool OnBackButtonPressed () { return ViewModel.Navigation.backButtonPressed (); }
      void IDisposable.Dispose () { subscriptions.Dispose (); }
    }
    [Serializable]
    internal partial class MenuV : IDisposable {
      /// <summary>
      /// When true, View stacks the navigation panel above the menu; when false, View returns
      /// menuVSl unchanged.
      /// </summary>
      internal bool showNavButtons;
      internal StackLayout menuVSl;
      internal SimpleCD subscriptions;
      /// <summary>
      /// With nav buttons on, every read of View builds a new StackLayout and calls navPanel again,
      /// which adds three more bindings to subscriptions.
      /// </summary>
      internal StackLayout View { get { 
      if (this.showNavButtons) {
        var sl = new StackLayout { BackgroundColor = Color.FromRgb (150,45,62), Padding = new Thickness (0d) };
        // Children are placed in array order, so the navigation panel sits above the menu entries.
        XamarinHelpers.SetChildren (sl, ListModule.OfArray (new Xamarin.Forms.View[] { this.navPanel (), this.menuVSl }));
        return sl;
      }
      else return this.menuVSl; } }
      /// <summary>
      /// Releases every binding added to subscriptions, including those created by navPanel.
      /// </summary>
      void IDisposable.Dispose () { this.subscriptions.Dispose () ; }
      /// <summary>
      /// Lays out back and forward in row 0 across two star columns, with refresh in row 1 spanning
      /// both. Each label's colour is bound to its navigation flag.
      /// </summary>
      internal Grid navPanel () {
        var backL = new Label {
          Text = "\xe82f",
          FontFamily = DevicePlatform.SymbolFont, FontSize = 22.0*DevicePlatform.scaleFactor,
          HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
        XamarinHelpers.AddTapGesture (backL, BackPressedHandler.Instance);
        var forwardL = new Label {
          Text = "\xE837",
          FontFamily = DevicePlatform.SymbolFont, FontSize = 22.0*DevicePlatform.scaleFactor,
          HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
        XamarinHelpers.AddTapGesture (forwardL, ForwardHandler.Instance);
        var refreshL = new Label {
          Text = "\xE84b",
          FontFamily = DevicePlatform.SymbolFont, FontSize = 22.0*DevicePlatform.scaleFactor,
          HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center,
          TextColor = Color.White };
        // These subscriptions go into the menu's SimpleCD, so Dispose stops the colour updates
        // once the menu is gone.
        this.subscriptions.Add (XamarinHelpers.bindUi<bool> (new BackLabelColorizer (backL), ViewModel.Navigation.backEnabled));
        this.subscriptions.Add (XamarinHelpers.bindUi<bool> (new ForwardLabelColorizer (forwardL), ViewModel.Navigation.forwardEnabled));
        this.subscriptions.Add (XamarinHelpers.bindUi<bool> (new RefreshLabelColorizer (refreshL), ViewModel.Navigation.refreshEnabled));
        var g = new Grid ();
        XamarinHelpers.SetColumnDefinitions (g, ListModule.OfArray (new[] { GridLength.Star, GridLength.Star }));
        g.Margin = new Thickness (5.0*DevicePlatform.scaleFactor);
        XamarinHelpers.AddRowViews (g, 0, ListModule.OfArray (new Xamarin.Forms.View[] { backL, forwardL }));
        // Grid.Children.Add(view, left, right, top, bottom) places refresh in columns 0 to 2 and
        // row 1 to 2. It therefore spans both columns in the second row.
        g.Children.Add (refreshL, 0, 2, 1, 2);
        return g;
      }
    }
    // An icon and a description placed on to a StackLayout
    [Serializable]
    internal partial class IconDescription : StackLayout {
      internal static Color veryLightMSBrown;
      internal static Color mSBrownSlightlyLighter;
      internal Label iconL;
      internal Label descL;
      internal BoxView line;
      /// <summary>
      /// Write-only. True paints the icon, the description and the whole entry with
      /// mSBrownSlightlyLighter and shows the line. False restores fixed RGB colours and hides the
      /// line by making it Transparent.
      /// </summary>
      internal bool IsSelected {
        set {
          this.iconL.BackgroundColor = value ? mSBrownSlightlyLighter : Color.FromRgb (150, 45, 62);
          this.descL.TextColor = value ? Color.White : Color.FromRgb (228, 172, 181);
          this.descL.BackgroundColor = value ? mSBrownSlightlyLighter : Color.FromRgb (150, 45, 62);
          this.line.Color = value ? veryLightMSBrown : Color.Transparent;
          this.BackgroundColor = value ? mSBrownSlightlyLighter : Color.Transparent;
        }
      }
    }
    [Serializable]
    internal sealed class NavigateToItemAction : FSharpFunc<Unit, Unit> {
      public ViewModel.MainWindow.MasterItem mi;
      internal NavigateToItemAction (ViewModel.MainWindow.MasterItem mi) { this.mi = mi; }
      /// <summary>
      /// Null stands for F# unit in both directions: it is passed to GetNavPage, and returning it
      /// ends the callback.
      /// </summary>
      public override Unit Invoke (Unit unitVar0) {
        ViewModel.Navigation.goToNewPage (mi.GetNavPage.Invoke (null));
        return null;
      }
    }
    [Serializable]
    internal sealed class SelectionUpdater : FSharpFunc<Model.Navigation.NavPage, Unit> {
      public ViewModel.MainWindow.MasterItem mi;
      public IconDescription iDesc;
      internal SelectionUpdater (ViewModel.MainWindow.MasterItem mi, IconDescription iDesc) {
        this.mi = mi;
        this.iDesc = iDesc;
      }
      /// <summary>
      /// Runs on every currentNavPage change, and mi.Selected decides whether this entry counts as
      /// the current one.
      /// </summary>
      public override Unit Invoke (Model.Navigation.NavPage cp) {
        iDesc.IsSelected = mi.Selected.Invoke (cp);
        return null;
      }
    }
    [Serializable]
    internal sealed class MasterItemViewFactory : FSharpFunc<ViewModel.MainWindow.MasterItem, Xamarin.Forms.View> {
      public SimpleCD innerCd;
      internal MasterItemViewFactory (SimpleCD innerCd) { this.innerCd = innerCd; }
      /// <summary>
      /// Per item, builds an IconDescription, makes a tap navigate to the item's page, and binds
      /// its highlight to the current page. Every binding from one rebuild lands in the same
      /// innerCd.
      /// </summary>
      public override Xamarin.Forms.View Invoke (ViewModel.MainWindow.MasterItem mi) {
        var navigate = new NavigateToItemAction (mi);
        var iDesc = new IconDescription (mi);
        XamarinHelpers.AddTapGesture (iDesc, navigate);
        innerCd.Add (XamarinHelpers.bindUi<Model.Navigation.NavPage> (new SelectionUpdater (mi, iDesc), ViewModel.Navigation.currentNavPage));
        return iDesc;
      }
    }
    [Serializable]
    internal sealed class MenuItemsUpdater : FSharpFunc<FSharpList<ViewModel.MainWindow.MasterItem>, Unit> {
      public MenuV @this;
      public SerialDisposable serialDisp;
      /// <summary>
      /// Runs whenever the master item list changes. A new SimpleCD is handed to serialDisp.Switch
      /// before the new views bind into it. menuVSl's children are then replaced with one entry per
      /// item, in list order. For example, three items give three entries and three bindings in
      /// innerCd.
      /// </summary>
      public override Unit Invoke (FSharpList<ViewModel.MainWindow.MasterItem> mis) {
        var innerCd = new SimpleCD (FSharpOption<string>.Some ("D:\\a\\1\\s\\XFViews\\MainWindow.fs"), FSharpOption<int>.Some (370));
        serialDisp.Switch (innerCd);
        XamarinHelpers.SetChildren (this.@this.menuVSl,
          ListModule.Map<ViewModel.MainWindow.MasterItem, Xamarin.Forms.View> (new MasterItemViewFactory (innerCd), mis));
        return null;
      }
    }
    [Serializable]
    internal sealed class BackPressedHandler : FSharpFunc<Unit, Unit> {
      internal BackPressedHandler () { }
      public override Unit Invoke (Unit x) {
        ViewModel.Navigation.backButtonPressed ();
        return null;
      }
      /// <summary>
      /// Holds no state, so a single shared instance serves every tap registration.
      /// </summary>
      internal static readonly BackPressedHandler Instance = new BackPressedHandler ();
    }
    [Serializable]
    internal sealed class ForwardHandler : FSharpFunc<Unit, Unit> {
      internal ForwardHandler () { }
      public override Unit Invoke (Unit a) {
        ViewModel.Navigation.goForward ();
        return null;
      }
      internal static readonly ForwardHandler Instance = new ForwardHandler ();
    }
    [Serializable]
    internal sealed class BackLabelColorizer : FSharpFunc<bool, Unit> {
      public Label backL;
      internal BackLabelColorizer (Label backL) { this.backL = backL; }
      public override Unit Invoke (bool v) {
        // A true value, meaning back is enabled, gives white text; otherwise the label gets a
        // fixed muted RGB colour.
        backL.TextColor = v ? Color.White : Color.FromRgb (189, 108, 121);
        return null;
      }
    }
    [Serializable]
    internal sealed class ForwardLabelColorizer : FSharpFunc<bool, Unit> {
      public Label forwardL;
      internal ForwardLabelColorizer (Label forwardL) { this.forwardL = forwardL; }
      public override Unit Invoke (bool v) {
        forwardL.TextColor = v ? Color.White : Color.FromRgb (189, 108, 121);
        return null;
      }
    }
    [Serializable]
    internal sealed class RefreshHandler : FSharpFunc<Unit, Unit> {
      internal RefreshHandler () { }
      public override Unit Invoke (Unit a) {
        ViewModel.Navigation.refreshCurrentPage ();
        return null;
      }
      internal static readonly RefreshHandler Instance = new RefreshHandler ();
    }
    [Serializable]
    internal sealed class RefreshLabelColorizer : FSharpFunc<bool, Unit> {
      public Label refreshL;
      internal RefreshLabelColorizer (Label refreshL) { this.refreshL = refreshL; }
      public override Unit Invoke (bool v) {
        // Unlike back and forward, refresh is tappable only while enabled. Disabling clears all of
        // the label's gesture recognizers, so taps do nothing until the flag turns true again.
        if (v) {
          XamarinHelpers.AddTapGesture (refreshL, RefreshHandler.Instance);
          refreshL.TextColor = Color.White;
          return null;
        }
        refreshL.GestureRecognizers.Clear ();
        refreshL.TextColor = Color.FromRgb (189, 108, 121);
        return null;
      }
    }
  }
}
