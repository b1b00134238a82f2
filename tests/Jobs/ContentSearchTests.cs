/*
 * Checks the search page and a folder page against the shipped sample content, whose view models
 * fill their results in the background. Every read goes through Eventually.Wait, and only titles
 * in Shipped are compared, so content added beside them cannot change the outcome. The search test
 * changes the kind and the typed words in turn, each change starting a new search, and restores
 * both before disposing. The folder test then selects listed items and opens them through the
 * navigation module.
 */
using System;
using System.Linq;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Xunit;
using EduTypes;
using Model.Navigation;
using global::ViewModel.Search;
using global::ViewModel.SearchResultItem;
using Tests.LocalDb;
using Filter = global::ViewModel.Search.SearchToggleVM.SearchFilter;
using Nav = global::ViewModel.Navigation;

namespace Tests.Jobs
{
    /// <summary>
    /// Polls every 10 ms and never fails by itself: f runs at least once even past the limit, and a
    /// value still wrong at five seconds is returned for the caller's Assert to report.
    /// </summary>
    static class Eventually
    {
        /// <summary>The value once it is the one expected, or the last one seen at the time limit.</summary>
        internal static T Wait<T>(Func<T> f, Func<T, bool> ok)
        {
            var until = DateTime.UtcNow.AddSeconds(5);
            var v = f();
            while (!ok(v) && DateTime.UtcNow < until) { Thread.Sleep(10); v = f(); }
            return v;
        }
    }

    /// <summary>The search page's view model over the shipped content, the words typed and the kind picked.</summary>
    [Collection("General realm")]
    public class ContentSearchTests
    {
        /// <summary>
        /// xUnit supplies the collection's GeneralRealm fixture, which points the general realm at
        /// a temporary folder; the argument itself is not kept.
        /// </summary>
        public ContentSearchTests(GeneralRealm realm) { }

        /// <summary>The titles in the shipped content's folder, in its order.</summary>
        internal static readonly string[] Shipped = { "Getting started", "Quick test", "The graph of y = x^2", "Differentiate a square", "A third as a decimal",
            "Times table", "Solve a linear equation", "Add two matrices", "Sums" };

        [Fact]
        public void AQueryFindsTheShippedItemsOfTheKindPicked()
        {
            // The test creator's search (questions) comes first; the search page then searches all its kinds again.
            ((IDisposable)new SearchVM(FSharpOption<SearchFor>.Some(new SearchFor(true, true, false, false, false, false)), null)).Dispose();
            // With no SearchFor given, the page's view model starts on every kind, which the first
            // assert checks.
            var vm = new SearchVM(null, null);
            try
            {
                var results = vm.SearchResultsVM(DisplayedFrom.Search);
                Assert.Equal(Filter.All, SearchToggleVM.fromSearchFor(vm.SearchFor.Value));
                // Results come from the selected course, which must be the shipped sample content
                // for the titles below to appear.
                Assert.Equal("Sample Content", vm.MyCourses.Value[vm.SelectedCourseIndexOpt.Value.Value].Name);
                // Setting SearchFor from a filter re-runs the search with the current words.
                void pick(Filter f) => vm.SearchFor.Value = SearchToggleVM.toSearchFor(f);
                // Content added to the data may be found too: only the shipped items are compared.
                (string, string) shown(params string[] expected) => Eventually.Wait(
                    () => (string.Join(" | ", results.SearchResults.Value.Select(r => r.Title).Where(Shipped.Contains)), results.SearchResultText.Value?.Value),
                    s => s.Item1 == string.Join(" | ", expected));

                // Empty words with every kind selected show only the prompt; with one kind picked,
                // empty words list that kind's items, so Graphs alone gives the graph.
                vm.SearchString = "";
                Assert.Equal(("", "Search or filter to see results."), shown());
                pick(Filter.Graphs);
                Assert.Equal("The graph of y = x^2", shown("The graph of y = x^2").Item1);
                pick(Filter.All);
                vm.SearchString = "x^2";
                // "x^2" with every kind matches the graph and the test, with the graph listed
                // first.
                Assert.Equal("The graph of y = x^2 | Quick test", shown("The graph of y = x^2", "Quick test").Item1);
                pick(Filter.Tests);
                Assert.Equal("Quick test", shown("Quick test").Item1);
                pick(Filter.Documents);
                vm.SearchString = "derivative";
                Assert.Equal("Getting started", shown("Getting started").Item1);
                vm.SearchString = "zebra";
                // shown() with no titles is satisfied as soon as no shipped title remains,
                // possibly before the message changes, so the outer wait keeps polling until the
                // message itself reads "No search results.".
                Assert.Equal(("", "No search results."), Eventually.Wait(() => shown(), s => s.Item2 == "No search results."));
            }
            finally
            {
                // Runs even when an assert fails, leaving empty words and every kind selected.
                vm.SearchString = "";
                vm.SearchFor.Value = SearchToggleVM.toSearchFor(Filter.All);
                ((IDisposable)vm).Dispose();
            }
        }
    }

    /// <summary>A folder page's contents, and where each of them leads.</summary>
    [Collection("Navigation")]
    public class ContentFolderTests
    {
        [Fact]
        public void AFolderListsItsContentsInOrderAndEachOpensItsPage()
        {
            var library = AnswerStore.LibraryInfo.LibraryGuid;
            var folder = new global::ViewModel.FolderVM.FolderState(library, FSharpList<Guid>.Empty);
            var results = folder.SearchResultsVM;
            folder.getSearchResults();
            // Content added to the data may stand among these; the shipped items keep their order.
            var shipped = ContentSearchTests.Shipped;
            // Waits until at least as many results as shipped titles have come; extra items may
            // push the count higher.
            var listed = Eventually.Wait(() => results.SearchResults.Value, r => r.Length >= shipped.Length);
            Assert.Equal(shipped, listed.Select(r => r.Title).Where(shipped.Contains));
            // Once results are listed, the message text is cleared to null.
            Assert.Null(Eventually.Wait(() => results.SearchResultText.Value, t => t == null));

            var page = new SearchResultsPageVM(listed, results.DisplayedFrom);
            Nav.goToInitialPage(NavPageRecord.Home);
            foreach (var (title, record) in new[] { ("Getting started", NavPageRecord.NewDocument(1)), ("The graph of y = x^2", NavPageRecord.NewGraphPanel(1)),
                ("Add two matrices", NavPageRecord.NewQ(5)), ("Sums", NavPageRecord.NewRQL(1)) })
            {
                // The index is taken in the full list, not among the shipped titles, because the
                // page numbers every result.
                var i = Array.FindIndex(listed.ToArray(), r => r.Title == title);
                page.SelectedIndex.Value = FSharpOption<int>.Some(i);
                // Exactly the chosen index, and no other, is marked selected.
                Assert.Equal(new[] { i }, page.IndexedSearchResultVMs.Where(t => t.Item2.Selected.Value).Select(t => t.Item1));
                page.IndexedSearchResultVMs[i].Item2.NavigateToContent();
                Assert.Equal(record, Nav.currentNavPageRecord.Value);
            }
        }
    }
}
