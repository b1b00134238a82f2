using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.FSharp.Core;
using Xamarin.Forms;
using Xunit;
using FSUtils;
using Model.Navigation;
using Model.UsersAndInstitutions;
using QuestionViews;
using ReplacementBackend;
using Views.MainWindow;
using Tests.Server;
using static Model.ApiMessage;
using static Tests.Server.Servers;
using Nav = global::ViewModel.Navigation;

namespace Tests.Views
{
    /// <summary>
    /// The view tests change the app's one navigation history and its signed-in state, so they run
    /// alone, with no other test beside them.
    /// </summary>
    [CollectionDefinition("Views", DisableParallelization = true)]
    public class ViewsCollection : ICollectionFixture<School> { }

    /// <summary>
    /// A school on the replacement backend (Ada its admin, Bob a student, Ada's class 9Z with the
    /// shipped quick test assigned to it), Ada signed in on this device.
    /// </summary>
    public sealed class School : IDisposable
    {
        public static readonly Guid QuickTest = new Guid("3f1c2d4e-5a6b-4c7d-8e9f-0a1b2c3d4e5f");
        readonly Backend backend;
        internal readonly Tests.Server.Device Ada;
        public readonly int BobId, AssignmentId;

        public School()
        {
            FormsHost.Host.Init();
            // The views' helpers keep the context of the thread that first uses them as the UI
            // context: as in the app, that is the main thread.
            FormsHost.Host.Invoke(() => global::Views.XamarinHelpers.uiCtx);
            var state = new ServerState();
            var inst = state.AddInstitution("Hill School");
            state.AddMember(inst.Id, "ada@hill.test", Role.Admin, "Ada", "Hill");
            BobId = state.AddMember(inst.Id, "bob@hill.test", Role.Student, "Bob", "Hill").Id;
            backend = Start(state);
            Ada = new Tests.Server.Device("ada@hill.test", "Ada", "Hill");
            Assert.True(Run(Ada.Comm.Login(AuthenticationProvider.Local)).IsOk);
            Assert.True(Run(Ada.Comm.GetMyInstitutionsAndUserData()).IsOk);
            Assert.True(Run(Ada.Comm.CreateClass("9Z", inst.Id)).IsOk);
            var cls = ((Response.Classes)Run(Ada.Comm.PostToServer.Invoke(Message.GetMyClasses))).Item.Single();
            var settings = Questions.AssignmentSettings.NewAssignment(null);
            Assert.True(Run(Ada.Comm.PostToServer.Invoke(Message.NewAssignQuestionSet(cls.Id, QuickTest, settings))).IsOk);
            AssignmentId = 1;
        }

        public void Dispose()
        {
            Ada.Dispose();
            backend.Dispose();
        }
    }

    /// <summary>
    /// The app's main window as the start puts it together: the window's view model routes each
    /// record gone to, and the navigation handler builds the page's view on the main thread.
    /// </summary>
    sealed class Window : IDisposable
    {
        readonly global::ViewModel.MainWindow.MainWindowVM vm;
        readonly MainWindowV mainWindow;
        readonly SerialDisposable pageCD = new SerialDisposable();
        readonly IDisposable binding;
        readonly List<(NavPage Page, Exception Error)> built = new List<(NavPage, Exception)>();
        public readonly ContentPage Page;
        int errorsBefore;

        public Window(ServerComm.ServerComm sc)
        {
            // A new window starts blank, as the app does.
            Nav.currentNavPage.Value = NavPage.Blank;
            vm = new global::ViewModel.MainWindow.MainWindowVM(sc);
            var mainV = new NonRefreshingView();
            Page = FormsHost.Host.Invoke(() => new ContentPage { Content = ((IMainView)mainV).View });
            FormsHost.Host.Run(new Application { MainPage = Page });
            mainWindow = new MainWindowV(mainV);
            var handler = new ViewFactory.NavPageHandler(mainWindow, sc, global::Views.XamarinHelpers.CreateDisplayAlert(Page), null, pageCD);
            binding = FormsHost.Host.Invoke(() => global::Views.XamarinHelpers.bindUi(FuncConvert.FromAction<NavPage>(np =>
            {
                Exception error = null;
                try { handler.Invoke(np); }
                catch (Exception e) { error = e; }
                lock (built) built.Add((np, error));
            }), vm.NavPage));
        }

        /// <summary>Goes to the record and returns the page it was routed to, once its view is built.</summary>
        public NavPage GoTo(NavPageRecord record)
        {
            lock (built) built.Clear();
            errorsBefore = FormsHost.Host.Errors.Count;
            Nav.goToNewPage(record);
            var until = DateTime.UtcNow.AddSeconds(20);
            while (DateTime.UtcNow < until)
            {
                lock (built)
                {
                    var done = built.FirstOrDefault(b => !b.Page.IsBlank);
                    if (done.Page != null)
                    {
                        if (done.Error != null) throw new Exception("Building the view of " + done.Page.Abbreviation + " failed.", done.Error);
                        return done.Page;
                    }
                }
                Thread.Sleep(10);
            }
            throw new TimeoutException("No page was built for " + record);
        }

        /// <summary>What the window shows: the built view of the current page.</summary>
        public View Shown => FormsHost.Host.Invoke(() => ((ContentView)((ContentPage)Page).Content).Content);

        public ViewType ShownType => mainWindow.viewType.Value;

        /// <summary>Errors the main thread met since the last page was gone to.</summary>
        public IEnumerable<Exception> NewErrors => FormsHost.Host.Errors.Skip(errorsBefore);

        public static IEnumerable<Element> Tree(Element e) =>
            new[] { e }.Concat(((IElementController)e).LogicalChildren.SelectMany(Tree));

        /// <summary>The texts of the labels and buttons ([text]) on the screen.</summary>
        public string[] Texts => FormsHost.Host.Invoke(() => Tree(Page)
            .Select(e => e is Label l ? l.Text : e is Button b ? "[" + b.Text + "]" : null).Where(t => !string.IsNullOrEmpty(t)).ToArray());

        /// <summary>The texts on the screen once they hold this one (pages filled in from the server), or at the time limit.</summary>
        public string[] TextsShownWithin(int ms, string text)
        {
            var until = DateTime.UtcNow.AddMilliseconds(ms);
            var texts = Texts;
            while (!texts.Contains(text) && DateTime.UtcNow < until)
            {
                Thread.Sleep(10);
                texts = Texts;
            }
            return texts;
        }

        /// <summary>Lets the work the page started (loads from the server, timers) run a while.</summary>
        public void Settle(int ms = 100)
        {
            Thread.Sleep(ms);
            FormsHost.Host.Invoke(() => { });
        }

        public void Dispose()
        {
            binding.Dispose();
            ((IDisposable)vm).Dispose();
            FormsHost.Host.Invoke(() =>
            {
                pageCD.Dispose();
                ((IDisposable)mainWindow).Dispose();
            });
        }
    }
}
