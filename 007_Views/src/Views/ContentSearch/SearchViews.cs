/*
 * Builds the content search page, its result lists and previews, and the folder view that reuses
 * them. ContentSearchV wires the search entry, the kind picker and the course and syllabus filter
 * to a SearchVM. Its SearchResultsVM feeds a SearchResultsView, which makes a new page of cards
 * whenever the results change. On wide screens a tapped card writes its result into a mutable
 * signal that SearchResultPreview watches, and each new selection gets a SearchResultView that
 * fetches the content from the server asynchronously. Each view collects its view models, child
 * views and bindings in a disposable set.
 */
using System;
using System.Collections.Immutable;
using EduTypes;
using FSUtils;
using Gjallarhorn;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using QuestionViews;
using ViewModel.Search;
using ViewModel.SearchResultItem;
using Views.BasicViewsAndStyling;
using Xamarin.Forms;
using static Views.XamarinHelpers;

namespace Views.ContentSearch
{
  /// <summary>
  /// The search page: the search text, the course and syllabus to search in, and the results, with
  /// a preview of the one selected when the screen is wide enough.
  /// </summary>
  [Serializable]
  public class ContentSearchV : StackLayout, IDisposable
  {
    /// <summary>
    /// Holds the view model, the filter and the results switcher.
    /// </summary>
    internal SimpleCD Disposables;

    public ContentSearchV(FSharpOption<SearchFor> initSearchFor, ServerComm.ServerComm sc)
    {
      this.Disposables = new SimpleCD();
      var vm = new SearchVM(initSearchFor, sc);
      // Added first, so the view model is disposed along with the page.
      this.Disposables.Add(vm);
      // Shows the view model's current search string when the page opens.
      var searchE = new Entries.Standard { Placeholder = "Search", Text = vm.SearchString, HorizontalOptions = LayoutOptions.FillAndExpand };
      var textChanged = new EventBindings2.SearchTextChangedHandler(vm);
      // Every keystroke goes to the text handler. Completed goes to a second handler, which also
      // receives the entry.
      searchE.TextChanged += (sender, e) => textChanged.Invoke(e);
      var completed = new EventBindings2.SearchStringFromEntry(vm, searchE);
      searchE.Completed += (sender, e) => completed.Invoke(e);
      var filter = new CourseAndSyllabusFilterG(vm);
      this.Disposables.Add(filter);
      // The kind of content searched: its symbol, and the picker of the kinds.
      var kind = SearchToggleVM.fromSearchFor(vm.SearchFor.Value);
      // The symbol for the kind being searched, drawn in the symbol font.
      var kindL = new Labels.StandardSized { Text = SearchToggleVM.searchFilterSymbol(kind), FontFamily = DevicePlatform.SymbolFont, VerticalOptions = LayoutOptions.Center };
      // The cast to int picks the picker item, so searchFilterStrings must be in the same order as
      // the kind values.
      var kindP = new Pickers.Standard { ItemsSource = SearchToggleVM.searchFilterStrings, SelectedIndex = (int)kind, HorizontalOptions = LayoutOptions.FillAndExpand };
      // The handler receives the label and the picker along with the view model.
      var kindChanged = new EventBindings2.SearchFilterSelectionHandler(vm, kindL, kindP);
      kindP.SelectedIndexChanged += (sender, e) => kindChanged.Invoke(e);
      var kindRow = new StackLayout { Orientation = StackOrientation.Horizontal };
      AddChildren(kindRow, new View[] { kindL, kindP });
      // The results are marked as shown from search.
      SearchResultsVM results = vm.SearchResultsVM(DisplayedFrom.Search);
      // Both views are lazy, so each is built only when it is first needed. The first factory,
      // with the preview, serves the wide case and the second serves the narrow case, split at
      // 800.
      var resultsV = new WideOrNarrow(
        LazyExtensions.Create<View>(new EventBindings2.SearchResultsWithPreviewFactory(this, sc, results)),
        LazyExtensions.Create<View>(new EventBindings2.SearchResultsWithoutPreviewFactory(this, results)),
        800.0);
      this.Disposables.Add(resultsV);
      // Lets the results take the height left below the search controls.
      resultsV.ContentHost.VerticalOptions = LayoutOptions.FillAndExpand;
      this.Padding = new Thickness(scale(10.0));
      AddChildren(this, new View[] { searchE, kindRow, filter, resultsV.ContentHost });
    }

