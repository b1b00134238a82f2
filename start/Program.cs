// The start: does the platform host's part for Views.App (sets up the host stand-in, creates the app, runs it) and keeps it running.
using System;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using Model.Navigation;

namespace Start
{
    /// <summary>
    /// Runs the app until Ctrl+C or SIGTERM, printing the page shown whenever it changes. The
    /// server is the one SERVER_BASE_URL names (e.g. http://127.0.0.1:5080/api); the account
    /// signed in is the sign-in stand-in's (SIGNIN_EMAIL, SIGNIN_FIRST_NAME, SIGNIN_LAST_NAME).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // IDIOM=Desktop|Tablet|Phone picks the main window; a phone unless set.
            FormsHost.Host.Init(Enum.TryParse<Xamarin.Forms.TargetIdiom>(Environment.GetEnvironmentVariable("IDIOM"), true, out var idiom) ? idiom : Xamarin.Forms.TargetIdiom.Phone);
            Console.WriteLine("Server: " + ab.ad.ServerCommInstantiation.BaseUrl);

            // The platform starts the app's diagnostics (App Center stand-in; no Firebase here).
            Diagnostics.StartDiagnostics(Environment.GetEnvironmentVariable("APPCENTER_SECRET") ?? "", FSharpOption<Firebase.IFirebaseAnalyticsService>.None);

            // No app store here: the app is not offered an opener for one.
            var app = FormsHost.Host.Invoke(() => new Views.App(SignIn.LocalAuthenticationService.FromEnvironment(), true, null));

            NavPage printed = null;
            using var pageShown = FormsHost.Host.Invoke(() => Views.XamarinHelpers.bindUi(FuncConvert.FromAction<NavPage>(np =>
            {
                if (np.IsBlank || np.Equals(printed)) return;
                printed = np;
                Console.WriteLine("Page: " + np.ToNavPageRecord);
            }), ViewModel.Navigation.currentNavPage));

            Console.CancelKeyPress += (s, e) => { e.Cancel = true; FormsHost.Host.Quit(); };
            using var sigterm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; FormsHost.Host.Quit(); });

            FormsHost.Host.Run(app);
            FormsHost.Host.WaitUntilQuit();
            Console.WriteLine("Stopped.");
            return 0;
        }
    }
}
