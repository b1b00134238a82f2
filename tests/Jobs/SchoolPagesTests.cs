/*
 * Starts the whole app as the platform would, signed in on a new device as the school's admin, and
 * checks pages reached through navigation. School seeds a server state with an admin and a
 * student, taps the login card and waits for the home view and the institutional status before any
 * test runs; disposing it stops the app. Tests navigate with GoTo on the host thread and wait for
 * views or labels to appear, reading the shared ServerCommData to see what each page fetched.
 */
using System;
using System.Linq;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Xamarin.Forms;
using Xunit;
using FSUtils;
using Model.UsersAndInstitutions;
using Questions;
using ReplacementBackend;
using Tests.App;
using Tests.Server;
using static Model.ApiMessage;
using static Tests.Server.Servers;
using R = Model.Navigation.NavPageRecord;

namespace Tests.Jobs
{
    /// <summary>
    /// The school's pages in Views.App as the platform starts it, signed in on a new device as Ada,
    /// the admin of Hill School, with Bob a student there.
    /// </summary>
    [Collection("App")]
    public class SchoolPagesTests
    {
        sealed class School : IDisposable
        {
            readonly RunningApp app;
            public readonly Institution Inst;
            public readonly User Bob;

            public School()
            {
                var state = new ServerState();
                Inst = state.AddInstitution("Hill School");
                state.AddMember(Inst.Id, "ada@hill.test", Role.Admin, "Ada", "Hill");
                Bob = state.AddMember(Inst.Id, "bob@hill.test", Role.Student, "Bob", "Hill");
                app = new RunningApp(state, "ada@hill.test", "Ada", "Hill");
                // Sign-in is done by tapping the login card through its only TapGestureRecognizer.
                var card = WaitFor<global::Views.Login.LoginCard>();
                FormsHost.Host.Invoke(() => card.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(card));
                WaitFor<global::Views.Home.HomeView>();
                // Waits up to about 20 seconds, 1000 tries of 20 ms, for the institutional status;
                // unlike Until, this loop asserts nothing when time runs out.
                for (int i = 0; i < 1000 && ServerComm.ServerCommData.CurrentInstitutionalStatus.Value == null; i++) Thread.Sleep(20);
            }

            public global::Views.App App => app.App;

            /// <summary>
            /// R is the NavPageRecord alias, and navigation runs on the host thread.
            /// </summary>
            public void GoTo(R page) => FormsHost.Host.Invoke(() => global::ViewModel.Navigation.goToNewPage(page));

            public T WaitFor<T>(Func<T, bool> which = null) where T : Element => app.WaitFor(which);

            public void Dispose() => app.Dispose();
        }

        /// <summary>
        /// The Admin, Members and Classes pages ask for the institution's classes (a class made
        /// elsewhere shows), the Classes page for the user's own too, a class made there is one of
        /// the user's own at once, and a member card of the Members page opens that member's page.
        /// </summary>
        [Fact]
        public void TheClassesPageLoadsTheClassesAndAMemberCardOpensTheMember()
        {
            using var school = new School();
            static bool Has(FSharpSet<Class> cs, string name) => cs.Any(c => c.Name == name);
            // Each class is made straight through the server before its page opens, so finding it
            // in InstClassesSimple shows that page fetched the institution's classes.
            foreach (var (page, name) in new[] { (R.AdminPage, "Made elsewhere"), (R.Members, "Made for the members") })
            {
                Assert.True(Run(school.App.sc.PostToServer.Invoke(Message.NewCreateClass(name, school.Inst.Id))).IsOk);
                school.GoTo(page);
                Assert.True(Eventually.Wait(() => Has(ServerComm.ServerCommData.InstClassesSimple.Value, name), ok => ok));
            }
            Assert.True(Run(school.App.sc.PostToServer.Invoke(Message.NewCreateClass("Also mine", school.Inst.Id))).IsOk);
            school.GoTo(R.Classes);
            // The Classes page lists the class made before it opened.
            school.WaitFor<Label>(l => l.Text == "Also mine");
            var classes = new global::ViewModel.Classes.ClassesVM(school.App.sc, school.Inst);
            // Eventually.Wait returns the message once it is non-null.
            Assert.NotNull(Eventually.Wait(() => classes.ClassesMsgResult.Value, m => m != null));
            Assert.True(Has(ServerComm.ServerCommData.MyClassesInInst.Value, "Also mine"));
            Assert.True(Run(classes.CreateClass("Made here")).IsOk);
            // A class made here is among the user's own classes as soon as CreateClass returns,
            // with no waiting.
            Assert.True(Has(ServerComm.ServerCommData.MyClassesInInst.Value, "Made here"));

            school.GoTo(R.Members);
            // The member card is the one whose labels include the student's email.
            var card = school.WaitFor<global::Views.Members.MembersCard>(c => global::Tests.Views.Window.Tree(c).OfType<Label>().Any(l => l.Text == "bob@hill.test"));
            FormsHost.Host.Invoke(() => card.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(card));
            school.WaitFor<global::Views.Members.MemberActivityV>();
            // The page reached is the member page for the student's Id.
            Assert.Equal(R.NewMember(school.Bob.Id), global::ViewModel.Navigation.currentNavPage.Value.ToNavPageRecord);
        }