    /// <summary>
    /// Implemented explicitly, so callers must dispose the page through IDisposable.
    /// </summary>
    void IDisposable.Dispose()
    {
      this.Disposables.Dispose();
    }
  }

  public partial class CourseAndSyllabusFilterG
  {
    /// <summary>Two pickers: the course to search in, and its syllabus.</summary>
    public CourseAndSyllabusFilterG(SearchVM vm)
    {
      this.disposables = new SimpleCD();
      // Index 0 is "All courses", so each course sits one place after its index in MyCourses.
      ISignal<ImmutableArray<string>> courses = SignalModule.map(FuncConvert.FromFunc<ImmutableArray<CourseRecord>, ImmutableArray<string>>(cs =>
        ImmutableArray.CreateRange(System.Linq.Enumerable.Prepend(System.Linq.Enumerable.Select(cs, c => c.Name), "All courses"))), vm.MyCourses);
      // Example: a selected course index of Some 2 opens the picker at 3, and no selection opens
      // it at 0.
      IMutatable<int> courseIndex = Mutable.create(vm.SelectedCourseIndexOpt.Value != null ? vm.SelectedCourseIndexOpt.Value.Value + 1 : 0);
      // Writes the picker back the other way: 0 clears the course, and any i above 0 selects
      // course i - 1.
      this.disposables.Add(SignalModule.Subscription.create(FuncConvert.FromAction<int>(i =>
        vm.SelectedCourseIndexOpt.Value = i > 0 ? FSharpOption<int>.Some(i - 1) : null), courseIndex));
      // When the current course has no syllabi, the second picker is empty.
      ISignal<ImmutableArray<string>> syllabi = SignalModule.map(FuncConvert.FromFunc<FSharpOption<ImmutableArray<SyllabusRecord>>, ImmutableArray<string>>(so =>
        so != null ? ImmutableArray.CreateRange(System.Linq.Enumerable.Select(so.Value, s => s.Name)) : ImmutableArray<string>.Empty), vm.SyllabiInCurrentCourse);
      // Two equal columns: the course on the left and the syllabus on the right.
      this.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
      this.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
      this.Children.Add(this.PickerWithBinding(courses, courseIndex), 0, 0);
      // The syllabus picker binds straight to the view model's index, with no offset.
      this.Children.Add(this.PickerWithBinding(syllabi, vm.SelectedSyllabusIndex), 1, 0);
    }
  }

  public partial class SearchResultsWithPreview
  {
    /// <summary>The results beside the preview of the one selected.</summary>
    public SearchResultsWithPreview(SearchResultsVM vm, ServerComm.ServerComm sc)
    {
      this.cd = new SimpleCD();
      // The selection shared by the list and the preview; it starts as None.
      IMutatable<FSharpOption<SearchResult>> selected = Mutable.create<FSharpOption<SearchResult>>(null);
      // The setter writes tapped results into selected. Both flags are true: a preview is shown,
      // and the cards sit on a grey background.
      var list = new Views.SearchResults.SearchResultsView(vm, new EventBindings2.SearchResultSelectionSetter(selected), true, true, null);
      this.cd.Add(list);
      var preview = new Views.SearchPreview.SearchResultPreview(selected, sc);
      this.cd.Add(preview);
      // The results get 2 star units and the preview 3, so 2/5 and 3/5 of the width, and each one
      // scrolls on its own.
      this.ViewsWithGLs = new[] {
        Tuple.Create(new GridLength(2.0, GridUnitType.Star), (View)new ScrollView { Content = list }),
        Tuple.Create(new GridLength(3.0, GridUnitType.Star), (View)new ScrollView { Content = preview.sl }) };
    }
  }

