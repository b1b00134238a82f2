/*
 * Builds the async steps behind three account workflows: deleting a test on the server, logging in
 * through an authentication provider, and handling the server's reply to an accepted institutional
 * invitation. Each workflow is a chain of closure objects: a step that starts a server or auth
 * call, a Bind step that passes that call's result to a handler, and a handler that yields an F#
 * Result and may update the shared ServerCommDataStore. After a successful login, any pending
 * loginOperation runs and is then cleared before the original login result is returned. An
 * accepted invitation rewrites the current institutions, invitations and institution status in
 * ServerCommDataStore only when the reply is the first Response case.
 */
using EduTypes;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using System;
using static Model.ApiMessage;
namespace GraphRendering
{
    internal static partial class AccessWorkflows
    {
        internal sealed partial class DeleteTestResponseHandler : FSharpFunc<Response, FSharpAsync<FSharpResult<string, string>>>
        {
            /// <summary>
            /// Shared handler that DeleteTestOperation binds every delete-test response to.
            /// </summary>
            internal static readonly DeleteTestResponseHandler Instance;
            static DeleteTestResponseHandler()
            {
                Instance = new DeleteTestResponseHandler();
            }
        }

        /// <summary>
        /// Continuation step for the delete-test workflow: when started, it runs computation and
        /// passes its Response to binder, and binder's async result becomes the result of the whole
        /// step.
        /// </summary>
        [Serializable]
        internal sealed class BindAsyncStep : FSharpFunc<AsyncActivation<FSharpResult<string, string>>, AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpAsync<Response> computation;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<Response, FSharpAsync<FSharpResult<string, string>>> binder;
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal BindAsyncStep(FSharpAsync<Response> computation, FSharpFunc<Response, FSharpAsync<FSharpResult<string, string>>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            public override AsyncReturn Invoke(AsyncActivation<FSharpResult<string, string>> ctxt)
            {
                // If computation throws or is cancelled, binder is never called and the failure
                // flows to ctxt instead.
                return AsyncPrimitives.Bind<FSharpResult<string, string>, Response>(ctxt, computation, binder);
            }
        }

        [Serializable]
        internal sealed class DeleteTestOperation : FSharpFunc<Unit, FSharpAsync<FSharpResult<string, string>>>
        {
            /// <summary>
            /// Server and Test are captured here so the request can be built when the closure is
            /// invoked rather than when it is created.
            /// </summary>
            public ServerComm.ServerComm Server;
            public TestRecord Test;
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal DeleteTestOperation(ServerComm.ServerComm t, TestRecord tr)
            {
                this.Server = t;
                this.Test = tr;
            }
            public override FSharpAsync<FSharpResult<string, string>> Invoke(Unit unitVar)
            {
                // The delete request identifies the test only by its Guid.
                FSharpAsync<Response> request = this.Server.sr.PostToServer.Invoke(Message.NewDeleteTest(this.Test.Guid));
                FSharpFunc<Response, FSharpAsync<FSharpResult<string, string>>> handler = AccessWorkflows.DeleteTestResponseHandler.Instance;

                // MakeAsync wraps the bind step so the response is handed to the shared handler
                // once the post completes.
                return AsyncPrimitives.MakeAsync<FSharpResult<string, string>>(new BindAsyncStep(request, handler));
            }
        }

        /// <summary>
        /// Two-argument callback passed to authStore.Login; it forwards the access token and user
        /// info to Server.createOrUpdateUser and returns that Result unchanged.
        /// </summary>
        [Serializable]
        internal sealed class CreateOrUpdateUserFunc : OptimizedClosures.FSharpFunc<string, Model.UsersAndInstitutions.UserInfo, FSharpAsync<FSharpResult<Unit, Authentication.LoginError>>>
        {
            public ServerComm.ServerComm Server;
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal CreateOrUpdateUserFunc(ServerComm.ServerComm t)
            {
                this.Server = t;
            }
            public override FSharpAsync<FSharpResult<Unit, Authentication.LoginError>> Invoke(string accessToken, Model.UsersAndInstitutions.UserInfo userInfo)
            {
                return this.Server.createOrUpdateUser(accessToken, userInfo);
            }
        }

