/*
 * Drives the app's single page history through its static functions and reads the resulting state
 * back from the signals for the current page and for whether back and forward are enabled. Each
 * test calls goToInitialPage first to reset the history, since state carries over from one test to
 * the next. Subscriptions record every value the current-page signal takes, which shows the
 * transient Blank page pushed on a reload.
 */
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using Xunit;
using Gjallarhorn;
using Model.Navigation;
using Nav = global::ViewModel.Navigation;

namespace Tests.ViewModels
{
    /// <summary>
    /// The page history that the back and forward buttons walk. It is the app's one history, so
    /// these tests run one at a time and each starts a fresh history.
    /// </summary>
    [Collection("Navigation")]
    public class NavigationTests
    {
        /// <summary>
        /// Three pages of different kinds, so that each history step can be identified.
        /// </summary>
        static readonly NavPageRecord A = NavPageRecord.NewQ(1), B = NavPageRecord.NewRQL(2), C = NavPageRecord.NewDocument(3);

        /// <summary>
        /// The page shown, then whether back is enabled, then whether forward is enabled.
        /// </summary>
        static (NavPageRecord, bool, bool) Shown() => (Nav.currentNavPageRecord.Value, Nav.backEnabled.Value, Nav.forwardEnabled.Value);

        [Fact]
        public void PagesGoneToAreWalkedBackAndForward()
        {
            // Resets the history before the subscription exists, so Home is not recorded in seen.
            Nav.goToInitialPage(NavPageRecord.Home);
            var seen = new List<NavPageRecord>();
            using (SignalModule.Subscription.create(FuncConvert.FromAction<NavPageRecord>(seen.Add), Nav.currentNavPageRecord))
            {
                Nav.goToNewPage(A);
                Nav.goToNewPage(B);
                Assert.Equal((B, true, false), Shown());

                Assert.True(Nav.backButtonPressed());
                Assert.Equal((A, true, true), Shown());
                Assert.True(Nav.backButtonPressed());
                Assert.Equal((NavPageRecord.Home, false, true), Shown());

                Nav.goForward();
                Nav.goForward();
                Assert.Equal((B, true, false), Shown());
            }
            // Two forward steps, two backward steps and then two forward steps again, each
            // recorded once.
            Assert.Equal(new[] { A, B, A, NavPageRecord.Home, A, B }, seen);
        }

        [Fact]
        public void ANewPageDropsTheForwardPagesAndTheEndsOfTheHistoryStayPut()
        {
            // At the start of the history, back reports false and forward leaves the page alone.
            Nav.goToInitialPage(NavPageRecord.Home);
            Assert.False(Nav.backButtonPressed());
            Nav.goForward();
            Assert.Equal((NavPageRecord.Home, false, false), Shown());

            Nav.goToNewPage(A);
            Nav.goToNewPage(B);
            Nav.backButtonPressed();
            // Going to a new page from A drops B, so back from C returns to A.
            Nav.goToNewPage(C);
            Assert.Equal((C, true, false), Shown());
            Nav.backButtonPressed();
            Assert.Equal(A, Nav.currentNavPageRecord.Value);

            // The blank start page is not kept to go back to.
            Nav.goToInitialPage(NavPageRecord.Blank);
            // Blank, used as the initial page, leaves nothing behind, so back stays disabled.
            Nav.goToNewPage(A);
            Assert.Equal((A, false, false), Shown());

            // A page whose content is gone is left for good: back, or home when nothing is behind.
            Nav.goToNewPage(B);
            // Popping B returns to A; popping A with nothing behind it goes Home.
            Nav.popCurrentPage();
            Assert.Equal((A, false, false), Shown());
            Nav.popCurrentPage();
            Assert.Equal((NavPageRecord.Home, false, false), Shown());
        }

        [Fact]
        public void GoingToThePageShownOrRefreshingReloadsItWithoutAddingToTheHistory()
        {
            // Goes to a page equal to A but built separately, to test what counts as the same
            // page.
            Nav.goToInitialPage(NavPageRecord.Home);
            Nav.goToNewPage(A);
            var seen = new List<NavPageRecord>();
            using (SignalModule.Subscription.create(FuncConvert.FromAction<NavPageRecord>(seen.Add), Nav.currentNavPageRecord))
                Nav.goToNewPage(NavPageRecord.NewQ(1));
            // A reload shows Blank and then the page again, and the history does not grow: back
            // from A still reaches Home.
            Assert.Equal(new[] { NavPageRecord.Blank, A }, seen);
            Assert.Equal((A, true, false), Shown());
            Assert.True(Nav.backButtonPressed());
            Assert.Equal((NavPageRecord.Home, false, true), Shown());

            // The refresh button shows the page anew.
            Nav.currentNavPage.Value = NavPage.Account;
            var pages = new List<NavPage>();
            using (SignalModule.Subscription.create(FuncConvert.FromAction<NavPage>(pages.Add), Nav.currentNavPage))
                Nav.refreshCurrentPage();
            Assert.Equal(new[] { NavPage.Blank, NavPage.Account }, pages);
        }
    }
}