  /// <summary>The results alone; tapping one opens it.</summary>
  [Serializable]
  public class SearchResultsWithoutPreview : ContentView, IDisposable
  {
    internal SimpleCD cd;

    public SearchResultsWithoutPreview(SearchResultsVM vm)
    {
      this.cd = new SimpleCD();
      // Selections are ignored here. The cards are not on grey, so they take the stripe colour.
      var list = new Views.SearchResults.SearchResultsView(vm, EventBindings2.SearchResultSelectionIgnorer.Instance, false, false, null);
      this.cd.Add(list);
      // The list is the content directly, with no ScrollView around it.
      this.Content = list;
    }

    void IDisposable.Dispose()
    {
      this.cd.Dispose();
    }
  }
}

namespace Views.SearchResults
{
  public partial class SearchResultsView
  {
    /// <summary>
    /// The message of the search (if any) and a page of the results, made anew whenever they
    /// change. With add, results can be staged and committed to it.
    /// </summary>
    public SearchResultsView(SearchResultsVM vm, FSharpFunc<FSharpOption<SearchResult>, Unit> select, bool isShowingPreview, bool forGreyBackground,
      FSharpOption<FSharpFunc<FSharpList<SearchResult>, Unit>> add)
    {
      this.ResultsViewModel = vm;
      this.add = add;
      this.Disposables = new SimpleCD();
      // A SerialDisposable disposes what it held whenever it is given something new. It sits in
      // Disposables, so the last item it holds is disposed with the view.
      this.searchResultsDisp = new SerialDisposable();
      this.Disposables.Add(this.searchResultsDisp);
      // Hidden until the updater sets a message from SearchResultText.
      var msgL = new Labels.StandardSized { IsVisible = false };
      var container = new ContentView { VerticalOptions = LayoutOptions.FillAndExpand };
      AddChildren(this, new View[] { msgL, container });
      this.Disposables.Add(bindUi(new SearchResultItemBindings.OptionalLabelUpdater(msgL), vm.SearchResultText));
      // Each change of SearchResults goes to the page updater, with the container to fill, the
      // select function and both flags.
      this.Disposables.Add(bindUi(new SearchResultItemBindings.SearchResultsPageUpdater(this, select, isShowingPreview, forGreyBackground, container), vm.SearchResults));
    }
  }

  public partial class SearchResultsPage
  {
    /// <summary>
    /// Called with Some result when an item is selected.
    /// </summary>
    internal FSharpFunc<FSharpOption<SearchResult>, Unit> select;

    /// <summary>A page of result cards, loaded as the list is scrolled.</summary>
    public SearchResultsPage(ImmutableArray<SearchResult> searchResults, FSharpFunc<FSharpOption<SearchResult>, Unit> select, DisplayedFrom displayedFrom,
      bool isShowingPreview, bool forGreyBackground, FSharpOption<FSharpFunc<SearchResult, FSharpFunc<bool, Unit>>> setIsStaged)
    {
      this.cd = new ConcurrentCD();
      this.select = select;
      this.displayedFrom = displayedFrom;
      this.isShowingPreview = isShowingPreview;
      this.forGreyBackground = forGreyBackground;
      this.setIsStaged = setIsStaged;
      // The page view model is built from the results and from where they are shown.
      this.vm = new SearchResultsPageVM(searchResults, displayedFrom);
    }

    /// <summary>Selects result i: it alone is marked selected, and the preview shows it.</summary>
    internal void itemSelected(int i, Unit unitVar)
    {
      // Every item is visited, so the previously selected one is cleared. Example: with items 0 to
      // 4 and i = 2, only item 2 is marked selected and only its result is passed to select. An i
      // that matches no item clears them all and calls nothing.
      foreach (Tuple<int, SearchResultItemVM> item in this.vm.IndexedSearchResultVMs)
      {
        item.Item2.Selected.Value = item.Item1 == i;
        if (item.Item1 == i) this.select.Invoke(FSharpOption<SearchResult>.Some(item.Item2.SearchResult));
      }
    }

