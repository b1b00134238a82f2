using System;
using System.Linq;
using Xamarin.Forms;
using Microsoft.FSharp.Collections;
using Xunit;
using FSUtils;
using Model.Activity;
using R = Model.Navigation.NavPageRecord;

namespace Tests.Views
{
    /// <summary>Every page of the app, gone to through its record as the menu and links do.</summary>
    [Collection("Views")]
    public class PageTests
    {
        readonly School school;

        public PageTests(School school) { this.school = school; }

        R Record(string page)
        {
            switch (page)
            {
                case "Account": return R.Account;
                case "Search": return R.NewSearch(null);
                case "Folder": return R.NewFolder(AnswerStore.LibraryInfo.LibraryGuid, FSharpList<Guid>.Empty);
                case "Test": return R.NewTest(School.QuickTest);
                case "AssignedTest": return R.NewAssignedTest(school.AssignmentId);
                case "GraphPanel": return R.NewGraphPanel(1);
                case "Document": return R.NewDocument(1);
                case "RQL": return R.NewRQL(1);
                case "TestCreator": return R.NewTestCreator(null);
                case "Classes": return R.Classes;
                case "Assignments": return R.Assignments;
                case "Results": return R.NewResults(school.AssignmentId);
                case "AdminPage": return R.AdminPage;
                case "Members": return R.Members;
                case "Member": return R.NewMember(school.BobId);
                case "MemberActivityReport":
                    return R.NewMemberActivityReport(school.BobId, new TimedActivityReport(ActivityReport.NewQuestionSetActive(School.QuickTest),
                        Instant.Now, "Quick test", new Questions.Score(1.0, 2.0), new Questions.Progress(0.5)));
                case "NotFound": return R.NewQ(99);
                case "PermissionDenied": return R.NewPermissionDenied("You need to be an admin to view this page", R.AdminPage);
                default: return R.NewQ(int.Parse(page.Substring(1)));
            }
        }

        /// <summary>
        /// The record is routed to its page (content from the shipped data, school pages from the
        /// server, as Ada, an admin), the page's view is built from its view model and shows what
        /// the model holds, and the work the view starts goes through without error.
        /// </summary>
        [Theory]
        [InlineData("Account", "Hill School"), InlineData("Search", null)]
        [InlineData("Folder", "Sums"), InlineData("Test", "Quick test"), InlineData("AssignedTest", "Quick test")]
        [InlineData("Q3", "Times table"), InlineData("RQL", "Sums")]
        [InlineData("GraphPanel", "The graph of y = x^2"), InlineData("Document", "Getting started"), InlineData("TestCreator", "[Question Bank]")]
        [InlineData("Classes", "9Z"), InlineData("Assignments", "9Z"), InlineData("Results", "Quick test, 9Z"), InlineData("AdminPage", "Hill School")]
        [InlineData("Members", "bob@hill.test"), InlineData("Member", "Recent usage: Bob Hill"), InlineData("MemberActivityReport", "Quick test")]
        [InlineData("NotFound", "Content not found: please check that app is updated."), InlineData("PermissionDenied", "You need to be an admin to view this page")]
        public void EachPageIsBuiltFromItsRecord(string page, string shows)
        {
            var record = Record(page);
            var window = school.Window;
            var shown = window.GoTo(record);
            Assert.Equal(page == "NotFound" ? R.Tags.NotFound : record.Tag, shown.Tag);
            Assert.NotNull(window.Shown);
            if (shows != null) Assert.Contains(shows, window.TextsShownWithin(5000, shows));
            window.Settle();
            Assert.Empty(window.NewErrors);
        }

        /// <summary>
        /// A graph panel of the paid course, opened without its subscription, says so with its
        /// controls disabled, and its link goes to the Account page.
        /// </summary>
        [Fact]
        public void ALockedGraphPanelDisablesItsControlsAndLinksToTheAccount()
        {
            var window = school.Window;
            window.GoTo(R.NewGraphPanel(4));
            Assert.Contains("Get a subscription", window.TextsShownWithin(5000, "Get a subscription"));
            window.Settle();
            FormsHost.Host.Invoke(() =>
            {
                Assert.False(Window.Tree(window.Shown).OfType<Slider>().Single().IsEnabled);
                var link = Window.Tree(window.Shown).OfType<Label>().Single(l => l.Text == "Get a subscription");
                link.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(link);
            });
            Assert.True(Tests.Jobs.Eventually.Wait(() => global::ViewModel.Navigation.currentNavPage.Value.IsAccount, ok => ok));
        }
    }
}
