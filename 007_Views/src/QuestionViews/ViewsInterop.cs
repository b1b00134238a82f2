/*
 * Wraps view and view-model actions as F# function objects so that F# helpers such as bindUi,
 * AddButtonClick, Option.map and Option.iter can call them. For a search result item, a factory
 * builds a round add button: a click asks the item's view model to change its staged state, and a
 * binding on IsStaged keeps the button's text in step, with the binding kept in the item view's
 * Disposables. For the results list, an updater reacts to each new array of results. An empty
 * array clears the selection and the page, and any other array builds a fresh SearchResultsPage,
 * registers it with the view's disposable slot and shows it. The wide-or-narrow part picks a
 * default layout from the device type, watches a view's width against a scaled threshold and swaps
 * between two lazily built views.
 */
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
internal static partial class SearchResultItemBindings
 {
[global::System.Serializable]
internal sealed partial class StageSelectionHandler : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit,Microsoft.FSharp.Core.Unit> {
 [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
public Views.SearchResults.SearchResultItemView itemView;
/// <summary>
/// Callback handed to SetStaged along with the request; in the factory below it is the function
/// passed to the factory's Invoke.
/// </summary>
public Microsoft.FSharp.Core.FSharpFunc<bool,Microsoft.FSharp.Core.Unit> onStagedChanged;
/// <summary>
/// Each call asks the item's view model to change its staged state and passes onStagedChanged on to
/// it; returning null is how F# unit is represented, as in every Invoke here.
/// </summary>
public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unitVar0)
            {
                this.itemView.ItemViewModel.SetStaged(onStagedChanged);
return null;
              }
}
/// <summary>
/// Bound to the item's IsStaged signal by the factory below, so the button's text is replaced
/// whenever the staged state changes.
/// </summary>
[global::System.Serializable]
internal sealed class StagedIconUpdater : Microsoft.FSharp.Core.FSharpFunc<bool,Microsoft.FSharp.Core.Unit> {
 public Views.BasicViewsAndStyling.RoundButton.Add button;
 [System.Diagnostics.DebuggerNonUserCodeAttribute]
internal StagedIconUpdater(Views.BasicViewsAndStyling.RoundButton.Add button) {
  this.button = button;
           }
public override Microsoft.FSharp.Core.Unit Invoke(bool staged)
            {
                string glyph;
// Only two glyph strings are used, one for the staged case and one for the unstaged case, so the
// button shows exactly one of two icons.
if(staged) {
glyph = "\uE834";
} else {
glyph = "\uE83B";
}
button.Text = glyph;
return null;
              }
}
[global::System.Serializable]
internal sealed partial class SearchResultItemViewFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<bool,Microsoft.FSharp.Core.Unit>,Xamarin.Forms.View> {
 [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
public Views.SearchResults.SearchResultItemView itemView;
/// <summary>
/// Builds one stage button per call. Click wiring is attached first, so the button responds before
/// its text has been bound, and the IsStaged binding is added last.
/// </summary>
public override Xamarin.Forms.View Invoke(Microsoft.FSharp.Core.FSharpFunc<bool,Microsoft.FSharp.Core.Unit> onStagedChanged)
            {
                Views.BasicViewsAndStyling.RoundButton.Add button;
Views.BasicViewsAndStyling.RoundButton.Add newButton = new Views.BasicViewsAndStyling.RoundButton.Add();
Views.XamarinHelpers.AddButtonClick(newButton, new SearchResultItemBindings.StageSelectionHandler(this.itemView, onStagedChanged));
// Start alignment keeps the button at the top of its row instead of letting the layout stretch it
// vertically.
newButton.VerticalOptions = Xamarin.Forms.LayoutOptions.Start;
button = newButton;
// The binding's subscription goes into the item view's own disposable collection, so disposing
// that collection ends the subscription together with the rest of the item view's bindings.
FSUtils.SimpleCD disposables = this.itemView.Disposables;
Gjallarhorn.IMutatable<bool> isStaged = this.itemView.ItemViewModel.IsStaged;
disposables.Add(Views.XamarinHelpers.bindUi<bool>(new SearchResultItemBindings.StagedIconUpdater(button), isStaged));
return button;
              }
}
/// <summary>
/// Returns its argument unchanged, Some or None alike; callers use the shared Instance rather than
/// creating new copies.
/// </summary>
[global::System.Serializable]
internal sealed class IdentityViewOption : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpOption<Xamarin.Forms.View>,Microsoft.FSharp.Core.FSharpOption<Xamarin.Forms.View>> {
 [System.Diagnostics.DebuggerNonUserCodeAttribute]
internal IdentityViewOption() {
           }
public override Microsoft.FSharp.Core.FSharpOption<Xamarin.Forms.View> Invoke(Microsoft.FSharp.Core.FSharpOption<Xamarin.Forms.View> x)
            {
                return x;
              }
 internal static readonly SearchResultItemBindings.IdentityViewOption Instance = new SearchResultItemBindings.IdentityViewOption();
}
/// <summary>
/// Opens a new test-creator page and passes the record's Guid wrapped in Some, so the page receives
/// the identity of that specific test.
/// </summary>
[global::System.Serializable]
internal sealed class NavigateToTestCreator : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit,Microsoft.FSharp.Core.Unit> {
 public EduTypes.TestSearchRecord testRecord;
 [System.Diagnostics.DebuggerNonUserCodeAttribute]
internal NavigateToTestCreator(EduTypes.TestSearchRecord testRecord) {
  this.testRecord = testRecord;
           }
public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unitVar0)
            {
                ViewModel.Navigation.goToNewPage(Model.Navigation.NavPageRecord.NewTestCreator(Microsoft.FSharp.Core.FSharpOption<System.Guid>.Some(this.testRecord.Guid)));
return null;
              }
}
/// <summary>
/// Holds the view model rather than the view, and calls NavigateToContent on each invocation, so
/// repeated taps navigate each time.
/// </summary>
[global::System.Serializable]
internal sealed class NavigateToContentHandler : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit,Microsoft.FSharp.Core.Unit> {
 [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
public ViewModel.SearchResultItem.SearchResultItemVM viewModel;
 [System.Diagnostics.DebuggerNonUserCodeAttribute]
internal NavigateToContentHandler(ViewModel.SearchResultItem.SearchResultItemVM viewModel) {
  this.viewModel = viewModel;
           }
public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unitVar)
            {
                viewModel.NavigateToContent();
return null;
              }
}
[global::System.Serializable]
internal sealed partial class TappedHandler : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit,Microsoft.FSharp.Core.Unit> {
 [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
public Views.SearchResults.SearchResultItemView itemView;
/// <summary>
/// Forwards a unit call to the item view's tapped method; TappedCommand and TappedAction below do
/// exactly the same thing.
/// </summary>
public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unitVar)
            {
                this.itemView.tapped();
return null;
              }
}
[global::System.Serializable]
internal sealed partial class TappedCommand : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit,Microsoft.FSharp.Core.Unit> {
 [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
public Views.SearchResults.SearchResultItemView itemView;
/// <summary>
/// Same behaviour as TappedHandler: each invocation calls the item view's tapped method once.
/// </summary>
public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unitVar)
            {
                this.itemView.tapped();
return null;
              }
}
[global::System.Serializable]
internal sealed partial class TappedAction : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit,Microsoft.FSharp.Core.Unit> {
 [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
public Views.SearchResults.SearchResultItemView itemView;
/// <summary>
/// Same behaviour as TappedHandler and TappedCommand, forwarding each call to tapped.
/// </summary>
public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unitVar)
            {
                this.itemView.tapped();
return null;
              }
}
/// <summary>
/// Behaves the same as IdentityViewOption: the optional view comes back unchanged through a shared
/// Instance.
/// </summary>
[global::System.Serializable]
internal sealed class IdentityOptionalView : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpOption<Xamarin.Forms.View>,Microsoft.FSharp.Core.FSharpOption<Xamarin.Forms.View>> {
 [System.Diagnostics.DebuggerNonUserCodeAttribute]
internal IdentityOptionalView() {
           }
public override Microsoft.FSharp.Core.FSharpOption<Xamarin.Forms.View> Invoke(Microsoft.FSharp.Core.FSharpOption<Xamarin.Forms.View> x)
            {
                return x;
              }
 internal static readonly SearchResultItemBindings.IdentityOptionalView Instance = new SearchResultItemBindings.IdentityOptionalView();
}
/// <summary>
/// Captures a visibility flag and applies it to whatever view it is given; VisibilityToggle creates
/// one per change.
/// </summary>
[global::System.Serializable]
internal sealed class VisibilitySetter : Microsoft.FSharp.Core.FSharpFunc<Xamarin.Forms.View,Microsoft.FSharp.Core.Unit> {
 public bool visible;
 [System.Diagnostics.DebuggerNonUserCodeAttribute]
internal VisibilitySetter(bool visible) {
  this.visible = visible;
           }
public override Microsoft.FSharp.Core.Unit Invoke(Xamarin.Forms.View goToView)
            {
                goToView.IsVisible = visible;
return null;
              }
}
/// <summary>
/// Holds an optional view and shows or hides it when a bool arrives.
/// </summary>
[global::System.Serializable]
internal sealed class VisibilityToggle : Microsoft.FSharp.Core.FSharpFunc<bool,Microsoft.FSharp.Core.Unit> {
 public Microsoft.FSharp.Core.FSharpOption<Xamarin.Forms.View> goToView;
 [System.Diagnostics.DebuggerNonUserCodeAttribute]
internal VisibilityToggle(Microsoft.FSharp.Core.FSharpOption<Xamarin.Forms.View> goToView) {
  this.goToView = goToView;
           }
public override Microsoft.FSharp.Core.Unit Invoke(bool visible)
            {
                // Option.iter runs the setter only when goToView is Some. With None, for example
                // when no target view exists, every call does nothing.
                Microsoft.FSharp.Core.OptionModule.Iterate<Xamarin.Forms.View>(new SearchResultItemBindings.VisibilitySetter(visible), goToView);
return null;
              }
}
[global::System.Serializable]
internal sealed partial class CardBorderColorUpdater : Microsoft.FSharp.Core.FSharpFunc<bool,Microsoft.FSharp.Core.Unit> {
 public Xamarin.Forms.Color cardColor;
 [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
public Views.SearchResults.SearchResultItemView itemView;
/// <summary>
/// Selection swaps the card's border between a fixed RGB colour and cardColor. For example, true
/// then false sets the fixed colour and then restores the card's own colour.
/// </summary>
public override Microsoft.FSharp.Core.Unit Invoke(bool selected)
            {
                Views.BasicViewsAndStyling.Card.Standard card = this.itemView.card;
Xamarin.Forms.Color borderColor;
if(selected) {
borderColor = Xamarin.Forms.Color.FromRgb(150, 45, 62);
} else {
borderColor = cardColor;
}
card.BorderColor = borderColor;
return null;
              }
}
[global::System.Serializable]
internal sealed class SearchResultGeneratorInvoker : Microsoft.FSharp.Core.FSharpFunc<System.Tuple<int, ViewModel.SearchResultItem.SearchResultItemVM>,Xamarin.Forms.View> {
 public Views.SearchResults.SearchResultsPage page;
 [System.Diagnostics.DebuggerNonUserCodeAttribute]
internal SearchResultGeneratorInvoker(Views.SearchResults.SearchResultsPage page) {
  this.page = page;
           }
/// <summary>
/// Unpacks the (index, view model) tuple into the page's two-argument generator; for example, (3,
/// vm) becomes page.generator(3, vm).
/// </summary>
public override Xamarin.Forms.View Invoke(System.Tuple<int, ViewModel.SearchResultItem.SearchResultItemVM> tupledArg)
            {
                int index;
ViewModel.SearchResultItem.SearchResultItemVM itemViewModel;
index = tupledArg.Item1;
itemViewModel = tupledArg.Item2;
return page.generator(index, itemViewModel);
              }
}
[global::System.Serializable]
internal sealed class SearchResultSelector : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<EduTypes.SearchResult,Microsoft.FSharp.Core.FSharpFunc<bool,Microsoft.FSharp.Core.Unit>>,Microsoft.FSharp.Core.FSharpFunc<bool,Microsoft.FSharp.Core.Unit>> {
 public ViewModel.SearchResultItem.SearchResultItemVM itemViewModel;
 [System.Diagnostics.DebuggerNonUserCodeAttribute]
internal SearchResultSelector(ViewModel.SearchResultItem.SearchResultItemVM itemViewModel) {
  this.itemViewModel = itemViewModel;
           }
/// <summary>
/// Partially applies the shared stage setter to this item's SearchResult, giving a bool-to-unit
/// function that stages or unstages only this result.
/// </summary>
public override Microsoft.FSharp.Core.FSharpFunc<bool,Microsoft.FSharp.Core.Unit> Invoke(Microsoft.FSharp.Core.FSharpFunc<EduTypes.SearchResult,Microsoft.FSharp.Core.FSharpFunc<bool,Microsoft.FSharp.Core.Unit>> stageSetter)
            {
                return stageSetter.Invoke(itemViewModel.SearchResult);
              }
}
[global::System.Serializable]
internal sealed partial class DeferredItemAction : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit,Microsoft.FSharp.Core.Unit> {
 [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
public Views.SearchResults.SearchResultsPage page;
 /// <summary>
 /// Fixed when the action is created, so each deferred action always reports the same item position
 /// to itemSelected.
 /// </summary>
 public int index;
public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.Unit unitVar0)
            {
                // The unit argument is passed through as the second argument of itemSelected along
                // with the captured index.
                this.page.itemSelected(this.index, unitVar0);
return null;
              }
}
[global::System.Serializable]
internal sealed class OptionalLabelUpdater : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpOption<string>,Microsoft.FSharp.Core.Unit> {
 public Views.BasicViewsAndStyling.Labels.StandardSized label;
 [System.Diagnostics.DebuggerNonUserCodeAttribute]
internal OptionalLabelUpdater(Views.BasicViewsAndStyling.Labels.StandardSized label) {
  this.label = label;
           }
/// <summary>
/// A null option is F# None. Some text shows the label with that text, while None hides the label
/// and empties its text so no old value remains.
/// </summary>
public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.FSharpOption<string> text)
            {
                if(text != null) {
Microsoft.FSharp.Core.FSharpOption<string> someText = text;
var value = someText.Value;
label.IsVisible = true;
label.Text = value;
return null;
} else {
label.IsVisible = false;
label.Text = "";
return null;
}
              }
}
[global::System.Serializable]
internal sealed partial class StagedResultToggle : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Collections.FSharpList<EduTypes.SearchResult>,Microsoft.FSharp.Core.Unit>,EduTypes.SearchResult,bool,Microsoft.FSharp.Core.Unit> {
 [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
public Views.SearchResults.SearchResultsView resultsView;
/// <summary>
/// The notify argument is not read here; only the bool decides whether the result is added to or
/// removed from the view model's staged list.
/// </summary>
public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Collections.FSharpList<EduTypes.SearchResult>,Microsoft.FSharp.Core.Unit> notify, EduTypes.SearchResult searchResult, bool staged)
            {
                if(staged) {
this.resultsView.ResultsViewModel.StagedSearchResults.Add(searchResult);
return null;
} else {
// List.Remove removes only the first entry equal to searchResult and returns false if none exists.
// Because the list accepts duplicates, two true calls add two entries and one false call removes
// one of them.
bool removed = this.resultsView.ResultsViewModel.StagedSearchResults.Remove(searchResult);
return null;
}
              }
}
[global::System.Serializable]
internal sealed partial class SearchResultsPageUpdater : Microsoft.FSharp.Core.FSharpFunc<System.Collections.Immutable.ImmutableArray<EduTypes.SearchResult>,Microsoft.FSharp.Core.Unit> {
 [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
public Views.SearchResults.SearchResultsView resultsView;
 public Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpOption<EduTypes.SearchResult>,Microsoft.FSharp.Core.Unit> select;
 public bool isShowingPreview;
 public bool forGreyBackground;
 public Xamarin.Forms.ContentView searchResultsPageContainer;
/// <summary>
/// Runs on every new results array, and each call replaces what the container shows.
/// </summary>
public override Microsoft.FSharp.Core.Unit Invoke(System.Collections.Immutable.ImmutableArray<EduTypes.SearchResult> searchResults)
            {
                // An empty array passes None to select, removes the page from the container and
                // switches the disposable slot to the empty disposable, leaving no page
                // registered.
                if(searchResults.Length == 0) {
this.select.Invoke(null);
this.searchResultsPageContainer.Content = null;
this.resultsView.searchResultsDisp.Switch(FSUtils.Disposable.empty);
return null;
} else {
Views.SearchResults.SearchResultsPage page;
// stageSetter is Some only when the view's add option is Some. Option.map partially applies
// StagedResultToggle to the function it holds and yields a SearchResult-to-bool-to-unit setter;
// when add is None, the page gets None.
Microsoft.FSharp.Core.FSharpOption<Microsoft.FSharp.Core.FSharpFunc<EduTypes.SearchResult,Microsoft.FSharp.Core.FSharpFunc<bool,Microsoft.FSharp.Core.Unit>>> stageSetter = Microsoft.FSharp.Core.OptionModule.Map<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Collections.FSharpList<EduTypes.SearchResult>,Microsoft.FSharp.Core.Unit>,Microsoft.FSharp.Core.FSharpFunc<EduTypes.SearchResult,Microsoft.FSharp.Core.FSharpFunc<bool,Microsoft.FSharp.Core.Unit>>>(new SearchResultItemBindings.StagedResultToggle(this.resultsView), this.resultsView.@add);
// The page receives the whole array, the select callback, the view model's DisplayedFrom value,
// both display flags and the optional stage setter.
page = new Views.SearchResults.SearchResultsPage(searchResults, this.select, this.resultsView.ResultsViewModel.DisplayedFrom, this.isShowingPreview, this.forGreyBackground, stageSetter);
// The new page is registered in the disposable slot before it is shown, so the slot tracks the
// page whose view is on screen.
this.resultsView.searchResultsDisp.Switch(page);
this.searchResultsPageContainer.Content = page.View;
return null;
}
              }
}
[global::System.Serializable]
internal sealed class StagedResultsListConverter : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Collections.FSharpList<EduTypes.SearchResult>,Microsoft.FSharp.Core.Unit>,Microsoft.FSharp.Core.Unit> {
 public Views.SearchResults.SearchResultsView resultsView;
 [System.Diagnostics.DebuggerNonUserCodeAttribute]
internal StagedResultsListConverter(Views.SearchResults.SearchResultsView resultsView) {
  this.resultsView = resultsView;
           }
/// <summary>
/// Copies the view model's mutable staged list into a new F# list and passes that to the handler,
/// so later additions or removals do not change the list the handler received.
/// </summary>
public override Microsoft.FSharp.Core.Unit Invoke(Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Collections.FSharpList<EduTypes.SearchResult>,Microsoft.FSharp.Core.Unit> handler)
            {
                Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Collections.FSharpList<EduTypes.SearchResult>,Microsoft.FSharp.Core.Unit> callback = handler;
System.Collections.Generic.List<EduTypes.SearchResult> staged = resultsView.ResultsViewModel.StagedSearchResults;
return callback.Invoke(Microsoft.FSharp.Collections.SeqModule.ToList<EduTypes.SearchResult>(staged));
              }
}
}
internal static partial class WideOrNarrowModule
 {
 [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
 internal static int DefaultLayoutMode;
 /// <summary>
 /// The default layout follows the device type: phones start narrow, tablets, desktops and TVs
 /// start wide, and any other device type throws a match failure when this module first loads.
 /// </summary>
 static WideOrNarrowModule() {
    bool isWideByDefault;
    switch (DevicePlatform.deviceType) {
    case PlatformType.DeviceType.Phone:
        isWideByDefault = false;
        break;
    case PlatformType.DeviceType.Tablet:
    case PlatformType.DeviceType.Desktop:
    case PlatformType.DeviceType.tv:
        isWideByDefault = true;
        break;
    default:
        throw new Microsoft.FSharp.Core.MatchFailureException("D:\\a\\1\\s\\XFViews\\BasicComponents\\WideOrNarrow.fs", 13, 14);
    }
// Both assignments run only after the switch has picked a value, so a device type the switch does
// not handle throws before either static field is set.
Views.WideOrNarrowHelper.defaultIsWideValue = isWideByDefault;
Views.WideOrNarrowHelper.initState = 2;
  }
/// <summary>
/// Attaches a given handler to the view's SizeChanged event; SizeChangedUnsubscriber detaches it.
/// </summary>
[global::System.Serializable]
internal sealed class SizeChangedSubscriber : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler,Microsoft.FSharp.Core.Unit> {
 public Xamarin.Forms.View baseView;
 [System.Diagnostics.DebuggerNonUserCodeAttribute]
internal SizeChangedSubscriber(Xamarin.Forms.View baseView) {
  this.baseView = baseView;
           }
public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler eventDelegate)
            {
                baseView.SizeChanged += eventDelegate;
return null;
              }
}
/// <summary>
/// Detaching works only with the same delegate instance that was attached, so callers must keep the
/// EventHandler passed to SizeChangedSubscriber.
/// </summary>
[global::System.Serializable]
internal sealed class SizeChangedUnsubscriber : Microsoft.FSharp.Core.FSharpFunc<System.EventHandler,Microsoft.FSharp.Core.Unit> {
 public Xamarin.Forms.View baseView;
 [System.Diagnostics.DebuggerNonUserCodeAttribute]
internal SizeChangedUnsubscriber(Xamarin.Forms.View baseView) {
  this.baseView = baseView;
           }
public override Microsoft.FSharp.Core.Unit Invoke(System.EventHandler eventDelegate)
            {
                baseView.SizeChanged -= eventDelegate;
return null;
              }
}
/// <summary>
/// Adapts a curried F# callback taking a sender and then EventArgs to the two-parameter shape that
/// EventHandler expects.
/// </summary>
[global::System.Serializable]
[Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
internal sealed class CallbackEventHandler
 {
 [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
public readonly Microsoft.FSharp.Core.FSharpFunc<object,Microsoft.FSharp.Core.FSharpFunc<System.EventArgs,Microsoft.FSharp.Core.Unit>> callback;
public CallbackEventHandler(Microsoft.FSharp.Core.FSharpFunc<object,Microsoft.FSharp.Core.FSharpFunc<System.EventArgs,Microsoft.FSharp.Core.Unit>> callback) {
  this.callback = callback;
           }
internal void Invoke(object sender, System.EventArgs args) {
// InvokeFast passes both arguments in one call rather than applying the curried function one
// argument at a time.
Microsoft.FSharp.Core.FSharpFunc<object, System.EventArgs>.InvokeFast<Microsoft.FSharp.Core.Unit>(callback, sender, args);
  }
}
[global::System.Serializable]
internal sealed class EventHandlerFactory : Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.FSharpFunc<object,Microsoft.FSharp.Core.FSharpFunc<System.EventArgs,Microsoft.FSharp.Core.Unit>>,System.EventHandler> {
 [System.Diagnostics.DebuggerNonUserCodeAttribute]
internal EventHandlerFactory() {
           }
/// <summary>
/// Each call wraps the callback in a new delegate. Two calls with the same callback give delegates
/// that do not match for unsubscription, so the returned instance must be kept.
/// </summary>
public override System.EventHandler Invoke(Microsoft.FSharp.Core.FSharpFunc<object,Microsoft.FSharp.Core.FSharpFunc<System.EventArgs,Microsoft.FSharp.Core.Unit>> callback)
            {
                return new System.EventHandler(new WideOrNarrowModule.CallbackEventHandler(callback).Invoke);
              }
 internal static readonly WideOrNarrowModule.EventHandlerFactory Instance = new WideOrNarrowModule.EventHandlerFactory();
}
[global::System.Serializable]
internal sealed partial class WidthWatcher : Microsoft.FSharp.Core.FSharpFunc<System.EventArgs,Microsoft.FSharp.Core.Unit> {
 [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
public Views.WideOrNarrowHelper helper;
 public Xamarin.Forms.View baseView;
 public double threshold;
/// <summary>
/// Runs on each SizeChanged event and recomputes isWide from the current width.
/// </summary>
public override Microsoft.FSharp.Core.Unit Invoke(System.EventArgs args)
            {
                double width = baseView.Width;
// Widths of zero or less are ignored, which leaves isWide unchanged while the view has no real
// size yet.
if(width > 0) {
// The threshold is scaled by the device factor before the comparison. For example, a threshold of
// 600 with a factor of 1.5 gives 900, so a width of 850 is narrow and 900 is wide.
this.helper.isWide.Value = width >= this.threshold * DevicePlatform.scaleFactor;
return null;
} else {
return null;
}
              }
}
[global::System.Serializable]
internal sealed partial class WideNarrowContentSwitcher : Microsoft.FSharp.Core.FSharpFunc<bool,Microsoft.FSharp.Core.Unit> {
 [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
public Views.WideOrNarrow wideOrNarrow;
 public System.Lazy<Xamarin.Forms.View> wideView;
 public System.Lazy<Xamarin.Forms.View> narrowView;
/// <summary>
/// Each Lazy builds its view the first time that layout is needed and reuses it afterwards, so a
/// layout that is never shown is never created.
/// </summary>
public override Microsoft.FSharp.Core.Unit Invoke(bool isWide)
            {
                Xamarin.Forms.ContentView host = this.wideOrNarrow.ContentHost;
Xamarin.Forms.View content;
if(isWide) {
content = this.wideView.Value;
} else {
content = this.narrowView.Value;
}
// Replacing the host's Content swaps the whole subtree; the other view stays alive inside its Lazy
// for the next switch.
host.Content = content;
return null;
              }
}
}
}