    /// <summary>The card colour: white on a grey background, else a light grey.</summary>
    internal Color color(SearchResult sr) => this.forGreyBackground ? Color.White : Palette.Stripe;

    void IDisposable.Dispose()
    {
      this.cd.Dispose();
    }
  }

  internal partial class SearchResultItemView
  {
    /// <summary>
    /// The card of one result: its icon and title, a red border while selected, (when results
    /// can be staged) the button that stages it, and for staff on a question set the button that
    /// opens it in the test creator to edit or assign, shown while selected. A tap selects it, or
    /// opens it.
    /// </summary>
    internal SearchResultItemView(SearchResultItemVM vm, FSharpFunc<Unit, Unit> select, DisplayedFrom displayedFrom, Color color, bool isShowingPreview,
      FSharpOption<FSharpFunc<bool, Unit>> onStagedChanged)
    {
      this.ItemViewModel = vm;
      this.select = select;
      this.isShowingPreview = isShowingPreview;
      this.Disposables = new SimpleCD();
      // Stays None unless the edit button is made below.
      this.editAssignBOpt = null;
      // The icon is chosen from the result, at 30 scaled units.
      var icon = new Views.IconV.IconV(ViewModel.IconVM.iconFromSearchResult(vm.SearchResult), 30.0 * DevicePlatform.scaleFactor);
      this.Disposables.Add(icon);
      var title = new Labels.StandardSized { Text = vm.Title, HorizontalOptions = LayoutOptions.FillAndExpand };
      var row = new StackLayout { Orientation = StackOrientation.Horizontal };
      AddChildren(row, new View[] { icon.view, title });
      // The staging control is added only when a staging callback is given; its factory gets this
      // view and the callback.
      if (onStagedChanged != null) row.Children.Add(new SearchResultItemBindings.SearchResultItemViewFactory(this).Invoke(onStagedChanged.Value));
      View content = row;
      // Staff status is read once here, so a later change neither adds nor removes the button.
      if (vm.SearchResult is SearchResult.Test test && ServerComm.ServerCommData.IsStaff.Value)
      {
        var editAssignB = new SizedButton.Red { Text = "Edit / Assign", HorizontalOptions = LayoutOptions.Start };
        AddButtonClick(editAssignB, new SearchResultItemBindings.NavigateToTestCreator(test.Item));
        // The button shows and hides with GotoIsVisible.
        this.Disposables.Add(bindUi(new SearchResultItemBindings.VisibilityToggle(FSharpOption<View>.Some(editAssignB)), vm.GotoIsVisible));
        this.editAssignBOpt = FSharpOption<SizedButton.Red>.Some(editAssignB);
        // The button goes below the row.
        content = new StackLayout { Children = { row, editAssignB } };
      }
      // The border starts in the background colour, so it shows only once the updater below
      // changes it.
      this.card = new Card.Standard { BackgroundColor = color, BorderColor = color, Content = content };
      // The tap handler gets this whole view, including select and isShowingPreview.
      AddTapGesture(this.card, new SearchResultItemBindings.TappedHandler(this));
      this.Disposables.Add(bindUi(new SearchResultItemBindings.CardBorderColorUpdater(color, this), vm.Selected));
    }
  }
}

namespace Views.SearchPreview
{
  public partial class SearchResultPreview
  {
    /// <summary>The preview of the selected result, made anew when the selection changes.</summary>
    public SearchResultPreview(ISignal<FSharpOption<SearchResult>> selected, ServerComm.ServerComm sc)
    {
      this.cd = new SimpleCD();
      // sl is the stack the refresher fills; the with-preview layout wraps it in a ScrollView.
      this.sl = new StackLayout { Padding = new Thickness(10.0 * DevicePlatform.scaleFactor) };
      var previewL = new Labels.Header2 { Text = "Preview" };
      // Handed to the refresher; it disposes what it held each time it is given something new.
      var serialDisp = new SerialDisposable();
      this.cd.Add(serialDisp);
      // Each selection change goes to the refresher, with the header label and the server
      // connection.
      this.cd.Add(bindUi(new SearchPreviewBuilders.SearchResultPreviewRefresher(this, sc, previewL, serialDisp), selected));
    }
  }

