using System;
using System.Linq;
using ContentRealmTypes;
using EduTypes;

namespace LocalDbTypesQueries
{
    public static class Access
    {
        /// <summary>
        /// True when the content lies in a syllabus folder of one of the courses (or below it):
        /// a folder by being one of those folders, anything else by being listed in one, questions
        /// and random question lists also by being an item of a listed test.
        /// </summary>
        public static bool ExistsInCourses(EduTypes.ContentByCode cbc, CourseRecord[] courses)
        {
            using (var realm = ContentConfig.GetAppReadOnlyRealm())
            {
                var folders = ContentSearch.rootFolders(realm, SearchRestriction.NewInCourses(courses));
                if (cbc is EduTypes.ContentByCode.F f)
                    return folders.SelectMany(folder => folder.AllFolders(realm)).Any(folder => folder.Guid == f.folderGuid);
                return folders
                    .SelectMany(folder => folder.AllContents(realm, true))
                    .Any(c => c.ToContentByCode().Equals(cbc));
            }
        }
    }
}
