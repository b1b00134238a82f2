/*
 * Seeds the shared SearchVM state and builds the FSharpFunc closures that the search view model
 * wires into its signals and async workflows. The static constructor reads the stored course and
 * syllabus selection from the local database, sets an empty search string and default SearchFor
 * flags, and fills the filter label arrays. A search starts in StartSearch, which puts a fresh
 * cancellation token into a SerialDisposable and runs SearchAsyncStart. That either marks the
 * results Unfiltered or sets Searching and binds the view model's find computation to
 * StoreFoundResults. The content query chain starts in SearchFoldersAsync and moves through
 * documents, GPanels, tests, questions and RQL records, each appending to one shared List, until
 * CollectResultsWithTiming freezes it and drops excluded items. The other closures pick courses,
 * syllabi and result rows, build the SearchRestriction, split the search text into terms and load
 * a preview from the server.
 */
using System;
using System.Linq;
using System.Collections.Immutable;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using Gjallarhorn;
using FSUtils;
using EduTypes;
using ViewModel.Search;
using ViewModel.SearchResultItem;

namespace GraphRendering
{
    internal static partial class SearchFilterData
    {
        /// <summary>
        /// Fixed set of five filters in the order All, Documents, Graphs, Tests, Folders, assigned
        /// once in the static constructor.
        /// </summary>
        internal static readonly SearchToggleVM.SearchFilter[] SearchFilterSet;

        /// <summary>
        /// After the static constructor this is the same array object as
        /// SearchToggleVM.SearchFilterNames, not a copy, so a write through either name is seen
        /// through the other.
        /// </summary>
        internal static readonly string[] FilterLabels;

        /// <summary>
        /// Shares SearchToggleVM.allSearchFilters by reference; no copy is made.
        /// </summary>
        internal static readonly SearchToggleVM.SearchFilter[] AllSearchFilters;

        internal static readonly string[] FilterLabelBuffer;

        /// <summary>
        /// True only when there are no search words and searchVM.isMax accepts the given SearchFor.
        /// Any word makes it false without isMax being called. Example: words [] with isMax true
        /// gives true, so SearchAsyncStart shows Unfiltered instead of querying; words ["cell"]
        /// gives false. searchWords must not be null, which SplitSearchTerms guarantees by always
        /// returning an array.
        /// </summary>
        internal static bool IsUnfiltered(SearchVM searchVM, SearchFor searchFor, string[] searchWords)
        {
            if (searchWords.Length == 0)
            {
                return searchVM.isMax(searchFor);
            }
            return false;
        }

        /// <summary>
        /// Starts one search run and returns at once. The outcome arrives later through
        /// searchVM.searchResults, as Unfiltered, Searching and then Found.
        /// </summary>
        internal static void StartSearch(SearchVM searchVM, FSUtils.SerialDisposable sd, SearchFor searchFor, string[] searchWords, SearchRestriction restriction)
        {
            // Each call gets its own token, so each run can be cancelled separately from the
            // others.
            var cancellation = new DisposableCancellationtoken();
            // The token goes into sd before the run starts. The next StartSearch switches sd
            // again, and that is where this run's token is replaced.
            sd.Switch(cancellation);

            // Delay defers SearchAsyncStart.Invoke until the computation runs, so the IsUnfiltered
            // check and the status writes happen inside the started run, not on the caller's
            // thread. searchVM is passed twice: once as the view model tested with isMax, and once
            // as the owner whose find and searchResults are used.
            var search = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
                new SearchAsyncStart(searchVM, searchFor, searchWords, restriction, searchVM));

            // Async.Start queues the computation on the thread pool without waiting for it.
            // Cancellation acts through the token taken from cancellation.cts.
            FSharpAsync.Start(search, FSharpOption<CancellationToken>.Some(cancellation.cts.Token));
        }

        /// <summary>
        /// Marks at most one row as selected. Each (index, item) pair in page.searchResultVMs gets
        /// selected set to true only if its index equals i. None clears every row, and so does an
        /// index that matches no row.
        /// </summary>
        internal static void SelectResultAt(SearchResultsPageVM page, FSharpOption<int> i)
        {
            SeqModule.Iterate(new UpdateSelection(i), page.searchResultVMs);
        }

        /// <summary>
        /// Runs once, before the first use of SearchFilterData, and seeds state that is shared
        /// through SearchVM's static members. An exception here, such as the ArgumentNullException
        /// below, surfaces as a TypeInitializationException and leaves the type unusable.
        /// </summary>
        static SearchFilterData()
        {
            // Item1 of the stored pair is used as the course guid and Item2 as the syllabus guid.
            var courseSelection = LocalDb.Dictionary.getCourseSelectionStatus().CurrentCourseAndSyllabusId;
            var selectedCourseGuid = courseSelection.Item1;
            var selectedSyllabusGuid = courseSelection.Item2;

            // Both guids start as Some before any course list has been matched against them.
            // SelectCourseSyllabi and SelectSyllabus later overwrite or clear them.
            var q1 = FSharpOption<Guid>.Some(selectedCourseGuid);
            var q2 = FSharpOption<Guid>.Some(selectedSyllabusGuid);

            SearchVM.selectedSyllabusGuidOpt = q2;
            SearchVM.selectedCourseGuidOpt = q1;

            // The search text starts empty, which SplitSearchTerms turns into an empty word array.
            SearchVM.searchString = new Gjallarhorn.Internal.Mutable<string>("");

            // null is how F# represents None for these options.
            SearchVM.staticInitSearchForOpt = null;
            SearchVM.staticMaxSearchForOpt = null;

            // The initial SearchFor flags are passed by position to its constructor. Which flag
            // each position controls is defined by EduTypes.SearchFor.
            SearchVM.searchFor = new Gjallarhorn.Internal.Mutable<SearchFor>(new EduTypes.SearchFor(
                        false,
                        false,
                        true,
                        true,
                        true,
                        false
                    ));

            SearchFilterSet = new SearchToggleVM.SearchFilter[]
            {
                SearchToggleVM.SearchFilter.All,
                SearchToggleVM.SearchFilter.Documents,
                SearchToggleVM.SearchFilter.Graphs,
                SearchToggleVM.SearchFilter.Tests,
                SearchToggleVM.SearchFilter.Folders
            };

            AllSearchFilters = SearchToggleVM.allSearchFilters;

            // Guards the loop below, which reads SearchFilterOrder by index. The exception carries
            // the parameter name "array".
            if (SearchToggleVM.SearchFilterOrder == null)
            {
                throw new ArgumentNullException("array");
            }

            FilterLabelBuffer = new string[SearchToggleVM.SearchFilterOrder.Length];
            // The loop bound is SearchFilterNames.Length, but each step also reads
            // SearchFilterOrder[i]. SearchFilterOrder must therefore have at least as many entries
            // as SearchFilterNames, or this throws IndexOutOfRangeException. Name slot i gets the
            // label of the filter at position i of SearchFilterOrder.
            for (int i = 0; i < SearchToggleVM.SearchFilterNames.Length; i++)
            {
                SearchToggleVM.SearchFilterNames[i] = SearchToggleVM.FilterLabel(SearchToggleVM.SearchFilterOrder[i]);
            }

            FilterLabels = SearchToggleVM.SearchFilterNames;
        }

