/*
 * Builds deferred F# async workflows as closure objects: syncing quiz-pass attempts and
 * activities, removing or renaming a class, fetching a class's users and deleting a test. Each
 * request closure posts a Message through Comm.sr.PostToServer and pairs the resulting Response
 * async with a handler through a bind closure. AsyncPrimitives.MakeAsync wraps that pair, so
 * nothing is sent until the returned async is started. The remove and rename handlers overwrite
 * the shared ServerCommDataStore.institutionClasses cache when the Response is in its Tag 0 case.
 * The sync chain runs syncQPAttempts, then syncActivities, then an empty step, and drops their
 * results.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Class = Model.UsersAndInstitutions.Class;
using Message = Model.ApiMessage.Message;
using Response = Model.ApiMessage.Response;
using ServerCommDataStore = ServerComm.Helpers.ServerCommDataStore;
using UserRoles = System.Tuple<Model.UsersAndInstitutions.User, Model.UsersAndInstitutions.Role>;

namespace GraphRendering
{

    internal static partial class AccessWorkflows
    {
        internal sealed partial class ClassUsersClosure : FSharpFunc<Unit, FSharpAsync<FSharpResult<UserRoles[], string>>>
        {
            /// <summary>
            /// Captures the server connection and the class whose users are requested; both are
            /// read only when Invoke runs.
            /// </summary>
            internal ClassUsersClosure(global::ServerComm.ServerComm comm, int classId)
            {
                this.Comm = comm;
                this.classId = classId;
            }

            /// <summary>
            /// Builds the async without contacting the server; the GetClassUsers message is posted
            /// only when the outer workflow starts.
            /// </summary>
            public override FSharpAsync<FSharpResult<UserRoles[], string>> Invoke(Unit unitVar)
            {
                // PostToServer returns an async Response, so this line only describes the request.
                FSharpAsync<Response> request = Comm.sr.PostToServer.Invoke(Message.NewGetClassUsers(classId));
                // One shared mapper instance turns the Response into an array of user and role
                // pairs or an error string.
                FSharpFunc<Response, FSharpAsync<FSharpResult<UserRoles[], string>>> mapper = UserRolesResponseMapper.Instance;
                // The continuation binds the request to the mapper, so the mapper sees the
                // Response only after the post completes.
                return AsyncPrimitives.MakeAsync<FSharpResult<UserRoles[], string>>(
                    new UserRolesBindContinuation(request, mapper));
            }
        }

        /// <summary>
        /// Completes an async activation immediately with a fixed Unit-or-error result, with no
        /// await.
        /// </summary>
        internal sealed class ResultReturn : FSharpFunc<AsyncActivation<FSharpResult<Unit, string>>, AsyncReturn>
        {
            /// <summary>
            /// The result handed to OnSuccess on each invocation; the same value is returned
            /// however often the async runs.
            /// </summary>
            public FSharpResult<Unit, string> arg;

            internal ResultReturn(FSharpResult<Unit, string> arg)
            {
                this.arg = arg;
            }

            /// <summary>
            /// Calls the success continuation directly, so the result is delivered synchronously on
            /// the caller's thread.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<FSharpResult<Unit, string>> ctxt) =>
                ctxt.OnSuccess(arg);
        }

        /// <summary>
        /// Defers Comm.syncActivities until the unit argument is applied, letting callers pass the
        /// sync as a function.
        /// </summary>
        internal sealed class SyncActivitiesRequest : FSharpFunc<Unit, FSharpAsync<FSharpResult<Unit, string>>>
        {
            public global::ServerComm.ServerComm Comm;

            internal SyncActivitiesRequest(global::ServerComm.ServerComm comm)
            {
                Comm = comm;
            }

            /// <summary>
            /// Returns the server's Unit-or-error result unchanged; no error is mapped or swallowed
            /// here.
            /// </summary>
            public override FSharpAsync<FSharpResult<Unit, string>> Invoke(Unit unitVar) =>
                Comm.syncActivities();
        }

        /// <summary>
        /// Terminal step that finishes a Unit workflow at once; null is how F# represents the unit
        /// value.
        /// </summary>
        internal sealed class UnitReturn : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            /// <summary>
            /// Holds no state, so one shared instance serves every workflow.
            /// </summary>
            internal static readonly UnitReturn Instance = new UnitReturn();

            internal UnitReturn()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) =>
                ctxt.OnSuccess(null);
        }

        /// <summary>
        /// Binder of the last sync step: it takes the unit result of syncActivities and returns an
        /// already-finished async.
        /// </summary>
        internal sealed class EmptyAsyncRequest : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal static readonly EmptyAsyncRequest Instance = new EmptyAsyncRequest();

            internal EmptyAsyncRequest()
            {
            }

            /// <summary>
            /// Wrapping UnitReturn means the chain ends right after the previous step, with no
            /// further server call.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar) =>
                AsyncPrimitives.MakeAsync<Unit>(UnitReturn.Instance);
        }

        /// <summary>
        /// Runs the computation, then feeds its unit result to the binder and continues with the
        /// binder's async on the same activation.
        /// </summary>
        internal sealed class BindUnitAsync : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            /// <summary>
            /// First async to run; the binder is not called until it succeeds.
            /// </summary>
            public FSharpAsync<Unit> computation;
            /// <summary>
            /// Chooses the next async from the unit result of the computation.
            /// </summary>
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            internal BindUnitAsync(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            /// <summary>
            /// Bind passes a failure or cancellation of the computation to ctxt's handlers, so the
            /// binder is skipped in those cases.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) =>
                AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, binder);
        }

        /// <summary>
        /// Second step of the sync chain, run after quiz-pass attempts are synced.
        /// </summary>
        internal sealed class SyncActivitiesThenFinish : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public global::ServerComm.ServerComm Comm;

            internal SyncActivitiesThenFinish(global::ServerComm.ServerComm comm)
            {
                Comm = comm;
            }

            /// <summary>
            /// Combines syncActivities with the empty finishing step into one Unit async.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // Ignore drops the Unit-or-error result, so a failed activity sync still lets the
                // chain finish with success.
                FSharpAsync<Unit> syncActivities = FSharpAsync.Ignore(Comm.syncActivities());
                // Binding to EmptyAsyncRequest ends the chain once the activity sync completes.
                return AsyncPrimitives.MakeAsync<Unit>(new BindUnitAsync(syncActivities, EmptyAsyncRequest.Instance));
            }
        }

        /// <summary>
        /// Same bind shape as BindUnitAsync, used to run the quiz-pass attempt sync before the
        /// activity sync.
        /// </summary>
        internal sealed class IgnoreQPAttemptsBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Unit> computation;
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;

            internal IgnoreQPAttemptsBind(FSharpAsync<Unit> computation, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            /// <summary>
            /// The binder starts only after the computation finishes, which keeps the two syncs in
            /// order and never concurrent.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt) =>
                AsyncPrimitives.Bind<Unit, Unit>(ctxt, computation, binder);
        }

        /// <summary>
        /// Entry point of the chain: syncQPAttempts, then syncActivities, then finish.
        /// </summary>
        internal sealed class SyncQPAttemptsAsync : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public global::ServerComm.ServerComm Comm;

            internal SyncQPAttemptsAsync(global::ServerComm.ServerComm comm)
            {
                Comm = comm;
            }

            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                // The attempt sync's result is discarded, so the next step runs even if that sync
                // reports an error.
                FSharpAsync<Unit> syncQPAttempts = FSharpAsync.Ignore(Comm.syncQPAttempts());
                // The next step gets the same connection, so both syncs go to the same server.
                FSharpFunc<Unit, FSharpAsync<Unit>> next = new SyncActivitiesThenFinish(Comm);
                // Nothing is sent until the returned async is started; building it has no side
                // effect.
                return AsyncPrimitives.MakeAsync<Unit>(new IgnoreQPAttemptsBind(syncQPAttempts, next));
            }
        }

        /// <summary>
        /// Starts a full sync as a background job from a callback that expects unit in and unit
        /// out.
        /// </summary>
        internal sealed class StartSyncAll : FSharpFunc<Unit, Unit>
        {
            public global::ServerComm.ServerComm Comm;

            internal StartSyncAll(global::ServerComm.ServerComm comm)
            {
                Comm = comm;
            }

            public override Unit Invoke(Unit x)
            {
                // Start returns at once without waiting; the null argument means no cancellation
                // token is supplied.
                FSharpAsync.Start(Comm.SyncAll(), null);
                // Returns unit, represented as null, before the sync has necessarily finished.
                return null;
            }
        }

        /// <summary>
        /// Completes a string-result activation at once with its stored value.
        /// </summary>
        internal sealed class StringResultReturn : FSharpFunc<AsyncActivation<FSharpResult<string, string>>, AsyncReturn>
        {
            public FSharpResult<string, string> value;

            internal StringResultReturn(FSharpResult<string, string> value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<FSharpResult<string, string>> ctxt) =>
                ctxt.OnSuccess(value);
        }

        /// <summary>
        /// Handles the RemoveClass reply and, when the reply is in its Tag 0 case, drops the class
        /// from the cached institution set.
        /// </summary>
        internal sealed class RemoveClassResponseHandler : FSharpFunc<Response, FSharpAsync<FSharpResult<string, string>>>
        {
            public Class ClassToRemove;

            internal RemoveClassResponseHandler(Class classToRemove)
            {
                ClassToRemove = classToRemove;
            }

            /// <summary>
            /// Every branch wraps an already-known result in an async, so the handler does no
            /// further waiting.
            /// </summary>
            public override FSharpAsync<FSharpResult<string, string>> Invoke(Response response)
            {
                FSharpResult<string, string> result;
                // Only Tag 0 counts as success; any other case, including errors, becomes a
                // generic error string.
                if (response.Tag == 0) {
                    // The cache holds either a set of classes or an error from an earlier load.
                    FSharpResult<FSharpSet<Class>, string> institution = ServerCommDataStore.institutionClasses.Value;
                    // When the cache holds an error it is left as is, yet the result below is
                    // still Ok.
                    if (institution.IsOk) {
                        var classes = institution.ResultValue;
                        // Set.Remove finds the element by comparing whole Class values, not just
                        // Id; if no equal element is present the set comes back unchanged.
                        ServerCommDataStore.institutionClasses.Value
                            = FSharpResult<FSharpSet<Class>, string>.NewOk(classes.Remove(ClassToRemove));
                    }
                    // Success carries an empty string rather than a message.
                    result = FSharpResult<string, string>.NewOk("");
                } else {
                    result = FSharpResult<string, string>.NewError("Unexpected response type");
                }
                // The result reaches the caller through StringResultReturn's OnSuccess call.
                return AsyncPrimitives.MakeAsync<FSharpResult<string, string>>(new StringResultReturn(result));
            }
        }

        /// <summary>
        /// Binds the RemoveClass request to its handler, so the cache changes only after the server
        /// has answered.
        /// </summary>
        internal sealed class RemoveClassBind : FSharpFunc<AsyncActivation<FSharpResult<string, string>>, AsyncReturn>
        {
            public FSharpAsync<Response> computation;
            public FSharpFunc<Response, FSharpAsync<FSharpResult<string, string>>> binder;

            internal RemoveClassBind(FSharpAsync<Response> computation,
                                     FSharpFunc<Response, FSharpAsync<FSharpResult<string, string>>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            /// <summary>
            /// A failed or cancelled request goes to ctxt's handlers and the handler is never
            /// called.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<FSharpResult<string, string>> ctxt) =>
                AsyncPrimitives.Bind<FSharpResult<string, string>, Response>(ctxt, computation, binder);
        }

        /// <summary>
        /// Builds the deferred request that removes a class from an institution on the server.
        /// </summary>
        internal sealed class RemoveClassRequest : FSharpFunc<Unit, FSharpAsync<FSharpResult<string, string>>>
        {
            public global::ServerComm.ServerComm Comm;
            public Class ClassToRemove;
            /// <summary>
            /// Institution id sent with the class id in the RemoveClass message.
            /// </summary>
            public short instId;

            internal RemoveClassRequest(global::ServerComm.ServerComm comm, Class classToRemove, short instId)
            {
                Comm = comm;
                ClassToRemove = classToRemove;
                this.instId = instId;
            }

            /// <summary>
            /// Each call builds a fresh request and handler; running the returned async twice posts
            /// the message twice.
            /// </summary>
            public override FSharpAsync<FSharpResult<string, string>> Invoke(Unit unitVar)
            {
                // Only the class Id and institution id go to the server; the full Class object is
                // kept for the cache update.
                FSharpAsync<Response> request = Comm.sr.PostToServer.Invoke(Message.NewRemoveClass(ClassToRemove.Id, instId));
                FSharpFunc<Response, FSharpAsync<FSharpResult<string, string>>> handler = new RemoveClassResponseHandler(ClassToRemove);
                // The handler captures the same Class value that was sent, so the cache removal
                // matches the server request.
                return AsyncPrimitives.MakeAsync<FSharpResult<string, string>>(new RemoveClassBind(request, handler));
            }
        }

        /// <summary>
        /// Maps each cached class to itself, except the one whose Id matches, which is rebuilt with
        /// the new name.
        /// </summary>
        internal sealed class RenameClassMapper : FSharpFunc<Class, Class>
        {
            public Class ClassToRename;
            public string name;

            internal RenameClassMapper(Class classToRename, string name)
            {
                ClassToRename = classToRename;
                this.name = name;
            }

            /// <summary>
            /// Matching is by Id, unlike removal. For example, renaming Id 7 from Math to Algebra
            /// yields Class(7, its institution, Algebra, its AdHoc flag), and every other class is
            /// returned as is.
            /// </summary>
            public override Class Invoke(Class el) =>
                el.Id == ClassToRename.Id
                    ? new Class(el.Id, el.InstitutionId, name, el.AdHoc)
                    : el;
        }

        /// <summary>
        /// Completes the rename workflow's activation with its stored result.
        /// </summary>
        internal sealed class RenameResultReturn : FSharpFunc<AsyncActivation<FSharpResult<string, string>>, AsyncReturn>
        {
            public FSharpResult<string, string> value;

            internal RenameResultReturn(FSharpResult<string, string> value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<FSharpResult<string, string>> ctxt) =>
                ctxt.OnSuccess(value);
        }

        /// <summary>
        /// Handles the RenameClass reply and updates the cached class set when the reply is in its
        /// Tag 0 case.
        /// </summary>
        internal sealed class RenameClassResponseHandler : FSharpFunc<Response, FSharpAsync<FSharpResult<string, string>>>
        {
            public Class ClassToRename;
            public string name;

            internal RenameClassResponseHandler(Class classToRename, string name)
            {
                ClassToRename = classToRename;
                this.name = name;
            }

            /// <summary>
            /// As with removal, any reply other than Tag 0 gives an error and leaves the cache
            /// alone.
            /// </summary>
            public override FSharpAsync<FSharpResult<string, string>> Invoke(Response response)
            {
                FSharpResult<string, string> result;
                if (response.Tag == 0) {
                    FSharpResult<FSharpSet<Class>, string> institution = ServerCommDataStore.institutionClasses.Value;
                    if (institution.IsOk) {
                        var classes = institution.ResultValue;
                        // Set.Map builds a new set and re-sorts the renamed element; if it becomes
                        // equal to another element, the two collapse into one.
                        ServerCommDataStore.institutionClasses.Value
                            = FSharpResult<FSharpSet<Class>, string>.NewOk(
                                SetModule.Map(new RenameClassMapper(ClassToRename, name), classes));
                    }
                    // A cache that holds an error is not updated, but the caller still receives Ok
                    // with an empty string.
                    result = FSharpResult<string, string>.NewOk("");
                } else {
                    result = FSharpResult<string, string>.NewError("Unexpected response type");
                }
                // The outcome is wrapped in an async that completes at once.
                return AsyncPrimitives.MakeAsync<FSharpResult<string, string>>(new RenameResultReturn(result));
            }
        }

        /// <summary>
        /// Sequences the RenameClass post before its handler, the same way RemoveClassBind does.
        /// </summary>
        internal sealed class RenameClassBind : FSharpFunc<AsyncActivation<FSharpResult<string, string>>, AsyncReturn>
        {
            public FSharpAsync<Response> computation;
            public FSharpFunc<Response, FSharpAsync<FSharpResult<string, string>>> binder;

            internal RenameClassBind(FSharpAsync<Response> computation,
                                     FSharpFunc<Response, FSharpAsync<FSharpResult<string, string>>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<FSharpResult<string, string>> ctxt) =>
                AsyncPrimitives.Bind<FSharpResult<string, string>, Response>(ctxt, computation, binder);
        }

        /// <summary>
        /// Builds the deferred request that renames a class within an institution.
        /// </summary>
        internal sealed class RenameClassRequest : FSharpFunc<Unit, FSharpAsync<FSharpResult<string, string>>>
        {
            public global::ServerComm.ServerComm Comm;
            public Class ClassToRename;
            public short instId;
            public string name;

            internal RenameClassRequest(global::ServerComm.ServerComm comm, Class classToRename, short instId, string name)
            {
                Comm = comm;
                ClassToRename = classToRename;
                this.instId = instId;
                this.name = name;
            }

            /// <summary>
            /// Nothing is posted until the returned async runs; the captured name is used for both
            /// the message and the cache update.
            /// </summary>
            public override FSharpAsync<FSharpResult<string, string>> Invoke(Unit unitVar)
            {
                // The message carries the class Id, institution id and new name, not the old Class
                // value.
                FSharpAsync<Response> request =
                    Comm.sr.PostToServer.Invoke(Message.NewRenameClass(ClassToRename.Id, instId, name));
                FSharpFunc<Response, FSharpAsync<FSharpResult<string, string>>> handler =
                    new RenameClassResponseHandler(ClassToRename, name);
                // The bind closure makes sure the cache is renamed only after the server replies.
                return AsyncPrimitives.MakeAsync<FSharpResult<string, string>>(new RenameClassBind(request, handler));
            }
        }

        /// <summary>
        /// Completes the delete-test workflow's activation with a precomputed result.
        /// </summary>
        internal sealed class DeleteResultReturn : FSharpFunc<AsyncActivation<FSharpResult<string, string>>, AsyncReturn>
        {
            public FSharpResult<string, string> value;

            internal DeleteResultReturn(FSharpResult<string, string> value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<FSharpResult<string, string>> ctxt) =>
                ctxt.OnSuccess(value);
        }

        internal sealed partial class DeleteTestResponseHandler : FSharpFunc<Response, FSharpAsync<FSharpResult<string, string>>>
        {
            internal DeleteTestResponseHandler()
            {
            }

            /// <summary>
            /// Turns the DeleteTest reply into a user-facing string result.
            /// </summary>
            public override FSharpAsync<FSharpResult<string, string>> Invoke(Response response)
            {
                FSharpResult<string, string> result;
                // Tag 0 is checked first and gives a fixed confirmation text.
                if (response.Tag == 0) {
                    result = FSharpResult<string, string>.NewOk("Test Deleted");
                } else if (response is Response.Error error) {
                    result = FSharpResult<string, string>.NewError(error.Item);
                } else {
                    // Any other reply case gets a generic error naming DeleteTest.
                    result = FSharpResult<string, string>.NewError("Unexpected response to DeleteTest");
                }
                // The result is returned through an async that completes at once, matching the
                // other handlers.
                return AsyncPrimitives.MakeAsync<FSharpResult<string, string>>(new DeleteResultReturn(result));
            }
        }
    }

}
