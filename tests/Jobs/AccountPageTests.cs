/*
 * Drives the running app as an end-to-end UI test. It signs in through the login card and opens
 * the Account page. It then checks that the sample course is listed as a trial, that an unissued
 * access code gets the server's refusal, and that the version icon opens the updates popup, which
 * Cancel closes. Every read and action runs through FormsHost.Host.Invoke, and Eventually waits
 * out asynchronous updates.
 */
using System;
using System.Linq;
using System.Threading;
using Xamarin.Forms;
using Xunit;
using Tests.App;

namespace Tests.Jobs
{
    /// <summary>The signed-in Account page of the running app: courses owned, access code, version line.</summary>
    [Collection("App")]
    public class AccountPageTests
    {
        /// <summary>
        /// Re-reads on the host every 20 ms for up to 20 seconds. It returns the last value even
        /// when done never held, so the caller's Assert reports the failure.
        /// </summary>
        static T Eventually<T>(Func<T> read, Func<T, bool> done)
        {
            var until = DateTime.UtcNow.AddSeconds(20);
            T v = FormsHost.Host.Invoke(read);
            while (!done(v) && DateTime.UtcNow < until) { Thread.Sleep(20); v = FormsHost.Host.Invoke(read); }
            return v;
        }

        [Fact]
        public void AccountPageListsTheSampleRefusesAWrongCodeAndItsVersionIconOpensTheUpdates()
        {
            // The using declaration disposes the running app when the test method ends.
            using var run = new RunningApp();
            var card = run.WaitFor<global::Views.Login.LoginCard>();
            FormsHost.Host.Invoke(() => card.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(card));
            run.WaitFor<global::Views.Home.HomeView>();
            FormsHost.Host.Invoke(() => global::ViewModel.Navigation.goToNewPage(global::Model.Navigation.NavPageRecord.Account));
            var account = run.WaitFor<global::Views.Account.LoggedInAccountV>();
            // A fresh snapshot of every non-null label text on the page, taken each time
            // Eventually polls.
            string[] Texts() => account.Descendants().OfType<Label>().Select(l => l.Text).Where(t => t != null).ToArray();

            // The owned access (the free sample, as a trial) is listed.
            var texts = Eventually(Texts, t => t.Contains("Sample Content"));
            Assert.Contains("Sample Content", texts);
            Assert.Contains("Trial", texts);

            // A well-formed code that the server never issued gets the server's answer, not the institution box's.
            var entry = FormsHost.Host.Invoke(() => account.Descendants().OfType<Entry>().Single(e => e.Placeholder == "Access code"));
            FormsHost.Host.Invoke(() => entry.Text = "ABCDE-23456");
            var activate = FormsHost.Host.Invoke(() => account.Descendants().OfType<Button>().Single(b => b.Text == "Activate"));
            FormsHost.Host.Invoke(() => ((IButtonController)activate).SendClicked());
            Assert.Contains("Unknown access code.", Eventually(Texts, t => t.Contains("Unknown access code.")));

            // The version line's icon opens the updates.
            var icon = FormsHost.Host.Invoke(() => account.Descendants().OfType<global::Views.TitleAndVersion.WelviLinTheLearningPlatformV>().Single()
                .Children.OfType<Label>().Select(l => l.FormattedText?.Spans.LastOrDefault(s => s.GestureRecognizers.Count > 0)).Single(s => s != null));
            FormsHost.Host.Invoke(() => ((TapGestureRecognizer)icon.GestureRecognizers[0]).SendTapped(account));
            var updates = Eventually(() => Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.LastOrDefault(), p => p is global::Views.TitleAndVersion.UpdatesV);
            Assert.IsType<global::Views.TitleAndVersion.UpdatesV>(updates);
            // Its close button closes it.
            FormsHost.Host.Invoke(() => ((IButtonController)updates.Descendants().OfType<Button>().Single(b => b.Text == "Cancel")).SendClicked());
            // Waits until the popup has left the popup stack, since the close is not immediate.
            Eventually(() => Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Contains(updates), open => !open);
            Assert.DoesNotContain(updates, Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack);
        }
    }
}
