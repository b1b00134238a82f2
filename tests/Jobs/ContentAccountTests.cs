/*
 * Tests the account page's view model against the replacement backend. One account belongs to two
 * institutions, and its list of other memberships changes as the current institution is switched.
 * Deleting answer data removes the local attempts and recent items of an answer that was already
 * synced, and a second device of the same account does not get them back. The local store is
 * shared through the general realm collection, and the current institution is read from the static
 * ServerCommData.
 */
using System;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Xunit;
using EduTypes;
using FSUtils;
using LocalDbTypesQueries;
using Model.UsersAndInstitutions;
using Questions;
using ReplacementBackend;
using Tests.LocalDb;
using Tests.Server;
using static Tests.Server.Servers;

namespace Tests.Jobs
{
    /// <summary>The account page's view model: the user's other institutions, and removing the user's answer data.</summary>
    [Collection("General realm")]
    public class ContentAccountTests
    {
        /// <summary>
        /// The fixture is taken only so that the test runs in the collection that shares the
        /// general realm; it is not used.
        /// </summary>
        public ContentAccountTests(GeneralRealm realm) { }

        [Fact]
        public void OtherMembershipsFollowTheCurrentInstitutionAndDeletingAnswersRemovesThemEverywhere()
        {
            var state = new ServerState();
            var hill = state.AddInstitution("Hill School");
            var dale = state.AddInstitution("Dale College");
            // The same email is added to both institutions with different roles, which gives one
            // account two memberships.
            state.AddMember(hill.Id, "ada@hill.test", Role.Admin, "Ada", "Hill");
            state.AddMember(dale.Id, "ada@hill.test", Role.Teacher, "Ada", "Hill");
            var t0 = Instant.FromDateTimeOffset(new DateTimeOffset(2021, 4, 1, 9, 0, 0, TimeSpan.Zero));
            using (Start(state))
            {
                using (var laptop = new Device("ada@hill.test", "Ada", "Hill"))
                {
                    Assert.True(Run(laptop.Comm.Login(AuthenticationProvider.Local)).IsOk);
                    Assert.True(Run(laptop.Comm.GetMyInstitutionsAndUserData()).IsOk);
                    var account = new global::ViewModel.Account.AccountVM(laptop.Comm);
                    // others() reads the observable's value again on each call, so every assert
                    // sees the state left by the previous step.
                    string[] others() => account.OtherInstitutalMemberships.Value.Select(s => s.Institution.Name).ToArray();
                    // After sign-in the current institution is Hill School, so the other
                    // memberships hold only Dale College.
                    Assert.Equal("Hill School", ServerComm.ServerCommData.CurrentInstitutionalStatus.Value.Value.Institution.Name);
                    Assert.Equal(new[] { "Dale College" }, others());
                    // Making Dale's membership current flips the list to Hill School.
                    laptop.Comm.SetCurrentInstitutionalStatus(FSharpOption<InstitutionalStatus>.Some(ServerComm.ServerCommData.CurrInstitutions.Value.Single(s => s.Institution.Id == dale.Id)));
                    Assert.Equal(new[] { "Hill School" }, others());

                    // Records an answer of 56 to question 3 and puts that question in the recent
                    // items, so the deletion has both kinds of data to clear.
                    Attempts.AddAttempt(new QorSampledRQLAttempt(QorSampledRQLId.NewQ(3), 0, t0, QPAns.NewInt(56), false));
                    global::LocalDb.Dictionary.saveRecentItems(ListModule.OfArray(new[] { SearchResult.NewQuestion(ContentLookup.QuestionByCode(3).Value.ToQuestionRecord) }));
                    Run(laptop.Comm.SyncAll());
                    // No attempts remain unsynced, so the attempt reached the backend and the
                    // deletion has to remove it there as well as locally.
                    Assert.Empty(Attempts.GetAllUnsyncedAttempts());

                    // The attempts are checked over the full time range, so any surviving attempt
                    // of question 3 would show up.
                    Run(account.DeleteUserAttempts());
                    Assert.Empty(Attempts.GetAttempts(3, false, Instant.MinValue, Instant.MaxValue));
                    Assert.Empty(global::LocalDb.Dictionary.loadRecentItems());

                    Run(laptop.Comm.Logout());
                    // Once signed out, the account has no memberships, so the list is empty.
                    Assert.Empty(others());
                }
                // Nor do the answers come back to another device of the account.
                using (var phone = new Device("ada@hill.test", "Ada", "Hill"))
                {
                    Assert.True(Run(phone.Comm.Login(AuthenticationProvider.Local)).IsOk);
                    // The second device syncs from the same backend, so an attempt that was still
                    // stored there would come back here.
                    Run(phone.Comm.SyncAll());
                    Assert.Empty(Attempts.GetAttempts(3, false, Instant.MinValue, Instant.MaxValue));
                }
            }
        }
    }
}