  public partial class SearchResultView
  {
    /// <summary>The result's content, fetched from the server (with whether the user may open it).</summary>
    public SearchResultView(SearchResult sr, ServerComm.ServerComm sc)
    {
      this.cd = new SimpleCD();
      var sl = new StackLayout();
      this.sv = new ScrollView { Content = sl };
      // Stays None until the server replies.
      IMutatable<FSharpOption<ContentResult<PreviewableContent>>> content = Mutable.create<FSharpOption<ContentResult<PreviewableContent>>>(null);
      // The updater is bound before the fetch begins, so it sees the reply when content is set.
      this.cd.Add(bindUi(new SearchPreviewBuilders.SearchResultPreviewUpdater(this, sr, sc, sl), content));
      // Started without a cancellation token, so the default token is used. Whatever the server
      // returns is stored as Some.
      FSharpAsync.Start(XamarinHelpers.bindAsync(sc.tryGetPreviewableContentAndAuth(sr.ToContentByCode()), r =>
      {
        content.Value = FSharpOption<ContentResult<PreviewableContent>>.Some(r);
        // There is nothing further to do, so an empty async ends the continuation.
        return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
      }), null);
    }
  }
}

namespace Views.FolderV
{
  /// <summary>A folder: the path to it, then its contents as results (with a preview when wide).</summary>
  [Serializable]
  public class FolderV : IDisposable
  {
    internal SimpleCD Disposables;
    /// <summary>
    /// The layout to display; FolderV itself is not a view.
    /// </summary>
    internal StackLayout ContentStack;

    public FolderV(FolderRecord folder, FSharpList<FolderRecord> pathFolders, ServerComm.ServerComm sc)
    {
      this.Disposables = new SimpleCD();
      // The folder state keeps this folder's guid and the guids of the path folders, in path
      // order.
      var state = new ViewModel.FolderVM.FolderState(folder.Guid, ListModule.Map(FuncConvert.FromFunc<FolderRecord, Guid>(f => f.Guid), pathFolders));
      var pathV = new PathV(pathFolders);
      // The same wide or narrow switch as the search page, at 800, with the folder state behind
      // both views.
      var resultsV = new WideOrNarrow(
        LazyExtensions.Create<View>(new FolderViewFactory.SearchResultsWithPreviewFactory(this, sc, state)),
        LazyExtensions.Create<View>(new FolderViewFactory.SearchResultsWithoutPreviewFactory(this, state)),
        800.0);
      this.Disposables.Add(resultsV);
      resultsV.ContentHost.VerticalOptions = LayoutOptions.FillAndExpand;
      this.ContentStack = new StackLayout { Padding = new Thickness(scale(10.0)) };
      // The path links, then the folder name, then the results.
      AddChildren(this.ContentStack, new View[] { pathV, new Labels.Header1 { Text = folder.Name }, resultsV.ContentHost });
      // Loading starts only after the layout is built.
      state.getSearchResults();
    }

    void IDisposable.Dispose()
    {
      this.Disposables.Dispose();
    }
  }

  internal partial class PathV
  {
    /// <summary>The folders leading to this one, each a link that opens it.</summary>
    internal PathV(FSharpList<FolderRecord> path)
    {
      this.Wrap = FlexWrap.Wrap;
      this.Direction = FlexDirection.Row;
      // The links wrap over rows; the sequence is turned into a list before the links are added.
      AddChildren(this, SeqModule.ToList(new FolderViewFactory.FolderViewSequence(this, path, null, 0, null)));
    }
  }
}