        /// <summary>The activity report of an assigned test shows that assignment's results.</summary>
        [Fact]
        public void AMembersReportOfAnAssignmentShowsItsResults()
        {
            using var school = new School();
            var test = LocalDbTypesQueries.ContentLookup.TestByGuid(new Guid("3f1c2d4e-5a6b-4c7d-8e9f-0a1b2c3d4e5f")).Item;
            var sc = school.App.sc;
            Assert.True(Run(sc.CreateClass("9Z", school.Inst.Id)).IsOk);
            var cls = ServerComm.ServerCommData.InstClasses.Value.ResultValue.Single(c => c.Name == "9Z");
            var me = ServerComm.ServerCommData.UserData.Value.Value.Id;
            Assert.True(Run(new global::ViewModel.TestCreator.TestCreatorVM(test, me, school.Inst.Id, sc).AssignQuestionSet(AssignmentSettings.NewAssignment(null), cls.Id)).IsOk);
            var list = new global::ViewModel.Assignments.InstAssignmentsVM(school.Inst.Id, sc);
            Assert.True(Run(list.GetData()).IsOk);
            var ta = list.AssignedByMe.Value.Value.Single();

            // A report of the assignment being active, scored 0 of 4 with no progress; its page
            // must show the results view headed by the test's title and class.
            var report = new global::Model.Activity.TimedActivityReport(global::Model.Activity.ActivityReport.NewAssignmentActive(ta.Id), Instant.Now, test.Title, new Score(0, 4), new Progress(0));
            school.GoTo(R.NewMemberActivityReport(school.Bob.Id, report));
            school.WaitFor<global::Views.AssignmentResults.ResultsV>();
            school.WaitFor<Label>(l => l.Text == test.Title + ", 9Z");
        }

        /// <summary>The assignment editor opens with the saved "Allow showing solutions before due" and keeps it.</summary>
        [Fact]
        public void TheAssignmentEditorKeepsAllowingSolutionsBeforeDue()
        {
            FormsHost.Host.Init();
            // A fixed UTC due date keeps the saved settings independent of the current time.
            var due = Instant.FromUTCDateTime(new DateTime(2030, 1, 20, 9, 0, 0, DateTimeKind.Utc));
            var saved = AssignmentSettings.NewAssignment(FSharpOption<AssignmentDueSettings>.Some(new AssignmentDueSettings(due, true)));
            // TryGetSettings reads the settings back from an editor built with the saved ones, so
            // the true flag must survive that round trip.
            var settings = FormsHost.Host.Invoke(() => new global::Views.Assignments.AssignmentSettingsV(FSharpOption<AssignmentSettings>.Some(saved)).TryGetSettings());
            Assert.True(settings.ResultValue.AllowShowSolutionsBeforeDue);
        }
    }
}
