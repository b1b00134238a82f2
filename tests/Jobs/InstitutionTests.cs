/*
 * Runs the school's jobs through the app's view models against a replacement server started from a
 * seeded ServerState holding one institution with an admin, a teacher and a student. Each device
 * signs in through SignedIn, which also loads the institutions and user data that the shared
 * ServerCommData holds, so Me and the class lists describe whoever signed in last. Helpers make a
 * class holding the student and poll with Until for view models that update asynchronously.
 * InstitutionTests covers question sets, assignments, invitations, join codes and members;
 * MarkbookTests drives the running app as the student and reads the markbook as the admin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.FSharp.Core;
using Xamarin.Forms;
using Xunit;
using FSUtils;
using EduTypes;
using Model.UsersAndInstitutions;
using Questions;
using ReplacementBackend;
using ServerComm;
using Tests.LocalDb;
using Tests.Server;
using Device = Tests.Server.Device;
using global::ViewModel.Admin;
using global::ViewModel.Assignments;
using global::ViewModel.Members;
using global::ViewModel.Question;
using global::ViewModel.TestCreator;
using static Model.ApiMessage;
using static Tests.Server.Servers;
using Results = global::ViewModel.Results;

namespace Tests.Jobs
{
    /// <summary>
    /// The school's jobs through the app's view models, joined as the pages join them, against the
    /// replacement backend: Ada an admin, Tom a teacher and Bob a student of Hill School.
    /// </summary>
    [Collection("General realm")]
    public class InstitutionTests
    {
        /// <summary>
        /// Guid of a test in the local content database, assigned by both test classes in this
        /// file.
        /// </summary>
        internal static readonly Guid QuickTest = new Guid("3f1c2d4e-5a6b-4c7d-8e9f-0a1b2c3d4e5f");

        /// <summary>
        /// The realm fixture is taken only so xUnit shares it across the collection; the
        /// constructor keeps nothing.
        /// </summary>
        public InstitutionTests(GeneralRealm realm) { }

        /// <summary>
        /// Each call makes a fresh state, so every test starts with no classes, invitations or
        /// assignments; the institution comes back through out for its Id.
        /// </summary>
        internal static ServerState School(out Institution inst)
        {
            var state = new ServerState();
            inst = state.AddInstitution("Hill School");
            state.AddMember(inst.Id, "ada@hill.test", Role.Admin, "Ada", "Hill");
            state.AddMember(inst.Id, "tom@hill.test", Role.Teacher, "Tom", "Hill");
            state.AddMember(inst.Id, "bob@hill.test", Role.Student, "Bob", "Hill");
            return state;
        }

        /// <summary>
        /// Signs in with the local provider and then loads institutions and user data, asserting
        /// both; because these fill the shared ServerCommData, the latest device to sign in is the
        /// one Me describes.
        /// </summary>
        internal static Device SignedIn(string email, string first)
        {
            var d = new Device(email, first, "Hill");
            Assert.True(Run(d.Comm.Login(AuthenticationProvider.Local)).IsOk);
            Assert.True(Run(d.Comm.GetMyInstitutionsAndUserData()).IsOk);
            return d;
        }

        /// <summary>
        /// Unwraps the shared user data twice, so it holds only after SignedIn has loaded it.
        /// </summary>
        internal static int Me => ServerCommData.UserData.Value.Value.Id;

        /// <summary>Ada's class 9Z, with Bob in it.</summary>
        internal static Class ClassWithBob(Device ada, Institution inst)
        {
            // Creating the class refreshes InstClasses, and Single expects it to be the
            // institution's only class.
            Assert.True(Run(ada.Comm.CreateClass("9Z", inst.Id)).IsOk);
            var cls = ServerCommData.InstClasses.Value.ResultValue.Single();
            // The student's record is found among the institution's users by email, because adding
            // to a class takes a user Id.
            var bob = ((Response.InstitutionUsers)Run(ada.Comm.PostToServer.Invoke(Message.NewGetInstitutionUsers(inst.Id)))).Item.Single(u => u.Item1.Email == "bob@hill.test").Item1;
            Assert.True(Run(ada.Comm.PostToServer.Invoke(Message.NewAddUserToClassByUserId(bob.Id, cls.Id))).IsOk);
            return cls;
        }

        /// <summary>
        /// Polls every 10 ms for up to ms milliseconds, default 5000, then asserts done once more,
        /// so a condition that turns true at the last moment passes and one that never does fails.
        /// </summary>
        internal static void Until(Func<bool> done, int ms = 5000)
        {
            var until = DateTime.UtcNow.AddMilliseconds(ms);
            while (!done() && DateTime.UtcNow < until) Thread.Sleep(10);
            Assert.True(done());
        }

        /// <summary>
        /// Lists the signed-in creator's sets as title:codes, for example "New question set:1,2,3"
        /// for questions 1, 2 and 3 in that order, so contents and order are compared together.
        /// </summary>
        static string[] MySets(Device d) =>
            ((Response.TestRecords)Run(d.Comm.PostToServer.Invoke(Message.GetTestsICreated))).Item
                .Select(t => t.Title + ":" + string.Join(",", t.ItemsByCode.Select(i => i.Code))).ToArray();

        /// <summary>
        /// A question set is made from the question bank, reordered and cut, saved, assigned (its
        /// unsaved edits saved first), saved as a copy that the editor then works on, and the
        /// original, opened again as a saved set, deleted.
        /// </summary>
        [Fact]
        public void AQuestionSetIsBuiltSavedAssignedCopiedAndDeleted()
        {
            // Questions with codes up to 3 from the library course, in code order, wrapped as
            // search results as the question bank hands them over.
            var library = CourseRecord.SingleSyllabus("Sample Content", "", AnswerStore.LibraryInfo.LibraryGuid);
            var bank = LocalDbTypesQueries.ContentSearch.QuestionSearch(new[] { "" }, SearchRestriction.NewInCourses(new[] { library }))
                .Where(q => q.Code <= 3).OrderBy(q => q.Code).Select(q => SearchResult.NewQuestion(q)).ToArray();
            var state = School(out var inst);
            using (Start(state))
            using (var ada = SignedIn("ada@hill.test", "Ada"))
            {
                var cls = ClassWithBob(ada, inst);
                var vm = TestCreatorVM.NewQuestionSet(Me, inst.Id, ada.Comm);
                // A new set holds no questions, so it cannot be saved yet.
                Assert.False(vm.IsSaveable.Value);
                // As the question bank adds what was picked, and the list's buttons edit it.
                void Edit(Func<System.Collections.Immutable.ImmutableArray<SearchResult>, System.Collections.Immutable.ImmutableArray<SearchResult>> f)
                {
                    // The list is replaced and then ReportChange is called; IsSaveable and
                    // HasUnsavedEdits follow from that report.
                    vm.QuestionResults.Value = f(vm.QuestionResults.Value);
                    vm.ReportChange();
                }
                Edit(l => l.AddRange(bank));
                Assert.True(vm.IsSaveable.Value);
                Assert.Equal("Saved", Run(vm.Save()).ResultValue);
                Assert.False(vm.HasUnsavedEdits.Value);
                Assert.Equal(new[] { "New question set:1,2,3" }, MySets(ada));

                // On 1,2,3: RemoveAt(0) gives 2,3, Insert(1, l[0]) puts the old first item 1 at
                // index 1 for 2,1,3, and RemoveAt(2) drops 3, leaving 2,1 unsaved.
                Edit(l => l.RemoveAt(0).Insert(1, l[0]).RemoveAt(2));
                // The edit is still unsaved, so the listed 2,1 below shows that assigning saved it
                // first.
                Assert.True(Run(vm.AssignQuestionSet(AssignmentSettings.NewAssignment(null), cls.Id)).IsOk);
                Assert.Equal(new[] { "New question set:2,1" }, MySets(ada));
                var assigned = ((Response.TestAssignments)Run(ada.Comm.PostToServer.Invoke(Message.NewGetTestAssignmentsAtInstitution(inst.Id)))).Item.Single();
                Assert.Equal(("New question set", "9Z"), (assigned.TestRecord.Title, assigned.Class.Name));
                // The assigned original's Guid, kept to reopen and delete it after the editor has
                // moved to the copy.
                var original = assigned.TestRecord.Guid;

                // After SaveAs the editor works on the copy, so the next edit and Save change only
                // it: removing index 1 of 2,1 leaves the copy with 2 while the original stays 2,1.
                Assert.True(Run(vm.SaveAs("Copy")).IsOk);
                Edit(l => l.RemoveAt(1));
                Assert.True(Run(vm.Save()).IsOk);
                Assert.Equal(new[] { "Copy:2", "New question set:2,1" }, MySets(ada));
                Assert.Equal("Copy", Run(vm.CurrentTest()).Item.Title);
                // The assignments page lists the institution's sets.
                var sets = new InstAssignmentsVM(inst.Id, ada.Comm);
                // GetData must succeed before InstitutionalTestRecords holds a value to read.
                Assert.True(Run(sets.GetData()).IsOk);
                Assert.Equal(new[] { "Copy", "New question set" }, sets.InstitutionalTestRecords.Value.Value.Select(t => t.Title));

                // Opened again as the router opens a saved set: its Guid is the query, so it can be deleted.
                var found = (ContentResult<EduTypes.Content>.FoundContent)Run(ada.Comm.tryGetContentAndAuth(EduTypes.ContentByCode.NewT(original)));
                var reopened = new TestCreatorVM(((EduTypes.Content.T)found.Item1).Item, Me, inst.Id, ada.Comm);
                Assert.Equal(original.ToString(), reopened.QueryString);
                // Deleting the reopened set leaves only the copy.
                Assert.True(Run(ada.Comm.DeleteTest(reopened.InitTest.ToTestRecord)).IsOk);
                Assert.Equal(new[] { "Copy:2" }, MySets(ada));
            }
        }

        /// <summary>
        /// A test assigned to a class is listed as the assigner's and as another teacher's other
        /// assignment; its student sees it due, then (its settings updated) past due; once deleted
        /// it is gone for both.
        /// </summary>
        [Fact]
        public void AnAssignmentIsListedSeenByItsStudentUpdatedAndDeleted()
        {
            var test = LocalDbTypesQueries.ContentLookup.TestByGuid(QuickTest).Item;
            var state = School(out var inst);
            // A due date the given number of days from now: 2.1 days gives due text ending "(in 2
            // days)", and -1 puts the due date a day in the past.
            AssignmentSettings Due(double days) =>
                AssignmentSettings.NewAssignment(FSharpOption<AssignmentDueSettings>.Some(new AssignmentDueSettings(Instant.Now + TimeSpan.FromDays(days), false)));
            (TestAssignment[] Active, TestAssignment[] Past) BobsAssignments(Device bob)
            {
                // GetAssignments fills ActivePastAssignments with a pair of active and past lists,
                // read straight after the call.
                Assert.True(Run(bob.Comm.GetAssignments()).IsOk);
                var split = ServerCommData.ActivePastAssignments.Value;
                return (split.Item1.ToArray(), split.Item2.ToArray());
            }
            using (Start(state))
            {
                // Carries the assignment's Id from the admin's session to the later sessions that
                // edit and delete it.
                int taId;
                using (var ada = SignedIn("ada@hill.test", "Ada"))
                {
                    ClassWithBob(ada, inst);
                    var cls = ServerCommData.InstClasses.Value.ResultValue.Single();
                    Assert.True(Run(new TestCreatorVM(test, Me, inst.Id, ada.Comm).AssignQuestionSet(Due(2.1), cls.Id)).IsOk);
                    var list = new InstAssignmentsVM(inst.Id, ada.Comm);
                    Assert.True(Run(list.GetData()).IsOk);
                    taId = list.AssignedByMe.Value.Value.Single().Id;
                    Assert.Empty(list.OtherInstitutionalAssignments.Value.Value);
                }
                using (var tom = SignedIn("tom@hill.test", "Tom"))
                {
                    var list = new InstAssignmentsVM(inst.Id, tom.Comm);
                    Assert.True(Run(list.GetData()).IsOk);
                    Assert.Empty(list.AssignedByMe.Value.Value);
                    // The teacher assigned nothing, so the admin's assignment appears only among
                    // the other institutional assignments, with the assigner's full name.
                    Assert.Equal(("Quick test", "Ada Hill"), list.OtherInstitutionalAssignments.Value.Value.Select(a => (a.TestRecord.Title, a.AssignedBy.FullName)).Single());
                }
                using (var bob = SignedIn("bob@hill.test", "Bob"))
                {
                    var (active, past) = BobsAssignments(bob);
                    Assert.Empty(past);
                    using (var settings = new AssignmentSettingsVM(active.Single(), bob.Comm))
                        Assert.EndsWith("(in 2 days)", settings.DVMOpt.Value.DueText.Value.Value);
                }
                using (var ada = SignedIn("ada@hill.test", "Ada"))
                    Assert.Equal("Assignment saved", Run(new AssignmentEditorVM(taId, ada.Comm).Save(Due(-1))).ResultValue);
                using (var bob = SignedIn("bob@hill.test", "Bob"))
                {
                    var (active, past) = BobsAssignments(bob);
                    Assert.Empty(active);
                    using (var settings = new AssignmentSettingsVM(past.Single(), bob.Comm))
                        Assert.Null(settings.DVMOpt.Value.DueText.Value);
                }
                using (var ada = SignedIn("ada@hill.test", "Ada"))
                {
                    // Deleting through the editor removes it from the admin's list and, below,
                    // from the student's active assignments.
                    Assert.Equal("Test Assignment Deleted", Run(new AssignmentEditorVM(taId, ada.Comm).Delete()).ResultValue);
                    var list = new InstAssignmentsVM(inst.Id, ada.Comm);
                    Assert.True(Run(list.GetData()).IsOk);
                    Assert.Empty(list.AssignedByMe.Value.Value);
                }
                using (var bob = SignedIn("bob@hill.test", "Bob"))
                    Assert.Empty(BobsAssignments(bob).Active);
            }
        }

        /// <summary>
        /// Single throws when no element or more than one matches, so each lookup must name exactly
        /// one control.
        /// </summary>
        static T Find<T>(Element root, Func<T, bool> which) where T : Element =>
            global::Tests.Views.Window.Tree(root).OfType<T>().Single(which);

        static void Pick(Element root, string title, string item)
        {
            var picker = Find<Picker>(root, p => p.Title == title);
            // Selects by the item's index in the picker's items; IndexOf gives -1 when the item is
            // absent.
            picker.SelectedIndex = picker.Items.IndexOf(item);
        }

        static void Click(Element root, string text) => ((IButtonController)Find<Button>(root, b => b.Text == text)).SendClicked();

        /// <summary>
        /// An admin invites a student on the invitation page (and cancels it), invites a class from
        /// a list, and hands out a join code for a class that a newcomer joins with; the members
        /// page shows the class, changes a role, moves a student in and out of the class, removes
        /// the newcomer, and the code (listed again on the next visit) is withdrawn.
        /// </summary>
        [Fact]
        public void AnAdminInvitesHandsOutAJoinCodeAndManagesTheMembers()
        {
            // The invitation and join-code pages are real views, so the Forms host and its UI
            // context are set up before they are built.
            FormsHost.Host.Init();
            FormsHost.Host.Invoke(() => global::Views.XamarinHelpers.uiCtx);
            var state = School(out var inst);
            using (Start(state))
            {
                string code;
                using (var ada = SignedIn("ada@hill.test", "Ada"))
                {
                    Assert.True(Run(ada.Comm.CreateClass("9Z", inst.Id)).IsOk);
                    var admin = new AdminVM(ada.Comm, inst);
                    // Pending invitations as email:role, in the order Invites holds them.
                    string[] Invited() => admin.Invites.Value.Select(i => i.Item1 + ":" + i.Item2.Role).ToArray();

                    var invite = FormsHost.Host.Invoke(() => new global::Views.Admin.InviteUserToInstitutionV(admin.InviteUserVM));
                    FormsHost.Host.Invoke(() =>
                    {
                        // The popup's header heads its card.
                        Assert.Equal("Invite a user", global::Tests.Views.Window.Tree(invite).OfType<Label>().First().Text);
                        foreach (var (field, text) in new[] { ("First name", "Cy"), ("Last name", "Dale"), ("Email", "cy@hill.test") })
                            Find<Entry>(invite, e => e.Placeholder == field).Text = text;
                        Pick(invite, "Role", "Student");
                        Click(invite, "Invite");
                    });
                    // The Invite button's request completes asynchronously, so the list is polled
                    // until it holds one invitation.
                    Until(() => Invited().Length == 1);
                    Assert.Equal(new[] { "cy@hill.test:Student" }, Invited());
                    Assert.True(Run(admin.CancelInvite("cy@hill.test")).IsOk);
                    Assert.Empty(Invited());

                    var upload = admin.UploadUsersVM;
                    // One CSV text of two lines of first name, last name and email; the second
                    // address is given in upper case and is listed in lower case afterwards, and a
                    // null LoadUsersMsg is expected for these lines.
                    upload.LoadUsers(InvitationType.CreateADUser, new[] { "Dee,Eve,dee@hill.test\r\nFay,Gus,FAY@hill.test\r\n" });
                    Assert.Null(upload.LoadUsersMsg.Value);
                    // Invites both users into the admin's only class, taken from Classes.
                    Run(upload.AddMultipleUsers(FSharpOption<int>.Some(admin.Classes.Value.Single().Id)));
                    Until(() => Invited().Length == 2);
                    Assert.Equal(new[] { "dee@hill.test:Student", "fay@hill.test:Student" }, Invited());

                    var codes = admin.InviteCodesVM;
                    var codesV = FormsHost.Host.Invoke(() => new global::Views.Admin.InstitutionClassInviteCodeV(ada.Comm, codes, admin.Classes, global::Views.XamarinHelpers.DisplayAlert.None));
                    // Waits both for the codes to load and for the Class picker to list the class,
                    // because picking before its items arrive finds no index.
                    Until(() => codes.InviteCodes.Value != null && FormsHost.Host.Invoke(() => Find<Picker>(codesV, p => p.Title == "Class").Items.Contains("9Z")));
                    FormsHost.Host.Invoke(() => { Pick(codesV, "Class", "9Z"); Click(codesV, "Get code"); });
                    Until(() => codes.InviteCodes.Value.Value.Length == 1);
                    code = codes.InviteCodes.Value.Value.Single().Code;
                    Assert.Equal("9Z", codes.InviteCodes.Value.Value.Single().ClassName.Value);
                }
                using (var dan = SignedIn("dan@else.test", "Dan"))
                {
                    // A user with no invitation joins by the code alone and becomes a student.
                    Assert.True(Run(dan.Comm.JoinInstitutionUsingCode(code)).IsOk);
                    Assert.Equal(Role.Student, ServerCommData.CurrInstitutions.Value.Single().Role);
                }
                using (var fay = SignedIn("fay@hill.test", "Fay"))
                    Assert.True(Run(fay.Comm.AcceptInvitation(ServerCommData.CurrInvitations.Value.Single())).IsOk);
                using (var ada = SignedIn("ada@hill.test", "Ada"))
                {
                    // Classes are refreshed before the members page is built.
                    Assert.True(Run(ada.Comm.UpdateClasses.Invoke(null)).IsOk);
                    var members = new MembersAdminVM(ada.Comm, inst);
                    string[] Shown() => members.FilteredUsersByClass.Value.Select(t => t.Item1.Email + ":" + t.Item2.Role).ToArray();
                    // Five members: the admin, teacher and student, plus the two who joined
                    // through the code and the invitation.
                    Until(() => Shown().Length == 5);
                    // The members page's class picker: its items are what SelectClass takes the index of.
                    Assert.Equal(new[] { "All Classes", "9Z" }, members.AllClasses.Value);
                    // All Classes is index 0, so this selects index 1.
                    members.SelectClass(Array.IndexOf(members.AllClasses.Value, "9Z"));
                    Until(() => Shown().Length == 3);
                    // The class holds the admin and the two who joined through it, not the teacher
                    // or the seeded student.
                    Assert.Equal(new[] { "ada@hill.test:Admin", "dan@else.test:Student", "fay@hill.test:Student" }, Shown());

                    var dan = members.FilteredUsersByClass.Value.Single(t => t.Item1.Email == "dan@else.test").Item1;
                    Assert.True(Run(members.UpdateUserRole(dan.Id, Role.Teacher)).IsOk);
                    Until(() => Shown().Contains("dan@else.test:Teacher"));

                    var cls = ServerCommData.InstClasses.Value.ResultValue.Single();
                    // Its FilteredUsers pair splits members into those in the class (Item1) and
                    // the rest (Item2), which is why the student is taken from Item2 and then
                    // looked for in Item1.
                    var inClass = new ClassMembersVM(ada.Comm, members.MembersVM, cls);
                    string[] ClassShown() => inClass.FilteredUsers.Value.Item1.Select(t => t.Item1.Email).ToArray();
                    Until(() => ClassShown().Length == 3);
                    var bob = inClass.FilteredUsers.Value.Item2.Single(t => t.Item1.Email == "bob@hill.test").Item1;
                    // The add and remove calls return functions, and invoking them with null runs
                    // the request.
                    Run(inClass.AddUserToClassByUserId<Unit>(bob.Id).Invoke(null));
                    Until(() => ClassShown().Contains("bob@hill.test"));
                    Run(inClass.RemoveUserFromClass<Unit>(dan).Invoke(null));
                    Until(() => !ClassShown().Contains("dan@else.test"));
                    Assert.Equal(new[] { "ada@hill.test", "bob@hill.test", "fay@hill.test" }, ClassShown());

                    Assert.True(Run(members.DeleteUser(dan.Id)).IsOk);
                    Until(() => members.MembersVM.FilteredMembers.Value.All(t => t.Item1.Id != dan.Id));

                    // A new AdminVM loads the codes afresh, showing the code is still listed after
                    // the earlier page is gone.
                    var codes = new AdminVM(ada.Comm, inst).InviteCodesVM;
                    Until(() => codes.InviteCodes.Value != null);
                    Assert.Equal(code, codes.InviteCodes.Value.Value.Single().Code);
                    Run(codes.DeleteInviteCode(code));
                    Assert.Empty(codes.InviteCodes.Value.Value);
                }
                using (var eve = SignedIn("eve@else.test", "Eve"))
                    Assert.True(Run(eve.Comm.JoinInstitutionUsingCode(code)).IsError);
            }
        }
    }

    /// <summary>A student's answers on the assignment page of the app, and the markbook of the assignment.</summary>
    [Collection("App")]
    public class MarkbookTests
    {
        /// <summary>
        /// The markbook of an assignment counts what its student answered on the assignment page
        /// (the app started as the student's, the answers synced), and its CSV export holds the same marks.
        /// </summary>
        [Fact]
        public void TheMarkbookCountsAStudentsSyncedAnswersAndExportsThem()
        {
            var test = LocalDbTypesQueries.ContentLookup.TestByGuid(InstitutionTests.QuickTest).Item;
            var state = InstitutionTests.School(out var inst);
            // The running app is started for the student, while the admin uses separate devices
            // for setup and marking.
            using (var app = new Tests.App.RunningApp(state, "bob@hill.test", "Bob", "Hill"))
            {
                int taId;
                using (var ada = InstitutionTests.SignedIn("ada@hill.test", "Ada"))
                {
                    var cls = InstitutionTests.ClassWithBob(ada, inst);
                    Assert.True(Run(new TestCreatorVM(test, InstitutionTests.Me, inst.Id, ada.Comm).AssignQuestionSet(AssignmentSettings.NewAssignment(null), cls.Id)).IsOk);
                    taId = ((Response.TestAssignments)Run(ada.Comm.PostToServer.Invoke(Message.NewGetTestAssignmentsAtInstitution(inst.Id)))).Item.Single().Id;
                }

                var sc = app.App.sc;
                Assert.True(Run(sc.Login(AuthenticationProvider.Local)).IsOk);
                app.WaitFor<global::Views.Home.HomeView>();
                var window = new Tests.Views.Window(app.App);
                // Once signed in, the app fetches the student's assignments (the home page lists it); then its page is gone to.
                Assert.Contains("No due date", window.TextsShownWithin(10000, "No due date"));
                window.GoTo(global::Model.Navigation.NavPageRecord.NewAssignedTest(taId));
                // Question code of the item at the given position; the casts expect the items used
                // here to be questions.
                int Code(int item) => ((TestItem.QuestionItem)test.Items[item]).Item.Code;
                window.Click("Start");
                // Answers are typed as key strings: the first item is marked right and the third
                // wrong, the second is only opened and the fourth never visited.
                Assert.Equal("Right answer.", window.Answer(Code(0), "f0 2 x"));
                window.Click("›");
                window.Question(Code(1));
                window.Click("›");
                Assert.Equal("Wrong answer.", window.Answer(Code(2), "f0 5 5"));
                // Waits up to 20 seconds for every attempt to sync, because the markbook reads
                // only what reached the server; then logs out.
                InstitutionTests.Until(() => LocalDbTypesQueries.Attempts.GetAllUnsyncedAttempts().IsEmpty, 20000);
                Run(sc.Logout());

                using (var ada = InstitutionTests.SignedIn("ada@hill.test", "Ada"))
                {
                    var list = new InstAssignmentsVM(inst.Id, ada.Comm);
                    Assert.True(Run(list.GetData()).IsOk);
                    var results = new Results.ResultsVM(Results.ResultsViewType.NewTestAssignment(list.AssignedByMe.Value.Value.Single(), test), ada.Comm);
                    // Results load asynchronously, and StaticResultsVM stays null until they
                    // arrive.
                    InstitutionTests.Until(() => results.StaticResultsVM.Value != null);
                    var markbook = results.StaticResultsVM.Value.Value;
                    var row = markbook.UserAttemptsAndVMs.Single();
                    Assert.Equal("bob@hill.test", row.Item1.Email);
                    Assert.Equal(new[] { QuestionStatus.Correct, QuestionStatus.NotStarted, QuestionStatus.StartedNotOK, QuestionStatus.NotStarted },
                        row.Item2.Select(i => i.Item2.Status));
                    // Only the right answer scores a mark, so the marks are 1, 0, 0, 0.
                    Assert.Equal(new[] { 1.0, 0, 0, 0 }, row.Item2.Select(i => i.Item2.Score.Marks));

                    var csv = markbook.CsvFileSaveData().Content.Split('\n');
                    // Rows: question headers and Overall, the maximum mark of each and their
                    // total, the student's percent per question (blank where not started) and 25%
                    // overall from 1 of 4, a blank line, then the class and assigner.
                    Assert.Equal(new[] { ",Q1,Q2,Q3,Q4,Overall", ",1,1,1,1,4", "Bob Hill,100%,,0%,,25%", "", "Class:,9Z", "Assigned by:,Ada Hill" }, csv.Take(6));
                    // The report date changes with each run, so only its label is checked.
                    Assert.StartsWith("Report date:,", csv[6]);
                }
            }
        }
    }
}
