/*
 * Writes user data and the course selection status through the general realm's dictionary and
 * reads them back. It then checks that saving None clears the user entry and that deleting the
 * selection key falls back to the sample library.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Xunit;
using Model;
using Model.UsersAndInstitutions;
using Dictionary = LocalDb.Dictionary;

namespace Tests.LocalDb
{
    [Collection("General realm")]
    public class DictionaryTests
    {
        public DictionaryTests(GeneralRealm realm) { }

        static readonly Guid library = AnswerStore.LibraryInfo.LibraryGuid;

        [Fact]
        public void UserDataAndCourseSelectionAreReadBack()
        {
            var course = Guid.NewGuid();
            var syllabus = Guid.NewGuid();
            // The constructor's order is last name, id, first name, email, as the read-back assert
            // shows.
            Dictionary.saveUserData(FSharpOption<User>.Some(new User("Lovelace", 7, "Ada", "ada@example.org")));
            Dictionary.saveCourseSelectionStatus(new CourseSelectionStatus(Tuple.Create(course, syllabus),
                ListModule.OfArray(new[] { Tuple.Create(library, library) })));

            var user = Dictionary.getUserData().Value;
            Assert.Equal((7, "Ada", "Lovelace", "ada@example.org"), (user.id, user.firstName, user.lastName, user.email));
            var css = Dictionary.getCourseSelectionStatus();
            Assert.Equal(Tuple.Create(course, syllabus), css.CurrentCourseAndSyllabusId);
            Assert.Equal(new[] { Tuple.Create(library, library) }, css.OtherCoursesAndSyllabi);
        }

        [Fact]
        public void NoneClearsAKeyAndAnEmptySelectionStartsInTheSampleContent()
        {
            Dictionary.saveUserData(FSharpOption<User>.Some(new User("Noether", 8, "Emmy", "emmy@example.org")));
            // Saving None after a value removes the entry, so the read returns null.
            Dictionary.saveUserData(FSharpOption<User>.None);
            Assert.Null(Dictionary.getUserData());

            LocalDbTypesQueries.DictionaryLoadSave.DeleteFromDictionarySafe(DictionaryKey.CourseSelectionStatus);
            // With the key gone, both course and syllabus default to the library's guid.
            Assert.Equal(Tuple.Create(library, library), Dictionary.getCourseSelectionStatus().CurrentCourseAndSyllabusId);
        }
    }
}
