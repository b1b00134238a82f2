/*
 * Builds the phone and tablet main-window pieces: a tab bar and a tabbed page. The tab bar grid
 * holds a back button column followed by one tab per master item. TabsUpdater rebuilds that grid
 * from a tuple that PairBuilder makes from the item list and the back-enabled flag. Each tab owns
 * its own subscriptions and is also registered in the bar's SimpleCD, so disposing the bar
 * disposes its tabs. NavItemColorizer colours a tab's labels according to the current page.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using FSUtils;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Views;
using ViewModel;
using Views.BasicViewsAndStyling;

namespace Views.MainWindow {
  public static partial class PhoneTablet {
    [Serializable]
    internal partial class IconDescription : StackLayout, IDisposable {
      internal SimpleCD subscriptions;
      void IDisposable.Dispose() { subscriptions.Dispose (); }
    }
    [Serializable]
    internal sealed class NavItemColorizer : FSharpFunc<Model.Navigation.NavPage, Unit> {
      public ViewModel.MainWindow.MasterItem mi;
      public Label iconL;
      public Label descL;
      internal NavItemColorizer (ViewModel.MainWindow.MasterItem mi, Label iconL, Label descL) {
        this.mi = mi;
        this.iconL = iconL;
        this.descL = descL;
      }
      public override Unit Invoke (Model.Navigation.NavPage fnp) {
        // Both labels get the same colour: a fixed accent when mi.Selected matches the page, and
        // grey otherwise.
        var color = mi.Selected.Invoke (fnp) ? Color.FromRgb (150, 45, 62) : Color.FromRgb (160, 160, 160);
        descL.TextColor = color;
        iconL.TextColor = color;
        return null;
      }
    }
    [Serializable]
    internal sealed class NavigateToItemHandler : FSharpFunc<Unit, Unit> {
      public ViewModel.MainWindow.MasterItem mi;
      internal NavigateToItemHandler (ViewModel.MainWindow.MasterItem mi) { this.mi = mi; }
      public override Unit Invoke (Unit unitVar0) {
        ViewModel.Navigation.goToNewPage (mi.GetNavPage.Invoke (null));
        return null;
      }
    }
    [Serializable]
    internal partial class TabBar : IDisposable {
      internal Grid grid; internal SimpleCD subscriptions;
      void IDisposable.Dispose () { subscriptions.Dispose (); }
    }
    [Serializable]
    internal sealed class PhoneBackPressedHandler : FSharpFunc<Unit, Unit> {
      internal PhoneBackPressedHandler () { }
      public override Unit Invoke (Unit x) {
        ViewModel.Navigation.backButtonPressed ();
        return null;
      }
      internal static readonly PhoneBackPressedHandler Instance = new PhoneBackPressedHandler ();
    }
    [Serializable]
    internal sealed partial class TabViewFactory : FSharpFunc<ViewModel.MainWindow.MasterItem, Xamarin.Forms.View> {
      public TabBar @this;
      public override Xamarin.Forms.View Invoke (ViewModel.MainWindow.MasterItem mi) {
        var iDesc = new IconDescription (mi);
        // Registering the tab with the bar ties the tab's own subscriptions to the bar's lifetime.
        this.@this.subscriptions.Add (iDesc);
        return iDesc;
      }
    }
    [Serializable]
    internal sealed class TabsUpdater : FSharpFunc<Tuple<FSharpList<ViewModel.MainWindow.MasterItem>, bool>, Unit> {
      public TabBar @this;
      public StyledButton.BorderlessIcon backB;
      public override Unit Invoke (Tuple<FSharpList<ViewModel.MainWindow.MasterItem>, bool> tupledArg) {
        var mis = tupledArg.Item1;
        var backEnabled = tupledArg.Item2;
        // The grid is rebuilt from scratch on every update; without clearing, tabs from the
        // previous list would stay. Old tabs release their bindings before they go.
        foreach (var child in this.@this.grid.Children)
          if (child is IconDescription) ((IDisposable)child).Dispose ();
        this.@this.grid.Children.Clear ();
        // The first column has a fixed width of 50 × scaleFactor for the back button, followed by
        // one star column per item. With three items and scaleFactor 1 this gives [50, *, *, *].
        XamarinHelpers.SetColumnDefinitions (this.@this.grid,
          FSharpList<GridLength>.Cons (new GridLength (50d * DevicePlatform.scaleFactor), FSUtils.List.create<GridLength> (mis.Length, GridLength.Star)));
        backB.IsEnabled = backEnabled;
        // The views go into row 0 in the same order as the columns: the back button first, then
        // one tab per item.
        XamarinHelpers.AddRowViews (this.@this.grid, 0,
          FSharpList<Xamarin.Forms.View>.Cons (backB, ListModule.Map<ViewModel.MainWindow.MasterItem, Xamarin.Forms.View> (new TabViewFactory (this.@this), mis)));
        return null;
      }
    }
    [Serializable]
    internal sealed class PairBuilder : OptimizedClosures.FSharpFunc<FSharpList<ViewModel.MainWindow.MasterItem>, bool, Tuple<FSharpList<ViewModel.MainWindow.MasterItem>, bool>> {
      internal PairBuilder () { }
      /// <summary>
      /// Pairs the item list with the back-enabled flag for TabsUpdater. The OptimizedClosures base
      /// lets both arguments arrive in one call.
      /// </summary>
      public override Tuple<FSharpList<ViewModel.MainWindow.MasterItem>, bool> Invoke (FSharpList<ViewModel.MainWindow.MasterItem> mis, bool be) {
        return new Tuple<FSharpList<ViewModel.MainWindow.MasterItem>, bool> (mis, be);
      }
      internal static readonly PairBuilder Instance = new PairBuilder ();
    }
    [Serializable]
    public partial class TabbedPage : IDisposable {
      /// <summary>
      /// View exposes page; Dispose releases the page's bindings held in subscriptions.
      /// </summary>
      internal ContentPage page; internal SimpleCD subscriptions;
      public ContentPage View { get { return this.page; } }
      void IDisposable.Dispose () { subscriptions.Dispose (); }
    }
  }
}
