using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.FSharp.Core;
using Xamarin.Forms;
using Xunit;
using Gjallarhorn;
using Model.Navigation;
using Model.UsersAndInstitutions;
using ReplacementBackend;
using Tests.App;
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
    /// The app as the start runs it, against a school on the replacement backend (Ada its admin,
    /// Bob a student, Ada's class 9Z with the shipped quick test assigned to it), Ada signed in.
    /// </summary>
    public sealed class School : IDisposable
    {
        public static readonly Guid QuickTest = new Guid("3f1c2d4e-5a6b-4c7d-8e9f-0a1b2c3d4e5f");
        readonly RunningApp app;
        internal readonly Window Window;
        public readonly int BobId, AssignmentId;

        public School()
        {
            var state = new ServerState();
            var inst = state.AddInstitution("Hill School");
            state.AddMember(inst.Id, "ada@hill.test", Role.Admin, "Ada", "Hill");
            BobId = state.AddMember(inst.Id, "bob@hill.test", Role.Student, "Bob", "Hill").Id;
            app = new RunningApp(state, "ada@hill.test", "Ada", "Hill");
            var sc = app.App.sc;
            Assert.True(Run(sc.Login(AuthenticationProvider.Local)).IsOk);
            app.WaitFor<global::Views.Home.HomeView>();
            Assert.True(Run(sc.GetMyInstitutionsAndUserData()).IsOk);
            Assert.True(Run(sc.CreateClass("9Z", inst.Id)).IsOk);
            var cls = ((Response.Classes)Run(sc.PostToServer.Invoke(Message.GetMyClasses))).Item.Single();
            var settings = Questions.AssignmentSettings.NewAssignment(null);
            Assert.True(Run(sc.PostToServer.Invoke(Message.NewAssignQuestionSet(cls.Id, QuickTest, settings))).IsOk);
            AssignmentId = ((Response.TestAssignments)Run(sc.PostToServer.Invoke(Message.NewGetTestAssignmentsAtInstitution(inst.Id)))).Item.Single().Id;
            Window = new Window(app.App);
        }

        /// <summary>Ada's connection, as the app holds it.</summary>
        internal global::ServerComm.ServerComm Comm => app.App.sc;

        public void Dispose() => app.Dispose();
    }

    /// <summary>The app's main window: the page gone to, as the app's navigation handler builds its view.</summary>
    sealed class Window
    {
        readonly global::Views.App app;
        int errorsBefore;

        public Window(global::Views.App app) { this.app = app; }

        public Page Page => FormsHost.Host.Invoke(() => app.MainPage);

        /// <summary>Goes to the record and returns the page it was routed to, once its view is built.</summary>
        public NavPage GoTo(NavPageRecord record) => Show(() => Nav.goToNewPage(record));

        /// <summary>Shows the page (content not in the shipped data), as the router shows a page it found.</summary>
        public NavPage Show(NavPage page) => Show(() =>
        {
            Nav.currentNavPage.Value = NavPage.Blank;
            Nav.currentNavPage.Value = page;
        });

        NavPage Show(Action go)
        {
            errorsBefore = FormsHost.Host.Errors.Count;
            var pages = new List<NavPage>();
            using (SignalModule.Subscription.create(FuncConvert.FromAction<NavPage>(p => { lock (pages) pages.Add(p); }), Nav.currentNavPage))
            {
                go();
                var until = DateTime.UtcNow.AddSeconds(20);
                while (DateTime.UtcNow < until)
                {
                    NavPage shown;
                    lock (pages) shown = pages.FirstOrDefault(p => !p.IsBlank);
                    if (shown != null)
                    {
                        // The app builds the page's view on the main thread, in the order the pages came.
                        FormsHost.Host.Invoke(() => { });
                        return shown;
                    }
                    Thread.Sleep(10);
                }
            }
            throw new TimeoutException("No page was shown");
        }

        /// <summary>What the window shows: the built view of the current page.</summary>
        public View Shown => FormsHost.Host.Invoke(() => ((ScrollView)Tree(app.MainPage).OfType<RefreshView>().Single().Content).Content);

        /// <summary>Clicks the button shown with this text, once it is shown and enabled.</summary>
        public void Click(string text)
        {
            var button = Once(() => Tree(Shown).OfType<Button>().SingleOrDefault(b => b.IsVisible && b.IsEnabled && b.Text == text), text);
            FormsHost.Host.Invoke(() => ((IButtonController)button).SendClicked());
        }

        /// <summary>The view of the question with this code, once it is shown.</summary>
        public global::Views.Question.QuestionV Question(int code) =>
            Once(() => Tree(Shown).OfType<global::Views.Question.QuestionV>().SingleOrDefault(v => v.viewModel.Q.QorSampledRqlId.Code == code), "question " + code);

        T Once<T>(Func<T> find, string what) where T : class
        {
            var until = DateTime.UtcNow.AddSeconds(20);
            for (var found = FormsHost.Host.Invoke(find); ; found = FormsHost.Host.Invoke(find))
            {
                if (found != null) return found;
                if (DateTime.UtcNow > until) throw new TimeoutException("No " + what + " was shown: " + string.Join(" | ", Texts));
                Thread.Sleep(10);
            }
        }

        /// <summary>Answers the question with this code, once shown, as AnswerKindTests' steps say, and gives the verdict or message.</summary>
        public string Answer(int code, string steps)
        {
            var q = Question(code);
            return FormsHost.Host.Invoke(() => AnswerKindTests.Steps(q, steps));
        }

        /// <summary>Errors the main thread met since the last page was gone to.</summary>
        public IEnumerable<Exception> NewErrors => FormsHost.Host.Errors.Skip(errorsBefore);

        public static IEnumerable<Element> Tree(Element e) =>
            new[] { e }.Concat(((IElementController)e).LogicalChildren.SelectMany(Tree));

        /// <summary>The texts of the labels and buttons ([text]) on the screen.</summary>
        public string[] Texts => FormsHost.Host.Invoke(() => Tree(app.MainPage)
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
    }
}