        /// <summary>
        /// Last step of the pending-login chain: it sets the shared loginOperation back to None and
        /// completes with unit. In compiled F#, None of an FSharpOption is null.
        /// </summary>
        [Serializable]
        internal sealed class ClearLoginOperationStep : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            internal static readonly ClearLoginOperationStep Instance;

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ClearLoginOperationStep()
            {
            }
            public override FSharpAsync<Unit> Invoke(Unit unit)
            {
                // This runs only after the pending operation has finished, so a later successful
                // login will not run the same operation again.
                ServerComm.Helpers.ServerCommDataStore.loginOperation = null;
                // Zero is an async that completes at once with unit.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
            static ClearLoginOperationStep()
            {
                Instance = new ClearLoginOperationStep();
            }
        }

        [Serializable]
        internal sealed class BindLoginOperation : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            /// <summary>
            /// Holds the pending operation that HandleLoginResult reads from
            /// ServerCommDataStore.loginOperation.
            /// </summary>
            public FSharpAsync<Unit> loginOp;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<Unit>> binder;
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal BindLoginOperation(FSharpAsync<Unit> loginOp, FSharpFunc<Unit, FSharpAsync<Unit>> binder)
            {
                this.loginOp = loginOp;
                this.binder = binder;
            }
            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                // Bind calls the binder only when loginOp succeeds, so a failing pending operation
                // leaves loginOperation set.
                return AsyncPrimitives.Bind<Unit, Unit>(ctxt, this.loginOp, this.binder);
            }
        }

        /// <summary>
        /// Completes at once with the stored login result and does no further work.
        /// </summary>
        [Serializable]
        internal sealed class ReturnLoginResult : FSharpFunc<AsyncActivation<FSharpResult<Unit, Authentication.LoginError>>, AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpResult<Unit, Authentication.LoginError> loginResult;
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ReturnLoginResult(FSharpResult<Unit, Authentication.LoginError> loginResult)
            {
                this.loginResult = loginResult;
            }
            public override AsyncReturn Invoke(AsyncActivation<FSharpResult<Unit, Authentication.LoginError>> ctxt)
            {
                return ctxt.OnSuccess(this.loginResult);
            }
        }

        /// <summary>
        /// Target for Delay: building the final return step is deferred until SequenceLoginSteps
        /// reaches it.
        /// </summary>
        [Serializable]
        internal sealed class DelayedLoginResult : FSharpFunc<Unit, FSharpAsync<FSharpResult<Unit, Authentication.LoginError>>>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpResult<Unit, Authentication.LoginError> loginResult;
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal DelayedLoginResult(FSharpResult<Unit, Authentication.LoginError> loginResult)
            {
                this.loginResult = loginResult;
            }
            public override FSharpAsync<FSharpResult<Unit, Authentication.LoginError>> Invoke(Unit unitVar)
            {
                return AsyncPrimitives.MakeAsync<FSharpResult<Unit, Authentication.LoginError>>(new ReturnLoginResult(this.loginResult));
            }
        }

        /// <summary>
        /// Adapts an already built async into the unit-taking continuation that SequenceLoginSteps
        /// expects; it ignores the unit argument and returns the same computation on every call.
        /// </summary>
        [Serializable]
        internal sealed class LoginComputationWrapper : FSharpFunc<Unit, FSharpAsync<FSharpResult<Unit, Authentication.LoginError>>>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpAsync<FSharpResult<Unit, Authentication.LoginError>> computation2;
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal LoginComputationWrapper(FSharpAsync<FSharpResult<Unit, Authentication.LoginError>> computation2)
            {
                this.computation2 = computation2;
            }
            public override FSharpAsync<FSharpResult<Unit, Authentication.LoginError>> Invoke(Unit unitVar0)
            {
                return this.computation2;
            }
        }

        /// <summary>
        /// Runs computation1, which is either the pending-login step or a no-op, and then the async
        /// produced by part2, which yields the login result.
        /// </summary>
        [Serializable]
        internal sealed class SequenceLoginSteps : FSharpFunc<AsyncActivation<FSharpResult<Unit, Authentication.LoginError>>, AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpAsync<Unit> computation1;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<Unit, FSharpAsync<FSharpResult<Unit, Authentication.LoginError>>> part2;
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal SequenceLoginSteps(FSharpAsync<Unit> computation1, FSharpFunc<Unit, FSharpAsync<FSharpResult<Unit, Authentication.LoginError>>> part2)
            {
                this.computation1 = computation1;
                this.part2 = part2;
            }
            public override AsyncReturn Invoke(AsyncActivation<FSharpResult<Unit, Authentication.LoginError>> ctxt)
            {
                return AsyncPrimitives.Bind<FSharpResult<Unit, Authentication.LoginError>, Unit>(ctxt, this.computation1, this.part2);
            }
        }

        /// <summary>
        /// Post-login handler shared by every LoginWithProvider run; it decides whether a pending
        /// login operation should run and always ends by returning the incoming result unchanged.
        /// </summary>
        [Serializable]
        internal sealed class HandleLoginResult : FSharpFunc<FSharpResult<Unit, Authentication.LoginError>, FSharpAsync<FSharpResult<Unit, Authentication.LoginError>>>
        {
            internal static readonly HandleLoginResult Instance;

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal HandleLoginResult()
            {
            }
            public override FSharpAsync<FSharpResult<Unit, Authentication.LoginError>> Invoke(FSharpResult<Unit, Authentication.LoginError> loginResult)
            {
                // The pending operation is read when the login finishes, not when it started, so
                // one stored while the login was in progress is still picked up.
                FSharpOption<FSharpAsync<Unit>> pendingLogin = ServerComm.Helpers.ServerCommDataStore.loginOperation;

                FSharpAsync<Unit> firstStep;
                // Tag 0 is the Ok case of an F# Result. Example: Ok with a stored operation runs
                // that operation, clears loginOperation, then returns Ok; Error with a stored
                // operation leaves it in place and returns Error; Ok with None just returns Ok.
                if (loginResult.Tag == 0 && pendingLogin != null)
                {
                    firstStep = AsyncPrimitives.MakeAsync(new BindLoginOperation(pendingLogin.Value, ClearLoginOperationStep.Instance));
                }
                else
                {
                    firstStep = ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
                }
                // Delay keeps the return step lazy, so it is built only after firstStep completes.
                FSharpAsync<FSharpResult<Unit, Authentication.LoginError>> delayedResult = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new DelayedLoginResult(loginResult));

                // Because of this order, the pending operation and its clearing finish before the
                // caller sees the login result.
                return AsyncPrimitives.MakeAsync<FSharpResult<Unit, Authentication.LoginError>>(new SequenceLoginSteps(firstStep, new LoginComputationWrapper(delayedResult)));
            }
            static HandleLoginResult()
            {
                Instance = new HandleLoginResult();
            }
        }

        /// <summary>
        /// Passes the outcome of authStore.Login to HandleLoginResult; an exception from Login
        /// skips the handler.
        /// </summary>
        [Serializable]
        internal sealed class BindLoginResult : FSharpFunc<AsyncActivation<FSharpResult<Unit, Authentication.LoginError>>, AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpAsync<FSharpResult<Unit, Authentication.LoginError>> computation;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<FSharpResult<Unit, Authentication.LoginError>, FSharpAsync<FSharpResult<Unit, Authentication.LoginError>>> binder;
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal BindLoginResult(FSharpAsync<FSharpResult<Unit, Authentication.LoginError>> computation, FSharpFunc<FSharpResult<Unit, Authentication.LoginError>, FSharpAsync<FSharpResult<Unit, Authentication.LoginError>>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            public override AsyncReturn Invoke(AsyncActivation<FSharpResult<Unit, Authentication.LoginError>> ctxt)
            {
                return AsyncPrimitives.Bind<FSharpResult<Unit, Authentication.LoginError>, FSharpResult<Unit, Authentication.LoginError>>(ctxt, this.computation, this.binder);
            }
        }

        /// <summary>
        /// Deferred login workflow for one authentication provider; each Invoke starts a new login.
        /// </summary>
        [Serializable]
        internal sealed class LoginWithProvider : FSharpFunc<Unit, FSharpAsync<FSharpResult<Unit, Authentication.LoginError>>>
        {
            public ServerComm.ServerComm Server;
            public Model.UsersAndInstitutions.AuthenticationProvider authProvider;
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal LoginWithProvider(ServerComm.ServerComm t, Model.UsersAndInstitutions.AuthenticationProvider authProvider)
            {
                this.Server = t;
                this.authProvider = authProvider;
            }
            public override FSharpAsync<FSharpResult<Unit, Authentication.LoginError>> Invoke(Unit unitVar)
            {
                // The callback is bound to the same server, so the create-or-update step Login
                // performs goes through this connection.
                FSharpAsync<FSharpResult<Unit, Authentication.LoginError>> login = this.Server.authStore.Login(new CreateOrUpdateUserFunc(this.Server), this.authProvider);

                FSharpFunc<FSharpResult<Unit, Authentication.LoginError>, FSharpAsync<FSharpResult<Unit, Authentication.LoginError>>> handler = HandleLoginResult.Instance;

                return AsyncPrimitives.MakeAsync<FSharpResult<Unit, Authentication.LoginError>>(new BindLoginResult(login, handler));
            }
        }

        /// <summary>
        /// Filter predicate that keeps institution statuses whose institution Id differs from
        /// InstitutionId, which removes every entry for that institution.
        /// </summary>
        [Serializable]
        internal sealed class ExcludeInstitutionById : FSharpFunc<Model.UsersAndInstitutions.InstitutionalStatus, bool>
        {
            public short InstitutionId;
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ExcludeInstitutionById(short iid)
            {
                this.InstitutionId = iid;
            }
            public override bool Invoke(Model.UsersAndInstitutions.InstitutionalStatus @is)
            {
                // Only the short Id is compared; every other field of the status is ignored.
                return !(@is.Institution.Id == this.InstitutionId);
            }
        }

        /// <summary>
        /// Filter predicate that drops entries structurally equal to Status under F# generic
        /// equality; every copy equal to Status is removed, and statuses that differ in any field
        /// remain.
        /// </summary>
        [Serializable]
        internal sealed class ExcludeStatus : FSharpFunc<Model.UsersAndInstitutions.InstitutionalStatus, bool>
        {
            public Model.UsersAndInstitutions.InstitutionalStatus Status;
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ExcludeStatus(Model.UsersAndInstitutions.InstitutionalStatus @is)
            {
                this.Status = @is;
            }
            public override bool Invoke(Model.UsersAndInstitutions.InstitutionalStatus invStatus)
            {
                return !invStatus.Equals(Status, LanguagePrimitives.GenericEqualityComparer);
            }
        }

        /// <summary>
        /// Completes at once with the precomputed Unit/string result.
        /// </summary>
        [Serializable]
        internal sealed class ReturnUnitResult : FSharpFunc<AsyncActivation<FSharpResult<Unit, string>>, AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpResult<Unit, string> value;
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ReturnUnitResult(FSharpResult<Unit, string> value)
            {
                this.value = value;
            }
            public override AsyncReturn Invoke(AsyncActivation<FSharpResult<Unit, string>> ctxt)
            {
                return ctxt.OnSuccess(this.value);
            }
        }

        /// <summary>
        /// Handles the server's reply to an accept-invitation request and updates the shared
        /// collections in ServerCommDataStore only when the reply is the first Response case (Tag
        /// 0).
        /// </summary>
        [Serializable]
        internal sealed class AcceptInvitation : FSharpFunc<Response, FSharpAsync<FSharpResult<Unit, string>>>
        {
            public Model.UsersAndInstitutions.InstitutionalStatus Status;
            public short InstitutionId;
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal AcceptInvitation(Model.UsersAndInstitutions.InstitutionalStatus @is, short iid)
            {
                this.Status = @is;
                this.InstitutionId = iid;
            }
            public override FSharpAsync<FSharpResult<Unit, string>> Invoke(Response response)
            {
                FSharpResult<Unit, string> outcome;
                if (response.Tag == 0)
                {
                    // Puts Status at the head of the list in place of any existing entry for the
                    // institution. Example: entries for Ids 3 and 5 with InstitutionId 5 become
                    // [Status, entry for 3]. The removal uses the separate InstitutionId field,
                    // not Status.Institution.Id.
                    ServerComm.Helpers.ServerCommDataStore.currInstitutions.Value = FSharpList<Model.UsersAndInstitutions.InstitutionalStatus>.Cons(Status, Microsoft.FSharp.Collections.ListModule.Filter<Model.UsersAndInstitutions.InstitutionalStatus>(new ExcludeInstitutionById(InstitutionId), ServerComm.Helpers.ServerCommDataStore.currInstitutions.Value));
                    // Removes the accepted invitation from the pending invitations by full
                    // structural equality.
                    ServerComm.Helpers.ServerCommDataStore.currInvitations.Value = Microsoft.FSharp.Collections.ListModule.Filter<Model.UsersAndInstitutions.InstitutionalStatus>(new ExcludeStatus(Status), ServerComm.Helpers.ServerCommDataStore.currInvitations.Value);
                    // DefaultArg keeps an institution status that is already selected and falls
                    // back to Status only when none is set, so the stored value is always Some
                    // afterwards.
                    ServerComm.Helpers.ServerCommDataStore.currInstStatus.Value = FSharpOption<Model.UsersAndInstitutions.InstitutionalStatus>.Some(Operators.DefaultArg<Model.UsersAndInstitutions.InstitutionalStatus>(ServerComm.Helpers.ServerCommDataStore.currInstStatus.Value, Status));
                    // Unit is represented as null, so this is Ok ().
                    outcome = FSharpResult<Unit, string>.NewOk(null);
                }
                else
                {
                    // Any other Response case leaves the shared state untouched and reports this
                    // fixed message.
                    outcome = FSharpResult<Unit, string>.NewError("Could not accept invitation");
                }
                FSharpResult<Unit, string> result = outcome;
                return AsyncPrimitives.MakeAsync<FSharpResult<Unit, string>>(new ReturnUnitResult(result));
            }
        }

        /// <summary>
        /// Binds the accept request's Response to AcceptInvitation; that handler runs only if the
        /// request completes without an exception.
        /// </summary>
        [Serializable]
        internal sealed class BindAcceptInvitation : FSharpFunc<AsyncActivation<FSharpResult<Unit, string>>, AsyncReturn>
        {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpAsync<Response> computation;
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<Response, FSharpAsync<FSharpResult<Unit, string>>> binder;
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal BindAcceptInvitation(FSharpAsync<Response> computation, FSharpFunc<Response, FSharpAsync<FSharpResult<Unit, string>>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }
            public override AsyncReturn Invoke(AsyncActivation<FSharpResult<Unit, string>> ctxt)
            {
                return AsyncPrimitives.Bind<FSharpResult<Unit, string>, Response>(ctxt, this.computation, this.binder);
            }
        }

        [Serializable]
        internal sealed partial class AcceptInstitutionInvitation : FSharpFunc<Unit, FSharpAsync<FSharpResult<Unit, string>>>
        {
            public ServerComm.ServerComm Server;
            /// <summary>
            /// Status has the same type that AcceptInvitation puts at the head of currInstitutions
            /// and filters out of currInvitations.
            /// </summary>
            public Model.UsersAndInstitutions.InstitutionalStatus Status;
        }
    }
}
