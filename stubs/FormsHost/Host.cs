// Stand-in for the Xamarin.Forms platform: start-up of the host (Init), its screen, alerts and the app it runs.
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsHost
{
    /// An alert a page asked to show, and the answer the host gave.
    public sealed class AlertRecord
    {
        internal AlertRecord(string title, string message, string accept, string cancel, bool answer)
        {
            Title = title;
            Message = message;
            Accept = accept;
            Cancel = cancel;
            Answer = answer;
        }

        public string Title { get; }
        public string Message { get; }
        public string Accept { get; }
        public string Cancel { get; }
        /// True when the accept button was chosen.
        public bool Answer { get; }
    }

    public static class Host
    {
        private static readonly object gate = new object();
        private static MainLoop loop;
        private static readonly List<AlertRecord> alerts = new List<AlertRecord>();
        private static readonly object alertSubscriber = new object();

        /// Chooses the answer to each alert (true: the accept button). Unless set, an alert is
        /// dismissed with its cancel button.
        public static Func<AlertArguments, bool> AnswerAlert { get; set; } = _ => false;

        public static IReadOnlyList<AlertRecord> Alerts { get { lock (alerts) return alerts.ToArray(); } }

        /// Exceptions that work on the main thread let through.
        public static IReadOnlyList<Exception> Errors => loop?.Errors ?? Array.Empty<Exception>();

        /// Sets up Xamarin.Forms as a platform would: platform services, the device's idiom and
        /// screen, system resources, the platform data the views ask for, and answers to alerts.
        /// Later calls change nothing.
        public static void Init(TargetIdiom idiom = TargetIdiom.Phone, string runtimePlatform = Device.Android)
        {
            lock (gate)
            {
                if (loop != null) return;
                loop = new MainLoop();
                Device.PlatformServices = new PlatformServices(loop, runtimePlatform);
                Device.SetIdiom(idiom);
                Device.Info = new ScreenInfo(idiom);
                DependencyService.Register<ISystemResourcesProvider, SystemResources>();
                DependencyService.Register<DevicePlatform.IPlatformData, PlatformData>();
                var files = Files.FromEnvironment(); // the files the app saves and picks (FILES_FOLDER, FILES_PICK)
                if (files != null) DependencyService.RegisterSingleton(files);
                MessagingCenter.Subscribe<Page, AlertArguments>(alertSubscriber, Page.AlertSignalName, OnAlert);
            }
        }

        /// Runs the action on the main thread and returns when it has run.
        public static void Invoke(Action action) => Invoke<object>(() => { action(); return null; });

        /// Runs the function on the main thread and returns its result.
        public static T Invoke<T>(Func<T> f)
        {
            if (loop == null) throw new InvalidOperationException("FormsHost.Host.Init() has not been called.");
            T result = default(T);
            loop.Send(_ => result = f(), null);
            return result;
        }

        /// The platform's part in running an application: its pages are put on the screen (the
        /// main page fills it) and the application is started.
        public static void Run(Application app)
        {
            Invoke(() =>
            {
                app.DescendantAdded += (s, e) => PutOnScreen(e.Element);
                app.DescendantRemoved += (s, e) => TakeOffScreen(e.Element);
                app.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == nameof(Application.MainPage)) ShowMainPage(app);
                };
                ShowMainPage(app);
                app.SendStart();
            });
        }

        /// Ends the application: the main thread stops taking work.
        public static void Quit() => loop?.Stop();

        /// Blocks until the application has quit.
        public static void WaitUntilQuit() => loop?.WaitUntilStopped();

        private static void ShowMainPage(Application app)
        {
            var page = app.MainPage;
            if (page == null) return;
            PutOnScreen(page);
            foreach (var e in page.Descendants()) PutOnScreen(e);
            var screen = Device.Info.ScaledScreenSize;
            page.Layout(new Rectangle(0, 0, screen.Width, screen.Height));
        }

        private static void PutOnScreen(Element element)
        {
            if (element is VisualElement v) v.IsPlatformEnabled = true;
        }

        private static void TakeOffScreen(Element element)
        {
            if (element is VisualElement v) v.IsPlatformEnabled = false;
        }

        private static void OnAlert(Page page, AlertArguments args)
        {
            bool answer = args.Accept != null && AnswerAlert(args);
            lock (alerts) alerts.Add(new AlertRecord(args.Title, args.Message, args.Accept, args.Cancel, answer));
            Console.WriteLine($"Alert: {args.Title}: {args.Message} [{args.Accept ?? "-"} / {args.Cancel ?? "-"}] -> {(answer ? args.Accept : args.Cancel)}");
            args.SetResult(answer);
        }
    }
}
