/*
 * Maps a five-way search filter to a display label, a symbol string and a SearchFor flag set, and
 * maps a SearchFor back to a filter. The label arrays are built once by static initialisers and
 * list the filters in enum order, so an index into SearchFilterNames or searchFilterStrings lines
 * up with the same position in SearchFilterOrder. Every switch throws MatchFailureException for a
 * value outside the five declared members.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.FSharp.Core;

using EduTypes;

namespace ViewModel.Search
{
    public static class SearchToggleVM
    {
        [Serializable]
        public enum SearchFilter
        {
            All,
            Documents,
            Graphs,
            Tests,
            Folders
        }

        /// <summary>
        /// Static initialisers run in textual order, so this must stay above SearchFilterOrder and
        /// SearchFilterNames, which read it; if it were moved below them, they would see null.
        /// </summary>
        internal static SearchFilter[] allSearchFilters { get; } = new SearchFilter[] { SearchFilter.All, SearchFilter.Documents, SearchFilter.Graphs, SearchFilter.Tests, SearchFilter.Folders };
        
        /// <summary>
        /// Written out separately from FilterLabel, so its strings and order have to be kept in
        /// step with the enum by hand; every label except the first starts with a space.
        /// </summary>
        public static string[] searchFilterStrings { get; } = (new List<string> { "All content", " Lessons", " Graphs", " Question sets", " Folders" }).ToArray();
        internal static string FilterLabel(SearchFilter _arg1)
        {
            switch (_arg1)
            {
                case SearchFilter.All:
                    return "All content";
                case SearchFilter.Documents:
                    return " Lessons";
                case SearchFilter.Graphs:
                    return " Graphs";
                case SearchFilter.Tests:
                    return " Question sets";
                case SearchFilter.Folders:
                    return " Folders";
                default:
                    throw new MatchFailureException("D:\\a\\1\\s\\ViewModels\\SearchVM.fs", 266, 39);
            }
        }

        internal static SearchFilter[] SearchFilterOrder { get; } = allSearchFilters;

        /// <summary>
        /// Built by running FilterLabel over SearchFilterOrder, so it always agrees with that
        /// switch; for example, index 3 is Tests with " Question sets".
        /// </summary>
        internal static string[] SearchFilterNames { get; } = (from sf in SearchFilterOrder select FilterLabel(sf))
           .ToArray();

        public static string searchFilterSymbol(SearchFilter sf)
        {
            // All joins the Documents, Graphs and Tests symbols with spaces; the Folders symbol is
            // not part of it.
            if (sf == SearchFilter.All)
            {
                return string.Format("{0} {1} {2}", "\uE858", "\uF201", "\uE805");
            }
            else if (sf == SearchFilter.Documents)
                return "\uE858";
            else if (sf == SearchFilter.Graphs)
                return "\uF201";
            else if (sf == SearchFilter.Tests)
                return "\uE805";
            else if (sf == SearchFilter.Folders)
            {
                return "\uF115";
            }
            else
                throw new MatchFailureException("D:\\a\\1\\s\\ViewModels\\SearchVM.fs", 273, 14);
        }

        public static SearchFor toSearchFor(SearchFilter _arg1)
        {
            switch (_arg1)
            {
                case SearchFilter.All:
                    // All sets four of the six flags; the first two are false in every case.
                    return new SearchFor(false, false, true, true, true, true);
                case SearchFilter.Documents:
                    return new SearchFor(false, false, true, false, false, false);
                case SearchFilter.Graphs:
                    return new SearchFor(false, false, false, true, false, false);
                case SearchFilter.Tests:
                    return new SearchFor(false, false, false, false, true, false);
                case SearchFilter.Folders:
                    return new SearchFor(false, false, false, false, false, true);
                default:
                    throw new MatchFailureException("D:\\a\\1\\s\\ViewModels\\SearchVM.fs", 279, 22);
            }
        }

        public static SearchFilter fromSearchFor(SearchFor sf)
        {
            // Only D, GP, T and Folder are read. If two or more are set, the result is All;
            // exactly one gives that single filter; none falls back to All. For example, D and T
            // together give All, and GP alone gives Graphs.
            if (sf.D == true)
            {
                if (sf.GP == true)
                    return SearchFilter.All;
                if ((sf.T == true) || (sf.Folder == true))
                    return SearchFilter.All;
                return SearchFilter.Documents;
            }
            if (sf.GP == true)
            {
                if ((sf.T == true) || (sf.Folder == true))
                    return SearchFilter.All;
                return SearchFilter.Graphs;
            }
            if(sf.T == true)
            {
                if(sf.Folder == true)
                    return SearchFilter.All;
                return SearchFilter.Tests;
            }
            if (sf.Folder == true)
                return SearchFilter.Folders;
            return SearchFilter.All;
        }
    }
}