        /// <summary>
        /// Turns a course array into the ImmutableArray form that SelectCourseSyllabi and
        /// BuildSearchRestriction take. It holds no state, so one shared Instance is enough.
        /// </summary>
        internal sealed class CourseArrayConverter : FSharpFunc<CourseRecord[], ImmutableArray<CourseRecord>>
        {
            internal CourseArrayConverter()
            {
            }

            public override ImmutableArray<CourseRecord> Invoke(CourseRecord[] crs)
            {
                return ImmutableArray.ToImmutableArray<CourseRecord>(crs);
            }

            internal static readonly CourseArrayConverter Instance = new CourseArrayConverter();
        }

        /// <summary>
        /// True for a syllabus whose FolderGuid equals the captured guid. This is the same field
        /// SelectSyllabus stores in SearchVM.selectedSyllabusGuidOpt, so a stored guid can be
        /// matched back to its syllabus.
        /// </summary>
        internal sealed class SyllabusGuidMatcher : FSharpFunc<SyllabusRecord, bool>
        {
            public Guid selectedSyllabusGuid;

            internal SyllabusGuidMatcher(Guid selectedSyllabusGuid)
            {
                this.selectedSyllabusGuid = selectedSyllabusGuid;
            }

            public override bool Invoke(SyllabusRecord s)
            {
                return s.FolderGuid.Equals(selectedSyllabusGuid);
            }
        }

        /// <summary>
        /// Gives the position of the first syllabus in cr.SyllabusRecords whose FolderGuid matches,
        /// or None if none does. Example: FolderGuids [a; b; c] with b selected gives Some 1; with
        /// d selected gives None.
        /// </summary>
        internal sealed class FindSyllabusIndex : FSharpFunc<CourseRecord, FSharpOption<int>>
        {
            public Guid selectedSyllabusGuid;

            internal FindSyllabusIndex(Guid selectedSyllabusGuid)
            {
                this.selectedSyllabusGuid = selectedSyllabusGuid;
            }

            public override FSharpOption<int> Invoke(CourseRecord cr)
            {
                return ListModule.TryFindIndex(new SyllabusGuidMatcher(selectedSyllabusGuid), cr.SyllabusRecords);
            }
        }

        /// <summary>
        /// True when the course's Guid equals the captured guid. Guid is the value
        /// SelectCourseSyllabi writes to SearchVM.selectedCourseGuidOpt.
        /// </summary>
        internal sealed class CourseMatchesGuid : FSharpFunc<CourseRecord, bool>
        {
            public Guid selectedCourseGuid;

            internal CourseMatchesGuid(Guid selectedCourseGuid)
            {
                this.selectedCourseGuid = selectedCourseGuid;
            }

            public override bool Invoke(CourseRecord c)
            {
                return c.Guid.Equals(selectedCourseGuid);
            }
        }

        /// <summary>
        /// Applies the same test as CourseMatchesGuid: true when cr.Guid equals the captured guid.
        /// </summary>
        internal sealed class CourseGuidEquals : FSharpFunc<CourseRecord, bool>
        {
            public Guid selectedCourseGuid;

            internal CourseGuidEquals(Guid selectedCourseGuid)
            {
                this.selectedCourseGuid = selectedCourseGuid;
            }

            public override bool Invoke(CourseRecord cr)
            {
                return cr.Guid.Equals(selectedCourseGuid);
            }
        }

        /// <summary>
        /// Maps the course list and an optional selected index to that course's syllabi. As a side
        /// effect it stores the chosen course's Guid in SearchVM.selectedCourseGuidOpt. Any miss
        /// clears the stored guid and returns None: a None index, a negative index, or one at or
        /// past the end. Example: with three courses, Some 1 gives Some(syllabi of crs[1]); Some 3
        /// gives None and clears the guid.
        /// </summary>
        internal sealed class SelectCourseSyllabi : OptimizedClosures.FSharpFunc<ImmutableArray<CourseRecord>, FSharpOption<int>, FSharpOption<ImmutableArray<SyllabusRecord>>>
        {
            internal SelectCourseSyllabi()
            {
            }

            public override FSharpOption<ImmutableArray<SyllabusRecord>>
                    Invoke(ImmutableArray<CourseRecord> crs, FSharpOption<int> iOpt)
            {
                if (iOpt != null)
                {
                    var i = iOpt.Value;
                    // The range check sends an out-of-range index down the None path instead of
                    // letting the indexer throw.
                    if (i >= 0 && i < crs.Length)
                    {
                        var c = crs[i];
                        SearchVM.selectedCourseGuidOpt = FSharpOption<Guid>.Some(c.Guid);

                        // Copies the course's syllabus records into an ImmutableArray so
                        // SelectSyllabus can index them by position.
                        var ret = FSharpOption<ImmutableArray<SyllabusRecord>>.Some(ImmutableArray.ToImmutableArray<SyllabusRecord>(c.SyllabusRecords));
                        return ret;
                    }
                }

                // Every miss reaches this line, so a selection that does not fit the current list
                // never leaves the previous course guid behind.
                SearchVM.selectedCourseGuidOpt = null;

                return null;
            }

            internal static readonly SelectCourseSyllabi Instance = new SelectCourseSyllabi();
        }

