/*
 * Builds the home screen's view lists: recentlyViewedV puts a "Recently Viewed" header label in
 * front of one card per stored search result, and introContentV turns the intro card sequence into
 * a list. Both classes are stack layouts that keep a SimpleCD and release it when disposed.
 */
namespace Views.Home
{
    using EduTypes;
    using FSUtils;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;
    using System;
    using System.Collections.Generic;
    using Xamarin.Forms;

    #region Disable warnings
    #pragma warning disable 1182          // Unused value in with expression
    #pragma warning disable 168           // Unused variable warning
    #endregion

    [Serializable, CompilationMapping(SourceConstructFlags.ObjectType)]
    internal partial class RecentItemsV:
      StackLayout,
      IDisposable
    {
      
      /// <summary>
      /// Released by Dispose, which can only be called through the IDisposable interface because it
      /// is implemented explicitly.
      /// </summary>
      internal SimpleCD disposables;
      
      /// <summary>
      /// Input to recentlyViewedV, which turns each element into one card in list order.
      /// </summary>
      internal FSharpList<SearchResult> searchResults;

      void IDisposable.Dispose()
      {
        disposables.Dispose();
      }

      internal FSharpList<View> recentlyViewedV()
      {
        BasicViewsAndStyling.Labels.HomeHeader1 tmp;
        BasicViewsAndStyling.Labels.HomeHeader1 tmp1 = new BasicViewsAndStyling.Labels.HomeHeader1();
        tmp1.Text = "Recently Viewed";
        tmp = tmp1;
        View homeHeader = tmp;
        FSharpFunc<SearchResult, View> fSharpFunc = new QuestionViews.HomeCardFactories.SearchResultCardFactory(this);
        FSharpList<SearchResult> fSharpLists = searchResults;
        // The header is consed onto the front of the mapped list, so the result always has one
        // more element than searchResults; an empty searchResults gives a list holding only the
        // header.
        return FSharpList<View>.Cons(homeHeader, ListModule.Map<SearchResult, View>(fSharpFunc, fSharpLists));
      }

      internal FSharpList<View> introContentV()
      {
        // ToList walks the sequence once and eagerly, so the returned list is fixed when this
        // method is called.
        IEnumerable<View> introViews = new QuestionViews.HomeCardFactories.IntroViewsSequence(this, 0, null);
        return SeqModule.ToList<View>(introViews);
      }
    }

    [System.Serializable, CompilationMapping(SourceConstructFlags.ObjectType)]
    public partial class HomeView:
      StackLayout,
      IDisposable
    {
      
      /// <summary>
      /// Released by the explicit IDisposable.Dispose below.
      /// </summary>
      internal SimpleCD disposables;
      
      void IDisposable.Dispose()
      {
        disposables.Dispose();
      }
    }
}
