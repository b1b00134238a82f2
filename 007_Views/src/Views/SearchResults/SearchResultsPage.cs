/*
 * Builds a lazily loaded scroll list of search result cards, one per indexed item view model. Each
 * loader and item view it creates is added to cd, so disposing that collection releases them
 * together.
 */
using System;
using System.Collections.Immutable;
using Microsoft.FSharp.Core;
using Xamarin.Forms;
using Microsoft.FSharp.Collections;
using Gjallarhorn;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;
using FSUtils;
using System.Collections.Concurrent;
using Microsoft.FSharp.Control;
using EduTypes;
using ViewModel;
using ViewModel.Search;
using ViewModel.SearchResultItem;

namespace Views.SearchResults {
  [Serializable]
  public partial class SearchResultsPage : IDisposable {
    internal FSharpOption<FSharpFunc<SearchResult,FSharpFunc<Boolean,Unit>>> setIsStaged;
    internal Boolean isShowingPreview;
    internal Boolean forGreyBackground;
    internal DisplayedFrom displayedFrom;
    internal ConcurrentCD cd;
    internal SearchResultsPageVM vm;
    /// <summary>
    /// Each read builds a new LazyScrollView from the current indexed items and adds its cd to the
    /// page's cd, so repeated reads register more loaders.
    /// </summary>
    public ScrollView View {get{var sv = new LazyScrollView<Tuple<Int32,SearchResultItemVM>>(System.Linq.Enumerable.ToArray(vm.IndexedSearchResultVMs),new QuestionViews.SearchResultItemBindings.SearchResultGeneratorInvoker(this)); var p = cd; p.Add(sv.cd); return sv.scrollV;} }
    /// <summary>
    /// Option.Map passes setIsStaged through a selector built from srivm, so None gives the item
    /// view no staging function. The item view is added to cd before its card is returned.
    /// </summary>
    internal View generator(Int32 i, SearchResultItemVM srivm) { var self = this; var tv = new SearchResultItemView(srivm,new QuestionViews.SearchResultItemBindings.DeferredItemAction(this,i),displayedFrom,self.color(srivm.SearchResult),isShowingPreview,OptionModule.Map<FSharpFunc<SearchResult,FSharpFunc<Boolean,Unit>>,FSharpFunc<Boolean,Unit>>(new QuestionViews.SearchResultItemBindings.SearchResultSelector(srivm),setIsStaged)); var p = cd; p.Add(tv); return tv.card; }
  }
}