        /// <summary>
        /// Picks syllabus i from the syllabi produced by SelectCourseSyllabi and stores its
        /// FolderGuid in SearchVM.selectedSyllabusGuidOpt. With no syllabi, or with i outside 0 to
        /// Length-1 (for example i = -1), the stored guid is cleared and None is returned.
        /// BuildSearchRestriction turns that None into a search across all courses.
        /// </summary>
        internal sealed class SelectSyllabus : OptimizedClosures.FSharpFunc<FSharpOption<ImmutableArray<SyllabusRecord>>, int, FSharpOption<SyllabusRecord>>
        {
            internal SelectSyllabus()
            {
            }

            public override FSharpOption<SyllabusRecord>
                    Invoke(FSharpOption<ImmutableArray<SyllabusRecord>> sOpt, int i)
            {
                if (sOpt != null)
                {
                    var a = sOpt.Value;
                    if (i >= 0 && i < a.Length)
                    {
                        var s = a[i];
                        SearchVM.selectedSyllabusGuidOpt = FSharpOption<Guid>.Some(s.FolderGuid);
                        return FSharpOption<SyllabusRecord>.Some(s);
                    }
                }

                SearchVM.selectedSyllabusGuidOpt = null;

                return null;
            }

            internal static readonly SelectSyllabus Instance = new SelectSyllabus();
        }

        /// <summary>
        /// Lazy sequence of search terms. Each enumeration runs the regex split over text again.
        /// </summary>
        internal sealed class SearchTermSplitter : IEnumerable<string>
        {
            public string text;

            public SearchTermSplitter(string text)
            {
                this.text = text;
            }

            public IEnumerator<string> GetEnumerator()
            {
                // The pattern is one capture group matching a single-quoted run, a double-quoted
                // run, or a run of non-whitespace, tried in that order. Because the group
                // captures, Regex.Split returns the matched terms interleaved with the gaps
                // between them. Example: for the text cell "red blood" the pieces are an empty
                // string, cell, one space, the quoted phrase with its quotes, and an empty string.
                foreach (var term in Regex.Split(text, "('.*?'|\".*?\"|\\S+)"))
                {
                    // Drops any piece that is empty once spaces and double quotes are stripped. In
                    // the example this removes both empty strings and the space, leaving cell and
                    // the quoted phrase.
                    if (!string.Equals(term.Trim('"', ' '), ""))
                    {
                        // Only spaces and double quotes are stripped. The example phrase becomes
                        // red blood without its quotes, while a single-quoted phrase keeps its
                        // single quotes.
                        yield return term.Trim(' ', '"');
                    }
                }
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }

        /// <summary>
        /// Turns the search text into the word array used by IsUnfiltered and the content queries.
        /// It returns an array in every case, never null.
        /// </summary>
        internal sealed class SplitSearchTerms : FSharpFunc<string, string[]>
        {
            internal SplitSearchTerms()
            {
            }

            public override string[] Invoke(string text)
            {
                // Null, blank, or text made only of spaces and double quotes (such as a lone pair
                // of quotes) gives an empty array, which IsUnfiltered treats as no words.
                // IsNullOrWhiteSpace is checked first, so Trim is never called on null.
                if (String.IsNullOrWhiteSpace(text) || text.Trim(' ', '"') == "")
                {
                    return new string[0];
                }
                return new SearchTermSplitter(text).ToArray();
            }

            internal static readonly SplitSearchTerms Instance = new SplitSearchTerms();
        }

        /// <summary>
        /// A chosen syllabus limits the search to that syllabus alone, and the course list is then
        /// ignored. With no syllabus, the whole course list becomes the restriction, converted back
        /// to a plain array for NewInCourses.
        /// </summary>
        internal sealed class BuildSearchRestriction : OptimizedClosures.FSharpFunc<FSharpOption<SyllabusRecord>, ImmutableArray<CourseRecord>, SearchRestriction>
        {
            internal BuildSearchRestriction()
            {
            }

            public override SearchRestriction Invoke(FSharpOption<SyllabusRecord> csrOpt, ImmutableArray<CourseRecord> crs)
            {
                if (csrOpt != null)
                {
                    var s = csrOpt.Value;

                    return SearchRestriction.NewSingleSyllabus(s);
                }
                else
                {
                    return SearchRestriction.NewInCourses(FSUtils.ImmArray.toArray(crs));
                }
            }

            internal static readonly BuildSearchRestriction Instance = new BuildSearchRestriction();
        }

        internal sealed partial class RunSearchHandler : FSharpFunc<Tuple<SearchFor, string[], SearchRestriction>, Unit>
        {
            public SearchVM searchVM;
            public ISignal<string[]> searchWords;
            public ISignal<SearchRestriction> searchRestriction;
            /// <summary>
            /// Shared with StartSearch, which puts each new run's cancellation token into it.
            /// </summary>
            public FSUtils.SerialDisposable sd;

            /// <summary>
            /// Ignores the tuple it receives and starts a search with the current values: the
            /// static SearchVM.searchFor, and the searchWords and searchRestriction signals. The
            /// tuple only acts as the trigger, so a value that changed after the tuple was built is
            /// still picked up.
            /// </summary>
            public override Unit Invoke(Tuple<SearchFor, string[], SearchRestriction> arg0)
            {
                StartSearch(searchVM, sd, SearchVM.searchFor.Value, searchWords.Value, searchRestriction.Value);
                return null;
            }
        }

        /// <summary>
        /// Packs the three search inputs into one tuple, the argument type RunSearchHandler and
        /// TriggerSearchResults accept.
        /// </summary>
        internal sealed class SearchArgsTuple : OptimizedClosures.FSharpFunc<SearchFor, string[], SearchRestriction, Tuple<SearchFor, string[], SearchRestriction>>
        {
            internal SearchArgsTuple()
            {
            }

            public override Tuple<SearchFor, string[], SearchRestriction> Invoke(SearchFor searchFor, string[] searchWords, SearchRestriction restriction)
            {
                return new Tuple<SearchFor, string[], SearchRestriction>(searchFor, searchWords, restriction);
            }

            internal static readonly SearchArgsTuple Instance = new SearchArgsTuple();
        }

