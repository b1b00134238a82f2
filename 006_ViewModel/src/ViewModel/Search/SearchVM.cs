/*
 * Holds the course and syllabus selections, the search text and the search options, and builds the
 * views that show results. The search text, the search options and the selected course and
 * syllabus ids are static. They are therefore shared by every SearchVM and outlive a disposed
 * instance. The course lists, indices and results belong to each instance. Searches run as F#
 * async computations, and the result views read signals mapped from searchResults.
 */
using EduTypes;
using FSUtils;
using GraphRendering;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using System.Collections.Immutable;
using Gjallarhorn;
using System;
using ViewModel.SearchResultItem;

namespace ViewModel.Search {
    [Serializable]
    public partial class SearchVM:IDisposable {
        internal SearchVMSettings settings;
        internal SearchFor maxSearchFor;
        internal SimpleCD disposables;

        internal static FSharpOption<Guid> selectedSyllabusGuidOpt;
        internal static FSharpOption<Guid> selectedCourseGuidOpt;
        internal static IMutatable<string> searchString;
        internal static FSharpOption<SearchFor> staticInitSearchForOpt;
        internal static FSharpOption<SearchFor> staticMaxSearchForOpt;
        internal static IMutatable<SearchFor> searchFor;
        internal ISignal<ImmutableArray<CourseRecord>> allCourses;
        internal IMutatable<int> selectedSyllabusIndex;
        internal IMutatable<FSharpOption<int>> selectedCourseIndexOpt;
        internal ISignal<FSharpOption<ImmutableArray<SyllabusRecord>>> syllabiOpt;
        internal IMutatable<SearchResultStatus> searchResults;
        internal ISignal<FSharpOption<string>> searchResultText;

        public ISignal<ImmutableArray<CourseRecord>> MyCourses => allCourses;

        public IMutatable<FSharpOption<int>> SelectedCourseIndexOpt => selectedCourseIndexOpt;

        public ISignal<FSharpOption<ImmutableArray<SyllabusRecord>>> SyllabiInCurrentCourse => syllabiOpt;

        public IMutatable<int> SelectedSyllabusIndex => selectedSyllabusIndex;

        public string SearchString {
            get => searchString.Value;
            set => searchString.Value=value;
        }

        /// <summary>
        /// Only stores both ids as Some; nothing in this method changes the index signals.
        /// </summary>
        public static void UpdateCourseAndSyllabusGuids(Guid courseGuid, Guid syllabusGuid) {
            selectedCourseGuidOpt=FSharpOption<Guid>.Some(courseGuid);
            selectedSyllabusGuidOpt=FSharpOption<Guid>.Some(syllabusGuid);
        }

        public IMutatable<SearchFor> SearchFor => searchFor;

        /// <summary>
        /// Each call creates a new results view over the same searchResults signal, exposing only
        /// its Results array.
        /// </summary>
        public SearchResultsVM SearchResultsVM(DisplayedFrom displayedFrom) => 
            new SearchResultsVM(
                SignalModule.map(FSharpFunc<SearchResultStatus, ImmutableArray<SearchResult>>.FromConverter(x => x.Results), searchResults),
                searchResultText,
                displayedFrom
                );

        /// <summary>
        /// Releases everything collected in disposables; the static fields keep their values.
        /// </summary>
        void IDisposable.Dispose() {
            disposables.Dispose();
        }

        /// <summary>
        /// Delay defers the search: SearchFoldersAsync is constructed now but invoked only when the
        /// returned async is run.
        /// </summary>
        internal FSharpAsync<ImmutableArray<SearchResult>> find(SearchFor sf, string[] searchStrings, SearchRestriction sr) =>
            ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<ImmutableArray<SearchResult>>(
                new SearchFilterData.SearchFoldersAsync(this, sf, searchStrings, sr));

        /// <summary>
        /// True only when all five compared members equal those of maxSearchFor.
        /// </summary>
        internal bool isMax(SearchFor sf) => 
            sf.D==maxSearchFor.D &&
            sf.GP==maxSearchFor.GP &&
            sf.T==maxSearchFor.T &&
            sf.Q==maxSearchFor.Q &&
            sf.RQL==maxSearchFor.RQL;
    }
    [Serializable]
    public partial class SearchResultsPageVM {
        internal IMutatable<FSharpOption<int>> selectedIndex;
        internal ISignal<FSharpOption<SearchResult>> selectedSearchResult;
        internal ImmutableArray<System.Tuple<int,SearchResultItemVM>> searchResultVMs;
        
        public IMutatable<FSharpOption<int>> SelectedIndex => selectedIndex;

        public ImmutableArray<System.Tuple<int,SearchResultItemVM>> IndexedSearchResultVMs => searchResultVMs;
    }

    [Serializable]
    public class SearchPreviewVM {
        /// <summary>
        /// Internal, so only this assembly sets the preview; the public side is a read-only signal.
        /// </summary>
        internal IMutatable<FSharpOption<ContentResult<PreviewableContent>>> contentResultSource;

        public ISignal<FSharpOption<ContentResult<PreviewableContent>>> ContentResult => contentResultSource.AsSignal;
    }
}
