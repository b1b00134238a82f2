/*
 * Tests two pieces of home page state kept in the local database. The first class gives an account
 * access to a course through an access code, then chooses a course and syllabus and checks that
 * the choice is saved, read back by new view models and the search page, and dropped once access
 * ends. The second checks that opening pages keeps the Recently Viewed list newest first without
 * duplicates.
 */
using System;
using System.Linq;
using Microsoft.FSharp.Collections;
using Xunit;
using EduTypes;
using FSUtils;
using Model.UsersAndInstitutions;
using ReplacementBackend;
using global::ViewModel.HomeVM;
using Tests.LocalDb;
using Tests.Server;
using static Model.Subscriptions;
using static Tests.Server.Servers;

namespace Tests.Jobs
{
    /// <summary>The home page's choice of course and syllabus, as the courses accessible change.</summary>
    [Collection("General realm")]
    public class ContentHomeTests
    {
        public ContentHomeTests(GeneralRealm realm) { }

        /// <summary>
        /// Lists the current course first and then the other courses, each as its name followed by
        /// the selected syllabus number, joined by " | ". Example: "Revision 1 | Sample Content 0".
        /// </summary>
        static string Shown(CourseSelectionVM home)
        {
            var v = home.CoursesAndInitialSelectedSyllabusNumbers.Value;
            return string.Join(" | ", new[] { v.Item1 }.Concat(v.Item2).Select(c => c.Item1.Name + " " + c.Item2));
        }

        [Fact]
        public void TheCourseAndSyllabusChosenAreSavedAndReadBackWhileTheCourseIsAccessible()
        {
            // The Higher syllabus uses the sample content's library folder, so it resolves to
            // content, while Foundation gets a fresh guid that no folder matches.
            var library = AnswerStore.LibraryInfo.LibraryGuid;
            var revision = new CourseRecord(ListModule.OfArray(new[] { new SyllabusRecord("Foundation", Guid.NewGuid()), new SyllabusRecord("Higher", library) }),
                "Revision", Guid.NewGuid(), "");
            var state = new ServerState();
            // The code grants a bundle holding only the Revision course; activating it later gives
            // the account that course.
            var code = state.IssueAccessCode(new AppAccessGrant(new AppAccessBundle(Guid.NewGuid(), "Revision", "", ListModule.OfArray(new[] { revision })), Instant.Now, null), "payer");
            using (Start(state))
            using (var cy = new Device("cy@home.test", "Cy", "Home"))
            {
                Assert.True(Run(cy.Comm.Login(AuthenticationProvider.Local)).IsOk);
                using var home = new CourseSelectionVM();
                // Before the code is activated, only the sample content is offered, on syllabus 0.
                Assert.Equal("Sample Content 0", Shown(home));
                var sample = home.CoursesAndInitialSelectedSyllabusNumbers.Value.Item1.Item1;

                // A course reached with an access code is offered beside the current one.
                Assert.True(Run(cy.Comm.ActivateSubscription(code)).IsOk);
                // The course is offered only after the subscriptions are fetched again, once the
                // code has been activated.
                Assert.True(Run(cy.Comm.UpdateSubscriptions()).IsOk);
                Assert.Equal("Sample Content 0 | Revision 0", Shown(home));

                home.SelectCourse(revision);
                home.ChangePrimarySyllabus(1);
                // Selecting Revision and then syllabus 1 (Higher) moves that course to the front.
                Assert.Equal("Revision 1 | Sample Content 0", Shown(home));
                // A new view model reads the same choice back from storage.
                using (var again = new CourseSelectionVM())
                    Assert.Equal("Revision 1 | Sample Content 0", Shown(again));
                // Higher's folder is the library, so the main folder resolves to it.
                Assert.Equal(library, HomeVM.mainFolder().Guid);
                using (var search = new global::ViewModel.Search.SearchVM(null, cy.Comm))
                {
                    // The search page opens on the same course and syllabus.
                    Assert.Equal("Revision", search.MyCourses.Value[search.SelectedCourseIndexOpt.Value.Value].Name);
                    Assert.Equal(1, search.SelectedSyllabusIndex.Value);
                }

                // A syllabus whose folder is not in the content sends the home page to the sample content.
                home.ChangePrimarySyllabus(0);
                // Foundation's folder is unknown, so both the main folder and the saved course and
                // syllabus ids fall back to the library.
                Assert.Equal(library, HomeVM.mainFolder().Guid);
                Assert.Equal(Tuple.Create(library, library), global::LocalDb.Dictionary.getCourseSelectionStatus().CurrentCourseAndSyllabusId);

                // Once the access is gone (signed out), the course chosen before is no longer offered.
                home.SelectCourse(revision);
                // Signing out ends the access, so the stored choice of Revision is no longer
                // offered.
                Run(cy.Comm.Logout());
                Assert.Equal("Sample Content 0", Shown(home));
                // Puts the saved selection back on the sample course; the general realm is shared
                // by all tests in the collection.
                home.SelectCourse(sample);
            }
        }
    }
}

namespace Tests.Jobs
{
    /// <summary>The home page's Recently Viewed list, as pages are opened.</summary>
    [Collection("General realm")]
    public class ContentRecentItemsTests
    {
        public ContentRecentItemsTests(GeneralRealm realm) { }

        [Fact]
        public void AnOpenedItemComesFirstInTheRecentItemsAndStandsThereOnce()
        {
            // Starts from an empty list, so items left by earlier tests in the shared realm do not
            // count.
            global::LocalDb.Dictionary.saveRecentItems(FSharpList<SearchResult>.Empty);
            var doc = SearchResult.NewDocument(LocalDbTypesQueries.ContentLookup.GetIntroDoc().Value);
            var test = SearchResult.NewTest(LocalDbTypesQueries.ContentLookup.GetIntroTest().Value);
            global::ViewModel.Navigation.itemViewed(doc);
            global::ViewModel.Navigation.itemViewed(test);
            // Viewing doc again moves it to the front instead of adding it twice, giving [doc,
            // test].
            global::ViewModel.Navigation.itemViewed(doc);
            Assert.Equal(new[] { doc, test }, global::LocalDb.Dictionary.loadRecentItems());
        }
    }
}
