using System;
using System.Collections.Immutable;
using System.Linq;
using EduTypes;
using FSUtils;
using Gjallarhorn;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using GraphRendering;
using ViewModel.SearchResultItem;

namespace ViewModel.Search {
    public partial class SearchVM {
        /// <summary>
        /// The content search: the kinds of content searched (initSearchForOpt, when given, is the
        /// widest a screen allows, else all the kinds the filter offers; a screen opened with
        /// other kinds than last time starts from its widest), the course and syllabus the search
        /// is limited to, and the words. Whenever any of them changes, a new search replaces the
        /// running one.
        /// </summary>
        public SearchVM(FSharpOption<SearchFor> initSearchForOpt, ServerComm.ServerComm sc) {
            settings = SearchVMSettings.Normal;
            disposables = new SimpleCD();
            maxSearchFor = initSearchForOpt != null ? initSearchForOpt.Value : SearchToggleVM.toSearchFor(SearchToggleVM.SearchFilter.All);
            RuntimeHelpersRunSearchFilterData();
            if (!Equals(staticInitSearchForOpt, initSearchForOpt)) {
                staticInitSearchForOpt = initSearchForOpt;
                staticMaxSearchForOpt = initSearchForOpt;
                searchFor.Value = maxSearchFor;
            }

            allCourses = SignalModule.map(SearchFilterData.CourseArrayConverter.Instance, ServerComm.ServerCommData.CoursesAccessible);
            var courses = allCourses.Value;
            int courseIndex = selectedCourseGuidOpt == null ? -1 : courses.IndexOf(courses.FirstOrDefault(c => new SearchFilterData.CourseMatchesGuid(selectedCourseGuidOpt.Value).Invoke(c)));
            FSharpOption<int> syllabusIndex = courseIndex < 0 || selectedSyllabusGuidOpt == null
                ? null
                : new SearchFilterData.FindSyllabusIndex(selectedSyllabusGuidOpt.Value).Invoke(courses[courseIndex]);
            selectedCourseIndexOpt = Mutable.create(courseIndex < 0 ? null : FSharpOption<int>.Some(courseIndex));
            selectedSyllabusIndex = Mutable.create(syllabusIndex == null ? 0 : syllabusIndex.Value);
            syllabiOpt = SignalModule.map2(SearchFilterData.SelectCourseSyllabi.Instance, allCourses, selectedCourseIndexOpt);

            searchResults = Mutable.create(SearchResultStatus.Unfiltered);
            searchResultText = SignalModule.map(new SearchFilterData.StatusTextSelector { searchVM = this }, searchResults);

            var words = SignalModule.map(SearchFilterData.SplitSearchTerms.Instance, searchString);
            var syllabus = SignalModule.map2(SearchFilterData.SelectSyllabus.Instance, syllabiOpt, selectedSyllabusIndex);
            var restriction = SignalModule.map2(SearchFilterData.BuildSearchRestriction.Instance, syllabus, allCourses);
            var forAndWords = SignalModule.map2(FuncConvert.FromFunc<SearchFor, string[], Tuple<SearchFor, string[]>>(Tuple.Create), searchFor, words);
            var args = SignalModule.map2(FuncConvert.FromFunc<Tuple<SearchFor, string[]>, SearchRestriction, Tuple<SearchFor, string[], SearchRestriction>>(
                (fw, r) => SearchFilterData.SearchArgsTuple.Instance.Invoke(fw.Item1, fw.Item2, r)), forAndWords, restriction);
            var running = disposables.Track(new SerialDisposable());
            disposables.Add(Signal2.bind(new SearchFilterData.RunSearchHandler { searchVM = this, searchWords = words, searchRestriction = restriction, sd = running }, args));
        }

        /// <summary>The shared search state (string, kinds, selection) is set up once, on first use.</summary>
        static void RuntimeHelpersRunSearchFilterData() =>
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(SearchFilterData).TypeHandle);
    }

    public partial class SearchResultsPageVM {
        /// <summary>
        /// One page of results as cards; selecting an index marks that card alone as selected.
        /// </summary>
        public SearchResultsPageVM(ImmutableArray<SearchResult> searchResults, DisplayedFrom displayedFrom) {
            searchResultVMs = ImmArray.mapi(new SearchFilterData.PairWithIndex(displayedFrom), searchResults);
            selectedIndex = Mutable.create<FSharpOption<int>>(null);
            selectedSearchResult = SignalModule.map(new SearchFilterData.MapOptionalResult(new SearchFilterData.ResultAtIndex(searchResults)), selectedIndex);
            Signal2.bind(new SearchFilterData.SelectResultHandler { page = this }, selectedIndex);
        }
    }
}

namespace ViewModel {
    public static partial class FolderVM {
        public partial class FolderState {
            /// <summary>
            /// The contents of one folder (reached through path), loaded from the local content by getSearchResults.
            /// </summary>
            public FolderState(Guid currentFGuid, FSharpList<Guid> path) {
                this.currentFGuid = currentFGuid;
                this.path = path;
                searchResults = Mutable.create(ImmutableArray<SearchResult>.Empty);
                searchResultText = Mutable.create<FSharpOption<string>>(null);
            }
        }
    }
}
