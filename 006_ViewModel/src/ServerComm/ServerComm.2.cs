using System;
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Model.UsersAndInstitutions;
using ServerComm.Helpers;
using TextResult = Microsoft.FSharp.Core.FSharpResult<string, string>;
using UnitResult = Microsoft.FSharp.Core.FSharpResult<Microsoft.FSharp.Core.Unit, string>;
using ClassUsersResult = Microsoft.FSharp.Core.FSharpResult<System.Tuple<Model.UsersAndInstitutions.User, Model.UsersAndInstitutions.Role>[], string>;

namespace ServerComm
{
    [Serializable]
    public partial class ServerComm
    {
        /// <summary>
        /// The shared Communicate path writes server replies into ServerCommDataStore. Methods
        /// below read their result from there after the call completes.
        /// </summary>
        internal ServerResponder responder;

        internal Authentication.AuthenticationStore authStore;

        /// <summary>
        /// Each of the FSharpFunc properties below builds a new wrapper on every get. Invoking the
        /// wrapper returns a fresh async that does nothing until it is run.
        /// </summary>
        public FSharpFunc<Model.ApiMessage.Message, FSharpAsync<Model.ApiMessage.Response>> PostToServer
        {
            get { return this.responder.PostToServer; }
        }

        public FSharpFunc<Unit, FSharpAsync<TextResult>> UpdateClasses
        {
            get { return FSharpFunc<Unit, FSharpAsync<TextResult>>.FromConverter(_ => this.updateClasses()); }
        }

        public FSharpFunc<Unit, FSharpAsync<Unit>> UpdateMyClasses
        {
            get { return FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ => this.updateMyClasses()); }
        }

        public FSharpFunc<Model.Subscriptions.InAppReceipt, FSharpAsync<UnitResult>> VerifyInAppPurchase
        {
            get { return FSharpFunc<Model.Subscriptions.InAppReceipt, FSharpAsync<UnitResult>>.FromConverter(iar => this.verifyInAppPurhase(iar)); }
        }

        private static FSharpList<Communication> CommList(params Communication[] communications)
        {
            return ListModule.OfArray(communications);
        }

