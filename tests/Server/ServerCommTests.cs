/*
 * Runs the app's ServerComm against the replacement backend over HTTP, one scenario per test. Each
 * test starts a backend on a ServerState that holds one institution with an admin and a student,
 * then signs in one Device at a time, each with its own empty general realm. The assertions read
 * what the calls leave behind: the shared ServerCommData signals, the local attempt and activity
 * tables and the stored row versions. Nested using blocks dispose the device, which logs out,
 * before the backend stops.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Xunit;
using FSUtils;
using LocalDbTypesQueries;
using Model.Activity;
using Model.UsersAndInstitutions;
using Questions;
using ReplacementBackend;
using ServerComm;
using Tests.LocalDb;
using static Model.ApiMessage;
using static Tests.Server.Servers;

namespace Tests.Server
{
    /// <summary>The app's ServerComm against the replacement backend, through the sign-in stand-in.</summary>
    [Collection("General realm")]
    public class ServerCommTests
    {
        /// <summary>
        /// The parameter only makes xUnit supply the shared realm fixture for this collection;
        /// nothing is kept from it.
        /// </summary>
        public ServerCommTests(GeneralRealm realm) { }

        /// <summary>
        /// The institution is handed back through the out parameter so that tests can pass its Id
        /// to class calls.
        /// </summary>
        static ServerState School(out Institution inst)
        {
            var state = new ServerState();
            inst = state.AddInstitution("Hill School");
            state.AddMember(inst.Id, "ada@hill.test", Role.Admin);
            state.AddMember(inst.Id, "bob@hill.test", Role.Student);
            return state;
        }

        /// <summary>
        /// Fails the test right here if sign-in does not come back Ok, so callers always get an
        /// authenticated device.
        /// </summary>
        static Device SignedIn(string email, string first)
        {
            var d = new Device(email, first, "Hill");
            Assert.True(Run(d.Comm.Login(AuthenticationProvider.Local)).IsOk);
            return d;
        }

        /// <summary>
        /// Asks the server directly, bypassing the local cache; the cast throws if the server
        /// answers with a response of any other kind.
        /// </summary>
        static string[] MyClassesOnServer(Device d) =>
            ((Response.Classes)Run(d.Comm.PostToServer.Invoke(Message.GetMyClasses))).Item.Select(c => c.Name).ToArray();

        /// <summary>
        /// Reads the class list that ServerComm caches locally, as opposed to MyClassesOnServer, so
        /// each test can check that both agree.
        /// </summary>
        static string[] StoredClasses() => ServerCommData.InstClasses.Value.ResultValue.Select(c => c.Name).ToArray();

        /// <summary>
        /// Folds the row version bytes big-endian into one number: bytes 0x01, 0x02 give 0x0102,
        /// which is 258. Only the last eight bytes survive the shifts.
        /// </summary>
        static ulong Version(RowVersion rv) => rv.Data.Aggregate(0UL, (v, b) => (v << 8) | b);

        [Fact]
        public void SignInThenUserDataAndInstitutionsArrive()
        {
            // The backend is disposed last, after the device has logged out against it.
            using (Start(School(out var inst)))
            using (var ada = SignedIn("ada@hill.test", "Ada"))
            {
                Assert.True(ada.Comm.AuthStore.IsAuthenticated.Value);
                Assert.True(Run(ada.Comm.GetMyInstitutionsAndUserData()).IsOk);

                var user = ServerCommData.UserData.Value.Value;
                Assert.Equal(("Ada", "Hill", "ada@hill.test"), (user.FirstName, user.LastName, user.Email));
                var status = Assert.Single(ServerCommData.CurrInstitutions.Value);
                Assert.Equal(("Hill School", Role.Admin), (status.Institution.Name, status.Role));
                // With a single membership, that membership becomes the current institution.
                Assert.Equal(inst.Id, ServerCommData.CurrentInstitutionalStatus.Value.Value.Institution.Id);
                Assert.True(ServerCommData.IsAdmin.Value);
            }
        }

        [Fact]
        public void TokensTheServerDidNotSignAndLoggedOutRequestsAreRefused()
        {
            using (Start(School(out _)))
            {
                // This device signs its tokens with a secret the server does not share, so sign-in
                // fails and no user data is stored.
                using (var forger = new Device("ada@hill.test", "Ada", "Hill", new byte[] { 1, 2, 3 }))
                {
                    Assert.True(Run(forger.Comm.Login(AuthenticationProvider.Local)).IsError);
                    Assert.True(Run(forger.Comm.GetMyInstitutionsAndUserData()).IsError);
                    Assert.Null(ServerCommData.UserData.Value);
                }
                // After an explicit logout the signals are cleared, and a raw post carrying no
                // session is refused.
                using (var ada = SignedIn("ada@hill.test", "Ada"))
                {
                    Assert.True(Run(ada.Comm.GetMyInstitutionsAndUserData()).IsOk);
                    Run(ada.Comm.Logout());
                    Assert.False(ada.Comm.AuthStore.IsAuthenticated.Value);
                    Assert.Null(ServerCommData.UserData.Value);
                    Assert.Empty(ServerCommData.CurrInstitutions.Value);
                    Assert.True(Run(ada.Comm.PostToServer.Invoke(Message.GetUserData)).IsError);
                }
            }
        }

        [Fact]
        public void AClassIsCreatedRenamedAndRemovedAndTheListFollows()
        {
            using (Start(School(out var inst)))
            {
                // The student is signed in and out before the admin, because only one device may
                // be open at a time.
                using (var bob = SignedIn("bob@hill.test", "Bob"))
                {
                    // A student may not make a class.
                    Assert.Equal("Only teachers and admins may do this.", Run(bob.Comm.CreateClass("9Z", inst.Id)).ErrorValue);
                }
                using (var ada = SignedIn("ada@hill.test", "Ada"))
                {
                    Assert.True(Run(ada.Comm.CreateClass("9Z", inst.Id)).IsOk);
                    Assert.Equal(new[] { "9Z" }, StoredClasses());
                    Assert.Equal(new[] { "9Z" }, MyClassesOnServer(ada));
                    // The cached class object is passed back unchanged to the later rename and
                    // remove calls.
                    var created = ServerCommData.InstClasses.Value.ResultValue.Single();

                    Assert.True(Run(ada.Comm.RenameClass(created, inst.Id, "9Y")).IsOk);
                    Assert.Equal(new[] { "9Y" }, StoredClasses());
                    Assert.Equal(new[] { "9Y" }, MyClassesOnServer(ada));

                    // A class named at the wrong institution is left alone.
                    var renamed = ServerCommData.InstClasses.Value.ResultValue.Single();
                    // The id is cast back to short to match the parameter; one past the real
                    // institution names a wrong one.
                    Assert.True(Run(ada.Comm.RemoveClass(renamed, (short)(inst.Id + 1))).IsError);

                    Assert.True(Run(ada.Comm.RemoveClass(renamed, inst.Id)).IsOk);
                    Assert.Empty(StoredClasses());
                    Assert.Empty(MyClassesOnServer(ada));
                }
            }
        }

        [Fact]
        public void ASyncOfAttemptsAndActivitiesAdvancesTheRowVersionsAndReachesAnotherDevice()
        {
            // Five minutes apart; both instants later bound the query that the second device runs.
            var t0 = Instant.FromDateTimeOffset(new DateTimeOffset(2021, 3, 1, 9, 0, 0, TimeSpan.Zero));
            var t1 = Instant.FromDateTimeOffset(new DateTimeOffset(2021, 3, 1, 9, 5, 0, TimeSpan.Zero));
            var activity = new TimedActivity(Activity.NewAttempt(AttemptContext.NewQuestionSet(Guid.NewGuid())), t0);
            using (Start(School(out _)))
            {
                using (var laptop = SignedIn("bob@hill.test", "Bob"))
                {
                    // A new device realm holds no row version until its first sync.
                    Assert.Null(global::LocalDb.Dictionary.getRowVersion());
                    Attempts.AddAttempt(new QorSampledRQLAttempt(QorSampledRQLId.NewQ(1), 0, t0, QPAns.NewInt(2), false));
                    Activities.AddTimedActivity(activity);
                    Run(laptop.Comm.SyncAll());

                    Assert.Empty(Attempts.GetAllUnsyncedAttempts());
                    Assert.Empty(Activities.GetAllUnsyncedActivities());
                    // Recorded so that the next sync can be shown to move the version strictly
                    // forward.
                    var first = Version(global::LocalDb.Dictionary.getRowVersion());
                    Assert.NotNull(global::LocalDb.Dictionary.getActivityRowVersion());

                    Attempts.AddAttempt(new QorSampledRQLAttempt(QorSampledRQLId.NewQ(1), 0, t1, QPAns.NewInt(3), false));
                    Run(laptop.Comm.SyncAll());
                    Assert.True(Version(global::LocalDb.Dictionary.getRowVersion()) > first);
                }
                // A second device with a fresh realm has to obtain both attempts and the activity
                // from the server alone.
                using (var phone = SignedIn("bob@hill.test", "Bob"))
                {
                    Run(phone.Comm.SyncAll());
                    // Sorted by timestamp, since the query's order is not asserted; the range t0
                    // to t1 takes in both attempts.
                    var answers = Attempts.GetAttempts(1, false, t0, t1).OrderBy(a => a.Timestamp).Select(a => a.Answer);
                    Assert.Equal(new[] { QPAns.NewInt(2), QPAns.NewInt(3) }, answers);
                    Assert.Empty(Attempts.GetAllUnsyncedAttempts());
                    Assert.True(Activities.GetActivity(activity.Activity).IsValueSome);
                }
            }
        }

        [Fact]
        public void AnAccessCodeTheServerRefusesGivesItsMessage()
        {
            // The server's refusal text is passed through to the caller unchanged.
            using (Start(School(out _)))
            using (var ada = SignedIn("ada@hill.test", "Ada"))
                Assert.Equal("Unknown access code.", Run(ada.Comm.ActivateSubscription("ABCDE-12345")).ErrorValue);
        }

        [Fact]
        public void TheUpdateCheckAlertsOnlyWhenTheServersLatestVersionIsNewer()
        {
            var state = new ServerState();
            using (Start(state))
            {
                // Runs one update check: the display callback records the alert's message and
                // answers false, and the store callback does nothing. The result is null if no
                // alert arrives within waitMs.
                string CheckAlert(int waitMs)
                {
                    var alert = new TaskCompletionSource<string>();
                    var display = FuncConvert.FromFunc<Tuple<string, string, bool>, FSharpAsync<bool>>(t =>
                    {
                        alert.TrySetResult(t.Item2);
                        return FSharpAsync.AwaitTask(Task.FromResult(false));
                    });
                    var store = FuncConvert.FromFunc<Unit, FSharpAsync<Unit>>(_ => ExtraTopLevelOperators.DefaultAsyncBuilder.Zero());
                    Assert.True(Run(global::ViewModel.UpdateCheck.checkForUpdates(display, store, PlatformType.OS.Droid)).IsOk);
                    return alert.Task.Wait(waitMs) ? alert.Task.Result : null;
                }

                // No alert is expected here, so the short wait only bounds how long the test takes
                // to show its absence.
                Assert.Null(CheckAlert(300));
                var current = AppVersions.currentVersion;
                // One build above the app's own version makes the server's latest version newer.
                state.LatestVersion = new Version(current.Major, current.Minor, current.Build + 1);
                Assert.Equal("There is a new version of this app available. Would you like to update now?", CheckAlert(10000));
            }
        }
    }
}
