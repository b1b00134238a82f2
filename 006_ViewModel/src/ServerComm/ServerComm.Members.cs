/*
 * Gives view code one object for talking to the server. Each public member either wraps a server
 * request as an F# async or exposes one as an F# function value. Some requests go out as lists of
 * communications through the responder. Others go through workflow closures that receive this
 * object and are wrapped by the default async builder's Delay, so nothing reaches the server until
 * the returned async is started. Shared state such as the current institutional status, class
 * lists and assignments lives in ServerCommDataStore rather than on the instance, and Deferred and
 * AsTask bridge tasks and F# asyncs so SyncAll can run several steps in sequence.
 */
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
        /// Carries communication lists to the server; PostToServer and every Communicate call in
        /// this class go through it.
        /// </summary>
        internal ServerResponder responder;

        /// <summary>
        /// Handed out unchanged by AuthStore; Logout delegates to its Logout function.
        /// </summary>
        internal Authentication.AuthenticationStore authStore;

        /// <summary>
        /// Reads the responder each time the property is read, so it reflects whichever responder
        /// is set at that moment.
        /// </summary>
        public FSharpFunc<Model.ApiMessage.Message, FSharpAsync<Model.ApiMessage.Response>> PostToServer
        {
            get { return this.responder.PostToServer; }
        }

        /// <summary>
        /// Each read builds a new F# function that ignores its unit argument; calling it only
        /// creates the delayed async from updateClasses, so the request runs when that async is
        /// started. UpdateMyClasses and SyncActivities follow the same pattern.
        /// </summary>
        public FSharpFunc<Unit, FSharpAsync<TextResult>> UpdateClasses
        {
            get { return FSharpFunc<Unit, FSharpAsync<TextResult>>.FromConverter(_ => this.updateClasses()); }
        }

        public FSharpFunc<Unit, FSharpAsync<Unit>> UpdateMyClasses
        {
            get { return FSharpFunc<Unit, FSharpAsync<Unit>>.FromConverter(_ => this.updateMyClasses()); }
        }

        /// <summary>
        /// The receipt is passed through unchanged to verifyInAppPurhase.
        /// </summary>
        public FSharpFunc<Model.Subscriptions.InAppReceipt, FSharpAsync<UnitResult>> VerifyInAppPurchase
        {
            get { return FSharpFunc<Model.Subscriptions.InAppReceipt, FSharpAsync<UnitResult>>.FromConverter(iar => this.verifyInAppPurhase(iar)); }
        }

        /// <summary>
        /// Turns the arguments into an F# list in the same order, the form responder.Communicate
        /// takes.
        /// </summary>
        private static FSharpList<Communication> CommList(params Communication[] communications)
        {
            return ListModule.OfArray(communications);
        }

        /// <summary>
        /// Because of Delay, work is not called when this returns; each run of the async calls it
        /// again and awaits a fresh task.
        /// </summary>
        internal static FSharpAsync<T> Deferred<T>(Func<Task<T>> work)
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
                FSharpFunc<Unit, FSharpAsync<T>>.FromConverter(_ => FSharpAsync.AwaitTask(work())));
        }

        /// <summary>
        /// Starts the computation at once as a task; null for both options means None, so default
        /// creation options and the default cancellation token apply.
        /// </summary>
        internal static Task<T> AsTask<T>(FSharpAsync<T> computation)
        {
            return FSharpAsync.StartAsTask(computation, null, null);
        }

        /// <summary>The class's users with their roles, as the server lists them.</summary>
        public FSharpAsync<ClassUsersResult> GetClassUsers(int classId)
        {
            // Delay means the closure runs only when the async is started, and again on every
            // start.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new GraphRendering.AccessWorkflows.ClassUsersClosure(this, classId));
        }

        public FSharpAsync<UnitResult> GetAssignments()
        {
            // Read when GetAssignments is called, not when the returned async runs, so a later
            // status change does not affect this request.
            var currInstStatus = ServerCommDataStore.currInstStatus.Value;
            // An F# None option is null here: with no current institution the result is Ok(unit)
            // at once and nothing is sent.
            if (currInstStatus == null)
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Return(UnitResult.NewOk(null));
            // For a status whose institution id is 7, the assignments communication is built for 7
            // and sent as a one-item list.
            var gau = ServerCommunications.getAssignmentsComm(currInstStatus.Value.Institution.Id);
            return this.responder.Communicate(CommList(gau));
        }

        public FSharpFunc<Unit, FSharpAsync<UnitResult>> SyncActivities
        {
            get { return FSharpFunc<Unit, FSharpAsync<UnitResult>>.FromConverter(_ => this.syncActivities()); }
        }

        public FSharpAsync<Unit> SyncAll()
        {
            // Each step is awaited before the next starts, and Deferred keeps the whole sequence
            // from starting until the returned async runs.
            return Deferred<Unit>(async () =>
            {
                await AsTask(this.updateMyClasses());
                // Called only after the user's classes are updated, so it reads the institutional
                // status current at that point; its Ok or Error result is discarded, so an Error
                // does not stop the next step, though a thrown exception would.
                await AsTask(this.GetAssignments());
                // Question-part attempts first, then the activity log.
                await AsTask(new GraphRendering.AccessWorkflows.SyncQPAttemptsAsync(this).Invoke(null));
                // null is the F# unit value.
                return null;
            });
        }

        public FSharpFunc<Unit, Unit> StartSync
        {
            get
            {
                return FSharpFunc<Unit, Unit>.FromConverter(_ =>
                {
                    // Starts the sync in the background with the default cancellation token and
                    // returns unit without waiting for it.
                    FSharpAsync.Start(this.SyncAll(), null);
                    return null;
                });
            }
        }

        /// <summary>Removes the class; on success it is dropped from the stored class list too.</summary>
        public FSharpAsync<TextResult> RemoveClass(Class c, short instId)
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new GraphRendering.AccessWorkflows.RemoveClassRequest(this, c, instId));
        }

        /// <summary>Renames the class; on success the stored class list is renamed too.</summary>
        public FSharpAsync<TextResult> RenameClass(Class c, short instId, string name)
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new GraphRendering.AccessWorkflows.RenameClassRequest(this, c, instId, name));
        }

        public FSharpAsync<TextResult> DeleteTest(EduTypes.TestRecord tr)
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new GraphRendering.AccessWorkflows.DeleteTestOperation(this, tr));
        }

        public FSharpAsync<Unit> Logout()
        {
            // Invokes the store's Logout function with unit (null) and returns its async
            // unchanged.
            return this.authStore.Logout.Invoke(null);
        }

        public FSharpAsync<UnitResult> GetMyInstitutionsAndUserData()
        {
            // User data and institutions are requested in one batch and answered by a single
            // combined result.
            return this.responder.Communicate(CommList(ServerCommunications.getUserDataComm, ServerCommunications.getMyInstitutionsComm));
        }

        public Authentication.AuthenticationStore AuthStore
        {
            get { return this.authStore; }
        }

        public FSharpAsync<FSharpResult<Unit, Authentication.LoginError>> Login(AuthenticationProvider authProvider)
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new GraphRendering.AccessWorkflows.LoginWithProvider(this, authProvider));
        }

        public void SetLoginOperation(FSharpOption<FSharpAsync<Unit>> loginOp)
        {
            // Stored on ServerCommDataStore rather than on this instance, so every ServerComm sees
            // it; None (null) clears it.
            ServerCommDataStore.loginOperation = loginOp;
        }

        /// <summary>Accepts the institution's invitation; the accepted status joins the stored institutions.</summary>
        public FSharpAsync<UnitResult> AcceptInvitation(InstitutionalStatus @is)
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new GraphRendering.AccessWorkflows.AcceptInstitutionInvitation(this, @is));
        }

        public void SetCurrentInstitutionalStatus(FSharpOption<InstitutionalStatus> iso)
        {
            // Switching institution discards the previous one's data: classes become an Error
            // reading "Refreshing classes" and assignments an empty array. Nothing is fetched
            // here, so both stay that way until another call replaces them.
            ServerCommDataStore.currInstStatus.Value = iso;
            ServerCommDataStore.institutionClasses.Value = FSharpResult<FSharpSet<Class>, string>.NewError("Refreshing classes");
            ServerCommDataStore.currAssignments.Value = ImmutableArray.Create<Questions.TestAssignment>();
        }

        public FSharpAsync<TextResult> ActivateSubscription(string validCode)
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new GraphRendering.AccessWorkflows.TryConnectAccessCodeWorkflow(this, validCode));
        }

        public FSharpAsync<UnitResult> JoinInstitutionUsingCode(string code)
        {
            // The institution fetch is listed after the join code in the same batch, so one
            // Communicate call carries both.
            var instComms = CommList(
                ServerCommunications.useInstitutionJoinCode(code),
                ServerCommunications.getMyInstitutionsComm);
            return this.responder.Communicate(instComms);
        }

        public FSharpAsync<UnitResult> UpdateSubscriptions()
        {
            // Owned accesses and purchasable subscriptions travel in one batch with one result.
            return this.responder.Communicate(CommList(
                ServerCommunications.getOwnedAccessesComm,
                ServerCommunications.getPurchasableSubscriptionsComm));
        }

        public FSharpAsync<EduTypes.ContentResult<EduTypes.Content>> tryGetContentAndAuth(EduTypes.ContentByCode cbc)
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new GraphRendering.AccessWorkflows.ContentByCodeWorkflow(this, cbc));
        }

        public FSharpAsync<EduTypes.ContentResult<EduTypes.PreviewableContent>> tryGetPreviewableContentAndAuth(EduTypes.ContentByCode cbc)
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new GraphRendering.AccessWorkflows.PreviewableContentLoader(this, cbc));
        }

        public FSharpAsync<FSharpValueOption<Questions.TestItem>> tryGetTestItem(EduTypes.TestItemByCode tibc)
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new GraphRendering.AccessWorkflows.TestItemLoader(this, tibc));
        }

        /// <summary>Creates the class and fetches the institution's classes in the same batch.</summary>
        public FSharpAsync<TextResult> CreateClass(string className, short instId)
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new GraphRendering.AccessWorkflows.CreateClassAndLoadInstitutionClasses(this, className, instId));
        }

        internal FSharpAsync<FSharpResult<Unit, Authentication.LoginError>> createOrUpdateUser(string accessToken, UserInfo userInfo)
        {
            // The closure gets this instance through its @this field plus the call's arguments;
            // the internal methods below build their closures the same way.
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new GraphRendering.AccessWorkflows.CreateUserWorkflow { @this = this, accessToken = accessToken, userInfo = userInfo });
        }

        internal FSharpAsync<TextResult> updateClasses()
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new GraphRendering.AccessWorkflows.InstitutionClassesWorkflow { @this = this });
        }

        /// <summary>Fetches the user's own classes into the store; errors are stored there, not returned.</summary>
        internal FSharpAsync<Unit> updateMyClasses()
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new GraphRendering.AccessWorkflows.UserClassesWorkflow { @this = this });
        }

        internal FSharpAsync<UnitResult> verifyInAppPurhase(Model.Subscriptions.InAppReceipt inAppReceipt)
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new GraphRendering.AccessWorkflows.InAppPurchaseWorkflow { @this = this, inAppReceipt = inAppReceipt });
        }

        internal FSharpAsync<UnitResult> syncQPAttempts()
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new GraphRendering.AccessWorkflows.SyncAttemptsComputation { @this = this });
        }

        internal FSharpAsync<UnitResult> syncActivities()
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new GraphRendering.AccessWorkflows.SyncActivitiesJob { @this = this });
        }
    }
}
