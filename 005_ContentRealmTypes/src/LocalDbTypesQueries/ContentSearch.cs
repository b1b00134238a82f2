using System;
using System.Collections.Generic;
using System.Linq;
using Realms;
using ContentRealmTypes;
using EduTypes;
using Questions;

namespace LocalDbTypesQueries
{
    /// <summary>
    /// Search of the content realm within the folders that a SearchRestriction names: a single
    /// syllabus folder, or every syllabus folder of the given courses. An item matches when every
    /// search string is found in its text or tags (its Contains); each item is listed once, in the
    /// order of a depth-first walk of the folders.
    /// </summary>
    public static class ContentSearch
    {
        internal static List<R_Folder> rootFolders(Realm realm, SearchRestriction sr)
        {
            IEnumerable<Guid> folderGuids;
            if (sr is SearchRestriction.SingleSyllabus single)
                folderGuids = new[] { single.Item.FolderGuid };
            else
                folderGuids = ((SearchRestriction.InCourses)sr).Item
                    .SelectMany(course => course.SyllabusRecords.Select(syllabus => syllabus.FolderGuid));
            return folderGuids.Distinct()
                .Select(guid => realm.Find<R_Folder>(guid))
                .Where(folder => folder != null)
                .ToList();
        }

        /// <summary>
        /// Questions and random question lists are also found inside the tests of the folders.
        /// </summary>
        static List<R_Content> contents(Realm realm, SearchRestriction sr, bool includeTestItems) =>
            rootFolders(realm, sr).SelectMany(folder => folder.AllContents(realm, includeTestItems)).ToList();

        public static IEnumerable<QuestionRecord> QuestionSearch(string[] searchStrings, SearchRestriction sr)
        {
            using (var realm = ContentConfig.GetAppReadOnlyRealm())
                return contents(realm, sr, true)
                    .Select(c => c.Question).Where(q => q != null)
                    .GroupBy(q => q.Code).Select(g => g.First())
                    .Where(q => q.Contains(searchStrings))
                    .Select(q => q.ToQuestionRecord())
                    .ToList();
        }

        public static IEnumerable<RQLRecord> RQLSearch(string[] searchStrings, SearchRestriction sr)
        {
            using (var realm = ContentConfig.GetAppReadOnlyRealm())
                return contents(realm, sr, true)
                    .Select(c => c.RQL).Where(rql => rql != null)
                    .GroupBy(rql => rql.Code).Select(g => g.First())
                    .Where(rql => rql.Contains(searchStrings))
                    .Select(rql => rql.ToRQLRecord())
                    .ToList();
        }

        public static IEnumerable<TestSearchRecord> TestSearch(string[] searchStrings, SearchRestriction sr)
        {
            using (var realm = ContentConfig.GetAppReadOnlyRealm())
                return contents(realm, sr, false)
                    .Select(c => c.Test).Where(t => t != null)
                    .GroupBy(t => t.Guid).Select(g => g.First())
                    .Where(t => t.Contains(searchStrings))
                    .Select(t => t.ToTestSearchRecord())
                    .ToList();
        }

        /// <summary>
        /// Only panels marked ShowInSearch are listed.
        /// </summary>
        public static IEnumerable<GPanelRecord> GPanelSearch(string[] searchStrings, SearchRestriction sr)
        {
            using (var realm = ContentConfig.GetAppReadOnlyRealm())
                return contents(realm, sr, false)
                    .Select(c => c.GPanel).Where(gp => gp != null && gp.ShowInSearch)
                    .GroupBy(gp => gp.Code).Select(g => g.First())
                    .Where(gp => gp.Contains(searchStrings))
                    .Select(gp => gp.ToGPanelRecord())
                    .ToList();
        }

        public static IEnumerable<DocumentRecord> DocumentSearch(string[] searchStrings, SearchRestriction sr)
        {
            using (var realm = ContentConfig.GetAppReadOnlyRealm())
                return contents(realm, sr, false)
                    .Select(c => c.Document).Where(d => d != null)
                    .GroupBy(d => d.Code).Select(g => g.First())
                    .Where(d => d.Contains(searchStrings))
                    .Select(d => d.ToDocumentRecord())
                    .ToList();
        }

        /// <summary>
        /// Folders (the restriction's own folders and all below them) whose name or description
        /// holds every search string, as plain folder records.
        /// </summary>
        public static IEnumerable<FolderRecord> FolderSearchLite(string[] searchStrings, SearchRestriction sr)
        {
            using (var realm = ContentConfig.GetAppReadOnlyRealm())
                return rootFolders(realm, sr)
                    .SelectMany(folder => folder.AllFolders(realm))
                    .GroupBy(f => f.Guid).Select(g => g.First())
                    .Where(f => searchStrings.All(s => f.Search(s)))
                    .Select(f => f.ToFolderRecord())
                    .ToList();
        }
    }
}
