// Constructors of the closure classes of ViewsInterop.cs: each stores the values its caller passes, in field order.
using System;
using Microsoft.FSharp.Collections;
using System.Windows.Input;
using Microsoft.FSharp.Core;
using Xamarin.Forms;
using System.Collections.Generic;
using PanCardView;
using FSUtils;
using T = Microsoft.FSharp.Collections.ListModule;
using System.Collections.Immutable;
using PlatformView = Xamarin.Forms.View;
using ViewModel;
using IPlatformElementConfiguration = Xamarin.Forms.IPlatformElementConfiguration<Xamarin.Forms.PlatformConfiguration.iOS, Xamarin.Forms.VisualElement>;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Model; using Microsoft.FSharp.Control;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using System.Linq;
namespace QuestionViews {
  static partial class SearchResultItemBindings {
    partial class StageSelectionHandler {
      /// <summary>
      /// Stores the item view and an F# callback taking a bool, both as passed. The callback is
      /// called through Invoke.
      /// </summary>
      internal StageSelectionHandler(Views.SearchResults.SearchResultItemView itemView, Microsoft.FSharp.Core.FSharpFunc<bool,Microsoft.FSharp.Core.Unit> onStagedChanged) {
        this.itemView = itemView;
        this.onStagedChanged = onStagedChanged;
      }
    }
    partial class SearchResultItemViewFactory {
      /// <summary>
      /// Captures only the item view, as the tap handler, command and action classes below also do.
      /// These classes differ in their types, not in what they store.
      /// </summary>
      internal SearchResultItemViewFactory(Views.SearchResults.SearchResultItemView itemView) {
        this.itemView = itemView;
      }
    }
    partial class TappedHandler {
      internal TappedHandler(Views.SearchResults.SearchResultItemView itemView) {
        this.itemView = itemView;
      }
    }
    partial class TappedCommand {
      internal TappedCommand(Views.SearchResults.SearchResultItemView itemView) {
        this.itemView = itemView;
      }
    }
    partial class TappedAction {
      internal TappedAction(Views.SearchResults.SearchResultItemView itemView) {
        this.itemView = itemView;
      }
    }
    partial class CardBorderColorUpdater {
      /// <summary>
      /// Xamarin.Forms.Color is a struct, so the updater keeps its own copy of the colour. Unlike
      /// the other constructors here, the colour comes before the item view.
      /// </summary>
      internal CardBorderColorUpdater(Xamarin.Forms.Color cardColor, Views.SearchResults.SearchResultItemView itemView) {
        this.cardColor = cardColor;
        this.itemView = itemView;
      }
    }
    partial class DeferredItemAction {
      /// <summary>
      /// The index is copied when the closure is built, so later changes to the caller's variable
      /// do not reach it.
      /// </summary>
      internal DeferredItemAction(Views.SearchResults.SearchResultsPage page, int index) {
        this.page = page;
        this.index = index;
      }
    }
    partial class StagedResultToggle {
      internal StagedResultToggle(Views.SearchResults.SearchResultsView resultsView) {
        this.resultsView = resultsView;
      }
    }
    partial class SearchResultsPageUpdater {
      /// <summary>
      /// Captures the selection callback, which takes an optional search result. It also keeps two
      /// bool flags fixed at construction and the container view.
      /// </summary>
      internal SearchResultsPageUpdater(Views.SearchResults.SearchResultsView resultsView, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpOption<EduTypes.SearchResult>,Microsoft.FSharp.Core.Unit> select, bool isShowingPreview, bool forGreyBackground, Xamarin.Forms.ContentView searchResultsPageContainer) {
        this.resultsView = resultsView;
        this.select = select;
        this.isShowingPreview = isShowingPreview;
        this.forGreyBackground = forGreyBackground;
        this.searchResultsPageContainer = searchResultsPageContainer;
      }
    }
  }
  static partial class WideOrNarrowModule {
    partial class WidthWatcher {
      /// <summary>
      /// Stores the helper, the watched view and the width threshold, a double, with no range
      /// check.
      /// </summary>
      internal WidthWatcher(Views.WideOrNarrowHelper helper, Xamarin.Forms.View baseView, double threshold) {
        this.helper = helper;
        this.baseView = baseView;
        this.threshold = threshold;
      }
    }
    partial class WideNarrowContentSwitcher {
      /// <summary>
      /// Both views are Lazy, so neither is created until its Value is first read. Storing the Lazy
      /// objects rather than the views keeps that deferral.
      /// </summary>
      internal WideNarrowContentSwitcher(Views.WideOrNarrow wideOrNarrow, System.Lazy<Xamarin.Forms.View> wideView, System.Lazy<Xamarin.Forms.View> narrowView) {
        this.wideOrNarrow = wideOrNarrow;
        this.wideView = wideView;
        this.narrowView = narrowView;
      }
    }
  }
}