        /// <summary>
        /// Forwards every tuple it is called with to searchResultsEvent, so subscribers see each
        /// combination of search inputs.
        /// </summary>
        internal sealed class TriggerSearchResults : FSharpFunc<Tuple<SearchFor, string[], SearchRestriction>, Unit>
        {
            public FSharpEvent<Tuple<SearchFor, string[], SearchRestriction>> searchResultsEvent;

            internal TriggerSearchResults(FSharpEvent<Tuple<SearchFor, string[], SearchRestriction>> searchResultsEvent)
            {
                this.searchResultsEvent = searchResultsEvent;
            }

            public override Unit Invoke(Tuple<SearchFor, string[], SearchRestriction> args)
            {
                searchResultsEvent.Trigger(args);
                return null;
            }
        }

        internal sealed partial class StatusTextSelector : FSharpFunc<SearchResultStatus, FSharpOption<string>>
        {
            public SearchVM searchVM;

            /// <summary>
            /// The text depends on searchVM.settings as well as on the status itself.
            /// </summary>
            public override FSharpOption<string> Invoke(SearchResultStatus srs)
            {
                return srs.Text(searchVM.settings);
            }
        }

        internal sealed partial class StoreFoundResults : FSharpFunc<ImmutableArray<SearchResult>, FSharpAsync<Unit>>
        {
            public SearchVM searchVM;
            internal StoreFoundResults(SearchVM searchVM_) { this.searchVM = searchVM_; }

            /// <summary>
            /// Final step of a search run: publishes the results as Found on the owner's
            /// searchResults and completes with Zero. BindSearchResultsAsync binds it to the find
            /// result, so it runs only after find succeeds.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(ImmutableArray<SearchResult> results)
            {
                searchVM.searchResults.Value = SearchResultStatus.NewFound(results);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// The bind step of the run. It executes computation and passes the resulting
        /// ImmutableArray to binder within the same activation. If computation throws or is
        /// cancelled, binder is skipped and the status stays at Searching.
        /// </summary>
        internal sealed class BindSearchResultsAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<ImmutableArray<SearchResult>> computation;
            public FSharpFunc<ImmutableArray<SearchResult>, FSharpAsync<Unit>> binder;

            internal BindSearchResultsAsync(FSharpAsync<ImmutableArray<SearchResult>> computation, FSharpFunc<ImmutableArray<SearchResult>, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, computation, binder);
            }
        }

        internal sealed partial class SearchAsyncStart : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public SearchVM searchVM;
            public SearchFor searchFor;
            public string[] searchWords;
            public SearchRestriction restriction;
            public SearchVM resultsOwner;
            internal SearchAsyncStart(SearchVM searchVM_, SearchFor searchFor_, string[] searchWords_, SearchRestriction restriction_, SearchVM resultsOwner_) { this.searchVM = searchVM_; this.searchFor = searchFor_; this.searchWords = searchWords_; this.restriction = restriction_; this.resultsOwner = resultsOwner_; }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Nothing to filter: the status becomes Unfiltered and find is not called for this
                // run.
                if (IsUnfiltered(searchVM, searchFor, searchWords))
                {
                    resultsOwner.searchResults.Value = SearchResultStatus.Unfiltered;
                    return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }

