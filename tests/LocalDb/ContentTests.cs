/*
 * Queries the shipped content realm directly, with no general realm fixture: the intro document
 * and test, search by kind limited to given courses, and access checks by code or folder guid.
 * Each search is restricted to a course built on the sample library's guid, so a course with a
 * fresh guid finds nothing.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.FSharp.Collections;
using Xunit;
using EduTypes;
using Questions;
using LocalDbTypesQueries;
using CBC = EduTypes.ContentByCode;

namespace Tests.LocalDb
{
    /// <summary>The shipped content data, read through the content realm.</summary>
    public class ContentTests
    {
        static readonly Guid library = AnswerStore.LibraryInfo.LibraryGuid;
        /// <summary>
        /// A new record is built on each read from the library's guid.
        /// </summary>
        static CourseRecord LibraryCourse => CourseRecord.SingleSyllabus("Sample Content", "", library);
        static readonly SearchRestriction inLibrary = SearchRestriction.NewInCourses(new[] { LibraryCourse });

        [Fact]
        public void TheIntroDocumentAndTestAreTheShippedOnes()
        {
            Assert.Equal("Getting started", ContentLookup.GetIntroDoc().Value.Title);
            Assert.Equal("Quick test", ContentLookup.GetIntroTest().Value.Title);
        }

        [Fact]
        public void SearchFindsEachKindInTheCoursesGiven()
        {
            // Content added to the data may be found beside the shipped items.
            Assert.Contains(5, ContentSearch.QuestionSearch(new[] { "MATRIX" }, inLibrary).Select(q => q.Code));
            // Questions inside the test are found once; every term must match.
            Assert.Single(ContentSearch.QuestionSearch(new[] { "differentiate", "x^2" }, inLibrary).Select(q => q.Code), 1);
            Assert.Empty(ContentSearch.QuestionSearch(new[] { "differentiate", "matrix" }, inLibrary));
            // Random lists and folders are searched by their own functions under the same
            // restriction.
            Assert.Contains(1, ContentSearch.RQLSearch(new[] { "sum" }, inLibrary).Select(r => r.Code));
            Assert.Contains(library, ContentSearch.FolderSearchLite(new[] { "sample" }, inLibrary).Select(f => f.Guid));
            var elsewhere = SearchRestriction.NewInCourses(new[] { CourseRecord.SingleSyllabus("Other", "", Guid.NewGuid()) });
            Assert.Empty(ContentSearch.QuestionSearch(new[] { "matrix" }, elsewhere));
        }

        [Fact]
        public void AccessIsRefusedOutsideTheCoursesOwned()
        {
            var owned = new[] { LibraryCourse };
            // A question or folder counts as owned only if it lies in one of the given courses;
            // code 99 and a fresh folder guid lie in none.
            Assert.True(Access.ExistsInCourses(CBC.NewQ(5), owned));
            Assert.True(Access.ExistsInCourses(CBC.NewF(library), owned));
            Assert.False(Access.ExistsInCourses(CBC.NewQ(99), owned));
            Assert.False(Access.ExistsInCourses(CBC.NewF(Guid.NewGuid()), owned));
        }
    }
}
