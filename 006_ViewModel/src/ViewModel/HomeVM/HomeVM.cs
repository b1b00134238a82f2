/*
 * Resolves the folder of the currently selected syllabus from the stored course selection status.
 * When no folder matches, it deletes that stored status and returns the demo folder instead.
 */
using System.Runtime.CompilerServices;
using EduTypes;
using Gjallarhorn;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using LocalDb;
using LocalDbTypesQueries;
using Model;

namespace ViewModel.HomeVM
{
    public static class HomeVM
    {
        public static FolderRecord mainFolder()
        {
            var tupledArg = Dictionary.getCourseSelectionStatus().CurrentCourseAndSyllabusId;
            var syllabusGuid = tupledArg.Item2;
            FSharpValueOption<FolderRecord>  matchValue = ContentLookup.FindFolderRecord(syllabusGuid);
            // Tag 0 is ValueNone, meaning the stored syllabus Guid has no folder.
            if (matchValue.Tag == 0)
            {
                // Deleting the stale selection stops later calls from resolving the same missing
                // Guid again.
                DictionaryLoadSave.DeleteFromDictionarySafe(DictionaryKey.CourseSelectionStatus);
                var matchValue_1 = ContentLookup.FindFolderRecord(Dictionary.demoGuid);
                // Assumes the demo folder always resolves, because Value on ValueNone throws.
                return matchValue_1.Value;
            }
            else
            {
                var matchValue_2 = matchValue.Value;
                return matchValue_2;
            }
        }
    }
}
