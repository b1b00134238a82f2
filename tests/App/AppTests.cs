using System;
using System.IO;
using System.Linq;
using System.Threading;
using Xamarin.Forms;
using Xunit;
using GeneralRealmTypes;
using Realms;
using ReplacementBackend;
using SignIn;
using Tests.Server;
using R = Model.Navigation.NavPageRecord;

namespace Tests.App
{
    /// <summary>
    /// The app changes the one navigation history and signed-in state of the process, so these
    /// tests run alone, with no other test beside them.
    /// </summary>
    [CollectionDefinition("App", DisableParallelization = true)]
    public class AppCollection { }

    /// <summary>
    /// Views.App as the platform starts it, under the host stand-in: created on the main thread
    /// with the sign-in stand-in, run, against the replacement backend, with a new device's local
    /// database in a temporary folder; the backend's state and the sign-in account may be given.
    /// Disposing signs out and puts the previous database back.
    /// </summary>
    sealed class RunningApp : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "app-tests-" + Guid.NewGuid().ToString("N"));
        readonly RealmConfiguration previous = GeneralConfig.Config;
        readonly Backend backend;
        public readonly global::Views.App App;

        public RunningApp(ServerState state = null, string email = "cy@app.test", string first = "Cy", string last = "Appleby")
        {
            FormsHost.Host.Init();
            GeneralConfig.Config = new RealmConfiguration(Path.Combine(dir, "General.realm"))
            {
                SchemaVersion = previous.SchemaVersion,
                ObjectClasses = previous.ObjectClasses
            };
            backend = Servers.Start(state ?? new ServerState());
            var signIn = new LocalAuthenticationService(email, first, last, Servers.Secret);
            App = FormsHost.Host.Invoke(() => new global::Views.App(signIn, true, null));
            FormsHost.Host.Run(App);
        }

        /// <summary>The first view of type T on the app's main page, once it is there.</summary>
        public T WaitFor<T>(Func<T, bool> which = null) where T : Element
        {
            var until = DateTime.UtcNow.AddSeconds(20);
            while (DateTime.UtcNow < until)
            {
                var found = FormsHost.Host.Invoke(() => App.MainPage.Descendants().OfType<T>().FirstOrDefault(v => which == null || which(v)));
                if (found != null) return found;
                Thread.Sleep(20);
            }
            throw new TimeoutException("The app's main page never showed a " + typeof(T).Name);
        }

        public void Dispose()
        {
            FormsHost.Host.Invoke(() => ((IDisposable)App).Dispose());
            Servers.Run(App.sc.Logout());
            backend.Dispose();
            GeneralConfig.Config = previous;
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }
    }

    [Collection("App")]
    public class AppTests
    {
        /// <summary>Started with nobody signed in, the app shows the sign-in page.</summary>
        [Fact]
        public void StartsOnTheLoginPage()
        {
            using var run = new RunningApp();
            run.WaitFor<global::Views.Login.LoginV>();
            Assert.True(global::ViewModel.Navigation.currentNavPage.Value.IsLogin);
        }

        /// <summary>
        /// Tapping a sign-in card signs in (through the sign-in stand-in) and the app goes Home,
        /// which offers the courses on sale once the sign-in's sync has fetched them.
        /// </summary>
        [Fact]
        public void SigningInShowsHome()
        {
            var state = new ServerState();
            state.OfferContentCourses();
            using var run = new RunningApp(state);
            var card = run.WaitFor<global::Views.Login.LoginCard>();
            FormsHost.Host.Invoke(() => card.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(card));
            run.WaitFor<global::Views.Home.HomeView>();
            Assert.True(run.App.sc.AuthStore.IsAuthenticated.Value);
            run.WaitFor<Label>(l => l.Text == "Purchase additional courses");
        }

        /// <summary>
        /// An app link to a question (as the app shares it), opened while signed out, asks for
        /// signing in and opens that question's page once signed in.
        /// </summary>
        [Fact]
        public void AppLinkOpensItsPage()
        {
            using var run = new RunningApp();
            var card = run.WaitFor<global::Views.Login.LoginCard>();
            var link = new Uri(global::Views.SharingContent.ShareContent.navPageRecordAppLink(R.NewQ(2)));
            FormsHost.Host.Invoke(() => run.App.SendOnAppLinkRequestReceived(link));
            var until = DateTime.UtcNow.AddSeconds(20);
            while (!FormsHost.Host.Alerts.Any(a => a.Message == "Please login to access this page.") && DateTime.UtcNow < until) Thread.Sleep(20);
            Assert.Contains(FormsHost.Host.Alerts, a => a.Message == "Please login to access this page.");
            Assert.True(global::ViewModel.Navigation.currentNavPage.Value.IsLogin);
            // The main thread stays busy while the sign-in runs, as on a slow device: the page still comes after Home.
            FormsHost.Host.Invoke(() => { card.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(card); Thread.Sleep(500); });
            run.WaitFor<global::Views.Test.TestItemV>();
            Assert.Equal(R.NewQ(2), global::ViewModel.Navigation.currentNavPage.Value.ToNavPageRecord);
        }
    }
}