        /// <summary>
        /// The task factory is called only when the returned async is started, and again on every
        /// start. Without Delay the request would be sent at construction time, once only.
        /// </summary>
        private static FSharpAsync<T> Deferred<T>(Func<Task<T>> work)
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
                FSharpFunc<Unit, FSharpAsync<T>>.FromConverter(_ => FSharpAsync.AwaitTask(work())));
        }

        /// <summary>
        /// Starts the computation at once, with default task options and no cancellation token.
        /// </summary>
        private static Task<T> AsTask<T>(FSharpAsync<T> computation)
        {
            return FSharpAsync.StartAsTask(computation, null, null);
        }

        /// <summary>
        /// The user list comes from ServerCommDataStore.classUsers after the exchange, not from the
        /// Communicate result. The communication must finish before the store is read.
        /// </summary>
        public FSharpAsync<ClassUsersResult> GetClassUsers(int classId)
        {
            return Deferred<ClassUsersResult>(async () =>
            {
                var currInstStatus = ServerCommDataStore.currInstStatus.Value;
                if (currInstStatus == null)
                    return ClassUsersResult.NewError("No current institution");
                var gcu = ServerCommunications.getClassUsersComm(currInstStatus.Value.Institution.Id, classId);
                var gcur = await AsTask(this.responder.Communicate(CommList(gcu)));
                if (gcur.IsError)
                    return ClassUsersResult.NewError(gcur.ErrorValue);
                var classUsers = ServerCommDataStore.classUsers.Value;
                if (classUsers.IsOk)
                    return ClassUsersResult.NewOk(MapModule.ToArray(classUsers.ResultValue.Item2));
                return ClassUsersResult.NewError(string.Format("Tried to get class users but got reported error {0}", classUsers.ErrorValue));
            });
        }

        public FSharpAsync<UnitResult> GetAssignments()
        {
            var currInstStatus = ServerCommDataStore.currInstStatus.Value;
            // With no current institution this returns Ok without contacting the server. The
            // institution is read when GetAssignments is called, not when the returned async runs.
            if (currInstStatus == null)
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Return(UnitResult.NewOk(null));
            var gau = ServerCommunications.getAssignmentsComm(currInstStatus.Value.Institution.Id);
            return this.responder.Communicate(CommList(gau));
        }

        public FSharpFunc<Unit, FSharpAsync<UnitResult>> SyncActivities
        {
            get { return FSharpFunc<Unit, FSharpAsync<UnitResult>>.FromConverter(_ => this.syncActivities()); }
        }

        /// <summary>
        /// The steps run strictly in order, each awaiting the previous one. The Result values are
        /// not inspected, so a failed step does not stop the later ones, and SyncAll itself never
        /// reports failure.
        /// </summary>
        public FSharpAsync<Unit> SyncAll()
        {
            return Deferred<Unit>(async () =>
            {
                await AsTask(this.updateMyClasses());
                await AsTask(this.GetAssignments());
                await AsTask(this.SyncActivities.Invoke(null));
                return null;
            });
        }

        /// <summary>
        /// Fire-and-forget: returns as soon as SyncAll is queued. Errors are not reported back to
        /// the caller.
        /// </summary>
        public FSharpFunc<Unit, Unit> StartSync
        {
            get
            {
                return FSharpFunc<Unit, Unit>.FromConverter(_ =>
                {
                    FSharpAsync.Start(this.SyncAll(), null);
                    return null;
                });
            }
        }

        /// <summary>
        /// On success the class list is refreshed and searched by id. The Ok text is the class name
        /// still on the server, or "" when the class is gone, which is the expected result after
        /// removal.
        /// </summary>
        public FSharpAsync<TextResult> RemoveClass(Class c, short instId)
        {
            return Deferred<TextResult>(async () =>
            {
                var comm = ServerCommunications.removeClassComm(c.Id, instId);
                if (comm == null)
                    return TextResult.NewError("Unable to send request");
                var res = await AsTask(this.responder.Communicate(CommList(comm.Value)));
                if (res.IsError)
                    return TextResult.NewError(res.ErrorValue);
                // Refreshing writes ServerCommDataStore.institutionClasses, which is read on the
                // next line. The refresh's own Result is not checked; only the store's state is.
                await AsTask(this.updateClasses());
                var institutionClasses = ServerCommDataStore.institutionClasses.Value;
                if (institutionClasses.IsError)
                    return TextResult.NewError(institutionClasses.ErrorValue);
                var ic = institutionClasses.ResultValue.FirstOrDefault(cls => cls.Id == c.Id);
                return TextResult.NewOk(ic == null ? "" : ic.Name);
            });
        }

        /// <summary>
        /// Same flow as RemoveClass. The returned name is whatever the server holds after the
        /// rename.
        /// </summary>
        public FSharpAsync<TextResult> RenameClass(Class c, short instId, string name)
        {
            return Deferred<TextResult>(async () =>
            {
                var comm = ServerCommunications.renameClassComm(c.Id, instId, name);
                if (comm == null)
                    return TextResult.NewError("Unable to send request");
                var res = await AsTask(this.responder.Communicate(CommList(comm.Value)));
                if (res.IsError)
                    return TextResult.NewError(res.ErrorValue);
                await AsTask(this.updateClasses());
                var institutionClasses = ServerCommDataStore.institutionClasses.Value;
                if (institutionClasses.IsError)
                    return TextResult.NewError(institutionClasses.ErrorValue);
                var ic = institutionClasses.ResultValue.FirstOrDefault(cls => cls.Id == c.Id);
                return TextResult.NewOk(ic == null ? "" : ic.Name);
            });
        }

        /// <summary>
        /// deleteTestComm returns a communication directly rather than an option, so there is no
        /// "Unable to send request" case here.
        /// </summary>
        public FSharpAsync<TextResult> DeleteTest(EduTypes.TestRecord tr)
        {
            return Deferred<TextResult>(async () =>
            {
                var comm = ServerCommunications.deleteTestComm(tr.courseItemId, tr.testKey);
                var res = await AsTask(this.responder.Communicate(CommList(comm)));
                if (res.IsError)
                    return TextResult.NewError(res.ErrorValue);
                return TextResult.NewOk(string.Empty);
            });
        }

        public FSharpAsync<Unit> Logout()
        {
            return this.authStore.Logout.Invoke(null);
        }

        public FSharpAsync<UnitResult> GetMyInstitutionsAndUserData()
        {
            return this.responder.Communicate(CommList(ServerCommunications.getUserDataComm, ServerCommunications.getMyInstitutionsComm));
        }

        public Authentication.AuthenticationStore AuthStore
        {
            get { return this.authStore; }
        }

        public FSharpAsync<FSharpResult<Unit, Authentication.LoginError>> Login(AuthenticationProvider authProvider)
        {
            return this.login(authProvider);
        }

        public void SetLoginOperation(FSharpOption<FSharpAsync<Unit>> loginOp)
        {
            ServerCommDataStore.loginOperation = loginOp;
        }

        /// <summary>
        /// Only an Invited status carries the invite time the server expects. Any other status
        /// fails before anything is sent.
        /// </summary>
        public FSharpAsync<UnitResult> AcceptInvitation(InstitutionalStatus @is)
        {
            return Deferred<UnitResult>(async () =>
            {
                if (!@is.Status.IsInvited)
                    return UnitResult.NewError("Not in an invited state");
                var inviteDateTime = ((AccessStatus.Invited)@is.Status).Item;
                var temp = ServerCommunications.acceptInvitationComm(@is.Institution.Id, inviteDateTime);
                if (temp == null)
                    return UnitResult.NewError("Unable to form communication");
                var acceptInvitation = await AsTask(this.responder.Communicate(CommList(temp.Value)));
                if (acceptInvitation.IsError)
                    return UnitResult.NewError(acceptInvitation.ErrorValue);
                // Institutions are fetched again so the stored status reflects the accepted
                // invitation. The method's result is that fetch's result.
                return await AsTask(this.responder.Communicate(CommList(ServerCommunications.getMyInstitutionsComm)));
            });
        }

        /// <summary>
        /// Switching institution marks the class list as refreshing (an Error value) and empties
        /// the assignments, so data from the previous institution is not shown under the new one.
        /// </summary>
        public void SetCurrentInstitutionalStatus(FSharpOption<InstitutionalStatus> iso)
        {
            ServerCommDataStore.currInstStatus.Value = iso;
            ServerCommDataStore.institutionClasses.Value = FSharpResult<FSharpSet<Class>, string>.NewError("Refreshing classes");
            ServerCommDataStore.currAssignments.Value = ImmutableArray.Create<Questions.TestAssignment>();
        }

        public FSharpAsync<TextResult> ActivateSubscription(string validCode)
        {
            return this.activateSubscription(validCode);
        }

        public FSharpAsync<UnitResult> JoinInstitutionUsingCode(string code)
        {
            var instComms = CommList(
                ServerCommunications.useInstitutionJoinCode(code),
                ServerCommunications.getMyInstitutionsComm);
            return this.responder.Communicate(instComms);
        }

        public FSharpAsync<UnitResult> UpdateSubscriptions()
        {
            return this.responder.Communicate(CommList(
                ServerCommunications.getOwnedAccessesComm,
                ServerCommunications.getPurchasableSubscriptionsComm));
        }

        public FSharpAsync<EduTypes.ContentResult<EduTypes.Content>> tryGetContentAndAuth(EduTypes.ContentByCode cbc)
        {
            return Deferred<EduTypes.ContentResult<EduTypes.Content>>(async () =>
            {
                var comm = ServerCommunications.tryGetContentAndAuthComm(cbc);
                var res = await AsTask(this.responder.Communicate(CommList(comm)));
                if (res.IsError)
                    return EduTypes.ContentResult<EduTypes.Content>.NewError(res.ErrorValue);
                // The stored content result is shared by all content requests. It is used only if
                // its request code matches this call's code and a sequence hash is present.
                // Otherwise it may belong to another request, and the fall-through error is
                // returned.
                var contentRequestResult = ServerCommDataStore.contentRequestResult.Value;
                if (contentRequestResult != null)
                {
                    var request = contentRequestResult.Value.Item1;
                    var result = contentRequestResult.Value.Item2;
                    var cSeqHash = request.Item1;
                    var cCode = request.Item2;
                    if (cSeqHash != null && object.Equals(cCode, cbc.contentCode))
                    {
                        if (result.IsOk)
                            return EduTypes.ContentResult<EduTypes.Content>.NewOk(
                                new EduTypes.Content(cSeqHash.Value, cCode, result.ResultValue));
                        return EduTypes.ContentResult<EduTypes.Content>.NewError(result.ErrorValue);
                    }
                }
                return EduTypes.ContentResult<EduTypes.Content>.NewError("Unknown error: Communications failed without failing");
            });
        }

        public FSharpAsync<EduTypes.ContentResult<EduTypes.PreviewableContent>> tryGetPreviewableContentAndAuth(EduTypes.ContentByCode cbc)
        {
            return Deferred<EduTypes.ContentResult<EduTypes.PreviewableContent>>(async () =>
            {
                var comm = ServerCommunications.tryGetPreviewableContentAndAuthComm(cbc);
                var res = await AsTask(this.responder.Communicate(CommList(comm)));
                if (res.IsError)
                    return EduTypes.ContentResult<EduTypes.PreviewableContent>.NewError(res.ErrorValue);
                var contentRequestResult = ServerCommDataStore.contentRequestResult.Value;
                if (contentRequestResult != null)
                {
                    var request = contentRequestResult.Value.Item1;
                    var result = contentRequestResult.Value.Item2;
                    var cSeqHash = request.Item1;
                    var cCode = request.Item2;
                    // Unlike tryGetContentAndAuth, the request's third item is also carried into
                    // the result.
                    var multi = request.Item3;
                    if (cSeqHash != null && object.Equals(cCode, cbc.contentCode))
                    {
                        if (result.IsOk)
                            return EduTypes.ContentResult<EduTypes.PreviewableContent>.NewOk(
                                new EduTypes.PreviewableContent(cSeqHash.Value, cCode, multi, result.ResultValue));
                        return EduTypes.ContentResult<EduTypes.PreviewableContent>.NewError(result.ErrorValue);
                    }
                }
                return EduTypes.ContentResult<EduTypes.PreviewableContent>.NewError("Unknown error: Communications failed without error");
            });
        }

        public FSharpAsync<FSharpValueOption<Questions.TestItem>> tryGetTestItem(EduTypes.TestItemByCode tibc)
        {
            return Deferred<FSharpValueOption<Questions.TestItem>>(async () =>
            {
                var comm = ServerCommunications.tryGetTestItemComm(tibc);
                var res = await AsTask(this.responder.Communicate(CommList(comm)));
                // Communication errors and a missing item both surface as ValueNone, so the caller
                // cannot tell them apart.
                if (res.IsError)
                    return FSharpValueOption<Questions.TestItem>.ValueNone;
                return ServerCommDataStore.testRequestResult.Value;
            });
        }

        /// <summary>
        /// The new class is found by name after refresh, not by id. If several classes share the
        /// name, the first one found in the set is returned. "-1" is returned when none matches.
        /// </summary>
        public FSharpAsync<TextResult> CreateClass(string className, short instId)
        {
            return Deferred<TextResult>(async () =>
            {
                var comm = ServerCommunications.createClassComm(className, instId);
                if (comm == null)
                    return TextResult.NewError("Unable to send request");
                var res = await AsTask(this.responder.Communicate(CommList(comm.Value)));
                if (res.IsError)
                    return TextResult.NewError(res.ErrorValue);
                await AsTask(this.updateClasses());
                var institutionClasses = ServerCommDataStore.institutionClasses.Value;
                if (institutionClasses.IsError)
                    return TextResult.NewError(institutionClasses.ErrorValue);
                var ic = institutionClasses.ResultValue.FirstOrDefault(cls => cls.Name == className);
                return TextResult.NewOk(ic == null ? "-1" : ic.Id.ToString());
            });
        }

        internal FSharpAsync<FSharpResult<Unit, Authentication.LoginError>> createOrUpdateUser(string accessToken, UserInfo userInfo)
        {
            return Deferred<FSharpResult<Unit, Authentication.LoginError>>(async () =>
            {
                // The avatar is only sent when creating a user; updateUserComm does not take it.
                var avatarBase64 = userInfo.avatarBase64 == null
                    ? Communications.ProfilePicture.GetPicture()
                    : userInfo.avatarBase64;
                bool stillCurrent;
                Communication authComm;
                if (this.authStore.ExistsUser == null)
                {
                    stillCurrent = false;
                    authComm = ServerCommunications.createUserComm(accessToken, userInfo, avatarBase64);
                }
                else
                {
                    stillCurrent = true;
                    authComm = ServerCommunications.updateUserComm(accessToken, userInfo);
                }
                var authCommRes = await AsTask(this.responder.Communicate(CommList(authComm)));
                if (authCommRes.IsError)
                    return FSharpResult<Unit, Authentication.LoginError>.NewError(Authentication.LoginError.NewServerError(authCommRes.ErrorValue));
                // If the stored access token changed while waiting, this reply belongs to a
                // superseded login, and NoMatch is returned.
                if (this.authStore.AuthInfo.AccessToken != accessToken)
                    return FSharpResult<Unit, Authentication.LoginError>.NewError(Authentication.LoginError.NoMatch);
                // A newly created user is reported as SessionRestart even though creation
                // succeeded. Only an update of an existing user yields Ok.
                if (!stillCurrent)
                    return FSharpResult<Unit, Authentication.LoginError>.NewError(Authentication.LoginError.SessionRestart);
                return FSharpResult<Unit, Authentication.LoginError>.NewOk(null);
            });
        }

        internal FSharpAsync<TextResult> updateClasses()
        {
            return Deferred<TextResult>(async () =>
            {
                var comm = ServerCommunications.getInstitutionClasses;
                // A missing communication is reported as "No classes found" rather than as a send
                // failure.
                if (comm == null)
                    return TextResult.NewError("No classes found");
                var res = await AsTask(this.responder.Communicate(CommList(comm.Value)));
                if (res.IsError)
                    return TextResult.NewError(res.ErrorValue);
                var institutionClasses = ServerCommDataStore.institutionClasses.Value;
                if (institutionClasses.IsError)
                    return TextResult.NewError(institutionClasses.ErrorValue);
                return TextResult.NewOk(string.Format("{0} classes found", institutionClasses.ResultValue.Count));
            });
        }

        /// <summary>
        /// No result is returned. A missing communication or a server error is silently ignored.
        /// </summary>
        internal FSharpAsync<Unit> updateMyClasses()
        {
            return Deferred<Unit>(async () =>
            {
                var comm = ServerCommunications.getMyClasses;
                if (comm == null)
                    return null;
                await AsTask(this.responder.Communicate(CommList(comm.Value)));
                return null;
            });
        }

        internal FSharpAsync<UnitResult> verifyInAppPurhase(Model.Subscriptions.InAppReceipt inAppReceipt)
        {
            return Deferred<UnitResult>(async () =>
            {
                var comm = ServerCommunications.verifyInAppPurchase(inAppReceipt);
                if (comm == null)
                    return UnitResult.NewError("Unable to send request");
                var res = await AsTask(this.responder.Communicate(CommList(comm.Value)));
                if (res.IsError)
                    return UnitResult.NewError(res.ErrorValue);
                var iar = ServerCommDataStore.inAppReceipt.Value;
                if (iar == null)
                    return UnitResult.NewError("Could not find inAppReceipt to verify");
                var verified = ServerCommDataStore.isInAppReceiptVerified.Value;
                if (verified.IsError)
                    return UnitResult.NewError(verified.ErrorValue);
                var ivr = verified.ResultValue;
                var receipt = iar.Value;
                // Verified only if the verified list has as many entries as the receipt passed in,
                // and its last entry equals the last entry of the stored receipt. Example: a
                // 3-entry receipt needs 3 verified entries whose third matches the stored third
                // entry.
                if (ivr.Length != inAppReceipt.Length || !object.Equals(ivr[ivr.Length - 1], receipt[receipt.Length - 1]))
                    return UnitResult.NewError("Last received receipt has not been verified");
                return UnitResult.NewOk(null);
            });
        }

        internal FSharpAsync<UnitResult> syncQPAttempts()
        {
            return Deferred<UnitResult>(async () =>
            {
                var currInstStatus = ServerCommDataStore.currInstStatus.Value;
                if (currInstStatus == null)
                    return UnitResult.NewError("No associated institution at the moment");
                var actComm = ServerCommunications.questionPartActivities(currInstStatus.Value.Institution.Id);
                var actCommRes = await AsTask(this.responder.Communicate(CommList(actComm)));
                return actCommRes;
            });
        }

        internal FSharpAsync<UnitResult> syncActivities()
        {
            return this.syncQPAttempts();
        }
    }
}