                // Searching is set before find is requested, so the status changes as soon as the
                // run starts, even if the query itself takes a while.
                resultsOwner.searchResults.Value = SearchResultStatus.Searching;
                // find supplies the async computation for the query. The bind below runs it and
                // passes its results to StoreFoundResults, which writes Found.
                var search = resultsOwner.find(searchFor, searchWords, restriction);
                return AsyncPrimitives.MakeAsync(new BindSearchResultsAsync(search, new StoreFoundResults(resultsOwner)));
            }
        }

        /// <summary>
        /// Projects a status to its Results array, and holds no state, so one shared Instance is
        /// used.
        /// </summary>
        internal sealed class ExtractResults : FSharpFunc<SearchResultStatus, ImmutableArray<SearchResult>>
        {
            internal ExtractResults()
            {
            }

            public override ImmutableArray<SearchResult> Invoke(SearchResultStatus srs)
            {
                return srs.Results;
            }

            internal static readonly ExtractResults Instance = new ExtractResults();
        }

        /// <summary>
        /// Wraps a FolderRecord in the Folder case of SearchResult. This and the five converters
        /// below hold no state, so each exposes one shared Instance used by its step of the query
        /// chain.
        /// </summary>
        internal sealed class FolderToResult : FSharpFunc<FolderRecord, SearchResult>
        {
            internal FolderToResult()
            {
            }

            public override SearchResult Invoke(FolderRecord record)
            {
                return SearchResult.NewFolder(record);
            }

            internal static readonly FolderToResult Instance = new FolderToResult();
        }

        /// <summary>
        /// Wraps a DocumentRecord in the Document case. SearchDocumentsAsync uses it.
        /// </summary>
        internal sealed class DocumentToResult : FSharpFunc<DocumentRecord, SearchResult>
        {
            internal DocumentToResult()
            {
            }

            public override SearchResult Invoke(DocumentRecord record)
            {
                return SearchResult.NewDocument(record);
            }

            internal static readonly DocumentToResult Instance = new DocumentToResult();
        }

        /// <summary>
        /// Wraps a GPanelRecord in the GPanel case. SearchGPanelsAsync uses it.
        /// </summary>
        internal sealed class GPanelToResult : FSharpFunc<GPanelRecord, SearchResult>
        {
            internal GPanelToResult()
            {
            }

            public override SearchResult Invoke(GPanelRecord record)
            {
                return SearchResult.NewGPanel(record);
            }

            internal static readonly GPanelToResult Instance = new GPanelToResult();
        }

        /// <summary>
        /// Wraps a TestSearchRecord in the Test case. SearchTestsAsync uses it.
        /// </summary>
        internal sealed class TestToResult : FSharpFunc<TestSearchRecord, SearchResult>
        {
            internal TestToResult()
            {
            }

            public override SearchResult Invoke(TestSearchRecord record)
            {
                return SearchResult.NewTest(record);
            }

            internal static readonly TestToResult Instance = new TestToResult();
        }

        /// <summary>
        /// Wraps a QuestionRecord in the Question case. SearchQuestionsAsync uses it.
        /// </summary>
        internal sealed class QuestionToResult : FSharpFunc<QuestionRecord, SearchResult>
        {
            internal QuestionToResult()
            {
            }

            public override SearchResult Invoke(QuestionRecord record)
            {
                return SearchResult.NewQuestion(record);
            }

            internal static readonly QuestionToResult Instance = new QuestionToResult();
        }

        /// <summary>
        /// RQL records become the RandomQuestionList case. SearchRqlAsync uses it.
        /// </summary>
        internal sealed class RqlToResult : FSharpFunc<RQLRecord, SearchResult>
        {
            internal RqlToResult()
            {
            }

            public override SearchResult Invoke(RQLRecord record)
            {
                return SearchResult.NewRandomQuestionList(record);
            }

            internal static readonly RqlToResult Instance = new RqlToResult();
        }

        /// <summary>
        /// Keeps a result only if no entry of excludedItems equals it under ImmutableArray.Contains
        /// default equality. Each call scans the whole array, so filtering n results against m
        /// excluded items costs up to n times m comparisons.
        /// </summary>
        internal sealed class NotExcluded : FSharpFunc<SearchResult, bool>
        {
            public ImmutableArray<SearchResult> excludedItems;

            internal NotExcluded(ImmutableArray<SearchResult> excludedItems)
            {
                this.excludedItems = excludedItems;
            }

            public override bool Invoke(SearchResult x)
            {
                return !excludedItems.Contains(x);
            }
        }

        /// <summary>
        /// Async body that completes immediately with the stored array through ctxt.OnSuccess.
        /// CollectResultsWithTiming uses it for the filtered results.
        /// </summary>
        internal sealed class ReturnFilteredResults : FSharpFunc<AsyncActivation<ImmutableArray<SearchResult>>, AsyncReturn>
        {
            public ImmutableArray<SearchResult> value;

            internal ReturnFilteredResults(ImmutableArray<SearchResult> value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<ImmutableArray<SearchResult>> ctxt)
            {
                return ctxt.OnSuccess(value);
            }
        }

        /// <summary>
        /// Does the same as ReturnFilteredResults, for the case where the results are returned
        /// unfiltered.
        /// </summary>
        internal sealed class ReturnAllResults : FSharpFunc<AsyncActivation<ImmutableArray<SearchResult>>, AsyncReturn>
        {
            public ImmutableArray<SearchResult> rs;

            internal ReturnAllResults(ImmutableArray<SearchResult> rs)
            {
                this.rs = rs;
            }

            public override AsyncReturn Invoke(AsyncActivation<ImmutableArray<SearchResult>> ctxt)
            {
                return ctxt.OnSuccess(rs);
            }
        }

        internal sealed partial class CollectResultsWithTiming : FSharpFunc<Unit, FSharpAsync<ImmutableArray<SearchResult>>>
        {
            public SearchVM searchVM;
            public Stopwatch sw;
            public List<SearchResult> results;
            internal CollectResultsWithTiming(SearchVM searchVM_, Stopwatch sw_, List<SearchResult> results_) { this.searchVM = searchVM_; this.sw = sw_; this.results = results_; }

            /// <summary>
            /// Last step of the query chain. Example: results [f1; d1; q1] with q1 in the excluded
            /// items of AddQuestionsToSet settings give [f1; d1]; under any other settings all
            /// three are returned.
            /// </summary>
            public override FSharpAsync<ImmutableArray<SearchResult>> Invoke(Unit unitVar)
            {
                // The shared list is copied into an ImmutableArray only after every earlier step
                // has appended. The returned array does not change if the list is modified later.
                var searchResults = ImmutableArray.ToImmutableArray<SearchResult>(results);

                var setting = searchVM.settings;
                // The excluded-item filter applies only under AddQuestionsToSet settings. Every
                // other settings case falls through to the unfiltered return.
                if (setting is SearchVMSettings.AddQuestionsToSet addQuestions)
                {
                    var filtered = FSUtils.ImmArray.filter(new NotExcluded(addQuestions._excludedItems), searchResults);
                    return AsyncPrimitives.MakeAsync(new ReturnFilteredResults(filtered));
                }

                return AsyncPrimitives.MakeAsync(new ReturnAllResults(searchResults));
            }
        }

        /// <summary>
        /// Continuation that ignores its unit argument and returns the prebuilt, delayed collection
        /// step. Each Return*Computation class below does the same for the step that follows its
        /// own.
        /// </summary>
        internal sealed class ReturnCollectedComputation : FSharpFunc<Unit, FSharpAsync<ImmutableArray<SearchResult>>>
        {
            public FSharpAsync<ImmutableArray<SearchResult>> computation2;

            internal ReturnCollectedComputation(FSharpAsync<ImmutableArray<SearchResult>> computation2)
            {
                this.computation2 = computation2;
            }

            public override FSharpAsync<ImmutableArray<SearchResult>> Invoke(Unit unitVar0)
            {
                return computation2;
            }
        }

        /// <summary>
        /// Runs computation1 (a Zero here) and then whatever computation part2 returns, joining one
        /// step to the next in a single async. The other Bind*Results classes follow the same
        /// pattern for their steps.
        /// </summary>
        internal sealed class BindCollectedResults : FSharpFunc<AsyncActivation<ImmutableArray<SearchResult>>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation1;
            public FSharpFunc<Unit, FSharpAsync<ImmutableArray<SearchResult>>> part2;

            internal BindCollectedResults(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<ImmutableArray<SearchResult>>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            public override AsyncReturn Invoke(AsyncActivation<ImmutableArray<SearchResult>> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, computation1, part2);
            }
        }

        internal sealed partial class SearchRqlAsync : FSharpFunc<Unit, FSharpAsync<ImmutableArray<SearchResult>>>
        {
            public SearchVM searchVM;
            public SearchFor sf;
            public string[] searchStrings;
            public SearchRestriction sr;
            public Stopwatch sw;
            public List<SearchResult> results;
            internal SearchRqlAsync(SearchVM searchVM_, SearchFor sf_, string[] searchStrings_, SearchRestriction sr_, Stopwatch sw_, List<SearchResult> results_) { this.searchVM = searchVM_; this.sf = sf_; this.searchStrings = searchStrings_; this.sr = sr_; this.sw = sw_; this.results = results_; }

            /// <summary>
            /// RQL step, run after questions. It appends RQL matches when sf.RQL is set and then
            /// continues into CollectResultsWithTiming.
            /// </summary>
            public override FSharpAsync<ImmutableArray<SearchResult>> Invoke(Unit unitVar)
            {
                if (sf.RQL)
                {
                    // AddRange enumerates the mapped sequence, so the query runs here,
                    // synchronously within this step. Its results are added after those of every
                    // earlier step.
                    results.AddRange(SeqModule.Map(RqlToResult.Instance, LocalDbTypesQueries.ContentSearch.RQLSearch(searchStrings, sr)));
                }
                // The Zero followed by a delayed next step forms a bind. Delay keeps the next step
                // from running until this one has finished appending.
                var step = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();

                var rest = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new CollectResultsWithTiming(searchVM, sw, results));
                return AsyncPrimitives.MakeAsync(new BindCollectedResults(step, new ReturnCollectedComputation(rest)));
            }
        }

        /// <summary>
        /// Continuation into the delayed RQL step, returned whatever unit it receives.
        /// </summary>
        internal sealed class ReturnRqlComputation : FSharpFunc<Unit, FSharpAsync<ImmutableArray<SearchResult>>>
        {
            public FSharpAsync<ImmutableArray<SearchResult>> computation2;

            internal ReturnRqlComputation(FSharpAsync<ImmutableArray<SearchResult>> computation2)
            {
                this.computation2 = computation2;
            }

            public override FSharpAsync<ImmutableArray<SearchResult>> Invoke(Unit unitVar0)
            {
                return computation2;
            }
        }

        /// <summary>
        /// Bind that joins the question step to the RQL step.
        /// </summary>
        internal sealed class BindRqlResults : FSharpFunc<AsyncActivation<ImmutableArray<SearchResult>>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation1;
            public FSharpFunc<Unit, FSharpAsync<ImmutableArray<SearchResult>>> part2;

            internal BindRqlResults(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<ImmutableArray<SearchResult>>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            public override AsyncReturn Invoke(AsyncActivation<ImmutableArray<SearchResult>> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, computation1, part2);
            }
        }

        internal sealed partial class SearchQuestionsAsync : FSharpFunc<Unit, FSharpAsync<ImmutableArray<SearchResult>>>
        {
            public SearchVM searchVM;
            public SearchFor sf;
            public string[] searchStrings;
            public SearchRestriction sr;
            public Stopwatch sw;
            public List<SearchResult> results;
            internal SearchQuestionsAsync(SearchVM searchVM_, SearchFor sf_, string[] searchStrings_, SearchRestriction sr_, Stopwatch sw_, List<SearchResult> results_) { this.searchVM = searchVM_; this.sf = sf_; this.searchStrings = searchStrings_; this.sr = sr_; this.sw = sw_; this.results = results_; }

            /// <summary>
            /// Questions step, run after tests. It appends question matches when sf.Q is set and
            /// then continues into SearchRqlAsync.
            /// </summary>
            public override FSharpAsync<ImmutableArray<SearchResult>> Invoke(Unit unitVar)
            {
                if (sf.Q)
                {
                    results.AddRange(SeqModule.Map(QuestionToResult.Instance, LocalDbTypesQueries.ContentSearch.QuestionSearch(searchStrings, sr)));
                }
                var step = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();

                var rest = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new SearchRqlAsync(searchVM, sf, searchStrings, sr, sw, results));
                return AsyncPrimitives.MakeAsync(new BindRqlResults(step, new ReturnRqlComputation(rest)));
            }
        }

        /// <summary>
        /// Continuation into the delayed question step.
        /// </summary>
        internal sealed class ReturnQuestionComputation : FSharpFunc<Unit, FSharpAsync<ImmutableArray<SearchResult>>>
        {
            public FSharpAsync<ImmutableArray<SearchResult>> computation2;

            internal ReturnQuestionComputation(FSharpAsync<ImmutableArray<SearchResult>> computation2)
            {
                this.computation2 = computation2;
            }

            public override FSharpAsync<ImmutableArray<SearchResult>> Invoke(Unit unitVar0)
            {
                return computation2;
            }
        }

        /// <summary>
        /// Bind that joins the test step to the question step.
        /// </summary>
        internal sealed class BindQuestionResults : FSharpFunc<AsyncActivation<ImmutableArray<SearchResult>>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation1;
            public FSharpFunc<Unit, FSharpAsync<ImmutableArray<SearchResult>>> part2;

            internal BindQuestionResults(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<ImmutableArray<SearchResult>>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            public override AsyncReturn Invoke(AsyncActivation<ImmutableArray<SearchResult>> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, computation1, part2);
            }
        }

        internal sealed partial class SearchTestsAsync : FSharpFunc<Unit, FSharpAsync<ImmutableArray<SearchResult>>>
        {
            public SearchVM searchVM;
            public SearchFor sf;
            public string[] searchStrings;
            public SearchRestriction sr;
            public Stopwatch sw;
            public List<SearchResult> results;
            internal SearchTestsAsync(SearchVM searchVM_, SearchFor sf_, string[] searchStrings_, SearchRestriction sr_, Stopwatch sw_, List<SearchResult> results_) { this.searchVM = searchVM_; this.sf = sf_; this.searchStrings = searchStrings_; this.sr = sr_; this.sw = sw_; this.results = results_; }

            /// <summary>
            /// Tests step, run after GPanels. It appends test matches when sf.T is set and then
            /// continues into SearchQuestionsAsync.
            /// </summary>
            public override FSharpAsync<ImmutableArray<SearchResult>> Invoke(Unit unitVar)
            {
                if (sf.T)
                {
                    results.AddRange(SeqModule.Map(TestToResult.Instance, LocalDbTypesQueries.ContentSearch.TestSearch(searchStrings, sr)));
                }
                var step = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();

                var rest = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new SearchQuestionsAsync(searchVM, sf, searchStrings, sr, sw, results));
                return AsyncPrimitives.MakeAsync(new BindQuestionResults(step, new ReturnQuestionComputation(rest)));
            }
        }

        /// <summary>
        /// Continuation into the delayed test step.
        /// </summary>
        internal sealed class ReturnTestComputation : FSharpFunc<Unit, FSharpAsync<ImmutableArray<SearchResult>>>
        {
            public FSharpAsync<ImmutableArray<SearchResult>> computation2;

            internal ReturnTestComputation(FSharpAsync<ImmutableArray<SearchResult>> computation2)
            {
                this.computation2 = computation2;
            }

            public override FSharpAsync<ImmutableArray<SearchResult>> Invoke(Unit unitVar0)
            {
                return computation2;
            }
        }

        /// <summary>
        /// Bind that joins the GPanel step to the test step.
        /// </summary>
        internal sealed class BindTestResults : FSharpFunc<AsyncActivation<ImmutableArray<SearchResult>>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation1;
            public FSharpFunc<Unit, FSharpAsync<ImmutableArray<SearchResult>>> part2;

            internal BindTestResults(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<ImmutableArray<SearchResult>>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            public override AsyncReturn Invoke(AsyncActivation<ImmutableArray<SearchResult>> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, computation1, part2);
            }
        }

        internal sealed partial class SearchGPanelsAsync : FSharpFunc<Unit, FSharpAsync<ImmutableArray<SearchResult>>>
        {
            public SearchVM searchVM;
            public SearchFor sf;
            public string[] searchStrings;
            public SearchRestriction sr;
            public Stopwatch sw;
            public List<SearchResult> results;
            internal SearchGPanelsAsync(SearchVM searchVM_, SearchFor sf_, string[] searchStrings_, SearchRestriction sr_, Stopwatch sw_, List<SearchResult> results_) { this.searchVM = searchVM_; this.sf = sf_; this.searchStrings = searchStrings_; this.sr = sr_; this.sw = sw_; this.results = results_; }

            /// <summary>
            /// GPanel step, run after documents. It appends GPanel matches when sf.GP is set and
            /// then continues into SearchTestsAsync.
            /// </summary>
            public override FSharpAsync<ImmutableArray<SearchResult>> Invoke(Unit unitVar)
            {
                if (sf.GP)
                {
                    results.AddRange(SeqModule.Map(GPanelToResult.Instance, LocalDbTypesQueries.ContentSearch.GPanelSearch(searchStrings, sr)));
                }
                var step = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();

                var rest = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new SearchTestsAsync(searchVM, sf, searchStrings, sr, sw, results));
                return AsyncPrimitives.MakeAsync(new BindTestResults(step, new ReturnTestComputation(rest)));
            }
        }

        /// <summary>
        /// Continuation into the delayed GPanel step.
        /// </summary>
        internal sealed class ReturnGPanelComputation : FSharpFunc<Unit, FSharpAsync<ImmutableArray<SearchResult>>>
        {
            public FSharpAsync<ImmutableArray<SearchResult>> computation2;

            internal ReturnGPanelComputation(FSharpAsync<ImmutableArray<SearchResult>> computation2)
            {
                this.computation2 = computation2;
            }

            public override FSharpAsync<ImmutableArray<SearchResult>> Invoke(Unit unitVar0)
            {
                return computation2;
            }
        }

        /// <summary>
        /// Bind that joins the document step to the GPanel step.
        /// </summary>
        internal sealed class BindGPanelResults : FSharpFunc<AsyncActivation<ImmutableArray<SearchResult>>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation1;
            public FSharpFunc<Unit, FSharpAsync<ImmutableArray<SearchResult>>> part2;

            internal BindGPanelResults(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<ImmutableArray<SearchResult>>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            public override AsyncReturn Invoke(AsyncActivation<ImmutableArray<SearchResult>> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, computation1, part2);
            }
        }

        internal sealed partial class SearchDocumentsAsync : FSharpFunc<Unit, FSharpAsync<ImmutableArray<SearchResult>>>
        {
            public SearchVM searchVM;
            public SearchFor sf;
            public string[] searchStrings;
            public SearchRestriction sr;
            public Stopwatch sw;
            public List<SearchResult> results;
            internal SearchDocumentsAsync(SearchVM searchVM_, SearchFor sf_, string[] searchStrings_, SearchRestriction sr_, Stopwatch sw_, List<SearchResult> results_) { this.searchVM = searchVM_; this.sf = sf_; this.searchStrings = searchStrings_; this.sr = sr_; this.sw = sw_; this.results = results_; }

            /// <summary>
            /// Documents step, run after folders. It appends document matches when sf.D is set and
            /// then continues into SearchGPanelsAsync.
            /// </summary>
            public override FSharpAsync<ImmutableArray<SearchResult>> Invoke(Unit unitVar)
            {
                if (sf.D)
                {
                    results.AddRange(SeqModule.Map(DocumentToResult.Instance, LocalDbTypesQueries.ContentSearch.DocumentSearch(searchStrings, sr)));
                }
                var step = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();

                var rest = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new SearchGPanelsAsync(searchVM, sf, searchStrings, sr, sw, results));
                return AsyncPrimitives.MakeAsync(new BindGPanelResults(step, new ReturnGPanelComputation(rest)));
            }
        }

        /// <summary>
        /// Continuation into the delayed document step.
        /// </summary>
        internal sealed class ReturnDocumentComputation : FSharpFunc<Unit, FSharpAsync<ImmutableArray<SearchResult>>>
        {
            public FSharpAsync<ImmutableArray<SearchResult>> computation2;

            internal ReturnDocumentComputation(FSharpAsync<ImmutableArray<SearchResult>> computation2)
            {
                this.computation2 = computation2;
            }

            public override FSharpAsync<ImmutableArray<SearchResult>> Invoke(Unit unitVar0)
            {
                return computation2;
            }
        }

        /// <summary>
        /// Bind that joins the folder step to the document step.
        /// </summary>
        internal sealed class BindDocumentResults : FSharpFunc<AsyncActivation<ImmutableArray<SearchResult>>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation1;
            public FSharpFunc<Unit, FSharpAsync<ImmutableArray<SearchResult>>> part2;

            internal BindDocumentResults(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<ImmutableArray<SearchResult>>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }

            public override AsyncReturn Invoke(AsyncActivation<ImmutableArray<SearchResult>> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, computation1, part2);
            }
        }

        internal sealed partial class SearchFoldersAsync : FSharpFunc<Unit, FSharpAsync<ImmutableArray<SearchResult>>>
        {
            public SearchVM searchVM;
            public SearchFor sf;
            public string[] searchStrings;
            public SearchRestriction sr;
            internal SearchFoldersAsync(SearchVM searchVM_, SearchFor sf_, string[] searchStrings_, SearchRestriction sr_) { this.searchVM = searchVM_; this.sf = sf_; this.searchStrings = searchStrings_; this.sr = sr_; }

            /// <summary>
            /// Entry of the content query chain. It creates the single List and Stopwatch that
            /// every later step shares, so results accumulate in the order folders, documents,
            /// GPanels, tests, questions, RQL. Steps run one after another, so within a run the
            /// list is never appended to from two steps at once, and each run gets a fresh list.
            /// </summary>
            public override FSharpAsync<ImmutableArray<SearchResult>> Invoke(Unit unitVar)
            {
                // Started here and passed down the chain to CollectResultsWithTiming.
                Stopwatch sw = new Stopwatch();
                sw.Start();

                var results = new List<SearchResult>();
                if (sf.Folder)
                {
                    // Folder matches come first in the list. They come from FolderSearchLite under
                    // the same words and restriction as every other step.
                    results.AddRange(SeqModule.Map(FolderToResult.Instance, LocalDbTypesQueries.ContentSearch.FolderSearchLite(searchStrings, sr)));
                }
                var step = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();

                var rest = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new SearchDocumentsAsync(searchVM, sf, searchStrings, sr, sw, results));
                return AsyncPrimitives.MakeAsync(new BindDocumentResults(step, new ReturnDocumentComputation(rest)));
            }
        }

        /// <summary>
        /// No bounds check here: an index outside searchResults throws, so callers must pass
        /// indices that belong to this same array.
        /// </summary>
        internal sealed class ResultAtIndex : FSharpFunc<int, SearchResult>
        {
            public ImmutableArray<SearchResult> searchResults;

            internal ResultAtIndex(ImmutableArray<SearchResult> searchResults)
            {
                this.searchResults = searchResults;
            }

            public override SearchResult Invoke(int i)
            {
                return searchResults[i];
            }
        }

        /// <summary>
        /// Applies Option.map to an optional index: None stays None, and Some 2 becomes Some of
        /// mapping applied to 2. With ResultAtIndex as mapping, that is the third result.
        /// </summary>
        internal sealed class MapOptionalResult : FSharpFunc<FSharpOption<int>, FSharpOption<SearchResult>>
        {
            public FSharpFunc<int, SearchResult> mapping;

            internal MapOptionalResult(FSharpFunc<int, SearchResult> mapping)
            {
                this.mapping = mapping;
            }

            public override FSharpOption<SearchResult> Invoke(FSharpOption<int> option)
            {
                return OptionModule.Map(mapping, option);
            }
        }

        /// <summary>
        /// Builds a new SearchResultItemVM for a result and pairs it with its index, giving the
        /// (index, item) shape that UpdateSelection compares against.
        /// </summary>
        internal sealed class PairWithIndex : OptimizedClosures.FSharpFunc<int, SearchResult, Tuple<int, SearchResultItemVM>>
        {
            public DisplayedFrom displayedFrom;

            internal PairWithIndex(DisplayedFrom displayedFrom)
            {
                this.displayedFrom = displayedFrom;
            }

            public override Tuple<int, SearchResultItemVM> Invoke(int i, SearchResult sr)
            {
                return new Tuple<int, SearchResultItemVM>(i, new SearchResultItemVM(sr, displayedFrom));
            }
        }

        internal sealed partial class SelectResultHandler : FSharpFunc<FSharpOption<int>, Unit>
        {
            public SearchResultsPageVM page;

            /// <summary>
            /// Adapts SelectResultAt to an FSharpFunc, so an optional selected index can drive row
            /// selection on page.
            /// </summary>
            public override Unit Invoke(FSharpOption<int> i)
            {
                SelectResultAt(page, i);
                return null;
            }
        }

        internal sealed class UpdateSelection : FSharpFunc<Tuple<int, SearchResultItemVM>, Unit>
        {
            public FSharpOption<int> i;

            internal UpdateSelection(FSharpOption<int> i)
            {
                this.i = i;
            }

            public override Unit Invoke(Tuple<int, SearchResultItemVM> tuple2)
            {
                var index = tuple2.Item1;
                var item = tuple2.Item2;
                // Uses structural equality of options. With i = Some 2, only the row at index 2
                // gets true. With i = None, which is null, object.Equals(null, Some index) is
                // false for every row, so all rows are deselected.
                item.selected.Value = Equals(i, FSharpOption<int>.Some(index));
                return null;
            }
        }

        internal sealed partial class SetPreviewContent : FSharpFunc<ContentResult<PreviewableContent>, FSharpAsync<Unit>>
        {
            public SearchPreviewVM preview;
            internal SetPreviewContent(SearchPreviewVM preview_) { this.preview = preview_; }

            /// <summary>
            /// Once the load has finished, stores the content as Some in the preview's source,
            /// replacing whatever was shown before.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(ContentResult<PreviewableContent> content)
            {
                preview.contentResultSource.Value = FSharpOption<ContentResult<PreviewableContent>>.Some(content);
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Binds the server load to SetPreviewContent. If the load throws or is cancelled, the
        /// preview source is left unchanged.
        /// </summary>
        internal sealed class BindPreviewAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<ContentResult<PreviewableContent>> computation;
            public FSharpFunc<ContentResult<PreviewableContent>, FSharpAsync<Unit>> binder;

            internal BindPreviewAsync(FSharpAsync<ContentResult<PreviewableContent>> computation, FSharpFunc<ContentResult<PreviewableContent>, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, computation, binder);
            }
        }

        internal sealed partial class LoadPreviewAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public SearchPreviewVM preview;
            public SearchResult sr;
            public ServerComm.ServerComm sc;

            /// <summary>
            /// Converts the result to its content code, asks the server for previewable content
            /// together with authorization, and writes the answer into the preview when it arrives.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                var content = sr.ToContentByCode();
                var load = sc.tryGetPreviewableContentAndAuth(content);
                return AsyncPrimitives.MakeAsync(new BindPreviewAsync(load, new SetPreviewContent(preview)));
            }
        }
    }
}
