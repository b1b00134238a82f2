/*
 * Small adapters from F# functions to the objects the views need. FuncView wraps a view-building
 * function, a factory thunk makes a new wrapper on each call, and unit-to-unit F# functions open a
 * navigation page for a search result, an assigned test or the account.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Model.Navigation;
using Xamarin.Forms;
using static ViewModel.Navigation;

namespace Views{
    public static class TypedCardsView {
        
        public class FuncView<T> {
            public readonly FSharpFunc<T, View> createViewFunc;

            public FuncView(FSharpFunc<T,View> createViewFunc) => this.createViewFunc = createViewFunc;
            
        }
        
    }
}

namespace QuestionViews{
    internal static class CardsViewFactories {
        internal static Func<object> FuncViewFactory<T>(FSharpFunc<T, View> createFunc) =>
            () => new Views.TypedCardsView.FuncView<T>(createFunc);
    }

    internal static class SearchResultNavigation {
        /// <summary>
        /// The page record is built inside the action, so nothing is created until the navigator is
        /// invoked.
        /// </summary>
        internal static FSharpFunc<Unit, Unit> SearchResultNavigator(EduTypes.SearchResult sr) =>
            FuncConvert.FromAction(() => goToNewPage(NavPageRecord.FromSearchResult(FSharpList<Guid>.Empty).Invoke(sr)));

        internal static FSharpFunc<Unit, Unit> AssignedTestNavigator(Questions.TestAssignment ta) =>
            FuncConvert.FromAction(() => goToNewPage(NavPageRecord.NewAssignedTest(ta.Id)));
    }

    internal static class AccountNavigation {
        /// <summary>
        /// A single static instance serves every caller, because the target page takes no argument.
        /// </summary>
        internal static readonly FSharpFunc<Unit, Unit> AccountNavigator =
            FuncConvert.FromAction(() => goToNewPage(NavPageRecord.Account));
    }
}
